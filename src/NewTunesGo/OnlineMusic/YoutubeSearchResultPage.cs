// The program's own Get Music page: the video search results of a keyword, a page of results at a
// time, each playable (the player window) and downloadable (the download list).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using NewTunesGo.MediaPlay;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.TaskManagement;

namespace NewTunesGo.OnlineMusic
{
    public class YoutubeSearchResultPage : GUserControl
    {
        private const int PageSize = 10;
        private readonly GLabel lbKeyword = new GLabel();
        private readonly GButton btnPlay = new GButton();
        private readonly GButton btnDownload = new GButton();
        private readonly GPhotoView lvResults = new GPhotoView();
        private readonly List<List<MediaItem>> pages = new List<List<MediaItem>>();
        private int pageIndex = -1;
        private YoutubeSearchTask searchTask;
        private int searchId;

        public event EventHandler OnSearchChanged;

        public YoutubeSearchResultPage()
        {
            this.Dock = DockStyle.Fill;
            this.lbKeyword.Location = new Point(16, 12);
            this.lbKeyword.Size = new Size(420, 20);
            this.btnPlay.Text = ML.GetText("INF_Play", "Play");
            this.btnPlay.Location = new Point(450, 8);
            this.btnPlay.Size = new Size(90, 26);
            this.btnPlay.Click += (sender, e) => this.PlaySelected();
            this.btnDownload.Text = ML.GetText("INF_Download", "Download");
            this.btnDownload.Location = new Point(550, 8);
            this.btnDownload.Size = new Size(90, 26);
            this.btnDownload.Click += (sender, e) => this.DownloadSelected();
            // The list is anchored to the page's sides, so it is placed on a page of a size: on none it runs below the page.
            this.Size = new Size(640, 480);
            this.lvResults.Location = new Point(0, 42);
            this.lvResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvResults.Size = new Size(this.Width, this.Height - 42);
            this.lvResults.DoubleClick += (sender, e) => this.PlaySelected();
            this.GControls.Add(this.lbKeyword);
            this.GControls.Add(this.btnPlay);
            this.GControls.Add(this.btnDownload);
            this.GControls.Add(this.lvResults);
        }

        public string SearchKeyWord { get; set; } = string.Empty;

        /// <summary>
        /// The results shown now.
        /// </summary>
        public List<MediaItem> Results
        {
            get { return this.pageIndex >= 0 ? this.pages[this.pageIndex] : new List<MediaItem>(); }
        }

        /// <summary>
        /// Whether an earlier page of results is there to go back to.
        /// </summary>
        public bool CanGoBack
        {
            get { return this.pageIndex > 0; }
        }

        /// <summary>
        /// Whether a next page of results can be asked for.
        /// </summary>
        public bool CanGoForward
        {
            get { return this.pageIndex >= 0; }
        }

        /// <summary>
        /// Searches the keyword again from its first page of results.
        /// </summary>
        public void method_3()
        {
            if (string.IsNullOrEmpty(this.SearchKeyWord))
            {
                return;
            }
            this.method_18();
            this.pages.Clear();
            this.pageIndex = -1;
            this.lvResults.Items.Clear();
            this.lbKeyword.Text = string.Format(ML.GetText("INF_SearchingKeyword", "Searching \"{0}\"..."), this.SearchKeyWord);
            int id = this.searchId;
            this.searchTask = new YoutubeSearchTask(this.SearchKeyWord);
            this.searchTask.Completed += (sender, e) => this.SafeInvoke(() => this.ShowPage(id, ((YoutubeSearchTask)sender).MediaTracks));
            TaskManager.Instance.GetTasks().AddItem(this.searchTask);
            this.searchTask.Start();
        }

        /// <summary>
        /// Goes back to the previous page of results.
        /// </summary>
        public void method_0()
        {
            if (this.pageIndex > 0)
            {
                this.pageIndex--;
                this.Fill();
            }
        }

        /// <summary>
        /// Goes on to the next page of results, searching it the first time.
        /// </summary>
        public void method_1()
        {
            if (this.pageIndex < 0)
            {
                return;
            }
            if (this.pageIndex + 1 < this.pages.Count)
            {
                this.pageIndex++;
                this.Fill();
                return;
            }
            int id = this.searchId;
            string keyword = this.SearchKeyWord;
            int page = this.pages.Count + 1;
            ThreadPool.QueueUserWorkItem(state =>
            {
                List<MediaItem> found = MediaSearchService.smethod_0().SearchPage(WebUtility.UrlEncode(keyword), "", PageSize, page);
                this.SafeInvoke(() => this.ShowPage(id, found));
            });
        }

        /// <summary>
        /// Leaves the page: a running search is dropped.
        /// </summary>
        public void method_18()
        {
            this.searchId++;
            if (this.searchTask != null)
            {
                this.searchTask.RequestStop();
                this.searchTask.Remove();
                this.searchTask = null;
            }
        }

        private void ShowPage(int id, List<MediaItem> found)
        {
            if (id != this.searchId)
            {
                return;
            }
            if (found != null && found.Count > 0)
            {
                this.pages.Add(found);
                this.pageIndex = this.pages.Count - 1;
            }
            this.Fill();
        }

        private void Fill()
        {
            this.lvResults.BeginUpdate();
            this.lvResults.Items.Clear();
            foreach (MediaItem item in this.Results)
            {
                YoutubeSearchListItem row = new YoutubeSearchListItem(item);
                this.lvResults.Items.Add(row);
                this.LoadCover(row);
            }
            this.lvResults.EndUpdate();
            this.lbKeyword.Text = this.Results.Count == 0
                ? string.Format(ML.GetText("INF_NoSearchResult", "No results for \"{0}\""), this.SearchKeyWord)
                : string.Format(ML.GetText("INF_SearchResult", "Results for \"{0}\" (page {1})"), this.SearchKeyWord, this.pageIndex + 1);
            this.OnSearchChanged?.Invoke(this, EventArgs.Empty);
        }

        private void LoadCover(YoutubeSearchListItem row)
        {
            Uri link = row.Track.AlternateLink;
            if (link == null)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        Image cover = Image.FromStream(new MemoryStream(client.DownloadData(link)));
                        row.SafeInvoke(() => row.CoverImage = cover);
                    }
                }
                catch (Exception ex)
                {
                    Logger.a(ex);
                }
            });
        }

        private MediaItem Selected
        {
            get { return (this.lvResults.SelectedItem as YoutubeSearchListItem)?.Track; }
        }

        private void PlaySelected()
        {
            if (this.Selected != null)
            {
                YoutubePlayerForm.ShowPlayer(this.Selected.Title);
            }
        }

        /// <summary>
        /// Adds the selected video to the download list (the download quota applies).
        /// </summary>
        private void DownloadSelected()
        {
            MediaItem item = this.Selected;
            DownLoadTaskPage page = DownLoadTaskPage.GetInstance();
            if (item != null && page != null)
            {
                page.AddSearchResultDownload(new YoutubeVideoInfo { string_0 = item.Title, string_1 = item.Category }, true, string.Empty);
            }
        }
    }
}
