using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NewTunesGo.NewNavigate;
using NewTunesGo.TaskManagement;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Device;

namespace NewTunesGo
{
    /// <summary>
    /// The main window. A top bar (area title, search, download tasks, recording and new-music
    /// marks, and the Home/Tools/Preferences/Feedback/About buttons) sits over one of two hosts:
    /// TopNavigateControl with its four areas, or PagesNavigateControl with the tool pages. The
    /// command-line page (AppUtil.CurrentPage, AppUtil.CurrentMediaKind) is opened at start.
    /// </summary>
    public class TunesGoForm : GHostForm
    {
        private static TunesGoForm instance;

        /// <summary>The download task list, shown as a drop-down of the Tasks button.</summary>
        public DownloadTaskForm taskManagePage;

        private readonly GPanel topBar = new GPanel { Dock = DockStyle.Top, Height = 44, BackColor = Color.FromArgb(232, 232, 232) };
        private readonly GPageControl mainPages = new GPageControl { Dock = DockStyle.Fill };
        private readonly GLabel lbTitle = new GLabel { AutoSize = true, Location = new Point(12, 12), Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold) };
        private readonly TextBox txtSearch = new TextBox { Bounds = new Rectangle(180, 11, 180, 22), Visible = false };
        private readonly GButton btnTasks = new GButton { Bounds = new Rectangle(370, 8, 100, 28), UseSysBackground = true };
        private readonly GImage imgRecording = new GImage { Bounds = new Rectangle(476, 10, 24, 24), Visible = false };
        private readonly GLabel lbNewMusic = new GLabel { AutoSize = true, Location = new Point(504, 14), ForeColor = Color.FromArgb(83, 204, 23), Visible = false };
        private readonly TopNavigateControl topNavigate;
        private readonly PagesNavigateControl pagesNavigate;
        private TopPagesType curTopPage;

        public TunesGoForm()
        {
            instance = this;
            this.Text = Application.ProductName;
            this.Icon = this.GetAppIcon();
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(DpiScaler.Scale(1000), DpiScaler.Scale(700));
            this.MinimumSize = new Size(800, 560);
            this.BuildTopBar();
            this.Controls.Add(this.mainPages);
            this.Controls.Add(this.topBar);
            // The download list kept from the last run comes back before its page is built.
            TaskManager2.gclass70_0.LoadFromXml(DownloadTasksFile);
            this.taskManagePage = new DownloadTaskForm();
            this.taskManagePage.ReloadTaskPage();
            this.topNavigate = new TopNavigateControl(this.taskManagePage);
            this.pagesNavigate = new PagesNavigateControl(this.topBar);
            string[] areas = { "BtnGetMusic", "INF_GetMusic", "Get Music", "BtnMusicLib", "INF_MusicLibrary", "Music Library", "btnDeviceMgr", "INF_DeviceManager", "Device Manager", "BtnToolBoxs", "INF_Toolbox", "Toolbox" };
            for (int i = 0; i < areas.Length; i += 3)
            {
                Control[] found = this.topNavigate.Controls.Find(areas[i], false);
                if (found.Length > 0)
                {
                    found[0].Text = ML.GetText(areas[i + 1], areas[i + 2]);
                }
            }
            this.mainPages.Pages.Add(this.topNavigate);
            this.mainPages.Pages.Add(this.pagesNavigate);
            this.mainPages.PageChanged += delegate { this.method_41(); this.ShowSearchOfArea(); };
            // A tool page brought up from another (a tile of the Main page, Back) takes its own title too.
            ((GPageControl)this.pagesNavigate.Controls.Find("NavigatePages", false)[0]).PageChanged += delegate
            {
                if (this.mainPages.ActivePage == this.pagesNavigate)
                {
                    this.lbTitle.Text = PageTitle(this.pagesNavigate.ActivePageType);
                }
            };
            this.ShowStartPage();
        }

        /// <summary>The file that keeps the download list between runs.</summary>
        public static string DownloadTasksFile
        {
            get { return System.IO.Path.Combine(AppPaths.b(), "DownloadTasks.xml"); }
        }

