/*
 * Hosts a keyword box, MP3/MP4 choice and a strip of site shortcut tiles, and sends pasted links
 * to the matching download path. On Load, clipboard text is copied into the box if it looks like a
 * URL, and a background worker fetches the site list from WebsiteRepository and adds one
 * WebsiteItem per site on the UI thread. Pressing Enter or the box's button calls
 * DownloadButton_Click, which runs the text through NormalizeUrl and picks a Spotify, tunelibrary,
 * YouTube-channel or plain download route. Clicking a tile stores its URL in _url and raises
 * OnPageChanged, or opens a form to define a new site.
 */
using System;
using System.Collections.Generic;
using WUL.Ctrls;
using System.Windows.Forms;
using NewTunesGo.DiscoverPlaylists;
using System.Drawing;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using System.IO;

namespace NewTunesGo.OnlineMusic
{
    [ToolboxItem(true)]
    public partial class SearchAndWebsiteManagePage: GUserControl
    {
       
        public event ModeActionHandler OnPageChanged;
        public string SearchKeyWord
        {
            get
            {
                // Reading the text before InitializeComponent has created the box gives "" rather
                // than throwing.
                if (txtkeyWord != null)
                {
                    return txtkeyWord.Text;
                }
                return "";
            }

            set
            {
                if (txtkeyWord != null)            
                    txtkeyWord.Text = value;
            }
        }

        private string _url;
        /// <summary>
        /// Holds the URL of the last site tile clicked with a non-null URL.
        /// </summary>
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }        
        public event ToolBarNavigateHandler NavidateToolBarControl;
        /// <summary>
        /// The match is not anchored, so any text containing a dotted word such as "abc.de" counts
        /// as a URL.
        /// </summary>
        private Regex _urlreg = new Regex("((http|ftp|https):\\/\\/){0,1}[\\w\\-_]+(\\.[\\w\\-_]+)+([\\w\\-\\.,@?^=%&amp;:/~\\+#]*[\\w\\-\\@?^=%&amp;/~\\+#])?");
        /// <summary>
        /// Matches Spotify URIs such as "spotify:track:abc" or "spotify:user:bob:playlist:xyz",
        /// which contain no dot and so miss _urlreg.
        /// </summary>
        private System.Text.RegularExpressions.Regex _specialUri = new System.Text.RegularExpressions.Regex("spotify:(station|(\\w+:){0,}track|((\\w+:){0,}user:(\\w+:){0,}\\w+)|album|artist):\\w+");
        string soptifyUri = "https://open.spotify.com/{0}/{1}";
        string soptifyUri_station = "https://open.spotify.com/station/{0}/{1}";
        public SearchAndWebsiteManagePage()
        {
            // Must run first, because the handlers below are attached to controls it creates.
            InitializeComponent();
            // The designer declares the worker field but never creates it, so it is built here.
            if (_bwInitWebsitesWorker == null)
            {
                _bwInitWebsitesWorker = new BackgroundWorker();
                _bwInitWebsitesWorker.DoWork += new DoWorkEventHandler(_bwInitWebsitesWorker_DoWork);
            }           
            txtkeyWord.AddKeyDown(new KeyEventHandler(TxtKeyWord_KeyDown));
            txtkeyWord.AddTextEdited(new EventHandler(TxtKeyWord_TextEdited));
            txtkeyWord.AddButtonClick(new EventHandler(DownloadButton_Click));
            txtkeyWord.AddTextBoxClick(new EventHandler(TxtKeyWord_Click));
            this.Load += new EventHandler(SearchAndWebsiteManagePage_Load);
            // Exactly one radio button ends up checked, and DownloadButton_Click passes
            // gRbtnMp3.Checked as the MP3/MP4 choice.
            gRbtnMp3.Checked = AppStartup.AppSettings.e().c();
            gRbtnMp4.Checked = !AppStartup.AppSettings.e().c();
        }

