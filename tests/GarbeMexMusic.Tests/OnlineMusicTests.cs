using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml;
using NewTunesGo.OnlineMusic;
using Newtonsoft.Json.Linq;
using StandIn.Web;
using Xunit;

// The online music jobs against the in-process web stand-in, with the download folder and the
// iTunes library in a temp folder.
public class OnlineMusicFixture : IDisposable
{
    public readonly string Root = Path.Combine(Path.GetTempPath(), "gmx-online-" + Guid.NewGuid().ToString("N"));
    public readonly StandInServer Server;

    public OnlineMusicFixture()
    {
        Directory.CreateDirectory(Root);
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "catalogue")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        // The test project's App.config gives this port as the program's own sites.
        Server = new StandInServer(Path.Combine(dir, "stubs", "catalogue"), Path.Combine(Root, "web"), 28765);
        Server.Start();
        WebRequest.DefaultWebProxy = new WebProxy(Server.BaseUrl);
        ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) => true;
        Environment.SetEnvironmentVariable("GARBEMEX_ITUNES_LIBRARY", Path.Combine(Root, "iTunes"));
        AppServices.a = AppStartup.AppSettings = new AppServices(Path.Combine(Root, "Settings.ini"), 1, "key", "test");
        AppServices.Settings.WriteValue("Download", "SavePath", Path.Combine(Root, "Downloads"));
    }

    public string SavePath
    {
        get { return AppServices.a.e().SavePath; }
    }

    public static void RunToEnd(DownloadTask task)
    {
        ManualResetEvent done = new ManualResetEvent(false);
        string error = null;
        task.Completed += (sender, e) => { error = e.j(); done.Set(); };
        task.StartTask();
        Assert.True(done.WaitOne(60000), "the download did not end");
        Assert.True(task.DownloadStatus == DownloadStatusType.SuccessComplete, task.DownloadStatus + " " + error);
    }

    public static string[] PlaylistNames(string name)
    {
        var itunes = new iTunesLib.iTunesAppClass();
        var playlist = itunes.LibrarySource.Playlists.Cast<iTunesLib.IITPlaylist>().First(p => p.Name == name);
        return playlist.Tracks.Cast<iTunesLib.IITTrack>().Select(t => t.Name).ToArray();
    }

    public void Dispose()
    {
        Server.Stop();
        try
        {
            Directory.Delete(Root, true);
        }
        catch (IOException)
        {
        }
    }
}

public class OnlineMusicTests : IClassFixture<OnlineMusicFixture>
{
    private readonly OnlineMusicFixture web;

    public OnlineMusicTests(OnlineMusicFixture web)
    {
        this.web = web;
    }

    // A video link downloads as MP3 into the download folder and joins "Downloaded".
    [Fact]
    public void ALinkDownloadsIntoTheDownloadFolderAndTheDownloadedPlaylist()
    {
        DownloadTask task = new DownloadTask("https://www.youtube.com/watch?v=v0000001003", null, "Mozilla/5.0", string.Empty, string.Empty);

        OnlineMusicFixture.RunToEnd(task);

        Assert.Equal(DownloadStatusType.SuccessComplete, task.DownloadStatus);
        Assert.Equal(web.SavePath, Path.GetDirectoryName(task.DownloadFileName));
        Assert.Equal(".mp3", Path.GetExtension(task.DownloadFileName));
        using (TagLib.File file = TagLib.File.Create(task.DownloadFileName))
        {
            Assert.Equal("The Lanterns - Night Train", file.Tag.Title);
        }
        Assert.Contains("The Lanterns - Night Train", OnlineMusicFixture.PlaylistNames("Downloaded"));
    }

    // A Discover Music row, named by its link at first, takes its download's name once
    // the link is looked up.
    [Fact]
    public void ADiscoverMusicRowTakesItsDownloadsName()
    {
        string link = "https://www.youtube.com/watch?v=v0000001005";
        var task = new ZALRELIN.UI.Download.DownloadTaskItem(link, link, "Mozilla/5.0", string.Empty, string.Empty);
        using (var row = new NewTunesGo.DiscoverMusic.OnlineResourcesItem(task))
        {
            Assert.NotEqual(IntPtr.Zero, row.Handle);
            TaskManager.Instance.GetTasks().AddItem(task);
            task.Start();
            Assert.True(Pump(() => row.TaskName == "Miro Sato - Blue Hour"));
        }
    }

