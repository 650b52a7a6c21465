using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using ZALRELIN.Common;
using ZALRELIN.UI.DeviceResources.Files;

/// <summary>
/// The music library jobs on a library made in a temporary folder (the iTunes stand-in keeps it
/// there). The tests share one library, because the program reads its path once.
/// </summary>
public class LibraryTests : IClassFixture<OnlineMusicFixture>
{
    private readonly OnlineMusicFixture web;

    public LibraryTests(OnlineMusicFixture web)
    {
        this.web = web;
    }

    private static readonly string Root = Path.Combine(Path.GetTempPath(), "gmx-library-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Installs the iTunes stand-in as the README says: a library folder, and the registry's
    /// App Paths entry (Mono keeps the registry under MONO_REGISTRY_PATH) naming an existing file.
    /// </summary>
    static LibraryTests()
    {
        TestLibrary.Install(Root);
    }

    /// <summary>
    /// A one-second tagged WAV file outside the library.
    /// </summary>
    private static string MakeSong(string title, string artist, string album)
    {
        string dir = Path.Combine(Root, "in");
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, title + ".wav");
        TestLibrary.WriteSilentWav(path, 16000);
        using (TagLib.File file = TagLib.File.Create(path))
        {
            file.Tag.Title = title;
            file.Tag.Performers = new[] { artist };
            file.Tag.Album = album;
            file.Save();
        }
        return path;
    }

    private static ItunesMediaItem Read(int trackId)
    {
        ItunesLibraryLoader loader = new ItunesLibraryLoader();
        loader.ParseTracksAndPlaylists(null);
        return loader.GetMediaItems().Values.FirstOrDefault(m => m.TrackID == trackId);
    }

    [Fact]
    public void BrowseListsTheLibrarysSongsInTheMusicPlaylistAndTheLoaderReadsThem()
    {
        Assert.True(ItunesLibraryLoader.IsItunesInstalled());
        int id = ITunesHelper.AddTrackFromFile(MakeSong("Browse Song", "Browse Artist", "Browse Album"));

        // The library page's list is built from its playlist's model.
        ItunesTrack track = new TrackListModel(LibraryService.GetLibrary().GetRoot()).Tracks()[id];
        Assert.Equal("Browse Song", track.GetTitle());
        Assert.Equal("Browse Artist", track.GetFormat());
        Assert.Equal("Browse Album", track.GetGenre());
        Assert.Equal("Browse Artist", Read(id).Artist);
    }

    [Fact]
    public void TheTrackListsNameColumnIsItsWidestAtTheStartSize()
    {
        using (Form form = new Form { ClientSize = new System.Drawing.Size(785, 400) })
        {
            var view = new ITunesResourcesListView(CategoryKind.Music, LibraryService.GetLibrary().GetRoot()) { Dock = DockStyle.Fill };
            form.Controls.Add(view);
            form.CreateControl();
            view.AddColumns(ColumnLayouts.smethod_0(CategoryKind.Music));
            var columns = Field<CustomPhotoView>(view, "listView").Columns;

            Assert.Equal("   Name", columns[1].Text);
            Assert.True(columns.Cast<WUL.Ctrls.GHeader.GHeaderItem>().Skip(2).All(c => c.Width < columns[1].Width));
        }
    }

    [Fact]
    public void AddCopiesTheFileIntoTheMediaFolderAndTheLibraryKeepsIt()
    {
        string song = MakeSong("Added Song", "Add Artist", "Add Album");

        Playlist2 library = LibraryService.GetLibrary().GetRoot();
        var page = new ITunesResourcesMainController(new TrackListModel(library), new NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesMainPage(), new PlaylistTreeNode(library, library.GetName(), "", ""));

        // A drop on the list, as the Add File menu and the folder choice hand their files on.
        page.AddFilesFromDrop(this, new[] { song });
        DateTime end = DateTime.Now.AddSeconds(30);
        ItunesTrack added = null;
        ItunesMediaItem saved = null;
        // The import adds the track first and writes the library file after it, its album last.
        while ((saved == null || saved.Album != "Add Album") && DateTime.Now < end)
        {
            Application.DoEvents();
            added = LibraryService.GetLibrary().ListRoots().FirstOrDefault(t => t.GetDescription() == song);
            saved = added == null ? null : Read(added.GetId());
        }

        Assert.NotNull(saved);
        Assert.Equal("Added Song", saved.MediaName);
        Assert.Equal("Add Album", saved.Album);
        Assert.Contains(added.GetId(), library.GetItems().Select(i => i.Id));
    }

    [Fact]
    public void RefusedFilesOfOneAddLeaveNoRowsInTheList()
    {
        string[] files = { MakeSong("Kept One", "A", "B"), Path.Combine(Root, "in", "refused1.txt"), MakeSong("Kept Two", "A", "B"), Path.Combine(Root, "in", "refused2.txt") };
        File.WriteAllText(files[1], "text");
        File.WriteAllText(files[3], "text");
        Playlist2 music = LibraryService.GetLibrary().GetCurrent();
        var page = new ITunesResourcesMainController(new TrackListModel(music), new NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesMainPage(), new PlaylistTreeNode(music, music.GetName(), "", ""));
        var list = Field<ITunesResourceListController>(page, "listController");
        list.CompleteLoad(null, null);

        page.AddFilesFromDrop(this, files);
        var rows = list.GetView().PhotoItems().Cast<NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem>();
        var added = rows.Where(r => r.Text.StartsWith("Kept") || r.Text.StartsWith("refused"));
        for (DateTime end = DateTime.Now.AddSeconds(30); (added.Count(r => r.ItemStatus == ImportStatus.Imported) < 2 || list.HasActiveItems) && DateTime.Now < end;)
        {
            Application.DoEvents();
        }
        // As the library window refreshes its page once the last import ends.
        page.OnBusyChanged(true);
        for (DateTime end = DateTime.Now.AddSeconds(10); Field<bool>(page, "isReloading") && DateTime.Now < end;)
        {
            Application.DoEvents();
        }

        Assert.Equal(new[] { "Kept One", "Kept Two" }, added.Select(r => r.Text));
    }

