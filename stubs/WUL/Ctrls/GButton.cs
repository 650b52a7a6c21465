// Stand-in for the WUL UI library: GButton and GSplitButton, G controls that paint glyph and text by state and raise Click.
using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Engine;
using WUL.Forms;

namespace WUL.Ctrls
{
    public class GButton : GControl, IButtonControl
    {
        private string glyphSkin;
        private bool isChecked;
        private ContentAlignment contentLayout = ContentAlignment.MiddleCenter;
        private TextGlyphRelation textGlyphRelation = TextGlyphRelation.GlyphBeforeText;

        public GButton()
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.StandardClick, true);
        }

        public DialogResult DialogResult { get; set; }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        /// <summary>Named skin of the glyph; the stand-in skin gives a blank placeholder.</summary>
        public string GlyphSkin
        {
            get => glyphSkin;
            set
            {
                glyphSkin = value;
                Invalidate();
            }
        }

        /// <summary>A click toggles Checked.</summary>
        public bool AutoCheck { get; set; }

        /// <summary>Checked buttons of one non-zero group in one parent exclude each other.</summary>
        public int GroupIndex { get; set; }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (value == isChecked)
                {
                    return;
                }
                isChecked = value;
                if (value && GroupIndex != 0 && ParentControl != null)
                {
                    foreach (Control sibling in ParentControl.Controls)
                    {
                        if (sibling != this && sibling is GButton button && button.GroupIndex == GroupIndex)
                        {
                            button.Checked = false;
                        }
                    }
                }
                Invalidate();
            }
        }

        public ContentAlignment ContentLayout
        {
            get => contentLayout;
            set
            {
                contentLayout = value;
                Invalidate();
            }
        }

        public TextGlyphRelation TextGlyphRelation
        {
            get => textGlyphRelation;
            set
            {
                textGlyphRelation = value;
                Invalidate();
            }
        }

        public TextEffect TextEffect { get; set; }

        /// <summary>Gap between glyph and text.</summary>
        public int Spacing { get; set; } = 3;

        /// <summary>How far the content moves while the button is pressed.</summary>
        public Point PressOffset { get; set; } = new Point(1, 1);

        /// <summary>Paints the system's push button behind the content.</summary>
        public bool UseSysBackground { get; set; } = true;

        public bool WordWrap { get; set; }

        public bool AutoEllipsis { get; set; }

        public void NotifyDefault(bool value)
        {
        }

        public void PerformClick()
        {
            if (Enabled)
            {
                OnClick(EventArgs.Empty);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            if (AutoCheck)
            {
                Checked = GroupIndex != 0 || !Checked;
            }
            base.OnClick(e);
            if (DialogResult != DialogResult.None && FindForm() is Form form)
            {
                form.DialogResult = DialogResult;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Enter)
            {
                PerformClick();
            }
        }

        protected override void OnPaintBackground(SkinPaintEventArgs e)
        {
            base.OnPaintBackground(e);
            Rectangle bounds = ClientRectangle;
            if (UseSysBackground)
            {
                ButtonRenderer.DrawButton(e.Graphics, bounds, !Enabled ? System.Windows.Forms.VisualStyles.PushButtonState.Disabled
                    : Pressed || Checked ? System.Windows.Forms.VisualStyles.PushButtonState.Pressed
                    : Hot ? System.Windows.Forms.VisualStyles.PushButtonState.Hot : System.Windows.Forms.VisualStyles.PushButtonState.Normal);
            }
            else if (Enabled && (Hot || Pressed || Checked))
            {
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(Pressed || Checked ? 60 : 30, SystemColors.Highlight)))
                {
                    e.Graphics.FillRectangle(brush, bounds);
                }
            }
        }

        protected override void OnPaintForeground(SkinPaintEventArgs e)
        {
            base.OnPaintForeground(e);
            Rectangle area = GetClientRectangle();
            if (Pressed)
            {
                area.Offset(PressOffset);
            }
            Image glyph = string.IsNullOrEmpty(glyphSkin) ? null : SkinEngine.LoadImage(glyphSkin);
            Size glyphSize = glyph == null ? Size.Empty : glyph.Size;
            TextFormatFlags flags = TextFormatFlags.NoPrefix | (WordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine)
                | (AutoEllipsis ? TextFormatFlags.EndEllipsis : 0);
            bool vertical = textGlyphRelation == TextGlyphRelation.GlyphAboveText || textGlyphRelation == TextGlyphRelation.TextAboveGlyph
                || textGlyphRelation == TextGlyphRelation.TextUnderGlyph || textGlyphRelation == TextGlyphRelation.GlyphTextVertical;
            Size textSize = string.IsNullOrEmpty(Text) ? Size.Empty
                : TextRenderer.MeasureText(Text, Font, new Size(vertical ? area.Width : Math.Max(1, area.Width - glyphSize.Width - Spacing), area.Height), flags);
            int gap = glyph != null && textSize.Width > 0 ? Spacing : 0;
            Size content = vertical ? new Size(Math.Max(glyphSize.Width, textSize.Width), glyphSize.Height + gap + textSize.Height)
                : new Size(glyphSize.Width + gap + textSize.Width, Math.Max(glyphSize.Height, textSize.Height));
            Rectangle box = ContentFlags.Place(area, content, contentLayout);
            bool textFirst = textGlyphRelation == TextGlyphRelation.TextBeforeGlyph || textGlyphRelation == TextGlyphRelation.TextAboveGlyph;
            Rectangle glyphBox;
            Rectangle textBox;
            if (vertical)
            {
                int glyphTop = textFirst ? box.Top + textSize.Height + gap : box.Top;
                glyphBox = new Rectangle(box.Left + (box.Width - glyphSize.Width) / 2, glyphTop, glyphSize.Width, glyphSize.Height);
                textBox = new Rectangle(area.Left, textFirst ? box.Top : box.Top + glyphSize.Height + gap, area.Width, textSize.Height);
                flags |= TextFormatFlags.HorizontalCenter;
            }
            else
            {
                int glyphLeft = textFirst ? box.Left + textSize.Width + gap : box.Left;
                glyphBox = new Rectangle(glyphLeft, box.Top + (box.Height - glyphSize.Height) / 2, glyphSize.Width, glyphSize.Height);
                textBox = new Rectangle(textFirst ? box.Left : box.Left + glyphSize.Width + gap, box.Top + (box.Height - textSize.Height) / 2, textSize.Width, textSize.Height);
            }
            if (glyph != null)
            {
                DrawImageFaded(e.Graphics, glyph, glyphBox);
            }
            // A close glyph, blank as every skin image, shows a cross.
            if (glyph != null && glyphSkin.IndexOf("Close", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                TextRenderer.DrawText(e.Graphics, "\u00D7", Font, area, Faded(ForeColor), TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            if (textSize.Width > 0)
            {
                if (TextEffect == TextEffect.ThreeD)
                {
                    Rectangle shadow = textBox;
                    shadow.Offset(1, 1);
                    TextRenderer.DrawText(e.Graphics, Text, Font, shadow, Faded(Color.FromArgb(80, Color.Black)), flags);
                }
                TextRenderer.DrawText(e.Graphics, Text, Font, textBox, Enabled ? Faded(ForeColor) : SystemColors.GrayText, flags);
            }
        }
    }

    public enum SplitButtonStyle
    {
        None,
        RightHalf,
        BottomHalf
    }

    /// <summary>A button whose split part opens its drop-down menu; the rest clicks.</summary>
    public class GSplitButton : GButton
    {
        private Point lastDown;

        public ContextMenuStrip DropDownMenu { get; set; }

        public SplitButtonStyle SplitStyle { get; set; } = SplitButtonStyle.RightHalf;

        private bool InSplitPart(Point p)
        {
            switch (SplitStyle)
            {
                case SplitButtonStyle.BottomHalf:
                    return p.Y >= Height / 2;
                case SplitButtonStyle.RightHalf:
                    return p.X >= Width - Math.Min(16, Width / 2);
                default:
                    return false;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            lastDown = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnClick(EventArgs e)
        {
            if (DropDownMenu != null && InSplitPart(lastDown))
            {
                DropDownMenu.Show(this, new Point(0, Height), ToolStripDropDownDirection.BelowRight);
                return;
            }
            base.OnClick(e);
        }
    }
}
