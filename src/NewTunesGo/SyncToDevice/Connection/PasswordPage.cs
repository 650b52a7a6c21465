/*
 * A fixed page showing an image and an HTML label that asks for the passcode on an iOS device,
 * plus a Next button hidden at design time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using WUL.Utilities;
using WUL.Ctrls.Native;
using WUL.Ctrls.Drawing2D;
using WUL.Ctrls;
using WUL.Ctrls.Html;
using WUL.Localization;
using System.ComponentModel;
namespace NewTunesGo.SyncToDevice.Connection
{
    [System.ComponentModel.ToolboxItem(true)]
    public class PasswordPage : WUL.Ctrls.GUserControl
    {
        private System.ComponentModel.IContainer components;
        private WUL.Ctrls.GImage gImage2;
        private WUL.Ctrls.Html.GHtmlLabel htlmLab;
        private WUL.Ctrls.GButton btnNext;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.gImage2 = new WUL.Ctrls.GImage();
            this.htlmLab = new WUL.Ctrls.Html.GHtmlLabel();
            this.btnNext = new WUL.Ctrls.GButton();
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).BeginInit();
            this.SuspendLayout();
            // 
            // gImage2
            // 
            this.gImage2.Location = new System.Drawing.Point(33, 99);
            this.gImage2.Name = "gImage2";
            this.gImage2.Size = new System.Drawing.Size(255, 211);
            this.gImage2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.gImage2.SkinName = "imgPassWord";
            this.gImage2.TabIndex = 1;
            // 
            // htlmLab
            // 
            this.htlmLab.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.htlmLab.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.htlmLab.Location = new System.Drawing.Point(35, 371);
            this.htlmLab.Name = "htlmLab";
            this.htlmLab.Size = new System.Drawing.Size(250, 44);
            this.htlmLab.TabIndex = 3;
            this.htlmLab.TabStop = true;
            this.htlmLab.Text = "Enter your <font color = \"#A0D225\">passcode</font> on your iOS device.";
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnNext.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnNext.Location = new System.Drawing.Point(105, 455);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(110, 28);
            this.btnNext.TabIndex = 4;
            this.btnNext.Text = "Next";
            this.btnNext.Visible = false;
            // 
            // PasswordPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.gImage2);
            this.GControls.Add(this.htlmLab);
            this.GControls.Add(this.btnNext);
            this.Name = "PasswordPage";
            this.Size = new System.Drawing.Size(320, 514);
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public PasswordPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds and removes handlers directly on btnNext.Click, so subscribers receive the button
        /// as sender.
        /// </summary>
        public event EventHandler PasswordNext
        {
            add { this.btnNext.Click += value; }
            remove { this.btnNext.Click -= value; }
        }

        public BackgroundTask2 StepTask { get; set; }
    }
}
