/// <summary>
/// A track whose tags the fix-song-info tab reads, looks up and writes back: a library track or a
/// recording's item.
/// </summary>
public interface IFixSource
{
    void CopyToTrackData(ref TrackMetadata trackData);

    void ApplyTrackData(TrackMetadata trackData);

    /// <summary>The media file's path.</summary>
    string imethod_2();

    /// <summary>The name shown for the track.</summary>
    string imethod_3();
}

namespace NewTunesGo.CleanUpiTunes.MediaFix
{
    /// <summary>
    /// The names MediaFixController uses for an IFixSource.
    /// </summary>
    public static class FixSourceExtensions
    {
        public static string GetKey(this IFixSource source)
        {
            return source.imethod_2();
        }

        public static string GetName(this IFixSource source)
        {
            return source.imethod_3();
        }

        public static void ReadTags(this IFixSource source, ref TrackMetadata tags)
        {
            source.CopyToTrackData(ref tags);
        }

        public static void SaveTags(this IFixSource source, TrackMetadata tags)
        {
            source.ApplyTrackData(tags);
        }
    }
}
