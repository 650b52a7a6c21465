/*
 * Hosts up to three pages in a GPageControl (a search-and-website manage page, a YouTube search
 * result page and a web browser page) and switches among them through ActivePageType. Each page is
 * created and wired to this control's handlers the first time it is selected, then reused.
 * Switching away from the Action0 page carries its keyword or Url into the next page, and the page
 * being left is then cleaned up. Toolbar commands arrive through HandleToolBarCommand. After
 * navigation, UpdateNavigationState pushes back and forward availability to
 * GetMusicNavigateControl.Instance.
 */
using NewTunesGo.NewNavigate;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using WUL.Ctrls;

namespace NewTunesGo.OnlineMusic
{
    public class OnlineMusicPagesNavigateControl : GUserControl
    {
        /// <summary>
        /// Carries whether the navigation toolbar should be shown; this control's event of this
        /// type is raised only when the manage page raises its own toolbar event.
        /// </summary>
        public delegate void NavigateToolBarHandler(bool visible);

        private SearchAndWebsiteManagePage _searchAndWebsiteManagePage;

        private YoutubeSearchResultPage _youtubeSearchResultPage;

        private WebbrowserPage _webbrowserPage;

        private Action2 activePageType;

        /// <summary>
        /// Holds the page type that was active before the latest ActivePageType assignment, so
        /// Action3 requests and GoToPreviousPage can return to it.
        /// </summary>
        private Action2 prePageType;

        /// <summary>
        /// Set by the constructor, so Instance returns the most recently constructed control and is
        /// null before any is built.
        /// </summary>
        private static OnlineMusicPagesNavigateControl instance;

        private OnlineMusicPagesNavigateControl.NavigateToolBarHandler navidateToolBarControl;

        private IContainer components;

        private GPageControl NavigatePages;

        public bool NavigateToolBarVisible
        {
            get
            {
                // False until the browser page has been created by a first switch to Action22.
                return this._webbrowserPage != null && this._webbrowserPage.Visible;
            }
        }

        public Action2 ActivePageType
        {
            get
            {
                return this.activePageType;
            }
            set
            {
                // The old value is shifted into prePageType before anything else, so every branch
                // below and the cleanup at the end see where the switch came from.
                this.prePageType = this.activePageType;
                this.activePageType = value;
                Action2 pageType = this.activePageType;
                if (pageType != Action2.Action0)
                {
                    if (pageType != Action2.Action1)
                    {
                        // A value other than Action0, Action1 or Action22 changes no page, but
                        // still shifts prePageType and runs the cleanup of the previous page.
                        if (pageType == Action2.Action22)
                        {
                            // Creation and handler wiring happen once; later visits reuse the same
                            // page and its history.
                            if (this._webbrowserPage == null)
                            {
                                try
                                {
                                    this._webbrowserPage = new WebbrowserPage();
                                    this._webbrowserPage.pageChangeEventHandle += new ModeActionHandler(this.HandlePageChanged);
                                    this._webbrowserPage.OnNavigated += new WebBrowserNavigatedEventHandler(this.HandleNavigated);
                                    this._webbrowserPage.OnCanDownloadedChanged += new EventHandler(this.HandleCanDownloadedChanged);
                                    this._webbrowserPage.OnLoadProgressChanged += new ProgressChangedEventHandler(this.HandleLoadProgressChanged);
                                    this._webbrowserPage.OnTitleChanged += new EventHandler(this.HandleTitleChanged);
                                    this.NavigatePages.Pages.Add(this._webbrowserPage);
                                }
                                catch (Exception ex)
                                {
                                    System.Diagnostics.Trace.WriteLine(string.Format("OnlineMusicPagesNavigateControl ActivePageType WebbrowserPage Exception:{0}", ex.ToString()));
                                }
                            }
                            this.NavigatePages.ActivePage = this._webbrowserPage;
                            // The Url is copied only when arriving from Action0; from any other
                            // page the browser keeps its own Url, and the reload below runs either
                            // way.
                            if (this.prePageType == Action2.Action0)
                            {
                                this._webbrowserPage.Url = this._searchAndWebsiteManagePage.Url;
                            }
                            this._webbrowserPage.ReloadCurrentUrl();
                            this.UpdateNavigationState();
                        }
                    }
                    else
                    {
                        if (this._youtubeSearchResultPage == null)
                        {
                            this._youtubeSearchResultPage = new YoutubeSearchResultPage();
                            this._youtubeSearchResultPage.OnSearchChanged += new EventHandler(this.HandleSearchChanged);
                            this.NavigatePages.Pages.Add(this._youtubeSearchResultPage);
                        }
                        this.NavigatePages.ActivePage = this._youtubeSearchResultPage;
                        // Only an arrival from Action0 copies the keyword and calls method_3;
                        // arriving from elsewhere shows the page as it was left.
                        if (this.prePageType == Action2.Action0 && this._searchAndWebsiteManagePage != null)
                        {
                            this._youtubeSearchResultPage.SearchKeyWord = this._searchAndWebsiteManagePage.SearchKeyWord;
                            this._youtubeSearchResultPage.method_3();
                        }
                    }
                }
                else
                {
                    if (this._searchAndWebsiteManagePage == null)
                    {
                        this._searchAndWebsiteManagePage = new SearchAndWebsiteManagePage();
                        this._searchAndWebsiteManagePage.OnPageChanged += new ModeActionHandler(this.HandlePageChanged);
                        // The manage page's toolbar requests are passed on to subscribers of this
                        // control's NavidateToolBarControl event.
                        this._searchAndWebsiteManagePage.NavidateToolBarControl += new SearchAndWebsiteManagePage.ToolBarNavigateHandler(this.RaiseNavidateToolBarControl);
                        this.NavigatePages.Pages.Add(this._searchAndWebsiteManagePage);
                    }
                    this.NavigatePages.ActivePage = this._searchAndWebsiteManagePage;
                    // Each entry to the Action0 page blanks its keyword, so returning home starts
                    // from an empty search.
                    this._searchAndWebsiteManagePage.SearchKeyWord = "";
                }
                // Cleanup of the page being left runs after the new page is active, e.g. Action22
                // to Action0 shows the manage page, then calls ClearPage on the browser.
                if (this.prePageType == Action2.Action22 && this._webbrowserPage != null)
                {
                    this._webbrowserPage.ClearPage();
                }
                if (this.prePageType == Action2.Action1 && this._youtubeSearchResultPage != null)
                {
                    this._youtubeSearchResultPage.method_18();
                }
            }
        }

