/*
 * Runs one TaskItem inside a small fixed dialog and shows its progress. The constructor subscribes
 * to the task's state-text, completion and progress events and adds the task to TaskManager's
 * list; loading the form sets the title and starts the task. Each event is marshalled to the UI
 * thread through SafeInvoke before labels or bars change. On success, the Tier value decides
 * whether the form closes at once or shows an Open Folder button; on any other end state it
 * closes. Closing releases the task and drops the subscriptions while the task still reports it is
 * working.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.TaskManagement;
using WUL.Ctrls;
using WUL.Localization;
using Syromex.CBS;


namespace NewTunesGo.iTunesLibraryManager.Views
{
    public partial class MediaOperationForm : GHostForm
    {
        private IContainer components;
        private GProgressBar progressBar;
        private GButton btnCancel;
        private GLabel lbContent;
        private GButton btnOpen;

        private GProgressBar ConvertProgress;

        private GLabel lbConverting;

        /// <summary>
        /// Chooses titles and the completion behaviour: Tier0 uses the import texts, Tier1 the
        /// export texts and the folder button, and Tier2 the delete texts.
        /// </summary>
        private Tier mediaOperationType;
        protected override void Dispose(bool disposing)
        {

            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);

        }

        private void InitializeComponent()
        {
            this.progressBar = new WUL.Ctrls.GProgressBar();
            this.btnCancel = new WUL.Ctrls.GButton();
            this.lbContent = new WUL.Ctrls.GLabel();
            this.btnOpen = new WUL.Ctrls.GButton();
            this.ConvertProgress = new WUL.Ctrls.GProgressBar();
            this.lbConverting = new WUL.Ctrls.GLabel();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 47);
            this.progressBar.Name = "progressBar";
            this.progressBar.NewStyle = true;
            this.progressBar.Size = new System.Drawing.Size(375, 14);
            this.progressBar.Step = 1;
            this.progressBar.TabStop = false;
            // 
            // btnCancel
            // 
            this.btnCancel.BackgroundSkin = "BtnRound_V80";
            this.btnCancel.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnCancel.Location = new System.Drawing.Point(143, 89);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(117, 28);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lbContent
            // 
            this.lbContent.AutoEllipsis = true;
            this.lbContent.Location = new System.Drawing.Point(12, 27);
            this.lbContent.Name = "lbContent";
            this.lbContent.Size = new System.Drawing.Size(375, 16);
            // 
            // btnOpen
            // 
            this.btnOpen.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnOpen.Location = new System.Drawing.Point(108, 89);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(126, 28);
            this.btnOpen.TabIndex = 2;
            this.btnOpen.Text = "フォルダーを開く";
            this.btnOpen.Visible = false;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // ConvertProgress
            // 
            this.ConvertProgress.Location = new System.Drawing.Point(12, 66);
            this.ConvertProgress.Name = "ConvertProgress";
            this.ConvertProgress.NewStyle = true;
            this.ConvertProgress.Size = new System.Drawing.Size(375, 14);
            this.ConvertProgress.Step = 1;
            this.ConvertProgress.TabIndex = 3;
            this.ConvertProgress.TabStop = false;
            this.ConvertProgress.Visible = false;
            // 
            // lbConverting
            // 
            this.lbConverting.AutoEllipsis = true;
            this.lbConverting.ForeColor = System.Drawing.Color.White;
            this.lbConverting.Location = new System.Drawing.Point(12, 65);
            this.lbConverting.Name = "lbConverting";
            this.lbConverting.Size = new System.Drawing.Size(194, 16);
            this.lbConverting.TabIndex = 4;
            this.lbConverting.Visible = false;
            // 
            // MediaOperationForm
            // 
            this.AllowTransparency = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(402, 123);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.progressBar);
            this.GControls.Add(this.lbContent);
            this.GControls.Add(this.btnCancel);
            this.GControls.Add(this.btnOpen);
            this.GControls.Add(this.ConvertProgress);
            this.GControls.Add(this.lbConverting);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MediaOperationForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MediaOperationForm_FormClosing);
            this.Load += new System.EventHandler(this.MediaOperationForm_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Subscribes before Load calls Start, so no early event is missed. The designer captions
        /// are then replaced with localized text.
        /// </summary>
        public MediaOperationForm(TaskItem taskItem_0, Tier mediaOperationType_0 = Tier.Tier1)
        {
            this.InitializeComponent();
            this.mediaOperationType = mediaOperationType_0;
            this.task = taskItem_0;
            taskItem_0.StateTextChanged += new ErrorEventHandler(this.OnStateTextChanged);
            taskItem_0.Completed += new CompletedEventHandler(this.OnTaskCompleted);
            taskItem_0.ProgressChanged += new ProgressChangedEventHandler(this.OnProgressChanged);
            TaskManager.Instance.GetTasks().AddItem(taskItem_0);
            this.btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            this.lbConverting.Text = ML.GetText("INF_InfoConverting");
            this.btnOpen.Text = ML.GetText("INF_OpenFolder", "Open Folder");
        }

        /// <summary>
        /// Removing a newly created delegate works because delegates with the same target and
        /// method compare equal.
        /// </summary>
        private void UnsubscribeTask()
        {
            this.task.StateTextChanged -= new ErrorEventHandler(this.OnStateTextChanged);
            this.task.Completed -= new CompletedEventHandler(this.OnTaskCompleted);
            this.task.ProgressChanged -= new ProgressChangedEventHandler(this.OnProgressChanged);
        }

        private void OnStateTextChanged(object sender, TaskEventArgs2 e)
        {
            ErrorEventHandler method = new ErrorEventHandler(this.UpdateStateText);
            object[] args = new object[] { sender, e };
            base.SafeInvoke(method, args);
        }

        private void OnTaskCompleted(object sender, TaskStateWithDataEventArgs e)
        {
            CompletedEventHandler method = new CompletedEventHandler(this.HandleCompleted);
            object[] args = new object[] { sender, e };
            base.SafeInvoke(method, args);
        }

        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressChangedEventHandler method = new ProgressChangedEventHandler(this.UpdateProgress);
            object[] args = new object[] { sender, e };
            base.SafeInvoke(method, args);
        }

        /// <summary>
        /// For an Mp3ConversionTask, the IsChecked flag shows or hides the second bar and its
        /// label; the main label always shows the task's StateText.
        /// </summary>
        private void UpdateStateText(object sender, TaskEventArgs2 e)
        {
            if (sender is Mp3ConversionTask)
            {
                Mp3ConversionTask conversionTask = sender as Mp3ConversionTask;
                if (conversionTask.IsChecked)
                {
                    GLabel gflabel = this.lbConverting;
                    this.ConvertProgress.Visible = true;
                    gflabel.Visible = true;
                }
                else
                {
                    GLabel gflabel2 = this.lbConverting;
                    this.ConvertProgress.Visible = false;
                    gflabel2.Visible = false;
                }
            }
            this.lbContent.Text = e.GetTask().StateText;
        }

        /// <summary>
        /// Any end state other than Finished just closes the dialog. On success, Tier0 and Tier2
        /// set a message and close. Tier1 stays open: it shows the export message and the Open
        /// Folder button, and the Cancel button becomes an OK button.
        /// </summary>
        private void HandleCompleted(object sender, TaskStateWithDataEventArgs e)
        {
            if (e.State() == TaskState.Finished)
            {
                switch (this.mediaOperationType)
                {
                    case Tier.Tier0:
                        this.lbContent.Text = MediaConstants.ImportSuccessText;
                        base.Close();
                        break;
                    case Tier.Tier1:
                        {

                            // The count message is used only for English and an
                            // OverwriteConfirmTask; English with any other task type leaves the
                            // label unchanged.
                            if (LanguageProvider.ac() == LanguageCode.English)
                            {
                                var item = task as OverwriteConfirmTask;
                                if (item != null)
                                {
                                    var fileCount = item.GetItemCount();
                                    this.lbContent.Text = string.Format("Export complete! {0} files have been successfully export to your PC", fileCount);
                                }
                            }
                            else
                            {
                                this.lbContent.Text = MediaConstants.ExportSuccessText;
                            }
                            this.btnOpen.Visible = true;
                            // Centres the two buttons with a gap between them. For example, with a
                            // form width of 402 and a gap of 10: (402 - 126 - 117 - 10) / 2 = 74
                            // for Open, and 74 + 126 + 10 = 210 for Cancel.
                            this.btnOpen.Left = (base.Width - this.btnOpen.Width - this.btnCancel.Width - DpiScaler.Scale(10)) / 2;
                            this.btnCancel.Left = this.btnOpen.Right + DpiScaler.Scale(10);
                            break;
                        }
                    case Tier.Tier2:
                        {
                            this.lbContent.Text = MediaConstants.DeleteSuccessText;
                            base.Close();
                            break;
                        }
                    default:
                        break;
                }
                this.btnCancel.Enabled = true;
                this.btnCancel.Text = ML.GetText("INF_OK", "OK");
                this.btnCancel.BackgroundSkin = "Button";
                this.progressBar.Value = this.progressBar.Maximum;
            }
            else
            {
                base.Close();
            }
        }

        /// <summary>
        /// Only a checked Mp3ConversionTask drives the second bar; every other sender drives the
        /// main bar.
        /// </summary>
        private void UpdateProgress(object sender, ProgressChangedEventArgs e)
        {
            if (sender is Mp3ConversionTask)
            {
                Mp3ConversionTask conversionTask = sender as Mp3ConversionTask;
                if (conversionTask.IsChecked)
                {
                    this.ConvertProgress.Value = e.ProgressPercentage;
                }
                else
                {
                    this.progressBar.Value = e.ProgressPercentage;
                }
            }
            else
            {
                this.progressBar.Value = e.ProgressPercentage;
            }
        }



        /// <summary>
        /// Only an OverwriteConfirmTask has a folder to open; the form closes either way.
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            if (this.task is OverwriteConfirmTask)
            {
                OverwriteConfirmTask exportTask = this.task as OverwriteConfirmTask;
                DpiScaler.OpenFolder(exportTask.GetSourcePath());
            }
            base.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Resources are released and handlers removed only while IsWorkingWell is true; otherwise
        /// the task stays subscribed.
        /// </summary>
        private void MediaOperationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.task != null && this.task.IsWorkingWell)
            {
                this.task.ReleaseResources();
                this.UnsubscribeTask();
            }
        }

        /// <summary>
        /// The title follows mediaOperationType, with Tier1 and any unlisted value both titled
        /// Export.
        /// </summary>
        private void MediaOperationForm_Load(object sender, EventArgs e)
        {
            this.lbContent.Text = MediaConstants.PreparingDataText;
            if (this.mediaOperationType == Tier.Tier0)
            {
                base.Text = ML.GetText("INF_lbAddMusicTitle");
            }
            else if (this.mediaOperationType == Tier.Tier2)
            {
                base.Text = MediaConstants.DeletingLabel;
            }
            else
            {
                base.Text = ML.GetText("INF_Export", "Export");
            }
            // The task starts once the dialog is loaded, so that its end is shown after this text.
            this.task.Start();
        }
        public TaskItem Task
        {
            get
            {
                return this.task;
            }
        }
    }
}
