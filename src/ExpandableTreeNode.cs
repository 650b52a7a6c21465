/*
 * A tree-node row with a bold name label and a small expand button. The label's background turns
 * white while the node is hovered or selected and goes transparent otherwise. InitializeComponent
 * builds the layout, after which the constructor replaces the label's color and font with app-wide
 * values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

[ToolboxItem(true)]
public class ExpandableTreeNode : GCustomTreeNode, IEquatable<PlaylistTreeNode>
{
    private IContainer components;

    private GLabel nameLabel;

    private GButton expandButton;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        nameLabel = new GLabel();
        expandButton = new GButton();
        SuspendLayout();
        nameLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
        nameLabel.AutoEllipsis = true;
        nameLabel.AutoHeight = true;
        nameLabel.Dock = DockStyle.Fill;
        nameLabel.Font = new Font("Segoe UI", 13f, FontStyle.Bold, GraphicsUnit.Pixel);
        nameLabel.ForeColor = Color.FromArgb(140, 140, 140);
        nameLabel.Location = new Point(0, 4);
        nameLabel.Name = "labNameEx";
        nameLabel.Padding = new Padding(53, 0, 0, 0);
        nameLabel.Size = new Size(200, 26);
        nameLabel.TabIndex = 9;
        nameLabel.TextAlign = ContentAlignment.MiddleLeft;
        expandButton.BackgroundSkin = "";
        expandButton.GlyphSkin = "imgUnExpentex";
        expandButton.Location = new Point(89, 6);
        expandButton.Name = "btnUnExpend";
        expandButton.Size = new Size(22, 22);
        expandButton.UseSysBackground = false;
        base.AutoScaleDimensions = new SizeF(96f, 96f);
        base.AutoScaleMode = AutoScaleMode.Dpi;
        base.GControls.Add(nameLabel);
        base.GControls.Add(expandButton);
        base.Name = "iTunesResShrink";
        base.Padding = new Padding(0, 4, 0, 4);
        base.Size = new Size(200, 34);
        base.MouseEnter += new EventHandler(ExpandableTreeNode_MouseEnter);
        base.MouseLeave += new EventHandler(ExpandableTreeNode_MouseLeave);
        ResumeLayout(false);
    }

    public ExpandableTreeNode()
    {
        InitializeComponent();
        nameLabel.ForeColor = AppUtil.DarkTextColor;
        nameLabel.Font = AppUtil.BoldFont;
    }

    bool IEquatable<PlaylistTreeNode>.Equals(PlaylistTreeNode other)
    {
        // Equality rests only on the two nodes returning matching GetHashCode values.
        return GetHashCode() == other.GetHashCode();
    }

    protected override void OnSelectedChanged(EventArgs e)
    {
        base.OnSelectedChanged(e);
        if (base.IsSelected)
        {
            nameLabel.BackColor = Color.White;
        }
        else
        {
            nameLabel.BackColor = Color.Transparent;
        }
    }

    private void ExpandableTreeNode_MouseEnter(object sender, EventArgs e)
    {
        // Hover leaves a selected node untouched, since OnSelectedChanged already controls its
        // background.
        if (!base.IsSelected)
        {
            nameLabel.BackColor = Color.White;
        }
    }

    private void ExpandableTreeNode_MouseLeave(object sender, EventArgs e)
    {
        if (!base.IsSelected)
        {
            nameLabel.BackColor = Color.Transparent;
        }
    }
}