        /// <summary>On close the unfinished downloads are kept for the next start.</summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            TaskManager2.gclass70_0.SaveToXml(DownloadTasksFile);
            base.OnFormClosed(e);
        }

        public static TunesGoForm Instance
        {
            get { return instance; }
        }

        /// <summary>The host now shown: the four areas or the tool pages.</summary>
        public GControl ActiveHost
        {
            get { return this.mainPages.ActivePage; }
        }

        public PagesNavigateControl PagesNavigate
        {
            get { return this.pagesNavigate; }
        }

        private void BuildTopBar()
        {
            this.txtSearch.TextChanged += delegate { TopNavigateControl.Instance?.ApplySearchText(this.txtSearch.Text); };
            this.btnTasks.Click += delegate { this.ShowDownloadTasks(); };
            this.lbNewMusic.Text = ML.GetText("INF_NewMusic", "New music in the library");
            this.topBar.Controls.AddRange(new Control[] { this.lbTitle, this.txtSearch, this.btnTasks, this.imgRecording, this.lbNewMusic });
            this.method_47(0);
            var buttons = new KeyValuePair<string, EventHandler>[]
            {
                new KeyValuePair<string, EventHandler>(ML.GetText("INF_Home", "Home"), delegate { this.ShowTopNavigation(); }),
                new KeyValuePair<string, EventHandler>(ML.GetText("INF_Tools", "Tools"), delegate { this.ShowPage(PageType.MainNavigatePage); }),
                new KeyValuePair<string, EventHandler>(ML.GetText("INF_Preferences", "Preferences"), delegate { this.ShowPage(PageType.PreferencesPage); }),
                new KeyValuePair<string, EventHandler>(ML.GetText("INF_Feedback", "Feedback"), delegate { this.ShowPage(PageType.FeedBackPage); }),
                new KeyValuePair<string, EventHandler>(ML.GetText("INF_About", "About"), delegate { this.ShowPage(PageType.AboutPage); })
            };
            for (int i = buttons.Length - 1; i >= 0; i--)
            {
                var button = new GButton { Text = buttons[i].Key, Dock = DockStyle.Right, Width = TextRenderer.MeasureText(buttons[i].Key, Control.DefaultFont).Width + 16, UseSysBackground = true };
                button.Click += buttons[i].Value;
                this.topBar.Controls.Add(button);
            }
        }

        /// <summary>
        /// Opens the page the command line named: a tool page, a playlist link, or one of the four
        /// areas (download, record, library; the language's default area when none is named).
        /// </summary>
        private void ShowStartPage()
        {
            List<string> args = new List<string>(Environment.GetCommandLineArgs());
            switch (AppUtil.CurrentPage)
            {
                case PageType.MainNavigatePage:
                    if (args.Contains("MainNavigatePage"))
                    {
                        this.ShowPage(PageType.MainNavigatePage);
                        return;
                    }
                    this.ShowTopNavigation();
                    if (AppUtil.CurrentMediaKind == MediaKind.Media0)
                    {
                        this.topNavigate.CurTopPage = TopPagesType.GetMusicPage;
                        GetMusicNavigateControl.Instance.CurGetMusicPageType = GetMusicPageType.DownloadPage;
                    }
                    else if (AppUtil.CurrentMediaKind == MediaKind.Media1)
                    {
                        this.topNavigate.ShowRecordingPage();
                    }
                    else if (args.Contains("iTunesLabraryPage"))
                    {
                        this.topNavigate.CurTopPage = TopPagesType.MusicLibPage;
                    }
                    else
                    {
                        this.topNavigate.ActivateDefaultPage();
                    }
                    break;
                case PageType.DiscoverPlaylistsPage:
                    this.ShowTopNavigation();
                    this.topNavigate.CurTopPage = TopPagesType.GetMusicPage;
                    // The playlist page loads (and builds its address) once the window shows.
                    this.Shown += delegate { GetMusicNavigateControl.Instance.OpenPlaylistLink(AppUtil.WorkingDirectory); };
                    break;
                default:
                    this.ShowPage(AppUtil.CurrentPage);
                    break;
            }
        }

        /// <summary>Shows the four areas (Get Music, Music Library, Device Manager, Toolbox).</summary>
        public void ShowTopNavigation()
        {
            this.mainPages.ActivePage = this.topNavigate;
            this.SetTopPage(this.topNavigate.CurTopPage);
        }

        /// <summary>Shows a tool page; a playlist link page goes to the Get Music area.</summary>
        public void ShowPage(PageType page)
        {
            if (page == PageType.DiscoverPlaylistsPage)
            {
                this.ShowTopNavigation();
                this.topNavigate.CurTopPage = TopPagesType.GetMusicPage;
                GetMusicNavigateControl.Instance.CurGetMusicPageType = GetMusicPageType.DiscoverPlaylistPage;
                return;
            }
            this.mainPages.ActivePage = this.pagesNavigate;
            this.pagesNavigate.ActivePageType = page;
            this.lbTitle.Text = PageTitle(page);
            this.ShowSearchBox(false);
        }

        private static string PageTitle(PageType page)
        {
            return ML.GetText("INF_" + page, page.ToString().Replace("Page", string.Empty));
        }

        /// <summary>The device node of a media category, in the device list of the Device Manager area.</summary>
        public PlaylistTreeNode2 FindDeviceCategoryNode(Device3 sourceDevice, MediaCategoryType category)
        {
            return this.topNavigate.FindMediaNode(sourceDevice, category);
        }

        /// <summary>A download was queued: the task count is updated and the task list shown.</summary>
        public void method_22()
        {
            this.method_47(this.taskManagePage.CurrentTasksCount);
            this.ShowDownloadTasks();
        }

        /// <summary>Whether a newly connected device is listed: devices whose system the framework supports are.</summary>
        public bool method_38(Device3 sourceDevice)
        {
            bool supported = sourceDevice.a().SupportDeviceByProductVersion;
            DataCollectLogger.LogEvent("DeviceConnect", "Supported", supported ? "1" : "0");
            return supported;
        }

        /// <summary>The area shown in the four-area host: its name goes to the title.</summary>
        public void SetTopPage(TopPagesType page)
        {
            this.curTopPage = page;
            string[] names = { ML.GetText("INF_GetMusic", "Get Music"), ML.GetText("INF_MusicLibrary", "Music Library"), ML.GetText("INF_DeviceManager", "Device Manager"), ML.GetText("INF_Toolbox", "Toolbox") };
            // A tool page shown over the areas keeps its own title (a device that comes or goes names its area).
            if (this.mainPages.ActivePage == this.topNavigate)
            {
                this.lbTitle.Text = names[(int)page];
            }
            if (page == TopPagesType.MusicLibPage)
            {
                this.lbNewMusic.Visible = false;
            }
        }

        /// <summary>Shows the search box (library and device pages search).</summary>
        public void ShowSearchBox(bool showSearch)
        {
            this.txtSearch.Visible = showSearch;
            if (!showSearch)
            {
                this.txtSearch.Text = string.Empty;
            }
        }

        /// <summary>The search box shows where its text filters the page shown (TopNavigateControl.ApplySearchText), and on no tool page.</summary>
        public void ShowSearchOfArea()
        {
            this.ShowSearchBox(this.mainPages.ActivePage is TopNavigateControl && this.topNavigate.FiltersSearch);
        }

        /// <summary>Another page came up: drop-downs of the top bar close.</summary>
        public void method_41()
        {
            if (this.taskManagePage != null && this.taskManagePage.Visible)
            {
                this.taskManagePage.Hide();
            }
        }

        /// <summary>Shows a finished download's tracks: the Music Library area opens the downloaded playlist, where they were saved.</summary>
        public void ShowDownloadedTracks(List<int> trackIds)
        {
            this.ShowTopNavigation();
            this.topNavigate.CurTopPage = TopPagesType.MusicLibPage;
            MusicLibraryNavigateControl.Instance.method_25(MediaConstants.DownloadedLabel);
        }

        /// <summary>The number of running downloads, on the Tasks button.</summary>
        public void method_47(int count)
        {
            this.btnTasks.Text = count > 0 ? string.Format(ML.GetText("INF_TasksCount", "Tasks ({0})"), count) : ML.GetText("INF_Tasks", "Tasks");
        }

        /// <summary>Switches the recording animation of the top bar on or off, with the given image.</summary>
        public void SetRecordingAnimation(string imageName, bool on)
        {
            this.imgRecording.SkinName = imageName;
            this.imgRecording.Visible = on;
            this.imgRecording.ToolTip = on ? ML.GetText("INF_Recording", "Recording") : string.Empty;
        }

        /// <summary>A recording was saved to the library: the new-music mark shows until the library is opened.</summary>
        public void method_49(bool show)
        {
            this.lbNewMusic.Visible = show && this.curTopPage != TopPagesType.MusicLibPage;
        }

        /// <summary>A download was saved to the library: the new-music mark shows until the library is opened.</summary>
        public void ShowNewMusicOfDownload(bool show)
        {
            this.method_49(show);
        }

        /// <summary>
        /// Drops the download task list under the Tasks button. Its rows are not built again: each
        /// queued task already has its row, and a second row would report the task twice.
        /// </summary>
        public void ShowDownloadTasks()
        {
            this.taskManagePage.StartPosition = FormStartPosition.Manual;
            this.taskManagePage.Location = this.PointToScreen(new Point(this.btnTasks.Left, this.topBar.Bottom));
            if (!this.taskManagePage.Visible)
            {
                this.taskManagePage.Show(this);
            }
            this.taskManagePage.BringToFront();
        }
    }
}
