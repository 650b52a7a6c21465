/*
 * A user control that shows a stretched background image at 0.9 opacity with a white title label
 * over it. The label is recentred horizontally whenever it or the control resizes, and placed
 * vertically by the control's height. Enter and leave overrides record whether the pointer is
 * inside, and mouse moves over the image are raised as the control's own.
 */
using System;
using WUL.Ctrls;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using WUL.Localization;
using System.ComponentModel;
using System.Resources;
namespace NewTunesGo.Controls
{
    [ToolboxItem(true)]
    public class ImgBkControl : WUL.Ctrls.GUserControl
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;
        private GImage imgBackGround;
        private GLabel lbTitle;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.imgBackGround = new WUL.Ctrls.GImage();
            this.lbTitle = new WUL.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.imgBackGround)).BeginInit();
            this.SuspendLayout();
            this.imgBackGround.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top
                        | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.imgBackGround.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imgBackGround.Location = new System.Drawing.Point(0, 0);
            this.imgBackGround.Margin = new System.Windows.Forms.Padding(0);
            this.imgBackGround.Name = "imgBackGround";
            this.imgBackGround.Opacity = 0.9D;
            this.imgBackGround.Size = new System.Drawing.Size(226, 570);
            this.imgBackGround.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgBackGround.TabIndex = 1;
            this.imgBackGround.MouseMove += new System.Windows.Forms.MouseEventHandler(this.imgBackGround_MouseMove);
            this.lbTitle.AutoHeight = true;
            this.lbTitle.Font = new System.Drawing.Font("Segoe UI",20F);
            this.lbTitle.ForeColor = System.Drawing.Color.White;
            this.lbTitle.Location = new System.Drawing.Point(0, 266);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(226, 37);
            this.lbTitle.TabIndex = 2;
            this.lbTitle.Text = "ORGANIZE";
            this.lbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbTitle.SizeChanged += new EventHandler(lbTitle_SizeChanged);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.imgBackGround);
            this.GControls.Add(this.lbTitle);
            this.Name = "ImgBkControl";
            this.Size = new System.Drawing.Size(226, 570);
            this.SizeChanged += new EventHandler(ImgBkControl_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.imgBackGround)).EndInit();
            this.ResumeLayout(false);
        }

        public ImgBkControl()
        {
            InitializeComponent();
        }

		/// <summary>
		/// Passes through to the background image, which stretches to fill the control.
		/// </summary>
		public System.Drawing.Image BKImage
		{
			set
			{
                imgBackGround.Image = value;
			}
            get
            {
                return imgBackGround.Image;
            }
		}

        public string ImgBkText
        {
            set
            {
                this.lbTitle.Text = value;
            }
            get
            {
                return this.lbTitle.Text;
            }
        }

        private void lbTitle_SizeChanged(object sender, EventArgs e)
        {
            // The label auto-sizes its height, so it is recentred horizontally whenever its size
            // changes.
            lbTitle.Left = (Width - lbTitle.Width) / 2;
        }

        /// <summary>
        /// Set to true by OnMouseEnter and to false by OnMouseLeave.
        /// </summary>
        public bool MouseIn { get; set; }

        protected override void OnMouseEnter(EventArgs eventArgs_0)
        {
            MouseIn = true;
            base.OnMouseEnter(eventArgs_0);
        }

        protected override void OnMouseLeave(EventArgs eventArgs_0)
        {
            MouseIn = false;
            base.OnMouseLeave(eventArgs_0);
        }
        private void imgBackGround_MouseMove(object sender, MouseEventArgs e)
        {
            // Re-raises the child's mouse move as this control's own, so handlers on the control
            // also fire while the pointer is over the image.
            base.OnMouseMove(e);
        }

        private void ImgBkControl_SizeChanged(object sender, EventArgs e)
        {
            lbTitle.Left = (Width - lbTitle.Width) / 2;
            // The top lands half a label-height above true centring: a 570-high control with a
            // 37-high label gives (570-74)/2 = 248, not 266.
            lbTitle.Top = (Height - lbTitle.Height *2) / 2;
        }
    }
}