    // Add Folder asks to add the folder's files that Add File offers for the list, those to convert included.
    [Fact]
    public void AddFolderAsksToAddTheFilesThatAddFileOffersForTheList()
    {
        string folder = Path.Combine(Root, "folder");
        Directory.CreateDirectory(folder);
        foreach (string name in new[] { "a.flac", "b.mov", "c.mp3", "d.ogg", "e.txt" })
        {
            File.WriteAllText(Path.Combine(folder, name), "x");
        }
        string[] asked = null;
        var header = new ResourcesHeaderView(CategoryKind.Music);
        header.Subscribe<string[]>("RequestAddFiles", (sender, e) => asked = e.GetValue());
        var timer = new Timer { Interval = 500, Enabled = true };
        timer.Tick += delegate
        {
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm");
            if (dialog != null)
            {
                timer.Stop();
                Field<FolderBrowserDialog>(dialog, "owner").SelectedPath = folder;
                ((Button)dialog.AcceptButton).PerformClick();
            }
        };
        Field<ToolStripMenuItem>(header, "miAddFolder").PerformClick();
        timer.Dispose();

        Assert.Equal(new[] { "a.flac", "c.mp3", "d.ogg" }, asked.Select(Path.GetFileName).OrderBy(n => n));
    }

    [Fact]
    public void ARowRemovedFromTheConvertWindowLeavesTheFilesToAdd()
    {
        string ogg = Path.ChangeExtension(MakeSong("Removed Song", "A", "B"), ".ogg");
        // The window lists the file by its extension.
        File.Copy(Path.ChangeExtension(ogg, ".wav"), ogg, true);
        var item = new NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem(string.Empty);
        new TrackController(null, item, ogg, new TrackListModel(LibraryService.GetLibrary().GetRoot()), null);
        var items = new List<WUL.Ctrls.GCustomListViewItem> { item };
        using (var form = new NewTunesGo.DeviceManagerUI.ConvertGuideForm(items, null))
        {
            var rows = Field<WUL.Ctrls.GPhotoView>(form, "lvMedias").Items;
            Control remove = Field<Control>(rows.OfType<NewTunesGo.DeviceManagerUI.ConvertGuideListItem>().Single(), "btnDelete");
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(remove, new object[] { EventArgs.Empty });
            Assert.Empty(rows);
        }
        Assert.Empty(items);
    }

    [Fact]
    public void LibraryFilesOfOneSizeAddedToAPlaylistAreAllCountedAndReplaceAddsThemAll()
    {
        int[] ids = { ITunesHelper.AddTrackFromFile(MakeSong("Twin One", "A", "B")), ITunesHelper.AddTrackFromFile(MakeSong("Twin Two", "A", "B")) };
        Playlist2 playlist = new Playlist2();
        playlist.method_1("Twins");
        LibraryService.AddPlaylistToLibrary(playlist);
        var page = new ITunesResourcesMainController(new TrackListModel(playlist), new NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesMainPage(), new PlaylistTreeNode(playlist, playlist.GetName(), "", ""));
        // The page's load indexes the library, one track of each size.
        Field<ITunesResourceListController>(page, "listController").CompleteLoad(null, null);

        string prompt = null;
        // The question belongs to the main window, which a test has not (an earlier test's is disposed).
        typeof(NewTunesGo.TunesGoForm).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        using (Answer<MessageForm>(f => { prompt = f.labMessage.Text; f.DialogResult = DialogResult.OK; }))
        {
            page.AddFilesFromDrop(this, ids.Select(id => LibraryService.GetLibrary().GetAt(id).GetDescription()).ToArray());
        }
        DateTime end = DateTime.Now.AddSeconds(30);
        while (playlist.GetItems().Count() < 2 && DateTime.Now < end)
        {
            Application.DoEvents();
        }

        Assert.StartsWith("There are 2 items", prompt);
        Assert.Equal(ids, playlist.GetItems().Select(i => i.Id).OrderBy(i => i));
    }

    [Fact]
    public void FilesAddedOnThreeThreadsWhileTheLibraryIsReadAllStayInTheFile()
    {
        string[] songs = Enumerable.Range(0, 90).Select(i => MakeSong("Together " + i, "Together", "Together")).ToArray();
        // A library of its own, so that the other tests' lists stay short.
        string shared = Environment.GetEnvironmentVariable("GARBEMEX_ITUNES_LIBRARY");
        Environment.SetEnvironmentVariable("GARBEMEX_ITUNES_LIBRARY", Path.Combine(Root, "together"));
        int id = new iTunesLib.iTunesAppClass().CreatePlaylist("Together").playlistID;
        // Downloads that end together add their files as DownloadTask does, each on its own thread,
        // while the library page reads the library.
        bool stop = false;
        System.Threading.Thread reader = new System.Threading.Thread(() => { while (!stop) LibraryService.GetLibrary().HasIndex(id); });
        reader.Start();
        System.Threading.Thread[] adders = Enumerable.Range(0, 3).Select(t => new System.Threading.Thread(() =>
        {
            for (int i = t; i < songs.Length; i += 3)
            {
                new iTunesLib.iTunesAppClass().LibrarySource.Playlists.OfType<iTunesLib.IITUserPlaylist>().Single(p => p.playlistID == id).AddFile(songs[i]);
            }
        })).ToArray();
        Array.ForEach(adders, a => a.Start());
        Array.ForEach(adders, a => a.Join());
        stop = true;
        reader.Join();

        int added = ITunesHelper.GetAllPlaylists().Single(p => p.PlayListName == "Together").TrackIDs.Count();
        Environment.SetEnvironmentVariable("GARBEMEX_ITUNES_LIBRARY", shared);
        Assert.Equal(songs.Length, added);
    }

