/// <summary>
/// Event-style callback receiving the sender and a TaskListEventArgs instance.
/// </summary>
public delegate void ItemEventHandler(object sender, TaskListEventArgs e);
