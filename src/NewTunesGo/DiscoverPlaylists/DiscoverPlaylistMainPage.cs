/*
 * Hosts a site page in an embedded browser and turns "tunesgo:" protocol links into downloads or
 * in-page navigation. On load it sets up the browser, builds the home URL from the site host and a
 * language segment, and navigates there. The browser stays hidden until a document completes while
 * the control is visible. Each navigation restarts a timer that animates a thin progress bar.
 * Protocol data is marshalled to the UI thread and routed by its prefix to a playlist or album
 * dialog, a YouTube download, a song download fetched as JSON, or a browser navigation limited to
 * the site host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using NewTunesGo;
using NewTunesGo.NewNavigate;
using NewTunesGo.OnlineMusic;
using NewTunesGo.Share;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZALRELIN.Common;
using WUL.Comp;
using WUL.Ctrls;
using WUL.Ctrls.Dialog;
using WUL.Utils;
using Syromex.CBS;

namespace NewTunesGo.DiscoverPlaylists
{
    [ToolboxItem(true)]
    public partial class DiscoverPlaylistMainPage : GUserControl
    {
        /// <summary>
        /// Owns the load-progress timer, so disposing it also stops that timer.
        /// </summary>
        private IContainer components;
        private GWebBrowser webBrowser;
        private GPanel pnlBk;
        private GImage imgAnimate;
        private GProgressBar progressLoaded;
        private Timer loadProgressTimer;
        /// <summary>
        /// Holds at most one playlist/album dialog; a new link replaces it only when it is not
        /// showing.
        /// </summary>
        private DownloadPlaylistForm _DownloadPlaylistFrom;
        /// <summary>
        /// {0} takes the site host and {1} a two-letter language segment; OnLoadd overwrites this
        /// field with the formatted result, which later serves as the home URL and as the reference
        /// for the home-button checks.
        /// </summary>
        private string _DiscoverPlaylistUrl = "http://{0}/{1}/playlist.html?rel=v3";
        /// <summary>
        /// Counts timer ticks since the last navigation and drives the progress bar value.
        /// </summary>
        private int times;

        /// <summary>
        /// Runs once per process, before the first instance is created, so GPU rendering is set
        /// before any browser control here is built.
        /// </summary>
        static DiscoverPlaylistMainPage()
        {
            WebBrowserHelper.SetGpuRendering(true);
        }

        public DiscoverPlaylistMainPage()
        {
            this.InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.OnLoadd();
        }

        /// <summary>
        /// Handlers are attached here rather than in the constructor, so they start working only
        /// once the control loads. Any exception, including a language code name shorter than two
        /// characters, is traced, and the initial navigation is then skipped.
        /// </summary>
        private void OnLoadd()
        {
            try
            {
                WebBrowserHelper.ClearFlashCache(false);
                WebBrowserHelper.RegisterBrowser(this.webBrowser);
                // The browser starts hidden; DocumentCompleted or VisibleChanged shows it later.
                this.webBrowser.Visible = false;
                WebBrowserHelper.AppendUserAgent(" TunesGo/" + DpiScaler.GetAppVersion() + "(win)");

                this.webBrowser.IsWebBrowserContextMenuEnabled = false;
                this.webBrowser.WebBrowserShortcutsEnabled = false;
                this.webBrowser.WindowFloating = true;
                this.webBrowser.ScriptErrorsSuppressed = true;

                this.VisibleChanged += new EventHandler(this.DiscoverPlaylistMainPage_VisibleChanged);
                this.webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted);
                this.webBrowser.NewWindow2 += new WebBrowserNewWindow2EventHandler(this.webBrowser_NewWindow2);
                this.webBrowser.Navigated += new WebBrowserNavigatedEventHandler(this.webBrowser_Navigated);
                this.webBrowser.IsWebBrowserContextMenuEnabled = true;
                this.webBrowser.WebBrowserShortcutsEnabled = true;
                if (LanguageProvider.ac() != LanguageCode.ZH_CN)
                {
                    // Takes the first two characters of the lowercased enum name; a name starting
                    // with "nl" is replaced by "en" below.
                    string lowerInvariant = LanguageProvider.ac().ToString().ToLower().Substring(0,2);
                    if (lowerInvariant == "nl")
                    {
                        lowerInvariant="en";
                    }
                    this._DiscoverPlaylistUrl = string.Format(this._DiscoverPlaylistUrl, AppUtil.KeepVidSite, lowerInvariant);
                }
                else
                {
                    // For ZH_CN the segment is the fixed string "ja".
                    this._DiscoverPlaylistUrl = string.Format(this._DiscoverPlaylistUrl, AppUtil.KeepVidSite, "ja");
                }
                this.webBrowser.Visible = false;
                this.webBrowser.Navigate(this._DiscoverPlaylistUrl);
            }
            catch (Exception exception)
            {
                Trace.WriteLine("DiscoverPlaylistMainPage Exception" + exception);
            }
        }

        /// <summary>
        /// Keeps the browser's visibility in step with the control's own visibility.
        /// </summary>
        private void DiscoverPlaylistMainPage_VisibleChanged(object sender, EventArgs e)
        {
            this.webBrowser.Visible = base.Visible;
        }

        private void webBrowser_NewWindow2(object sender, WebBrowserNewWindow2EventArgs e)
        {
        }

        /// <summary>
        /// Refreshes the back and forward buttons of the shared navigation control, if one exists,
        /// after each completed document, then shows the browser if the control is visible.
        /// </summary>
        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (GetMusicNavigateControl.Instance != null)
            {
                GetMusicNavigateControl.Instance.UpdateNavigationButtons(this.webBrowser.CanGoBack, this.webBrowser.CanGoForward);
            }
            this.webBrowser.Visible = base.Visible;
        }

        /// <summary>
        /// Only data beginning with "tunesgo:" is handled; anything else is ignored.
        /// </summary>
        public void HandleUrlProtocol(string data)
        {
            if (data.StartsWith("tunesgo:"))
            {
                this.DoReceiveURLProtocolData(data);
            }
        }

        /// <summary>
        /// May be called from a non-UI thread; Invoke re-enters this method on the UI thread and
        /// blocks until it returns. Branch order matters: playlist or album, then YouTube, then
        /// song, then a generic site URL. The id is whatever is left after the matched prefix is
        /// removed.
        /// </summary>
        private void DoReceiveURLProtocolData(string data)
        {
            Logger.b("WAF START TG DoReceiveURLProtocolData: " + data, ZALRELIN.Common.LogLevel.Trace);
            if (base.InvokeRequired)
            {
                base.Invoke(new ProtocolDataHandler(this.DoReceiveURLProtocolData), new object[] { data });
            }
            else
            {
                string str2 = "tunesgo://" + AppUtil.KeepVidSite + "/api/v2/download?type=playlist&id=";
                string str3 = "tunesgo://" + AppUtil.KeepVidSite + "/api/v2/download?type=song&id=";
                string str4 = "tunesgo://" + AppUtil.KeepVidSite + "/api/v2/download?type=youtube&id=";
                string str5 = "tunesgo://" + AppUtil.KeepVidSite + "/api/v2/download?type=album&id=";
                string str6 = string.Format("tunesgo://http://{0}", AppUtil.KeepVidSite);
                if (data.StartsWith(str2) || data.StartsWith(str5))
                {
                    try
                    {
                        string id = data.StartsWith(str2) ? data.Replace(str2, "") : data.Replace(str5, "");
                        // Returns early if the dialog is already showing, so a second link cannot
                        // open another dialog on top of it.
                        if ((this._DownloadPlaylistFrom != null) && this._DownloadPlaylistFrom.Visible)
                        {
                            return;
                        }
                        if (this._DownloadPlaylistFrom != null)
                        {
                            this._DownloadPlaylistFrom.Dispose();
                        }
                        if (data.StartsWith(str2))
                        {
                            this._DownloadPlaylistFrom = new DownloadPlaylistForm(id, DownloadPlaylistFrom.FromTunesGo, false, true);
                        }
                        else
                        {
                            this._DownloadPlaylistFrom = new DownloadPlaylistForm(id, DownloadPlaylistFrom.FromAlbum, false, true);
                        }
                        // Modal, so the rest of this branch, including the log entry, runs only
                        // after the dialog closes. Album downloads are also logged as "Playlist".
                        this._DownloadPlaylistFrom.ShowDialog(base.FindForm());
                        DataCollectLogger.WriteLog("Discover_Download ", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Download_Type ", "Playlist") });
                    }
                    catch (Exception exception)
                    {
                        Trace.WriteLine("DiscoverPlaylistMainPage DoReceiveURLProtocolData Exception:", exception.ToString());
                    }
                }
                else if (data.StartsWith(str4))
                {
                    string str7 = data.Replace(str4, "");
                    string str8 = string.Format("https://www.youtube.com/watch?v={0}", str7);
                    if (!string.IsNullOrEmpty(str8))
                    {
                        try
                        {
                            DownLoadTaskPage page = DownLoadTaskPage.GetInstance();
                            if (page != null)
                            {
                                page.AddDownloadFromSettings(str8, str8, "");
                            }
                            DataCollectLogger.WriteLog("Discover_Download ", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Download_Type ", "Single") });
                        }
                        catch (Exception exception2)
                        {
                            Trace.WriteLine("DiscoverPlaylistMainPage DoReceiveURLProtocolData Exception:", exception2.ToString());
                        }
                    }
                }
                else if (data.StartsWith(str3))
                {
                    string trackId = data.Replace(str3, "");
                    // Requests the site's song endpoint with the same id over plain http. A null
                    // or empty result skips the download silently.
                    string requestJsonString = PathNormalizer.a().d(string.Format("http://{0}/api/v2/download?type=song&id={1}", AppUtil.KeepVidSite, trackId));
                    if (!string.IsNullOrEmpty(requestJsonString))
                    {
                        try
                        {
                            JObject jObject = JObject.Parse(requestJsonString);
                            // The parsed object is turned back into text and deserialised into
                            // Music. Malformed JSON lands in the catch and is only traced.
                            Music music = (Music) JsonConvert.DeserializeObject(jObject.ToString(), typeof(Music));
                            DownLoadTaskPage page2 = DownLoadTaskPage.GetInstance();
                            if (page2 != null)
                            {
                                page2.AddMusicDownload(music, true, string.Empty);
                            }
                            DataCollectLogger.WriteLog("Discover_Download ", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Download_Type ", "Single") });
                        }
                        catch (Exception exception3)
                        {
                            Trace.WriteLine("DiscoverPlaylistMainPage DoReceiveURLProtocolData Exception:", exception3.ToString());
                        }
                    }
                }
                else if (data.StartsWith(str6))
                {
                    Logger.b(string.Format("WAF START TG OpenURL: {0}", data), ZALRELIN.Common.LogLevel.Trace);
                    DataCollectLogger.LogEmptyEvent("WAFStartTunesGo");
                    string url = data.Substring("tunesgo://".Length).Trim();
                    Uri target;
                    // Navigates only to an absolute http or https URL whose authority equals the
                    // site host, ignoring case. A URL with an explicit non-default port has a
                    // different authority and is not loaded.
                    if (Uri.TryCreate(url, UriKind.Absolute, out target)
                        && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                        && string.Equals(target.Authority, AppUtil.KeepVidSite, StringComparison.OrdinalIgnoreCase))
                    {
                        this.webBrowser.Navigate(target.AbsoluteUri);
                    }
                }
            }
        }

        /// <summary>
        /// Home is disabled on the home URL's path and query and on four listed site pages, and
        /// enabled everywhere else. The progress animation then restarts from zero.
        /// </summary>
        private void webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            Uri uri = new Uri(this._DiscoverPlaylistUrl);
            if (!this.webBrowser.Url.PathAndQuery.Equals(uri.PathAndQuery) && (!this.webBrowser.Url.AbsolutePath.Equals("/playlist.html") && (!this.webBrowser.Url.AbsolutePath.Equals("/tag/top-top-lists-playlist-1.html") && (!this.webBrowser.Url.AbsolutePath.Equals("/music/artists.html") && !this.webBrowser.Url.AbsolutePath.Equals("/music/geners-pop-rock-3.html")))))
            {
                GetMusicNavigateControl.Instance.SetHomeEnabled(true);
            }
            else
            {
                GetMusicNavigateControl.Instance.SetHomeEnabled(false);
            }
            WebBrowserHelper.ClearFlashCache(false);
            this.loadProgressTimer.Enabled = true;
            this.times = 0;
        }

        /// <summary>
        /// Only an exact match of the home URL's path and query disables Home here. It does nothing
        /// while the navigation control or the browser URL is null.
        /// </summary>
        public void UpdateNavigationState()
        {
            Uri uri = new Uri(this._DiscoverPlaylistUrl);
            if (GetMusicNavigateControl.Instance != null)
            {
                if (this.webBrowser.Url != null)
                {
                    if (this.webBrowser.Url.PathAndQuery.Equals(uri.PathAndQuery))
                    {
                        GetMusicNavigateControl.Instance.SetHomeEnabled(false);
                    }
                    else
                    {
                        GetMusicNavigateControl.Instance.SetHomeEnabled(true);
                    }
                }
            }
        }

        /// <summary>
        /// Ticks 1 to 10 set the bar to 8, 16, up to 80. From tick 10 a Complete page sets 100,
        /// hides the bar and stops the timer. From tick 30 an Interactive page does the same. In
        /// any other state the timer keeps running with the bar at 80.
        /// </summary>
        private void loadProgressTimer_Tick(object sender, EventArgs e)
        {
            this.times++;
            if (this.times <= 10)
            {
                this.progressLoaded.Visible = true;
                this.progressLoaded.Value = 8 * this.times;
            }
            if ((this.times >= 10) && (this.webBrowser.ReadyState == WebBrowserReadyState.Complete))
            {
                this.progressLoaded.Value = 100;
                this.progressLoaded.Visible = false;
                this.loadProgressTimer.Enabled = false;
            }
            if ((this.times >= 30) && (this.webBrowser.ReadyState == WebBrowserReadyState.Interactive))
            {
                this.progressLoaded.Value = 100;
                this.progressLoaded.Visible = false;
                this.loadProgressTimer.Enabled = false;
            }
        }

        /// <summary>
        /// These public handlers use the (sender, e) signature so they can be attached directly as
        /// button click events.
        /// </summary>
        public void NavigateHome(object sender, EventArgs e)
        {
            this.webBrowser.Navigate(this._DiscoverPlaylistUrl);
        }

        public void NavigateBack(object sender, EventArgs e)
        {
            this.webBrowser.GoBack();
        }

        public void NavigateForward(object sender, EventArgs e)
        {
            this.webBrowser.GoForward();
        }

        public void RefreshPage(object sender, EventArgs e)
        {
            this.webBrowser.Refresh(WebBrowserRefreshOption.Normal);
        }

        /// <summary>
        /// Lets Invoke call DoReceiveURLProtocolData on the UI thread.
        /// </summary>
        private delegate void ProtocolDataHandler(string data);
    }
}
