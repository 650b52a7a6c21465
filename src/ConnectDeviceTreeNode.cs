/*
 * A tree node carrying one bold label with the given text. It inserts itself into whichever owner
 * its constructor receives, either a tree view directly or a category node. It recolors the label
 * whenever its selection state changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

using NewTunesGo.Navigate;

[ToolboxItem(true)]
public class ConnectDeviceTreeNode : GCustomTreeNode
{
	// Methods
	public ConnectDeviceTreeNode(GCustomTreeView ownerTreeView, string text)
	{
		this.InitializeComponent();
		this.treeView = ownerTreeView;
		// AddToTree reads treeView, so it must be assigned first. Only this constructor sets
		// treeView; the category constructor leaves it null for AddToTree and RemoveFromTree.
		this.AddToTree();
		this.nameLabel.Text = text;
	}

	public ConnectDeviceTreeNode(CategoryNode ownerCategoryNode, string text)
	{
		this.InitializeComponent();
		this.categoryNode = ownerCategoryNode;
		this.AddToCategory();
		this.nameLabel.Text = text;
	}

	public void RemoveFromCategory()
	{
		this.categoryNode.Nodes.Remove(this);
	}

	public void RemoveFromTree()
	{
		this.treeView.Nodes.Remove(this);
	}

	public void AddToCategory()
	{
		this.categoryNode.Nodes.Add(this);
	}

	public void AddToTree()
	{
		this.treeView.Nodes.Add(this);
	}

	protected override void OnSelectedChanged(EventArgs e)
	{
		base.OnSelectedChanged(e);
		// A selected node uses RGB (83, 204, 23) and an unselected one RGB (115, 115, 115). Before
		// any change the label has Color.Gray from InitializeComponent.
		if (base.IsSelected)
		{
			this.nameLabel.ForeColor = Color.FromArgb(83, 204, 23);
			return;
		}
		this.nameLabel.ForeColor = Color.FromArgb(115, 115, 115);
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
		this.nameLabel = new GLabel();
		this.SuspendLayout();
		this.nameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.nameLabel.AutoEllipsis = true;
		this.nameLabel.AutoHeight = true;
		this.nameLabel.Font = new Font("Tahoma", 9f, FontStyle.Bold);
		this.nameLabel.ForeColor = Color.Gray;
		this.nameLabel.Location = new Point(27, 6);
		this.nameLabel.Name = "labName";
		this.nameLabel.Size = new Size(184, 14);
		this.nameLabel.TabIndex = 5;
		this.nameLabel.Text = "Connect your device";
		this.nameLabel.TextAlign = ContentAlignment.MiddleLeft;
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		base.GControls.Add(this.nameLabel);
		base.Name = "ConnectDeviceNode";
		base.Size = new Size(215, 26);
		this.ResumeLayout(false);
	}

	// Fields
	private GCustomTreeView treeView;
	private CategoryNode categoryNode;
	private IContainer components;
	private GLabel nameLabel;
}
