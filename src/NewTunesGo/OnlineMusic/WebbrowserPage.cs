/*
 * Hosts a web browser inside a skinned user control and reports, for each loaded page, whether it
 * holds media that can be downloaded. LoadUrl, ReloadCurrentUrl and ClearPage queue a thread-pool
 * work item, and Navigate_thread passes the navigation back to the browser's UI thread. Navigated
 * starts the progress timer. DocumentCompleted then checks the host and the DOM and sets
 * CanDownload, raising OnCanDownloadedChanged. A document-level mouse handler lets a left click on
 * a YouTube element with id "btn-download" queue a download task.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.OnlineMusic
{
    /// <summary>
    ///     web浏览器工具
    /// </summary>

    [ToolboxItem(true)]
    public class WebbrowserPage : GUserControl
    {
        #region Constructor

        /// <summary>
        /// The static constructor runs once, before the first instance is built, so
        /// SetGpuRendering(true) is called before any browser is registered with WebBrowserHelper.
        /// </summary>
        static WebbrowserPage()
        {

            WebBrowserHelper.SetGpuRendering(true);
        }

        /// <summary>
        /// ClearPage navigates here to empty the page.
        /// </summary>
        const string BLANK_URL = "about:blank";
        /// <summary>
        /// IsContentChecked compares the MIME type and class id below, case-insensitively, against
        /// an element's type and classid attributes.
        /// </summary>
        const string FLASH_MIME_TYPE = "application/x-shockwave-flash";
        const string FLASH_CLASS_ID = "clsid:d27cdb6e-ae6d-11cf-96b8-444553540000";

        /// <summary>
        /// Subscribes the four browser events that drive title, progress and download detection. It
        /// also publishes the new control through the static Instance property.
        /// </summary>
        public WebbrowserPage()
        {
            InitializeComponent();            

            WebBrowserHelper.RegisterBrowser(webBrowser);

            webBrowser.IsWebBrowserContextMenuEnabled = false;
            webBrowser.WebBrowserShortcutsEnabled = false;
            webBrowser.WindowFloating = true;
            webBrowser.ScriptErrorsSuppressed = true;
            webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted);
            webBrowser.Navigated += new WebBrowserNavigatedEventHandler(webBrowser_Navigated);
            webBrowser.NewWindow2 += new WebBrowserNewWindow2EventHandler(webBrowser_NewWindow2);
            webBrowser.NavigateError += new WebBrowserNavigateErrorEventHandler(webBrowser_NavigateError);

            webBrowser.IsWebBrowserContextMenuEnabled = true;
            webBrowser.WebBrowserShortcutsEnabled = true;

            // Each new page replaces the shared instance, so Instance always refers to the most
            // recently constructed page.
            _instance = this;
        }
        #endregion Constructor

        #region static Class
        public event ModeActionHandler pageChangeEventHandle;        
        private static WebbrowserPage _instance;
        #endregion

        #region 事件
        public event WebBrowserNavigatedEventHandler OnNavigated;
        public event EventHandler OnCanDownloadedChanged;
        public event EventHandler OnTitleChanged;
        public event ProgressChangedEventHandler OnLoadProgressChanged;
        #endregion

        #region 属性
        /// <summary>
        /// 是否有下载资源
        /// </summary>
        private bool _canDownload = false;

        public static WebbrowserPage Instance
        {
            get 
            {
                return _instance;            
            }
        }

        /// <summary>
        /// 获取或设置 是否有下载资源
        /// </summary>
        public bool CanDownload
        {
            get { return _canDownload; }
            set { _canDownload = value; }
        }
        /// <summary>
        /// 获取或设置 访问网址
        /// </summary>
        string _url;
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        string currentUrl;
        public string CurrentUrl
        {
            get { return currentUrl; }
            set { currentUrl = value; }
        }

        /// <summary>
        /// 获取或设置 当前页面标题
        /// </summary>
        string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// Read by Navigate_thread when the queued work runs, not when it is queued. A later
        /// LoadUrl call before the earlier work executes therefore changes the headers used for
        /// both navigations.
        /// </summary>
        private bool resetHeaders;

        #endregion

        #region 公开方法
        /// <summary>
        /// GoBack returns false when there is no history entry to go back to.
        /// </summary>
        public bool NavigateBack()
        {
            return webBrowser.GoBack();

        }

        public bool NavigateForward()
        {
            return webBrowser.GoForward();
        }

        public bool CanNavigateBack()
        {
            return webBrowser.CanGoBack;

        }

        public bool CanNavigateForward()
        {
            return webBrowser.CanGoForward;
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void RefreshPage()
        {
            webBrowser.Refresh(WebBrowserRefreshOption.Completely);
        }

        /// <summary>
        /// 访问指定网址
        /// </summary>
        /// <param name="url">网址</param>
        public void LoadUrl(string url, bool resetHeaders = false)
        {

            this._url = url;
            this.resetHeaders = resetHeaders;

            ThreadPool.QueueUserWorkItem(Navigate_thread, url);
        }

        /// <summary>
        /// Navigates again to the last URL given to LoadUrl, not to CurrentUrl. The two differ
        /// after link clicks or popups handled by NewWindow2.
        /// </summary>
        public void ReloadCurrentUrl()
        {

            ThreadPool.QueueUserWorkItem(Navigate_thread, _url);
        }

        /// <summary>
        /// 清空页面
        /// </summary>
        public void ClearPage()
        {
            if (IsDisposed)
            {
                return;
            }
            try
            {
                ThreadPool.QueueUserWorkItem(Navigate_thread, BLANK_URL);
            }
            catch (Exception)
            {
            }
            finally
            {
                GC.Collect();
            }

           
        }
        #endregion

        void webBrowser_NavigateError(object sender, WebBrowserNavigateErrorEventArgs e)
        {
            string url = e.Url.ToString();
            if ((int)AppFlags.Current > 15 && url.Contains("results?search_query="))
            {
                e.Cancel = true;
                LoadUrl(url,true);
            }
        }

        /// <summary>
        /// Called first on a thread-pool thread, where InvokeRequired is true. It re-queues itself
        /// onto the browser's thread with BeginInvoke and returns. The second call, on the UI
        /// thread, performs the navigation. The callers shown pass strings, so the string overloads
        /// are the ones reached.
        /// </summary>
        private void Navigate_thread(object obj)
        {
            try
            {
                if (webBrowser.InvokeRequired)
                {
                    webBrowser.BeginInvoke(new WaitCallback(Navigate_thread), obj);
                    return;
                }
                if (resetHeaders == false)
                {
                    if (obj is Uri)
                    {
                        webBrowser.Navigate((Uri)obj);
                    }
                    else
                    {
                        webBrowser.Navigate((string)obj);
                    }
                }
                else
                {
                    // The header-bearing Navigate overload is used only when resetHeaders is set,
                    // with an empty target frame and no post data.
                    string headers = "Accept: */*";
                    if (obj is Uri)
                    {
                        webBrowser.Navigate((Uri)obj, string.Empty, null, headers);
                    }
                    else
                    {
                        webBrowser.Navigate((string)obj, string.Empty, null, headers);
                    }
                }
                
            }
            catch (Exception ex)
            {
                Logger.b("WebBrowserPage Navigate Except:", ex);
            }
        }

        /// <summary>
        /// 执行js语句
        /// </summary>
        /// <param name="codeBlock">代码块</param>
        /// <param name="language">脚本语言</param>
        /// <returns></returns>
        private object ExecScript(string codeBlock, string language)
        {
            WUL.Ctrls.IHTMLWindow2 window = webBrowser.Document.Window.DomWindow as WUL.Ctrls.IHTMLWindow2;
            if (window != null)
            {
                return window.ExecScript(codeBlock, language);
            }
            return null;
        }

        /// <summary>
        /// Builds a jQuery ready block that calls download.vc_download(), so the call waits until
        /// the page's DOM is ready.
        /// </summary>
        private string GetDownloadScript()
        {
            System.Text.StringBuilder sb = new StringBuilder();
            sb.AppendLine("$(document).ready(function(){");
            sb.AppendLine("  download.vc_download();");
            sb.AppendLine("})");
            return sb.ToString();
        }
        /// <summary>
        /// Reports 100% progress and updates the title only when someone listens for the change. It
        /// then records CurrentUrl and decides CanDownload from the host and the DOM. Finally it
        /// reattaches the mouse handler, because each completed document is a new HtmlDocument.
        /// </summary>
        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (OnLoadProgressChanged != null)
            {
                OnLoadProgressChanged.Invoke(webBrowser, new ProgressChangedEventArgs(100, null));
            }

            // Mono: no MSHTML document behind the browser.
            HtmlElementCollection metas = webBrowser.Document?.GetElementsByTagName("meta");

            if (webBrowser.DocumentTitle != Title)
            {
                if (OnTitleChanged != null)
                {
                    this.Title = webBrowser.DocumentTitle;
                    OnTitleChanged.Invoke(this, new EventArgs());
                }
            }

            Uri u = webBrowser.Url;

            this.CurrentUrl = webBrowser.Url.AbsoluteUri;

            // On that host, except under /mg/mp3, the download script is run instead of the DOM
            // checks. Script failures are only traced.
            if (u.Host.Contains("mediasite.example") && !u.AbsolutePath.StartsWith("/mg/mp3"))
            {
                try
                {
                    object result = ExecScript(GetDownloadScript(), "javascript");//doScript
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            }
            else
            {
                    // Cleared on every non-script branch, so only a matching YouTube page leaves
                    // it set to true.
                    NewTunesGo.NewNavigate.GetMusicNavigateControl.Instance.IsFromYoutube = false;
                    bool youtubeHandled = false;
                    if (u.Host.Contains("youtube.com"))
                    {
                        if ((!u.AbsoluteUri.Contains("youtube.com/feed/music")
                                 && u.AbsoluteUri.Contains("www.youtube.com/watch?v="))
                            || this.YoutubeDynamicSite(u.AbsoluteUri))
                        {
                            if (OnCanDownloadedChanged != null)
                            {
                                    _canDownload = true;
                                    NewTunesGo.NewNavigate.GetMusicNavigateControl.Instance.IsFromYoutube = true;
                                    OnCanDownloadedChanged(this, new EventArgs());
                                    youtubeHandled = true;
                            }
                        }
                    }
                    // Generic DOM scan for pages not already accepted as YouTube, including other
                    // YouTube URLs. OnCanDownloadedChanged can fire up to three times on one
                    // completion: once here, then again for Vimeo staff picks or SoundCloud, and
                    // the last value set wins.
                    if (!youtubeHandled && OnCanDownloadedChanged != null)
                    {
                        _canDownload = DomParser(webBrowser.Document);
                        OnCanDownloadedChanged(this, new EventArgs());
                    }
                    if (u.AbsoluteUri.Contains("vimeo.com/channels/staffpicks/"))
                    {
                        if (OnCanDownloadedChanged != null)
                        {
                            _canDownload = true;
                            OnCanDownloadedChanged(this, new EventArgs());
                        }
                    }
                    // On SoundCloud the DomParser result is replaced by the meta-tag check.
                    if (u.Host.Contains("soundcloud.com"))
                    {
                        if (OnCanDownloadedChanged != null)
                        {
                            _canDownload = this.soundcloudCanDownload(webBrowser.Document);
                            OnCanDownloadedChanged(this, new EventArgs());
                        }
                    }
            }

            attachMouseDown();
        }

        private bool YoutubeDynamicSite(string url)
        {
            if (!url.Contains("www.youtube.com"))
            {
                return false;
            }
            return (url.Contains("user") || url.Contains("list=") || url.Contains("show/") || url.Contains("category=") || url.Contains("channel/"));
        }


        /// <summary>
        /// Checks the page in a fixed order: object, embed, iframe, video, then audio. It returns
        /// on the first match, so later tags are not scanned once one is found.
        /// </summary>
        private bool DomParser(HtmlDocument htmlDocument)
        {
            if (htmlDocument == null)
            {
                // Mono: no MSHTML document to scan for players.
                return false;
            }
            HtmlElementCollection hec = htmlDocument.GetElementsByTagName("object");
            foreach (HtmlElement h in hec)
            {
                if (ParseHtmlElement(h))
                {
                    return true;
                }
            }

            // object and embed elements count only if IsContentChecked accepts them, meaning they
            // are large enough and marked as Flash.
            hec = htmlDocument.GetElementsByTagName("embed");
            foreach (HtmlElement h in hec)
            {
                if (ParseHtmlElement(h))
                {
                    return true;
                }
            }

            hec = htmlDocument.GetElementsByTagName("iframe");
            foreach (HtmlElement h in hec)
            {
                if (h.GetAttribute("src").Contains("www.youtube.com/embed/"))
                {
                    return true;
                }
            }

            hec = htmlDocument.GetElementsByTagName("video");
            foreach (HtmlElement h in hec)
            {
                // Only the src attribute of video is checked. Audio, below, also accepts a child
                // <source> element that has a non-empty src.
                if (!String.IsNullOrEmpty(h.GetAttribute("src")))
                {
                    return true;
                }
            }

            hec = htmlDocument.GetElementsByTagName("audio");
            foreach (HtmlElement h in hec)
            {
                if (!String.IsNullOrEmpty(h.GetAttribute("src")))
                {
                    return true;
                }
                else if (h.Children.Count > 0)
                {
                    foreach (HtmlElement e in h.Children)
                    {
                        if (String.Equals(e.TagName, "source", StringComparison.OrdinalIgnoreCase) && !String.IsNullOrEmpty(e.GetAttribute("src")))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private bool soundcloudCanDownload(HtmlDocument htmlDocument)
        {
            if (htmlDocument == null)
            {
                // Mono: no MSHTML document to read the meta tags from.
                return false;
            }
            HtmlElementCollection hec = htmlDocument.GetElementsByTagName("meta");
            foreach (HtmlElement h in hec)
            {
                if (h.GetAttribute("content").Contains(@"soundcloud://sounds:") && h.GetAttribute("property").Contains(@"twitter:app:url:"))
                {
                    return true;
                }
            }
            return false;
        }

        private bool ParseHtmlElement(HtmlElement htmlElement)
        {
            if (IsContentChecked(htmlElement))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The element's client rectangle must be at least 120 by 90. For example, a 100x90 Flash
        /// embed is rejected even with the right type, while a 120x90 one is accepted.
        /// </summary>
        private bool IsContentChecked(HtmlElement htmlElement)
        {
            string type = htmlElement.GetAttribute("type");
            string classID = htmlElement.GetAttribute("classid");

            Rectangle rect = htmlElement.ClientRectangle;

            if (rect.Width >= 120 && rect.Height >= 90)
            {
                //对比关键字
                if (String.Compare(type, FLASH_MIME_TYPE, true) == 0
                        || String.Compare(classID, FLASH_CLASS_ID, true) == 0)
                {
                    return true;

                }
            }

            return false;
        }
        /// <summary>
        /// DocumentCompleted can run several times for one document. Detaching before attaching
        /// keeps this handler subscribed at most once.
        /// </summary>
        private void attachMouseDown()
        {
            HtmlDocument doc = webBrowser.Document;
            if (doc != null)
            {
                //先删除 再注册 避免多次注册
                doc.MouseDown -= this.webBrowser_EventMouseDown;
                doc.MouseDown += this.webBrowser_EventMouseDown;
            }
        }

        void webBrowser_EventMouseDown(object sender, HtmlElementEventArgs e)
        {
            if (e.MouseButtonsPressed == MouseButtons.Left)
            {
                // The result goes back to the page as the event's return value. Only form fields
                // (INPUT, TEXTAREA, SELECT) get true; every other left click gets false.
                e.ReturnValue = this.DomHandleLeftMouseDown(e.ClientMousePosition);
            }
        }

        /// <summary>
        /// Returns true only for INPUT, TEXTAREA and SELECT. A YouTube element with id
        /// "btn-download" (case-insensitive) starts a download, yet the method still returns false
        /// for it.
        /// </summary>
        private bool DomHandleLeftMouseDown(Point point)
        {
            HtmlDocument doc = webBrowser.Document;
            HtmlElement e = doc.GetElementFromPoint(point);
            if (e != null)
            {

                if (e.TagName.ToUpper() == "INPUT" || e.TagName.ToUpper() == "TEXTAREA" || e.TagName.ToUpper() == "SELECT")
                {
                    return true;
                }

                Uri uri = webBrowser.Url;

                if (uri.Host.EndsWith("youtube.com", StringComparison.CurrentCultureIgnoreCase) && String.Compare(e.Id, "btn-download", true) == 0)
                {                  
                    this.HandleYoutubeDownload();
                }
            }
            return false;
        }

        /// <summary>
        /// Queues the current page URL, passed as both of the first two arguments, with an empty
        /// third argument. It then logs the URL under "Online_insideDownload". Both steps are
        /// skipped when there is no document.
        /// </summary>
        private void HandleYoutubeDownload()
        {
            if (webBrowser.Document != null)
            {
                var downLoadPage = DownLoadTaskPage.GetInstance();
                if (downLoadPage != null)
                {
                    downLoadPage.AddDownloadFromSettings(webBrowser.Url.AbsoluteUri, webBrowser.Url.AbsoluteUri, string.Empty);
                }

                #region add DataCollector
                DataCollectLogger.WriteLog("Online_insideDownload", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("DownloadURL", webBrowser.Url.AbsoluteUri) });
                #endregion
            }
        }

        /// <summary>
        /// Returns an empty string, not null, when no document is loaded.
        /// </summary>
        public string GetCookies()
        {

            if (webBrowser.Document != null)
            {
                return webBrowser.Document.Cookie;
            }
            return "";
        }


        /// <summary>
        /// Popups are cancelled and their URL is opened in this same browser, so navigation never
        /// leaves the control.
        /// </summary>
        void webBrowser_NewWindow2(object sender, WebBrowserNewWindow2EventArgs e)
        {
            e.Cancel = true;
            webBrowser.Navigate(e.Url);
        }


        /// <summary>
        /// Runs before DocumentCompleted. It shows the raw URL as the title until the real document
        /// title arrives. It also restarts the progress timer with times reset to 0.
        /// </summary>
        void webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            if (OnTitleChanged != null)
            {
                Title = webBrowser.Url.AbsoluteUri;
                OnTitleChanged(this, new EventArgs());                
            }

            if (OnNavigated != null)
            {
                OnNavigated(this, new WebBrowserNavigatedEventArgs(webBrowser.Url));               
            }
            loadProgressTimer.Enabled = true;
            // A changed URL triggers a plain refresh, except when CurrentUrl is still null or
            // points at accounts.google.com. CurrentUrl is updated right afterwards, so the same
            // URL does not refresh twice.
            if (this.CurrentUrl != webBrowser.Url.AbsoluteUri)
            {
                if (this.CurrentUrl != null && !this.CurrentUrl.Contains("accounts.google.com"))
                {
                    webBrowser.Refresh();
                }

                this.CurrentUrl = webBrowser.Url.AbsoluteUri;
            }

            times = 0;
        }

        /// <summary>
        /// Counts timer ticks since the last Navigated event.
        /// </summary>
        private int times = 0;
        /// <summary>
        /// The bar advances 8 per tick for the first 10 ticks (8, 16 … 80). From tick 10 it closes
        /// at 100 once ReadyState is Complete. From tick 30 it also closes if ReadyState is only
        /// Interactive. In any other state it stays at 80 and the timer keeps running.
        /// </summary>
        private void loadProgressTimer_Tick(object sender, EventArgs e)
        {
            times++;
            if (times <= 10)
            {
                progressLoaded.Visible = true;
                progressLoaded.Value = 8 * times;
            }

            if ((times >= 10) && (webBrowser.ReadyState == WebBrowserReadyState.Complete))
            {
                progressLoaded.Value = 100;
                progressLoaded.Visible = false;                
                loadProgressTimer.Enabled = false;

                // Runs only once per load, because the timer is disabled just above.
                if (this.CanDownload)
                {
                    NewNavigate.GetMusicNavigateControl.Instance.MusicNavigateDedect(webBrowser.Url.ToString());
                }

                // On pages whose URL contains "softvendor.example", the view is scrolled down 330
                // pixels after loading.
                if (webBrowser.Url.AbsoluteUri.Contains("softvendor.example"))
                {
                    webBrowser.Document.Window.ScrollTo(0, 330);
                }
            }
            if ((times >= 30) && (webBrowser.ReadyState == WebBrowserReadyState.Interactive))
            {
                progressLoaded.Value = 100;
                progressLoaded.Visible = false;
                loadProgressTimer.Enabled = false;
            }
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer loadProgressTimer;
        private GPanel pnlBk;
        private GImage imgAnimate;
        private GPanel gWebbroswerPanel;
        private GProgressBar progressLoaded;
        private GWebBrowser webBrowser;

        /// <summary>
        /// The timer is created in the components container, so disposing the container also stops
        /// and releases the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a full-size panel holding the browser and a 2-pixel progress bar along its top
        /// edge. A 102x102 animation panel sits above them with no anchoring. The browser starts at
        /// a fixed absolute URL.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.loadProgressTimer = new System.Windows.Forms.Timer(this.components);
            this.pnlBk = new GPanel();
            this.imgAnimate = new GImage();
            this.gWebbroswerPanel = new GPanel();
            this.webBrowser = new GWebBrowser();
            this.progressLoaded = new GProgressBar();
            this.pnlBk.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgAnimate)).BeginInit();
            this.gWebbroswerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // loadProgressTimer
            // 
            this.loadProgressTimer.Tick += new System.EventHandler(this.loadProgressTimer_Tick);
            // 
            // pnlBk
            // 
            this.pnlBk.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlBk.BackgroundSkin = "pnlDeleteAnimateBk";
            this.pnlBk.GControls.Add(this.imgAnimate);
            this.pnlBk.Location = new System.Drawing.Point(342, 152);
            this.pnlBk.Name = "pnlBk";
            this.pnlBk.Size = new System.Drawing.Size(102, 102);
            this.pnlBk.TabIndex = 10;
            // 
            // imgAnimate
            // 
            this.imgAnimate.Location = new System.Drawing.Point(35, 36);
            this.imgAnimate.Name = "imgAnimate";
            this.imgAnimate.Size = new System.Drawing.Size(30, 30);
            this.imgAnimate.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgAnimate.SkinName = "imgDeleteAnimate";
            // 
            // gWebbroswerPanel
            // 
            this.gWebbroswerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gWebbroswerPanel.GControls.Add(this.webBrowser);
            this.gWebbroswerPanel.GControls.Add(this.progressLoaded);
            this.gWebbroswerPanel.Location = new System.Drawing.Point(0, 0);
            this.gWebbroswerPanel.Name = "gWebbroswerPanel";
            this.gWebbroswerPanel.Size = new System.Drawing.Size(786, 407);
            // 
            // webBrowser
            // 
            this.webBrowser.AllowWebBrowserDrop = false;
            this.webBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.webBrowser.Location = new System.Drawing.Point(1, 6);
            this.webBrowser.Margin = new System.Windows.Forms.Padding(0);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.Size = new System.Drawing.Size(783, 401);
            this.webBrowser.TabStop = true;
            this.webBrowser.Url = new System.Uri("http://g/", System.UriKind.Absolute);
            // 
            // progressLoaded
            // 
            this.progressLoaded.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressLoaded.Location = new System.Drawing.Point(0, 1);
            this.progressLoaded.Name = "progressLoaded";
            this.progressLoaded.ShowPercent = false;
            this.progressLoaded.Size = new System.Drawing.Size(783, 2);
            this.progressLoaded.TabIndex = 1;
            this.progressLoaded.TabStop = false;
            // 
            // WebbrowserPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.gWebbroswerPanel);
            this.GControls.Add(this.pnlBk);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "WebbrowserPage";
            this.Size = new System.Drawing.Size(786, 407);
            this.pnlBk.ResumeLayout(false);
            this.pnlBk.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgAnimate)).EndInit();
            this.gWebbroswerPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
      
    }

}
