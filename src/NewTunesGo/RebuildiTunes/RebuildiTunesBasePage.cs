/*
 * Switches between step pages inside a page control, creating each page the first time its kind is
 * requested and caching it for reuse. ShowPage asks GetNavigatePage for a new page, but the
 * navigation kinds instead raise OnPageChangeEventHandle so that the host moves to another
 * top-level page, and they produce no page. Each child page is wired so that its RaiseStepChange
 * calls land in this host's ShowPage and its page-change requests pass through to this host's own
 * subscribers. Every page other than the start page checks that a device is chosen when shown, and
 * asks for the device page if none can be found.
 */
using System;
using System.Collections.Generic;
using WUL.Ctrls;
using System.ComponentModel;

namespace NewTunesGo.RebuildiTunes
{
    [ToolboxItem(true)]
    public class RebuildiTunesBasePage : GUserControl
    {
        #region Fields (3)

        public event PageActionHandler OnPageChangeEventHandle;

        /// <summary>
        /// Pages created so far, keyed by kind; a kind found here is reused instead of rebuilt.
        /// Kinds whose factory returned null are never stored, so they go through GetNavigatePage
        /// again on every request.
        /// </summary>
        private Dictionary<PageKind, RebuildiTunesBasePage> cleanuppages = new Dictionary<PageKind, RebuildiTunesBasePage>();
        /// <summary>
        /// The page last shown, or null after a request that produced no page.
        /// </summary>
        private RebuildiTunesBasePage CurrentActivePage;

        /// <summary>
        /// Raised through RaiseStepChange; ShowPage subscribes the host here so that a child page
        /// can ask it to show another step.
        /// </summary>
        public event ModeFilterHandler RebuildiTunesStepChange;
        #endregion Fields

        public RebuildiTunesBasePage()
        {
            InitializeComponent();
            Initialize();
        }
        /// <summary>
        /// Keeps only devices for which a().f() is true. A WINMOBILE or Symbian device among them
        /// is returned at once; otherwise the first one kept is returned, or null if none pass. For
        /// example, with passing devices [A other, B Symbian], A is listed but B is returned.
        /// </summary>
        public Device3 FindSupportedDevice()
        {
            Device3 iDeviceManager = null;
            List<Device3> list = new List<Device3>();
            foreach (Device3 device in DeviceManager.d())
            {
                if (device.a().f())
                {
                    if (device.c().x() == ZALRELIN.Device.MobilePlatformID.WINMOBILE 
                        || device.c().x() == ZALRELIN.Device.MobilePlatformID.Symbian)
                    {
                        return device;
                    }
                    list.Add(device);                   
                }
            }
            if (list.Count > 0)
            {
                return list[0];
            }
            return iDeviceManager;
        }

        #region Methods (7)

