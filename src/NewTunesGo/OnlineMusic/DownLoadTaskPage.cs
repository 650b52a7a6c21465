/*
 * Manages the download center's list of download tasks as a WinForms user control. The Add methods
 * first pass CheckDownloadQuota, which can consume quota and play a short animation. Each
 * resulting DownloadTask is wrapped in a MediaDownLoadTaskItem, added both to lvDownloadlist and
 * to the task list held by TaskManager2.gclass70_0, and started with RestartTask. Bulk actions go
 * through ExecuteTaskAction: it shows a waiting panel, runs a BackgroundTask whose callback pushes
 * the list work through SafeInvoke, and hides the panel again in OnActionFinished. ClearAllTasks
 * and CancelAllItems empty both lists, ReloadTasks rebuilds the view from the TaskManager2 list,
 * and RefreshTaskForm passes the current task count to the main form after most changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NewTunesGo.MediaPlay;
using NewTunesGo.Navigate;
using NewTunesGo.Share;
using NewTunesGo.TaskManagement;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;
using ZALRELIN.UI.MediaPlay;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.OnlineMusic
{
	/// <summary>
	/// Every entry in lvDownloadlist.Items is treated as a MediaDownLoadTaskItem. The foreach loops
	/// cast each entry, which throws InvalidCastException on any other item type. The indexed loops
	/// use as and skip entries that are not of that type.
	/// </summary>
	public class DownLoadTaskPage : GUserControl
	{
		public delegate void TaskStateChangedHandler(ZALRELIN.TaskManagement.TaskState taskState, string message);

		public delegate void ObjectCallbackHandler(object state);

		private IContainer components;

        /// <summary>
        /// Rows of download tasks; each row's TaskItem is the DownloadTask it shows and controls.
        /// </summary>
        private GCustomListView lvDownloadlist;

        private GImage imgWatermark;

		/// <summary>
		/// Placeholder that holds imgWatermark and lbinfo; it is made visible when lvDownloadlist
		/// is empty and hidden once the list has items.
		/// </summary>
		private GPanel panelCover;

        private GLabel lbinfo;
		
		/// <summary>
		/// Each constructed page overwrites this field, so GetInstance returns the most recently
		/// built page.
		/// </summary>
		private static DownLoadTaskPage instance;

		private object syncRoot;

		/// <summary>
		/// Holds the TrackLoadTask created by the latest AddSpotifyDownload; ClearAllTasks calls
		/// f() and c(500) on it when it is set.
		/// </summary>
		private TrackLoadTask analyeSpotifyTracksTask;

		/// <summary>
		/// These invokers are created on first use and cached in static fields, so all pages share
		/// them. They can be static because ShowWaitingPanel, HideWaitingPanel and UpdateTaskCount
		/// are static and reach only DownloadTaskForm.Instance and TunesGoForm.Instance.
		/// </summary>
		private static MethodInvoker showWaitingInvoker;

		private static MethodInvoker hideWaitingInvoker;

		private static MethodInvoker updateCountInvoker;

		/// <summary>
		/// Disposes the designer container only on an explicit dispose, then lets the base class
		/// release its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: the list fills the control, while panelCover is anchored to none so it
		/// keeps its place relative to the centre on resize. Both are added to GControls, and
		/// visibility decides which one the user sees. The label text set here is replaced in the
		/// constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lvDownloadlist = new GCustomListView();
			this.imgWatermark = new GImage();
			this.panelCover = new GPanel();
			this.lbinfo = new GLabel();
			((System.ComponentModel.ISupportInitialize)this.imgWatermark).BeginInit();
			this.panelCover.SuspendLayout();
			base.SuspendLayout();
			this.lvDownloadlist.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.lvDownloadlist.BackColor = Color.Transparent;
			this.lvDownloadlist.BorderColor = Color.Transparent;
			this.lvDownloadlist.BorderStyle = BorderStyle.None;
			this.lvDownloadlist.Dock = DockStyle.Fill;
			this.lvDownloadlist.EvenLineColor = Color.White;
			this.lvDownloadlist.FixedItemSize = 75;
			this.lvDownloadlist.FrameSelectionBorderColor = Color.FromArgb(224, 242, 255);
			this.lvDownloadlist.GridLines = ListViewGridLines.Horizontal;
			this.lvDownloadlist.GridLinesColor = Color.Gainsboro;
			this.lvDownloadlist.HeaderStyle = ColumnHeaderStyle.None;
			this.lvDownloadlist.HighlightBackColor = Color.FromArgb(235, 250, 231);
			this.lvDownloadlist.HighlightForeColor = Color.FromArgb(45, 45, 45);
			this.lvDownloadlist.HighlightNoFocusBackColor = Color.FromArgb(235, 250, 231);
			this.lvDownloadlist.HighlightNoFocusForeColor = Color.FromArgb(45, 45, 45);
			this.lvDownloadlist.HotlightBackColor = Color.FromArgb(235, 250, 231);
			this.lvDownloadlist.HotlightForeColor = Color.FromArgb(45, 45, 45);
			this.lvDownloadlist.Location = new Point(0, 0);
			this.lvDownloadlist.Name = "lvDownloadlist";
			this.lvDownloadlist.OutlineColor = Color.Empty;
			this.lvDownloadlist.Size = new Size(450, 485);
			this.lvDownloadlist.TabIndex = 2;
			this.lvDownloadlist.TabStop = true;
			this.lvDownloadlist.GControlAdded += new GControlEventHandler(this.lvDownloadlist_GControlAdded);
			this.lvDownloadlist.GControlRemoved += new GControlEventHandler(this.lvDownloadlist_GControlRemoved);
			this.lvDownloadlist.DoubleClick += new EventHandler(this.lvDownloadlist_DoubleClick);
			this.lvDownloadlist.KeyDown += new KeyEventHandler(this.lvDownloadlist_KeyDown);
			this.imgWatermark.Anchor = AnchorStyles.None;
			this.imgWatermark.Location = new Point(54, 23);
			this.imgWatermark.Name = "imgWatermark";
			this.imgWatermark.Size = new Size(182, 159);
			this.imgWatermark.SizeMode = PictureBoxSizeMode.AutoSize;
			this.imgWatermark.SkinName = "imgDownloadCenterCover";
			this.imgWatermark.TabIndex = 3;
			this.panelCover.Anchor = AnchorStyles.None;
			this.panelCover.GControls.Add(this.imgWatermark);
			this.panelCover.GControls.Add(this.lbinfo);
			this.panelCover.Location = new Point(81, 120);
			this.panelCover.Name = "panelCover";
			this.panelCover.Size = new Size(288, 245);
			this.lbinfo.Font = new Font("Tahoma", 10f);
			this.lbinfo.ForeColor = SystemColors.AppWorkspace;
			this.lbinfo.Location = new Point(10, 189);
			this.lbinfo.Name = "lbinfo";
			this.lbinfo.Size = new Size(269, 39);
			this.lbinfo.Text = "No downloaded music found. Start downloading now!";
			this.lbinfo.TextAlign = ContentAlignment.MiddleCenter;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.White;
			base.GControls.Add(this.lvDownloadlist);
			base.GControls.Add(this.panelCover);
			base.Margin = new System.Windows.Forms.Padding(0);
			base.Name = "DownLoadTaskPage";
			base.Size = new Size(450, 485);
			base.Load += new EventHandler(this.DownLoadTaskPage_Load);
			((System.ComponentModel.ISupportInitialize)this.imgWatermark).EndInit();
			this.panelCover.ResumeLayout(false);
			this.panelCover.PerformLayout();
			base.ResumeLayout(false);
		}

        /// <summary>
        /// Builds a new list on each call from the TaskItem of every row whose IsRunning is true.
        /// It returns an empty list when nothing is running or when the list view is null.
        /// </summary>
        public List<DownloadTask> DownloadingTasks
        {
            get
            {
                List<DownloadTask> result = new List<DownloadTask>();
                if (lvDownloadlist != null)
                {
                    foreach (MediaDownLoadTaskItem item in lvDownloadlist.Items)
                    {
                        if (item.IsRunning)
                        {
                            result.Add(item.TaskItem);
                        }
                    }
                }
                return result;
            }
        }

		/// <summary>
		/// InitializeComponent must run first because it creates lbinfo. ML.GetText supplies the
		/// localized text for the INF_DownloadInfo4 key, with the English sentence as the fallback.
		/// </summary>
		public DownLoadTaskPage()
		{
			this.syncRoot = new object();
			this.InitializeComponent();
			this.lbinfo.Text = ML.GetText("INF_DownloadInfo4", "No downloaded music found. Start downloading now!");
			DownLoadTaskPage.instance = this;
		}

		/// <summary>
		/// Returns null until a page has been constructed.
		/// </summary>
		public static DownLoadTaskPage GetInstance()
		{
			return DownLoadTaskPage.instance;
		}

        public GCustomListView.GCustomListViewItemCollection AllTaskItem
        {
            get
            {
                return this.lvDownloadlist.Items;
            }
        }

		/// <summary>
		/// Only hides the placeholder when rows already exist at load time; an empty list keeps the
		/// designer's visible state.
		/// </summary>
		private void DownLoadTaskPage_Load(object sender, System.EventArgs e)
		{
			if (lvDownloadlist.Items.Count >= 1)
			{
				this.panelCover.Visible = false;
			}
		}

		/// <summary>
		/// Shows the placeholder exactly when the list has no rows, and hides it otherwise.
		/// </summary>
		public void UpdatePlaceholderVisibility()
		{
			if (lvDownloadlist.Items.Count > 0)
			{
				this.panelCover.Visible = false;
				return;
			}
			this.panelCover.Visible = true;
		}

		/// <summary>
		/// Does nothing while AppUtil.IsBusy is set. Otherwise it animates from near the top-right
		/// of the main form, (Width - Scale(140), Scale(70)), to (30, 30) by way of a centred icon
		/// point. ShowDialog blocks, so the caller of CheckDownloadQuota waits until the animation
		/// form closes.
		/// </summary>
		private void ShowDownloadAnimation()
		{
			if (AppUtil.IsBusy)
			{
				return;
			}
			PointF pt_Start = new PointF((float)(TunesGoForm.Instance.Width - DpiScaler.Scale(140)), (float)DpiScaler.Scale(70));
			PointF pt_End = new PointF(30f, 30f);
			// Integer division centres an icon of size Scale(102). For example, if that
			// returns 102 and the form is 1000 wide, x is (1000 - 102) / 2 = 449.
			PointF pt_50Icon = new PointF((float)((TunesGoForm.Instance.Width - DpiScaler.Scale(102))/2), (float)((TunesGoForm.Instance.Height - DpiScaler.Scale(102))/2));
			using (AnimateForm animateForm = new AnimateForm(pt_Start, pt_End, pt_50Icon))
			{
                animateForm.Size = AppStartup.MainForm.Size;
				animateForm.ShowDialog();
			}
		}

		/// <summary>
		/// Returns whether the download may go ahead. With checkQuota false the check is skipped
		/// and flag stays true, so the animation still plays and count is still consumed. For
		/// example, AddTrackDownloads with 3 tracks consumes 3 without calling TryConsumeQuota.
		/// </summary>
		private bool CheckDownloadQuota(int count = 1, bool checkQuota = true, bool consumeQuota = true)
		{
			int num = 0;
			bool flag = true;
            if (checkQuota)
            {
				// The check is made with an amount of 1 whatever count holds; count affects only
				// the ConsumeCount call below.
				flag = RegistrationManager.TryConsumeQuota("DownMp3FromYoutube", 1, out num, this, TrialType.FormDownload, false);
			}
			if (flag)
			{
				ShowDownloadAnimation();
                // Consumption is skipped when consumeQuota is false or when smethod_1 returns
                // true. A failed check consumes nothing and plays no animation.
                if (consumeQuota && !RegistrationManager.smethod_1())
				{
					RegistrationManager.ConsumeCount("DownMp3FromYoutube", count);
				}
			}
			return flag;
		}

		/// <summary>
		/// The quota is checked before the try block, so a refused check returns false without
		/// refreshing the task form. After a passed check the method returns true even if building
		/// the task threw and was only traced.
		/// </summary>
		public bool AddTimedDownload(string url, string fileName, string title, string category, bool isVideo, int format, TimeSpan startTime, int duration, bool autoConvert, string extra)
		{
			if (!this.CheckDownloadQuota(1, true, true))
			{
				return false;
			}
			try
			{
				try
				{
					DownloadTask downloadTask =
                        new DownloadTask(title, url, fileName, WebBrowserHelper.UserAgent(), category, isVideo, format, startTime, duration, autoConvert, extra);
					MediaDownLoadTaskItem mediaDownLoadTaskItem = new MediaDownLoadTaskItem(downloadTask);
					// Every row created in this class subscribes ClearAllTasks, so a row that
					// raises deleteAllEvent clears the whole list, not only itself.
					mediaDownLoadTaskItem.deleteAllEvent += new FlagActionHandler(this.ClearAllTasks);
					this.AddTaskItem(mediaDownLoadTaskItem);
					// Here the row is added to the view before the task joins the TaskManager2
					// list; the other Add methods register the task first.
					TaskManager2.gclass70_0.GetTasks().Add(downloadTask);
					mediaDownLoadTaskItem.RestartTask();
				}
				catch (Exception exception)
				{
					Trace.WriteLine(exception);
				}
			}
			finally
			{
				this.RefreshTaskForm();
			}
			return true;
		}

		private void AddTaskItem(MediaDownLoadTaskItem taskItem)
		{
			lvDownloadlist.Items.Add(taskItem);
		}

		public bool AddMusicDownload(Music music, bool addToLibrary, string category)
		{
			try
			{
				try
				{
					// The quota check sits inside the try block, so a refused check still runs the
					// finally block and refreshes the task form before returning false.
					if (!this.CheckDownloadQuota(1, true, true))
					{
						return false;
					}
					// The last constructor argument is fixed to true here, whereas
					// AddMusicListDownloads passes its consumeQuota flag in that position.
					DownloadTask downloadTask = new DownloadTask(addToLibrary, category, music, true);
					TaskManager2.gclass70_0.GetTasks().Add(downloadTask);
					MediaDownLoadTaskItem mediaDownLoadTaskItem = new MediaDownLoadTaskItem(downloadTask);
					mediaDownLoadTaskItem.deleteAllEvent += new FlagActionHandler(this.ClearAllTasks);
					this.AddTaskItem(mediaDownLoadTaskItem);
					mediaDownLoadTaskItem.RestartTask();
				}
				catch (Exception exception)
				{
					Trace.WriteLine(exception);
				}
			}
			finally
			{
				this.RefreshTaskForm();
			}
			return true;
		}

		/// <summary>
		/// Quota is checked once for the whole batch, using musicList.Count as the amount to
		/// consume. A null musicList throws at musicList.Count before any check. An empty list
		/// still runs CheckDownloadQuota with a count of 0.
		/// </summary>
		public bool AddMusicListDownloads(List<Music> musicList, bool addToLibrary, string category, bool checkQuota, bool consumeQuota = true, bool isAudio = true)
		{
			if (!this.CheckDownloadQuota(musicList.Count, checkQuota, consumeQuota))
			{
				return false;
			}
			try
			{
				try
				{
					// An exception on one entry ends the loop; rows added before it stay in the
					// list and keep running, and the later entries are dropped.
					foreach (Music current in musicList)
					{
						DownloadTask downloadTask = new DownloadTask(addToLibrary, category, current, consumeQuota);
						// isAudio chooses the MediaType of every task in the batch.
						downloadTask.MediaType = isAudio ? MediaType.Audio : MediaType.Video;
						TaskManager2.gclass70_0.GetTasks().Add(downloadTask);
						MediaDownLoadTaskItem mediaDownLoadTaskItem = new MediaDownLoadTaskItem(downloadTask);
						mediaDownLoadTaskItem.deleteAllEvent += new FlagActionHandler(this.ClearAllTasks);
						this.AddTaskItem(mediaDownLoadTaskItem);
						mediaDownLoadTaskItem.RestartTask();
					}
				}
				catch (Exception exception)
				{
					Trace.WriteLine(exception);
				}
			}
			finally
			{
				this.RefreshTaskForm();
			}
			return true;
		}

		/// <summary>
		/// Consumes tracks.Count without a quota check, then queues each track in order. Each
		/// QueueTrackDownload refreshes the task form on its own, so there is no refresh here.
		/// </summary>
		public bool AddTrackDownloads(List<SpotifyTrack> tracks, bool isAudio = true)
		{
			if (!this.CheckDownloadQuota(tracks.Count, false, true))
			{
				return false;
			}
			foreach (SpotifyTrack current in tracks)
			{
				this.QueueTrackDownload(current, isAudio);
			}
			return true;
		}

		/// <summary>
		/// Replaces analyeSpotifyTracksTask with a new loader and attaches the TrackLoaded handler
		/// before w() is called. Tracks arrive later through OnSpotifyTrackLoaded, so a true return
		/// only means the quota check passed.
		/// </summary>
		public bool AddSpotifyDownload(string url)
		{
			if (!this.CheckDownloadQuota(1, true, true))
			{
				return false;
			}
			this.analyeSpotifyTracksTask = new TrackLoadTask(url);
			this.analyeSpotifyTracksTask.TrackLoaded += new ObjectActionHandler(this.OnSpotifyTrackLoaded);
			this.analyeSpotifyTracksTask.w();
			return true;
		}

		/// <summary>
		/// A state that is not a SpotifyTrack becomes null here. QueueTrackDownload then fails
		/// inside its inner try, and the exception is traced. Tracks loaded this way are always
		/// queued as audio.
		/// </summary>
		private void OnSpotifyTrackLoaded(object state)
		{
			SpotifyTrack sptifyTrack = state as SpotifyTrack;
			this.QueueTrackDownload(sptifyTrack, true);
		}

		/// <summary>
		/// All of the work runs inside the delegate passed to SafeInvoke, including the task-form
		/// refresh. The true return does not reflect whether creating the task succeeded.
		/// </summary>
		public bool QueueTrackDownload(SpotifyTrack track, bool isAudio)
		{
			base.SafeInvoke(new MethodInvoker(delegate
			{
				try
				{
					try
					{
						DownloadTask downloadTask = new DownloadTask(track, track.string_6, track.string_5);
						downloadTask.MediaType = isAudio ? MediaType.Audio : MediaType.Video;
						TaskManager2.gclass70_0.GetTasks().Add(downloadTask);
						MediaDownLoadTaskItem mediaDownLoadTaskItem = new MediaDownLoadTaskItem(downloadTask);
						mediaDownLoadTaskItem.deleteAllEvent += new FlagActionHandler(this.ClearAllTasks);
						this.AddTaskItem(mediaDownLoadTaskItem);
						mediaDownLoadTaskItem.RestartTask();
					}
					catch (Exception exception)
					{
						Trace.WriteLine(exception);
					}
				}
				finally
				{
					this.RefreshTaskForm();
				}
			}));
			return true;
		}

		/// <summary>
		/// Same flow as AddMusicListDownloads, but for search results. videos.Count is the amount
		/// consumed, and checkQuota decides whether TryConsumeQuota is called.
		/// </summary>
		public bool AddSearchResultDownloads(List<YoutubeVideoInfo> videos, bool addToLibrary, string category, bool checkQuota = true)
		{
			if (!this.CheckDownloadQuota(videos.Count, checkQuota, true))
			{
				return false;
			}
			try
			{
				try
				{
					foreach (YoutubeVideoInfo current in videos)
					{
						DownloadTask downloadTask = new DownloadTask(current, addToLibrary, category);
						TaskManager2.gclass70_0.GetTasks().Add(downloadTask);
						MediaDownLoadTaskItem mediaDownLoadTaskItem = new MediaDownLoadTaskItem(downloadTask);
						mediaDownLoadTaskItem.deleteAllEvent += new FlagActionHandler(this.ClearAllTasks);
						this.AddTaskItem(mediaDownLoadTaskItem);
						mediaDownLoadTaskItem.RestartTask();
					}
				}
				catch (Exception exception)
				{
					Trace.WriteLine(exception);
				}
			}
			finally
			{
				this.RefreshTaskForm();
			}
			return true;
		}

		/// <summary>
		/// Single-result form of AddSearchResultDownloads; it calls CheckDownloadQuota with 1 and
		/// checks enabled.
		/// </summary>
		public bool AddSearchResultDownload(YoutubeVideoInfo video, bool addToLibrary, string category, bool checkQuota = true)
		{
			if (!this.CheckDownloadQuota(1, true, true))
			{
				return false;
			}
			try
			{
				try
				{
					DownloadTask downloadTask = new DownloadTask(video, addToLibrary, category);
					TaskManager2.gclass70_0.GetTasks().Add(downloadTask);
					MediaDownLoadTaskItem mediaDownLoadTaskItem = new MediaDownLoadTaskItem(downloadTask);
					mediaDownLoadTaskItem.deleteAllEvent += new FlagActionHandler(this.ClearAllTasks);
					this.AddTaskItem(mediaDownLoadTaskItem);
					mediaDownLoadTaskItem.RestartTask();
				}
				catch (Exception exception)
				{
					Trace.WriteLine(exception);
				}
			}
			finally
			{
				this.RefreshTaskForm();
			}
			return true;
		}

		/// <summary>
		/// Each pair becomes one task. The string value is passed first and the ItunesTrack key
		/// last, and sources.Count is the amount consumed.
		/// </summary>
		public bool AddSourcedDownloads(Dictionary<ItunesTrack, string> sources, bool addToLibrary, string category, bool checkQuota = true)
		{
			if (!this.CheckDownloadQuota(sources.Count, checkQuota, true))
			{
				return false;
			}
			try
			{
				try
				{
					foreach (KeyValuePair<ItunesTrack, string> current in sources)
					{
						DownloadTask downloadTask = new DownloadTask(current.Value, addToLibrary, category, current.Key);
						TaskManager2.gclass70_0.GetTasks().Add(downloadTask);
						MediaDownLoadTaskItem mediaDownLoadTaskItem = new MediaDownLoadTaskItem(downloadTask);
						mediaDownLoadTaskItem.deleteAllEvent += new FlagActionHandler(this.ClearAllTasks);
						this.AddTaskItem(mediaDownLoadTaskItem);
						mediaDownLoadTaskItem.RestartTask();
					}
				}
				catch (Exception exception)
				{
					Trace.WriteLine(exception);
				}
			}
			finally
			{
				this.RefreshTaskForm();
			}
			return true;
		}

		/// <summary>
		/// After the quota check, a true AppSettings.e().e() leads to a(false) being called and a
		/// FirstTimeDownloadConfirmForm being constructed, before the task is built.
		/// </summary>
		public bool AddDownloadFromSettings(string url, string fileName, string category)
		{
			if (!this.CheckDownloadQuota(1, true, true))
			{
				return false;
			}
			if (AppStartup.AppSettings.e().e())
			{
				AppStartup.AppSettings.e().a(false);
				new FirstTimeDownloadConfirmForm();
			}
			try
			{
				try
				{
					DownloadTask downloadTask;
					// When e().c() is true, the task is built without a format. Otherwise the
					// format number returned by e().f() is passed, together with a null playlist.
					if (AppStartup.AppSettings.e().c())
					{
						downloadTask =
                            new DownloadTask(url, fileName, WebBrowserHelper.UserAgent(), category, string.Empty);
					}
					else
					{
						int num = AppStartup.AppSettings.e().f();
                        downloadTask = new DownloadTask(url, fileName, num, WebBrowserHelper.UserAgent(), category, string.Empty, null);
					}
					TaskManager2.gclass70_0.GetTasks().Add(downloadTask);
					MediaDownLoadTaskItem mediaDownLoadTaskItem = new MediaDownLoadTaskItem(downloadTask);
					mediaDownLoadTaskItem.deleteAllEvent += new FlagActionHandler(this.ClearAllTasks);
					this.AddTaskItem(mediaDownLoadTaskItem);
					mediaDownLoadTaskItem.RestartTask();
				}
				catch (Exception exception)
				{
					Trace.WriteLine(exception);
				}
			}
			finally
			{
				this.RefreshTaskForm();
			}
			return true;
		}

		/// <summary>
		/// Same as AddDownloadFromSettings, except that keepOriginal, not the e().c() setting,
		/// picks the constructor without a format.
		/// </summary>
		public bool AddDownloadWithOptions(string url, string fileName, string category, bool keepOriginal)
		{
			if (!this.CheckDownloadQuota(1, true, true))
			{
				return false;
			}
			if (AppStartup.AppSettings.e().e())
			{
				AppStartup.AppSettings.e().a(false);
				new FirstTimeDownloadConfirmForm();
			}
			try
			{
				try
				{
					DownloadTask downloadTask;
					if (keepOriginal)
					{
						downloadTask =
                            new DownloadTask(url, fileName, WebBrowserHelper.UserAgent(), category, string.Empty);
					}
					else
					{
						int num = AppStartup.AppSettings.e().f();
                        downloadTask = new DownloadTask(url, fileName, num, WebBrowserHelper.UserAgent(), category, string.Empty, null);
					}
					TaskManager2.gclass70_0.GetTasks().Add(downloadTask);
					MediaDownLoadTaskItem mediaDownLoadTaskItem = new MediaDownLoadTaskItem(downloadTask);
					mediaDownLoadTaskItem.deleteAllEvent += new FlagActionHandler(this.ClearAllTasks);
					this.AddTaskItem(mediaDownLoadTaskItem);
					mediaDownLoadTaskItem.RestartTask();
				}
				catch (Exception exception)
				{
					Trace.WriteLine(exception);
				}
			}
			finally
			{
				this.RefreshTaskForm();
			}
			return true;
		}

		/// <summary>
		/// Always uses the format overload. It passes empty strings for the category and the
		/// following argument, and forwards the given playlist.
		/// </summary>
		public bool AddDownloadWithFormat(string url, string fileName, int format, Playlist2 playlist)
		{
			if (!this.CheckDownloadQuota(1, true, true))
			{
				return false;
			}
			if (AppStartup.AppSettings.e().e())
			{
				AppStartup.AppSettings.e().a(false);
				new FirstTimeDownloadConfirmForm();
			}
			try
			{
				try
				{
					DownloadTask downloadTask =
                        new DownloadTask(url, fileName, format, WebBrowserHelper.UserAgent(), string.Empty, string.Empty, playlist);
					TaskManager2.gclass70_0.GetTasks().Add(downloadTask);
					MediaDownLoadTaskItem mediaDownLoadTaskItem = new MediaDownLoadTaskItem(downloadTask);
					mediaDownLoadTaskItem.deleteAllEvent += new FlagActionHandler(this.ClearAllTasks);
					this.AddTaskItem(mediaDownLoadTaskItem);
					mediaDownLoadTaskItem.RestartTask();
				}
				catch (Exception exception)
				{
					Trace.WriteLine(exception);
				}
			}
			finally
			{
				this.RefreshTaskForm();
			}
			return true;
		}

		/// <summary>
		/// Walks the rows from the top and restarts those whose status is Wait or None, so rows
		/// earlier in the list start first.
		/// </summary>
		public void StartNextDownloads()
		{
		    Logger.b("===DownloadTaskpage StartDownloadNext", ZALRELIN.Common.LogLevel.Debug);
		    foreach (MediaDownLoadTaskItem mediaDownLoadTaskItem in lvDownloadlist.Items)
			{
				// Stops at the first point where TaskManager2 refuses another download. Later
				// waiting rows stay queued until the next call.
				if (!TaskManager2.gclass70_0.CanStartDownload())
				{
					break;
				}
				if (mediaDownLoadTaskItem.TaskItem.DownloadStatus == DownloadStatusType.Wait || mediaDownLoadTaskItem.TaskItem.DownloadStatus == DownloadStatusType.None)
				{
				    Logger.b(
				                               string.Format("===DownloadTaskpage StartDownloadNext start:status = {0}, filename ={1}",
				                                   mediaDownLoadTaskItem.TaskItem.DownloadStatus,
				                                   mediaDownLoadTaskItem.TaskItem.FileName),
				                               ZALRELIN.Common.LogLevel.Debug);
					mediaDownLoadTaskItem.RestartTask();
				}
			}
		}

		/// <summary>
		/// Also the deleteAllEvent handler of every row. It stops the Spotify loader, cancels every
		/// row, and optionally deletes each downloaded file. It then empties both the view and the
		/// TaskManager2 list and gives back quota for counted rows.
		/// </summary>
		public void ClearAllTasks(bool deleteFiles = false)
		{
			if (this.analyeSpotifyTracksTask != null)
			{
				this.analyeSpotifyTracksTask.f();
				this.analyeSpotifyTracksTask.c(500);
			}
            lvDownloadlist.BeginUpdate();
			int num = 0;
			try
			{
				foreach (MediaDownLoadTaskItem mediaDownLoadTaskItem in lvDownloadlist.Items)
				{
				    // The count is taken before CancelTask, from rows that are running and need an
				    // auth check. For example, 3 rows of which 2 are running with NeedCheckAuth
				    // give num = 2.
				    if (mediaDownLoadTaskItem.IsRunning && mediaDownLoadTaskItem.TaskItem.NeedCheckAuth)
				    {
				        num++;
				    }
				    mediaDownLoadTaskItem.TaskItem.CancelTask();
				    if (deleteFiles)
				    {
				        AppUtil.DeleteFileWithRetry(mediaDownLoadTaskItem.TaskItem.DownloadFileName);
				    }
				    // DecrementActiveCount is called once for every row, whether or not it was
				    // running.
				    TaskManager2.DecrementActiveCount();
				}
				lvDownloadlist.Items.Clear();
			}
			finally
			{
				// The finally block clears the TaskManager2 list and returns quota even if
				// cancelling a row threw. EndUpdate is called to balance BeginUpdate.
				TaskManager2.gclass70_0.GetTasks().Clear();
				this.RestoreDownloadQuota(num);
				lvDownloadlist.EndUpdate();
				this.RefreshTaskForm();
			}
		}

		/// <summary>
		/// Does nothing when smethod_1 returns true. Otherwise it passes a negative count to
		/// ConsumeCount so that the stored value plus count does not pass 10. With a stored 7 and
		/// count 2 the sum is 9, so -2 is passed. With a stored 8 and count 5 the sum is 13, so
		/// -(10 - 8) = -2 is passed.
		/// </summary>
		private void RestoreDownloadQuota(int count)
		{
			if (!RegistrationManager.smethod_1())
			{
				int num;
                RegistrationManager.GetRegistryValue("DownMp3FromYoutube", out num);
                if (num + count < 10)
				{
					RegistrationManager.ConsumeCount("DownMp3FromYoutube", -count);
				}
				else
				{
				    RegistrationManager.ConsumeCount("DownMp3FromYoutube", -(10 - num));
				}
			}
		}

        /// <summary>
        /// Removes only rows whose status is SuccessComplete. deleteFiles is passed through to
        /// RemoveItem, together with a fixed false.
        /// </summary>
        public void ClearCompletedItems(bool deleteFiles = false)
        {
            lvDownloadlist.BeginUpdate();
            try
            {
                // Walks from the end, so that if RemoveItem takes a row out of Items, the indices
                // not yet visited stay valid.
                for (int i = lvDownloadlist.Items.Count - 1; i >= 0; i--)
                {
                    MediaDownLoadTaskItem mediaDownLoadTaskItem = (lvDownloadlist.Items[i] as MediaDownLoadTaskItem);
                    if (mediaDownLoadTaskItem != null && (mediaDownLoadTaskItem.TaskItem.DownloadStatus == DownloadStatusType.SuccessComplete))
                    {
                        mediaDownLoadTaskItem.RemoveItem(deleteFiles, false);
                    }
                }
            }
            finally
            {
                lvDownloadlist.EndUpdate();
                RefreshTaskForm();
            }
            // Once nothing is left, the placeholder returns and zebra striping is turned off.
            if (lvDownloadlist.Items.Count <= 0)
            {
                this.panelCover.Visible = true;
                this.lvDownloadlist.ShowZebras = false;
            }
        }

        /// <summary>
        /// Only cancels the running rows; it neither removes them nor refreshes the task form. Any
        /// exception is logged and ends the loop.
        /// </summary>
        public void StopRunningTasks()
        {
            try
            {
                for (int i = lvDownloadlist.Items.Count - 1; i >= 0; i--)
                {
                    MediaDownLoadTaskItem mediaDownLoadTaskItem = (lvDownloadlist.Items[i] as MediaDownLoadTaskItem);
                    if (mediaDownLoadTaskItem != null && mediaDownLoadTaskItem.IsRunning)
                    {
                        mediaDownLoadTaskItem.TaskItem.CancelTask();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.a(ex);
            }
        }

		/// <summary>
		/// action 0 resumes, 1 pauses, 2 cancels all and 3 clears completed rows. Each
		/// BackgroundTask calls its job callback, which hands the list work to SafeInvoke. It then
		/// reports to OnActionFinished, which hides the waiting panel again.
		/// </summary>
		public void ExecuteTaskAction(int action, bool deleteFiles = false)
		{
			BackgroundTask task = null;
			try
			{
				if (showWaitingInvoker == null)
				{
					showWaitingInvoker = new MethodInvoker(DownLoadTaskPage.ShowWaitingPanel);
				}
				// The waiting panel is shown before the task is created, so the user sees it while
				// the job runs.
				base.SafeInvoke(showWaitingInvoker);
				switch (action)
				{
				case 0:
					task = new BackgroundTask(new JobCallback(this.ResumePendingTasks), null, new TaskCompletedHandler(this.OnActionFinished), null);
				    task.w();
					break;
				case 1:
					task = new BackgroundTask(new JobCallback(this.PauseRunningTasks), null, new TaskCompletedHandler(this.OnActionFinished), null);
					task.w();
					break;
				case 2:
					// deleteFiles travels as the task state and is unboxed to bool in
					// CancelAllTasks and ClearCompletedWithFlag.
					task = new BackgroundTask(new JobCallback(this.CancelAllTasks), deleteFiles, new TaskCompletedHandler(this.OnActionFinished), null);
					task.w();
					break;
				case 3:
					task = new BackgroundTask(new JobCallback(this.ClearCompletedWithFlag), deleteFiles, new TaskCompletedHandler(this.OnActionFinished), null);
					task.w();
					break;
				}
			}
			catch (Exception ex)
			{
				Logger.a(ex);
			}
		}

		/// <summary>
		/// Completion handler for the ExecuteTaskAction tasks. It hides the waiting panel and
		/// updates the form's buttons through a cached static invoker.
		/// </summary>
		public void OnActionFinished(object sender, TaskEventArgs3 e)
		{
			if (hideWaitingInvoker == null)
			{
				hideWaitingInvoker = new MethodInvoker(DownLoadTaskPage.HideWaitingPanel);
			}
			base.SafeInvoke(hideWaitingInvoker);
		}

		/// <summary>
		/// Background-job callback for action 0. It returns true at once, after handing
		/// ResumePendingItems to SafeInvoke.
		/// </summary>
		public bool ResumePendingTasks(BackgroundTask task, object state)
		{
			base.SafeInvoke(new MethodInvoker(this.ResumePendingItems));
			return true;
		}

		/// <summary>
		/// Unlike ResumePendingItems, it restarts every row, including running and completed ones.
		/// It then refreshes and clears the controlling flag of DownloadTaskForm.
		/// </summary>
		public bool StartAllItems()
		{
			try
			{
                lvDownloadlist.BeginUpdate();
				for (int i = 0; i < lvDownloadlist.Items.Count; i++)
				{
					MediaDownLoadTaskItem mediaDownLoadTaskItem = (lvDownloadlist.Items[i] as MediaDownLoadTaskItem);
					if (mediaDownLoadTaskItem != null)
					{
						mediaDownLoadTaskItem.RestartTask();
					}
				}
			}
			finally
			{
				lvDownloadlist.EndUpdate();
				this.RefreshTaskForm();
				DownloadTaskForm.Instance.ClearControllingFlag();
			}
			return true;
		}

		/// <summary>
		/// Background-job callback for action 1; the pausing itself happens in PauseRunningItems.
		/// </summary>
		public bool PauseRunningTasks(BackgroundTask task, object state)
		{
			base.SafeInvoke(new MethodInvoker(this.PauseRunningItems));
			return true;
		}

		/// <summary>
		/// state must be a boxed bool. The lambda captures it and unboxes it when SafeInvoke runs
		/// the delegate.
		/// </summary>
		public bool CancelAllTasks(BackgroundTask task, object state)
		{
			base.SafeInvoke(new MethodInvoker(() => this.CancelAllItems((bool)state)));
			return true;
		}

		/// <summary>
		/// Background-job form of ClearCompletedItems: state carries deleteFiles, and
		/// DownloadTaskForm's controlling flag is cleared in the finally block.
		/// </summary>
		public bool ClearCompletedWithFlag(BackgroundTask task, object state)
		{
		    base.SafeInvoke(new MethodInvoker(delegate
		    {
                lvDownloadlist.BeginUpdate();
                try
                {
                    bool flag = (bool)state;
                    for (int i = lvDownloadlist.Items.Count - 1; i >= 0; i--)
                    {
                        MediaDownLoadTaskItem mediaDownLoadTaskItem = (lvDownloadlist.Items[i] as MediaDownLoadTaskItem);
                        if (mediaDownLoadTaskItem != null)
                        {
                            if (mediaDownLoadTaskItem.TaskItem.DownloadStatus == DownloadStatusType.SuccessComplete)
                            {
                                mediaDownLoadTaskItem.RemoveItem(flag, false);
                            }
                        }
                    }
                }
                finally
                {
                    lvDownloadlist.EndUpdate();
                    RefreshTaskForm();
                    DownloadTaskForm.Instance.ClearControllingFlag();
                }
                if (lvDownloadlist.Items.Count <= 0)
                {
                    panelCover.Visible = true;
                    lvDownloadlist.ShowZebras = false;
                }
		    }));
			return true;
		}
		private void lvDownloadlist_GControlRemoved(object sender, GControlEventArgs e)
		{
		}
		private void lvDownloadlist_GControlAdded(object sender, GControlEventArgs e)
		{
		}

		/// <summary>
		/// state must be a MediaDownLoadTaskItem; the hard cast throws on anything else. Unlike
		/// PauseRunningItems, it passes true to StopTask.
		/// </summary>
		private void StopTaskItem(object state)
		{
			MediaDownLoadTaskItem mediaDownLoadTaskItem = (MediaDownLoadTaskItem)state;
			mediaDownLoadTaskItem.StopTask(true);
		}

		/// <summary>
		/// Rebuilds the view from the TaskManager2 list and skips null entries. The rows are added
		/// without RestartTask, so reloading does not start any download.
		/// </summary>
		public void ReloadTasks()
		{
            lvDownloadlist.BeginUpdate();
            lvDownloadlist.Items.Clear();
			try
			{
				AppServices appServices = AppServices.a;
                appServices.f().e();
				DownloadTaskForm.Instance.SetTaskLoadingVisible(true);
                foreach (DownloadTask downloadTask in TaskManager2.gclass70_0.GetTasks())
                {
                    // Returning here while AppUtil.IsBusy still runs the finally block, so the
                    // view ends its update and the loading indicator is hidden, but the rows after
                    // this point are not shown.
                    if (AppUtil.IsBusy)
                    {
                        return;
                    }
                    if (downloadTask != null)
                    {
                        MediaDownLoadTaskItem mediaDownLoadTaskItem = new MediaDownLoadTaskItem(downloadTask);
                        mediaDownLoadTaskItem.deleteAllEvent += new FlagActionHandler(this.ClearAllTasks);
                        this.lvDownloadlist.Items.Add(mediaDownLoadTaskItem);
                    }
                }
			}
			finally
			{
                lvDownloadlist.EndUpdate();
				DownloadTaskForm.Instance.SetTaskLoadingVisible(false);
				this.RefreshTaskForm();
			}
		}

		/// <summary>
		/// Skipped while AppUtil.IsBusy; otherwise UpdateTaskCount runs through SafeInvoke with a
		/// shared cached invoker.
		/// </summary>
		public void RefreshTaskForm()
		{
			if (AppUtil.IsBusy)
			{
				return;
			}
			if (updateCountInvoker == null)
			{
				updateCountInvoker = new MethodInvoker(DownLoadTaskPage.UpdateTaskCount);
			}
			base.SafeInvoke(updateCountInvoker);
		}

		/// <summary>
		/// The Delete key asks the selected row to delete its own task; nothing happens when no row
		/// is selected.
		/// </summary>
		private void lvDownloadlist_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete && this.lvDownloadlist.SelectedItem != null)
			{
				MediaDownLoadTaskItem mediaDownLoadTaskItem = this.lvDownloadlist.SelectedItem as MediaDownLoadTaskItem;
				if (mediaDownLoadTaskItem != null)
				{
					mediaDownLoadTaskItem.DeleteTask();
				}
			}
		}

		/// <summary>
		/// Acts only on a selected row whose download has finished. Audio plays in the shared
		/// AudioPlayControl with a singer name and thumbnail. Video is passed to the form returned
		/// by AVPlayForm.smethod_2.
		/// </summary>
		private void lvDownloadlist_DoubleClick(object sender, System.EventArgs e)
		{
			MediaDownLoadTaskItem mediaDownLoadTaskItem = this.lvDownloadlist.SelectedItem as MediaDownLoadTaskItem;
			if (mediaDownLoadTaskItem != null && mediaDownLoadTaskItem.TaskItem != null && mediaDownLoadTaskItem.TaskItem.DownloadStatus == DownloadStatusType.SuccessComplete)
			{
				DataCollectLogger.LogEmptyEvent("TaskCenter_download_doubleclk");
				if (mediaDownLoadTaskItem.TaskItem.MediaType == MediaType.Audio)
				{
					AudioPlayControl audioPlayControl = AudioPlayControl.GetInstance();
					DownloadTask taskItem = mediaDownLoadTaskItem.TaskItem;
					// The singer comes from the first source present, in this order: the first
					// artist of music_0, then gclass115_0.GetFormat(), then gclass103_0.string_2.
					// A music_0 with no artists yields an empty name.
					string singer = string.Empty;
					if (taskItem != null && taskItem.music_0 != null)
					{
						singer = ((taskItem.music_0.artists.Length <= 0) ? string.Empty : taskItem.music_0.artists[0]);
					}
					else if (taskItem != null && taskItem.gclass115_0 != null)
					{
						singer = taskItem.gclass115_0.GetFormat();
					}
					else if (taskItem != null && taskItem.gclass103_0 != null)
					{
						singer = taskItem.gclass103_0.string_2;
					}
					// The thumbnail is loaded only if its file exists; otherwise null is passed as
					// the image.
					if (File.Exists(mediaDownLoadTaskItem.TaskItem.ThumbnailFile))
						audioPlayControl.PlayFileWithInfo(mediaDownLoadTaskItem.TaskItem.DownloadFileName,
                            mediaDownLoadTaskItem.TaskItem.FileName, singer, Image.FromFile(mediaDownLoadTaskItem.TaskItem.ThumbnailFile));
					else
						audioPlayControl.PlayFileWithInfo(mediaDownLoadTaskItem.TaskItem.DownloadFileName,
                            mediaDownLoadTaskItem.TaskItem.FileName, singer, null);
				}
				else
				{
					AVPlayForm aVPlayForm = AVPlayForm.smethod_2();
					aVPlayForm.method_23(mediaDownLoadTaskItem.TaskItem.DownloadFileName);
					// The video form is shown and activated only when method_23 leaves it playing.
					if (aVPlayForm.IsPlaying)
					{
						aVPlayForm.Show();
						aVPlayForm.Activate();
					}
				}
			}
		}

		/// <summary>
		/// Static so that it can serve as the target of the cached showWaitingInvoker.
		/// </summary>
		private static void ShowWaitingPanel()
		{
			DownloadTaskForm.Instance.SetWaitingPanelVisible(true);
		}

		/// <summary>
		/// Besides hiding the waiting panel, it refreshes the form's button states, because the
		/// bulk action may have changed which actions apply.
		/// </summary>
		private static void HideWaitingPanel()
		{
			DownloadTaskForm.Instance.SetWaitingPanelVisible(false);
			DownloadTaskForm.Instance.UpdateButtonStates();
		}

		/// <summary>
		/// Restarts every row that is neither running nor finished, so running downloads are not
		/// restarted twice.
		/// </summary>
		private void ResumePendingItems()
		{
            try
            {
                lvDownloadlist.BeginUpdate();
                for (int i = 0; i < lvDownloadlist.Items.Count; i++)
                {
                    MediaDownLoadTaskItem mediaDownLoadTaskItem = (lvDownloadlist.Items[i] as MediaDownLoadTaskItem);
                    if (mediaDownLoadTaskItem != null)
                    {
                        if (!mediaDownLoadTaskItem.IsRunning && mediaDownLoadTaskItem.TaskItem.DownloadStatus != DownloadStatusType.SuccessComplete)
                        {
                            mediaDownLoadTaskItem.RestartTask();
                        }
                    }
                    // Pumps pending window messages every 50 rows so that the interface keeps
                    // responding during long lists. With 120 rows this happens at i = 0, 50 and
                    // 100.
                    if (i % 50 == 0)
                    {
                        Application.DoEvents();
                    }
                }
            }
            finally
            {
                lvDownloadlist.EndUpdate();
                RefreshTaskForm();
                DownloadTaskForm.Instance.ClearControllingFlag();
            }
		}

		/// <summary>
		/// The first pass stops every running row with StopTask(false). The finally pass then
		/// re-reads each status and shows the paused look only on rows whose status is now Stop.
		/// </summary>
		private void PauseRunningItems()
		{
			try
			{
	            lvDownloadlist.BeginUpdate();
				for (int i = lvDownloadlist.Items.Count - 1; i >= 0; i--)
				{
					MediaDownLoadTaskItem mediaDownLoadTaskItem = (lvDownloadlist.Items[i] as MediaDownLoadTaskItem);
					if (mediaDownLoadTaskItem != null)
					{
						if (mediaDownLoadTaskItem.IsRunning)
						{
							mediaDownLoadTaskItem.StopTask(false);
						}
					}
				}
			}
			finally
			{
				for (int j = lvDownloadlist.Items.Count - 1; j >= 0; j--)
				{
					MediaDownLoadTaskItem mediaDownLoadTaskItem2 = (lvDownloadlist.Items[j] as MediaDownLoadTaskItem);
					// Every row's status is logged at Warn level during the second pass.
					Logger.b(string.Format("downloadTask Status ={0}", mediaDownLoadTaskItem2.TaskItem.DownloadStatus), ZALRELIN.Common.LogLevel.Warn);
					if (mediaDownLoadTaskItem2 != null && mediaDownLoadTaskItem2.TaskItem.DownloadStatus == DownloadStatusType.Stop)
					{
						mediaDownLoadTaskItem2.ShowPausedState();
					}
				}
				lvDownloadlist.EndUpdate();
				this.RefreshTaskForm();
				DownloadTaskForm.Instance.ClearControllingFlag();
			}
		}

		/// <summary>
		/// Cancels running rows and optionally deletes every row's file. It then empties the view
		/// and the TaskManager2 list and returns quota for the counted rows.
		/// </summary>
		private void CancelAllItems(bool deleteFiles)
		{
			int int_ = 0;
			try
			{
				lvDownloadlist.BeginUpdate();
				for (int i = lvDownloadlist.Items.Count - 1; i >= 0; i--)
				{
					MediaDownLoadTaskItem mediaDownLoadTaskItem = lvDownloadlist.Items[i] as MediaDownLoadTaskItem;
					// Unlike ClearAllTasks, this counts only items whose status is exactly Running
					// and whose NeedCheckAuth is still true after CancelTask.
					if (mediaDownLoadTaskItem.TaskItem.DownloadStatus == DownloadStatusType.Running)
					{
						mediaDownLoadTaskItem.TaskItem.CancelTask();
						if (mediaDownLoadTaskItem.TaskItem.NeedCheckAuth)
						{
							int_++;
						}
					}
					if (deleteFiles)
					{
						AppUtil.DeleteFileWithRetry(mediaDownLoadTaskItem.TaskItem.DownloadFileName);
					}
					// DecrementActiveCount is called once for every row, whatever its status.
					TaskManager2.DecrementActiveCount();
				}
				lvDownloadlist.Items.Clear();
			}
			finally
			{
				// Here the task form is refreshed before quota is returned and before the
				// TaskManager2 list is cleared; ClearAllTasks uses the opposite order.
				lvDownloadlist.EndUpdate();
				this.RefreshTaskForm();
				this.RestoreDownloadQuota(int_);
				TaskManager2.gclass70_0.GetTasks().Clear();
				DownloadTaskForm.Instance.ClearControllingFlag();
			}
            // After the clear, the placeholder returns and zebra striping is turned off.
            if (lvDownloadlist.Items.Count <= 0)
            {
                this.panelCover.Visible = true;
                this.lvDownloadlist.ShowZebras = false;
            }
		}

		/// <summary>
		/// Passes the task count from DownloadTaskForm to the main form's method_47, then updates
		/// the buttons.
		/// </summary>
		private static void UpdateTaskCount()
		{
			TunesGoForm.Instance.method_47(DownloadTaskForm.Instance.CurrentTasksCount);
			DownloadTaskForm.Instance.UpdateButtonStates();
		}
	}
}
