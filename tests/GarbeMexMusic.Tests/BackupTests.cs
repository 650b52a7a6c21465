using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using NewTunesGo.BackupiTunesLibrary;
using Xunit;
using ZALRELIN.TaskManagement;

/// <summary>
/// Backing up a small library made in a temporary folder, and restoring the backup into a new,
/// empty library.
/// </summary>
public class BackupTests
{
    private static string MakeLibrary(string root)
    {
        string folder = Path.Combine(root, "iTunes");
        Environment.SetEnvironmentVariable("GARBEMEX_ITUNES_LIBRARY", folder);
        return folder;
    }

    private static string MakeSong(string root, string title)
    {
        string path = Path.Combine(root, title + ".wav");
        TestLibrary.WriteSilentWav(path, 1600);
        using (TagLib.File file = TagLib.File.Create(path))
        {
            file.Tag.Title = title;
            file.Save();
        }
        return path;
    }

    private static T Run<T>(T task) where T : TaskItem
    {
        TaskManager.Instance.GetTasks().AddItem(task);
        task.Start();
        task.WaitForCompletion(60000);
        return task;
    }

    /// <summary>
    /// A library of two songs, both in the playlist "Road Trip", backed up into a folder of the
    /// temporary root: the zip's path.
    /// </summary>
    private static string BackUp(string root)
    {
        MakeLibrary(root);
        FileLibrary library = LibraryService.GetLibrary();
        Playlist2 playlist = new Playlist2();
        playlist.method_1("Road Trip");
        LibraryService.AddPlaylistToLibrary(playlist);
        foreach (string title in new[] { "Harbour Lights", "Night Train" })
        {
            LibraryService.AddPlaylistTrack(playlist, ITunesHelper.AddTrackFromFile(MakeSong(root, title)));
        }
        BackUpFileDescribe describe = new BackUpFileDescribe();
        describe.SetTotalCount(2);
        describe.SetTotalSize(library.ListChildren(playlist.GetPersistentId()).Sum(t => (long)t.GetTrackNumber()));
        Run(new BackUpLibraryTaskItem(Path.Combine(root, "BackUp"), library, describe, new Dictionary<ulong, string> { { playlist.GetPersistentId(), playlist.GetName() } }));
        return describe.GetFilePath();
    }

    /// <summary>
    /// Runs the test on libraries in a new temporary folder, then points the program back at the
    /// library it had.
    /// </summary>
    private static void InTemporaryFolder(Action<string> test)
    {
        string old = Environment.GetEnvironmentVariable("GARBEMEX_ITUNES_LIBRARY");
        try
        {
            test(Path.Combine(Path.GetTempPath(), "gmx-backup-" + Guid.NewGuid().ToString("N")));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GARBEMEX_ITUNES_LIBRARY", old);
        }
    }

    [Fact]
    public void TheBackupHoldsThePlaylistsFilesTheNameMapAndTheLibraryXml()
    {
        InTemporaryFolder(root =>
        {
            using (ZipArchive zip = ZipFile.OpenRead(BackUp(root)))
            {
                string[] names = zip.Entries.Select(e => e.FullName).OrderBy(n => n).ToArray();
                Assert.Equal(new[] { "FileContrastDic.xml", "GarbeMexMusicLibrary.xml", "Media/Harbour Lights.wav", "Media/Night Train.wav" }, names);
                using (StreamReader reader = new StreamReader(zip.GetEntry("GarbeMexMusicLibrary.xml").Open()))
                {
                    Assert.Contains("Road Trip", reader.ReadToEnd());
                }
                using (StreamReader reader = new StreamReader(zip.GetEntry("FileContrastDic.xml").Open()))
                {
                    Assert.Contains("Value=\"Night Train.wav\"", reader.ReadToEnd());
                }
            }
        });
    }

