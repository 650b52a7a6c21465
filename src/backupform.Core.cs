using System;
using System.Windows.Forms;
using NewTunesGo.BackupiTunesLibrary;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.TaskManagement;

// The other half of backupform: its running backup, its three views (choosing, backing up,
// done), the FAT32 help link and closing while a backup runs.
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
        DpiScaler.smethod_5(string.Format("http://{0}/support/convert-fat32-to-ntfs.html", AppUtil.GarbeMexSite), false);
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
}
