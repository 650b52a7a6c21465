/*
 * Shows a fixed-size about dialog. The version label is filled from the application version and a
 * localized format string. The controls below the intro text are restacked by RefreshLocation on
 * load and on every intro resize, so a longer localized intro pushes them down.
 */
using System;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Engine;
using WUL.Localization;

namespace NewTunesGo
{
    /// <summary>
    /// About form.
    /// </summary>
    public partial class AboutForm : GHostForm
    {
        private System.ComponentModel.IContainer components;
        private GImage imgLogo;
        private GLabel labVersion;
        private GLabel labCopyright;
        private GImage imgVI;
        private GLabel labIntro;
        private GLinkLabel linkHomepage;
        private GLabel labSupport;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            this.imgLogo = new WUL.Ctrls.GImage();
            this.labVersion = new WUL.Ctrls.GLabel();
            this.labCopyright = new WUL.Ctrls.GLabel();
            this.imgVI = new WUL.Ctrls.GImage();
            this.labIntro = new WUL.Ctrls.GLabel();
            this.linkHomepage = new WUL.Ctrls.GLinkLabel();
            this.labSupport = new WUL.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.imgLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgVI)).BeginInit();
            this.SuspendLayout();
            // 
            // imgLogo
            // 
            this.imgLogo.Location = new System.Drawing.Point(160, 13);
            this.imgLogo.Name = "imgLogo";
            this.imgLogo.Size = new System.Drawing.Size(232, 90);
            this.imgLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgLogo.SkinName = "imgAboutLogo";
            this.imgLogo.TabIndex = 15;
            // 
            // labVersion
            // 
            this.labVersion.AutoSize = true;
            this.labVersion.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(229)))), ((int)(((byte)(0)))));
            this.labVersion.Location = new System.Drawing.Point(232, 109);
            this.labVersion.Name = "labVersion";
            this.labVersion.Size = new System.Drawing.Size(92, 15);
            this.labVersion.TabIndex = 12;
            this.labVersion.Text = "Version: {0} Beta";
            // 
            // labCopyright
            // 
            this.labCopyright.AutoHeight = true;
            this.labCopyright.Font = new System.Drawing.Font("Segoe UI", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labCopyright.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
            this.labCopyright.Location = new System.Drawing.Point(39, 282);
            this.labCopyright.Name = "labCopyright";
            this.labCopyright.Size = new System.Drawing.Size(494, 13);
            this.labCopyright.TabIndex = 11;
            this.labCopyright.Text = "Copyright © 2014 Syromex Software Co., Ltd. All Rights Reserved.";
            // 
            // imgVI
            // 
            this.imgVI.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.imgVI.Location = new System.Drawing.Point(39, 328);
            this.imgVI.Name = "imgVI";
            this.imgVI.Size = new System.Drawing.Size(138, 12);
            this.imgVI.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgVI.SkinName = "imgVI";
            this.imgVI.TabIndex = 9;
            // 
            // labIntro
            // 
            this.labIntro.AutoHeight = true;
            this.labIntro.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labIntro.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(89)))), ((int)(((byte)(89)))));
            this.labIntro.Location = new System.Drawing.Point(39, 136);
            this.labIntro.Name = "labIntro";
            this.labIntro.Size = new System.Drawing.Size(494, 85);
            this.labIntro.TabIndex = 14;
            this.labIntro.Text = resources.GetString("labIntro.Text");
            this.labIntro.SizeChanged += new System.EventHandler(this.labIntro_SizeChanged);
            // 
            // linkHomepage
            // 
            this.linkHomepage.AutoSize = true;
            this.linkHomepage.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(229)))), ((int)(((byte)(0)))));
            this.linkHomepage.Location = new System.Drawing.Point(39, 262);
            this.linkHomepage.Name = "linkHomepage";
            this.linkHomepage.Size = new System.Drawing.Size(126, 13);
            this.linkHomepage.TabIndex = 13;
            this.linkHomepage.TabStop = true;
            this.linkHomepage.Text = "Syromex HomePage";
            this.linkHomepage.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.linkHomepage_LinkClicked);
            // 
            // labSupport
            // 
            this.labSupport.AutoHeight = true;
            this.labSupport.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labSupport.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(89)))), ((int)(((byte)(89)))));
            this.labSupport.Location = new System.Drawing.Point(39, 246);
            this.labSupport.Name = "labSupport";
            this.labSupport.Size = new System.Drawing.Size(494, 15);
            this.labSupport.TabIndex = 10;
            this.labSupport.Text = "To learn more please visit:";
            // 
            // AboutForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(573, 364);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.FullSkin = true;
            this.GControls.Add(this.imgLogo);
            this.GControls.Add(this.labVersion);
            this.GControls.Add(this.labCopyright);
            this.GControls.Add(this.imgVI);
            this.GControls.Add(this.labIntro);
            this.GControls.Add(this.linkHomepage);
            this.GControls.Add(this.labSupport);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About";
            this.Load += new System.EventHandler(this.AboutForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.imgLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgVI)).EndInit();
            this.ResumeLayout(false);

        }

        public AboutForm()
        {
            InitializeComponent();
            var version = DpiScaler.GetAppVersion();
            // Overwrites the designer text "Version: {0} Beta", so only the format returned for
            // INF_Version is shown.
            labVersion.Text = String.Format(ML.GetText("INF_Version", "Version: {0}"), version);
        }

        private void RefreshLocation()
        {
            // Each Top reads the Bottom of the control just above, so these lines must run in this
            // order. The gaps go through DpiScaler.Scale so the spacing grows with DPI.
            labSupport.Top = labIntro.Bottom + DpiScaler.Scale(18);
            linkHomepage.Top = labSupport.Bottom + DpiScaler.Scale(6);
            labCopyright.Top = linkHomepage.Bottom + DpiScaler.Scale(4);
            imgVI.Top = labCopyright.Bottom + DpiScaler.Scale(10);
        }

        private void labIntro_SizeChanged(object sender, EventArgs e)
        {
            RefreshLocation();
        }

        private void AboutForm_Load(object sender, EventArgs e)
        {
            RefreshLocation();
        }
    }
}
