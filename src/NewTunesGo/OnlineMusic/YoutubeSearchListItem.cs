/*
 * Shows one search result as a list row: a thumbnail cell and a title cell holding name, duration
 * and view-count labels, filled from the MediaItem given to the constructor.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace NewTunesGo.OnlineMusic
{
    [ToolboxItem(true)]
    public class YoutubeSearchListItem : GPhotoItem
    {
        private MediaItem trackItem = null;
        private IContainer components = null;
        private GCustomListViewSubItem ImageItem;
        private GCustomListViewSubItem TitleItem;
        private GImage gImg;
        private GLabel lbName;
        private GLabel lbTime;
        private GLabel lbViews;

        /// <summary>
        /// Setting Track only swaps the stored item; the labels keep the text written by the
        /// constructor.
        /// </summary>
        public MediaItem Track
        {
            get
            {
                return this.trackItem;
            }
            set
            {
                this.trackItem = value;
            }
        }

        /// <summary>
        /// Reads and writes the thumbnail control directly, which stretches the picture to fill its
        /// cell.
        /// </summary>
        public Image CoverImage
        {
            get
            {
                return this.gImg.Image;
            }
            set
            {
                this.gImg.Image = value;
            }
        }

        public YoutubeSearchListItem(MediaItem infoItem)
        {
            // Must run first, because the labels written below do not exist until it creates them.
            this.InitializeComponent();
            this.trackItem = infoItem;
            this.lbName.Text = infoItem.Title;
            this.lbViews.Text = infoItem.Copyright + " views";
            this.lbTime.Text = infoItem.PlaybackPosition.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ImageItem = new GCustomListViewSubItem();
            this.gImg = new GImage();
            this.TitleItem = new GCustomListViewSubItem();
            this.lbName = new GLabel();
            this.lbTime = new GLabel();
            this.lbViews = new GLabel();
            this.ImageItem.SuspendLayout();
            ((ISupportInitialize) this.gImg).BeginInit();
            this.TitleItem.SuspendLayout();
            this.SuspendLayout();
            this.ImageItem.GControls.Add((GControl) this.gImg);
            this.ImageItem.Name = "ImageItem";
            this.ImageItem.Text = "gCustomListViewSubItem1";
            this.ImageItem.Width = 160;
            GControl gControl1 = (GControl) this.gImg;
            gControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gControl1.Dock = DockStyle.Fill;
            gControl1.DockWithMargin = true;
            gControl1.Location = new Point(14, 10);
            gControl1.Margin = new Padding(10);
            gControl1.Name = "img";
            gControl1.Size = new Size(136, 80);
            this.gImg.SizeMode = PictureBoxSizeMode.StretchImage;
            this.TitleItem.GControls.Add((GControl) this.lbName);
            this.TitleItem.GControls.Add((GControl) this.lbTime);
            this.TitleItem.GControls.Add((GControl) this.lbViews);
            this.TitleItem.Name = "TitleItem";
            this.TitleItem.Text = "gCustomListViewSubItem2";
            this.TitleItem.Width = 831;
            GControl gControl2 = (GControl) this.lbName;
            gControl2.AutoSize = true;
            gControl2.Font = new Font("Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
            gControl2.ForeColor = Color.DimGray;
            gControl2.Location = new Point(13, 15);
            gControl2.Name = "lbName";
            gControl2.Size = new Size(196, 19);
            gControl2.Text = "Music Name - arits(album)";
            GControl gControl3 = (GControl) this.lbTime;
            gControl3.AutoSize = true;
            gControl3.ForeColor = SystemColors.ControlDark;
            gControl3.Location = new Point(14, 64);
            gControl3.Name = "lbTime";
            gControl3.Size = new Size(35, 13);
            gControl3.Text = "00:00";
            GControl gControl4 = (GControl) this.lbViews;
            gControl4.AutoSize = true;
            gControl4.ForeColor = SystemColors.ControlDark;
            gControl4.Location = new Point(261, 64);
            gControl4.Name = "lbViews";
            gControl4.Size = new Size(73, 13);
            gControl4.TabIndex = 1;
            gControl4.Text = "500000 views";
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add((GControl) this.ImageItem);
            this.GControls.Add((GControl) this.TitleItem);
            this.Name = "YoutubeSearchListItem";
            this.Size = new Size(1029, 100);
            this.SubItems.Add(this.ImageItem);
            this.SubItems.Add(this.TitleItem);
            this.View = View.Details;
            this.ImageItem.ResumeLayout(false);
            ((ISupportInitialize) this.gImg).EndInit();
            this.TitleItem.ResumeLayout(false);
            this.TitleItem.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
