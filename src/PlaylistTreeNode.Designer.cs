// The designer half of PlaylistTreeNode: icon, name (and its edit box), badge and buttons in one row.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

public partial class PlaylistTreeNode
{
    private void InitializeComponent()
    {
        this.components = new Container();
        this.gpanel1 = new GPanel();
        this.iconImage = new GImage();
        this.nameLabel = new GLabel();
        this.nameEdit = new GEdit();
        this.sideBarImage = new GImage();
        this.toDeviceImageButton = new GImage();
        this.gimageMore = new GImage();
        this.redImage = new GImage();
        this.gLabelBadge = new GLabel();
        this.ctxMenu = new ContextMenuStrip(this.components);
        this.Height = 32;
        this.gpanel1.Dock = DockStyle.Fill;
        this.iconImage.SetBounds(12, 6, 20, 20);
        this.nameLabel.SetBounds(36, 0, 150, 32);
        this.nameLabel.TextAlign = ContentAlignment.MiddleLeft;
        this.nameEdit.SetBounds(36, 6, 150, 20);
        this.nameEdit.Visible = false;
        this.redImage.SetBounds(214, 8, 24, 16);
        this.redImage.Visible = false;
        this.gLabelBadge.SetBounds(214, 8, 24, 16);
        this.gLabelBadge.TextAlign = ContentAlignment.MiddleCenter;
        this.gLabelBadge.Visible = false;
        this.sideBarImage.SetBounds(190, 8, 16, 16);
        this.toDeviceImageButton.SetBounds(190, 8, 16, 16);
        this.toDeviceImageButton.Visible = false;
        this.gimageMore.SetBounds(190, 8, 16, 16);
        this.gimageMore.Visible = false;
        this.gpanel1.Controls.AddRange(new Control[] { this.gLabelBadge, this.redImage, this.sideBarImage, this.toDeviceImageButton, this.gimageMore, this.nameEdit, this.nameLabel, this.iconImage });
        this.Controls.Add(this.gpanel1);
        this.ContextMenuStrip = this.ctxMenu;
        this.AllowDrop = true;
        this.gpanel1.MouseEnter += this.gpanel1_MouseEnter;
        this.gpanel1.MouseLeave += this.gpanel1_MouseLeave;
        this.nameLabel.Click += this.nameLabel_Click;
        this.gimageMore.Click += this.gimageMore_Click;
        this.nameEdit.Leave += this.nameEdit_Leave;
        this.nameEdit.KeyDown += this.nameEdit_KeyDown;
        this.ctxMenu.Opening += this.ctxMenu_Opening;
        this.DragEnter += this.PlaylistTreeNode_DragEnter;
        this.DragDrop += this.PlaylistTreeNode_DragDrop;
    }
}
