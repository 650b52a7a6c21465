using System;
using System.Windows.Forms;
using WUL.Localization;
using ZALRELIN.Device;

namespace NewTunesGo.SyncToDevice
{
    public partial class SyncToDevicePage
    {
        /// <summary>
        /// Copies files from the PC to the device (into a category, and a playlist when given),
        /// as a task of the device's task list.
        /// </summary>
        public void AddFilesToDevice(string[] files, MediaCategoryType category, DevicePlaylist2 playlist)
        {
            EnsureSyncPages();
            syncDragFileToDevicePage.AddDroppedFiles(files, category, playlist, true);
        }
    }
}
