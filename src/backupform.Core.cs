using System;
using System.IO;
using System.Windows.Forms;
using NewTunesGo.BackupiTunesLibrary;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.TaskManagement;

// The other half of backupform: its running backup, its three views (choosing, backing up,
// done), the FAT32 help link and closing while a backup runs; and the restore of a backup that
// the Toolbox offers beside it.
public partial class backupform
{
    private BackUpLibraryTaskItem backupTaskItem;

    /// <summary>
    /// 1: choosing playlists and folder; 2: backing up (progress shown, the button cancels);
    /// 3: done (the result stays, the total line opens the backup's folder).
    /// </summary>
    private void SetViewMode(int mode)
    {
        bool working = mode == 2;
        lbContent.Visible = mode == 1;
        progressBar.Visible = working;
        lbBackupProgress.Visible = mode != 1;
        lvPlayList.Enabled = mode == 1;
        txtPath.Enabled = mode == 1;
        if (working)
        {
            progressBar.Value = 0;
            btnBackup.Text = ML.GetText("INF_Cancel", "Cancel");
        }
        else if (mode == 3)
        {
            btnBackup.Enabled = true;
            lbBackupFileinfo.Text = backupDescribe.GetFilePath();
            lbBackupFileinfo.Cursor = Cursors.Hand;
            lbBackupFileinfo.Click -= OnOpenBackupFile;
            lbBackupFileinfo.Click += OnOpenBackupFile;
        }
    }

    private void gLinkLabel1_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
    {
        DpiScaler.OpenUrl(string.Format("http://{0}/support/convert-fat32-to-ntfs.html", AppUtil.GarbeMexSite), false);
    }

    private void backupform_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (backupTaskItem != null && backupTaskItem.State == TaskState.Running)
        {
            if (MessageBoxHelper.Show(this, ML.GetText("INF_BackRestorCancelInfo", "Are you sure to cancel?"), ML.GetText("INF_Information", "Information"), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes)
            {
                e.Cancel = true;
                return;
            }
            backupTaskItem.Cancel();
        }
        if (backgroundTask != null && !backgroundTask.IsDisposed())
        {
            backgroundTask.f();
        }
    }

    /// <summary>
    /// Asks for a backup zip and restores it into the library: its files go to the "Restored"
    /// folder beside the library's media, its tracks and playlists into the library. Tells the
    /// result when done.
    /// </summary>
    public static void ShowRestore(IWin32Window owner)
    {
        string zipFile;
        using (OpenFileDialog dialog = new OpenFileDialog())
        {
            dialog.Filter = ML.GetText("INF_BackupFiles", "Backup files") + " (*.zip)|*.zip";
            if (dialog.ShowDialog(owner) != DialogResult.OK)
            {
                return;
            }
            zipFile = dialog.FileName;
        }
        LibraryService.EnsureLoaded();
        FileLibrary library = LibraryService.GetLibrary();
        string folder = Path.Combine(Path.Combine(Path.Combine(Path.GetDirectoryName(library.targetName), "iTunes Media"), "Restored"), Path.GetFileNameWithoutExtension(zipFile));
        RestoreBackUpLibraryTaskItem task = new RestoreBackUpLibraryTaskItem(zipFile, folder, library);
        task.Completed += delegate(object sender, TaskStateWithDataEventArgs e)
        {
            string text = e.TaskItem().State == TaskState.Finished ? ML.GetText("INF_Restorefinished", "Your iTunes library is restored.") : ML.GetText("INF_RestoreFailed", "The backup could not be restored.");
            MethodInvoker show = delegate
            {
                // The library page reads the restored tracks and playlists again.
                NewTunesGo.NewNavigate.MusicLibraryNavigateControl.Instance.method_12();
                MessageBoxHelper.Show(owner, text, ML.GetText("INF_Information", "Information"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            };
            Control control = owner as Control;
            if (control != null && control.IsHandleCreated)
            {
                control.BeginInvoke(show);
            }
            else
            {
                show();
            }
        };
        TaskManager.Instance.GetTasks().AddItem(task);
        task.Start();
    }
}
