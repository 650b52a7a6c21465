using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using iTunesLib;
using System.Windows.Forms;
using NewTunesGo.CarPlaylistMgr;
using NewTunesGo.CDBurner;
using NewTunesGo.CDBurner.MessageBox;
using Syromex.Burner;
using NewTunesGo.Register;
using StandIn.Web;
using Xunit;
using ZALRELIN.Device;

// The tools of jobs 32 to 35 (record, burn a CD, car playlists, lyrics) on tones made with ffmpeg,
// an iTunes library in a temp folder and the web stand-in.
public class ToolFixture : IDisposable
{
    public readonly string Root = Path.Combine(Path.GetTempPath(), "gmx-tools-" + Guid.NewGuid().ToString("N"));
    public readonly StandInServer Server;

    public ToolFixture()
    {
        Directory.CreateDirectory(Root);
        Server = StandInWeb.Start();
        WebRequest.DefaultWebProxy = new WebProxy(Server.BaseUrl);
        Environment.SetEnvironmentVariable("GARBEMEX_ITUNES_LIBRARY", Path.Combine(Root, "iTunes"));
        AppServices.a = AppStartup.AppSettings = new AppServices(Path.Combine(Root, "Settings.ini"), 1, "key", "test");
        AppStartup.LyricsDirectory = Path.Combine(Root, "Lyrics");
        AppServices.Settings.WriteValue("Record", "OutputPath", Path.Combine(Root, "Recorded"));
        Environment.SetEnvironmentVariable("GARBEMEX_DISC_DIR", Path.Combine(Root, "disc"));
    }

    /// <summary>A tagged tone of the given length, made with ffmpeg.</summary>
    public string Tone(string name, string title, string artist, int seconds)
    {
        string path = Path.Combine(Root, name);
        string args = $"-nostdin -y -loglevel error -f lavfi -i sine=frequency=440:duration={seconds} -metadata title=\"{title}\" -metadata artist=\"{artist}\" \"{path}\"";
        using (Process p = Process.Start(new ProcessStartInfo("ffmpeg", args) { UseShellExecute = false }))
        {
            p.WaitForExit();
        }
        return path;
    }

    public void Dispose()
    {
        WebRequest.DefaultWebProxy = null;
        Server.Stop();
    }
}

public class ToolTests : IClassFixture<ToolFixture>
{
    private readonly ToolFixture fx;

    public ToolTests(ToolFixture fx)
    {
        this.fx = fx;
    }

