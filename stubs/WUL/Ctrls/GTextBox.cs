// Stand-in for the WUL UI library: the G text inputs (GRichTextBox, GEdit, GTextBox, GButtonEdit), each a G control around a WinForms TextBox.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    public class GRichTextBox : GScrollableControl
    {
        private readonly Label placeHolder;
        private Color readOnlyBackColor = SystemColors.Control;

        public GRichTextBox()
        {
            Box = new TextBox { BorderStyle = System.Windows.Forms.BorderStyle.None, Dock = DockStyle.Fill };
            placeHolder = new Label { Dock = DockStyle.Fill, ForeColor = SystemColors.GrayText, BackColor = Color.Transparent, AutoSize = false };
            placeHolder.Click += (sender, e) => Box.Focus();
            Box.Controls.Add(placeHolder);
            Box.TextChanged += (sender, e) =>
            {
                ShowPlaceHolder();
                OnTextChanged(e);
            };
            Box.GotFocus += (sender, e) => ShowPlaceHolder();
            Box.LostFocus += (sender, e) =>
            {
                ShowPlaceHolder();
                OnLostFocus(e);
            };
            Box.KeyDown += (sender, e) => OnKeyDown(e);
            Box.KeyUp += (sender, e) => OnKeyUp(e);
            Box.KeyPress += (sender, e) =>
            {
                e.Handled = NumberOnly && !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
                OnKeyPress(e);
            };
            Box.Click += (sender, e) => OnClick(e);
            Box.MouseDown += (sender, e) => OnMouseDown(e);
            Controls.Add(Box);
            Padding = new Padding(3);
            SetStyle(ControlStyles.Selectable, true);
        }

        /// <summary>The WinForms text box that does the editing.</summary>
        internal TextBox Box { get; }

        public override string Text
        {
            get => Box == null ? string.Empty : Box.Text;
            set
            {
                if (Box != null)
                {
                    Box.Text = value;
                }
            }
        }

        public override Font Font
        {
            get => base.Font;
            set
            {
                base.Font = value;
                Box.Font = value;
                placeHolder.Font = value;
            }
        }

        public override Color ForeColor
        {
            get => base.ForeColor;
            set
            {
                base.ForeColor = value;
                Box.ForeColor = value;
            }
        }

        /// <summary>Grey text shown while the box is empty and has no focus.</summary>
        public string PlaceHolderText
        {
            get => placeHolder.Text;
            set
            {
                placeHolder.Text = value;
                ShowPlaceHolder();
            }
        }

        public Color PlaceHolderTextColor
        {
            get => placeHolder.ForeColor;
            set => placeHolder.ForeColor = value;
        }

        public int MaxLength
        {
            get => Box.MaxLength;
            set => Box.MaxLength = value;
        }

        public bool Multiline
        {
            get => Box.Multiline;
            set => Box.Multiline = value;
        }

        public bool ReadOnly
        {
            get => Box.ReadOnly;
            set
            {
                Box.ReadOnly = value;
                Box.BackColor = value ? Opaque(readOnlyBackColor) : SystemColors.Window;
            }
        }

        /// <summary>Back color while read-only; a transparent one shows the parent's color.</summary>
        public Color ReadOnlyBackColor
        {
            get => readOnlyBackColor;
            set
            {
                readOnlyBackColor = value;
                ReadOnly = ReadOnly;
            }
        }

        public new RichTextBoxScrollBars ScrollBars
        {
            get => (RichTextBoxScrollBars)(int)Box.ScrollBars;
            set => Box.ScrollBars = (System.Windows.Forms.ScrollBars)((int)value & 3);
        }

        /// <summary>Only digits can be typed.</summary>
        public bool NumberOnly { get; set; }

        public void SelectAll()
        {
            Box.SelectAll();
        }

        /// <summary>A color that a text box can show: a transparent one becomes the first solid back color of the parents.</summary>
        internal Color Opaque(Color color)
        {
            Control control = this;
            while (color.A < 255 && control != null)
            {
                color = control.BackColor;
                control = control.Parent;
            }
            return color.A < 255 ? SystemColors.Control : color;
        }

        private void ShowPlaceHolder()
        {
            placeHolder.Visible = Box.Text.Length == 0 && !Box.Focused && !string.IsNullOrEmpty(placeHolder.Text);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Box.Focus();
        }

        /// <summary>Focus passing on to the inner box is no loss of focus.</summary>
        protected override void OnLostFocus(EventArgs e)
        {
            if (!ContainsFocus)
            {
                base.OnLostFocus(e);
            }
        }

        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            PerformLayout();
        }
    }

    public class GEdit : GRichTextBox
    {
    }

    public class GTextBox : GEdit
    {
    }

    /// <summary>A text box with a button at its right end that raises ButtonClick.</summary>
    public class GButtonEdit : GEdit
    {
        private readonly GButton button;

        public GButtonEdit()
        {
            button = new GButton { Dock = DockStyle.Right, Width = 24, Text = "...", TabStop = false };
            button.Click += (sender, e) => ButtonClick?.Invoke(this, e);
            Controls.Add(button);
            button.BringToFront();
        }

        public event EventHandler ButtonClick;

        public string ButtonCaption
        {
            get => button.Text;
            set => button.Text = value;
        }

        public int ButtonWidth
        {
            get => button.Width;
            set => button.Width = value;
        }
    }
}
