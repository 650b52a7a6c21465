using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace NewTunesGo.DiscoverPlaylists
{
    public partial class DiscoverPlaylistMainPage
    {


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (_DownloadPlaylistFrom != null)
            {
                _DownloadPlaylistFrom.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.pnlBk = new GPanel();
            this.imgAnimate = new GImage();
            this.webBrowser = new GWebBrowser();
            this.progressLoaded = new GProgressBar();
            this.loadProgressTimer = new Timer(this.components);
            this.pnlBk.SuspendLayout();
            ((ISupportInitialize)this.imgAnimate).BeginInit();
            base.SuspendLayout();
            this.pnlBk.Anchor = AnchorStyles.None;
            this.pnlBk.BackgroundSkin = "pnlDeleteAnimateBk";
            this.pnlBk.GControls.Add(this.imgAnimate);
            this.pnlBk.Location = new Point(0x1c9, 0x13e);
            this.pnlBk.Name = "pnlBk";
            this.pnlBk.Size = new Size(0x66, 0x66);
            this.pnlBk.TabIndex = 9;
            this.imgAnimate.Location = new Point(0x23, 0x24);
            this.imgAnimate.Name = "imgAnimate";
            this.imgAnimate.Size = new Size(30, 30);
            this.imgAnimate.SizeMode = PictureBoxSizeMode.AutoSize;
            this.imgAnimate.SkinName = "imgDeleteAnimate";
            this.webBrowser.Anchor = AnchorStyles.Top | (AnchorStyles.Bottom | (AnchorStyles.Left | AnchorStyles.Right));
            this.webBrowser.Location = new Point(0, 3);
            this.webBrowser.Margin = new Padding(0);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new Size(0x3f9, 0x2e0);
            this.webBrowser.TabStop = true;
            this.progressLoaded.Anchor = AnchorStyles.Top | (AnchorStyles.Left | AnchorStyles.Right);
            this.progressLoaded.Location = new Point(0, 1);
            this.progressLoaded.Name = "progressLoaded";
            this.progressLoaded.ShowPercent = false;
            this.progressLoaded.Size = new Size(0x3f9, 2);
            this.progressLoaded.TabStop = false;
            this.loadProgressTimer.Tick += new EventHandler(this.loadProgressTimer_Tick);
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.GControls.Add(this.webBrowser);
            base.GControls.Add(this.pnlBk);
            base.GControls.Add(this.progressLoaded);
            base.Name = "DiscoverPlaylistMainPage";
            base.Size = new Size(0x3f9, 0x2e3);
            this.pnlBk.ResumeLayout(false);
            this.pnlBk.PerformLayout();
            ((ISupportInitialize)this.imgAnimate).EndInit();
            base.ResumeLayout(false);
        }
    }
}
