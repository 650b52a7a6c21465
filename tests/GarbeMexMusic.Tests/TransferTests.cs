using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NewTunesGo.DeviceManagerUI;
using NewTunesGo.Register;
using NewTunesGo.SyncToDevice;
using Microsoft.Win32;
using Xunit;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.UI.DeviceResources.Medias.CopyToTunes;

/// <summary>
/// The transfer jobs between a temporary library, a temporary PC folder and temporary device
/// folders. The register prompt that every trial use shows is answered "continue trial", as a
/// user does; the trial count is set before each test and put back after it.
/// </summary>
public class TransferTests : IDisposable
{
    private readonly string root = Path.Combine(Path.GetTempPath(), "gmx-transfer-" + Guid.NewGuid().ToString("N"));
    private readonly int trialLeft = LicenseStore.GetRemainingCount("DropFilesToAndroid");
    private readonly Timer prompt = new Timer { Interval = 200 };

    static TransferTests()
    {
        if (AppServices.a == null)
        {
            // The program's settings, as the start sets them (the conversion settings are read from them).
            AppServices.a = new AppServices(Path.Combine(Path.GetTempPath(), "gmx-transfer-settings.ini"), 1, "key", "test");
        }
        // A library of their own, with the iTunes stand-in installed as the README says.
        string lib = Path.Combine(Path.GetTempPath(), "gmx-transfer-lib-" + Guid.NewGuid().ToString("N"));
        TestLibrary.Install(lib);
    }

    public TransferTests()
    {
        Directory.CreateDirectory(root);
        Environment.SetEnvironmentVariable("GARBEMEX_DEVICE_ROOT", Path.Combine(root, "devices"));
        LicenseStore.SetRemainingCount("DropFilesToAndroid", 10);
        prompt.Tick += (s, e) =>
        {
            foreach (RegisterForm form in Application.OpenForms.OfType<RegisterForm>().ToList())
            {
                form.DialogResult = DialogResult.OK;
            }
            // The operation dialog of a finished task is closed with its OK button.
            foreach (var form in Application.OpenForms.OfType<ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia.MediaOperationForm>().ToList())
            {
                if (((IAsyncResult)form.Task).IsCompleted)
                {
                    form.Close();
                }
            }
        };
        prompt.Start();
    }

