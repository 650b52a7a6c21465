using NewTunesGo.DeviceManagerUI;
using ZALRELIN.Device;

public partial class ExportToDeviceTask
{
    public ExportStatusType GetStatus()
    {
        return this.exportStatus;
    }

    public BackupStage GetResultStage()
    {
        return this.resultStage;
    }

    public void SetResultStage(BackupStage stage)
    {
        this.resultStage = stage;
    }

    /// <summary>
    /// The kind of storage the files go to, for the transfer log.
    /// </summary>
    private string GetSourceKind()
    {
        return this.destinationDevice.i().am().f().ToString();
    }

    /// <summary>
    /// Android storage is written in place; other devices take files staged in a local folder.
    /// </summary>
    private bool HasDirectAccess(Device3 device)
    {
        return device.c().x() == MobilePlatformID.Android;
    }

    private string GetSubFolder(MediaItem2 item)
    {
        return MediaPathHelper.smethod_1(item, this.destinationDevice);
    }

    /// <summary>
    /// Converts a device item read into a local file for the destination device.
    /// </summary>
    private bool TryConvert(MediaItem2 item, string file, out string path)
    {
        return MediaPathHelper.ConvertForDeviceAndWait(null, file, out path, out this.conversionTaskItem, this.destinationDevice);
    }
}
