/// <summary>
/// Callback receiving a DevicePlaylist2 together with a ConnectionMode value.
/// </summary>
public delegate void DeviceOperationHandler(DevicePlaylist2 devicePlaylist, ConnectionMode connectionMode);
