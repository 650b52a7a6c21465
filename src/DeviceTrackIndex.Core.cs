public partial class DeviceTrackIndex
{
    /// <summary>
    /// The track or device item indexed under key, if any.
    /// </summary>
    public bool method_1(long key, out object item)
    {
        return objectMap.TryGetValue(key.ToString(), out item);
    }

    /// <summary>
    /// The indexed library track whose file is path, if any.
    /// </summary>
    public bool TryFindFile(string path, out object item)
    {
        foreach (object value in objectMap.Values)
        {
            ItunesTrack track = value as ItunesTrack;
            if (track != null && string.Equals(track.GetDescription(), path, System.StringComparison.OrdinalIgnoreCase))
            {
                item = track;
                return true;
            }
        }
        item = null;
        return false;
    }
}
