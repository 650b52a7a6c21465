/*
 * Hosts the app's navigation pages in one page control, creating each page the first time it is
 * asked for and switching to it through the ActivePageType setter. Pages ask for a switch through
 * their change events, which call back into that setter, while Preferences, Feedback and About
 * raise PageExit to return to the remembered previous page. The setter keeps activePageType and
 * prePageType as shared state: device-change handling, exit handling and background colouring all
 * read them. The constructor builds the controls, shows the main page and registers for device
 * changes.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using NewTunesGo.DiscoverMusic;
using NewTunesGo.RebuildiTunes;
using System.Windows.Forms;
using NewTunesGo.Preferences;
using NewTunesGo.SyncToDevice;
using NewTunesGo.FeedBack;
using NewTunesGo.CleanUpiTunes;
using ZALRELIN.Device;
using WUL.Ctrls;

namespace NewTunesGo
{
    public partial class PagesNavigateControl : GUserControl
    {
        /// <summary>
        /// Stored only by the CurDevice setter; the page switching code reads AppUtil.CurrentDevice
        /// instead.
        /// </summary>
        private Device3 curDevice;

        private MainNavigatePage mainNavigatepage;

        private NewTunesGo.Preferences.PreferencesPage preferencesPage;

        private DeviceNavigatePage deviceNavigatePage;

        private NewTunesGo.FeedBack.FeedbackPage feedbackPage;

        private AboutPage aboutPage;

        private CleanUpController cleanUpController;

        private DiscoverMusicPage discoverMusicPage;

        private PageType activePageType;

        /// <summary>
        /// Page to go back to when an overlay page (Preferences, Feedback, About) exits; the setter
        /// never overwrites it while one of those overlays is active.
        /// </summary>
        private PageType prePageType;

        /// <summary>
        /// Panel supplied by the caller whose background is kept in step with this control's own in
        /// NavigatePages_PageChanged.
        /// </summary>
        private GPanel MainTopPanel;

        private RebuildiTunesBasePage rebuildiTunesPage;


        public PagesNavigateControl(GPanel gpanel_0)
        {
            // InitializeComponent must run first, because ShowMainNavigatePage adds to
            // NavigatePages, which it creates.
            this.InitializeComponent();
            // Stored before the first page is shown, since NavigatePages_PageChanged writes to
            // this panel.
            this.MainTopPanel = gpanel_0;
            this.ShowMainNavigatePage();
            // OnDevicesChanged is registered with DeviceManager through two separate calls, so the
            // same handler may run from either.
            DeviceManager.d(new DeviceAction(this.OnDevicesChanged));
            DeviceManager.b(new DeviceAction(this.OnDevicesChanged));
        }

        /// <summary>
        /// A device connected or gone while the device page is shown: it is shown again as a new
        /// visit would show it, so Rebuild, which fell back to it for want of a device, goes on to
        /// its first step, and the device page takes the device, or leaves the one that went.
        /// </summary>
        private void OnDevicesChanged(Device3 sourceDevice)
        {
            this.SafeBeginInvoke(new MethodInvoker(delegate
            {
                // Acts only while the device page is the visible page; device changes seen on any
                // other page are ignored here.
                if (this.deviceNavigatePage != null && this.NavigatePages.ActivePage == this.deviceNavigatePage)
                {
                    // An activePageType of RebuildiTunesPage with the device page visible means
                    // the rebuild fallback is showing, so the setter is re-run to check for a
                    // connected device again.
                    if (this.activePageType == PageType.RebuildiTunesPage)
                        this.ActivePageType = PageType.RebuildiTunesPage;
                    else
                        this.deviceNavigatePage.ResetPage();
                }
            }));
        }

        /// <summary>
        /// Shows the main page without going through the ActivePageType setter, so activePageType
        /// is left unchanged and only prePageType is set to MainNavigatePage.
        /// </summary>
        private void ShowMainNavigatePage()
        {
            if (this.mainNavigatepage == null)
            {
                this.mainNavigatepage = new MainNavigatePage();
                this.mainNavigatepage.pageChangeEventHandle += new PageActionHandler(this.OnPageChangeRequested);
                this.NavigatePages.Pages.Add(this.mainNavigatepage);
            }
            this.NavigatePages.ActivePage = this.mainNavigatepage;
            this.prePageType = PageType.MainNavigatePage;
        }

        /// <summary>
        /// Passes the three device-change arguments to DeviceManager.OnDeviceChange only while the
        /// device page or rebuild page is the active type; on every other page they are traced and
        /// dropped.
        /// </summary>
        public void OnDeviceChange(int int_0, IntPtr intptr_0, IntPtr intptr_1)
        {
            Trace.WriteLine("PagesNavigateControl>>>WmDeviceChange");
            if (this.activePageType == PageType.DeviceNavigatePage || this.activePageType == PageType.RebuildiTunesPage)
            {
                Trace.WriteLine("PagesNavigateControl>>>WmDeviceChange 2");
                DeviceManager.OnDeviceChange(int_0, intptr_0, intptr_1);
            }
        }

        /// <summary>
        /// Raised by the overlay pages; returns to prePageType, which the setter left untouched
        /// while the overlay was active.
        /// </summary>
        private void OnPageExit(object sender, EventArgs e)
        {
            this.ActivePageType = this.prePageType;
        }

        /// <summary>
        /// Only the requested page type is used; the sender and the extra object are ignored.
        /// </summary>
        public void OnPageChangeRequested(object object_0, PageType pageType_0, object object_1)
        {
            this.ActivePageType = pageType_0;
        }

        public void OnFeedBackRequested(object sender, EventArgs e)
        {
            this.ActivePageType = PageType.FeedBackPage;
        }

        /// <summary>
        /// Setting this is the single path for switching pages: each page is created and added on
        /// first use, then made active. For example, Main then Preferences leaves prePageType at
        /// Main, and Preferences then Feedback keeps it at Main, so exiting either overlay returns
        /// to Main.
        /// </summary>
        public PageType ActivePageType
        {
            set
            {
                // Leaving an overlay does not record it as the previous page, so an exit never
                // lands on another overlay.
                if (this.activePageType != PageType.FeedBackPage && this.activePageType != PageType.PreferencesPage && this.activePageType != PageType.AboutPage)
                {
                    this.prePageType = this.activePageType;
                }
                // Set before the switch so NavigatePages_PageChanged sees the new type; it stays
                // set even if the switch below throws.
                this.activePageType = value;
                try
                {
                    switch (this.activePageType)
                    {
                        case PageType.MainNavigatePage:
                            if (this.mainNavigatepage == null)
                            {
                                this.mainNavigatepage = new MainNavigatePage();
                                this.mainNavigatepage.pageChangeEventHandle += new PageActionHandler(this.OnPageChangeRequested);
                                this.NavigatePages.Pages.Add(this.mainNavigatepage);
                            }
                            this.NavigatePages.ActivePage = this.mainNavigatepage;
                            break;
                        case PageType.PreferencesPage:
                            if (this.preferencesPage == null)
                            {
                                this.preferencesPage = new NewTunesGo.Preferences.PreferencesPage();
                                this.preferencesPage.PageExit += new EventHandler(this.OnPageExit);
                                this.NavigatePages.Pages.Add(this.preferencesPage);
                            }
                            this.NavigatePages.ActivePage = this.preferencesPage;
                            break;
                        case PageType.DeviceNavigatePage:
                            // Logged on every visit to the device page, not only on the first one.
                            DataCollectLogger.LogEmptyEvent("SynciTunestoDevice");
                            if (this.deviceNavigatePage == null)
                            {
                                this.deviceNavigatePage = new DeviceNavigatePage();
                                this.deviceNavigatePage.pageChangeEventHandle += new PageActionHandler(this.OnPageChangeRequested);
                                this.deviceNavigatePage.FeedBack += new EventHandler(this.OnFeedBackRequested);
                                this.NavigatePages.Pages.Add(this.deviceNavigatePage);
                            }
                            // The device page is reset and devices reloaded on every visit, not
                            // only the first, so it never shows stale device state. It is shown
                            // first: a sync page made while it has no height keeps lists too tall.
                            this.NavigatePages.ActivePage = this.deviceNavigatePage;
                            this.deviceNavigatePage.ResetPage();
                            // Called with two nulls after every reset; its effect is decided
                            // entirely inside DeviceManager.
                            DeviceManager.a(null, null);
                            break;
                        case PageType.CleanUpiTunesNavigatePage:
                            if (this.cleanUpController == null)
                            {
                                this.cleanUpController = new CleanUpController(new CleanUpBasePage(), new MediaLibraryIndex());
                                this.cleanUpController.GetOriginalPage().PageChangeEventHandle += new PageActionHandler(this.OnPageChangeRequested);
                                this.NavigatePages.Pages.Add(this.cleanUpController.GetOriginalPage());
                            }
                            // ShowPage runs on every visit with CleanUpiTunesPage, and only then
                            // is the page made active.
                            this.cleanUpController.GetOriginalPage().ShowPage(this, CleanUpResult.CleanUpiTunesPage);
                            this.NavigatePages.ActivePage = this.cleanUpController.GetOriginalPage();
                            break;
                        case PageType.FeedBackPage:
                            if (this.feedbackPage == null)
                            {
                                this.feedbackPage = new NewTunesGo.FeedBack.FeedbackPage();
                                this.feedbackPage.PageExit += new EventHandler(this.OnPageExit);
                                this.NavigatePages.Pages.Add(this.feedbackPage);
                            }
                            this.NavigatePages.ActivePage = this.feedbackPage;
                            // InitPage runs on every visit, after the page has been made visible.
                            this.feedbackPage.InitPage();
                            break;
                        case PageType.AboutPage:
                            if (this.aboutPage == null)
                            {
                                this.aboutPage = new AboutPage();
                                this.aboutPage.PageExit += new EventHandler(this.OnPageExit);
                                this.NavigatePages.Pages.Add(this.aboutPage);
                            }
                            this.NavigatePages.ActivePage = this.aboutPage;
                            break;
                        case PageType.DiscoverMusicPage:
                            if (this.discoverMusicPage == null)
                            {
                                this.discoverMusicPage = new DiscoverMusicPage();
                                this.discoverMusicPage.PageChangeEventHandle += new PageActionHandler(this.OnPageChangeRequested);
                                this.NavigatePages.Pages.Add(this.discoverMusicPage);
                            }
                            this.NavigatePages.ActivePage = this.discoverMusicPage;
                            break;
                        case PageType.RebuildiTunesPage:
                            if (this.rebuildiTunesPage == null)
                            {
                                this.rebuildiTunesPage = new RebuildiTunesBasePage();
                                this.rebuildiTunesPage.OnPageChangeEventHandle += new PageActionHandler(this.OnPageChangeRequested);
                                this.NavigatePages.Pages.Add(this.rebuildiTunesPage);
                            }
                            // No device is current until one is chosen on the Device Manager tab:
                            // the rebuild page picks one itself (RebuildiTunesBasePage.CheckDeviceSelected).
                            AppUtil.CurrentDevice = AppUtil.CurrentDevice ?? this.rebuildiTunesPage.FindSupportedDevice();
                            // The rebuild page is shown only for a device whose status is
                            // Connected; a missing or unconnected device falls through to the
                            // device page below.
                            if (AppUtil.CurrentDevice != null)
                            {
                                if (AppUtil.CurrentDevice != null && AppUtil.CurrentDevice.a().c() == ZALRELIN.Device.DeviceConnectionStatus.Connected)
                                {
                                    // The break here skips the fallback; control leaves the case
                                    // from inside the if.
                                    this.rebuildiTunesPage.ShowPage(this, PageKind.Start2, AppUtil.CurrentDevice);
                                    this.NavigatePages.ActivePage = this.rebuildiTunesPage;
                                    break;
                                }
                            }
                            // Fallback while activePageType stays RebuildiTunesPage, which is how
                            // OnDevicesChanged and OnDeviceChange recognise that a rebuild is
                            // waiting for a device.
                            if (this.deviceNavigatePage == null)
                            {
                                this.deviceNavigatePage = new DeviceNavigatePage();
                                this.deviceNavigatePage.pageChangeEventHandle += new PageActionHandler(this.OnPageChangeRequested);
                                this.deviceNavigatePage.FeedBack += new EventHandler(this.OnFeedBackRequested);
                                this.NavigatePages.Pages.Add(this.deviceNavigatePage);
                            }
                            DeviceManager.a(null, null);
                            this.NavigatePages.ActivePage = this.deviceNavigatePage;
                            this.deviceNavigatePage.ResetPage();
                            break;
                    }
                }
                catch (Exception exception)
                {
                    // Any failure during a switch is only traced, so callers of the setter never
                    // see an exception from it.
                    Trace.WriteLine("PageNavigateControl ActivePage Exception:" + exception.ToString());
                }
            }
            get
            {
                return activePageType;
            }
        }

        public Device3 CurDevice
        {
            set
            {
                // The device is replaced only when the value differs from the stored one by the !=
                // comparison; setting the same device again does nothing.
                if (value != this.curDevice)
                {
                    this.curDevice = value;
                    DeviceConnectionStatus connectionStatus = this.curDevice.a().c();
                }
            }
        }

        public bool AllTaskFinished
        {
            get
            {
                // True when the device page has never been created, since only that page can have
                // running tasks here.
                bool flag = true;
                if (this.deviceNavigatePage != null)
                {
                    flag = this.deviceNavigatePage.AllTaskFinished;
                }
                return flag;
            }
        }

        public MainNavigatePage MainNavigatepage
        {
            get
            {
                return this.mainNavigatepage;
            }
        }

        public DiscoverMusicPage DiscoverMainPage
        {
            get
            {
                return this.discoverMusicPage;
            }
        }

        private void NavigatePages_PageChanged(object sender, EventArgs e)
        {
            // Grey (232, 232, 232) for the main page and white for every other page, applied to
            // both this control and the top panel.
            if (this.activePageType == PageType.MainNavigatePage)
            {
                this.MainTopPanel.BackColor = this.BackColor = Color.FromArgb(232, 232, 232);
                return;
            }
            this.MainTopPanel.BackColor = this.BackColor = Color.White;
        }

        /// <summary>
        /// Media2 goes to the main page and Media3 to the device page; every other kind leaves the
        /// current page as it is.
        /// </summary>
        public void HandleNavigationAction(MediaKind mediaKind)
        {
            switch (mediaKind)
            {
                case MediaKind.Media2:
                    this.ActivePageType = PageType.MainNavigatePage;
                    break;
                case MediaKind.Media3:
                    this.ActivePageType = PageType.DeviceNavigatePage;
                    return;
                default:
                    return;
            }
        }
    }
}
