using System.ComponentModel;
using ZALRELIN.Conversion;

public partial class TrackTransfer2
{
    /// <summary>
    /// Video the device cannot play is converted to H.264 and AAC in MP4, into the conversion
    /// folder; the copy follows in OnConversionCompleted.
    /// </summary>
    private void ConvertForDevice(string path)
    {
        ConversionOptions options = new AudioConverterOptions(MediaPathHelper.ResolveMediaFolderByPath(path, this.device));
        options.a().a(CodecNames.e("AVC "));
        options.a().b(CodecNames.e("H264"));
        options.a().c(CodecNames.e("AAC "));
        options.a().a(VideoProfile.Baseline);
        options.a(((AppPaths)AppServices.a).m().a());
        this.conversionTask = new ConversionTaskItem(path, options);
        this.conversionTask.co(new TaskCompletedHandler(this.OnConversionCompleted));
        this.conversionTask.cm(new ProgressChangedEventHandler(this.OnConversionProgress));
        this.conversionTask.w();
    }
}