    [Fact]
    public void AFlacConvertedForTheLibraryKeepsItsCover()
    {
        string flac = Path.Combine(Root, "in", "Covered Flac.flac");
        Directory.CreateDirectory(Path.GetDirectoryName(flac));
        Process.Start(new ProcessStartInfo("ffmpeg", "-nostdin -loglevel error -y -f lavfi -i sine=duration=1 -f lavfi -i color=red:s=300x300:d=0.04 -map 0 -map 1 -c:v png -disposition:v attached_pic -metadata title=\"Covered Flac\" \"" + flac + "\"") { UseShellExecute = false }).WaitForExit();
        var item = new NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem(string.Empty);
        bool done = false;
        // As the convert window starts each row's import.
        new TrackController(null, item, flac, new TrackListModel(LibraryService.GetLibrary().GetRoot()), (s, e) => done = true).StartImport();
        for (DateTime end = DateTime.Now.AddSeconds(60); !done && DateTime.Now < end;)
        {
            Application.DoEvents();
        }

        ItunesMediaItem added = ITunesHelper.GetFileTracksById().Values.Single(t => t.MediaName == "Covered Flac");
        Assert.Equal(".mp3", Path.GetExtension(added.LocationPath));
        Assert.True(added.HasArtwork);
    }

    [Fact]
    public void PlaylistsAreMadeFilledRenamedEmptiedAndDeletedInTheLibraryFile()
    {
        int first = ITunesHelper.AddTrackFromFile(MakeSong("List One", "A", "B"));
        int second = ITunesHelper.AddTrackFromFile(MakeSong("List Two", "A", "B"));
        Playlist2 playlist = new Playlist2();
        playlist.method_1("Road Trip");
        LibraryService.AddPlaylistToLibrary(playlist);
        LibraryService.AddPlaylistTrack(playlist, first);
        LibraryService.AddPlaylistTrack(playlist, second);
        playlist.PlaylistName = "Long Road Trip";
        LibraryService.smethod_10(playlist);
        LibraryService.RemoveFromPlaylist(playlist, first);

        iTunesPlaylistItem saved = ITunesHelper.GetAllPlaylists().Single(p => p.PlayListName == "Long Road Trip");
        Assert.Equal(new[] { second }, saved.TrackIDs);

        LibraryService.GetLibrary().Detach(playlist);
        LibraryService.smethod_4();
        Assert.DoesNotContain(ITunesHelper.GetAllPlaylists(), p => p.PlayListName == "Long Road Trip");
    }

    [Fact]
    public void APlaylistReadWhileItsTracksAreAddedAndTakenOutOnAnotherThreadNeverFails()
    {
        int[] ids = { ITunesHelper.AddTrackFromFile(MakeSong("Busy One", "A", "B")), ITunesHelper.AddTrackFromFile(MakeSong("Busy Two", "A", "B")) };
        Playlist2 playlist = new Playlist2();
        playlist.method_1("Busy");
        LibraryService.AddPlaylistToLibrary(playlist);
        // A page reads the playlist while an add or a sync changes it.
        Exception failure = null;
        bool stop = false;
        System.Threading.Thread reader = new System.Threading.Thread(() =>
        {
            try { while (!stop) playlist.GetItems(); }
            catch (Exception e) { failure = e; }
        });
        reader.Start();
        for (int i = 0; i < 20000 && failure == null; i++)
        {
            playlist.Add(ids[i % 2]);
            playlist.Remove(ids[(i + 1) % 2]);
        }
        stop = true;
        reader.Join();
        Assert.Null(failure);
    }

    [Fact]
    public void AClickSelectsAPlaylistAndASecondClickOnItStartsRenamingIt()
    {
        Playlist2 playlist = new Playlist2();
        playlist.method_1("Clicked List");
        LibraryService.AddPlaylistToLibrary(playlist);
        using (Form form = new Form())
        {
            var tree = new WUL.Ctrls.GCustomTreeView { Dock = DockStyle.Fill };
            var node = new PlaylistTreeNode(playlist, playlist.GetName(), "imgNomalPlaylist2", "imgArrow");
            tree.Nodes.Add(node);
            form.Controls.Add(tree);
            form.Show();
            Control edit = Field<Control>(node, "nameEdit");
            Action click = delegate
            {
                var e = new MouseEventArgs(MouseButtons.Left, 1, 60, 10, 0);
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(node, new object[] { e });
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(node, new object[] { e });
                for (DateTime end = DateTime.Now.AddSeconds(10); !node.IsSelected && DateTime.Now < end;)
                {
                    Application.DoEvents();
                }
            };

            click();
            Assert.True(node.IsSelected);
            Assert.False(edit.Visible);
            click();
            Assert.True(edit.Visible);
        }
    }

    // A playlists tree longer than its view shows a vertical scroll bar that reaches its last playlist, and no
    // horizontal bar over nothing.
    [Fact]
    public void APlaylistsTreeLongerThanItsViewScrollsToItsLastPlaylist()
    {
        for (int i = 0; i < 17; i++)
        {
            Playlist2 playlist = new Playlist2();
            playlist.method_1("Scrolled List " + i);
            LibraryService.AddPlaylistToLibrary(playlist);
        }
        using (Form form = new Form { ClientSize = new System.Drawing.Size(800, 300) })
        {
            var library = (NewTunesGo.NewNavigate.MusicLibraryNavigateControl)Activator.CreateInstance(typeof(NewTunesGo.NewNavigate.MusicLibraryNavigateControl), true);
            library.Dock = DockStyle.Fill;
            form.Controls.Add(library);
            form.Show();
            library.method_2();
            var tree = Field<WUL.Ctrls.GCustomTreeView>(library, "tree");
            tree.AutoScrollPosition = new System.Drawing.Point(0, 100000);

            Assert.True(tree.VerticalScroll.Visible);
            Assert.False(tree.HorizontalScroll.Visible);
            Assert.Equal(tree.ClientSize.Height, Field<PlaylistsTreeNode>(library, "playlistsNode").Nodes.Last().Bounds.Bottom);
        }
    }

