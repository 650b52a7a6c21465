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
    /// The library track whose file is path, if any. The map keeps one track of each size, so the
    /// library's music tracks, which Rebuild indexes, are walked instead.
    /// </summary>
    public bool TryFindFile(string path, out object item)
    {
        foreach (ItunesTrack track in LibraryService.GetCurrent().GetMusicTracks())
        {
            if (string.Equals(track.GetDescription(), path, System.StringComparison.OrdinalIgnoreCase))
            {
                item = track;
                return true;
            }
        }
        item = null;
        return false;
    }
}
