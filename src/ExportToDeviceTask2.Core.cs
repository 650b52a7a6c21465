using NewTunesGo.DeviceManagerUI;

public partial class ExportToDeviceTask2
{
    void IExportTask.SetStatus(ExportStatusType status)
    {
        SetExportStatus(status);
    }
}
