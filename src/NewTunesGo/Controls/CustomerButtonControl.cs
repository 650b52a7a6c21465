/*
 * A clickable skinned button built from an icon and a bold label over a background skin. Clicks on
 * the label, the icon or the control itself all raise ListButtonClick, passing whichever of them
 * was clicked as the sender. Mouse enter, press, release and leave switch BackgroundSkin between
 * the Button2 states: 1 on hover, 2 while pressed, 0 otherwise. On resize the icon is vertically
 * re-centred.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace NewTunesGo.Controls
{
	[ToolboxItem(true)]
	public class CustomerButtonControl : GUserControl
	{
		#region private field
		private System.ComponentModel.IContainer components = null;

		#endregion
		#region control define
		private GImage ImgIocn;
		private GLabel labTitle;
		#endregion

		#region public construct
		public CustomerButtonControl()
		{
			InitializeComponent();
			// All three sources share one handler, so subscribers cannot assume the sender is this
			// control.
			labTitle.Click  += new EventHandler(CustomerButtonControl_Click);
			ImgIocn.Click   += new EventHandler(CustomerButtonControl_Click);
			this.Click      += new EventHandler(CustomerButtonControl_Click);
		}
		#endregion

		#region protected override method

		protected void CustomerButtonControl_Click(object sender, EventArgs e)
		{
			// With no subscribers a click does nothing.
			if (ListButtonClick != null)
				ListButtonClick(sender,e);
		}
		protected override void OnMouseEnter(System.EventArgs eventArgs_0)
		{
			base.OnMouseEnter(eventArgs_0);
			this.BackgroundSkin = "Button2(1)";
		}
		protected override void OnMouseLeave(System.EventArgs eventArgs_0)
		{
			base.OnMouseLeave(eventArgs_0);
			this.BackgroundSkin = "Button2(0)";
		}
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs mouseEventArgs_0)
		{
			base.OnMouseDown(mouseEventArgs_0);
			this.BackgroundSkin = "Button2(2)";
		}
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs mouseEventArgs_0)
		{
			base.OnMouseUp(mouseEventArgs_0);
			// Release returns to the normal skin even while the pointer is still over the control.
			this.BackgroundSkin = "Button2(0)";
		}
		#endregion

		#region public property
		[Browsable(true)]
		public string MainTitle
		{
			get
			{
				// Reads and writes the label text directly, so the value shown in the designer is
				// the label's current text.
				return this.labTitle.Text;
			}
			set
			{
				this.labTitle.Text = value;
			}
		}
		[Browsable(true)]
		public string ICONSkinName
		{
			get
			{
				return this.ImgIocn.SkinName;
			}
			set
			{
				this.ImgIocn.SkinName = value;
			}
		}

		/// <summary>
		/// handle the click the button 
		/// </summary>
		[Browsable(true)]
		public event EventHandler ListButtonClick;
		#endregion

		#region control event handler 
		private void CustomerButtonControl_SizeChanged(object sender, EventArgs e)
		{
			// With the designer's height 38 and an icon 20 high, the top is 9, matching the
			// designer location.
			ImgIocn.Top = (this.Height - ImgIocn.Height) / 2;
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

		#region Designer Function
		private void InitializeComponent()
		{
			this.ImgIocn = new WUL.Ctrls.GImage();
			this.labTitle = new WUL.Ctrls.GLabel();
			((System.ComponentModel.ISupportInitialize)(this.ImgIocn)).BeginInit();
			this.SuspendLayout();
			// 
			// ImgIocn
			// 
			this.ImgIocn.Location = new System.Drawing.Point(35, 9);
			this.ImgIocn.Name = "ImgIocn";
			this.ImgIocn.Size = new System.Drawing.Size(24, 20);
			this.ImgIocn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.ImgIocn.SkinName = "btnBackICON";
			// 
			// labTitle
			// 
			this.labTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)));
			this.labTitle.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.labTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(69)))), ((int)(((byte)(69)))));
			this.labTitle.Location = new System.Drawing.Point(67, 3);
			this.labTitle.Name = "labTitle";
			this.labTitle.Size = new System.Drawing.Size(142, 32);
			this.labTitle.Text = "Backup iTunes Library";
			this.labTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// CustomerButtonControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackgroundSkin = "btnRect";
			this.GControls.Add(this.ImgIocn);
			this.GControls.Add(this.labTitle);
			this.Name = "CustomerButtonControl";
			this.Size = new System.Drawing.Size(245, 38);
			this.SizeChanged += new System.EventHandler(this.CustomerButtonControl_SizeChanged);
			((System.ComponentModel.ISupportInitialize)(this.ImgIocn)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
