using System.ComponentModel;
using System.IO;
using ZALRELIN.Conversion;
using ZALRELIN.Device;
using ZALRELIN.UI.DeviceResources.MediaAndPlaylist;

public partial class MediaTransferJob
{
    /// <summary>
    /// Sets where the media comes from and what it is, for a later StartTransfer.
    /// </summary>
    private void method_3(TaskCompletedHandler completed, MediaFromType mediaFromType, MediaCategoryType category, string path)
    {
        this.transferCompleted = completed;
        this.source = mediaFromType;
        this.mediaCategory = category;
        this.sourcePath = path;
        this.ResolveTransferMode();
    }

    /// <summary>
    /// Video the device cannot play is converted to H.264 and AAC in MP4; the copy follows in
    /// OnConversionCompleted.
    /// </summary>
    private void ConvertToMp4(string path, TaskCompletedHandler completed)
    {
        ConversionOptions options = new AudioConverterOptions(MediaPathHelper.ResolveMediaFolderByPath(path, this.device));
        options.a().a(CodecNames.e("AVC "));
        options.a().b(CodecNames.e("H264"));
        options.a().c(CodecNames.e("AAC "));
        options.a().a(VideoProfile.Baseline);
        options.a(((AppPaths)AppServices.a).m().a());
        this.conversionTask = new ConversionTaskItem(path, options);
        this.conversionTask.co(new TaskCompletedHandler(this.OnConversionCompleted));
        if (completed != null)
        {
            this.conversionTask.co(completed);
        }
        this.conversionTask.cm(new ProgressChangedEventHandler(this.OnConversionProgressChanged));
        this.convertedPath = this.conversionTask.q();
        this.conversionTask.w();
    }

    /// <summary>
    /// The thumbnail cache file of a device media (in the user cache), or null without one.
    /// </summary>
    private string GetThumbnailCachePath()
    {
        if (this.media == null)
        {
            return null;
        }
        string folder = Path.Combine(AppUtil.UserCacheDirectory(), "Thumbnails");
        Directory.CreateDirectory(folder);
        return Path.Combine(folder, ((IItemIdentity)this.media).b() + ".jpg");
    }
}
