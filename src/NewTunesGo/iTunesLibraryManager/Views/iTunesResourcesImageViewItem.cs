using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WUL.Ctrls;

namespace NewTunesGo.iTunesLibraryManager.Views
{
	[ToolboxItem(true)]
	public class iTunesResourcesImageViewItem : GPhotoItem, IListItemHost, IEventBus
	{
		private TypedEventHub m_RequestedEvents;

		public int ID;

		private System.ComponentModel.IContainer components;

		private GButton nextBtn;

		private GButton preBtn;

		private GCheckBox chboxSelected;

		private OpenFileDialog selectArtworkDialog;


		public GButton NextBtn
		{
			get
			{
				return this.nextBtn;
			}
		}

		public GButton PreBtn
		{
			get
			{
				return this.preBtn;
			}
		}

		protected override GCheckBox InitCheckBox()
		{
			return this.chboxSelected;
		}

		public void SetSelected(bool set)
		{
			var closure = new SelectionUpdate();
			closure.owner = this;
			closure.selected = set;
			// Off the UI thread the update is queued through SafeInvoke; the holder keeps the
			// value for the later call.
			if (this.InvokeRequired)
			{
				this.SafeInvoke(new MethodInvoker(closure.ApplySelection));
				return;
			}
			// Visibility follows the flag, so an unselected tile also hides its check box.
			this.chboxSelected.Visible = closure.selected;
			this.chboxSelected.Checked = closure.selected;
		}

		public void LoadArtwork(string artworkPath)
		{
			this.FileName = artworkPath;
			// While the owner suspends layout only FileName is stored; the thumbnail is not built.
			if (((GScrollableControl)base.Owner).LayoutSuspended)
			{
				return;
			}
			if (File.Exists(this.FileName))
			{
				// An existing file is drawn through SafeInvoke; a missing one falls back to the
				// base thumbnail.
				this.SafeInvoke(new MethodInvoker(this.BuildThumbnailFromCurrentFile));
			}
			else
			{
				base.BuildThumbnail();
			}
		}

		public void RedrawItem()
		{
			base.Refresh();
		}

		public iTunesResourcesImageViewItem()
		{
			this.InitializeComponent();
			this.CoverSkin = "DefaultCoverImage";
			this.m_RequestedEvents = new TypedEventHub(this);
		}

		private void preBtn_Click(object sender, EventArgs e)
		{
			this.Publish<string>("RequestPreArtwork", this.FileName);
		}

		private void nextBtn_Click(object sender, EventArgs e)
		{
			this.Publish<string>("RequestNextArtwork", this.FileName);
		}

		public void Subscribe<T>(string eventName, EventHandler<ValueEventArgs<T>> handler)
		{
			this.m_RequestedEvents.Subscribe<T>(eventName, handler);
		}

		public void Unsubscribe<T>(string eventName, EventHandler<ValueEventArgs<T>> handler)
		{
			this.m_RequestedEvents.Unsubscribe<T>(eventName, handler);
		}

		public void Publish<T>(string eventName, T value)
		{
			this.m_RequestedEvents.Raise<T>(eventName, value);
		}

		public bool IsSelected
		{
			get
			{
				return this.chboxSelected.Checked;
			}
		}

		public bool HasChecked
		{
			get
			{
				return this.chboxSelected.Checked;
			}
		}

		private void chboxSelected_CheckedChanged(object sender, EventArgs e)
		{
			this.Publish<bool>("SelectItemChanged", this.chboxSelected.Checked);
		}

		/// <summary>
		/// Only a tile showing the add-artwork placeholder reacts to clicks.
		/// </summary>
		private void iTunesResourcesImageViewItem_Click(object sender, EventArgs e)
		{
			if (this.CoverSkin == "ArtworkBackgroupImage")
			{
				this.selectArtworkDialog.Filter = "bmp&jpg|*.bmp;*.jpg|All Files|*.*";
				// The file is checked again after the dialog, so AddArtwork only carries a path
				// that exists.
				if (this.selectArtworkDialog.ShowDialog() == DialogResult.OK && File.Exists(this.selectArtworkDialog.FileName))
				{
					this.Publish<string>("AddArtwork", this.selectArtworkDialog.FileName);
				}
			}
		}

		private void chboxSelected_Click(object sender, EventArgs e)
		{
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
			this.nextBtn = new GButton();
			this.preBtn = new GButton();
			this.chboxSelected = new GCheckBox();
			this.selectArtworkDialog = new OpenFileDialog();
			base.SuspendLayout();
			this.nextBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.nextBtn.BackgroundSkin = "FixArtworkNextImage";
			this.nextBtn.Location = new Point(81, 0);
			this.nextBtn.Name = "nextBtn";
			this.nextBtn.Size = new Size(25, 110);
			this.nextBtn.TabIndex = 2;
			this.nextBtn.Click += new EventHandler(this.nextBtn_Click);
			this.preBtn.BackgroundSkin = "FixArtworkPreImage";
			this.preBtn.Location = new Point(0, 0);
			this.preBtn.Name = "preBtn";
			this.preBtn.Size = new Size(25, 110);
			this.preBtn.TabIndex = 1;
			this.preBtn.Click += new EventHandler(this.preBtn_Click);
			this.chboxSelected.AutoSize = true;
			this.chboxSelected.Location = new Point(3, 3);
			this.chboxSelected.Name = "chboxSelected";
			this.chboxSelected.Size = new Size(18, 18);
			this.chboxSelected.TabStop = true;
			this.chboxSelected.Visible = false;
			this.chboxSelected.CheckedChanged += new EventHandler(this.chboxSelected_CheckedChanged);
			this.chboxSelected.Click += new EventHandler(this.chboxSelected_Click);
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.CoverSkin = "DefaultCoverImage";
			base.GControls.Add(this.preBtn);
			base.GControls.Add(this.nextBtn);
			base.GControls.Add(this.chboxSelected);
			base.Name = "iTunesResourcesImageViewItem";
			base.Size = new Size(106, 93);
			base.Click += new EventHandler(this.iTunesResourcesImageViewItem_Click);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void BuildThumbnailFromFile(string path)
		{
			base.BuildThumbnail(path);
		}

		private void BuildThumbnailFromCurrentFile()
		{
			this.BuildThumbnailFromFile(this.FileName);
		}

		private sealed class SelectionUpdate
		{
			public iTunesResourcesImageViewItem owner;

			public bool selected;

			public void ApplySelection()
			{
				this.owner.chboxSelected.Visible = this.selected;
				this.owner.chboxSelected.Checked = this.selected;
			}
		}
	}
}