    [Fact]
    public void DeletingATrackWithItsFileSendsTheFileToTheRecycleBin()
    {
        int id = ITunesHelper.AddTrackFromFile(MakeSong("Binned Song", "A", "B"));
        ItunesTrack track = LibraryService.GetLibrary().GetAt(id);
        string song = track.GetDescription();
        PendingFilesTask task = new PendingFilesTask(null, new List<ItunesTrack> { track }, LibraryService.GetLibrary().GetRoot(), true);
        TaskManager.Instance.GetTasks().AddItem(task);
        task.Start();
        task.WaitForCompletion(60000);

        Assert.False(File.Exists(song));
        string trash = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Trash");
        string info = Directory.GetFiles(Path.Combine(trash, "info"), "*.trashinfo").Single(f => File.ReadAllText(f).Contains("Path=" + new Uri(song).AbsolutePath + "\n"));
        string binned = Path.Combine(trash, "files", Path.GetFileNameWithoutExtension(info));
        Assert.True(File.Exists(binned));
        File.Delete(binned);
        File.Delete(info);
    }

    [Fact]
    public void EditedTagsAreWrittenToTheLibraryUnderTheCrossedNames()
    {
        int id = ITunesHelper.AddTrackFromFile(MakeSong("Old Title", "Old Artist", "Old Album"));
        // The edit panel as the library page opens it; typing goes into its boxes, then Save.
        var model = new NewTunesGo.iTunesLibraryManager.Models.TrackModel(id, LibraryService.GetInstance().GetTrack(id), CategoryKind.Music);
        using (Form page = new Form())
        {
            var controller = new MediaInfoEditController(model, new MediaInfoEditView());
            page.Controls.Add(controller.GetView());
            page.CreateControl();
            Field<Control>(controller.GetView(), "txtName").Text = "New Title";
            Field<Control>(controller.GetView(), "txtArtist").Text = "New Artist";
            Field<Control>(controller.GetView(), "txtAlbum").Text = "New Album";
            bool done = false;
            controller.Subscribe<NewTunesGo.iTunesLibraryManager.Models.TrackModel>("MediaEditSaveInfoDone", delegate { done = true; });
            Control save = Field<Control>(controller.GetView(), "btnSave");
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(save, new object[] { EventArgs.Empty });
            for (int i = 0; i < 200 && !done; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            Assert.True(done);
            // Selecting the saved track again refreshes its cached editor from the track.
            controller.OnBusyChanged(true);
            Assert.Equal("New Album", Field<Control>(controller.GetView(), "txtAlbum").Text);
        }

        ItunesMediaItem read = Read(id);
        Assert.Equal("New Title", read.MediaName);
        Assert.Equal("New Artist", read.Artist);
        Assert.Equal("New Album", read.Album);
        using (TagLib.File file = TagLib.File.Create(LibraryService.GetLibrary().GetAt(id).GetDescription()))
        {
            Assert.Equal("New Title", file.Tag.Title);
            Assert.Equal("New Artist", file.Tag.FirstPerformer);
        }
    }

    [Fact]
    public void TagsSavedOnTheMusicPageShowOnTheLibraryPagesRowAndInItsInfo()
    {
        int id = ITunesHelper.AddTrackFromFile(MakeSong("Seen Title", "Seen Artist", "Seen Album"));
        // The Music and Library pages, as the library window keeps both once shown.
        var pages = new[] { LibraryService.GetLibrary().GetCurrent(), LibraryService.GetLibrary().GetRoot() }.Select(p => new ITunesResourcesMainController(new TrackListModel(p), new NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesMainPage(), new PlaylistTreeNode(p, p.GetName(), "", ""))).ToArray();
        var lists = pages.Select(p => Field<ITunesResourceListController>(p, "listController")).ToArray();
        Array.ForEach(lists, l => l.CompleteLoad(null, null));
        var rows = lists.Select(l => Field<Dictionary<int, TrackController>>(l, "controllers")[id]).ToArray();
        // Edit music info on the Music page's row: a new title, then Save.
        lists[0].Publish("RequesEditMediaInfo", rows[0].GetModel());
        var editor = Field<MediaInfoEditController>(pages[0], "editController");
        Field<Control>(editor.GetView(), "txtName").Text = "Shown Title";
        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Field<Control>(editor.GetView(), "btnSave"), new object[] { EventArgs.Empty });
        for (DateTime end = DateTime.Now.AddSeconds(10); rows[1].GetModel().Name != "Shown Title" && DateTime.Now < end;)
        {
            Application.DoEvents();
        }

        // The Library row (its search matches the model), and Get Info, which reads the track.
        Assert.Equal("Shown Title", rows[1].GetView().Text);
        Assert.Equal("Shown Title", rows[1].GetModel().OriginalObj.GetTitle());
        Assert.Equal(new FileInfo(rows[1].GetModel().OriginalObj.GetDescription()).Length, rows[1].GetModel().OriginalObj.GetTrackNumber());
    }

