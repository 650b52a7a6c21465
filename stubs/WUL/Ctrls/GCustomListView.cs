// Stand-in for the WUL UI library: GCustomListView with its items, sub-items and column headers (GHeaderItem).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WUL.Ctrls.GHeader;
using WUL.Forms;

namespace WUL.Ctrls.GHeader
{
    /// <summary>A column header: shows its title, raises the list's ColumnClick, and can be dragged wider at its right edge.</summary>
    public class GHeaderItem : GScrollableControl
    {
        private bool resizing;
        private SortOrder sortDirection;

        public GHeaderItem()
        {
            Width = 100;
        }

        public GHeaderItem(string text, int width)
        {
            Text = text;
            Width = width;
        }

        public bool AllowResize { get; set; } = true;

        /// <summary>The order the list is sorted in by this column; shown as an arrow.</summary>
        public SortOrder SortDirection
        {
            get => sortDirection;
            set
            {
                sortDirection = value;
                Invalidate();
            }
        }

        internal GCustomListView ListView { get; set; }

        /// <summary>The column's position in its list view's columns; -1 when in none.</summary>
        public int Index => ListView == null ? -1 : ListView.Columns.IndexOf(this);

        protected override void OnMouseDown(MouseEventArgs e)
        {
            resizing = AllowResize && e.Button == MouseButtons.Left && e.X >= Width - 4;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Cursor = AllowResize && (resizing || e.X >= Width - 4) ? Cursors.VSplit : Cursors.Default;
            if (resizing)
            {
                Width = Math.Max(Math.Max(MinimumSize.Width, 8), e.X);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!resizing && e.Button == MouseButtons.Left && ListView != null && ClientRectangle.Contains(e.Location))
            {
                ListView.RaiseColumnClick(this);
            }
            resizing = false;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ListView?.LayoutColumns();
        }

        protected override void OnPaintForeground(SkinPaintEventArgs e)
        {
            base.OnPaintForeground(e);
            Rectangle area = new Rectangle(4, 0, Width - 8, Height);
            if (sortDirection != SortOrder.None)
            {
                TextRenderer.DrawText(e.Graphics, sortDirection == SortOrder.Ascending ? "\u25B2" : "\u25BC", Font, area, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
                area.Width -= 14;
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, area, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
            using (Pen pen = new Pen(SystemColors.ControlLight))
            {
                e.Graphics.DrawLine(pen, Width - 1, 4, Width - 1, Height - 5);
                e.Graphics.DrawLine(pen, 0, Height - 1, Width, Height - 1);
            }
        }
    }
}

namespace WUL.Ctrls
{
    public enum ListViewGridLines
    {
        None,
        Horizontal,
        Vertical,
        Both
    }

    public class GCustomListItemCheckEventArgs : EventArgs
    {
        public GCustomListItemCheckEventArgs(GCustomListViewItem item)
        {
            Item = item;
        }

        public GCustomListViewItem Item { get; }
    }

    public delegate void GCustomListItemCheckEventHandler(object sender, GCustomListItemCheckEventArgs e);

    /// <summary>A list of item controls shown as rows under column headers (Details) or as tiles (LargeIcon).</summary>
    public class GCustomListView : GCustomListBox
    {
        private readonly GControl header;
        private View view = View.Details;
        private int headerHeight = 24;
        private ColumnHeaderStyle headerStyle = ColumnHeaderStyle.Clickable;
        private bool checkBoxes;

        public GCustomListView()
        {
            header = new GControl { Dock = DockStyle.Top, Height = headerHeight };
            Controls.Add(header);
            Columns = new GHeaderItemCollection(this);
            Body.Scroll += (sender, e) => LayoutColumns();
        }

        public event ColumnClickEventHandler ColumnClick;

        public event GCustomListItemCheckEventHandler ItemCheck;

        public event EventHandler ViewChanged;

        [Browsable(false)]
        public GHeaderItemCollection Columns { get; }

