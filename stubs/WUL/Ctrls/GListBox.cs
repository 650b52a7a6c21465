// Stand-in for the WUL UI library: GListBox and GComboBox, G controls around WinForms' ListBox and ComboBox.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    public class GListBox : GControl
    {
        private readonly ListBox list;

        public GListBox()
        {
            list = new ListBox { Dock = DockStyle.Fill, BorderStyle = System.Windows.Forms.BorderStyle.None, IntegralHeight = false };
            list.SelectedIndexChanged += (sender, e) => SelectedIndexChanged?.Invoke(this, e);
            list.Click += (sender, e) => OnClick(e);
            list.MouseMove += List_MouseMove;
            Controls.Add(list);
            Items = new ObjectCollection(list.Items);
        }

        public event EventHandler SelectedIndexChanged;

        public ObjectCollection Items { get; }

        public int SelectedIndex
        {
            get => list.SelectedIndex;
            set => list.SelectedIndex = value;
        }

        public object SelectedItem
        {
            get => list.SelectedItem;
            set => list.SelectedItem = value;
        }

        public Color HotlightBackColor { get; set; } = SystemColors.Highlight;

        /// <summary>The item under the mouse becomes the selected one.</summary>
        public bool MouseCapture { get; set; }

        public override Font Font
        {
            get => base.Font;
            set
            {
                base.Font = value;
                list.Font = value;
            }
        }

        private void List_MouseMove(object sender, MouseEventArgs e)
        {
            if (MouseCapture)
            {
                int index = list.IndexFromPoint(e.Location);
                if (index >= 0 && index != list.SelectedIndex)
                {
                    list.SelectedIndex = index;
                }
            }
        }

        /// <summary>The items of a list or of a combo box's drop-down.</summary>
        public class ObjectCollection : IEnumerable
        {
            private readonly IList items;

            internal ObjectCollection(IList items)
            {
                this.items = items;
            }

            public int Count => items.Count;

            public int Add(object item)
            {
                return items.Add(item);
            }

            public void AddRange(object[] range)
            {
                foreach (object item in range)
                {
                    items.Add(item);
                }
            }

            public void Insert(int index, object item)
            {
                items.Insert(index, item);
            }

            public void Clear()
            {
                items.Clear();
            }

            public IEnumerator GetEnumerator()
            {
                return items.GetEnumerator();
            }
        }
    }

    public class GComboBox : GControl
    {
        private readonly ComboBox combo;

        public GComboBox()
        {
            combo = new ComboBox { Dock = DockStyle.Fill, FlatStyle = FlatStyle.Flat };
            combo.SelectedIndexChanged += (sender, e) => SelectedIndexChanged?.Invoke(this, e);
            combo.TextChanged += (sender, e) => OnTextChanged(e);
            combo.DropDown += (sender, e) => DropDown?.Invoke(this, e);
            combo.DropDownClosed += (sender, e) => DropDownClosed?.Invoke(this, e);
            combo.KeyDown += (sender, e) => OnKeyDown(e);
            combo.KeyPress += ComboKeyPress;
            Controls.Add(combo);
            Items = new GListBox.ObjectCollection(combo.Items);
            SetStyle(ControlStyles.Selectable, true);
        }

        public event EventHandler SelectedIndexChanged;

        public event EventHandler DropDown;

        public event EventHandler DropDownClosed;

        public GListBox.ObjectCollection Items { get; }

        public int SelectedIndex
        {
            get => combo.SelectedIndex;
            set => combo.SelectedIndex = value;
        }

        public object SelectedItem
        {
            get => combo.SelectedItem;
            set => combo.SelectedItem = value;
        }

        public override string Text
        {
            get => combo.Text;
            set => combo.Text = value;
        }

        /// <summary>Whether Enter is typed into the box (false: Enter is left to the form).</summary>
        public bool AcceptsReturn { get; set; } = true;

        /// <summary>Back color while read-only; the drop-down list keeps the system's.</summary>
        public Color ReadOnlyBackColor { get; set; }

        public override Font Font
        {
            get => base.Font;
            set
            {
                base.Font = value;
                combo.Font = value;
            }
        }

        private void ComboKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' && !AcceptsReturn)
            {
                e.Handled = true;
            }
            OnKeyPress(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            combo.Focus();
        }
    }
}
