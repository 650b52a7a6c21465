using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NewTunesGo.DiscoverMusic;
using NewTunesGo.RebuildiTunes;
using NewTunesGo.Preferences;
using NewTunesGo.SyncToDevice;
using NewTunesGo.FeedBack;
using NewTunesGo.CleanUpiTunes;
using ZALRELIN.Device;
using WUL.Ctrls;

namespace NewTunesGo
{
    [ToolboxItem(true)]
    public partial class PagesNavigateControl : GUserControl
    {
        private IContainer components;

        private GPageControl NavigatePages;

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
            this.NavigatePages = new GPageControl();
            ((ISupportInitialize)this.NavigatePages).BeginInit();
            this.SuspendLayout();
            this.NavigatePages.AllowDrop = true;
            this.NavigatePages.BackColor = Color.Transparent;
            this.NavigatePages.Dock = DockStyle.Fill;
            this.NavigatePages.Location = new Point(0, 0);
            this.NavigatePages.Name = "NavigatePages";
            this.NavigatePages.Size = new Size(326, 568);
            this.NavigatePages.TabStop = false;
            this.NavigatePages.PageChanged += new EventHandler(this.NavigatePages_PageChanged);
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add(this.NavigatePages);
            this.Name = "PagesNavigateControl";
            this.Size = new Size(326, 568);
            ((ISupportInitialize)this.NavigatePages).EndInit();
            this.ResumeLayout(false);
        }
    }
}