        /// <summary>The strip that holds the column headers.</summary>
        [Browsable(false)]
        public GControl Header => header;

        public new GCustomListViewItemCollection Items => (GCustomListViewItemCollection)ItemList;

        public View View
        {
            get => view;
            set
            {
                if (value == view)
                {
                    return;
                }
                view = value;
                foreach (GCustomListItem item in ItemList)
                {
                    (item as GCustomListViewItem)?.SetView(value);
                }
                UpdateHeader();
                LayoutItems();
                ViewChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int HeaderHeight
        {
            get => headerHeight;
            set
            {
                headerHeight = value;
                header.Height = value;
            }
        }

        public ColumnHeaderStyle HeaderStyle
        {
            get => headerStyle;
            set
            {
                headerStyle = value;
                UpdateHeader();
            }
        }

        public bool CheckBoxes
        {
            get => checkBoxes;
            set
            {
                checkBoxes = value;
                if (value)
                {
                    foreach (GCustomListItem item in ItemList)
                    {
                        (item as GCustomListViewItem)?.EnsureCheckBox();
                    }
                }
            }
        }

        /// <summary>Checking an item selects it and unchecking deselects it; selecting an item checks it and deselecting unchecks it.</summary>
        public bool CheckBoxSelectMode { get; set; }

        public ListViewGridLines GridLines { get; set; }

        public Color GridLinesColor { get; set; } = SystemColors.ControlLight;

        /// <summary>Gaps between tiles in the icon views.</summary>
        public Size IconSpacing { get; set; } = new Size(8, 8);

        /// <summary>Whether the wheel scrolls by whole rows; the stand-in scrolls by pixels.</summary>
        public bool LineScroll { get; set; } = true;

        public Color FrameSelectionBorderColor { get; set; } = SystemColors.Highlight;

        public Color FrameSelectionFillColor { get; set; } = Color.FromArgb(60, SystemColors.Highlight);

        public Color OutlineColor { get; set; } = Color.Empty;

        public Color InsertMarkColor { get; set; } = SystemColors.ControlText;

        public void ScrollToBottom()
        {
            Body.AutoScrollPosition = new Point(-Body.AutoScrollPosition.X, Body.DisplayRectangle.Height);
        }

        protected override GListItemCollection CreateItems()
        {
            return new GCustomListViewItemCollection(this);
        }

        protected override void OnItemAdded(GCustomListItem item)
        {
            if (item is GCustomListViewItem viewItem)
            {
                viewItem.SetView(view);
                if (checkBoxes)
                {
                    viewItem.EnsureCheckBox();
                }
            }
        }

        protected override void OnDragStart(GControlEventArgs e)
        {
            Control control = e.Control;
            while (control != null && !(control is GCustomListItem item && item.Owner == this))
            {
                control = control.Parent;
            }
            base.OnDragStart(new GControlEventArgs(control ?? e.Control));
        }

        internal void RaiseItemCheck(GCustomListViewItem item)
        {
            if (CheckBoxSelectMode)
            {
                item.Selected = item.Checked;
            }
            ItemCheck?.Invoke(this, new GCustomListItemCheckEventArgs(item));
        }

        internal void RaiseColumnClick(GHeaderItem column)
        {
            if (headerStyle == ColumnHeaderStyle.Clickable)
            {
                ColumnClick?.Invoke(this, new ColumnClickEventArgs(Columns.IndexOf(column)));
            }
        }

        private void UpdateHeader()
        {
            header.Visible = view == View.Details && headerStyle != ColumnHeaderStyle.None;
        }

        /// <summary>Places the headers side by side, following the rows' horizontal scrolling, and lays the rows' cells out again.</summary>
        internal void LayoutColumns()
        {
            int x = Body.AutoScrollPosition.X;
            foreach (GHeaderItem column in Columns)
            {
                column.SetBounds(x, 0, column.Width, header.Height);
                x += column.Width;
            }
            if (!LayoutSuspended)
            {
                LayoutItems();
            }
        }

        internal int ColumnsWidth
        {
            get
            {
                int width = 0;
                foreach (GHeaderItem column in Columns)
                {
                    width += column.Width;
                }
                return width;
            }
        }

        internal override Size ArrangeItems(int width)
        {
            if (view == View.Details || view == View.List || view == View.SmallIcon)
            {
                // Columns that fit the list's width fit it: beside the vertical bar the rows are as wide as the room it leaves.
                int rowWidth = view == View.Details && ColumnsWidth > Body.ClientSize.Width ? ColumnsWidth : width;
                Size size = base.ArrangeItems(rowWidth);
                return new Size(rowWidth > width ? rowWidth : 0, size.Height);
            }
            int x = IconSpacing.Width;
            int y = IconSpacing.Height;
            int rowHeight = 0;
            foreach (GCustomListItem item in ItemList)
            {
                if (item.Hidden)
                {
                    item.LayoutBounds = Rectangle.Empty;
                    continue;
                }
                Size tile = TileSize(item);
                if (x > IconSpacing.Width && x + tile.Width > width)
                {
                    x = IconSpacing.Width;
                    y += rowHeight + IconSpacing.Height;
                    rowHeight = 0;
                }
                item.LayoutBounds = new Rectangle(new Point(x, y), tile);
                x += tile.Width + IconSpacing.Width;
                rowHeight = Math.Max(rowHeight, tile.Height);
            }
            return new Size(0, y + rowHeight + IconSpacing.Height);
        }

        internal virtual Size TileSize(GCustomListItem item)
        {
            return item.Size;
        }

        internal override void PaintItemLines(GCustomListItem item, Graphics graphics)
        {
            if (GridLines == ListViewGridLines.None || view != View.Details)
            {
                return;
            }
            using (Pen pen = new Pen(GridLinesColor))
            {
                if (GridLines != ListViewGridLines.Vertical)
                {
                    graphics.DrawLine(pen, 0, item.Height - 1, item.Width, item.Height - 1);
                }
                if (GridLines != ListViewGridLines.Horizontal)
                {
                    int x = 0;
                    foreach (GHeaderItem column in Columns)
                    {
                        x += column.Width;
                        graphics.DrawLine(pen, x - 1, 0, x - 1, item.Height);
                    }
                }
            }
        }

        public class GHeaderItemCollection : Collection<GHeaderItem>
        {
            private readonly GCustomListView owner;

            internal GHeaderItemCollection(GCustomListView owner)
            {
                this.owner = owner;
            }

            public void AddRange(GHeaderItem[] columns)
            {
                foreach (GHeaderItem column in columns)
                {
                    Add(column);
                }
            }

            protected override void InsertItem(int index, GHeaderItem column)
            {
                base.InsertItem(index, column);
                column.ListView = owner;
                owner.header.Controls.Add(column);
                owner.LayoutColumns();
            }

            protected override void RemoveItem(int index)
            {
                GHeaderItem column = this[index];
                base.RemoveItem(index);
                column.ListView = null;
                owner.header.Controls.Remove(column);
                owner.LayoutColumns();
            }

            protected override void ClearItems()
            {
                foreach (GHeaderItem column in this)
                {
                    column.ListView = null;
                    owner.header.Controls.Remove(column);
                }
                base.ClearItems();
                owner.LayoutColumns();
            }
        }

        public class GCustomListViewItemCollection : GListItemCollection
        {
            internal GCustomListViewItemCollection(GCustomListView owner) : base(owner)
            {
            }

            public new GCustomListViewItem this[int index] => (GCustomListViewItem)base[index];
        }
    }

    /// <summary>A row of a GCustomListView: its sub-items sit in the columns in Details view.</summary>
    public class GCustomListViewItem : GCustomListItem
    {
        private View view = View.Details;
        private GCheckBox checkBox;
        private CheckState checkState;
        private GTextBox editor;
        private GCustomListViewSubItem editedSubItem;

        public GCustomListViewItem()
        {
            SubItems = new GCustomListViewSubItemCollection(this);
        }

        public event CheckStateChangedEventHandler CheckedChanged;

        [Browsable(false)]
        public GCustomListViewSubItemCollection SubItems { get; }

        [Browsable(false)]
        public int SubItemCount => SubItems.Count;

        [Browsable(false)]
        public GCustomListView ListView => Owner as GCustomListView;

        public View View
        {
            get => view;
            set => SetView(value);
        }

        public bool Checked
        {
            get => checkState != CheckState.Unchecked;
            set => CheckState = value ? CheckState.Checked : CheckState.Unchecked;
        }

        public CheckState CheckState
        {
            get => checkState;
            set
            {
                if (value == checkState)
                {
                    return;
                }
                CheckState old = checkState;
                checkState = value;
                if (checkBox != null)
                {
                    checkBox.CheckState = value;
                }
                CheckedChanged?.Invoke(this, new CheckStateChangedEventArgs(old, value));
                ListView?.RaiseItemCheck(this);
            }
        }

        [Browsable(false)]
        public bool IsEditing => editor != null;

        protected override void OnSelectedChanged(GCustomListSelectItemEventArgs e)
        {
            if (ListView != null && ListView.CheckBoxSelectMode)
            {
                Checked = e.NewState;
            }
            base.OnSelectedChanged(e);
        }

        internal void SetView(View value)
        {
            if (value != view)
            {
                view = value;
                LayoutSubItems();
                OnViewChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnViewChanged(EventArgs e)
        {
        }

        /// <summary>The check box that shows Checked; by default a new one in the first cell (or at the row's left).</summary>
        protected virtual GCheckBox InitCheckBox()
        {
            GCheckBox box = new GCheckBox { Dock = SubItems.Count > 0 ? DockStyle.Fill : DockStyle.Left, Width = 20, ParentNotify = false };
            (SubItems.Count > 0 ? (GControl)SubItems[0] : this).GControls.Add(box);
            box.BringToFront();
            return box;
        }

        /// <summary>Ties the check box to Checked; a click on it ticks the box alone and is no click on the row.</summary>
        protected virtual void InitCheckBox(GCheckBox box)
        {
            checkBox = box;
            box.ParentNotify = false;
            box.CheckState = checkState;
            box.CheckedChanged += (sender, e) => CheckState = ((GCheckBox)sender).CheckState;
        }

        internal void EnsureCheckBox()
        {
            if (checkBox == null)
            {
                GCheckBox box = InitCheckBox();
                if (box != null)
                {
                    InitCheckBox(box);
                }
            }
        }

        /// <summary>Builds the item's thumbnail from the image file at the path (items that show one).</summary>
        protected void BuildThumbnail(string path)
        {
            LoadThumbnail(path);
        }

        internal virtual void LoadThumbnail(string path)
        {
        }

        /// <summary>Opens a text box over the sub-item at the index to edit its text.</summary>
        public void BeginEdit(int subItemIndex, string text)
        {
            if (editor != null || subItemIndex < 0 || subItemIndex >= SubItems.Count)
            {
                return;
            }
            editedSubItem = SubItems[subItemIndex];
            editor = new GTextBox { Text = text ?? editedSubItem.Text, BorderStyle = BorderStyle.FixedSingle, ParentNotify = false };
            InitLabelEditor(editor, editedSubItem);
            editedSubItem.GControls.Add(editor);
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
        }

        /// <summary>Places the editor over the sub-item.</summary>
        protected virtual void InitLabelEditor(GTextBox textBox, GCustomListViewSubItem subItem)
        {
            textBox.Font = subItem.Font;
            textBox.Bounds = subItem.PaddingClientRectangle;
        }

        /// <summary>Closes the editor; unless cancelled, OnAfterLabelEdit gets the new text.</summary>
        public void EndEdit(bool cancel)
        {
            GTextBox box = editor;
            if (box == null)
            {
                return;
            }
            editor = null;
            LabelEditEventArgs args = new LabelEditEventArgs(Index, cancel ? null : box.Text);
            if (cancel)
            {
                args.CancelEdit = true;
            }
            editedSubItem.GControls.Remove(box);
            box.Dispose();
            OnAfterLabelEdit(args);
        }

        protected virtual void OnAfterLabelEdit(LabelEditEventArgs e)
        {
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayoutSubItems();
        }

        /// <summary>
        /// In Details view each sub-item takes the place and width of its column; in a list without
        /// columns the sub-items stand side by side, each as wide as it is set.
        /// </summary>
        internal void LayoutSubItems()
        {
            GCustomListView list = ListView;
            if (view != View.Details || list == null)
            {
                return;
            }
            int x = 0;
            for (int i = 0; i < SubItems.Count; i++)
            {
                GCustomListViewSubItem subItem = SubItems[i];
                // A list without columns (the rows are whole controls) keeps each cell's own width.
                if (i < list.Columns.Count || list.Columns.Count == 0)
                {
                    int width = list.Columns.Count == 0 ? subItem.Width : list.Columns[i].Width;
                    subItem.SetBounds(x, 0, width, Height);
                    x += width;
                }
            }
        }

        public class GCustomListViewSubItemCollection : Collection<GCustomListViewSubItem>
        {
            private readonly GCustomListViewItem owner;

            internal GCustomListViewSubItemCollection(GCustomListViewItem owner)
            {
                this.owner = owner;
            }

            public GCustomListViewSubItem Add(string text)
            {
                GCustomListViewSubItem subItem = new GCustomListViewSubItem(text);
                Add(subItem);
                return subItem;
            }

            protected override void InsertItem(int index, GCustomListViewSubItem subItem)
            {
                base.InsertItem(index, subItem);
                if (!owner.Controls.Contains(subItem))
                {
                    owner.Controls.Add(subItem);
                }
                // Cells are the row's background: controls put on the row itself stand over them.
                subItem.SendToBack();
                owner.LayoutSubItems();
            }

            protected override void RemoveItem(int index)
            {
                GCustomListViewSubItem subItem = this[index];
                base.RemoveItem(index);
                owner.Controls.Remove(subItem);
                owner.LayoutSubItems();
            }

            protected override void ClearItems()
            {
                foreach (GCustomListViewSubItem subItem in this)
                {
                    owner.Controls.Remove(subItem);
                }
                base.ClearItems();
            }
        }
    }

    /// <summary>A cell of a list row: shows its text and holds controls.</summary>
    public class GCustomListViewSubItem : GScrollableControl
    {
        public GCustomListViewSubItem()
        {
            Padding = new Padding(4, 0, 4, 0);
            SetStyle(ControlStyles.Selectable, false);
        }

        public GCustomListViewSubItem(string text) : this()
        {
            Text = text;
        }

        /// <summary>Makes the cell tall enough for its text in its font.</summary>
        protected void AdjustSize()
        {
            Height = Math.Max(Height, TextRenderer.MeasureText(Text, Font).Height + Padding.Vertical);
        }

        /// <summary>The client area less the padding.</summary>
        [Browsable(false)]
        public Rectangle PaddingClientRectangle => GetClientRectangle();

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaintForeground(SkinPaintEventArgs e)
        {
            base.OnPaintForeground(e);
            // Controls shown inside the text area show the cell's content (a designed row's cell keeps its designer name
            // as text); controls in the padding, such as a button or a playing mark, leave the text its room.
            foreach (Control control in Controls)
            {
                if (control.Visible && PaddingClientRectangle.Contains(control.Bounds))
                {
                    return;
                }
            }
            GCustomListItem item = base.Parent as GCustomListItem;
            Color color = item?.Owner == null ? ForeColor : item.Owner.ItemForeColor(item, ForeColor);
            TextRenderer.DrawText(e.Graphics, Text, Font, PaddingClientRectangle, color,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
        }
    }
}
