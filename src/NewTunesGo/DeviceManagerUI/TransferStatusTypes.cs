// The program's own transfer states: of an export between devices, the PC and iTunes
// (ExportStatusType) and of a copy to a device (SyncStatusType).
namespace NewTunesGo.DeviceManagerUI
{
    /// <summary>
    /// Wait: queued; Loading: reading what to export; then Exporting, and one of Finished,
    /// Cancel or Faild.
    /// </summary>
    public enum ExportStatusType
    {
        Wait,
        Loading,
        Exporting,
        Finished,
        Cancel,
        Faild
    }

    /// <summary>
    /// Wait: queued; Syncing: copying; Finished or Cancel at the end.
    /// </summary>
    public enum SyncStatusType
    {
        Wait,
        Syncing,
        Finished,
        Cancel
    }
}
