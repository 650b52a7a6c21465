/*
 * Reads the iTunes library XML plist found under AppUtil.ITunesLibraryPath into a dictionary of
 * tracks keyed by track ID, a list of playlists, and, in one variant, a dictionary of built-in
 * playlists keyed by their Distinguished Kind. Each Begin method queues one of four parse methods
 * on the thread pool. Each parse finds the file through the cached GetItunesMusicPath, replaces
 * most control characters with spaces in filterSpecialChars, loads the text into an XmlDocument
 * and walks it through PlistDictionary. Results go into instance fields that the Get methods
 * return and the Set methods replace, and subscribers are then notified through one of two handler
 * chains with a null sender and null arguments. Static helpers check the registry for the iTunes
 * executable and its file version, delete the library XML copy that is not in use, and deserialize
 * other XML files with XmlSerializer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Threading;
using Microsoft.Win32;
using ZALRELIN.Common;
public class ItunesLibraryLoader
{
    #region list
    /// <summary>
    /// Registry key under HKLM whose default (unnamed) value holds the full path of the iTunes
    /// executable; IsItunesInstalled and GetItunesVersion both read it first.
    /// </summary>
    private const string itunesAppKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\iTunes.exe";

    /// <summary>
    /// Second HKLM key that IsItunesInstalled reads only when the App Paths check fails; its "path"
    /// value is tested as an executable path.
    /// </summary>
    private const string registeredKeyPath = @"SOFTWARE\Apple Computer, Inc.\iPod\RegisteredApps\4";

    /// <summary>
    /// Gate checked by every Begin method; while false, nothing is queued and no handler is raised.
    /// </summary>
    private bool canLoad = true;

    /// <summary>
    /// Static cache of the library XML path, shared by all instances; it is filled lazily by
    /// GetItunesMusicPath.
    /// </summary>
    private static string itunesXMLPath;

    /// <summary>
    /// Tracks keyed by their "Track ID"; each full parse replaces the whole instance rather than
    /// editing it, so a reference taken earlier keeps the old data.
    /// </summary>
    private Dictionary<int, ItunesMediaItem> mediaItems;

    /// <summary>
    /// Playlists in plist order, excluding master and folder playlists and the skipped
    /// Distinguished Kinds; replaced by ParsePlaylists and the two track-and-playlist parses.
    /// </summary>
    private List<iTunesPlaylistItem> playlistItems;

    /// <summary>
    /// Built-in playlists keyed by DistinguishedKindValue; only ParseTracksAndPlaylistKinds fills
    /// it.
    /// </summary>
    private Dictionary<int, iTunesPlaylistItem> playlistsByKind;

    /// <summary>
    /// Subscribed through AddLoadedHandler and raised at the end of ParsePlaylists,
    /// ParseTracksAndPlaylists and ParseTracksAndPlaylistKinds, on the thread-pool thread that ran
    /// the parse.
    /// </summary>
    private EventHandler MediaDataUpdated;

    /// <summary>
    /// Subscribed through AddReloadedHandler and raised only at the end of
    /// ParseTracksAndPlaylistContents, which BeginReload queues.
    /// </summary>
    private EventHandler PlaylistUpdatedEvt;

    #endregion

    /// <summary>
    /// Explicit values pin each member's integer, so reordering the members does not change the
    /// numbers stored or compared elsewhere.
    /// </summary>
    public enum PlaylistCategory
    {
        Movies = 0,
        TvShows = 1,
        Music = 2,
        Podcasts = 3,
        ITunesU = 4,
        MusicVideo = 5,
        Audiobooks = 6,
        Other = 7,
    }

    /// <summary>
    /// Returns the cached library path, searching only while the cache is null or empty; an empty
    /// search result is stored but not treated as found, so the directory is searched again on the
    /// next call until one of the two XML files appears.
    /// </summary>
    public static string GetItunesMusicPath()
    {
        if (string.IsNullOrEmpty(itunesXMLPath))
        {
            itunesXMLPath = FindLibraryXmlPath();
            Logger.b("iTunesMusicPath:" + itunesXMLPath, ZALRELIN.Common.LogLevel.Info);
        }
        return itunesXMLPath;
    }


    /// <summary>
    /// Removes whichever of the two library XML names in the library directory is not the path
    /// GetItunesMusicPath reports. Because FindLibraryXmlPath prefers "iTunes Library.xml", when
    /// both files exist the "iTunes Music Library.xml" copy is deleted and the other is kept.
    /// </summary>
    public static void DeleteStaleLibraryFiles()
    {
        string path = AppUtil.ITunesLibraryPath;
        string str2 = Path.Combine(path, "iTunes Library.xml");
        string str3 = Path.Combine(path, "iTunes Music Library.xml");
        if (File.Exists(str2))
        {
            // CompareTo returns non-zero only when the strings differ, so the file the loader
            // reads is never deleted; if the cached path is empty, both existing files differ from
            // it and are deleted.
            if (str2.CompareTo(GetItunesMusicPath()) != 0)
            {
                // A failed delete (file locked, access denied) is swallowed and the method goes on
                // to the second file.
                try
                {
                    File.Delete(str2);
                }
                catch
                {
                }
            }
        }
        if (File.Exists(str3))
        {
            if (str3.CompareTo(GetItunesMusicPath()) != 0)
            {
                try
                {
                    File.Delete(str3);
                }
                catch
                {
                }
            }
        }
    }
    /// <summary>
    /// Gets the default iTunes XML file.
    /// </summary>
    /// <returns>The default iTunes XML file.</returns>
    public static string FindLibraryXmlPath()
    {
        string itunesLibraryDir = AppUtil.ITunesLibraryPath;
        string itunesLibraryPath = Path.Combine(itunesLibraryDir, "iTunes Library.xml");
        // "iTunes Library.xml" is checked first, so it wins when both names are present; the older
        // "iTunes Music Library.xml" name is the fallback.
        if (File.Exists(itunesLibraryPath))
        {
            return itunesLibraryPath;
        }

        itunesLibraryPath = Path.Combine(itunesLibraryDir, "iTunes Music Library.xml");
        if (File.Exists(itunesLibraryPath))
        {
            return itunesLibraryPath;
        }

        // With neither file present the result is empty, File.Exists then fails in every parse
        // method, and they return without raising any handler.
        return string.Empty;
    }
    /// <summary>
    /// Check if itunes is installed on the system
    /// </summary>
    /// <returns></returns>
    public static bool IsItunesInstalled()
    {
        // Starts false, so any failure along the way, including an exception, leaves the method
        // reporting that iTunes is not installed.
        bool isInstalled = false;
        try
        {
            // OpenSubKey returns null when the key is absent, which the null check turns into "not
            // found by this route" rather than an exception.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(itunesAppKeyPath))
            {
                if (key != null)
                {
                    // GetValue("") reads the key's default value; if that value is missing,
                    // ToString on null throws, the catch below swallows it, and the second
                    // registry check is skipped as well.
                    isInstalled = File.Exists(key.GetValue("").ToString());
                }
            }

            // The second key is consulted only when the App Paths entry is missing or points to a
            // file that does not exist.
            if (!isInstalled)
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(registeredKeyPath))
                {
                    if (key != null)
                    {
                        // A missing "path" value throws here and ends the search with false
                        // through the catch below.
                        string keyValue = key.GetValue("path").ToString();
                        isInstalled = File.Exists(keyValue);

                        if (!isInstalled)
                        {
                            // Every "(x86)" substring is removed and the edited path is checked
                            // once more.
                            keyValue = keyValue.Replace("(x86)", "");
                            isInstalled = File.Exists(keyValue);
                        }
                    }
                }
            }

        }
        catch (Exception)
        {
        }
        // True only if one of the up to three File.Exists checks succeeded before any exception.
        return isInstalled;
    }
    /// <summary>
    /// Check the default iTunes version on the system.
    /// </summary>
    /// <returns>The version string.</returns>
    public static string GetItunesVersion()
    {
        // Exceptions from opening the key, and the cast below when the default value is not a
        // string, are outside the try and reach the caller.
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(itunesAppKeyPath))
        {
            if (key != null)
            {
                // The direct cast yields null when the default value is absent, which the empty
                // check below maps to a null result.
                string exePath = (string)key.GetValue("");
                if (!string.IsNullOrEmpty(exePath))
                {
                    try
                    {
                        // FileVersion is the version string embedded in the executable's version
                        // resource; it can itself be null when the file has no such resource.
                        return FileVersionInfo.GetVersionInfo(exePath).FileVersion;
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.Message);
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Returns the live dictionary, not a copy; it is null until a parse or SetMediaItems assigns
    /// it.
    /// </summary>
    public Dictionary<int, ItunesMediaItem> GetMediaItems()
    {
        return this.mediaItems;
    }

    /// <summary>
    /// The reference check skips the assignment when the same instance is passed back; the
    /// dictionary is stored as given, so later changes by the caller are seen here.
    /// </summary>
    public void SetMediaItems(Dictionary<int, ItunesMediaItem> value)
    {
        if (!object.ReferenceEquals(value, this.mediaItems))
        {
            this.mediaItems = value;
        }
    }

    /// <summary>
    /// Returns the live list, or null before any parse that sets it; FindPlaylist relies on it.
    /// </summary>
    public List<iTunesPlaylistItem> GetPlaylists()
    {
        return this.playlistItems;
    }

    /// <summary>
    /// Stores the caller's list instance directly; passing the current instance is a no-op.
    /// </summary>
    public void SetPlaylists(List<iTunesPlaylistItem> value)
    {
        if (!object.ReferenceEquals(value, this.playlistItems))
        {
            this.playlistItems = value;
        }
    }

    /// <summary>
    /// Null until ParseTracksAndPlaylistKinds has run or SetPlaylistsByKind is called.
    /// </summary>
    public Dictionary<int, iTunesPlaylistItem> GetPlaylistsByKind()
    {
        return this.playlistsByKind;
    }

    /// <summary>
    /// Stores the caller's dictionary instance directly; passing the current instance is a no-op.
    /// </summary>
    public void SetPlaylistsByKind(Dictionary<int, iTunesPlaylistItem> value)
    {
        if (!object.ReferenceEquals(value, this.playlistsByKind))
        {
            this.playlistsByKind = value;
        }
    }

    /// <summary>
    /// Handlers added here run after ParsePlaylists, ParseTracksAndPlaylists and
    /// ParseTracksAndPlaylistKinds finish, on a thread-pool thread.
    /// </summary>
    public void AddLoadedHandler(EventHandler handler)
    {
        MediaDataUpdated += handler;
    }

    public void RemoveLoadedHandler(EventHandler handler)
    {
        MediaDataUpdated -= handler;
    }

    /// <summary>
    /// Handlers added here run after ParseTracksAndPlaylistContents finishes, on a thread-pool
    /// thread.
    /// </summary>
    public void AddReloadedHandler(EventHandler handler)
    {
        PlaylistUpdatedEvt += handler;
    }

    public void RemoveReloadedHandler(EventHandler handler)
    {
        PlaylistUpdatedEvt -= handler;
    }

    /// <summary>
    /// Returns at once; the parse runs later on a pool thread and reports completion through the
    /// loaded handlers.
    /// </summary>
    public void BeginLoadTracksAndPlaylists()
    {
        if (!canLoad)
            return;

        // The parse ignores the state argument, so queuing with no state is enough.
        ThreadPool.QueueUserWorkItem(new WaitCallback(ParseTracksAndPlaylists));
    }

    /// <summary>
    /// Queues a playlist-only parse; mediaItems is left as it was.
    /// </summary>
    public void BeginLoadPlaylists()
    {
        if (!canLoad)
        {
            return;
        }
        ThreadPool.QueueUserWorkItem(new WaitCallback(ParsePlaylists));
    }

    /// <summary>
    /// Queues the parse that fills playlistsByKind; completion is reported through the loaded
    /// handlers.
    /// </summary>
    public void BeginLoadTracksAndPlaylistKinds()
    {
        if (!canLoad)
        {
            return;
        }
        ThreadPool.QueueUserWorkItem(new WaitCallback(ParseTracksAndPlaylistKinds));
    }

    /// <summary>
    /// The only entry point that queues ParseTracksAndPlaylistContents, whose completion goes
    /// through the reloaded handlers instead of the loaded ones.
    /// </summary>
    public void BeginReload()
    {
        if (!canLoad)
        {
            return;
        }
        ThreadPool.QueueUserWorkItem(new WaitCallback(ParseTracksAndPlaylistContents));
    }

    /// <summary>
    /// Copies the buffer into a string, replacing each character in the listed ranges with a space;
    /// tab (9), line feed (10) and carriage return (13) pass through, as do all other characters.
    /// </summary>
    private string filterSpecialChars(char[] chars)
    {
        StringBuilder builder = new StringBuilder();
        foreach (char c in chars)
        {
            int code = c;
            if ((code >= 0 && code <= 8) || (code >= 11 && code <= 12) || (code >= 14 && code <= 32) || code == 65534)
            {
                builder.Append(" ");
            }
            else
            {
                builder.Append(c);
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Rebuilds only playlistItems from the library file and then raises the loaded handlers. The
    /// object parameter lets it serve as a WaitCallback and is not read.
    /// </summary>
    public void ParsePlaylists(Object param)
    {
        // When no library file is found, the method returns without raising the handler.
        if (File.Exists(GetItunesMusicPath()))
        {
            try
            {
                string xml = string.Empty;
                string filePath = GetItunesMusicPath();
                using (StreamReader sr = new StreamReader(filePath, Encoding.UTF8))
                {
                    // The array is sized by the file's byte length, while ReadBlock counts
                    // characters; slots that get no character stay '\0', which filterSpecialChars
                    // turns into spaces. For a 1,000-byte ASCII file, 999 characters are read and
                    // the last slot becomes a trailing space.
                    char[] originalXml = new char[(int)sr.BaseStream.Length];
                    // For an empty file the count is -1, ReadBlock throws, and the outer catch
                    // handles it, so the handler below is still raised with playlistItems
                    // unchanged.
                    sr.ReadBlock(originalXml, 0, (int)sr.BaseStream.Length - 1);
                    xml = filterSpecialChars(originalXml);
                }

                XmlDocument myXmlDocument = new XmlDocument(new NameTable());
                // A null resolver stops LoadXml from fetching external resources such as the plist
                // DTD named in the document type.
                myXmlDocument.XmlResolver = null;
                myXmlDocument.Normalize();
                try
                {
                    myXmlDocument.LoadXml(xml);
                }
                catch (Exception ex)
                {
                    string logMsg = "App List XML Load Exception" + ex.StackTrace.ToString();
                    Trace.WriteLine(logMsg);

                    // Returning from inside the outer try skips the handler call at the end, so
                    // subscribers are not told about an unparsable file.
                    return;
                }
                // The field is replaced before filling, so a reader on another thread can see a
                // partly filled list while the loop runs.
                playlistItems = new List<iTunesPlaylistItem>();
                PlistDictionary sections = new PlistDictionary(myXmlDocument);
                //playlist media information
                if (sections.ContainsKey("Playlists"))
                {
                    // The casts assume the plist "Playlists" array becomes an ArrayList of
                    // dictionaries; a mismatched shape throws, the outer catch logs it, and the
                    // playlists read so far are kept.
                    ArrayList playLists = (ArrayList)sections["Playlists"];
                    foreach (object obj in playLists)
                    {
                        ArrayList tempPlayList;
                        Dictionary<string, object> playlist = (Dictionary<string, object>)obj;
                        int distingNum;
                        if (playlist.ContainsKey("Distinguished Kind"))
                        {
                            // This parse is outside any inner try, so a non-numeric value ends the
                            // whole loop through the outer catch.
                            distingNum = int.Parse(playlist["Distinguished Kind"].ToString());
                            switch (distingNum)
                            {
                                case 26:
                                case 59: //iTunes DJ
                                    continue;
                                 
                            }
                            switch (distingNum)
                            {
                                case 7://music
                                case 57://recently added
                                    continue;
                            }
                            switch (distingNum)
                            {
                                case 6: //download
                                case 58://purchased
                                    continue;
                            }
                        }
                        // Master and folder playlists produce nothing; every other playlist that
                        // passed the kind filter is added below.
                        if (playlist.ContainsKey("Master") || playlist.ContainsKey("Folder"))
                        { //Not this one
                        }
                        else
                        {
                            iTunesPlaylistItem playlistItem = new iTunesPlaylistItem();
                            // A playlist lacking "Playlist ID" or "Name" throws
                            // KeyNotFoundException here, which stops the loop through the outer
                            // catch.
                            playlistItem.PlaylistID = playlist["Playlist ID"].ToString();
                            playlistItem.PlayListName = playlist["Name"].ToString();
                            if (playlist.ContainsKey("Distinguished Kind"))
                            {
                                try
                                {
                                    playlistItem.DistinguishedKindValue = int.Parse(playlist["Distinguished Kind"].ToString());
                                }
                                catch
                                {//Cannot convert to number
                                }
                            }
                            // "Music" is tested first, so a playlist with both "Music" and
                            // "Movies" keys is classed as CloudPlaylist; in this method
                            // "Audiobooks" is tested before "Music Video".
                            if (playlist.ContainsKey("Music"))
                            {
                                playlistItem.PlaylstType = PlaylistKind.CloudPlaylist;
                            }
                            else
                            {
                                if (playlist.ContainsKey("Movies"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.ITunesMoviesPlaylist;
                                }
                                else if (playlist.ContainsKey("TV Shows"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.ITunesTVShowsPlaylist;
                                }
                                else if (playlist.ContainsKey("Podcasts"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.ITunesPodcastsPlaylist;
                                }
                                else if (playlist.ContainsKey("iTunesU"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.ItunesUPlaylist;
                                }
                                else if (playlist.ContainsKey("Audiobooks"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.AudiobookPlaylist;
                                }
                                else if (playlist.ContainsKey("Music Video"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.MusicVideoPlaylist;
                                }
                                else
                                {
                                    playlistItem.PlaylstType = PlaylistKind.MyPlaylist;
                                }
                            }

                            // When the key is absent, TrackIDs is left as the new item holds it.
                            if (playlist.ContainsKey("Playlist Items"))//This playlist contains tracks
                            {
                                tempPlayList = (ArrayList)playlist["Playlist Items"];
                                playlistItem.TrackIDs = new int[tempPlayList.Count];
                                int i = 0;
                                foreach (object track in tempPlayList)
                                {
                                    PlistDictionary trackDict = (PlistDictionary)track;
                                    // IDs are copied in plist order and not checked against any
                                    // track list, so they can name tracks that other parses drop
                                    // for being missing on disk or PDFs.
                                    playlistItem.TrackIDs[i] = int.Parse(trackDict["Track ID"].ToString());
                                    i++;
                                }
                            }

                            if (playlist.ContainsKey("Smart Info"))
                            {
                                playlistItem.IsSmart = true;
                            }
                            playlistItems.Add(playlistItem);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("itunesXMl" + e.Message);
            }

            // Raised after a successful parse and also after any exception caught by the outer
            // catch, but not when the file is missing or LoadXml fails.
            if (MediaDataUpdated != null)
                MediaDataUpdated(null, null);
        }
    }

    /// <summary>
    /// Rebuilds both tracks and playlists into local collections, tags track membership for
    /// audiobook and music-video playlists through AddToPlaylist, then raises the reloaded
    /// handlers. Unlike the other parses, it gives a "Movies" playlist extra track IDs taken from
    /// the parsed tracks and removes duplicate IDs inside each playlist.
    /// </summary>
    public void ParseTracksAndPlaylistContents(Object param)
    {
        if (File.Exists(GetItunesMusicPath()))
        {
            try
            {
                string xml = string.Empty;
                string filePath = GetItunesMusicPath();
                using (StreamReader sr = new StreamReader(filePath, Encoding.UTF8))
                {
                    char[] originalXml = new char[(int)sr.BaseStream.Length];
                    sr.ReadBlock(originalXml, 0, (int)sr.BaseStream.Length - 1);
                    xml = filterSpecialChars(originalXml);
                }

                XmlDocument myXmlDocument = new XmlDocument(new NameTable());
                myXmlDocument.XmlResolver = null;
                myXmlDocument.Normalize();
                try
                {
                    myXmlDocument.LoadXml(xml);
                }
                catch (Exception ex)
                {
                    string logMsg = "App List XML Load Exception" + ex.StackTrace.ToString();
                    Trace.WriteLine(logMsg);

                    return;
                }

                // Results are built in locals and published to the fields only once each is
                // complete, so readers never see a half-filled collection from this method.
                Dictionary<int, ItunesMediaItem> mediaDic = new Dictionary<int, ItunesMediaItem>();
                List<iTunesPlaylistItem> allPlaylists = new List<iTunesPlaylistItem>();
                PlistDictionary sections = new PlistDictionary(myXmlDocument);

                //track media information
                if (sections.ContainsKey("Tracks"))
                {
                    PlistDictionary tracks = (PlistDictionary)sections["Tracks"];
                    // Entries whose value is not a PlistDictionary are skipped by the null check
                    // below rather than throwing.
                    foreach (KeyValuePair<string, object> media in (Dictionary<string, object>)tracks)
                    {
                        PlistDictionary media3 = media.Value as PlistDictionary;
                        if (media3 == null)
                            continue;

                        // Every space is removed from the Location string before it goes to
                        // PathNormalizer.c.
                        string Location = PathNormalizer.c(PlistDictionary.b(media3, "Location").Replace(" ", ""));
                        if (File.Exists(Location.Replace("file://localhost/", string.Empty)))
                        {
                            Location = Location.Replace("file://localhost/", string.Empty);
                        }
                        else if (File.Exists(Location.Replace("file://localhost", string.Empty)))
                        {
                            Location = Location.Replace("file://localhost", string.Empty);
                        }

                        // A track is kept only when its resolved file exists and is not a PDF;
                        // dropped tracks leave no entry, although playlists may still list their
                        // IDs.
                        if (File.Exists(Location) && !Location.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                        {
                            ItunesMediaItem itunesMedia = new ItunesMediaItem();
                            string extension = Path.GetExtension(Location);
                            // The test is a case-insensitive substring search in the extension
                            // list string, and string_1 is checked before string_0.
                            // Path.GetExtension returns an empty string for a file without an
                            // extension, and every string contains the empty string, so such files
                            // get Category2.
                            if (MediaExtensions.string_1.ToUpper().Contains(extension.ToUpper()))
                            {
                                itunesMedia.MediaType = ItunesMediaItem.MediaCategory.Category2;
                            }
                            else if (MediaExtensions.string_0.ToUpper().Contains(extension.ToUpper()))
                            {
                                itunesMedia.MediaType = ItunesMediaItem.MediaCategory.Category1;
                            }

                            // The first matching key wins in the order Podcast, iTunesU, TV Show,
                            // Music Video; with none of them, BelongPlaylist keeps the value the
                            // new item was constructed with.
                            if (media3.ContainsKey("Podcast"))
                            {
                                itunesMedia.BelongPlaylist = PlaylistKind.ITunesPodcastsPlaylist;
                            }
                            else if (media3.ContainsKey("iTunesU"))
                            {
                                itunesMedia.BelongPlaylist = PlaylistKind.ItunesUPlaylist;
                            }
                            else if (media3.ContainsKey("TV Show"))
                            {
                                itunesMedia.BelongPlaylist = PlaylistKind.ITunesTVShowsPlaylist;
                            }
                            else if (media3.ContainsKey("Music Video"))
                            {
                                itunesMedia.BelongPlaylist = PlaylistKind.MusicVideoPlaylist;
                            }

                            // A missing or non-numeric "Track ID" throws and ends the whole parse
                            // through the outer catch, before any field is assigned.
                            itunesMedia.TrackID = int.Parse(media3["Track ID"].ToString());
                            itunesMedia.LocationPath = Location;
                            itunesMedia.MediaName = PlistDictionary.b(media3, "Name");
                            object size;
                            // Convert.ToInt64 accepts the parsed plist integer whatever numeric
                            // type it holds; a missing size is recorded as 0.
                            if (media3.TryGetValue("Size", out size))
                            {
                                itunesMedia.Size = Convert.ToInt64(size);
                            }
                            else
                            {
                                itunesMedia.Size = 0L;
                            }
                            itunesMedia.Album = PlistDictionary.b(media3, "Album");
                            itunesMedia.Artist = PlistDictionary.b(media3, "Artist");
                            itunesMedia.Genre = PlistDictionary.b(media3, "Genre");
                            // Add throws on a repeated track ID, which ends the parse through the
                            // outer catch and leaves both fields unchanged.
                            mediaDic.Add(itunesMedia.TrackID, itunesMedia);
                        }
                    }
                }

                // Assigned before the playlist loop because AddToPlaylist walks mediaItems;
                // without this step it would tag tracks in the previous dictionary instead of
                // mediaDic.
                mediaItems = mediaDic;

                //playlist media information
                if (sections.ContainsKey("Playlists"))
                {
                    ArrayList playLists = (ArrayList)sections["Playlists"];
                    foreach (object obj in playLists)
                    {
                        List<int> trackIds = new List<int>();
                        ArrayList tempPlayList;
                        Dictionary<string, object> playlist = (Dictionary<string, object>)obj;
                        // Distinguished Kinds 26, 59, 7, 57, 6 and 58 are dropped here; three
                        // switches give the same result as one.
                        if (playlist.ContainsKey("Distinguished Kind"))
                        {
                            int distingNum = int.Parse(playlist["Distinguished Kind"].ToString());
                            switch (distingNum)
                            {
                                case 26:
                                case 59://iTunes DJ
                                    continue;
                            }
                            switch (distingNum)
                            {
                                case 7://music
                                case 57://recently added
                                    continue;
                            }
                            switch (distingNum)
                            {
                                case 6: //download
                                case 58://purchased
                                    continue;
                            }
                        }
                        if (playlist.ContainsKey("Master") || playlist.ContainsKey("Folder"))
                        { //Not this one
                        }
                        else
                        {
                            iTunesPlaylistItem playlistItem = new iTunesPlaylistItem();
                            playlistItem.PlaylistID = playlist["Playlist ID"].ToString();
                            playlistItem.PlayListName = playlist["Name"].ToString();
                            if (playlist.ContainsKey("Distinguished Kind"))
                            {
                                try
                                {
                                    playlistItem.DistinguishedKindValue = int.Parse(playlist["Distinguished Kind"].ToString());
                                }
                                catch
                                { //Cannot convert the value
                                }
                            }
                            if (playlist.ContainsKey("Music"))
                            {
                                playlistItem.PlaylstType = PlaylistKind.CloudPlaylist;
                            }
                            else
                            {
                                if (playlist.ContainsKey("Movies"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.ITunesMoviesPlaylist;
                                    // The Movies playlist is seeded with every parsed track whose
                                    // BelongPlaylist equals MyPlaylist and whose MediaType is
                                    // Category2, in dictionary order, before its own listed items
                                    // are appended.
                                    foreach (KeyValuePair<int, ItunesMediaItem> kvp in mediaDic)
                                    {
                                        if (kvp.Value.BelongPlaylist == PlaylistKind.MyPlaylist && kvp.Value.MediaType == ItunesMediaItem.MediaCategory.Category2)
                                            trackIds.Add(kvp.Value.TrackID);
                                    }
                                }
                                else if (playlist.ContainsKey("TV Shows"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.ITunesTVShowsPlaylist;
                                }
                                else if (playlist.ContainsKey("Podcasts"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.ITunesPodcastsPlaylist;
                                }
                                else if (playlist.ContainsKey("iTunesU"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.ItunesUPlaylist;
                                }
                                else if (playlist.ContainsKey("Music Video"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.MusicVideoPlaylist;
                                }
                                else if (playlist.ContainsKey("Audiobooks"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.AudiobookPlaylist;
                                }
                                else
                                {
                                    playlistItem.PlaylstType = PlaylistKind.MyPlaylist;
                                }
                            }

                            if (playlist.ContainsKey("Playlist Items"))//This playlist contains tracks
                            {
                                tempPlayList = (ArrayList)playlist["Playlist Items"];

                                foreach (object track in tempPlayList)
                                {
                                    PlistDictionary trackDict = (PlistDictionary)track;
                                    int trackId = int.Parse(trackDict["Track ID"].ToString());
                                    // Contains keeps each ID once, so a track already added from
                                    // mediaDic or listed twice is not repeated; the check is a
                                    // linear scan, so cost grows with the square of the playlist's
                                    // length.
                                    if(!trackIds.Contains(trackId))
                                        trackIds.Add(trackId);
                                }
                            }

                            // TrackIDs is always assigned here, even with no items, so
                            // AddToPlaylist below always has an array to iterate.
                            playlistItem.TrackIDs = new int[trackIds.Count];
                            int i = 0;
                            foreach (int id in trackIds)
                            {
                                playlistItem.TrackIDs[i] = id;
                                i++;
                            }

                            // Runs for every kept playlist; only audiobook and music-video
                            // playlists change anything, and a later playlist overwrites the
                            // BelongPlaylist set by an earlier one for the same track.
                            AddToPlaylist(playlistItem);

                            if (playlist.ContainsKey("Smart Info"))
                            {
                                playlistItem.IsSmart = true;
                            }
                            allPlaylists.Add(playlistItem);
                        }
                    }


                }
                // Playlists are published only after the whole loop succeeds; an exception in the
                // loop leaves the old list in place while mediaItems already holds the new tracks.
                playlistItems = allPlaylists;
            }
            catch (Exception e)
            {
                Trace.WriteLine("itunesXMl" + e.Message);
            }

            // Raised on success and after a caught exception, but not when the file is missing or
            // LoadXml fails.
            if (PlaylistUpdatedEvt != null)
                PlaylistUpdatedEvt(null, null);
        }
    }

    /// <summary>
    /// Rebuilds tracks and playlists directly into the fields and then raises the loaded handlers.
    /// It applies the same track filters as ParseTracksAndPlaylistContents but keeps each
    /// playlist's IDs exactly as listed, with no Movies seeding and no duplicate removal.
    /// </summary>
    public void ParseTracksAndPlaylists(Object param)
    {
        if (File.Exists(GetItunesMusicPath()))
        {
            try
            {
                string xml = string.Empty;
                string filePath = GetItunesMusicPath();
                using (StreamReader sr = new StreamReader(filePath, Encoding.UTF8))
                {
                    char[] originalXml = new char[(int)sr.BaseStream.Length];
                    sr.ReadBlock(originalXml, 0, (int)sr.BaseStream.Length - 1);
                    xml = filterSpecialChars(originalXml);
                }

                XmlDocument myXmlDocument = new XmlDocument(new NameTable());
                myXmlDocument.XmlResolver = null;
                myXmlDocument.Normalize();
                try
                {
                    myXmlDocument.LoadXml(xml);
                }
                catch (Exception ex)
                {
                    string logMsg = "App List XML Load Exception" + ex.StackTrace.ToString();
                    Trace.WriteLine(logMsg);

                    return;
                }
                // Both fields are replaced before filling, so other threads can observe partial
                // collections, and after an exception they keep whatever was added up to that
                // point.
                mediaItems = new Dictionary<int, ItunesMediaItem>();
                playlistItems = new List<iTunesPlaylistItem>();
                PlistDictionary sections = new PlistDictionary(myXmlDocument);


                //track media information
                if (sections.ContainsKey("Tracks"))
                {
                    var media0 = (PlistDictionary)sections["Tracks"];

                    foreach (KeyValuePair<string, object> media in (Dictionary<string, object>)media0)
                    {
                        PlistDictionary media3 = media.Value as PlistDictionary;
                        if (media3 == null)
                            continue;

                        // Location handling matches ParseTracksAndPlaylistContents: spaces are
                        // stripped, the value passes through PathNormalizer.c, and the localhost
                        // prefix is removed with or without its slash, whichever leaves an
                        // existing file.
                        string Location = PathNormalizer.c(PlistDictionary.b(media3, "Location").Replace(" ", ""));
                        if (File.Exists(Location.Replace("file://localhost/", string.Empty)))
                        {
                            Location = Location.Replace("file://localhost/", string.Empty);
                        }
                        else if (File.Exists(Location.Replace("file://localhost", string.Empty)))
                        {
                            Location = Location.Replace("file://localhost", string.Empty);
                        }

                        if (File.Exists(Location) && !Location.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                        {
                            ItunesMediaItem itunesMedia = new ItunesMediaItem();
                            string extension = Path.GetExtension(Location);

                            if (MediaExtensions.string_1.ToUpper().Contains(extension.ToUpper()))
                            {
                                itunesMedia.MediaType = ItunesMediaItem.MediaCategory.Category2;
                            }
                            else if (MediaExtensions.string_0.ToUpper().Contains(extension.ToUpper()))
                            {
                                itunesMedia.MediaType = ItunesMediaItem.MediaCategory.Category1;
                            }

                            if (media3.ContainsKey("Podcast"))
                            {
                                itunesMedia.BelongPlaylist = PlaylistKind.ITunesPodcastsPlaylist;
                            }
                            else if (media3.ContainsKey("iTunesU"))
                            {
                                itunesMedia.BelongPlaylist = PlaylistKind.ItunesUPlaylist;
                            }
                            else if (media3.ContainsKey("TV Show"))
                            {
                                itunesMedia.BelongPlaylist = PlaylistKind.ITunesTVShowsPlaylist;
                            }
                            else if (media3.ContainsKey("Music Video"))
                            {
                                itunesMedia.BelongPlaylist = PlaylistKind.MusicVideoPlaylist;
                            }

                            itunesMedia.TrackID = int.Parse(media3["Track ID"].ToString());
                            itunesMedia.LocationPath = Location;
                            itunesMedia.MediaName = PlistDictionary.b(media3, "Name");
                            object size;
                            if (media3.TryGetValue("Size", out size))
                            {
                                itunesMedia.Size = Convert.ToInt64(size);
                            }
                            else
                            {
                                itunesMedia.Size = 0L;
                            }
                            //track information
                            itunesMedia.Album = PlistDictionary.b(media3, "Album");
                            itunesMedia.Artist = PlistDictionary.b(media3, "Artist");
                            itunesMedia.Genre = PlistDictionary.b(media3, "Genre");
                            // A repeated track ID throws here and stops parsing; playlists are
                            // then left empty because the playlist loop never runs.
                            mediaItems.Add(itunesMedia.TrackID, itunesMedia);
                        }
                    }
                }
                //playlist media information
                if (sections.ContainsKey("Playlists"))
                {
                    ArrayList playLists = (ArrayList)sections["Playlists"];
                    foreach (object obj in playLists)
                    {
                        ArrayList tempPlayList;
                        Dictionary<string, object> playlist = (Dictionary<string, object>)obj;
                        if (playlist.ContainsKey("Distinguished Kind"))
                        {
                            int distingNum = int.Parse(playlist["Distinguished Kind"].ToString());
                            switch (distingNum)
                            {
                                case 26:
                                case 59://iTunes DJ
                                    continue;
                            }

                            switch (distingNum)
                            {
                                case 7://music
                                case 57://recently added
                                    continue;
                            }
                            switch (distingNum)
                            {
                                case 6: //download
                                case 58://purchased
                                    continue;
                            }
                        }
                        if (playlist.ContainsKey("Master") || playlist.ContainsKey("Folder"))
                        { //Not this one
                        }
                        else
                        {
                            iTunesPlaylistItem playlistItem = new iTunesPlaylistItem();
                            playlistItem.PlaylistID = playlist["Playlist ID"].ToString();
                            playlistItem.PlayListName = playlist["Name"].ToString();
                            if (playlist.ContainsKey("Distinguished Kind"))
                            {
                                try
                                {
                                    playlistItem.DistinguishedKindValue = int.Parse(playlist["Distinguished Kind"].ToString());
                                }
                                catch
                                { //Cannot convert the value
                                }
                            }
                            if (playlist.ContainsKey("Music"))
                            {
                                playlistItem.PlaylstType = PlaylistKind.CloudPlaylist;
                            }
                            else
                            {
                                if (playlist.ContainsKey("Movies"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.ITunesMoviesPlaylist;
                                }
                                else if (playlist.ContainsKey("TV Shows"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.ITunesTVShowsPlaylist;
                                }
                                else if (playlist.ContainsKey("Podcasts"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.ITunesPodcastsPlaylist;
                                }
                                else if (playlist.ContainsKey("iTunesU"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.ItunesUPlaylist;
                                }
                                else if (playlist.ContainsKey("Music Video"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.MusicVideoPlaylist;
                                }
                                else if (playlist.ContainsKey("Audiobooks"))
                                {
                                    playlistItem.PlaylstType = PlaylistKind.AudiobookPlaylist;
                                }
                                else
                                {
                                    playlistItem.PlaylstType = PlaylistKind.MyPlaylist;
                                }
                            }

                            // In this method "Music Video" is tested before "Audiobooks", so a
                            // playlist with both keys becomes MusicVideoPlaylist, unlike in
                            // ParsePlaylists.
                            if (playlist.ContainsKey("Playlist Items"))//This playlist contains tracks
                            {
                                tempPlayList = (ArrayList)playlist["Playlist Items"];
                                playlistItem.TrackIDs = new int[tempPlayList.Count];
                                int i = 0;
                                foreach (object track in tempPlayList)
                                {
                                    PlistDictionary trackDict = (PlistDictionary)track;
                                    playlistItem.TrackIDs[i] = int.Parse(trackDict["Track ID"].ToString());
                                    i++;
                                }
                                // AddToPlaylist is called only for playlists with items, because
                                // TrackIDs is assigned only inside this block.
                                AddToPlaylist(playlistItem);
                            }

                            if (playlist.ContainsKey("Smart Info"))
                            {
                                playlistItem.IsSmart = true;
                            }
                            playlistItems.Add(playlistItem);
                        }
                    }


                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("itunesXMl" + e.Message);
            }

            // Raised on success and after a caught exception, but not when the file is missing or
            // LoadXml fails.
            if (MediaDataUpdated != null)
                MediaDataUpdated(null, null);
        }
    }

    /// <summary>
    /// Parses tracks without checking that their files exist, and keeps only the built-in playlists
    /// of the listed Distinguished Kinds, storing them in playlistsByKind. playlistItems is reset
    /// to an empty list and not filled here.
    /// </summary>
    private void ParseTracksAndPlaylistKinds(Object param)
    {
        if (File.Exists(GetItunesMusicPath()))
        {
            try
            {
                string xml = string.Empty;
                using (StreamReader sr = new StreamReader(GetItunesMusicPath(), Encoding.UTF8))
                {
                    char[] originalXml = new char[(int)sr.BaseStream.Length];
                    sr.ReadBlock(originalXml, 0, (int)sr.BaseStream.Length - 1);
                    xml = filterSpecialChars(originalXml);
                }

                XmlDocument myXmlDocument = new XmlDocument(new NameTable());
                myXmlDocument.XmlResolver = null;
                myXmlDocument.Normalize();
                try
                {
                    myXmlDocument.LoadXml(xml);
                }
                catch (Exception ex)
                {
                    string logMsg = "App List XML Load Exception" + ex.StackTrace.ToString();
                    Trace.WriteLine(logMsg);

                    return;
                }
                mediaItems = new Dictionary<int, ItunesMediaItem>();
                playlistItems = new List<iTunesPlaylistItem>();
                // All three fields are replaced up front, so subscribers to the loaded handlers
                // see an empty playlist list after this parse.
                playlistsByKind = new Dictionary<int, iTunesPlaylistItem>();
                PlistDictionary sections = new PlistDictionary(myXmlDocument);

                //track media information
                if (sections.ContainsKey("Tracks"))
                {
                    PlistDictionary tracks = (PlistDictionary)sections["Tracks"];
                    foreach (KeyValuePair<string, object> media in (Dictionary<string, object>)tracks)
                    {
                        PlistDictionary media3 = media.Value as PlistDictionary;
                        if (media3 == null)
                            continue;

                        ItunesMediaItem itunesMedia = new ItunesMediaItem();
                        // Unlike the other track parses, spaces are kept and no file-existence
                        // check is made, so tracks whose files are missing are still listed.
                        string Location = PathNormalizer.c(PlistDictionary.b(media3, "Location"));
                        string extension = Path.GetExtension(Location);
                        // The media type is chosen from the extension before the prefix is
                        // removed; removing the prefix does not change the extension.
                        if (MediaExtensions.string_1.ToUpper().Contains(extension.ToUpper()))
                        {
                            itunesMedia.MediaType = ItunesMediaItem.MediaCategory.Category2;
                        }
                        else if (MediaExtensions.string_0.ToUpper().Contains(extension.ToUpper()))
                        {
                            itunesMedia.MediaType = ItunesMediaItem.MediaCategory.Category1;
                        }

                        // Only the prefix with its trailing slash is removed; a location without
                        // it is stored as PathNormalizer.c returned it.
                        Location = Location.Replace("file://localhost/", string.Empty);

                        // PDFs are the only tracks dropped here; a repeated track ID in the Add
                        // below throws and ends the parse through the outer catch.
                        if (!Location.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                        {
                            itunesMedia.TrackID = int.Parse(media3["Track ID"].ToString());
                            itunesMedia.LocationPath = Location;
                            itunesMedia.MediaName = PlistDictionary.b(media3, "Name");
                            object size;
                            if (media3.TryGetValue("Size", out size))
                            {
                                itunesMedia.Size = Convert.ToInt64(size);
                            }
                            else
                            {
                                itunesMedia.Size = 0L;
                            }
                            itunesMedia.Album = PlistDictionary.b(media3, "Album");
                            itunesMedia.Artist = PlistDictionary.b(media3, "Artist");
                            itunesMedia.Genre = PlistDictionary.b(media3, "Genre");
                            mediaItems.Add(itunesMedia.TrackID, itunesMedia);
                        }
                    }
                }
                //playlist media information
                if (sections.ContainsKey("Playlists"))
                {
                    ArrayList playLists = (ArrayList)sections["Playlists"];
                    foreach (object obj in playLists)
                    {
                        Dictionary<string, object> playlist = (Dictionary<string, object>)obj;
                        bool isSystemPlaylist = false;
                        if (playlist.ContainsKey("Distinguished Kind"))
                        {
                            int distingNum = int.Parse(playlist["Distinguished Kind"].ToString());

                            // The six kinds that the other parses skip are exactly the ones kept
                            // here; any other kind, or no kind, leaves isSystemPlaylist false.
                            switch (distingNum)
                            {
                                case 26:
                                case 59://iTunes DJ
                                case 7://music
                                case 57://recently added
                                case 6: //download
                                case 58://purchased
                                    isSystemPlaylist = true;
                                    break;
                            }
                        }
                        // The negation keeps only system playlists that are neither master nor
                        // folder; every other playlist is skipped.
                        if (!isSystemPlaylist || playlist.ContainsKey("Master") || playlist.ContainsKey("Folder"))
                        {
                            continue;
                        }

                        iTunesPlaylistItem playlistItem = new iTunesPlaylistItem();
                        // PlaylistID is not set in this method, so items in playlistsByKind carry
                        // whatever ID the new item holds by default.
                        playlistItem.PlayListName = playlist["Name"].ToString();
                        if (playlist.ContainsKey("Distinguished Kind"))
                        {
                            try
                            {
                                playlistItem.DistinguishedKindValue = int.Parse(playlist["Distinguished Kind"].ToString());
                            }
                            catch
                            { }
                        }
                        if (playlist.ContainsKey("Playlist Items"))//This playlist contains tracks
                        {
                            ArrayList tempPlayList = (ArrayList)playlist["Playlist Items"];
                            playlistItem.TrackIDs = new int[tempPlayList.Count];
                            int i = 0;
                            foreach (object track in tempPlayList)
                            {
                                PlistDictionary trackDict = (PlistDictionary)track;
                                playlistItem.TrackIDs[i] = int.Parse(trackDict["Track ID"].ToString());
                                i++;
                            }
                        }

                        // Keyed by Distinguished Kind; a second playlist with the same kind throws
                        // ArgumentException, the outer catch logs it, and later playlists are not
                        // added.
                        playlistsByKind.Add(playlistItem.DistinguishedKindValue, playlistItem);
                    }


                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("itunesXMl" + e.Message);
            }

            // Raised on success and after a caught exception, but not when the file is missing or
            // LoadXml fails.
            if (MediaDataUpdated != null)
                MediaDataUpdated(null, null);
        }
    }

    /// <summary>
    /// Marks each track listed in an audiobook or music-video playlist with that playlist kind;
    /// other kinds return without changes. mediaItems must already hold the current tracks and
    /// TrackIDs must be non-null for these two kinds, or the loops throw.
    /// </summary>
    private void AddToPlaylist(iTunesPlaylistItem playlistItem)
    {
        if (playlistItem.PlaylstType == PlaylistKind.AudiobookPlaylist || playlistItem.PlaylstType == PlaylistKind.MusicVideoPlaylist)
        {
            foreach (int key in playlistItem.TrackIDs)
            {
                // Scans the whole dictionary for each ID rather than looking up the key; since
                // keys equal TrackID, at most one entry matches. Three IDs against 1,000 tracks
                // make 3,000 comparisons. IDs with no track are ignored.
                foreach (KeyValuePair<int, ItunesMediaItem> kvp in mediaItems)
                {
                    if (kvp.Value.TrackID == key)
                    {
                        kvp.Value.BelongPlaylist = playlistItem.PlaylstType;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear search for a playlist matching both the exact (case-sensitive) name and the numeric
    /// ID; returns the first match, or null when none matches. It throws if no playlist list has
    /// been loaded or set.
    /// </summary>
    public iTunesPlaylistItem FindPlaylist(string playlistName, int playlistId)
    {
        foreach (iTunesPlaylistItem item in this.GetPlaylists())
        {
            // Convert.ToInt32 returns 0 for a null ID and throws FormatException for a non-numeric
            // one, which ends the search with an exception.
            if (playlistName == item.PlayListName && playlistId == Convert.ToInt32(item.PlaylistID))
            {
                return item;
            }
        }
        return null;

    }

    /// <summary>
	/// Convert XML string to object instance
	/// </summary>
	/// <param name="path"> the profile path</param>
	/// <param name="profileType">the profile type</param>
	/// <returns>Return the object from the profile path</returns>
	public static object DeserializeFromFile(string path, Type profileType)
    {
        // A missing file yields null rather than an exception; parse and type errors from
        // deserialization reach the caller.
        if (!File.Exists(path))
        {
            return null;
        }
        using (StreamReader fr = new StreamReader(path))
        {
            // The serializer is built for the type passed in, so the root element of the file must
            // match that type's XML mapping or Deserialize throws InvalidOperationException.
            XmlSerializer xmlSerializer = new XmlSerializer(profileType);
            XmlReaderSettings settings = new XmlReaderSettings();
            // Ignore skips the DOCTYPE declaration instead of throwing on it, and the null
            // resolver stops the reader from loading any external resource.
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            object data;
            using (XmlReader reader = XmlReader.Create(fr, settings))
            {
                // The reader is disposed before the result is returned, and the using block above
                // disposes the stream reader.
                data = xmlSerializer.Deserialize(reader);
            }
            fr.Close();
            return data;
        }
    }
}
