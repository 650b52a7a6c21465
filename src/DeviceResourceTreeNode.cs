/*
 * Implements ITreeItem on a tree node by passing most calls to the GCustomTreeNode base or to the
 * tree view that owns the node, and swaps the node's background skin as selection and hover
 * change. When the node becomes selected it raises the handlers added through
 * AddContextMenuHandler. A finished label edit raises the handlers added through
 * AddLabelEditHandler before the base processing runs. Both handler lists are updated with a
 * lock-free compare-and-swap loop. Parent, Owner and IsRoot read the tree view's currently
 * selected node, not this node's own position in the tree.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using WUL.Ctrls;

public class DeviceResourceTreeNode : GCustomTreeNode, ITreeItem
{
    /// <summary>
    /// ITreeItem.Tag returns this value and SetTag sets it. Owner returns the selected node's tag,
    /// not this one.
    /// </summary>
    private object tag;
    /// <summary>
    /// ITreeItem.Flags returns this field. The field is protected and nothing here assigns it.
    /// </summary>
    protected NodeFlags flags;
    /// <summary>
    /// AddContextMenuHandler and RemoveContextMenuHandler change this list. RaiseSelectionChanged
    /// calls it only when the node turns selected.
    /// </summary>
    private EventHandler selectedHandler;
    private GCustomTreeNodeLabelEditEventHandler labelEditHandler;

    /// <summary>
    /// Only calls BeginUpdate on the owning tree view and does nothing while the node is detached.
    /// Expand or SetSelected calls EndUpdate, so callers need to pair these calls.
    /// </summary>
    void ITreeItem.Collapse()
    {
        GCustomTreeView treeView = base.TreeView;
        if (treeView != null)
        {
            treeView.BeginUpdate();
        }
    }

    void ITreeItem.Expand()
    {
        GCustomTreeView treeView = base.TreeView;
        if (treeView != null)
        {
            treeView.EndUpdate();
        }
    }

    /// <summary>
    /// Passes redraw to EndUpdate. It does not change IsSelected.
    /// </summary>
    void ITreeItem.SetSelected(bool redraw)
    {
        GCustomTreeView treeView = base.TreeView;
        if (treeView != null)
        {
            treeView.EndUpdate(redraw);
        }
    }

    protected override void OnMouseDown(MouseEventArgs mouseEventArgs_0)
    {
        // A right click selects the node before base processing, so the selection skin and the
        // selection handlers act on this node first.
        if (mouseEventArgs_0.Button == MouseButtons.Right)
        {
            base.IsSelected = true;
        }
        base.OnMouseDown(mouseEventArgs_0);
    }

    /// <summary>
    /// Handlers run only when the node becomes selected. Deselection just clears the skin.
    /// </summary>
    protected override void OnSelectedChanged(EventArgs eventArgs_0)
    {
        base.OnSelectedChanged(eventArgs_0);
        if (base.IsSelected)
        {
            base.BackgroundSkin = "NavigateNodeImg";
            this.RaiseSelectionChanged(eventArgs_0);
        }
        else
        {
            base.BackgroundSkin = string.Empty;
        }
    }

    protected override void OnMouseEnter(EventArgs eventArgs_0)
    {
        base.OnMouseEnter(eventArgs_0);
        // The hover skin is applied only to an unselected node, so a selected node keeps its
        // selected skin.
        if (!base.IsSelected)
        {
            base.BackgroundSkin = "NavigateNodeImg(1)";
        }
    }

    protected override void OnMouseLeave(EventArgs eventArgs_0)
    {
        base.OnMouseLeave(eventArgs_0);
        if (!base.IsSelected)
        {
            base.BackgroundSkin = string.Empty;
        }
    }

    protected override void RaiseAfterLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
    {
        // The handler is copied to a local first, so a removal between the null check and the call
        // cannot leave a null to invoke.
        GCustomTreeNodeLabelEditEventHandler handler = this.labelEditHandler;
        if (handler != null)
        {
            handler(this, e);
        }
        base.OnAfterLabelEdit(e);
    }

    protected virtual void RaiseSelectionChanged(EventArgs eventArgs_0)
    {
        EventHandler handler = this.selectedHandler;
        if (handler != null)
        {
            handler(this, eventArgs_0);
        }
    }

    object ITreeItem.Tag()
    {
        return this.tag;
    }

    NodeFlags ITreeItem.Flags()
    {
        return this.flags;
    }

    public void SetTag(object value)
    {
        this.tag = value;
    }

    /// <summary>
    /// Returns null when the selected node does not implement ITreeItem. TreeView is not checked
    /// here, unlike in Owner.
    /// </summary>
    ITreeItem ITreeItem.Parent()
    {
        return (base.TreeView.SelectedNode as ITreeItem);
    }

    public void SetParent(ITreeItem item)
    {
        // The cast throws InvalidCastException when item is not a GCustomTreeNode.
        base.TreeView.SelectedNode = (GCustomTreeNode) item;
    }

    bool ITreeItem.IsRoot()
    {
        return base.IsDescendant(base.TreeView.SelectedNode);
    }

    object ITreeItem.Owner()
    {
        GCustomTreeView treeView = base.TreeView;
        if (treeView != null)
        {
            ITreeItem item = treeView.SelectedNode as ITreeItem;
            if (item != null)
            {
                return item.Tag();
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the base Nodes collection itself, so changes made through the returned IList act on
    /// the live child nodes.
    /// </summary>
    IList ITreeItem.Children()
    {
        return base.Nodes;
    }

    /// <summary>
    /// The loop reads the current delegate, builds the combined delegate, and stores it only if the
    /// field still holds the value it read. Otherwise it retries with the value CompareExchange
    /// returned, so a concurrent add or remove is never lost. The other three add and remove
    /// methods use the same pattern.
    /// </summary>
    public void AddContextMenuHandler(EventHandler value)
    {
        EventHandler handler2;
        EventHandler handler = this.selectedHandler;
        do
        {
            handler2 = handler;
            EventHandler combined = (EventHandler) Delegate.Combine(handler2, value);
            handler = Interlocked.CompareExchange<EventHandler>(ref this.selectedHandler, combined, handler2);
        }
        while (handler != handler2);
    }

    public void RemoveContextMenuHandler(EventHandler value)
    {
        EventHandler handler2;
        EventHandler handler = this.selectedHandler;
        do
        {
            handler2 = handler;
            EventHandler remaining = (EventHandler) Delegate.Remove(handler2, value);
            handler = Interlocked.CompareExchange<EventHandler>(ref this.selectedHandler, remaining, handler2);
        }
        while (handler != handler2);
    }

    void ITreeItem.AddLabelEditHandler(GCustomTreeNodeLabelEditEventHandler value)
    {
        GCustomTreeNodeLabelEditEventHandler handler = this.labelEditHandler;
        GCustomTreeNodeLabelEditEventHandler handler2;
        do
        {
            handler2 = handler;
            GCustomTreeNodeLabelEditEventHandler handler3 = (GCustomTreeNodeLabelEditEventHandler) Delegate.Combine(handler2, value);
            handler = Interlocked.CompareExchange<GCustomTreeNodeLabelEditEventHandler>(ref this.labelEditHandler, handler3, handler2);
        }
        while (handler != handler2);
    }

    void ITreeItem.RemoveLabelEditHandler(GCustomTreeNodeLabelEditEventHandler value)
    {
        GCustomTreeNodeLabelEditEventHandler handler = this.labelEditHandler;
        GCustomTreeNodeLabelEditEventHandler handler2;
        do
        {
            handler2 = handler;
            GCustomTreeNodeLabelEditEventHandler handler3 = (GCustomTreeNodeLabelEditEventHandler) Delegate.Remove(handler2, value);
            handler = Interlocked.CompareExchange<GCustomTreeNodeLabelEditEventHandler>(ref this.labelEditHandler, handler3, handler2);
        }
        while (handler != handler2);
    }

    void ITreeItem.EndEdit(bool isCancel)
    {
        base.EndEdit(isCancel);
    }

    void ITreeItem.EnsureVisible()
    {
        base.EnsureVisible();
    }

    void ITreeItem.Remove()
    {
        base.Remove();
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
}
