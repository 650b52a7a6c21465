// The program's own view of the iTunes library file: tracks, playlists, albums and artists, read
// from and written to the "iTunes Library.xml" that iTunes keeps (shared with the iTunes COM
// stand-in in this process).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iTunesLib;
using NewTunesGo;
using Syromex.iTunes;

public class FileLibrary : ILibraryService
{
    private LibraryStore store;
    private ITunesLibrary library;
    private readonly Dictionary<ulong, Playlist2> playlists = new Dictionary<ulong, Playlist2>();

    /// <summary>
    /// The library file's path.
    /// </summary>
    public string targetName
    {
        get { return Lib == null ? "" : store.XmlPath; }
    }

    /// <summary>
    /// The library's persistent id (names the artwork cache folder).
    /// </summary>
    public string string_1
    {
        get { return Lib == null ? "" : LibraryStore.Str(store.Root, "Library Persistent ID"); }
    }

    public string string_2
    {
        get { return targetName; }
    }

    /// <summary>
    /// The program's own copy of the library, which the start's sync deletes when done: there is
    /// none, as the program works on iTunes' file itself.
    /// </summary>
    public string GetFullFilePath()
    {
        return "";
    }

    /// <summary>
    /// The library as iTunes has it now: read again when another writer changed the file.
    /// </summary>
    internal ITunesLibrary Lib
    {
        get
        {
            LibraryStore shared = LibraryStore.Shared();
            if (shared != store)
            {
                store = shared;
                library = new ITunesLibrary(shared);
                playlists.Clear();
            }
            return library;
        }
    }

    public void Open()
    {
        Lib.ToString();
    }

    public void Close()
    {
        Save();
    }

    public void Refresh()
    {
        store = null;
        Lib.ToString();
    }

    public void Save()
    {
        if (Lib != null)
        {
            library.Save();
        }
    }

    private Playlist2 Wrap(Playlist3 source)
    {
        if (source == null)
        {
            return null;
        }
        Playlist2 playlist;
        if (!playlists.TryGetValue(source.a(), out playlist))
        {
            playlist = new Playlist2(source);
            playlists[source.a()] = playlist;
        }
        return playlist;
    }

    private Playlist2 Special(string name)
    {
        return Wrap(new Playlist3(store, Lib == null ? null : store.SpecialPlaylist(LibraryStore.SpecialKinds.First(s => s.Name == name))));
    }

    public Playlist2 GetRoot()
    {
        return Wrap(Lib.t().a());
    }

    public Playlist2 GetCurrent()
    {
        return Special("Music");
    }

    public Playlist2 GetSelected()
    {
        return Special("Movies");
    }

    public Playlist2 GetDefault()
    {
        return Special("Home Videos");
    }

    public Playlist2 GetPrimary()
    {
        return Special("iTunes U");
    }

    public Playlist2 GetSecondary()
    {
        return Special("Books");
    }

    public Playlist2 GetTertiary()
    {
        return Special("Tones");
    }

    public Playlist2 GetQuaternary()
    {
        return Special("TV Shows");
    }

    public Playlist2 GetQuinary()
    {
        return Special("Purchased");
    }

    public Playlist2 GetSenary()
    {
        return Special("Audiobooks");
    }

    public Playlist2 GetSeptenary()
    {
        return Special("Podcasts");
    }

    public Playlist2 GetOctonary()
    {
        return Special("Genius");
    }

    public Playlist2 GetNonary()
    {
        return Special("iTunes DJ");
    }

    /// <summary>
    /// Makes a new playlist in the library for a playlist made in the program.
    /// </summary>
    public Playlist2 Attach(Playlist2 playlist)
    {
        if (playlist.source == null)
        {
            Playlist3 made = Lib.t().a(playlist.method_0());
            playlist.Bind(made);
            playlists[made.a()] = playlist;
        }
        return playlist;
    }

    public void Detach(Playlist2 playlist)
    {
        if (playlist != null && playlist.source != null)
        {
            Lib.t().a(playlist.method_6());
            playlists.Remove(playlist.method_6());
            playlist.source = null;
        }
    }

