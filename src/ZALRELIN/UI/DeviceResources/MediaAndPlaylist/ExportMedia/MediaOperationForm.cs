/*
 * Shows a small progress dialog for one task item that imports, exports or deletes media. The
 * constructor subscribes to the task's state-text, progress and completion events, registers the
 * task with TaskManager and starts it, and each event is passed to the UI through SafeInvoke
 * before any control is touched. On completion the dialog either reports success, turning Cancel
 * into OK and possibly revealing an Open Folder button, or shows messages chosen from the task's
 * interfaces and step, then closes. Closing while the task still runs cancels it and hides the
 * form instead, so the form stays alive until the completion event arrives.
 */
using System;
using System.Windows.Forms;
using ZALRELIN.TaskManagement;
using VirtualfileSystem;
using VLPlayer;
using System.ComponentModel;
using iTunesLib;
using Newtonsoft.Json;
using System.IO;
using Utilities;
using System.Drawing;
using WUL.Ctrls;

namespace ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia
{
    public partial class MediaOperationForm : GHostForm
    {
        private IContainer components;

        private GProgressBar progressBar;

        private GButton btnCancel;

        private GLabel lbContent;

        private GButton btnOpen;

        /// <summary>
        /// Selects the wording: Off means import, On means export, and in the title any other value
        /// means deletion.
        /// </summary>
        private ToggleState mediaOperationType;

        /// <summary>
        /// Set only by clicking the Cancel/OK button, and tells HandleCompleted to close quietly
        /// instead of reporting results.
        /// </summary>
        private bool isCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the fixed 402x123 dialog. Open Folder starts hidden and overlaps Cancel's slot
        /// (95..212 against 143..260), so HandleCompleted moves both buttons when it shows it.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar = new GProgressBar();
            this.btnCancel = new GButton();
            this.lbContent = new GLabel();
            this.btnOpen = new GButton();
            base.SuspendLayout();
            this.progressBar.Location = new Point(12, 49);
            this.progressBar.Name = "progressBar";
            this.progressBar.NewStyle = true;
            this.progressBar.Size = new Size(375, 14);
            this.progressBar.Step = 1;
            this.progressBar.TabStop = false;
            this.btnCancel.BackgroundSkin = "BtnRound_V80";
            this.btnCancel.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.btnCancel.Location = new Point(143, 81);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(117, 28);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.lbContent.AutoEllipsis = true;
            this.lbContent.ForeColor = Color.FromArgb(140, 140, 140);
            this.lbContent.Location = new Point(12, 29);
            this.lbContent.Name = "lbContent";
            this.lbContent.Size = new Size(375, 16);
            this.btnOpen.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.btnOpen.Location = new Point(95, 81);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new Size(117, 28);
            this.btnOpen.TabIndex = 2;
            this.btnOpen.Text = "Open Folder";
            this.btnOpen.Visible = false;
            this.btnOpen.Click += new EventHandler(this.btnOpen_Click);
            base.AllowTransparency = true;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(402, 123);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.FullSkin = true;
            base.GControls.Add(this.progressBar);
            base.GControls.Add(this.lbContent);
            base.GControls.Add(this.btnCancel);
            base.GControls.Add(this.btnOpen);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MediaOperationForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Export";
            this.FormClosing += new FormClosingEventHandler(this.MediaOperationForm_FormClosing);
            this.Load += new EventHandler(this.MediaOperationForm_Load);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// operationType defaults to On, the export wording. Handlers are attached before AddItem
        /// and Start so that no early state, progress or completion event is missed.
        /// </summary>
        public MediaOperationForm(ZALRELIN.TaskManagement.TaskItem taskItem, ToggleState operationType = ToggleState.On)
        {
            InitializeComponent();
            this.mediaOperationType = operationType;
            this.task = taskItem;
            taskItem.StateTextChanged += new ErrorEventHandler(this.OnStateTextChanged);
            taskItem.Completed += (new CompletedEventHandler(this.OnCompleted));
            taskItem.ProgressChanged += (new ProgressChangedEventHandler(this.OnProgressChanged));
            TaskManager.Instance.GetTasks().AddItem(taskItem);
            this.btnCancel.Text = WUL.Localization.ML.GetText("INF_Cancel", "Cancel");
            this.btnOpen.Text = WUL.Localization.ML.GetText("INF_OpenFolder", "Open Folder");
            taskItem.Start();
        }

        /// <summary>
        /// Each On* handler hands its arguments unchanged to the matching UI method through
        /// SafeInvoke, which is the form's single route for control updates from task events.
        /// </summary>
        private void OnStateTextChanged(object sender, TaskEventArgs2 e)
        {
            base.SafeInvoke(new ErrorEventHandler(this.UpdateStateText), new object[]
            {
                sender,
                e
            });
        }

        private void OnCompleted(object sender, TaskStateWithDataEventArgs e)
        {
            base.SafeInvoke(new CompletedEventHandler(this.HandleCompleted), new object[]
            {
                sender,
                e
            });
        }

        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            base.SafeInvoke(new ProgressChangedEventHandler(this.UpdateProgress), new object[]
            {
                sender,
                e
            });
        }