    [Fact]
    public void SelectAllAndTheArrowKeysDuringASearchTakeOnlyTheRowsShown()
    {
        int sought = ITunesHelper.AddTrackFromFile(MakeSong("Sought Song", "S", "S"));
        ITunesHelper.AddTrackFromFile(MakeSong("Hidden Song", "S", "S"));
        Playlist2 music = LibraryService.GetLibrary().GetCurrent();
        var page = new ITunesResourcesMainController(new TrackListModel(music), new NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesMainPage(), new PlaylistTreeNode(music, music.GetName(), "", ""));
        var list = Field<ITunesResourceListController>(page, "listController");
        list.CompleteLoad(null, null);
        using (Form form = new Form())
        {
            list.GetView().Dock = DockStyle.Fill;
            form.Controls.Add(list.GetView());
            form.Show();
            list.ApplySearchText("Sought Song");
            var rows = Field<Dictionary<int, TrackController>>(list, "controllers");
            for (DateTime end = DateTime.Now.AddSeconds(10); rows.Values.Count(r => r.GetView().Visible) != 1 && DateTime.Now < end;)
            {
                Application.DoEvents();
            }

            // The header's box, as Ctrl+A: Export and Delete take the selection.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list.GetView().SelectAllCheckBox(), new object[] { EventArgs.Empty });

            Assert.Equal(new[] { rows[sought].GetView() }, list.GetView().SelectedItems().Cast<object>());

            // Down from the one row shown does not move on to the row after it, which the search hides.
            var listView = Field<WUL.Ctrls.GCustomListBox>(list.GetView(), "listView");
            listView.SelectedItem = rows[sought].GetView();
            Control body = (Control)typeof(WUL.Ctrls.GCustomListBox).GetProperty("Body", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(listView);
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(body, new object[] { new KeyEventArgs(Keys.Down) });

            Assert.Equal(new[] { rows[sought].GetView() }, list.GetView().SelectedItems().Cast<object>());
        }
    }

    [Fact]
    public void RowsSelectedBeforeASearchAreNoLongerSelectedOnceItHidesThem()
    {
        int kept = ITunesHelper.AddTrackFromFile(MakeSong("Kept Song", "K", "K"));
        ITunesHelper.AddTrackFromFile(MakeSong("Dropped Song", "K", "K"));
        using (Form form = new Form())
        {
            var list = ShowTrackList(form);
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list.GetView().SelectAllCheckBox(), new object[] { EventArgs.Empty });
            list.ApplySearchText("Kept Song");
            var rows = Field<Dictionary<int, TrackController>>(list, "controllers");
            for (DateTime end = DateTime.Now.AddSeconds(10); rows.Values.Count(r => r.GetView().Visible) != 1 && DateTime.Now < end;)
            {
                Application.DoEvents();
            }

            // Delete, Export and Share take the selection: the rows the search hides are out of it.
            Assert.Equal(new[] { rows[kept].GetView() }, list.GetView().SelectedItems().Cast<object>());
        }
    }

    // A reload with the edit panel open selects the edited track's row again, or the first row where that
    // track is gone; a row the search hides stays out of the selection that Delete and Export take.
    [Fact]
    public void TheEditedTracksRowSelectedAgainAfterAReloadIsNotSelectedWhileASearchHidesIt()
    {
        int edited = ITunesHelper.AddTrackFromFile(MakeSong("Edited Hidden", "E", "E"));
        ITunesHelper.AddTrackFromFile(MakeSong("Searched Shown", "E", "E"));
        using (Form form = new Form())
        {
            var list = ShowTrackList(form);
            list.ApplySearchText("Searched Shown");
            var rows = Field<Dictionary<int, TrackController>>(list, "controllers");
            for (DateTime end = DateTime.Now.AddSeconds(10); rows.Values.Count(r => r.GetView().Visible) != 1 && DateTime.Now < end;)
            {
                Application.DoEvents();
            }

            list.ScrollToItemById(edited);
            Assert.Empty(list.GetView().SelectedItems().Cast<object>());
            // A track no longer in the list: its first row, which the search hides.
            list.ScrollToItemById(-1);
            Assert.Empty(list.GetView().SelectedItems().Cast<object>());
        }
    }

    // A search made with the list scrolled down shows the rows it keeps down to the list's foot, with no empty
    // space below them while some sit above the view; and the list's scroll bar spans those rows: its thumb dragged to the
    // foot shows the last of them at the foot of the view, where the bar kept the whole list's range and scrolled past
    // them into blank space.
    [Fact]
    public void AfterASearchTheListScrollsToTheLastRowItKeepsAndNoFurther()
    {
        for (int i = 0; i < 16; i++)
        {
            ITunesHelper.AddTrackFromFile(MakeSong((i % 2 == 0 ? "Ranged Kept " : "Ranged Past ") + i, "R", "R"));
        }
        using (Form form = new Form { ClientSize = new System.Drawing.Size(500, 160) })
        {
            var list = ShowTrackList(form);
            var rows = Field<Dictionary<int, TrackController>>(list, "controllers");
            ScrollableControl body = (ScrollableControl)typeof(WUL.Ctrls.GCustomListBox).GetProperty("Body", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Field<WUL.Ctrls.GCustomListBox>(list.GetView(), "listView"));
            body.AutoScrollPosition = new System.Drawing.Point(0, 100000);
            list.ApplySearchText("Ranged Kept");
            for (DateTime end = DateTime.Now.AddSeconds(10); rows.Values.Count(r => r.GetView().Visible) != 8 && DateTime.Now < end;)
            {
                Application.DoEvents();
            }
            // The view's foot is above the horizontal scroll bar.
            int foot = body.ClientSize.Height - (body.HorizontalScroll.Visible ? SystemInformation.HorizontalScrollBarHeight : 0);
            Assert.True(rows.Values.Where(r => r.GetView().Visible).Max(r => r.GetView().Bounds.Bottom) >= foot);
            body.AutoScrollPosition = new System.Drawing.Point(0, 100000);

            Assert.Equal(foot, rows.Values.Where(r => r.GetView().Visible).Max(r => r.GetView().Bounds.Bottom));
        }
    }

