/// <summary>
/// Event-style callback receiving the sender and a TimedRecord.
/// </summary>
public delegate void SelectionEventHandler(object sender, TimedRecord record);
