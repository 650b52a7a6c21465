/// <summary>
/// Reports the new Kind55 value from the sender.
/// </summary>
public delegate void ModeChangedHandler(object sender, Kind55 kind);
