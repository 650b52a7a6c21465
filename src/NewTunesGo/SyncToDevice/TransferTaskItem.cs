using System.IO;
using ZALRELIN.Device;

namespace NewTunesGo.SyncToDevice
{
    /// <summary>
    /// One file queued by a DeviceSyncSession: its path, its record (playlists, iTunes source) and
    /// whether the device needs it converted first.
    /// </summary>
    public class TransferTaskItem
    {
        public TransferTaskItem(Device3 device, MediaItemRecord record)
        {
            ImportFileArgs = record;
            FileName = record.LocationPath;
            NeedConvert = File.Exists(FileName) && MediaPathHelper.IsNameFiltered(Path.GetExtension(FileName), device);
        }

        public TransferTaskItem(Device3 device, string path)
            : this(device, new MediaItemRecord(path, null))
        {
        }

        public string FileName { get; private set; }

        public MediaItemRecord ImportFileArgs { get; private set; }

        public bool NeedConvert { get; private set; }
    }
}
