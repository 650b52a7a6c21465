/*
 * Shows a list of duplicate tracks with checkbox selection and lets the user pick which fields
 * count as a match; name and size start checked, and name stays disabled. The view does no
 * scanning or deleting itself. It publishes string messages through Publish ("RequestReload",
 * "RequestCleanDuplicate", "Close", "Resacn", "SelectItemChaged") and exposes getters for the
 * filter boxes, the items and the selected items. Callers drive a loading, ready, deleting and
 * done cycle through the Show* methods, which marshal onto the UI thread with SafeInvoke. Columns
 * must be set up once through InitializeColumns, and bulk item changes can be wrapped in
 * BeginListUpdate and EndListUpdate.
 */
using NewTunesGo.iTunesLibraryManager.Views;
using NewTunesGo.SyncToDevice;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using GHeader = WUL.Ctrls.GHeader;
using WUL.Localization;

[ToolboxItem(true)]
public partial class DuplicateTrackView : AppleMusicViewBase
{
    private IContainer components;
    private GPanel contextPanel;
    private GPanel backgroundPanel;
    private GPanel headerPanel;
    private GLabel stateLabel;
    private GButton startButton;
    private GSplitter headerSplitter;
    private GPhotoView trackListView;
    private GCheckBox albumCheckBox;
    private GCheckBox artistCheckBox;
    private GCheckBox nameCheckBox;
    private GCheckBox genreCheckBox;
    private GButton closeButton;
    private GCheckBox sizeCheckBox;
    private GPanel titlePanel;
    private GLabel countLabel;
    private GImage rightImage;
    private GImage leftImage;
    private GButton rescanButton;
    private GPanel infoPanel;
    private GImage completeImage;
    private GImage progressImage;
    private GImage emptyImage;
    /// <summary>
    /// Set once InitializeColumns has built the header, so later calls to it do nothing.
    /// </summary>
    public bool columnsInitialized;
    /// <summary>
    /// Created in the constructor rather than the designer because it is hosted inside the header
    /// item of column 0, not in a panel.
    /// </summary>
    private GCheckBox selectAllCheckBox;
    /// <summary>
    /// While false, filterCheckBox_CheckedChanged does not publish RequestReload; SetCheckedFilters
    /// clears it around its programmatic updates.
    /// </summary>
    private bool filterEventsEnabled;
    /// <summary>
    /// Created on first use by SetMaskVisible and reused after that.
    /// </summary>
    private DeleteAnimateMaskControl deleteAnimateMaskControl;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: a fixed 100 px header holds the title counter, the info panel and the
    /// buttons, and the list fills the rest. rescanButton and startButton share one location, and
    /// the state methods show only one of them at a time. progressImage starts hidden at x = -122,
    /// just off the left edge, until ShowProgress moves it. nameCheckBox is wired to an empty
    /// handler, so toggling it never requests a reload.
    /// </summary>
    private void InitializeComponent()
    {
        this.contextPanel = new GPanel();
        this.trackListView = new GPhotoView();
        this.backgroundPanel = new GPanel();
        this.headerPanel = new GPanel();
        this.infoPanel = new GPanel();
        this.stateLabel = new GLabel();
        this.nameCheckBox = new GCheckBox();
        this.genreCheckBox = new GCheckBox();
        this.artistCheckBox = new GCheckBox();
        this.albumCheckBox = new GCheckBox();
        this.sizeCheckBox = new GCheckBox();
        this.rescanButton = new GButton();
        this.startButton = new GButton();
        this.closeButton = new GButton();
        this.titlePanel = new GPanel();
        this.countLabel = new GLabel();
        this.rightImage = new GImage();
        this.leftImage = new GImage();
        this.completeImage = new GImage();
        this.progressImage = new GImage();
        this.headerSplitter = new GSplitter();
        this.emptyImage = new GImage();
        this.contextPanel.SuspendLayout();
        this.backgroundPanel.SuspendLayout();
        this.headerPanel.SuspendLayout();
        this.infoPanel.SuspendLayout();
        this.titlePanel.SuspendLayout();
        ((ISupportInitialize)this.rightImage).BeginInit();
        ((ISupportInitialize)this.leftImage).BeginInit();
        ((ISupportInitialize)this.completeImage).BeginInit();
        ((ISupportInitialize)this.progressImage).BeginInit();
        ((ISupportInitialize)this.emptyImage).BeginInit();
        base.SuspendLayout();
        // contextPanel
        this.contextPanel.Dock = DockStyle.Fill;
        this.contextPanel.GControls.Add(this.trackListView);
        this.contextPanel.Location = new Point(0, 103);
        this.contextPanel.Name = "plContext";
        this.contextPanel.Size = new Size(866, 517);
        // trackListView
        this.trackListView.BackColor = Color.White;
        this.trackListView.BorderSelect = true;
        this.trackListView.BorderStyle = BorderStyle.None;
        this.trackListView.CheckBoxes = true;
        this.trackListView.CheckBoxSelectMode = true;
        this.trackListView.Dock = DockStyle.Fill;
        this.trackListView.ErrorPhotoSkin = "ErrorMusicThumb";
        this.trackListView.EvenLineColor = Color.FromArgb(243, 246, 250);
        this.trackListView.FixedItemSize = 33;
        this.trackListView.ForeColor = Color.FromArgb(140, 140, 140);
        this.trackListView.FrameSelectionBorderColor = Color.FromArgb(235, 250, 231);
        this.trackListView.GridLines = ListViewGridLines.Horizontal;
        this.trackListView.GridLinesColor = Color.FromArgb(244, 243, 244);
        this.trackListView.HeaderHeight = 24;
        this.trackListView.HeaderSkin = "Header1";
        this.trackListView.HeaderStyle = ColumnHeaderStyle.Clickable;
        this.trackListView.HighlightBackColor = Color.FromArgb(235, 250, 231);
        this.trackListView.HighlightForeColor = Color.FromArgb(140, 140, 140);
        this.trackListView.HighlightNoFocusBackColor = Color.FromArgb(235, 250, 231);
        this.trackListView.HighlightNoFocusForeColor = Color.FromArgb(140, 140, 140);
        this.trackListView.HotlightBackColor = Color.FromArgb(235, 250, 231);
        this.trackListView.HotlightForeColor = Color.FromArgb(140, 140, 140);
        this.trackListView.LineScroll = false;
        this.trackListView.Location = new Point(0, 0);
        this.trackListView.Name = "pvlistViewContext";
        this.trackListView.OddLineColor = Color.White;
        this.trackListView.SelectionMode = SelectionMode.MultiExtended;
        this.trackListView.Size = new Size(866, 517);
        this.trackListView.SizeMode = GPhotoSizeMode.CenterZoom;
        this.trackListView.TabIndex = 1;
        this.trackListView.TabStop = true;
        this.trackListView.View = View.Details;
        this.trackListView.SelectedValueChanged += new EventHandler(this.trackListView_SelectedValueChanged);
        this.trackListView.SizeChanged += new EventHandler(this.trackListView_SizeChanged);
        // backgroundPanel
        this.backgroundPanel.Dock = DockStyle.Fill;
        this.backgroundPanel.GControls.Add(this.headerPanel);
        this.backgroundPanel.GControls.Add(this.headerSplitter);
        this.backgroundPanel.GControls.Add(this.contextPanel);
        this.backgroundPanel.Location = new Point(0, 0);
        this.backgroundPanel.Name = "plBackground";
        this.backgroundPanel.Size = new Size(866, 620);
        this.backgroundPanel.TabIndex = 1;
        // headerPanel
        this.headerPanel.BackColor = Color.FromArgb(238, 238, 238);
        this.headerPanel.Dock = DockStyle.Top;
        this.headerPanel.GControls.Add(this.infoPanel);
        this.headerPanel.GControls.Add(this.rescanButton);
        this.headerPanel.GControls.Add(this.startButton);
        this.headerPanel.GControls.Add(this.closeButton);
        this.headerPanel.GControls.Add(this.titlePanel);
        this.headerPanel.GControls.Add(this.progressImage);
        this.headerPanel.Location = new Point(0, 0);
        this.headerPanel.MaximumSize = new Size(0, 100);
        this.headerPanel.MinimumSize = new Size(0, 100);
        this.headerPanel.Name = "plHeader";
        this.headerPanel.Size = new Size(866, 100);
        this.headerPanel.MouseDown += new MouseEventHandler(this.header_MouseDown);
        // infoPanel
        this.infoPanel.BackColor = Color.Transparent;
        this.infoPanel.GControls.Add(this.stateLabel);
        this.infoPanel.GControls.Add(this.nameCheckBox);
        this.infoPanel.GControls.Add(this.genreCheckBox);
        this.infoPanel.GControls.Add(this.artistCheckBox);
        this.infoPanel.GControls.Add(this.albumCheckBox);
        this.infoPanel.GControls.Add(this.sizeCheckBox);
        this.infoPanel.Location = new Point(140, 1);
        this.infoPanel.Name = "pnlInfo";
        this.infoPanel.Size = new Size(489, 98);
        this.infoPanel.MouseDown += new MouseEventHandler(this.header_MouseDown);
        // stateLabel
        this.stateLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.stateLabel.AutoHeight = true;
        this.stateLabel.Font = new Font("Segoe UI", 16f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.stateLabel.ForeColor = Color.FromArgb(121, 121, 121);
        this.stateLabel.Location = new Point(6, 29);
        this.stateLabel.Name = "lbState";
        this.stateLabel.Size = new Size(479, 21);
        this.stateLabel.Text = "state";
        this.stateLabel.TextAlign = ContentAlignment.BottomLeft;
        this.stateLabel.MouseDown += new MouseEventHandler(this.header_MouseDown);
        this.stateLabel.SizeChanged += new EventHandler(this.stateLabel_SizeChanged);
        // nameCheckBox
        this.nameCheckBox.AutoSize = true;
        this.nameCheckBox.Checked = true;
        this.nameCheckBox.CheckState = CheckState.Checked;
        this.nameCheckBox.Enabled = false;
        this.nameCheckBox.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.nameCheckBox.ForeColor = Color.FromArgb(121, 121, 121);
        this.nameCheckBox.Location = new Point(6, 56);
        this.nameCheckBox.Name = "chBoxName";
        this.nameCheckBox.Size = new Size(71, 22);
        this.nameCheckBox.TabStop = true;
        this.nameCheckBox.Text = "Name";
        this.nameCheckBox.CheckedChanged += new EventHandler(this.nameCheckBox_CheckedChanged);
        // genreCheckBox
        this.genreCheckBox.AutoSize = true;
        this.genreCheckBox.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.genreCheckBox.ForeColor = Color.FromArgb(121, 121, 121);
        this.genreCheckBox.Location = new Point(279, 56);
        this.genreCheckBox.Name = "chBoxGenre";
        this.genreCheckBox.Size = new Size(71, 22);
        this.genreCheckBox.TabStop = true;
        this.genreCheckBox.Text = "Genre";
        this.genreCheckBox.CheckedChanged += new EventHandler(this.filterCheckBox_CheckedChanged);
        // artistCheckBox
        this.artistCheckBox.AutoSize = true;
        this.artistCheckBox.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.artistCheckBox.ForeColor = Color.FromArgb(121, 121, 121);
        this.artistCheckBox.Location = new Point(97, 56);
        this.artistCheckBox.Name = "chBoxArtist";
        this.artistCheckBox.Size = new Size(66, 22);
        this.artistCheckBox.TabStop = true;
        this.artistCheckBox.Text = "Artist";
        this.artistCheckBox.CheckedChanged += new EventHandler(this.filterCheckBox_CheckedChanged);
        // albumCheckBox
        this.albumCheckBox.AutoSize = true;
        this.albumCheckBox.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.albumCheckBox.ForeColor = Color.FromArgb(121, 121, 121);
        this.albumCheckBox.Location = new Point(188, 56);
        this.albumCheckBox.Name = "chBoxAlbum";
        this.albumCheckBox.Size = new Size(73, 22);
        this.albumCheckBox.TabStop = true;
        this.albumCheckBox.Text = "Album";
        this.albumCheckBox.CheckedChanged += new EventHandler(this.filterCheckBox_CheckedChanged);
        // sizeCheckBox
        this.sizeCheckBox.AutoSize = true;
        this.sizeCheckBox.Checked = true;
        this.sizeCheckBox.CheckState = CheckState.Checked;
        this.sizeCheckBox.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.sizeCheckBox.ForeColor = Color.FromArgb(121, 121, 121);
        this.sizeCheckBox.Location = new Point(370, 56);
        this.sizeCheckBox.Name = "chBoxSize";
        this.sizeCheckBox.Size = new Size(59, 22);
        this.sizeCheckBox.TabStop = true;
        this.sizeCheckBox.Text = "Size";
        this.sizeCheckBox.CheckedChanged += new EventHandler(this.filterCheckBox_CheckedChanged);
        // rescanButton
        this.rescanButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.rescanButton.BackgroundSkin = "btnOrginizeButton_V80";
        this.rescanButton.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
        this.rescanButton.ForeColor = Color.White;
        this.rescanButton.Location = new Point(728, 40);
        this.rescanButton.Name = "btnDone";
        this.rescanButton.Size = new Size(132, 33);
        this.rescanButton.Text = "Close";
        this.rescanButton.Visible = false;
        this.rescanButton.Click += new EventHandler(this.rescanButton_Click);
        // startButton
        this.startButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.startButton.BackgroundSkin = "btnOrginizeButton_V80";
        this.startButton.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
        this.startButton.ForeColor = Color.White;
        this.startButton.Location = new Point(728, 40);
        this.startButton.Name = "btnStart";
        this.startButton.Size = new Size(132, 33);
        this.startButton.Text = "Clean Duplicate";
        this.startButton.Click += new EventHandler(this.startButton_Click);
        // closeButton
        this.closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.closeButton.BackgroundSkin = "";
        this.closeButton.GlyphSkin = "btnOrganizeClose";
        this.closeButton.Location = new Point(840, 1);
        this.closeButton.Name = "btnClose";
        this.closeButton.Size = new Size(25, 25);
        this.closeButton.TabIndex = 1;
        this.closeButton.UseSysBackground = false;
        this.closeButton.Click += new EventHandler(this.closeButton_Click);
        // titlePanel
        this.titlePanel.GControls.Add(this.countLabel);
        this.titlePanel.GControls.Add(this.rightImage);
        this.titlePanel.GControls.Add(this.leftImage);
        this.titlePanel.GControls.Add(this.completeImage);
        this.titlePanel.Location = new Point(30, 18);
        this.titlePanel.Name = "plTitle";
        this.titlePanel.Size = new Size(94, 60);
        this.titlePanel.TabIndex = 4;
        // countLabel
        this.countLabel.AutoSize = true;
        this.countLabel.Font = new Font("Segoe UI", 40f, FontStyle.Bold, GraphicsUnit.Pixel);
        this.countLabel.ForeColor = Color.FromArgb(35, 215, 81);
        this.countLabel.Location = new Point(25, 6);
        this.countLabel.Name = "lbNum";
        this.countLabel.Size = new Size(46, 54);
        this.countLabel.Text = "0";
        this.countLabel.TextAlign = ContentAlignment.MiddleCenter;
        this.countLabel.SizeChanged += new EventHandler(this.countLabel_SizeChanged);
        // rightImage
        this.rightImage.Location = new Point(64, 0);
        this.rightImage.Name = "imgRight";
        this.rightImage.Size = new Size(25, 60);
        this.rightImage.SizeMode = PictureBoxSizeMode.AutoSize;
        this.rightImage.SkinName = "ScanLeftImage_v80(1)";
        // leftImage
        this.leftImage.Location = new Point(0, 0);
        this.leftImage.Name = "imgLeft";
        this.leftImage.Size = new Size(25, 60);
        this.leftImage.SizeMode = PictureBoxSizeMode.AutoSize;
        this.leftImage.SkinName = "ScanLeftImage_v80";
        // completeImage
        this.completeImage.Location = new Point(17, 11);
        this.completeImage.Name = "imgFixMediaInfoAllComplate";
        this.completeImage.Size = new Size(60, 43);
        this.completeImage.SkinName = "FixMediaInfoAllComplateImage";
        this.completeImage.TabIndex = 20;
        this.completeImage.Visible = false;
        // progressImage
        this.progressImage.Location = new Point(-122, 0);
        this.progressImage.Name = "ProgressImage";
        this.progressImage.Size = new Size(122, 102);
        this.progressImage.SkinName = "ProgressImage";
        this.progressImage.TabIndex = 5;
        this.progressImage.Visible = false;
        // headerSplitter
        this.headerSplitter.Cursor = Cursors.HSplit;
        this.headerSplitter.Dock = DockStyle.Top;
        this.headerSplitter.Location = new Point(0, 100);
        this.headerSplitter.Name = "gSplitter1";
        this.headerSplitter.Size = new Size(866, 3);
        // emptyImage
        this.emptyImage.Location = new Point(333, 210);
        this.emptyImage.Name = "imgEmpty";
        this.emptyImage.Size = new Size(205, 205);
        this.emptyImage.SizeMode = PictureBoxSizeMode.AutoSize;
        this.emptyImage.SkinName = "imgMissTrackEmpty";
        this.emptyImage.TabIndex = 4;
        this.emptyImage.Visible = false;
        // DuplicateTrackView
        base.AutoScaleDimensions = new SizeF(96f, 96f);
        base.AutoScaleMode = AutoScaleMode.Dpi;
        this.Font = new Font("Segoe UI", 8f);
        base.GControls.Add(this.backgroundPanel);
        base.GControls.Add(this.emptyImage);
        base.Name = "iTunesDuplicateTrackListView";
        base.Size = new Size(866, 620);
        base.LanguageChanged += new EventHandler(this.DuplicateTrackView_LanguageChanged);
        this.contextPanel.ResumeLayout(false);
        this.backgroundPanel.ResumeLayout(false);
        this.headerPanel.ResumeLayout(false);
        this.headerPanel.PerformLayout();
        this.infoPanel.ResumeLayout(false);
        this.infoPanel.PerformLayout();
        this.titlePanel.ResumeLayout(false);
        this.titlePanel.PerformLayout();
        ((ISupportInitialize)this.rightImage).EndInit();
        ((ISupportInitialize)this.leftImage).EndInit();
        ((ISupportInitialize)this.completeImage).EndInit();
        ((ISupportInitialize)this.progressImage).EndInit();
        ((ISupportInitialize)this.emptyImage).EndInit();
        base.ResumeLayout(false);
        base.PerformLayout();
    }

    /// <summary>
    /// selectAllCheckBox must exist before InitializeComponent runs. LayoutTitle(false) then sizes
    /// the title panel around the initial count label.
    /// </summary>
    public DuplicateTrackView()
    {
        this.selectAllCheckBox = new GCheckBox();
        this.filterEventsEnabled = true;
        this.InitializeComponent();
        this.albumCheckBox.Text = ML.GetText("INF_Album", "Album");
        this.artistCheckBox.Text = ML.GetText("INF_Artist", "Artist");
        this.genreCheckBox.Text = ML.GetText("INF_Genre", "Genre");
        this.nameCheckBox.Text = ML.GetText("INF_Name", "Name");
        this.sizeCheckBox.Text = ML.GetText("INF_MediaFileSize", "Size");
        this.rescanButton.Text = ML.GetText("INF_RebuildRescanBtn", "Rescan");
        this.startButton.Text = ML.GetText("INF_DuplicateTrackStartBtnTitle", "Delete Duplicates");
        this.LayoutTitle(false);
    }

    /// <summary>
    /// Column 0 becomes a fixed, unresizable 74 px column (0x4a) holding the select-all box; every
    /// other key gets a 100 px column titled from the inner pair's Value. Each column is inserted
    /// at the index given by its key, in the dictionary's enumeration order.
    /// </summary>
    public void InitializeColumns(Dictionary<int, KeyValuePair<string, string>> columns)
    {
        if (!this.columnsInitialized)
        {
            foreach (KeyValuePair<int, KeyValuePair<string, string>> pair in columns)
            {
                if (pair.Key == 0)
                {
                    GHeader.GHeaderItem col = new GHeader.GHeaderItem("", 0x4a);
                    col.AllowResize = false;
                    this.selectAllCheckBox.Size = new Size(0x12, 0x12);
                    this.selectAllCheckBox.Parent = (IGControlContainer)col;
                    // Centres the 18 px box in the column, then moves it down by a scaled 4 px;
                    // for a 74 px column the box's left is (74 - 18) / 2 = 28.
                    this.selectAllCheckBox.Location = new Point(((col.Width - this.selectAllCheckBox.Width) / 2), (((col.Height - this.selectAllCheckBox.Height) / 2) + DpiScaler.Scale(4)));
                    this.selectAllCheckBox.Click += new EventHandler(this.selectAllCheckBox_Click);
                    this.trackListView.Columns.Insert(pair.Key, col);
                }
                else
                {
                    KeyValuePair<string, string> pair2 = pair.Value;
                    string text = DpiScaler.GetColumnHeaderText(pair2.Value);
                    this.trackListView.Columns.Insert(pair.Key, new GHeader.GHeaderItem(text, 100));
                }
            }
            this.columnsInitialized = true;
        }
    }

    internal void BeginListUpdate()
    {
        this.trackListView.BeginUpdate();
    }

    internal void EndListUpdate()
    {
        this.trackListView.EndUpdate();
    }

    public GPhotoView.GPhotoItemCollection GetItems()
    {
        return this.trackListView.Items;
    }

    /// <summary>
    /// Selects every real track, skipping line items and group headers, or clears the whole
    /// selection. The selection handler is detached for the duration, so it does not run once per
    /// item, and a single SelectItemChaged is published at the end instead.
    /// </summary>
    public void SelectAll(bool select = true)
    {
        base.SafeInvoke(delegate
        {
            this.trackListView.SelectedValueChanged -= new EventHandler(this.trackListView_SelectedValueChanged);
            if (select)
            {
                try
                {
                    this.trackListView.BeginUpdate();
                    // Only the select path sets the box; on the clear path the box was already
                    // unchecked by the click that called this.
                    this.selectAllCheckBox.Checked = select;
                    foreach (GPhotoItem item in this.trackListView.Items)
                    {
                        if (!(item is iTunesResourcesListLineItem))
                        {
                            iTunesResourcesListItem item3 = item as iTunesResourcesListItem;
                            if ((item3 != null) && !item3.IsGroupHeader)
                            {
                                item.Selected = true;
                            }
                        }
                    }
                }
                finally
                {
                    this.trackListView.EndUpdate();
                }
                this.startButton.Enabled = true;
            }
            else
            {
                this.startButton.Enabled = false;
                this.trackListView.ClearSelected();
            }
            this.Publish<string>("SelectItemChaged", "");
            // Reattached here so that later user clicks keep updating the select-all box and the
            // start button.
            this.trackListView.SelectedValueChanged += new EventHandler(this.trackListView_SelectedValueChanged);
        });
    }

    private void selectAllCheckBox_Click(object sender, EventArgs e)
    {
        this.SelectAll(this.selectAllCheckBox.Checked);
    }

    public bool IsNameChecked()
    {
        return this.nameCheckBox.Checked;
    }

    public bool IsArtistChecked()
    {
        return this.artistCheckBox.Checked;
    }

    public bool IsAlbumChecked()
    {
        return this.albumCheckBox.Checked;
    }

    public bool IsGenreChecked()
    {
        return this.genreCheckBox.Checked;
    }

    public bool IsSizeChecked()
    {
        return this.sizeCheckBox.Checked;
    }

    /// <summary>
    /// Shared by the artist, album, genre and size boxes; each user toggle asks for the list to be
    /// rebuilt with the new match fields.
    /// </summary>
    private void filterCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (this.filterEventsEnabled)
        {
            this.Publish<string>("RequestReload", "");
        }
    }

