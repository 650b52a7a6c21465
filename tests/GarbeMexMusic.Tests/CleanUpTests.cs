using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using NewTunesGo.iTunesLibraryManager.Views;
using StandIn.Web;
using Xunit;
using ZALRELIN.Common;
using ZALRELIN.UI.Main;

/// <summary>
/// The clean-up jobs on a library made for each test in a temp folder: a tagged track with a
/// cover, an untagged "Clara Fenn - Paper Boats.mp3", a tagged track without a cover, two
/// identical copies of one song and a track whose file is gone; the web stand-in runs in-process.
/// </summary>
public class CleanUpTests : IDisposable
{
    private readonly string root = Path.Combine(Path.GetTempPath(), "gmx-cleanup-" + Guid.NewGuid().ToString("N"));
    private readonly StandInServer server;
    private readonly Dictionary<string, string> files = new Dictionary<string, string>();

    public CleanUpTests()
    {
        TestLibrary.Install(root);
        server = StandInWeb.Start();
        WebRequest.DefaultWebProxy = new WebProxy(server.BaseUrl);
        ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) => true;
        Add("Night Train", "Night Train", "The Lanterns", "Long Way Home", true);
        Add("Clara Fenn - Paper Boats", null, null, null, false);
        Add("Blue Hour", "Blue Hour", "Miro Sato", "City Lights", false);
        Add("Slow River", "Slow River", "The Lanterns", "Long Way Home", false);
        File.Copy(Path.Combine(root, "in", "Slow River.mp3"), Path.Combine(root, "in", "Slow River copy.mp3"));
        files["Slow River copy"] = LibraryService.GetLibrary().GetAt(ITunesHelper.AddTrackFromFile(Path.Combine(root, "in", "Slow River copy.mp3"))).GetDescription();
        Add("Gone Song", "Gone Song", "Nobody", "Lost", false);
        File.Delete(files["Gone Song"]);
    }

    public void Dispose()
    {
        server.Stop();
        // The loader keeps the library file's path once found; later test classes use libraries of their own.
        typeof(ItunesLibraryLoader).GetField("itunesXMLPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>A three-second tone (tagged when a title is given) added to the library.</summary>
    private void Add(string name, string title, string artist, string album, bool cover)
    {
        string dir = Path.Combine(root, "in");
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, name + ".mp3");
        string tags = title == null ? "" : $" -metadata title=\"{title}\" -metadata artist=\"{artist}\" -metadata album=\"{album}\"";
        Process.Start(new ProcessStartInfo("ffmpeg", $"-v error -y -f lavfi -i sine=frequency=440:duration=3{tags} \"{path}\"") { UseShellExecute = false }).WaitForExit();
        if (cover)
        {
            using (TagLib.File file = TagLib.File.Create(path))
            {
                MemoryStream jpeg = new MemoryStream();
                using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(64, 64))
                {
                    image.Save(jpeg, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                file.Tag.Pictures = new TagLib.IPicture[] { new TagLib.Picture(new TagLib.ByteVector(jpeg.ToArray())) { MimeType = "image/jpeg" } };
                file.Save();
            }
        }
        files[name] = LibraryService.GetLibrary().GetAt(ITunesHelper.AddTrackFromFile(path)).GetDescription();
    }

    private static void WaitFor(Func<bool> done, int seconds = 60)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!done())
        {
            Assert.True(DateTime.Now < end, "timed out");
            Application.DoEvents();
            Thread.Sleep(50);
        }
    }

    private static List<string> LibraryNames()
    {
        ItunesLibraryLoader loader = new ItunesLibraryLoader();
        loader.ParseTracksAndPlaylists(null);
        return loader.GetMediaItems().Values.Select(m => m.MediaName).ToList();
    }

    [Fact]
    public void FixSongInfoWritesTheFoundTagsIntoTheFileAndTheLibrary()
    {
        ITunesFixMediaInfoController controller = new ITunesFixMediaInfoController(new Control());
        // The rows report back through their view's thread, as in the window: make the view's handle here.
        Assert.NotEqual(IntPtr.Zero, controller.GetFixMediaInfoView().Handle);
        bool scanned = false, fixedAll = false;
        controller.AddScanDoneHandler((s, e) => scanned = true);
        controller.AddTaskDoneHandler((s, e) => fixedAll = true);
        controller.Scan();
        WaitFor(() => scanned);

        controller.Reset();
        WaitFor(() => fixedAll);

        using (TagLib.File file = TagLib.File.Create(files["Clara Fenn - Paper Boats"]))
        {
            Assert.Equal("Clara Fenn", file.Tag.FirstPerformer);
            Assert.Equal("Harbour Songs", file.Tag.Album);
            Assert.Equal("Pop", file.Tag.FirstGenre);
            Assert.Equal(2016u, file.Tag.Year);
        }
        ItunesLibraryLoader loader = new ItunesLibraryLoader();
        loader.ParseTracksAndPlaylists(null);
        Assert.Contains(loader.GetMediaItems().Values, m => m.Artist == "Clara Fenn" && m.Album == "Harbour Songs");
    }

    [Fact]
    public void ATrackUntickedWithItsBoxIsLeftOutOfTheFix()
    {
        ITunesFixMediaInfoController controller = new ITunesFixMediaInfoController(new Control());
        Control view = controller.GetFixMediaInfoView();
        Assert.NotEqual(IntPtr.Zero, view.Handle);
        bool scanned = false;
        controller.AddScanDoneHandler((s, e) => scanned = true);
        controller.Scan();
        WaitFor(() => scanned);
        FixMediaInfoTrackView row = null;
        WaitFor(() => (row = Descendants(view).OfType<FixMediaInfoTrackView>().FirstOrDefault(r => r.Track.Tags.Composer == "Blue Hour")) != null);

        // A click on the row's check box as the mouse gives it: down, click, up.
        Control box = row.Controls.Find("cbSelect", true)[0];
        foreach (string step in new[] { "OnMouseDown", "OnClick", "OnMouseUp" })
        {
            object args = step == "OnClick" ? EventArgs.Empty : new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
            typeof(Control).GetMethod(step, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(box, new[] { args });
        }

        Assert.False(row.Track.IsEnabled);
        Assert.False(((WUL.Ctrls.GCheckBox)box).Checked);
    }

    [Fact]
    public void IdentifyEndsOnceTheLookupsAreAnsweredTogetherAndEachRowShowsItsOwnSong()
    {
        ITunesFixMediaInfoController controller = new ITunesFixMediaInfoController(new Control());
        Control view = controller.GetFixMediaInfoView();
        Assert.NotEqual(IntPtr.Zero, view.Handle);
        bool scanned = false, done = false;
        controller.AddScanDoneHandler((s, e) => scanned = true);
        controller.AddTaskDoneHandler((s, e) => done = true);
        controller.Scan();
        WaitFor(() => scanned);
        List<FixMediaInfoTrackView> rows = null;
        WaitFor(() => (rows = Descendants(view).OfType<FixMediaInfoTrackView>().ToList()).Count == 5);
        rows.Single(r => r.Track.Tags.Composer == "Clara Fenn - Paper Boats").Track.IsEnabled = false;
        // Each lookup logs that it is answered just before it signals its wait: the log holds the
        // four there until all are answered, so they come back together, as in a session's first
        // Identify.
        AnsweredTogether together = new AnsweredTogether(4);
        Trace.UseGlobalLock = false;
        Trace.Listeners.Add(together);
        try
        {
            Descendants(view).OfType<WUL.Ctrls.GButton>().Single(b => b.Text == "Identify").PerformClick();
            WaitFor(() => together.All.IsSet);
            // A lookup that waits out the service's 30-second timeout is too late.
            WaitFor(() => done, 15);
        }
        finally
        {
            Trace.Listeners.Remove(together);
            Trace.UseGlobalLock = true;
        }

        Dictionary<string, string> albums = new Dictionary<string, string> { ["Night Train"] = "Long Way Home", ["Slow River"] = "Long Way Home", ["Blue Hour"] = "City Lights" };
        Assert.All(rows.Where(r => r.Track.IsEnabled), r => Assert.Equal(albums[r.Track.Tags.Composer], r.Track.Tags.Title));
    }

    /// <summary>Holds each lookup at its "answered" log line until the given number are answered.</summary>
    private sealed class AnsweredTogether : TraceListener
    {
        public readonly CountdownEvent All;

        public AnsweredTogether(int count)
        {
            All = new CountdownEvent(count);
        }

        public override bool IsThreadSafe => true;

        public override void Write(string message)
        {
        }

        public override void WriteLine(string message)
        {
            if (message.EndsWith("MusicIdFileComplete") && !All.IsSet)
            {
                All.Signal();
                All.Wait(60000);
            }
        }
    }

    private static IEnumerable<Control> Descendants(Control parent)
    {
        foreach (Control child in parent.Controls)
        {
            yield return child;
            foreach (Control grandChild in Descendants(child))
            {
                yield return grandChild;
            }
        }
    }

    [Fact]
    public void FixArtworkFindsACoverOnlineAndSavesItIntoTheFile()
    {
        MissingCoverView view = new MissingCoverView();
        Assert.NotEqual(IntPtr.Zero, view.Handle);
        ArtworkFixPage page = new ArtworkFixPage(new ArtworkTrackSource(), view);
        bool scanned = false, found = false, saved = false;
        page.Subscribe<string>("ScanDone", (s, e) => scanned = true);
        page.Subscribe<string>("QueryArtworkDone", (s, e) => found = true);
        page.Subscribe<string>("TaskDone", (s, e) => saved = true);
        page.OnBusyChanged(true);
        WaitFor(() => scanned);

        view.Publish("RequestFixArtwork", "");
        WaitFor(() => found);
        view.Publish("RequestSaveArtwork", "");
        WaitFor(() => saved);

        using (TagLib.File file = TagLib.File.Create(files["Blue Hour"]))
        {
            Assert.Single(file.Tag.Pictures);
            Assert.True(file.Tag.Pictures[0].Data.Count > 100);
        }
        // The tab's close cross then takes the finished searches out of the task list.
        Thread close = new Thread(DefaultArtworkSource.CancelAllTasks) { IsBackground = true };
        close.Start();
        Assert.True(close.Join(10000));
        Assert.Equal(0, DefaultArtworkSource.CountAllTasks());
    }

    [Fact]
    public void NetEaseAnswersTheArtworkSearchsSongQuery()
    {
        ArtworkQueryTask task = new ArtworkQueryTask("The Lanterns", string.Empty, "Slow River", string.Empty, 0);

        string answer = task.PostRequest("http://music.163.com/api/search/pc/", System.Text.Encoding.UTF8.GetBytes("s=Slow River&offset=0&limit=50&type=1"), 10000);

        Assert.Contains("picUrl", answer);
    }

    [Fact]
    public void RemoveDuplicatesTakesTheSecondCopyOutOfTheLibrary()
    {
        ITunesLibraryPresenter presenter = new ITunesLibraryPresenter(new TrackGroupIndex(), new DuplicateTrackView());
        bool scanned = false, cleaned = false;
        presenter.Subscribe<string>("ScanDone", (s, e) => scanned = true);
        presenter.Subscribe<string>("TaskDone", (s, e) => cleaned = true);
        presenter.SetColumnVisibility(true, false, false, false);
        presenter.OnBusyChanged(true);
        WaitFor(() => scanned);

        presenter.GetView().Publish("RequestCleanDuplicate", "");
        WaitFor(() => cleaned);

        Assert.Single(LibraryNames(), n => n == "Slow River");
        Assert.Contains("Night Train", LibraryNames());
    }

    [Fact]
    public void TheCopiesChosenForDeletionShowTicked()
    {
        DuplicateTrackView view = new DuplicateTrackView();
        Assert.NotEqual(IntPtr.Zero, view.Handle);
        ITunesLibraryPresenter presenter = new ITunesLibraryPresenter(new TrackGroupIndex(), view);
        bool scanned = false;
        presenter.Subscribe<string>("ScanDone", (s, e) => scanned = true);
        presenter.SetColumnVisibility(true, false, false, false);
        presenter.OnBusyChanged(true);
        WaitFor(() => scanned);

        List<iTunesResourcesListItem> rows = null;
        WaitFor(() => (rows = Descendants(view).OfType<iTunesResourcesListItem>().ToList()).Count > 0);
        Assert.Single(rows, r => r.Selected);
        Assert.All(rows, r => Assert.Equal(r.Selected, r.Checked));
    }

    [Fact]
    public void RemoveMissingTracksTakesTheDeadTrackOutOfTheLibraryAfterAClickOnItsRow()
    {
        MissingTrackPage page = new MissingTrackPage(new AppleMusicModel(), new MissingTrackListView());
        bool scanned = false, cleaned = false;
        page.Subscribe<string>("ScanDone", (s, e) => scanned = true);
        page.Subscribe<string>("TaskDone", (s, e) => cleaned = true);
        page.OnBusyChanged(true);
        WaitFor(() => scanned);
        iTunesResourcesListItem row = null;
        WaitFor(() => (row = Descendants(page.GetView()).OfType<iTunesResourcesListItem>().FirstOrDefault()) != null);
        row.Owner.SelectedItem = row;
        // Its right-click menu opens, offering the library's playlists.
        Playlist2 kept = new Playlist2();
        kept.method_1("Kept List");
        LibraryService.AddPlaylistToLibrary(kept);
        ITunesResourcesListView list = Descendants(page.GetView()).OfType<ITunesResourcesListView>().Single();
        ContextMenuStrip menu = (ContextMenuStrip)typeof(ITunesResourcesListView).GetField("contextMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(list);
        menu.Show(list, System.Drawing.Point.Empty);
        Assert.Contains(menu.Items.OfType<ToolStripMenuItem>().SelectMany(i => i.DropDownItems.Cast<ToolStripItem>()), i => i.Text == "Kept List");
        menu.Close();

        page.GetView().Publish("DeleteAllMissingTrack", "");
        WaitFor(() => cleaned);

        string xml = File.ReadAllText(Path.Combine(root, "iTunes", "iTunes Library.xml"));
        Assert.DoesNotContain("Gone Song", xml);
        Assert.Contains("Blue Hour", LibraryNames());
    }

    [Fact]
    public void OneKeyOrganizeScansAllFourAndCountsWhatNeedsFixing()
    {
        OnekeyOrganizeWorkPage work = new OnekeyOrganizeWorkPage();
        Dictionary<LogLevel, int> counts = new Dictionary<LogLevel, int>();
        HashSet<LogLevel> done = new HashSet<LogLevel>();
        work.TaskTrackCountChanged += (s, level, count) => { lock (counts) counts[level] = count; };
        work.ScanDoneCompeleted += (s, level) => { lock (done) done.Add(level); };
        work.StartAllScans();
        WaitFor(() => done.Count == 4);

        Assert.Equal(5, counts[LogLevel.Level1]);
        Assert.Equal(4, counts[LogLevel.Level2]);
        Assert.Equal(1, counts[LogLevel.Level3]);
        Assert.Equal(1, counts[LogLevel.Level4]);
        work.StopAllTasks();
    }

    [Fact]
    public void TheAppleMusicWindowListsTheProtectedTrackWithItsSearchButtonInView()
    {
        string m4p = Path.Combine(root, "in", "Hello Again.m4p");
        Process.Start(new ProcessStartInfo("ffmpeg", $"-v error -y -f lavfi -i sine=frequency=440:duration=3 -metadata title=\"Hello Again\" -metadata artist=\"Miro Sato\" -f ipod \"{m4p}\"") { UseShellExecute = false }).WaitForExit();
        ITunesHelper.AddTrackFromFile(m4p);
        // A same-named copy without a file (kept in the cloud) is no copy to play instead.
        ItunesTrack cloud = new ItunesTrack();
        cloud.SetTitle("Hello Again");
        cloud.SetFormat("Miro Sato");
        LibraryService.smethod_1().IndexOf(cloud);
        Playlist2 library = LibraryService.GetLibrary().GetRoot();
        var page = new ITunesResourcesMainController(new TrackListModel(library), new iTunesResourcesMainPage(), new PlaylistTreeNode(library, library.GetName(), "", ""));
        bool inView = false;
        List<string> rows = null;
        int ticks = 0;
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
        timer.Tick += (s, e) =>
        {
            Form form = Application.OpenForms.OfType<PopupBoxForm>().FirstOrDefault();
            WUL.Ctrls.GButton search = form == null ? null : Descendants(form).OfType<WUL.Ctrls.GButton>().FirstOrDefault(b => b.Name == "btnStart");
            if (search == null || !search.Visible)
            {
                // A scan that finds nothing shows no button: its window is closed after 30 seconds.
                if (form != null && ++ticks == 150)
                {
                    timer.Stop();
                    form.Close();
                }
                return;
            }
            timer.Stop();
            // The button lies within the window and nothing lies over it.
            Control header = ((Control)search).Parent;
            inView = search.Right <= header.Width && header.GetChildAtPoint(new System.Drawing.Point(search.Left + search.Width / 2, search.Top + search.Height / 2), GetChildAtPointSkip.Invisible) == search;
            rows = Descendants(form).OfType<AppleMusicResourcesListItem>().Select(r => r.Model.GetTitle()).ToList();
            form.Close();
        };
        timer.Start();

        // As the library header's Clean Up > Download Apple Music opens it.
        typeof(ITunesResourcesMainController).GetMethod("OnScanAppleMusic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(page, new object[] { this, new ValueEventArgs<string>("") });

        Assert.True(inView);
        Assert.Equal(new[] { "Hello Again" }, rows);
    }

    [Fact]
    public void AnalysisSortsTheLibraryIntoTheFourKindsOfFix()
    {
        MediaLibraryIndex index = new MediaLibraryIndex();
        CleanUpController controller = new CleanUpController(new CleanUpBasePage(), index);

        controller.StartAnalysis();
        WaitFor(() => index.GetTrackCount() > 0);

        Assert.Equal(6, index.GetTrackCount());
        Assert.Equal(5, index.GetMusicCount());
        Assert.Equal(4, index.GetVideoCount());
        Assert.Equal(new[] { "Gone Song" }, index.GetPodcastItems().Values.Select(m => m.MediaName));
        Assert.Equal(1, index.GetItemFileCount());
    }

    // Rules the jobs rest on.

    [Fact]
    public void UnregisteredOneKeyFixShowsTheRegisterPromptAndIsRefused()
    {
        bool prompted = false;
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
        timer.Tick += (s, e) =>
        {
            Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "RegisterForm");
            if (form != null)
            {
                prompted = true;
                form.Close();
            }
        };
        timer.Start();

        bool allowed = RegistrationManager.ShowRegisterDialog(TrialType.OneKeyFixID3, null);

        timer.Stop();
        Assert.True(prompted);
        Assert.False(allowed);
    }

    [Fact]
    public void AnUnknownSongIsLookedUpUnderTheArtistAndTitleOfItsFileName()
    {
        string reason = string.Empty;

        List<TrackInfo> found = QueryId3Task.Lookup(files["Clara Fenn - Paper Boats"], 5, ref reason);

        Assert.Contains(found, t => t.GetTitle() == "Paper Boats" && t.GetArtist() == "Clara Fenn" && t.GetAlbum() == "Harbour Songs");
        Assert.Empty(QueryId3Task.Lookup(Path.Combine(root, "none.mp3"), 5, ref reason));
        Assert.Equal("File not found", reason);
    }
}
