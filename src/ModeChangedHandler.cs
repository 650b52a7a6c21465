/// <summary>
/// Reports the new NavigateCommand value from the sender.
/// </summary>
public delegate void ModeChangedHandler(object sender, NavigateCommand kind);
