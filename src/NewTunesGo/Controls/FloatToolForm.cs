/*
 * A borderless skinned form holding one fill-docked button, tied to a GControl whose visibility it
 * follows. After default message handling, WndProc hides the form whenever that control is hidden,
 * and otherwise adjusts TopMost on the Win32 WM_NCACTIVATE, WM_WINDOWPOSCHANGED and WM_ACTIVATEAPP
 * messages. Clicks on the button raise ToolClicked with the form as sender, and pointer entry
 * forwards MouseEntered with the button as sender.
 */
using System;
using WUL.Ctrls;
using System.Windows.Forms;

namespace NewTunesGo.Controls
{
	public class FloatToolForm : GHostForm
	{
		#region private field
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region private field
		private GControl _gcontrol;
		#endregion

		#region control define
		private GButton btnExpand;
		#endregion

		#region public construct
		public FloatToolForm(GControl gcontrol)
		{
			InitializeComponent();
			_gcontrol = gcontrol;
			// Keeps the form's visibility in step with the control from construction on.
			_gcontrol.VisibleChanged += new EventHandler(_gcontrol_VisibleChanged);
		}
		#endregion
		#region protected override method
		protected override void OnLoad(EventArgs eventArgs_0)
		{
			base.OnLoad(eventArgs_0);
		}
		#endregion


		#region control event handler
		void _gcontrol_VisibleChanged(object sender, EventArgs e)
		{
			this.Visible = _gcontrol.Visible;
		}
		#endregion

		#region dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region windows message
		protected override void WndProc(ref Message message_0)
		{
			base.WndProc(ref message_0);
			// Checked on every message, so the form stays hidden while the control is hidden,
			// whatever message arrives.
			if (!_gcontrol.Visible)
			{
				this.Visible = false;
				return;
			}
			switch (message_0.Msg)
			{
                // WM_NCACTIVATE with wParam 1 means the window is becoming active; this case only
                // ever raises the form, never lowers it.
                case 0x86://134
                    if ((int)message_0.WParam == 1)
					{
						this.TopMost = true;
					}
					break;
				// WM_WINDOWPOSCHANGED: the form stays on top only while the tied control has
				// focus.
				case 0x47://71
					if (_gcontrol.Focused)
					{
						this.TopMost = true;
					}
					else
					{
						this.TopMost = false;
					}
					break;
				// WM_ACTIVATEAPP: wParam 0 means the application is being deactivated and 1 that
				// it is being activated; TopMost follows that.
				case 0x001C://28
					if ((int)message_0.WParam == 0)
					{
						this.TopMost = false;
					}
					if ((int)message_0.WParam == 1)
					{
						this.TopMost = true;
					}
					System.Console.WriteLine((int)message_0.LParam);
					break;
				default:
					break;
			}
			// Writes every message the form receives to the console.
			System.Console.WriteLine(message_0.Msg + "  " + message_0.LParam + "  " + message_0.WParam + "  " + message_0.HWnd);
		}
		#endregion

        #region Designer Function