    public void Dispose()
    {
        // The loader keeps the library file's path once found; later test classes use libraries of their own.
        typeof(ItunesLibraryLoader).GetField("itunesXMLPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        prompt.Dispose();
        hosts.ForEach(f => f.Dispose());
        LicenseStore.SetRemainingCount("DropFilesToAndroid", trialLeft);
        Environment.SetEnvironmentVariable("GARBEMEX_DEVICE_ROOT", null);
        try
        {
            Directory.Delete(root, true);
        }
        catch (IOException)
        {
        }
    }

    [Fact]
    public void RebuildCopiesTheDevicesMediaTheLibraryLacksIntoItWithTheirPlaylist()
    {
        Device3 phone = MakeDevice("OnePlus", "Android", Tone("Rebuild One", "mp3"), Tone("Rebuild Two", "m4a"));
        // The playlist lists the songs in the other order than the device's music list.
        string[] order = phone.n().n().Reverse().Select(m => Path.GetFileName(m.bn())).ToArray();
        File.WriteAllLines(Path.Combine(root, "devices", "OnePlus", "Playlists", "Fav.m3u"), new[] { "#EXTM3U" }.Concat(order.Select(f => "Music/" + f)));
        // A second playlist holds them in the device's order.
        File.WriteAllLines(Path.Combine(root, "devices", "OnePlus", "Playlists", "Mix.m3u"), new[] { "#EXTM3U" }.Concat(order.Reverse().Select(f => "Music/" + f)));
        // As the Toolbox's button does, with no device chosen yet on the Device Manager tab.
        AppUtil.CurrentDevice = null;
        NewTunesGo.PagesNavigateControl pages = Host(new NewTunesGo.PagesNavigateControl(new WUL.Ctrls.GPanel()));
        pages.ActivePageType = PageType.RebuildiTunesPage;
        Find<Button>(pages, "Start").PerformClick();
        MatchCopyControl matchCopy = Find<MatchCopyControl>(pages, string.Empty);
        Assert.Same(phone, AppUtil.CurrentDevice);

        Find<Button>(matchCopy, "Start").PerformClick();

        List<ItunesMediaItem> added = null;
        Pump(() => matchCopy.IsCanClose() && (added = ITunesHelper.GetAllMedia().Where(m => m.MediaName.StartsWith("Rebuild")).ToList()).Count == 2);
        // Each media counts once, whatever the number of its playlists.
        Pump(() => Find<Label>(matchCopy, "Done: 2 of 2 media copied or matched.") != null);
        Assert.NotNull(Find<Label>(matchCopy, "Done: 2 of 2 media copied or matched."));
        Assert.All(added, m => Assert.StartsWith(ITunesLibraryHelper.MediaFolder(), m.LocationPath));
        Assert.All(added, m => Assert.Equal("Tester", m.Artist));
        Assert.Equal(order.Select(Path.GetFileNameWithoutExtension), ITunesHelper.GetAllPlaylists().Single(p => p.PlayListName == "Fav").TrackIDs.Select(id => added.Single(m => m.TrackID == id).MediaName));
        Assert.Equal(order.Reverse().Select(Path.GetFileNameWithoutExtension), ITunesHelper.GetAllPlaylists().Single(p => p.PlayListName == "Mix").TrackIDs.Select(id => added.Single(m => m.TrackID == id).MediaName));
        // Rebuilt again with the library playlist's first track moved after a track its device playlist
        // lacks, the device's tracks are put back in its order and that track keeps its place.
        ((iTunesLib.IITUserPlaylist)new iTunesLib.iTunesAppClass().LibrarySource.Playlists.Cast<iTunesLib.IITPlaylist>().Single(p => p.Name == "Mix")).AddFile(Tone("Kept Song", "mp3"));
        Playlist2 library = LibraryService.smethod_1().ListAll().Single(p => p.method_0() == "Mix");
        int moved = library.method_18()[0].Id;
        library.Remove(moved);
        library.Add(moved);
        LibraryService.smethod_10(library);
        Find<Button>(matchCopy, "Start").PerformClick();
        string[] mix = order.Reverse().Select(Path.GetFileNameWithoutExtension).ToArray();
        mix = new[] { mix[0], "Kept Song", mix[1] };
        Func<IEnumerable<string>> names = () => ITunesHelper.GetAllPlaylists().Single(p => p.PlayListName == "Mix").TrackIDs.Select(id => ITunesHelper.GetAllMedia().Single(m => m.TrackID == id).MediaName);
        Pump(() => matchCopy.IsCanClose() && names().SequenceEqual(mix) && Find<Label>(matchCopy, "Done: 2 of 2 media copied or matched.") != null);
        Assert.Equal(mix, names());

        // Close goes back to the first step.
        Find<Button>(matchCopy, "Close").PerformClick();
        Pump(() => !matchCopy.Visible && Find<Button>(pages, "Start").Visible);

        // With the device gone (the device list then clears the current one), Start goes to the device page.
        Directory.Delete(Path.Combine(root, "devices", "OnePlus"), true);
        Pump(() => DeviceManager.d().g() == 0);
        AppUtil.CurrentDevice = null;
        Find<Button>(pages, "Start").PerformClick();
        Assert.Equal(PageType.DeviceNavigatePage, pages.ActivePageType);
    }

    [Fact]
    public void RebuildPutsTheDevicesVideoUnderMoviesAndNotUnderMusic()
    {
        Device3 phone = MakeDevice("Razr", "Android", Tone("Rebuild Clip", "mp4"));
        List<int> movies = ITunesHelper.GetAllPlaylists().Single(p => p.PlayListName == "Movies").TrackIDs.ToList();
        MatchCopyControl matchCopy = Host(new MatchCopyControl());
        matchCopy.RefreshDeviceAppInfo(phone);

        Find<Button>(matchCopy, "Start").PerformClick();

        Pump(() => matchCopy.IsCanClose() && Find<Label>(matchCopy, "Done: 1 of 1 media copied or matched.") != null);
        int clip = Assert.Single(ITunesHelper.GetAllPlaylists().Single(p => p.PlayListName == "Movies").TrackIDs.Except(movies));
        Assert.DoesNotContain(clip, ITunesHelper.GetAllPlaylists().Single(p => p.PlayListName == "Music").TrackIDs);
    }

    [Fact]
    public void RebuildWithTheTrialRunningOutMidwayCountsOnlyTheMediaCopiedAndTheLibraryPageShowsItsPlaylist()
    {
        LicenseStore.SetRemainingCount("DropFilesToAndroid", 1);
        Device3 phone = MakeDevice("Pixel", "Android", Tone("Trial One", "mp3"), Tone("Trial Two", "mp3"));
        File.WriteAllText(Path.Combine(root, "devices", "Pixel", "Playlists", "Trial Fav.m3u"), "#EXTM3U\nMusic/Trial One.mp3\nMusic/Trial Two.mp3\n");
        // The Music Library area was shown before (an earlier test's main window disposed its own).
        typeof(NewTunesGo.NewNavigate.MusicLibraryNavigateControl).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        NewTunesGo.NewNavigate.MusicLibraryNavigateControl library = Host(NewTunesGo.NewNavigate.MusicLibraryNavigateControl.Instance);
        library.method_2();
        MatchCopyControl matchCopy = Host(new MatchCopyControl());
        matchCopy.RefreshDeviceAppInfo(phone);

        Find<Button>(matchCopy, "Start").PerformClick();

        Pump(() => matchCopy.IsCanClose() && Find<Label>(matchCopy, "Done: 1 of 2 media copied or matched.") != null);
        Assert.NotNull(Find<PlaylistTreeNode>(library, "Trial Fav"));
    }

    [Fact]
    public void AnITunesPlaylistSyncedToAnIPhoneIsCopiedAndThePlaylistMadeThereWithItsNamesakesTrackAfterAnEmptyListOfADevicePlaylistsName()
    {
        int mp3 = ITunesHelper.AddTrackFromFile(Tone("Gym Mp3", "mp3"));
        int wav = ITunesHelper.AddTrackFromFile(Tone("Gym Wav", "wav"));
        Playlist2 gym = new Playlist2();
        gym.method_1("Gym");
        LibraryService.AddPlaylistToLibrary(gym);
        LibraryService.AddPlaylistTrack(gym, mp3);
        LibraryService.AddPlaylistTrack(gym, wav);
        // A second list of the same name, with a track of its own.
        Playlist2 namesake = new Playlist2();
        namesake.method_1("Gym");
        LibraryService.AddPlaylistToLibrary(namesake);
        LibraryService.AddPlaylistTrack(namesake, ITunesHelper.AddTrackFromFile(Tone("Gym Namesake", "mp3")));
        LibraryService.smethod_4();
        Directory.CreateDirectory(Path.Combine(root, "devices", "Phone21", "Playlists"));
        File.WriteAllText(Path.Combine(root, "devices", "Phone21", "Playlists", "Stretch.m3u"), "#EXTM3U\n");
        Device3 iphone = MakeDevice("Phone21", "iOS");
        SyncDragFileToDevicePage page = Host(new SyncDragFileToDevicePage(iphone));
        ItunesLibraryLoader loader = new ItunesLibraryLoader();
        loader.ParseTracksAndPlaylists(null);
        // An iTunes list with no items, as the loader reads one, named as the device's playlist.
        List<iTunesPlaylistItem> lists = new List<iTunesPlaylistItem> { new iTunesPlaylistItem { PlayListName = "Stretch", PlaylstType = PlaylistKind.MyPlaylist } };

        page.AddSyncTask(lists.Concat(loader.GetPlaylists().Where(p => p.PlayListName == "Gym")).ToList(), loader, false);

        string music = Path.Combine(root, "devices", "Phone21", "Music");
        string list = Path.Combine(root, "devices", "Phone21", "Playlists", "Gym.m3u");
        // The playlists are made after the files are copied.
        Pump(() => page.IsIdle() && Directory.Exists(music) && Directory.GetFiles(music).Length == 3 && File.Exists(list) && File.ReadAllLines(list).Count(l => l.StartsWith("Music/")) == 3);
        Assert.Equal(new[] { "Gym Mp3.mp3", "Gym Namesake.mp3", "Gym Wav.wav" }, Directory.GetFiles(music).Select(Path.GetFileName).OrderBy(x => x));
        Assert.Equal(3, File.ReadAllLines(list).Count(l => l.StartsWith("Music/")));
    }

    [Fact]
    public void ASyncQueuesATrackOfTwoListsWithoutADevicePlaylistOnceAndOneCancelledAsItReadsTheLibraryStaysCancelled()
    {
        Playlist2 twice = new Playlist2();
        twice.method_1("Twice");
        LibraryService.AddPlaylistToLibrary(twice);
        LibraryService.AddPlaylistTrack(twice, ITunesHelper.AddTrackFromFile(Tone("Twice Listed", "mp3")));
        LibraryService.smethod_4();
        Device3 phone = MakeDevice("PhoneOnce", "Android");
        ItunesLibraryLoader loader = new ItunesLibraryLoader();
        loader.ParseTracksAndPlaylists(null);
        int[] ids = loader.GetPlaylists().Single(p => p.PlayListName == "Twice").TrackIDs;
        // Lists of the kind of the library's Music list, which get no playlist on the device.
        List<iTunesPlaylistItem> lists = new[] { "Music", "Cloud" }.Select(n => new iTunesPlaylistItem { PlayListName = n, PlaylstType = PlaylistKind.CloudPlaylist, TrackIDs = ids }).ToList();

        DeviceSyncSession once = new DeviceSyncSession(lists, phone, loader, false);
        once.StartInitSync();
        Pump(() => once.InitCompleted2);
        Assert.Equal(1, once.TotalFileCount);

        DeviceSyncSession cancelled = new DeviceSyncSession(lists, phone, loader, false);
        cancelled.Cancel();
        cancelled.StartInitSync();
        Pump(() => cancelled.InitCompleted2);
        Assert.Equal(SyncStatusType.Cancel, cancelled.Status);
    }

    [Fact]
    public void WithTwoTrialUsesLeftAnIPhoneSyncOfSixTracksCopiesTwoAndUsesBoth()
    {
        LicenseStore.SetRemainingCount("DropFilesToAndroid", 2);
        Playlist2 six = new Playlist2();
        six.method_1("Six");
        LibraryService.AddPlaylistToLibrary(six);
        // Titles of other lengths, so that no track is taken as one the device already holds.
        foreach (string title in new[] { "S", "Si", "Six", "Sixt", "Sixty", "Sixtys" })
        {
            LibraryService.AddPlaylistTrack(six, ITunesHelper.AddTrackFromFile(Tone(title, "mp3")));
        }
        LibraryService.smethod_4();
        Device3 iphone = MakeDevice("Phone21Trial", "iOS");
        SyncDragFileToDevicePage page = Host(new SyncDragFileToDevicePage(iphone));
        ItunesLibraryLoader loader = new ItunesLibraryLoader();
        loader.ParseTracksAndPlaylists(null);

        page.AddSyncTask(loader.GetPlaylists().Where(p => p.PlayListName == "Six").ToList(), loader, false);

        string phone = Path.Combine(root, "devices", "Phone21Trial");
        // The copies are committed into Music from the session's folder.
        Pump(() => page.IsIdle() && Directory.GetFiles(Path.Combine(phone, "Music")).Length >= 2 && !Directory.Exists(Path.Combine(phone, ".session")));
        Assert.Equal(2, Directory.GetFiles(Path.Combine(phone, "Music")).Length);
        Assert.Equal(0, LicenseStore.GetRemainingCount("DropFilesToAndroid"));
        // The playlist holds the two copied, as on an Android.
        Pump(() => File.Exists(Path.Combine(phone, "Playlists", "Six.m3u")) && File.ReadAllLines(Path.Combine(phone, "Playlists", "Six.m3u")).Count(l => l.StartsWith("Music/")) == 2);

        // With no use left a second sync copies nothing.
        page.AddSyncTask(loader.GetPlaylists().Where(p => p.PlayListName == "Six").ToList(), loader, false);
        Pump(() => page.IsIdle());
        Assert.Equal(2, Directory.GetFiles(phone, "*.mp3", SearchOption.AllDirectories).Length);
    }

    [Fact]
    public void TwoPlaylistsTickedOnTransferITunesToDeviceAreCopiedWithSyncAndBackInViewAndTheTasksViewShowsTheSync()
    {
        // Titles of other lengths: the sync takes a track of a size that the device already holds as held there.
        foreach (string name in new[] { "Ticked A", "Ticked Bee" })
        {
            Playlist2 playlist = new Playlist2();
            playlist.method_1(name);
            LibraryService.AddPlaylistToLibrary(playlist);
            LibraryService.AddPlaylistTrack(playlist, ITunesHelper.AddTrackFromFile(Tone(name + " Song", "mp3")));
        }
        LibraryService.smethod_4();
        AppUtil.CurrentDevice = MakeDevice("Phone21Tick", "iOS");
        NewTunesGo.PagesNavigateControl pages = Host(new NewTunesGo.PagesNavigateControl(new WUL.Ctrls.GPanel()));
        pages.FindForm().ClientSize = new System.Drawing.Size(1000, 656);
        pages.ActivePageType = PageType.DeviceNavigatePage;
        SyncToDevicePage sync = (SyncToDevicePage)pages.Controls.Find("SyncToDevicePage", true).Single();

        // Sync > Import from iTunes.
        ((ContextMenuStrip)typeof(SyncToDevicePage).GetField("importMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(sync)).Items["miAddiTunesMdia"].PerformClick();
        CheckedListBox list = Find<CheckedListBox>(sync, string.Empty);
        Pump(() => list.Items.Count > 0 && list.Parent.Parent.Top == 44);
        list.Items.Cast<object>().Where(p => p.ToString().StartsWith("Tick")).ToList().ForEach(p => list.SetItemChecked(list.Items.IndexOf(p), true));
        Button[] buttons = { Find<Button>(sync, "Sync"), Find<Button>(sync, "Back") };
        Assert.All(buttons, b => Assert.True(sync.ClientRectangle.Contains(sync.RectangleToClient(b.RectangleToScreen(b.ClientRectangle)))));
        buttons[0].PerformClick();

        string phone = Path.Combine(root, "devices", "Phone21Tick");
        Pump(() => sync.AllSyncTaskFinished && Directory.GetFiles(Path.Combine(phone, "Playlists")).Length == 2);
        Assert.Equal(new[] { "Ticked A Song.mp3", "Ticked Bee Song.mp3" }, Directory.GetFiles(Path.Combine(phone, "Music")).Select(Path.GetFileName).OrderBy(x => x));
        // The page's bottom box opens the tasks view, where the sync lies over the drop frame.
        Find<WUL.Ctrls.GButton>(sync.Controls.Find("taskStatusControl1", true).Single(), string.Empty).PerformClick();
        Control tasks = sync.Controls.Find("tvTransfers", true).Single();
        Pump(() => tasks.Parent.Parent.Top == 0);
        Assert.Same(tasks, tasks.Parent.GetChildAtPoint(new System.Drawing.Point(tasks.Left + 20, tasks.Top + 20), GetChildAtPointSkip.Invisible));
        AppUtil.CurrentDevice = null;
    }

    [Fact]
    public void ATrackSyncedToTheIPhoneThatHoldsItIsFoundThereAndItsAlbumIsNotWrittenIntoItsGenre()
    {
        string file = Tone("Held", "mp3");
        using (TagLib.File tags = TagLib.File.Create(file))
        {
            tags.Tag.Album = "Held Album";
            tags.Save();
        }
        int id = ITunesHelper.AddTrackFromFile(file);
        string library = LibraryService.GetInstance().GetTrack(id).GetDescription();
        Playlist2 held = new Playlist2();
        held.method_1("Held");
        LibraryService.AddPlaylistToLibrary(held);
        LibraryService.AddPlaylistTrack(held, id);
        LibraryService.smethod_4();
        Device3 iphone = MakeDevice("Phone21Held", "iOS", library);
        SyncDragFileToDevicePage page = Host(new SyncDragFileToDevicePage(iphone));
        ItunesLibraryLoader loader = new ItunesLibraryLoader();
        loader.ParseTracksAndPlaylists(null);

        page.AddSyncTask(loader.GetPlaylists().Where(p => p.PlayListName == "Held").ToList(), loader, false);

        string list = Path.Combine(root, "devices", "Phone21Held", "Playlists", "Held.m3u");
        Pump(() => page.IsIdle() && File.Exists(list) && File.ReadAllLines(list).Any(l => l.StartsWith("Music/")));
        // The library's file keeps its tags, so the device's copy of it is found by its size.
        using (TagLib.File tags = TagLib.File.Create(library))
        {
            Assert.Equal("Held Album", tags.Tag.Album);
            Assert.Empty(tags.Tag.Genres);
        }
        Assert.Equal(new FileInfo(library).Length, new FileInfo(Directory.GetFiles(Path.Combine(root, "devices", "Phone21Held", "Music")).Single()).Length);
    }

    [Fact]
    public void AnMp3AndThenAnOggTrackAddedToAnIPhoneAreCopiedTheOggConvertedAndCommittedToItsMusic()
    {
        Device3 iphone = MakeDevice("Phone21Ogg", "iOS");
        Playlist2 library = new Playlist2();
        TrackSyncBatch batch = new TrackSyncBatch(iphone, library);
        foreach (string file in new[] { Tone("Echo", "mp3"), Tone("Delta", "ogg") })
        {
            ItunesTrack track = new ItunesTrack();
            track.SetTitle(Path.GetFileNameWithoutExtension(file));
            track.SetDescription(file);
            TrackController row = new TrackController(new NewTunesGo.iTunesLibraryManager.Models.TrackModel(1, track, CategoryKind.Music), new NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem(track.GetTitle()));
            // As the library list's Add To does for the selected rows.
            TrackTransfer2 transfer = new TrackTransfer2(iphone, row, library);
            transfer.SetPlaylistWriter(new DeviceTrackIndex());
            transfer.SetIsTwoStep(MediaPathHelper.IsNameFiltered(Path.GetExtension(file), iphone));
            batch.Transfers().Add(transfer);
        }
        SyncQueue queue = new SyncQueue(Host(new WUL.Ctrls.GUserControl()));
        queue.Batches().Add(batch);

        queue.ProcessNext();

        Pump(() => !queue.IsRunning());
        string phone = Path.Combine(root, "devices", "Phone21Ogg");
        Assert.True(File.Exists(Path.Combine(phone, "Music", "Echo.mp3")));
        Assert.True(File.Exists(Path.Combine(phone, "Music", "Delta.mp3")));
        Assert.False(Directory.Exists(Path.Combine(phone, ".session")));
    }

    [Fact]
    public void PcFilesDroppedOnAnIPhoneLandInItsMusicAndPlaylistWithTheFlacConverted()
    {
        Device3 iphone = MakeDevice("iPad", "iOS");
        DevicePlaylist2 road = DevicePlaylists.CreatePlaylist(iphone, "Road");
        SyncDragFileToDevicePage page = Host(new SyncDragFileToDevicePage(iphone));

        page.AddDroppedFiles(new[] { Tone("Pc Song", "mp3"), Tone("Pc Flac", "flac") }, MediaCategoryType.Music, road, true);

        string music = Path.Combine(root, "devices", "iPad", "Music");
        string list = Path.Combine(root, "devices", "iPad", "Playlists", "Road.m3u");
        // The playlist takes its entries after the files are copied.
        Pump(() => page.IsIdle() && Directory.GetFiles(music).Length == 2 && File.ReadAllLines(list).Count(l => l.StartsWith("Music/")) == 2);
        Assert.Equal(new[] { ".mp3", ".mp3" }, Directory.GetFiles(music).Select(Path.GetExtension));
        Assert.Contains(Directory.GetFiles(music), f => Path.GetFileName(f).StartsWith("Pc Flac"));
        Assert.Equal(2, File.ReadAllLines(list).Count(l => l.StartsWith("Music/")));
        // Each copied file uses one of the trial's ten.
        Assert.Equal(8, LicenseStore.GetRemainingCount("DropFilesToAndroid"));
    }

    [Fact]
    public void PcFilesDroppedOnAnAndroidLandThereWithTheFlacAsItIs()
    {
        Device3 phone = MakeDevice("Galaxy", "Android");
        SyncDragFileToDevicePage page = Host(new SyncDragFileToDevicePage(phone));

        page.AddDroppedFiles(new[] { Tone("Droid Flac", "flac"), Tone("Droid Song", "mp3") }, MediaCategoryType.Music, null, true);

        string music = Path.Combine(root, "devices", "Galaxy", "Music");
        Pump(() => page.IsIdle() && Directory.GetFiles(music).Length == 2);
        Assert.Equal(new[] { "Droid Flac.flac", "Droid Song.mp3" }, Directory.GetFiles(music).Select(Path.GetFileName).OrderBy(x => x));
    }

    [Fact]
    public void DeviceMediaExportedToAPcFolderKeepTheirFileAndTags()
    {
        Device3 phone = MakeDevice("Phone23", "Android", Tone("Dev Song", "mp3"));
        string pc = Path.Combine(root, "pc");
        Directory.CreateDirectory(pc);
        SyncDragFileToDevicePage page = Host(new SyncDragFileToDevicePage(phone));
        MediaItem2 song = phone.q().n().Single();

        page.AddExportTask(new List<ExportMediaItem> { new ExportMediaItem(song, pc, Priority.Low, string.Empty) }, pc);

        Pump(() => Directory.GetFiles(pc, "*.mp3", SearchOption.AllDirectories).Any() && page.IsIdle());
        string exported = Directory.GetFiles(pc, "*.mp3", SearchOption.AllDirectories).Single();
        using (TagLib.File file = TagLib.File.Create(exported))
        {
            Assert.Equal("Dev Song", file.Tag.Title);
        }
    }

    [Fact]
    public void DeviceMediaExportedToITunesAreConvertedWhereNeededAndJoinTheirPlaylist()
    {
        Device3 phone = MakeDevice("Moto", "Android", Tone("Moto Flac", "flac"));
        SyncDragFileToDevicePage page = Host(new SyncDragFileToDevicePage(phone));
        ExportMediaItem item = new ExportMediaItem(phone.q().n().Single(), ITunesLibraryHelper.MediaFolder(), Priority.Normal, "Moto List");
        item.InPlaylists.Add("Moto List", MediaCategoryType.Playlist);

        page.AddExportTask(new List<ExportMediaItem> { item }, ITunesLibraryHelper.MediaFolder());

        ZALRELIN.Common.ItunesMediaItem added = null;
        // The track joins its playlist after it is added.
        Pump(() => page.IsIdle() && (added = ITunesHelper.GetAllMedia().FirstOrDefault(m => m.MediaName == "Moto Flac")) != null && ITunesHelper.GetAllPlaylists().Any(p => p.PlayListName == "Moto List" && p.TrackIDs.Contains(added.TrackID)));
        Assert.NotEqual(".flac", Path.GetExtension(added.LocationPath).ToLowerInvariant());
        Assert.True(File.Exists(added.LocationPath));
        Assert.Contains(added.TrackID, ITunesHelper.GetAllPlaylists().Single(p => p.PlayListName == "Moto List").TrackIDs);
    }

    [Fact]
    public void DeviceToDeviceCopiesTheMusicTheOtherLacksAndRebuildsItsPlaylists()
    {
        // Unregistered, one use of the trial copies one media (DropFilesToDevice asks for one).
        Device3 source = MakeDevice("Xperia", "Android", Tone("Only Here", "mp3"));
        File.WriteAllText(Path.Combine(root, "devices", "Xperia", "Playlists", "Trip.m3u"), "#EXTM3U\nMusic/Only Here.mp3\n");
        Device3 target = MakeDevice("Nexus", "Android", Tone("Both Song", "mp3"));

        // The source's media list puts its device into the drag; it is dropped on the other device's entry.
        new DeviceEntry(target).Drop(new DragContext { Data = source });

        string music = Path.Combine(root, "devices", "Nexus", "Music");
        Assert.Equal(new[] { "Both Song.mp3", "Only Here.mp3" }, Directory.GetFiles(music).Select(Path.GetFileName).OrderBy(x => x));
        Assert.Contains("Only Here.mp3", File.ReadAllText(Path.Combine(root, "devices", "Nexus", "Playlists", "Trip.m3u")));
        Assert.Equal(9, LicenseStore.GetRemainingCount("DropFilesToAndroid"));
    }

    [Fact]
    public void ALibraryTrackAlreadyOnAnIPhoneIsFoundInItsDevicePagesIndexForTheReplacePrompt()
    {
        ItunesTrack track = LibraryService.GetInstance().GetTrack(ITunesHelper.AddTrackFromFile(Tone("Twice", "mp3")));
        Device3 iphone = MakeDevice("Phone20", "iOS", track.GetDescription());
        object found;
        // The library's Add To looks each track up so, before it asks to replace or skip.
        Assert.True(new DeviceEntry(iphone).DeviceMainPage.MediaDpUitl.method_1(track.GetTrackNumber(), out found));
    }

    // A library track whose artwork cache holds one cover and whose file has none reaches the device with that cover,
    // and with the library's track number, which its file lacks too.
    [Fact]
    public void ALibraryTrackWithOneCachedCoverAddedToADeviceTakesThatCoverAndItsTrackNumberThere()
    {
        ItunesTrack track = ComposedTrack("Cover Add");
        track.SetDiscNumber(4);
        byte[] cover = WriteOneCoverCache(track);
        Device3 phone = MakeDevice("CoverAdd", "Android");
        TrackController row = new TrackController(new NewTunesGo.iTunesLibraryManager.Models.TrackModel(track.GetId(), track, CategoryKind.Music), new NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem(track.GetTitle()));
        // As the library list's Add To does for the selected row.
        TrackTransfer2 transfer = new TrackTransfer2(phone, row, new Playlist2());
        transfer.SetPlaylistWriter(new DeviceTrackIndex());
        TrackSyncBatch batch = new TrackSyncBatch(phone, new Playlist2());
        batch.Transfers().Add(transfer);
        SyncQueue queue = new SyncQueue(Host(new WUL.Ctrls.GUserControl()));
        queue.Batches().Add(batch);

        queue.ProcessNext();

        Pump(() => !queue.IsRunning());
        AssertOneCover(cover, Path.Combine(root, "devices", "CoverAdd"));
        using (TagLib.File file = TagLib.File.Create(Directory.GetFiles(Path.Combine(root, "devices", "CoverAdd"), "*.mp3", SearchOption.AllDirectories).Single()))
        {
            Assert.Equal(4u, file.Tag.Track);
        }
    }

    // An artwork cache whose chunk gives its size as zero reads as holding no cover, and the read ends.
    [Fact]
    public void AnArtworkCacheWithAChunkOfSizeZeroReadsAsNoCover()
    {
        ItunesTrack track = ComposedTrack("Cover Zero");
        WriteArtworkCache(track, Chunk(0, "itch", new byte[0]));
        List<byte[]> items = null;
        System.Threading.Thread read = new System.Threading.Thread(() => items = track.ReadArtworkItems()) { IsBackground = true };

        read.Start();

        Assert.True(read.Join(5000));
        Assert.Empty(items);
    }

    /// <summary>A library track of a tone with a composer, whose name the track's artwork cache path takes.</summary>
    private ItunesTrack ComposedTrack(string title)
    {
        string file = Tone(title, "mp3");
        using (TagLib.File tags = TagLib.File.Create(file))
        {
            tags.Tag.Composers = new[] { "Tester" };
            tags.Save();
        }
        return LibraryService.GetInstance().GetTrack(ITunesHelper.AddTrackFromFile(file));
    }

    /// <summary>Writes the track's artwork cache with one item, a small JPEG, and gives the JPEG's bytes.</summary>
    private static byte[] WriteOneCoverCache(ItunesTrack track)
    {
        using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(4, 4))
        using (MemoryStream jpeg = new MemoryStream())
        {
            image.Save(jpeg, System.Drawing.Imaging.ImageFormat.Jpeg);
            // An item chunk: its size, "item", its header's length (only these 12 bytes here), then the image.
            WriteArtworkCache(track, Chunk(12 + (int)jpeg.Length, "item", BigEndian(12).Concat(jpeg.ToArray()).ToArray()));
            return jpeg.ToArray();
        }
    }

    /// <summary>Writes the track's artwork cache (the .itc2 file that ReadArtworkItems reads) as the given chunks.</summary>
    private static void WriteArtworkCache(ItunesTrack track, params byte[][] chunks)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(track.GetArtworkCachePath()));
        File.WriteAllBytes(track.GetArtworkCachePath(), chunks.SelectMany(c => c).ToArray());
    }