        /// <summary>
        /// 切换当前的活动页面
        /// </summary>
        public bool ShowPage(Object sender, PageKind pt, Object mobileDevice)
        {
            // Cleared first so that a kind producing no page leaves null and the method returns
            // false.
            CurrentActivePage = null;

            if (!cleanuppages.ContainsKey(pt))
            {
                CurrentActivePage = GetNavigatePage(sender, pt) as RebuildiTunesBasePage;


                if (CurrentActivePage != null)
                {
                    // Child pages report their own step changes back here, which lets one host
                    // drive every step, and their page changes (no device: the device page) on to
                    // the host's handler. The handlers are attached only once because cached pages
                    // never pass through this branch again.
                    CurrentActivePage.RebuildiTunesStepChange += ShowPage;
                    CurrentActivePage.OnPageChangeEventHandle += (s, p, o) => OnPageChangeEventHandle?.Invoke(s, p, o);
                    NavigatePages.Pages.Add(CurrentActivePage);
                    cleanuppages.Add(pt, CurrentActivePage);
                }
            }
            else
            {
                CurrentActivePage = cleanuppages[pt];
            }

            // The start page skips the device check and gets OnShown instead.
            if (CurrentActivePage is RebuildiTunesStartPage)
            {

                NavigatePages.ActivePage = CurrentActivePage;

                (CurrentActivePage as RebuildiTunesStartPage).OnShown();
                return true;
            }
            if (CurrentActivePage != null)
            {
                NavigatePages.ActivePage = CurrentActivePage;
                // The device is resolved before MatchCopyControl is refreshed, so it receives the
                // device just chosen, which can still be null.
                CurrentActivePage.CheckDeviceSelected();
                (CurrentActivePage as ZALRELIN.UI.DeviceResources.Medias.CopyToTunes.MatchCopyControl)?.RefreshDeviceAppInfo(AppUtil.CurrentDevice);
                return true;
            }
            // Reached for navigation and reserved kinds, whose requests are handed to the host's
            // handler or ignored.
            return false;
        }
        /// <summary>
        /// Navigation kinds raise the page-change event with the matching PageType and return null.
        /// MatchCopy and Start2 build a fresh page, and reserved kinds return null.
        /// </summary>
        private RebuildiTunesBasePage GetNavigatePage(Object sender, PageKind pageType)
        {
            RebuildiTunesBasePage pageControl = null;
            switch (pageType)
            {
                case PageKind.MainNavigate:
                    if (OnPageChangeEventHandle != null)
                        OnPageChangeEventHandle(sender, PageType.MainNavigatePage, null);
                    break;

                case PageKind.DeviceNavigate:
                    if (OnPageChangeEventHandle != null)
                        OnPageChangeEventHandle(sender, PageType.DeviceNavigatePage, null);

                    break;

                case PageKind.MatchCopy:
                    pageControl = new ZALRELIN.UI.DeviceResources.Medias.CopyToTunes.MatchCopyControl();
                    // Close goes back to the start step, as the steps move on.
                    ((ZALRELIN.UI.DeviceResources.Medias.CopyToTunes.MatchCopyControl)pageControl).Close += (s, e) => ((RebuildiTunesBasePage)s).RaiseStepChange(PageKind.Start2);
                    break;
                case PageKind.CleanUpNavigate:
                    if (OnPageChangeEventHandle != null)
                        OnPageChangeEventHandle(sender, PageType.CleanUpiTunesNavigatePage, null);
                    break;

                case PageKind.Start2:
                    pageControl = new RebuildiTunesStartPage();
                    break;

                case PageKind.Reserved7:
                    break;

                case PageKind.Reserved8:
                    break;

                case PageKind.Reserved9:
                    break;
            }
            return pageControl;

        }

        /// <summary>
        /// Does nothing without subscribers; otherwise it passes this page, the requested kind and
        /// the optional device through SafeInvoke.
        /// </summary>
        public void RaiseStepChange(PageKind genum8_0, Object mobileDevice = null)
        {
            if (RebuildiTunesStepChange != null)
                SafeInvoke(() => RebuildiTunesStepChange(this, genum8_0, mobileDevice));
        }



        /// <summary>
        /// Fills AppUtil.CurrentDevice only when it is empty, so an earlier choice is kept. If no
        /// supported device is found, the device navigation page is requested.
        /// </summary>
        public virtual void CheckDeviceSelected()
        {

            if (AppUtil.CurrentDevice == null)
            {
                AppUtil.CurrentDevice = FindSupportedDevice();
            }
            if (AppUtil.CurrentDevice == null && OnPageChangeEventHandle != null)
                OnPageChangeEventHandle(this, PageType.DeviceNavigatePage, null);
        }



        /// <summary>
        /// Called from the base constructor after InitializeComponent, so overrides run before the
        /// body of a derived constructor does.
        /// </summary>
        public virtual void Initialize()
        { }

        /// <summary>
        /// ShowPage calls this only for RebuildiTunesStartPage.
        /// </summary>
        public virtual void OnShown()
        { }

        private void InitializeComponent()
        {
            this.NavigatePages = new GPageControl();
            ((System.ComponentModel.ISupportInitialize)(this.NavigatePages)).BeginInit();
            this.SuspendLayout();
            // 
            // NavigatePages
            // 
            this.NavigatePages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.NavigatePages.Location = new System.Drawing.Point(0, 0);
            this.NavigatePages.Name = "NavigatePages";
            this.NavigatePages.Size = new System.Drawing.Size(320, 568);
            this.NavigatePages.TabIndex = 1;
            this.NavigatePages.TabStop = false;
            // 
            // RebuildiTunesBasePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.NavigatePages);
            this.Name = "RebuildiTunesBasePage";
            this.Size = new System.Drawing.Size(320, 568);
            ((System.ComponentModel.ISupportInitialize)(this.NavigatePages)).EndInit();
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        IContainer components;
        /// <summary>
        /// Holds every page that ShowPage has created; its ActivePage decides which one is visible.
        /// </summary>
        GPageControl NavigatePages;
        #endregion Methods
    }
}
