using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;
using NewTunesGo;
using NewTunesGo.Register;

public class StartTests
{
    /// <summary>The start's usage records (the Start record with the PC's data, the other players found) reach the uploader's file.</summary>
    [Fact]
    public void StartUsageRecordsReachTheUploaderFile()
    {
        string folder = Path.Combine(Path.GetTempPath(), "gm-usage-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GARBEMEX_DATA_DIR", folder);
        try
        {
            CollectUploader.Init("com.syromex.tunesgo", 2323, "1.0");
            var pcInfo = new PCInfo("Start");
            DataCollectLogger.WriteLog("Start", DataCollectLogger.MakePair("Start_way", "TunesGo"), DataCollectLogger.MakePair("System", pcInfo.SysOS));
            var players = new MediaPlayCollect("OtherPlayer");
            Assert.True(players.LoadData());
            DataCollectLogger.WriteDeviceData("OtherPlayer", players);

            JObject[] records = File.ReadAllLines(Path.Combine(folder, "usage-records.jsonl")).Select(JObject.Parse).ToArray();
            JObject start = records.Single(r => (string)r["action"] == "Start");
            Assert.Equal("Start", (string)start["data"]["Name"]);
            Assert.Equal(pcInfo.SysOS, (string)start["data"]["Values"]["System"]);
            Assert.Equal("TunesGo", (string)start["data"]["Values"]["Start_way"]);
            Assert.Contains(records, r => (string)r["action"] == "OtherPlayer" && r["data"]["Values"]["Players_Found"] != null);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GARBEMEX_DATA_DIR", null);
            Directory.Delete(folder, true);
        }
    }

    private static readonly string StartFolder = Path.Combine(Path.GetTempPath(), "gm-start-" + Guid.NewGuid().ToString("N"));
    private static bool started;
    private static AppServices settings;

    /// <summary>
    /// The start-up steps before the main window, once, with the data folder in a temp folder; the settings are
    /// the start's again, which another test class may have pointed at a file of its own since.
    /// </summary>
    internal static void StartUp()
    {
        if (!started)
        {
            string directory = Environment.CurrentDirectory;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", StartFolder);
            Environment.SetEnvironmentVariable("GARBEMEX_DATA_DIR", StartFolder);
            try
            {
                Assert.True(AppStartup.InitBeforeMainWindow());
                Assert.StartsWith(StartFolder, AppStartup.DataDirectory);
                started = true;
                settings = AppStartup.AppSettings;
            }
            finally
            {
                Environment.CurrentDirectory = directory;
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
                Environment.SetEnvironmentVariable("GARBEMEX_DATA_DIR", null);
            }
        }
        AppServices.a = AppStartup.AppSettings = settings;
    }

