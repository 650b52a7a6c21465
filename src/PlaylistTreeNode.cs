/*
 * A tree-view node control that shows one playlist as an icon, a name label, a count badge and a
 * playing indicator, and lets the user rename it inline, drop tracks or media onto it, or use its
 * context menu. The constructor picks an icon skin from the playlist's kind, and selection changes
 * switch that skin between "(0)" and "(1)" variants. The badge, the new-item marker and the
 * playing state each move sideBarImage relative to redImage and resize nameLabel to fill the space
 * left over. Equality and hashing use only PlaylistId. Delete and new-playlist requests are raised
 * as events for the owner, while renames are written back through LibraryService.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NewTunesGo;
using NewTunesGo.iTunesLibraryManager.Views;
using NewTunesGo.NewNavigate;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;
using Syromex.iTunes;

#region << PlaylistTreeNode >>

/// <summary>
/// Class PlaylistTreeNode, represents a playlist item in the actual user interface.
/// </summary>
[System.ComponentModel.ToolboxItem(true)]
public partial class PlaylistTreeNode : global::WUL.Ctrls.GCustomTreeNode, IEquatable<PlaylistTreeNode>
{
    #region constants, enumeration

    /// <summary>
    /// Designer component container; Dispose releases it only when it was created.
    /// </summary>
    private IContainer components;
    private GImage iconImage;
    private GLabel nameLabel;
    private GImage redImage;
    private ContextMenuStrip ctxMenu;
    private GLabel gLabelBadge;
    private GPanel gpanel1;
    private GImage sideBarImage;
    private GEdit nameEdit;
    private WUL.Ctrls.GImage toDeviceImageButton;
    private WUL.Ctrls.GImage gimageMore;
    /// <summary>
    /// Set once by the constructor; Equals, GetHashCode, the drag handlers and the menu logic all
    /// dereference it.
    /// </summary>
    private Playlist2 playlist;
    /// <summary>
    /// Base icon skin name; OnSelectedChanged appends "(0)" or "(1)" to it, so it must hold the
    /// name without a suffix.
    /// </summary>
    private string iconSkinName = "imgNomalPlaylist2";
    #endregion
    #region Fields

    /// <summary>
    /// Filled from GetRootNodeType in the constructor, or 0 when no playlist is given.
    /// </summary>
    public int ItemCount = 0;

    /// <summary>
    /// Raised only after the user answers Yes in Delete_Click; the actual deletion is left to
    /// subscribers.
    /// </summary>
    public event EventHandler DeleteConfirmed;

    public event EventHandler NewPlaylistRequested;

    /// <summary>
    /// Badge counter shown by ShowResourceCount; it is capped at 99 and reset to 0 when the badge
    /// is hidden.
    /// </summary>
    private int newCount = 0;

    /// <summary>
    /// Created hidden in AddSubMenuStrip and made visible by ctxMenu_Opening for deletable
    /// playlists.
    /// </summary>
    private ToolStripItem deleteScMenuItem;

    /// <summary>
    /// Kept together with IsPaused by PlayingVisible, SetPaused and SetPlaying; none of these
    /// setters leaves both true.
    /// </summary>
    public bool IsPlaying = false;

    public bool IsPaused = false;

    #endregion

    #region << protected override void Dispose( bool disposing ) >>

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    #region property Playlist

    /// <summary>
    /// Gets the playlist shown by this node.
    /// </summary>
    public Playlist2 Playlist
    {
        get
        {
            return playlist;
        }
    }
    #endregion

    #region public PlaylistTreeNode(Playlist2 rootNodeInfo, string text, string imageSkinName, string arrowImageSkinName)

    public PlaylistTreeNode(Playlist2 rootNodeInfo, string text, string imageSkinName, string arrowImageSkinName)
    {
        // Must run first, because every following line uses controls that InitializeComponent
        // creates.
        this.InitializeComponent();
        DpiScaler.ScaleMenu(ctxMenu);
        playlist = rootNodeInfo;
        ItemCount = (rootNodeInfo != null ? rootNodeInfo.GetRootNodeType() : 0);
        this.nameLabel.Text = text;
        this.nameLabel.ForeColor = AppUtil.DarkTextColor;
        this.nameLabel.Font = AppUtil.BoldFont;
        AddSubMenuStrip();
        // A skin name passed in by the caller is used unchanged; a kind-based default is chosen
        // only when none is given and a playlist exists.
        if (string.IsNullOrEmpty(imageSkinName) && rootNodeInfo != null)
        {
            // Kind is cast to a byte and matched against fixed codes, each mapped to a skin; for
            // example, 205 selects "imgMusicVideo2", the same skin as 47.
            switch ((byte)rootNodeInfo.Kind)
            {
                case 31:
                    imageSkinName = "imgTunesU2";
                    break;
                case 10:
                    imageSkinName = "imgPodCastType2";
                    break;
                case 2:
                    imageSkinName = "imgMoves2";
                    break;
                case 3:
                    imageSkinName = "imgTvShow2";
                    break;
                case 4:
                    imageSkinName = "imgMusic2";
                    break;
                case 58:
                    imageSkinName = "imgAudioBookType2";
                    break;
                case 47:
                case 205:
                    imageSkinName = "imgMusicVideo2";
                    break;

                case 48:
                    imageSkinName = "imgHomeVideos2";
                    break;

                default:
                    // Codes with no match fall back on the playlist kind: Genius and Smart
                    // playlists get the smart icon, and everything else gets the normal one.
                    if (rootNodeInfo.PlaylistKind == PlaylistKind.Genius || rootNodeInfo.PlaylistKind == PlaylistKind.Smart)
                    {
                        imageSkinName = "imgSmartPlaylist2";
                    }
                    else
                    {
                        imageSkinName = "imgNomalPlaylist2";
                    }
                    break;

            }
        }
        // The chosen name is stored as well, so that later selection changes can build its
        // suffixed variants.
        this.iconImage.SkinName = (iconSkinName = imageSkinName);
        this.redImage.SkinName = arrowImageSkinName;
    }
    #endregion

    #region public void ShowResourceCount(bool showResourceNumNote)

    /// <summary>
    /// Each call with true raises the count by one, so 100 such calls still display "99"; a call
    /// with false clears the count and hides the badge.
    /// </summary>
    public void ShowResourceCount(bool showResourceNumNote)
    {
        try
        {
            if (showResourceNumNote)
            {
                this.newCount++;
                if (this.newCount > 99)
                {
                    this.newCount = 99;
                }
                this.gLabelBadge.Text = this.newCount.ToString();
            }
            else
            {
                this.newCount = 0;
            }

            this.redImage.Visible = showResourceNumNote;
            this.gLabelBadge.Visible = showResourceNumNote;
            if (showResourceNumNote)
            {
                this.toDeviceImageButton.Visible = false;
                // With the badge shown, the playing indicator sits just left of redImage and the
                // label ends where it starts: with redImage.Left 200 and an indicator width of 16,
                // the indicator is at 184 and the label is 184 minus its Left wide.
                this.sideBarImage.Left = this.redImage.Left - this.sideBarImage.Width;
                this.nameLabel.Width = this.sideBarImage.Left - this.nameLabel.Left;
            }
            else
            {
                // Without the badge, the indicator takes redImage's own slot.
                this.sideBarImage.Left = this.redImage.Left;
                this.nameLabel.Width = this.sideBarImage.Left - this.nameLabel.Left;
            }
        }
        catch (Exception ex)
        {
            // Layout errors are logged and swallowed, so a caller never sees an exception from
            // here.
            Logger.b("iTunesResNode ShowResourceNumNote Except:", ex);
        }
    }
    #endregion

    #region public void ShowNewBadge(bool showResourceNewNote)

    public void ShowNewBadge(bool showResourceNewNote)
    {
        try
        {
            // True shows the device button and hides the count badge, while false only hides the
            // button and leaves the badge as it was; ShowResourceCount(true) in turn hides this
            // button.
            this.toDeviceImageButton.Visible = showResourceNewNote;
            if (showResourceNewNote)
            {
                this.redImage.Visible = false;
                this.gLabelBadge.Visible = false;
            }
        }
        catch (Exception ex)
        {
            Logger.b("iTunesResNode ShowResourceNewNote Except:", ex);
        }
    }
    #endregion

    #region public override int GetHashCode()
    public override int GetHashCode()
    {
        // Uses the same key as Equals, so nodes for the same PlaylistId collide in hash sets and
        // dictionaries.
        return this.playlist.PlaylistId.GetHashCode();
    }
    #endregion

    #region public override bool Equals(object object_0)
    public override bool Equals(object obj)
    {
        // Any object that is not a PlaylistTreeNode becomes null here and compares unequal.
        return ((IEquatable<PlaylistTreeNode>)this).Equals(obj as PlaylistTreeNode);
    }
    #endregion

    #region public bool Equals(PlaylistTreeNode other)
    bool IEquatable<PlaylistTreeNode>.Equals(PlaylistTreeNode other)
    {
        return other != null && other.playlist.PlaylistId == this.playlist.PlaylistId;
    }

    #endregion

    #region event PlaylistTreeNode DragEnter

    /// <summary>
    /// Handles the DragEnter event of the PlaylistTreeNode control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="DragEventArgs" /> instance containing the event data.</param>
    private void PlaylistTreeNode_DragEnter(object sender, DragEventArgs e)
    {
        // Special playlists refuse every drop and fall through to DragDropEffects.None at the end.
        if (!ITunesMediaUtil.IsSpecialPlaylist(this.playlist))
        {
            DragContext dragContext = (DragContext)e.Data.GetData(typeof(DragContext));
            if (dragContext != null)
            {
                DragSourceNode source = dragContext.Data as DragSourceNode;
                if (source != null)
                {
                    if (source.CategoryType != MediaCategoryType.None)
                    {
                        // A category drag is accepted when its category matches this playlist's
                        // media category, or when the playlist maps to no category at all.
                        CategoryKind mediaKind = ITunesMediaUtil.GetMediaKind(this.playlist);
                        MediaCategoryType categoryType = ITunesMediaUtil.ToMediaCategoryType(mediaKind);
                        if (source.CategoryType == categoryType || categoryType == MediaCategoryType.None)
                        {
                            e.Effect = DragDropEffects.Copy;
                            return;
                        }
                    }
                    else if (source.Tracks != null && source.Tracks.Count > 0)
                    {
                        e.Effect = DragDropEffects.Copy;
                        return;
                    }
                }
            }
        }
        e.Effect = DragDropEffects.None;
    }
    #endregion
    #region event PlaylistTreeNode DragDrop

    /// <summary>
    /// Handles the DragDrop event of the PlaylistTreeNode control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="DragEventArgs" /> instance containing the event data.</param>
    private void PlaylistTreeNode_DragDrop(object sender, DragEventArgs e)
    {
        // Relies on DragEnter having allowed a copy only for data that carries a DragContext.
        DragContext dragContext = (DragContext)e.Data.GetData(typeof(DragContext));
        DragSourceNode source = dragContext.Data as DragSourceNode;
        if (source == null)
        {
            return;
        }
        // Tracks take precedence: each track id is added to this playlist by its own call, and
        // Items are used only when Tracks is null.
        if (source.Tracks != null)
        {
            foreach (ItunesTrack track in source.Tracks)
            {
                LibraryService.AddPlaylistTrack(this.playlist, track.GetId());
            }
        }
        else if (source.Items != null && source.Items.Count > 0 && source.SourceNode != null)
        {
            ITunesMediaUtil.CopyMediaToLibrary(source.Items, source.CategoryType, source.SourceNode.Name, source.SourceNode, source.Options);
        }
        // The drop target then becomes the tree's selected node; the cast expects the node's
        // Parent to be a GCustomTreeView.
        PlaylistTreeNode treeNode = sender as PlaylistTreeNode;
        GCustomTreeView treeView = (GCustomTreeView)treeNode.Parent;
        treeView.SelectedNode = treeNode;
    }
    #endregion

    #region protected override void OnSelectedChanged(EventArgs eventArgs)

    /// <summary>
    /// Change some style when click(Selected) the node.
    /// </summary>
    /// <param name="eventArgs"></param>
    protected override void OnSelectedChanged(EventArgs eventArgs)
    {
        // The base call runs first so that IsSelected already reflects the new state before the
        // styling below reads it.
        base.OnSelectedChanged(eventArgs);
        if (base.IsSelected)
        {
            this.nameLabel.ForeColor = Color.FromArgb(35, 215, 81);
            // For example, an iconSkinName of "imgMusic2" becomes "imgMusic2(1)" while the node is
            // selected and "imgMusic2(0)" otherwise.
            this.iconImage.SkinName = string.Format("{0}(1)", this.iconSkinName);
            this.gpanel1.BackColor = Color.WhiteSmoke;
            return;
        }
        // When unselected, the panel blends back into the tree's own background.
        this.gpanel1.BackColor = base.TreeView.BackColor;
        this.nameLabel.ForeColor = Color.FromArgb(80, 80, 80);
        this.iconImage.SkinName = string.Format("{0}(0)", this.iconSkinName);
    }
    #endregion

    #region Context Menu Strip

    #region event ctxMenu_Opening

    /// <summary>
    /// Handles the Opening event of the context menu.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="CancelEventArgs" /> instance containing the event data.</param>
    private void ctxMenu_Opening(object sender, CancelEventArgs e)
    {
        // Delete is offered only for playlists whose kind is neither Library nor None and whose
        // name is neither of the two DRM labels.
        if (this.playlist.PlaylistKind != PlaylistKind.Library && this.playlist.PlaylistKind != PlaylistKind.None && this.playlist.PlaylistName != MediaConstants.DrmMusicLabel && this.playlist.PlaylistName != MediaConstants.DrmMusicFreeLabel)
        {
            this.deleteScMenuItem.Visible = true;
        }
        // The menu is rescaled on every opening, in addition to the scaling done in the
        // constructor.
        DpiScaler.ScaleMenu(ctxMenu);
    }
    #endregion

    #region method AddSubMenuStrip

    private void AddSubMenuStrip()
    {
        // ML.GetText takes a resource key together with the English text to fall back on.
        ToolStripItem newMenuItem = this.ctxMenu.Items.Add(ML.GetText("INF_iTunesResNodeMenuTitleNewPlaylist", "New Playlist"));
        newMenuItem.Click += this.AddNew_Click;
        this.deleteScMenuItem = this.ctxMenu.Items.Add(ML.GetText("INF_iTunesResNodeMenuTitleDelete", "Delete"));
        this.deleteScMenuItem.Click += this.Delete_Click;
        this.deleteScMenuItem.Visible = false;
    }
    #endregion

    #region event Delete_Click

    private void Delete_Click(object sender, EventArgs e)
    {
        string conformMsg = WUL.Localization.ML.GetText(MediaConstants.DeleteAllPlaylistsKey, MediaConstants.DeleteAllPlaylistsPrompt);
        // Modal Yes/No confirmation; any other answer, or having no subscriber, does nothing.
        DialogResult dResult = MessageBoxHelper.Show(this, conformMsg, WUL.Localization.ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        if (dResult == DialogResult.Yes && this.DeleteConfirmed != null)
        {
            this.DeleteConfirmed(this, e);
        }
    }
    #endregion

    private void AddNew_Click(object sender, EventArgs e)
    {
        if (this.NewPlaylistRequested != null)
        {
            // Only raises the request; creating the playlist is left to subscribers.
            this.NewPlaylistRequested(this, e);
        }
    }

    #endregion
    #region Overrides

    #region Text

    #region override string Text [ get; set; ]

    /// <summary>
    /// Get or sets text of the node.
    /// </summary>
    public override string Text
    {
        get
        {
            // Reads and writes only the label, so setting Text does not rename the playlist
            // itself.
            return this.nameLabel.Text;
        }
        set
        {
            this.nameLabel.Text = value;
        }
    }
    #endregion

    #region override void OnMouseUpHandler(System.Windows.Forms.HandledMouseEventArgs handledMouseEventArgs)
    protected override void OnMouseUpHandler(HandledMouseEventArgs handledMouseEventArgs)
    {
        base.OnMouseUpHandler(handledMouseEventArgs);
        Point dragStartLocation = base.DragStartLocation;

        // Applies only to a single left click on an already selected Normal playlist where the
        // pointer moved less than 2 px on each axis from DragStartLocation: a press at (10,10)
        // released at (11,11) qualifies, but a release at (12,10) does not.
        if (this.Playlist != null && this.Playlist.PlaylistKind == PlaylistKind.Normal
                              && base.IsSelected && handledMouseEventArgs.Button == MouseButtons.Left && handledMouseEventArgs.Clicks == 1 && Math.Abs(handledMouseEventArgs.Location.X - dragStartLocation.X) < 2 && Math.Abs(handledMouseEventArgs.Location.Y - dragStartLocation.Y) < 2)
        {

            // A second qualifying click while editing ends the edit instead of starting another.
            if (base.IsEditing)
            {
                base.EndEdit(true);
                return;
            }

            base.BeginEdit();
            return;

        }

    }
    #endregion
    #region override bool BeginEdit(string newText)

    /// <summary>
    /// newText is ignored; the editor always starts with the current label text, and the method
    /// always returns true.
    /// </summary>
    public override bool BeginEdit(string newText)
    {
        this.nameLabel.Visible = false;
        this.nameEdit.Text = this.nameLabel.Text;
        this.nameEdit.Visible = true;
        this.nameEdit.Focus();
        this.nameEdit.BringToFront();
        return true;
    }
    #endregion

    #region private void nameEdit_Leave(object sender, EventArgs e)
    private void nameEdit_Leave(object sender, EventArgs e)
    {
        string text = this.nameEdit.Text;
        // Commits only non-empty text that differs ignoring case, so changing "Rock" to "rock"
        // reverts to the stored name.
        if (!string.IsNullOrEmpty(this.nameEdit.Text) && !string.Equals(this.nameEdit.Text, this.nameLabel.Text, StringComparison.InvariantCultureIgnoreCase))
        {
            GLabel gLabel = this.nameLabel;
            // The trimmed text updates the playlist name and the label, and the playlist is then
            // passed to LibraryService.smethod_10.
            string text2 = this.nameEdit.Text.Trim();
            this.playlist.PlaylistName = text2;
            gLabel.Text = text2;
            LibraryService.smethod_10(this.playlist);
        }
        else
        {
            // Otherwise the label is restored from the playlist name, discarding the edit.
            this.nameLabel.Text = this.playlist.PlaylistName;
        }
        this.nameLabel.Visible = true;
        this.nameEdit.Visible = false;
    }
    #endregion

    #region private void nameEdit_KeyDown(object sender, KeyEventArgs e)

    private void nameEdit_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            // Enter commits through the same path as losing focus; passing null is harmless
            // because nameEdit_Leave reads neither argument.
            this.nameEdit_Leave(sender, null);
        }
    }
    #endregion

    #endregion

    #endregion

    #region mouse event

    #region event gpanel1_MouseEnter

    private void gpanel1_MouseEnter(object sender, EventArgs e)
    {
        // Hovering clears the panel's background skin and highlights it white, but leaves a
        // selected node's color alone.
        this.gpanel1.BackgroundSkin = "";
        if (!base.IsSelected)
        {
            this.gpanel1.BackColor = Color.White;
        }
    }
    #endregion

    #region event gpanel1_MouseLeave

    private void gpanel1_MouseLeave(object sender, EventArgs e)
    {
        if (!base.IsSelected)
        {
            // Leaving restores transparency only for unselected nodes, so the selection color
            // survives.
            this.gpanel1.BackColor = Color.Transparent;
        }
    }
    #endregion
    #endregion

    #region Playing Status
    /// <summary>
    /// Shows or hides the playing indicator of the node.
    /// </summary>
    public bool PlayingVisible
    {
        set
        {
            // Turning this on first stops all playback through TopNavigateControl, then places the
            // indicator beside or over redImage depending on whether the badge is visible.
            if (value)
            {
                if (TopNavigateControl.Instance != null)
                {
                    TopNavigateControl.Instance.StopAllPlayback();
                }
                if (this.redImage.Visible)
                {
                    this.sideBarImage.Left = this.redImage.Left - this.sideBarImage.Width;
                    this.nameLabel.Width = this.sideBarImage.Left - this.nameLabel.Left;
                }
                else
                {
                    this.sideBarImage.Left = this.redImage.Left;
                    this.nameLabel.Width = this.sideBarImage.Left - this.nameLabel.Left;
                }
                this.sideBarImage.Visible = true;
                this.IsPlaying = true;
                this.IsPaused = false;
                return;
            }
            this.IsPlaying = false;
            this.IsPaused = false;
            this.sideBarImage.Visible = false;
            // When hidden, the label stretches right up to redImage's left edge.
            this.nameLabel.Width = this.redImage.Left - this.nameLabel.Left;
        }
    }

    public void SetPaused()
    {
        this.IsPaused = true;
        this.IsPlaying = false;
        // Changes only the indicator skin; whether the indicator is visible is still governed by
        // PlayingVisible.
        this.sideBarImage.SkinName = "imgPause";
    }

    public void SetPlaying()
    {
        this.IsPaused = false;
        this.IsPlaying = true;
        this.sideBarImage.SkinName = "imgPlayingAnimate";
    }
    #endregion

    #region event nameLabel_Click

    private void nameLabel_Click(object sender, EventArgs e)
    {

    }
    #endregion

    #region public int IconOffset

    /// <summary>
    /// Each set moves the icon right and shrinks the label by value, so the offsets add up: setting
    /// 8 twice shifts the icon by 16 and narrows the label by 16.
    /// </summary>
    public int IconOffset
    {
        set
        {
            this.iconImage.Left = this.iconImage.Left + value;
            this.nameLabel.Width = (this.nameLabel.Width - value);
            // The label is then placed at the icon's right edge, and the editor is aligned to the
            // icon's left edge.
            this.nameLabel.Left = this.iconImage.Right;
            this.nameEdit.Left = this.iconImage.Left;
        }
    }
    #endregion

    #region private void gimageMore_Click(object sender, EventArgs e)
    private void gimageMore_Click(object sender, EventArgs e)
    {
        DataCollectLogger.LogEmptyEvent("Tree_AppleMusic");
        // Hosts a fill-docked search view in a modal popup centered over TunesGoForm.Instance,
        // marking the presenter busy before it is shown; the using block disposes the popup once
        // the dialog closes.
        using (PopupBoxForm popupBoxForm = new PopupBoxForm(""))
        {
            AppleMusicSearchPresenter presenter = new AppleMusicSearchPresenter(new AppleMusicModel(), new AppleMusicListView());
            ((GControl)presenter.GetView()).Dock = DockStyle.Fill;
            presenter.OnBusyChanged(true);
            popupBoxForm.StartPosition = FormStartPosition.CenterParent;
            ((GControl)presenter.GetView()).Dock = DockStyle.Fill;
            popupBoxForm.GControls.Add((GControl)presenter.GetView());
            popupBoxForm.ShowDialog(TunesGoForm.Instance);
        }
    }
    #endregion
}

#endregion
