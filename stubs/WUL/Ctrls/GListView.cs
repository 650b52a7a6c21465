// Stand-in for the WUL UI library: GListView and GListViewItem, a G control around a WinForms ListView in Details view.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls.GHeader;

namespace WUL.Ctrls
{
    public class GListViewItem : ListViewItem
    {
        public GListViewItem(string text) : base(text)
        {
        }
    }

    public class GListView : GControl
    {
        private readonly ListView list;
        private SelectionMode selectionMode = SelectionMode.One;
        private bool showZebras;
        private Color evenLineColor = Color.Empty;
        private Color oddLineColor = Color.Empty;

        public GListView()
        {
            list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, BorderStyle = System.Windows.Forms.BorderStyle.None, MultiSelect = false };
            list.KeyDown += (sender, e) => OnKeyDown(e);
            Controls.Add(list);
            Items = new GListViewItemCollection(this);
            Columns = new ColumnCollection(list);
        }

        public GListViewItemCollection Items { get; }

        public ColumnCollection Columns { get; }

        public ICollection SelectedItems => list.SelectedItems;

        public int SelCount => list.SelectedItems.Count;

        public SelectionMode SelectionMode
        {
            get => selectionMode;
            set
            {
                selectionMode = value;
                list.MultiSelect = value == SelectionMode.MultiSimple || value == SelectionMode.MultiExtended;
            }
        }

        public ColumnHeaderStyle HeaderStyle
        {
            get => list.HeaderStyle;
            set => list.HeaderStyle = value;
        }

        /// <summary>Row height, set through the list's small image size.</summary>
        public int ItemHeight
        {
            get => list.SmallImageList?.ImageSize.Height ?? 0;
            set => list.SmallImageList = new ImageList { ImageSize = new Size(1, Math.Max(1, Math.Min(256, value))) };
        }

        public bool ShowZebras
        {
            get => showZebras;
            set
            {
                showZebras = value;
                Items.Recolor();
            }
        }

        public Color EvenLineColor
        {
            get => evenLineColor;
            set
            {
                evenLineColor = value;
                Items.Recolor();
            }
        }

        public Color OddLineColor
        {
            get => oddLineColor;
            set
            {
                oddLineColor = value;
                Items.Recolor();
            }
        }

        public Size CheckSize { get; set; }

        public Color GridLinesColor { get; set; }

        public Color HighlightBackColor { get; set; }

        public Color HighlightForeColor { get; set; }

        public Color HighlightNoFocusForeColor { get; set; }

        public Color HotlightBackColor { get; set; }

        public override Color BackColor
        {
            get => base.BackColor;
            set
            {
                base.BackColor = value;
                list.BackColor = value.A == 255 ? value : SystemColors.Window;
            }
        }

        public override Color ForeColor
        {
            get => base.ForeColor;
            set
            {
                base.ForeColor = value;
                list.ForeColor = value;
            }
        }

        public void BeginUpdate()
        {
            list.BeginUpdate();
        }

        public void EndUpdate()
        {
            list.EndUpdate();
        }

        public void SelectAll()
        {
            foreach (ListViewItem item in list.Items)
            {
                item.Selected = true;
            }
        }

        public class GListViewItemCollection : ICollection
        {
            private readonly GListView owner;

            internal GListViewItemCollection(GListView owner)
            {
                this.owner = owner;
            }

            public int Count => owner.list.Items.Count;

            public object SyncRoot => this;

            public bool IsSynchronized => false;

            public GListViewItem Add(string text)
            {
                GListViewItem item = new GListViewItem(text);
                owner.list.Items.Add(item);
                Recolor();
                return item;
            }

            public void Clear()
            {
                owner.list.Items.Clear();
            }

            public void CopyTo(Array array, int index)
            {
                ((ICollection)owner.list.Items).CopyTo(array, index);
            }

            public IEnumerator GetEnumerator()
            {
                return owner.list.Items.GetEnumerator();
            }

            internal void Recolor()
            {
                foreach (ListViewItem item in owner.list.Items)
                {
                    Color color = owner.showZebras ? (item.Index % 2 == 0 ? owner.evenLineColor : owner.oddLineColor) : Color.Empty;
                    item.BackColor = color.IsEmpty || color.A < 255 ? owner.list.BackColor : color;
                }
            }
        }

        /// <summary>The header items, shown as the list's column headers.</summary>
        public class ColumnCollection
        {
            private readonly ListView list;

            internal ColumnCollection(ListView list)
            {
                this.list = list;
                list.Resize += (sender, e) => Fit();
            }

            public void AddRange(GHeaderItem[] columns)
            {
                foreach (GHeaderItem column in columns)
                {
                    ColumnHeader header = list.Columns.Add(column.Text, column.Width);
                    header.Tag = column;
                    column.TextChanged += (sender, e) => header.Text = column.Text;
                    column.SizeChanged += (sender, e) => Fit();
                }
                Fit();
            }

            /// <summary>
            /// Columns that fit the list's width fit it: the last ends where the vertical bar starts, as the rows beside
            /// that bar are as wide as the room it leaves, where the WinForms list brought up a horizontal bar over nothing.
            /// </summary>
            private void Fit()
            {
                int room = list.ClientSize.Width - SystemInformation.VerticalScrollBarWidth, width = 0;
                foreach (ColumnHeader header in list.Columns)
                {
                    width += header.Width = ((GHeaderItem)header.Tag).Width;
                }
                if (width <= list.ClientSize.Width && width > room)
                {
                    list.Columns[list.Columns.Count - 1].Width -= width - room;
                }
            }
        }
    }
}