    // A list whose columns fit its width shows no horizontal scroll bar beside its vertical one (the track list, its
    // columns sized to its width, and Get Info's), where its rows kept the columns' width past the room that bar leaves.
    [Fact]
    public void AListWhoseColumnsFitItShowsNoHorizontalScrollBar()
    {
        int id = 0;
        for (int i = 0; i < 6; i++)
        {
            id = ITunesHelper.AddTrackFromFile(MakeSong("Fitted Song " + i, "F", "F"));
        }
        using (Form form = new Form { ClientSize = new System.Drawing.Size(785, 160) })
        {
            var list = ShowTrackList(form);
            ScrollableControl body = (ScrollableControl)typeof(WUL.Ctrls.GCustomListBox).GetProperty("Body", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Field<WUL.Ctrls.GCustomListBox>(list.GetView(), "listView"));

            Assert.True(body.VerticalScroll.Visible);
            Assert.False(body.HorizontalScroll.Visible);
        }
        using (var info = new NewTunesGo.iTunesLibraryManager.iTunesMediaDetailsForm(LibraryService.GetLibrary().GetAt(id)))
        {
            info.Show();
            ListView list = Field<ListView>(Field<WUL.Ctrls.GListView>(info, "detailList"), "list");
            for (DateTime end = DateTime.Now.AddSeconds(10); list.Items.Count < 2 && DateTime.Now < end;)
            {
                Application.DoEvents();
            }
            Func<string, bool> shown = bar => ((ScrollBar)typeof(ListView).GetField(bar, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list)).Visible;

            Assert.True(shown("v_scroll"));
            Assert.False(shown("h_scroll"));
        }
    }

    // Get Info of a video shows the frame rate read from its file.
    [Fact]
    public void GetInfoOfAVideoShowsItsFrameRate()
    {
        string clip = Path.Combine(Root, "Ten Frames.mp4");
        Process.Start(new ProcessStartInfo("ffmpeg", $"-v error -y -f lavfi -i testsrc=size=160x120:rate=10:duration=2 \"{clip}\"") { UseShellExecute = false }).WaitForExit();
        using (var info = new NewTunesGo.iTunesLibraryManager.iTunesMediaDetailsForm(LibraryService.GetLibrary().GetAt(ITunesHelper.AddTrackFromFile(clip))))
        {
            info.Show();
            ListView list = Field<ListView>(Field<WUL.Ctrls.GListView>(info, "detailList"), "list");
            ListViewItem rate = null;
            for (DateTime end = DateTime.Now.AddSeconds(10); (rate = list.Items.Cast<ListViewItem>().FirstOrDefault(r => r.Text == "Frame Rate")) == null && DateTime.Now < end;)
            {
                Application.DoEvents();
            }

            Assert.Equal("10 fps", rate.SubItems[1].Text);
        }
    }

    [Fact]
    public void ARowLeftThroughTheListsScrollBarIsNoLongerHighlighted()
    {
        int id = ITunesHelper.AddTrackFromFile(MakeSong("Hovered Song", "H", "H"));
        for (int i = 0; i < 4; i++)
        {
            ITunesHelper.AddTrackFromFile(MakeSong("Song Under " + i, "H", "H"));
        }
        using (Form form = new Form { ClientSize = new System.Drawing.Size(500, 160) })
        {
            var list = ShowTrackList(form);
            var row = Field<Dictionary<int, TrackController>>(list, "controllers")[id].GetView();
            row.EnsureVisible();
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;

            // The pointer rests on the row, then moves on to the list's scroll bar, which stands over the row's right end.
            Cursor.Position = row.PointToScreen(new System.Drawing.Point(20, row.Height / 2));
            typeof(Control).GetMethod("OnMouseEnter", flags).Invoke(row, new object[] { EventArgs.Empty });
            Cursor.Position = row.PointToScreen(new System.Drawing.Point(row.Owner.Width - 4, row.Height / 2));
            typeof(Control).GetMethod("WndProc", flags).Invoke(row, new object[] { Message.Create(row.Handle, 0x02A3, IntPtr.Zero, IntPtr.Zero) });

            Assert.NotEqual(Field<WUL.Ctrls.GCustomListBox>(list.GetView(), "listView").HotlightBackColor, row.BackColor);
        }
    }

