// Stand-in for the WUL UI library: GCustomListBox and GCustomListItem, a scrolling list of item controls that selects them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Forms;

namespace WUL.Ctrls
{
    public class GCustomListSelectItemEventArgs : EventArgs
    {
        public GCustomListSelectItemEventArgs(bool newState)
        {
            NewState = newState;
        }

        public bool NewState { get; }
    }

    public delegate void GCustomListSelectItemHandler(object sender, GCustomListSelectItemEventArgs e);

    /// <summary>An item of a GCustomListBox: a control that the list places, selects and colours.</summary>
    public class GCustomListItem : GScrollableControl
    {
        private bool selected;

        public GCustomListItem()
        {
            SetStyle(ControlStyles.Selectable, false);
        }

        public event GCustomListSelectItemHandler SelectedChanged;

        [Browsable(false)]
        public GCustomListBox Owner { get; internal set; }

        /// <summary>The item was hidden by its Visible (WinForms' Visible also reads false while the list is hidden).</summary>
        internal bool Hidden { get; private set; }

        protected override void SetVisibleCore(bool value)
        {
            bool changed = Hidden == value;
            Hidden = !value;
            base.SetVisibleCore(value);
            if (changed)
            {
                Owner?.LayoutItems();
            }
        }

        /// <summary>Where the list places the item, before scrolling.</summary>
        internal Rectangle LayoutBounds { get; set; }

        /// <summary>Whether a click may select the item.</summary>
        public bool Selectable { get; set; } = true;

        [Browsable(false)]
        public int Index => Owner == null ? -1 : Owner.ItemList.IndexOf(this);

        public bool Selected
        {
            get => selected;
            set
            {
                if (value == selected || (value && (!Selectable || Hidden)))
                {
                    return;
                }
                selected = value;
                Owner?.ItemSelectionChanged(this, value);
                UpdateColors();
                OnSelectedChanged(new GCustomListSelectItemEventArgs(value));
            }
        }

        protected virtual void OnSelectedChanged(GCustomListSelectItemEventArgs e)
        {
            SelectedChanged?.Invoke(this, e);
        }

        /// <summary>The list got or lost the focus; NewState tells whether it has it now.</summary>
        protected virtual void OnOwnerFocusChanged(GCustomListSelectItemEventArgs e)
        {
        }

        internal void OwnerFocusChanged(bool focused)
        {
            UpdateColors();
            OnOwnerFocusChanged(new GCustomListSelectItemEventArgs(focused));
        }

        /// <summary>Scrolls the list so that the item shows.</summary>
        public void EnsureVisible()
        {
            Owner?.Body.ScrollControlIntoView(this);
        }

        protected override void OnMouseDownHandler(HandledMouseEventArgs e)
        {
            base.OnMouseDownHandler(e);
            Owner?.ItemClicked(this, e.Button);
            if (e.Clicks == 2)
            {
                Owner?.RaiseItemMouse(this, e, true);
            }
        }

        protected override void OnMouseUpHandler(HandledMouseEventArgs e)
        {
            base.OnMouseUpHandler(e);
            Owner?.RaiseItemMouse(this, e, false);
            // Windows passes a right click on a row on to the list's menu; Mono does not.
            if (e.Button == MouseButtons.Right && ContextMenuStrip == null && Owner?.ContextMenuStrip != null)
            {
                Owner.ContextMenuStrip.Show(Cursor.Position);
            }
        }

        /// <summary>Takes the row color the list gives (zebra, selected, hot); the cells inherit it.</summary>
        internal void UpdateColors()
        {
            Color color = Owner == null ? Color.Empty : Owner.ItemBackColor(this);
            BackColor = color.A == 255 ? color : Color.Empty;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            UpdateColors();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            UpdateColors();
        }

        protected override void OnPaintBorder(SkinPaintEventArgs e)
        {
            base.OnPaintBorder(e);
            Owner?.PaintItemLines(this, e.Graphics);
        }
    }

