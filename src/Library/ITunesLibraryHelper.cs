// The program's own access to iTunes' library folder and file: the media folder, the library file
// as loaded for a sync, and the iTunes version.
using System;
using System.IO;
using iTunesLib;
using Syromex.iTunes;

public static class ITunesLibraryHelper
{
    private static ITunesLibrary loaded;

    public static Version libraryVersion
    {
        get
        {
            Version version;
            return Version.TryParse(LibraryStore.Str(LibraryStore.Shared().Root, "Application Version") ?? "", out version) ? version : new Version(12, 0);
        }
    }

    /// <summary>
    /// The folder of the library file.
    /// </summary>
    public static string LibraryPath()
    {
        return AppUtil.ITunesLibraryPath;
    }

    /// <summary>
    /// The "iTunes Media" folder, where iTunes keeps the files it adds.
    /// </summary>
    public static string MediaFolder()
    {
        string folder = LibraryStore.Shared().MediaFolder;
        Directory.CreateDirectory(folder);
        return folder;
    }

    public static ITunesLibrary Library()
    {
        return loaded;
    }

    public static void LoadLibrary()
    {
        loaded = new ITunesLibrary(LibraryStore.Shared());
    }

    public static void SaveLibrary()
    {
        if (loaded != null)
        {
            loaded.Save();
        }
    }

    public static void UnloadLibrary()
    {
        loaded = null;
    }

    /// <summary>
    /// Nothing holds the file open between reads, so there is no lock to close.
    /// </summary>
    public static void CloseLibraryLock()
    {
    }
}
