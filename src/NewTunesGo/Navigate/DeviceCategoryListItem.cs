/*
 * A skinned tree row for one category under a device: a name label, a right-aligned count label, a
 * category icon and an expand arrow that shows only once the row has child nodes. Selection,
 * expansion and focus changes all end in SetHighlight, which sets the icon and arrow state indexes
 * together. On selection the row passes the event to the nearest IClassTreeNode ancestor before
 * the base handling runs. The count is kept as label text, so the value read back through
 * ResCount2 is parsed from the string that the ResCount setter wrote.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using WUL.Ctrls;

namespace NewTunesGo.Navigate
{
	public class DeviceCategoryListItem : DeviceResourceTreeNode, ITreeItemSource
	{
		private System.ComponentModel.IContainer components;

		private GLabel labName;

		private GSkinLabel labCount;

		private GImage imgIcon;

		private GImage imgSpread;

		private Device3 device;

		public override string Text
		{
			get
			{
				return labName.Text;
			}
			set
			{
				labName.Text = value;
			}
		}

		/// <summary>
		/// Parses the count label's text, which starts as "0" and is otherwise the last value given
		/// to ResCount.
		/// </summary>
		int ITreeItemCounted.ResCount2()
		{
			return int.Parse(labCount.Text);
		}

		public int ResCount
		{
			set
			{
				labCount.Text = value.ToString();
			}
		}

		public string IconSkin
		{
			get
			{
				return imgIcon.SkinName;
			}
			set
			{
				imgIcon.SkinName = value;
			}
		}

		bool ITreeItem.IsSelected
		{
			get
			{
				return base.IsSelected;
			}
			set
			{
				base.IsSelected = value;
			}
		}

		bool ITreeItem.IsExpanded
		{
			get
			{
				return base.IsExpanded;
			}
			set
			{
				base.IsExpanded = value;
			}
		}

		bool ITreeItem.HasChildren
		{
			get
			{
				return base.HasChildren;
			}
			set
			{
				base.HasChildren = value;
			}
		}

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
			this.labName = new WUL.Ctrls.GLabel();
			this.labCount = new WUL.Ctrls.GSkinLabel();
			this.imgIcon = new WUL.Ctrls.GImage();
			this.imgSpread = new WUL.Ctrls.GImage();
			((System.ComponentModel.ISupportInitialize)this.imgIcon).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.imgSpread).BeginInit();
			base.SuspendLayout();
			this.labName.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.labName.AutoEllipsis = true;
			this.labName.Location = new System.Drawing.Point(94, 9);
			this.labName.Name = "labName";
			this.labName.Size = new System.Drawing.Size(84, 21);
			this.labName.TabIndex = 4;
			this.labName.Text = "Category";
			this.labName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labName.WordWrap = false;
			this.labCount.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.labCount.AutoSize = true;
			this.labCount.ForeColor = System.Drawing.Color.FromArgb(171, 172, 173);
			this.labCount.Location = new System.Drawing.Point(181, 13);
			this.labCount.MaximumSize = new System.Drawing.Size(52, 14);
			this.labCount.MinimumSize = new System.Drawing.Size(0, 14);
			this.labCount.Name = "labCount";
			this.labCount.Padding = new System.Windows.Forms.Padding(2, 0, 0, 1);
			this.labCount.Size = new System.Drawing.Size(15, 14);
			this.labCount.TabIndex = 3;
			this.labCount.Text = "0";
			this.labCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.labCount.SizeChanged += new System.EventHandler(labCount_SizeChanged);
			this.imgIcon.Location = new System.Drawing.Point(72, 11);
			this.imgIcon.Name = "imgIcon";
			this.imgIcon.Size = new System.Drawing.Size(18, 18);
			this.imgSpread.Location = new System.Drawing.Point(50, 9);
			this.imgSpread.Name = "imgSpread";
			this.imgSpread.Size = new System.Drawing.Size(22, 22);
			this.imgSpread.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.imgSpread.SkinName = "ClassNode";
			this.imgSpread.TabIndex = 6;
			this.imgSpread.Visible = false;
			this.imgSpread.MouseDown += new System.Windows.Forms.MouseEventHandler(imgSpread_MouseDown);
			base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			base.GControls.Add(this.labCount);
			base.GControls.Add(this.labName);
			base.GControls.Add(this.imgIcon);
			base.GControls.Add(this.imgSpread);
			base.Name = "DeviceCategoryListItem";
			base.Size = new System.Drawing.Size(198, 39);
			((System.ComponentModel.ISupportInitialize)this.imgIcon).EndInit();
			((System.ComponentModel.ISupportInitialize)this.imgSpread).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		public DeviceCategoryListItem(Device3 sourceDevice, string iconSkin)
			: this(sourceDevice, iconSkin, indent: false)
		{
		}

		public DeviceCategoryListItem(Device3 sourceDevice, string iconSkin, bool indent)
		{
			InitializeComponent();
			device = sourceDevice;
			imgIcon.SkinName = iconSkin;
			if (indent)
			{
				// AutoScaleDimensions is set to 96 in InitializeComponent, so num is 15: the icon
				// moves from x 72 to 87, and the name label moves from x 94 to 109 while its width
				// shrinks from 84 to 69, so its right edge stays where it was.
				int num = (int)(15f * base.AutoScaleDimensions.Width / 96f);
				imgIcon.Location = new Point(imgIcon.Location.X + num, imgIcon.Location.Y);
				labName.SetBounds(labName.Location.X + num, labName.Top, labName.Width - num, labName.Height);
			}
		}

		protected override void RaiseSelectionChanged(EventArgs e)
		{
			// Uses the parent as the class node; when there is none, or the parent is itself a
			// category row, it goes one level higher to the grandparent.
			IClassTreeNode classNode = ((ITreeItemSource)this).GetSource();
			if (classNode == null || base.ParentNode is ITreeItemSource)
			{
				classNode = (base.ParentNode.ParentNode as IClassTreeNode);
			}
			if (classNode != null)
			{
				classNode.OnRowSelected();
			}
			base.RaiseSelectionChanged(e);
		}

		protected override void OnBeforeLabelEdit(GCustomTreeNodeLabelEditEventArgs labelEditEventArgs)
		{
			base.OnBeforeLabelEdit(labelEditEventArgs);
			labName.Visible = false;
		}

		protected override void RaiseAfterLabelEdit(GCustomTreeNodeLabelEditEventArgs labelEditEventArgs)
		{
			base.RaiseAfterLabelEdit(labelEditEventArgs);
			labName.Visible = !labelEditEventArgs.CancelEdit;
		}

		protected override void InitLabelEditor(GTextBox editor)
		{
			base.InitLabelEditor(editor);
			// Centres the editor vertically on the name label; with a label height of 21 and an
			// editor height of 19, the editor's top is the label's top plus 1.
			editor.Location = new Point(labName.Left, labName.Top + (labName.Height - editor.Height) / 2);
			editor.AutoSize = false;
		}

		private void labCount_SizeChanged(object sender, EventArgs e)
		{
			// Runs only after the control is created; then the name label ends exactly where the
			// auto-sized count label begins, so a wider count shortens the name.
			if (base.Created)
			{
				labName.Width = labCount.Left - labName.Left;
			}
		}

		protected override void OnAfterCollapse(EventArgs e)
		{
			base.OnAfterCollapse(e);
			UpdateStateIcons();
		}

		protected override void OnAfterExpand(EventArgs e)
		{
			base.OnAfterExpand(e);
			UpdateStateIcons();
		}

		protected override void OnSelectedChanged(EventArgs e)
		{
			base.OnSelectedChanged(e);
			SetHighlight(base.IsSelected);
			if (base.IsSelected)
			{
				// When selected, both labels turn white; deselecting restores the original name
				// and count colours from InitializeComponent.
				labName.ForeColor = (labCount.ForeColor = Color.White);
			}
			else
			{
				labName.ForeColor = SystemColors.ControlText;
				labCount.ForeColor = Color.FromArgb(171, 172, 173);
			}
		}

		protected override void OnOwnerFocusChanged(GCustomTreeNodeStateChangedEventArgs stateChangedEventArgs)
		{
			base.OnOwnerFocusChanged(stateChangedEventArgs);
			GCustomTreeView treeView = base.TreeView;
			if (treeView != null)
			{
				SetHighlight(stateChangedEventArgs.NewState && treeView.Focused);
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			if (!base.IsSelected)
			{
				// Hover skin is applied only to unselected rows, so the selected look is never
				// overwritten on mouse enter or leave.
				base.BackgroundSkin = "NavigateNodeImg(1)";
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (!base.IsSelected)
			{
				base.BackgroundSkin = string.Empty;
			}
		}

		private void UpdateStateIcons()
		{
			GCustomTreeView treeView = base.TreeView;
			if (treeView != null)
			{
				SetHighlight(base.IsSelected && treeView.Focused);
			}
		}

		private void SetHighlight(bool highlighted)
		{
			// For a collapsed row the arrow uses states 1 and 0, like the icon; an expanded row
			// uses 2 when highlighted and 3 when not.
			imgIcon.StateIndex = (highlighted ? 1 : 0);
			if (!base.IsExpanded)
			{
				imgSpread.StateIndex = (highlighted ? 1 : 0);
			}
			else
			{
				imgSpread.StateIndex = (highlighted ? 2 : 3);
			}
		}

		protected override void OnNodeAdded(GCustomTreeNodeEventArgs e)
		{
			base.OnNodeAdded(e);
			// The expand arrow is visible exactly while the row has at least one child node.
			imgSpread.Visible = true;
		}

		protected override void OnNodeRemoved(GCustomTreeNodeEventArgs e)
		{
			base.OnNodeRemoved(e);
			imgSpread.Visible = (base.NodesCount > 0);
		}

		private void imgSpread_MouseDown(object sender, MouseEventArgs e)
		{
			// Only a single click toggles the row, and only if it has children; double clicks are
			// ignored here.
			if (e.Clicks == 1 && base.HasChildren)
			{
				base.IsExpanded = !base.IsExpanded;
				// When the toggle has just collapsed the row, the event is marked handled if its
				// arguments allow it.
				if (!base.IsExpanded && e is HandledMouseEventArgs)
				{
					((HandledMouseEventArgs)e).Handled = true;
				}
			}
		}

		IClassTreeNode ITreeItemSource.GetSource()
		{
			return base.ParentNode as IClassTreeNode;
		}
	}
}
