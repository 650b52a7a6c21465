using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

public partial class PlaylistTreeNode2
{
    /// <summary>
    /// One playlist or category row of a device: icon, name (edited in place), play state icon and
    /// the row's context menu.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.backPanel = new GPanel();
        this.iconImage = new GImage();
        this.nameLabel = new GLabel();
        this.nameEdit = new GEdit();
        this.playImage = new GImage();
        this.contextMenu = new ContextMenuStrip(this.components);
        this.newPlaylistMenuItem = new ToolStripMenuItem();
        this.renameMenuItem = new ToolStripMenuItem();
        this.deleteMenuItem = new ToolStripMenuItem();
        this.exportMenuItem = new ToolStripMenuItem();
        this.backPanel.SuspendLayout();
        this.contextMenu.SuspendLayout();
        base.SuspendLayout();
        this.iconImage.Location = new Point(30, 0);
        this.iconImage.Size = new Size(24, 26);
        this.iconImage.SizeMode = PictureBoxSizeMode.CenterImage;
        this.nameLabel.AutoEllipsis = true;
        this.nameLabel.Location = new Point(58, 6);
        this.nameLabel.Size = new Size(130, 15);
        this.nameLabel.TextAlign = ContentAlignment.MiddleLeft;
        this.nameEdit.Location = new Point(58, 3);
        this.nameEdit.Size = new Size(130, 20);
        this.nameEdit.Visible = false;
        this.nameEdit.KeyDown += new KeyEventHandler(this.nameEdit_KeyDown);
        this.nameEdit.Leave += new System.EventHandler(this.nameEdit_Leave);
        this.playImage.Location = new Point(190, 5);
        this.playImage.Size = new Size(16, 16);
        this.playImage.Visible = false;
        this.backPanel.Dock = DockStyle.Fill;
        this.backPanel.GControls.Add(this.iconImage);
        this.backPanel.GControls.Add(this.nameLabel);
        this.backPanel.GControls.Add(this.nameEdit);
        this.backPanel.GControls.Add(this.playImage);
        this.newPlaylistMenuItem.Click += new System.EventHandler(this.newPlaylistMenuItem_Click);
        this.renameMenuItem.Text = this.renameText;
        this.renameMenuItem.Click += new System.EventHandler(this.renameMenuItem_Click);
        this.deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
        this.exportMenuItem.Click += new System.EventHandler(this.exportMenuItem_Click);
        this.contextMenu.Items.AddRange(new ToolStripItem[] { this.newPlaylistMenuItem, this.renameMenuItem, this.deleteMenuItem, this.exportMenuItem });
        this.contextMenu.ShowImageMargin = false;
        this.contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu_Opening);
        base.AllowDrop = true;
        base.GControls.Add(this.backPanel);
        base.Name = "PlaylistTreeNode2";
        base.Size = new Size(215, 26);
        this.ContextMenuStrip = this.contextMenu;
        base.DragDrop += new DragEventHandler(this.PlaylistTreeNode2_DragDrop);
        base.DragEnter += new DragEventHandler(this.PlaylistTreeNode2_DragEnter);
        base.MouseEnter += new System.EventHandler(this.PlaylistTreeNode2_MouseEnter);
        base.MouseLeave += new System.EventHandler(this.PlaylistTreeNode2_MouseLeave);
        this.backPanel.ResumeLayout(false);
        this.contextMenu.ResumeLayout(false);
        base.ResumeLayout(false);
    }
}
