/// <summary>
/// Event-style callback receiving the sender and a TaskStateWithDataEventArgs.
/// </summary>
public delegate void CompletedEventHandler(object sender, TaskStateWithDataEventArgs e);
