// Stand-in for the WUL UI library: GLabel, GSkinLabel and GLinkLabel, G controls that paint their text.
using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Forms;

namespace WUL.Ctrls
{
    public class GLabel : GControl
    {
        private ContentAlignment textAlign = ContentAlignment.TopLeft;
        private bool autoEllipsis;
        private bool autoHeight;
        private bool wordWrap = true;

        public GLabel()
        {
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
        }

        public ContentAlignment TextAlign
        {
            get => textAlign;
            set
            {
                textAlign = value;
                Invalidate();
            }
        }

        public bool AutoEllipsis
        {
            get => autoEllipsis;
            set
            {
                autoEllipsis = value;
                Invalidate();
            }
        }

        public bool WordWrap
        {
            get => wordWrap;
            set
            {
                wordWrap = value;
                FitSize();
                Invalidate();
            }
        }

        /// <summary>Keeps the width and makes the height fit the wrapped text.</summary>
        public bool AutoHeight
        {
            get => autoHeight;
            set
            {
                autoHeight = value;
                FitSize();
            }
        }

        public override bool AutoSize
        {
            get => base.AutoSize;
            set
            {
                base.AutoSize = value;
                FitSize();
            }
        }

        internal TextFormatFlags TextFlags
        {
            get
            {
                TextFormatFlags flags = ContentFlags.From(textAlign);
                flags |= wordWrap && !AutoSize ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine;
                if (autoEllipsis)
                {
                    flags |= TextFormatFlags.EndEllipsis;
                }
                return flags;
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size text = TextRenderer.MeasureText(ShownText ?? string.Empty, Font, new Size(autoHeight ? Math.Max(1, Width - Padding.Horizontal) : int.MaxValue, int.MaxValue),
                autoHeight && wordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine);
            return new Size(text.Width + Padding.Horizontal, text.Height + Padding.Vertical);
        }

        private void FitSize()
        {
            if (AutoSize)
            {
                Size = GetPreferredSize(Size.Empty);
            }
            else if (autoHeight)
            {
                Height = GetPreferredSize(Size.Empty).Height;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitSize();
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            FitSize();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (autoHeight && !AutoSize)
            {
                FitSize();
            }
        }

        protected override void OnPaintForeground(SkinPaintEventArgs e)
        {
            base.OnPaintForeground(e);
            Color color = Enabled ? Faded(TextColor) : SystemColors.GrayText;
            TextRenderer.DrawText(e.Graphics, Text, Font, GetClientRectangle(), color, TextFlags);
        }

        internal virtual Color TextColor => ForeColor;

        internal virtual string ShownText => Text;
    }

    public class GSkinLabel : GLabel
    {
    }

    public class GLinkLabelLinkClickedEventArgs : EventArgs
    {
        public GLinkLabelLinkClickedEventArgs(MouseButtons button)
        {
            Button = button;
        }

        public MouseButtons Button { get; }
    }

    public delegate void GLinkLabelLinkClickedEventHandler(object sender, GLinkLabelLinkClickedEventArgs e);

    /// <summary>A label whose text is a link: it shows a hand cursor and raises LinkClicked when clicked.</summary>
    public class GLinkLabel : GLabel
    {
        private bool visited;

        public GLinkLabel()
        {
            Cursor = Cursors.Hand;
        }

        public event GLinkLabelLinkClickedEventHandler LinkClicked;

        public Color LinkColor { get; set; } = Color.Blue;

        public Color VisitedLinkColor { get; set; } = Color.Purple;

        public LinkBehavior LinkBehavior { get; set; }

        public bool UseCompatibleTextRendering { get; set; }

        internal override Color TextColor => visited ? VisitedLinkColor : LinkColor;

        /// <summary>The program gives link texts the little HTML of its HTML labels (a device name in a font colour): shown and measured without tags.</summary>
        internal override string ShownText => Html.GHtmlLabel.Plain(Text);

        protected override void OnPaintForeground(SkinPaintEventArgs e)
        {
            bool underline = LinkBehavior == LinkBehavior.AlwaysUnderline || LinkBehavior == LinkBehavior.SystemDefault
                || (LinkBehavior == LinkBehavior.HoverUnderline && Hot);
            using (Font font = new Font(Font, underline ? Font.Style | FontStyle.Underline : Font.Style))
            {
                TextRenderer.DrawText(e.Graphics, ShownText, font, GetClientRectangle(), Enabled ? Faded(TextColor) : SystemColors.GrayText, TextFlags);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (Enabled)
            {
                visited = true;
                Invalidate();
                LinkClicked?.Invoke(this, new GLinkLabelLinkClickedEventArgs(e.Button));
            }
        }
    }

    /// <summary>Maps a ContentAlignment to the text flags that place text that way.</summary>
    internal static class ContentFlags
    {
        public static TextFormatFlags From(ContentAlignment align)
        {
            TextFormatFlags flags = TextFormatFlags.NoPrefix;
            if ((align & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
            {
                flags |= TextFormatFlags.HorizontalCenter;
            }
            else if ((align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
            {
                flags |= TextFormatFlags.Right;
            }
            if ((align & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
            {
                flags |= TextFormatFlags.VerticalCenter;
            }
            else if ((align & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
            {
                flags |= TextFormatFlags.Bottom;
            }
            return flags;
        }

        /// <summary>Places a box of the given size inside the bounds as the alignment says.</summary>
        public static Rectangle Place(Rectangle bounds, Size size, ContentAlignment align)
        {
            int x = bounds.Left;
            int y = bounds.Top;
            if ((align & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
            {
                x += (bounds.Width - size.Width) / 2;
            }
            else if ((align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
            {
                x = bounds.Right - size.Width;
            }
            if ((align & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
            {
                y += (bounds.Height - size.Height) / 2;
            }
            else if ((align & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
            {
                y = bounds.Bottom - size.Height;
            }
            return new Rectangle(new Point(x, y), size);
        }
    }
}
