using ZALRELIN.Device;

namespace NewTunesGo.DeviceManagerUI
{
    // The backup window's use of the playlist row: a row for a playlist with no device, marked
    // when its tracks are in the backup.
    public partial class iTunesResListItem
    {
        private bool backupFinish;

        public iTunesResListItem(Playlist2 playlist, string name, Device3 device)
            : this(playlist, name)
        {
            destDevice = device;
        }

        public bool BackupFinish
        {
            get
            {
                return backupFinish;
            }
            set
            {
                if (value && !backupFinish)
                {
                    ShowState("ExportFinishedImage_v80");
                }
                backupFinish = value;
            }
        }
    }
}
