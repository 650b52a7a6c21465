using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NewTunesGo.Controls;
using NewTunesGo.DiscoverPlaylists;
using NewTunesGo.iTunesLibraryManager;
using NewTunesGo.OnlineMusic;
using NewTunesGo.Recorder;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.NewNavigate
{
    /// <summary>The four areas of the main window, one per top button.</summary>
    public enum TopPagesType
    {
        GetMusicPage,
        MusicLibPage,
        DeviceMgrPage,
        ToolBoxPage
    }

    /// <summary>The pages of the Get Music area.</summary>
    public enum GetMusicPageType
    {
        DownloadPage,
        RecordPage,
        DiscoverPlaylistPage
    }

    /// <summary>Small layout helpers shared by the navigation pages.</summary>
    internal static class NavLayout
    {
        public static GButton Button(Control parent, string text, int x, int width, EventHandler click)
        {
            var button = new GButton { Text = text, Location = new Point(x, 6), Size = new Size(width, 28), UseSysBackground = true };
            button.Click += click;
            parent.Controls.Add(button);
            return button;
        }

        public static GPanel Bar(Control parent, DockStyle dock, int height)
        {
            var bar = new GPanel { Dock = dock, Height = height, BackColor = Color.FromArgb(245, 245, 245) };
            parent.Controls.Add(bar);
            return bar;
        }
    }

    /// <summary>
    /// The Get Music area: the online download pages, the recorder and the playlist discovery page,
    /// under a bar with the page tabs and the navigation bar (Home/Back/Forward/Refresh, the search
    /// box and its Search or Download button).
    /// </summary>
    public class GetMusicNavigateControl : GUserControl
    {
        private static GetMusicNavigateControl instance;
        private readonly GPageControl pages = new GPageControl { Dock = DockStyle.Fill };
        private readonly NavigateBarControl navBar = new NavigateBarControl();
        private readonly GButton[] tabs = new GButton[3];
        private OnlineMusicPagesNavigateControl onlinePage;
        private DiscoverPlaylistMainPage discoverPage;
        private GetMusicPageType curPageType = GetMusicPageType.RecordPage;
        // Home, Back and Forward of the download and playlist pages, which share the bar: each page
        // writes its own, and the bar shows those of the page shown.
        private readonly bool[][] barStates = { new[] { true, false, false }, null, new bool[3] };

        public GetMusicNavigateControl()
        {
            instance = this;
            this.Controls.Add(this.pages);
            GPanel bar = NavLayout.Bar(this, DockStyle.Top, 40);
            this.tabs[0] = NavLayout.Button(bar, ML.GetText("INF_Download", "Download"), 8, 100, delegate { this.CurGetMusicPageType = GetMusicPageType.DownloadPage; });
            this.tabs[1] = NavLayout.Button(bar, ML.GetText("INF_Record", "Record"), 112, 100, delegate { this.CurGetMusicPageType = GetMusicPageType.RecordPage; });
            this.tabs[2] = NavLayout.Button(bar, ML.GetText("INF_DiscoverPlaylists", "Playlists"), 216, 100, delegate { this.CurGetMusicPageType = GetMusicPageType.DiscoverPlaylistPage; });
            this.navBar.Bounds = new Rectangle(316, 0, 830, 40);
            this.navBar.NavigateChanged += this.BrowserCommand;
            bar.Controls.Add(this.navBar);
            this.method_10(false, false);
            this.ShowPageType(GetMusicPageType.DownloadPage);
        }

        public static GetMusicNavigateControl Instance
        {
            get { return instance; }
        }

        /// <summary>Whether the page in the browser can be downloaded; enables Download.</summary>
        public bool CanDownload
        {
            get { return this.navBar.CanDownLoad; }
            set { this.navBar.IsDownLoad = this.navBar.CanDownLoad = value; }
        }

        /// <summary>Set while the browser shows a YouTube video page.</summary>
        public bool IsFromYoutube { get; set; }

        public GetMusicPageType CurGetMusicPageType
        {
            get
            {
                return this.curPageType;
            }
            set
            {
                if (value != this.curPageType)
                {
                    this.ShowPageType(value);
                    // The bottom bar follows: the recorder's controls on the record page.
                    if (TopNavigateControl.Instance != null)
                    {
                        TopNavigateControl.Instance.UpdateControlPage();
                    }
                }
            }
        }

        private void ShowPageType(GetMusicPageType value)
        {
            this.curPageType = value;
            this.SetBarState(value, 0);
            switch (value)
            {
                case GetMusicPageType.DownloadPage:
                    if (this.onlinePage == null)
                    {
                        this.onlinePage = new OnlineMusicPagesNavigateControl();
                        this.onlinePage.NavidateToolBarControl += this.OnNavigateToolBarVisible;
                    }
                    this.pages.ActivePage = this.onlinePage;
                    break;
                case GetMusicPageType.RecordPage:
                    RecordMainPage recordPage = RecordMainPage.GetInstance();
                    recordPage.EnsureInitialized();
                    this.pages.ActivePage = recordPage;
                    break;
                case GetMusicPageType.DiscoverPlaylistPage:
                    if (this.discoverPage == null)
                    {
                        this.discoverPage = new DiscoverPlaylistMainPage();
                    }
                    this.pages.ActivePage = this.discoverPage;
                    // Its load builds the page's address, which the navigation state compares with.
                    this.discoverPage.CreateControl();
                    this.discoverPage.UpdateNavigationState();
                    break;
            }
            for (int i = 0; i < this.tabs.Length; i++)
            {
                this.tabs[i].Font = new Font(this.Font, (int)value == i ? FontStyle.Bold : FontStyle.Regular);
            }
            this.navBar.Visible = value != GetMusicPageType.RecordPage;
        }

        /// <summary>Opens a playlist link (tunesgo:...) on the playlist page.</summary>
        public void OpenPlaylistLink(string link)
        {
            this.CurGetMusicPageType = GetMusicPageType.DiscoverPlaylistPage;
            this.discoverPage.HandleUrlProtocol(link);
        }

        /// <summary>Enables Back and Forward after the browser's history.</summary>
        public void method_10(bool canBack, bool canForward)
        {
            this.SetBarState(GetMusicPageType.DownloadPage, 1, canBack, canForward);
        }

        public void UpdateNavigationButtons(bool canBack, bool canForward)
        {
            this.SetBarState(GetMusicPageType.DiscoverPlaylistPage, 1, canBack, canForward);
        }

        public void SetHomeEnabled(bool enabled)
        {
            this.SetBarState(GetMusicPageType.DiscoverPlaylistPage, 0, enabled);
        }

        /// <summary>Keeps a page's Home (0), Back (1) and Forward (2), from index first on; the bar shows them while the page is shown.</summary>
        private void SetBarState(GetMusicPageType page, int first, params bool[] values)
        {
            bool[] state = this.barStates[(int)page];
            if (state == null)
            {
                return;
            }
            values.CopyTo(state, first);
            if (page == this.curPageType)
            {
                this.navBar.CanGoHome = state[0];
                this.navBar.CanGoBack = state[1];
                this.navBar.CanGoForward = state[2];
            }
        }

        /// <summary>The browser finished loading a downloadable page: Download is offered for it.</summary>
        public void MusicNavigateDedect(string url)
        {
            this.navBar.SearchTag = url;
            this.CanDownload = !string.IsNullOrEmpty(url);
        }

        private void OnNavigateToolBarVisible(bool visible)
        {
            this.navBar.Visible = visible;
        }

        /// <summary>
        /// The bar's Home, Back, Forward and Refresh act on the page shown; Search shows the keyword's
        /// results on the download page, Download queues the page in the browser.
        /// </summary>
        private void BrowserCommand(object sender, NavigateCommand command)
        {
            if (command == NavigateCommand.Item5)
            {
                this.btnDownload_Click(sender, EventArgs.Empty);
            }
            else if (command == NavigateCommand.Item4)
            {
                this.CurGetMusicPageType = GetMusicPageType.DownloadPage;
                this.onlinePage.HandleToolBarCommand(sender, command);
            }
            else if (this.curPageType == GetMusicPageType.DownloadPage && this.onlinePage != null)
            {
                this.onlinePage.HandleToolBarCommand(sender, command);
            }
            else if (this.curPageType == GetMusicPageType.DiscoverPlaylistPage && this.discoverPage != null)
            {
                EventHandler[] actions = { this.discoverPage.NavigateHome, this.discoverPage.NavigateBack, this.discoverPage.NavigateForward, this.discoverPage.RefreshPage };
                actions[(int)command](this, EventArgs.Empty);
            }
        }

        /// <summary>Queues the page shown in the browser as a download, into the downloaded playlist.</summary>
        private void btnDownload_Click(object sender, EventArgs e)
        {
            WebbrowserPage browser = WebbrowserPage.Instance;
            DownLoadTaskPage taskPage = DownLoadTaskPage.GetInstance();
            if (browser == null || taskPage == null || string.IsNullOrEmpty(browser.CurrentUrl))
            {
                return;
            }
            DataCollectLogger.LogEvent("Online_Download", "DownloadURL", browser.CurrentUrl);
            taskPage.AddDownloadFromSettings(browser.CurrentUrl, browser.Title, MediaConstants.DownloadedLabel);
            TunesGoForm.Instance.method_22();
        }
    }

    /// <summary>
    /// The Music Library area: the library's playlists on the left, the tracks of the chosen one
    /// on the right (one iTunes resources page per playlist), with New Playlist and Delete.
    /// </summary>
    public class MusicLibraryNavigateControl : GUserControl
    {
        private static MusicLibraryNavigateControl instance;
        private readonly GCustomTreeView tree = new GCustomTreeView { Dock = DockStyle.Left, Width = 215 };
        private readonly PlaylistsTreeNode playlistsNode = new PlaylistsTreeNode();
        private readonly iTunesResourcesMainForm resourcesForm;
        private readonly GButton btnNewPlaylist, btnDelete, btnExport, btnAdd;
        private readonly GLabel lbState = new GLabel { AutoSize = true, Location = new Point(420, 12) };
        private bool loaded;

        private MusicLibraryNavigateControl()
        {
            this.resourcesForm = new iTunesResourcesMainForm(this) { Dock = DockStyle.Fill };
            this.Controls.Add(this.resourcesForm);
            this.Controls.Add(this.tree);
            GPanel bar = NavLayout.Bar(this, DockStyle.Top, 40);
            this.btnNewPlaylist = NavLayout.Button(bar, ML.GetText("INF_iTunesResNodeMenuTitleNewPlaylist", "New Playlist"), 8, 100, delegate { this.CreatePlaylist(); });
            this.btnAdd = NavLayout.Button(bar, ML.GetText("INF_Add", "Add"), 112, 90, delegate { this.resourcesForm.ClickHeaderButton(header => header.method_9()); });
            this.btnExport = NavLayout.Button(bar, ML.GetText("INF_Export", "Export"), 206, 90, delegate { this.resourcesForm.ClickHeaderButton(header => header.method_6()); });
            this.btnDelete = NavLayout.Button(bar, ML.GetText("INF_Delete", "Delete"), 300, 90, delegate { this.resourcesForm.ClickHeaderButton(header => header.method_4()); });
            bar.Controls.Add(this.lbState);
            this.tree.Nodes.Add(this.playlistsNode);
            this.playlistsNode.AddNewPlaylistClick(delegate { this.CreatePlaylist(); });
        }

        /// <summary>The one library page, made on first use.</summary>
        public static MusicLibraryNavigateControl Instance
        {
            get { return instance ?? (instance = new MusicLibraryNavigateControl()); }
        }

        public bool ShowDeleteButton
        {
            get { return this.btnDelete.Visible; }
            set { this.btnDelete.Visible = value; }
        }

        public bool CanDelete
        {
            get { return this.btnDelete.Enabled; }
            set { this.btnDelete.Enabled = value; }
        }

        public bool CanExport
        {
            get { return this.btnExport.Enabled; }
            set { this.btnExport.Enabled = value; }
        }

        public bool CanAdd
        {
            get { return this.btnAdd.Enabled; }
            set { this.btnAdd.Enabled = value; }
        }

        /// <summary>The area is shown: the playlists are read once, and the first one is opened.</summary>
        public void method_2()
        {
            if (!this.loaded)
            {
                this.loaded = true;
                this.ReloadPlaylists(null);
            }
        }

        /// <summary>New tracks reached the library (a finished download): the playlists are read again.</summary>
        public void method_12()
        {
            if (this.loaded)
            {
                this.ReloadPlaylists(null);
            }
        }

        /// <summary>Opens the playlist of that name (where a download was saved).</summary>
        public void method_25(string playlistName)
        {
            this.loaded = true;
            this.ReloadPlaylists(playlistName);
        }

        /// <summary>A recording was saved into the library.</summary>
        public void OnRecordingSaved()
        {
            this.method_12();
        }

        /// <summary>Filters the open playlist's tracks by the search text.</summary>
        public void method_46(string searchText)
        {
            this.lbState.Text = string.IsNullOrEmpty(searchText) ? string.Empty : ML.GetText("INF_Search", "Search") + ": " + searchText;
            this.resourcesForm.ApplySearchText(searchText);
        }

        /// <summary>The Apple Music scan ended; a changed playlist is read again.</summary>
        public void method_49(bool playlistChanged)
        {
            if (playlistChanged)
            {
                this.method_12();
            }
        }

        public void ShowPausedStatus()
        {
            this.lbState.Text = ML.GetText("INF_Paused", "Paused");
        }

        public void ShowPlayingStatus()
        {
            this.lbState.Text = ML.GetText("INF_Playing", "Playing");
        }

        public void ClearPlaybackStatus()
        {
            this.lbState.Text = string.Empty;
        }

        /// <summary>The tracks' fix state changed: the open page is refreshed.</summary>
        public void RefreshFixState()
        {
            this.resourcesForm.RefreshResource();
        }

        /// <summary>Asks for a name, makes the playlist in iTunes and returns it (null when cancelled or failed).</summary>
        public Playlist2 CreatePlaylist()
        {
            string name;
            using (var form = new NewPlaylistForm(ML.GetText("INF_iTunesResNodeMenuTitleNewPlaylist", "New Playlist")))
            {
                if (form.ShowDialog(this) != DialogResult.OK || string.IsNullOrEmpty(form.PlaylistName) || !ITunesHelper.AddPlaylist(form.PlaylistName))
                {
                    return null;
                }
                name = form.PlaylistName;
            }
            LibraryService.GetLibrary().Refresh();
            this.ReloadPlaylists(name);
            return LibraryService.GetLibrary().GetByName(name);
        }

        private PlaylistTreeNode ReloadPlaylists(string selectName)
        {
            PlaylistTreeNode select = null;
            this.playlistsNode.Nodes.Clear();
            try
            {
                foreach (Playlist2 playlist in LibraryService.GetLibrary().ListAll())
                {
                    var node = new PlaylistTreeNode(playlist, playlist.GetName(), "imgNomalPlaylist2", "imgArrow");
                    node.Click += delegate { this.resourcesForm.ShowResourceNode(node, false); };
                    node.NewPlaylistRequested += delegate { this.CreatePlaylist(); };
                    node.DeleteConfirmed += delegate
                    {
                        LibraryService.GetLibrary().Detach(playlist);
                        LibraryService.smethod_4();
                        this.ReloadPlaylists(null);
                    };
                    this.playlistsNode.Nodes.Add(node);
                    if (select == null || playlist.GetName() == selectName)
                    {
                        select = node;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.a(ex);
            }
            this.playlistsNode.IsExpanded = true;
            if (select != null)
            {
                select.IsSelected = true;
                this.resourcesForm.ShowResourceNode(select, false);
            }
            return select;
        }
    }

    /// <summary>
    /// The Toolbox area: one button per tool; each opens its page in the main window (clean-up,
    /// rebuild, transfer to a device, discover, preferences, feedback, about); back up and restore
    /// open their forms.
    /// </summary>
    public class ToolBoxControl : GUserControl
    {
        public ToolBoxControl()
        {
            var tools = new[]
            {
                new KeyValuePair<string, PageType>(ML.GetText("INF_CleanUpiTunes", "Clean up iTunes"), PageType.CleanUpiTunesNavigatePage),
                new KeyValuePair<string, PageType>(ML.GetText("INF_RebuildiTunes", "Rebuild iTunes Library"), PageType.RebuildiTunesPage),
                new KeyValuePair<string, PageType>(ML.GetText("INF_TransferiTunesToDevice", "Transfer iTunes to Device"), PageType.DeviceNavigatePage),
                new KeyValuePair<string, PageType>(ML.GetText("INF_DiscoverMusic", "Discover Music"), PageType.DiscoverMusicPage),
                new KeyValuePair<string, PageType>(ML.GetText("INF_Preferences", "Preferences"), PageType.PreferencesPage),
                new KeyValuePair<string, PageType>(ML.GetText("INF_Feedback", "Feedback"), PageType.FeedBackPage),
                new KeyValuePair<string, PageType>(ML.GetText("INF_About", "About"), PageType.AboutPage)
            };
            this.BackColor = Color.White;
            for (int i = 0; i < tools.Length; i++)
            {
                PageType page = tools[i].Value;
                var button = new GButton { Text = tools[i].Key, Name = "btn" + page, Bounds = new Rectangle(40 + (i % 4) * 200, 40 + (i / 4) * 130, 180, 110), UseSysBackground = true };
                button.Click += delegate { TunesGoForm.Instance.ShowPage(page); };
                this.Controls.Add(button);
            }
            var forms = new[]
            {
                new KeyValuePair<string, EventHandler>(ML.GetText("INF_BackupFormTitle", "Backup iTunesLibrary"), delegate { using (var form = new backupform()) { form.ShowDialog(this.FindForm()); } }),
                new KeyValuePair<string, EventHandler>(ML.GetText("INF_RestoreiTunesLibrary", "Restore iTunes Library"), delegate { backupform.ShowRestore(this.FindForm()); }),
                new KeyValuePair<string, EventHandler>(ML.GetText("INF_CDBurnMessageTitle", "Burn Audio CD"), delegate { NewTunesGo.CDBurner.CDBurnMainPage.ShowBurnWindow(this.FindForm()); })
            };
            string[] names = { "btnBackup", "btnRestore", "btnBurnCD" };
            for (int i = 0; i < forms.Length; i++)
            {
                int n = tools.Length + i;
                var button = new GButton { Text = forms[i].Key, Name = names[i], Bounds = new Rectangle(40 + (n % 4) * 200, 40 + (n / 4) * 130, 180, 110), UseSysBackground = true };
                button.Click += forms[i].Value;
                this.Controls.Add(button);
            }
        }
    }

    /// <summary>The Device Manager area while no device is connected: how to connect one.</summary>
    public class WelcomePage : GUserControl
    {
        public WelcomePage()
        {
            this.BackColor = Color.White;
            this.Controls.Add(new GLabel
            {
                Text = ML.GetText("INF_ConnectDevice", "Connect your iPhone, iPad, iPod or Android device to this computer with a USB cable."),
                Font = new Font(FontFamily.GenericSansSerif, 12f),
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter
            });
        }
    }
}
