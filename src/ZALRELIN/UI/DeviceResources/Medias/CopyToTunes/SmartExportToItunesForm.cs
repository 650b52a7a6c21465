/*
 * A dialog that steps the user through pages in pageMain to copy media from a device to iTunes or
 * the music library. The constructor adds a start page and a media page that wraps
 * matchCopyControl. If the device is not Connected, it adds and shows a connection page; otherwise
 * it shows the start page. Status handlers and the OK click move between pages once the device
 * reports Connected. All handlers read the shared device field, which DeviceChanged replaces.
 * Closing is refused while matchCopyControl.IsCanClose returns false.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using ZALRELIN;
using ZALRELIN.Device;
using ZALRELIN.UI;
using WUL.Localization;
using NewTunesGo.NewLibrary;
namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    public class SmartExportToItunesForm : GHostForm
    {
        private StartControl startControl;
        /// <summary>
        /// Built at field initialisation so it already exists when the constructor passes it to
        /// mediasViewPage and hooks its Close event.
        /// </summary>
        private MatchCopyControl matchCopyControl = new MatchCopyControl();
        private NewTunesGo.RebuildiTunes.TransferDeviceMediasToiTunesPage mediasViewPage;
        private Device3 device;
        private NewTunesGo.Connection.DeviceMainPage deviceConnectPage;
        private IContainer components;
        private GPageControl pageMain;

        public SmartExportToItunesForm(Device3 ios, bool isAutoStart = false)
        {
            InitializeComponent();
            this.Icon = base.GetAppIcon();
            // OnFormClosing later passes this same handler to DeviceManager.a.
            DeviceManager.b(new DeviceAction(this.Singleton_WatcherDisconnect));
            this.device = ios;
            ((DeviceConnectionSource)this.device.a()).cy(new DeviceStatusHandler(this.device_StateChanged));

            this.device = ios;
            // For iOS and iPod the label uses CustomName and falls back to DeviceName when that is
            // null; other platforms always use DeviceName.
            this.startControl = new StartControl(ios.c().x() == MobilePlatformID.iOS || ios.c().x() == MobilePlatformID.iPod
                ? ios.c().CustomName ?? ios.c().DeviceName
                : ios.c().DeviceName, isAutoStart);
            this.startControl.OkClick += new EventHandler(this.startControl_OkClick);
            this.startControl.DeviceChanged += new EventHandler(this.startControl_DeviceChanged);
            this.matchCopyControl.Close += new EventHandler(this.matchCopyControl_Close);
            this.pageMain.Pages.Add(this.startControl);

            this.mediasViewPage = new NewTunesGo.RebuildiTunes.TransferDeviceMediasToiTunesPage(matchCopyControl, ios);
            this.pageMain.Pages.Add(this.mediasViewPage);

            // The connection page is appended after the start and media pages, so it is only ever
            // added when it is needed.
            if (this.device.a().c() != DeviceConnectionStatus.Connected)
            {
                CreateConnectPage();
            }
            else
            {
                this.pageMain.ActivePage = startControl;
            }
            UpdateTitle();
        }

        private void CreateConnectPage()
        {
            NewTunesGo.Connection.DevicePageType curPageType = NewTunesGo.Connection.DevicePageType.Connecting;
            BackgroundTask2 curConnectTask = null;

            // Carries over the page type and task from the device's existing navigation item, so
            // this page resumes where that one is. Without such an item it starts at Connecting
            // with no task.
            var device = NewTunesGo.NewNavigate.TopNavigateControl.Instance.FindDeviceItem(this.device);
            if (device != null && device.DeviceMainPage.DeviceConnectPage != null)
            {
                curPageType = device.DeviceMainPage.DeviceConnectPage.CurPageType;
                curConnectTask = device.DeviceMainPage.DeviceConnectPage.CurConnectTask;
            }

            this.deviceConnectPage = new NewTunesGo.Connection.DeviceMainPage(this.device, null);
            this.deviceConnectPage.Dock = DockStyle.Fill;
            this.pageMain.Pages.Add(this.deviceConnectPage);
            this.deviceConnectPage.ChangePageStateSwitchTask(curPageType, curConnectTask);
            this.pageMain.ActivePage = this.deviceConnectPage;
            // Called only after the page has been added and made active, so the flow begins on the
            // visible page.
            this.deviceConnectPage.StartNextPageFlow(false);
        }

        public void UpdateTitle()
        {
            // The title depends only on whether iTunes is installed, so it can be called again to
            // refresh the text.
            if (ItunesLibraryLoader.IsItunesInstalled())
                this.Text = ML.GetText("INF_SmartExportToItunesFormText", "Copy from Device to iTunes");
            else
                this.Text = ML.GetText("INF_SmartExportToItunesFormTextEx", "Copy from Device to Music Library");
        }

        /// <summary>
        /// Replaces the tracked device with the sender. device_StateChanged2 goes to cz on the old
        /// source and to cy on the new one.
        /// </summary>
        private void startControl_DeviceChanged(object sender, EventArgs e)
        {
            ((DeviceConnectionSource)device.a()).cz(new DeviceStatusHandler(device_StateChanged2));
            device = (sender as Device3);
            ((DeviceConnectionSource)device.a()).cy(new DeviceStatusHandler(device_StateChanged2));
        }
        private void device_StateChanged(object sender, EventArgs e)
        {
            if (device != null && device.a().c() == DeviceConnectionStatus.Connected)
            {
                this.SafeInvoke(delegate()
                {
                    this.pageMain.ActivePage = startControl;
                });
            }
        }
        /// <summary>
        /// Unlike device_StateChanged, reaching Connected here opens the media page and refreshes
        /// matchCopyControl for the current device.
        /// </summary>
        private void device_StateChanged2(object sender, EventArgs e)
        {
            if (device != null && device.a().c() == DeviceConnectionStatus.Connected)
            {
                this.SafeInvoke(() =>
                {
                    this.pageMain.ActivePage = mediasViewPage;
                    matchCopyControl.RefreshDeviceAppInfo(device);
                });

            }
        }

        /// <summary>
        /// Closes the form only when the removed device equals the tracked one; other devices are
        /// ignored.
        /// </summary>
        void Singleton_WatcherDisconnect(Device3 removedDevice)
        {
            if (removedDevice.Equals(device))
            {
                this.SafeInvoke(new MethodInvoker(this.Close));
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The closing event is still passed to the base class even when it has been cancelled.
            if(!this.matchCopyControl.IsCanClose())
            {
                e.Cancel = true;
            }

            base.OnFormClosing(e);

            DeviceManager.a(new DeviceAction(this.Singleton_WatcherDisconnect));
        }

        private void matchCopyControl_Close(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The same connection check as the constructor: a disconnected device gets a fresh
        /// connection page, and a connected one goes straight to the media page with refreshed
        /// device info.
        /// </summary>
        private void startControl_OkClick(object sender, EventArgs e)
        {
            if (device.a().c() != DeviceConnectionStatus.Connected)
            {
                CreateConnectPage();
            }
            else
            {
                pageMain.ActivePage = mediasViewPage;
                matchCopyControl.RefreshDeviceAppInfo(device);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pageMain = new GPageControl();
            ((ISupportInitialize)(this.pageMain)).BeginInit();
            this.SuspendLayout();
            // 
            // pageMain
            // 
            this.pageMain.Dock = DockStyle.Fill;
            this.pageMain.DockWithMargin = true;
            this.pageMain.Location = new Point(8, 2);
            this.pageMain.Margin = new Padding(-2, -3, -1, -2);
            this.pageMain.Name = "pageMain";
            this.pageMain.Size = new Size(751, 485);
            this.pageMain.TabStop = false;
            // 
            // SmartExportToItunesForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(768, 490);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.GControls.Add(this.pageMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SmartExportToItunesForm";
            this.Padding = new Padding(10, 5, 10, 5);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Copy iDevice to iTunes";
            ((ISupportInitialize)(this.pageMain)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
