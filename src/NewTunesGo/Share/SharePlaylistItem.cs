/*
 * Shows one Music track as a list row with a cover image, a title, the first artist and a hidden
 * link box, and writes in-place edits back to that track. The edit and link buttons each reveal a
 * text box and focus it. When that box or the row loses focus, one shared handler hides the box
 * and copies any changed value into the track. Removal is only raised as ApplyRemoved for the
 * owner to handle.
 */
using NewTunesGo;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.Share
{
	[ToolboxItem(true)]
	public class SharePlaylistItem : GPhotoItem
	{
		public event EventHandler ApplyRemoved;

		public Music MusicTrack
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

		public Image CoverImage
		{
			get
			{
				return this.img.Image;
			}
			set
			{
				this.img.Image = value;
			}
		}

		public SharePlaylistItem(Music music)
		{
			this.InitializeComponent();
			this.trackItem = music;
		}

		private void SharePlaylistItem_LostFocus(object sender, EventArgs e)
		{
			// The link box is checked first. If it was open, only the URL is saved and the title
			// is not re-truncated. Otherwise the title box is hidden and a changed title goes to
			// both the label and the track.
			if (this.txtUrl.Visible)
			{
				this.txtUrl.Visible = false;
				if (this.MusicTrack.youtube != this.txtUrl.Text)
				{
					DataCollectLogger.LogEmptyEvent("Share_LinkEdit");
					this.MusicTrack.youtube = this.txtUrl.Text;
					return;
				}
			}
			else
			{
				this.txtTitle.Visible = false;
				if (this.lbName.Text != this.txtTitle.Text)
				{
					DataCollectLogger.LogEmptyEvent("Share_Edit");
					this.MusicTrack.title = (this.lbName.Text = this.txtTitle.Text);
				}
				this.TruncateName();
			}
		}

		private void SharePlaylistItem_Load(object sender, EventArgs e)
		{
			// Handlers are attached in Load, after InitializeComponent has created the text boxes.
			base.LostFocus += new EventHandler(this.SharePlaylistItem_LostFocus);
			this.txtUrl.LostFocus += new EventHandler(this.SharePlaylistItem_LostFocus);
			this.txtTitle.LostFocus += new EventHandler(this.SharePlaylistItem_LostFocus);
			this.lbName.Text = (this.txtTitle.Text = this.trackItem.title);
			this.lbSonger.Text = ((this.trackItem.artists != null && this.trackItem.artists.Length > 0) ? this.trackItem.artists[0] : string.Empty);
			this.txtUrl.Text = this.trackItem.youtube;
			this.TruncateName();
		}

		private void TruncateName()
		{
			int num = MeasureDisplayWidth(this.lbName.Text);
			if (num > 35)
			{
				// This keeps the share of characters that fits 35 width units. A 50-character
				// ASCII title of width 50 keeps 35 characters. Twenty non-ASCII characters of
				// width 40 keep 17, because 20/40*35 = 17.5 is truncated. Each shortened title
				// ends in "...".
				this.lbName.Text = this.lbName.Text.Substring(0, (int)((double)this.lbName.Text.Length * 1.0 / (double)num * 35.0)) + "...";
			}
		}

		public int MeasureDisplayWidth(string text)
		{
			int num = 0;
			int length = text.Length;
			string character = "";
			for (int i = 0; i < length; i++)
			{
				character = text.Substring(i, 1);
				int num2 = Convert.ToChar(character);
				// Characters in the ASCII range count as one unit, and all others count as two.
				if (num2 >= 0 && num2 <= 127)
				{
					num++;
				}
				else
				{
					num += 2;
				}
			}
			return num;
		}

		private void SharePlaylistItem_MouseEnter(object sender, EventArgs e)
		{
			this.btnRemove.Visible = true;
			this.btnEdit.Visible = true;
		}

		private void SharePlaylistItem_MouseLeave(object sender, EventArgs e)
		{
			this.btnRemove.Visible = false;
			this.btnEdit.Visible = false;
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			if (this.ApplyRemoved != null)
			{
				this.ApplyRemoved(this, new EventArgs());
			}
		}

		private void btnEdit_Click(object sender, EventArgs e)
		{
			this.txtTitle.Visible = true;
			this.txtTitle.Focus();
		}

		private void btnShowLink_Click(object sender, EventArgs e)
		{
			DataCollectLogger.LogEmptyEvent("Share_Linkicon");
			this.txtUrl.Visible = true;
			this.txtUrl.Focus();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.ImageItem = new GCustomListViewSubItem();
			this.img = new GImage();
			this.TitleItem = new GCustomListViewSubItem();
			this.lbName = new GLabel();
			this.lbSonger = new GLabel();
			this.txtUrl = new GEdit();
			this.btnShowLink = new GButton();
			this.txtTitle = new GEdit();
			this.btnEdit = new GButton();
			this.btnRemove = new GButton();
			this.ImageItem.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.img).BeginInit();
			this.TitleItem.SuspendLayout();
			base.SuspendLayout();
			this.ImageItem.GControls.Add(this.img);
			this.ImageItem.Name = "ImageItem";
			this.ImageItem.Text = "gCustomListViewSubItem1";
			this.ImageItem.Width = 100;
			this.img.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.img.DockWithMargin = true;
			this.img.Location = new Point(5, 5);
			this.img.Margin = new Padding(10);
			this.img.Name = "img";
			this.img.Size = new Size(90, 90);
			this.img.SizeMode = PictureBoxSizeMode.StretchImage;
			this.img.SkinName = "imgNoVideoCover";
			this.TitleItem.GControls.Add(this.lbName);
			this.TitleItem.GControls.Add(this.lbSonger);
			this.TitleItem.GControls.Add(this.txtUrl);
			this.TitleItem.GControls.Add(this.btnShowLink);
			this.TitleItem.GControls.Add(this.txtTitle);
			this.TitleItem.Name = "TitleItem";
			this.TitleItem.Text = "gCustomListViewSubItem2";
			this.TitleItem.Width = 395;
			this.lbName.AutoSize = true;
			this.lbName.Font = new System.Drawing.Font("Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lbName.ForeColor = Color.DimGray;
			this.lbName.Location = new Point(13, 15);
			this.lbName.Name = "lbName";
			this.lbName.Size = new Size(196, 19);
			this.lbName.Text = "Music Name - arits(album)";
			this.lbSonger.AutoSize = true;
			this.lbSonger.ForeColor = SystemColors.ControlDark;
			this.lbSonger.Location = new Point(39, 54);
			this.lbSonger.Name = "lbSonger";
			this.lbSonger.Size = new Size(41, 13);
			this.lbSonger.Text = "Songer";
			this.txtUrl.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.txtUrl.Location = new Point(15, 70);
			this.txtUrl.Name = "txtUrl";
			this.txtUrl.Padding = new Padding(0, 2, 0, 0);
			this.txtUrl.Size = new Size(350, 26);
			this.txtUrl.TabStop = true;
			this.txtUrl.Visible = false;
			this.btnShowLink.BackgroundSkin = "btnShareLink";
			this.btnShowLink.Location = new Point(17, 50);
			this.btnShowLink.Name = "btnShowLink";
			this.btnShowLink.Size = new Size(17, 17);
			this.btnShowLink.TabIndex = 2;
			this.btnShowLink.Click += new EventHandler(this.btnShowLink_Click);
			this.txtTitle.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.txtTitle.Font = new System.Drawing.Font("Tahoma", 12f);
			this.txtTitle.Location = new Point(16, 12);
			this.txtTitle.Margin = new Padding(5, 3, 3, 3);
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.Size = new Size(349, 31);
			this.txtTitle.TabStop = true;
			this.txtTitle.Visible = false;
			this.btnEdit.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.btnEdit.BackgroundSkin = "btnShareEdit";
			this.btnEdit.Location = new Point(569, 10);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new Size(17, 17);
			this.btnEdit.Visible = false;
			this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
			this.btnRemove.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.btnRemove.BackgroundSkin = "btnShareRemove";
			this.btnRemove.Location = new Point(588, 10);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new Size(17, 17);
			this.btnRemove.TabIndex = 1;
			this.btnRemove.Visible = false;
			this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.GControls.Add(this.btnEdit);
			base.GControls.Add(this.btnRemove);
			base.GControls.Add(this.ImageItem);
			base.GControls.Add(this.TitleItem);
			base.Name = "SharePlaylistItem";
			base.Size = new Size(615, 100);
			base.SubItems.Add(this.ImageItem);
			base.SubItems.Add(this.TitleItem);
			base.View = View.Details;
			base.Load += new EventHandler(this.SharePlaylistItem_Load);
			base.MouseEnter += new EventHandler(this.SharePlaylistItem_MouseEnter);
			base.MouseLeave += new EventHandler(this.SharePlaylistItem_MouseLeave);
			this.ImageItem.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.img).EndInit();
			this.TitleItem.ResumeLayout(false);
			this.TitleItem.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private Music trackItem;

		private IContainer components;

		private GCustomListViewSubItem ImageItem;

		private GCustomListViewSubItem TitleItem;

		private GImage img;

		private GLabel lbName;

		private GLabel lbSonger;

		private GButton btnEdit;

		private GButton btnRemove;

		private GEdit txtUrl;

		private GButton btnShowLink;

		private GEdit txtTitle;
	}
}
