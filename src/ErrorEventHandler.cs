/// <summary>
/// Event-style callback receiving the sender and a TaskEventArgs2 instance.
/// </summary>
public delegate void ErrorEventHandler(object sender, TaskEventArgs2 e);
