/*
 * A toolbar header for the music resource view: its buttons, menus, view toggle and search box
 * turn user actions into named Publish calls, each carrying a small payload for whatever listens.
 * Most handlers first log a usage event through DataCollectLogger.LogEmptyEvent, then publish. The
 * category kind passed to the constructor is kept and used later to pick the delete prompt, the
 * file-picker call and which devices the export menu lists. The export menu has no fixed items; it
 * is rebuilt from the connected devices each time it opens. Menu sizes are DPI-scaled once at
 * construction, and the export menu again after each rebuild.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NewTunesGo.CarPlaylistMgr;
using ZALRELIN.Device;
using Syromex.CBS;
using WUL.Ctrls;
using WUL.Forms;
using WUL.Localization;

[ToolboxItem(true)]
public partial class ResourcesHeaderView : AppleMusicViewBase
{
	private IContainer components;

	private ContextMenuStrip cleanupMenu;

	private ToolStripMenuItem fixMediaInfoMenuItem;

	private ToolStripMenuItem fixArtworkMenuItem;

	private ToolStripMenuItem cleanMissingTrackMenuItem;

	private ToolStripMenuItem cleanDuplicateTrackMenuItem;

	private GSplitButton btnAddMedia;

	private GSplitButton btnExport;

	private ContextMenuStrip addMenu;

	private ToolStripMenuItem miAddFile;

	private ToolStripMenuItem miAddFolder;

	private ContextMenuStrip exportMenu;

	private GPanel viewPanel;

	private GButton btnImageView;

	private GButton btnListView;

	private GPanel plSearch;

	private GImage imgSearch;

	private GEdit ricSearch;

	private ContextMenuStrip shareMenu;

	private ToolStripMenuItem shareSelectedSongsMenuItem;

	private ToolStripMenuItem sharePlaylistMenuItem;

	private GToolTip toolTip;

	private GSplitButton btnShare;

	private GButton btnDelete;

	private GButton btnRefresh;

	private GPanel plCleanUp;

	private GImage imgSplitLine;

	private GSplitButton btnCleanUp;

	private GButton btnBurnCD;

	private ToolStripMenuItem appleMusicMenuItem;

	private GButton btnCreateCarPlaylist;

	/// <summary>
	/// Set once by the constructor; it chooses the delete prompt text, is passed to
	/// ITunesMediaUtil.smethod_0 when adding files, and limits the devices listed in the export
	/// menu.
	/// </summary>
	private CategoryKind categoryKind;

	/// <summary>
	/// Starts true, matching btnListView being Checked in the designer; BtnViewMode_Click flips it
	/// and publishes the new value.
	/// </summary>
	private bool isListView;

	/// <summary>
	/// Delete and Export are created disabled in InitializeComponent and nothing in this class
	/// enables them, so their enabled state is left to code that reaches them through these
	/// properties.
	/// </summary>
	public GButton DeleteButton
	{
		get
		{
			return this.btnDelete;
		}
	}

	public GButton BurnButton
	{
		get
		{
			return this.btnBurnCD;
		}
	}

	public GButton ExportButton
	{
		get
		{
			return this.btnExport;
		}
	}

	public GButton ShareButton
	{
		get
		{
			return this.btnShare;
		}
	}

	public GButton CarPlaylistButton
	{
		get
		{
			return this.btnCreateCarPlaylist;
		}
	}

	public GSplitButton AddButton
	{
		get
		{
			return this.btnAddMedia;
		}
	}

	public GPanel CleanUpPanel
	{
		get
		{
			return this.plCleanUp;
		}
	}

	/// <summary>
	/// The three context menus were created with this.components as their container, so disposing
	/// the container also releases them.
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
	/// Buttons dock left in the order they are added, which matches their designer X positions at
	/// 60 px steps (0, 60, 120 and so on), ending with the 79 px Car PL button at 438.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new Container();
		this.cleanupMenu = new ContextMenuStrip(this.components);
		this.fixMediaInfoMenuItem = new ToolStripMenuItem();
		this.fixArtworkMenuItem = new ToolStripMenuItem();
		this.cleanDuplicateTrackMenuItem = new ToolStripMenuItem();
		this.cleanMissingTrackMenuItem = new ToolStripMenuItem();
		this.appleMusicMenuItem = new ToolStripMenuItem();
		this.btnAddMedia = new GSplitButton();
		this.addMenu = new ContextMenuStrip(this.components);
		this.miAddFile = new ToolStripMenuItem();
		this.miAddFolder = new ToolStripMenuItem();
		this.btnExport = new GSplitButton();
		this.exportMenu = new ContextMenuStrip(this.components);
		this.viewPanel = new GPanel();
		this.btnImageView = new GButton();
		this.btnListView = new GButton();
		this.plSearch = new GPanel();
		this.imgSearch = new GImage();
		this.ricSearch = new GEdit();
		this.shareMenu = new ContextMenuStrip(this.components);
		this.shareSelectedSongsMenuItem = new ToolStripMenuItem();
		this.sharePlaylistMenuItem = new ToolStripMenuItem();
		this.toolTip = new GToolTip();
		this.btnShare = new GSplitButton();
		this.btnDelete = new GButton();
		this.btnRefresh = new GButton();
		this.plCleanUp = new GPanel();
		this.imgSplitLine = new GImage();
		this.btnCleanUp = new GSplitButton();
		this.btnBurnCD = new GButton();
		this.btnCreateCarPlaylist = new GButton();
		this.cleanupMenu.SuspendLayout();
		this.addMenu.SuspendLayout();
		((GScrollableControl)this.viewPanel).SuspendLayout();
		((GScrollableControl)this.plSearch).SuspendLayout();
		((ISupportInitialize)this.imgSearch).BeginInit();
		this.shareMenu.SuspendLayout();
		((GScrollableControl)this.plCleanUp).SuspendLayout();
		((ISupportInitialize)this.imgSplitLine).BeginInit();
		base.SuspendLayout();
		ToolStripItemCollection items = this.cleanupMenu.Items;
		ToolStripItem[] value = new ToolStripItem[5] { this.fixMediaInfoMenuItem, this.fixArtworkMenuItem, this.cleanDuplicateTrackMenuItem, this.cleanMissingTrackMenuItem, this.appleMusicMenuItem };
		items.AddRange(value);
		this.cleanupMenu.Name = "iTunesCleanupMenu";
		this.cleanupMenu.ShowImageMargin = false;
		this.cleanupMenu.Size = new Size(178, 114);
		this.fixMediaInfoMenuItem.Name = "FixID3MeunItem";
		this.fixMediaInfoMenuItem.Size = new Size(177, 22);
		this.fixMediaInfoMenuItem.Text = "Fix Media Info";
		this.fixMediaInfoMenuItem.Click += FixMediaInfoMenuItem_Click;
		this.fixArtworkMenuItem.Name = "FixArtworkMenuItem";
		this.fixArtworkMenuItem.Size = new Size(177, 22);
		this.fixArtworkMenuItem.Text = "Fix Artwork";
		this.fixArtworkMenuItem.Click += FixArtworkMenuItem_Click;
		this.cleanDuplicateTrackMenuItem.Name = "CleanDuplicateTrackMenuItem";
		this.cleanDuplicateTrackMenuItem.Size = new Size(177, 22);
		this.cleanDuplicateTrackMenuItem.Text = "Clean Duplicate Track";
		this.cleanDuplicateTrackMenuItem.Click += CleanDuplicateTrackMenuItem_Click;
		this.cleanMissingTrackMenuItem.Name = "CleanMissingTrackMenuItem";
		this.cleanMissingTrackMenuItem.Size = new Size(177, 22);
		this.cleanMissingTrackMenuItem.Text = "Clean Missing Track";
		this.cleanMissingTrackMenuItem.Click += CleanMissingTrackMenuItem_Click;
		this.appleMusicMenuItem.Name = "AppleMusicMenuItem";
		this.appleMusicMenuItem.Size = new Size(177, 22);
		this.appleMusicMenuItem.Text = "AppleMusic";
		this.appleMusicMenuItem.Click += AppleMusicMenuItem_Click;
		((GButton)this.btnAddMedia).BackgroundSkin = "ButtonBG";
		((GButton)this.btnAddMedia).ContentLayout = ContentAlignment.TopCenter;
		((GControl)this.btnAddMedia).Dock = DockStyle.Left;
		this.btnAddMedia.DropDownMenu = this.addMenu;
		((GButton)this.btnAddMedia).GlyphSkin = "AddRes";
		((GControl)this.btnAddMedia).Location = new Point(0, 0);
		((GControl)this.btnAddMedia).Name = "btnAddMedia";
		((GControl)this.btnAddMedia).Size = new Size(60, 54);
		((GButton)this.btnAddMedia).Spacing = 5;
		this.btnAddMedia.SplitStyle = SplitButtonStyle.BottomHalf;
		((GControl)this.btnAddMedia).TabIndex = 31;
		((GControl)this.btnAddMedia).Text = "Add";
		((GButton)this.btnAddMedia).TextGlyphRelation = TextGlyphRelation.GlyphTextVertical;
		((GButton)this.btnAddMedia).WordWrap = true;
		((GControl)this.btnAddMedia).Click += BtnAddMedia_Click;
		ToolStripItemCollection items2 = this.addMenu.Items;
		ToolStripItem[] value2 = new ToolStripItem[2] { this.miAddFile, this.miAddFolder };
		items2.AddRange(value2);
		this.addMenu.Name = "playlistMenu";
		this.addMenu.ShowImageMargin = false;
		this.addMenu.Size = new Size(117, 48);
		this.miAddFile.Name = "miAddFile";
		this.miAddFile.Size = new Size(116, 22);
		this.miAddFile.Text = "Add File";
		this.miAddFile.Click += MiAddFile_Click;
		this.miAddFolder.Name = "miAddFolder";
		this.miAddFolder.Size = new Size(116, 22);
		this.miAddFolder.Text = "Add Folder";
		this.miAddFolder.Click += toolStripMenuItem_5_Click;
		((GButton)this.btnExport).BackgroundSkin = "ButtonBG";
		((GButton)this.btnExport).ContentLayout = ContentAlignment.TopCenter;
		((GControl)this.btnExport).Dock = DockStyle.Left;
		this.btnExport.DropDownMenu = this.exportMenu;
		((GControl)this.btnExport).Enabled = false;
		((GButton)this.btnExport).GlyphSkin = "ExportRes";
		((GControl)this.btnExport).Location = new Point(60, 0);
		((GControl)this.btnExport).Name = "btnExport";
		((GControl)this.btnExport).Size = new Size(60, 54);
		((GButton)this.btnExport).Spacing = 5;
		this.btnExport.SplitStyle = SplitButtonStyle.BottomHalf;
		((GControl)this.btnExport).TabIndex = 31;
		((GControl)this.btnExport).Text = "Export";
		((GButton)this.btnExport).TextGlyphRelation = TextGlyphRelation.GlyphTextVertical;
		((GButton)this.btnExport).WordWrap = true;
		((GControl)this.btnExport).Click += BtnExport_Click;
		this.exportMenu.Name = "contextMenuStrip1";
		this.exportMenu.ShowImageMargin = false;
		this.exportMenu.Size = new Size(36, 4);
		this.exportMenu.Opening += ExportMenu_Opening;
		((GControl)this.viewPanel).Anchor = AnchorStyles.Top | AnchorStyles.Right;
		((GScrollableControl)this.viewPanel).GControls.Add((GControl)this.btnImageView);
		((GScrollableControl)this.viewPanel).GControls.Add((GControl)this.btnListView);
		((GControl)this.viewPanel).Location = new Point(662, 15);
		((GControl)this.viewPanel).Name = "gPanel1";
		((GControl)this.viewPanel).Size = new Size(70, 22);
		((GControl)this.viewPanel).TabIndex = 34;
		this.btnImageView.AutoCheck = true;
		this.btnImageView.BackgroundSkin = "btnCheckView";
		((GControl)this.btnImageView).Dock = DockStyle.Left;
		this.btnImageView.GroupIndex = 1;
		((GControl)this.btnImageView).Location = new Point(0, 0);
		((GControl)this.btnImageView).Name = "btnImageView";
		((GControl)this.btnImageView).Size = new Size(72, 22);
		((GControl)this.btnImageView).TabIndex = 5;
		this.btnImageView.TabStop = false;
		((GControl)this.btnImageView).ToolTip = "Image View";
		((GControl)this.btnImageView).Click += BtnViewMode_Click;
		this.btnListView.AutoCheck = true;
		this.btnListView.BackgroundSkin = "ListItemButton";
		this.btnListView.Checked = true;
		((GControl)this.btnListView).Dock = DockStyle.Fill;
		this.btnListView.GroupIndex = 1;
		((GControl)this.btnListView).Location = new Point(72, 0);
		((GControl)this.btnListView).Name = "btnListView";
		((GControl)this.btnListView).Size = new Size(35, 22);
		((GControl)this.btnListView).TabIndex = 6;
		this.btnListView.TabStop = false;
		((GControl)this.btnListView).ToolTip = "List View";
		((GControl)this.btnListView).Visible = false;
		((GControl)this.btnListView).Click += BtnViewMode_Click;
		((GControl)this.plSearch).Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.plSearch.BackgroundSkin = "pnlSearch";
		((GScrollableControl)this.plSearch).GControls.Add((GControl)this.imgSearch);
		((GScrollableControl)this.plSearch).GControls.Add((GControl)this.ricSearch);
		((GControl)this.plSearch).Location = new Point(745, 15);
		((GControl)this.plSearch).Name = "plSearch";
		((GControl)this.plSearch).Size = new Size(129, 22);
		((GControl)this.plSearch).TabIndex = 35;
		((GControl)this.imgSearch).Anchor = AnchorStyles.Top | AnchorStyles.Right;
		((GControl)this.imgSearch).Location = new Point(105, 4);
		((GControl)this.imgSearch).Margin = new Padding(5);
		((GControl)this.imgSearch).Name = "imgSearch";
		((GControl)this.imgSearch).Size = new Size(20, 15);
		this.imgSearch.SizeMode = PictureBoxSizeMode.AutoSize;
		this.imgSearch.SkinName = "imgSearch";
		((GControl)this.ricSearch).Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		((GScrollableControl)this.ricSearch).BorderStyle = BorderStyle.None;
		((GControl)this.ricSearch).Location = new Point(7, 5);
		((GControl)this.ricSearch).Name = "ricSearch";
		((GRichTextBox)this.ricSearch).PlaceHolderText = "Search";
		((GControl)this.ricSearch).Size = new Size(95, 13);
		((GControl)this.ricSearch).TabIndex = 7;
		((GControl)this.ricSearch).TabStop = true;
		((GControl)this.ricSearch).TextChanged += RicSearch_TextChanged;
		ToolStripItemCollection items3 = this.shareMenu.Items;
		ToolStripItem[] value3 = new ToolStripItem[2] { this.shareSelectedSongsMenuItem, this.sharePlaylistMenuItem };
		items3.AddRange(value3);
		this.shareMenu.Name = "sharePlaylistMenu";
		this.shareMenu.ShowImageMargin = false;
		this.shareMenu.Size = new Size(176, 48);
		this.shareSelectedSongsMenuItem.Name = "ShareSelectedSongsMenuItem";
		this.shareSelectedSongsMenuItem.Size = new Size(175, 22);
		this.shareSelectedSongsMenuItem.Text = "Share selected songs";
		this.shareSelectedSongsMenuItem.Click += ShareSelectedSongsMenuItem_Click;
		this.sharePlaylistMenuItem.Name = "ShareSelectedPlaylistMenuItem";
		this.sharePlaylistMenuItem.Size = new Size(175, 22);
		this.sharePlaylistMenuItem.Text = "Share playlist";
		this.sharePlaylistMenuItem.Click += SharePlaylistMenuItem_Click;
		this.toolTip.BackColor = SystemColors.Info;
		this.toolTip.ForeColor = SystemColors.InfoText;
		((GButton)this.btnShare).BackgroundSkin = "ButtonBG";
		((GButton)this.btnShare).ContentLayout = ContentAlignment.TopCenter;
		((GControl)this.btnShare).Dock = DockStyle.Left;
		this.btnShare.DropDownMenu = this.shareMenu;
		((GButton)this.btnShare).GlyphSkin = "btnshareICON";
		((GControl)this.btnShare).Location = new Point(120, 0);
		((GControl)this.btnShare).Name = "btnShare";
		((GControl)this.btnShare).Padding = new Padding(0, 2, 0, 0);
		((GControl)this.btnShare).Size = new Size(60, 54);
		((GButton)this.btnShare).Spacing = 3;
		this.btnShare.SplitStyle = SplitButtonStyle.BottomHalf;
		((GControl)this.btnShare).TabIndex = 39;
		((GControl)this.btnShare).Text = "Share";
		((GButton)this.btnShare).TextGlyphRelation = TextGlyphRelation.GlyphTextVertical;
		((GButton)this.btnShare).WordWrap = true;
		((GControl)this.btnShare).Click += BtnShare_Click;
		this.btnDelete.BackgroundSkin = "ButtonBG";
		this.btnDelete.ContentLayout = ContentAlignment.TopCenter;
		((GControl)this.btnDelete).Dock = DockStyle.Left;
		((GControl)this.btnDelete).Enabled = false;
		this.btnDelete.GlyphSkin = "DeleteRes";
		((GControl)this.btnDelete).Location = new Point(180, 0);
		((GControl)this.btnDelete).Name = "btnDelete";
		((GControl)this.btnDelete).Padding = new Padding(0, 2, 0, 0);
		((GControl)this.btnDelete).Size = new Size(60, 54);
		this.btnDelete.Spacing = 3;
		((GControl)this.btnDelete).TabIndex = 42;
		((GControl)this.btnDelete).Text = "Delete";
		this.btnDelete.TextGlyphRelation = TextGlyphRelation.GlyphTextVertical;
		((GControl)this.btnDelete).Click += BtnDelete_Click;
		this.btnRefresh.BackgroundSkin = "ButtonBG";
		this.btnRefresh.ContentLayout = ContentAlignment.TopCenter;
		((GControl)this.btnRefresh).Dock = DockStyle.Left;
		this.btnRefresh.GlyphSkin = "RefreshRes";
		((GControl)this.btnRefresh).Location = new Point(240, 0);
		((GControl)this.btnRefresh).Name = "btnRefresh";
		((GControl)this.btnRefresh).Padding = new Padding(0, 2, 0, 0);
		((GControl)this.btnRefresh).Size = new Size(60, 54);
		this.btnRefresh.Spacing = 3;
		((GControl)this.btnRefresh).TabIndex = 46;
		((GControl)this.btnRefresh).Text = "Refresh";
		this.btnRefresh.TextGlyphRelation = TextGlyphRelation.GlyphTextVertical;
		this.btnRefresh.WordWrap = true;
		((GControl)this.btnRefresh).Click += BtnRefresh_Click;
		((GControl)this.plCleanUp).Dock = DockStyle.Left;
		((GScrollableControl)this.plCleanUp).GControls.Add((GControl)this.imgSplitLine);
		((GScrollableControl)this.plCleanUp).GControls.Add((GControl)this.btnCleanUp);
		((GControl)this.plCleanUp).Location = new Point(300, 0);
		((GControl)this.plCleanUp).Name = "plCleanUp";
		((GControl)this.plCleanUp).Size = new Size(78, 54);
		((GControl)this.plCleanUp).TabIndex = 47;
		((GControl)this.imgSplitLine).Location = new Point(10, 1);
		((GControl)this.imgSplitLine).Name = "gImage1";
		((GControl)this.imgSplitLine).Size = new Size(3, 44);
		this.imgSplitLine.SkinName = "imgSpliteLineXXX";
		((GControl)this.btnCleanUp).Anchor = AnchorStyles.Top;
		((GButton)this.btnCleanUp).BackgroundSkin = "ButtonBG";
		((GButton)this.btnCleanUp).ContentLayout = ContentAlignment.TopCenter;
		((GControl)this.btnCleanUp).Dock = DockStyle.Right;
		this.btnCleanUp.DropDownMenu = this.cleanupMenu;
		((GButton)this.btnCleanUp).GlyphSkin = "headerCleanUpBtn";
		((GControl)this.btnCleanUp).Location = new Point(18, 0);
		((GControl)this.btnCleanUp).Name = "btniTunesCleanUp";
		((GControl)this.btnCleanUp).Padding = new Padding(0, 2, 0, 0);
		((GControl)this.btnCleanUp).Size = new Size(60, 54);
		((GButton)this.btnCleanUp).Spacing = 3;
		this.btnCleanUp.SplitStyle = SplitButtonStyle.BottomHalf;
		((GControl)this.btnCleanUp).TabIndex = 40;
		((GControl)this.btnCleanUp).Text = "Clean Up";
		((GButton)this.btnCleanUp).TextGlyphRelation = TextGlyphRelation.GlyphTextVertical;
		((GButton)this.btnCleanUp).WordWrap = true;
		((GControl)this.btnCleanUp).Click += BtnCleanUp_Click;
		this.btnBurnCD.BackgroundSkin = "ButtonBG";
		this.btnBurnCD.ContentLayout = ContentAlignment.TopCenter;
		((GControl)this.btnBurnCD).Dock = DockStyle.Left;
		this.btnBurnCD.GlyphSkin = "BtnBurn";
		((GControl)this.btnBurnCD).Location = new Point(378, 0);
		((GControl)this.btnBurnCD).Name = "btnBurnCD";
		((GControl)this.btnBurnCD).Padding = new Padding(0, 2, 0, 0);
		((GControl)this.btnBurnCD).Size = new Size(60, 54);
		this.btnBurnCD.Spacing = 3;
		((GControl)this.btnBurnCD).TabIndex = 48;
		((GControl)this.btnBurnCD).Text = "Burn";
		this.btnBurnCD.TextGlyphRelation = TextGlyphRelation.GlyphTextVertical;
		((GControl)this.btnBurnCD).Click += BtnBurnCD_Click;
		this.btnCreateCarPlaylist.AutoEllipsis = true;
		this.btnCreateCarPlaylist.BackgroundSkin = "ButtonBG";
		this.btnCreateCarPlaylist.ContentLayout = ContentAlignment.TopCenter;
		((GControl)this.btnCreateCarPlaylist).Dock = DockStyle.Left;
		this.btnCreateCarPlaylist.GlyphSkin = "btnCarPLIcon";
		((GControl)this.btnCreateCarPlaylist).Location = new Point(438, 0);
		((GControl)this.btnCreateCarPlaylist).Name = "btnCreateCarpL";
		((GControl)this.btnCreateCarPlaylist).Padding = new Padding(0, 2, 0, 0);
		((GControl)this.btnCreateCarPlaylist).Size = new Size(79, 54);
		this.btnCreateCarPlaylist.Spacing = 3;
		((GControl)this.btnCreateCarPlaylist).TabIndex = 49;
		((GControl)this.btnCreateCarPlaylist).Text = "Car PL";
		this.btnCreateCarPlaylist.TextGlyphRelation = TextGlyphRelation.GlyphTextVertical;
		this.btnCreateCarPlaylist.WordWrap = true;
		((GControl)this.btnCreateCarPlaylist).Click += BtnCreateCarPlaylist_Click;
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		base.GControls.Add((GControl)this.btnAddMedia);
		base.GControls.Add((GControl)this.btnExport);
		base.GControls.Add((GControl)this.plSearch);
		base.GControls.Add((GControl)this.viewPanel);
		base.GControls.Add((GControl)this.btnShare);
		base.GControls.Add((GControl)this.btnDelete);
		base.GControls.Add((GControl)this.btnRefresh);
		base.GControls.Add((GControl)this.plCleanUp);
		base.GControls.Add((GControl)this.btnBurnCD);
		base.GControls.Add((GControl)this.btnCreateCarPlaylist);
		base.Name = "iTunesResourcesHeaderView";
		base.Size = new Size(895, 54);
		this.cleanupMenu.ResumeLayout(false);
		this.addMenu.ResumeLayout(false);
		((GScrollableControl)this.viewPanel).ResumeLayout(false);
		((GScrollableControl)this.viewPanel).PerformLayout();
		((GScrollableControl)this.plSearch).ResumeLayout(false);
		((GScrollableControl)this.plSearch).PerformLayout();
		((ISupportInitialize)this.imgSearch).EndInit();
		this.shareMenu.ResumeLayout(false);
		((GScrollableControl)this.plCleanUp).ResumeLayout(false);
		((ISupportInitialize)this.imgSplitLine).EndInit();
		base.ResumeLayout(false);
	}

	/// <summary>
	/// InitializeComponent must run first, because the scaling and localization calls below work on
	/// the controls it creates.
	/// </summary>
	public ResourcesHeaderView(CategoryKind categoryKind)
	{
		this.isListView = true;
		this.InitializeComponent();
		// Scales the fixed menus once; the export menu is scaled again in ExportMenu_Opening
		// because its items are replaced on each opening.
		DpiScaler.ScaleMenu(this.cleanupMenu);
		DpiScaler.ScaleMenu(this.addMenu);
		DpiScaler.ScaleMenu(this.shareMenu);
		DpiScaler.ScaleMenu(this.exportMenu);
		this.categoryKind = categoryKind;
		((GControl)this.btnAddMedia).ToolTip = ((GControl)this.btnAddMedia).Text = ML.GetText("INF_iTunesHeaderBtnAdd", "Add");
		((GControl)this.btnDelete).ToolTip = ((GControl)this.btnDelete).Text = ML.GetText("INF_iTunesHeaderBtnDelete", "Delete");
		((GControl)this.btnExport).ToolTip = ((GControl)this.btnExport).Text = ML.GetText("INF_iTunesHeaderBtnExport", "Export");
		((GControl)this.btnShare).ToolTip = ((GControl)this.btnShare).Text = ML.GetText("INF_iTunesHeaderBtnShare", "Share");
		((GControl)this.btnCleanUp).ToolTip = ((GControl)this.btnCleanUp).Text = ML.GetText("INF_iTunesHeaderBtnClenaUP", "Clean Up");
		((GControl)this.btnRefresh).ToolTip = ((GControl)this.btnRefresh).Text = ML.GetText("INF_iTunesHeaderBtnRefresh", "Refresh");
		this.miAddFile.Text = ML.GetText("INF_iTunesHeaderMenuAddFile", "Add File");
		this.miAddFolder.Text = ML.GetText("INF_iTunesHeaderMenuAddFolder", "Add Folder");
		this.shareSelectedSongsMenuItem.Text = ML.GetText("INF_iTunesHeaderMenuShareSelectedSong", "Share selected songs");
		this.sharePlaylistMenuItem.Text = ML.GetText("INF_iTunesHeaderMenuSharePlaylist", "Share playlist");
		((GControl)this.btnImageView).ToolTip = ML.GetText("INF_iTunesHeaderBtnImageView", "Image View");
		((GControl)this.btnListView).ToolTip = ML.GetText("INF_iTunesHeaderBtnListView", "List View");
		((GRichTextBox)this.ricSearch).PlaceHolderText = ML.GetText("INF_iTunesHeaderTextBoxSearch", "Search");
		this.fixMediaInfoMenuItem.Text = ML.GetText("INF_iTunesHeaderCleanUpMenuFixTag", "Fix music tags");
		this.fixArtworkMenuItem.Text = ML.GetText("INF_iTunesHeaderCleanUpMenuFixCover", "Fix music covers");
		this.cleanMissingTrackMenuItem.Text = ML.GetText("INF_iTunesHeaderCleanUpMenuCleanMissingTracks", "Clean missing tracks");
		this.cleanDuplicateTrackMenuItem.Text = ML.GetText("INF_iTunesHeaderCleanUpMenuCleanDuplicate", "Delete duplicate songs");
		this.appleMusicMenuItem.Text = ML.GetText("INF_DownloadAppleMusicMenuText", "Download Apple Music");
		((GControl)this.btnBurnCD).ToolTip = ((GControl)this.btnBurnCD).Text = ML.GetText("INF_BtnCDBurn", "Burn CD");
		((GControl)this.btnCreateCarPlaylist).ToolTip = ((GControl)this.btnCreateCarPlaylist).Text = ML.GetText("INF_BtnCarPlaylist", "Car Playlist");
		// Runs last so the widened sizes are applied after the localized texts are set.
		this.AdjustButtonWidths();
	}

	/// <summary>
	/// For any language other than English, every toolbar button gets a DPI-scaled width of 80 in
	/// place of the designer's 60 (79 for Car PL). The clean-up panel grows from 78 to 103 so the
	/// right-docked 80 px button still leaves room for the split line drawn at X 10.
	/// </summary>
	private void AdjustButtonWidths()
	{
		if (LanguageProvider.ac() != LanguageCode.English)
		{
			((GControl)this.btnAddMedia).Width = ((GControl)this.btnExport).Width = ((GControl)this.btnShare).Width = ((GControl)this.btnRefresh).Width = ((GControl)this.btnDelete).Width = ((GControl)this.btnCleanUp).Width = ((GControl)this.btnBurnCD).Width = ((GControl)this.btnCreateCarPlaylist).Width = DpiScaler.Scale(80);
			((GControl)this.plCleanUp).Width = DpiScaler.Scale(103);
		}
	}

	private void BtnDelete_Click(object sender, EventArgs e)
	{
		DataCollectLogger.LogEmptyEvent("Music_Delete");
		string text = string.Empty;
		// Only for CategoryKind.const_11 is the localized text passed through string.Format with
		// an empty argument; other kinds use a different key as is.
		text = ((this.categoryKind != CategoryKind.const_11) ? ML.GetText("INF_iTunesHeaderMessageBoxDelete", "Are you sure you want to delete these items ?") : string.Format(ML.GetText("INF_RemoveSingleMusic", "Are you sure you want to delete these items ?"), ""));
		// No is the default button, so pressing Enter does not confirm the delete.
		DialogResult dialogResult = MessageBoxHelper.Show(this, text, ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
		if (dialogResult == DialogResult.Yes)
		{
			// The delete itself is left to whoever handles DeleteSelectedItem; this control only
			// asks for confirmation.
			this.Publish("DeleteSelectedItem", "");
		}
		((GControl)this.plCleanUp).Focus();
	}

	/// <summary>
	/// Each clean-up menu handler logs its own event name and publishes a matching request with an
	/// empty payload.
	/// </summary>
	private void FixMediaInfoMenuItem_Click(object sender, EventArgs e)
	{
		DataCollectLogger.LogEmptyEvent("Cleanup_fixtag");
		this.Publish("FixMediaInfo", "");
	}

	private void AppleMusicMenuItem_Click(object sender, EventArgs e)
	{
		DataCollectLogger.LogEmptyEvent("Music_DownloadAppleMusic");
		this.Publish("ScanAppleMusic", "");
	}

	private void FixArtworkMenuItem_Click(object sender, EventArgs e)
	{
		DataCollectLogger.LogEmptyEvent("Cleanup_fixcover");
		this.Publish("FixArtwork", "");
	}

	private void CleanMissingTrackMenuItem_Click(object sender, EventArgs e)
	{
		DataCollectLogger.LogEmptyEvent("Cleanup_missingtrack");
		this.Publish("CleanMissingTrack", "");
	}

	private void CleanDuplicateTrackMenuItem_Click(object sender, EventArgs e)
	{
		DataCollectLogger.LogEmptyEvent("Cleanup_deldup");
		this.Publish("CleanDuplicateTrack", "");
	}

	private void BtnViewMode_Click(object sender, EventArgs e)
	{
		// Both view buttons share this handler. Because btnListView is hidden, clicks come from
		// btnImageView; the first click turns true into false, sets the "btnCheckView(1)" skin and
		// publishes false.
		this.isListView = !this.isListView;
		if (this.isListView)
		{
			this.btnImageView.BackgroundSkin = "btnCheckView";
			DataCollectLogger.LogEmptyEvent("Music_ListView");
		}
		else
		{
			this.btnImageView.BackgroundSkin = "btnCheckView(1)";
			DataCollectLogger.LogEmptyEvent("Music_AlbumView");
		}
		this.Publish("RequestChangeViewModel", this.isListView);
	}

	/// <summary>
	/// Handles two senders: the Add split button, which is a GButton, and the Add File menu item,
	/// forwarded from MiAddFile_Click. The button only pops up the add menu; the menu item runs the
	/// file selection.
	/// </summary>
	private void BtnAddMedia_Click(object sender, EventArgs e)
	{
		if (sender is GButton)
		{
			// Left and Height give the button's bottom-left corner in this control's coordinates;
			// for Add that is (0, 54), converted to screen coordinates so the menu opens just
			// under the button.
			Point p = this.PointToScreen(new Point(((GControl)(sender as GButton)).Left, ((GControl)(sender as GButton)).Height));
			this.addMenu.Show(p, ToolStripDropDownDirection.BelowRight);
			return;
		}
		DataCollectLogger.LogEmptyEvent("Music_Add");
		string[] array = ITunesMediaUtil.smethod_0(this.categoryKind);
		// A null array ends the handler without publishing anything.
		if (array != null)
		{
			this.Publish("RequestAddFiles", array);
		}
		((GControl)this.plCleanUp).Focus();
	}

	private void BtnRefresh_Click(object sender, EventArgs e)
	{
		DataCollectLogger.LogEmptyEvent("Music_Refresh");
		this.Publish("RequestRefresh", "");
		((GControl)this.plCleanUp).Focus();
	}

	/// <summary>
	/// Passes its ToolStripMenuItem sender on unchanged, so the handler takes its file-selection
	/// branch rather than reopening the menu.
	/// </summary>
	private void MiAddFile_Click(object sender, EventArgs e)
	{
		this.BtnAddMedia_Click(sender, e);
	}

	private void BtnExport_Click(object sender, EventArgs e)
	{
		DataCollectLogger.LogEmptyEvent("Music_Export");
		// Same placement as the Add menu: for Export, (60, 54) in local coordinates. Showing the
		// menu fires ExportMenu_Opening, which fills it.
		Point p = this.PointToScreen(new Point(((GControl)(sender as GButton)).Left, ((GControl)(sender as GButton)).Height));
		this.exportMenu.Show(p, ToolStripDropDownDirection.BelowRight);
	}

	/// <summary>
	/// Rebuilds the whole menu on every opening, so the list follows whichever devices are
	/// connected at that moment.
	/// </summary>
	private void ExportMenu_Opening(object sender, CancelEventArgs e)
	{
		this.exportMenu.Items.Clear();
		// Removing before adding keeps exactly one ItemClicked subscription, even though this
		// method runs every time the menu opens.
		this.exportMenu.ItemClicked -= ExportMenu_ItemClicked;
		this.exportMenu.ItemClicked += ExportMenu_ItemClicked;
		// This export target is always listed first, whatever devices are connected.
		this.exportMenu.Items.Add(ML.GetText("INF_iTunesHeaderMenuExportToPC", "Export to My computer"), null, method_11);
		foreach (Device3 item in DeviceManager.d())
		{
			// Devices whose platform is Unknown, or that are not Connected, are skipped.
			if (item.c().x() == MobilePlatformID.Unknown || item.a().c() != DeviceConnectionStatus.Connected)
			{
				continue;
			}
			// For CategoryKind.const_15 and const_3, only iOS and iPod devices are listed; every
			// other category lists each remaining device.
			if ((this.categoryKind != CategoryKind.const_15 && this.categoryKind != CategoryKind.const_3) || item.c().x() == MobilePlatformID.iOS || item.c().x() == MobilePlatformID.iPod)
			{
				ToolStripItem toolStripItem = null;
				// For CHT the device name comes before the localized phrase; every other language
				// puts the phrase first.
				toolStripItem = ((LanguageProvider.ac() != LanguageCode.CHT) ? this.exportMenu.Items.Add($"{ML.GetText("INF_iTunesResNodeMenuTitleExportTo", "Export to")} {item.c().DisplayName}", null, method_11) : this.exportMenu.Items.Add($"{item.c().DisplayName} {ML.GetText("INF_iTunesResNodeMenuTitleExportTo", "Export to")}", null, method_11));
				// The Tag keeps the device on its item; the computer entry has no Tag.
				toolStripItem.Tag = item;
			}
		}
		DpiScaler.ScaleMenu(this.exportMenu);
	}

	private void ExportMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
	{
		DataCollectLogger.LogEmptyEvent("Music_Export");
	}

	private void ShareSelectedSongsMenuItem_Click(object sender, EventArgs e)
	{
		DataCollectLogger.LogEmptyEvent("Music_Share");
		this.Publish("ShareSelectedSongs", "");
		((GControl)this.plCleanUp).Focus();
	}

	private void SharePlaylistMenuItem_Click(object sender, EventArgs e)
	{
		DataCollectLogger.LogEmptyEvent("Music_Share");
		this.Publish("SharePlaylist", "");
		((GControl)this.plCleanUp).Focus();
	}

	private void RicSearch_TextChanged(object sender, EventArgs e)
	{
		// Publishes on every text change, so each keystroke sends the full current text.
		this.Publish("Search", ((GControl)this.ricSearch).Text);
	}

	private void BtnShare_Click(object sender, EventArgs e)
	{
		Point p = this.PointToScreen(new Point(((GControl)(sender as GButton)).Left, ((GControl)(sender as GButton)).Height));
		this.shareMenu.Show(p, ToolStripDropDownDirection.BelowRight);
	}

	/// <summary>
	/// Ignores its arguments and routes the clearing through base.SafeInvoke rather than setting
	/// the text directly.
	/// </summary>
	public void ClearSearchHandler(object sender, ValueEventArgs<string> e)
	{
		base.SafeInvoke(new MethodInvoker(ClearSearchText));
	}

	/// <summary>
	/// A click on the main part of the Clean Up button publishes the one-step request; the
	/// individual clean-up actions are only in its drop-down menu.
	/// </summary>
	private void BtnCleanUp_Click(object sender, EventArgs e)
	{
		DataCollectLogger.LogEmptyEvent("Cleanup_OnekeyOrganize");
		this.Publish("OnekeyOrganize", "");
	}

	/// <summary>
	/// The burn window gets the containing form, which is null if the header is not placed on a
	/// form.
	/// </summary>
	private void BtnBurnCD_Click(object sender, EventArgs e)
	{
		NewTunesGo.CDBurner.CDBurnMainPage.ShowBurnWindow(base.FindForm());
	}

	private void BtnCreateCarPlaylist_Click(object sender, EventArgs e)
	{
		// The using block disposes the dialog once ShowDialog returns.
		using (CarPlaylistCreateForm carPlaylistCreateForm = new CarPlaylistCreateForm())
		{
			DataCollectLogger.LogEmptyEvent("Music_CarPlaylist");
			carPlaylistCreateForm.ShowDialog(base.FindForm());
		}
	}

	/// <summary>The text of the header's own search box.</summary>
	public string SearchText
	{
		get { return ((GControl)this.ricSearch).Text; }
	}

	private void ClearSearchText()
	{
		((GControl)this.ricSearch).Text = "";
	}
}