        private void UpdateStateText(object sender, TaskEventArgs2 e)
        {
            // Reads the text from the task carried in the event args rather than from this.task.
            this.lbContent.Text = e.GetTask().StateText;
        }

        private void HandleCompleted(object sender, TaskStateWithDataEventArgs e)
        {
            // A Cancel click has already tried to close: FormClosing cancelled the task and hid
            // the form. Now that the task has completed, the close goes through with no result
            // messages.
            if (this.isCancel)
            {
                base.Close();
                return;
            }
            if (e.State() == ZALRELIN.TaskManagement.TaskState.Finished)
            {
                if (this.mediaOperationType == ToggleState.Off)
                {
                    this.lbContent.Text = MediaConstants.ImportSuccessText;
                }
                else
                {
                    this.lbContent.Text = MediaConstants.ExportSuccessText;
                }
                // From here the button reads OK. Clicking it still sets isCancel, which does no
                // harm because the task has already finished.
                this.btnCancel.Enabled = true;
                this.btnCancel.Text = WUL.Localization.ML.GetText("INF_OK", "OK");
                this.btnCancel.BackgroundSkin = "Button";
                this.progressBar.Value = this.progressBar.Maximum;
                // A countable task reports its failed exports through Length(). Any non-zero count
                // replaces the success text and shows a singular or plural message; for example, 3
                // selects ExportFilesFailedText formatted with 3.
                if (this.task is ICountable)
                {
                    ICountable countable = (ICountable)this.task;
                    if (countable.Length() > 0)
                    {
                        this.lbContent.Text = MediaConstants.OperationCompleteText;
                        string text = string.Empty;
                        if (countable.Length() == 1)
                        {
                            text = MediaConstants.ExportFileFailedText;
                        }
                        else
                        {
                            text = MediaConstants.ExportFilesFailedText;
                        }
                        MessageBoxHelper.Show(this, string.Format(text, countable.Length()), MediaConstants.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        base.Close();
                    }
                }
                // The same pattern applies to import failures, which are counted by FailedCount().
                if (this.task is IMediaFailureTask)
                {
                    IMediaFailureTask failureTask = (IMediaFailureTask)this.task;
                    if (failureTask.FailedCount() > 0)
                    {
                        this.lbContent.Text = MediaConstants.OperationCompleteText;
                        string text2 = string.Empty;
                        if (failureTask.FailedCount() == 1)
                        {
                            text2 = MediaConstants.ImportFileFailedText;
                        }
                        else
                        {
                            text2 = MediaConstants.ImportFilesFailedText;
                        }
                        MessageBoxHelper.Show(this, string.Format(text2, failureTask.FailedCount()), MediaConstants.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        base.Close();
                    }
                }
                // Tasks that carry a result path get the Open Folder button, and both buttons are
                // centred as a pair with a scaled 10px gap. For example, with Width 410 and
                // Scale(10) returning 10, Open.Left = (410-117-117-10)/2 = 83 and Cancel.Left =
                // 83+117+10 = 210.
                if (this.task is ITaggedNode)
                {
                    this.btnOpen.Visible = true;
                    this.btnOpen.Left = (base.Width - this.btnOpen.Width - this.btnCancel.Width - DpiScaler.Scale(10)) / 2;
                    this.btnCancel.Left = this.btnOpen.Right + DpiScaler.Scale(10);
                }
            }
            else
            {
                // Any outcome other than Finished requires the task to implement IDeviceTask;
                // otherwise the direct cast throws InvalidCastException.
                IDeviceTask deviceTask = (IDeviceTask)this.task;
                // For the two export task kinds, the step at which the task stopped picks the
                // message. NoMedias gives a no-media notice, LoadDeviceMediaFail gives the
                // unreadable-device text only when a device is attached, and either destination
                // failure gives the connect-failed text. Any other step shows nothing.
                if (this.task is ExportImportTaskBase<ExportAllMediasToPCTask, MediaExportImportTaskStep> || this.task is ExportImportTaskBase<DeviceMediaExportTask, MediaExportImportTaskStep>)
                {
                    MediaExportImportTaskStep mediaExportImportTaskStep = MediaExportImportTaskStep.None;
                    if (this.task is ExportImportTaskBase<ExportAllMediasToPCTask, MediaExportImportTaskStep>)
                    {
                        ExportImportTaskBase<ExportAllMediasToPCTask, MediaExportImportTaskStep> exportAllTask = (ExportImportTaskBase<ExportAllMediasToPCTask, MediaExportImportTaskStep>)this.task;
                        mediaExportImportTaskStep = exportAllTask.GetStep();
                    }
                    else
                    {
                        ExportImportTaskBase<DeviceMediaExportTask, MediaExportImportTaskStep> deviceExportTask = (ExportImportTaskBase<DeviceMediaExportTask, MediaExportImportTaskStep>)this.task;
                        mediaExportImportTaskStep = deviceExportTask.GetStep();
                    }
                    string text3 = string.Empty;
                    switch (mediaExportImportTaskStep)
                    {
                        case MediaExportImportTaskStep.NoMedias:
                            text3 = MediaConstants.ExportNoMusicText;
                            MessageBoxHelper.Show(this, text3, MediaConstants.InformationTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            break;
                        case MediaExportImportTaskStep.LoadDeviceMediaFail:
                            if (deviceTask.GetDevice() != null)
                            {
                                string mname2 = WUL.Localization.ML.GetText(MediaConstants.DbKey, MediaConstants.CannotReadIosDeviceText);
                                MessageBoxHelper.Show(this, mname2, MediaConstants.InformationTitle, MessageBoxButtons.OK);
                            }
                            break;
                        case MediaExportImportTaskStep.BeginConnectDesDeviceFail:
                        case MediaExportImportTaskStep.LoadDesDeviceMediaFail:
                            text3 = MediaConstants.DeviceConnectFailedText;
                            MessageBoxHelper.Show(this, text3, MediaConstants.InformationTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            break;
                    }
                }
                // Tasks of the DeviceTaskKind variant that have a device attached get the
                // cannot-read message.
                if (this.task is ExportImportTaskBase<DeviceTaskKind, MediaExportImportTaskStep> && deviceTask.GetDevice() != null)
                {
                    string displayName = deviceTask.GetDevice().c().DisplayName;
                    string mname3 = WUL.Localization.ML.GetText(MediaConstants.DbKey, MediaConstants.CannotReadIosDeviceText);
                    MessageBoxHelper.Show(this, mname3, MediaConstants.InformationTitle, MessageBoxButtons.OK);
                }
                // After any message, a task that did not finish always closes the dialog.
                base.Close();
            }
            // Runs after either branch, only for device exports in the music category.
            if (this.task is DeviceMediaExportTask)
            {
                DeviceMediaExportTask exportTask = this.task as DeviceMediaExportTask;
                if (exportTask.GetMediaCategory() == ZALRELIN.Device.MediaCategoryType.Music)
                {
                    MediaOperationForm.HandleExportCompleted(e, ((IDeviceTask)exportTask).GetDevice());
                }
            }
        }

        private static void HandleExportCompleted(TaskStateWithDataEventArgs args, Device3 sourceDevice)
        {
        }

        /// <summary>
        /// ProgressPercentage is assigned straight to Value, so the task must report values within
        /// the bar's range.
        /// </summary>
        private void UpdateProgress(object sender, ProgressChangedEventArgs e)
        {
            this.progressBar.Value = e.ProgressPercentage;
        }

        private void btnOpen_Click(object sender, System.EventArgs e)
        {
            // Length() yields a path here. A directory opens in Explorer, an existing file opens
            // its containing folder, and anything else goes to OpenFolder as it is.
            if (this.task is ITaggedNode)
            {
                if (Directory.Exists(((ITaggedNode)this.task).Length()))
                {
                    DpiScaler.OpenInExplorer(((ITaggedNode)this.task).Length());
                }
                else
                {
                    string path = ((ITaggedNode)this.task).Length();
                    if (File.Exists(path))
                    {
                        DpiScaler.OpenFolder(Path.GetDirectoryName(path));
                    }
                    else
                    {
                        DpiScaler.OpenFolder(path);
                    }
                }
            }
            // Closes whether or not the task carries a path.
            base.Close();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.isCancel = true;
            base.Close();
        }

        /// <summary>
        /// While the task has not completed, closing is refused: the task is cancelled and the form
        /// hidden, and HandleCompleted closes it later when Completed arrives. Once the task
        /// reports IsCompleted, the close proceeds normally.
        /// </summary>
        private void MediaOperationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.task != null && !((System.IAsyncResult)this.task).IsCompleted)
            {
                this.task.Cancel();
                e.Cancel = true;
                base.Hide();
            }
        }

        /// <summary>
        /// Sets the starting status text and a title chosen by operation type. Off returns early
        /// with the import label, On uses the localized Export text, and any other value uses the
        /// deleting label.
        /// </summary>
        private void MediaOperationForm_Load(object sender, EventArgs e)
        {
            this.lbContent.Text = MediaConstants.PreparingDataText;
            if (this.mediaOperationType == ToggleState.Off)
            {
                this.Text = MediaConstants.ImportLabel;
                return;
            }
            if (this.mediaOperationType == ToggleState.On)
            {
                this.Text = WUL.Localization.ML.GetText("INF_Export", "Export");
            }
            else
            {
                this.Text = MediaConstants.DeletingLabel;
            }
        }

        /// <summary>
        /// Gets the task.
        /// </summary>
        /// <value>The task.</value>
        public ZALRELIN.TaskManagement.TaskItem Task
        {
            // Returns the task passed to the constructor, which the form tracks for its whole
            // life.
            get
            {
                return this.task;
            }
        }
    }
}
