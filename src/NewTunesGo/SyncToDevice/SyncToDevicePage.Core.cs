using System;
using System.Windows.Forms;
using WUL.Localization;
using ZALRELIN.Device;

namespace NewTunesGo.SyncToDevice
{
    public partial class SyncToDevicePage
    {
        /// <summary>
        /// Import from PC: the picked files go to the device, into the current category and the
        /// playlist open (or checked) at the time.
        /// </summary>
        private void miAddFile_Click(object sender, EventArgs e)
        {
            DevicePlaylist2 playlist;
            MediaCategoryType category = GetCurrentCategory(out playlist);
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Multiselect = true;
                dialog.Filter = GetOpenFilter(category);
                dialog.Title = ML.GetText("INF_AddFile", "Add files");
                if (dialog.ShowDialog(this) == DialogResult.OK && dialog.FileNames.Length > 0)
                {
                    AddFilesToDevice(dialog.FileNames, category, playlist);
                }
            }
        }

        /// <summary>
        /// Export to iTunes: the smart export dialog for the current category.
        /// </summary>
        private void miExportiTunes_Click(object sender, EventArgs e)
        {
            DevicePlaylist2 playlist;
            MediaExportHelper.ShowSmartExportToItunes(this, device, GetCurrentCategory(out playlist));
        }

        /// <summary>
        /// Export to PC: the picked media are copied into the chosen folder.
        /// </summary>
        private void miExportPC_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = ML.GetText("INF_SelectExportFolder", "Select the folder to export to");
                if (dialog.ShowDialog(this) == DialogResult.OK && !string.IsNullOrEmpty(dialog.SelectedPath))
                {
                    EnsureSyncPages();
                    ExportSelectedTo(dialog.SelectedPath);
                }
            }
        }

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