    /// <summary>The start-up steps, then the main window built on the page that a page argument names (here AboutPage).</summary>
    [Fact]
    public void MainWindowOpensOnThePageTheArgumentNames()
    {
        StartUp();
        AppUtil.CurrentPage = PageType.AboutPage;
        try
        {
            using (var form = new TunesGoForm())
            {
                Assert.Same(form, TunesGoForm.Instance);
                Assert.Same(form.PagesNavigate, form.ActiveHost);
                Assert.Equal(PageType.AboutPage, form.PagesNavigate.ActivePageType);
                // A device that comes names the Device Manager area, which is not shown: the title stays the page's.
                form.SetTopPage(NewTunesGo.NewNavigate.TopPagesType.DeviceMgrPage);
                Assert.Equal("About", ((Control)typeof(TunesGoForm).GetField("lbTitle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form)).Text);
            }
        }
        finally
        {
            AppUtil.CurrentPage = PageType.MainNavigatePage;
        }
    }

    /// <summary>The start reads the program's language file, so texts the code gives no default read in English, not as their key.</summary>
    [Fact]
    public void TheStartReadsTheEnglishTextsOfKeysWithoutADefault()
    {
        StartUp();
        Assert.Equal("Download", WUL.Localization.ML.GetText("INF_DownloadBtnText"));
    }

    /// <summary>Home shows the four areas, and each area button shows its area's page.</summary>
    [Fact]
    public void TopButtonsShowTheirPages()
    {
        StartUp();
        AppUtil.CurrentPage = PageType.PreferencesPage;
        using (var form = new TunesGoForm())
        {
            AppUtil.CurrentPage = PageType.MainNavigatePage;
            ((IButtonControl)FindByText(form, "Home")).PerformClick();
            Assert.NotSame(form.PagesNavigate, form.ActiveHost);
            var pages = (WUL.Ctrls.GPageControl)form.Controls.Find("pgTopPages", true).Single();
            var areas = new[] { ("BtnMusicLib", typeof(NewTunesGo.NewNavigate.MusicLibraryNavigateControl)), ("btnDeviceMgr", typeof(NewTunesGo.NewNavigate.WelcomePage)), ("BtnToolBoxs", typeof(NewTunesGo.NewNavigate.ToolBoxControl)), ("BtnGetMusic", typeof(NewTunesGo.NewNavigate.GetMusicNavigateControl)) };
            foreach (var (button, page) in areas)
            {
                ((IButtonControl)form.Controls.Find(button, true).Single()).PerformClick();
                Assert.IsType(page, pages.ActivePage);
            }
            // The new-music notice lies beside the header's buttons, over none of them.
            form.ShowNewMusicOfDownload(true);
            var notice = (Control)typeof(TunesGoForm).GetField("lbNewMusic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
            Assert.All(notice.Parent.Controls.OfType<WUL.Ctrls.GButton>().Where(b => b.Dock == DockStyle.Right), b => Assert.False(b.Bounds.IntersectsWith(notice.Bounds), b.Text));
        }
    }

    /// <summary>The library's search box, hidden on a tool page, is back after Home on the library area, and another area empties it with the list's filter.</summary>
    [Fact]
    public void HomeShowsTheLibrarysSearchBoxAgainAfterAToolPageAndAnotherAreaEmptiesItsFilter()
    {
        StartUp();
        TestLibrary.DropDisposedPlayer();
        // The Music Library area was shown before (an earlier test's main window disposed its own).
        typeof(NewTunesGo.NewNavigate.MusicLibraryNavigateControl).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        AppUtil.CurrentPage = PageType.PreferencesPage;
        using (var form = new TunesGoForm())
        {
            AppUtil.CurrentPage = PageType.MainNavigatePage;
            form.Show();
            var search = (Control)typeof(TunesGoForm).GetField("txtSearch", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
            ((IButtonControl)FindByText(form, "Home")).PerformClick();
            ((IButtonControl)form.Controls.Find("BtnMusicLib", true).Single()).PerformClick();
            ((IButtonControl)FindByText(form, "Tools")).PerformClick();
            Assert.False(search.Visible);
            ((IButtonControl)FindByText(form, "Home")).PerformClick();
            Assert.True(search.Visible);
            // Another area and back: the box and the list's filter are both empty.
            var state = (Control)typeof(NewTunesGo.NewNavigate.MusicLibraryNavigateControl).GetField("lbState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(NewTunesGo.NewNavigate.MusicLibraryNavigateControl.Instance);
            search.Text = "Sky";
            Assert.Equal("Search: Sky", state.Text);
            ((IButtonControl)form.Controls.Find("BtnToolBoxs", true).Single()).PerformClick();
            ((IButtonControl)form.Controls.Find("BtnMusicLib", true).Single()).PerformClick();
            Assert.Equal(string.Empty, state.Text);
        }
    }

    /// <summary>Back on a tool page shows the page before under that page's title, not the one left, and a
    /// tile of the Main page shows its page under its own title.</summary>
    [Fact]
    public void BackShowsThePageBeforeUnderItsTitle()
    {
        StartUp();
        AppUtil.CurrentPage = PageType.PreferencesPage;
        using (var form = new TunesGoForm())
        {
            AppUtil.CurrentPage = PageType.MainNavigatePage;
            Control title = form.Controls.OfType<WUL.Ctrls.GPanel>().First(p => p.Dock == DockStyle.Top).Controls.OfType<WUL.Ctrls.GLabel>().First();
            ((IButtonControl)form.PagesNavigate.Controls.Find("btnBack", true).Single()).PerformClick();
            Assert.Equal(PageType.MainNavigatePage, form.PagesNavigate.ActivePageType);
            Assert.Equal("Tools", title.Text);
            ((IButtonControl)FindByText(form.PagesNavigate, "Clean up iTunes")).PerformClick();
            Assert.Equal("Clean up iTunes", title.Text);
        }
    }

    private static Control FindByText(Control parent, string text)
    {
        foreach (Control child in parent.Controls)
        {
            Control found = child.Text == text && child is IButtonControl ? child : FindByText(child, text);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>Preferences writes its fields to the program's settings file, where the settings read them.</summary>
    [Fact]
    public void PreferencesSavesTheSettings()
    {
        StartUp();
        string downloads = Path.Combine(StartFolder, "Elsewhere");
        var page = new NewTunesGo.Preferences.PreferencesPage();
        page.Controls.Find("txtDownloadPath", true).Single().Text = downloads;
        ((CheckBox)page.Controls.Find("chkMp3", true).Single()).Checked = false;
        ((IButtonControl)FindByText(page, "Save")).PerformClick();

        var read = new AppServices(Path.Combine(AppStartup.DataDirectory, Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".ini"), 2323, "key", "test");
        Assert.Equal(downloads, read.e().SavePath);
        Assert.False(read.e().c());
    }

    /// <summary>Uses past the trial count are refused: the count stops at 0 and the feature is closed.</summary>
    [Fact]
    public void TrialCountRefusesUsesPastTheCount()
    {
        const string feature = "DownMp3FromYoutube";
        int total, before;
        RegistrationManager.GetLimits(feature, out total, out before);
        try
        {
            LicenseStore.SetRemainingCount(feature, 2);
            RegistrationManager.ConsumeCount(feature, 5);
            int remaining;
            RegistrationManager.GetLimits(feature, out total, out remaining);
            Assert.Equal(0, remaining);
            Assert.False(RegistrationManager.IsRegistered());
            Assert.False(LicenseGate.CanUseFeature(feature));
        }
        finally
        {
            LicenseStore.SetRemainingCount(feature, before);
        }
    }

    /// <summary>
    /// The register dialog passes the code to the licence checker, which refuses it; the dialog
    /// stays open, and its usage records (register, register failed) reach the uploader's file.
    /// </summary>
    [Fact]
    public void RegisterDialogRefusesAnActivation()
    {
        string folder = Path.Combine(Path.GetTempPath(), "gm-register-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GARBEMEX_DATA_DIR", folder);
        try
        {
            CollectUploader.Init("com.syromex.tunesgo", 2323, "1.0");
            using (var form = new RegisterForm(RegType.None, Anchor.Anchor2, ""))
            {
                form.Email = "user@example.com";
                form.Code = "ABCD-EFGH-1234";
                Assert.False(form.Activate());
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
                Assert.NotEmpty(form.ErrorText);
                Assert.False(RegistrationManager.IsRegistered());
            }
            string file = Path.Combine(folder, "usage-records.jsonl");
            string[] actions = new string[0];
            for (int i = 0; i < 50 && !actions.Contains("Register_RegisterFail"); i++)
            {
                System.Threading.Thread.Sleep(100);
                actions = File.Exists(file) ? File.ReadAllLines(file).Select(l => (string)JObject.Parse(l)["action"]).ToArray() : actions;
            }
            Assert.Contains("Register", actions);
            Assert.Contains("Register_RegisterFail", actions);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GARBEMEX_DATA_DIR", null);
        }
    }
}
