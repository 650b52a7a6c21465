/*
 * Shows one track as a row in a details-style list, with check box, name, artist, album and a
 * status cell holding a progress bar and a text line, all bound to a download task held in
 * this.taskItem. Task events may arrive off the UI thread, so the On* handlers marshal them
 * through SafeInvoke or BeginInvoke to Handle* methods, which redraw the cell through
 * UpdateStatus, UpdateProgressText and ShowStatus. Success (via HandleTaskCompleted) and failure
 * (via UpdateStatus) both end in ShowCompletion, which writes the final text and raises
 * DownloadTaskCompeleted at most once. StopAndRemoveTask pauses the task, cleans it up and removes
 * it from TaskManager's list.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using ZALRELIN.TaskManagement;
using ZALRELIN.UI.Download;
using WUL.Ctrls;
using WUL.Localization;
using NewTunesGo.Controls;


namespace NewTunesGo.iTunesLibraryManager.Views
{
    [ToolboxItem(true)]
    public partial class AppleMusicResourcesListItem : GPhotoItem
    {
        private IContainer components;
        private GCustomListViewSubItem lstSubName;
        private GCustomListViewSubItem lstSubAlbum;
        private GCustomListViewSubItem lstSubAritst;
        private GCustomListViewSubItem lstSubStatus;
        private GProgressBar progressbar;
        private GLabel lbTaskInfo;
        private CheckBoxCustomListViewSubItem lstSubCheckBox;
        public ItunesTrack Model;
        /// <summary>
        /// Backing delegate for DownloadTaskCompeleted; ShowCompletion invokes it directly rather
        /// than going through the event.
        /// </summary>
        private EventHandler ch;
        /// <summary>
        /// Latest percentage, written by OnProgressChanged on the raising thread and read by
        /// HandleProgressChanged on the UI thread.
        /// </summary>
        private int currentPercent;
        /// <summary>
        /// Set once the completion event has been raised, so a later Finished or Failed update
        /// cannot raise it again.
        /// </summary>
        private bool hasCompelete;
        /// <summary>
        /// Handlers are added and removed without a lock, by a compare-and-swap loop on the ch
        /// field.
        /// </summary>
        public event EventHandler DownloadTaskCompeleted
        {
            add
            {
                EventHandler eventHandler = this.ch;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    // The swap succeeds only if ch still holds the delegate read at the top;
                    // otherwise another thread changed it, and the loop retries with the newer
                    // value, so no concurrent subscription is lost.
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.ch, value2, eventHandler2);


                } while ((object)eventHandler != (object)eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.ch;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.ch, value2, eventHandler2);
                } while ((object)eventHandler != (object)eventHandler2);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// GControls and SubItems get their sub-items in different orders: album comes before
        /// artist in GControls, but after it in SubItems. InitCheckBox depends on the check-box
        /// sub-item being SubItems[0].
        /// </summary>
        private void InitializeComponent()
        {
            this.lstSubName = new GCustomListViewSubItem();
            this.lstSubAlbum = new GCustomListViewSubItem();
            this.lstSubAritst = new GCustomListViewSubItem();
            this.lstSubStatus = new GCustomListViewSubItem();
            this.progressbar = new GProgressBar();
            this.lbTaskInfo = new GLabel();
            this.lstSubCheckBox = new CheckBoxCustomListViewSubItem();
            this.lstSubStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstSubName
            // 
            this.lstSubName.Name = "lstSubName";
            this.lstSubName.Text = "Name";
            this.lstSubName.Width = 112;
            // 
            // lstSubAlbum
            // 
            this.lstSubAlbum.Name = "lstSubAlbum";
            this.lstSubAlbum.Text = "Album";
            this.lstSubAlbum.Width = 90;
            // 
            // lstSubAritst
            // 
            this.lstSubAritst.Name = "lstSubAritst";
            this.lstSubAritst.Text = "Aritst";
            this.lstSubAritst.Width = 90;
            // 
            // lstSubStatus
            // 
            this.lstSubStatus.GControls.Add(this.progressbar);
            this.lstSubStatus.GControls.Add(this.lbTaskInfo);
            this.lstSubStatus.Name = "lstSubStatus";
            this.lstSubStatus.Width = 320;
            // 
            // progressbar
            // 
            this.progressbar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.progressbar.Location = new System.Drawing.Point(6, 6);
            this.progressbar.Name = "progressbar";
            this.progressbar.ShowPercent = false;
            this.progressbar.Size = new System.Drawing.Size(310, 7);
            this.progressbar.TabStop = false;
            this.progressbar.Visible = false;
            // 
            // lbTaskInfo
            // 
            this.lbTaskInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbTaskInfo.Location = new System.Drawing.Point(6, 16);
            this.lbTaskInfo.Name = "lbTaskInfo";
            this.lbTaskInfo.Size = new System.Drawing.Size(310, 13);
            this.lbTaskInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbTaskInfo.Visible = false;
            // 
            // lstSubCheckBox
            // 
            this.lstSubCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.lstSubCheckBox.Checked = false;
            this.lstSubCheckBox.ForeColor = System.Drawing.Color.Transparent;
            this.lstSubCheckBox.Name = "lstSubCheckBox";
            this.lstSubCheckBox.Width = 40;
            // 
            // AppleMusicResourcesListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.lstSubCheckBox);
            this.GControls.Add(this.lstSubName);
            this.GControls.Add(this.lstSubAlbum);
            this.GControls.Add(this.lstSubAritst);
            this.GControls.Add(this.lstSubStatus);
            this.Name = "AppleMusicResourcesListItem";
            this.Size = new System.Drawing.Size(832, 34);
            this.SubItems.Add(this.lstSubCheckBox);
            this.SubItems.Add(this.lstSubName);
            this.SubItems.Add(this.lstSubAritst);
            this.SubItems.Add(this.lstSubAlbum);
            this.SubItems.Add(this.lstSubStatus);
            this.View = System.Windows.Forms.View.Details;
            this.lstSubStatus.ResumeLayout(false);
            this.lstSubStatus.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The setter clamps to 0..100 before reaching the bar, so 130 is stored as 100 and -5 as
        /// 0.
        /// </summary>
        public int ProgressPercent
        {
            get
            {
                return this.progressbar.Value;
            }
            set
            {
                if (value > 100)
                {
                    value = 100;
                }
                if (value < 0)
                {
                    value = 0;
                }
                this.progressbar.Value = value;
            }
        }

        public string TaskStatusText
        {
            get
            {
                return this.lbTaskInfo.Text;
            }
            set
            {
                this.lbTaskInfo.Text = value;
            }
        }
        /// <summary>
        /// Uses the check box owned by the first sub-item when that sub-item is a
        /// CheckBoxCustomListViewSubItem, so the row's check state lives in that cell; otherwise
        /// falls back to the base check box.
        /// </summary>
        protected override GCheckBox InitCheckBox()
        {
            if (this.SubItemCount > 0)
            {
                CheckBoxCustomListViewSubItem CheckBoxSubItem = this.SubItems[0] as CheckBoxCustomListViewSubItem;
                if (CheckBoxSubItem != null)
                {
                    return CheckBoxSubItem.CheckBox;
                }
            }
            return base.InitCheckBox();
        }

        /// <summary>
        /// Sets up the first cell's check box through the base logic, hides it in LargeIcon view
        /// and shows it in every other view, then sets up the check box that was passed in as well.
        /// </summary>
        protected override void InitCheckBox(GCheckBox checkBox)
        {
            if (this.SubItemCount > 0)
            {
                CheckBoxCustomListViewSubItem CheckBoxSubItem = this.SubItems[0] as CheckBoxCustomListViewSubItem;
                if (CheckBoxSubItem != null)
                {
                    base.InitCheckBox(CheckBoxSubItem.CheckBox);
                    if (this.View == View.LargeIcon)
                    {
                        CheckBoxSubItem.CheckBox.Visible = false;
                    }
                    else
                    {
                        CheckBoxSubItem.CheckBox.Visible = true;
                    }
                }
            }
            base.InitCheckBox(checkBox);
        }

        /// <summary>
        /// Only a source of type iTunesResourcesListItem fills the row; it must carry a
        /// TrackController in Tag. For any other type the cells keep their designer captions and
        /// Model stays null.
        /// </summary>
        public AppleMusicResourcesListItem(GCustomListViewItem gcustomListViewItem_0)
        {
            InitializeComponent();
            if (gcustomListViewItem_0 is iTunesResourcesListItem)
            {
                iTunesResourcesListItem itunesResourcesListItem = gcustomListViewItem_0 as iTunesResourcesListItem;
                TrackController controller = itunesResourcesListItem.Tag as TrackController;
                this.lstSubName.Text = controller.GetModel().Name;
                this.lstSubAlbum.Text = controller.GetModel().Album;
                this.lstSubAritst.Text = controller.GetModel().Artist;
                this.Model = controller.GetModel().OriginalObj;
            }
        }

        /// <summary>
        /// A running task is paused first. An unfinished task then has its resources released and
        /// its file deleted, which leaves finished downloads on disk. Last, the task removes itself
        /// and is dropped from the TaskManager list.
        /// </summary>
        public void StopAndRemoveTask()
        {
            if (this.taskItem != null)
            {
                if (this.taskItem.State == TaskState.Running)
                {
                    this.taskItem.RequestPause();
                }
                if (this.taskItem.State != TaskState.Finished)
                {
                    this.taskItem.ReleaseResources();
                    this.taskItem.DeleteFile();
                }
                this.taskItem.Remove();
                TaskManager.Instance.GetTasks().RemoveItem(this.taskItem);
            }
        }

        /// <summary>
        /// Always marshals to the UI thread through SafeInvoke before HandleTaskCompleted reads
        /// task state and touches labels.
        /// </summary>
        private void OnTaskCompleted(object sender, TaskStateWithDataEventArgs e)
        {
            CompletedEventHandler method = new CompletedEventHandler(this.HandleTaskCompleted);
            object[] args = new object[]
			{
				sender,
				e
			};
            SafeInvoke(method, args);
        }

        /// <summary>
        /// Only the Finished state is handled here; a failed task reaches ShowCompletion through
        /// UpdateStatus.
        /// </summary>
        private void HandleTaskCompleted(object sender, TaskStateWithDataEventArgs e)
        {
            if (this.taskItem.State == TaskState.Finished)
            {
                this.ShowCompletion();
            }
        }

        private void ShowCompletion()
        {
            if (this.taskItem.State == TaskState.Finished)
            {
                this.lbTaskInfo.Text = "Done.";
            }
            else
            {
                this.lbTaskInfo.Text = "Failed.";
            }
            // The event fires only when someone has subscribed, and at most once.
            if (!this.hasCompelete && this.ch != null)
            {
                this.ch(this, new EventArgs());
                this.hasCompelete = true;
            }
        }

        /// <summary>
        /// Events are dropped while CanInvoke is false; otherwise they run directly on the UI
        /// thread or are marshalled to it.
        /// </summary>
        private void OnStepChanged(object sender, TaskEventArgs<DownloadTaskItem, DownloadTaskStep> e)
        {
            if (base.CanInvoke)
            {
                if (this.InvokeRequired)
                {
                    EventHandler method = new EventHandler(this.HandleStepChanged);
                    object[] args = new object[]
					{
						sender,
						e
					};
                    SafeInvoke(method, args);
                    return;
                }
                HandleStepChanged(sender, e);
            }
        }

        private void HandleStepChanged(object sender, EventArgs e)
        {
            this.UpdateStatus(this.taskItem.GetCurrentStep(), this.taskItem.StateText, 0);
        }

        /// <summary>
        /// BeginInvoke queues the update without waiting for the UI thread. Because currentPercent
        /// is stored before queuing, a queued update shows the newest percentage, not the one it
        /// carried, and it passes this as sender.
        /// </summary>
        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.currentPercent = e.ProgressPercentage;
                ProgressChangedEventHandler method = new ProgressChangedEventHandler(this.HandleProgressChanged);
                object[] args = new object[]
				{
					this,
					e
				};
                base.BeginInvoke(method, args);
                return;
            }
            this.currentPercent = e.ProgressPercentage;
            HandleProgressChanged(sender, e);
        }

        private void HandleProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.ProgressPercent = this.currentPercent;
            this.UpdateProgressText(e);
        }

        /// <summary>
        /// The text depends on the current step: download figures during Download, a localized
        /// "Converting n%" during ConversionToAudio, and the task's StateText for every other step.
        /// </summary>
        private void UpdateProgressText(ProgressChangedEventArgs progressChangedEventArgs_0)
        {
            TimeSpan ts = this.taskItem.GetRemainingTime();
            string empty = " ";
            // TimeSpan.MaxValue means the remaining time is unknown; a single space is then used
            // as the placeholder.
            if (ts != TimeSpan.MaxValue)
            {
                empty = DpiScaler.FormatTimeLeft(ts);
            }
            DownloadTaskStep downloadTaskStep = this.taskItem.GetCurrentStep();
            switch (downloadTaskStep)
            {
                case DownloadTaskStep.Download:
                    {
                        this.UpdateDownloadText(empty);
                        return;
                    }
                case DownloadTaskStep.ConversionToAudio:
                    {
                        this.TaskStatusText = string.Format(ML.GetText("INF_InfoConverting", "Converting") + " {0}%", progressChangedEventArgs_0.ProgressPercentage);
                        return;
                    }
            }
            this.TaskStatusText = this.taskItem.StateText;
        }
        /// <summary>
        /// FileSize &gt; 0 means the total is known. For example, a running task with a known size
        /// shows "downloaded of total - speed/S,remaining"; with an unknown size it shows only the
        /// amount downloaded and the speed.
        /// </summary>
        private void UpdateDownloadText(string string_0)
        {
            TaskState state = this.taskItem.State;
            switch (state)
            {
                case TaskState.Running:
                    if (this.taskItem.FileSize > 0L)
                    {
                        this.TaskStatusText = string.Format("{0} of {1} - {2}/S,{3} remaining", new object[]
					{
						DpiScaler.FormatSize(this.taskItem.DownloadedFileSize),
						DpiScaler.FormatSize(this.taskItem.FileSize),
						DpiScaler.FormatSize(this.taskItem.DownloadSpeed),
						string_0
					});
                        return;
                    }
                    this.TaskStatusText = string.Format(ML.GetText("INF_DownloadUnknownSizeProgress", "{0}Downloaded,{1}/S"), DpiScaler.FormatSize(this.taskItem.DownloadedFileSize), DpiScaler.FormatSize(this.taskItem.DownloadSpeed));
                    return;
                // Paused and Stopped share one layout, with the state text added after the speed.
                case TaskState.Paused:
                case TaskState.Stopped:
                    if (this.taskItem.FileSize > 0L)
                    {
                        this.TaskStatusText = string.Format(ML.GetText("INF_DownloadPaused", "{0}/S,{1}"), DpiScaler.FormatSize(this.taskItem.DownloadSpeed), this.taskItem.StateText);
                        return;
                    }
                    this.TaskStatusText = string.Format(ML.GetText("INF_DownloadUnknownSizePaused", "{0}Downloaded,{1}/S, {2}"), DpiScaler.FormatSize(this.taskItem.DownloadedFileSize), DpiScaler.FormatSize(this.taskItem.DownloadSpeed), this.taskItem.StateText);
                    return;
                default:
                    this.TaskStatusText = this.taskItem.StateText;
                    break;
            }
        }

        private void OnStateTextChanged(object sender, TaskEventArgs2 e)
        {
            if (base.CanInvoke)
            {
                if (this.InvokeRequired)
                {
                    ErrorEventHandler method = new ErrorEventHandler(this.HandleStateTextChanged);
                    object[] args = new object[]
					{
						sender,
						e
					};
                    SafeInvoke(method, args);
                    return;
                }
                HandleStateTextChanged(sender, e);
            }
        }

        private void HandleStateTextChanged(object sender, TaskEventArgs2 e)
        {
            this.UpdateStatus(this.taskItem.GetCurrentStep(), this.taskItem.StateText, 0);
        }

        private void OnStateChanged(object sender, TaskStateChangedEventArgs e)
        {
            if (base.CanInvoke)
            {
                if (this.InvokeRequired)
                {
                    RefreshEventHandler method = new RefreshEventHandler(this.RefreshStatusFromEvent);
                    object[] args = new object[]
					{
						sender,
						e
					};
                    SafeInvoke(method, args);
                    return;
                }
                RefreshStatusFromEvent(sender, e);
            }
        }

        protected void RefreshStatusFromEvent(object sender, TaskStateChangedEventArgs e)
        {
            this.UpdateStatus(this.taskItem.GetCurrentStep(), this.taskItem.StateText, 0);
        }

        /// <summary>
        /// None and Waiting show the given text. Running and Stopped show it only for the listed
        /// steps. Other states, Paused among them, leave the text unchanged. The step and text
        /// defaults are used only when callers omit them; every caller here passes the current step
        /// and StateText.
        /// </summary>
        private void UpdateStatus(DownloadTaskStep downloadTaskStep_0 = DownloadTaskStep.None, string string_0 = "Waiting", int int_0 = 0)
        {
            switch (this.taskItem.State)
            {
                case TaskState.None:
                case TaskState.Waiting:
                    this.ShowStatus(string_0);
                    break;
                case TaskState.Running:
                case TaskState.Stopped:
                    {
                        DownloadTaskStep downloadTaskStep = downloadTaskStep_0;
                        switch (downloadTaskStep)
                        {
                            case DownloadTaskStep.None:
                            case DownloadTaskStep.Analyse:
                            case DownloadTaskStep.Request:
                            case DownloadTaskStep.Download:
                            case DownloadTaskStep.AddToLibrary:
                            case DownloadTaskStep.ConversionToAudio:
                            case DownloadTaskStep.FixID3:
                            case DownloadTaskStep.Transfer:
                                this.ShowStatus(string_0);
                                break;
                        }
                        break;
                    }
            }
            // A failure shows its text in red, then ShowCompletion replaces it with "Failed." and
            // raises the completion event.
            if (this.taskItem.State == TaskState.Failed)
            {
                this.ShowStatus(string_0);
                this.lbTaskInfo.ForeColor = Color.Red;
                this.ShowCompletion();
                return;
            }
            // Every non-failed update resets the colour to the same grey that ShowStatus uses.
            this.lbTaskInfo.ForeColor = Color.FromArgb(170, 170, 170);
        }

        /// <summary>
        /// The progress bar is hidden in the designer, so the first status shown is also what
        /// reveals it.
        /// </summary>
        private void ShowStatus(string string_0)
        {
            this.progressbar.Visible = true;
            this.lbTaskInfo.ForeColor = Color.FromArgb(170, 170, 170);
            this.TaskStatusText = string_0;
        }
    }
}
