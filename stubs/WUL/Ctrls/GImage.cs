// Stand-in for the WUL UI library: GImage, a G control that shows an image like WinForms' PictureBox.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Engine;
using WUL.Forms;

namespace WUL.Ctrls
{
    public class GImage : GControl, ISupportInitialize
    {
        private Image image;
        private PictureBoxSizeMode sizeMode;
        private int stateIndex;

        public GImage()
        {
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
        }

        public Image Image
        {
            get => image;
            set
            {
                image = value;
                FitSize();
                Invalidate();
            }
        }

        public Image ErrorImage { get; set; }

        public Image InitialImage { get; set; }

        public bool Animated { get; set; }

        public PictureBoxSizeMode SizeMode
        {
            get => sizeMode;
            set
            {
                sizeMode = value;
                FitSize();
                Invalidate();
            }
        }

        /// <summary>Which state of the skin shows (normal, hot, selected...).</summary>
        public int StateIndex
        {
            get => stateIndex;
            set
            {
                stateIndex = value;
                Invalidate();
            }
        }

        /// <summary>Whether the skin has a real image under SkinName; the stand-in skin holds only placeholders.</summary>
        public bool IsSkinValid => false;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            FitSize();
        }

        /// <summary>The image shown: the one set, else the skin's image.</summary>
        protected Image ShownImage => image ?? (string.IsNullOrEmpty(SkinName) ? null : SkinEngine.LoadImage(SkinName));

        private void FitSize()
        {
            if (sizeMode == PictureBoxSizeMode.AutoSize && ShownImage != null)
            {
                Size = ShownImage.Size;
            }
        }

        protected override void OnPaintForeground(SkinPaintEventArgs e)
        {
            base.OnPaintForeground(e);
            Image shown = ShownImage;
            if (shown == null)
            {
                return;
            }
            Rectangle area = GetClientRectangle();
            Rectangle target;
            switch (sizeMode)
            {
                case PictureBoxSizeMode.StretchImage:
                    target = area;
                    break;
                case PictureBoxSizeMode.CenterImage:
                    target = ContentFlags.Place(area, shown.Size, ContentAlignment.MiddleCenter);
                    break;
                case PictureBoxSizeMode.Zoom:
                    double scale = Math.Min((double)area.Width / Math.Max(1, shown.Width), (double)area.Height / Math.Max(1, shown.Height));
                    target = ContentFlags.Place(area, new Size((int)(shown.Width * scale), (int)(shown.Height * scale)), ContentAlignment.MiddleCenter);
                    break;
                default:
                    target = new Rectangle(area.Location, shown.Size);
                    break;
            }
            DrawImageFaded(e.Graphics, shown, target);
        }
    }
}
