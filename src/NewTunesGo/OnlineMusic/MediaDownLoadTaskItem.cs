/*
 * Shows one download task as a row in a list view, with a cover, a name, a progress bar, a status
 * line and a stop or retry button. It mirrors a DownloadTask: SetTask copies the task's current
 * state into the controls, then subscribes to its status, step, progress, thumbnail and completion
 * events. Those events can arrive off the UI thread, so each handler marshals through SafeInvoke
 * before it touches a control. User actions such as stop, restart, remove and delete-all go back
 * to the task, to TaskManager2's active-download count and to DownLoadTaskPage, which starts
 * queued downloads whenever a slot may have freed. Usage events are written through
 * DataCollectLogger on completion and on restart.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using ZALRELIN.Device;
using ZALRELIN.Common;
using WUL.Ctrls;
using WUL.Localization;
using NewTunesGo.NewNavigate;
using NewTunesGo.TaskManagement;
namespace NewTunesGo.OnlineMusic
{
	public partial class MediaDownLoadTaskItem : GCustomListViewItem
	{
		private IContainer components;
		private GProgressBar pbTaskProgress;
		private GButton btnChangeStatue;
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
		private GImage imgMediaType;
		private GLinkLabel txtAddTolibrary;
		private GImage imgCover;
		/// <summary>
		/// Backing delegate for deleteAllEvent; menuDeleteAll_Click invokes it with the "delete
		/// file" checkbox state.
		/// </summary>
		private FlagActionHandler fn;
		public event FlagActionHandler deleteAllEvent
		{
			// Adds the handler without a lock: it combines the delegate with a snapshot and swaps
			// it in only if the field still holds that snapshot, retrying when another thread
			// changed it in between.
			add
			{
				FlagActionHandler gDelegate = this.fn;
				FlagActionHandler gDelegate2;
				do
				{
					gDelegate2 = gDelegate;
					FlagActionHandler value2 = (FlagActionHandler)Delegate.Combine(gDelegate2, value);
					gDelegate = Interlocked.CompareExchange<FlagActionHandler>(ref this.fn, value2, gDelegate2);
				}
				while (gDelegate != gDelegate2);
			}
			// Removes the handler with the same compare-and-swap retry loop as the add accessor.
			remove
			{
				FlagActionHandler gDelegate = this.fn;
				FlagActionHandler gDelegate2;
				do
				{
					gDelegate2 = gDelegate;
					FlagActionHandler value2 = (FlagActionHandler)Delegate.Remove(gDelegate2, value);
					gDelegate = Interlocked.CompareExchange<FlagActionHandler>(ref this.fn, value2, gDelegate2);
				}
				while (gDelegate != gDelegate2);
			}
		}
		/// <summary>
		/// Key for FileSizeChanged in the base control's Events list; being static, every item
		/// shares the same key while keeping its own handler list.
		/// </summary>
		private static readonly object object_0 = new object();
		private DownloadTask downTask;
		private int currentPercent;
		/// <summary>
		/// Set the first time CollectDownloadResult reports, so a task's result is logged at most
		/// once even if completion is handled more than once.
		/// </summary>
		private bool allreadyCollectDownloadSuccessOrNotInfo;
		public Image ThumnailImg;
		private bool isStop;
		/// <summary>
		/// The components container owns the context menu, so disposing it also disposes the menu.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.components = new Container();
			this.pbTaskProgress = new GProgressBar();
			this.btnChangeStatue = new GButton();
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
			this.imgMediaType = new GImage();
			this.txtAddTolibrary = new GLinkLabel();
			this.imgCover = new GImage();
			this.contextMenuStrip1.SuspendLayout();
			((ISupportInitialize)this.imgMediaType).BeginInit();
			((ISupportInitialize)this.imgCover).BeginInit();
			base.SuspendLayout();
			this.pbTaskProgress.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.pbTaskProgress.Location = new Point(88, 34);
			this.pbTaskProgress.Name = "pbTaskProgress";
			this.pbTaskProgress.NewStyle = true;
			this.pbTaskProgress.ShowPercent = false;
			this.pbTaskProgress.Size = new Size(321, 5);
			this.pbTaskProgress.SkinName = "DownloadProgressBar_v80";
			this.pbTaskProgress.TabStop = false;
			this.pbTaskProgress.VisibleChanged += new EventHandler(this.pbTaskProgress_VisibleChanged);

			this.btnChangeStatue.Anchor = AnchorStyles.Right;
			this.btnChangeStatue.BackgroundSkin = "btnRetryTask_v80";
			this.btnChangeStatue.Location = new Point(432, 27);
			this.btnChangeStatue.Name = "btnChangeStatue";
			this.btnChangeStatue.Size = new Size(18, 18);
			this.btnChangeStatue.Click += new EventHandler(this.btnChangeStatue_Click);
			this.lblTaskName.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.lblTaskName.AutoEllipsis = true;
			this.lblTaskName.Font = new Font("Segoe UI", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
			this.lblTaskName.ForeColor = Color.FromArgb(32, 32, 32);
			this.lblTaskName.Location = new Point(89, 11);
			this.lblTaskName.Name = "lblTaskName";
			this.lblTaskName.Size = new Size(324, 19);
			this.lblTaskName.Text = "Happy";
			this.lbLongTaskStatus.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.lbLongTaskStatus.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
			this.lbLongTaskStatus.ForeColor = Color.FromArgb(179, 179, 179);
			this.lbLongTaskStatus.Location = new Point(90, 46);
			this.lbLongTaskStatus.Name = "lbLongTaskStatus";
			this.lbLongTaskStatus.Size = new Size(323, 15);
			this.lbLongTaskStatus.Text = "Analyzing";
			this.btnClose.Anchor = AnchorStyles.Right;
			this.btnClose.BackgroundSkin = "DownloadTaskClose_v80";
			this.btnClose.Location = new Point(453, 19);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(35, 35);
			this.btnClose.Visible = false;
			this.btnClose.Click += new EventHandler(this.btnClose_Click);
			this.contextMenuStrip1.Items.AddRange(new ToolStripItem[]
			{
				this.menuDelete,
				this.menuDeleteAll,
				this.toolStripSeparator1,
				this.menuLocation,
				this.toolStripSeparator2,
				this.menuOpenURL
			});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.ShowImageMargin = false;
			this.contextMenuStrip1.Size = new Size(162, 104);
			this.contextMenuStrip1.Opening += new CancelEventHandler(this.contextMenuStrip1_Opening);
			this.menuDelete.Name = "menuDelete";
			this.menuDelete.Size = new Size(161, 22);
			this.menuDelete.Text = "Delete";
			this.menuDelete.Click += new EventHandler(this.menuDelete_Click);
			this.menuDeleteAll.Name = "menuDeleteAll";
			this.menuDeleteAll.Size = new Size(161, 22);
			this.menuDeleteAll.Text = "Delete All";
			this.menuDeleteAll.Click += new EventHandler(this.menuDeleteAll_Click);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new Size(158, 6);
			this.menuLocation.Name = "menuLocation";
			this.menuLocation.Size = new Size(161, 22);
			this.menuLocation.Text = "Open file location";
			this.menuLocation.Click += new EventHandler(this.menuLocation_Click);
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new Size(158, 6);
			this.menuOpenURL.Name = "menuOpenURL";
			this.menuOpenURL.Size = new Size(161, 22);
			this.menuOpenURL.Text = "Go to source page";
			this.menuOpenURL.Click += new EventHandler(this.menuOpenURL_Click);
			this.imgMediaType.Location = new Point(93, 45);
			this.imgMediaType.Name = "imgMediaType";
			this.imgMediaType.Size = new Size(32, 17);
			this.imgMediaType.SizeMode = PictureBoxSizeMode.AutoSize;
			this.txtAddTolibrary.LinkColor = Color.FromArgb(35, 215, 81);
			this.txtAddTolibrary.Location = new Point(90, 51);
			this.txtAddTolibrary.Name = "txtAddTolibrary";
			this.txtAddTolibrary.Size = new Size(323, 13);
			this.txtAddTolibrary.TabStop = true;
			this.txtAddTolibrary.Text = "Added to Downloaded";
			this.txtAddTolibrary.Visible = false;
			this.txtAddTolibrary.VisitedLinkColor = Color.FromArgb(140, 208, 40);
			this.txtAddTolibrary.LinkClicked += new GLinkLabelLinkClickedEventHandler(this.txtAddTolibrary_LinkClicked);
			this.imgCover.DockWithMargin = true;
			this.imgCover.Location = new Point(13, 7);
			this.imgCover.Name = "imgCover";
			this.imgCover.Size = new Size(60, 60);
			this.imgCover.SizeMode = PictureBoxSizeMode.Zoom;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			this.ContextMenuStrip = this.contextMenuStrip1;
			base.GControls.Add(this.imgCover);
			base.GControls.Add(this.pbTaskProgress);
			base.GControls.Add(this.btnChangeStatue);
			base.GControls.Add(this.lblTaskName);
			base.GControls.Add(this.lbLongTaskStatus);
			base.GControls.Add(this.imgMediaType);
			base.GControls.Add(this.txtAddTolibrary);
			base.GControls.Add(this.btnClose);
			base.Name = "MediaDownLoadTaskItem";
			base.Size = new Size(493, 75);
			this.MouseEnter += new EventHandler(this.MediaDownLoadTaskItem_MouseEnter);
			this.MouseLeave += new EventHandler(this.MediaDownLoadTaskItem_MouseLeave);
			this.contextMenuStrip1.ResumeLayout(false);
			((ISupportInitialize)this.imgMediaType).EndInit();
			((ISupportInitialize)this.imgCover).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
		public MediaDownLoadTaskItem()
		{
			// The controls must exist before InitLanguage sets menu texts and before the menu is
			// scaled.
			this.InitializeComponent();
			this.InitLanguage();
			DpiScaler.ScaleMenu(this.contextMenuStrip1);
		}
		private void InitLanguage()
		{
			// Each text falls back to the given English string when the resource key has no
			// translation.
			this.menuDelete.Text = ML.GetText("INF_DownloadDelete", "Delete");
			this.menuDeleteAll.Text = ML.GetText("INF_DownloadDeleteAll", "Delete All");
			this.menuLocation.Text = ML.GetText("INF_DownloadOpenFileLocation", "Open file location");
			this.menuOpenURL.Text = ML.GetText("INF_DownloadOpenSourcePage", "Go to source page");
		}
		public MediaDownLoadTaskItem(DownloadTask downloadTask) : this()
		{
			this.SetTask(downloadTask);
		}
		/// <summary>
		/// The controls are filled from the task's current state before the events are bound, so
		/// later events only need to apply changes.
		/// </summary>
		public void SetTask(DownloadTask downloadTask)
		{
			this.downTask = downloadTask;
			this.InitTaskInfo();
			this.UpdateStatusButton();
			this.BindTaskEvents();
		}
		private void InitTaskInfo()
		{
			this.lblTaskName.Text = this.downTask.FileName;
			this.lbLongTaskStatus.Text = this.downTask.StateText;
			this.ProgressPercent = this.downTask.ProgressPercentage;
			this.LoadCover();
		}
		/// <summary>
		/// Running or waiting tasks show a stop skin and stopped or failed ones a retry skin;
		/// completed and post-download failure states leave the skin as it is.
		/// </summary>
		private void UpdateStatusButton()
		{
			switch (this.downTask.DownloadStatus)
			{
			case DownloadStatusType.Wait:
			case DownloadStatusType.Running:
				this.btnChangeStatue.BackgroundSkin = "btnStopDownload_v80";
				return;
			case DownloadStatusType.Stop:
			case DownloadStatusType.AnalyseFaild:
			case DownloadStatusType.DownloadFaild:
				this.btnChangeStatue.BackgroundSkin = "btnRetryTask_v80";
				return;
			case DownloadStatusType.SuccessComplete:
			case DownloadStatusType.ConvertFaild:
			case DownloadStatusType.FixID3Faild:
			case DownloadStatusType.AddToLibraryFaild:
				break;
			default:
				return;
			}
		}
		/// <summary>
		/// These handlers hold a reference to this item from the task; they are not removed
		/// anywhere in this class.
		/// </summary>
		private void BindTaskEvents()
		{
			this.downTask.DownloadStatusChanged += new EventHandler(this.OnDownloadStatusChanged);
			this.downTask.DownloadStepChanged += new EventHandler(this.OnDownloadStepChanged);
			this.downTask.ProgressChanged += new ProgressChangedEventHandler(this.OnProgressChanged);
			this.downTask.UpdateMediaThumbnailCompeleted += new EventHandler(this.OnThumbnailUpdated);
			this.downTask.Completed += new TaskCompletedHandler(this.OnTaskCompleted);
		}
		/// <summary>
		/// Runs when the task finishes, in any outcome. The active count is lowered on the raising
		/// thread before the UI work is queued, and nothing at all is done while AppUtil.IsBusy is
		/// set.
		/// </summary>
		private void OnTaskCompleted(object sender, TaskEventArgs3 e)
		{
			if (AppUtil.IsBusy)
			{
				return;
			}
			TaskManager2.DecrementActiveCount();
			base.SafeInvoke(delegate
			{
				// On success the row switches to a finished layout: media-type badge, duration and
				// size text, the "Downloaded" link, and no progress bar or status button.
				if (this.downTask.DownloadStatus == DownloadStatusType.SuccessComplete)
				{
					if (this.downTask.MediaType == MediaType.Video)
					{
						this.imgMediaType.SkinName = "imgMp4";
					}
					else
					{
						this.imgMediaType.SkinName = "imgMp3";
					}
					// Places the status text after the badge; with the designer's left of 93 and
					// width of 32 that is 93 + 32 + 40 = 165.
					this.lbLongTaskStatus.Left = this.imgMediaType.Left + this.imgMediaType.Width + 40;
					string durationFormat = "{0:D2}:{1:D2}:{2:D2}";
					TimeSpan fileDuration = this.downTask.FileDuration;
					object hours = fileDuration.Hours;
					TimeSpan fileDuration2 = this.downTask.FileDuration;
					object minutes = fileDuration2.Minutes;
					TimeSpan fileDuration3 = this.downTask.FileDuration;
					// Formats the duration as hours, minutes and seconds with two digits each, so
					// 1 h 2 min 5 s becomes "01:02:05".
					string text = string.Format(durationFormat, hours, minutes, fileDuration3.Seconds);
					this.txtAddTolibrary.Text = ML.GetText("INF_DownloadInfo1", "Have already added in \"Downloaded\"");
					this.txtAddTolibrary.Visible = true;
					this.lbLongTaskStatus.Top = this.imgMediaType.Top = this.pbTaskProgress.Top - 3;

                    this.lbLongTaskStatus.Text = string.Format("{0}           {1}", text, DpiScaler.FormatSize(this.downTask.FileSize));

                    this.pbTaskProgress.Visible = false;
					this.btnChangeStatue.Visible = false;
					this.lbLongTaskStatus.Visible = true;
					this.lbLongTaskStatus.ForeColor = Color.FromArgb(170, 170, 170);
					this.lbLongTaskStatus.Location = new Point(this.lbLongTaskStatus.Location.X, DpiScaler.Scale(32));
					TunesGoForm.Instance.ShowNewMusicOfDownload(true);
					MusicLibraryNavigateControl.Instance.method_12();
					MusicLibraryNavigateControl.Instance.method_25(this.downTask.DownloadPlaylistName);
					this.CollectDownloadResult();
				}
				else
				{
					this.CollectDownloadResult();
				}
				if (TunesGoForm.Instance != null)
				{
					TunesGoForm.Instance.method_47(DownloadTaskForm.Instance.CurrentTasksCount);
				}
				if (DownloadTaskForm.Instance != null)
				{
					DownloadTaskForm.Instance.UpdateButtonStates();
				}
				// Checked again here because the queued delegate may run after the busy state
				// changed; the next queued downloads start only when it is clear.
				if (AppUtil.IsBusy)
				{
					return;
				}
				Logger.b("===downTask_Completed StartDownloadNext", ZALRELIN.Common.LogLevel.Debug);
				DownLoadTaskPage.GetInstance().StartNextDownloads();
			});
		}
		/// <summary>
		/// Runs only for an unregistered copy and a task still flagged NeedCheckAuth. ConsumeCount
		/// is called only when the stored "DownMp3FromYoutube" value is below 10, and the flag is
		/// cleared either way, so one task reaches this at most once.
		/// </summary>
		private void ConsumeDownloadQuota()
		{
			if (!RegistrationManager.smethod_1() && this.downTask.NeedCheckAuth)
			{
				int count = 0;
				RegistrationManager.GetRegistryValue("DownMp3FromYoutube", out count);
				if (count < 10)
				{
					RegistrationManager.ConsumeCount("DownMp3FromYoutube", -1);
				}
				this.downTask.NeedCheckAuth = false;
			}
		}
		/// <summary>
		/// A stopped task is not reported, and the flag makes any later call a no-op. Audio tasks
		/// report their bitrate in kbps, video tasks their quality with a "p" suffix; other media
		/// types send empty format and quality.
		/// </summary>
		private void CollectDownloadResult()
		{
			if (this.downTask.DownloadStatus == DownloadStatusType.Stop)
			{
				return;
			}
			if (this.allreadyCollectDownloadSuccessOrNotInfo)
			{
				return;
			}
			this.allreadyCollectDownloadSuccessOrNotInfo = true;
			string downloadPLlistFrom = this.downTask.DownloadPLlistFrom;
			string format = "";
			string quality = "";
			switch (this.downTask.MediaType)
			{
			case MediaType.Audio:
				format = "MP3";
				quality = this.downTask.AudioBitrate + " kbps";
				break;
			case MediaType.Video:
				format = "MP4";
				quality = this.downTask.IVideoQuality + " p";
				break;
			}
			string completeState = "Success";
			string eventName = "Download_Complete";
			KeyValuePair<string, string>[] array = new KeyValuePair<string, string>[4];
			array[0] = DataCollectLogger.MakePair("DownloadFormat", format);
			array[1] = DataCollectLogger.MakePair("DownloadQuality", quality);
			array[2] = DataCollectLogger.MakePair("DownloadState", this.downTask.DownloadStatus.ToString());
			array[3] = DataCollectLogger.MakePair("DownloadFrom", downloadPLlistFrom);
			DataCollectLogger.WriteLog(eventName, array);
			if (this.downTask != null)
			{
				string infoEventName = "DownloadInfo";
				KeyValuePair<string, string>[] array2 = new KeyValuePair<string, string>[6];
				array2[0] = DataCollectLogger.MakePair("Download_URL", this.downTask.PageUrl);
				array2[1] = DataCollectLogger.MakePair("DownloadCompleteState", completeState);
				array2[2] = DataCollectLogger.MakePair("DownloadFailReason", this.downTask.DownloadStatus.ToString());
				array2[3] = DataCollectLogger.MakePair("DownloadFrom", downloadPLlistFrom);
				array2[4] = DataCollectLogger.MakePair("DownloadPlaylistName", this.downTask.DownloadPlaylistName + "(" + this.downTask.DownloadPlaylistName + ")");
				array2[5] = DataCollectLogger.MakePair("DownloadFormat", format);
				DataCollectLogger.WriteLog(infoEventName, array2);
			}
		}
		/// <summary>
		/// Thumbnail events may come from a worker thread, so loading is queued onto the UI thread.
		/// </summary>
		private void OnThumbnailUpdated(object sender, EventArgs e)
		{
			base.SafeInvoke(new MethodInvoker(this.LoadThumbnail));
		}
		/// <summary>
		/// The event arguments are captured in a ProgressState so that the queued UI update reads
		/// the values of this event and not a later one.
		/// </summary>
		private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			MediaDownLoadTaskItem.ProgressState state = new MediaDownLoadTaskItem.ProgressState();
			state.ProgressArgs = e;
			state.Owner = this;
			if (this.isStop)
			{
				return;
			}
			base.SafeInvoke(new MethodInvoker(state.UpdateProgressUi));
		}
		/// <summary>
		/// Builds the status line from the task's state. A running task with a known size shows
		/// done, total, speed and remaining time; with no positive size it falls back to downloaded
		/// bytes and speed. A stopped task shows speed and state text, and every other state only
		/// the state text.
		/// </summary>
		private void ShowTransferStatus(string remainingText)
		{
			switch (this.downTask.DownloadStatus)
			{
			default:
				this.lbLongTaskStatus.Text = this.downTask.StateText;
				return;
			case DownloadStatusType.Running:
				if (this.downTask.FileSize > 0L)
				{
					this.lbLongTaskStatus.Text = string.Format("{0} of {1} - {2}/S,{3} remaining", new object[]
					{
						DpiScaler.FormatSize(this.downTask.DownloadedFileSize),
						DpiScaler.FormatSize(this.downTask.FileSize),
                        DpiScaler.FormatSize(this.downTask.DownloadSpeed),
						remainingText
					});
					return;
				}
				this.lbLongTaskStatus.Text = string.Format(ML.GetText("INF_DownloadUnknownSizeProgress", "{0}Downloaded,{1}/S"), DpiScaler.FormatSize(this.downTask.DownloadedFileSize), DpiScaler.FormatSize(this.downTask.DownloadSpeed));
				return;
			case DownloadStatusType.Stop:
				if (this.downTask.FileSize > 0L)
				{
					this.lbLongTaskStatus.Text = string.Format(ML.GetText("INF_DownloadPaused", "{0}/S,{1}"), DpiScaler.FormatSize(this.downTask.DownloadSpeed), this.downTask.StateText);
					return;
				}
				this.lbLongTaskStatus.Text = string.Format(ML.GetText("INF_DownloadUnknownSizePaused", "{0}Downloaded,{1}/S, {2}"), DpiScaler.FormatSize(this.downTask.DownloadedFileSize), DpiScaler.FormatSize(this.downTask.DownloadSpeed), this.downTask.StateText);
				return;
			}
		}
		/// <summary>
		/// A step change can alter both the file name and the state text, so both are refreshed on
		/// the UI thread.
		/// </summary>
		private void OnDownloadStepChanged(object sender, EventArgs e)
		{
			base.SafeInvoke(new MethodInvoker(this.RefreshTaskText));
		}
		public void ShowPausedState()
		{
			this.lbLongTaskStatus.Text = ML.GetText("INF_DownloadPaused", "Paused");
			this.btnChangeStatue.BackgroundSkin = "btnRetryTask_v80";
		}
		private void OnDownloadStatusChanged(object sender, EventArgs e)
		{
			base.SafeInvoke(new MethodInvoker(this.UpdateStatusUi));
		}
		/// <summary>
		/// True for any of the five failure states, whether analysis, download, conversion, ID3
		/// fixing or adding to the library failed.
		/// </summary>
		public bool IsFaild
		{
			get
			{
				return this.downTask.DownloadStatus == DownloadStatusType.DownloadFaild || this.downTask.DownloadStatus == DownloadStatusType.AnalyseFaild || this.downTask.DownloadStatus == DownloadStatusType.ConvertFaild || this.downTask.DownloadStatus == DownloadStatusType.FixID3Faild || this.downTask.DownloadStatus == DownloadStatusType.AddToLibraryFaild;
			}
		}
		/// <summary>
		/// True when the task has already passed the download step but its downloaded file is gone,
		/// so the later steps have nothing to work on.
		/// </summary>
		public bool isNeedReDownload
		{
			get
			{
				return (this.downTask.DownloadStep == DownloadStepType.Convert || this.downTask.DownloadStep == DownloadStepType.FixID3 || this.downTask.DownloadStep == DownloadStepType.AddToLibrary) && !File.Exists(this.downTask.DownloadFileName);
			}
		}
		/// <summary>
		/// None counts as running, so the status button stops a task in that state rather than
		/// restarting it.
		/// </summary>
		public bool IsRunning
		{
			get
			{
				return this.downTask.DownloadStatus == DownloadStatusType.Wait || this.downTask.DownloadStatus == DownloadStatusType.Running || this.downTask.DownloadStatus == DownloadStatusType.None;
			}
		}
		/// <summary>
		/// Failed tasks get red text at the 32-pixel row with the bar hidden; other tasks get grey
		/// text, moved to the 47-pixel row while the bar is visible.
		/// </summary>
		private void UpdateStatusLayout()
		{
			if (this.IsFaild)
			{
				this.lbLongTaskStatus.ForeColor = Color.Red;
				this.lbLongTaskStatus.Location = new Point(this.lbLongTaskStatus.Location.X, DpiScaler.Scale(32));
				this.pbTaskProgress.Visible = false;
				return;
			}
			this.lbLongTaskStatus.ForeColor = Color.FromArgb(170, 170, 170);
			if (this.pbTaskProgress.Visible)
			{
				this.lbLongTaskStatus.Location = new Point(this.lbLongTaskStatus.Location.X, DpiScaler.Scale(47));
			}
		}
		public void StopTask(bool byUser = true)
		{
			if (this.downTask != null)
			{
				// The byUser flag is passed through to the task unchanged. The active count is
				// lowered only for a running task. A waiting task never raised it.
				bool wasRunning = this.downTask.DownloadStatus == DownloadStatusType.Running;
				this.downTask.method_41(byUser);
				if (wasRunning)
				{
					TaskManager2.DecrementActiveCount();
				}
			}
		}
		/// <summary>
		/// A saved thumbnail takes priority; otherwise audio and station tasks get the audio cover
		/// skin and video tasks the video one. Other media types leave the cover unchanged.
		/// </summary>
		public void LoadCover()
		{
			if (System.IO.File.Exists(downTask.ThumbnailFile))
			{
				this.imgCover.Image = Image.FromFile(this.downTask.ThumbnailFile);
				return;
			}
			switch (this.downTask.MediaType)
			{
			case MediaType.AudioStation:
				this.imgCover.SkinName = "AudioDownCover";
				return;
            case MediaType.Audio:
                this.imgCover.SkinName = "AudioDownCover";
                return;
			case MediaType.Video:
				this.imgCover.SkinName = "VideoDownCover";
				return;
			}
		}
		/// <summary>
		/// A failed task, or one whose downloaded file vanished, goes through method_47; any other
		/// task is only set to Wait. It starts now only if TaskManager2 allows another download,
		/// and that start is what raises the active count which StopTask, RemoveItem and
		/// OnTaskCompleted lower again; otherwise it stays waiting for StartNextDownloads.
		/// </summary>
		public void RestartTask()
		{
			if (this.downTask != null)
			{
				this.LogRestart();
				if (this.IsFaild || this.isNeedReDownload)
				{
					this.downTask.method_47();
				}
				else
				{
					this.downTask.DownloadStatus = DownloadStatusType.Wait;
				}
				if (TaskManager2.gclass70_0.CanStartDownload())
				{
					this.downTask.StartTask();
					TaskManager2.IncrementActiveCount();
				}
			}
		}
		/// <summary>
		/// The order matters: quota is settled first, a running task is cancelled and its slot
		/// released, the row and the task leave their lists, the file is optionally deleted, and
		/// only then are queued downloads started to fill the freed slot.
		/// </summary>
		public void RemoveItem(bool deleteFile = false, bool refresh = true)
		{
			if (this.downTask == null)
			{
				return;
			}
			if (this.IsRunning || this.IsFaild)
			{
				this.ConsumeDownloadQuota();
			}
			if (this.TaskItem.DownloadStatus == DownloadStatusType.Running)
			{
				this.downTask.CancelTask();
				TaskManager2.DecrementActiveCount();
			}
			this.Owner.Items.Remove(this);
			TaskManager2.gclass70_0.GetTasks().Remove(this.downTask);
			if (deleteFile)
			{
				AppUtil.DeleteFileWithRetry(this.downTask.DownloadFileName);
			}
			DownLoadTaskPage.GetInstance().StartNextDownloads();
		}
		private void LogRestart()
		{
			// Every new task starts through RestartTask too; only a paused or failed task is
			// restarted. A task from a link has only its PageUrl.
			if (this.downTask.DownloadStatus != DownloadStatusType.Stop && !this.IsFaild)
			{
				return;
			}
			if (string.IsNullOrEmpty(this.downTask.PageUrl))
			{
				DataCollectLogger.WriteLog("Download_Restart", new KeyValuePair<string, string>[]
				{
					DataCollectLogger.MakePair("DownloadURL", this.downTask.SourceUrl)
				});
				if (this.downTask != null && this.IsFaild)
				{
					DataCollectLogger.WriteLog("Download_ReDownload", new KeyValuePair<string, string>[]
					{
						DataCollectLogger.MakePair("DownloadURL", this.downTask.SourceUrl)
					});
					return;
				}
			}
			else
			{
				DataCollectLogger.WriteLog("Download_Restart", new KeyValuePair<string, string>[]
				{
					DataCollectLogger.MakePair("DownloadURL", this.downTask.PageUrl)
				});
				if (this.downTask != null && this.IsFaild)
				{
					DataCollectLogger.WriteLog("Download_ReDownload", new KeyValuePair<string, string>[]
					{
						DataCollectLogger.MakePair("DownloadURL", this.downTask.PageUrl)
					});
				}
			}
		}
		/// <summary>
		/// The button is disabled while it acts and for a further 500 ms sleep on the UI thread;
		/// the finally block re-enables it even if stopping or restarting throws.
		/// </summary>
		private void btnChangeStatue_Click(object sender, EventArgs e)
		{
			this.btnChangeStatue.Enabled = false;
			try
			{
				if (this.IsRunning)
				{
					// Stopping frees a slot, so the next queued download is started straight away.
					this.StopTask(true);
					DownLoadTaskPage.GetInstance().StartNextDownloads();
				}
				else
				{
					this.RestartTask();
				}
				DownLoadTaskPage.GetInstance().RefreshTaskForm();
			}
			finally
			{
				Thread.Sleep(500);
				this.btnChangeStatue.Enabled = true;
			}
		}
		private void btnClose_Click(object sender, EventArgs e)
		{
			this.DeleteTask();
		}
		/// <summary>
		/// Opening the file location is offered only for a finished download, since only then does
		/// the file exist.
		/// </summary>
		private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
		{
			if (this.downTask.DownloadStatus == DownloadStatusType.SuccessComplete)
			{
				this.menuLocation.Enabled = true;
			}
			else
			{
				this.menuLocation.Enabled = false;
			}
			if (string.IsNullOrEmpty(this.downTask.PageUrl))
			{
				this.menuOpenURL.Visible = true;
			}
			else
			{
				this.menuOpenURL.Visible = true;
			}
			// Scaled on every opening as well as in the constructor.
			DpiScaler.ScaleMenu(this.contextMenuStrip1);
		}
		private void menuDelete_Click(object sender, EventArgs e)
		{
			this.btnClose_Click(sender, e);
		}
		/// <summary>
		/// The checkbox in the dialog decides whether files are deleted too; the item itself
		/// removes nothing and only hands that flag to whoever subscribed to deleteAllEvent.
		/// </summary>
		private void menuDeleteAll_Click(object sender, EventArgs e)
		{
			using (CheckBoxConfirmForm checkBoxConfirmForm = new CheckBoxConfirmForm(ML.GetText("INF_DownloadDeletAllTask", "Are you sure you want to delete all of the items from the list?"), ML.GetText("INF_DownloadConfirmDeleteFile", "Delete original file as well"), MediaConstants.InformationTitle, ML.GetText("INF_DownloadDelete", "Delete"), ML.GetText("INF_ConfirmCancelBtn", "Cancel"), false, true))
			{
				if (checkBoxConfirmForm.ShowDialog(TunesGoForm.Instance) == DialogResult.Yes && this.fn != null)
				{
					this.fn(checkBoxConfirmForm.IsCheck);
				}
			}
		}
		private void menuLocation_Click(object sender, EventArgs e)
		{
			this.OpenFileLocation();
		}
		/// <summary>
		/// Prefers the page the media was found on and falls back to the direct source address when
		/// no page is known.
		/// </summary>
		private void menuOpenURL_Click(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(this.downTask.PageUrl))
			{
				DpiScaler.OpenUrl(this.downTask.PageUrl, false);
				return;
			}
			DpiScaler.OpenUrl(this.downTask.SourceUrl, false);
		}
		/// <summary>
		/// The close button is shown only while the pointer is over the row.
		/// </summary>
		private void MediaDownLoadTaskItem_MouseEnter(object sender, EventArgs e)
		{
			this.btnClose.Visible = true;
		}
		private void MediaDownLoadTaskItem_MouseLeave(object sender, EventArgs e)
		{
			this.btnClose.Visible = false;
		}
		/// <summary>
		/// Opens the downloaded-tracks view filtered to this single task's int_4 value.
		/// </summary>
		private void txtAddTolibrary_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
		{
			DataCollectLogger.LogEmptyEvent("Task_ClickLink");
			if (null != TunesGoForm.Instance)
			{
				TunesGoForm mainForm = TunesGoForm.Instance;
				List<int> list = new List<int>();
				list.Add(this.downTask.int_4);
				mainForm.ShowDownloadedTracks(list);
			}
		}
		/// <summary>
		/// Keeps the status text directly under the name while the bar is hidden and moves it below
		/// the bar when the bar appears; UpdateStatusLayout uses the same 32 and 47 pixel rows.
		/// </summary>
		private void pbTaskProgress_VisibleChanged(object sender, EventArgs e)
		{
			if (!this.pbTaskProgress.Visible)
			{
				this.lbLongTaskStatus.Location = new Point(this.lbLongTaskStatus.Location.X, DpiScaler.Scale(32));
				return;
			}
			this.lbLongTaskStatus.Location = new Point(this.lbLongTaskStatus.Location.X, DpiScaler.Scale(47));
		}
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
		}
		/// <summary>
		/// Called on the UI thread for each status change. Whatever the state, it finishes with
		/// UpdateStatusLayout, which sets colour and position.
		/// </summary>
		private void UpdateStatusUi()
		{
			this.lbLongTaskStatus.Text = this.downTask.StateText;
			switch (this.downTask.DownloadStatus)
			{
			case DownloadStatusType.Wait:
			case DownloadStatusType.Running:
				this.pbTaskProgress.Visible = true;
				this.btnChangeStatue.BackgroundSkin = "btnStopDownload_v80";
				break;
			case DownloadStatusType.Stop:
				this.btnChangeStatue.BackgroundSkin = "btnRetryTask_v80";
				break;
			case DownloadStatusType.SuccessComplete:
				// On success the name is replaced by string_17 when that is set, otherwise the
				// current name stays.
				if (!string.IsNullOrEmpty(this.downTask.string_17))
				{
					this.lblTaskName.Text = this.downTask.string_17;
				}
				this.pbTaskProgress.Visible = false;
				break;
			case DownloadStatusType.AnalyseFaild:
			case DownloadStatusType.DownloadFaild:
			case DownloadStatusType.ConvertFaild:
			case DownloadStatusType.FixID3Faild:
			case DownloadStatusType.AddToLibraryFaild:
				this.pbTaskProgress.Visible = false;
				// A download failure keeps the bar's value; failures in any other step reset it to
				// 0.
				if (this.downTask.DownloadStatus != DownloadStatusType.DownloadFaild)
				{
					this.pbTaskProgress.Value = 0;
				}
				this.btnChangeStatue.BackgroundSkin = "btnRetryTask_v80";
				break;
			}
			this.UpdateStatusLayout();
		}
		private void RefreshTaskText()
		{
			this.lbLongTaskStatus.Text = this.downTask.StateText;
			this.lblTaskName.Text = this.downTask.FileName;
		}
		/// <summary>
		/// Unlike LoadCover, this keeps the current cover when no thumbnail file exists.
		/// </summary>
		private void LoadThumbnail()
		{
			if (File.Exists(this.downTask.ThumbnailFile))
			{
				this.imgCover.Image = Image.FromFile(this.downTask.ThumbnailFile);
			}
		}
		/// <summary>
		/// Holds the arguments of one progress event together with its item, so UpdateProgressUi
		/// can run later on the UI thread.
		/// </summary>
		private sealed class ProgressState
		{
			public ProgressChangedEventArgs ProgressArgs;
			public MediaDownLoadTaskItem Owner;
			/// <summary>
			/// Stores the percent on the item, brings the bar back unless the task has failed, then
			/// writes the status text for the current step.
			/// </summary>
			public void UpdateProgressUi()
			{
				this.Owner.currentPercent = this.ProgressArgs.ProgressPercentage;
				this.Owner.ProgressPercent = this.Owner.currentPercent;
				if (!this.Owner.pbTaskProgress.Visible)
				{
					this.Owner.pbTaskProgress.Visible = !this.Owner.IsFaild;
					if (!this.Owner.pbTaskProgress.Visible)
					{
						this.Owner.pbTaskProgress.Value = 0;
					}
				}
				switch (this.Owner.downTask.DownloadStep)
				{
				case DownloadStepType.Downloading:
				{
					// method_46 returns TimeSpan.MaxValue when no remaining time is available, and
					// the text is then left as a single space.
					TimeSpan timeSpan = this.Owner.downTask.method_46();
					string remainingText = " ";
					if (timeSpan != TimeSpan.MaxValue)
					{
						remainingText = DpiScaler.FormatTimeLeft(timeSpan);
					}
					this.Owner.ShowTransferStatus(remainingText);
					return;
				}
				case DownloadStepType.Convert:
					// During conversion the event's percent is shown directly, for example
					// "Converting 45%".
					this.Owner.lbLongTaskStatus.Text = string.Format(ML.GetText("INF_InfoConverting", "Converting") + " {0}%", this.ProgressArgs.ProgressPercentage);
					return;
				}
				// Any other step shows only the task's state text.
				this.Owner.lbLongTaskStatus.Text = this.Owner.downTask.StateText;
			}
		}
		public DownloadTask TaskItem
		{
			get
			{
				return this.downTask;
			}
		}
		/// <summary>
		/// Reads and writes the progress bar itself, so the value shown is the only stored percent.
		/// </summary>
		public int ProgressPercent
		{
			get
			{
				return this.pbTaskProgress.Value;
			}

			// Values are clamped to 0..100 before they reach the bar: 130 becomes 100 and -5
			// becomes 0.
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
                this.pbTaskProgress.Value = value;
            }
		}
		public event EventHandler FileSizeChanged
		{
			add
			{
				base.Events.AddHandler(MediaDownLoadTaskItem.object_0, value);
			}
			remove
			{
				base.Events.RemoveHandler(MediaDownLoadTaskItem.object_0, value);
			}
		}
	}
}
