/*
 * A list row that shows one track with a checkbox column and a status column, in details or
 * large-icon view. Track text is read from a TrackController kept in Tag, while ID, Path and
 * TotalTime are public fields filled in by the owner. Status labels, the progress image, the edit
 * button and the missing-file image are created only when a setter first asks for them to be
 * shown. Edit, play and missing-thumbnail actions go out as named events through a TypedEventHub,
 * so the owner must subscribe to "EditMediaInfo", "PlayTrack" and "BuildThumbnail" to react.
 * Thumbnail building is skipped while the owner's layout is suspended.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NewTunesGo.Controls;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.iTunesLibraryManager.Views
{
	public class iTunesResourcesListItem : GPhotoItem, IListItemHost, ITrackListItem, IEventBus
	{
		private IContainer components = null;

		/// <summary>
		/// Status column, 87 wide by default; it hosts labStatus1 and btnEdit, and its SizeChanged
		/// handler keeps both fitted to it.
		/// </summary>
		public GCustomListViewSubItem lstSubStatus;

		private GCustomListViewSubItem lstSubChekbox;

		private GCheckBox chkChecked;

		/// <summary>
		/// Created in the constructor right after InitializeComponent; Subscribe, Unsubscribe and
		/// Publish all go through this hub.
		/// </summary>
		private TypedEventHub m_RequestedEvents;

		/// <summary>
		/// Returned by ITrackListItem.Id; it stays 0 until the owner assigns it.
		/// </summary>
		public int ID = 0;

		public bool IsGroupHeader;

		/// <summary>
		/// Feeds both ITrackListItem.GetPath and the PathMediaSource built by CreateMediaSource.
		/// </summary>
		public string Path;

		private Image ThumbnailImage;

		/// <summary>
		/// Set by InitLabelEditor so OnAfterLabelEdit knows which sub-item to write the edited text
		/// into; while it is null an edit only reaches the base class.
		/// </summary>
		private GCustomListViewSubItem currentEditorSubItem;

		public bool ShowFixingMediaInfo = false;

		public long ItemFileSize;

		private string trackName;

		public bool FixDone = false;

		private WUL.Ctrls.GLabel labStatus;

		private GImage imgProgress;

		private WUL.Ctrls.GLabel labStatus1;

		private GButton btnEdit;

		private GImage imgFileNotExists;

		private bool isFlagged;

		public ImportStatus ItemStatus
		{
			get;
			set;
		}

		/// <summary>
		/// Holds the glyph skin until the edit button exists; EnsureEditButton applies it at
		/// creation.
		/// </summary>
		private string btnEditGlyphSkin = "EditId32";

		public int TotalTime
		{
			get;
			set;
		}

		public iTunesResourcesListItem(string trackName) : base()
		{
			InitializeComponent();
			this.m_RequestedEvents = new TypedEventHub(this);
			this.trackName = trackName;
		}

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
			this.lstSubStatus = new GCustomListViewSubItem();
			this.lstSubChekbox = new GCustomListViewSubItem();
			this.chkChecked = new GCheckBox();
			this.lstSubChekbox.SuspendLayout();
			base.SuspendLayout();
			this.lstSubStatus.BackColor = Color.Transparent;
			this.lstSubStatus.Name = "lstSubStatus";
			this.lstSubStatus.Width = 87;
			this.lstSubStatus.SizeChanged += this.lstSubStatus_SizeChanged;
			this.lstSubChekbox.GControls.Add(this.chkChecked);
			this.lstSubChekbox.Name = "lstSubChekbox";
			this.lstSubChekbox.Width = 74;
			this.chkChecked.ContentLayout = ContentAlignment.MiddleCenter;
			this.chkChecked.Cursor = Cursors.Default;
			this.chkChecked.Dock = DockStyle.Fill;
			this.chkChecked.Location = new Point(4, 0);
			this.chkChecked.Name = "chkChecked";
			this.chkChecked.Size = new Size(70, 42);
			this.chkChecked.Spacing = 0;
			this.chkChecked.TabIndex = 2;
			this.chkChecked.TabStop = true;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.CoverSkin = "DefaultCoverImage";
			base.GControls.Add(this.lstSubChekbox);
			base.GControls.Add(this.lstSubStatus);
			base.Name = "iTunesResourcesListItem";
			base.Size = new Size(1131, 42);
			base.SubItems.Add(this.lstSubChekbox);
			base.SubItems.Add(this.lstSubStatus);
			base.View = View.Details;
			base.SizeChanged += this.iTunesResourcesListItem_SizeChanged;
			this.lstSubChekbox.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// The base handles the edit first, and then the text is copied into the sub-item whose
		/// editor was opened last.
		/// </summary>
		protected override void OnAfterLabelEdit(LabelEditEventArgs labelEditEventArgs)
		{
			base.OnAfterLabelEdit(labelEditEventArgs);
			if (this.currentEditorSubItem != null)
			{
				this.currentEditorSubItem.Text = labelEditEventArgs.Label;
			}
		}

		protected override GCheckBox InitCheckBox()
		{
			return this.chkChecked;
		}

		/// <summary>
		/// Ignores the passed checkBox and always sets up this row's own chkChecked, which is then
		/// hidden in large-icon view.
		/// </summary>
		protected override void InitCheckBox(GCheckBox checkBox)
		{
			base.InitCheckBox(this.chkChecked);
			this.chkChecked.Visible = (this.View != View.LargeIcon);
		}

		/// <summary>
		/// The image is stored before the suspension check, so it is kept even when no build
		/// happens now. Otherwise BuildThumbnailFromImage runs through SafeInvoke, which reaches
		/// the overriding BuildThumbnail(Image).
		/// </summary>
		public void SetThumbnail(Image thumbImage)
		{
			this.ThumbnailImage = thumbImage;
			if (this.Owner.LayoutSuspended)
			{
				return;
			}
			base.SafeInvoke(new MethodInvoker(this.BuildThumbnailFromImage));
		}

		/// <summary>
		/// For an existing file the build from that path runs through SafeInvoke. For a missing
		/// file the base builder is called directly with no image, which bypasses this class's
		/// BuildThumbnail(Image) override and its exception catch.
		/// </summary>
		public void SetFileName(string thumbPath)
		{
			base.FileName = thumbPath;
			if (this.Owner.LayoutSuspended)
			{
				return;
			}
			if (File.Exists(base.FileName))
			{
				base.SafeInvoke(new MethodInvoker(this.BuildThumbnailFromFileName));
				return;
			}
			base.BuildThumbnail((Image)null);
		}

		/// <summary>
		/// When FileName points at no file, "BuildThumbnail" is published with an empty string
		/// payload so a subscriber can supply a picture. The base build still runs afterwards.
		/// </summary>
		protected override void BuildThumbnail()
		{
			if (!File.Exists(base.FileName))
			{
				this.Publish<string>("BuildThumbnail", "");
			}
			base.BuildThumbnail();
		}

		/// <summary>
		/// Does nothing while the owner's layout is suspended, and swallows any exception from the
		/// base build, so a bad image leaves the row without a thumbnail instead of throwing.
		/// </summary>
		protected override void BuildThumbnail(Image image)
		{
			if (this.Owner.LayoutSuspended)
			{
				return;
			}
			try
			{
				base.BuildThumbnail(image);
			}
			catch
			{
			}
		}

		protected override void InitLabelEditor(GTextBox editor, GCustomListViewSubItem subItem)
		{
			this.currentEditorSubItem = subItem;
			base.InitLabelEditor(editor, subItem);
		}

		public void Subscribe<T>(string eventName, EventHandler<ValueEventArgs<T>> eventHandler)
		{
			this.m_RequestedEvents.Subscribe<T>(eventName, eventHandler);
		}

		public void Unsubscribe<T>(string eventName, EventHandler<ValueEventArgs<T>> eventHandler)
		{
			this.m_RequestedEvents.Unsubscribe<T>(eventName, eventHandler);
		}

		/// <summary>
		/// The event names raised in this class are "BuildThumbnail" with a string, and
		/// "EditMediaInfo" and "PlayTrack", each with the row's int Index.
		/// </summary>
		public void Publish<T>(string eventName, T e)
		{
			this.m_RequestedEvents.Raise<T>(eventName, e);
		}

		/// <summary>
		/// The usage event is logged before the row's Index is published, so subscribers find the
		/// row by its position in the list.
		/// </summary>
		public void OnEditClicked(object sender, EventArgs e)
		{
			DataCollectLogger.LogEmptyEvent("Music_Edit");
			this.Publish<int>("EditMediaInfo", base.Index);
		}

		/// <summary>
		/// Needs a TrackController in Tag: with anything else the as cast yields null and the
		/// following GetModel call throws NullReferenceException. The same holds for GetArtist and
		/// GetTrackName.
		/// </summary>
		string ITrackListItem.Name
		{
			get
			{
				TrackController tempItem = base.Tag as TrackController;
				return tempItem.GetModel().Name;
			}
		}

		string ITrackListItem.GetArtist()
		{
			TrackController tempItem = base.Tag as TrackController;
			return tempItem.GetModel().Artist;
		}

		string ITrackListItem.GetTrackName()
		{
			TrackController tempItem = base.Tag as TrackController;
			return tempItem.GetModel().Name;
		}

		int ITrackListItem.Id()
		{
			return this.ID;
		}

		string ITrackListItem.GetPath()
		{
			return this.Path;
		}

		/// <summary>
		/// The returned source supports only GetPath, GetLocation, GetAlbum, SetTag and
		/// GetMediaType; all its other members throw.
		/// </summary>
		MediaItem2 ITrackListItem.CreateMediaSource()
		{
			return new iTunesResourcesListItem.PathMediaSource(this.Path);
		}

		Image ITrackListItem.GetThumbnail()
		{
			return null;
		}

		ImportStage ITrackListItem.GetSourceKind()
		{
			return ImportStage.Import3;
		}

		double ITrackListItem.GetTotalTime()
		{
			return (double)this.TotalTime;
		}

		bool ITrackListItem.IsFlagged()
		{
			return this.isFlagged;
		}

		void ITrackListItem.SetFlagged(bool value)
		{
			this.isFlagged = value;
		}

		MediaType ITrackListItem.GetMediaType()
		{
			return MediaType.Audio;
		}

		/// <summary>
		/// The sub-item button is shown before any early return, even while media info is being
		/// fixed. The play check calls IsTransferable on the controller without a null check, so
		/// Tag must hold a TrackController whenever sub-items exist.
		/// </summary>
		protected override void OnMouseHover(EventArgs eventArgs)
		{
			base.OnMouseHover(eventArgs);
			this.ShowSubItemButton();
			if (this.ShowFixingMediaInfo)
			{
				return;
			}
			if (base.SubItemCount <= 0)
			{
				return;
			}
			TrackController tempItem = base.Tag as TrackController;
			this.BtnPlayVisible = (this.ItemStatus == ImportStatus.Completed || this.ItemStatus == ImportStatus.None) && tempItem.IsTransferable();
			this.BtnEditVisible = this.CanShowEditButton(tempItem);
			this.RepositionEditButton();
		}

		/// <summary>
		/// Centers the button horizontally in the status column; for example, a column 87 wide and
		/// a button 20 wide give Left = (87 - 20) / 2 = 33, using integer division.
		/// </summary>
		public void RepositionEditButton()
		{
			if (this.btnEdit != null && this.btnEdit.Visible)
			{
				this.btnEdit.Left = (this.lstSubStatus.Width - this.btnEdit.Width) / 2;
			}
		}

		/// <summary>
		/// Returns false for a controller that is not a library track and for large-icon view.
		/// Otherwise it returns true only for Completed or None status. A null controller passes
		/// the first check.
		/// </summary>
		private bool CanShowEditButton(TrackController tempItem)
		{
			bool result = false;
			if (tempItem != null && !tempItem.IsLibraryTrack())
			{
				return result;
			}
			if (this.View == View.LargeIcon)
			{
				return result;
			}
			if (this.ItemStatus == ImportStatus.Completed || this.ItemStatus == ImportStatus.None)
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Acts only when SubItems[1] is a ButtonTextCustomListViewSubItem. The button is shown
		/// only when the model exists and none of Album, Artist or Name satisfies
		/// DurationParser.smethod_0. This method never hides the button; OnMouseLeave does that.
		/// </summary>
		private void ShowSubItemButton()
		{
			ButtonTextCustomListViewSubItem buttonSubItem = base.SubItems[1] as ButtonTextCustomListViewSubItem;
			if (buttonSubItem == null)
			{
				return;
			}
			TrackController tempItem = base.Tag as TrackController;
			if (tempItem != null && tempItem.GetModel() != null && !DurationParser.smethod_0(tempItem.GetModel().Album) && !DurationParser.smethod_0(tempItem.GetModel().Artist) && !DurationParser.smethod_0(tempItem.GetModel().Name))
			{
				buttonSubItem.ButtonVisible = true;
			}
		}

		private void HideSubItemButton()
		{
			ButtonTextCustomListViewSubItem buttonSubItem = base.SubItems[1] as ButtonTextCustomListViewSubItem;
			if (buttonSubItem == null)
			{
				return;
			}
			buttonSubItem.ButtonVisible = false;
		}

		/// <summary>
		/// The sub-item button is hidden on every leave. The edit button is hidden only when media
		/// info is not being fixed, sub-items exist and the view is not large-icon.
		/// </summary>
		protected override void OnMouseLeave(EventArgs eventArgs)
		{
			base.OnMouseLeave(eventArgs);
			this.BtnPlayVisible = false;
			this.HideSubItemButton();
			if (this.ShowFixingMediaInfo)
			{
				return;
			}
			if (base.SubItemCount <= 0)
			{
				return;
			}
			if (this.View == View.LargeIcon)
			{
				return;
			}
			this.BtnEditVisible = false;
		}

		/// <summary>
		/// In large-icon view a selection change hides the play image, but only when the last
		/// sub-item is a ButtonCustomListViewSubItem.
		/// </summary>
		protected override void OnSelectedChanged(GCustomListSelectItemEventArgs gcustomListSelectItemEventArgs)
		{
			base.OnSelectedChanged(gcustomListSelectItemEventArgs);
			if (base.SubItemCount <= 0)
			{
				return;
			}
			ButtonCustomListViewSubItem buttonSubItem = base.SubItems[base.SubItemCount - 1] as ButtonCustomListViewSubItem;
			if (buttonSubItem == null)
			{
				return;
			}
			if (this.View == View.LargeIcon)
			{
				this.SetPlayImageVisible(false);
			}
		}

		void ITrackListItem.SetPlayVisible(bool value)
		{
			this.SetPlayImageVisible(value);
		}

		/// <summary>
		/// Any exception is passed to Logger.a instead of escaping, so hover and selection handlers
		/// keep running.
		/// </summary>
		private void SetPlayImageVisible(bool visible)
		{
			try
			{
				ButtonTextCustomListViewSubItem buttonSubItem = base.SubItems[1] as ButtonTextCustomListViewSubItem;
				if (buttonSubItem == null)
				{
					return;
				}
				buttonSubItem.ImgPlayVisible = visible;
			}
			catch (Exception ex)
			{
				Logger.a(ex);
			}
		}

		/// <summary>
		/// ShowPauseImage and ShowPlayingAnimation pass their skin names here; the visibility is
		/// set before the skin.
		/// </summary>
		private void SetPlayImage(bool visible, string skinName)
		{
			ButtonTextCustomListViewSubItem buttonSubItem = base.SubItems[1] as ButtonTextCustomListViewSubItem;
			if (buttonSubItem == null)
			{
				return;
			}
			buttonSubItem.ImgPlayVisible = visible;
			buttonSubItem.imgPlaySkinName = skinName;
		}

		private void btnEdit_Click(object sender, EventArgs e)
		{
			this.OnEditClicked(sender, e);
		}

		private void labStatus1_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Publishes the row's Index under "PlayTrack" so the owner can start playback.
		/// </summary>
		private void OnPlayClicked(object sender, EventArgs e)
		{
			this.Publish<int>("PlayTrack", base.Index);
		}

		void ITrackListItem.ShowPauseImage()
		{
			this.SetPlayImage(true, "imgPause");
		}

		void ITrackListItem.ShowPlayingAnimation()
		{
			this.SetPlayImage(true, "imgPlayingAnimate");
		}

		/// <summary>
		/// Created once, spanning the full row width at a DPI-scaled Y of 40, with the localized
		/// "Waiting" text. It is added to the row itself, not to the status column.
		/// </summary>
		private void EnsureStatusLabel()
		{
			if (this.labStatus == null)
			{
				this.labStatus = new WUL.Ctrls.GLabel();
				this.labStatus.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
				this.labStatus.AutoHeight = true;
				this.labStatus.ForeColor = Color.White;
				this.labStatus.Location = new Point(DpiScaler.Scale(3), DpiScaler.Scale(40));
				this.labStatus.Name = "labStatus";
				this.labStatus.Text = ML.GetText("INF_Waiting", "Waiting");
				this.labStatus.Size = new Size(base.Width, DpiScaler.Scale(13));
				this.labStatus.TextAlign = ContentAlignment.MiddleCenter;
				base.GControls.Add(this.labStatus);
			}
		}

		/// <summary>
		/// Values are dropped until the label exists, so set labStatusVisible to true before
		/// setting the text. The same rule holds for labStatusForeColor.
		/// </summary>
		public string labStatusText
		{
			set
			{
				if (this.labStatus != null)
				{
					this.labStatus.Text = value;
				}
			}
		}

		public bool labStatusVisible
		{
			set
			{
				if (value)
				{
					this.EnsureStatusLabel();
				}
				if (this.labStatus != null)
				{
					this.labStatus.Visible = value;
				}
			}
		}

		/// <summary>
		/// Treated as a percentage of row width, for example 1131 * 50 / 100 = 565. The value is
		/// not clamped, and it is ignored until imgProgressVisible has created the image.
		/// </summary>
		public int progressBarValue
		{
			set
			{
				if (this.imgProgress == null)
				{
					return;
				}
				this.imgProgress.Width = base.Width * value / 100;
			}
		}

		public Color labStatusForeColor
		{
			set
			{
				if (this.labStatus != null)
				{
					this.labStatus.ForeColor = value;
				}
			}
		}

		/// <summary>
		/// Starts 1 pixel wide, full row height and hidden. The row's SizeChanged handler keeps its
		/// height equal to the row's.
		/// </summary>
		private void EnsureProgressImage()
		{
			if (this.imgProgress == null)
			{
				this.imgProgress = new GImage();
				this.imgProgress.BackColor = Color.Transparent;
				this.imgProgress.Location = new Point(0, 0);
				this.imgProgress.Name = "imgProgress";
				this.imgProgress.Size = new Size(1, base.Height);
				this.imgProgress.SkinName = "imgProgress(1)";
				this.imgProgress.TabIndex = 1;
				this.imgProgress.Visible = false;
				base.GControls.Add(this.imgProgress);
			}
		}

		/// <summary>
		/// Hiding also resets the width to 0, so the next show starts from an empty bar.
		/// </summary>
		public bool imgProgressVisible
		{
			set
			{
				if (value)
				{
					this.EnsureProgressImage();
				}
				if (this.imgProgress != null)
				{
					this.imgProgress.Visible = value;
				}
				if (!value && this.imgProgress != null)
				{
					this.imgProgress.Width = 0;
				}
			}
		}

		/// <summary>
		/// Uses the same percentage-to-width rule as progressBarValue.
		/// </summary>
		public int ProgressBar1Value
		{
			set
			{
				if (this.imgProgress != null)
				{
					this.imgProgress.Width = base.Width * value / 100;
				}
			}
		}

		/// <summary>
		/// Placed inside the status column and hidden at first. lstSubStatus_SizeChanged later
		/// resizes it to the column's size.
		/// </summary>
		private void EnsureStatus1Label()
		{
			if (this.labStatus1 == null)
			{
				this.labStatus1 = new WUL.Ctrls.GLabel();
				this.labStatus1.AutoHeight = true;
				this.labStatus1.AutoSize = true;
				this.labStatus1.BackColor = Color.Transparent;
				this.labStatus1.ForeColor = Color.FromArgb(140, 140, 140);
				this.labStatus1.Location = new Point(DpiScaler.Scale(0), DpiScaler.Scale(10));
				this.labStatus1.Name = "labStatus1";
				this.labStatus1.Size = new Size(DpiScaler.Scale(125), DpiScaler.Scale(13));
				this.labStatus1.Anchor = (AnchorStyles.Left | AnchorStyles.Top);
				this.labStatus1.TabIndex = 2;
				this.labStatus1.TextAlign = ContentAlignment.MiddleLeft;
				this.labStatus1.Visible = false;
				this.labStatus1.Click += this.labStatus1_Click;
				this.lstSubStatus.GControls.Add(this.labStatus1);
				this.labStatus1.Padding = new Padding(5, 0, 0, 0);
			}
		}

		/// <summary>
		/// True creates the label if needed and shows it; false only hides a label that already
		/// exists.
		/// </summary>
		public bool labStatus1Visible
		{
			set
			{
				if (value)
				{
					this.EnsureStatus1Label();
					this.labStatus1.Visible = true;
					return;
				}
				if (this.labStatus1 != null)
				{
					this.labStatus1.Visible = false;
				}
			}
		}

		public Color labStatus1ForeColor
		{
			set
			{
				if (this.labStatus1 != null)
				{
					this.labStatus1.ForeColor = value;
				}
			}
		}

		public string labStatus1Text
		{
			set
			{
				if (this.labStatus1 != null)
				{
					this.labStatus1.Text = value;
				}
			}
		}

		private void EnsureEditButton()
		{
			if (this.btnEdit == null)
			{
				this.btnEdit = new GButton();
				this.btnEdit.BackgroundSkin = "";
				this.btnEdit.GlyphSkin = this.btnEditGlyphSkin;
				this.btnEdit.Location = new Point(DpiScaler.Scale(37), DpiScaler.Scale(4));
				this.btnEdit.Name = "btnEdit";
				this.btnEdit.Size = new Size(DpiScaler.Scale(20), DpiScaler.Scale(20));
				this.btnEdit.UseSysBackground = false;
				this.btnEdit.Visible = false;
				this.btnEdit.ToolTip = ML.GetText("INF_iTunesListViewMenuEditID3Tag", "Edit");
				this.btnEdit.Click += this.btnEdit_Click;
				this.lstSubStatus.GControls.Add(this.btnEdit);
			}
		}

		/// <summary>
		/// If the button exists, its glyph changes immediately; otherwise the value is stored for
		/// EnsureEditButton to use.
		/// </summary>
		public string BtnEditGlyphSkin
		{
			set
			{
				if (this.btnEdit != null)
				{
					this.btnEdit.GlyphSkin = value;
				}
				else
				{
					this.btnEditGlyphSkin = value;
				}
			}
		}

		/// <summary>
		/// Only true creates the button; false never allocates one.
		/// </summary>
		public bool BtnEditVisible
		{
			set
			{
				if (value)
				{
					this.EnsureEditButton();
				}
				if (this.btnEdit != null)
				{
					this.btnEdit.Visible = value;
				}
			}
		}

		public bool BtnPlayVisible
		{
			set
			{
			}
		}

		private void iTunesResourcesListItem_SizeChanged(object sender, EventArgs e)
		{
			if (this.imgProgress == null)
			{
				return;
			}
			this.imgProgress.Height = base.Height;
		}

		/// <summary>
		/// Keeps labStatus1 filling the column and keeps the edit button centered after the column
		/// is resized.
		/// </summary>
		private void lstSubStatus_SizeChanged(object sender, EventArgs e)
		{
			if (this.labStatus1 != null)
			{
				this.labStatus1.Size = this.lstSubStatus.Size;
			}
			this.RepositionEditButton();
		}

		private void EnsureFileNotExistsImage()
		{
			if (this.imgFileNotExists == null)
			{
				this.imgFileNotExists = new GImage();
				this.imgFileNotExists.Name = "imgFileNotExists";
				this.imgFileNotExists.SizeMode = PictureBoxSizeMode.AutoSize;
				this.imgFileNotExists.SkinName = "imgFileNotExists_v80";
				this.imgFileNotExists.ToolTip = ML.GetText("TransferErrorReason.FileNotExist", "File not exists!");
				base.GControls.Add(this.imgFileNotExists);
				this.imgFileNotExists.Location = new Point(DpiScaler.Scale(10), DpiScaler.Scale(8));
				this.imgFileNotExists.Visible = true;
			}
		}

		/// <summary>
		/// Only true has an effect: it creates the image, which starts visible. False leaves an
		/// existing image shown.
		/// </summary>
		public bool ShowImageFileNotExsits
		{
			set
			{
				if (value)
				{
					this.EnsureFileNotExistsImage();
				}
			}
		}

		/// <summary>
		/// The null-conditional yields null before the image exists, and comparing null with true
		/// gives false.
		/// </summary>
		public bool isFileNotExists
		{
			get
			{
				return this.imgFileNotExists?.Visible == true;
			}
		}

		int ITrackListItem.Index
		{
			get
			{
				return this.Index;
			}
		}

		long ITrackListItem.FileSize
		{
			get
			{
				return this.FileSize;
			}
		}

		/// <summary>
		/// Goes through the overriding BuildThumbnail(Image), which adds the suspension check and
		/// the exception swallowing.
		/// </summary>
		private void BuildThumbnailFromImage()
		{
			this.BuildThumbnail(this.ThumbnailImage);
		}

		/// <summary>
		/// Calls the base path-based builder directly, with no suspension check or exception
		/// handling here.
		/// </summary>
		private void BuildThumbnailFromFile(string thumbPath)
		{
			base.BuildThumbnail(thumbPath);
		}

		private void BuildThumbnailFromFileName()
		{
			this.BuildThumbnailFromFile(base.FileName);
		}

		/// <summary>
		/// Wraps a file path as a MediaItem2. It answers only path, location, album, tag and
		/// media-type queries; every other member throws NotSupportedException, so callers must
		/// limit themselves to those.
		/// </summary>
		public class PathMediaSource : MediaItem2
		{
			private string path;

			public PathMediaSource(string path)
			{
				this.path = path;
			}

			public string GetPath()
			{
				return this.path;
			}

			public string GetLocation()
			{
				return this.path;
			}

			public string GetAlbum()
			{
				return "";
			}

			public void SetTag(string value)
			{
			}

			/// <summary>
			/// A missing file yields File. Otherwise the file is held open for reading while the
			/// analyzer runs: an audio stream gives Audio, information without audio gives File,
			/// and null information gives NotSupported. On an exception the error is traced and the
			/// last assigned result is returned. The analyzer is passed to ObjectReleaser.a in
			/// finally, even when it is still null.
			/// </summary>
			public MediaType GetMediaType()
			{
				MediaType result = MediaType.File;
				if (!File.Exists(this.path))
				{
					return result;
				}
				IMediaAnalyzer analyzer = null;
				try
				{
					analyzer = MediaAnalyzerFactory.Create();
					using (new MediaStream(File.OpenRead(this.path)))
					{
						IMediaInfo mediaInfo = analyzer.Analyze(this.GetPath(), ReadMode.Default, AnalysisKind.Full);
						if (mediaInfo != null && mediaInfo.GetAudioStream() != null)
						{
							result = MediaType.Audio;
						}
						else if (mediaInfo != null)
						{
							result = MediaType.File;
						}
						else
						{
							result = MediaType.NotSupported;
						}
						ObjectReleaser.a(mediaInfo);
					}
				}
				catch (Exception ex)
				{
					Trace.WriteLine(string.Format("Get MediaType Error:{0}", ex));
				}
				finally
				{
					ObjectReleaser.a(analyzer);
				}
				return result;
			}

			double MediaItem2.GetDuration()
			{
				throw new NotSupportedException();
			}

			public MediaCategoryType GetCategory()
			{
				throw new NotSupportedException();
			}

			public IMediaMetadata GetMetadata()
			{
				throw new NotSupportedException();
			}

			public string GetFormatName()
			{
				throw new NotSupportedException();
			}

			public string GetCodecName()
			{
				throw new NotSupportedException();
			}

			public Stream OpenStream(IMediaLocator type, FileOptions ffo)
			{
				throw new NotSupportedException();
			}

			public IMediaTagSet GetTagSet()
			{
				throw new NotSupportedException();
			}

			public DateTime GetCreatedTime()
			{
				throw new NotSupportedException();
			}

			public DateTime GetModifiedTime()
			{
				throw new NotSupportedException();
			}

			public long GetFileSize()
			{
				throw new NotSupportedException();
			}

			public void Reset()
			{
				throw new NotSupportedException();
			}

			public void Attach(IMediaProgress progress)
			{
				throw new NotSupportedException();
			}

			public void Load()
			{
				throw new NotSupportedException();
			}

			public void Prepare()
			{
				throw new NotSupportedException();
			}

			public void Release()
			{
				throw new NotSupportedException();
			}

			public void Play()
			{
				throw new NotSupportedException();
			}

			public void Stop()
			{
				throw new NotSupportedException();
			}

			public EntryStatus GetStatus()
			{
				throw new NotSupportedException();
			}

			public bool IsReadable()
			{
				throw new NotSupportedException();
			}

			public object GetState()
			{
				throw new NotSupportedException();
			}

			public void Pause()
			{
				throw new NotSupportedException();
			}

			public void Resume()
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// The asynchronous members below also throw NotSupportedException, so none of them
			/// ever returns a BackgroundTask2.
			/// </summary>
			public BackgroundTask2 BeginRead(CommitOptions options, object state)
			{
				throw new NotSupportedException();
			}

			public string GetTitle()
			{
				throw new NotSupportedException();
			}

			public void SetTitle(string value)
			{
				throw new NotSupportedException();
			}

			public string GetArtistName()
			{
				throw new NotSupportedException();
			}

			public void SetArtistName(string value)
			{
				throw new NotSupportedException();
			}

			public string GetGenre()
			{
				throw new NotSupportedException();
			}

			public void SetGenre(string value)
			{
				throw new NotSupportedException();
			}

			public int GetTrackNumber()
			{
				throw new NotSupportedException();
			}

			public void SetTrackNumber(int value)
			{
				throw new NotSupportedException();
			}

			public object GetOwner()
			{
				throw new NotSupportedException();
			}

			public object GetContext()
			{
				throw new NotSupportedException();
			}

			public BackgroundTask2 BeginOpen(ExportTarget2 target, TaskCompletedHandler completed, object state)
			{
				throw new NotSupportedException();
			}

			public BackgroundTask2 BeginThumbnail(ExportTarget2 target, Size size, TaskCompletedHandler completed, object state)
			{
				throw new NotSupportedException();
			}

			public BackgroundTask2 BeginSave(ContentSource source, TaskCompletedHandler completed, object state)
			{
				throw new NotSupportedException();
			}

			public BackgroundTask2 BeginDelete(ContentSource source, TaskCompletedHandler completed, object state)
			{
				throw new NotSupportedException();
			}
		}
	}
}