    // A row that a window (a dialog, a menu) comes to stand over loses its highlight, where it stayed lit after the
    // window had gone, the pointer being over the row's place when the window took it.
    [Fact]
    public void ARowThatAWindowStandsOverIsNoLongerHighlighted()
    {
        int id = ITunesHelper.AddTrackFromFile(MakeSong("Covered Song", "C", "C"));
        using (Form form = new Form { ClientSize = new System.Drawing.Size(500, 160) })
        {
            var list = ShowTrackList(form);
            var row = Field<Dictionary<int, TrackController>>(list, "controllers")[id].GetView();
            row.EnsureVisible();
            Cursor.Position = row.PointToScreen(new System.Drawing.Point(row.Width / 2, row.Height / 2));
            typeof(Control).GetMethod("OnMouseEnter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(row, new object[] { EventArgs.Empty });
            using (Form over = new Form { StartPosition = FormStartPosition.Manual, Location = Cursor.Position - new System.Drawing.Size(50, 20), Size = new System.Drawing.Size(200, 100) })
            {
                over.Show();
                for (DateTime end = DateTime.Now.AddSeconds(5); row.Hot && DateTime.Now < end;)
                {
                    Application.DoEvents();
                }
            }

            Assert.NotEqual(Field<WUL.Ctrls.GCustomListBox>(list.GetView(), "listView").HotlightBackColor, row.BackColor);
        }
    }

    // The top bar's search box, shown on the library area, filters the open playlist's tracks.
    [Fact]
    public void TheTopBarsSearchFiltersTheOpenPlaylistsTracks()
    {
        int kept = ITunesHelper.AddTrackFromFile(MakeSong("Top Kept", "T", "T"));
        ITunesHelper.AddTrackFromFile(MakeSong("Top Dropped", "T", "T"));
        using (Form form = new Form())
        {
            // The program's one library area, made anew: an earlier test's window disposed the one made there.
            var library = (NewTunesGo.NewNavigate.MusicLibraryNavigateControl)Activator.CreateInstance(typeof(NewTunesGo.NewNavigate.MusicLibraryNavigateControl), true);
            library.Dock = DockStyle.Fill;
            form.Controls.Add(library);
            form.Show();
            library.method_2();
            var page = Field<ITunesResourcesMainController>(Field<NewTunesGo.iTunesLibraryManager.iTunesResourcesMainForm>(library, "resourcesForm"), "currentResController");
            var rows = Field<Dictionary<int, TrackController>>(Field<ITunesResourceListController>(page, "listController"), "controllers");
            for (DateTime end = DateTime.Now.AddSeconds(10); !rows.ContainsKey(kept) && DateTime.Now < end;)
            {
                Application.DoEvents();
            }

            library.method_46("Top Kept");
            for (DateTime end = DateTime.Now.AddSeconds(10); rows.Values.Count(r => r.GetView().Visible) != 1 && DateTime.Now < end;)
            {
                Application.DoEvents();
            }

            Assert.Equal(new[] { kept }, rows.Where(r => r.Value.GetView().Visible).Select(r => r.Key));

            // A list opened while the box holds the text shows what it matches.
            var forms = Field<NewTunesGo.iTunesLibraryManager.iTunesResourcesMainForm>(library, "resourcesForm");
            forms.ShowResourceNode((PlaylistTreeNode)Field<PlaylistsTreeNode>(library, "playlistsNode").Nodes[1], false);
            var musicList = Field<ITunesResourceListController>(Field<ITunesResourcesMainController>(forms, "currentResController"), "listController");
            var music = Field<Dictionary<int, TrackController>>(musicList, "controllers");
            for (DateTime end = DateTime.Now.AddSeconds(10); !music.ContainsKey(kept) && DateTime.Now < end;)
            {
                Application.DoEvents();
            }
            Assert.Equal(new[] { kept }, music.Where(r => r.Value.GetView().Visible).Select(r => r.Key));

            // With the box cleared, the list's own header box filters it, and the list shown again keeps that filter.
            library.method_46("");
            for (DateTime end = DateTime.Now.AddSeconds(10); !music[kept].GetView().Visible && DateTime.Now < end;)
            {
                Application.DoEvents();
            }
            Field<WUL.Ctrls.GEdit>(Field<ITunesResourcesMainController>(forms, "currentResController").HeaderView(), "ricSearch").Text = "Top Dropped";
            for (DateTime end = DateTime.Now.AddSeconds(10); music[kept].GetView().Visible && DateTime.Now < end;)
            {
                Application.DoEvents();
            }
            // The first list, filtered from the top bar's box before it was cleared, shows all its rows again.
            forms.ShowResourceNode((PlaylistTreeNode)Field<PlaylistsTreeNode>(library, "playlistsNode").Nodes[0], false);
            for (DateTime end = DateTime.Now.AddSeconds(10); !rows.Values.All(r => r.GetView().Visible) && DateTime.Now < end;)
            {
                Application.DoEvents();
            }
            Assert.True(rows.Values.All(r => r.GetView().Visible));
            forms.ShowResourceNode((PlaylistTreeNode)Field<PlaylistsTreeNode>(library, "playlistsNode").Nodes[1], false);
            for (DateTime end = DateTime.Now.AddSeconds(3); DateTime.Now < end;)
            {
                Application.DoEvents();
            }
            Assert.DoesNotContain(kept, music.Where(r => r.Value.GetView().Visible).Select(r => r.Key));
        }
    }

    // The row of a track deleted from the library leaves the list and goes with it when its window closes, where it
    // was left to its finalizer, which at exit disposed the row's search button on the finalizer thread.
    [Fact]
    public void TheRowOfADeletedTrackIsDisposedWithItsList()
    {
        int id = ITunesHelper.AddTrackFromFile(MakeSong("Deleted Row", "D", "D"));
        NewTunesGo.Controls.ButtonTextCustomListViewSubItem cell;
        using (Form form = new Form())
        {
            var list = ShowTrackList(form);
            var row = Field<Dictionary<int, TrackController>>(list, "controllers")[id].GetView();
            cell = (NewTunesGo.Controls.ButtonTextCustomListViewSubItem)row.SubItems[1];
            // As the pointer on the row shows it.
            cell.ButtonVisible = true;
            ITunesHelper.DeleteTrack(id);
            list.CompleteLoad(null, null);
            Assert.DoesNotContain(row, list.GetView().PhotoItems().Cast<object>());
        }
        Assert.True(cell.IsDisposed);
        Assert.True(cell.btButton.IsDisposed);
    }

    // A playlist download that ends opens its playlist on the library area, whose list loads on a
    // thread of its own; the first song it queues on the bottom player is set from the window's thread.
    [Fact]
    public void APlaylistOpenedAsItsDownloadEndsQueuesItsFirstSongFromTheWindowsThread()
    {
        TestLibrary.DropDisposedPlayer();
        var pl = (iTunesLib.IITUserPlaylist)new iTunesLib.iTunesAppClass().CreatePlaylist("Queued List");
        pl.AddFile(MakeSong("Queued First", "Queued Artist", "Queued Album"));
        AudioPlayControl player = AudioPlayControl.GetInstance();
        Label title = player.Controls.OfType<Panel>().Single().Controls.OfType<Label>().Single(l => l.Dock == DockStyle.Top);
        using (Form form = new Form())
        {
            var library = (NewTunesGo.NewNavigate.MusicLibraryNavigateControl)Activator.CreateInstance(typeof(NewTunesGo.NewNavigate.MusicLibraryNavigateControl), true);
            form.Controls.Add(library);
            form.Controls.Add(player);
            form.Show();
            // Mono's check of a control changed from a thread other than its window's.
            bool check = Control.CheckForIllegalCrossThreadCalls;
            Control.CheckForIllegalCrossThreadCalls = true;
            try
            {
                library.method_25("Queued List");
                for (DateTime end = DateTime.Now.AddSeconds(10); title.Text != "Queued First - Queued Artist" && DateTime.Now < end;)
                {
                    Application.DoEvents();
                }
            }
            finally
            {
                Control.CheckForIllegalCrossThreadCalls = check;
                form.Controls.Remove(player);
            }
            Assert.Equal("Queued First - Queued Artist", title.Text);
        }
    }

    /// <summary>The Library page's track list, loaded and shown in the form.</summary>
    private static ITunesResourceListController ShowTrackList(Form form)
    {
        Playlist2 music = LibraryService.GetLibrary().GetCurrent();
        var page = new ITunesResourcesMainController(new TrackListModel(music), new NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesMainPage(), new PlaylistTreeNode(music, music.GetName(), "", ""));
        var list = Field<ITunesResourceListController>(page, "listController");
        list.CompleteLoad(null, null);
        list.GetView().Dock = DockStyle.Fill;
        form.Controls.Add(list.GetView());
        form.Show();
        return list;
    }

    private static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    /// <summary>
    /// Answers the first dialog of type T that opens (on this thread's message loop) with the result.
    /// </summary>
    private static Timer Answer<T>(Action<T> answer) where T : Form
    {
        Timer timer = new Timer { Interval = 200 };
        timer.Tick += delegate
        {
            T form = Application.OpenForms.OfType<T>().FirstOrDefault();
            if (form != null)
            {
                timer.Stop();
                answer(form);
            }
        };
        timer.Start();
        return timer;
    }

    [Fact]
    public void ExportCopiesTheTracksFilesAndAsksBeforeOverwriting()
    {
        string first = LibraryService.GetLibrary().GetAt(ITunesHelper.AddTrackFromFile(MakeSong("Export One", "A", "B"))).GetDescription();
        string second = LibraryService.GetLibrary().GetAt(ITunesHelper.AddTrackFromFile(MakeSong("Export Two", "A", "B"))).GetDescription();
        string folder = Path.Combine(Root, "export");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, Path.GetFileName(second)), "kept");