    /// <summary>An artwork cache chunk: the size it declares (big-endian), its four-letter tag, then the rest.</summary>
    private static byte[] Chunk(int size, string tag, byte[] rest)
    {
        return BigEndian(size).Concat(System.Text.Encoding.ASCII.GetBytes(tag)).Concat(rest).ToArray();
    }

    /// <summary>The value's four bytes, the most significant first.</summary>
    private static byte[] BigEndian(int value)
    {
        return BitConverter.GetBytes(value).Reverse().ToArray();
    }

    /// <summary>The device holds one MP3, with the cover as its one picture.</summary>
    private static void AssertOneCover(byte[] cover, string device)
    {
        using (TagLib.File file = TagLib.File.Create(Directory.GetFiles(device, "*.mp3", SearchOption.AllDirectories).Single()))
        {
            Assert.Equal(cover, Assert.Single(file.Tag.Pictures).Data.Data);
        }
    }

    private class DeviceEntry : NewTunesGo.Navigate.DeviceListItem
    {
        public DeviceEntry(Device3 device) : base(new WUL.Ctrls.GUserControl(), device)
        {
        }

        public void Drop(DragContext context)
        {
            DragEventArgs e = new DragEventArgs(new DataObject(typeof(DragContext).FullName, context), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
            OnDragEnter(e);
            Assert.Equal(DragDropEffects.Copy, e.Effect);
            OnDragDrop(e);
        }
    }

