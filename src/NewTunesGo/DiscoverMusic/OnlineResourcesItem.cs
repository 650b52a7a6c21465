/*
 * Shows one download task as a row in a custom list view, with a name label, a progress bar, two
 * alternative status labels, a pause/retry button, a hover-only close button and a context menu.
 * Task callbacks such as state, step, error, completion and progress can arrive off the UI thread,
 * so each one is marshalled through SafeInvoke or BeginInvoke before it touches any control. Most
 * of them end in UpdateStatusView, which reads the current state and step from taskItem and picks
 * a layout. The long layout is one wide label. The progress layout is a bar with a short tail
 * label. The toggle button cycles between pausing and restarting the task through the BtnState
 * property. The "Delete All" menu item asks for confirmation and then passes the checkbox result
 * to the deleteAllEvent subscribers.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.TaskManagement;
using ZALRELIN.UI.Download;
using WUL.Configuration;
using WUL.Ctrls;
using WUL.Localization;
using Newtonsoft.Json.Linq;


namespace NewTunesGo.DiscoverMusic
{
	public partial class OnlineResourcesItem : GCustomListViewItem
	{
		/// <summary>
		/// Handlers are kept in the inherited Events list under a static key, so an instance with
		/// no subscribers holds no delegate for this event; OnFileSizeChanged looks the handler up
		/// with the same key.
		/// </summary>
		public event EventHandler FileSizeChanged
		{
			add
			{
				this.Events.AddHandler(OnlineResourcesItem.FileSizeChangedKey, value);
			}
			remove
			{
				this.Events.RemoveHandler(OnlineResourcesItem.FileSizeChangedKey, value);
			}
		}

		/// <summary>
		/// Lock-free subscription: each attempt combines the value with a snapshot of dc and stores
		/// the result only if dc still holds that snapshot. If another thread changed dc in
		/// between, the loop retries with the newer value, so concurrent add and remove calls do
		/// not overwrite each other.
		/// </summary>
		public event BoolActionHandler deleteAllEvent
		{
			add
			{
				BoolActionHandler current = this.dc;
				BoolActionHandler previous;
				do
				{
					previous = current;
					BoolActionHandler combined = (BoolActionHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref this.dc, combined, previous);
				}
				while (current != previous);
			}
			remove
			{
				BoolActionHandler current = this.dc;
				BoolActionHandler previous;
				do
				{
					previous = current;
					BoolActionHandler reduced = (BoolActionHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref this.dc, reduced, previous);
				}
				while (current != previous);
			}
		}

		/// <summary>
		/// InitializeComponent has to run first, because the following lines read lbTailTaskStatus
		/// and overwrite the captions the designer assigns to the menu items.
		/// </summary>
		public OnlineResourcesItem()
		{
			this.InitializeComponent();
			this.saveStateLabelTop = this.lbTailTaskStatus.Top;
			base.Disposed += this.OnlineResourcesItem_Disposed;
			this.InitLocalization();
		}

		private void InitLocalization()
		{
			this.menuDelete.Text = ML.GetText("INF_DownloadDelete", "Delete");
		    this.menuDeleteAll.Text = ML.GetText("INF_DownloadDeleteAll", "Delete All");
			this.menuLocation.Text = ML.GetText("INF_DownloadOpenFileLocation", "Open file location");
			this.menuOpenURL.Text = ML.GetText("INF_DownloadOpenSourcePage", "Go to source page");
		}

		public void Refresh()
		{
		}

		/// <summary>
		/// Setting the field to null after disposing keeps a repeated Disposed notification from
		/// disposing the icon twice.
		/// </summary>
		private void OnlineResourcesItem_Disposed(object sender, EventArgs e)
		{
			if (this.siteIcon != null)
			{
				this.siteIcon.Dispose();
				this.siteIcon = null;
			}
		}

		/// <summary>
		/// Runs the parameterless constructor first, so the controls exist before BindTask receives
		/// the task.
		/// </summary>
		public OnlineResourcesItem(DownloadTaskItem downloadTaskItem) : this()
		{
			this.BindTask(downloadTaskItem);
		}

		/// <summary>
		/// Forwards sender and args unchanged to the UI-thread handler.
		/// </summary>
		private void OnTaskCompleted(object sender, TaskStateWithDataEventArgs e)
		{
			this.SafeInvoke(new CompletedEventHandler(this.HandleTaskCompleted), new object[]
			{
				sender,
				e
			});
		}

		private void HandleTaskCompleted(object sender, TaskStateWithDataEventArgs e)
		{
			// Only a Finished task changes the row here; a completion in any other state leaves
			// the current display as it is.
			if (this.taskItem.State == TaskState.Finished)
			{
				this.ShowFinishedInfo(this.taskItem.StateText);
			}
		}

		/// <summary>
		/// Switches to the long layout and writes "duration/size". For example, a FileDuration of 1
		/// h 2 min 5 s gives "01:02:05/" followed by the formatted FileSize. The toggle button is
		/// hidden because a finished task has nothing left to pause or retry.
		/// </summary>
		private void ShowFinishedInfo(string status)
		{
			this.pbTaskProgress.Visible = false;
			this.lbTailTaskStatus.Visible = false;
			this.lbLongTaskStatus.Visible = true;
			string text = string.Format("{0:D2}:{1:D2}:{2:D2}", this.taskItem.FileDuration.Hours, this.taskItem.FileDuration.Minutes, this.taskItem.FileDuration.Seconds);
			this.lbLongTaskStatus.Text = string.Format("{0}/{1}", text, DpiScaler.FormatSize(this.taskItem.FileSize));
			this.btnChangeStatue.Visible = false;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		private void OnTaskInfoChanged(object sender, EventArgs e)
		{
			this.SafeInvoke(new EventHandler(this.HandleTaskInfoChanged), new object[]
			{
				sender,
				e
			});
		}

		private void HandleTaskInfoChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// When base.CanInvoke is false, the error is dropped and nothing is marshalled.
		/// </summary>
		private void OnTaskError(object sender, TaskEventArgs2 e)
		{
			if (!base.CanInvoke)
			{
				return;
			}
			this.SafeInvoke(new ErrorEventHandler(this.HandleTaskError), new object[]
			{
				sender,
				e
			});
		}

		private void OnTaskDataChanged(object sender, EventArgs e)
		{
			this.SafeInvoke(new EventHandler(this.HandleTaskDataChanged), new object[]
			{
				sender,
				e
			});
		}

		private void HandleTaskDataChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The lookup returns null when nobody has subscribed, which is why the handler is checked
		/// before it is called.
		/// </summary>
		private void OnFileSizeChanged(EventArgs e)
		{
			EventHandler eventHandler = (EventHandler)base.Events[OnlineResourcesItem.FileSizeChangedKey];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		/// <summary>
		/// Same pattern as OnTaskEvent and OnTaskStepChanged: skip when CanInvoke is false, hop to
		/// the UI thread when InvokeRequired, otherwise call the handler directly.
		/// </summary>
		private void OnTaskStateChanged(object sender, TaskStateChangedEventArgs e)
		{
			if (!base.CanInvoke)
			{
				return;
			}
			if (this.InvokeRequired)
			{
				this.SafeInvoke(new RefreshEventHandler(this.RefreshTaskStatus), new object[]
				{
					sender,
					e
				});
				return;
			}
			this.RefreshTaskStatus(sender, e);
		}

		private void OnTaskEvent(object sender, TaskEventArgs2 e)
		{
			if (!this.CanInvoke)
			{
				return;
			}
			if (this.InvokeRequired)
			{
				this.SafeInvoke(new ErrorEventHandler(this.HandleTaskEvent), new object[]
				{
					sender,
					e
				});
				return;
			}
			this.HandleTaskEvent(sender, e);
		}

		private void OnTaskStepChanged(object sender, TaskEventArgs<DownloadTaskItem, DownloadTaskStep> e)
		{
			if (!this.CanInvoke)
			{
				return;
			}
			if (this.InvokeRequired)
			{
				this.SafeInvoke(new EventHandler(this.HandleTaskStepChanged), new object[]
				{
					sender,
					e
				});
				return;
			}
			this.HandleTaskStepChanged(sender, e);
		}

		/// <summary>
		/// The event args are ignored. The step and text are read again from taskItem, so the view
		/// reflects the task's state at the moment this runs.
		/// </summary>
		private void HandleTaskStepChanged(object sender, EventArgs e)
		{
			this.UpdateStatusView(this.taskItem.GetCurrentStep(), this.taskItem.StateText, 0);
		}

		private void HandleTaskEvent(object sender, TaskEventArgs2 e)
		{
			this.UpdateStatusView(this.taskItem.GetCurrentStep(), this.taskItem.StateText, 0);
		}

		/// <summary>
		/// Both labels always get the text. The grey colour is restored only when args are supplied
		/// and the task has not failed, so a null argument keeps whatever colour the label already
		/// has, such as the red error colour.
		/// </summary>
		private void SetStatusText(string status, TaskEventArgs2 taskEventArgs = null)
		{
			this.lbLongTaskStatus.Text = status;
			this.lbTailTaskStatus.Text = status;
			if (taskEventArgs != null && taskEventArgs.GetTask().State != TaskState.Failed)
			{
				this.lbLongTaskStatus.ForeColor = Color.FromArgb(170, 170, 170);
				this.lbTailTaskStatus.ForeColor = Color.FromArgb(170, 170, 170);
			}
		}

		/// <summary>
		/// currentPercent is stored before BeginInvoke queues ApplyProgress without waiting. The
		/// queued call reads the field when it runs, so if several updates pile up, each queued
		/// call applies the most recent percentage.
		/// </summary>
		private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.currentPercent = e.ProgressPercentage;
				this.BeginInvoke(new ProgressChangedEventHandler(this.ApplyProgress), new object[]
				{
					this,
					e
				});
				return;
			}
			this.currentPercent = e.ProgressPercentage;
			this.ApplyProgress(sender, e);
		}

		private void UpdateProgressText(ProgressChangedEventArgs e)
		{
			// TimeSpan.MaxValue means no estimate is available; a single space is used in that
			// case instead of a formatted time.
			TimeSpan timeSpan = this.taskItem.GetRemainingTime();
			string remaining = " ";
			if (timeSpan != TimeSpan.MaxValue)
			{
				remaining = DpiScaler.FormatTimeLeft(timeSpan);
			}
			switch (this.taskItem.GetCurrentStep())
			{
			case DownloadTaskStep.Download:
				this.UpdateDownloadText(remaining);
				return;
			// Conversion shows the percentage from the event, for example "Converting 42%" when
			// ProgressPercentage is 42. Steps not listed fall back to the task's StateText.
			case DownloadTaskStep.ConversionToAudio:
				this.TaskStatusText = string.Format(ML.GetText("INF_InfoConverting", "Converting") + " {0}%", e.ProgressPercentage);
				return;
			}
			this.TaskStatusText = this.taskItem.StateText;
		}

		/// <summary>
		/// A FileSize greater than zero counts as a known size. A running task with a known size
		/// shows only the speed. A running task with an unknown size shows the bytes downloaded and
		/// the speed. Paused or stopped tasks add the state text to those values. Any other state
		/// shows StateText alone.
		/// </summary>
		private void UpdateDownloadText(string remaining)
		{
			TaskState state = this.taskItem.State;
			if (state == TaskState.Running)
			{
				if (this.taskItem.FileSize > 0L)
				{
					this.TaskStatusText = string.Format("{0}/S", DpiScaler.FormatSize(this.taskItem.DownloadSpeed));
					return;
				}
				this.TaskStatusText = string.Format(ML.GetText("INF_DownloadUnknownSizeProgress", "{0}Downloaded,{1}/S"), DpiScaler.FormatSize(this.taskItem.DownloadedFileSize), DpiScaler.FormatSize(this.taskItem.DownloadSpeed));
				return;
			}
			if (state != TaskState.Paused && state != TaskState.Stopped)
			{
				this.TaskStatusText = this.taskItem.StateText;
				return;
			}
			if (this.taskItem.FileSize > 0L)
			{
				this.TaskStatusText = string.Format(ML.GetText("INF_DownloadPaused", "{0}/S,{1}"), DpiScaler.FormatSize(this.taskItem.DownloadSpeed), this.taskItem.StateText);
				return;
			}
			this.TaskStatusText = string.Format(ML.GetText("INF_DownloadUnknownSizePaused", "{0}Downloaded,{1}/S, {2}"), new object[]
			{
				DpiScaler.FormatSize(this.taskItem.DownloadedFileSize),
				DpiScaler.FormatSize(this.taskItem.DownloadSpeed),
				this.taskItem.StateText
			});
		}

		/// <summary>
		/// Reads currentPercent rather than e, so a queued call shows the latest value. The
		/// ProgressPercent setter clamps it to 0–100.
		/// </summary>
		private void ApplyProgress(object sender, ProgressChangedEventArgs e)
		{
			this.ProgressPercent = this.currentPercent;
			this.UpdateProgressText(e);
		}

		/// <summary>
		/// Details count as active only when the row is selected and its owner list has focus;
		/// OnOwnerFocusChanged checks the same pair from the other side.
		/// </summary>
		protected override void OnSelectedChanged(GCustomListSelectItemEventArgs e)
		{
			base.OnSelectedChanged(e);
			this.UpdateDetailVisibility((e.NewState && base.Owner.Focused));
		}

		protected override void OnOwnerFocusChanged(GCustomListSelectItemEventArgs e)
		{
			base.OnOwnerFocusChanged(e);
			this.UpdateDetailVisibility((e.NewState && base.Selected));
		}

		protected void RefreshTaskStatus(object sender, TaskStateChangedEventArgs e)
		{
			this.UpdateStatusView(this.taskItem.GetCurrentStep(), this.taskItem.StateText, 0);
		}

		/// <summary>
		/// Layout choice: None and Waiting use the long label. For Running and Stopped, the step
		/// decides. Analyse shows the progress layout while running, but when stopped only the
		/// label texts change and visibility stays as it was. Request, AddToLibrary, FixID3 and
		/// Transfer use the long label. Download and ConversionToAudio use the progress layout. Any
		/// other state skips the switch.
		/// </summary>
		private void UpdateStatusView(DownloadTaskStep step = DownloadTaskStep.None, string status = "Waiting", int percent = 0)
		{
			switch (this.taskItem.State)
			{
			case TaskState.None:
			case TaskState.Waiting:
				this.ShowLongStatus(status);
				break;
			case TaskState.Running:
			case TaskState.Stopped:
			{
				DownloadTaskStep downloadTaskStep = step;
				switch (downloadTaskStep)
				{
				case DownloadTaskStep.None:
					this.ShowLongStatus(status);
					break;
				case DownloadTaskStep.Analyse:
					if (this.taskItem.State == TaskState.Stopped)
					{
						this.lbTailTaskStatus.Text = status;
						this.lbLongTaskStatus.Text = status;
						break;
					}
					this.ShowProgressStatus(status);
					break;
				case DownloadTaskStep.Request:
					this.ShowLongStatus(status);
					break;
				case DownloadTaskStep.Download:
					this.ShowProgressStatus(status);
					break;
				case DownloadTaskStep.AddToLibrary:
				case DownloadTaskStep.FixID3:
				case DownloadTaskStep.Transfer:
					this.ShowLongStatus(status);
					break;
				case DownloadTaskStep.ConversionToAudio:
					this.ShowProgressStatus(status);
					break;
				}
				break;
			}
			}
			// Runs after the switch because ShowLongStatus resets the colour to grey. Red has to
			// be applied last, and a failed task switches the toggle button to Retry.
			if (this.taskItem.State == TaskState.Failed)
			{
				this.ShowLongStatus(status);
				this.lbLongTaskStatus.ForeColor = Color.Red;
				this.BtnState = OnlineResourcesItem.ButtonState.Retry;
				return;
			}
			this.lbLongTaskStatus.ForeColor = Color.FromArgb(170, 170, 170);
		}

		/// <summary>
		/// The hidden long label still gets the text, so switching back to the long layout never
		/// shows outdated text.
		/// </summary>
		private void ShowProgressStatus(string status)
		{
			this.pbTaskProgress.Visible = true;
			this.lbTailTaskStatus.Visible = true;
			this.lbTailTaskStatus.Text = status;
			this.lbLongTaskStatus.ForeColor = Color.FromArgb(170, 170, 170);
			this.lbLongTaskStatus.Visible = false;
			this.lbLongTaskStatus.Text = status;
		}

		/// <summary>
		/// Red is set after ShowLongStatus because that method resets the colour to grey.
		/// </summary>
		private void ShowErrorStatus(string status)
		{
			this.ShowLongStatus(status);
			this.lbLongTaskStatus.ForeColor = Color.Red;
		}

		private void ShowLongStatus(string status)
		{
			this.pbTaskProgress.Visible = false;
			this.lbTailTaskStatus.Visible = false;
			this.lbLongTaskStatus.Visible = true;
			this.lbLongTaskStatus.ForeColor = Color.FromArgb(170, 170, 170);
			this.lbLongTaskStatus.Text = status;
		}

		private void OnItemEvent(object sender, EventArgs e)
		{
		}

		private void ResetView()
		{
		}

		/// <summary>
		/// The pause is logged even when there is no task to pause.
		/// </summary>
		private void PauseTask()
		{
			if (this.taskItem != null)
			{
				this.taskItem.RequestPause();
			}
			DataCollectLogger.WriteLog("DownloadPause", new KeyValuePair<string, string>[]
			{
				DataCollectLogger.MakePair("DownloadPause", "1")
			});
		}

		/// <summary>
		/// A null task makes this a no-op. Otherwise the restart is tracked before Restart is
		/// called, so IsFailed is still read in its pre-restart state.
		/// </summary>
		private void RestartTask()
		{
			if (this.taskItem != null)
			{
				this.TrackRestartDownload();
				if (this.taskItem.IsFailed)
				{
					DownloadTaskStep downloadTaskStep = this.taskItem.GetCurrentStep();
					if (downloadTaskStep != DownloadTaskStep.Transfer)
					{
						switch (downloadTaskStep)
						{
						}
					}
				}
				this.taskItem.Restart();
			}
		}

		/// <summary>
		/// Assumes taskItem is not null. The order is: stop a running task, cancel any task that
		/// has not finished, delete the file only on request, remove the task, and finally remove
		/// this row from the owner's list. A finished task is never cancelled.
		/// </summary>
		public void DeleteTask(bool deleteFile = false)
		{
			if (this.taskItem.State == TaskState.Running)
			{
				this.taskItem.RequestStop();
			}
			if (this.taskItem.State != TaskState.Finished)
			{
				this.taskItem.Cancel();
			}
			if (deleteFile)
			{
				this.taskItem.DeleteFile();
			}
			this.taskItem.Remove();
			base.Owner.Items.Remove(this);
		}

		/// <summary>
		/// Without a ListView, selection alone decides whether details are active.
		/// </summary>
		private void RefreshDetailVisibility()
		{
			GCustomListView listView = base.ListView;
			if (listView != null)
			{
				this.UpdateDetailVisibility((base.Selected && listView.Focused));
				return;
			}
			this.UpdateDetailVisibility(base.Selected);
		}

		private void UpdateDetailVisibility(bool active)
		{
			bool hot = base.Hot;
			if (this.taskItem == null)
			{
				return;
			}
			bool flag = this.taskItem.IsRunning;
		}

		private void OnListGotFocus(object sender, EventArgs e)
		{
			this.RefreshDetailVisibility();
		}

		private void OnListLostFocus(object sender, EventArgs e)
		{
			this.RefreshDetailVisibility();
		}

		/// <summary>
		/// A double-click first lets the base class handle it, then opens the downloaded file.
		/// </summary>
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			this.OpenDownloadedFile();
		}

		private void OnOpenLocation(object sender, EventArgs e)
		{
			this.OpenFileLocation();
		}

		public void OpenDownloadedFile()
		{
		}

		[Browsable(false)]
		public DownloadTaskItem TaskItem
		{
			get
			{
				return this.taskItem;
			}
		}

		public string TaskName
		{
			get
			{
				return this.lblTaskName.Text;
			}
			set
			{
				this.lblTaskName.Text = value;
			}
		}

		/// <summary>
		/// Reads and writes only the tail label; the long label is not changed.
		/// </summary>
		public string TaskStatusText
		{
			get
			{
				return this.lbTailTaskStatus.Text;
			}
			set
			{
				this.lbTailTaskStatus.Text = value;
			}
		}

		public int ProgressPercent
		{
			get
			{
				return this.pbTaskProgress.Value;
			}
			// Keeps the value within 0–100: for example, 150 becomes 100 and -5 becomes 0.
			set
			{
				bool flag = value > 100;
				if (flag)
				{
					value = 100;
				}
				if (value < 0)
				{
					value = 0;
				}
				this.pbTaskProgress.Value = value;
			}
		}

		/// <summary>
		/// One-shot: the flag is set before the state is checked, so the first call blocks all
		/// later ones even when its state is neither Finished nor Failed.
		/// </summary>
		private void CollectDownloadResult(TaskState newState)
		{
			if (this.allreadyCollectDownloadSuccessOrNotInfo)
			{
				return;
			}
			this.allreadyCollectDownloadSuccessOrNotInfo = true;
			TaskState taskState = newState;
			if (taskState != TaskState.Finished)
			{
				if (taskState != TaskState.Failed)
				{
					return;
				}
				if (this.taskItem != null)
				{
					this.taskItem.GetCurrentStep();
					DownloadTaskStep downloadTaskStep = this.taskItem.GetCurrentStep();
					if (downloadTaskStep != DownloadTaskStep.Analyse && downloadTaskStep != DownloadTaskStep.Request && downloadTaskStep != DownloadTaskStep.Download)
					{
						return;
					}
					string errorReason = this.taskItem.ErrorReason;
				}
			}
		}

		/// <summary>
		/// Calls CollectUploader.a with "DownloadRestart" on every restart, and makes a second
		/// "ReDownload" call only when the task has failed.
		/// </summary>
		private void TrackRestartDownload()
		{
			CollectUploader.a("DownloadRestart", new CollectUnit("1"));
			if (this.taskItem != null && this.taskItem.IsFailed)
			{
				CollectUploader.a("ReDownload", new CollectUnit("ReDownload_Click"));
			}
		}

		/// <summary>
		/// Does nothing unless a task exists and has failed.
		/// </summary>
		public void TrackDeleteFailedDownload()
		{
			if (this.taskItem != null && this.taskItem.IsFailed)
			{
				CollectUploader.a("ReDownload", new CollectUnit("Delete"));
			}
		}

		public OnlineResourcesItem.ButtonState BtnState
		{
			get
			{
				return this.btnState;
			}
			// The button shows the action a click will perform: the "btnPause" skin for Pause and
			// "btnRetry" for Retry. Writing the public btnState field directly skips this skin
			// change.
			set
			{
				this.btnState = value;
				OnlineResourcesItem.ButtonState state = value;
				if (state == OnlineResourcesItem.ButtonState.Pause)
				{
					this.btnChangeStatue.BackgroundSkin = "btnPause";
					return;
				}
				if (state == OnlineResourcesItem.ButtonState.Retry)
				{
					this.btnChangeStatue.BackgroundSkin = "btnRetry";
				}
			}
		}

		/// <summary>
		/// Sets the state and then runs the click handler. Passing Pause therefore pauses the task
		/// and leaves the button on Retry, while passing Retry restarts the task and leaves it on
		/// Pause. The null args are never read.
		/// </summary>
		public void ApplyButtonState(OnlineResourcesItem.ButtonState state = OnlineResourcesItem.ButtonState.Pause)
		{
			this.BtnState = state;
			this.btnChangeStatue_Click(this, null);
		}

		private void btnChangeStatue_Click(object sender, EventArgs e)
		{
			switch (this.BtnState)
			{
			// Values outside the two defined enum members do nothing.
			default:
				return;
			case OnlineResourcesItem.ButtonState.Pause:
				this.PauseTask();
                this.BtnState = OnlineResourcesItem.ButtonState.Retry;
				return;
			case OnlineResourcesItem.ButtonState.Retry:
				this.RestartTask();
                this.BtnState = OnlineResourcesItem.ButtonState.Pause;
				return;
			}
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			this.RemoveItem();
		}

		/// <summary>
		/// Open file location is enabled only for Finished tasks. The source page item is hidden
		/// when PageUrl is null or empty.
		/// </summary>
		private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
		{
			if (this.taskItem.State == TaskState.Finished)
			{
				this.menuLocation.Enabled = true;
			}
			else
			{
				this.menuLocation.Enabled = false;
			}
			if (string.IsNullOrEmpty(this.taskItem.PageUrl))
			{
				this.menuOpenURL.Visible = false;
			}
			else
			{
				this.menuOpenURL.Visible = true;
			}
		}

		/// <summary>
		/// Uses the same removal path as the close button.
		/// </summary>
		private void menuDelete_Click(object sender, EventArgs e)
		{
			this.btnClose_Click(sender, e);
		}

		/// <summary>
		/// The two branches build the same dialog and dispose it when done. The subscribers are
		/// called only when the answer is Yes and at least one handler is attached. They receive
		/// the checkbox state, which is labelled as also deleting the original files.
		/// </summary>
		private void menuDeleteAll_Click(object sender, EventArgs e)
		{
			if (AppUtil.RunModel == RunModel.FormModel)
			{
				using (NewTunesGo.OnlineMusic.CheckBoxConfirmForm checkBoxConfirmForm = new NewTunesGo.OnlineMusic.CheckBoxConfirmForm(ML.GetText("INF_DownloadDeletAllTask", "Are you sure you want to delete all of the items from the list?"), ML.GetText("INF_DownloadConfirmDeleteFile", "Delete original file as well"), MediaConstants.InformationTitle, ML.GetText("INF_DownloadDelete", "Delete"), ML.GetText("INF_ConfirmCancelBtn", "Cancel"), false, true))
				{
					DialogResult dialogResult = checkBoxConfirmForm.ShowDialog(TunesGoForm.Instance);
					if (dialogResult == DialogResult.Yes && this.dc != null)
					{
						this.dc(checkBoxConfirmForm.IsCheck);
					}
				}
			}
			else
			{
				NewTunesGo.OnlineMusic.CheckBoxConfirmForm checkBoxConfirmForm2 = new NewTunesGo.OnlineMusic.CheckBoxConfirmForm(ML.GetText("INF_DownloadDeletAllTask", "Are you sure you want to delete all of the items from the list?"), ML.GetText("INF_DownloadConfirmDeleteFile", "Delete original file as well"), MediaConstants.InformationTitle, ML.GetText("INF_DownloadDelete", "Delete"), ML.GetText("INF_ConfirmCancelBtn", "Cancel"), false, true);
				DialogResult dialogResult;
				try
				{
					dialogResult = checkBoxConfirmForm2.ShowDialog(TunesGoForm.Instance);
					if (dialogResult == DialogResult.Yes && this.dc != null)
					{
						this.dc(checkBoxConfirmForm2.IsCheck);
					}
				}
				finally
				{
					checkBoxConfirmForm2.Dispose();
				}
			}
		}

		private void menuLocation_Click(object sender, EventArgs e)
		{
			this.OpenFileLocation();
		}

		private void menuOpenURL_Click(object sender, EventArgs e)
		{
			DpiScaler.OpenUrl(this.taskItem.PageUrl, false);
		}

		/// <summary>
		/// The close button is visible only while the pointer is over the row; MouseLeave hides it
		/// again.
		/// </summary>
		private void OnlineResourcesItem_MouseEnter(object sender, EventArgs e)
		{
			this.btnClose.Visible = true;
		}

		private void OnlineResourcesItem_MouseLeave(object sender, EventArgs e)
		{
			this.btnClose.Visible = false;
		}

		/// <summary>
		/// The context menu is created with the components container, so it is disposed here along
		/// with the container.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if ((disposing) && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The progress bar spans x 10–148 and the tail label starts at x 154 on the same line,
		/// while the long label covers nearly the same width from x 6. Because the two layouts
		/// overlap, only the visibility flags set by ShowLongStatus and ShowProgressStatus keep
		/// them apart.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.pbTaskProgress = new GProgressBar();
			this.btnChangeStatue = new GButton();
			this.lbTailTaskStatus = new GLabel();
			this.lblTaskName = new GLabel();
			this.lbLongTaskStatus = new GLabel();
			this.btnClose = new GButton();
			this.contextMenuStrip1 = new ContextMenuStrip(this.components);
			this.menuDelete = new ToolStripMenuItem();
			this.menuDeleteAll = new ToolStripMenuItem();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.menuLocation = new ToolStripMenuItem();
			this.toolStripSeparator2 = new ToolStripSeparator();
			this.menuOpenURL = new ToolStripMenuItem();
			this.contextMenuStrip1.SuspendLayout();
			base.SuspendLayout();
			this.pbTaskProgress.Location = new Point(10, 32);
			this.pbTaskProgress.Name = "pbTaskProgress";
			this.pbTaskProgress.NewStyle = true;
			this.pbTaskProgress.ShowPercent = false;
			this.pbTaskProgress.Size = new Size(138, 6);
			this.pbTaskProgress.TabStop = false;
			this.btnChangeStatue.BackgroundSkin = "btnRetry";
			this.btnChangeStatue.Location = new Point(259, 18);
			this.btnChangeStatue.Name = "btnChangeStatue";
			this.btnChangeStatue.Size = new Size(22, 20);
			this.btnChangeStatue.Click += this.btnChangeStatue_Click;
			this.lbTailTaskStatus.Font = new Font("Segoe UI Semibold", 11f, FontStyle.Bold, GraphicsUnit.Pixel);
			this.lbTailTaskStatus.ForeColor = Color.FromArgb(170, 170, 170);
			this.lbTailTaskStatus.Location = new Point(154, 28);
			this.lbTailTaskStatus.Name = "lbTailTaskStatus";
			this.lbTailTaskStatus.Size = new Size(101, 13);
			this.lbTailTaskStatus.Text = "Analyzing";
			this.lblTaskName.Font = new Font("Segoe UI Semibold", 11f, FontStyle.Bold, GraphicsUnit.Pixel, 0);
			this.lblTaskName.ForeColor = Color.FromArgb(86, 86, 86);
			this.lblTaskName.Location = new Point(7, 8);
			this.lblTaskName.Name = "lblTaskName";
			this.lblTaskName.Size = new Size(248, 13);
			this.lblTaskName.Text = "Happy";
			this.lbLongTaskStatus.Font = new Font("Segoe UI Semibold", 11f, FontStyle.Bold, GraphicsUnit.Pixel);
			this.lbLongTaskStatus.ForeColor = Color.FromArgb(170, 170, 170);
			this.lbLongTaskStatus.Location = new Point(6, 28);
			this.lbLongTaskStatus.Name = "lbLongTaskStatus";
			this.lbLongTaskStatus.Size = new Size(247, 13);
			this.lbLongTaskStatus.Text = "Analyzing";
			this.btnClose.BackgroundSkin = "btnClose2";
			this.btnClose.Location = new Point(290, 18);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(22, 20);
			this.btnClose.Visible = false;
			this.btnClose.Click += this.btnClose_Click;
			ToolStripItemCollection items = this.contextMenuStrip1.Items;
			ToolStripItem[] array = new ToolStripItem[6];
			array[0] = this.menuDelete;
			array[1] = this.menuDeleteAll;
			array[2] = this.toolStripSeparator1;
			array[3] = this.menuLocation;
			array[4] = this.toolStripSeparator2;
			array[5] = this.menuOpenURL;
			items.AddRange(array);
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new Size(187, 104);
			this.contextMenuStrip1.Opening += this.contextMenuStrip1_Opening;
			this.menuDelete.Name = "menuDelete";
			this.menuDelete.Size = new Size(186, 22);
			this.menuDelete.Text = "Delete";
			this.menuDelete.Click += this.menuDelete_Click;
			this.menuDeleteAll.Name = "menuDeleteAll";
			this.menuDeleteAll.Size = new Size(186, 22);
			this.menuDeleteAll.Text = "Delete All";
			this.menuDeleteAll.Click += this.menuDeleteAll_Click;
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new Size(183, 6);
			this.menuLocation.Name = "menuLocation";
			this.menuLocation.Size = new Size(186, 22);
			this.menuLocation.Text = "Open file location";
			this.menuLocation.Click += this.menuLocation_Click;
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new Size(183, 6);
			this.menuOpenURL.Name = "menuOpenURL";
			this.menuOpenURL.Size = new Size(186, 22);
			this.menuOpenURL.Text = "Go to source page";
			this.menuOpenURL.Click += this.menuOpenURL_Click;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			this.ContextMenuStrip = this.contextMenuStrip1;
			base.GControls.Add(this.pbTaskProgress);
			base.GControls.Add(this.btnClose);
			base.GControls.Add(this.btnChangeStatue);
			base.GControls.Add(this.lblTaskName);
			base.GControls.Add(this.lbLongTaskStatus);
			base.GControls.Add(this.lbTailTaskStatus);
			base.Name = "OnlineResourcesItem";
			base.Size = new Size(320, 54);
			base.MouseEnter += this.OnlineResourcesItem_MouseEnter;
			base.MouseLeave += this.OnlineResourcesItem_MouseLeave;
			this.contextMenuStrip1.ResumeLayout(false);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// One key object shared by all instances; each instance still has its own Events list.
		/// </summary>
		private static readonly object FileSizeChangedKey = new object();

		/// <summary>
		/// Backing delegate for deleteAllEvent; it is swapped atomically by the accessors and
		/// invoked by menuDeleteAll_Click.
		/// </summary>
		private BoolActionHandler dc;

		/// <summary>
		/// Written on the thread that reports progress and read later on the UI thread by
		/// ApplyProgress.
		/// </summary>
		private int currentPercent;

		/// <summary>
		/// Released and set to null in OnlineResourcesItem_Disposed.
		/// </summary>
		private Icon siteIcon;

		private int saveStateLabelTop;

		private bool allreadyCollectDownloadTypeInfo;

		/// <summary>
		/// Set by the first CollectDownloadResult call, after which that method returns
		/// immediately.
		/// </summary>
		private bool allreadyCollectDownloadSuccessOrNotInfo;

		private long oldFileSize;

		private GLinkLabel lkRegister;

		public OnlineResourcesItem.ButtonState btnState;

		private IContainer components;

		private GProgressBar pbTaskProgress;

		private GButton btnChangeStatue;

		private GLabel lbTailTaskStatus;

		private GLabel lblTaskName;

		private GLabel lbLongTaskStatus;

		private GButton btnClose;

		private ContextMenuStrip contextMenuStrip1;

		private ToolStripMenuItem menuDelete;

		private ToolStripMenuItem menuDeleteAll;

		private ToolStripSeparator toolStripSeparator1;

		private ToolStripMenuItem menuLocation;

		private ToolStripSeparator toolStripSeparator2;

		private ToolStripMenuItem menuOpenURL;

		public enum ItemCode
		{
			Code0 = 0,
			Code1 = 1,
			Code2 = 2,
			Code3 = 3,
			Code4 = 4,
			Code5 = 5,
			Code6 = 6,
			Code7 = 7,
			Code8 = 8,
			Code9 = 9,
			Code10 = 10,
			Code11 = 11
		}

		/// <summary>
		/// Names the action the toggle button will trigger next, not the task's current state.
		/// </summary>
		public enum ButtonState
		{
			Pause,
			Retry
		}
	}
}
