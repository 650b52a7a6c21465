/*
 * Shows one media item from a device as a row in a duplicate list, with a checkbox and columns for
 * name, artist, album, format, size and duration. The constructor builds the controls, stores the
 * device, media, header flag, group name and click handler, and then fills the columns. Checkbox
 * clicks go to the caller's handler. The play button, visible only while the pointer is over the
 * row, passes the device and media to the shared AudioPlayControl instance.
 */
using NewTunesGo.MediaPlay;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace NewTunesGo.DeviceManagerUI
{
	[ToolboxItem(true)]
	public class DevDuplicateListItem : GPhotoItem
	{
		/// <summary>
		/// Feeds every column's text and is also what the play button plays.
		/// </summary>
		private MediaItem2 media;

		/// <summary>
		/// Header rows are left unchecked when the row is built. Changing this later through
		/// IsGroupHeader does not re-run ShowMediaInfo.
		/// </summary>
		private bool isGroupHeader = false;

		private string groupName;

		/// <summary>
		/// May be null; chkChecked_Click checks for that before calling it.
		/// </summary>
		private EventHandler chkClickEvent;

		private Device3 device;

		private IContainer components;

		private GCustomListViewSubItem sbChecked;

		private GCustomListViewSubItem sbName;

		private GCustomListViewSubItem sbArtist;

		private GCustomListViewSubItem sbAlbum;

		private GCustomListViewSubItem sbFormat;

		private GCustomListViewSubItem sbSize;

		private GCustomListViewSubItem sbDuration;

		private GCustomListViewSubItem sbTool;

		private GCheckBox chkChecked;

		public GButton btnPlay;

		private GImage imgSpiteLine;

		public DevDuplicateListItem(Device3 sourceDevice, MediaItem2 mediaItem, bool groupHeader, string name, EventHandler checkClickHandler)
		{
			// Must run first, because ShowMediaInfo writes into the sub-items that
			// InitializeComponent creates.
			this.InitializeComponent();
			this.device = sourceDevice;
			this.media = mediaItem;
			this.isGroupHeader = groupHeader;
			((GControl)this.imgSpiteLine).Visible = false;
			this.groupName = name;
			this.chkClickEvent = checkClickHandler;
			// Runs last because it reads both media and isGroupHeader.
			this.ShowMediaInfo();
		}

		private void ShowMediaInfo()
		{
			((GControl)this.sbName).Text = ((NamedItem)this.media).d1();
			((GControl)this.sbArtist).Text = ((AudioInfo)this.media).b1();
			((GControl)this.sbAlbum).Text = ((AudioInfo)this.media).b3();
			((GControl)this.sbFormat).Text = ((MediaFile2)this.media).bo();
			((GControl)this.sbSize).Text = DpiScaler.FormatSize(((MediaInfo)this.media).bw());
			((GControl)this.sbDuration).Text = DpiScaler.smethod_11(this.media.GetDuration());
			// Excluded media get a disabled checkbox and return early, so they are never
			// pre-checked, even when the row is not a header.
			if (MediaExtensions.IsExcluded(this.media))
			{
				((GControl)this.chkChecked).Enabled = false;
				return;
			}
			if (!this.isGroupHeader)
			{
				this.chkChecked.Checked = true;
			}
		}

		/// <summary>
		/// Both InitCheckBox overrides point the base class at chkChecked; the argument passed to
		/// the second one is ignored.
		/// </summary>
		protected override GCheckBox InitCheckBox()
		{
			return this.chkChecked;
		}

		protected override void InitCheckBox(GCheckBox checkBox)
		{
			base.InitCheckBox(this.chkChecked);
		}

		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover(e);
			((GControl)this.btnPlay).Visible = true;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			((GControl)this.btnPlay).Visible = false;
		}

		public bool IsGroupHeader
		{
			get
			{
				return this.isGroupHeader;
			}
			set
			{
				this.isGroupHeader = value;
			}
		}

		public MediaItem2 SourceMedia
		{
			get
			{
				return this.media;
			}
		}

		public string GroupName
		{
			get
			{
				return this.groupName;
			}
		}

		/// <summary>
		/// Passes the checkbox as sender, unchanged, to the caller's handler.
		/// </summary>
		private void chkChecked_Click(object sender, EventArgs e)
		{
			if (this.chkClickEvent != null)
			{
				this.chkClickEvent(sender, e);
			}
		}

		private void btnPlay_Click(object sender, EventArgs e)
		{
			AudioPlayControl instance = AudioPlayControl.GetInstance();
			instance.PlayMediaIfAllowed(this.device, this.media);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Each sub-item is a column, in the order it is added to SubItems. The widths
		/// 37+259+151+140+93+100+100+100 add up to 980 in a 1000×33 row.
		/// </summary>
		private void InitializeComponent()
		{
			this.sbChecked = new GCustomListViewSubItem();
			this.chkChecked = new GCheckBox();
			this.sbName = new GCustomListViewSubItem();
			this.sbArtist = new GCustomListViewSubItem();
			this.sbAlbum = new GCustomListViewSubItem();
			this.sbFormat = new GCustomListViewSubItem();
			this.sbSize = new GCustomListViewSubItem();
			this.sbDuration = new GCustomListViewSubItem();
			this.sbTool = new GCustomListViewSubItem();
			this.btnPlay = new GButton();
			this.imgSpiteLine = new GImage();
			((GScrollableControl)this.sbChecked).SuspendLayout();
			((GScrollableControl)this.sbTool).SuspendLayout();
			((ISupportInitialize)this.imgSpiteLine).BeginInit();
			base.SuspendLayout();
			((GScrollableControl)this.sbChecked).GControls.Add(this.chkChecked);
			((GControl)this.sbChecked).Name = "sbChecked";
			this.sbChecked.Width = 37;
			this.chkChecked.ContentLayout = ContentAlignment.MiddleCenter;
			((GControl)this.chkChecked).Cursor = Cursors.Default;
			((GControl)this.chkChecked).Location = new Point(-1, 0);
			((GControl)this.chkChecked).Name = "chkChecked";
			((GControl)this.chkChecked).Size = new Size(39, 33);
			this.chkChecked.Spacing = 0;
			((GControl)this.chkChecked).TabIndex = 2;
			((GControl)this.chkChecked).TabStop = true;
			((GControl)this.chkChecked).Click += new EventHandler(this.chkChecked_Click);
			((GControl)this.sbName).Name = "sbName";
			this.sbName.Width = 259;
			((GControl)this.sbArtist).Name = "sbArtist";
			this.sbArtist.Width = 151;
			((GControl)this.sbAlbum).Name = "sbAlbum";
			this.sbAlbum.Width = 140;
			((GControl)this.sbFormat).Name = "sbFormat";
			this.sbFormat.Width = 93;
			((GControl)this.sbSize).Name = "sbSize";
			this.sbSize.Width = 100;
			((GControl)this.sbDuration).Name = "sbDuration";
			this.sbDuration.Width = 100;
			((GScrollableControl)this.sbTool).GControls.Add(this.btnPlay);
			((GControl)this.sbTool).Name = "sbTool";
			this.sbTool.Width = 100;
			this.btnPlay.BackgroundSkin = "";
			this.btnPlay.GlyphSkin = "FlBtnPlay";
			((GControl)this.btnPlay).Location = new Point(41, 7);
			((GControl)this.btnPlay).Name = "btnPlay";
			((GControl)this.btnPlay).Size = new Size(18, 18);
			((GControl)this.btnPlay).TabIndex = 3;
			((GControl)this.btnPlay).ToolTip = "Play";
			this.btnPlay.UseSysBackground = false;
			((GControl)this.btnPlay).Visible = false;
			((GControl)this.btnPlay).Click += new EventHandler(this.btnPlay_Click);
			((GControl)this.imgSpiteLine).BackColor = Color.Silver;
			((GControl)this.imgSpiteLine).Dock = DockStyle.Top;
			((GControl)this.imgSpiteLine).Location = new Point(0, 0);
			((GControl)this.imgSpiteLine).Name = "imgSpiteLine";
			((GControl)this.imgSpiteLine).Size = new Size(1000, 1);
			((GControl)this.imgSpiteLine).TabIndex = 20;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.GControls.Add(this.sbChecked);
			base.GControls.Add(this.sbName);
			base.GControls.Add(this.sbArtist);
			base.GControls.Add(this.sbAlbum);
			base.GControls.Add(this.sbFormat);
			base.GControls.Add(this.sbSize);
			base.GControls.Add(this.sbDuration);
			base.GControls.Add(this.sbTool);
			base.GControls.Add(this.imgSpiteLine);
			base.Name = "DevDuplicateListItem";
			base.Size = new Size(1000, 33);
			base.SubItems.Add(this.sbChecked);
			base.SubItems.Add(this.sbName);
			base.SubItems.Add(this.sbArtist);
			base.SubItems.Add(this.sbAlbum);
			base.SubItems.Add(this.sbFormat);
			base.SubItems.Add(this.sbSize);
			base.SubItems.Add(this.sbDuration);
			base.SubItems.Add(this.sbTool);
			base.View = View.Details;
			((GScrollableControl)this.sbChecked).ResumeLayout(false);
			((GScrollableControl)this.sbTool).ResumeLayout(false);
			((GScrollableControl)this.sbTool).PerformLayout();
			((ISupportInitialize)this.imgSpiteLine).EndInit();
			base.ResumeLayout(false);
		}
	}
}
