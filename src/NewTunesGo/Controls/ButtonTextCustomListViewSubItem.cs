/*
 * A list-view sub-item that can show a glyph button and a playing-indicator image, creating each
 * child only when it is first made visible. Until the button exists, its skin, size and click
 * handler are held in fields and applied by InitButton; once it exists, the same properties write
 * straight to the button. Each size change, and each time a child is shown, re-places the button
 * against the right edge, vertically centred in the padded area. Dispose releases whichever
 * children were created.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.Controls
{
	public class ButtonTextCustomListViewSubItem : GCustomListViewSubItem
	{
		public GButton btButton;
		public GImage imgPlay;
		private string btnGlyphSkin="btnMvplay2";
		private string imgplaySkin="imgPlayingAnimate";
		/// <summary>
		/// Holds a click handler added before the button exists; the add accessor assigns rather
		/// than combines, so only the latest such handler is kept and attached by InitButton.
		/// </summary>
		private EventHandler buttonClick;
		private Size buttonSize = new Size(20,20);

		public ButtonTextCustomListViewSubItem()
		{
			BackColor = System.Drawing.Color.Transparent;
			// Left and right padding are scaled for DPI (15 and 30 logical pixels), while top and
			// bottom keep their current values.
			Padding = new Padding(DpiScaler.Scale(15), Padding.Top, DpiScaler.Scale(30), Padding.Bottom);
		}

		private void InitButton()
		{
			// Runs once; later skin, size or handler changes reach the existing button through the
			// properties instead.
			if (btButton != null) return;
			btButton = new GButton();
			btButton.UseSysBackground = false;
			btButton.GlyphSkin = btnGlyphSkin;
			btButton.BackgroundSkin = "";
			btButton.ParentNotify = false;
			btButton.AutoSize = false;
			btButton.Size = buttonSize;
			btButton.ToolTip = ML.GetText("INF_SearchMVMenuText", "MV");
			// Removing before adding keeps the stored handler attached exactly once.
			btButton.Click -= buttonClick;
			btButton.Click += buttonClick;
			this.GControls.Add(btButton);
			btButton.BringToFront();
		}
		private void InitImagePlay()
		{
			if (imgPlay == null)
			{
				imgPlay = new GImage();
				imgPlay.SkinName = imgplaySkin;
				imgPlay.SizeMode = PictureBoxSizeMode.AutoSize;
				// Vertical centring uses the height at creation time and is not redone on resize;
				// for example, Height 30 and an image 16 high give a top of 7.
				imgPlay.Location = new Point(0, (Height - imgPlay.Height) / 2);
				this.GControls.Add(imgPlay);
				imgPlay.Visible = false;
			}
			imgPlay.BringToFront();
		}

		private void AdjustControlBounds2()
		{
			if(btButton != null)
			{
				Rectangle pr = PaddingClientRectangle;
				int h = btButton.Height;
				// The clamped h only moves the top offset; the bounds keep the button's own
				// height, so a 24-high button in a 20-high padded area sits at the padded top.
				if (h > pr.Height)
				{
					h = pr.Height;
				}
				// X is taken from the full Width, not the padded rectangle, so the button sits
				// flush with the right edge.
				btButton.Bounds = new Rectangle(Width - btButton.Width, pr.Top + (pr.Height - h) / 2, btButton.Width, btButton.Height);
			}
		}
		private void AdjustControlBounds1( )
		{
		}
		protected override void OnSizeChanged(EventArgs eventArgs_0)
		{
			base.OnSizeChanged(eventArgs_0);
			AdjustControlBounds2();
			AdjustControlBounds1();
		}
		protected override void Dispose(bool disposing)
		{
			if (btButton != null)
			{
				btButton.Dispose();
			}
			if (imgPlay != null)
			{
				imgPlay.Dispose();
			}
			
			base.Dispose(disposing);
		}

		public bool ButtonVisible
		{
			get
			{
				return btButton != null && btButton.Visible;
			}
			set
			{
				if (value)
				{
					InitButton();
					btButton.Visible = true;
					AdjustControlBounds2();
				}
				else
				{
					if (btButton != null)
					{
						btButton.Visible = false;
					}
				}
			}
		}

		public bool ImgPlayVisible
		{
			get
			{
				return imgPlay != null && imgPlay.Visible;
			}
			set
			{
				if (value)
				{
					InitImagePlay();
					imgPlay.Visible = true;
					AdjustControlBounds2();
					AdjustControlBounds1();
				}
				else
				{
					// Hiding a child that was never created does nothing and does not create it.
					if (imgPlay != null)
					{
						imgPlay.Visible = false;
						AdjustControlBounds2();
					}
				}
			}
		}

		/// <summary>
		/// Write-only; before the button exists the value is stored for InitButton to apply.
		/// </summary>
		public string GlyphSkin
		{
			set
			{
				if(btButton != null)
				{
					btButton.GlyphSkin = value;
				}
				else{
					btnGlyphSkin = value;
				}
			}
		}
		public string imgPlaySkinName
		{
			set
			{
				if(imgPlay != null)
				{
					imgPlay.SkinName = value;
				}
				else{
					imgplaySkin = value;
				}
			}
		}

		
		public event EventHandler ButtonClick
		{
			add
			{
				if(btButton != null)
				{
					btButton.Click += value;
				}else{
					buttonClick = value;
				}
			}
			remove
			{
				if(btButton != null)
				{
					btButton.Click -= value;
				}else{
					buttonClick -= value;
				}
			}
		}
		public Size ButtonSize
		{
			get{
				if(btButton != null)
				{
					return btButton.Size;
				}
				else{
					// Reports the pending size until the button is created.
					return buttonSize;
				}
			}
			set{
				if(btButton != null)
				{
					btButton.Size = value;
				}
				else{
					buttonSize = value;
				}
			}
		}
	}
}