        // As the library page does it: the task in the operation window, the prompt on its thread.
        using (Form page = new Form())
        {
            page.CreateControl();
            bool done = false;
            // The question shows whole: its text ends inside the box.
            int textRight = 0;
            OverwriteConfirmTask task = new OverwriteConfirmTask(page, new List<string> { first, second }, folder);
            using (var window = new NewTunesGo.iTunesLibraryManager.Views.MediaOperationForm(task, Tier.Tier1))
            using (Answer<CopyFileConfirmForm>(f => { textRight = Field<Control>(f, "labTitle").Right - f.ClientSize.Width; f.DialogResult = DialogResult.No; }))
            using (Timer close = new Timer { Interval = 200 })
            {
                // After the window's own handler, which shows the end text.
                task.Completed += delegate { done = true; };
                close.Tick += delegate { if (done) { close.Stop(); window.Close(); } };
                close.Start();
                window.ShowDialog(page);
                Assert.Contains("1 files", Field<Control>(window, "lbContent").Text);
                Assert.True(textRight <= 0, textRight.ToString());
            }
        }

        Assert.Equal(File.ReadAllBytes(first), File.ReadAllBytes(Path.Combine(folder, Path.GetFileName(first))));
        Assert.Equal("kept", File.ReadAllText(Path.Combine(folder, Path.GetFileName(second))));
    }

    [Fact]
    public void SharingAPlaylistSendsItsSongsToTheSite()
    {
        int id = ITunesHelper.AddTrackFromFile(MakeSong("Shared Song", "Share Artist", "Share Album"));
        Playlist2 playlist = new Playlist2();
        playlist.method_1("Shared List");
        LibraryService.AddPlaylistToLibrary(playlist);
        LibraryService.AddPlaylistTrack(playlist, id);
        var controller = new ITunesResourcesMainController(new TrackListModel(playlist), new NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesMainPage(), new PlaylistTreeNode(playlist, playlist.GetName(), "", ""));
        string received = Path.Combine(web.Server.DataDir, "received");
        int before = Directory.Exists(received) ? Directory.GetDirectories(received).Length : 0;

        string link = null;
        using (Answer<SharePlaylistForm>(f =>
        {
            f.GetType().GetMethod("Share", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, null);
            link = Field<TextBox>(f, "txtLink").Text;
            f.Close();
        }))
        {
            typeof(ITunesResourcesMainController).GetMethod("OnSharePlaylist", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controller, new object[] { null, new ValueEventArgs<string>("") });
        }

        string receipt = Directory.GetDirectories(received).OrderBy(d => d).Skip(before).Single(d => d.Contains("share"));
        string body = File.ReadAllText(Path.Combine(receipt, "body.bin"));
        Assert.Contains("Shared List", body);
        Assert.Contains("Shared Song", body);
        Assert.Contains("Share Artist", body);
        Assert.Contains("\"durationMs\":\"00:01\"", body);
        // The link shows the shared playlist.
        string shared = new System.Net.WebClient().DownloadString(link);
        Assert.Contains("Shared List", shared);
        Assert.Contains("Shared Song - Share Artist", shared);
    }
}