    public bool Contains(ulong id)
    {
        return FindById(id) != null;
    }

    public Playlist2 FindById(ulong id)
    {
        return Wrap(Lib.t().b(id));
    }

    public List<Playlist2> ListAll()
    {
        return Lib.t().Select(Wrap).ToList();
    }

    public List<Playlist2> GetPlaylists()
    {
        return ListAll();
    }

    public List<Playlist2> ListByState(OperatorState operatorState)
    {
        return ListAll().Where(p => p.method_2() == operatorState.ToString()).ToList();
    }

    /// <summary>
    /// The track's id in the library: a track not there yet is added (not to any playlist).
    /// </summary>
    public int IndexOf(ItunesTrack track)
    {
        Dictionary<string, object> data = Lib == null ? null : store.Track(track.GetId());
        // Imports add tracks on their own threads while others read the library.
        lock (store)
        {
            if (data == null && !string.IsNullOrEmpty(track.GetDescription()))
            {
                data = store.FindByLocation(track.GetDescription());
            }
            if (data == null)
            {
                int id = store.NextId();
                data = new Dictionary<string, object>();
                data["Track ID"] = (long)id;
                data["Persistent ID"] = LibraryStore.NewPersistentId();
                data["Date Added"] = DateTime.Now;
                data["Track Type"] = "File";
                store.Tracks[id.ToString()] = data;
                track.SetId(id);
                Write(track, data);
            }
        }
        track.SetId((int)LibraryStore.Long(data, "Track ID"));
        return track.GetId();
    }

    /// <summary>
    /// Writes the track's fields back to its library entry (the getters' crossed names are read as
    /// the constructor from the library reads them).
    /// </summary>
    public void Remove(ItunesTrack track)
    {
        Dictionary<string, object> data = Lib == null ? null : store.Track(track.GetId());
        if (data != null)
        {
            Write(track, data);
        }
    }

    private static void Write(ItunesTrack track, Dictionary<string, object> data)
    {
        LibraryStore.Set(data, "Name", track.GetTitle());
        LibraryStore.Set(data, "Artist", track.GetFormat());
        LibraryStore.Set(data, "Album", track.GetGenre());
        LibraryStore.Set(data, "Genre", track.GetAlbum());
        LibraryStore.Set(data, "Composer", track.GetArtist());
        LibraryStore.Set(data, "Album Artist", track.GetLabel());
        if (!string.IsNullOrEmpty(track.GetDescription()))
        {
            data["Location"] = LibraryStore.ToUrl(track.GetDescription());
        }
        LibraryStore.Set(data, "Size", (long)track.GetTrackNumber());
        LibraryStore.Set(data, "Total Time", (long)track.GetPlayCount());
        LibraryStore.Set(data, "Track Number", (long)track.GetDiscNumber());
        LibraryStore.Set(data, "Year", (long)track.GetVolume());
        LibraryStore.Set(data, "Bit Rate", (long)track.GetTempo());
        LibraryStore.Set(data, "Rating", (long)track.GetFlags());
        LibraryStore.Set(data, "Media Kind", (long)track.GetRating());
    }

    public bool HasIndex(int index)
    {
        return Lib != null && store.Track(index) != null;
    }

    public ItunesTrack GetAt(int index)
    {
        Dictionary<string, object> data = Lib == null ? null : store.Track(index);
        return data == null ? null : new ItunesTrack(new ItemSource(data), this);
    }

    public ItunesTrack GetTrackById(int id)
    {
        return GetAt(id);
    }

    public ItunesTrack GetTrack(int id)
    {
        return GetAt(id);
    }

    public ItunesTrack GetTrackItem(int id)
    {
        return GetAt(id);
    }

    public List<int> GetTrackIDs()
    {
        return ListRoots().Select(t => t.GetId()).ToList();
    }

