using System.IO;
using ZALRELIN.Conversion;
using ZALRELIN.Device;

public partial class MediaPathHelper
{
    /// <summary>
    /// The folder below a storage root that an iTunes track goes to.
    /// </summary>
    public static string smethod_0(ItunesTrack track)
    {
        return SubFolder(MediaExtensions.IsAudioExtension(Path.GetExtension(track.GetDescription())));
    }

    /// <summary>
    /// The folder below a storage root that a device item goes to.
    /// </summary>
    public static string smethod_1(MediaItem2 item, Device3 device)
    {
        return SubFolder(((MediaInfo)item).bv() != MediaType.Video);
    }

    /// <summary>
    /// The folder below a storage root that a PC file goes to.
    /// </summary>
    public static string smethod_17(string path, MediaCategoryType category)
    {
        return SubFolder(MediaExtensions.IsAudioExtension(Path.GetExtension(path)));
    }

    private static string SubFolder(bool audio)
    {
        return audio ? "/Music" : "/Videos";
    }

    /// <summary>
    /// Converts a file the device cannot play (audio to MP3, video to H.264 MP4) into the
    /// conversion folder and waits for it. The running conversion is handed out so that the caller
    /// can cancel it. True with the converted file's path when it succeeded.
    /// </summary>
    public static bool ConvertForDeviceAndWait(ItunesTrack track, string path, out string outputPath, out ConversionTaskItem task, Device3 device)
    {
        ConversionOptions options = new AudioConverterOptions();
        if (MediaExtensions.IsAudioExtension(Path.GetExtension(path)))
        {
            options.a().a(CodecNames.e("MP3 "));
            options.a().c(CodecNames.e("MP3 "));
            options.a().a(((AppPaths)AppServices.a).m().f());
        }
        else
        {
            options.a().a(CodecNames.e("AVC "));
            options.a().b(CodecNames.e("H264"));
            options.a().c(CodecNames.e("AAC "));
            options.a().a(VideoProfile.Baseline);
        }
        options.a(((AppPaths)AppServices.a).m().a());
        task = new ConversionTaskItem(path, options);
        bool ok = task.c(-1) && File.Exists(task.q());
        outputPath = ok ? task.q() : string.Empty;
        return ok;
    }
}