        void SearchAndWebsiteManagePage_Load(object sender, EventArgs e)
        {
            AdjustLayout();
            FillKeyWordFromClipboard();
            // Handlers are attached once in the constructor, so the worker is started only here.
            _bwInitWebsitesWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Textbox文字改变事件函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtKeyWord_TextEdited(object sender, EventArgs e)
        {
            UpdateDownloadButtonText();
        }
        /// <summary>
        /// Enter键事件函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtKeyWord_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == (int)Keys.Enter)
            {
                // Null sender and args are fine, because DownloadButton_Click reads neither.
                DownloadButton_Click(null, null); 
            }
        }

        /// <summary>
        /// Runs on a worker thread, so controls are only touched inside the invoked delegate.
        /// </summary>
        void _bwInitWebsitesWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var _websites = WebsiteRepository.smethod_0();

            // Any list that does not hold exactly seven sites leaves the strip empty.
            if (_websites.Count != 7)
            {
                return;
            }

            // Adds tiles from the last site to the first, pausing 100 ms between tiles so they
            // appear one by one.
            for (int i = _websites.Count - 1; i >= 0; i--)
            {
                // Copied into a loop-local variable, so each delegate captures its own site and
                // not a shared index.
                var jWebsite = _websites[i];

                MethodInvoker invoker = delegate
                {
                    WebsiteItem websiteItem = new WebsiteItem();
                    websiteItem.Website = jWebsite;
                    websiteItem.Clicked += new EventHandler(WebsiteItem_Clicked);
                    websiteItem.OnThumbnailChanged += new EventHandler(WebsiteItem_ThumbnailChanged);
                    AddWebsiteItem(websiteItem);
                };
                this.SafeInvoke(invoker);
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Saves the site list only once all seven tiles exist. Walking the controls backwards
        /// undoes the reverse order in which the worker added them, so the list passed to smethod_2
        /// follows the order from smethod_0.
        /// </summary>
        void WebsiteItem_ThumbnailChanged(object sender, EventArgs e)
        {
            if (fpWebsiteHost.GControls.Count != 7)
            {
                return;
            }

            List<Website> _websites = new List<Website>();
            for (int i = fpWebsiteHost.GControls.Count - 1; i >= 0; i--)
            {
                if (fpWebsiteHost.GControls[i] is WebsiteItem)
                {
                    _websites.Add((fpWebsiteHost.GControls[i] as WebsiteItem).Website);
                }
            }
            WebsiteRepository.smethod_2(_websites);
        }

        delegate void AddWebsiteItemDelegate(WebsiteItem websiteItem);
        /// <summary>
        /// Moves itself onto the UI thread when needed, and skips the add if the page was disposed
        /// while the worker was still running.
        /// </summary>
        private void AddWebsiteItem(WebsiteItem websiteItem)
        {
            if (this.InvokeRequired)
            {
                AddWebsiteItemDelegate addWebsiteItem = new AddWebsiteItemDelegate(AddWebsiteItem);
                base.Invoke(addWebsiteItem, websiteItem);
                return;
            }

            if (this.IsDisposed)
            {
                return;
            }
            fpWebsiteHost.GControls.Add(websiteItem);
        }

        public delegate void ToolBarNavigateHandler(bool navigate);
        /// <summary>
        /// 响应WebsiteClicked
        /// </summary>
        /// <param name="sender">触发事件的对象</param>
        /// <param name="e">附加参数</param>
        void WebsiteItem_Clicked(object sender, EventArgs e)
        {
            // Clicking the "More Sites" tile, whose name is compared with its localized text,
            // opens its URL outside the page and returns without touching the toolbar. A tile with
            // a URL logs it, stores it in _url and raises OnPageChanged with Action22. A tile
            // without a site or URL opens AddNewWebsiteForm and keeps the entered site only on OK.
            WebsiteItem websiteItem = sender as WebsiteItem;
            if (websiteItem == null)
            {
                return;
            }            
            if (websiteItem.Website.Name == WUL.Localization.ML.GetText("INF_MoreSites", "More Sites"))
            {
                DpiScaler.OpenUrl(websiteItem.Website.Url,false);
                return;
            }
            if (websiteItem.Website != null && websiteItem.Website.Url != null)
            {
                DataCollectLogger.WriteLog("Online_ClickTabs", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Online_TabSites", websiteItem.Website.Url) });
                _url = websiteItem.Website.Url;
                    
                if (OnPageChanged != null)
                {
                    OnPageChanged(this, Action2.Action22, null);
                }
            }
            else
            {
                AddNewWebsiteForm frm = new AddNewWebsiteForm();
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    websiteItem.Website = frm.Website;
                    websiteItem.UpdateDisplay(true);
                }
                DataCollectLogger.LogEmptyEvent("Online_New");
            }

            // Raised on both the URL and new-site paths, but not for the "More Sites" tile.
            NavidateToolBarControl(true);
        }

        
        /// <summary>
        /// 若剪贴板的有合法URL，则自动赋值到txtKeyWord文本框
        /// </summary>
        private void FillKeyWordFromClipboard()
        {
            IDataObject iData = Clipboard.GetDataObject();
            if (iData != null && iData.GetDataPresent(DataFormats.Text))
            {
                string temp = (string)iData.GetData(DataFormats.Text);
                // The box is overwritten only when the clipboard text normalizes to a non-empty
                // URL. Other clipboard text is ignored.
                if (!string.IsNullOrEmpty(temp) && !string.IsNullOrEmpty(NormalizeUrl(temp)))
                {
                    txtkeyWord.Text = temp;
                }
            }
            // Runs even when nothing was pasted, so the button label matches whatever text is
            // already there.
            UpdateDownloadButtonText();
        }

        private bool IsSpotifyUrl()
        {
            bool flag = false;
            // NormalizeUrl first turns URIs such as "spotify:album:x" into open.spotify.com links,
            // so both forms pass the checks below.
            string aa = NormalizeUrl(txtkeyWord.Text);
            if (aa.Contains("spotify.com") || aa.Contains("spotify:"))
                if (aa.Contains("playlist") || aa.Contains("album") || aa.Contains("artist") || aa.Contains("track") || aa.Contains("station"))
                {
                    flag = true;
                }
            return flag;
        }

        private void UpdateDownloadButtonText()
        {
            if (IsSpotifyUrl())
            {
                txtkeyWord.SetButtonText(WUL.Localization.ML.GetText("INF_BtnDownFromYoutube", "Download from Youtube"));
            }
            else
            {
                txtkeyWord.SetButtonText(WUL.Localization.ML.GetText("INF_Download", "Download"));
            }
        }

        private string NormalizeUrl(string url)
        {
            Match m_new = _urlreg.Match(url);
            if (m_new.Success)
            {
                if (!(url.ToLower().StartsWith("http://") || url.ToLower().StartsWith("ftp://") || url.ToLower().StartsWith("https://")))
                {
                    return string.Format("{0}{1}", "http://", url);
                }
                return url;
            }
            m_new = _specialUri.Match(url);
            string m_urlTemp = "";
            if (m_new.Success)
            {
                string[] sa = url.Split(':');
                if(!url.Contains("user:")&&!url.Contains("station:"))
                    m_urlTemp = string.Format(soptifyUri, sa[1], sa[2]);
                else
                    m_urlTemp = string.Format(url.Contains("station:") ? soptifyUri_station : soptifyUri, sa[sa.Length - 2], sa[sa.Length - 1]);
                return m_urlTemp;
            }
            return string.Empty;
        }

        /// <summary>
        /// 点击“下载”按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtkeyWord.Text))
            {
                return;
            }
            if (string.IsNullOrEmpty(NormalizeUrl(txtkeyWord.Text)))
            {
                MessageBoxHelper.Show(this, WUL.Localization.ML.GetText("INF_URLError", "please enter a right url!"), WUL.Localization.ML.GetText("INF_Error", "Error"), MessageBoxButtons.OK);
                return;
            }
            string tempUrl = NormalizeUrl(txtkeyWord.Text);
            // Spotify collections open the playlist download dialog, while single tracks go
            // straight to the download task page. Both receive the raw box text, not the
            // normalized URL.
            if (tempUrl.Contains("spotify.com"))
            {
                if (tempUrl.Contains("playlist") || tempUrl.Contains("album") || tempUrl.Contains("artist") || tempUrl.Contains("station"))
                {
                    using (DownloadPlaylistForm frm = new DownloadPlaylistForm(txtkeyWord.Text, DownloadPlaylistFrom.FromSpotify, true, gRbtnMp3.Checked))
                    {
                        frm.ShowDialog();
                    }
                }
                else
                {
                    DownLoadTaskPage downLoadTaskPage = DownLoadTaskPage.GetInstance();
                    if (downLoadTaskPage != null)
                    {
                        downLoadTaskPage.AddSpotifyDownload(txtkeyWord.Text.Trim());
                    }
                }
            }
            else if (tempUrl.Contains("tunelibrary.example/music"))
            {
                // Example: ".../music/best-songs-123.html" gives "best-songs-123", and the loop
                // collects the characters after the last '-', which is "123". The loop stops
                // before index 0, so with no '-' every character but the first is taken. An empty
                // result ends the click without logging.
                string templateStr = Path.GetFileNameWithoutExtension(tempUrl);
                string aimStr = string.Empty;
                for (int i = templateStr.Length - 1; i > 0; i--)
                {
                    if (templateStr[i] == '-')
                    {
                        break;
                    }
                    else
                    {
                        aimStr = templateStr[i] + aimStr;
                    }
                }
                if(string.IsNullOrEmpty(aimStr))
                    return;
                using (DownloadPlaylistForm frm = new DownloadPlaylistForm(aimStr, DownloadPlaylistFrom.FromTunesGo, true, gRbtnMp3.Checked))
                {
                    frm.ShowDialog();
                }
            }
            else if (IsYoutubeChannelUrl(tempUrl))
            {
                using (DownloadPlaylistForm frm = new DownloadPlaylistForm(txtkeyWord.Text.Trim(), DownloadPlaylistFrom.FromYoutube, true, gRbtnMp3.Checked))
                {
                    frm.ShowDialog();
                }
            }
            else
            {
                DownLoadTaskPage downLoadTaskPage = DownLoadTaskPage.GetInstance();
                if (downLoadTaskPage != null)
                {
                    try
                    {
                        // Building the Uri objects throws for malformed text, which lands in the
                        // catch below.
                        CookieContainer cookieContainer = new CookieContainer();
                        cookieContainer.GetCookieHeader(new Uri(tempUrl));
                        cookieContainer.GetCookies(new Uri(tempUrl));
                        downLoadTaskPage.AddDownloadWithOptions(txtkeyWord.Text.Trim(), txtkeyWord.Text.Trim(), "", gRbtnMp3.Checked);
                    }
                    catch (Exception exception)
                    {
                        // Logs the failure and returns, so the download event is not logged and
                        // method_22 is not called.
                        Logger.b(exception.ToString(), ZALRELIN.Common.LogLevel.Error);
                        return;
                    }

                }
            }
            // Reached after every route except the early returns, including when the Spotify-track
            // or plain route found no task page.
            DataCollectLogger.WriteLog("Online_Download", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("DownloadURL", txtkeyWord.Text) });
            TunesGoForm.Instance.method_22();
        }

        void TxtKeyWord_Click(object sender, EventArgs e)
        {
            // Pulls in the clipboard only while the box is empty, so typed text is never replaced.
            if (string.IsNullOrEmpty(txtkeyWord.Text))
            {
                FillKeyWordFromClipboard();
            }
        }
        public static bool IsYoutubeChannelUrl(string url)
        {
            if (!url.Contains("www.youtube.com"))
            {
                return false;
            }
            if (url.Contains("user") || url.Contains("list=") || url.Contains("show/") || url.Contains("category=") || url.Contains("channel/"))
            {
                return true;
            }
            return false;
        }

        private void SearchAndWebsiteManagePage_SizeChanged(object sender, EventArgs e)
        {
            // Example: with the page at 955×531 and pnlBack at 800×335, pnlBack goes to (77, 39),
            // centred across and one fifth of the spare height down. fpWebsiteHost at 949×115 goes
            // to (3, 375), centred in the space below pnlBack's height.
            pnlBack.Location = new Point((this.Width - pnlBack.Width) / 2, (this.Height - pnlBack.Height) / 5); 
            fpWebsiteHost.Location = new Point((this.Width -fpWebsiteHost.Width)/2,
                (this.Height-fpWebsiteHost.Height-pnlBack.Height)/2+pnlBack.Height);
            AdjustLayout();
        }

        private void AdjustLayout()
        {
        }


    }   
}
