/// <summary>
/// Event-style callback receiving the sender and a SizedRecord.
/// </summary>
public delegate void NodeEventHandler(object sender, SizedRecord record);