    // A link to the media itself, given no name, is named for the file it points at,
    // and the file keeps its own title.
    [Fact]
    public void AMediaLinkTakesTheNameOfItsFileAndKeepsItsTitle()
    {
        DownloadTask task = new DownloadTask(web.Server.BaseUrl + "media/1002.mp3", null, "Mozilla/5.0", string.Empty, string.Empty);

        OnlineMusicFixture.RunToEnd(task);

        Assert.Equal(Path.Combine(web.SavePath, "1002.mp3"), task.DownloadFileName);
        using (TagLib.File file = TagLib.File.Create(task.DownloadFileName))
        {
            Assert.Equal("Paper Boats", file.Tag.Title);
        }
    }

    // At exit Mono aborts a running download's background thread, here held in a web
    // request that the abort ends with a WebException; the download ends without reporting a
    // failure (its row would wait on the ended UI thread and hold the exit), and lets no exception
    // but the abort out of its thread (the program would end as a crash). The task's own thread
    // body runs on a thread of the test's, which sees what leaves it.
    [Fact]
    public void ADownloadAbortedAtExitReportsNoFailure()
    {
        System.Net.Sockets.TcpListener silent = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        DownloadTask task = new DownloadTask("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/song.mp3", null, "Mozilla/5.0", string.Empty, string.Empty);
        ThreadStart run = (ThreadStart)typeof(DownloadTask).GetMethod("Run", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).CreateDelegate(typeof(ThreadStart), task);
        bool completed = false;
        Exception escaped = null;
        task.Completed += delegate { completed = true; };
        Thread worker = new Thread(() => { try { run(); } catch (Exception e) { escaped = e; } }) { IsBackground = true };
        worker.Start();
        System.Net.Sockets.TcpClient held = silent.AcceptTcpClient();

        worker.Abort();

        Assert.True(worker.Join(10000));
        Assert.False(completed);
        Assert.True(escaped == null || escaped is ThreadAbortException, escaped?.ToString());
        held.Close();
        silent.Stop();
    }

    // The unfinished tasks are saved, come back at the next start, and resume to the end.
    [Fact]
    public void UnfinishedTasksAreKeptAcrossARestartAndResume()
    {
        string saved = Path.Combine(web.Root, "Tasks.xml");
        DownloadTask waiting = new DownloadTask("https://www.youtube.com/watch?v=v0000001005", "Blue Hour", 360, "Mozilla/5.0", string.Empty, string.Empty, null);
        // Other tests of this class may have left finished downloads in the list.
        TaskManager2.gclass70_0.GetTasks().Clear();
        TaskManager2.gclass70_0.GetTasks().Add(waiting);
        TaskManager2.gclass70_0.SaveToXml(saved);
        TaskManager2.gclass70_0.GetTasks().Clear();

        Assert.True(TaskManager2.gclass70_0.LoadFromXml(saved));
        DownloadTask back = TaskManager2.gclass70_0.GetTasks().Single();
        Assert.Equal(waiting.PageUrl, back.PageUrl);
        Assert.Equal(DownloadStatusType.Wait, back.DownloadStatus);
        OnlineMusicFixture.RunToEnd(back);

        Assert.Equal(DownloadStatusType.SuccessComplete, back.DownloadStatus);
        Assert.Equal(".mp4", Path.GetExtension(back.DownloadFileName));
        Assert.True(File.Exists(back.DownloadFileName));
        TaskManager2.gclass70_0.GetTasks().Clear();
    }

    // A download resumed while the worker that its pause stopped has not ended yet (held
    // past the pause's 3 s wait, as a slow link holds it in a read) goes on to the end.
    [Fact]
    public void ADownloadResumedBeforeItsPausedWorkerEndsGoesOnToTheEnd()
    {
        DownloadTask task = new DownloadTask(web.Server.BaseUrl + "media/1003.mp3", "Night Train resumed", "Mozilla/5.0", string.Empty, string.Empty);
        ManualResetEvent held = new ManualResetEvent(false);
        ManualResetEvent release = new ManualResetEvent(false);
        ManualResetEvent done = new ManualResetEvent(false);
        // The first block's progress report holds the worker until the download is resumed.
        task.ProgressChanged += (sender, e) => { held.Set(); release.WaitOne(); };
        task.Completed += (sender, e) => done.Set();
        task.StartTask();
        Assert.True(held.WaitOne(30000), "the download did not start");

        task.method_41(true);
        task.DownloadStatus = DownloadStatusType.Wait;
        task.StartTask();
        release.Set();

        Assert.True(done.WaitOne(30000), "the resumed download did not end");
        Assert.Equal(DownloadStatusType.SuccessComplete, task.DownloadStatus);
    }