    public GCustomListBox.SelectedObjectCollection GetSelectedItems()
    {
        return this.trackListView.SelectedItems;
    }

    internal void CleanDuplicates()
    {
        this.Publish<string>("RequestCleanDuplicate", "");
    }

    private void startButton_Click(object sender, EventArgs e)
    {
        if (MessageBoxHelper.Show(this, ML.GetText("INF_DuplicateTrackDeleteAsk", "Are you sure you want to delete the selected duplicates?"), ML.GetText("INF_Question", "Question"), MessageBoxButtons.OKCancel) == DialogResult.OK)
        {
            this.Publish<string>("RequestCleanDuplicate", "");
        }
    }

    /// <summary>
    /// When the start button is enabled the view closes without asking; otherwise it asks for
    /// confirmation first. Close is published before the hosting form, if any, is closed.
    /// </summary>
    private void closeButton_Click(object sender, EventArgs e)
    {
        if (this.startButton.Enabled || (MessageBoxHelper.Show(ML.GetText("INF_FixCoverCloseAsk", "Are you sure you want to close the window ?"), ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
        {
            this.Publish<string>("Close", "");
            Form form = base.FindForm();
            if (form != null)
            {
                form.Close();
            }
        }
    }

    /// <summary>
    /// Wired to MouseDown on the header panel, the info panel and the state label. It releases the
    /// mouse capture, then sends a message to the container handle.
    /// </summary>
    private void header_MouseDown(object sender, MouseEventArgs e)
    {
        DpiScaler.ReleaseCapture();
        DpiScaler.SendMessage(this.ContainerHandle, 0x112, 0xf012, 0);
    }

    public string GetCountText()
    {
        return this.countLabel.Text;
    }

    /// <summary>
    /// Runs the assignment directly on the UI thread, or marshals it through SafeInvoke when called
    /// from another thread. SetStateText and HideProgress follow the same pattern.
    /// </summary>
    public void SetCountText(string text)
    {
        if (this.InvokeRequired)
        {
            base.SafeInvoke(delegate
            {
                this.countLabel.Text = text;
            });
        }
        else
        {
            this.countLabel.Text = text;
        }
    }

    public string GetStateText()
    {
        return this.stateLabel.Text;
    }

    public void SetStateText(string text)
    {
        if (this.InvokeRequired)
        {
            base.SafeInvoke(delegate
            {
                this.stateLabel.Text = text;
            });
        }
        else
        {
            this.stateLabel.Text = text;
        }
    }

    /// <summary>
    /// The panel width is divided by 100 in integer arithmetic before it is scaled: for a width of
    /// 866 and percent 50, the image's left edge becomes 8 * 50 = 400.
    /// </summary>
    internal void ShowProgress(double percent)
    {
        base.SafeInvoke(delegate
        {
            if (!base.IsDisposed)
            {
                double num = (this.headerPanel.Width / 100) * percent;
                Point location = this.progressImage.Location;
                this.progressImage.Location = new Point((int)num, location.Y);
                this.progressImage.Visible = true;
            }
        });
    }

    internal void HideProgress()
    {
        if (this.InvokeRequired)
        {
            base.SafeInvoke(new MethodInvoker(this.HideProgressImage));
        }
        else
        {
            this.progressImage.Visible = false;
        }
    }

    internal void ShowDeleting()
    {
        base.SafeInvoke(new MethodInvoker(this.OnDeleting));
    }

    internal void ShowDeleteDone()
    {
        base.SafeInvoke(new MethodInvoker(this.OnDeleteDone));
    }

    internal void ShowLoading()
    {
        base.SafeInvoke(new MethodInvoker(this.OnLoading));
    }

    internal void ShowReady()
    {
        base.SafeInvoke(new MethodInvoker(this.OnReady));
    }

    /// <summary>
    /// Items.Count includes every entry in the list, so the box is fully checked only when all
    /// entries are selected. For example, with 10 entries: 10 selected gives Checked, 3 gives
    /// Indeterminate, 0 gives Unchecked and disables the start button.
    /// </summary>
    private void trackListView_SelectedValueChanged(object sender, EventArgs e)
    {
        if (this.trackListView.SelectedItems.Count == this.trackListView.Items.Count)
        {
            this.selectAllCheckBox.CheckState = CheckState.Checked;
            this.startButton.Enabled = true;
        }
        else if (this.trackListView.SelectedItems.Count > 0)
        {
            this.selectAllCheckBox.CheckState = CheckState.Indeterminate;
            this.startButton.Enabled = true;
        }
        else
        {
            this.selectAllCheckBox.CheckState = CheckState.Unchecked;
            this.startButton.Enabled = false;
        }
        this.Publish<string>("SelectItemChaged", "");
    }

    private void ShowMask()
    {
        this.SetMaskVisible(true);
    }

    private void HideMask()
    {
        this.SetMaskVisible(false);
    }

    /// <summary>
    /// Each time the mask is shown it is resized to cover the whole view and raised above the list.
    /// Hiding does nothing if the mask was never created.
    /// </summary>
    private void SetMaskVisible(bool visible)
    {
        if (visible)
        {
            if (this.deleteAnimateMaskControl == null)
            {
                this.deleteAnimateMaskControl = new DeleteAnimateMaskControl();
                this.deleteAnimateMaskControl.Parent = (IGControlContainer)this;
            }
            this.deleteAnimateMaskControl.Size = base.Size;
            this.deleteAnimateMaskControl.SetBounds(0, 0, base.Width, base.Height);
            this.deleteAnimateMaskControl.BringToFront();
            this.deleteAnimateMaskControl.method_1();
            this.deleteAnimateMaskControl.Show();
        }
        else if (this.deleteAnimateMaskControl != null)
        {
            this.deleteAnimateMaskControl.Hide();
        }
    }

    private void nameCheckBox_CheckedChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// With completed set, the tick image takes the count label's slot between the two bracket
    /// images, and the info panel is moved to follow the narrower or wider title.
    /// </summary>
    private void LayoutTitle(bool completed = false)
    {
        if (!completed)
        {
            this.LayoutCountTitle();
        }
        else
        {
            this.completeImage.Visible = true;
            this.completeImage.Left = this.leftImage.Right;
            this.countLabel.Visible = false;
            this.rightImage.Left = this.completeImage.Right - DpiScaler.Scale(3);
            this.titlePanel.Width = (this.leftImage.Width * 2) + this.completeImage.Width;
            this.infoPanel.Left = this.titlePanel.Right + DpiScaler.Scale(20);
            this.infoPanel.Width = (this.startButton.Left - this.titlePanel.Right) - DpiScaler.Scale(10);
        }
    }

    /// <summary>
    /// Wraps the two bracket images around the count label and moves the info panel to suit. For 25
    /// px images and a 46 px label, the title panel is 25 * 2 + 46 = 96 px wide, and the info panel
    /// starts 20 scaled px to its right.
    /// </summary>
    private void LayoutCountTitle()
    {
        this.countLabel.Left = this.leftImage.Right;
        this.rightImage.Left = this.countLabel.Right - DpiScaler.Scale(3);
        this.titlePanel.Width = (this.leftImage.Width * 2) + this.countLabel.Width;
        this.infoPanel.Left = this.titlePanel.Right + DpiScaler.Scale(20);
        this.infoPanel.Width = (this.startButton.Left - this.titlePanel.Right) - DpiScaler.Scale(10);
    }

    /// <summary>
    /// Keeps the brackets wrapped around the count as its digit count changes the label's auto
    /// size.
    /// </summary>
    private void countLabel_SizeChanged(object sender, EventArgs e)
    {
        this.LayoutTitle(false);
    }

    private void rescanButton_Click(object sender, EventArgs e)
    {
        this.Publish<string>("Resacn", "");
    }

    /// <summary>
    /// The four boxes are set inside SafeInvoke and skipped once the view is disposed; name is not
    /// among them.
    /// </summary>
    internal void SetCheckedFilters(bool artist, bool album, bool genre, bool size)
    {
        this.filterEventsEnabled = false;
        base.SafeInvoke(delegate
        {
            if (!base.IsDisposed)
            {
                this.artistCheckBox.Checked = artist;
                this.albumCheckBox.Checked = album;
                this.genreCheckBox.Checked = genre;
                this.sizeCheckBox.Checked = size;
            }
        });
        this.filterEventsEnabled = true;
    }

    /// <summary>
    /// AutoHeight can grow the state label for longer text, so its top is recomputed to keep its
    /// bottom 5 px above the checkbox row.
    /// </summary>
    private void stateLabel_SizeChanged(object sender, EventArgs e)
    {
        this.stateLabel.Top = (this.nameCheckBox.Top - this.stateLabel.Height) - 5;
    }

    /// <summary>
    /// Centres the empty-list image over the list area whenever the list resizes.
    /// </summary>
    private void trackListView_SizeChanged(object sender, EventArgs e)
    {
        this.emptyImage.Left = (this.contextPanel.Width - this.emptyImage.Width) / 2;
        this.emptyImage.Top = this.contextPanel.Top + ((this.contextPanel.Height - this.emptyImage.Height) / 2);
    }

    /// <summary>
    /// Translated captions change the box widths, so each box is re-chained 8 px after the previous
    /// one. If the start button text no longer fits with 8 px of padding, the button is widened to
    /// the left so its right edge stays put: for a width of 132 and text 150 px wide, Left moves by
    /// 26 and Width becomes 158.
    /// </summary>
    private void DuplicateTrackView_LanguageChanged(object sender, EventArgs e)
    {
        this.artistCheckBox.Left = this.nameCheckBox.Left + this.nameCheckBox.Width + 8;
        this.albumCheckBox.Left = this.artistCheckBox.Left + this.artistCheckBox.Width + 8;
        this.genreCheckBox.Left = this.albumCheckBox.Left + this.albumCheckBox.Width + 8;
        this.sizeCheckBox.Left = this.genreCheckBox.Left + this.genreCheckBox.Width + 8;
        Size size = TextRenderer.MeasureText(this.startButton.Text, this.startButton.Font);
        if (size.Width > (this.startButton.Width - 8))
        {
            this.startButton.Left -= (size.Width + 8) - this.startButton.Width;
            this.startButton.Width = size.Width + 8;
        }
    }

    private void HideProgressImage()
    {
        this.progressImage.Visible = false;
    }

    /// <summary>
    /// Locks the button and the filters while a delete runs; unlike OnLoading, it does not show the
    /// mask.
    /// </summary>
    private void OnDeleting()
    {
        if (!base.IsDisposed)
        {
            this.stateLabel.Text = ML.GetText("INF_DuplicateTrackDeleting", "Deleting duplicates…");
            this.startButton.Enabled = false;
            this.nameCheckBox.Enabled = false;
            this.artistCheckBox.Enabled = false;
            this.albumCheckBox.Enabled = false;
            this.genreCheckBox.Enabled = false;
            this.sizeCheckBox.Enabled = false;
        }
    }

    /// <summary>
    /// Ends the cycle: the start button is replaced by rescan, all filters stay disabled, and the
    /// title switches from the count to the completed image.
    /// </summary>
    private void OnDeleteDone()
    {
        if (!base.IsDisposed)
        {
            this.stateLabel.Text = ML.GetText("INF_DuplicateTrackDeleteDone", "Done. All duplicates have been deleted.");
            this.startButton.Visible = false;
            this.rescanButton.Visible = true;
            this.nameCheckBox.Enabled = false;
            this.artistCheckBox.Enabled = false;
            this.albumCheckBox.Enabled = false;
            this.genreCheckBox.Enabled = false;
            this.sizeCheckBox.Enabled = false;
            this.progressImage.Visible = false;
            this.HideMask();
            this.trackListView.BringToFront();
            this.LayoutTitle(true);
        }
    }

    /// <summary>
    /// Disables every control that could start work and covers the view with the mask until OnReady
    /// or OnDeleteDone hides it.
    /// </summary>
    private void OnLoading()
    {
        if (!base.IsDisposed)
        {
            this.stateLabel.Text = ML.GetText("INF_FixCoversLoading", "Loading...");
            this.startButton.Enabled = false;
            this.nameCheckBox.Enabled = false;
            this.artistCheckBox.Enabled = false;
            this.albumCheckBox.Enabled = false;
            this.genreCheckBox.Enabled = false;
            this.sizeCheckBox.Enabled = false;
            this.ShowMask();
        }
    }

    /// <summary>
    /// The start button's final enabled state, and the empty-list image, depend only on whether the
    /// list has entries. Name stays disabled while the other four filters are re-enabled.
    /// </summary>
    private void OnReady()
    {
        if (!base.IsDisposed)
        {
            this.stateLabel.Text = ML.GetText("INF_DuplicateTrackTitle", "Select one or more columns that may contains duplicates.");
            this.startButton.Text = ML.GetText("INF_DuplicateTrackStartBtnTitle", "Delete Duplicates");
            this.startButton.Enabled = true;
            this.rescanButton.Visible = false;
            this.startButton.Visible = true;
            this.completeImage.Visible = false;
            this.nameCheckBox.Enabled = false;
            this.artistCheckBox.Enabled = true;
            this.albumCheckBox.Enabled = true;
            this.genreCheckBox.Enabled = true;
            this.sizeCheckBox.Enabled = true;
            this.countLabel.Visible = true;
            this.startButton.Enabled = this.trackListView.Items.Count > 0;
            this.emptyImage.Visible = this.trackListView.Items.Count == 0;
            this.HideMask();
            this.trackListView.BringToFront();
            this.progressImage.Visible = false;
            this.LayoutCountTitle();
        }
    }
}
