public partial class DeviceTrackIndex
{
    /// <summary>
    /// The track or device item indexed under key, if any.
    /// </summary>
    public bool method_1(long key, out object item)
    {
        return objectMap.TryGetValue(key.ToString(), out item);
    }
}
