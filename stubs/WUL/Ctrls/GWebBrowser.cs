// Stand-in for the WUL UI library: GWebBrowser, a plain browser that fetches each page over HTTP, shows its text and raises the navigation events.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    public class WebBrowserNewWindow2EventArgs : EventArgs
    {
        public WebBrowserNewWindow2EventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; }

        public bool Cancel { get; set; }
    }

    public delegate void WebBrowserNewWindow2EventHandler(object sender, WebBrowserNewWindow2EventArgs e);

    public class WebBrowserNavigateErrorEventArgs : EventArgs
    {
        public WebBrowserNavigateErrorEventArgs(Uri url, int statusCode)
        {
            Url = url;
            StatusCode = statusCode;
        }

        public Uri Url { get; }

        public int StatusCode { get; }

        public bool Cancel { get; set; }
    }

    public delegate void WebBrowserNavigateErrorEventHandler(object sender, WebBrowserNavigateErrorEventArgs e);

    /// <summary>A page's script window.</summary>
    public interface IHTMLWindow2
    {
        object ExecScript(string code, string language);
    }

    public class GWebBrowser : GControl
    {
        private readonly TextBox view;
        private readonly List<Uri> history = new List<Uri>();
        private int position = -1;
        private WebClient client;
        private string documentText = string.Empty;
        private Uri url;

        public GWebBrowser()
        {
            view = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, BorderStyle = System.Windows.Forms.BorderStyle.None };
            Controls.Add(view);
        }

        public event WebBrowserNavigatedEventHandler Navigated;

        public event WebBrowserDocumentCompletedEventHandler DocumentCompleted;

        public event WebBrowserNavigateErrorEventHandler NavigateError;

        /// <summary>Raised when a page asks for a new window; the plain browser opens none.</summary>
        public event WebBrowserNewWindow2EventHandler NewWindow2;

        /// <summary>The page shown; setting it goes there.</summary>
        public Uri Url
        {
            get => url;
            set => Navigate(value);
        }

        public WebBrowserReadyState ReadyState { get; private set; } = WebBrowserReadyState.Uninitialized;

        public string DocumentTitle { get; private set; } = string.Empty;

        /// <summary>The page's DOM; the plain browser builds none.</summary>
        public HtmlDocument Document => null;

        public string DocumentText
        {
            get => documentText;
            set => Show(new Uri("about:blank"), value ?? string.Empty, false);
        }

        public bool CanGoBack => position > 0;

        public bool CanGoForward => position >= 0 && position < history.Count - 1;

        public bool AllowWebBrowserDrop { get; set; }

        public bool IsWebBrowserContextMenuEnabled { get; set; }

        public bool ScriptErrorsSuppressed { get; set; }

        public bool WebBrowserShortcutsEnabled { get; set; }

        /// <summary>Whether the page window floats above the form; the plain browser always sits in it.</summary>
        public bool WindowFloating { get; set; }

        public void Navigate(string url)
        {
            Navigate(new Uri(url), null, null, null);
        }

        public void Navigate(Uri url)
        {
            Navigate(url, null, null, null);
        }

        public void Navigate(string url, string targetFrameName, byte[] postData, string additionalHeaders)
        {
            Navigate(new Uri(url), targetFrameName, postData, additionalHeaders);
        }

        public void Navigate(Uri url, string targetFrameName, byte[] postData, string additionalHeaders)
        {
            Fetch(url, postData, additionalHeaders, true);
        }

        /// <summary>Loads the page shown again.</summary>
        public void Refresh(WebBrowserRefreshOption option)
        {
            if (url != null)
            {
                Fetch(url, null, null, false);
            }
        }

        public bool GoBack()
        {
            if (!CanGoBack)
            {
                return false;
            }
            position--;
            Fetch(history[position], null, null, false);
            return true;
        }

        public bool GoForward()
        {
            if (!CanGoForward)
            {
                return false;
            }
            position++;
            Fetch(history[position], null, null, false);
            return true;
        }

        private void Fetch(Uri url, byte[] postData, string headers, bool record)
        {
            client?.CancelAsync();
            if (url.Scheme == "about")
            {
                Show(url, string.Empty, record);
                return;
            }
            ReadyState = WebBrowserReadyState.Loading;
            WebClient web = new WebClient();
            client = web;
            foreach (string line in (headers ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    web.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }
            web.DownloadStringCompleted += (sender, e) => Loaded(web, url, e.Cancelled, e.Error, e.Cancelled || e.Error != null ? null : e.Result, record);
            web.UploadDataCompleted += (sender, e) => Loaded(web, url, e.Cancelled, e.Error, e.Cancelled || e.Error != null ? null : web.Encoding.GetString(e.Result), record);
            if (postData != null)
            {
                web.UploadDataAsync(url, "POST", postData);
            }
            else
            {
                web.DownloadStringAsync(url);
            }
        }

        private void Loaded(WebClient web, Uri url, bool cancelled, Exception error, string html, bool record)
        {
            web.Dispose();
            if (cancelled || IsDisposed || client != web)
            {
                return;
            }
            client = null;
            if (error != null)
            {
                int status = (error as WebException)?.Response is HttpWebResponse response ? (int)response.StatusCode : 0;
                WebBrowserNavigateErrorEventArgs args = new WebBrowserNavigateErrorEventArgs(url, status);
                NavigateError?.Invoke(this, args);
                if (args.Cancel)
                {
                    ReadyState = WebBrowserReadyState.Complete;
                    return;
                }
                html = "<title>" + url + "</title>" + error.Message;
            }
            Show(url, html, record);
        }

        /// <summary>Shows the page's text and raises Navigated and DocumentCompleted.</summary>
        private void Show(Uri url, string html, bool record)
        {
            this.url = url;
            documentText = html;
            Match title = Regex.Match(html, "<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            DocumentTitle = title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) : string.Empty;
            string text = Regex.Replace(html, "<(script|style)[^>]*>.*?</\\1>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, "<br\\s*/?>|</p>|</div>|</li>|</h[1-6]>", "\r\n", RegexOptions.IgnoreCase);
            view.Text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]+>", string.Empty)).Trim();
            if (record && url.Scheme != "about")
            {
                history.RemoveRange(position + 1, history.Count - position - 1);
                history.Add(url);
                position = history.Count - 1;
            }
            ReadyState = WebBrowserReadyState.Complete;
            Navigated?.Invoke(this, new WebBrowserNavigatedEventArgs(url));
            DocumentCompleted?.Invoke(this, new WebBrowserDocumentCompletedEventArgs(url));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                client?.CancelAsync();
            }
            base.Dispose(disposing);
        }
    }
}
