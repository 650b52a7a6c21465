/*
 * Hosts five library clean-up tools behind a row of buttons on a dark top bar, and shows one
 * tool's view at a time in the content panel below. Each button click calls a _show_ method that
 * clears the panel, creates that tool's controller on first use only, subscribes to its busy
 * notification and adds its view. The click then checks that button and unchecks the others. Busy
 * notifications from any controller disable the four visible tool buttons and feed the close
 * check. Closing stops every created controller, records modified track ids and whether a reload
 * is needed, then closes the parent host form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.iTunesLibraryManager.Views
{
    [ToolboxItem(true)]
    public class CleanUpPage : GUserControl
    {
        /// <summary>
        /// Matches the bool overload of Controller_OnIsBusyChanged, so the media info controller
        /// can report busy state as a plain bool instead of ValueEventArgs.
        /// </summary>
        public delegate void FixMediaInfoHandler(object sender, bool busy = false);

        #region [ Designer ]
        private IContainer components;
        private GButton btnFixMusicTags;
        private GButton btnFixMusicCovers;
        private GButton btnDeleteduplicate;
        private GButton btnRemoveMissingsTrack;
        private GPanel gpContent;
        private GPanel gptop;
        private GButton btnClose;
        private GImage gImage1;
        private GImage gImage2;
        private GImage gImage3;
        private GImage gImage4;
        private GButton btnScanApplemusic;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docks the top bar to the top at 52 px high. Its buttons are 138 px wide at x = 11, 176,
        /// 341, 506 and 671, each 165 px apart, with 3 px separator images in the gaps at 161, 326,
        /// 491 and 656. The content panel starts at y = 53 and is anchored on all sides, so it
        /// grows with the page. gImage4 and btnScanApplemusic start hidden, and the close button is
        /// anchored to the top-right corner.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnFixMusicTags = new GButton();
            this.btnFixMusicCovers = new GButton();
            this.btnDeleteduplicate = new GButton();
            this.btnRemoveMissingsTrack = new GButton();
            this.gpContent = new GPanel();
            this.gptop = new GPanel();
            this.gImage1 = new GImage();
            this.gImage2 = new GImage();
            this.gImage3 = new GImage();
            this.gImage4 = new GImage();
            this.btnScanApplemusic = new GButton();
            this.btnClose = new GButton();
            this.gptop.SuspendLayout();
            ((ISupportInitialize)this.gImage1).BeginInit();
            ((ISupportInitialize)this.gImage2).BeginInit();
            ((ISupportInitialize)this.gImage3).BeginInit();
            ((ISupportInitialize)this.gImage4).BeginInit();
            this.SuspendLayout();
            //
            // btnFixMusicTags
            //
            this.btnFixMusicTags.BackgroundSkin = "";
            this.btnFixMusicTags.GlyphSkin = "btnFixMusicTags";
            this.btnFixMusicTags.Location = new Point(11, 11);
            this.btnFixMusicTags.Name = "btnFixMusicTags";
            this.btnFixMusicTags.Size = new Size(138, 30);
            this.btnFixMusicTags.Text = "Fix Music Tags";
            this.btnFixMusicTags.UseSysBackground = false;
            this.btnFixMusicTags.WordWrap = true;
            this.btnFixMusicTags.Click += new EventHandler(this.btnFixMusicTags_Click);
            //
            // btnFixMusicCovers
            //
            this.btnFixMusicCovers.BackgroundSkin = "";
            this.btnFixMusicCovers.GlyphSkin = "btnFixMusicCovers";
            this.btnFixMusicCovers.Location = new Point(176, 11);
            this.btnFixMusicCovers.Name = "btnFixMusicCovers";
            this.btnFixMusicCovers.Size = new Size(138, 30);
            this.btnFixMusicCovers.TabIndex = 1;
            this.btnFixMusicCovers.Text = "Fix Music Covers";
            this.btnFixMusicCovers.UseSysBackground = false;
            this.btnFixMusicCovers.WordWrap = true;
            this.btnFixMusicCovers.Click += new EventHandler(this.btnFixMusicCovers_Click);
            //
            // btnDeleteduplicate
            //
            this.btnDeleteduplicate.BackgroundSkin = "";
            this.btnDeleteduplicate.GlyphSkin = "btnDeleteduplicate";
            this.btnDeleteduplicate.Location = new Point(341, 11);
            this.btnDeleteduplicate.Name = "btnDeleteduplicate";
            this.btnDeleteduplicate.Size = new Size(138, 30);
            this.btnDeleteduplicate.TabIndex = 2;
            this.btnDeleteduplicate.Text = "Delete duplicate";
            this.btnDeleteduplicate.UseSysBackground = false;
            this.btnDeleteduplicate.WordWrap = true;
            this.btnDeleteduplicate.Click += new EventHandler(this.btnDeleteduplicate_Click);
            //
            // btnRemoveMissingsTrack
            //
            this.btnRemoveMissingsTrack.BackgroundSkin = "";
            this.btnRemoveMissingsTrack.GlyphSkin = "btnRemoveMissingsTrack";
            this.btnRemoveMissingsTrack.Location = new Point(506, 11);
            this.btnRemoveMissingsTrack.Name = "btnRemoveMissingsTrack";
            this.btnRemoveMissingsTrack.Size = new Size(138, 30);
            this.btnRemoveMissingsTrack.TabIndex = 3;
            this.btnRemoveMissingsTrack.Text = "Remove Missings Tracks";
            this.btnRemoveMissingsTrack.UseSysBackground = false;
            this.btnRemoveMissingsTrack.WordWrap = true;
            this.btnRemoveMissingsTrack.Click += new EventHandler(this.btnRemoveMissingsTrack_Click);
            //
            // gpContent
            //
            this.gpContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gpContent.Location = new Point(0, 53);
            this.gpContent.Name = "gpContent";
            this.gpContent.Size = new Size(877, 385);
            //
            // gptop
            //
            this.gptop.BackgroundSkin = "BlackBar";
            this.gptop.Dock = DockStyle.Top;
            this.gptop.GControls.Add(this.btnFixMusicTags);
            this.gptop.GControls.Add(this.btnFixMusicCovers);
            this.gptop.GControls.Add(this.btnRemoveMissingsTrack);
            this.gptop.GControls.Add(this.btnDeleteduplicate);
            this.gptop.GControls.Add(this.gImage1);
            this.gptop.GControls.Add(this.gImage2);
            this.gptop.GControls.Add(this.gImage3);
            this.gptop.GControls.Add(this.gImage4);
            this.gptop.GControls.Add(this.btnScanApplemusic);
            this.gptop.GControls.Add(this.btnClose);
            this.gptop.Location = new Point(0, 0);
            this.gptop.Name = "gptop";
            this.gptop.Size = new Size(877, 52);
            this.gptop.MouseDown += new MouseEventHandler(this.gptop_MouseDown);
            //
            // gImage1
            //
            this.gImage1.Location = new Point(161, 8);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new Size(3, 36);
            this.gImage1.SkinName = "imgSpliteLineXXX";
            this.gImage1.TabIndex = 5;
            //
            // gImage2
            //
            this.gImage2.Location = new Point(326, 8);
            this.gImage2.Name = "gImage2";
            this.gImage2.Size = new Size(3, 36);
            this.gImage2.SkinName = "imgSpliteLineXXX";
            this.gImage2.TabIndex = 6;
            //
            // gImage3
            //
            this.gImage3.Location = new Point(491, 8);
            this.gImage3.Name = "gImage3";
            this.gImage3.Size = new Size(3, 36);
            this.gImage3.SkinName = "imgSpliteLineXXX";
            this.gImage3.TabIndex = 7;
            //
            // gImage4
            //
            this.gImage4.Location = new Point(656, 8);
            this.gImage4.Name = "gImage4";
            this.gImage4.Size = new Size(3, 36);
            this.gImage4.SkinName = "imgSpliteLineXXX";
            this.gImage4.TabIndex = 9;
            this.gImage4.Visible = false;
            //
            // btnScanApplemusic
            //
            this.btnScanApplemusic.BackgroundSkin = "";
            this.btnScanApplemusic.GlyphSkin = "btnRemoveMissingsTrack";
            this.btnScanApplemusic.Location = new Point(671, 11);
            this.btnScanApplemusic.Name = "btnScanApplemusic";
            this.btnScanApplemusic.Size = new Size(138, 30);
            this.btnScanApplemusic.TabIndex = 8;
            this.btnScanApplemusic.Text = "ScanAppleMusic";
            this.btnScanApplemusic.UseSysBackground = false;
            this.btnScanApplemusic.Visible = false;
            this.btnScanApplemusic.WordWrap = true;
            this.btnScanApplemusic.Click += new EventHandler(this.btnScanApplemusic_Click);
            //
            // btnClose
            //
            this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnClose.BackgroundSkin = "";
            this.btnClose.GlyphSkin = "FixMediaInfoCloseBtn";
            this.btnClose.Location = new Point(836, 19);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(20, 14);
            this.btnClose.TabIndex = 4;
            this.btnClose.UseSysBackground = false;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            //
            // CleanUpPage
            //
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.FromArgb(117, 117, 117);
            this.GControls.Add(this.gpContent);
            this.GControls.Add(this.gptop);
            this.Name = "CleanUpPage";
            this.Size = new Size(877, 438);
            this.gptop.ResumeLayout(false);
            this.gptop.PerformLayout();
            ((ISupportInitialize)this.gImage1).EndInit();
            ((ISupportInitialize)this.gImage2).EndInit();
            ((ISupportInitialize)this.gImage3).EndInit();
            ((ISupportInitialize)this.gImage4).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region [ Variables ]
		/// <summary>
		/// Each controller stays null until its section is first shown, which is why every later
		/// use checks for null.
		/// </summary>
		private MissingTrackPage _missingTrackController;
		private ITunesLibraryPresenter _duplicateTrackController;
		private ArtworkFixPage _artworkMissingTrackController;
        private ITunesFixMediaInfoController _iTunesFixMediaInfoController;
        private AppleMusicSearchPresenter _iTunesAppMusicController;
        /// <summary>
        /// Set true by btnClose_Click when any controller reports pending or active work or a
        /// finished fix; it is only ever set, never cleared, in this class.
        /// </summary>
        public bool NeedReloadData = false;

        /// <summary>
        /// Holds the last busy value reported by whichever controller raised it; btnClose_Click
        /// reads it to decide whether to ask before closing.
        /// </summary>
        private bool _Isbusying = false;
        private List<Int32> modifyTrackIDs = new List<int>();
        #endregion
        /// <summary>
        /// Returns the field itself, so a caller reading it after close gets the list taken from
        /// the artwork controller, or the empty initial list if that controller saved nothing.
        /// </summary>
        public List<Int32> ModifyTrackIDs
        {
            get { return modifyTrackIDs; }
        }

        /// <summary>
        /// Chooses which section OnLoad opens first; only the constructor sets it.
        /// </summary>
        private LogLevel _CleanUpType = LogLevel.Level1;

        /// <summary>
        /// Localized captions replace the designer text, with the second argument of ML.GetText as
        /// the fallback; the scan button keeps its designer caption.
        /// </summary>
        public CleanUpPage(LogLevel cleanUpType = LogLevel.Level1)
		{
            InitializeComponent();

            btnFixMusicTags.Text = ML.GetText("INF_iTunesHeaderCleanUpMenuFixTag", "Fix music tags");
            btnFixMusicCovers.Text = ML.GetText("INF_iTunesHeaderCleanUpMenuFixCover", "Fix music covers");
            btnRemoveMissingsTrack.Text = ML.GetText("INF_iTunesHeaderCleanUpMenuCleanMissingTracks", "Clean missing tracks");
            btnDeleteduplicate.Text = ML.GetText("INF_iTunesHeaderCleanUpMenuCleanDuplicate", "Delete duplicate songs");
            _CleanUpType = cleanUpType;
        }

		/// <summary>
		/// Opens the section that matches _CleanUpType by calling its click handler directly with
		/// null arguments, which works because the handlers use neither argument. For example,
		/// Level3 shows the duplicate view and checks its button. A value other than Level1 to
		/// Level4 leaves the content panel empty.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (_CleanUpType == LogLevel.Level1)
			{
				this.btnFixMusicTags_Click(null, null);
			}
			if (_CleanUpType == LogLevel.Level2)
			{
				this.btnFixMusicCovers_Click(null, null);
			}
			if (_CleanUpType == LogLevel.Level3)
			{
				this.btnDeleteduplicate_Click(null, null);
			}
			if (_CleanUpType == LogLevel.Level4)
			{
				this.btnRemoveMissingsTrack_Click(null, null);
			}
		}

		#region [ Find Missing Tracks ]
		/// <summary>
		/// Removes whatever view was shown, then reuses the existing controller, so its state
		/// survives switching between tools; OnBusyChanged(true) is called only when the controller
		/// is created.
		/// </summary>
		private void _show_find_missing_tracks()
		{
			this.gpContent.GControls.Clear();

			if (_missingTrackController == null)
			{
				// Create Missing Track Controller
				_missingTrackController = new MissingTrackPage(new AppleMusicModel(), new MissingTrackListView());
				// Routes the controller's "IsBusy" notifications to the shared handler that
				// toggles the tool buttons.
				_missingTrackController.Subscribe<Boolean>("IsBusy", new EventHandler<ValueEventArgs<bool>>(Controller_OnIsBusyChanged));


				_missingTrackController.GetView().Dock = DockStyle.Fill;
				_missingTrackController.OnBusyChanged(true);
			}

			this.gpContent.GControls.Add(_missingTrackController.GetView());
		}
        #endregion

        /// <summary>
        /// Uses the same lazy pattern as the other _show_ methods, for the view reached only
        /// through the hidden btnScanApplemusic.
        /// </summary>
        private void _show_app_music()
        {
            this.gpContent.GControls.Clear();
            if (_iTunesAppMusicController == null)
            {
                _iTunesAppMusicController = new AppleMusicSearchPresenter(new AppleMusicModel(), new AppleMusicListView());
                _iTunesAppMusicController.Subscribe<Boolean>("IsBusy", new EventHandler<ValueEventArgs<bool>>(Controller_OnIsBusyChanged));


                _iTunesAppMusicController.GetView().Dock = DockStyle.Fill;
                _iTunesAppMusicController.OnBusyChanged(true);
            }

            this.gpContent.GControls.Add(_iTunesAppMusicController.GetView());
        }



		#region [ Delete Duplicate ]
		private void _show_delete_duplicate()
		{
			this.gpContent.GControls.Clear();

			if (_duplicateTrackController == null)
			{
				_duplicateTrackController = new ITunesLibraryPresenter(new TrackGroupIndex(), new DuplicateTrackView());
				_duplicateTrackController.Subscribe<Boolean>("IsBusy", new EventHandler<ValueEventArgs<bool>>(Controller_OnIsBusyChanged));
                // Passes true for the first of four column flags and false for the rest, once,
                // before the view is first added.
                _duplicateTrackController.SetColumnVisibility(true, false, false, false);

				_duplicateTrackController.GetView().Dock = DockStyle.Fill;
				_duplicateTrackController.OnBusyChanged(true);
			}

			this.gpContent.GControls.Add(_duplicateTrackController.GetView());
		}
		#endregion

		#region [ Fix Music Cover ]
		private void _show_fix_artworks_missing_tracks()
		{
			this.gpContent.GControls.Clear();

			if (this._artworkMissingTrackController == null)
			{
				_artworkMissingTrackController = new ArtworkFixPage(new ArtworkTrackSource(), new MissingCoverView());
				_artworkMissingTrackController.Subscribe<Boolean>("IsBusy", new EventHandler<ValueEventArgs<bool>>(Controller_OnIsBusyChanged));


				_artworkMissingTrackController.GetView().Dock = DockStyle.Fill;
				_artworkMissingTrackController.OnBusyChanged(true);
			}

			this.gpContent.GControls.Add(_artworkMissingTrackController.GetView());
		}
		#endregion

		#region [ Fix Music Tags ]
		private void _show_fix_media_info()
		{
			this.gpContent.GControls.Clear();

            if (this._iTunesFixMediaInfoController == null)
            {
                this._iTunesFixMediaInfoController = new ITunesFixMediaInfoController(this);
                this._iTunesFixMediaInfoController.AddBusyChangedHandler(new FixMediaInfoHandler(Controller_OnIsBusyChanged));
            }

			this.gpContent.GControls.Add(this._iTunesFixMediaInfoController.GetFixMediaInfoView());
		}
		#endregion


		/// <summary>
		/// Wraps the bool in ValueEventArgs so both notification styles share one handler.
		/// </summary>
		void Controller_OnIsBusyChanged(object o, bool bBusy = false)
		{
			Controller_OnIsBusyChanged(o, new ValueEventArgs<bool>(bBusy));
		}

		/// <summary>
		/// Stores the busy flag on the raising thread, but marshals the button changes through
		/// SafeInvoke so they run on the control's thread. While a controller is busy, the four
		/// visible tool buttons are disabled so the user cannot switch tools mid-task. Focus then
		/// goes to the button of the controller that raised the change, chosen by its runtime type.
		/// </summary>
		void Controller_OnIsBusyChanged(object sender, ValueEventArgs<Boolean> e)
		{
			_Isbusying = e.GetValue();
			this.SafeInvoke(new MethodInvoker(delegate
			{
				this.btnRemoveMissingsTrack.Enabled = !e.GetValue();
				this.btnDeleteduplicate.Enabled = !e.GetValue();
				this.btnFixMusicCovers.Enabled = !e.GetValue();
				this.btnFixMusicTags.Enabled = !e.GetValue();
				if (sender is MissingTrackPage)
				{
					this.btnRemoveMissingsTrack.Focus();
				}
				else if (sender is ITunesLibraryPresenter)
				{
					this.btnDeleteduplicate.Focus();
				}
				else if (sender is ArtworkFixPage)
				{
					this.btnFixMusicCovers.Focus();
				}
				else if (sender is ITunesFixMediaInfoController)
				{
					this.btnFixMusicTags.Focus();
				}
			}));
		}

        /// <summary>
        /// Each click handler shows its section first, then checks its own button and unchecks the
        /// other four, so exactly one appears selected.
        /// </summary>
        private void btnFixMusicTags_Click(object sender, EventArgs e)
        {
            _show_fix_media_info();

            this.btnRemoveMissingsTrack.Checked = false;
            this.btnDeleteduplicate.Checked = false;
            this.btnFixMusicCovers.Checked = false;
            this.btnFixMusicTags.Checked = true;
            this.btnScanApplemusic.Checked = false;
        }

        private void btnFixMusicCovers_Click(object sender, EventArgs e)
        {
            _show_fix_artworks_missing_tracks();

            this.btnRemoveMissingsTrack.Checked = false;
            this.btnDeleteduplicate.Checked = false;
            this.btnFixMusicCovers.Checked = true;
            this.btnFixMusicTags.Checked = false;
            this.btnScanApplemusic.Checked = false;
        }

        private void btnDeleteduplicate_Click(object sender, EventArgs e)
        {
            _show_delete_duplicate();

            this.btnRemoveMissingsTrack.Checked = false;
            this.btnDeleteduplicate.Checked = true;
            this.btnFixMusicCovers.Checked = false;
            this.btnFixMusicTags.Checked = false;
            this.btnScanApplemusic.Checked = false;
        }

        private void btnRemoveMissingsTrack_Click(object sender, EventArgs e)
        {
            _show_find_missing_tracks();

            this.btnRemoveMissingsTrack.Checked = true;
            this.btnDeleteduplicate.Checked = false;
            this.btnFixMusicCovers.Checked = false;
            this.btnFixMusicTags.Checked = false;
            this.btnScanApplemusic.Checked = false;
        }

        private void btnScanApplemusic_Click(object sender, EventArgs e)
        {
            _show_app_music();

            this.btnRemoveMissingsTrack.Checked = false;
            this.btnDeleteduplicate.Checked = false;
            this.btnFixMusicCovers.Checked = false;
            this.btnFixMusicTags.Checked = false;
            this.btnScanApplemusic.Checked = true;
        }

        /// <summary>
        /// Releases mouse capture, then passes the press on to the container handle as a message
        /// with fixed arguments.
        /// </summary>
        private void gptop_MouseDown(object sender, MouseEventArgs e)
        {
            DpiScaler.ReleaseCapture();
            DpiScaler.SendMessage(this.ContainerHandle, 274, 61458, 0);
        }


        /// <summary>
        /// Stops or clears every created controller, each through its own method; controllers that
        /// were never shown are null and are skipped.
        /// </summary>
        private void CleanUpPage_Dispose()
        {
            if (_artworkMissingTrackController != null)
            {
                _artworkMissingTrackController.StopAllTasks();
            }
            if (_duplicateTrackController != null)
            {
                _duplicateTrackController.CancelAndClear();
            }
            if (_missingTrackController != null)
            {
                _missingTrackController.ClearAndStop();
            }
            if (_iTunesFixMediaInfoController != null)
            {
                _iTunesFixMediaInfoController.ReleaseResources();
            }
            if (_iTunesAppMusicController != null)
            {
                _iTunesAppMusicController.CloseAndReset();
            }
        }

        /// <summary>
        /// When a controller last reported busy, the user must answer Yes, or the page stays open
        /// and nothing is stopped.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (_Isbusying)
            {
                DialogResult result = MessageBoxHelper.Show(ML.GetText("INF_FixCoverCloseAsk","Are you sure you want to close the window ?"), 
                                                        ML.GetText("INF_Question","Question"),
                                                         MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result != DialogResult.Yes)
                {
                    return;
                }               
            }

            // Calls SavedTrackIds twice, once to test and once to copy; the ids replace
            // modifyTrackIDs only when there is at least one.
            if (_artworkMissingTrackController != null && _artworkMissingTrackController.SavedTrackIds().Count > 0)
            {
                modifyTrackIDs = this._artworkMissingTrackController.SavedTrackIds();
            }

            // Any one of these conditions sets the flag.
            if ((_artworkMissingTrackController != null && _artworkMissingTrackController.HasArtworkPending())
             || (_duplicateTrackController != null && _duplicateTrackController.GetIsBusy())
             || (_missingTrackController != null && _missingTrackController.GetScanning())
             || (_iTunesFixMediaInfoController != null && _iTunesFixMediaInfoController.GetIsDone())
             )
            {
                NeedReloadData = true;
            }

            // Runs after the reads above, so SavedTrackIds and the state checks see each
            // controller before it is stopped.
            CleanUpPage_Dispose();

            // Closes the hosting window only when the direct parent is a GHostForm; otherwise the
            // page stays where it is.
            GHostForm parentTmp = this.Parent as GHostForm;
            if (parentTmp != null)
            {
                parentTmp.Close();
            }    
        }

    }
}
