using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NewTunesGo.DeviceManagerUI;
using WUL.Localization;
using ZALRELIN.Device;

namespace NewTunesGo.SyncToDevice
{
    // The import and export menus of the device page: files from the PC, the selection to a PC
    // folder, the selection (or, with none, the whole device) to iTunes.
    public partial class SyncToDevicePage
    {
        private void miAddFile_Click(object sender, EventArgs e)
        {
            if (device == null)
            {
                return;
            }
            DevicePlaylist2 playlist;
            MediaCategoryType category = GetCurrentCategory(out playlist);
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Multiselect = true;
                dialog.Filter = GetOpenFilter(category);
                if (dialog.ShowDialog(this) == DialogResult.OK && dialog.FileNames.Length > 0)
                {
                    AddFilesToDevice(dialog.FileNames, category, playlist);
                }
            }
        }

        private void miExportPC_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = ML.GetText("INF_SelectExportFolder", "Select the folder to export to");
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    EnsureSyncPages();
                    ExportSelectedTo(GetExportFolder(dialog.SelectedPath));
                }
            }
        }

        private void miExportiTunes_Click(object sender, EventArgs e)
        {
            if (device == null)
            {
                return;
            }
            List<ExportMediaItem> list = new List<ExportMediaItem>();
            string folder = ITunesLibraryHelper.MediaFolder();
            long size;
            if (curControl is DevicePlaylistPage)
            {
                foreach (DevicePlaylistItem item in devicePlaylistPage1.method_38())
                {
                    CollectExportItems(item.PlaylistMedias, folder, list, Priority.Normal, item.PlaylistName, item.MediaCategory, item.MediaType, out size);
                }
            }
            else if (curControl is DeviceMediasPage)
            {
                CollectExportItems(deviceMediasPage1.ShowMediaArgs.GetFlagsByKey(), folder, list, Priority.Normal, string.Empty, deviceMediasPage1.ShowMediaArgs.GetCategoryProvider(), deviceMediasPage1.ShowMediaArgs.GetMediaType(), out size);
            }
            if (list.Count == 0)
            {
                MediaExportHelper.ShowSmartExportToItunes(this, device, GetCurrentCategory(out DevicePlaylist2 playlist));
                return;
            }
            EnsureSyncPages();
            syncDragFileToDevicePage.AddExportTask(list, folder);
        }
    }
}