        private void HandleLoadProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        private void HandleTitleChanged(object sender, EventArgs e)
        {
        }

        private void HandleCanDownloadedChanged(object sender, EventArgs e)
        {
            // Mirrors the browser's CanDownload flag onto the shared navigation control each time
            // the browser reports a change.
            GetMusicNavigateControl.Instance.CanDownload = this._webbrowserPage.CanDownload;
        }

        public SearchAndWebsiteManagePage MainNavigatepage
        {
            get
            {
                return this._searchAndWebsiteManagePage;
            }
        }

        public static OnlineMusicPagesNavigateControl Instance
        {
            get
            {
                return OnlineMusicPagesNavigateControl.instance;
            }
        }

        public event OnlineMusicPagesNavigateControl.NavigateToolBarHandler NavidateToolBarControl
        {
            // Lock-free add: if another thread replaced the delegate between the read and the
            // swap, CompareExchange returns the newer value and the loop retries, so no subscriber
            // is lost.
            add
            {
                OnlineMusicPagesNavigateControl.NavigateToolBarHandler current = this.navidateToolBarControl;
                OnlineMusicPagesNavigateControl.NavigateToolBarHandler original;
                do
                {
                    original = current;
                    OnlineMusicPagesNavigateControl.NavigateToolBarHandler combined = (OnlineMusicPagesNavigateControl.NavigateToolBarHandler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<OnlineMusicPagesNavigateControl.NavigateToolBarHandler>(ref this.navidateToolBarControl, combined, original);
                }
                while (current != original);
            }
            // Same compare-exchange retry as add, using Delegate.Remove.
            remove
            {
                OnlineMusicPagesNavigateControl.NavigateToolBarHandler current = this.navidateToolBarControl;
                OnlineMusicPagesNavigateControl.NavigateToolBarHandler original;
                do
                {
                    original = current;
                    OnlineMusicPagesNavigateControl.NavigateToolBarHandler remaining = (OnlineMusicPagesNavigateControl.NavigateToolBarHandler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<OnlineMusicPagesNavigateControl.NavigateToolBarHandler>(ref this.navidateToolBarControl, remaining, original);
                }
                while (current != original);
            }
        }

        public OnlineMusicPagesNavigateControl()
        {
            // InitializeComponent must run first so NavigatePages exists before ShowHomePage adds
            // the manage page to it.
            this.InitializeComponent();
            OnlineMusicPagesNavigateControl.instance = this;
            this.ShowHomePage();
        }

        private void ShowHomePage()
        {
            this.ActivePageType = Action2.Action0;
        }

        private void RaiseNavidateToolBarControl(bool visible)
        {
            this.navidateToolBarControl(visible);
        }

        /// <summary>
        /// NavigateCommand.Item0 goes home, Item1 goes back, Item2 goes forward and Item3 refreshes. Each of
        /// these commands is logged whether or not the active page handled it.
        /// </summary>
        public void HandleToolBarCommand(object sender, NavigateCommand command)
        {
            switch (command)
            {
                case NavigateCommand.Item0:
                    this.ActivePageType = Action2.Action0;
                    DataCollectLogger.LogEmptyEvent("Online_SearchResult_Home");
                    return;
                case NavigateCommand.Item1:
                    // Only the active page's own navigation runs; for other page types the command
                    // is only logged.
                    if (this.ActivePageType == Action2.Action22)
                    {
                        this._webbrowserPage.NavigateBack();
                        this.UpdateNavigationState();
                    }
                    if (this.ActivePageType == Action2.Action1)
                    {
                        this._youtubeSearchResultPage.method_0();
                        this.UpdateNavigationState();
                    }
                    DataCollectLogger.LogEmptyEvent("Online_SearchResult_Back");
                    return;
                case NavigateCommand.Item2:
                    if (this.ActivePageType == Action2.Action22)
                    {
                        this._webbrowserPage.NavigateForward();
                        this.UpdateNavigationState();
                    }
                    if (this.ActivePageType == Action2.Action1)
                    {
                        this._youtubeSearchResultPage.method_1();
                        this.UpdateNavigationState();
                    }
                    DataCollectLogger.LogEmptyEvent("Online_SearchResult_Forward");
                    return;
                case NavigateCommand.Item3:
                    // Here the results page does not call UpdateNavigationState directly; the
                    // buttons are updated when that page raises OnSearchChanged, which is wired to
                    // HandleSearchChanged.
                    if (this.ActivePageType == Action2.Action1)
                    {
                        this._youtubeSearchResultPage.method_3();
                    }
                    else
                    {
                        if (this.ActivePageType == Action2.Action22)
                        {
                            this._webbrowserPage.RefreshPage();
                            this.UpdateNavigationState();
                        }
                    }
                    DataCollectLogger.LogEmptyEvent("Online_SearchResult_Refresh");
                    return;
                case NavigateCommand.Item4:
                    // The navigation bar's search: the results page searches the bar's keyword; an empty bar
                    // leaves the page as it is.
                    if (string.IsNullOrEmpty(((NavigateBarControl)sender).SearchTag))
                    {
                        return;
                    }
                    // Setting ActivePageType first guarantees the results page exists; coming from
                    // Action0 the setter already runs method_3 with the manage page's keyword,
                    // then the bar's keyword overwrites it and method_3 runs again. Unlike the
                    // other commands, this one is not logged.
                    this.ActivePageType = Action2.Action1;
                    this._youtubeSearchResultPage.SearchKeyWord = ((NavigateBarControl)sender).SearchTag;
                    this._youtubeSearchResultPage.method_3();
                    return;
                default:
                    return;
            }
        }

        private void UpdateNavigationState()
        {
            // The back and forward buttons follow the results page's pages while it is active,
            // else the browser page's history.
            if (this.ActivePageType == Action2.Action1)
            {
                GetMusicNavigateControl.Instance.method_10(this._youtubeSearchResultPage.CanGoBack, this._youtubeSearchResultPage.CanGoForward);
                return;
            }
            // Any page type other than Action1, Action0 included, reads the browser page's history
            // here.
            GetMusicNavigateControl.Instance.method_10(this._webbrowserPage.CanNavigateBack(), this._webbrowserPage.CanNavigateForward());
        }

        public void HandlePageChanged(object sender, Action2 pageType, object argument)
        {
            // Action3 is not a page of its own; it is replaced by the previous page type. Example:
            // while Action22 is shown after Action1, a page raising Action3 switches back to
            // Action1, and prePageType becomes Action22.
            if (pageType == Action2.Action3)
            {
                pageType = this.prePageType;
            }
            this.ActivePageType = pageType;
        }

        public void GoToPreviousPage()
        {
            // Because the setter shifts the current type into prePageType, two calls in a row
            // toggle between the same two pages.
            this.ActivePageType = this.prePageType;
        }

        private void HandleSearchChanged(object sender, EventArgs e)
        {
            // Raised by the results page, so the toolbar follows its current back and forward
            // state.
            this.UpdateNavigationState();
        }

        private void HandleNavigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // Each completed browser navigation refreshes the back and forward buttons from the
            // browser's history.
            this.UpdateNavigationState();
        }

        private void NavigatePages_PageChanged(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Only managed children are released when disposing; components is never assigned in
            // the shown code, so the check skips it while null.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the single page control, docked to fill the whole control at a 770 by 568 design
        /// size with DPI scaling. It is added to GControls, and BeginInit and EndInit bracket its
        /// setup.
        /// </summary>
        private void InitializeComponent()
        {
            this.NavigatePages = new GPageControl();
            ((ISupportInitialize)this.NavigatePages).BeginInit();
            base.SuspendLayout();
            this.NavigatePages.AllowDrop = true;
            this.NavigatePages.BackColor = Color.Transparent;
            this.NavigatePages.Dock = DockStyle.Fill;
            this.NavigatePages.Location = new Point(0, 0);
            this.NavigatePages.Name = "NavigatePages";
            this.NavigatePages.Size = new Size(770, 568);
            this.NavigatePages.TabStop = false;
            this.NavigatePages.PageChanged += new EventHandler(this.NavigatePages_PageChanged);
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.GControls.Add(this.NavigatePages);
            base.Name = "OnlineMusicPagesNavigateControl";
            base.Size = new Size(770, 568);
            ((ISupportInitialize)this.NavigatePages).EndInit();
            base.ResumeLayout(false);
        }
    }
}
