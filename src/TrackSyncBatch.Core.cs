using ZALRELIN.Device;

public partial class TrackSyncBatch
{
    /// <summary>
    /// The storage root of the device with room for size bytes (plus 1 MiB when reserve is set),
    /// or an empty string when there is none. The track's sub-folder is added by the transfer.
    /// </summary>
    private string BuildTargetFolder(string trackName, Device3 device, bool reserve, long size)
    {
        DeviceSpace space = device.i().am();
        return space.b() >= size + (reserve ? 1048576L : 0L) ? space.e() : string.Empty;
    }
}
