/// <summary>
/// Event-style callback receiving the sender and a TaskStateChangedEventArgs.
/// </summary>
public delegate void RefreshEventHandler(object sender, TaskStateChangedEventArgs e);
