/*
 * A playlist entry in a device navigation tree, drawn as a name label, an inline edit box, an icon
 * and a play-state image. The node holds the DevicePlaylist2 it shows, set through SetParentNode,
 * and the device list item that supplies the device. It creates a MediaShowPage on first use to
 * handle drops. A click on an already selected node, or the Rename menu item, starts an inline
 * rename. Pressing Enter or leaving the edit box commits it: the name is made unique among the
 * device's playlists, applied to the playlist, and for some entry statuses written to the device
 * inside a session. The remaining context-menu items pass their work to the device main page or to
 * the export event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using NewTunesGo.DeviceManagerUI;
using NewTunesGo.NewNavigate;
using NewTunesGo.Navigate;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

[ToolboxItem(true)]
public partial class PlaylistTreeNode2 : GCustomTreeNode
{
    /// <summary>
    /// ShowPauseState, ShowPlayingState and ShowPlayIcon set these two flags together, and none of
    /// those calls leaves both true.
    /// </summary>
    public bool isPlaying;
    public bool isPaused;
    private bool canEdit;
    private bool isHighlighted;
    private IContainer components;
    private int displayIndex;
    private int sortOrder;
    private GEdit nameEdit;
    private GImage iconImage;
    private GImage playImage;
    private GLabel nameLabel;
    private GPanel backPanel;
    /// <summary>
    /// The playlist shown by this node. When it is null, Delete is hidden, drags are passed
    /// through, and click or menu renaming does not start.
    /// </summary>
    private DevicePlaylist2 playlist;
    private MediaCategoryType mediaCategory;
    private MediaShowPage mediaShowPage;
    private MediaType mediaType;
    private readonly string deleteText;
    private readonly string newPlaylistText;
    private readonly string renameText;
    private readonly string exportText;
    private string skinName;
    private ToolStripMenuItem deleteMenuItem;
    private ToolStripMenuItem newPlaylistMenuItem;
    private ToolStripMenuItem exportMenuItem;
    private ToolStripMenuItem renameMenuItem;
    private View view;
    private ContextMenuStrip contextMenu;
    private DeviceListItem deviceListItem;
    private EventHandler exportRequested;

    /// <summary>
    /// InitializeComponent creates the label, images and edit box, so it must run before the lines
    /// after it. The menu texts are looked up once here, with English fallbacks.
    /// </summary>
    public PlaylistTreeNode2(DeviceListItem deviceListItem, string text, string skinName, string reserved)
    {
        this.mediaCategory = MediaCategoryType.MusicFolder;
        this.view = View.Details;
        this.canEdit = true;
        this.deleteText = ML.GetText("INF_Delete", "Delete");
        this.newPlaylistText = ML.GetText("INF_NewPlayList", "New playlist");
        this.renameText = ML.GetText("INF_ReName", "Rename");
        this.exportText = ML.GetText("INF_ExportToiTunes", "Export to iTunes");
        this.InitializeComponent();
        this.nameLabel.Text = text;
        // skinName is kept so OnSelectedChanged can build the selected and unselected icon
        // variants from it.
        this.iconImage.SkinName = this.skinName = skinName;
        this.deviceListItem = deviceListItem;
        this.nameLabel.ForeColor = AppUtil.DarkTextColor;
        this.nameLabel.Font = AppUtil.BoldFont;
    }

    /// <summary>
    /// Delete is shown only when a playlist is attached. The texts are reset on every opening, but
    /// the Rename text is not set here.
    /// </summary>
    private void contextMenu_Opening(object sender, CancelEventArgs e)
    {
        this.deleteMenuItem.Visible = !(this.playlist == null);
        this.deleteMenuItem.Text = this.deleteText;
        this.newPlaylistMenuItem.Text = this.newPlaylistText;
        this.exportMenuItem.Text = this.exportText;
    }

    /// <summary>
    /// newText is ignored. The edit box always starts from the label's current text, and the method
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

    private void PlaylistTreeNode2_DragDrop(object sender, DragEventArgs e)
    {
        // The node is selected before the drop is passed on, so the drop lands on this playlist's
        // page.
        base.IsSelected = true;
        this.GetMediaPage().MediaShowPage_DragDrop(sender, e);
    }

    private void PlaylistTreeNode2_DragEnter(object sender, DragEventArgs e)
    {
        // Playlists of System kind refuse every drop.
        if ((this.playlist != null) && (((PlaylistInfo) this.playlist).GetKind() == PlaylistKindCode.System))
        {
            e.Effect = DragDropEffects.None;
            return;
        }
        this.GetMediaPage().MediaShowPage_DragEnter(sender, e);
    }

    private void PlaylistTreeNode2_MouseEnter(object sender, EventArgs e)
    {
        if (!base.IsSelected)
        {
            this.backPanel.BackColor = Color.White;
        }
    }

    private void PlaylistTreeNode2_MouseLeave(object sender, EventArgs e)
    {
        if (!base.IsSelected)
        {
            this.backPanel.BackColor = Color.Transparent;
        }
    }

    /// <summary>
    /// Rename toggles only when all of these hold: a playlist is attached and is not System kind,
    /// the node was already selected, and the release is a left single click within 2 px of the
    /// drag start on both axes. A press at (10,5) and release at (11,6) differs by 1 and 1, so it
    /// qualifies. A release at (13,5) differs by 3 and is treated as a drag.
    /// </summary>
    protected override void OnMouseUpHandler(HandledMouseEventArgs handledMouseEventArgs_0)
    {
        base.OnMouseUpHandler(handledMouseEventArgs_0);
        Point dragStartLocation = base.DragStartLocation;
        if ((((this.GetParentNode() != null) && (((PlaylistInfo) this.GetParentNode()).GetKind() != PlaylistKindCode.System)) && (base.IsSelected && (handledMouseEventArgs_0.Button == MouseButtons.Left))) && ((handledMouseEventArgs_0.Clicks == 1) && ((Math.Abs((int) (handledMouseEventArgs_0.Location.X - dragStartLocation.X)) < 2) && (Math.Abs((int) (handledMouseEventArgs_0.Location.Y - dragStartLocation.Y)) < 2))))
        {
            if (base.IsEditing)
            {
                // Passes true, the value ITreeItem.EndEdit names isCancel.
                base.EndEdit(true);
            }
            else
            {
                this.BeginEdit(this.nameLabel.Text);
            }
        }
    }

    protected override void OnSelectedChanged(EventArgs eventArgs_0)
    {
        base.OnSelectedChanged(eventArgs_0);
        if (base.IsSelected)
        {
            // Selected and unselected states use different label colours, and the icon skin gets
            // the suffix "(1)" or "(0)". For a skinName of "List", the selected icon becomes
            // "List(1)".
            this.nameLabel.ForeColor = Color.FromArgb(0x23, 0xd7, 0x51);
            this.iconImage.SkinName = string.Format("{0}(1)", this.skinName);
            this.backPanel.BackColor = Color.WhiteSmoke;
        }
        else
        {
            this.nameLabel.ForeColor = Color.FromArgb(80, 80, 80);
            this.iconImage.SkinName = string.Format("{0}(0)", this.skinName);
            this.backPanel.BackColor = Color.Transparent;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void nameEdit_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter commits through the leave handler. A null EventArgs is enough because that handler
        // never reads it.
        if (e.KeyCode == Keys.Return)
        {
            this.nameEdit_Leave(sender, null);
        }
    }

    /// <summary>
    /// A new name is accepted only when it is non-empty and differs from the label ignoring case.
    /// Changing "Rock" to "rock" therefore counts as no change, and the label is reset from the
    /// playlist's d1().
    /// </summary>
    private void nameEdit_Leave(object sender, EventArgs e)
    {
        string text = this.nameEdit.Text;
        bool renamed = false;
        if (!string.IsNullOrEmpty(this.nameEdit.Text) && !string.Equals(this.nameEdit.Text, this.nameLabel.Text, StringComparison.InvariantCultureIgnoreCase))
        {
            text = this.MakeUniqueName(this.nameEdit.Text);
            ((IDeviceTransfer) this.GetParentNode()).b();
            // dt receives the unique name, not the typed one, and the call is bracketed by b()
            // before and c() after.
            this.GetParentNode().dt(text);
            this.nameLabel.Text = text;
            renamed = true;
            ((IDeviceTransfer) this.GetParentNode()).c();
        }
        else
        {
            this.nameLabel.Text = this.GetParentNode().d1();
        }
        // The device is written to only for these entry statuses; for a user-created entry, only
        // when a new name was applied above.
        if (((this.GetParentNode().i() == EntryStatus.HadDownload) || (this.playlist.i() == EntryStatus.IpodIPhoneMask)) || ((this.GetParentNode().i() == EntryStatus.UserCreated) && renamed))
        {
            // When q() is a DeviceSession, a() runs before d4, and DeviceSessionHelper.a runs in
            // the finally block, so it runs even if d4 throws.
            if (this.GetDevice().q() is DeviceSession)
            {
                ((DeviceSession) this.GetDevice().q()).a();
            }
            try
            {
                ((AsyncPlaylistHost) this.GetParentNode()).d4(null, null);
            }
            finally
            {
                if (this.GetDevice().q() is DeviceSession)
                {
                    DeviceSessionHelper.a((DeviceSession) this.GetDevice().q(), null, null);
                }
            }
        }
        // The label is restored and the edit box hidden on every path, whether or not the rename
        // was accepted.
        this.nameLabel.Visible = true;
        this.nameEdit.Visible = false;
    }

    /// <summary>
    /// Gathers the d1() names of every other playlist on the device, skipping the entry whose b()
    /// identity matches this node's playlist, so keeping its own name never counts as a clash.
    /// Android reads the collection from n(), iOS and Windows Phone from q(). The names and the
    /// "{0}{1}" format are then passed to DpiScaler.GetUniqueName.
    /// </summary>
    private string MakeUniqueName(string name)
    {
        List<string> forbiddens = new List<string>();
        PlaylistCollection playlists = null;
        switch (this.GetDevice().c().x())
        {
            case MobilePlatformID.Android:
                playlists = ((DeviceLibrary) this.GetDevice().n()).p();
                break;

            case MobilePlatformID.iOS:
            case MobilePlatformID.WindowsPhone:
                playlists = ((DeviceLibrary) this.GetDevice().q()).p();
                break;
        }
        foreach (DevicePlaylist2 item in playlists)
        {
            if (!((IItemIdentity) item).b().Equals(((IItemIdentity) this.GetParentNode()).b()))
            {
                forbiddens.Add(item.d1());
            }
        }
        return DpiScaler.GetUniqueName(name, forbiddens, "{0}{1}");
    }

    public void ShowPauseState()
    {
        this.isPaused = true;
        this.isPlaying = false;
        this.playImage.SkinName = "imgPause";
    }

    public void ShowPlayingState()
    {
        this.isPaused = false;
        this.isPlaying = true;
        this.playImage.SkinName = "imgPlayingAnimate";
    }

    public bool GetIsHighlighted()
    {
        return this.isHighlighted;
    }

    public MediaCategoryType GetCategoryType()
    {
        return this.mediaCategory;
    }

    public DeviceListItem GetDeviceItem()
    {
        return this.deviceListItem;
    }

    public void SetDisplayIndex(int index)
    {
        this.displayIndex = index;
    }

    public void SetView(View value)
    {
        this.view = value;
    }

    /// <summary>
    /// Uses the same compare-and-swap loop as the handler methods of DeviceResourceTreeNode.
    /// </summary>
    public void AddExportRequested(EventHandler value)
    {
        EventHandler handler2;
        EventHandler handler = this.exportRequested;
        do
        {
            handler2 = handler;
            EventHandler combined = (EventHandler) Delegate.Combine(handler2, value);
            handler = Interlocked.CompareExchange<EventHandler>(ref this.exportRequested, combined, handler2);
        }
        while (handler != handler2);
    }

    public void RemoveExportRequested(EventHandler value)
    {
        EventHandler handler2;
        EventHandler handler = this.exportRequested;
        do
        {
            handler2 = handler;
            EventHandler remaining = (EventHandler) Delegate.Remove(handler2, value);
            handler = Interlocked.CompareExchange<EventHandler>(ref this.exportRequested, remaining, handler2);
        }
        while (handler != handler2);
    }

    public void ShowPlayIcon(bool show)
    {
        // Showing the icon first asks TopNavigateControl to stop all playback, then narrows the
        // label and edit box to end at the image's left edge. Hiding widens them to the image's
        // right edge. With the label at Left 30 and the image spanning 150 to 170, the width
        // becomes 120 when shown and 140 when hidden.
        if (show)
        {
            if (TopNavigateControl.Instance != null)
            {
                TopNavigateControl.Instance.StopAllPlayback();
            }
            this.playImage.Visible = true;
            this.playImage.BringToFront();
            this.nameLabel.Width = this.nameEdit.Width = this.playImage.Left - this.nameLabel.Left;
        }
        else
        {
            this.playImage.Visible = false;
            this.nameLabel.Width = this.nameEdit.Width = this.playImage.Right - this.nameLabel.Left;
        }
        // Showing marks the node as playing. Hiding clears both flags.
        if (show)
        {
            this.isPlaying = true;
            this.isPaused = false;
        }
        else
        {
            this.isPlaying = false;
            this.isPaused = false;
        }
    }

    private void renameMenuItem_Click(object sender, EventArgs e)
    {
        // Rename from the menu is allowed for any attached playlist, including System kind, unlike
        // the click path in OnMouseUpHandler.
        if (this.GetParentNode() != null)
        {
            this.BeginEdit(this.Text);
        }
    }

    public void SetIsHighlighted(bool value)
    {
        this.isHighlighted = value;
    }

    public int GetSortOrder()
    {
        return this.sortOrder;
    }

    public void SetSortOrder(int value)
    {
        this.sortOrder = value;
    }

    public bool GetCanEdit()
    {
        return this.canEdit;
    }

    public void SetCanEdit(bool value)
    {
        this.canEdit = value;
    }

    public int GetDisplayIndex()
    {
        return this.displayIndex;
    }

    public DevicePlaylist2 GetParentNode()
    {
        return this.playlist;
    }

    public ZALRELIN.Device.MediaType GetMediaType()
    {
        return this.mediaType;
    }

    public Device3 GetDevice()
    {
        return this.deviceListItem.Device;
    }

    public void SetParentNode(DevicePlaylist2 value)
    {
        this.playlist = value;
    }

    public void SetMediaType(ZALRELIN.Device.MediaType value)
    {
        this.mediaType = value;
    }

    public void SetCategoryType(MediaCategoryType value)
    {
        this.mediaCategory = value;
    }

    private void deleteMenuItem_Click(object sender, EventArgs e)
    {
        // Delete passes this node to the device main page's method_17. New playlist calls
        // method_14 with no arguments.
        this.deviceListItem.DeviceMainPage.method_17(this);
    }

    private void newPlaylistMenuItem_Click(object sender, EventArgs e)
    {
        this.deviceListItem.DeviceMainPage.method_14();
    }

    private void exportMenuItem_Click(object sender, EventArgs e)
    {
        // Raises the handlers added through AddExportRequested. Nothing happens when none are
        // registered.
        if (this.exportRequested != null)
        {
            this.exportRequested(this, e);
        }
    }

    /// <summary>
    /// Text reads and writes the name label, so renameMenuItem_Click passes the label text to
    /// BeginEdit.
    /// </summary>
    public override string Text
    {
        get
        {
            return this.nameLabel.Text;
        }
        set
        {
            this.nameLabel.Text = value;
        }
    }

    /// <summary>
    /// The page is created on first call and reused after that. It receives this node and the
    /// device read from the list item at that moment.
    /// </summary>
    public MediaShowPage GetMediaPage()
    {
        if (this.mediaShowPage == null)
        {
            this.mediaShowPage = new MediaShowPage(this.GetDevice(), this);
        }
        return this.mediaShowPage;
    }

    public View GetView()
    {
        return this.view;
    }
}