    /// <summary>Shows its items one under another (or as tiles), scrolls them and keeps which ones are selected.</summary>
    public class GCustomListBox : GScrollableControl
    {
        private readonly List<GCustomListItem> selected = new List<GCustomListItem>();
        private readonly HashSet<GCustomListItem> dropped = new HashSet<GCustomListItem>();
        private SelectionMode selectionMode = SelectionMode.One;
        private int updateCount;
        private GCustomListItem anchor;
        private bool hasFocus;

        public GCustomListBox()
        {
            Body = new ListBody(this) { Dock = DockStyle.Fill };
            Controls.Add(Body);
            ItemList = CreateItems();
        }

        public event EventHandler SelectedIndexChanged;

        public event EventHandler SelectedValueChanged;

        /// <summary>The scrolling area that holds the item controls.</summary>
        internal ListBody Body { get; }

        internal GListItemCollection ItemList { get; }

        public GListItemCollection Items => ItemList;

        public SelectionMode SelectionMode
        {
            get => selectionMode;
            set
            {
                selectionMode = value;
                if (value == SelectionMode.None)
                {
                    ClearSelected();
                }
            }
        }

        /// <summary>Height of each row (0: each item keeps its own height).</summary>
        public int FixedItemSize { get; set; }

        public bool ShowZebras { get; set; }

        public Color EvenLineColor { get; set; } = Color.Empty;

        public Color OddLineColor { get; set; } = Color.Empty;

        public Color HighlightBackColor { get; set; } = SystemColors.Highlight;

        public Color HighlightForeColor { get; set; } = SystemColors.HighlightText;

        public Color HighlightNoFocusBackColor { get; set; } = SystemColors.ControlLight;

        public Color HighlightNoFocusForeColor { get; set; } = SystemColors.ControlText;

        public Color HotlightBackColor { get; set; } = Color.Empty;

        public Color HotlightForeColor { get; set; } = Color.Empty;

        [Browsable(false)]
        public GCustomListItem SelectedItem
        {
            get => selected.Count > 0 ? selected[0] : null;
            set
            {
                BeginSelection();
                foreach (GCustomListItem item in selected.ToArray())
                {
                    if (item != value)
                    {
                        item.Selected = false;
                    }
                }
                if (value != null)
                {
                    value.Selected = true;
                    anchor = value;
                }
                EndSelection();
            }
        }

        [Browsable(false)]
        public int SelectedIndex
        {
            get => SelectedItem == null ? -1 : ItemList.IndexOf(SelectedItem);
            set => SelectedItem = value >= 0 && value < ItemList.Count ? ItemList[value] : null;
        }

        [Browsable(false)]
        public SelectedObjectCollection SelectedItems => new SelectedObjectCollection(SortedSelection());