        private void InitializeComponent()
        {
            this.btnExpand = new WUL.Ctrls.GButton();
            this.SuspendLayout();
            // 
            // btnExpand
            // 
            this.btnExpand.AutoSize = true;
            this.btnExpand.BackgroundSkin = "btnOrginizeButton_V80";
            this.btnExpand.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnExpand.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnExpand.ForeColor = System.Drawing.Color.White;
            this.btnExpand.Location = new System.Drawing.Point(0, 0);
            this.btnExpand.Name = "btnExpand";
            this.btnExpand.Size = new System.Drawing.Size(174, 35);
            this.btnExpand.Text = "Expand";
            this.btnExpand.Click += new System.EventHandler(this.btnExpand_Click);
            this.btnExpand.MouseEnter += new System.EventHandler(this.btnExpand_MouseEnter);
            // 
            // FloatToolForm
            // 
            this.AllowTransparency = true;
            this.AppearTransition.AnimateType = ((WUL.Forms.WindowAnimateType)((((((((((((((WUL.Forms.WindowAnimateType.AW_SLIDE | WUL.Forms.WindowAnimateType.AW_ACTIVATE)
                        | WUL.Forms.WindowAnimateType.AW_BLEND)
                        | WUL.Forms.WindowAnimateType.AW_CENTER)
                        | WUL.Forms.WindowAnimateType.AW_HOR_POSITIVE)
                        | WUL.Forms.WindowAnimateType.AW_HOR_NEGATIVE)
                        | WUL.Forms.WindowAnimateType.AW_VER_POSITIVE)
                        | WUL.Forms.WindowAnimateType.AW_VER_NEGATIVE)
                        | WUL.Forms.WindowAnimateType.AW_HIDE)
                        | WUL.Forms.WindowAnimateType.AW_SLIDE_FROM_LEFT)
                        | WUL.Forms.WindowAnimateType.AW_SLIDE_FROM_RIGHT)
                        | WUL.Forms.WindowAnimateType.AW_SLIDE_FROM_TOP)
                        | WUL.Forms.WindowAnimateType.AW_SLIDE_FROM_BOTTOM)
                        | WUL.Forms.WindowAnimateType.AW_STRETCH_IN)));
            this.AppearTransition.Duration = 1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(174, 40);
            this.ExitTransition.AnimateType = ((WUL.Forms.WindowAnimateType)(((((((((((((WUL.Forms.WindowAnimateType.AW_SLIDE | WUL.Forms.WindowAnimateType.AW_BLEND)
                        | WUL.Forms.WindowAnimateType.AW_CENTER)
                        | WUL.Forms.WindowAnimateType.AW_HOR_POSITIVE)
                        | WUL.Forms.WindowAnimateType.AW_HOR_NEGATIVE)
                        | WUL.Forms.WindowAnimateType.AW_VER_POSITIVE)
                        | WUL.Forms.WindowAnimateType.AW_VER_NEGATIVE)
                        | WUL.Forms.WindowAnimateType.AW_HIDE)
                        | WUL.Forms.WindowAnimateType.AW_SLIDE_TO_LEFT)
                        | WUL.Forms.WindowAnimateType.AW_SLIDE_TO_RIGHT)
                        | WUL.Forms.WindowAnimateType.AW_SLIDE_TO_TOP)
                        | WUL.Forms.WindowAnimateType.AW_SLIDE_TO_BOTTOM)
                        | WUL.Forms.WindowAnimateType.AW_ACTIVATE)));
            this.ExitTransition.Duration = 1;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.FullSkin = true;
            this.GControls.Add(this.btnExpand);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FloatToolForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SkinName = "FlashSkinForm";
            this.StateTransition.AnimateType = WUL.Forms.WindowStateChangeAnimateType.AW_NONE;
            this.StateTransition.Duration = 1;
            this.Text = "DownLoadResolutionForm";
            this.ResumeLayout(false);

		}
		#endregion
		
		#region public property
		public string ToolText
		{
			get
			{
				// Returns an empty string rather than throwing when no button exists.
				if (btnExpand == null) return "";
				return btnExpand.Text;
			}
			set
			{
				if (btnExpand == null) return;
				btnExpand.Text = value;
			}
		}
		/// <summary>
		/// 工具的皮肤
		/// </summary>
		public string ToolSkinName
		{
			get
			{
				if (btnExpand == null) return "";
				return btnExpand.GlyphSkin;
			}
			set
			{
				if (btnExpand == null) return;
				// The background skin is cleared and system background turned off so that only the
				// glyph skin is drawn; the getter reads GlyphSkin, not BackgroundSkin.
				btnExpand.BackgroundSkin = "";
				btnExpand.UseSysBackground = false;
				btnExpand.GlyphSkin = value;
			}
		}
		public event EventHandler ToolClicked;
		public event EventHandler MouseEntered;
		#endregion

		#region contorl event handler
		private void btnExpand_Click(object sender, EventArgs e)
		{
			if (ToolClicked != null)
			{
				// Raised with the form as sender, unlike MouseEntered, which passes the button.
				ToolClicked(this, new EventArgs());
			}
		}

		

		private void btnExpand_MouseEnter(object sender, EventArgs e)
		{
			if (MouseEntered != null)
			{
				MouseEntered(sender, e);
			}
			
		}
		#endregion

	}
}