    [Fact]
    public void TrialStopWithTheCountUsedUpTheSyncFinishesWithTheRestStillQueued()
    {
        LicenseStore.SetRemainingCount("DropFilesToAndroid", 1);
        Device3 phone = MakeDevice("Honor", "Android");
        SyncDragFileToDevicePage page = Host(new SyncDragFileToDevicePage(phone));

        page.AddDroppedFiles(new[] { Tone("Trial A", "mp3"), Tone("Trial B", "mp3"), Tone("Trial C", "mp3") }, MediaCategoryType.Music, null, true);

        string music = Path.Combine(root, "devices", "Honor", "Music");
        Pump(() => page.IsIdle() && Directory.GetFiles(music).Length > 0);
        Assert.Single(Directory.GetFiles(music));
        Assert.Equal(0, LicenseStore.GetRemainingCount("DropFilesToAndroid"));
    }

    /// <summary>A device folder with the given files in Music/, seen connected and loaded.</summary>
    private Device3 MakeDevice(string name, string platform, params string[] media)
    {
        string folder = Path.Combine(root, "devices", name);
        Directory.CreateDirectory(Path.Combine(folder, "Music"));
        Directory.CreateDirectory(Path.Combine(folder, "Playlists"));
        foreach (string file in media)
        {
            File.Copy(file, Path.Combine(folder, "Music", Path.GetFileName(file)));
        }
        File.WriteAllText(Path.Combine(folder, "device.ini"), $"name={name}\nplatform={platform}\ncapacity=8GB\nosversion=12\nserial={name}1\n");
        Device3 device = null;
        Pump(() => (device = DeviceManager.d().FirstOrDefault(x => x.c().DeviceName == name)) != null);
        device.q().n();
        return device;
    }

