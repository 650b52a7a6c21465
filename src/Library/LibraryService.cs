// The program's own entry to the music library: the one FileLibrary over the iTunes library file,
// and the changes made to it (playlists and their tracks), saved back to the file.
using System;
using System.Linq;
using iTunesLib;

public static class LibraryService
{
    private static FileLibrary library;

    public static FileLibrary GetLibrary()
    {
        if (library == null)
        {
            library = new FileLibrary();
            library.Open();
        }
        return library;
    }

    public static FileLibrary smethod_1()
    {
        return GetLibrary();
    }

    public static FileLibrary GetInstance()
    {
        return GetLibrary();
    }

    public static FileLibrary GetCurrent()
    {
        return GetLibrary();
    }

    /// <summary>
    /// The library without reading the file again.
    /// </summary>
    public static FileLibrary GetMusicLibraryNoLoad()
    {
        return library ?? GetLibrary();
    }

    public static void EnsureLoaded()
    {
        GetLibrary().Open();
    }

    /// <summary>
    /// Ends a library sync: the next use reads the file as it was written.
    /// </summary>
    public static void FinishOutputiTunesLib()
    {
        GetLibrary().Refresh();
    }

    /// <summary>
    /// Saves the library file.
    /// </summary>
    public static void smethod_4()
    {
        GetLibrary().Save();
    }

    /// <summary>
    /// Adds the track to the playlist (once) and saves.
    /// </summary>
    public static void AddPlaylistTrack(Playlist2 playlist, int trackId)
    {
        if (playlist != null && GetLibrary().HasIndex(trackId) && !playlist.ContainsTrack(trackId))
        {
            playlist.Add(trackId);
            smethod_4();
        }
    }

    /// <summary>
    /// Puts a playlist made in the program into the library.
    /// </summary>
    public static void AddPlaylistToLibrary(Playlist2 playlist)
    {
        GetLibrary().Attach(playlist);
        smethod_4();
    }

    /// <summary>
    /// Saves a playlist's changes (its name, its entries).
    /// </summary>
    public static void smethod_10(Playlist2 playlist)
    {
        if (playlist != null)
        {
            GetLibrary().Attach(playlist);
            smethod_4();
        }
    }

    /// <summary>
    /// Takes the track out of the playlist and saves; out of the library's own playlist, the track
    /// leaves the library, as in iTunes.
    /// </summary>
    public static void RemoveFromPlaylist(Playlist2 playlist, int trackId)
    {
        if (playlist != null && playlist.method_6() == GetLibrary().GetRoot().method_6())
        {
            ITunesHelper.DeleteTrack(trackId);
        }
        else if (playlist != null && playlist.ContainsTrack(trackId))
        {
            playlist.Remove(trackId);
            smethod_4();
        }
    }

    /// <summary>
    /// The library track of a device track copied to this path, or null.
    /// </summary>
    public static ItunesTrack smethod_13(DeviceTrack item, string path)
    {
        return FindByPath(path);
    }

    public static ItunesTrack FindCopiedTrack(MediaItem2 item, string path)
    {
        return FindByPath(path);
    }

    private static ItunesTrack FindByPath(string path)
    {
        return GetLibrary().ListRoots().FirstOrDefault(t => string.Equals(t.GetDescription(), path, StringComparison.OrdinalIgnoreCase));
    }
}
