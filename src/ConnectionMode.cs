/// <summary>
/// Disconnected is 0, so a default ConnectionMode reads as Disconnected.
/// </summary>
public enum ConnectionMode {
    Disconnected,
    Connected
}