    // Delete All with "Delete original file as well" ticked deletes a finished download's file.
    [Fact]
    public void DeleteAllWithTheFilesDeletesAFinishedDownloadsFile()
    {
        DownloadTask task = new DownloadTask(web.Server.BaseUrl + "media/1004.mp3", "Slow River deleted", "Mozilla/5.0", string.Empty, string.Empty);
        OnlineMusicFixture.RunToEnd(task);
        using (NewTunesGo.TunesGoForm main = new NewTunesGo.TunesGoForm())
        {
            TaskManager2.gclass70_0.GetTasks().Clear();
            TaskManager2.gclass70_0.GetTasks().Add(task);
            main.taskManagePage.ReloadTaskPage();
            // The task list's Delete All, confirmed with its box ticked.
            DownLoadTaskPage.GetInstance().ExecuteTaskAction(2, true);
            DateTime end = DateTime.Now.AddSeconds(30);
            while (TaskManager2.gclass70_0.GetTasks().Count > 0 && DateTime.Now < end)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        Assert.Empty(TaskManager2.gclass70_0.GetTasks());
        Assert.False(File.Exists(task.DownloadFileName));
    }

    // A download that fails is no longer counted on the Tasks button.
    [Fact]
    public void AFailedDownloadLeavesTheTasksCount()
    {
        DownloadTask task = new DownloadTask("http://127.0.0.1:1/missing.mp3", "Missing", "Mozilla/5.0", string.Empty, string.Empty);
        using (NewTunesGo.TunesGoForm main = new NewTunesGo.TunesGoForm())
        {
            TaskManager2.gclass70_0.GetTasks().Clear();
            TaskManager2.gclass70_0.GetTasks().Add(task);
            main.taskManagePage.ReloadTaskPage();
            DownLoadTaskPage.GetInstance().StartNextDownloads();
            System.Windows.Forms.Control tasks = (System.Windows.Forms.Control)typeof(NewTunesGo.TunesGoForm).GetField("btnTasks", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(main);
            Assert.Equal("Tasks (1)", tasks.Text);

            Assert.True(Pump(() => task.DownloadStatus == DownloadStatusType.DownloadFaild && tasks.Text == "Tasks"), task.DownloadStatus + " " + tasks.Text);
            TaskManager2.gclass70_0.GetTasks().Clear();
        }
    }

    // A click on the main window closes the Tasks list and the device picker, as their loss of the
    // focus and of the activation does where the windowing system raises them.
    [Fact]
    public void AClickOnTheMainWindowClosesTheTasksListAndTheDevicePicker()
    {
        TestLibrary.DropDisposedPlayer();
        using (NewTunesGo.TunesGoForm main = new NewTunesGo.TunesGoForm())
        {
            main.Show();
            main.ShowDownloadTasks();
            NewTunesGo.DeviceManagerUI.DeviceTooltip.SelectDeviceForm.Instance.Show();
            var post = typeof(System.Windows.Forms.Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Single(m => m.Name == "PostMessage" && m.GetParameters().Length == 4);
            post.Invoke(null, new object[] { main.Handle, 0x201, IntPtr.Zero, IntPtr.Zero });

            Assert.True(Pump(() => !main.taskManagePage.Visible && !NewTunesGo.DeviceManagerUI.DeviceTooltip.SelectDeviceForm.Instance.Visible));
        }
    }

    // Starting a new download writes no restart record; resuming a paused one writes it,
    // with its link.
    [Fact]
    public void OnlyAResumedDownloadWritesARestartRecordWithItsLink()
    {
        Environment.SetEnvironmentVariable("GARBEMEX_DATA_DIR", Path.Combine(web.Root, "usage"));
        CollectUploader.Init("com.syromex.tunesgo", 2323, "1.0");
        // Busy, a row leaves its completion alone (it has no main window here).
        bool busy = AppUtil.IsBusy;
        AppUtil.IsBusy = true;
        MediaDownLoadTaskItem[] rows = new[] { "v0000001005", "v0000001006" }.Select(id => new MediaDownLoadTaskItem(new DownloadTask("https://www.youtube.com/watch?v=" + id, null, "Mozilla/5.0", string.Empty, string.Empty))).ToArray();
        // The second row is paused while it waits (its button), the first is new.
        rows[1].StopTask(true);

        foreach (MediaDownLoadTaskItem row in rows)
        {
            row.RestartTask();
            row.StopTask(true);
        }
        AppUtil.IsBusy = busy;
        Environment.SetEnvironmentVariable("GARBEMEX_DATA_DIR", null);

        JObject restart = File.ReadAllLines(Path.Combine(web.Root, "usage", "usage-records.jsonl")).Select(JObject.Parse).Single(r => (string)r["action"] == "Download_Restart");
        Assert.Equal("https://www.youtube.com/watch?v=v0000001006", (string)restart["data"]["Values"]["DownloadURL"]);
    }

    // Pausing a download that still waits leaves the count of running downloads as it was.
    [Fact]
    public void PausingAWaitingDownloadLeavesTheRunningCount()
    {
        var count = typeof(TaskManager2).GetField("activeDownloadCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        object before = count.GetValue(null);
        count.SetValue(null, 1);
        try
        {
            using (var row = new MediaDownLoadTaskItem(new DownloadTask("https://www.youtube.com/watch?v=v0000001005", null, "Mozilla/5.0", string.Empty, string.Empty)))
            {
                row.StopTask(true);
            }
            Assert.Equal(1, count.GetValue(null));
        }
        finally
        {
            count.SetValue(null, before);
        }
    }

    // A keyword search gives the matching videos, with their watch links.
    [Fact]
    public void ASearchGivesTheMatchingVideos()
    {
        var search = new NewTunesGo.MediaPlay.YoutubeSearchTask("Lanterns");
        TaskManager.Instance.GetTasks().AddItem(search);
        search.Start();

        Assert.True(search.WaitForCompletion(30000));
        Assert.Equal(new[] { "The Lanterns - Night Train", "The Lanterns - Slow River" }, search.MediaTracks.Select(m => m.Title).OrderBy(t => t).ToArray());
        Assert.All(search.MediaTracks, m => Assert.StartsWith("https://www.youtube.com/watch?v=", m.Attributes[0].Value));
    }

    // Words typed in Get Music's search box and Search show the matching videos.
    [Fact]
    public void GetMusicsSearchBoxShowsTheKeywordsResults()
    {
        using (var getMusic = new NewTunesGo.NewNavigate.GetMusicNavigateControl())
        {
            Assert.NotEqual(IntPtr.Zero, getMusic.Handle);
            YoutubeSearchBox box = getMusic.Controls.Find("txtKeyWord", true).OfType<YoutubeSearchBox>().Single();
            box.Controls.OfType<WUL.Ctrls.GTextBox>().Single().Text = "Lanterns";
            ((WUL.Ctrls.GButton)getMusic.Controls.Find("btnSearch", true).Single()).PerformClick();

            YoutubeSearchResultPage results = Descendants(getMusic).OfType<YoutubeSearchResultPage>().Single();
            // The rows' covers arrive on the page's thread too: the page is left once they are shown.
            DateTime end = DateTime.Now.AddSeconds(30);
            while ((results.Results.Count == 0 || Descendants(results).OfType<YoutubeSearchListItem>().Any(row => row.CoverImage == null)) && DateTime.Now < end)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.Equal(new[] { "The Lanterns - Night Train", "The Lanterns - Slow River" }, results.Results.Select(m => m.Title).OrderBy(t => t).ToArray());
            // The list ends at the foot of the page, wherever Get Music is sized.
            getMusic.Size = new System.Drawing.Size(1000, 600);
            Assert.Equal(results.ClientSize.Height, Descendants(results).OfType<WUL.Ctrls.GPhotoView>().Single().Bottom);
        }
    }

    // A second search shows its results. Get Music not yet sized lays the first results out one pixel wide with
    // both scroll bars showing; the second search's clearing of that list made each later layout of it fail.
    [Fact]
    public void ASecondSearchShowsItsResults()
    {
        using (var getMusic = new NewTunesGo.NewNavigate.GetMusicNavigateControl())
        {
            Assert.NotEqual(IntPtr.Zero, getMusic.Handle);
            var box = getMusic.Controls.Find("txtKeyWord", true).OfType<YoutubeSearchBox>().Single().Controls.OfType<WUL.Ctrls.GTextBox>().Single();
            var search = (WUL.Ctrls.GButton)getMusic.Controls.Find("btnSearch", true).Single();
            box.Text = "e";
            search.PerformClick();
            YoutubeSearchResultPage results = Descendants(getMusic).OfType<YoutubeSearchResultPage>().Single();
            Pump(() => results.Results.Count != 0);
            box.Text = "Lanterns";
            search.PerformClick();
            Pump(() => results.Results.Count == 2);

            Assert.Equal(2, Descendants(results).OfType<YoutubeSearchListItem>().Count());
        }
    }

    // Search with the box empty leaves the start page, and the results page, as they were.
    [Fact]
    public void AnEmptySearchLeavesTheResultsAsTheyWere()
    {
        using (var getMusic = new NewTunesGo.NewNavigate.GetMusicNavigateControl())
        {
            Assert.NotEqual(IntPtr.Zero, getMusic.Handle);
            var box = getMusic.Controls.Find("txtKeyWord", true).OfType<YoutubeSearchBox>().Single().Controls.OfType<WUL.Ctrls.GTextBox>().Single();
            var search = (WUL.Ctrls.GButton)getMusic.Controls.Find("btnSearch", true).Single();
            var pages = Descendants(getMusic).OfType<OnlineMusicPagesNavigateControl>().Single();
            Action2 start = pages.ActivePageType;
            search.PerformClick();
            Assert.Equal(start, pages.ActivePageType);
            box.Text = "Lanterns";
            search.PerformClick();
            YoutubeSearchResultPage results = Descendants(getMusic).OfType<YoutubeSearchResultPage>().Single();
            Pump(() => results.Results.Count != 0);
            box.Text = "";
            search.PerformClick();
            Assert.Equal(2, results.Results.Count);
        }
    }

    // The Playlists and download pages share the bar; each page's answers, come while
    // the other is shown, set its own Home, Back and Forward, which the bar shows with that page.
    [Fact]
    public void AfterPlaylistsTheDownloadPagesHomeBackAndForwardAreItsOwn()
    {
        using (var getMusic = new NewTunesGo.NewNavigate.GetMusicNavigateControl())
        {
            Assert.NotEqual(IntPtr.Zero, getMusic.Handle);
            getMusic.Controls.Find("txtKeyWord", true).OfType<YoutubeSearchBox>().Single().Controls.OfType<WUL.Ctrls.GTextBox>().Single().Text = "Lanterns";
            ((WUL.Ctrls.GButton)getMusic.Controls.Find("btnSearch", true).Single()).PerformClick();
            getMusic.CurGetMusicPageType = NewTunesGo.NewNavigate.GetMusicPageType.DiscoverPlaylistPage;
            var bar = Descendants(getMusic).OfType<NavigateBarControl>().Single();
            Func<bool[]> state = () => new[] { bar.CanGoHome, bar.CanGoBack, bar.CanGoForward };
            Assert.True(Pump(() => Descendants(getMusic).OfType<YoutubeSearchResultPage>().Single().Results.Count != 0 && !bar.CanGoHome));
            Assert.Equal(new[] { false, false, false }, state());
            getMusic.CurGetMusicPageType = NewTunesGo.NewNavigate.GetMusicPageType.DownloadPage;
            Descendants(getMusic).OfType<NewTunesGo.DiscoverPlaylists.DiscoverPlaylistMainPage>().Single().UpdateNavigationState();
            Assert.Equal(new[] { true, false, true }, state());
        }
    }

    // A letter typed while the search box's suggestions show still reaches the box (the
    // letter is posted to the box as the windowing system delivers it, through the window's loop).
    [Fact]
    public void ALetterTypedWhileTheSuggestionsShowReachesTheBox()
    {
        using (var form = new System.Windows.Forms.Form())
        using (var getMusic = new NewTunesGo.NewNavigate.GetMusicNavigateControl())
        {
            form.Controls.Add(getMusic);
            var text = getMusic.Controls.Find("txtKeyWord", true).OfType<YoutubeSearchBox>().Single().Controls.OfType<WUL.Ctrls.GTextBox>().Single().Controls.OfType<System.Windows.Forms.TextBox>().Single();
            var post = typeof(System.Windows.Forms.Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Single(m => m.Name == "PostMessage" && m.GetParameters().Length == 4);
            var steps = new Queue<Action>(new Action[] { () => { text.Focus(); text.AppendText("Lan"); }, () => post.Invoke(null, new object[] { text.Handle, 0x102, (IntPtr)'t', IntPtr.Zero }), form.Close });
            var timer = new System.Windows.Forms.Timer { Interval = 2000, Enabled = true };
            timer.Tick += delegate { steps.Dequeue()(); };
            form.ShowDialog();
            timer.Dispose();
            Assert.Equal("Lant", text.Text);
        }
    }

    // Down with the last suggestion highlighted keeps it highlighted, in both search boxes.
    [Fact]
    public void DownOnTheLastSuggestionStaysOnIt()
    {
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        using (var form = new System.Windows.Forms.Form())
        {
            form.Show();
            foreach (WUL.Ctrls.GUserControl box in new WUL.Ctrls.GUserControl[] { new YoutubeSearchBox(), new YoutubeSearchBox2() })
            {
                form.Controls.Add(box);
                var list = (WUL.Ctrls.GListBox)box.GetType().GetField("suggestionList", flags).GetValue(box);
                list.Items.AddRange(new object[] { "Blue Hour", "Blue Hour live" });
                ((System.Windows.Forms.ToolStripDropDown)box.GetType().GetField(box is YoutubeSearchBox ? "suggestionPopup" : "popup", flags).GetValue(box)).Show(box.PointToScreen(System.Drawing.Point.Empty));
                var keyDown = box.GetType().GetMethod("txtKeyWord_KeyDown", flags);
                // Down three times: to the first suggestion, to the last, and on past it.
                for (int i = 0; i < 3; i++)
                {
                    keyDown.Invoke(box, new object[] { null, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Down) });
                }
                Assert.Equal(1, list.SelectedIndex);
            }
        }
    }

    // A link that is no link is told in a box that shows its whole text, on one line, and its whole button.
    [Fact]
    public void TheWrongLinkMessageShowsItsTextOnOneLineAndItsWholeButton()
    {
        using (var page = new SearchAndWebsiteManagePage { SearchKeyWord = "abc" })
        {
            MessageForm box = null;
            System.Drawing.Rectangle client = System.Drawing.Rectangle.Empty;
            var timer = new System.Windows.Forms.Timer { Interval = 300, Enabled = true };
            timer.Tick += delegate
            {
                box = System.Windows.Forms.Application.OpenForms.OfType<MessageForm>().FirstOrDefault();
                if (box != null)
                {
                    client = box.ClientRectangle;
                    timer.Stop();
                    box.btnOK.PerformClick();
                }
            };
            typeof(SearchAndWebsiteManagePage).GetMethod("DownloadButton_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(page, new object[] { null, null });
            timer.Dispose();
            Assert.Equal("please enter a right url!", box.labMessage.Text);
            Assert.True(client.Contains(box.btnOK.Bounds), box.btnOK.Bounds + " in " + client);
            Assert.True(System.Windows.Forms.TextRenderer.MeasureText(box.labMessage.Text, box.labMessage.Font).Width <= box.labMessage.Width, box.labMessage.Bounds.ToString());
            // The icon, sized to its image, leaves the text's start in view.
            Assert.True(box.imgIcon.Right <= box.labMessage.Left, box.imgIcon.Bounds + " over " + box.labMessage.Bounds);
        }
    }

    private static IEnumerable<System.Windows.Forms.Control> Descendants(System.Windows.Forms.Control control)
    {
        return control.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
    }

    // The site tiles are kept; a site's tile picture and title come from its page.
    [Fact]
    public void SiteTilesAreKeptAndASiteGivesItsPicture()
    {
        List<Website> sites = WebsiteRepository.smethod_0();
        Assert.Equal(7, sites.Count);
        string picture = ThumbnailService.smethod_1("http://music.example/", 130, 80, out string title);
        sites[5] = new Website("http://music.example/", title) { ThumbnailFilePath = picture };
        WebsiteRepository.smethod_2(sites);

        Website kept = WebsiteRepository.smethod_0()[5];
        Assert.Equal("music.example", kept.Name);
        Assert.Equal("http://music.example/", kept.Url);
        using (var image = System.Drawing.Image.FromFile(kept.ThumbnailFilePath))
        {
            Assert.Equal(130, image.Width);
        }
        File.Delete(WebsiteRepository.FilePath);
    }

    // A Spotify playlist's tracks load, each finds its video, and downloads into the
    // library playlist of the list's name.
    [Fact]
    public void ASpotifyPlaylistDownloadsIntoAPlaylistOfItsName()
    {
        List<SpotifyTrack> tracks = new List<SpotifyTrack>();
        TrackLoadTask load = new TrackLoadTask("https://open.spotify.com/playlist/2002");
        load.TrackLoaded = track => tracks.Add((SpotifyTrack)track);
        Assert.True(load.c(30000));
        Assert.Equal(new[] { "Blue Hour", "Paper Boats", "Hello Again" }, tracks.Select(t => t.string_0).ToArray());

        SpotifyTrack first = tracks[0];
        first.string_6 = Marshal.PtrToStringAnsi(MusicSearchApi.SearchMusic(first.string_0, first.string_2, "3"));
        DownloadTask task = new DownloadTask(first, first.string_6, first.string_5);
        OnlineMusicFixture.RunToEnd(task);

        Assert.Equal(DownloadStatusType.SuccessComplete, task.DownloadStatus);
        Assert.Contains("Blue Hour", OnlineMusicFixture.PlaylistNames("Quiet Evening"));
    }

    // A Spotify or site playlist whose window is set to MP4 downloads the songs' videos.
    [Theory]
    [InlineData("https://open.spotify.com/playlist/2001", DownloadPlaylistFrom.FromSpotify, "Road Trip")]
    [InlineData("2002", DownloadPlaylistFrom.FromTunesGo, "Quiet Evening")]
    public void APlaylistSetToMp4DownloadsVideos(string list, DownloadPlaylistFrom from, string name)
    {
        int before = LicenseStore.GetRemainingCount("DownMp3FromYoutube");
        LicenseStore.SetRemainingCount("DownMp3FromYoutube", 5);
        // The trial prompt is answered with Continue trial.
        var trial = new System.Windows.Forms.Timer { Interval = 300 };
        trial.Tick += (sender, e) => System.Windows.Forms.Application.OpenForms.OfType<NewTunesGo.Register.RegisterForm>().ToList().ForEach(f => Descendants(f).OfType<System.Windows.Forms.Button>().Single(b => b.Text == "Continue trial").PerformClick());
        try
        {
            using (NewTunesGo.TunesGoForm main = new NewTunesGo.TunesGoForm())
            using (var form = new NewTunesGo.DiscoverPlaylists.DownloadPlaylistForm(list, from, true, false))
            {
                // The main window as the start keeps it (the queued songs fly to it).
                AppStartup.MainForm = main;
                TaskManager2.gclass70_0.GetTasks().Clear();
                form.Show();
                System.Windows.Forms.Control download = form.Controls.Find("btnDownload", true).Single();
                Assert.True(Pump(() => download.Enabled && form.Text == name), "the playlist did not load");
                trial.Start();
                ((System.Windows.Forms.IButtonControl)download).PerformClick();
                List<DownloadTask> tasks = TaskManager2.gclass70_0.GetTasks().ToList();
                // Songs the library already holds are left unticked.
                Assert.NotEmpty(tasks);
                Assert.True(Pump(() => tasks.All(t => t.DownloadStatus == DownloadStatusType.SuccessComplete)), "the downloads did not end");
                Assert.All(tasks, t => Assert.Equal(".mp4", Path.GetExtension(t.DownloadFileName)));
                TaskManager2.gclass70_0.GetTasks().Clear();
            }
        }
        finally
        {
            AppStartup.MainForm = null;
            trial.Dispose();
            LicenseStore.SetRemainingCount("DownMp3FromYoutube", before);
        }
    }

    // The select-all box shows over the list's header and ticks or unticks every row; the
    // loading panel lies over the list.
    [Fact]
    public void ThePlaylistsSelectAllBoxShowsOverTheListAndTicksEveryRow()
    {
        using (var form = new NewTunesGo.DiscoverPlaylists.DownloadPlaylistForm("https://open.spotify.com/playlist/2001", DownloadPlaylistFrom.FromSpotify, true, true))
        {
            System.Windows.Forms.Control list = form.Controls["lvTracks"], loading = form.Controls["pnlBk"];
            var all = (WUL.Ctrls.GCheckBox)form.Controls["chkSelect"];
            Assert.True(form.Controls.GetChildIndex(loading) < form.Controls.GetChildIndex(list), "the loading panel lies under the list");
            form.Show();
            Assert.True(Pump(() => !loading.Visible && form.Text == "Road Trip"), "the playlist did not load");
            // The shown control on top at each corner of the box is the box.
            foreach (var corner in new[] { all.Location, new System.Drawing.Point(all.Right - 1, all.Bottom - 1) })
            {
                Assert.Same(all, form.Controls.Cast<System.Windows.Forms.Control>().First(c => c.Visible && c.Bounds.Contains(corner)));
            }
            var rows = ((WUL.Ctrls.GCustomListView)list).Items.Cast<WUL.Ctrls.GCustomListViewItem>().Select(row => (NewTunesGo.Controls.CheckBoxCustomListViewSubItem)row.SubItems[0]).ToList();
            Assert.NotEmpty(rows);
            foreach (bool ticked in new[] { !all.Checked, all.Checked })
            {
                all.Checked = ticked;
                Assert.All(rows, row => Assert.Equal(ticked, row.Checked));
            }
        }
    }

    internal static bool Pump(Func<bool> done)
    {
        DateTime end = DateTime.Now.AddSeconds(60);
        while (!done() && DateTime.Now < end)
        {
            System.Windows.Forms.Application.DoEvents();
            Thread.Sleep(50);
        }
        return done();
    }

    // A protected track's replacement is found by the search the presenter runs (title,
    // then artist), handed to the download list as the list view's download button does, and
    // downloads into the library's "DRM Music-Free" playlist.
    [Fact]
    public void AProtectedTrackIsReplacedFromTheSearch()
    {
        ItunesTrack protectedTrack = new ItunesTrack();
        protectedTrack.SetTitle("Slow River");
        protectedTrack.SetFormat("The Lanterns");
        List<MediaItem> found = MediaSearchService.smethod_0().SearchPage(System.Web.HttpUtility.UrlEncode(protectedTrack.GetTitle()) + ' ' + protectedTrack.GetFormat(), "", 1, 1);
        DownLoadTaskPage page = new DownLoadTaskPage();
        // Busy, the page skips its fly-to-list animation (a dialog over the main window).
        bool busy = AppUtil.IsBusy;
        AppUtil.IsBusy = true;

        Assert.True(page.AddSourcedDownloads(new Dictionary<ItunesTrack, string> { { protectedTrack, found[0].Attributes[0].Value } }, true, MediaConstants.DrmMusicFreeLabel, false));
        DownloadTask task = TaskManager2.gclass70_0.GetTasks().Last();
        DateTime end = DateTime.Now.AddSeconds(60);
        while (task.DownloadStatus < DownloadStatusType.SuccessComplete && DateTime.Now < end)
        {
            System.Windows.Forms.Application.DoEvents();
            Thread.Sleep(100);
        }
        AppUtil.IsBusy = busy;

        Assert.Single(page.AllTaskItem);
        Assert.Equal(DownloadStatusType.SuccessComplete, task.DownloadStatus);
        Assert.Contains("Slow River", OnlineMusicFixture.PlaylistNames(MediaConstants.DrmMusicFreeLabel));
    }

    // The quota: with the DownMp3FromYoutube count used up, a link download is refused (the buy
    // prompt, cancelled) and no task is added.
    [Fact]
    public void ADownloadPastTheTrialCountAddsNoTask()
    {
        int total, before;
        RegistrationManager.GetLimits("DownMp3FromYoutube", out total, out before);
        var closer = new System.Windows.Forms.Timer { Interval = 300 };
        closer.Tick += (sender, e) => System.Windows.Forms.Application.OpenForms.OfType<NewTunesGo.Register.RegisterForm>().ToList().ForEach(f => f.Close());
        try
        {
            LicenseStore.SetRemainingCount("DownMp3FromYoutube", 0);
            DownLoadTaskPage page = new DownLoadTaskPage();
            int tasks = TaskManager2.gclass70_0.GetTasks().Count;
            closer.Start();

            Assert.False(page.AddDownloadWithOptions("https://www.youtube.com/watch?v=v0000001001", "https://www.youtube.com/watch?v=v0000001001", "", true));
            Assert.Equal(tasks, TaskManager2.gclass70_0.GetTasks().Count);
            Assert.Empty(page.AllTaskItem);
        }
        finally
        {
            closer.Dispose();
            LicenseStore.SetRemainingCount("DownMp3FromYoutube", before);
        }
    }
}
