/*
 * Hosts the top-level navigation: four buttons switch among a get-music area, a library area, a
 * device area and a toolbox area, all shown in the pgTopPages page control, while the bottom
 * pgController shows either the audio player or the recording controller. Area pages are created
 * on first use and then kept; the CurTopPage setter is the central switch, and UpdateControlPage
 * then picks the bottom page from the area chosen. Device pages come from deviceItems, filled from
 * DeviceManager the first time the control becomes visible and then kept in step by connect and
 * disconnect callbacks, with AppUtil.CurrentDevice marking the chosen device. The static Instance
 * gives other code access, and audio player events are relayed to the library page and to every
 * device page. Two popup forms share one hide timestamp that throttles reopening.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Animation;
using WUL.Ctrls;
using WUL.Forms;
using NewTunesGo.Connection;
using NewTunesGo.Controls;
using NewTunesGo.DeviceManagerUI;
using NewTunesGo.DeviceManagerUI.DeviceTooltip;
using NewTunesGo.MediaPlay;
using NewTunesGo.Navigate;
using NewTunesGo.Recorder;
using NewTunesGo.TaskManagement;

namespace NewTunesGo.NewNavigate {
    [ToolboxItem(true)]
    public class TopNavigateControl : GUserControl {
        /// <summary>
        /// Static handle returned by Instance; the constructor assigns it, so it refers to the most
        /// recently constructed control.
        /// </summary>
        private static TopNavigateControl instance;
        /// <summary>
        /// Area currently shown. EnsureWelcomePage and UpdateControlPage read it, so it must be set
        /// before either runs.
        /// </summary>
        private TopPagesType curTopPage;
        private Alignment curControlPage;
        private GetMusicNavigateControl getMusicPage;
        private MusicLibraryNavigateControl musicLibPage;
        private ToolBoxControl toolBoxPage;
        /// <summary>
        /// One item per device, each owning that device's main page in pgTopPages. ContainsDevice
        /// keeps a device from being added twice, comparing with ==.
        /// </summary>
        private List<DeviceListItem> deviceItems = new List<DeviceListItem>();
        private AudioPlayControl audioPlayer;
        private WelcomePage welComeDeviceConnect;
        private SelectDisplayItemForm selectForm;
        private SelectDeviceForm selectDevForm;
        /// <summary>
        /// Written once, with Environment.TickCount, when the control first becomes visible.
        /// </summary>
        private long LuachTime;
        /// <summary>
        /// Shared by both popup forms: hiding either one blocks showing either one for the next 500
        /// ms.
        /// </summary>
        private DateTime lastHideTime = DateTime.MinValue;
        /// <summary>
        /// Device-area page chosen by the CurTopPage setter, either a device main page or the
        /// welcome page; SlidePageIn_Completed activates it.
        /// </summary>
        private GUserControl curDeviceManagerMainPage;
        /// <summary>
        /// Area that was current before the last CurTopPage change; SlidePageIn reads it to decide
        /// whether pgTopPages slides out or is hidden.
        /// </summary>
        private TopPagesType oldTopPagesType;
        private RecordControllerPage recordControllerPage;
        /// <summary>
        /// This field and the next two hold the parent, location and size of the control taken by
        /// StartRecordAnimation, for RestoreRecordAnimateControl to put back. They hold only one
        /// control's state at a time.
        /// </summary>
        private Point saveRecordAnimateLocation;
        private Size saveRecordAnimateSize;
        private GControl recordAnimateCtrl;
        private IGControlContainer saveRecordAnimateCtrlParent;
        /// <summary>
        /// Checked by SlidePageIn before starting and cleared by SlidePageIn_Completed.
        /// </summary>
        private bool animating;
        /// <summary>
        /// Makes the device setup in TopNavigateControl_VisibleChanged run only on the first time
        /// the control becomes visible.
        /// </summary>
        private bool inited;
        private IContainer components;
        private GPanel PnlBottom;
        private GPageControl pgController;
        private GPageControl pgTopPages;
        private GButton BtnGetMusic;
        private GButton BtnMusicLib;
        private GButton btnDeviceMgr;
        private GButton BtnToolBoxs;

        /// <summary>
        /// The designer layout must exist before anything touches pgTopPages or pgController, so
        /// InitializeComponent runs first. Both popup forms are created next, then the static
        /// instance is published, and then the get-music page is built and activated as the
        /// starting area.
        /// </summary>
        public TopNavigateControl(DownloadTaskForm downloadTaskForm) {
            InitializeComponent();
            this.InitSelectForm();
            this.InitSelectDeviceForm();
            instance = this;
            // Shows the audio player in the bottom controller. The setter acts only when Align1
            // differs from the field's current value.
            this.CurContrlPage = Alignment.Align1;
            if(this.getMusicPage == null) {
                this.getMusicPage = new GetMusicNavigateControl();
                this.getMusicPage.TabStop = true;
                this.getMusicPage.Dock = System.Windows.Forms.DockStyle.Fill;
                this.pgTopPages.Pages.Add(this.getMusicPage);
            }
            // The field is assigned directly, so this initial choice leaves oldTopPagesType and
            // the bottom controller untouched.
            this.curTopPage=TopPagesType.GetMusicPage;
            this.pgTopPages.ActivePage = this.getMusicPage;

            TunesGoForm.Instance.SetTopPage(TopPagesType.GetMusicPage);
        }

        /// <summary>
        /// Chooses the starting area from the localized "DefaultPage" string. A missing or empty
        /// value gives GetMusicPage. "Library" is tested before "Device", so a value containing
        /// both gives MusicLibPage; "OpenLibrary" gives MusicLibPage, "Devices" gives DeviceMgrPage
        /// and anything else gives GetMusicPage. The match is case-sensitive, and ToolBoxPage is
        /// never returned.
        /// </summary>
        public TopPagesType GetDefaultPage() {
            string a = LanguageProvider.g("DefaultPage");
            if(string.IsNullOrEmpty(a)) {
                return TopPagesType.GetMusicPage;
            }
            if(a.Contains("Library")) {
                return TopPagesType.MusicLibPage;
            }
            if(a.Contains("Device")) {
                return TopPagesType.DeviceMgrPage;
            }
            return TopPagesType.GetMusicPage;
        }

        /// <summary>
        /// Activates the page chosen by GetDefaultPage. It assigns curTopPage directly instead of
        /// going through the CurTopPage setter, so oldTopPagesType is not updated and
        /// UpdateControlPage is not called. It also does not return early when the chosen area is
        /// already current.
        /// </summary>
        public void ActivateDefaultPage() {
            TopPagesType topPagesType = this.GetDefaultPage();
            switch(topPagesType) {
                case TopPagesType.GetMusicPage:
                    if(this.getMusicPage == null) {
                        this.getMusicPage = new GetMusicNavigateControl();
                        this.getMusicPage.TabStop = true;
                        this.getMusicPage.Dock = System.Windows.Forms.DockStyle.Fill;
                        this.pgTopPages.Pages.Add(this.getMusicPage);
                    }
                    this.curTopPage = TopPagesType.GetMusicPage;
                    this.pgTopPages.ActivePage = this.getMusicPage;
                    TunesGoForm.Instance.SetTopPage(TopPagesType.GetMusicPage);
                    break;
                case TopPagesType.MusicLibPage:
                    // Set before the page is built, matching the setter's order.
                    this.curTopPage = TopPagesType.MusicLibPage;
                    if(this.musicLibPage == null) {
                        this.musicLibPage = MusicLibraryNavigateControl.Instance;
                        this.musicLibPage.TabStop = true;
                        this.musicLibPage.Dock = System.Windows.Forms.DockStyle.Fill;
                        this.pgTopPages.Pages.Add(this.musicLibPage);
                    }
                    this.pgTopPages.ActivePage = this.musicLibPage;
                    this.musicLibPage.method_2();
                    TunesGoForm.Instance.SetTopPage(TopPagesType.MusicLibPage);
                    break;
                case TopPagesType.DeviceMgrPage:
                    // Must come before EnsureWelcomePage, which does nothing unless curTopPage
                    // already equals DeviceMgrPage.
                    this.curTopPage = TopPagesType.DeviceMgrPage;
                    if(this.deviceItems.Count == 0) {
                        this.EnsureWelcomePage();
                        this.pgTopPages.ActivePage = this.welComeDeviceConnect;
                        TunesGoForm.Instance.SetTopPage(TopPagesType.DeviceMgrPage);
                        if(Instance != null) {
                            TunesGoForm.Instance.ShowSearchBox(false);
                        }
                    } else {
                        // The first device is the fallback; when a current device is set, its own
                        // item is used instead.
                        DeviceListItem deviceListItem = this.deviceItems[0];
                        if(AppUtil.CurrentDevice != null) {
                            deviceListItem = this.FindDeviceItem(AppUtil.CurrentDevice);
                        }
                        // A device page may have been removed from pgTopPages, so it is added back
                        // before it is activated.
                        if(!this.pgTopPages.Pages.Contains(deviceListItem.DeviceMainPage)) {
                            this.pgTopPages.Pages.Add(deviceListItem.DeviceMainPage);
                        }
                        this.curDeviceManagerMainPage = deviceListItem.DeviceMainPage;
                        this.pgTopPages.ActivePage = deviceListItem.DeviceMainPage;
                        deviceListItem.DeviceMainPage.method_4(true);
                        TunesGoForm.Instance.SetTopPage(TopPagesType.DeviceMgrPage);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the MediaDpUitl of the first item whose Device Equals sourceDevice, or null when
        /// no item matches. Unlike ContainsDevice, which compares with ==, matching here goes
        /// through Equals.
        /// </summary>
        public DeviceTrackIndex FindDeviceMediaUtil(Device3 sourceDevice) {
            DeviceTrackIndex result;
            using(List<DeviceListItem>.Enumerator enumerator = this.deviceItems.GetEnumerator()) {
                while(enumerator.MoveNext()) {
                    DeviceListItem current = enumerator.Current;
                    if(current.Device.Equals(sourceDevice)) {
                        result = current.DeviceMainPage.MediaDpUitl;
                        return result;
                    }
                }
            }
            result = null;
            return result;
        }

        /// <summary>
        /// Builds the audio player once and shows it in the bottom controller. The three playback
        /// handlers are attached inside the null check, so repeated calls never attach them twice.
        /// Exceptions are caught and passed to Logger.a, so a failure here leaves the bottom
        /// controller as it was.
        /// </summary>
        private void ShowAudioPlayer() {
            try {
                if(this.audioPlayer == null) {
                    this.audioPlayer = AudioPlayControl.GetInstance();
                    this.audioPlayer.Dock = System.Windows.Forms.DockStyle.Fill;
                    this.audioPlayer.StopEventHandler += new EventHandler(this.OnAudioStopped);
                    this.audioPlayer.PauseEventHandler += new EventHandler(this.OnAudioPaused);
                    this.audioPlayer.ResumeEventHandler += new EventHandler(this.OnAudioResumed);
                    this.pgController.Pages.Add(this.audioPlayer);
                }
                this.pgController.ActivePage = this.audioPlayer;
            } catch(Exception ex) {
                Logger.a(ex);
            }
        }

        /// <summary>
        /// Relays a resume to the library page, if it exists, and to every device page that has a
        /// DeviceMainPageEx, passing null sender and args. The pause and stop handlers below follow
        /// the same pattern.
        /// </summary>
        private void OnAudioResumed(object sender, EventArgs e) {
            if(MusicLibraryNavigateControl.Instance != null) {
                MusicLibraryNavigateControl.Instance.ShowPlayingStatus();
            }
            foreach(DeviceListItem current in this.deviceItems) {
                if(current.DeviceMainPageEx != null) {
                    current.DeviceMainPageEx.OnPlaybackResumed(null, null);
                }
            }
        }

        private void OnAudioPaused(object sender, EventArgs e) {
            if(MusicLibraryNavigateControl.Instance != null) {
                MusicLibraryNavigateControl.Instance.ShowPausedStatus();
            }
            foreach(DeviceListItem current in this.deviceItems) {
                if(current.DeviceMainPageEx != null) {
                    current.DeviceMainPageEx.OnPlaybackPaused(null, null);
                }
            }
        }

        public void OnAudioStopped(object sender, EventArgs e) {
            if(MusicLibraryNavigateControl.Instance != null) {
                MusicLibraryNavigateControl.Instance.ClearPlaybackStatus();
            }
            foreach(DeviceListItem current in this.deviceItems) {
                if(current.DeviceMainPageEx != null) {
                    current.DeviceMainPageEx.OnPlaybackStopped(null, null);
                }
            }
        }

        /// <summary>
        /// Pushes the same stopped state as OnAudioStopped without needing an event, for callers
        /// outside the player's own events.
        /// </summary>
        public void StopAllPlayback() {
            if(MusicLibraryNavigateControl.Instance != null) {
                MusicLibraryNavigateControl.Instance.ClearPlaybackStatus();
            }
            foreach(DeviceListItem current in this.deviceItems) {
                if(current.DeviceMainPageEx != null) {
                    current.DeviceMainPageEx.OnPlaybackStopped(null, null);
                }
            }
        }

        /// <summary>
        /// In the designer it does nothing. Otherwise the devices already known are loaded first,
        /// and then OnDeviceConnected and OnDeviceDisconnected are passed to DeviceManager.d and
        /// DeviceManager.b.
        /// </summary>
        public void InitializeDevices() {
            if(base.DesignMode) {
                return;
            }
            this.LoadDevices(false);
            DeviceManager.d(new DeviceAction(this.OnDeviceConnected));
            DeviceManager.b(new DeviceAction(this.OnDeviceDisconnected));
        }

        /// <summary>
        /// Calls DeviceManager.a with nulls, then creates and binds an item for every device from
        /// DeviceManager.d() that has no item yet. The ContainsDevice test makes repeat calls add
        /// only new devices. If an exception stops the loop, items added before it stay and the
        /// exception goes to Logger.a.
        /// </summary>
        public void LoadDevices(bool reload) {
            try {
                int num = 0;
                DeviceManager.a((TaskCompletedHandler)null, null);
                DeviceListItem result = null;
                foreach(Device3 current in DeviceManager.d()) {
                    if(!this.ContainsDevice(current)) {
                        result = this.AddDeviceItem(current);
                        result.BindDevice(current);
                        num++;
                    }
                }
            } catch(Exception ex) {
                Logger.a(ex);
            }
        }

        /// <summary>
        /// Each area button logs its own event name and then goes through the CurTopPage setter,
        /// which ignores a click on the area already shown.
        /// </summary>
        public void BtnMusicLib_Click(object sender, EventArgs e) {
            DataCollectLogger.LogEmptyEvent("Start_Library");
            this.CurTopPage = TopPagesType.MusicLibPage;
        }

        public void BtnGetMusic_Click(object sender, EventArgs e) {
            DataCollectLogger.LogEmptyEvent("Start_GetMusic");
            this.CurTopPage = TopPagesType.GetMusicPage;
        }

        public void btnDeviceMgr_Click(object sender, EventArgs e) {
            DataCollectLogger.LogEmptyEvent("Start_Device");
            this.CurTopPage = TopPagesType.DeviceMgrPage;
        }

        public void BtnToolBoxs_Click(object sender, EventArgs e) {
            DataCollectLogger.LogEmptyEvent("Start_ToolBox");
            this.CurTopPage = TopPagesType.ToolBoxPage;
        }

        /// <summary>
        /// Passes the device on through SafeInvoke; the real work happens in HandleDeviceConnected.
        /// </summary>
        private void OnDeviceConnected(Device3 sourceDevice) {
            this.SafeInvoke(new DeviceAction(this.HandleDeviceConnected), new object[] {
                sourceDevice
            });
        }

        /// <summary>
        /// Ignores the device when AppUtil.IsBusy is set, when the device is null, or when its c()
        /// is null. When the shared form's method_38 accepts the device, an item is added only if
        /// none exists, is bound, and its main page is activated. method_84 is then called on every
        /// device page. A rejected device is passed to DeviceManager.d().a instead.
        /// </summary>
        private void HandleDeviceConnected(Device3 sourceDevice) {
            if(AppUtil.IsBusy) {
                return;
            }
            if(sourceDevice == null) {
                return;
            }
            if(sourceDevice.c() == null) {
                return;
            }
            if(TunesGoForm.Instance.method_38(sourceDevice)) {
                if(!this.ContainsDevice(sourceDevice)) {
                    DeviceListItem deviceListItem = this.AddDeviceItem(sourceDevice);
                    deviceListItem.BindDevice(sourceDevice);
                    deviceListItem.ActivateMainPage(true);
                }
                this.NotifyDevicePagesChanged();
            } else {
                DeviceManager.d().a(sourceDevice);
            }
        }

        /// <summary>
        /// Does not check for duplicates, so callers test ContainsDevice first. When the device
        /// area is showing, the new device becomes AppUtil.CurrentDevice and its page is brought
        /// forward, so a newly connected device takes over the view.
        /// </summary>
        private DeviceListItem AddDeviceItem(Device3 sourceDevice) {
            DeviceListItem deviceListItem = new DeviceListItem(this, sourceDevice);
            this.deviceItems.Add(deviceListItem);
            if(!this.pgTopPages.Pages.Contains(deviceListItem.DeviceMainPage)) {
                this.pgTopPages.Pages.Add(deviceListItem.DeviceMainPage);
            }
            if(this.CurTopPage == TopPagesType.DeviceMgrPage) {
                AppUtil.CurrentDevice = sourceDevice;
                this.pgTopPages.ActivePage = deviceListItem.DeviceMainPage;
                TunesGoForm.Instance.SetTopPage(TopPagesType.DeviceMgrPage);
            }
            return deviceListItem;
        }

        /// <summary>
        /// Returns a constant false, so every CurTopPage branch takes the direct activation path
        /// instead of SlidePageIn.
        /// </summary>
        public bool CanRunAnimate {
            get {
                return false;
            }
        }

        /// <summary>
        /// Scans from the end and removes only the first item whose Device is the same reference,
        /// then takes its page out of pgTopPages and disposes the page and the item before forcing
        /// a collection. The remaining pages are notified even when nothing matched.
        /// </summary>
        private void RemoveDeviceItem(Device3 sourceDevice) {
            for(int i = this.deviceItems.Count - 1; i >= 0; i--) {
                DeviceListItem deviceListItem = this.deviceItems[i];
                if(deviceListItem != null && deviceListItem.Device == sourceDevice) {
                    this.deviceItems.Remove(deviceListItem);
                    this.pgTopPages.Pages.Remove(deviceListItem.DeviceMainPage);

                    deviceListItem.DeviceMainPage.Dispose();
                    deviceListItem.Dispose();
                    GC.Collect();
                    break;
                }
            }
            this.NotifyDevicePagesChanged();
        }

        /// <summary>
        /// Calls method_84 on every remaining device page, from last to first.
        /// </summary>
        private void NotifyDevicePagesChanged() {
            if(this.deviceItems.Count > 0) {
                for(int i = this.deviceItems.Count - 1; i >= 0; i--) {
                    DeviceListItem deviceListItem = this.deviceItems[i];
                    deviceListItem.DeviceMainPage.method_84();
                }
            }
        }

        /// <summary>
        /// Compares devices by reference with ==, unlike FindDeviceItem and FindDeviceMediaUtil,
        /// which use Equals.
        /// </summary>
        private bool ContainsDevice(Device3 sourceDevice) {
            foreach(DeviceListItem deviceListItem in this.deviceItems) {
                GCustomTreeNode gcustomTreeNode = deviceListItem;
                bool result;
                if(gcustomTreeNode != null && sourceDevice == deviceListItem.Device) {
                    result = true;
                    return result;
                }
            }
            return false;
        }

        /// <summary>
        /// Through EnsureWelcomePage, the page is created only while the device area is current.
        /// </summary>
        private void ShowWelcomePage() {
            this.EnsureWelcomePage();
            this.pgTopPages.ActivePage = this.welComeDeviceConnect;
        }

        /// <summary>
        /// Creates the welcome page once and adds it to pgTopPages, but only while curTopPage is
        /// DeviceMgrPage; in any other area it leaves welComeDeviceConnect as it is, which may be
        /// null.
        /// </summary>
        private void EnsureWelcomePage() {
            if(this.curTopPage != TopPagesType.DeviceMgrPage) {
                return;
            }
            if(this.welComeDeviceConnect == null) {
                this.welComeDeviceConnect = new WelcomePage();
                this.welComeDeviceConnect.Dock = System.Windows.Forms.DockStyle.Fill;
                this.pgTopPages.Pages.Add(this.welComeDeviceConnect);
            }
        }

        /// <summary>
        /// Passes the device on through SafeInvoke; HandleDeviceDisconnected does the work.
        /// </summary>
        private void OnDeviceDisconnected(Device3 sourceDevice) {
            this.SafeInvoke(new DeviceAction(this.HandleDeviceDisconnected), new object[] {
                sourceDevice
            });
        }

        /// <summary>
        /// After the removal, the remaining count is read from the device manager and deviceItems.
        /// If deviceItems is empty, the no-devices branch runs.
        /// </summary>
        private void HandleDeviceDisconnected(Device3 sourceDevice) {
            // While AppUtil.IsBusy is set, the disconnect is ignored and the device's item and
            // page stay.
            if(AppUtil.IsBusy) {
                return;
            }
            this.RemoveDeviceItem(sourceDevice);
            if(Instance != null) {
                TunesGoForm.Instance.ShowSearchOfArea();
            }
            // With devices remaining, the first remaining item becomes AppUtil.CurrentDevice
            // whichever device was current before. Its page is brought forward only when the
            // device area is showing.
            if(DeviceManager.d().g() > 0 && this.deviceItems.Count > 0) {
                DeviceListItem deviceListItem = this.deviceItems[0];
                if(deviceListItem != null) {
                    AppUtil.CurrentDevice = deviceListItem.Device;
                    if(this.CurTopPage == TopPagesType.DeviceMgrPage) {
                        if(!this.pgTopPages.Pages.Contains(deviceListItem.DeviceMainPage)) {
                            this.pgTopPages.Pages.Add(deviceListItem.DeviceMainPage);
                        }
                        this.pgTopPages.ActivePage = deviceListItem.DeviceMainPage;
                        TunesGoForm.Instance.SetTopPage(TopPagesType.DeviceMgrPage);
                    }
                }
            } else {
                if(this.CurTopPage == TopPagesType.DeviceMgrPage) {
                    this.ShowWelcomePage();
                }
                // With no devices left, the current device is cleared, and the welcome page is
                // shown only while the device area is the current one.
                AppUtil.CurrentDevice = null;
            }
            // The device popup is refreshed in every non-busy case, so its list matches
            // deviceItems.
            this.RefreshSelectDeviceForm();
        }

        /// <summary>
        /// Passes the device to DeviceManager.d().a and then runs the same cleanup that a
        /// disconnect callback would, directly and without SafeInvoke.
        /// </summary>
        public void DisconnectDevice(Device3 sourceDevice) {
            DeviceManager.d().a(sourceDevice);
            this.HandleDeviceDisconnected(sourceDevice);
        }

        public TopPagesType CurTopPage {
            get {
                return this.curTopPage;
            }
            set {
                // Choosing the area already shown does nothing, so oldTopPagesType keeps the area
                // that was current before it.
                if(value == this.curTopPage) {
                    return;
                }
                // The box is emptied while the area left is current, so that its filter goes with the text.
                TunesGoForm.Instance?.ShowSearchBox(false);
                // The previous area is kept for SlidePageIn. curTopPage is updated before the
                // switch because EnsureWelcomePage and UpdateControlPage read it.
                this.oldTopPagesType = this.curTopPage;
                this.curTopPage = value;
                switch(this.curTopPage) {
                    case TopPagesType.GetMusicPage:
                        if(this.getMusicPage == null) {
                            this.getMusicPage = new GetMusicNavigateControl();
                            this.getMusicPage.TabStop = true;
                            this.getMusicPage.Dock = System.Windows.Forms.DockStyle.Fill;
                            this.pgTopPages.Pages.Add(this.getMusicPage);
                        }
                        this.pgTopPages.ActivePage = this.getMusicPage;
                        TunesGoForm.Instance.SetTopPage(TopPagesType.GetMusicPage);
                        if(Instance != null) {
                            TunesGoForm.Instance.ShowSearchBox(false);
                        }
                        break;
                    case TopPagesType.MusicLibPage:
                        // The library page is the shared MusicLibraryNavigateControl instance; it
                        // is set up and added to pgTopPages the first time only.
                        if(this.musicLibPage == null) {
                            this.musicLibPage = MusicLibraryNavigateControl.Instance;
                            this.musicLibPage.TabStop = true;
                            this.musicLibPage.Dock = System.Windows.Forms.DockStyle.Fill;
                            this.pgTopPages.Pages.Add(this.musicLibPage);
                        }
                        if(this.CanRunAnimate) {
                            this.SlidePageIn(this.musicLibPage);
                        } else {
                            this.pgTopPages.ActivePage = this.musicLibPage;
                            this.musicLibPage.method_2();
                            TunesGoForm.Instance.SetTopPage(TopPagesType.MusicLibPage);
                            if(Instance != null) {
                                TunesGoForm.Instance.ShowSearchBox(true);
                            }
                        }
                        break;
                    case TopPagesType.DeviceMgrPage:
                        // With no devices, the welcome page is shown and the setter returns early,
                        // so UpdateControlPage is not called on this path.
                        if(this.deviceItems.Count == 0) {
                            this.EnsureWelcomePage();
                            if(this.CanRunAnimate) {
                                this.curDeviceManagerMainPage = this.welComeDeviceConnect;
                                this.SlidePageIn(this.welComeDeviceConnect);
                            } else {
                                this.pgTopPages.ActivePage = this.welComeDeviceConnect;
                                TunesGoForm.Instance.SetTopPage(TopPagesType.DeviceMgrPage);
                                if(Instance != null) {
                                    TunesGoForm.Instance.ShowSearchBox(false);
                                }
                            }
                            return;
                        } else {
                            // As in ActivateDefaultPage, the first item is the fallback and the
                            // current device's item takes priority. The chosen page is recorded in
                            // curDeviceManagerMainPage so that SlidePageIn_Completed can activate
                            // the same page.
                            DeviceListItem deviceListItem = this.deviceItems[0];
                            if(AppUtil.CurrentDevice != null) {
                                deviceListItem = this.FindDeviceItem(AppUtil.CurrentDevice);
                            }
                            if(!this.pgTopPages.Pages.Contains(deviceListItem.DeviceMainPage)) {
                                this.pgTopPages.Pages.Add(deviceListItem.DeviceMainPage);
                            }
                            this.curDeviceManagerMainPage = deviceListItem.DeviceMainPage;

                            if(this.CanRunAnimate) {
                                this.SlidePageIn(this.curDeviceManagerMainPage);
                            } else {
                                this.pgTopPages.ActivePage = deviceListItem.DeviceMainPage;
                                deviceListItem.DeviceMainPage.method_4(true);
                                TunesGoForm.Instance.SetTopPage(TopPagesType.DeviceMgrPage);
                            }
                        }
                        break;
                    case TopPagesType.ToolBoxPage:
                        // The toolbox page is created once and reused on later visits.
                        if(this.toolBoxPage == null) {
                            this.toolBoxPage = new ToolBoxControl();
                            this.toolBoxPage.TabStop = true;
                            this.toolBoxPage.Dock = System.Windows.Forms.DockStyle.Fill;
                            this.pgTopPages.Pages.Add(this.toolBoxPage);
                        }
                        if(this.CanRunAnimate) {
                            this.SlidePageIn(this.toolBoxPage);
                        } else {
                            this.pgTopPages.ActivePage = this.toolBoxPage;
                            TunesGoForm.Instance.SetTopPage(TopPagesType.ToolBoxPage);
                            if(Instance != null) {
                                TunesGoForm.Instance.ShowSearchBox(false);
                            }
                        }
                        break;
                }
                // The bottom controller follows the newly chosen area; see UpdateControlPage.
                this.UpdateControlPage();
            }
        }

        /// <summary>
        /// Chooses the bottom page: Align1 shows the audio player and Align2 the record controller.
        /// Setting the value already held does nothing, so the page is not re-activated.
        /// </summary>
        public Alignment CurContrlPage {
            get {
                return this.curControlPage;
            }
            set {
                if(value == this.curControlPage) {
                    return;
                }
                this.curControlPage = value;
                switch(this.curControlPage) {
                    case Alignment.Align1:
                        this.ShowAudioPlayer();
                        break;
                    case Alignment.Align2:
                        this.ShowRecordController();
                        break;
                }
            }
        }

        public static TopNavigateControl Instance {
            get {
                return instance;
            }
        }

        public SelectDisplayItemForm SelectForm {
            get {
                return this.selectForm;
            }
        }

        /// <summary>
        /// The selection form is created hidden, and its VisibleChanged handler records the hide
        /// time used by ShowSelectForm.
        /// </summary>
        private void InitSelectForm() {
            this.selectForm = new SelectDisplayItemForm();
            this.selectForm.Visible = false;
            this.selectForm.VisibleChanged += new EventHandler(this.selectForm_VisibleChanged);
        }

        /// <summary>
        /// Shows the form at the given screen point unless either popup was hidden less than 500 ms
        /// ago or the form is already visible. Hidden at t, a request at t+300 ms is ignored and
        /// one at t+600 ms shows it.
        /// </summary>
        public void ShowSelectForm(Point location) {
            if((DateTime.Now - this.lastHideTime).TotalMilliseconds > 500.0) {
                if(!this.selectForm.Visible) {
                    this.selectForm.Location = location;
                    this.selectForm.StartPosition = FormStartPosition.Manual;
                    this.selectForm.Show();
                    this.selectForm.BringToFront();
                }
            }
        }

        /// <summary>
        /// Only hides are recorded; showing the form leaves lastHideTime unchanged.
        /// </summary>
        private void selectForm_VisibleChanged(object sender, EventArgs e) {
            if(!this.selectForm.Visible) {
                this.lastHideTime = DateTime.Now;
            }
        }

        /// <summary>
        /// The parent is saved before the control is moved onto this control, so
        /// RestoreRecordAnimateControl can return it there. The vertical offset adds pgTopPages.Top
        /// and a scaled 40 to the control's current Top so it keeps roughly its place on screen;
        /// with Top 10, pgTopPages.Top 78 and a scaled 40 it lands at 128.
        /// </summary>
        public void StartRecordAnimation(GControl control) {
            this.saveRecordAnimateCtrlParent = control.Parent;
            control.Parent = this;
            this.recordAnimateCtrl = control;
            this.saveRecordAnimateLocation = control.Location;
            this.saveRecordAnimateSize = control.Size;
            control.Top = this.pgTopPages.Top + control.Top + DpiScaler.Scale(40);
            control.BringToFront();
            this.AnimateRecordControl(control);
        }

        /// <summary>
        /// Gets the record controller from RecordControllerPage.smethod_0 once, adds it to
        /// pgController, and shows it.
        /// </summary>
        private void ShowRecordController() {
            if(this.recordControllerPage == null) {
                this.recordControllerPage = RecordControllerPage.smethod_0();
                this.recordControllerPage.Dock = System.Windows.Forms.DockStyle.Fill;
                this.pgController.Pages.Add(this.recordControllerPage);
            }
            this.pgController.ActivePage = this.recordControllerPage;
        }

        /// <summary>
        /// Runs three 800 ms animations together on one storyboard: position from the current spot
        /// to the centre of the bottom panel, size down to a scaled 80 by 80, and opacity from 1.0
        /// to 0.5. If the scaled side is 80 with the designer sizes, the target is x = (989 - 80) /
        /// 2 = 454 and y = 557 + (58 - 80) / 2 = 546.
        /// </summary>
        private void AnimateRecordControl(GControl control) {
            Size size = new Size(DpiScaler.Scale(80), DpiScaler.Scale(80));
            Point point = new Point((this.PnlBottom.Width - size.Width) / 2, this.PnlBottom.Top + (this.PnlBottom.Height - size.Height) / 2);
            PointFAnimation pointFAnimation = new PointFAnimation();
            pointFAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(800.0));
            pointFAnimation.FrameRate = 40.0;
            PointF pointF = control.Location;
            pointFAnimation.FromValue = pointF;
            PointF pointF2 = point;
            pointFAnimation.ToValue = pointF2;
            pointFAnimation.ProgressSpeedAcc = 2.0;
            GControl p = control;
            PointFPropertySetterHandler setter = delegate(object target, PointF value) {
                GControl @gcontrol = (GControl)target;
                // Animated values are floats, so each frame is rounded to whole pixels before it
                // is applied.
                @gcontrol.Location = Point.Round(value);
            };
            PointFProperSetter pointFProperSetter = new PointFProperSetter(p, setter);
            pointFAnimation.PropertySetter = pointFProperSetter;
            PointFAnimation pointFAnimation2 = new PointFAnimation();
            pointFAnimation2.Duration = new Duration(TimeSpan.FromMilliseconds(800.0));
            PointF fromValue;
            Size size2 = control.Size;
            float width = size2.Width;
            Size size3 = control.Size;
            fromValue = new PointF(width, (float)size3.Height);
            pointFAnimation2.FromValue = fromValue;
            PointF toValue = new PointF((float)size.Width, (float)size.Height);
            pointFAnimation2.ToValue = toValue;
            GControl r = control;
            PointFPropertySetterHandler setter2 = delegate(object target, PointF value) {
                GControl gcontrol = (GControl)target;
                Point point2 = Point.Round(value);
                // The size animation reuses a point animation: X is the width and Y the height.
                Size size4 = new Size(point2.X, point2.Y);
                gcontrol.Size = size4;
            };
            PointFProperSetter pointFProperSetter2 = new PointFProperSetter(r, setter2);
            pointFAnimation2.PropertySetter = pointFProperSetter2;
            DoubleAnimation doubleAnimation = new DoubleAnimation(1.0, 0.5, new Duration(TimeSpan.FromMilliseconds(800.0)));
            GControl s = control;
            DoublePropertySetterHandler setter3 = delegate(object target, double value) {
                GControl gcontrol = (GControl)target;
                gcontrol.Opacity = value;
            };
            DoublePropertySetter doublePropertySetter = new DoublePropertySetter(s, setter3);
            doubleAnimation.PropertySetter = doublePropertySetter;
            Storyboard storyboard = new Storyboard();
            storyboard.AddChild(pointFAnimation);
            storyboard.AddChild(pointFAnimation2);
            storyboard.AddChild(doubleAnimation);
            // Once all three children finish, the completion handler swaps in the record
            // controller and puts the animated control back.
            storyboard.Completed += this.RecordAnimation_Completed;
            storyboard.Begin();
        }
        /// <summary>
        /// The record controller is shown before the animated control is restored, so the bottom
        /// panel already holds its final page when the control is hidden.
        /// </summary>
        private void RecordAnimation_Completed(object sender, EventArgs e) {
            this.ShowRecordController();
            this.RestoreRecordAnimateControl();
        }
        /// <summary>
        /// Hides the control and then restores its saved parent, location, size and full opacity,
        /// which undoes every change made by StartRecordAnimation and AnimateRecordControl.
        /// </summary>
        private void RestoreRecordAnimateControl() {
            this.recordAnimateCtrl.Visible = false;
            this.recordAnimateCtrl.Parent = this.saveRecordAnimateCtrlParent;
            this.recordAnimateCtrl.Location = this.saveRecordAnimateLocation;
            this.recordAnimateCtrl.Size = this.saveRecordAnimateSize;
            this.recordAnimateCtrl.Opacity = 1.0;
        }
        public void PrepareLayout() {
        }
        /// <summary>
        /// The device form is the shared SelectDeviceForm instance, started hidden. Its hide events
        /// feed lastHideTime, and its NotifySelectedDevice event reports the item the user picked.
        /// </summary>
        private void InitSelectDeviceForm() {
            this.selectDevForm = SelectDeviceForm.Instance;
            this.selectDevForm.Visible = false;
            this.selectDevForm.VisibleChanged += new EventHandler(this.selectDevForm_VisibleChanged);
            this.selectDevForm.NotifySelectedDevice += new EventHandler(this.SelectDevForm_NotifySelectedDevice);
        }
        /// <summary>
        /// Uses the same 500 ms throttle as ShowSelectForm. Before showing, it makes
        /// AppUtil.CurrentDevice match the device page on display, so the popup can mark it, and
        /// passes the live deviceItems list to method_0. Height is assigned after Show, from
        /// ShowHeight.
        /// </summary>
        public void ShowSelectDeviceForm(Point location) {
            if((DateTime.Now - this.lastHideTime).TotalMilliseconds > 500.0) {
                if(!this.selectDevForm.Visible) {
                    if(this.pgTopPages.ActivePage is DeviceManagerMainPage) {
                        AppUtil.CurrentDevice = (this.pgTopPages.ActivePage as DeviceManagerMainPage).CurDevice;
                    }
                    this.selectDevForm.method_0(this.deviceItems);
                    this.selectDevForm.Location = location;
                    this.selectDevForm.StartPosition = FormStartPosition.Manual;
                    this.selectDevForm.Show();
                    this.selectDevForm.Height = this.selectDevForm.ShowHeight;
                }
            }
        }
        private void selectDevForm_VisibleChanged(object sender, EventArgs e) {
            if(!this.selectDevForm.Visible) {
                this.lastHideTime = DateTime.Now;
            }
        }
        /// <summary>
        /// Does nothing until the device form exists; otherwise calls its method_2.
        /// </summary>
        private void RefreshSelectDeviceForm() {
            if(this.selectDevForm == null) {
                return;
            }
            this.selectDevForm.method_2();
        }
        /// <summary>
        /// The sender is the picked DeviceListItem. Picking the device already current does
        /// nothing. Otherwise the page is re-added if needed and activated, and the device becomes
        /// current. That must happen before ReloadCurrentDevicePage, which finds its item through
        /// AppUtil.CurrentDevice.
        /// </summary>
        private void SelectDevForm_NotifySelectedDevice(object sender, EventArgs e) {
            DeviceListItem deviceListItem = sender as DeviceListItem;
            if(deviceListItem.Device != AppUtil.CurrentDevice) {
                if(Instance != null) {
                    TunesGoForm.Instance.ShowSearchBox(false);
                }
                if(!this.pgTopPages.Pages.Contains(deviceListItem.DeviceMainPage)) {
                    this.pgTopPages.Pages.Add(deviceListItem.DeviceMainPage);
                }
                deviceListItem.DeviceMainPage.method_5(true);
                this.pgTopPages.ActivePage = deviceListItem.DeviceMainPage;
                AppUtil.CurrentDevice = deviceListItem.Device;
                this.ReloadCurrentDevicePage();
            }
        }

        /// <summary>
        /// Calls ReloadDevice on the page of the first item whose Device is the current device by
        /// reference, then stops.
        /// </summary>
        private void ReloadCurrentDevicePage() {
            foreach(DeviceListItem current in this.deviceItems) {
                GCustomTreeNode gcustomTreeNode = current;
                if(gcustomTreeNode != null && AppUtil.CurrentDevice == current.Device) {
                    current.DeviceMainPage.ReloadDevice();
                    break;
                }
            }
        }
        /// <summary>
        /// Lifts the target page out of docking, sizes it like pgTopPages and places it one width
        /// to its own left. It then slides it to x = 0 over 200 ms while fading it from 0.5 to 1.0;
        /// with Left 0 and width 989 it starts at x = -989. Coming from the get-music area,
        /// pgTopPages is hidden. Otherwise pgTopPages slides right by its own width and fades to
        /// 0.5 in the same storyboard.
        /// </summary>
        private void SlidePageIn(GControl targetControl) {
            if(!this.animating) {
                int gc = 200;
                if(targetControl != null) {
                    if(this.oldTopPagesType == TopPagesType.GetMusicPage) {
                        this.pgTopPages.Visible = false;
                    }
                    targetControl.Parent = this;
                    targetControl.Size = this.pgTopPages.Size;
                    targetControl.Dock = System.Windows.Forms.DockStyle.None;
                    this.pgTopPages.Dock = System.Windows.Forms.DockStyle.None;
                    targetControl.Parent = this;
                    targetControl.Dock = System.Windows.Forms.DockStyle.None;
                    targetControl.Location = new Point(targetControl.Left - targetControl.Width, this.pgTopPages.Top);
                    PointFAnimation pointFAnimation = new PointFAnimation();
                    pointFAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(gc));
                    pointFAnimation.FrameRate = 40.0;
                    PointF pointF = targetControl.Location;
                    pointFAnimation.FromValue = pointF;
                    PointF pointF2 = new Point(0, targetControl.Top);
                    pointFAnimation.ToValue = pointF2;
                    pointFAnimation.ProgressSpeedAcc = 2.0;
                    PointFProperSetter PointFProperSetter = new PointFProperSetter(targetControl, delegate(object target, PointF value) {
                        GControl gcontrol = (GControl)target;
                        // The target may be hidden when the slide starts, so the first frame shows
                        // it and raises it above pgTopPages.
                        if(!gcontrol.Visible) {
                            gcontrol.Visible = true;
                            targetControl.BringToFront();
                        }
                        gcontrol.Location = Point.Round(value);
                    });
                    pointFAnimation.PropertySetter = PointFProperSetter;
                    DoubleAnimation doubleAnimation = new DoubleAnimation(0.5, 1.0, new Duration(TimeSpan.FromMilliseconds(gc)));
                    DoublePropertySetterHandler setter2 = delegate(object target, double value) {
                        GControl gcontrol = (GControl)target;
                        gcontrol.Opacity = value;
                    };
                    DoublePropertySetter doublePropertySetter = new DoublePropertySetter(targetControl, setter2);
                    doubleAnimation.PropertySetter = doublePropertySetter;
                    Storyboard storyboard = new Storyboard();
                    storyboard.AddChild(pointFAnimation);
                    storyboard.AddChild(doubleAnimation);
                    if(this.oldTopPagesType != TopPagesType.GetMusicPage) {
                        Point point = new Point(this.pgTopPages.Left + this.pgTopPages.Width, this.pgTopPages.Top);
                        PointFAnimation pointFAnimation2 = new PointFAnimation();
                        pointFAnimation2.Duration = new Duration(TimeSpan.FromMilliseconds(gc));
                        pointFAnimation2.FrameRate = 40.0;
                        PointF pointF3 = this.pgTopPages.Location;
                        pointFAnimation2.FromValue = pointF3;
                        PointF pointF4 = point;
                        pointFAnimation2.ToValue = pointF4;
                        pointFAnimation2.ProgressSpeedAcc = 2.0;
                        GPageControl r = this.pgTopPages;
                        PointFPropertySetterHandler setter3 = delegate(object target, PointF value) {
                            GControl @gcontrol = (GControl)target;
                            @gcontrol.Location = Point.Round(value);
                        };
                        PointFProperSetter pointFProperSetter2 = new PointFProperSetter(r, setter3);
                        pointFAnimation2.PropertySetter = pointFProperSetter2;
                        DoubleAnimation doubleAnimation2 = new DoubleAnimation(1.0, 0.5, new Duration(TimeSpan.FromMilliseconds(gc)));
                        GPageControl s = this.pgTopPages;
                        DoublePropertySetterHandler setter4 = delegate(object target, double value) {
                            GControl @gcontrol = (GControl)target;
                            @gcontrol.Opacity = value;
                        };
                        DoublePropertySetter doublePropertySetter2 = new DoublePropertySetter(s, setter4);
                        doubleAnimation2.PropertySetter = doublePropertySetter2;
                        storyboard.AddChild(pointFAnimation2);
                        storyboard.AddChild(doubleAnimation2);
                    }
                    storyboard.Completed += this.SlidePageIn_Completed;
                    storyboard.Begin();
                }
            }
        }
        /// <summary>
        /// Clears the animating flag and resets pgTopPages to (0, 0). It then activates the page
        /// for CurTopPage exactly as the non-animated setter branches do, using
        /// curDeviceManagerMainPage for the device area, and finally restores pgTopPages to full
        /// opacity and visibility after the slide changed them.
        /// </summary>
        private void SlidePageIn_Completed(object sender, EventArgs e) {
            this.animating = false;
            this.pgTopPages.Location = new Point(0, 0);
            switch(this.CurTopPage) {
                case TopPagesType.GetMusicPage:
                    if(!this.pgTopPages.Pages.Contains(this.getMusicPage)) {
                        this.pgTopPages.Pages.Add(this.getMusicPage);
                    }
                    this.pgTopPages.ActivePage = this.getMusicPage;
                    TunesGoForm.Instance.SetTopPage(TopPagesType.GetMusicPage);
                    if(Instance != null) {
                        TunesGoForm.Instance.ShowSearchBox(false);
                    }
                    break;
                case TopPagesType.MusicLibPage:
                    if(!this.pgTopPages.Pages.Contains(this.musicLibPage)) {
                        this.pgTopPages.Pages.Add(this.musicLibPage);
                    }
                    this.pgTopPages.ActivePage = this.musicLibPage;
                    this.musicLibPage.method_2();
                    TunesGoForm.Instance.SetTopPage(TopPagesType.MusicLibPage);
                    if(Instance != null) {
                        TunesGoForm.Instance.ShowSearchBox(true);
                    }
                    break;
                case TopPagesType.DeviceMgrPage:
                    if(!this.pgTopPages.Pages.Contains(this.curDeviceManagerMainPage)) {
                        this.pgTopPages.Pages.Add(this.curDeviceManagerMainPage);
                    }
                    this.pgTopPages.ActivePage = this.curDeviceManagerMainPage;
                    // curDeviceManagerMainPage may be the welcome page, which does not get
                    // method_4.
                    if(this.curDeviceManagerMainPage is DeviceManagerMainPage) {
                        (this.curDeviceManagerMainPage as DeviceManagerMainPage).method_4(true);
                    }
                    TunesGoForm.Instance.SetTopPage(TopPagesType.DeviceMgrPage);
                    break;
                case TopPagesType.ToolBoxPage:
                    if(!this.pgTopPages.Pages.Contains(this.toolBoxPage)) {
                        this.pgTopPages.Pages.Add(this.toolBoxPage);
                    }
                    this.pgTopPages.ActivePage = this.toolBoxPage;
                    TunesGoForm.Instance.SetTopPage(TopPagesType.ToolBoxPage);
                    if(Instance != null) {
                        TunesGoForm.Instance.ShowSearchBox(false);
                    }
                    break;
            }
            this.pgTopPages.Opacity = 1.0;
            this.pgTopPages.Visible = true;
        }
        /// <summary>
        /// Device loading and callback setup are deferred to the first time the control becomes
        /// visible, and the inited flag stops this from running again on later hide and show
        /// cycles.
        /// </summary>
        private void TopNavigateControl_VisibleChanged(object sender, EventArgs e) {
            if(base.Visible && !this.inited) {
                this.inited = true;
                this.LuachTime = Environment.TickCount;
                this.InitializeDevices();
            }
        }

        /// <summary>
        /// Calls method_9(true, force) on the first device page whose Device is the same reference;
        /// force defaults to false. It does nothing when no item matches.
        /// </summary>
        public void RefreshDevicePage(Device3 sourceDevice, bool force = false) {
            foreach(DeviceListItem current in this.deviceItems) {
                GCustomTreeNode gcustomTreeNode = current as GCustomTreeNode;
                if(gcustomTreeNode != null && current.Device == sourceDevice) {
                    current.DeviceMainPage.method_9(true, force);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the first item whose Device Equals sourceDevice, or null when none does; callers
        /// that dereference the result depend on the device having an item.
        /// </summary>
        public DeviceListItem FindDeviceItem(Device3 sourceDevice) {
            DeviceListItem result = null;
            using(List<DeviceListItem>.Enumerator enumerator = this.deviceItems.GetEnumerator()) {
                while(enumerator.MoveNext()) {
                    DeviceListItem current = enumerator.Current;
                    if(current.Device.Equals(sourceDevice)) {
                        result = (current as DeviceListItem);
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Searches the nodes of the matching device for the requested category, treating
        /// ImportMusic as MusicTypes, marks the first exact match as selected and returns it. Along
        /// the way it remembers the last MusicTypes and HomeVideo nodes seen. Without an exact
        /// match, the five categories in the final switch fall back to the HomeVideo node and every
        /// other category to the MusicTypes node. Either fallback is null when that node or the
        /// device is missing.
        /// </summary>
        public PlaylistTreeNode2 FindMediaNode(Device3 sourceDevice, MediaCategoryType mediaCategory) {
            PlaylistTreeNode2 musicNode = null;
            PlaylistTreeNode2 videoNode = null;
            foreach(GCustomTreeNode current in this.deviceItems) {
                if(current is DeviceListItem) {
                    DeviceListItem deviceListItem = (DeviceListItem)current;
                    if(deviceListItem.Device == sourceDevice) {
                        if(mediaCategory == MediaCategoryType.ImportMusic) {
                            // The remap happens inside the device match, so ImportMusic from a
                            // device with no item stays as it is for the final switch.
                            mediaCategory = MediaCategoryType.MusicTypes;
                        }
                        foreach(PlaylistTreeNode2 node in deviceListItem.Nodes) {
                            if(node.GetCategoryType() == MediaCategoryType.MusicTypes) {
                                musicNode = node;
                            }
                            if(node.GetCategoryType() == MediaCategoryType.HomeVideo) {
                                videoNode = node;
                            }
                            if(node.GetCategoryType() == mediaCategory) {
                                node.IsSelected = true;
                                PlaylistTreeNode2 result = node;
                                return result;
                            }
                        }
                    }
                }
            }
            switch(mediaCategory) {
                case MediaCategoryType.HomeVideo:
                case MediaCategoryType.Others:
                case MediaCategoryType.StudyFromTed:
                case MediaCategoryType.EducationCourse:
                case MediaCategoryType.iTunesU:
                    return videoNode;
            }
            return musicNode;
        }

        /// <summary>
        /// The record controller appears only while the get-music area shows its record sub-page;
        /// every other area and sub-page gets the audio player. getMusicPage is created in the
        /// constructor, so it exists whenever curTopPage is GetMusicPage.
        /// </summary>
        public void UpdateControlPage() {
            if(this.curTopPage != TopPagesType.GetMusicPage) {
                this.CurContrlPage = Alignment.Align1;
            } else if(this.getMusicPage.CurGetMusicPageType == GetMusicPageType.RecordPage) {
                this.CurContrlPage = Alignment.Align2;
            } else {
                this.CurContrlPage = Alignment.Align1;
            }
        }

        /// <summary>
        /// Sends the text to the library page's method_46, or to FilterMedia on a device main page.
        /// Any other area, or the welcome page in the device area, ignores it.
        /// </summary>
        public void ApplySearchText(string searchText) {
            if(this.curTopPage == TopPagesType.MusicLibPage) {
                this.musicLibPage.method_46(searchText);
            } else if(this.curTopPage == TopPagesType.DeviceMgrPage && this.pgTopPages.ActivePage is DeviceManagerMainPage) {
                (this.pgTopPages.ActivePage as DeviceManagerMainPage).FilterMedia(searchText);
            }
        }

        /// <summary>Whether ApplySearchText filters the page shown: the library, or a device's node page.</summary>
        public bool FiltersSearch {
            get {
                // Unlike ApplySearchText, this also requires the device page's ShowsMediaPage, so
                // it can report false while ApplySearchText would still filter.
                return this.curTopPage == TopPagesType.MusicLibPage || (this.curTopPage == TopPagesType.DeviceMgrPage && this.pgTopPages.ActivePage is DeviceManagerMainPage && (this.pgTopPages.ActivePage as DeviceManagerMainPage).ShowsMediaPage);
            }
        }

        /// <summary>
        /// The area is switched first, and the sub-page is set afterwards. If the get-music area is
        /// already current, the setter returns at once and only the sub-page changes.
        /// </summary>
        public void ShowRecordingPage() {
            this.CurTopPage = TopPagesType.GetMusicPage;
            this.getMusicPage.CurGetMusicPageType = GetMusicPageType.RecordPage;
        }

        /// <summary>
        /// Every change of the active top page calls the shared form's method_41 and
        /// ShowSearchOfArea, so this also runs for the switches made inside the setter and the
        /// device handlers.
        /// </summary>
        private void pgTopPages_PageChanged(object sender, EventArgs e) {
            if(TunesGoForm.Instance != null) {
                TunesGoForm.Instance.method_41();
                TunesGoForm.Instance.ShowSearchOfArea();
            }
        }

        /// <summary>
        /// Disposes the designer components container before the base cleanup; device pages are
        /// disposed separately in RemoveDeviceItem.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout: four 99 by 78 buttons at x 0, 99, 198 and 297, pgTopPages at
        /// y 78 with height 479, and PnlBottom docked at the bottom with height 58 and filled by
        /// pgController. Since 78 + 479 = 557 is PnlBottom's top and 557 + 58 = 615 is the
        /// control's height, the regions tile without overlap. It also wires the button clicks, the
        /// PageChanged handler and the VisibleChanged handler that starts device setup.
        /// </summary>
        private void InitializeComponent() {
            this.BtnGetMusic = new GButton();
            this.BtnMusicLib = new GButton();
            this.btnDeviceMgr = new GButton();
            this.BtnToolBoxs = new GButton();
            this.PnlBottom = new GPanel();
            this.pgController = new GPageControl();
            this.pgTopPages = new GPageControl();
            this.PnlBottom.SuspendLayout();
            ((ISupportInitialize)this.pgController).BeginInit();
            ((ISupportInitialize)this.pgTopPages).BeginInit();
            this.SuspendLayout();
            // 
            // BtnGetMusic
            // 
            this.BtnGetMusic.BackgroundSkin = "btnNormal_V8";
            this.BtnGetMusic.GlyphSkin = "btnGetMusic_V80";
            this.BtnGetMusic.Location = new Point(0, 0);
            this.BtnGetMusic.Margin = new Padding(0);
            this.BtnGetMusic.Name = "BtnGetMusic";
            this.BtnGetMusic.Size = new Size(99, 78);
            this.BtnGetMusic.Spacing = 0;
            this.BtnGetMusic.TextGlyphRelation = TextGlyphRelation.TextAboveGlyph;
            this.BtnGetMusic.UseSysBackground = false;
            this.BtnGetMusic.Click += new EventHandler(this.BtnGetMusic_Click);
            // 
            // BtnMusicLib
            // 
            this.BtnMusicLib.BackgroundSkin = "btnNormal_V8";
            this.BtnMusicLib.GlyphSkin = "btnMusiclib_V80";
            this.BtnMusicLib.Location = new Point(99, 0);
            this.BtnMusicLib.Margin = new Padding(0);
            this.BtnMusicLib.Name = "BtnMusicLib";
            this.BtnMusicLib.Size = new Size(99, 78);
            this.BtnMusicLib.Spacing = 0;
            this.BtnMusicLib.TabIndex = 1;
            this.BtnMusicLib.TextGlyphRelation = TextGlyphRelation.TextAboveGlyph;
            this.BtnMusicLib.UseSysBackground = false;
            this.BtnMusicLib.Click += new EventHandler(this.BtnMusicLib_Click);
            // 
            // btnDeviceMgr
            // 
            this.btnDeviceMgr.BackgroundSkin = "btnNormal_V8";
            this.btnDeviceMgr.GlyphSkin = "btnDevice_V80";
            this.btnDeviceMgr.Location = new Point(198, 0);
            this.btnDeviceMgr.Margin = new Padding(0);
            this.btnDeviceMgr.Name = "btnDeviceMgr";
            this.btnDeviceMgr.Size = new Size(99, 78);
            this.btnDeviceMgr.Spacing = 0;
            this.btnDeviceMgr.TabIndex = 2;
            this.btnDeviceMgr.TextGlyphRelation = TextGlyphRelation.TextAboveGlyph;
            this.btnDeviceMgr.UseSysBackground = false;
            this.btnDeviceMgr.Click += new EventHandler(this.btnDeviceMgr_Click);
            // 
            // BtnToolBoxs
            // 
            this.BtnToolBoxs.BackgroundSkin = "btnNormal_V8";
            this.BtnToolBoxs.GlyphSkin = "btnToolBox_V80";
            this.BtnToolBoxs.Location = new Point(297, 0);
            this.BtnToolBoxs.Margin = new Padding(0);
            this.BtnToolBoxs.Name = "BtnToolBoxs";
            this.BtnToolBoxs.Size = new Size(99, 78);
            this.BtnToolBoxs.Spacing = 0;
            this.BtnToolBoxs.TextGlyphRelation = TextGlyphRelation.TextAboveGlyph;
            this.BtnToolBoxs.UseSysBackground = false;
            this.BtnToolBoxs.Click += new EventHandler(this.BtnToolBoxs_Click);
            // 
            // PnlBottom
            // 
            this.PnlBottom.BackColor = Color.WhiteSmoke;
            this.PnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PnlBottom.GControls.Add(this.pgController);
            this.PnlBottom.Location = new Point(0, 557);
            this.PnlBottom.Name = "PnlBottom";
            this.PnlBottom.Size = new Size(989, 58);
            // 
            // pgController
            // 
            this.pgController.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgController.Location = new Point(0, 0);
            this.pgController.Name = "pgController";
            this.pgController.Size = new Size(989, 58);
            this.pgController.TabStop = false;
            // 
            // pgTopPages
            // 
            this.pgTopPages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pgTopPages.Location = new Point(0, 78);
            this.pgTopPages.Margin = new Padding(0);
            this.pgTopPages.Name = "pgTopPages";
            this.pgTopPages.Size = new Size(989, 479);
            this.pgTopPages.TabStop = false;
            this.pgTopPages.PageChanged += new EventHandler(this.pgTopPages_PageChanged);
            // 
            // TopNavigateControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add(this.PnlBottom);
            this.GControls.Add(this.pgTopPages);
            this.GControls.AddRange(new Control[] { this.BtnGetMusic, this.BtnMusicLib, this.btnDeviceMgr, this.BtnToolBoxs });
            this.Margin = new Padding(0);
            this.Name = "TopNavigateControl";
            this.Size = new Size(989, 615);
            this.VisibleChanged += new EventHandler(this.TopNavigateControl_VisibleChanged);
            this.PnlBottom.ResumeLayout(false);
            ((ISupportInitialize)this.pgController).EndInit();
            ((ISupportInitialize)this.pgTopPages).EndInit();
            this.ResumeLayout(false);
        }
    }
}
