// Stand-in for the WUL UI library: GCustomTreeView and GCustomTreeNode, a tree of node controls that expand, collapse, select and edit their labels.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    public class GCustomTreeNodeEventArgs : EventArgs
    {
        public GCustomTreeNodeEventArgs(GCustomTreeNode node)
        {
            Node = node;
        }

        public GCustomTreeNode Node { get; }
    }

    public class GCustomTreeNodeStateChangedEventArgs : EventArgs
    {
        public GCustomTreeNodeStateChangedEventArgs(bool newState)
        {
            NewState = newState;
        }

        public bool NewState { get; }
    }

    public class GCustomTreeNodeLabelEditEventArgs : EventArgs
    {
        public GCustomTreeNodeLabelEditEventArgs(GCustomTreeNode node, string label)
        {
            Node = node;
            Label = label;
        }

        public GCustomTreeNode Node { get; }

        /// <summary>The new text; null when the edit was cancelled.</summary>
        public string Label { get; set; }

        public bool CancelEdit { get; set; }
    }

    public delegate void GCustomTreeNodeLabelEditEventHandler(object sender, GCustomTreeNodeLabelEditEventArgs e);

    /// <summary>The child nodes of a tree or of a node.</summary>
    public class GCustomTreeNodeCollection : Collection<GCustomTreeNode>
    {
        private readonly GCustomTreeView tree;
        private readonly GCustomTreeNode parent;

        internal GCustomTreeNodeCollection(GCustomTreeView tree, GCustomTreeNode parent)
        {
            this.tree = tree;
            this.parent = parent;
        }

        internal GCustomTreeView TreeView => parent != null ? parent.TreeView : tree;

        protected override void InsertItem(int index, GCustomTreeNode node)
        {
            base.InsertItem(index, node);
            node.ParentNode = parent;
            TreeView?.Attach(node);
            parent?.NodeAdded(node);
            TreeView?.LayoutNodes();
        }

        protected override void RemoveItem(int index)
        {
            GCustomTreeNode node = this[index];
            base.RemoveItem(index);
            Detach(node);
            TreeView?.LayoutNodes();
        }

        protected override void ClearItems()
        {
            GCustomTreeNode[] nodes = new GCustomTreeNode[Count];
            CopyTo(nodes, 0);
            base.ClearItems();
            foreach (GCustomTreeNode node in nodes)
            {
                Detach(node);
            }
            TreeView?.LayoutNodes();
        }

        private void Detach(GCustomTreeNode node)
        {
            TreeView?.Detach(node);
            node.ParentNode = null;
            parent?.NodeRemoved(node);
        }
    }

    /// <summary>Shows its nodes one under another, each level indented, the children of collapsed nodes hidden.</summary>
    public class GCustomTreeView : GScrollableControl
    {
        private GCustomTreeNode selectedNode;
        private int updateCount;

        public GCustomTreeView()
        {
            Nodes = new GCustomTreeNodeCollection(this, null);
            AutoScroll = true;
            SetStyle(ControlStyles.Selectable, true);
        }

        [Browsable(false)]
        public GCustomTreeNodeCollection Nodes { get; }

        [Browsable(false)]
        public GCustomTreeNode SelectedNode
        {
            get => selectedNode;
            set
            {
                if (value == selectedNode)
                {
                    return;
                }
                GCustomTreeNode old = selectedNode;
                selectedNode = value;
                old?.SelectionChanged();
                value?.SelectionChanged();
            }
        }

        /// <summary>Height of a node row (0: each node keeps its own height).</summary>
        public int ItemHeight { get; set; }

        /// <summary>How far each level is indented.</summary>
        public int Indent { get; set; } = 16;

        public bool ShowLines { get; set; }

        public bool ShowRootLines { get; set; }

        public bool FullRowSelect { get; set; } = true;

        public bool HorizontalScrollbar { get; set; }

        public Color HighlightBackColor { get; set; } = SystemColors.Highlight;

        public Color HighlightForeColor { get; set; } = SystemColors.HighlightText;

        public Color HighlightNoFocusBackColor { get; set; } = SystemColors.ControlLight;

        public Color HotlightBackColor { get; set; } = Color.Empty;

        public Color HotlightForeColor { get; set; } = Color.Empty;

        public override bool Focused => ContainsFocus;

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            EndUpdate(true);
        }

        /// <summary>Ends one BeginUpdate; after the last one the nodes are laid out again (and repainted if redraw).</summary>
        public void EndUpdate(bool redraw)
        {
            if (updateCount > 0 && --updateCount == 0)
            {
                LayoutNodes();
                if (redraw)
                {
                    Invalidate(true);
                }
            }
        }

        internal void Attach(GCustomTreeNode node)
        {
            Controls.Add(node);
            foreach (GCustomTreeNode child in node.Nodes)
            {
                Attach(child);
            }
        }

        internal void Detach(GCustomTreeNode node)
        {
            foreach (GCustomTreeNode child in node.Nodes)
            {
                Detach(child);
            }
            if (node == selectedNode)
            {
                SelectedNode = null;
            }
            Controls.Remove(node);
        }

        /// <summary>Places the shown nodes one under another.</summary>
        internal void LayoutNodes()
        {
            if (updateCount > 0 || IsDisposed)
            {
                return;
            }
            SuspendLayout();
            int y = AutoScrollPosition.Y;
            foreach (GCustomTreeNode node in Nodes)
            {
                y = Place(node, 0, y, true);
            }
            // Mono's client size takes the scroll bars in: nodes that need the vertical bar are as wide as what it leaves.
            if (y - AutoScrollPosition.Y > ClientSize.Height)
            {
                foreach (Control node in Controls)
                {
                    node.Width -= SystemInformation.VerticalScrollBarWidth;
                }
            }
            ResumeLayout(false);
            // Mono works the scroll range out from where the nodes stand, so it is set once they are placed.
            AutoScrollMinSize = new Size(0, y - AutoScrollPosition.Y);
        }

        private int Place(GCustomTreeNode node, int level, int y, bool shown)
        {
            node.Visible = shown;
            if (shown)
            {
                int height = ItemHeight > 0 ? ItemHeight : node.Height;
                int left = level * Indent;
                node.SetBounds(FullRowSelect ? 0 : left, y, FullRowSelect ? ClientSize.Width : ClientSize.Width - left, height);
                node.Padding = new Padding(FullRowSelect ? left : 0, node.Padding.Top, node.Padding.Right, node.Padding.Bottom);
                y += height;
            }
            foreach (GCustomTreeNode child in node.Nodes)
            {
                y = Place(child, level + 1, y, shown && node.IsExpanded);
            }
            return y;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutNodes();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            selectedNode?.OwnerFocusChanged();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            selectedNode?.OwnerFocusChanged();
        }
    }

    /// <summary>A node of a GCustomTreeView: a control with child nodes that shows them while expanded.</summary>
    public class GCustomTreeNode : GScrollableControl
    {
        private bool expanded;
        private bool hasChildren;
        private GTextBox editor;

        public GCustomTreeNode()
        {
            Nodes = new GCustomTreeNodeCollection(null, this);
            SetStyle(ControlStyles.Selectable, false);
            // A click on the node's own parts (icon, name) is the node's click: raised below.
            SetStyle(ControlStyles.StandardClick, false);
        }

        [Browsable(false)]
        public GCustomTreeNodeCollection Nodes { get; }

        [Browsable(false)]
        public int NodesCount => Nodes.Count;

        [Browsable(false)]
        public GCustomTreeNode FirstNode => Nodes.Count > 0 ? Nodes[0] : null;

        [Browsable(false)]
        public GCustomTreeNode ParentNode { get; internal set; }

        [Browsable(false)]
        public GCustomTreeView TreeView => ParentNode != null ? ParentNode.TreeView : base.Parent as GCustomTreeView;

        /// <summary>Whether the node shows as having children, even before they are added.</summary>
        public new bool HasChildren
        {
            get => hasChildren || Nodes.Count > 0;
            set => hasChildren = value;
        }

        public bool IsExpanded
        {
            get => expanded;
            set
            {
                if (value == expanded)
                {
                    return;
                }
                expanded = value;
                TreeView?.LayoutNodes();
                if (value)
                {
                    OnAfterExpand(EventArgs.Empty);
                }
                else
                {
                    OnAfterCollapse(EventArgs.Empty);
                }
            }
        }

        public bool IsSelected
        {
            get => TreeView != null && TreeView.SelectedNode == this;
            set
            {
                GCustomTreeView tree = TreeView;
                if (tree != null)
                {
                    if (value)
                    {
                        tree.SelectedNode = this;
                    }
                    else if (tree.SelectedNode == this)
                    {
                        tree.SelectedNode = null;
                    }
                }
            }
        }

        [Browsable(false)]
        public bool IsEditing => editor != null;

        /// <summary>Whether the node lies under this one.</summary>
        public bool IsDescendant(GCustomTreeNode node)
        {
            for (GCustomTreeNode parent = node?.ParentNode; parent != null; parent = parent.ParentNode)
            {
                if (parent == this)
                {
                    return true;
                }
            }
            return false;
        }

        public void Remove()
        {
            if (ParentNode != null)
            {
                ParentNode.Nodes.Remove(this);
            }
            else
            {
                TreeView?.Nodes.Remove(this);
            }
        }

        public void EnsureVisible()
        {
            for (GCustomTreeNode parent = ParentNode; parent != null; parent = parent.ParentNode)
            {
                parent.IsExpanded = true;
            }
            TreeView?.ScrollControlIntoView(this);
        }

        internal void SelectionChanged()
        {
            UpdateColors();
            OnSelectedChanged(EventArgs.Empty);
        }

        internal void OwnerFocusChanged()
        {
            UpdateColors();
            OnOwnerFocusChanged(new GCustomTreeNodeStateChangedEventArgs(TreeView != null && TreeView.Focused));
        }

        internal void NodeAdded(GCustomTreeNode node)
        {
            OnNodeAdded(new GCustomTreeNodeEventArgs(node));
        }

        internal void NodeRemoved(GCustomTreeNode node)
        {
            OnNodeRemoved(new GCustomTreeNodeEventArgs(node));
        }

        protected virtual void OnSelectedChanged(EventArgs e)
        {
        }

        protected virtual void OnOwnerFocusChanged(GCustomTreeNodeStateChangedEventArgs e)
        {
        }

        protected virtual void OnAfterExpand(EventArgs e)
        {
        }

        protected virtual void OnAfterCollapse(EventArgs e)
        {
        }

        protected virtual void OnNodeAdded(GCustomTreeNodeEventArgs e)
        {
        }

        protected virtual void OnNodeRemoved(GCustomTreeNodeEventArgs e)
        {
        }

        protected override void OnMouseDownHandler(HandledMouseEventArgs e)
        {
            base.OnMouseDownHandler(e);
            TreeView?.Focus();
            if (e.Button == MouseButtons.Right)
            {
                IsSelected = true;
            }
        }

        /// <summary>A left click selects the node once its mouse-up handlers have run, so that they see whether it was selected before (a click on the selected node renames it).</summary>
        protected override void OnMouseUpHandler(HandledMouseEventArgs e)
        {
            base.OnMouseUpHandler(e);
            if (e.Button == MouseButtons.Left)
            {
                TreeView?.BeginInvoke((Action)(() => IsSelected = true));
            }
            if (e.Button == MouseButtons.Left && !e.Handled && ClientRectangle.Contains(e.Location))
            {
                e.Handled = true;
                OnClick(e);
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            IsExpanded = !IsExpanded;
        }

        /// <summary>Starts editing the node's text.</summary>
        public void BeginEdit()
        {
            BeginEdit(Text);
        }

        /// <summary>Opens a text box over the node with the text; false when an edit is already open.</summary>
        public virtual bool BeginEdit(string newText)
        {
            if (editor != null)
            {
                return false;
            }
            GCustomTreeNodeLabelEditEventArgs args = new GCustomTreeNodeLabelEditEventArgs(this, newText);
            OnBeforeLabelEdit(args);
            if (args.CancelEdit)
            {
                return false;
            }
            editor = new GTextBox { Text = newText, BorderStyle = BorderStyle.FixedSingle, ParentNotify = false };
            InitLabelEditor(editor);
            GControls.Add(editor);
            editor.BringToFront();
            editor.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
                {
                    EndEdit(e.KeyCode == Keys.Escape);
                }
            };
            editor.LostFocus += (sender, e) => EndEdit(false);
            editor.Focus();
            editor.SelectAll();
            return true;
        }

        /// <summary>Places the editor over the node.</summary>
        protected virtual void InitLabelEditor(GTextBox textBox)
        {
            textBox.Font = Font;
            textBox.Bounds = GetClientRectangle();
        }

        /// <summary>Closes the editor; unless cancelled, the node takes the new text.</summary>
        public void EndEdit(bool cancel)
        {
            GTextBox box = editor;
            if (box == null)
            {
                return;
            }
            editor = null;
            GCustomTreeNodeLabelEditEventArgs args = new GCustomTreeNodeLabelEditEventArgs(this, cancel ? null : box.Text) { CancelEdit = cancel };
            GControls.Remove(box);
            box.Dispose();
            RaiseAfterLabelEdit(args);
            if (!args.CancelEdit && args.Label != null)
            {
                Text = args.Label;
            }
        }

        protected virtual void OnBeforeLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
        {
        }

        protected virtual void RaiseAfterLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
        {
            OnAfterLabelEdit(e);
        }

        protected virtual void OnAfterLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
        {
        }

        /// <summary>Takes the tree's highlight color while selected; the node's controls inherit it.</summary>
        internal void UpdateColors()
        {
            GCustomTreeView tree = TreeView;
            Color color = tree == null ? Color.Empty : IsSelected ? (tree.Focused ? tree.HighlightBackColor : tree.HighlightNoFocusBackColor) : Color.Empty;
            BackColor = color.A == 255 ? color : Color.Empty;
        }
    }
}
