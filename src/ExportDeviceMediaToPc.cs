/*
 * Copies a list of media items from a device into a folder on the PC, one file at a time, with a
 * per-file label and one overall progress bar. The constructor stores its inputs, may move the
 * target into a subfolder, sums the item sizes and starts the first transfer. Each successful
 * transfer, or each skipped file, adds that item's size, moves the index on and starts the next,
 * so files go strictly in sequence. Past the last item the form switches to Open Folder and OK
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using NewTunesGo;
using ZALRELIN.UI.DeviceResources.Files;
using WUL.Ctrls;
using WUL.Localization;

public partial class ExportDeviceMediaToPc : GHostForm
{
    private List<MediaItem2> pendingExports;

    private Device3 sourceDevice;

    private string _targetDir;

    private DevicePlaylist2 _descriptor;

    /// <summary>
    /// Index of the item being exported, which is also the count of items already finished or
    /// skipped.
    /// </summary>
    private int _curMediaIndex;

    private BackgroundTask2 _operationAsyncWork;

    /// <summary>
    /// Sum of bw() values for finished or skipped items; the bar is driven by this plus the current
    /// file's share.
    /// </summary>
    private long _exportedSize;

    /// <summary>
    /// Part of the current item's bw() value that the running transfer has reached.
    /// </summary>
    private long amTotalSize;

    /// <summary>
    /// Sum of bw() over all items, the divisor for every progress update.
    /// </summary>
    private long alTotalSize;

    private MediaItem2 _curMedia;

    public ExportDeviceMediaToPc()
    {
        this.InitializeComponent();
    }

    public ExportDeviceMediaToPc(List<MediaItem2> medias, Device3 destinationDevice, string targetDir, DevicePlaylist2 descriptor)
    {
        this.InitializeComponent();
        this.pendingExports = medias;
        this.sourceDevice = destinationDevice;
        this._targetDir = targetDir;
        this._descriptor = descriptor;
        this.btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
        this.btnOpen.Text = ML.GetText("INF_OpenFolder", "Open Folder");
        base.Text = ML.GetText("INF_ExportMyPc", "Export to My Computer");
        // The order matters: the target folder must be final before paths are built, and the total
        // must exist before the first progress update.
        InitializeEnv();
        CalculateExportTotalSize();
        DoExportWork();
    }

    private void InitializeEnv()
    {
        if (this._descriptor != null)
        {
            // With a descriptor, files go into a subfolder named from its d1() value through
            // GetSafeFileName, created if absent.
            string mp3OrPodcastExportPath = Path.Combine(this._targetDir, DpiScaler.GetSafeFileName(this._descriptor.d1(), ' '));
            if (!Directory.Exists(mp3OrPodcastExportPath))
            {
                Directory.CreateDirectory(mp3OrPodcastExportPath);
            }
            this._targetDir = mp3OrPodcastExportPath;
        }
    }

    private void CalculateExportTotalSize()
    {
        foreach (MediaItem2 current in this.pendingExports)
        {
            this.alTotalSize += ((MediaInfo)current).bw();
        }
    }

    private void DoExportWork()
    {
        // This ends the chain of transfers; an empty list goes straight to the finished state.
        if (this._curMediaIndex >= this.pendingExports.Count)
        {
            this.OnExportFinished();
            return;
        }
        this._curMedia = this.pendingExports[this._curMediaIndex];
        base.SafeInvoke(new MethodInvoker(this.ShowTipsLabelText));
        // Any extension on the safe name is dropped and the bo() value is appended after a dot.
        string text = Path.Combine(this._targetDir, Path.GetFileNameWithoutExtension(DpiScaler.GetSafeFileName(((NamedItem)this._curMedia).d1(), ' ')) + "." + ((MediaFile2)this._curMedia).bo());
        // The check may rewrite the path to a new name; false means this item is skipped.
        if (this.CanContinueExport(ref text))
        {
            this._operationAsyncWork = ((MediaFile2)this._curMedia).bt(StreamHelper.a(text), new TaskCompletedHandler(this.TransferToPcFinished), null);
            if (this._operationAsyncWork != null)
            {
                this._operationAsyncWork.cm(new ProgressChangedEventHandler(this.TransferProgressChanged));
            }
        }
        else
        {
            // A skipped item still counts toward progress, so the bar can reach the end; the next
            // item starts at once.
            this._curMediaIndex++;
            this._exportedSize += ((MediaInfo)this._curMedia).bw();
            this.ProgressChanged(this._exportedSize);
            this.DoExportWork();
        }
    }

    private bool CanContinueExport(ref string targetFile)
    {
        bool result = true;
        // While AskAgain is set, only an existing file prompts: Cancel skips it, No renames it and
        // any other answer keeps the path. Otherwise a remembered false answer renames every
        // target.
        if (CopyFileConfirmForm.AskAgain)
        {
            if (File.Exists(targetFile))
            {
                NewTunesGo.TunesGoForm instance = NewTunesGo.TunesGoForm.Instance;
                ConfirmWithFlagHandler method = DeviceTrackIndex.ConfirmOverwrite;
                object[] args = new object[]
                {
                    targetFile,
                    this.pendingExports.Count > 0
                };
                DialogResult dialogResult = (DialogResult)instance.SafeInvoke(method, args);
                if (dialogResult == DialogResult.Cancel)
                {
                    result = false;
                }
                else if (dialogResult == DialogResult.No)
                {
                    targetFile = MediaExtensions.smethod_11(targetFile, 1);
                }
            }
        }
        else if (!CopyFileConfirmForm.RememberedAnswer)
        {
            targetFile = MediaExtensions.smethod_11(targetFile, 1);
        }
        return result;
    }

    private void OnExportFinished()
    {
        // Only English gets this completion text; other languages keep the last file label.
        if (LanguageProvider.ac() == Syromex.CBS.LanguageCode.English)
        {
            this.lbContent.Text = string.Format("Export complete! {0} files have been successfully export to your PC", this.pendingExports.Count);
        }
        this.btnOpen.Visible = true;
        this.btnCancel.Text = ML.GetText("INF_Ok", "OK");
        this.btnCancel.BackgroundSkin = "Button";
        // Centres both buttons with a gap, e.g. width 438, buttons 113 and a gap of 10 give Left
        // (438-113-113-10)/2 = 101 and Cancel at 101+113+10 = 224.
        this.btnOpen.Left = (base.Width - this.btnOpen.Width - this.btnCancel.Width - DpiScaler.Scale(10)) / 2;
        this.btnCancel.Left = this.btnOpen.Right + DpiScaler.Scale(10);
    }

    private void TransferProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        base.SafeInvoke(new MethodInvoker(() =>
        {
            // Multiplying before dividing keeps integer precision, e.g. a value of 50,000,000 at
            // 40 percent gives 20,000,000.
            this.amTotalSize = ((MediaInfo)this._curMedia).bw() * e.ProgressPercentage / 100L;
            this.ProgressChanged(this._exportedSize + this.amTotalSize);
        }));
    }

    private void TransferToPcFinished(object sender, TaskEventArgs3 e)
    {
        // Cleared so that Cancel no longer calls n() on a task that has ended.
        this._operationAsyncWork = null;
        // A failed or cancelled file ends the export here, so it is not reported as exported.
        if (e.e() != ZALRELIN.Device.SyncResult.Success)
        {
            return;
        }
        base.SafeInvoke(new MethodInvoker(this.TransferToPcFinishedUI));
    }

    private void ProgressChanged(long exportedValue)
    {
        // Percent of the total, e.g. 30 of 120 gives 25.
        int value = (int)(exportedValue * 1.0 / this.alTotalSize * 100.0);
        this.progressBar.Value = value;
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
        if (this._operationAsyncWork != null)
        {
            this._operationAsyncWork.n();
        }
        base.Close();
    }

    private void btnOpen_Click(object sender, EventArgs e)
    {
        DpiScaler.OpenFolder(this._targetDir);
        base.Close();
    }

    private void ShowTipsLabelText()
    {
        // The index is read before it is increased, so the first file shows 0/N.
        this.lbContent.Text = string.Format("{0} {1}", ML.GetText("INF_ExportToPc", "Export to PC"), string.Format("{0}/{1}: {2}", this._curMediaIndex, this.pendingExports.Count, ((NamedItem)this._curMedia).d1()));
    }

    private void TransferToPcFinishedUI()
    {
        // Runs on the UI thread, so each next transfer starts only after this one's size is
        // counted.
        this._exportedSize += ((MediaInfo)this._curMedia).bw();
        this._curMediaIndex++;
        this.ProgressChanged(this._exportedSize);
        this.DoExportWork();
    }
}