    [Fact]
    public void ARecordingIsTaggedGivenACoverAndImportedIntoTheRecordedPlaylist()
    {
        Environment.SetEnvironmentVariable("GARBEMEX_RECORD_SOURCE", fx.Tone("Playing.mp3", "Morning Light", "AC/DC", 3));
        Func<ItunesTrack> recorded = () =>
        {
            Playlist2 playlist = LibraryService.GetLibrary().GetPlaylists().FirstOrDefault(p => p.GetName() == "Recorded");
            var item = playlist?.GetMusics().FirstOrDefault();
            return item == null ? null : LibraryService.GetInstance().GetTrackItem(item.Id);
        };
        int before = LicenseStore.GetRemainingCount("DownMp3FromYoutube");
        LicenseStore.SetRemainingCount("DownMp3FromYoutube", 5);
        try
        {
            TestLibrary.DropDisposedPlayer();
            // The recorder hands each finished piece to the main window's thread.
            using (var main = new NewTunesGo.TunesGoForm())
            {
                main.Show();
                Assert.True(RecordController.GetInstance().StartRecording());
                Assert.True(Pump(() => recorded() != null, 90));
                // The saved piece spent one trial use.
                Assert.Equal(4, LicenseStore.GetRemainingCount("DownMp3FromYoutube"));
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GARBEMEX_RECORD_SOURCE", null);
            LicenseStore.SetRemainingCount("DownMp3FromYoutube", before);
        }
        ItunesTrack track = recorded();
        Assert.Equal("Morning Light", track.GetTitle());
        // The artist's slash, not allowed in a file name, is a space in the piece's name.
        Assert.Equal(Path.Combine(fx.Root, "Recorded", "Morning Light-AC DC.mp3"), track.GetDescription());
        using (TagLib.File file = TagLib.File.Create(track.GetDescription()))
        {
            Assert.Equal("AC/DC", file.Tag.FirstPerformer);
            Assert.NotEmpty(file.Tag.Pictures);
        }
    }

    [Fact]
    public void TheSongBeingRecordedIsLookedUpWhileItRecordsForThePagesTitleAndCover()
    {
        // The lookup starts once 20 seconds are recorded; the piece would end at 30.
        Environment.SetEnvironmentVariable("GARBEMEX_RECORD_SOURCE", fx.Tone("Live.mp3", "Blue Hour", "Miro Sato", 30));
        RecordController controller = RecordController.GetInstance();
        string shown = null;
        EventHandler<RecordController.TrackSavedEventArgs> found = (s, e) => shown = controller.IsCapturing && e.Artwork != null ? e.Artist : shown;
        controller.AddTrackProcessed(found);
        try
        {
            Assert.True(controller.StartRecording());
            Assert.True(Pump(() => shown != null, 28));
            Assert.Equal("Blue Hour", shown);
        }
        finally
        {
            controller.FinishRecording(false);
            controller.RemoveTrackProcessed(found);
            Environment.SetEnvironmentVariable("GARBEMEX_RECORD_SOURCE", null);
        }
    }

    [Fact]
    public void BurningWritesTheListsTracksToTheDiscAsCdAudioAndShowsItsProgressOnTheWindowsThread()
    {
        CDBurnMainPage page = CDBurnMainPage.Instance;
        page.AddFiles(new[] { fx.Tone("Burn One.mp3", "Burn One", "A", 2), fx.Tone("Burn Two.m4a", "Burn Two", "A", 2) });
        string disc = Path.Combine(fx.Root, "disc");
        var threads = new HashSet<Thread>();
        using (var form = new BurnProgressForm(new MediaBurnerTaskItem(page.BurnFiles)))
        using (AnswerPrompts())
        {
            form.Controls.Find("labStatus", true)[0].TextChanged += (s, e) => threads.Add(Thread.CurrentThread);
            form.ShowDialog();
        }
        Assert.Equal(new[] { Thread.CurrentThread }, threads);
        Assert.Equal(2, Directory.GetFiles(disc).Length);
        foreach (string wav in Directory.GetFiles(disc, "*.wav"))
        {
            using (TagLib.File file = TagLib.File.Create(wav))
            {
                Assert.Equal(44100, file.Properties.AudioSampleRate);
                Assert.Equal(2, file.Properties.AudioChannels);
            }
        }
    }

    [Fact]
    public void ASongIsTakenOffTheBurnListWithTheRemoveButtonOfItsRow()
    {
        CDBurnMainPage page = CDBurnMainPage.Instance;
        string song = fx.Tone("Burn Three.mp3", "Burn Three", "A", 2);
        using (WUL.Ctrls.GHostForm form = new WUL.Ctrls.GHostForm())
        {
            page.Dock = DockStyle.Fill;
            form.GControls.Add(page);
            form.Show();
            page.AddFiles(new[] { song });
            Application.DoEvents();
            CDBurnItem item = page.Controls.Find("CDBurnItem", true).OfType<CDBurnItem>().Single(i => i.SrcFileName == song);
            Control remove = item.Controls.Find("btnClose", true)[0];
            System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

            // The pointer rests on the row, which shows its remove button, and moves on over the button.
            typeof(Control).GetMethod("OnMouseHover", flags).Invoke(item, new object[] { EventArgs.Empty });
            Cursor.Position = remove.PointToScreen(new System.Drawing.Point(6, 6));
            typeof(Control).GetMethod("WndProc", flags).Invoke(item, new object[] { Message.Create(item.Handle, 0x02A3, IntPtr.Zero, IntPtr.Zero) });
            Assert.True(remove.Visible);
            typeof(Control).GetMethod("OnClick", flags).Invoke(remove, new object[] { EventArgs.Empty });

            Assert.DoesNotContain(song, page.BurnFiles);
            form.GControls.Remove(page);
        }
    }

    [Fact]
    public void CarPlaylistCopiesThePlaylistsTracksIntoTheDriveInTheChosenFormat()
    {
        var pl = (IITUserPlaylist)new iTunesAppClass().CreatePlaylist("Road Songs");
        pl.AddFile(fx.Tone("One.mp3", "One", "Car Band", 2));
        pl.AddFile(fx.Tone("Two.m4a", "Two", "Car Band", 2));
        Playlist2 playlist = LibraryService.GetInstance().GetPlaylists().First(p => p.GetName() == "Road Songs");
        // With only M4A ticked, the MP3 track is converted to M4A for the car.
        var item = new CarPlaylistItem(playlist) { SupportedFormats = new List<string> { ".M4A" } };
        Assert.Equal(2, item.TraksCount);
        string drive = Path.Combine(fx.Root, "usb");
        Directory.CreateDirectory(drive);
        var done = new ManualResetEvent(false);
        ThreadPool.QueueUserWorkItem(_ => item.StartSync(new Device2(drive), (s, e) => done.Set(), null));
        Assert.True(Pump(() => done.WaitOne(0), 60));
        string[] files = Directory.GetFiles(Path.Combine(drive, "Road Songs"));
        Assert.Equal(2, files.Count(f => f.EndsWith(".m4a")));
        Assert.Equal(3, files.Length);
        Assert.Contains(files, f => f.EndsWith("Road Songs.m3u"));
    }

    /// <summary>A car playlist keeps only tracks whose files are still on disk.</summary>
    [Fact]
    public void CarPlaylistLeavesOutTracksWhoseFilesAreGone()
    {
        var pl = (IITUserPlaylist)new iTunesAppClass().CreatePlaylist("Gone Songs");
        pl.AddFile(fx.Tone("Kept.mp3", "Kept", "Car Band", 1));
        pl.AddFile(fx.Tone("Gone.mp3", "Gone", "Car Band", 1));
        Playlist2 playlist = LibraryService.GetInstance().GetPlaylists().First(p => p.GetName() == "Gone Songs");
        File.Delete(playlist.GetMusics().Select(m => LibraryService.GetInstance().GetTrackItem(m.Id).GetDescription()).First(f => f.Contains("Gone")));
        Assert.Equal(1, new CarPlaylistItem(playlist).TraksCount);
    }

    [Fact]
    public void LyricsOfTheTrackThePlayerBarShowsAreFetchedSavedAndShown()
    {
        TestLibrary.DropDisposedPlayer();
        var pl = (IITUserPlaylist)new iTunesAppClass().CreatePlaylist("Lyric Songs");
        pl.AddFile(fx.Tone("Lyric.mp3", "Morning Light", "Clara Fenn", 4));
        Playlist2 playlist = LibraryService.GetLibrary().GetPlaylists().First(p => p.GetName() == "Lyric Songs");
        var page = new ITunesResourcesMainController(new TrackListModel(playlist), new NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesMainPage(), new PlaylistTreeNode(playlist, playlist.GetName(), "", ""));
        // The list, as it loads, queues its first track in the player bar; nothing has played.
        ((ITunesResourceListController)typeof(ITunesResourcesMainController).GetField("listController", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(page)).CompleteLoad(null, null);
        string path = NewTunesGo.LyricShow.ShowLyricForm.LyricPath("Morning Light", "Clara Fenn");
        AudioPlayControl.GetInstance().Controls.OfType<Button>().Single(b => b.Text == "Lyrics").PerformClick();
        Assert.True(Pump(() => File.Exists(path), 60));
        NewTunesGo.LyricShow.ShowLyricForm.HideInstance();
        Assert.StartsWith(AppStartup.LyricsDirectory, path);
        Assert.Contains("Morning light on the water", File.ReadAllText(path));
    }

    /// <summary>
    /// Runs the message loop until the condition holds or the seconds pass, answering the prompts
    /// as a user does: "Continue trial" on the trial prompt, OK on the burn result, others closed.
    /// </summary>
    private static bool Pump(Func<bool> done, int seconds)
    {
        using (AnswerPrompts())
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }
        return done();
    }

    private static IDisposable AnswerPrompts()
    {
        var answer = new System.Windows.Forms.Timer { Interval = 300 };
        answer.Tick += delegate
        {
            // The burn's progress window closes itself once the burn has ended.
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !(f is BurnProgressForm)).ToList())
            {
                // The clipboard watch's link prompt (the test display's clipboard is not empty) is closed.
                form.DialogResult = form is RegisterForm || form is BurnSuccessForm ? DialogResult.OK : DialogResult.Cancel;
            }
        };
        answer.Start();
        return answer;
    }
}
