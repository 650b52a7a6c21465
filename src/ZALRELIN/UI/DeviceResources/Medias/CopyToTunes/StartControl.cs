/*
 * Opening screen of the device-to-iTunes copy, showing a title with the device name and a Start
 * button. When selection is allowed and DeviceManager.d().g() exceeds 1, the constructor and each
 * title click fill and show a device chooser. Picking a device there updates the stored name and
 * the title and raises DeviceChanged. The title text depends on whether iTunes is installed and is
 * re-centred whenever its size changes. Start clicks are reported to CollectUploader, and OkClick
 * lets callers attach their own handlers to the same button.
 */
using System;
using System.Collections.Generic;
using WUL.Ctrls;
using WUL.Core.Logging;
using System.ComponentModel;
using WUL.Localization;
using Syromex.CBS;
using NewTunesGo;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    [ToolboxItem(true)]
    public class StartControl : GUserControl
    {
        /// <summary>
        /// Formatted into the title; it is replaced when a device is picked in the chooser.
        /// </summary>
        string deviceName;

        /// <summary>
        /// When false, the chooser never opens and the title keeps the default cursor.
        /// </summary>
        bool showSelectDevice;
        /// <summary>
        /// loadDevice runs here, so the chooser can appear before the control is loaded.
        /// </summary>
        public StartControl(string deviceName, bool showSelectDevice)
        { 
            InitializeComponent();        
            this.deviceName = deviceName;
            this.showSelectDevice = showSelectDevice;
            loadDevice();       
        }
        protected override void OnLoad(EventArgs eventArgs_0)
        {
            base.OnLoad(eventArgs_0);
            UpdateTitle();
        }
      
        /// <summary>
        /// Picks the text key by whether iTunes is installed, with the same fallback text in both
        /// cases. A device picked in the chooser resets the title with the first key, whether or
        /// not iTunes is installed.
        /// </summary>
        public void UpdateTitle()
        {
            if (ItunesLibraryLoader.IsItunesInstalled())
                lnkTitle.Text = string.Format(ML.GetText(MediaConstants.CopyYourIDeviceToItunesKey, MediaConstants.CopyDeviceToItunesText), deviceName);
            else
                lnkTitle.Text = string.Format(ML.GetText("INF_CopyYourIDeviceToiTunesEx", MediaConstants.CopyDeviceToItunesText), deviceName);
        }

        public event EventHandler OkClick
        {
            add
            {
                btnStart.Click += value;
            }
            remove
            {
                btnStart.Click -= value;
            }
        }
        /// <summary>
        /// Attached in InitializeComponent, so it runs in addition to any handlers added through
        /// OkClick.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            CollectUnit eventArgs = new CollectUnit("StartupiDevice_iTunes");
            CollectUploader.a("StartupiDevice_iTunes", eventArgs);
        }

        private void lnkTitle_SizeChanged(object sender, EventArgs e)
        {
            // For example, a 768-pixel control and a 204-pixel title give a left edge of 282. In
            // Japanese the chooser is lined up with that edge.
            this.lnkTitle.Left = (this.Width - this.lnkTitle.Width) / 2;
            if (LanguageProvider.ac() == LanguageCode.Japanese)
            {
                this.dtDevices.Left = this.lnkTitle.Left;

            }
        }

        private void lnkTitle_Click(object sender, EventArgs e)
        {
            loadDevice();
        }

        /// <summary>
        /// Items are cleared before refilling, so repeated title clicks do not duplicate devices.
        /// Removing the handler before adding it keeps exactly one subscription.
        /// </summary>
        private void loadDevice()
        {
            if (showSelectDevice && DeviceManager.d().g() > 1)
            {
                dtDevices.ClearItems();
                List<Device3> mobileDevices = new List<Device3>();
                foreach (Device3 c_ in DeviceManager.d())
                {
                    mobileDevices.Add(c_);

                }
                dtDevices.AddDevices(mobileDevices);
                dtDevices.ShowModal();
                dtDevices.SelectionChanged -= dtDevices_SelectionChanged;
                dtDevices.SelectionChanged += dtDevices_SelectionChanged;
            }
        }

        /// <summary>
        /// 当设备选择发现变时
        /// </summary>
        private void dtDevices_SelectionChanged(object sender, EventArgs e)
        {
            // Only a Device3 sender is handled; the chooser is expected to pass the picked device
            // as the sender.
            if (!(sender is Device3))
                return;
            Device3 mobileDevice = sender as Device3;

            // WINMOBILE and Symbian devices use CustomName when it is not null and otherwise
            // DeviceName; other platforms always use DeviceName.
            deviceName = mobileDevice.c().x() == Device.MobilePlatformID.WINMOBILE || mobileDevice.c().x() == Device.MobilePlatformID.Symbian ?
                (mobileDevice.c().CustomName != null ? mobileDevice.c().CustomName : mobileDevice.c().DeviceName) : mobileDevice.c().DeviceName;
            lnkTitle.Text = string.Format(ML.GetText(MediaConstants.CopyYourIDeviceToItunesKey, MediaConstants.CopyDeviceToItunesText), deviceName);
            // Subscribers receive the picked device as the sender and null event arguments.
            if (DeviceChanged != null)
            {
                DeviceChanged(sender, null);
            }
        }


        public event EventHandler DeviceChanged;

        private void lnkTitle_MouseEnter(object sender, EventArgs e)
        {
            // Uses the same condition as loadDevice, so the hand cursor appears only when a click
            // would open the chooser.
            if (DeviceManager.d().g() <= 1 || !showSelectDevice)
                lnkTitle.Cursor = System.Windows.Forms.Cursors.Default;
            else
                lnkTitle.Cursor = System.Windows.Forms.Cursors.Hand;
        }


        private EventHandlerList events = new EventHandlerList();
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
            this.lblDescription = new GLabel();
            this.btnStart = new GButton();
            this.lnkTitle = new GLinkLabel();
            this.imgShow = new GImage();
            this.gPanel1 = new GPanel();
            this.dtDevices = new DeviceTooltipControl();
            ((System.ComponentModel.ISupportInitialize)(this.imgShow)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblDescription.ForeColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.lblDescription.Location = new System.Drawing.Point(49, 347);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(671, 61);
            this.lblDescription.Text = "Auto-detects the difference between files on your iDevice and iTunes, and only copies what's missing, including music, videos, podcasts, audiobooks, playlists, photos, etc.";
            // 
            // btnStart
            // 
            this.btnStart.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnStart.Location = new System.Drawing.Point(572, 419);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(148, 28);
            this.btnStart.Text = "Start";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // lnkTitle
            // 
            this.lnkTitle.AutoSize = true;
            this.lnkTitle.Font = new System.Drawing.Font("Segoe UI", 15F, System.Drawing.FontStyle.Bold);
            this.lnkTitle.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkTitle.LinkColor = System.Drawing.Color.FromArgb(123, 123, 123);
            this.lnkTitle.Location = new System.Drawing.Point(277, 309);
            this.lnkTitle.Name = "lnkTitle";
            this.lnkTitle.Size = new System.Drawing.Size(204, 30);
            this.lnkTitle.TabStop = true;
            this.lnkTitle.Text = "Copy Alice to iTunes";
            this.lnkTitle.UseCompatibleTextRendering = true;
            this.lnkTitle.Click += new System.EventHandler(this.lnkTitle_Click);
            this.lnkTitle.MouseEnter += new System.EventHandler(this.lnkTitle_MouseEnter);
            this.lnkTitle.SizeChanged += new System.EventHandler(this.lnkTitle_SizeChanged);
            // 
            // imgShow
            // 
            this.imgShow.BackColor = System.Drawing.Color.FromArgb(242, 242, 242);
            this.imgShow.Dock = System.Windows.Forms.DockStyle.Top;
            this.imgShow.ErrorImage = null;
            this.imgShow.InitialImage = null;
            this.imgShow.Location = new System.Drawing.Point(0, 0);
            this.imgShow.Name = "imgShow";
            this.imgShow.Size = new System.Drawing.Size(768, 294);
            // 
            // gPanel1
            // 
            this.gPanel1.BackgroundSkin = "DeviceToiTunes_V80";
            this.gPanel1.Location = new System.Drawing.Point(217, 74);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(335, 147);
            // 
            // dtDevices
            // 
            this.dtDevices.BackgroundSkin = "TBToDeviceTootpis";
            this.dtDevices.Location = new System.Drawing.Point(277, 201);
            this.dtDevices.Name = "dtDevices";
            this.dtDevices.DisplayMode = Step.Step1;
            this.dtDevices.Padding = new System.Windows.Forms.Padding(9, 3, 9, 12);
            this.dtDevices.Size = new System.Drawing.Size(280, 108);
            this.dtDevices.TabStop = true;
            this.dtDevices.Visible = false;
            // 
            // StartControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.lblDescription);
            this.GControls.Add(this.btnStart);
            this.GControls.Add(this.lnkTitle);
            this.GControls.Add(this.imgShow);
            this.GControls.Add(this.gPanel1);
            this.GControls.Add(this.dtDevices);
            this.Name = "StartControl";
            this.Size = new System.Drawing.Size(768, 474);
            ((System.ComponentModel.ISupportInitialize)(this.imgShow)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        IContainer components;
        GLabel lblDescription;
        GButton btnStart;
        GLinkLabel lnkTitle;
        GImage imgShow;
        DeviceTooltipControl dtDevices;
        GPanel gPanel1;
    }
}
