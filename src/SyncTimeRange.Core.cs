using ZALRELIN.Device;

public partial class SyncTimeRange
{
    /// <summary>
    /// The storage root that has room for size bytes, or an empty string when none has; kind is
    /// the storage's kind (for the transfer log).
    /// </summary>
    public string method_5(long size, out string kind)
    {
        DeviceSpace space = device.i().am();
        kind = space.f().ToString();
        return space.b() >= size ? space.e() : string.Empty;
    }
}
