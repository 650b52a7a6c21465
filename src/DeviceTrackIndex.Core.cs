// The other half of DeviceTrackIndex: looking up a file or an item by its size, the index's key.
using System.IO;

public partial class DeviceTrackIndex
{
    public bool TryFindTrack(long size, out object found)
    {
        return objectMap.TryGetValue(size.ToString(), out found);
    }

    /// <summary>
    /// The indexed track or item of the same size as the file, if any.
    /// </summary>
    public bool TryFindFile(string path, out object found)
    {
        found = null;
        return File.Exists(path) && TryFindTrack(new FileInfo(path).Length, out found);
    }
}