    [Fact]
    public void RestoringIntoAnEmptyLibraryBringsBackTheTracksAndThePlaylist()
    {
        InTemporaryFolder(root =>
        {
            string backup = BackUp(root);
            MakeLibrary(Path.Combine(root, "empty"));
            FileLibrary library = LibraryService.GetLibrary();
            Assert.Null(library.GetByName("Road Trip"));

            string restored = Path.Combine(root, "Restored");
            Assert.Equal(TaskState.Finished, Run(new RestoreBackUpLibraryTaskItem(backup, restored, library)).State);

            Playlist2 playlist = library.GetByName("Road Trip");
            Assert.NotNull(playlist);
            List<ItunesTrack> tracks = library.ListChildren(playlist.GetPersistentId());
            Assert.Equal(new[] { "Harbour Lights", "Night Train" }, tracks.Select(t => t.GetTitle()).OrderBy(t => t).ToArray());
            Assert.All(tracks, t => Assert.True(File.Exists(t.GetDescription()) && t.GetDescription().StartsWith(restored)));
        });
    }

    [Fact]
    public void RestoringIntoTheSameLibraryAddsOnlyTheTrackAndPlaylistThatWereDeleted()
    {
        InTemporaryFolder(root =>
        {
            string backup = BackUp(root);
            FileLibrary library = LibraryService.GetLibrary();
            Playlist2 playlist = library.GetByName("Road Trip");
            ITunesHelper.DeleteTrack(library.ListChildren(playlist.GetPersistentId()).Single(t => t.GetTitle() == "Night Train").GetId());
            library.Detach(playlist);
            LibraryService.smethod_4();

            Assert.Equal(TaskState.Finished, Run(new RestoreBackUpLibraryTaskItem(backup, Path.Combine(root, "Restored"), library)).State);

            string[] both = { "Harbour Lights", "Night Train" };
            Assert.Equal(both, library.ListRoots().Select(t => t.GetTitle()).OrderBy(t => t).ToArray());
            Assert.Equal(both, library.ListChildren(library.GetByName("Road Trip").GetPersistentId()).Select(t => t.GetTitle()).OrderBy(t => t).ToArray());
        });
    }

    [Fact]
    public void ABackupWhoseFilesAreGoneFailsAndWritesNoZip()
    {
        InTemporaryFolder(root =>
        {
            MakeLibrary(root);
            FileLibrary library = LibraryService.GetLibrary();
            Playlist2 playlist = new Playlist2();
            playlist.method_1("Gone");
            LibraryService.AddPlaylistToLibrary(playlist);
            LibraryService.AddPlaylistTrack(playlist, ITunesHelper.AddTrackFromFile(MakeSong(root, "Lost Song")));
            File.Delete(library.ListChildren(playlist.GetPersistentId()).Single().GetDescription());
            string folder = Path.Combine(root, "BackUp");
            Assert.Equal(TaskState.Failed, Run(new BackUpLibraryTaskItem(folder, library, new BackUpFileDescribe(), new Dictionary<ulong, string> { { playlist.GetPersistentId(), "Gone" } })).State);
            Assert.Empty(Directory.GetFiles(folder));
        });
    }

    [Fact]
    public void AZipWithoutTheLibraryXmlIsNotRestored()
    {
        InTemporaryFolder(root =>
        {
            string backup = BackUp(root);
            string broken = Path.Combine(root, "broken.zip");
            File.Copy(backup, broken);
            using (ZipArchive zip = ZipFile.Open(broken, ZipArchiveMode.Update))
            {
                zip.GetEntry("GarbeMexMusicLibrary.xml").Delete();
            }
            MakeLibrary(Path.Combine(root, "empty"));
            FileLibrary library = LibraryService.GetLibrary();
            Assert.Equal(TaskState.Failed, Run(new RestoreBackUpLibraryTaskItem(broken, Path.Combine(root, "Restored"), library)).State);
            Assert.Null(library.GetByName("Road Trip"));
            Assert.Empty(library.ListRoots());
        });
    }
}