    /// <summary>A three-second tagged tone made by ffmpeg in the test's PC folder.</summary>
    private string Tone(string title, string extension)
    {
        string dir = Path.Combine(root, "in");
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, title + "." + extension);
        using (Process ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", $"-loglevel error -y -f lavfi -i sine=frequency=440:duration=3 -metadata title=\"{title}\" -metadata artist=Tester \"{path}\"") { UseShellExecute = false }))
        {
            ffmpeg.WaitForExit();
        }
        return path;
    }

    private readonly List<Form> hosts = new List<Form>();

    private T Host<T>(T control) where T : Control
    {
        Form form = new Form();
        hosts.Add(form);
        control.Dock = DockStyle.Fill;
        form.Controls.Add(control);
        form.Show();
        return control;
    }

    private static T Find<T>(Control parent, string text) where T : Control
    {
        return parent.Controls.OfType<T>().FirstOrDefault(c => c.Text == text) ?? parent.Controls.Cast<Control>().Select(c => Find<T>(c, text)).FirstOrDefault(c => c != null);
    }

    /// <summary>Runs the message loop (the tasks report through it) until the probe holds.</summary>
    private static void Pump(Func<bool> probe)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!probe())
        {
            if (watch.Elapsed.TotalSeconds > 30)
            {
                throw new TimeoutException();
            }
            Application.DoEvents();
            System.Threading.Thread.Sleep(50);
        }
    }
}
