using System.IO;
using ZALRELIN.Conversion;

// The work of importing PC files into a device: each file the device lacks is added, converted
// first when the device cannot play its type.
public partial class DeviceTaskKind
{
    private void ProcessItems()
    {
        while (itemEnumerator.MoveNext())
        {
            if (IsStopped || RequestedState == ZALRELIN.TaskManagement.TaskState.Cancelled)
            {
                return;
            }
            string path = (string)itemEnumerator.Current;
            totalStepCount++;
            if (!IsNewFile(Path.GetFileName(path)))
            {
                continue;
            }
            bool imported;
            if (MediaPathHelper.IsNameFiltered(Path.GetExtension(path), sourceDevice))
            {
                string converted;
                targetName = Path.GetFileNameWithoutExtension(path);
                imported = ConvertFile(path, out converted) && ImportFile(converted, true);
            }
            else
            {
                imported = ImportFile(path);
            }
            if (!imported)
            {
                itemCount++;
            }
        }
    }

    /// <summary>
    /// Converts video to H.264 and AAC in MP4 into the user cache, waiting for it.
    /// </summary>
    private bool ConvertVideoFile(string filePath, out string outputPath)
    {
        useTargetName = true;
        ConversionOptions options = new AudioConverterOptions();
        options.a().a(CodecNames.e("AVC "));
        options.a().b(CodecNames.e("H264"));
        options.a().c(CodecNames.e("AAC "));
        options.a().a(VideoProfile.Baseline);
        options.a().a(((AppPaths)AppServices.a).m().g());
        options.a(AppUtil.UserCacheDirectory());
        ConversionTaskItem conversion = new ConversionTaskItem(filePath, options);
        IConnectionOperation = conversion;
        conversion.cm(OnProgress);
        bool result = conversion.c(-1);
        outputPath = result ? conversion.q() : string.Empty;
        useTargetName = false;
        return result;
    }
}
