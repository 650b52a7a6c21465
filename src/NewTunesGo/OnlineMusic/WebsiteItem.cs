/*
 * Shows one saved website as a clickable tile with a picture, a title and a remove button, or as
 * an "Add New" tile when no URL is set. UpdateDisplay picks the picture in order: a built-in skin
 * when the URL matches a known site, then a saved thumbnail file, then a background STA thread
 * that asks ThumbnailService for one. That thread hands its results back to the UI thread through
 * Invoke on the owning form. The fetch, the reset after a failed fetch and the remove button all
 * raise OnThumbnailChanged. Hovering over the tile or its parts shows the remove button, which
 * deletes the thumbnail file and resets the tile.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;


namespace NewTunesGo.OnlineMusic
{
	[ToolboxItem(true)]
	public class WebsiteItem : GUserControl
	{

		/// <summary>
		/// Lets ApplyThumbnail and ShowUrlError call themselves again on the form's UI thread.
		/// </summary>
		private delegate void ApplyThumbnailHandler(string siteName);

		private delegate void ShowUrlErrorHandler(string url);

		private IContainer components;

		private GImage imgThuli;

		private GLabel lbTitle;

		private GButton btnRemove;

		private GPanel panelImg;

		private GPanel pnlBk;

		private GImage imgAnimate;

		public event EventHandler OnThumbnailChanged;

		public event EventHandler Clicked;

		/// <summary>
		/// Null means the tile is empty.
		/// </summary>
		private Website _website;

		/// <summary>
		/// Tracks at most one thumbnail thread per tile, and StartThumbnailWorker aborts a live one
		/// before starting another.
		/// </summary>
		private Thread _bwInitThumbnailworker;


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
			this.imgThuli = new GImage();
			this.lbTitle = new GLabel();
			this.btnRemove = new GButton();
			this.panelImg = new GPanel();
			this.pnlBk = new GPanel();
			this.imgAnimate = new GImage();
			((ISupportInitialize)this.imgThuli).BeginInit();
			this.panelImg.SuspendLayout();
			this.pnlBk.SuspendLayout();
			((ISupportInitialize)this.imgAnimate).BeginInit();
			base.SuspendLayout();
			this.imgThuli.Dock = DockStyle.Fill;
			this.imgThuli.DockWithMargin = true;
			this.imgThuli.Location = new Point(7, 4);
			this.imgThuli.Margin = new Padding(7, 4, 7, 5);
			this.imgThuli.Name = "imgThuli";
			this.imgThuli.Size = new Size(122, 71);
			this.imgThuli.SizeMode = PictureBoxSizeMode.StretchImage;
			this.imgThuli.Click += new EventHandler(this.imgThuli_Click);
			this.lbTitle.Anchor = AnchorStyles.Bottom;
			this.lbTitle.AutoSize = true;
			this.lbTitle.Font = new Font("Segoe UI", 14f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.lbTitle.ForeColor = Color.FromArgb(104, 104, 104);
			this.lbTitle.Location = new Point(36, 82);
			this.lbTitle.Name = "lbTitle";
			this.lbTitle.Size = new Size(61, 19);
			this.lbTitle.Text = "AddNew";
			this.lbTitle.TextAlign = ContentAlignment.TopCenter;
			this.btnRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnRemove.BackgroundSkin = "btnCloseWebsite";
			this.btnRemove.Cursor = Cursors.Arrow;
			this.btnRemove.Location = new Point(115, 4);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new Size(15, 15);
			this.btnRemove.Text = "\u00D7";
			this.btnRemove.UseSysBackground = false;
			this.btnRemove.Visible = false;
			this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
			this.panelImg.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.panelImg.BackgroundSkin = "WebsiteAddPanel";
			this.panelImg.DockWithMargin = true;
			this.panelImg.GControls.Add(this.imgThuli);
			this.panelImg.GControls.Add(this.btnRemove);
			this.panelImg.GControls.Add(this.pnlBk);
			this.panelImg.Location = new Point(0, 0);
			this.panelImg.Name = "panelImg";
			this.panelImg.Size = new Size(136, 80);
			this.pnlBk.Anchor = AnchorStyles.None;
			this.pnlBk.BackgroundSkin = "pnlDeleteAnimateBk";
			this.pnlBk.GControls.Add(this.imgAnimate);
			this.pnlBk.Location = new Point(16, 4);
			this.pnlBk.Name = "pnlBk";
			this.pnlBk.Size = new Size(102, 91);
			this.pnlBk.TabIndex = 2;
			this.pnlBk.Visible = false;
			this.imgAnimate.Location = new Point(35, 30);
			this.imgAnimate.Name = "imgAnimate";
			this.imgAnimate.Size = new Size(30, 30);
			this.imgAnimate.SizeMode = PictureBoxSizeMode.AutoSize;
			this.imgAnimate.SkinName = "imgDeleteAnimate";
			base.AutoScaleMode = AutoScaleMode.None;
			this.Cursor = Cursors.Hand;
			base.GControls.Add(this.lbTitle);
			base.GControls.Add(this.panelImg);
			base.Margin = new Padding(0);
			base.Name = "WebsiteItem";
			base.Size = new Size(136, 105);
			base.MouseEnter += new EventHandler(this.WebsiteItem_MouseEnter);
			base.MouseLeave += new EventHandler(this.WebsiteItem_MouseLeave);
			((ISupportInitialize)this.imgThuli).EndInit();
			this.panelImg.ResumeLayout(false);
			this.panelImg.PerformLayout();
			this.pnlBk.ResumeLayout(false);
			this.pnlBk.PerformLayout();
			((ISupportInitialize)this.imgAnimate).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// When no website is set, the getter returns a fresh empty Website without storing it, so
		/// callers never get null, but changes made to that object are not kept.
		/// </summary>
		public Website Website
		{
			get
			{
				if (this._website == null)
				{
					return new Website();
				}
				return this._website;
			}
			set
			{
				if (this._website != value)
				{
					this._website = value;
				}
			}
		}

		public WebsiteItem()
		{
			this.InitializeComponent();
			// The first display runs on Load, so a Website set between construction and load is
			// already shown.
			base.Load += new EventHandler(this.WebsiteItem_Load);
			// The picture, its panel and the remove button lie on the tile: the pointer on them is on the tile.
			foreach (Control part in new Control[] { this.panelImg, this.imgThuli, this.btnRemove })
			{
				part.MouseEnter += new EventHandler(this.WebsiteItem_MouseEnter);
				part.MouseLeave += new EventHandler(this.WebsiteItem_MouseLeave);
			}
			this.lbTitle.Text = ML.GetText("INF_AddNew", "Add New");
		}

		private void WebsiteItem_Load(object sender, EventArgs e)
		{
			this.UpdateDisplay(false);
		}

		/// <summary>
		/// Does nothing for an empty tile or for a website without a URL. OnThumbnailChanged is
		/// raised here only when notifyChange is true and a skin was found, while the fetch path
		/// raises it later from ApplyThumbnail.
		/// </summary>
		public void UpdateDisplay(bool notifyChange = false)
		{
			if (this._website != null && this._website.Url != null)
			{
				this.lbTitle.Text = this._website.Name;
				// Receives the site name from GetSiteSkin, and stays empty when a skin was already
				// stored.
				string a = "";
				if (string.IsNullOrEmpty(this._website.SkinName))
				{
					this._website.SkinName = this.GetSiteSkin(this._website.Url, out a);
				}
				if (!string.IsNullOrEmpty(this._website.SkinName))
				{
					this.imgThuli.SkinName = this._website.SkinName;
					// A known site fills in a blank name, so a nameless URL containing youtube.com
					// gets the title Youtube.
					if (string.IsNullOrEmpty(this._website.Name))
					{
						this._website.Name = a;
						this.lbTitle.Text = a;
					}
					if (notifyChange && this.OnThumbnailChanged != null)
					{
						this.OnThumbnailChanged(this, new EventArgs());
						return;
					}
				}
				else if (!string.IsNullOrEmpty(this._website.ThumbnailFilePath) && System.IO.File.Exists(this._website.ThumbnailFilePath))
				{
					this.imgThuli.Image = Image.FromFile(this._website.ThumbnailFilePath);
				}
				else
				{
					this.StartThumbnailWorker();
				}
			}
		}

		/// <summary>
		/// Compares the upper-cased URL against a fixed list and the first match wins, so a URL
		/// containing both youtube.com and vimeo.com gets the Youtube skin. When nothing matches,
		/// both outputs are empty strings. A match on Pandora or Spotify also sets the tile's
		/// tooltip.
		/// </summary>
		private string GetSiteSkin(string url, out string siteName)
		{
			siteName = "";
			string result = "";
			if (url.ToUpper().Contains("YOUTUBE.COM"))
			{
				siteName = "Youtube";
				result = "imgYoutubecover";
			}
			else if (url.ToUpper().Contains("MTV.COM"))
			{
				siteName = "Mtv";
				result = "imgMtvcover";
			}
			else if (url.ToUpper().Contains("SOUNDCLOUD.COM"))
			{
				siteName = "Soundcloud";
				result = "imgSoundcloudcover";
			}
			else if (url.ToUpper().Contains("VIMEO.COM"))
			{
				siteName = "Vimeo";
				result = "imgVimeocover";
			}
			else if (url.ToUpper().Contains("PANDORA.COM"))
			{
				siteName = "Pandora";
				result = "imgPandoracover";
				this.ToolTip = ML.GetText("INF_CanRecordTooltip", "You can record the online music in Recorder");
			}
			else if (url.ToUpper().Contains("RADIO.COM"))
			{
				siteName = "Radio";
				result = "imgRadiocover";
			}
			else if (url.ToUpper().Contains("SPOTIFY.COM"))
			{
				siteName = "Spotify";
				result = "imgSpotifycover";
				this.ToolTip = ML.GetText("INF_CanRecordTooltip", "You can record the online music in Recorder");
			}
			else if (url.ToUpper().Contains("VEVO.COM"))
			{
				siteName = "Vevo";
				result = "imgVevocover";
			}
			return result;
		}

		/// <summary>
		/// Aborts a thread still running from an earlier call and ignores any error from Abort. It
		/// then shows the busy overlay pnlBk and runs LoadThumbnail on a background STA thread,
		/// which does not keep the process alive.
		/// </summary>
		private void StartThumbnailWorker()
		{
			if (this._bwInitThumbnailworker != null && this._bwInitThumbnailworker.IsAlive)
			{
				try
				{
					this._bwInitThumbnailworker.Abort();
					this._bwInitThumbnailworker = null;
				}
				catch
				{
				}
			}
			// Abort can throw before the field is cleared, so the state is checked again, and no
			// new thread starts while the old one is still alive.
			if (this._bwInitThumbnailworker == null || !this._bwInitThumbnailworker.IsAlive)
			{
				this.pnlBk.Visible = true;
				this._bwInitThumbnailworker = new Thread(new ThreadStart(this.LoadThumbnail));
				this._bwInitThumbnailworker.IsBackground = true;
				this._bwInitThumbnailworker.SetApartmentState(ApartmentState.STA);
				this._bwInitThumbnailworker.Start();
			}
		}

		/// <summary>
		/// Called from the worker thread; if FindForm returns null because the tile is not on a
		/// form, the result is dropped. Off the UI thread it calls itself again through Invoke,
		/// which blocks the worker until the update is done.
		/// </summary>
		private void ApplyThumbnail(string siteName)
		{
			Form form = base.FindForm();
			if (form == null)
			{
				return;
			}
			if (form.InvokeRequired)
			{
				form.Invoke(new WebsiteItem.ApplyThumbnailHandler(this.ApplyThumbnail), new object[]
				{
					siteName
				});
				return;
			}
			if (string.IsNullOrEmpty(this.lbTitle.Text))
			{
				// A title longer than 10 characters shows only its first 10 characters plus "...",
				// so a 14-character name is cut to 10 plus the ellipsis, while the full name is
				// stored in the Website.
				this.lbTitle.Text = ((siteName.Length > 10) ? (siteName.Substring(0, 10) + "...") : siteName);
				this._website.Name = siteName;
			}
			if (!string.IsNullOrEmpty(this._website.ThumbnailFilePath) && System.IO.File.Exists(this._website.ThumbnailFilePath))
			{
				this.pnlBk.Visible = false;
				this.imgThuli.Image = Image.FromFile(this._website.ThumbnailFilePath);
				if (this.OnThumbnailChanged != null)
				{
					this.OnThumbnailChanged(this, new EventArgs());
				}
			}
		}

		private void ShowUrlError(string url)
		{
			Form form = base.FindForm();
			if (form == null)
			{
				return;
			}
			if (form.InvokeRequired)
			{
				form.Invoke(new WebsiteItem.ShowUrlErrorHandler(this.ShowUrlError), new object[]
				{
					url
				});
				return;
			}
			MessageBoxHelper.Show(this, ML.GetText("INF_URLError", "please enter a right url!"));
		}

		/// <summary>
		/// Runs on the worker thread. A non-empty path from ThumbnailService counts as success, and
		/// text carries the site name. An empty path resets the tile to Add New on the UI thread
		/// and reports the URL error. Abort ends the thread quietly. Any other exception hides the
		/// overlay and reports the error, and failures while reporting are swallowed too.
		/// </summary>
		private void LoadThumbnail()
		{
			if (this._website == null || string.IsNullOrEmpty(this._website.Url))
			{
				return;
			}
			if (string.IsNullOrEmpty(this._website.ThumbnailFilePath) || !System.IO.File.Exists(this._website.ThumbnailFilePath))
			{
				try
				{
					string text;
					string text2 = ThumbnailService.smethod_1(this._website.Url, this.imgThuli.Width, this.imgThuli.Height, out text);
					if (!string.IsNullOrEmpty(text2))
					{
						this._website.ThumbnailFilePath = text2;
						this.ApplyThumbnail(text);
					}
					else
					{
						Form form = base.FindForm();
						if (form != null)
						{
							form.Invoke((MethodInvoker)delegate
							{
								this.Website = new Website();
								this.imgThuli.Image = null;
								this.lbTitle.Text = ML.GetText("INF_AddNew", "Add New");
								if (this.OnThumbnailChanged != null)
								{
									this.OnThumbnailChanged(this, new EventArgs());
								}
								this.btnRemove.Visible = false;
								this.pnlBk.Visible = false;
								this.ShowUrlError(this._website.Url);
							});
						}
					}
				}
				catch (ThreadAbortException)
				{
				}
				catch
				{
					try
					{
						Form errForm = base.FindForm();
						if (errForm != null)
						{
							errForm.Invoke((MethodInvoker)delegate
							{
								this.pnlBk.Visible = false;
							});
						}
						this.ShowUrlError(this._website.Url);
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Disposes the current image before deleting its file, because an image from
		/// Image.FromFile keeps its file locked; a failed delete is ignored. The tile then returns
		/// to Add New and raises OnThumbnailChanged.
		/// </summary>
		private void btnRemove_Click(object sender, EventArgs e)
		{
			this.imgThuli.SkinName = "";
			if (this.imgThuli.Image != null)
			{
				this.imgThuli.Image.Dispose();
			}
			if (this._website != null && System.IO.File.Exists(this._website.ThumbnailFilePath))
			{
				try
				{
					System.IO.File.Delete(this._website.ThumbnailFilePath);
				}
				catch
				{
				}
			}
			this.Website = new Website();
			this.imgThuli.Image = null;
			this.lbTitle.Text = ML.GetText("INF_AddNew", "Add New");
			if (this.OnThumbnailChanged != null)
			{
				this.OnThumbnailChanged(this, new EventArgs());
			}
			this.btnRemove.Visible = false;
		}

		private void WebsiteItem_MouseEnter(object sender, EventArgs e)
		{
			this.Cursor = Cursors.Hand;
			// The remove button appears only on a tile that has a URL.
			this.btnRemove.Visible = this._website != null && this._website.Url != null;
			this.btnRemove.BringToFront();
			this.panelImg.BackgroundSkin = "WebsiteAddFocusPanel";
		}

		private void WebsiteItem_MouseLeave(object sender, EventArgs e)
		{
			// Moving from the tile onto one of its parts also raises MouseLeave, so the hover look
			// stays while the pointer is still inside the tile's bounds.
			if (this.ClientRectangle.Contains(this.PointToClient(Control.MousePosition)))
			{
				return;
			}
			this.btnRemove.Visible = false;
			this.panelImg.BackgroundSkin = "WebsiteAddPanel";
		}

		/// <summary>
		/// Only clicks on the picture raise Clicked, and the subscriber decides what an empty or
		/// filled tile does.
		/// </summary>
		private void imgThuli_Click(object sender, EventArgs e)
		{
			if (this.Clicked != null)
			{
				this.Clicked(this, e);
			}
		}
	}
}