        public override bool Focused => hasFocus || base.Focused;

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0)
            {
                LayoutItems();
            }
        }

        /// <summary>Selects the shown items (a search hides the others).</summary>
        public void SelectAll()
        {
            if (selectionMode == SelectionMode.MultiSimple || selectionMode == SelectionMode.MultiExtended)
            {
                BeginSelection();
                foreach (GCustomListItem item in ItemList)
                {
                    item.Selected = !item.Hidden;
                }
                EndSelection();
            }
        }

        public void ClearSelected()
        {
            BeginSelection();
            foreach (GCustomListItem item in selected.ToArray())
            {
                item.Selected = false;
            }
            EndSelection();
        }

        /// <summary>Orders the items by the comparer, which is handed two items.</summary>
        public void Sort(IComparer comparer)
        {
            List<GCustomListItem> items = new List<GCustomListItem>(ItemList);
            items.Sort((a, b) => comparer.Compare(a, b));
            ItemList.Reorder(items);
        }

        protected virtual GListItemCollection CreateItems()
        {
            return new GListItemCollection(this);
        }

        private List<GCustomListItem> SortedSelection()
        {
            List<GCustomListItem> items = new List<GCustomListItem>(selected);
            items.Sort((a, b) => ItemList.IndexOf(a).CompareTo(ItemList.IndexOf(b)));
            return items;
        }

        private int selectionBatch;
        private bool selectionChanged;

        private void BeginSelection()
        {
            selectionBatch++;
        }

        private void EndSelection()
        {
            if (--selectionBatch == 0 && selectionChanged)
            {
                selectionChanged = false;
                OnSelectionChanged();
            }
        }

        protected virtual void OnSelectionChanged()
        {
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void ItemSelectionChanged(GCustomListItem item, bool isSelected)
        {
            if (isSelected)
            {
                if (selectionMode == SelectionMode.One && selected.Count > 0)
                {
                    BeginSelection();
                    foreach (GCustomListItem other in selected.ToArray())
                    {
                        other.Selected = false;
                    }
                    selected.Add(item);
                    selectionChanged = true;
                    EndSelection();
                    return;
                }
                selected.Add(item);
            }
            else
            {
                selected.Remove(item);
            }
            selectionChanged = true;
            if (selectionBatch == 0)
            {
                selectionChanged = false;
                OnSelectionChanged();
            }
        }

        /// <summary>A click on an item: Ctrl toggles it, Shift selects the shown items from the last clicked one, otherwise it alone is selected.</summary>
        internal void ItemClicked(GCustomListItem item, MouseButtons button)
        {
            Body.Focus();
            if (selectionMode == SelectionMode.None || !item.Selectable)
            {
                return;
            }
            Keys modifiers = Control.ModifierKeys;
            bool multi = selectionMode == SelectionMode.MultiSimple || selectionMode == SelectionMode.MultiExtended;
            if (button == MouseButtons.Right && item.Selected)
            {
                return;
            }
            if (multi && (modifiers & Keys.Control) != 0 || selectionMode == SelectionMode.MultiSimple)
            {
                item.Selected = !item.Selected;
                anchor = item;
            }
            else if (multi && (modifiers & Keys.Shift) != 0 && anchor != null && anchor.Owner == this)
            {
                int from = Math.Min(anchor.Index, item.Index);
                int to = Math.Max(anchor.Index, item.Index);
                BeginSelection();
                for (int i = 0; i < ItemList.Count; i++)
                {
                    ItemList[i].Selected = i >= from && i <= to && !ItemList[i].Hidden;
                }
                EndSelection();
            }
            else
            {
                SelectedItem = item;
            }
        }

        /// <summary>A click (or double click) on an item is the list's Click (DoubleClick), with the place in list coordinates.</summary>
        internal void RaiseItemMouse(GCustomListItem item, MouseEventArgs e, bool doubleClick)
        {
            Point p = PointToClient(item.PointToScreen(e.Location));
            HandledMouseEventArgs args = new HandledMouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
            if (doubleClick)
            {
                OnDoubleClick(args);
            }
            else
            {
                OnClick(args);
            }
        }

        internal void ItemAdded(GCustomListItem item)
        {
            item.Owner = this;
            OnItemAdded(item);
            if (item.Selected)
            {
                ItemSelectionChanged(item, true);
            }
            LayoutItems();
            // Placed first: Mono makes the window of a control still 0 by 0 one pixel square, and its cells would lay out to that.
            Body.Controls.Add(item);
            RaiseGControlAdded(item);
        }

        internal void ItemRemoved(GCustomListItem item)
        {
            Body.Controls.Remove(item);
            item.Owner = null;
            // Its callers may keep it or add it again, so it is disposed with the list, on the UI thread: left to its finalizer,
            // a row's Dispose disposed its controls on the finalizer thread at exit, once the display had gone.
            dropped.Add(item);
            if (anchor == item)
            {
                anchor = null;
            }
            if (selected.Remove(item))
            {
                OnSelectionChanged();
            }
            LayoutItems();
            RaiseGControlRemoved(item);
        }

        protected virtual void OnItemAdded(GCustomListItem item)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // An item in a list again goes with that list.
                foreach (GCustomListItem item in dropped)
                {
                    if (item.Owner == null)
                    {
                        item.Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>Places the items in the scrolling area.</summary>
        internal void LayoutItems()
        {
            if (ItemList == null || updateCount > 0 || LayoutSuspended || IsDisposed)
            {
                return;
            }
            Point scroll = Body.AutoScrollPosition;
            Size content = ArrangeItems(Body.ClientSize.Width);
            // Mono's client size takes the scroll bars in: rows that need the vertical bar are as wide as what it leaves.
            if (content.Height > Body.ClientSize.Height)
            {
                content = ArrangeItems(Body.ClientSize.Width - SystemInformation.VerticalScrollBarWidth);
            }
            Body.SuspendLayout();
            for (int i = 0; i < ItemList.Count; i++)
            {
                GCustomListItem item = ItemList[i];
                Rectangle bounds = item.LayoutBounds;
                bounds.Offset(scroll);
                item.Bounds = bounds;
                item.UpdateColors();
            }
            Body.ResumeLayout(false);
            // Mono works the scroll range out from where the rows stand, so it is set once they are placed. It is at least
            // 1 by 1: a bar that Mono shows over an empty side (a list narrower or lower than the other bar) gets the range
            // -1 to -1, and each later layout with that bar hidden fails setting its value to 0.
            Body.AutoScrollMinSize = new Size(Math.Max(1, content.Width), Math.Max(1, content.Height));
            // A list made shorter (a search hid rows) scrolls no further than its end, as a list box does: Mono's setter keeps
            // the position within that range, whose end leaves the last row above the horizontal bar.
            Body.AutoScrollPosition = new Point(-Body.AutoScrollPosition.X, -Body.AutoScrollPosition.Y);
            Body.Invalidate(true);
        }

        /// <summary>Works out each item's place (in LayoutBounds) and returns the size of all of them.</summary>
        internal virtual Size ArrangeItems(int width)
        {
            int y = 0;
            foreach (GCustomListItem item in ItemList)
            {
                int height = FixedItemSize > 0 ? FixedItemSize : item.Height;
                item.LayoutBounds = item.Hidden ? Rectangle.Empty : new Rectangle(0, y, width, height);
                y += item.Hidden ? 0 : height;
            }
            return new Size(0, y);
        }

        internal Color ItemBackColor(GCustomListItem item)
        {
            if (item.Selected)
            {
                return Focused ? HighlightBackColor : HighlightNoFocusBackColor;
            }
            if (item.Hot && !HotlightBackColor.IsEmpty)
            {
                return HotlightBackColor;
            }
            if (ShowZebras)
            {
                return item.Index % 2 == 0 ? EvenLineColor : OddLineColor;
            }
            return Color.Empty;
        }

        internal Color ItemForeColor(GCustomListItem item, Color normal)
        {
            if (item.Selected)
            {
                return Focused ? HighlightForeColor : HighlightNoFocusForeColor;
            }
            return item.Hot && !HotlightForeColor.IsEmpty ? HotlightForeColor : normal;
        }

        internal virtual void PaintItemLines(GCustomListItem item, Graphics graphics)
        {
        }

        internal void OwnerFocusChanged(bool focused)
        {
            hasFocus = focused;
            foreach (GCustomListItem item in selected.ToArray())
            {
                item.OwnerFocusChanged(Focused);
            }
        }

        /// <summary>The scrolling area of a list: lays the items out and takes the keyboard.</summary>
        internal class ListBody : GScrollableControl
        {
            private readonly GCustomListBox owner;

            public ListBody(GCustomListBox owner)
            {
                this.owner = owner;
                AutoScroll = true;
                SetStyle(ControlStyles.Selectable, true);
            }

            protected override void OnLayout(LayoutEventArgs e)
            {
                base.OnLayout(e);
                if (e.AffectedControl == this)
                {
                    owner.LayoutItems();
                }
            }

            protected override void OnResize(EventArgs e)
            {
                base.OnResize(e);
                owner.LayoutItems();
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                Focus();
                if (e.Button == MouseButtons.Left && Control.ModifierKeys == Keys.None)
                {
                    owner.ClearSelected();
                }
            }

            protected override void OnGotFocus(EventArgs e)
            {
                base.OnGotFocus(e);
                owner.OwnerFocusChanged(true);
            }

            protected override void OnLostFocus(EventArgs e)
            {
                base.OnLostFocus(e);
                owner.OwnerFocusChanged(false);
            }

            protected override bool IsInputKey(Keys keyData)
            {
                Keys key = keyData & Keys.KeyCode;
                return key == Keys.Up || key == Keys.Down || base.IsInputKey(keyData);
            }

            protected override void OnKeyDown(KeyEventArgs e)
            {
                base.OnKeyDown(e);
                int index = owner.SelectedIndex;
                // Up and Down step over the items a search hides.
                int step = e.KeyCode == Keys.Up ? -1 : 1, next = index + step;
                while (next >= 0 && next < owner.ItemList.Count && owner.ItemList[next].Hidden)
                {
                    next += step;
                }
                if (e.KeyCode == Keys.Down && next < owner.ItemList.Count)
                {
                    owner.SelectedIndex = next;
                    owner.SelectedItem.EnsureVisible();
                }
                else if (e.KeyCode == Keys.Up && next >= 0)
                {
                    owner.SelectedIndex = next;
                    owner.SelectedItem.EnsureVisible();
                }
                else if (e.KeyCode == Keys.A && e.Control)
                {
                    owner.SelectAll();
                }
                owner.OnKeyDown(e);
            }
        }

        /// <summary>The items of the list, in the order shown.</summary>
        public class GListItemCollection : Collection<GCustomListItem>
        {
            private readonly GCustomListBox owner;

            internal GListItemCollection(GCustomListBox owner)
            {
                this.owner = owner;
            }

            /// <summary>Adds the item at the end and gives its index.</summary>
            public new int Add(GCustomListItem item)
            {
                base.Add(item);
                return Count - 1;
            }

            public void AddRange(IEnumerable<GCustomListItem> items)
            {
                owner.BeginUpdate();
                foreach (GCustomListItem item in items)
                {
                    Add(item);
                }
                owner.EndUpdate();
            }

            public void MoveItem(int oldIndex, int newIndex)
            {
                GCustomListItem item = this[oldIndex];
                Items.RemoveAt(oldIndex);
                Items.Insert(newIndex, item);
                owner.LayoutItems();
            }

            internal void Reorder(List<GCustomListItem> order)
            {
                Items.Clear();
                foreach (GCustomListItem item in order)
                {
                    Items.Add(item);
                }
                owner.LayoutItems();
            }

            protected override void InsertItem(int index, GCustomListItem item)
            {
                base.InsertItem(index, item);
                owner.ItemAdded(item);
            }

            protected override void RemoveItem(int index)
            {
                GCustomListItem item = this[index];
                base.RemoveItem(index);
                owner.ItemRemoved(item);
            }

            protected override void SetItem(int index, GCustomListItem item)
            {
                GCustomListItem old = this[index];
                base.SetItem(index, item);
                owner.ItemRemoved(old);
                owner.ItemAdded(item);
            }

            protected override void ClearItems()
            {
                GCustomListItem[] items = new GCustomListItem[Count];
                CopyTo(items, 0);
                owner.BeginUpdate();
                base.ClearItems();
                foreach (GCustomListItem item in items)
                {
                    owner.ItemRemoved(item);
                }
                owner.EndUpdate();
            }
        }

        /// <summary>The selected items, in list order, as they were when asked for.</summary>
        public class SelectedObjectCollection : ReadOnlyCollection<GCustomListItem>
        {
            internal SelectedObjectCollection(IList<GCustomListItem> items) : base(items)
            {
            }
        }
    }
}
