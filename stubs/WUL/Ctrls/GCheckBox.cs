// Stand-in for the WUL UI library: GCheckBox and GRadioButton, G controls that draw a check mark and raise their check events.
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ContentAlignment = System.Drawing.ContentAlignment;
using WUL.Forms;

namespace WUL.Ctrls
{
    public class CheckStateChangedEventArgs : EventArgs
    {
        public CheckStateChangedEventArgs(CheckState oldState, CheckState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public CheckState OldState { get; }

        public CheckState NewState { get; }
    }

    public delegate void CheckStateChangedEventHandler(object sender, CheckStateChangedEventArgs e);

    public class GCheckBox : GControl
    {
        private CheckState checkState;

        public GCheckBox()
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.StandardClick, true);
        }

        /// <summary>A box made without a size (a form's format boxes) has WinForms' CheckBox size.</summary>
        protected override Size DefaultSize => new Size(104, 24);

        public event EventHandler CheckedChanged;

        public CheckState CheckState
        {
            get => checkState;
            set
            {
                if (value == checkState)
                {
                    return;
                }
                checkState = value;
                Invalidate();
                OnCheckedChanged(EventArgs.Empty);
            }
        }

        public bool Checked
        {
            get => checkState != CheckState.Unchecked;
            set => CheckState = value ? CheckState.Checked : CheckState.Unchecked;
        }

        public ContentAlignment ContentLayout { get; set; } = ContentAlignment.MiddleLeft;

        /// <summary>Gap between box and text.</summary>
        public int Spacing { get; set; } = 3;

        public bool WordWrap { get; set; }

        public bool AutoEllipsis { get; set; }

        protected virtual void OnCheckedChanged(EventArgs e)
        {
            CheckedChanged?.Invoke(this, e);
        }

        protected override void OnClick(EventArgs e)
        {
            Toggle();
            base.OnClick(e);
        }

        protected virtual void Toggle()
        {
            Checked = !Checked;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode == Keys.Space && Enabled)
            {
                Toggle();
            }
        }

        protected virtual void DrawGlyph(Graphics graphics, Point location)
        {
            CheckBoxState state = checkState == CheckState.Checked ? (Enabled ? CheckBoxState.CheckedNormal : CheckBoxState.CheckedDisabled)
                : checkState == CheckState.Indeterminate ? CheckBoxState.MixedNormal : (Enabled ? CheckBoxState.UncheckedNormal : CheckBoxState.UncheckedDisabled);
            CheckBoxRenderer.DrawCheckBox(graphics, location, state);
        }

        protected override void OnPaintForeground(SkinPaintEventArgs e)
        {
            base.OnPaintForeground(e);
            Rectangle area = GetClientRectangle();
            Size glyph = new Size(13, 13);
            TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | (WordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine)
                | (AutoEllipsis ? TextFormatFlags.EndEllipsis : 0);
            Size text = string.IsNullOrEmpty(Text) ? Size.Empty : TextRenderer.MeasureText(Text, Font, new Size(Math.Max(1, area.Width - glyph.Width - Spacing), area.Height), flags);
            Size content = new Size(glyph.Width + (text.Width > 0 ? Spacing + text.Width : 0), Math.Max(glyph.Height, text.Height));
            Rectangle box = ContentFlags.Place(area, content, ContentLayout);
            DrawGlyph(e.Graphics, new Point(box.Left, box.Top + (box.Height - glyph.Height) / 2));
            if (text.Width > 0)
            {
                TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(box.Left + glyph.Width + Spacing, box.Top, area.Right - box.Left - glyph.Width - Spacing, box.Height),
                    Enabled ? Faded(ForeColor) : SystemColors.GrayText, flags);
            }
        }
    }

    /// <summary>A check box drawn round; checking it unchecks the other radio buttons of its parent.</summary>
    public class GRadioButton : GCheckBox
    {
        protected override void Toggle()
        {
            Checked = true;
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            if (Checked && ParentControl != null)
            {
                foreach (Control sibling in ParentControl.Controls)
                {
                    if (sibling != this && sibling is GRadioButton radio)
                    {
                        radio.Checked = false;
                    }
                }
            }
            base.OnCheckedChanged(e);
        }

        protected override void DrawGlyph(Graphics graphics, Point location)
        {
            RadioButtonRenderer.DrawRadioButton(graphics, location, Checked ? RadioButtonState.CheckedNormal : RadioButtonState.UncheckedNormal);
        }
    }
}
