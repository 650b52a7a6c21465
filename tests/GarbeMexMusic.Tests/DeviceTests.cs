using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NewTunesGo.Navigate;
using WUL.Ctrls;
using NewTunesGo.Connection;
using NewTunesGo.DeviceManagerUI;
using NewTunesGo.iTunesLibraryManager.Views;
using NewTunesGo.SyncToDevice;
using Xunit;
using ZALRELIN.UI.DeviceResources.Musics;
using ZALRELIN.Device;

/// <summary>
/// Devices are folders under GARBEMEX_DEVICE_ROOT that each test makes; the tests of this class run
/// one after another, each with a root of its own.
/// </summary>
public class DeviceTests : IDisposable
{
    private readonly string root = Path.Combine(Path.GetTempPath(), "gmx-devices-" + Guid.NewGuid().ToString("N"));

    public DeviceTests()
    {
        Directory.CreateDirectory(root);
        Environment.SetEnvironmentVariable("GARBEMEX_DEVICE_ROOT", root);
    }

    public void Dispose()
    {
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
    public void AnIPhoneFolderShowsItsListItemAndPageWithMediaAndPlaylistsTakesANewPlaylistAndGoesWithTheFolder()
    {
        string iphone = MakeDevice("iPhone", "iOS", false, "Music/a.mp3", "Videos/b.mp4");
        File.WriteAllText(Path.Combine(iphone, "Playlists", "Mix.m3u"), "Music/a.mp3\n");
        Device3 ios = WaitFor(() => DeviceManager.d().FirstOrDefault(x => x.c().DeviceName == "iPhone"));
        using (Form form = new Form())
        {
            GUserControl owner = new GUserControl { Dock = DockStyle.Fill };
            form.Controls.Add(owner);
            form.Show();
            DeviceListItem item = new DeviceListItem(owner, ios);
            item.BindDevice(ios);
            owner.Controls.Add(item.DeviceMainPage);
            Func<string[]> nodes = () => item.Nodes.Cast<Control>().Select(x => x.Text).ToArray();
            Pump(() => nodes().Length == 3);
            Assert.Equal(new[] { "Musics", "Videos", "Mix" }, nodes());
            Assert.Equal(DevicePageType.Connected, item.DeviceMainPage.DeviceConnectPage.CurPageType);

            item.DeviceMainPage.method_14();
            Assert.Contains("New playlist", nodes());
            Assert.True(File.Exists(Path.Combine(iphone, "Playlists", "New playlist.m3u")));

            Directory.Delete(iphone, true);
            Pump(() => nodes().Length == 0);
            Assert.DoesNotContain(ios, DeviceManager.d());
        }
    }

    [Fact]
    public void ADevicesPageShowsItsPlaylistsAloneUntilAListIsOpened()
    {
        MakeDevice("Pixel20", "Android", false, "Music/One.mp3");
        Device3 android = WaitFor(() => DeviceManager.d().FirstOrDefault(x => x.c().DeviceName == "Pixel20"));
        using (Form form = new Form { Width = 1000, Height = 700 })
        {
            GUserControl owner = new GUserControl { Dock = DockStyle.Fill };
            form.Controls.Add(owner);
            form.Show();
            DeviceListItem item = new DeviceListItem(owner, android);
            item.BindDevice(android);
            owner.Controls.Add(item.DeviceMainPage);
            SyncToDevicePage sync = null;
            Pump(() => (sync = Field<SyncToDevicePage>(item.DeviceMainPage, "syncPage")) != null);

            // The media list (whose menu needs an open list) waits beside the page, out of view.
            Assert.True(Field<DeviceMediasPage>(sync, "deviceMediasPage1").Left >= sync.Width);
        }
    }

    [Fact]
    public void OnTheFirstVisitToTransferITunesToDeviceTheDevicesListsEndAboveItsBottomPanel()
    {
        MakeDevice("Pixel22", "Android", false, "Music/One.mp3");
        AppUtil.CurrentDevice = WaitFor(() => DeviceManager.d().FirstOrDefault(x => x.c().DeviceName == "Pixel22"));
        using (Form form = new Form { Width = 1000, Height = 700 })
        {
            NewTunesGo.PagesNavigateControl pages = new NewTunesGo.PagesNavigateControl(new GPanel()) { Dock = DockStyle.Fill };
            form.Controls.Add(pages);
            form.Show();
            pages.ActivePageType = PageType.DeviceNavigatePage;
            Control sync = pages.Controls.Find("SyncToDevicePage", true).Single();

            Assert.All(new[] { "devicePlaylistPage1", "deviceMediasPage1" }, list => Assert.Equal(sync.Controls["pnlBotton"].Top, sync.Controls[list].Bottom));
        }
        AppUtil.CurrentDevice = null;
    }

    [Fact]
    public void ALockedAndroidWaitsOnThePasscodePageUntilUnlockedWhileAnIPhoneConnectsAndGoesWithItsFolder()
    {
        List<string> connected = new List<string>();
        List<Device3> gone = new List<Device3>();
        DeviceManager.d(d => { lock (connected) connected.Add(d.c().DeviceName); });
        DeviceManager.b(d => { lock (gone) gone.Add(d); });
        string iphone = MakeDevice("iPhone", "iOS", false, "Music/a.mp3");
        MakeDevice("Pixel", "Android", true);

        WaitFor(() => { lock (connected) return connected.Contains("iPhone") && connected.Contains("Pixel") ? "connected" : null; });
        Device3 ios = DeviceManager.d().First(x => x.c().DeviceName == "iPhone");
        Device3 android = DeviceManager.d().First(x => x.c().DeviceName == "Pixel");
        Thread shownOn = null;
        DeviceMainPage iosPage = new DeviceMainPage(ios, (s, e) => shownOn = Thread.CurrentThread);
        DeviceMainPage androidPage = new DeviceMainPage(android, null);
        iosPage.StartNextPageFlow(true);
        androidPage.StartNextPageFlow(true);
        // The outcomes are shown on the UI thread; the connected handler runs just after the page shows.
        Pump(() => shownOn != null && androidPage.CurPageType != DevicePageType.Connecting);

        Assert.Equal(DevicePageType.Connected, iosPage.CurPageType);
        Assert.Same(Thread.CurrentThread, shownOn);
        Assert.Equal(DevicePageType.Password, androidPage.CurPageType);
        File.WriteAllText(Path.Combine(root, "Pixel", "device.ini"), File.ReadAllText(Path.Combine(root, "Pixel", "device.ini")).Replace("locked=1", "locked=0"));
        Pump(() => androidPage.CurPageType == DevicePageType.Connected);
        Assert.Equal(DevicePageType.Connected, androidPage.CurPageType);

        Directory.Delete(iphone, true);
        WaitFor(() => { lock (gone) return gone.Contains(ios) ? "gone" : null; });
        Assert.DoesNotContain(ios, DeviceManager.d());
        Assert.Contains(android, DeviceManager.d());
    }

    [Fact]
    public void AniPodsMediaLoadAndListByCategoryAndItsPlaylistHoldsItsEntry()
    {
        MakeDevice("Nano", "iPod", false, "Music/Song A.mp3", "Music/Song B.mp3", "Videos/Clip.mp4");
        File.WriteAllText(Path.Combine(root, "Nano", "Playlists", "Mix.m3u"), "#EXTM3U\nMusic/Song A.mp3\n");
        Device3 ipod = WaitFor(() => DeviceManager.d().FirstOrDefault(x => x.c().DeviceName == "Nano"));

        iPodMediaLoadForm form = new iPodMediaLoadForm();
        form.LoadDevice(ipod);
        WaitFor(() => form.DialogResult == DialogResult.OK ? "loaded" : null);
        List<DeviceMediaItem> rows = ipod.q().n().Select(x => new DeviceMediaItem(x, false)).ToList();

        Assert.Equal(new[] { "Clip", "Song A", "Song B" }, rows.Select(x => x.Text).OrderBy(x => x));
        Assert.Equal(MediaCategoryType.Movie, ((IMediaCategory)rows.Single(x => x.Text == "Clip").Media).bl());
        DevicePlaylist2 mix = DevicePlaylists.PlaylistsOf(ipod).Single();
        Assert.Equal("Mix", mix.d1());
        Assert.Equal(((IItemIdentity)rows.Single(x => x.Text == "Song A").Media).b(), mix.g().Single().s());

        // Song B, picked in the iPod's music list, joins Mix from the Add to Playlist menu.
        using (Form host = new Form())
        {
            DevicePlaylistPage playlists;
            DeviceMediasPage medias = JoinPages(host, ipod, out playlists);
            playlists.Device = ipod;
            GPhotoView lists = Field<GPhotoView>(playlists, "lvDeviceList");
            Pump(() => lists.Items.Count > 0 && playlists.AllMedias.Count > 0);
            typeof(DevicePlaylistPage).GetMethod("ShowMedias", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(playlists, new object[] { lists.Items[0] });
            GPhotoView shown = Field<GPhotoView>(medias, "lvDeviceMedias");
            Pump(() => shown.Items.Count == 2);
            shown.Items.Cast<DeviceMediaItem>().Single(x => x.Text == "Song B").Selected = true;
            System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 300 };
            // Run as iTunes' plug-in, the question is the compact box; its buttons read as they answer.
            string buttons = null;
            answer.Tick += (s, e) => Application.OpenForms.OfType<SquareMessageForm>().ToList().ForEach(f => buttons = Field<GButton>(f, "btnOK").Text + "/" + Field<GButton>(f, "btnCancel").Text);
            answer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => f.DialogResult = DialogResult.Yes);
            answer.Start();
            MessageBoxHelper.PluginMode = true;
            try
            {
                typeof(DeviceMediasPage).GetMethod("miAddtoPlaylist_DropDownItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(medias, new object[] { null, new ToolStripItemClickedEventArgs(new ToolStripMenuItem { Tag = mix }) });
            }
            finally
            {
                MessageBoxHelper.PluginMode = false;
            }
            answer.Stop();
            Assert.Equal("Yes/No", buttons);
            Pump(() => File.ReadAllText(Path.Combine(root, "Nano", "Playlists", "Mix.m3u")).Contains("Song B"));
            Assert.Equal(2, mix.g().Count);
        }
    }

    [Fact]
    public void PlaylistsAreMadeAndDeletedOnAnIPhoneAndADuplicateIsFoundAndDeletedOnAnAndroid()
    {
        string iphone = MakeDevice("iPhone", "iOS", false);
        string phone = MakeDevice("Galaxy", "Android", false, "Music/Song.mp3", "Music/Copy/Song.mp3");
        Device3 ios = WaitFor(() => DeviceManager.d().FirstOrDefault(x => x.c().DeviceName == "iPhone"));
        Device3 android = WaitFor(() => DeviceManager.d().FirstOrDefault(x => x.c().DeviceName == "Galaxy"));

        DevicePlaylist2 road = DevicePlaylists.CreatePlaylist(ios, "Road");
        DevicePlaylist2 road1 = DevicePlaylists.CreatePlaylist(ios, "Road");
        Assert.Equal("Road1", road1.d1());
        Assert.True(File.Exists(Path.Combine(iphone, "Playlists", "Road.m3u")));
        Assert.True(DevicePlaylists.DeletePlaylist(ios, road));
        Assert.False(File.Exists(Path.Combine(iphone, "Playlists", "Road.m3u")));
        Assert.Equal(new[] { "Road1" }, DevicePlaylists.PlaylistsOf(ios).Select(x => x.d1()));

        ManualResetEvent scanned = new ManualResetEvent(false);
        DuplicateMediaScanner scanner = new DuplicateMediaScanner(android, null, false, false, false, (s, e) => scanned.Set(), null);
        scanner.w();
        Assert.True(scanned.WaitOne(10000));
        List<MediaItem2> twins = scanner.GetIndex().Values.Single(x => x.Count > 1);
        ManualResetEvent deleted = new ManualResetEvent(false);
        string copy = twins.Cast<MediaFile2>().Single(x => x.bn().Contains("/Copy/")).bn();
        Assert.True(DeviceFileDeleter.DeleteFiles(android, new List<string> { copy }, (s, e) => deleted.Set()));
        Assert.True(deleted.WaitOne(10000));
        Assert.False(File.Exists(Path.Combine(phone, "Music", "Copy", "Song.mp3")));
        Assert.True(File.Exists(Path.Combine(phone, "Music", "Song.mp3")));
    }

    [Fact]
    public void MediaOfAnAndroidShowTheirDetailsAndWhenDeletedOrRemovedFromItsPlaylistLeaveTheListsAndTheirCounts()
    {
        string phone = MakeDevice("Moto", "Android", false, "Music/One.mp3", "Music/Two.mp3");
        string mix = Path.Combine(phone, "Playlists", "Mix.m3u");
        File.WriteAllText(mix, "Music/One.mp3\nMusic/Two.mp3\n");
        Device3 android = WaitFor(() => DeviceManager.d().FirstOrDefault(x => x.c().DeviceName == "Moto"));
        using (Form form = new Form())
        {
            DevicePlaylistPage playlists;
            DeviceMediasPage medias = JoinPages(form, android, out playlists);
            GPhotoView rows = Field<GPhotoView>(medias, "lvDeviceMedias");
            // The question belongs to the main window, which a test has not (an earlier test's is disposed).
            typeof(NewTunesGo.TunesGoForm).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            int loads = 0;
            medias.RefreshPlaylistMedias += playlists.OnPlaylistMediasChanged;
            playlists.LoadDeviceDataFinishedNotify += (s, e) => { medias.RefreshMedias(playlists.AllMedias); loads++; };
            playlists.Device = android;
            Pump(() => playlists.AllMedias.Count == 2);
            GPhotoView lists = Field<GPhotoView>(playlists, "lvDeviceList");
            Pump(() => lists.Items.Count == 3);
            Action<int> show = i => typeof(DevicePlaylistPage).GetMethod("ShowMedias", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(playlists, new object[] { lists.Items[i] });
            show(0);
            Pump(() => rows.Items.Count == 2);
            rows.Items[0].Selected = true;
            string deleted = ((MediaFile2)((DeviceMediaItem)rows.Items[0]).Media).bn();

            System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 300 };
            // Get Info shows the details window of the selected media.
            string details = null;
            answer.Tick += (s, e) => details = details ?? Application.OpenForms.OfType<MediaDetailsForm>().Select(f => Field<GLabel>(f, "labDeviceName").Text).FirstOrDefault();
            answer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => f.DialogResult = DialogResult.Yes);
            answer.Start();
            typeof(DeviceMediasPage).GetMethod("miItemInfo_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(medias, new object[] { null, EventArgs.Empty });
            Assert.EndsWith(details, deleted);
            bool ended = false;
            medias.DeleteOperateEndNotifyHandle += (s, e) => { ended = true; loads = 0; };
            typeof(DeviceMediasPage).GetMethod("miDelete_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(medias, new object[] { null, EventArgs.Empty });
            answer.Stop();
            Pump(() => ended && loads > 0);

            Assert.Single(Directory.GetFiles(Path.Combine(phone, "Music")));
            Assert.Equal(1, rows.Items.Count);
            Assert.NotEqual(deleted, ((MediaFile2)((DeviceMediaItem)rows.Items[0]).Media).bn());
            Assert.Equal(1, Field<int>(medias, "MediasCount"));

            // The song left is removed from the playlist only: its file stays.
            show(2);
            Pump(() => rows.Items.Count == 1);
            rows.Items[0].Selected = true;
            ended = false;
            answer.Start();
            typeof(DeviceMediasPage).GetMethod("miRemove_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(medias, new object[] { null, EventArgs.Empty });
            answer.Stop();
            Pump(() => ended && loads > 0);

            Assert.Equal("#EXTM3U\n", File.ReadAllText(mix));
            Assert.Single(Directory.GetFiles(Path.Combine(phone, "Music")));
            Assert.Empty(rows.Items);
            Assert.Equal(0, Field<int>(medias, "MediasCount"));
            Assert.Empty(((DevicePlaylistItem)lists.Items[2]).PlaylistMedias);
        }
    }

    [Fact]
    public void TheOpenMusicListOfAnIPhoneTakesTheSongsASyncAddedWhenThePagesRefresh()
    {
        MakeDevice("iPhone26", "iOS", false, "Music/One.mp3");
        Device3 ios = WaitFor(() => DeviceManager.d().FirstOrDefault(x => x.c().DeviceName == "iPhone26"));
        using (Form form = new Form())
        {
            // The two pages joined as the sync page joins them.
            DevicePlaylistPage playlists = new DevicePlaylistPage();
            DeviceMediasPage medias = new DeviceMediasPage();
            form.Controls.Add(playlists);
            form.Controls.Add(medias);
            form.Show();
            GPhotoView rows = Field<GPhotoView>(medias, "lvDeviceMedias");
            int loads = 0;
            playlists.OnShowPlaylistMedias += info => medias.ShowPlaylistMedias(info, playlists.AllMedias);
            playlists.LoadDeviceDataFinishedNotify += (s, e) => { medias.RefreshMedias(playlists.AllMedias); loads++; };
            playlists.Device = ios;
            GPhotoView lists = Field<GPhotoView>(playlists, "lvDeviceList");
            Pump(() => lists.Items.Count == 1);
            typeof(DevicePlaylistPage).GetMethod("ShowMedias", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(playlists, new object[] { lists.Items[0] });
            Pump(() => rows.Items.Count == 1);

            // A sync copies a song into the device's session and commits it; its end refreshes the pages.
            string two = Path.Combine(root, "Two.mp3");
            File.WriteAllBytes(two, new byte[2048]);
            Assert.True(((MediaFile2)ios.q().n().Add("Two.mp3")).bu(new FilePathSource(two), null, null).o());
            Assert.True(DeviceSessionHelper.a((DeviceSession)ios.q(), null, null).o());
            loads = 0;
            playlists.OnPlaylistMediasChanged(null, ConnectionMode.Disconnected);
            Pump(() => loads > 0);

            Assert.Equal(2, rows.Items.Count);
            Assert.Equal(2, Field<int>(medias, "MediasCount"));
        }
    }

    [Fact]
    public void RowsSelectedInADevicesMusicListAreCountedAndExportedAsTheyAreDeleted()
    {
        MakeDevice("Pixel", "Android", false, "Music/One.mp3", "Music/Two.mp3", "Music/Three.mp3");
        Device3 android = WaitFor(() => DeviceManager.d().FirstOrDefault(x => x.c().DeviceName == "Pixel"));
        using (Form form = new Form())
        {
            DevicePlaylistPage playlists = new DevicePlaylistPage();
            DeviceMediasPage medias = new DeviceMediasPage();
            form.Controls.Add(playlists);
            form.Controls.Add(medias);
            form.Show();
            GPhotoView rows = Field<GPhotoView>(medias, "lvDeviceMedias");
            playlists.OnShowPlaylistMedias += info => medias.ShowPlaylistMedias(info, playlists.AllMedias);
            playlists.Device = android;
            GPhotoView lists = Field<GPhotoView>(playlists, "lvDeviceList");
            Pump(() => lists.Items.Count == 2);
            typeof(DevicePlaylistPage).GetMethod("ShowMedias", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(playlists, new object[] { lists.Items[0] });
            Pump(() => rows.Items.Count == 3);

            // A click on a row, then Ctrl+A: Delete takes the selected rows, Export the checked ones.
            rows.SelectedItem = rows.Items[1];
            Assert.Equal(1, medias.SelectItemsCount);
            rows.SelectAll();
            Assert.Equal(3, rows.SelectedItems.Count);
            Assert.Equal(3, medias.SelectItemsCount);
            Assert.All(medias.ShowMediaArgs.GetFlagsByKey().Values, Assert.True);
        }
    }

    [Fact]
    public void TheDevicePageThatRebuildShowsForWantOfADeviceGoesOnToRebuildWhenOneIsPluggedIn()
    {
        AppUtil.CurrentDevice = null;
        DeviceManager.a(null, null);
        using (Form form = new Form())
        {
            NewTunesGo.PagesNavigateControl pages = new NewTunesGo.PagesNavigateControl(new GPanel()) { Dock = DockStyle.Fill };
            form.Controls.Add(pages);
            form.Show();
            pages.ActivePageType = PageType.RebuildiTunesPage;
            GPageControl shown = Field<GPageControl>(pages, "NavigatePages");
            Assert.IsType<DeviceNavigatePage>(shown.ActivePage);

            MakeDevice("Plugged", "Android", false);
            Pump(() => shown.ActivePage is NewTunesGo.RebuildiTunes.RebuildiTunesBasePage);
            Assert.IsType<NewTunesGo.RebuildiTunes.RebuildiTunesBasePage>(shown.ActivePage);

            // The copy step, shown while no device is current, takes the one plugged in.
            AppUtil.CurrentDevice = null;
            NewTunesGo.RebuildiTunes.RebuildiTunesBasePage rebuild = (NewTunesGo.RebuildiTunes.RebuildiTunesBasePage)shown.ActivePage;
            rebuild.ShowPage(this, PageKind.MatchCopy, null);
            Assert.StartsWith("Plugged holds", Field<Label>(Field<Control>(rebuild, "CurrentActivePage"), "labInfo").Text);
        }
    }

    [Fact]
    public void TheDeviceManagerShowsAPlaylistThatASyncFromTransferITunesToDeviceMade()
    {
        MakeDevice("iPhone40", "iOS", false, "Music/One.mp3");
        Device3 ios = WaitFor(() => DeviceManager.d().FirstOrDefault(x => x.c().DeviceName == "iPhone40"));
        // After the start's steps the main window (on a page of its own, not one the test host's arguments would name)
        // takes the devices as its four areas do when first shown.
        StartTests.StartUp();
        AppUtil.CurrentPage = PageType.PreferencesPage;
        using (NewTunesGo.TunesGoForm main = new NewTunesGo.TunesGoForm())
        {
            AppUtil.CurrentPage = PageType.MainNavigatePage;
            NewTunesGo.NewNavigate.TopNavigateControl.Instance.InitializeDevices();
            DeviceManagerMainPage managed = NewTunesGo.NewNavigate.TopNavigateControl.Instance.FindDeviceItem(ios).DeviceMainPage;
            Func<int> rows = () => Field<GPhotoView>(Field<DevicePlaylistPage>(Field<SyncToDevicePage>(managed, "syncPage"), "devicePlaylistPage1"), "lvDeviceList").Items.Count;
            Pump(() => Field<SyncToDevicePage>(managed, "syncPage") != null && rows() == 1);
            main.ShowPage(PageType.DeviceNavigatePage);
            SyncToDevicePage tools = (SyncToDevicePage)main.PagesNavigate.Controls.Find("SyncToDevicePage", true).Single();

            // The sync made a playlist on the device; its end refreshes the page it ran from.
            DevicePlaylists.CreatePlaylist(ios, "Mix");
            typeof(SyncToDevicePage).GetMethod("OnRefreshPlaylistMedias", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tools, new object[] { null, ConnectionMode.Disconnected });
            Pump(() => rows() == 2);

            Assert.Equal(2, rows());
        }
    }

    // The top search box, which filters no device's sync page, is hidden on the Device Manager reached from Music Library,
    // and stays on Music Library when a device goes.
    [Fact]
    public void TheTopSearchBoxStaysOnMusicLibraryAndIsHiddenOverTheDeviceManagersSyncPage()
    {
        MakeDevice("Pixel55", "Android", false, "Music/One.mp3");
        Device3 android = WaitFor(() => DeviceManager.d().FirstOrDefault(x => x.c().DeviceName == "Pixel55"));
        StartTests.StartUp();
        TestLibrary.DropDisposedPlayer();
        // The Music Library area was shown before (an earlier test's main window disposed its own).
        typeof(NewTunesGo.NewNavigate.MusicLibraryNavigateControl).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        AppUtil.CurrentPage = PageType.PreferencesPage;
        using (NewTunesGo.TunesGoForm main = new NewTunesGo.TunesGoForm())
        {
            AppUtil.CurrentPage = PageType.MainNavigatePage;
            NewTunesGo.NewNavigate.TopNavigateControl.Instance.InitializeDevices();
            DeviceListItem item = NewTunesGo.NewNavigate.TopNavigateControl.Instance.FindDeviceItem(android);
            Pump(() => Field<SyncToDevicePage>(item.DeviceMainPage, "syncPage") != null);
            // Shown once the device's page is ready, with no more messages pumped (the site tiles of Get Music load no pictures here).
            main.Show();
            main.ShowTopNavigation();
            Control search = Field<Control>(main, "txtSearch");
            ((IButtonControl)main.Controls.Find("BtnMusicLib", true).Single()).PerformClick();
            Assert.True(search.Visible);
            ((IButtonControl)main.Controls.Find("btnDeviceMgr", true).Single()).PerformClick();
            Assert.False(search.Visible);
            // A node's media page, which the search filters, shows it until the sync page is back.
            item.DeviceMainPage.method_6(item.Nodes.OfType<PlaylistTreeNode2>().First(), false);
            Assert.True(search.Visible);
            item.DeviceMainPage.method_4(true);
            Assert.False(search.Visible);
            // Text typed on the media page goes with the box when another area is opened.
            item.DeviceMainPage.method_6(item.Nodes.OfType<PlaylistTreeNode2>().First(), false);
            search.Text = "One";
            ((IButtonControl)main.Controls.Find("BtnMusicLib", true).Single()).PerformClick();
            Assert.Equal(string.Empty, Field<string>(item.DeviceMainPage, "searchText"));
            // A device that goes while Music Library is shown leaves the library's box.
            NewTunesGo.NewNavigate.TopNavigateControl.Instance.DisconnectDevice(android);
            Assert.True(search.Visible);
        }
    }

    [Fact]
    public void TransferITunesToDeviceReadsItsDeviceAgainAtEachVisitAndLeavesItUnpluggedForTheNextOneOrTheWaitingPage()
    {
        string first = MakeDevice("Gone41", "Android", false);
        string second = MakeDevice("Next41", "Android", false);
        AppUtil.CurrentDevice = WaitFor(() => DeviceManager.d().FirstOrDefault(x => x.c().DeviceName == "Gone41"));
        Device3 next = WaitFor(() => DeviceManager.d().FirstOrDefault(x => x.c().DeviceName == "Next41"));
        using (Form form = new Form())
        {
            NewTunesGo.PagesNavigateControl pages = new NewTunesGo.PagesNavigateControl(new GPanel()) { Dock = DockStyle.Fill };
            form.Controls.Add(pages);
            form.Show();
            pages.ActivePageType = PageType.DeviceNavigatePage;
            GPageControl shown = Field<GPageControl>(Field<GPageControl>(pages, "NavigatePages").ActivePage, "pages");
            Func<Device3> device = () => (shown.ActivePage as SyncToDevicePage)?.Device;
            Assert.Same(AppUtil.CurrentDevice, device());

            // A playlist made on it since (by a sync from the Device Manager) shows at the next visit.
            Func<int> rows = () => Field<GPhotoView>(Field<DevicePlaylistPage>(shown.ActivePage, "devicePlaylistPage1"), "lvDeviceList").Items.Count;
            Pump(() => rows() > 0);
            int before = rows();
            DevicePlaylists.CreatePlaylist(AppUtil.CurrentDevice, "Mix");
            pages.ActivePageType = PageType.DeviceNavigatePage;
            Pump(() => rows() == before + 1);
            Assert.Equal(before + 1, rows());

            // Unplugged: the current device is gone, though nobody cleared it (the main window does, after this page).
            Directory.Delete(first, true);
            Pump(() => device() == next);
            Assert.Same(next, device());
            Directory.Delete(second, true);
            Pump(() => device() == null);
            Assert.Same(shown.Pages[0], shown.ActivePage);
        }
        AppUtil.CurrentDevice = null;
    }

    // Get Info of an iPhone's .mov reads its length and its video as an .mp4's.
    [Fact]
    public void GetInfoOfAnIPhonesMovReadsItsLengthResolutionAndFrameRate()
    {
        string movie = Path.Combine(root, "iPhone", "Videos", "Home Movie.mov");
        Directory.CreateDirectory(Path.GetDirectoryName(movie));
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("ffmpeg", $"-v error -y -f lavfi -i testsrc=size=640x360:rate=25:duration=3 -f lavfi -i sine=duration=3 -shortest \"{movie}\"") { UseShellExecute = false }).WaitForExit();
        MakeDevice("iPhone", "iOS", false);
        Device3 ios = WaitFor(() => DeviceManager.d().FirstOrDefault(x => x.c().DeviceName == "iPhone"));
        using (MediaDetailsForm info = new MediaDetailsForm(ios.q().n().Single(), ios))
        {
            info.Show();
            ListView list = Field<ListView>(Field<GListView>(info, "detailList"), "list");
            Func<string, string> row = name => list.Items.Cast<ListViewItem>().Where(r => r.Text == name).Select(r => r.SubItems.Count > 1 ? r.SubItems[1].Text : "").FirstOrDefault();
            Pump(() => row("Added Date") != null);
            Assert.Equal(new[] { "0:03", "640 X 360", "25 fps" }, new[] { row("Time Length"), row("Resolution"), row("Frame Rate") });
        }
    }

    /// <summary>
    /// A device's playlist and media pages shown in the form, joined as the sync page joins them
    /// (without its shared transfer queue): a playlist opened shows its media.
    /// </summary>
    private static DeviceMediasPage JoinPages(Form form, Device3 device, out DevicePlaylistPage playlists)
    {
        DevicePlaylistPage lists = playlists = new DevicePlaylistPage();
        DeviceMediasPage medias = new DeviceMediasPage();
        form.Controls.Add(lists);
        form.Controls.Add(medias);
        form.Show();
        lists.OnShowPlaylistMedias += info => { medias.Device = device; medias.ShowPlaylistMedias(info, lists.AllMedias); };
        return medias;
    }

    private static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    private string MakeDevice(string name, string platform, bool locked, params string[] media)
    {
        string folder = Path.Combine(root, name);
        Directory.CreateDirectory(Path.Combine(folder, "Playlists"));
        foreach (string file in media)
        {
            string path = Path.Combine(folder, file.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[2048]);
        }
        File.WriteAllText(Path.Combine(folder, "device.ini"), $"name={name}\nplatform={platform}\ncapacity=8GB\nosversion=9\nserial={name}1\nlocked={(locked ? 1 : 0)}\n");
        return folder;
    }

    private static void Pump(Func<bool> done)
    {
        for (int i = 0; i < 100 && !done(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(100);
        }
    }

    private static T WaitFor<T>(Func<T> probe) where T : class
    {
        for (int i = 0; i < 100; i++)
        {
            T value = probe();
            if (value != null)
            {
                return value;
            }
            Thread.Sleep(100);
        }
        throw new TimeoutException();
    }
}
