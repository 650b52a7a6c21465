/*
 * Shows the tracks of a playlist or media category as a checkbox-selectable detail list, with an
 * empty-state panel that can replace it and a one-line status bar under it. The constructor builds
 * the controls, picks the empty-state image from the category and sets the list's first
 * visibility. A caller then adds the columns once through AddColumns and fills rows with AddItem.
 * Selection, key, menu and drag events are mostly passed on as named messages through Publish, so
 * deleting, tag editing and file import happen in subscribers, while playback starts here on the
 * shared audio or video player. Members that may run off the UI thread go through SafeInvoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NewTunesGo.iTunesLibraryManager.Views;
using NewTunesGo.MediaPlay;
using WUL.Ctrls;
using GHeader = WUL.Ctrls.GHeader;
using WUL.Localization;

[ToolboxItem(true)]
public class ITunesResourcesListView : AppleMusicViewBase
{
    /// <summary>
    /// Compared with the integer value of a device's platform enum, both when filling the "Add To"
    /// menu and before sending items to a device.
    /// </summary>
    private const int IPodPlatformId = 128;

    private IContainer components;
    private CustomPhotoView listView;
    private ContextMenuStrip contextMenu;
    private ToolStripMenuItem miDelete;
    private ToolStripMenuItem miEditID3;
    private ToolStripMenuItem miLocation;
    private ToolStripMenuItem miAddToPlaylist;
    private ToolStripMenuItem miItemInfo;
    private GPanel plEmpty;
    private GImage noneItemImage;
    private GButton btnEmptyAddItem;
    private GPanel emptyContentPanel;
    private ToolStripMenuItem miSearchMV;
    private GPanel plLoading;
    private GPanel pnlBk;
    private GImage imgAnimate;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripSeparator toolStripSeparator2;
    private GPanel pnlBottom;
    private GLabel labInfo;
    /// <summary>
    /// Fixed at construction; it chooses the empty image, the column width table, the Delete rules
    /// and which file extensions a drop accepts.
    /// </summary>
    private CategoryKind categoryKind;
    /// <summary>
    /// Total base width of the fixed columns at 96 DPI; ResizeColumns scales it to the current DPI
    /// and shares out the space left over.
    /// </summary>
    private int fixedColumnsWidth = 940;
    /// <summary>
    /// Last space computed by ResizeColumns; it can be negative when the list is narrower than the
    /// scaled fixed width.
    /// </summary>
    private int extraWidth;
    /// <summary>
    /// Set once in the constructor and read only for its media type when device targets are
    /// filtered, while currentPlaylist can be replaced through the property.
    /// </summary>
    private Playlist2 sourcePlaylist;
    /// <summary>
    /// Set by AddColumns after a successful pass so that later calls add no columns; it stays false
    /// if that pass throws.
    /// </summary>
    public bool IsColumnsInitialized;
    /// <summary>
    /// Created here but placed in the header only when AddColumns builds the checkbox column;
    /// selection changes keep its three-state display in step with the list.
    /// </summary>
    private GCheckBox selectAllCheckBox = new GCheckBox();
    /// <summary>
    /// Starts as SortOrder.None, so the first header click sorts ascending; it is shared by all
    /// columns, not kept per column.
    /// </summary>
    private System.Windows.Forms.SortOrder lastSortOrder;
    private Playlist2 currentPlaylist;

    protected override void Dispose(bool disposing)
    {
        // The designer container owns the context menu, so disposing it also releases the menu.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer-style setup: the list, empty panel and loading panel all fill the control, so only
    /// the one made visible and brought to front is seen, and the 16-pixel status bar sits docked
    /// at the bottom. The list starts hidden.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        listView = new CustomPhotoView();
        contextMenu = new ContextMenuStrip(components);
        miDelete = new ToolStripMenuItem();
        miEditID3 = new ToolStripMenuItem();
        miItemInfo = new ToolStripMenuItem();
        miLocation = new ToolStripMenuItem();
        toolStripSeparator1 = new ToolStripSeparator();
        miSearchMV = new ToolStripMenuItem();
        toolStripSeparator2 = new ToolStripSeparator();
        miAddToPlaylist = new ToolStripMenuItem();
        plEmpty = new GPanel();
        emptyContentPanel = new GPanel();
        noneItemImage = new GImage();
        btnEmptyAddItem = new GButton();
        plLoading = new GPanel();
        pnlBk = new GPanel();
        imgAnimate = new GImage();
        pnlBottom = new GPanel();
        labInfo = new GLabel();
        contextMenu.SuspendLayout();
        plEmpty.SuspendLayout();
        emptyContentPanel.SuspendLayout();
        ((ISupportInitialize)noneItemImage).BeginInit();
        plLoading.SuspendLayout();
        pnlBk.SuspendLayout();
        ((ISupportInitialize)imgAnimate).BeginInit();
        pnlBottom.SuspendLayout();
        SuspendLayout();
        // listView
        listView.AllowDrop = true;
        listView.BackColor = Color.White;
        listView.BorderSelect = true;
        listView.BorderStyle = BorderStyle.None;
        listView.CheckBoxes = true;
        listView.CheckBoxSelectMode = true;
        listView.ContextMenuStrip = contextMenu;
        listView.Dock = DockStyle.Fill;
        listView.ErrorPhotoSkin = "ErrorMusicThumb";
        listView.EvenLineColor = Color.FromArgb(243, 246, 250);
        listView.FixedItemSize = 33;
        listView.ForeColor = Color.FromArgb(80, 80, 80);
        listView.FrameSelectionBorderColor = Color.FromArgb(235, 250, 231);
        listView.GridLines = ListViewGridLines.Horizontal;
        listView.GridLinesColor = Color.FromArgb(230, 230, 230);
        listView.HeaderHeight = 24;
        listView.HeaderStyle = ColumnHeaderStyle.Clickable;
        listView.HighlightBackColor = Color.FromArgb(235, 250, 231);
        listView.HighlightForeColor = Color.FromArgb(100, 100, 100);
        listView.HighlightNoFocusBackColor = Color.FromArgb(235, 250, 231);
        listView.HighlightNoFocusForeColor = Color.FromArgb(100, 100, 100);
        listView.HotlightBackColor = Color.FromArgb(235, 250, 231);
        listView.HotlightForeColor = Color.FromArgb(100, 100, 100);
        listView.IconSpacing = new Size(21, 10);
        listView.LineScroll = false;
        listView.Location = new Point(0, 0);
        listView.Name = "pvlistViewContext";
        listView.OddLineColor = Color.White;
        listView.SelectionMode = SelectionMode.MultiExtended;
        listView.Size = new Size(981, 479);
        listView.SizeMode = GPhotoSizeMode.Zoom;
        listView.TabStop = true;
        listView.View = System.Windows.Forms.View.Details;
        listView.Visible = false;
        listView.ColumnClick += listView_ColumnClick;
        listView.ViewChanged += listView_ViewChanged;
        listView.SelectedIndexChanged += listView_SelectedIndexChanged;
        listView.Click += listView_Click;
        listView.DoubleClick += listView_DoubleClick;
        listView.KeyDown += listView_KeyDown;
        listView.SizeChanged += listView_SizeChanged;
        listView.DragStart += listView_DragStart;
        listView.DragDrop += listView_DragDrop;
        listView.DragEnter += listView_DragEnter;
        listView.DragOver += listView_DragOver;
        listView.DragLeave += listView_DragLeave;
        // contextMenu
        contextMenu.Items.AddRange(new ToolStripItem[]
        {
            miDelete,
            miEditID3,
            miItemInfo,
            miLocation,
            toolStripSeparator1,
            miSearchMV,
            toolStripSeparator2,
            miAddToPlaylist
        });
        contextMenu.MaximumSize = new Size(400, 0);
        contextMenu.Name = "MainMenu";
        contextMenu.ShowImageMargin = false;
        contextMenu.Size = new Size(160, 148);
        contextMenu.Opening += contextMenu_Opening;
        // miDelete
        miDelete.Name = "miDelete";
        miDelete.Size = new Size(159, 22);
        miDelete.Text = "Delete";
        miDelete.Click += miDelete_Click;
        // miEditID3
        miEditID3.Name = "miEditID3";
        miEditID3.Size = new Size(159, 22);
        miEditID3.Text = "Edit ID3 tags";
        miEditID3.Click += miEditID3_Click;
        // miItemInfo
        miItemInfo.Name = "miItemInfo";
        miItemInfo.Size = new Size(159, 22);
        miItemInfo.Text = "Get Info";
        miItemInfo.Click += miItemInfo_Click;
        // miLocation
        miLocation.Name = "miLocation";
        miLocation.Size = new Size(159, 22);
        miLocation.Text = "Location";
        miLocation.Click += miLocation_Click;
        // toolStripSeparator1
        toolStripSeparator1.Name = "toolStripSeparator1";
        toolStripSeparator1.Size = new Size(156, 6);
        // miSearchMV
        miSearchMV.Name = "miSearchMV";
        miSearchMV.Size = new Size(159, 22);
        miSearchMV.Text = "Search in YouTube";
        miSearchMV.Click += miSearchMV_Click;
        // toolStripSeparator2
        toolStripSeparator2.Name = "toolStripSeparator2";
        toolStripSeparator2.Size = new Size(156, 6);
        // miAddToPlaylist
        miAddToPlaylist.DisplayStyle = ToolStripItemDisplayStyle.Text;
        miAddToPlaylist.Name = "miAddToPlaylist";
        miAddToPlaylist.Size = new Size(159, 22);
        miAddToPlaylist.Text = "Add To";
        // plEmpty
        plEmpty.AllowDrop = true;
        plEmpty.BackColor = Color.White;
        plEmpty.BorderColor = Color.White;
        plEmpty.Dock = DockStyle.Fill;
        plEmpty.GControls.Add(emptyContentPanel);
        plEmpty.Location = new Point(0, 0);
        plEmpty.Margin = new Padding(0);
        plEmpty.Name = "plEmpty";
        plEmpty.Size = new Size(981, 479);
        plEmpty.Visible = false;
        plEmpty.DragDrop += plEmpty_DragDrop;
        plEmpty.DragEnter += plEmpty_DragEnter;
        // emptyContentPanel
        emptyContentPanel.Anchor = AnchorStyles.None;
        emptyContentPanel.GControls.Add(noneItemImage);
        emptyContentPanel.GControls.Add(btnEmptyAddItem);
        emptyContentPanel.Location = new Point(287, 66);
        emptyContentPanel.Name = "gPanel1";
        emptyContentPanel.Size = new Size(406, 347);
        // noneItemImage
        noneItemImage.Location = new Point(95, 55);
        noneItemImage.Name = "NoneItemImage";
        noneItemImage.Size = new Size(216, 183);
        noneItemImage.SkinName = "imgNoneHomeVideo";
        // btnEmptyAddItem
        btnEmptyAddItem.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
        btnEmptyAddItem.ForeColor = Color.White;
        btnEmptyAddItem.Location = new Point(126, 250);
        btnEmptyAddItem.Name = "btnEmptyAddItem";
        btnEmptyAddItem.Size = new Size(154, 28);
        btnEmptyAddItem.Text = "Add Item";
        btnEmptyAddItem.Click += btnEmptyAddItem_Click;
        // plLoading
        plLoading.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        plLoading.Dock = DockStyle.Fill;
        plLoading.GControls.Add(pnlBk);
        plLoading.Location = new Point(0, 0);
        plLoading.Name = "plLoading";
        plLoading.Size = new Size(981, 479);
        plLoading.TabIndex = 4;
        plLoading.Visible = false;
        // pnlBk
        pnlBk.Anchor = AnchorStyles.None;
        pnlBk.BackgroundSkin = "pnlDeleteAnimateBk";
        pnlBk.GControls.Add(imgAnimate);
        pnlBk.Location = new Point(438, 188);
        pnlBk.Name = "pnlBk";
        pnlBk.Size = new Size(102, 102);
        pnlBk.TabIndex = 1;
        // imgAnimate
        imgAnimate.Location = new Point(35, 36);
        imgAnimate.Name = "imgAnimate";
        imgAnimate.Size = new Size(30, 30);
        imgAnimate.SizeMode = PictureBoxSizeMode.AutoSize;
        imgAnimate.SkinName = "imgDeleteAnimate";
        // pnlBottom
        pnlBottom.Dock = DockStyle.Bottom;
        pnlBottom.GControls.Add(labInfo);
        pnlBottom.Location = new Point(0, 479);
        pnlBottom.Name = "pnlBottom";
        pnlBottom.Size = new Size(981, 16);
        pnlBottom.TabIndex = 8;
        // labInfo
        labInfo.BackColor = Color.WhiteSmoke;
        labInfo.Dock = DockStyle.Fill;
        labInfo.Location = new Point(0, 0);
        labInfo.Name = "labInfo";
        labInfo.Size = new Size(981, 16);
        labInfo.TextAlign = ContentAlignment.MiddleCenter;
        // ITunesResourcesListView
        AutoScaleDimensions = new SizeF(6f, 12f);
        AutoScaleMode = AutoScaleMode.Font;
        GControls.Add(listView);
        GControls.Add(plEmpty);
        GControls.Add(plLoading);
        GControls.Add(pnlBottom);
        Margin = new Padding(0);
        Name = "iTunesResourcesListView";
        Size = new Size(981, 495);
        contextMenu.ResumeLayout(false);
        plEmpty.ResumeLayout(false);
        emptyContentPanel.ResumeLayout(false);
        ((ISupportInitialize)noneItemImage).EndInit();
        plLoading.ResumeLayout(false);
        pnlBk.ResumeLayout(false);
        pnlBk.PerformLayout();
        ((ISupportInitialize)imgAnimate).EndInit();
        pnlBottom.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }

    public ITunesResourcesListView(CategoryKind kind, Playlist2 playlist)
    {
        // Controls must exist before their texts and sizes are set below.
        InitializeComponent();
        categoryKind = kind;
        // CurrentPlaylist must be set before UpdateEmptyImage, because the Recordings case reads
        // its name.
        CurrentPlaylist = playlist;
        listView.ThumbnailSize = WUL.Forms.ThumbnailSize.Custom;
        listView.ThumbSize = new Size(100, 100);
        // Scales the menu for the current DPI before the localized texts replace the designer
        // defaults.
        DpiScaler.ScaleMenu(contextMenu);
        miDelete.Text = ML.GetText("INF_iTunesListViewMenuDelete", "Delete");
        miEditID3.Text = ML.GetText("INF_iTunesListViewMenuEditID3Tag", "Edit music info");
        miLocation.Text = ML.GetText("INF_iTunesListViewMenuLocation", "Open file location");
        miAddToPlaylist.Text = ML.GetText("INF_iTunesListViewMenuAddTO", "Add To");
        miItemInfo.Text = ML.GetText("INF_iTunesListViewMenuGetInfo", "Get Info");
        btnEmptyAddItem.Text = ML.GetText("INF_AddItem", "Add Item");
        miSearchMV.Text = ML.GetText("INF_SearchMVMenuText", "Search in YouTube");
        miItemInfo.Visible = true;
        // Read-only lists get no context menu at all, which is why contextMenu_Opening returns
        // early for them. The list is shown only when the playlist has tracks; with no playlist it
        // keeps the hidden state set by the designer code.
        if (categoryKind == CategoryKind.ReadOnlyList)
        {
            listView.ContextMenuStrip = null;
        }
        else if (playlist != null)
        {
            listView.Visible = playlist.GetTrackCount() > 0;
        }
        sourcePlaylist = playlist;
        UpdateEmptyImage();
        plEmpty.MouseDown += plEmpty_MouseDown;
    }

    private void plEmpty_MouseDown(object sender, MouseEventArgs e)
    {
        // Moves focus off the list so keys pressed on the empty panel go to the Add Item button.
        btnEmptyAddItem.Focus();
    }

    /// <summary>
    /// Sets the empty-state artwork from the category kind; Music and MusicFiles share one image,
    /// as do Audiobook and Books, and any unlisted kind falls back to the music image.
    /// </summary>
    private void UpdateEmptyImage()
    {
        switch (categoryKind)
        {
            case CategoryKind.Movie:
                noneItemImage.SkinName = "imgnoneVideo";
                return;
            case CategoryKind.TvShow:
                noneItemImage.SkinName = "imgNoneTvShow";
                return;
            case CategoryKind.Music:
            case CategoryKind.MusicFiles:
                noneItemImage.SkinName = "imgNoneMusic";
                return;
            case CategoryKind.HomeVideo:
                noneItemImage.SkinName = "imgNoneHomeVideo";
                return;
            case CategoryKind.ITunesU:
                noneItemImage.SkinName = "imgNoneiTunesU";
                return;
            case CategoryKind.Podcast:
                noneItemImage.SkinName = "imgNonePodcast";
                return;
            case CategoryKind.Playlist:
                noneItemImage.SkinName = "imgNoneNormalPlaylist";
                return;
            case CategoryKind.SmartPlaylist:
                noneItemImage.SkinName = "imgNoneSmartPlaylist";
                return;
            case CategoryKind.Audiobook:
            case CategoryKind.Books:
                noneItemImage.SkinName = "imgNoneAudioBook";
                return;
            case CategoryKind.Recordings:
                // Recordings has two variants: the playlist whose name equals
                // MediaConstants.DownloadedLabel gets the download image, every other recordings
                // playlist gets the record image.
                if (CurrentPlaylist.GetName() == MediaConstants.DownloadedLabel)
                {
                    noneItemImage.SkinName = "imgNoneDownloadFile_v80";
                    return;
                }
                noneItemImage.SkinName = "imgNoneRecordFiles_v80";
                return;
            default:
                noneItemImage.SkinName = "imgNoneMusic";
                return;
        }
    }

    public void AddItem(iTunesResourcesListItem item)
    {
        listView.Items.Add(item);
    }

    /// <summary>
    /// Sets the list's view mode, marshalling to the UI thread through SafeInvoke when called from
    /// another thread; the value is copied into a local so the lambda captures it.
    /// </summary>
    public void ViewMode(System.Windows.Forms.View value)
    {
        System.Windows.Forms.View targetView = value;
        if (InvokeRequired)
        {
            SafeInvoke(new MethodInvoker(() => listView.View = targetView));
            return;
        }
        listView.View = targetView;
    }

    public void RemoveItem(iTunesResourcesListItem item)
    {
        listView.Items.Remove(item);
    }

    public GCheckBox SelectAllCheckBox()
    {
        return selectAllCheckBox;
    }

    /// <summary>
    /// Builds the header once from a map of column index to (sub-item type, title). Each entry is
    /// inserted at its own index, so the entries must come in an order where every index already
    /// fits, such as 0, 1, 2. Errors are caught and logged, and IsColumnsInitialized then stays
    /// false.
    /// </summary>
    public void AddColumns(Dictionary<int, KeyValuePair<string, string>> columns)
    {
        if (IsColumnsInitialized)
        {
            return;
        }
        try
        {
            foreach (KeyValuePair<int, KeyValuePair<string, string>> entry in columns)
            {
                // Column 0 decides the selection style: a checkbox sub-item type gives a fixed
                // 74-pixel header holding the select-all box, and any other type turns off
                // checkboxes and selection altogether.
                if (entry.Key == 0)
                {
                    if (entry.Value.Key == "CheckBoxCustomListViewSubItem")
                    {
                        GHeader.GHeaderItem checkHeader = new GHeader.GHeaderItem("", 74);
                        checkHeader.AllowResize = false;
                        selectAllCheckBox.Size = new Size(18, 18);
                        selectAllCheckBox.Parent = checkHeader;
                        // Centers the 18x18 box in the header, then moves it down by a DPI-scaled
                        // 4 pixels.
                        selectAllCheckBox.Location = new Point((checkHeader.Width - selectAllCheckBox.Width) / 2, (checkHeader.Height - selectAllCheckBox.Height) / 2 + DpiScaler.Scale(4));
                        selectAllCheckBox.Click += selectAllCheckBox_Click;
                        listView.Columns.Insert(entry.Key, checkHeader);
                        continue;
                    }
                    listView.SelectionMode = SelectionMode.None;
                    listView.CheckBoxes = false;
                    listView.CheckBoxSelectMode = false;
                }
                string title = DpiScaler.GetColumnHeaderText(entry.Value.Value);
                int width = 100;
                // Finds the Name column by comparing its display text with the localized
                // "INF_Name" text; read-only lists widen it to 240, and other lists indent its
                // title by three spaces instead.
                if (title == ML.GetText("INF_Name", title))
                {
                    if (categoryKind == CategoryKind.ReadOnlyList)
                    {
                        width = 240;
                    }
                    else
                    {
                        title = "   " + title;
                    }
                }
                GHeader.GHeaderItem header = new GHeader.GHeaderItem(title, width);
                header.MinimumSize = new Size(74, 0);
                listView.Columns.Insert(entry.Key, header);
            }
            // Read-only lists and smart playlists get no Status column; for the rest it is
            // appended after the mapped columns, past the range that listView_ColumnClick can look
            // up.
            if (categoryKind != CategoryKind.ReadOnlyList && categoryKind != CategoryKind.SmartPlaylist)
            {
                string statusTitle = DpiScaler.GetColumnHeaderText("Status");
                listView.Columns.Add(new GHeader.GHeaderItem(statusTitle, 120));
            }
            IsColumnsInitialized = true;
            // Applies the per-category widths right away instead of waiting for the next resize.
            ResizeColumns();
        }
        catch (Exception ex)
        {
            Logger.b("iTUnesResourcesListView Except :", ex);
        }
    }

    /// <summary>
    /// Chooses a base width table from the category and applies it to every column after column 0,
    /// adding the same extra pixels to each. HomeVideo reuses the movie table, and Playlist,
    /// SmartPlaylist and unlisted kinds reuse the music table.
    /// </summary>
    private void AdjustColumnWidths(int extra = 0)
    {
        for (int index = 1; index < listView.Columns.Count; index++)
        {
            switch (categoryKind)
            {
                case CategoryKind.Music:
                    ApplyColumnWidths(ColumnLayouts.MusicWidths, extra);
                    break;
                case CategoryKind.Movie:
                    ApplyColumnWidths(ColumnLayouts.MovieWidths, extra);
                    break;
                case CategoryKind.TvShow:
                    ApplyColumnWidths(ColumnLayouts.TvShowWidths, extra);
                    break;
                case CategoryKind.MusicFiles:
                    ApplyColumnWidths(ColumnLayouts.MusicFileWidths, extra);
                    break;
                case CategoryKind.HomeVideo:
                    ApplyColumnWidths(ColumnLayouts.MovieWidths, extra);
                    break;
                case CategoryKind.ITunesU:
                    ApplyColumnWidths(ColumnLayouts.ITunesUWidths, extra);
                    break;
                case CategoryKind.Podcast:
                    ApplyColumnWidths(ColumnLayouts.PodcastWidths, extra);
                    break;
                case CategoryKind.Playlist:
                    ApplyColumnWidths(ColumnLayouts.MusicWidths, extra);
                    break;
                case CategoryKind.SmartPlaylist:
                    ApplyColumnWidths(ColumnLayouts.MusicWidths, extra);
                    break;
                case CategoryKind.Audiobook:
                case CategoryKind.Books:
                    // Audiobook and Books do inline the same arithmetic as ApplyColumnWidths with
                    // the audiobook table.
                    int baseWidth = index - 1 < ColumnLayouts.AudiobookWidths.Length ? ColumnLayouts.AudiobookWidths[index - 1] : 120;
                    listView.Columns[index].Width = baseWidth * WUL.Forms.SkinUtils.PixelsPerInch / 96 + extra;
                    break;
                case CategoryKind.ReadOnlyList:
                    ApplyColumnWidths(ColumnLayouts.ReadOnlyListWidths, extra);
                    break;
                case CategoryKind.Recordings:
                    ApplyColumnWidths(ColumnLayouts.RecordingWidths, extra);
                    break;
                default:
                    ApplyColumnWidths(ColumnLayouts.MusicWidths, extra);
                    break;
            }
        }
    }

    /// <summary>
    /// Column i (from 1) takes widths[i-1], or 120 once the table runs out, scaled from 96 DPI and
    /// plus extra. Example: base 200 at 144 DPI with extra 48 gives 200*144/96 + 48 = 348. Column 0
    /// is never changed here.
    /// </summary>
    private void ApplyColumnWidths(int[] widths, int extra)
    {
        for (int index = 1; index < listView.Columns.Count; index++)
        {
            int baseWidth = index - 1 < widths.Length ? widths[index - 1] : 120;
            listView.Columns[index].Width = baseWidth * WUL.Forms.SkinUtils.PixelsPerInch / 96 + extra;
        }
    }

    /// <summary>
    /// Selects or clears every row to match the box; listView_SelectedIndexChanged then sets the
    /// box's final three-state display.
    /// </summary>
    private void selectAllCheckBox_Click(object sender, EventArgs e)
    {
        if (selectAllCheckBox.Checked)
        {
            listView.SelectAll();
            return;
        }
        listView.ClearSelected();
    }

    private void listView_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Full selection shows Checked, a partial one Indeterminate and none Unchecked.
        if (listView.SelectedItems.Count == listView.Items.Count)
        {
            selectAllCheckBox.CheckState = CheckState.Checked;
        }
        else if (listView.SelectedItems.Count > 0)
        {
            selectAllCheckBox.CheckState = CheckState.Indeterminate;
        }
        else
        {
            selectAllCheckBox.CheckState = CheckState.Unchecked;
        }
        // Publishes the focused item's ID only when it is a track row, but always publishes the
        // whole selection and refreshes the status bar.
        iTunesResourcesListItem item = listView.SelectedItem as iTunesResourcesListItem;
        if (item != null)
        {
            this.Publish<int>("SelectedIndexChanged", item.ID);
        }
        this.Publish<GCustomListBox.SelectedObjectCollection>("SelectedItemsChange", listView.SelectedItems);
        RefreshStatus();
    }

    /// <summary>
    /// The next four methods queue their work through SafeInvoke so callers on worker threads can
    /// update the list.
    /// </summary>
    public void RefreshStatus()
    {
        SafeInvoke(new MethodInvoker(UpdateStatusText));
    }

    internal void BeginListUpdate()
    {
        SafeInvoke(new MethodInvoker(DoBeginUpdate));
    }

    internal void EndListUpdate()
    {
        SafeInvoke(new MethodInvoker(DoEndUpdate));
    }

    internal void ScrollListToBottom()
    {
        SafeInvoke(new MethodInvoker(DoScrollToBottom));
    }

    /// <summary>
    /// Drops rows whose import status is Failed, Cancelled or Pending. Rows are gathered first and
    /// removed in a second pass so the collection is not changed during enumeration; EndUpdate sits
    /// in finally so a throw does not leave painting suspended.
    /// </summary>
    public void RemoveUnavailableItems()
    {
        listView.BeginUpdate();
        try
        {
            List<iTunesResourcesListItem> unavailable = new List<iTunesResourcesListItem>();
            foreach (iTunesResourcesListItem item in listView.Items)
            {
                if (item.ItemStatus == ImportStatus.Failed || item.ItemStatus == ImportStatus.Cancelled || item.ItemStatus == ImportStatus.Pending)
                {
                    unavailable.Add(item);
                }
            }
            foreach (iTunesResourcesListItem item in unavailable)
            {
                listView.Items.Remove(item);
            }
        }
        finally
        {
            listView.EndUpdate();
        }
    }

    /// <summary>
    /// Looks only at the selected rows and removes those whose TrackController reports no source,
    /// using the same two-pass, BeginUpdate/EndUpdate pattern.
    /// </summary>
    public void RemoveDetachedItems()
    {
        listView.BeginUpdate();
        try
        {
            List<iTunesResourcesListItem> detached = new List<iTunesResourcesListItem>();
            foreach (iTunesResourcesListItem item in listView.SelectedItems)
            {
                TrackController controller = item.Tag as TrackController;
                if (controller.GetSource() == null)
                {
                    detached.Add(item);
                }
            }
            foreach (iTunesResourcesListItem item in detached)
            {
                listView.Items.Remove(item);
            }
        }
        finally
        {
            listView.EndUpdate();
        }
    }

    public GPhotoView.GPhotoItemCollection PhotoItems()
    {
        return listView.Items;
    }

    public GCustomListBox.SelectedObjectCollection SelectedEntries()
    {
        return listView.SelectedItems;
    }

    /// <summary>
    /// Detail view shows the clickable header and select-all box with no padding; every other view
    /// hides both and pads the items by 12.
    /// </summary>
    private void listView_ViewChanged(object sender, EventArgs e)
    {
        if (listView.View == System.Windows.Forms.View.Details)
        {
            listView.HeaderStyle = ColumnHeaderStyle.Clickable;
            listView.Padding = new Padding(0);
            selectAllCheckBox.Visible = true;
            return;
        }
        listView.HeaderStyle = ColumnHeaderStyle.None;
        listView.Padding = new Padding(12);
        selectAllCheckBox.Visible = false;
    }

    public GCustomListBox.SelectedObjectCollection SelectedItems()
    {
        return listView.SelectedItems;
    }

    private void listView_KeyDown(object sender, KeyEventArgs e)
    {
        // With Ctrl held, only Ctrl+A acts; the early return also stops Ctrl+Delete from
        // requesting a delete.
        if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
        {
            if (e.KeyCode == Keys.A)
            {
                listView.SelectAll();
            }
            return;
        }
        // Delete needs a selection and is blocked for read-only lists and smart playlists,
        // matching the menu rules.
        if (e.KeyCode == Keys.Delete && listView.SelectedItems.Count > 0
            && categoryKind != CategoryKind.ReadOnlyList && categoryKind != CategoryKind.SmartPlaylist)
        {
            this.Publish<string>("DeleteSelectedItem", "");
        }
    }

    /// <summary>
    /// True when any media category provider of the device reports the requested category type.
    /// </summary>
    private bool SupportsCategory(Device3 sourceDevice, ZALRELIN.Device.MediaCategoryType mediaCategory)
    {
        foreach (MediaCategoryProvider provider in sourceDevice.q().GetMediaCategories())
        {
            if (provider.GetCategoryType() == mediaCategory)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rebuilds the menu state each time it opens. Items removed here are not added back later,
    /// only miAddToPlaylist is, so removals last for the life of the menu.
    /// </summary>
    private void contextMenu_Opening(object sender, CancelEventArgs e)
    {
        if (categoryKind == CategoryKind.ReadOnlyList)
        {
            return;
        }
        // Opening with nothing selected is cancelled, so no empty menu appears.
        if (listView.SelectedItem == null)
        {
            e.Cancel = true;
            return;
        }
        if (categoryKind == CategoryKind.SmartPlaylist)
        {
            contextMenu.Items.Remove(miDelete);
            contextMenu.Items.Remove(miEditID3);
        }
        if (CurrentPlaylist != null)
        {
            switch (CurrentPlaylist.GetKind())
            {
                case PlaylistKind.Library:
                    // In library playlists, tag editing stays only for media type 4.
                    if (CurrentPlaylist.GetMediaType() != 4)
                    {
                        contextMenu.Items.Remove(miEditID3);
                    }
                    break;
                case PlaylistKind.None:
                case PlaylistKind.Smart:
                case PlaylistKind.Folder:
                    contextMenu.Items.Remove(miDelete);
                    contextMenu.Items.Remove(miEditID3);
                    break;
                case PlaylistKind.User:
                    // Among user playlists, only the downloaded and recorded ones keep tag
                    // editing.
                    if (CurrentPlaylist.GetName() != MediaConstants.DownloadedLabel && CurrentPlaylist.GetName() != MediaConstants.RecordedLabel)
                    {
                        contextMenu.Items.Remove(miEditID3);
                    }
                    break;
            }
        }
        int selectedCount = listView.SelectedItems.Count;
        if (selectedCount <= 0)
        {
            miDelete.Enabled = false;
            miEditID3.Enabled = false;
            miLocation.Enabled = false;
            miItemInfo.Enabled = false;
            miAddToPlaylist.Enabled = false;
            miSearchMV.Enabled = false;
            DpiScaler.ScaleMenu(contextMenu);
            return;
        }
        // Single selection enables info, location and tag editing only if the item's status allows
        // transfer; YouTube search also needs the track controller to allow online search.
        // Multiple selection leaves only Delete.
        if (selectedCount == 1)
        {
            miDelete.Enabled = true;
            bool transferable = HasTransferableSelection();
            miItemInfo.Enabled = transferable;
            miLocation.Enabled = transferable;
            miEditID3.Enabled = transferable;
            miSearchMV.Enabled = CanSearchSelectedOnline() && HasTransferableSelection();
        }
        else
        {
            miDelete.Enabled = true;
            miEditID3.Enabled = false;
            miLocation.Enabled = false;
            miItemInfo.Enabled = false;
            miSearchMV.Enabled = false;
        }
        miAddToPlaylist.Enabled = HasTransferableSelection();
        miAddToPlaylist.DropDownItems.Clear();
        bool hasDevice = false;
        // Lists connected devices whose platform is known. Books and audiobooks go only to iOS or
        // IPodPlatformId devices, and an IPodPlatformId device is listed only if it supports the
        // category of the source playlist's media type. Each entry's Tag holds its Device3 for
        // OnAddToItemClick.
        foreach (Device3 device in DeviceManager.d())
        {
            if (device.a().c() == ZALRELIN.Device.DeviceConnectionStatus.Connected
                && device.c().x() != ZALRELIN.Device.MobilePlatformID.Unknown)
            {
                ZALRELIN.Device.MobilePlatformID platform = device.c().x();
                if ((categoryKind != CategoryKind.Books && categoryKind != CategoryKind.Audiobook)
                    || platform == ZALRELIN.Device.MobilePlatformID.iOS || (int)platform == IPodPlatformId)
                {
                    if ((int)platform != IPodPlatformId || SupportsCategory(device, MediaPathHelper.GetCategoryForType(sourcePlaylist.GetMediaType())))
                    {
                        ToolStripItem deviceItem = miAddToPlaylist.DropDownItems.Add(device.c().DisplayName, null, OnAddToItemClick);
                        deviceItem.Tag = device;
                        hasDevice = true;
                    }
                }
            }
        }
        // The device separator is added in advance and removed again below if no device was
        // listed.
        ToolStripSeparator deviceSeparator = new ToolStripSeparator();
        miAddToPlaylist.DropDownItems.Add(deviceSeparator);
        bool hasPlaylist = false;
        foreach (Playlist2 target in LibraryService.GetInstance().GetPlaylists())
        {
            // Offers user playlists other than the current one and other than those
            // ITunesMediaUtil treats as special; each Tag holds the Playlist2.
            if (target.GetKind() == PlaylistKind.User && !target.Equals(CurrentPlaylist) && !ITunesMediaUtil.IsSpecialPlaylist(target))
            {
                ToolStripItem playlistItem = miAddToPlaylist.DropDownItems.Add(target.GetName(), null, OnAddToItemClick);
                hasPlaylist = true;
                playlistItem.Tag = target;
            }
        }
        if (hasPlaylist)
        {
            miAddToPlaylist.DropDownItems.Add(new ToolStripSeparator());
        }
        // "Add New Playlist" is always the last entry.
        miAddToPlaylist.DropDownItems.Add(ML.GetText("INF_AddNewPlaylist", "Add New Playlist"), null, OnAddNewPlaylistClick);
        if (!hasDevice)
        {
            miAddToPlaylist.DropDownItems.Remove(deviceSeparator);
        }
        if (miAddToPlaylist.DropDownItems.Count <= 0)
        {
            contextMenu.Items.Remove(miAddToPlaylist);
        }
        else if (!contextMenu.Items.Contains(miAddToPlaylist))
        {
            contextMenu.Items.Add(miAddToPlaylist);
        }
        DpiScaler.ScaleMenu(contextMenu);
    }

    /// <summary>
    /// The clicked entry's Tag tells the targets apart: a Playlist2 goes out as
    /// AddToSelectedItemsPlaylist, a Device3 as AddToSelectedItemsDevice.
    /// </summary>
    private void OnAddToItemClick(object sender, EventArgs e)
    {
        ToolStripItem menuItem = sender as ToolStripItem;
        if (menuItem == null)
        {
            return;
        }
        Playlist2 target = menuItem.Tag as Playlist2;
        if (target != null)
        {
            this.Publish<Playlist2>("AddToSelectedItemsPlaylist", target);
            return;
        }
        Device3 device = menuItem.Tag as Device3;
        if (device != null)
        {
            // IPodPlatformId devices must have their media loaded first; if loading fails or the
            // dialog is closed without OK, nothing is published.
            if ((int)device.c().x() == IPodPlatformId && !EnsureIPodMediaLoaded(device))
            {
                Logger.b("iPod media Load faild.", ZALRELIN.Common.LogLevel.All);
                return;
            }
            this.Publish<Device3>("AddToSelectedItemsDevice", device);
        }
    }

    /// <summary>
    /// Returns at once when the device's connection state is already Loaded; otherwise shows a
    /// modal load form and reports success only on DialogResult.OK.
    /// </summary>
    private bool EnsureIPodMediaLoaded(Device3 sourceDevice)
    {
        if (((DeviceCapabilities)sourceDevice.q()).cu() == ConnectionState.Loaded)
        {
            return true;
        }
        iPodMediaLoadForm loadForm = new iPodMediaLoadForm();
        loadForm.LoadDevice(sourceDevice);
        return loadForm.ShowDialog() == DialogResult.OK;
    }

    private void OnAddNewPlaylistClick(object sender, EventArgs e)
    {
        // A null playlist, as when creation returns nothing, publishes nothing.
        Playlist2 newPlaylist = NewTunesGo.NewNavigate.MusicLibraryNavigateControl.Instance.CreatePlaylist();
        if (newPlaylist != null)
        {
            this.Publish<Playlist2>("AddToSelectedItemsPlaylist", newPlaylist);
        }
    }

    private void miDelete_Click(object sender, EventArgs e)
    {
        this.Publish<string>("DeleteSelectedItem", "");
    }

    private void miEditID3_Click(object sender, EventArgs e)
    {
        iTunesResourcesListItem item = listView.SelectedItem as iTunesResourcesListItem;
        if (item != null)
        {
            this.Publish<int>("FixMediaInfo", item.ID);
        }
    }

    private void miLocation_Click(object sender, EventArgs e)
    {
        iTunesResourcesListItem item = listView.SelectedItem as iTunesResourcesListItem;
        if (item != null)
        {
            this.Publish<int>("OpenFileLocation", item.ID);
        }
    }

    /// <summary>
    /// Always lets DragDropHelper finish its drop handling first. Drags that carry a DragContext
    /// (started inside the app) end there; only external file drops go on.
    /// </summary>
    private void listView_DragDrop(object sender, DragEventArgs e)
    {
        DragDropHelper.Drop(e.Data, Cursor.Position, e.Effect);
        DragContext context = (DragContext)e.Data.GetData(typeof(DragContext));
        if (context != null)
        {
            return;
        }
        string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
        if (files == null || files.Length <= 0)
        {
            return;
        }
        List<string> accepted = new List<string>();
        // Keeps only files whose extension fits this view's media category, and publishes
        // RequestAddFiles only when at least one is left.
        foreach (string file in files)
        {
            if (ITunesMediaUtil.MatchesMediaCategory(Path.GetExtension(file), ITunesMediaUtil.ToMediaCategoryType(categoryKind)))
            {
                accepted.Add(file);
            }
        }
        if (accepted.Count <= 0)
        {
            return;
        }
        this.Publish<string[]>("RequestAddFiles", accepted.ToArray());
    }

    private void listView_DragOver(object sender, DragEventArgs e)
    {
        DragDropHelper.DragOver(Cursor.Position, e.Effect);
    }

    /// <summary>
    /// Sets the drop effect: None for special playlists, in-app drags, drops with no files or with
    /// no file fitting the category, and Copy otherwise. DragDropHelper is notified in every case
    /// except the one with no fitting file, and dataObject is passed only for file drags.
    /// </summary>
    private void listView_DragEnter(object sender, DragEventArgs e)
    {
        DataObject dataObject = null;
        if (ITunesMediaUtil.IsSpecialPlaylist(CurrentPlaylist))
        {
            e.Effect = DragDropEffects.None;
        }
        else
        {
            DragContext context = (DragContext)e.Data.GetData(typeof(DragContext));
            if (context != null)
            {
                e.Effect = DragDropEffects.None;
            }
            else
            {
                dataObject = e.Data as DataObject;
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (files == null || files.Length <= 0)
                {
                    e.Effect = DragDropEffects.None;
                    DragDropHelper.DragEnter(NewTunesGo.TunesGoForm.Instance, dataObject, Cursor.Position, e.Effect);
                    return;
                }
                List<string> accepted = new List<string>();
                foreach (string file in files)
                {
                    if (ITunesMediaUtil.MatchesMediaCategory(Path.GetExtension(file), ITunesMediaUtil.ToMediaCategoryType(categoryKind)))
                    {
                        accepted.Add(file);
                    }
                }
                if (accepted.Count <= 0)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
                e.Effect = DragDropEffects.Copy;
            }
        }
        DragDropHelper.DragEnter(NewTunesGo.TunesGoForm.Instance, dataObject, Cursor.Position, e.Effect);
    }

    /// <summary>
    /// Only announces the start when there is a selection; what is dragged is left to subscribers.
    /// </summary>
    private void listView_DragStart(object sender, GControlEventArgs e)
    {
        if (listView.SelectedItems.Count > 0)
        {
            this.Publish<string>("DragStart", "");
        }
    }

    /// <summary>
    /// Starts playback from index within source. The extension comes either from a MediaFile2 or
    /// from a PathMediaSource path, and is matched case-insensitively as a substring of the audio
    /// extension list: a match goes to the audio player, anything else to the video form, which is
    /// shown and activated only if it reports playing.
    /// </summary>
    public void PlayMedia(IPlaybackSource source, int index, MediaItem2 mediaItem)
    {
        string extension = Path.GetExtension(mediaItem is MediaFile2 ? ((MediaFile2)mediaItem).bn() : ((iTunesResourcesListItem.PathMediaSource)mediaItem).GetPath());
        if (MediaExtensions.AudioExtensions.ToUpper().Contains(extension.ToUpper()))
        {
            AudioPlayControl audioPlayer = AudioPlayControl.GetInstance();
            audioPlayer.LoadPlaylist(source, index, null);
        }
        else
        {
            ZALRELIN.UI.MediaPlay.AVPlayForm videoPlayer = ZALRELIN.UI.MediaPlay.AVPlayForm.GetInstance();
            videoPlayer.LoadPlaylist(source, index, null);
            if (videoPlayer.IsPlaying)
            {
                videoPlayer.Show();
                videoPlayer.Activate();
            }
        }
        this.Publish<string>("PlaySelectItem", "");
    }

    /// <summary>
    /// Only an audio first item is handed to the audio player, with the whole list as its playlist;
    /// for any other first item nothing happens.
    /// </summary>
    internal void PlayFirstItem()
    {
        if (listView.Items.Count <= 0)
        {
            return;
        }
        ITrackListItem first = listView.Items[0] as ITrackListItem;
        string extension = Path.GetExtension(first.GetPath());
        if (MediaExtensions.AudioExtensions.ToUpper().Contains(extension.ToUpper()))
        {
            AudioPlayControl audioPlayer = AudioPlayControl.GetInstance();
            audioPlayer.SetPlaylist(new PlaylistItemsAdapter(listView.Items), 0, null);
        }
    }

    /// <summary>
    /// A single click outside the header on an audio track gives the audio player the whole list,
    /// positioned at the clicked index; clicks on the header or on non-audio items change nothing.
    /// </summary>
    private void listView_Click(object sender, EventArgs e)
    {
        HandledMouseEventArgs mouseArgs = e as HandledMouseEventArgs;
        if (mouseArgs == null)
        {
            return;
        }
        if (listView.Header.RenderBounds.Contains(mouseArgs.Location))
        {
            return;
        }
        ITrackListItem selected = listView.SelectedItem as ITrackListItem;
        try
        {
            if (selected == null)
            {
                return;
            }
            string extension = Path.GetExtension(selected.GetPath());
            if (MediaExtensions.AudioExtensions.ToUpper().Contains(extension.ToUpper()))
            {
                AudioPlayControl audioPlayer = AudioPlayControl.GetInstance();
                audioPlayer.SetPlaylist(new PlaylistItemsAdapter(listView.Items), listView.SelectedIndex, null);
            }
        }
        catch (Exception ex)
        {
            Logger.b("Play has exception" + ex.Message, ZALRELIN.Common.LogLevel.Error);
        }
    }

    private void listView_DoubleClick(object sender, EventArgs e)
    {
        HandledMouseEventArgs mouseArgs = e as HandledMouseEventArgs;
        if (mouseArgs == null)
        {
            return;
        }
        iTunesResourcesListItem item = listView.SelectedItem as iTunesResourcesListItem;
        if (item == null)
        {
            return;
        }
        // Rows still importing, or in any status other than the default or Completed, do not play
        // on double-click.
        if (item.ItemStatus != default(ImportStatus) && item.ItemStatus != ImportStatus.Completed)
        {
            return;
        }
        if (listView.Header.RenderBounds.Contains(mouseArgs.Location))
        {
            return;
        }
        ITrackListItem selected = listView.SelectedItem as ITrackListItem;
        try
        {
            if (selected == null)
            {
                return;
            }
            // Checks the file on disk before playing and warns the user when it is missing.
            if (File.Exists(selected.GetPath()))
            {
                PlayMedia(new PlaylistItemsAdapter(listView.Items), listView.SelectedIndex, selected.CreateMediaSource());
            }
            else
            {
                MessageBoxHelper.ShowWarning(this, ML.GetText("TransferErrorReason.FileNotExist", "File not exist"));
            }
        }
        catch (Exception ex)
        {
            Logger.b("Play has exception" + ex.Message, ZALRELIN.Common.LogLevel.Error);
        }
    }

    /// <summary>
    /// Asks ITunesMediaUtil.smethod_0 for files for this category and publishes them only when the
    /// result is not null.
    /// </summary>
    private void btnEmptyAddItem_Click(object sender, EventArgs e)
    {
        string[] files = ITunesMediaUtil.smethod_0(categoryKind);
        if (files != null)
        {
            this.Publish<string[]>("RequestAddFiles", files);
        }
    }

    /// <summary>
    /// Shows the empty panel whatever the item count; the Add Item button can be hidden here but is
    /// never shown again by this class.
    /// </summary>
    internal void ShowEmptyPanel(bool showAddButton)
    {
        SafeInvoke(new MethodInvoker(() =>
        {
            plEmpty.Visible = true;
            listView.Visible = false;
            if (!showAddButton)
            {
                btnEmptyAddItem.Visible = false;
            }
            plEmpty.BringToFront();
        }));
    }

    /// <summary>
    /// Like ShowEmptyPanel, but shows the empty panel only when the list has no items and otherwise
    /// switches to the list.
    /// </summary>
    public void ShowEmptyState(bool showAddButton)
    {
        SafeInvoke(new MethodInvoker(() =>
        {
            if (PhotoItems().Count <= 0)
            {
                plEmpty.Visible = true;
                listView.Visible = false;
                if (!showAddButton)
                {
                    btnEmptyAddItem.Visible = false;
                }
                plEmpty.BringToFront();
                return;
            }
            ShowListView();
        }));
    }

    internal void ShowListView()
    {
        SafeInvoke(new MethodInvoker(DoShowListView));
    }

    public Playlist2 CurrentPlaylist
    {
        get { return currentPlaylist; }
        set { currentPlaylist = value; }
    }

    /// <summary>
    /// Sorts by the clicked column. The current track is read before sorting so the audio player's
    /// index can follow it to its new row by ID afterwards.
    /// </summary>
    private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
    {
        ItunesTrack currentTrack = AudioPlayControl.GetInstance().GetCurrentFile();
        if (listView.Items.Count < 1)
        {
            return;
        }
        GHeader.GHeaderItem column = listView.Columns[e.Column];
        // Maps the header index to its definition through ColumnLayouts.smethod_0; clicks on
        // Status or IsSelected columns, or past the map, do not sort.
        Dictionary<int, KeyValuePair<string, string>> columns = ColumnLayouts.smethod_0(categoryKind);
        if (column.Index >= columns.Count)
        {
            return;
        }
        KeyValuePair<string, string> columnInfo = columns[column.Index];
        if (columnInfo.Value == "Status" || columnInfo.Value == "IsSelected")
        {
            return;
        }
        // Flips the single shared order: after Ascending on one column, clicking a different
        // column sorts it Descending.
        System.Windows.Forms.SortOrder order = lastSortOrder == System.Windows.Forms.SortOrder.Ascending
            ? System.Windows.Forms.SortOrder.Descending
            : System.Windows.Forms.SortOrder.Ascending;
        // Clears every header arrow so only the clicked column shows a direction.
        for (int index = 0; index < listView.Columns.Count; index++)
        {
            listView.Columns[index].SortDirection = System.Windows.Forms.SortOrder.None;
        }
        listView.Columns[e.Column].SortDirection = order;
        lastSortOrder = order;
        listView.Sort(new ColumnComparer(e.Column, order, columnInfo.Value));
        if (currentTrack == null)
        {
            return;
        }
        foreach (iTunesResourcesListItem item in listView.Items)
        {
            if (item.ID == currentTrack.GetId())
            {
                AudioPlayControl.GetInstance().SetCurrentIndex(listView.Items.IndexOf(item));
                break;
            }
        }
    }

    private void miItemInfo_Click(object sender, EventArgs e)
    {
        if (listView.SelectedItem != null)
        {
            this.Publish<GCustomListItem>("LookFileInfo", listView.SelectedItem);
        }
    }

    internal void SelectItemIndex(int index)
    {
        SafeInvoke(new MethodInvoker(() =>
        {
            listView.SelectedIndex = index;
            iTunesResourcesListItem item = listView.SelectedItem as iTunesResourcesListItem;
            if (item != null)
            {
                this.Publish<int>("FixMediaInfo", item.ID);
            }
        }));
    }

    /// <summary>
    /// Plays the given item from its own Index within the full list, after checking the file
    /// exists; errors are logged, not thrown.
    /// </summary>
    internal void PlayItem(iTunesResourcesListItem item)
    {
        SafeInvoke(new MethodInvoker(() =>
        {
            if (item == null)
            {
                return;
            }
            ITrackListItem playable = item;
            try
            {
                if (playable == null)
                {
                    return;
                }
                if (File.Exists(playable.GetPath()))
                {
                    PlayMedia(new PlaylistItemsAdapter(listView.Items), item.Index, playable.CreateMediaSource());
                }
                else
                {
                    MessageBoxHelper.ShowWarning(this, ML.GetText("TransferErrorReason.FileNotExist", "File not exist"));
                }
            }
            catch (Exception ex)
            {
                Logger.b("Play has exception" + ex.Message, ZALRELIN.Common.LogLevel.Error);
            }
        }));
    }

    /// <summary>
    /// The empty panel forwards drag events so drops on it act exactly like drops on the list.
    /// </summary>
    private void plEmpty_DragEnter(object sender, DragEventArgs e)
    {
        listView_DragEnter(sender, e);
    }

    private void plEmpty_DragDrop(object sender, DragEventArgs e)
    {
        listView_DragDrop(sender, e);
    }

    private void listView_DragLeave(object sender, EventArgs e)
    {
        DragDropHelper.DragLeave();
    }

    public System.Windows.Forms.View DisplayView()
    {
        return listView.View;
    }

    /// <summary>
    /// Opens the YouTube search only when the row's TrackController allows online search; rows
    /// without a controller do nothing.
    /// </summary>
    private void miSearchMV_Click(object sender, EventArgs e)
    {
        iTunesResourcesListItem item = listView.SelectedItem as iTunesResourcesListItem;
        if (item == null)
        {
            return;
        }
        TrackController controller = item.Tag as TrackController;
        if (controller == null)
        {
            return;
        }
        if (controller.CanSearchOnline())
        {
            controller.OpenYoutubeSearch();
        }
    }

    private bool CanSearchSelectedOnline()
    {
        iTunesResourcesListItem item = listView.SelectedItem as iTunesResourcesListItem;
        if (item == null)
        {
            return false;
        }
        TrackController controller = item.Tag as TrackController;
        if (controller == null)
        {
            return false;
        }
        return controller.CanSearchOnline();
    }

    /// <summary>
    /// True as soon as one selected row has the default, Completed or AlreadyExists status; an
    /// empty selection gives false.
    /// </summary>
    private bool HasTransferableSelection()
    {
        foreach (iTunesResourcesListItem item in listView.SelectedItems)
        {
            if (item.ItemStatus == default(ImportStatus) || item.ItemStatus == ImportStatus.Completed || item.ItemStatus == ImportStatus.AlreadyExists)
            {
                return true;
            }
        }
        return false;
    }

    private void listView_SizeChanged(object sender, EventArgs e)
    {
        ResizeColumns();
    }

    /// <summary>
    /// Shares the space beyond the DPI-scaled fixed width equally among the non-first columns.
    /// Example at 96 DPI: width 1180 with 6 columns gives extraWidth 240 and 240 / 5 = 48 pixels
    /// more per column.
    /// </summary>
    private void ResizeColumns()
    {
        if (listView.Columns.Count == 0)
        {
            return;
        }
        extraWidth = listView.Width - fixedColumnsWidth * WUL.Forms.SkinUtils.PixelsPerInch / 96;
        int perColumn = extraWidth / (listView.Columns.Count - 1);
        AdjustColumnWidths(perColumn);
    }

    internal void OnHostActivated()
    {
    }

    internal void OnHostDeactivated()
    {
    }

    /// <summary>
    /// Sums the file sizes of selected track rows. With a total above zero the text reads like
    /// "3/10 tracks selected, &lt;size&gt;"; otherwise only the total, such as "10 tracks", is
    /// shown.
    /// </summary>
    private void UpdateStatusText()
    {
        long selectedSize = 0L;
        foreach (object selected in listView.SelectedItems)
        {
            iTunesResourcesListItem item = selected as iTunesResourcesListItem;
            if (item != null)
            {
                selectedSize += item.ItemFileSize;
            }
        }
        string text = string.Format(ML.GetText("INF_iTunesListViewStatusBarTracks", "{0} tracks"), listView.Items.Count);
        if (selectedSize > 0L)
        {
            text = string.Format(ML.GetText("INF_iTunesListViewStatusBarSelectedTracks", "{0}/{1} tracks selected, {2}"), listView.SelectedItems.Count, listView.Items.Count, DpiScaler.FormatSize(selectedSize));
        }
        labInfo.Text = text;
    }

    private void DoBeginUpdate()
    {
        listView.BeginUpdate();
    }

    private void DoEndUpdate()
    {
        listView.EndUpdate();
    }

    private void DoScrollToBottom()
    {
        listView.ScrollToBottom();
    }

    /// <summary>
    /// Hides the empty panel and brings the list to front, since both fill the same area.
    /// </summary>
    private void DoShowListView()
    {
        plEmpty.Visible = false;
        listView.Visible = true;
        listView.BringToFront();
    }
}
