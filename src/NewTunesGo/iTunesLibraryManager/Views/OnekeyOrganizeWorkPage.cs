/*
 * Hosts a four-step library cleanup page with a left column of buttons and a content panel that
 * shows one step's view at a time. The constructor builds the four step controllers once and hooks
 * their scan-done, track-count and task-done notifications. The page re-raises each notification
 * through its own three events, tagged with a LogLevel that names the step: Level1 fix tags,
 * Level2 fix covers, Level3 duplicates, Level4 missing tracks. A button click or SelectStep swaps
 * in that step's view and starts its scan the first time, unless the page was told the scan
 * already ran. The public start, stop and reset methods pass each call on to all four controllers,
 * so they rely on the constructor having run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Forms;
using WUL.Localization;

namespace NewTunesGo.iTunesLibraryManager.Views
{
	[ToolboxItem(true)]
	public class OnekeyOrganizeWorkPage :GUserControl
	{
		#region

		private IContainer components;
		private GPanel gpLeft;
		private GPanel gpContent;
		private GButton btnFixmusicCovers;
		private GButton btnDulicateSongs;
		private GButton btnCleanMissTracks;
		private GButton btnFixMusicTags;

		/// <summary>
		/// The four step controllers are assigned only inside the Set... methods, and each of those
		/// assigns only while its field is null, so after construction these fields hold the same
		/// objects for the page's lifetime.
		/// </summary>
		private MissingTrackPage _missingTrackController;
		private ITunesLibraryPresenter _duplicateTrackController;
		private ArtworkFixPage _artworkMissingTrackController;
		private ITunesFixMediaInfoController _iTunesFixMediaInfoController;

		/// <summary>
		/// Starts true. When false, loading media-info data no longer shows its progress bar and a
		/// finished artwork query no longer shows its notice. The media-info task-done then neither
		/// shows the artwork results nor raises TaskCompeleted.
		/// </summary>
		public bool _IsAutoNextStep;
		/// <summary>
		/// Cache returned by ModifyTrackIDs: it starts as an empty list and is replaced only by a
		/// non-empty list read from the artwork controller.
		/// </summary>
		private List<int> modifyTrackIDs;

    /// <summary>
    /// In all three delegates the LogLevel argument identifies which cleanup step raised the
    /// notification, and in this one the int is that step's track count.
    /// </summary>
    public delegate void TrackCountHandler(object object_0, LogLevel genum22_0, int int_0);

    public event TrackCountHandler TaskTrackCountChanged;

    public delegate void ScanStatusHandler(object object_0, LogLevel genum22_0);

    public event ScanStatusHandler ScanDoneCompeleted;

    public delegate void TaskStatusHandler(object object_0, LogLevel genum22_0);

    public event TaskStatusHandler TaskCompeleted;

		/// <summary>
		/// need reload data
		/// </summary>
		public bool NeedReloadData
		{
			get
			{
				// True when any controller still has artwork pending, is busy, is scanning or asks
				// for a rescan; the checks short-circuit, and a null controller counts as idle.
				var isReload = _artworkMissingTrackController != null &&  _artworkMissingTrackController.HasArtworkPending();
				isReload = isReload || (_duplicateTrackController!=null && _duplicateTrackController.GetIsBusy());
				isReload = isReload || (_missingTrackController!=null && _missingTrackController.GetScanning());
				isReload = isReload || (_iTunesFixMediaInfoController != null && _iTunesFixMediaInfoController.GetIsScanAgain());
				return isReload;
			}
		}

		/// <summary>
		/// is deleting missing files.
		/// </summary>
		public bool IsDeletingMissFile
		{
			// No null check is needed here because the constructor always creates the
			// missing-track controller.
			get { return _missingTrackController.GetCleaning(); }
		}

		/// <summary>
		/// get the tracks  id which  missing pictures
		/// </summary>
		public List<int> ModifyTrackIDs
		{
			get
			{
				// A non-empty saved list from the artwork controller replaces the cache; an empty
				// one leaves the previous list in place. Callers therefore see the last non-empty
				// result, or an empty list if none has appeared yet.
				if (_artworkMissingTrackController != null && _artworkMissingTrackController.SavedTrackIds().Count > 0)
				{
					modifyTrackIDs = _artworkMissingTrackController.SavedTrackIds();
				}

				return modifyTrackIDs;
			}
		} 
		#endregion

		#region

		#region constructor

		public OnekeyOrganizeWorkPage()
		{
			_IsAutoNextStep = true;
			modifyTrackIDs = new List<int>();
			InitializeComponent();

		    // These captions overwrite the text set in InitializeComponent, so they must come
		    // after it.
		    btnFixmusicCovers.Text = ML.GetText("INF_OrganizeFixCovers","Fix Music Covers");
		    btnFixMusicTags.Text = ML.GetText("INF_OrganizeFixMusicTags","Fix Music Tags");
            btnDulicateSongs.Text = ML.GetText("INF_OrganizeDeleteDuplicateSongs","Delete Duplicate Songs");
		    btnCleanMissTracks.Text = ML.GetText("INF_OrganizeCleanMissTracks","Clean Missing Tracks");


			// SetMediaInfoController runs last because it also clears the content panel and adds
			// the media-info view, which makes fix-tags the view shown first.
			SetMusicController();
			SetDuplicateTrackController();
			SetArtworkMissingTrackController();
			SetMediaInfoController();
		} 
		#endregion

		#region dispose and layout

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out a 104-pixel left strip holding four top-docked 100-pixel buttons at y 0, 100,
		/// 200 and 300, plus a white fill panel for the step views, and wires each button's Click
		/// handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.gpLeft = new GPanel();
			this.btnFixMusicTags = new GButton();
			this.btnFixmusicCovers = new GButton();
			this.btnDulicateSongs = new GButton();
			this.btnCleanMissTracks = new GButton();
			this.gpContent = new GPanel();
			this.gpLeft.SuspendLayout();
			this.SuspendLayout();
			// 
			// gpLeft
			// 
			this.gpLeft.BackgroundSkin = "panelOrganizeBtnBkg_V80";
			this.gpLeft.Dock = DockStyle.Left;
			this.gpLeft.GControls.Add(this.btnFixMusicTags);
			this.gpLeft.GControls.Add(this.btnFixmusicCovers);
			this.gpLeft.GControls.Add(this.btnDulicateSongs);
			this.gpLeft.GControls.Add(this.btnCleanMissTracks);
			this.gpLeft.Location = new Point(0, 0);
			this.gpLeft.Name = "gpLeft";
			this.gpLeft.Size = new Size(104, 605);
			// 
			// btnFixMusicTags
			// 
			this.btnFixMusicTags.BackgroundSkin = "btnOrganizeBtnBkg_V80";
			this.btnFixMusicTags.Dock = DockStyle.Top;
			this.btnFixMusicTags.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.btnFixMusicTags.ForeColor = Color.FromArgb(154, 154, 154);
			this.btnFixMusicTags.GlyphSkin = "btnOrgFixMusictags";
			this.btnFixMusicTags.Location = new Point(0, 0);
			this.btnFixMusicTags.Name = "btnFixMusicTags";
			this.btnFixMusicTags.Size = new Size(104, 100);
			this.btnFixMusicTags.Text = "Fix music Tags";
			this.btnFixMusicTags.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnFixMusicTags.WordWrap = true;
			this.btnFixMusicTags.Click += new EventHandler(this.btnFixMusicTags_Click);
			// 
			// btnFixmusicCovers
			// 
			this.btnFixmusicCovers.BackgroundSkin = "btnOrganizeBtnBkg_V80";
			this.btnFixmusicCovers.Dock = DockStyle.Top;
			this.btnFixmusicCovers.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.btnFixmusicCovers.ForeColor = Color.FromArgb(154, 154, 154);
			this.btnFixmusicCovers.GlyphSkin = "btnOrgFixMusicCovers";
			this.btnFixmusicCovers.Location = new Point(0, 100);
			this.btnFixmusicCovers.Name = "btnFixmusicCovers";
			this.btnFixmusicCovers.Size = new Size(104, 100);
			this.btnFixmusicCovers.TabIndex = 1;
			this.btnFixmusicCovers.Text = "Fix music Covers";
			this.btnFixmusicCovers.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnFixmusicCovers.WordWrap = true;
			this.btnFixmusicCovers.Click += new EventHandler(this.btnFixmusicCovers_Click);
			// 
			// btnDulicateSongs
			// 
			this.btnDulicateSongs.BackgroundSkin = "btnOrganizeBtnBkg_V80";
			this.btnDulicateSongs.Dock = DockStyle.Top;
			this.btnDulicateSongs.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.btnDulicateSongs.ForeColor = Color.FromArgb(154, 154, 154);
			this.btnDulicateSongs.GlyphSkin = "btnOrgDeleteDuplicateSongs";
			this.btnDulicateSongs.Location = new Point(0, 200);
			this.btnDulicateSongs.Name = "btnDulicateSongs";
			this.btnDulicateSongs.Size = new Size(104, 100);
			this.btnDulicateSongs.TabIndex = 2;
			this.btnDulicateSongs.Text = "Delete \r\nDuplicate Tracks";
			this.btnDulicateSongs.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnDulicateSongs.WordWrap = true;
			this.btnDulicateSongs.Click += new EventHandler(this.btnDulicateSongs_Click);
			// 
			// btnCleanMissTracks
			// 
			this.btnCleanMissTracks.BackgroundSkin = "btnOrganizeBtnBkg_V80";
			this.btnCleanMissTracks.Dock = DockStyle.Top;
			this.btnCleanMissTracks.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.btnCleanMissTracks.ForeColor = Color.FromArgb(154, 154, 154);
			this.btnCleanMissTracks.GlyphSkin = "btnOrgCleanMissingTracks";
			this.btnCleanMissTracks.Location = new Point(0, 300);
			this.btnCleanMissTracks.Name = "btnCleanMissTracks";
			this.btnCleanMissTracks.Size = new Size(104, 100);
			this.btnCleanMissTracks.TabIndex = 3;
			this.btnCleanMissTracks.Text = "Clean \r\nMissing Tracks";
			this.btnCleanMissTracks.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnCleanMissTracks.WordWrap = true;
			this.btnCleanMissTracks.Click += new EventHandler(this.btnCleanMissTracks_Click);
			// 
			// gpContent
			// 
			this.gpContent.BackColor = Color.White;
			this.gpContent.Dock = DockStyle.Fill;
			this.gpContent.Location = new Point(104, 0);
			this.gpContent.Name = "gpContent";
			this.gpContent.Size = new Size(761, 605);
			// 
			// OnekeyOrganizeWorkPage
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.White;
			this.GControls.Add(this.gpLeft);
			this.GControls.Add(this.gpContent);
			this.Name = "OnekeyOrganizeWorkPage";
			this.Size = new Size(865, 605);
			this.gpLeft.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#region public method
		public void StartAllScans()
		{
			// Starts all four steps at once: three through OnBusyChanged(true) and media info
			// through Scan(). The per-step load flags are left unchanged.
			_missingTrackController.OnBusyChanged(true);
			_duplicateTrackController.OnBusyChanged(true);
			_artworkMissingTrackController.OnBusyChanged(true);
			_iTunesFixMediaInfoController.Scan();
		}

		public void StopAllTasks()
		{
			// Stops each controller through its own stop call; _IsScanned and the load flags are
			// not touched.
			_missingTrackController.ClearAndStop();
			_duplicateTrackController.CancelAndClear();
			_artworkMissingTrackController.StopAllTasks();
			_iTunesFixMediaInfoController.StopAllTasks();
		}

		public void ResetControllers(bool isStopAllThread)
		{
			// The missing and duplicate views are refreshed and media info is reset on every call;
			// artwork results are shown only when isStopAllThread is true.
			_missingTrackController.RefreshView();
			_duplicateTrackController.RefreshView();
			_iTunesFixMediaInfoController.Reset();
			if (isStopAllThread)
			{
				_artworkMissingTrackController.ShowResults();
			}
		}

		#endregion

		#region  private method

		/// <summary>
		/// method of initialize MusicController
		/// </summary>
		private void SetMusicController()
		{
			// The null guard means a second call neither creates a new controller nor adds
			// duplicate subscriptions.
			if (_missingTrackController == null)
			{
				_missingTrackController = new MissingTrackPage(new AppleMusicModel(), new MissingTrackListView());
				// Subscriptions use string topic names, and each handler re-raises its topic as
				// this page's Level4 event.
				_missingTrackController.Subscribe<int>("TaskTrackCount", new EventHandler<ValueEventArgs<int>>(MusicController_TaskTrackCount));
				_missingTrackController.Subscribe<string>("ScanDone", new EventHandler<ValueEventArgs<string>>(MusicController_ScanDone));
				_missingTrackController.Subscribe<string>("TaskDone", new EventHandler<ValueEventArgs<string>>(MusicController_TaskDone));
				_missingTrackController.GetView().Dock = DockStyle.Fill;
			}
		}

		/// <summary>
		/// method of initialize DuplicateTrackController
		/// </summary>
		private void SetDuplicateTrackController()
		{
			if (_duplicateTrackController == null)
			{
				_duplicateTrackController = new ITunesLibraryPresenter(new TrackGroupIndex(), new DuplicateTrackView());
				_duplicateTrackController.Subscribe<int>("TaskTrackCount", new EventHandler<ValueEventArgs<int>>(DuplicateTrackController_TaskTrackCount));
				_duplicateTrackController.Subscribe<string>("ScanDone", new EventHandler<ValueEventArgs<string>>(DuplicateTrackController_ScanDone));
				_duplicateTrackController.Subscribe<string>("TaskDone", new EventHandler<ValueEventArgs<string>>(DuplicateTrackController_TaskDone));
				// Only the first of the four column flags is true for the duplicate view.
				_duplicateTrackController.SetColumnVisibility(true, false, false, false);
				_duplicateTrackController.GetView().Dock = DockStyle.Fill;
			}
		}

		/// <summary>
		/// method of initialize ArtworkMissingTrackController
		/// </summary>
		private void SetArtworkMissingTrackController()
		{
			if (_artworkMissingTrackController == null)
			{
				_artworkMissingTrackController = new ArtworkFixPage(new ArtworkTrackSource(), new MissingCoverView());
				_artworkMissingTrackController.Subscribe<int>("TaskTrackCount", new EventHandler<ValueEventArgs<int>>(ArtworkMissingTrackController_TaskTrackCount));
				_artworkMissingTrackController.Subscribe<string>("ScanDone", new EventHandler<ValueEventArgs<string>>(ArtworkMissingTrackController_ScanDone));
				// Only the artwork controller is subscribed to QueryArtworkDone, which shows a
				// notice only when auto-next-step is on.
				_artworkMissingTrackController.Subscribe<string>("QueryArtworkDone", new EventHandler<ValueEventArgs<string>>(ArtworkMissingTrackController_QueryArtworkDone));
				_artworkMissingTrackController.Subscribe<string>("TaskDone", new EventHandler<ValueEventArgs<string>>(ArtworkMissingTrackController_TaskDone));
				_artworkMissingTrackController.GetView().Dock = DockStyle.Fill;
			}
		}

		/// <summary>
		/// method of initialize MediaInfoController
		/// </summary>
		private void SetMediaInfoController()
		{
			// The panel is cleared on every call, even when the controller already exists, and the
			// media-info view is then re-added; btnFixMusicTags_Click relies on this to switch
			// back to that view.
			gpContent.GControls.Clear();
			if (_iTunesFixMediaInfoController == null)
			{
				_iTunesFixMediaInfoController = new ITunesFixMediaInfoController(this);
				_iTunesFixMediaInfoController.AddFixMusicTagCountHandler(new ITunesFixMediaInfoController.MediaTrackCountHandler(iTunesFixDataGrid_FixMusicTagCount));
				_iTunesFixMediaInfoController.AddScanDoneHandler(new EventHandler(iTunesFixDataGrid_ScanDone));
				_iTunesFixMediaInfoController.AddTaskDoneHandler(new EventHandler(FixMediaInfoController_QueueScanned));
				_iTunesFixMediaInfoController.AddLoadDataSuccessHandler(new EventHandler(iTunesFixDataGrid_LOAD_DATA_SUCCESS));
			}
			gpContent.GControls.Add(_iTunesFixMediaInfoController.GetControlParent());
		}

		#endregion

		#region event

		void iTunesFixDataGrid_LOAD_DATA_SUCCESS(object sender, EventArgs e)
		{
			if (_IsAutoNextStep)
			{
				_iTunesFixMediaInfoController.ShowProgressbar();
			}
		}

		/// <summary>
		/// missing tracks task completed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MusicController_TaskDone(object sender, ValueEventArgs<string> e)
		{
			if (TaskCompeleted != null)
			{
				TaskCompeleted(sender, LogLevel.Level4);
			}
		}

		/// <summary>
		/// duplicate tracks task completed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DuplicateTrackController_TaskDone(object sender, ValueEventArgs<string> e)
		{
			if (TaskCompeleted != null)
			{
				TaskCompeleted(sender, LogLevel.Level3);
			}
		}

		/// <summary>
		/// missing artworks task completed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ArtworkMissingTrackController_TaskDone(object sender, ValueEventArgs<string> e)
		{
			if (TaskCompeleted != null)
			{
				TaskCompeleted(sender, LogLevel.Level2);
			}
		}

		/// <summary>
		/// next step 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void FixMediaInfoController_QueueScanned(object sender, EventArgs e)
		{
			// This is the only task-done handler gated by _IsAutoNextStep. When the flag is set it
			// shows the artwork results first and then reports Level1 completion.
			if (_IsAutoNextStep)
			{
				_artworkMissingTrackController.ShowResults();

				if (TaskCompeleted != null)
				{
					TaskCompeleted(sender, LogLevel.Level1);
				}
			}
		}

		/// <summary>
		/// Scan of missing tracks completed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MusicController_ScanDone(object sender, ValueEventArgs<string> e)
		{
			if (ScanDoneCompeleted != null)
			{
				ScanDoneCompeleted(sender, LogLevel.Level4);
			}
		}

		/// <summary>
		/// Scan of duplicate songs completed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DuplicateTrackController_ScanDone(object sender, ValueEventArgs<string> e)
		{
			if (ScanDoneCompeleted != null)
			{
				ScanDoneCompeleted(sender, LogLevel.Level3);
			}
		}

		/// <summary>
		/// Scan of missing covers completed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ArtworkMissingTrackController_ScanDone(object sender, ValueEventArgs<string> e)
		{
			if (ScanDoneCompeleted != null)
			{
				ScanDoneCompeleted(sender, LogLevel.Level2);
			}
		}

		/// <summary>
		/// Artwork query completed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ArtworkMissingTrackController_QueryArtworkDone(object sender, ValueEventArgs<string> e)
		{
			if (_IsAutoNextStep)
			{
				_artworkMissingTrackController.ShowNotice();
			}
		}

		/// <summary>
		/// scan complete event of the media info controller
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void iTunesFixDataGrid_ScanDone(object sender, EventArgs e)
		{
			if (ScanDoneCompeleted != null)
			{
				ScanDoneCompeleted(sender, LogLevel.Level1);
			}
		}

		/// <summary>
		/// the count of tracks  that need  to Remove Missing Songs
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void MusicController_TaskTrackCount(object sender, ValueEventArgs<int> e)
		{
			if (TaskTrackCountChanged != null)
			{
				TaskTrackCountChanged(sender, LogLevel.Level4, e.GetValue());
			}
		}

		void DuplicateTrackController_TaskTrackCount(object sender, ValueEventArgs<int> e)
		{
			if (TaskTrackCountChanged != null)
			{
				TaskTrackCountChanged(sender, LogLevel.Level3, e.GetValue());
			}
		}

		void ArtworkMissingTrackController_TaskTrackCount(object sender, ValueEventArgs<int> e)
		{
			if (TaskTrackCountChanged != null)
			{
				TaskTrackCountChanged(sender, LogLevel.Level2, e.GetValue());
			}
		}

		void iTunesFixDataGrid_FixMusicTagCount(object obj, int count)
		{
			if (TaskTrackCountChanged != null)
			{
				TaskTrackCountChanged(obj, LogLevel.Level1, count);
			}
		}

		private bool _IsScanned;

		/// <summary>
		/// Selects a step in code. The stored isScanned value also governs later user clicks. The
		/// click handlers get null arguments because they never read them. A step outside
		/// Level1–Level4 only updates _IsScanned.
		/// </summary>
		public void SelectStep(LogLevel step, bool isScanned)
		{
			_IsScanned = isScanned;
			switch (step)
			{
				case LogLevel.Level1:
					btnFixMusicTags.Focus();
					btnFixMusicTags_Click(null, null);
					break;
				case LogLevel.Level2:
					btnFixmusicCovers.Focus();
					btnFixmusicCovers_Click(null, null);
					break;
				case LogLevel.Level3:
					btnDulicateSongs.Focus();
					btnDulicateSongs_Click(null, null);
					break;
				case LogLevel.Level4:
					btnCleanMissTracks.Focus();
					btnCleanMissTracks_Click(null, null);
					break;
			}
		} 
		#endregion

		#region ui event method

		/// <summary>
		///fix mediainfo function  btn click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnFixMusicTags_Click(object sender, EventArgs e)
		{
			SetMediaInfoController();

            // Each step scans at most once per page instance: its flag stays true afterwards. If
            // _IsScanned is true the scan is skipped and the flag stays false. A later click with
            // _IsScanned false will then still start the scan.
            if (!_IsScanned && !isMusicTagsload)
            {
                _iTunesFixMediaInfoController.Scan();
                isMusicTagsload = true;
            }

			SetCheckedButton(btnFixMusicTags);
		}

		/// <summary>
		///fix covers function  btn click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnFixmusicCovers_Click(object sender, EventArgs e)
		{
			// The other three steps swap their views in directly, without going through a setup
			// method.
			gpContent.GControls.Clear();
			gpContent.GControls.Add(_artworkMissingTrackController.GetView());

            if (!_IsScanned && !istrackCoversload)
            {
                // OnBusyChanged(true) is the call that starts this controller's scan, the same
                // call StartAllScans uses.
                _artworkMissingTrackController.OnBusyChanged(true);
                istrackCoversload = true;
            }

			SetCheckedButton(btnFixmusicCovers);
		}

		/// <summary>
		/// delete duplicate file tracks function btn click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDulicateSongs_Click(object sender, EventArgs e)
		{
			gpContent.GControls.Clear();
			gpContent.GControls.Add(_duplicateTrackController.GetView());

            if (!_IsScanned && !isDulicateSongsload)
            {
                _duplicateTrackController.OnBusyChanged(true);
                isDulicateSongsload = true;
            }

			SetCheckedButton(btnDulicateSongs);
		}

		/// <summary>
		/// delete missing file tracks function btn click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCleanMissTracks_Click(object sender, EventArgs e)
		{
			gpContent.GControls.Clear();
			gpContent.GControls.Add(_missingTrackController.GetView());

            if (!_IsScanned && !isCleanMissTracksload)
            {
                _missingTrackController.OnBusyChanged(true);
                isCleanMissTracksload = true;
            }

			SetCheckedButton(btnCleanMissTracks);
		}

		/// <summary>
		/// One first-load flag per step; each starts false and is set only by its own click
		/// handler.
		/// </summary>
		private bool isMusicTagsload = false;
        private bool istrackCoversload = false;
        private bool isDulicateSongsload = false;
        private bool isCleanMissTracksload = false;

		/// <summary>
		/// Unchecks all four buttons and then checks the given one, so exactly one step button
		/// stays checked.
		/// </summary>
		private void SetCheckedButton(GButton checkedButton)
		{
			var gButtonCleanTrack = btnCleanMissTracks;
			var gButtonDeldulicateBtn = btnDulicateSongs;
			var gButtonFixCoversBtn = btnFixmusicCovers;
			btnFixMusicTags.Checked = false;
			gButtonFixCoversBtn.Checked = false;
			gButtonDeldulicateBtn.Checked = false;
			gButtonCleanTrack.Checked = false;
			checkedButton.Checked = true;
		}
		#endregion
		#endregion
	}
}
