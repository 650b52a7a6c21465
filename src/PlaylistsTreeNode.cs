/*
 * Tree node for the playlists header. A panel holds an expand arrow, an icon and a label, and a
 * context menu offers "New Playlist", which raises newPlaylistClick with the node as sender. Each
 * mouse-up toggles expansion. Expanding selects the first child node, and selection, expand and
 * collapse changes recolour the label, background, arrow and icon through UpdateAppearance.
 * Hovering lights the background only while the node is unselected.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

[ToolboxItem(true)]
public class PlaylistsTreeNode : GCustomTreeNode
{
    private IContainer components;
    private GPanel backPanel;
    private GImage expandImage;
    private GLabel nameLabel;
    private GImage iconImage;
    private ContextMenuStrip menuContext;
    private EventHandler newPlaylistClick;
    /// <summary>
    /// Base name for the icon skin: UpdateAppearance appends "(1)" when selected and "(0)"
    /// otherwise, for example "imgNomalPlaylist2(1)".
    /// </summary>
    private string iconSkinName;

    public void AddNewPlaylistClick(EventHandler value)
    {
        EventHandler eventHandler = newPlaylistClick;
        EventHandler eventHandler2;
        do {
            eventHandler2 = eventHandler;
            EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
            eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref newPlaylistClick, value2, eventHandler2);
        } while(eventHandler != eventHandler2);
    }

    public void RemoveNewPlaylistClick(EventHandler value)
    {
        EventHandler eventHandler = newPlaylistClick;
        EventHandler eventHandler2;
        do {
            eventHandler2 = eventHandler;
            EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
            eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref newPlaylistClick, value2, eventHandler2);
        } while(eventHandler != eventHandler2);
    }

    protected override void Dispose(bool disposing)
    {
        if(disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The label text, colour and font set here are replaced in the constructor.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        backPanel = new GPanel();
        expandImage = new GImage();
        nameLabel = new GLabel();
        iconImage = new GImage();
        menuContext = new ContextMenuStrip(components);
        ((ISupportInitialize)expandImage).BeginInit();
        ((ISupportInitialize)iconImage).BeginInit();
        backPanel.SuspendLayout();
        SuspendLayout();
        backPanel.BackColor = Color.Transparent;
        backPanel.Dock = DockStyle.Fill;
        backPanel.GControls.Add(expandImage);
        backPanel.GControls.Add(nameLabel);
        backPanel.GControls.Add(iconImage);
        backPanel.Location = new Point(0, 4);
        backPanel.Name = "pnlBk";
        backPanel.Size = new Size(215, 26);
        backPanel.TabIndex = 11;
        expandImage.Cursor = Cursors.Hand;
        expandImage.Location = new Point(10, 3);
        expandImage.Name = "imgSpread";
        expandImage.Size = new Size(20, 18);
        expandImage.SkinName = "DeviceNode";
        expandImage.TabIndex = 13;
        nameLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
        nameLabel.AutoEllipsis = true;
        nameLabel.Font = new Font("Segoe UI", 13f, FontStyle.Bold, GraphicsUnit.Pixel);
        nameLabel.ForeColor = Color.FromArgb(81, 81, 81);
        nameLabel.Location = new Point(54, 4);
        nameLabel.Name = "labName";
        nameLabel.Size = new Size(132, 17);
        nameLabel.TabIndex = 12;
        nameLabel.Text = "Music";
        nameLabel.TextAlign = ContentAlignment.MiddleLeft;
        iconImage.Location = new Point(32, 3);
        iconImage.Name = "imgIcon";
        iconImage.Size = new Size(20, 18);
        iconImage.SkinName = "imgNomalPlaylist2";
        iconImage.TabIndex = 11;
        menuContext.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
        menuContext.Name = "MenuContext";
        menuContext.ShowImageMargin = false;
        menuContext.Size = new Size(36, 4);
        menuContext.Opening += new CancelEventHandler(menuContext_Opening);
        AutoScaleDimensions = new SizeF(96f, 96f);
        AutoScaleMode = AutoScaleMode.Dpi;
        ContextMenuStrip = menuContext;
        GControls.Add(backPanel);
        Name = "iTunesPlaylistsNode";
        Padding = new Padding(0, 4, 0, 4);
        Size = new Size(215, 34);
        ((ISupportInitialize)expandImage).EndInit();
        ((ISupportInitialize)iconImage).EndInit();
        backPanel.ResumeLayout(false);
        ResumeLayout(false);
    }

    public PlaylistsTreeNode()
        : base()
    {
        iconSkinName = "imgNomalPlaylist2";
        InitializeComponent();
        nameLabel.Text = ML.GetText("INF_Playlists", "Playlists");
        nameLabel.ForeColor = AppUtil.DarkTextColor;
        nameLabel.Font = AppUtil.BoldFont;
        // Must run after InitializeComponent, because menuContext is created there.
        BuildMenu();
    }

    private void BuildMenu()
    {
        ToolStripItem toolStripItem = menuContext.Items.Add(ML.GetText("INF_iTunesResNodeMenuTitleNewPlaylist", "New Playlist"));
        toolStripItem.Click += new EventHandler(OnNewPlaylistMenuClick);
    }

    private void OnNewPlaylistMenuClick(object sender, EventArgs e)
    {
        if(newPlaylistClick != null) {
            newPlaylistClick(this, e);
        }
    }

    protected override void OnClick(EventArgs e)
    {
        base.OnClick(e);
    }

    protected override void OnSelectedChanged(EventArgs e)
    {
        base.OnSelectedChanged(e);
        // While expanded, selection changes do not restyle the node; the expand and collapse
        // handlers do it instead.
        if(base.IsExpanded) {
            return;
        }
        UpdateAppearance();
    }

    private void UpdateAppearance()
    {
        if(IsSelected) {
            nameLabel.ForeColor = Color.FromArgb(83, 204, 23);
            backPanel.BackColor = Color.White;
        } else {
            nameLabel.ForeColor = Color.FromArgb(140, 140, 140);
            backPanel.BackColor = TreeView.BackColor;
        }

        if(IsExpanded) {
            // Arrow states: 0 collapsed and unselected, 1 collapsed and selected, 2 expanded and
            // selected, 3 expanded and unselected.
            expandImage.StateIndex = IsSelected ? 2 : 3;
        } else {
            expandImage.StateIndex = IsSelected ? 1 : 0;
        }

        iconImage.SkinName = IsSelected ? string.Format("{0}(1)", iconSkinName) : string.Format("{0}(0)", iconSkinName);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        // Fires for any mouse button, including the one that opens the context menu.
        IsExpanded = !IsExpanded;
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);
        // Leaving resets the background to Transparent, not to the TreeView colour that
        // UpdateAppearance uses.
        if(!IsSelected) {
            backPanel.BackColor = Color.White;
        }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        if(!IsSelected) {
            backPanel.BackColor = Color.Transparent;
        }
    }

    protected override void OnAfterExpand(EventArgs e)
    {
        base.OnAfterExpand(e);
        if(Nodes.Count > 0) {
            // When children exist, the selection moves to the first child before this node is
            // restyled.
            FirstNode.IsSelected = true;
        }
        UpdateAppearance();
    }

    protected override void OnAfterCollapse(EventArgs e)
    {
        base.OnAfterCollapse(e);
        UpdateAppearance();
    }

    private void menuContext_Opening(object sender, CancelEventArgs e)
    {
        // The menu is rescaled for the current DPI each time it opens.
        DpiScaler.ScaleMenu(menuContext);
    }
}
