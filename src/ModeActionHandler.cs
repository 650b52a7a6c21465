/// <summary>
/// Callback taking an Action2; callers may omit parameter, which then passes null.
/// </summary>
public delegate void ModeActionHandler(object sender, Action2 action, object parameter = null);
