// Stand-in for the WUL UI library: GProgressBar, GSplitter and GToolTip.
using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Forms;

namespace WUL.Ctrls
{
    /// <summary>Paints how far Value has got from 0 to Maximum; a marquee bar runs a moving block on a timer.</summary>
    public class GProgressBar : GControl
    {
        private int maximum = 100;
        private int value;
        private ProgressBarStyle style = ProgressBarStyle.Blocks;
        private Timer marquee;
        private int marqueeOffset;

        public GProgressBar()
        {
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
        }

        public int Maximum
        {
            get => maximum;
            set
            {
                maximum = value;
                Value = Value;
            }
        }

        public int Value
        {
            get => value;
            set
            {
                this.value = Math.Max(0, Math.Min(maximum, value));
                Invalidate();
            }
        }

        public int Step { get; set; } = 10;

        /// <summary>Draws the flat bar of the newer skins.</summary>
        public bool NewStyle { get; set; }

        /// <summary>Writes the percentage over the bar.</summary>
        public bool ShowPercent { get; set; } = true;

        public ProgressBarStyle Style
        {
            get => style;
            set
            {
                style = value;
                if (value == ProgressBarStyle.Marquee && marquee == null)
                {
                    marquee = new Timer { Interval = 50 };
                    marquee.Tick += (sender, e) =>
                    {
                        marqueeOffset = (marqueeOffset + 4) % Math.Max(1, Width);
                        Invalidate();
                    };
                }
                if (marquee != null)
                {
                    marquee.Enabled = value == ProgressBarStyle.Marquee;
                }
                Invalidate();
            }
        }

        protected override void OnPaintForeground(SkinPaintEventArgs e)
        {
            base.OnPaintForeground(e);
            Rectangle area = ClientRectangle;
            using (Pen pen = new Pen(SystemColors.ControlDark))
            using (SolidBrush fill = new SolidBrush(Faded(NewStyle ? Color.FromArgb(35, 190, 81) : SystemColors.Highlight)))
            {
                if (style == ProgressBarStyle.Marquee)
                {
                    int block = Math.Max(10, area.Width / 4);
                    e.Graphics.FillRectangle(fill, area.Left + marqueeOffset - block, area.Top, block, area.Height);
                }
                else
                {
                    int width = maximum > 0 ? (int)((long)value * area.Width / maximum) : 0;
                    e.Graphics.FillRectangle(fill, area.Left, area.Top, width, area.Height);
                    if (ShowPercent)
                    {
                        int percent = maximum > 0 ? (int)((long)value * 100 / maximum) : 0;
                        TextRenderer.DrawText(e.Graphics, percent + "%", Font, area, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                }
                if (!NewStyle)
                {
                    e.Graphics.DrawRectangle(pen, area.Left, area.Top, area.Width - 1, area.Height - 1);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                marquee?.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>Resizes the docked control before it, as WinForms' Splitter does.</summary>
    public class GSplitter : Splitter
    {
        public GSplitter()
        {
            // The library's splitters are drawn over their parent's skin.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }
    }

    public class GToolTip : ToolTip
    {
    }
}