    public List<ItunesTrack> ListChildren(ulong id)
    {
        Playlist2 playlist = FindById(id);
        return playlist == null ? new List<ItunesTrack>() : playlist.method_18().Select(i => GetAt(i.Id)).Where(t => t != null).ToList();
    }

    public List<ItunesTrack> ListRoots()
    {
        if (Lib == null)
        {
            return new List<ItunesTrack>();
        }
        List<string> ids;
        lock (store)
        {
            ids = store.Tracks.Keys.ToList();
        }
        return ids.Select(k => GetAt(int.Parse(k))).Where(t => t != null).ToList();
    }

    public List<ItunesTrack> GetMusicTracks()
    {
        return ListChildren(GetCurrent().method_6());
    }

    public List<ItunesTrack> ListEntriesByState(OperatorState operatorState)
    {
        return ListRoots().Where(t => (t.GetStatus() ?? OperatorState.Normal.ToString()) == operatorState.ToString()).ToList();
    }

    public Playlist2 GetByIndex(int index)
    {
        List<Playlist2> all = ListAll();
        return index >= 0 && index < all.Count ? all[index] : null;
    }

    public Playlist2 GetByName(string name)
    {
        return ListAll().FirstOrDefault(p => p.method_0() == name);
    }

    /// <summary>
    /// The built-in playlist of this kind (4 music, 2 movies, ...).
    /// </summary>
    public Playlist2 GetPlaylistById(int kind)
    {
        return ListAll().FirstOrDefault(p => p.method_16() == kind);
    }

    public Playlist2 GetPlaylistByKey(string key)
    {
        ulong id;
        return ulong.TryParse(key, System.Globalization.NumberStyles.HexNumber, null, out id) ? FindById(id) : null;
    }

    public Playlist2 GetLibraryPlaylist()
    {
        return GetRoot();
    }

    /// <summary>
    /// Writes the edited track to its library entry and saves the library.
    /// </summary>
    public void UpdateId3Info(ItunesTrack track)
    {
        Remove(track);
        Save();
    }

    public string GetDownloadFolder()
    {
        string folder = Path.Combine(ITunesLibraryHelper.MediaFolder(), "Downloaded");
        Directory.CreateDirectory(folder);
        return folder;
    }

    private Dictionary<string, object> Section(string name)
    {
        return ITunesLibrary.Section(Lib == null ? new Dictionary<string, object>() : store.Root, name);
    }

    public List<AlbumSyncItem> ListGroups()
    {
        return Section("Albums").Values.Cast<Dictionary<string, object>>().Select(a => new AlbumSyncItem(a)).ToList();
    }

    public AlbumSyncItem FindGroup(string name, string kind)
    {
        return ListGroups().FirstOrDefault(a => a.method_6() == name && (string.IsNullOrEmpty(kind) || a.method_8() == kind));
    }

    public List<ItunesTrack> ListByName(string name)
    {
        return ListRoots().Where(t => t.GetTitle() == name).ToList();
    }

    public List<ItunesTrack> ListByNameAndKind(string name, string kind)
    {
        return ListByName(name).Where(t => t.GetFormat() == kind).ToList();
    }

    public List<ItunesTrack> ListByNameKindAndTag(string name, string kind, string tag)
    {
        return ListByNameAndKind(name, kind).Where(t => t.GetGenre() == tag).ToList();
    }

    /// <summary>
    /// Adds the album to the library; gives its id.
    /// </summary>
    public int CountInGroup(AlbumSyncItem album)
    {
        AlbumItem made = Lib.q().a(album.method_6(), "", AlbumType.Cp);
        made.a(album.method_8());
        album.method_3(made.g());
        return made.g();
    }

    public List<ArtistSyncItem> ListTypes()
    {
        return Section("Artists").Values.Cast<Dictionary<string, object>>().Select(a => new ArtistSyncItem(a)).ToList();
    }

    /// <summary>
    /// Adds the artist to the library (or finds it); gives its id.
    /// </summary>
    public int CountOfType(ArtistSyncItem artist)
    {
        return Lib.r().a(artist.method_6()).c();
    }
}
