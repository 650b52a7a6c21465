/// <summary>
/// Event-style callback receiving the sender and an EnumEventArgs instance.
/// </summary>
public delegate void StatusEventHandler(object sender, EnumEventArgs e);
