// Stand-in for the WUL UI library: GPhotoView and GPhotoItem, a list view whose items carry a thumbnail of a file or image.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WUL.Engine;
using WUL.Forms;

namespace WUL.Ctrls
{
    public enum GPhotoSizeMode
    {
        Max,
        Zoom,
        CenterZoom,
        Tile,
        NotifiSmallSize
    }

    public class GPhotoView : GCustomListView
    {
        private Size thumbSize = new Size(96, 96);
        private ThumbnailSize thumbnailSize = ThumbnailSize.Large;

        /// <summary>Size of the thumbnails; setting it makes ThumbnailSize Custom.</summary>
        public Size ThumbSize
        {
            get => thumbSize;
            set
            {
                thumbSize = value;
                thumbnailSize = ThumbnailSize.Custom;
                LayoutItems();
            }
        }

        public ThumbnailSize ThumbnailSize
        {
            get => thumbnailSize;
            set
            {
                thumbnailSize = value;
                int side = value == ThumbnailSize.Small ? 32 : value == ThumbnailSize.Medium ? 64 : value == ThumbnailSize.Large ? 96 : value == ThumbnailSize.XLarge ? 128 : thumbSize.Width;
                thumbSize = new Size(side, value == ThumbnailSize.Custom ? thumbSize.Height : side);
                LayoutItems();
            }
        }

        public GPhotoSizeMode SizeMode { get; set; } = GPhotoSizeMode.Zoom;

        /// <summary>Skin shown for an item whose thumbnail could not be made.</summary>
        public string ErrorPhotoSkin { get; set; }

        /// <summary>Skin shown for an item that has no thumbnail yet.</summary>
        public string CoverSkin { get; set; }

        public string HeaderSkin { get; set; }

        /// <summary>A frame is drawn round selected tiles.</summary>
        public bool BorderSelect { get; set; }

        /// <summary>Zebra stripes also fill the space below the last row; the stand-in stripes the rows only.</summary>
        public bool FullZebras { get; set; }

        public Size ScrollBarSize { get; set; }

        public new GPhotoItemCollection Items => (GPhotoItemCollection)ItemList;

        protected override GListItemCollection CreateItems()
        {
            return new GPhotoItemCollection(this);
        }

        public class GPhotoItemCollection : GCustomListViewItemCollection
        {
            internal GPhotoItemCollection(GPhotoView owner) : base(owner)
            {
            }

            public new GPhotoItem this[int index] => (GPhotoItem)base[index];
        }
    }

    /// <summary>An item with a thumbnail, built from its file or from an image; in the icon views the thumbnail is drawn at its top.</summary>
    public class GPhotoItem : GCustomListViewItem
    {
        private string fileName;
        private Image thumbnail;
        private bool thumbnailFailed;

        public string FileName
        {
            get => fileName;
            set
            {
                fileName = value;
                thumbnailFailed = false;
            }
        }

        /// <summary>Length of the file in bytes (0 when there is none).</summary>
        [Browsable(false)]
        public long FileSize => !string.IsNullOrEmpty(fileName) && File.Exists(fileName) ? new FileInfo(fileName).Length : 0;

        /// <summary>Skin shown until a thumbnail is built.</summary>
        public string CoverSkin { get; set; }

        internal GPhotoView PhotoView => Owner as GPhotoView;

        /// <summary>Where the item draws its icon (the thumbnail; empty outside the icon views), else the whole item.</summary>
        public Rectangle GetPortionRect(ItemBoundsPortion portion)
        {
            if (portion != ItemBoundsPortion.Icon)
            {
                return new Rectangle(0, 0, Width, Height);
            }
            return View == View.LargeIcon || View == View.Tile ? new Rectangle(0, 0, Width, Math.Min(Height, PhotoView?.ThumbSize.Height ?? Height)) : Rectangle.Empty;
        }

        /// <summary>Builds the thumbnail from the file.</summary>
        protected virtual void BuildThumbnail()
        {
            BuildThumbnail(fileName ?? string.Empty);
        }

        /// <summary>Builds the thumbnail from the image file at the path.</summary>
        internal override void LoadThumbnail(string path)
        {
            Image image = null;
            try
            {
                if (File.Exists(path))
                {
                    using (Image source = Image.FromFile(path))
                    {
                        image = new Bitmap(source);
                    }
                }
            }
            catch (Exception)
            {
                thumbnailFailed = true;
            }
            BuildThumbnail(image);
        }

        /// <summary>Makes the thumbnail from the image, scaled to the view's thumbnail size (null clears it).</summary>
        protected virtual void BuildThumbnail(Image image)
        {
            thumbnail?.Dispose();
            thumbnail = null;
            if (image != null)
            {
                Size size = PhotoView?.ThumbSize ?? new Size(96, 96);
                double scale = Math.Min((double)size.Width / image.Width, (double)size.Height / image.Height);
                thumbnail = new Bitmap(image, Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale)));
            }
            Invalidate();
        }

        protected override void OnPaintForeground(SkinPaintEventArgs e)
        {
            base.OnPaintForeground(e);
            bool icons = View == View.LargeIcon || View == View.Tile;
            if (!icons && SubItems.Count > 0)
            {
                return;
            }
            string skin = thumbnailFailed ? PhotoView?.ErrorPhotoSkin : CoverSkin ?? PhotoView?.CoverSkin;
            Image image = thumbnail ?? (string.IsNullOrEmpty(skin) ? null : SkinEngine.LoadImage(skin));
            Size size = PhotoView?.ThumbSize ?? image?.Size ?? Size.Empty;
            // A row without sub-items shows the thumbnail, scaled to the row, at its left and the text beside it.
            Rectangle area = icons ? new Rectangle(0, 0, Width, size.Height) : new Rectangle(0, 0, Math.Min(size.Width, Height), Height);
            if (image != null)
            {
                double scale = icons ? 1 : Math.Min(1, Math.Min((double)area.Width / image.Width, (double)area.Height / image.Height));
                Rectangle box = ContentFlags.Place(area, new Size((int)(image.Width * scale), (int)(image.Height * scale)), ContentAlignment.MiddleCenter);
                DrawImageFaded(e.Graphics, image, box);
            }
            if (!icons)
            {
                TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(area.Right + 8, 0, Math.Max(0, Width - area.Right - 8), Height),
                    Owner == null ? ForeColor : Owner.ItemForeColor(this, ForeColor), TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
            }
            if (Selected && PhotoView != null && PhotoView.BorderSelect)
            {
                using (Pen pen = new Pen(PhotoView.HighlightBackColor, 2))
                {
                    e.Graphics.DrawRectangle(pen, 1, 1, Width - 2, Height - 2);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                thumbnail?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
