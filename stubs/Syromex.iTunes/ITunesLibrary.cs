// Stand-in for the outside iTunes library-file reader and writer: ITunesLibrary and its tracks,
// playlists, albums, artists and subscriptions, over the same "iTunes Library.xml" that the
// iTunesLib stand-in keeps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using iTunesLib;

namespace Syromex.iTunes
{
    public enum PlaylistKind
    {
        Unknown,
        None,
        Library,
        User,
        Smart,
        Folder,
    }

    public enum PlaylistKind2
    {
        kConfigSection_Music,
        kConfigSection_Video,
        kConfigSection_TV,
        kConfigSection_Ringtone,
        kConfigSection_AudioBook,
        kConfigSection_HomeVideo,
        kConfigSection_Business,
    }

    public enum AlbumType
    {
        Cp,
        Mixed,
        Misc,
    }

    public enum TrackField
    {
        Kind,
        Lyrics,
        Artwork,
    }

    /// <summary>
    /// A library file, read when made and written by Save.
    /// </summary>
    public class ITunesLibrary
    {
        internal readonly LibraryStore store;

        public ITunesLibrary(string xmlPath)
        {
            store = LibraryStore.Open(xmlPath);
        }

        internal ITunesLibrary(LibraryStore store)
        {
            this.store = store;
        }

        public void Save()
        {
            store.Save();
        }

        /// <summary>
        /// The tracks.
        /// </summary>
        public ItlTrackList m()
        {
            return new ItlTrackList(store);
        }

        /// <summary>
        /// The playlists.
        /// </summary>
        public ItlPlaylistList t()
        {
            return new ItlPlaylistList(store);
        }

        /// <summary>
        /// The albums.
        /// </summary>
        public ItlAlbumList q()
        {
            return new ItlAlbumList(store);
        }

        /// <summary>
        /// The artists.
        /// </summary>
        public ItlArtistList r()
        {
            return new ItlArtistList(store);
        }

        /// <summary>
        /// The configuration sections.
        /// </summary>
        public ItlConfig p()
        {
            return new ItlConfig(store);
        }

        internal static Dictionary<string, object> Section(Dictionary<string, object> root, string name)
        {
            object section;
            if (!root.TryGetValue(name, out section))
            {
                section = new Dictionary<string, object>();
                root[name] = section;
            }
            return (Dictionary<string, object>)section;
        }

        internal static int NextKey(Dictionary<string, object> section)
        {
            return section.Keys.Select(int.Parse).DefaultIfEmpty(0).Max() + 1;
        }
    }

    public sealed class ItlConfig
    {
        private readonly LibraryStore store;

        internal ItlConfig(LibraryStore store)
        {
            this.store = store;
        }

        /// <summary>
        /// Marks a configuration section as changed (or not).
        /// </summary>
        public void a(PlaylistKind2 section, bool changed)
        {
            ITunesLibrary.Section(store.Root, "Changed Sections")[section.ToString()] = changed;
        }
    }

    public sealed class ItlTrackList : IEnumerable<ItemSource>
    {
        private readonly LibraryStore store;

        internal ItlTrackList(LibraryStore store)
        {
            this.store = store;
        }

        /// <summary>
        /// Adds a file track: name, location, size, total time (ms), bit rate (kbps), sample rate,
        /// year and media kind.
        /// </summary>
        public ItemSource a(string name, string location, int size, int totalTime, short bitRate, int sampleRate, short year, int mediaKind)
        {
            ItemSource track = Add(name);
            track.j(location);
            track.Put("Size", (long)size);
            track.z(totalTime);
            track.h(bitRate);
            track.f(sampleRate);
            track.g(year);
            track.o(mediaKind);
            track.Put("Track Type", "File");
            return track;
        }

        /// <summary>
        /// Adds the track that stands for a subscription (feed): its name, artwork, feed URL and
        /// media kind.
        /// </summary>
        public ItemSource a(string name, string artwork, string feedUrl, int mediaKind)
        {
            ItemSource track = Add(name);
            track.Put("Artwork URL", artwork);
            track.Put("Feed URL", feedUrl);
            track.o(mediaKind);
            track.Put("Track Type", "URL");
            return track;
        }

        private ItemSource Add(string name)
        {
            int id = store.NextId();
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["Track ID"] = (long)id;
            data["Name"] = name;
            data["Date Added"] = DateTime.Now;
            data["Persistent ID"] = LibraryStore.NewPersistentId();
            store.Tracks[id.ToString()] = data;
            return new ItemSource(data);
        }

        /// <summary>
        /// The track with this persistent id, or null.
        /// </summary>
        public ItemSource a(ulong persistentId)
        {
            return this.FirstOrDefault(t => t.a6() == persistentId);
        }

        public void b(int id)
        {
            store.RemoveTrack(id);
        }

        public bool c(int id)
        {
            return store.Track(id) != null;
        }

        public ItemSource d(int id)
        {
            Dictionary<string, object> data = store.Track(id);
            return data == null ? null : new ItemSource(data);
        }

        public IEnumerator<ItemSource> GetEnumerator()
        {
            return store.Tracks.Values.Cast<Dictionary<string, object>>().Select(t => new ItemSource(t)).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// One track of the library, over its entry in the library file.
    /// </summary>
    public sealed class ItemSource
    {
        private readonly Dictionary<string, object> data;

        internal ItemSource(Dictionary<string, object> data)
        {
            this.data = data;
        }

        internal void Put(string key, object value)
        {
            LibraryStore.Set(data, key, value);
        }

        private string S(string key)
        {
            return LibraryStore.Str(data, key) ?? "";
        }

        private int N(string key)
        {
            return (int)LibraryStore.Long(data, key);
        }

        public int ao()
        {
            return N("Track ID");
        }

        public ulong a6()
        {
            ulong id;
            return ulong.TryParse(S("Persistent ID"), NumberStyles.HexNumber, null, out id) ? id : 0;
        }

        public string ax()
        {
            return S("Name");
        }

        public void i(string name)
        {
            Put("Name", name);
        }

        public string v()
        {
            return S("Artist");
        }

        public void g(string artist)
        {
            Put("Artist", artist);
        }

        public string be()
        {
            return S("Album");
        }

        public void q(string album)
        {
            Put("Album", album);
        }

        public string q()
        {
            return S("Genre");
        }

        public void l(string genre)
        {
            Put("Genre", genre);
        }

        public string ab()
        {
            return S("Composer");
        }

        public string l()
        {
            return S("Album Artist");
        }

        public string az()
        {
            return S("Kind");
        }

        public void h(string kind)
        {
            Put("Kind", kind);
        }

        public void m(string grouping)
        {
            Put("Grouping", grouping);
        }

        /// <summary>
        /// The file's path; the library file keeps it as a file URL.
        /// </summary>
        public string a3()
        {
            return LibraryStore.FromUrl(LibraryStore.Str(data, "Location"));
        }

        public void j(string path)
        {
            Put("Location", string.IsNullOrEmpty(path) ? null : LibraryStore.ToUrl(path));
        }

        public long c()
        {
            return LibraryStore.Long(data, "Size");
        }

        public short bc()
        {
            return (short)N("Year");
        }

        public void g(short year)
        {
            Put("Year", (long)year);
        }

        public int i()
        {
            return N("Track Number");
        }

        public void ac(int trackNumber)
        {
            Put("Track Number", (long)trackNumber);
        }

        /// <summary>
        /// The bit rate in kbps.
        /// </summary>
        public short bf()
        {
            return (short)N("Bit Rate");
        }

        public void h(short bitRate)
        {
            Put("Bit Rate", (long)bitRate);
        }

        /// <summary>
        /// The playing time in milliseconds.
        /// </summary>
        public int f()
        {
            return N("Total Time");
        }

        public void z(int totalTime)
        {
            Put("Total Time", (long)totalTime);
        }

        /// <summary>
        /// The sample rate (as the caller gave it).
        /// </summary>
        public int at()
        {
            return N("Sample Rate");
        }

        public void f(int sampleRate)
        {
            Put("Sample Rate", (long)sampleRate);
        }

        /// <summary>
        /// The media kind: 1 music, 2 video (the key is set when a kind is given).
        /// </summary>
        public int ak()
        {
            return data.ContainsKey("Media Kind") ? N("Media Kind") : (LibraryStore.Flag(data, "Has Video") ? 2 : 1);
        }

        public void o(int mediaKind)
        {
            Put("Media Kind", (long)mediaKind);
            if (mediaKind == 2)
            {
                data["Has Video"] = true;
                data["Movie"] = true;
            }
        }

        public byte bk()
        {
            return (byte)N("Rating");
        }

        public void b(byte rating)
        {
            Put("Rating", (long)rating);
        }

        public int bp()
        {
            return N("Play Count Recent");
        }

        public void h(int recentPlays)
        {
            Put("Play Count Recent", (long)recentPlays);
        }

        public int a8()
        {
            return N("Normalization");
        }

        public void t(int normalization)
        {
            Put("Normalization", (long)normalization);
        }

        public int bo()
        {
            return N("Play Count");
        }

        public void l(int playCount)
        {
            Put("Play Count", (long)playCount);
        }

        public void v(int playCount)
        {
            Put("Play Count", (long)playCount);
        }

        public int aj()
        {
            return N("Skip Count");
        }

        public void y(int skipCount)
        {
            Put("Skip Count", (long)skipCount);
        }

        public DateTime a4()
        {
            return LibraryStore.Date(data, "Date Added");
        }

        public void c(DateTime added)
        {
            data["Date Added"] = added;
        }

        public DateTime am()
        {
            return LibraryStore.Date(data, "Play Date UTC");
        }

        public bool bd()
        {
            return !LibraryStore.Flag(data, "Disabled");
        }

        public void e(int albumId)
        {
            Put("Album ID", (long)albumId);
        }

        public void k(int artistId)
        {
            Put("Artist ID", (long)artistId);
        }

        public string b(TrackField field)
        {
            return S(FieldKey(field));
        }

        public void a(TrackField field, string value)
        {
            Put(FieldKey(field), value);
        }

        /// <summary>
        /// Kind is the feed a subscription track comes from.
        /// </summary>
        private static string FieldKey(TrackField field)
        {
            switch (field)
            {
                case TrackField.Kind:
                    return "Feed URL";
                case TrackField.Lyrics:
                    return "Lyrics";
                default:
                    return "Artwork URL";
            }
        }
    }

    public sealed class ItlPlaylistList : IEnumerable<Playlist3>
    {
        private readonly LibraryStore store;

        internal ItlPlaylistList(LibraryStore store)
        {
            this.store = store;
        }

        private Playlist3 Special(int index)
        {
            return new Playlist3(store, store.SpecialPlaylist(LibraryStore.SpecialKinds[index]));
        }

        /// <summary>
        /// The library playlist.
        /// </summary>
        public Playlist3 a()
        {
            return new Playlist3(store, store.Master);
        }

        public Playlist3 b()
        {
            return Special(3);
        }

        public Playlist3 c()
        {
            return Special(0);
        }

        public Playlist3 d()
        {
            return Special(2);
        }

        public Playlist3 e()
        {
            return Special(6);
        }

        public Playlist3 f()
        {
            return Special(7);
        }

        public Playlist3 g()
        {
            return Special(1);
        }

        public Playlist3 h()
        {
            return Special(8);
        }

        public Playlist3 i()
        {
            return Special(4);
        }

        public Playlist3 j()
        {
            return Special(9);
        }

        public Playlist3 k()
        {
            return Special(10);
        }

        public Playlist3 l()
        {
            return Special(11);
        }

        public Playlist3 m()
        {
            return Special(5);
        }

        /// <summary>
        /// Makes a new user playlist.
        /// </summary>
        public Playlist3 a(string name)
        {
            Dictionary<string, object> playlist = LibraryStore.NewPlaylist(store.NextId(), name);
            store.Playlists.Add(playlist);
            return new Playlist3(store, playlist);
        }

        /// <summary>
        /// Deletes the playlist with this persistent id.
        /// </summary>
        public void a(ulong persistentId)
        {
            Playlist3 playlist = b(persistentId);
            if (playlist != null)
            {
                store.Playlists.Remove(playlist.data);
            }
        }

        /// <summary>
        /// The playlist with this persistent id, or null.
        /// </summary>
        public Playlist3 b(ulong persistentId)
        {
            return this.FirstOrDefault(p => p.a() == persistentId);
        }

        public IEnumerator<Playlist3> GetEnumerator()
        {
            return store.Playlists.Cast<Dictionary<string, object>>().Select(p => new Playlist3(store, p)).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class Playlist3
    {
        private readonly LibraryStore store;

        internal readonly Dictionary<string, object> data;

        internal Playlist3(LibraryStore store, Dictionary<string, object> data)
        {
            this.store = store;
            this.data = data;
        }

        public ulong a()
        {
            ulong id;
            return ulong.TryParse(LibraryStore.Str(data, "Playlist Persistent ID"), NumberStyles.HexNumber, null, out id) ? id : 0;
        }

        public string x()
        {
            return LibraryStore.Str(data, "Name") ?? "";
        }

        public void d(string name)
        {
            data["Name"] = name;
        }

        public void c(string description)
        {
            data["Description"] = description;
        }

        /// <summary>
        /// The playlist's entries.
        /// </summary>
        public ItlPlaylistItems h()
        {
            if (!data.ContainsKey("Playlist Items"))
            {
                data["Playlist Items"] = new List<object>();
            }
            return new ItlPlaylistItems((List<object>)data["Playlist Items"], data.ContainsKey("Movies") ? store : null);
        }

        /// <summary>
        /// The playlist's feeds.
        /// </summary>
        public ItlFeeds w()
        {
            return new ItlFeeds(ITunesLibrary.Section(data, "Subscriptions"));
        }
    }

    public sealed class ItlPlaylistItems
    {
        private readonly List<object> items;

        // The Movies list's store: a track put in the Movies list is a movie (the list holds the
        // library's videos).
        private readonly LibraryStore movies;

        internal ItlPlaylistItems(List<object> items, LibraryStore movies = null)
        {
            this.items = items;
            this.movies = movies;
        }

        private IEnumerable<PlaylistItem> All
        {
            get { return items.Cast<Dictionary<string, object>>().Select(i => new PlaylistItem(i)); }
        }

        public int c()
        {
            return items.Count;
        }

        public bool c(int trackId)
        {
            return f(trackId) != null;
        }

        public PlaylistItem d(int index)
        {
            return new PlaylistItem((Dictionary<string, object>)items[index]);
        }

        public PlaylistItem f(int trackId)
        {
            return All.FirstOrDefault(i => i.e() == trackId);
        }

        public PlaylistItem Add(int trackId)
        {
            Dictionary<string, object> item = new Dictionary<string, object>();
            item["Track ID"] = (long)trackId;
            // Under the lock that the library's readers of the list take (LibraryStore.Items).
            lock (items)
            {
                item["Item ID"] = (long)(All.Select(i => i.f()).DefaultIfEmpty(0).Max() + 1);
                items.Add(item);
            }
            if (movies != null && movies.Track(trackId) != null)
            {
                movies.Track(trackId)["Has Video"] = true;
                movies.Track(trackId)["Movie"] = true;
            }
            return new PlaylistItem(item);
        }

        /// <summary>
        /// Adds the entry that heads a collection (a subscription's episodes hang under it).
        /// </summary>
        public PlaylistItem a(int trackId, string name)
        {
            PlaylistItem item = Add(trackId);
            item.data["Name"] = name;
            return item;
        }

        /// <summary>
        /// Takes every entry of the track out.
        /// </summary>
        public void a(int trackId)
        {
            lock (items)
            {
                items.RemoveAll(i => new PlaylistItem((Dictionary<string, object>)i).e() == trackId);
            }
        }

        public void b(PlaylistItem item)
        {
            lock (items)
            {
                items.Remove(item.data);
            }
        }
    }

    public sealed class PlaylistItem
    {
        internal readonly Dictionary<string, object> data;

        internal PlaylistItem(Dictionary<string, object> data)
        {
            this.data = data;
        }

        public int e()
        {
            return (int)LibraryStore.Long(data, "Track ID");
        }

        public int f()
        {
            return (int)LibraryStore.Long(data, "Item ID");
        }

        /// <summary>
        /// The entry this one hangs under, 0 for none.
        /// </summary>
        public int j()
        {
            return (int)LibraryStore.Long(data, "Parent Item ID");
        }

        public void e(int parentItemId)
        {
            LibraryStore.Set(data, "Parent Item ID", (long)parentItemId);
        }
    }

    public sealed class ItlFeeds
    {
        private readonly Dictionary<string, object> subscriptions;

        internal ItlFeeds(Dictionary<string, object> subscriptions)
        {
            this.subscriptions = subscriptions;
        }

        public ItlSubscriptionList a()
        {
            return new ItlSubscriptionList(subscriptions);
        }
    }

    /// <summary>
    /// Feed URL to the persistent id of the track standing for the feed.
    /// </summary>
    public sealed class ItlSubscriptionList
    {
        private readonly Dictionary<string, object> subscriptions;

        internal ItlSubscriptionList(Dictionary<string, object> subscriptions)
        {
            this.subscriptions = subscriptions;
        }

        public SubscriptionItem a(string feedUrl)
        {
            object id;
            return subscriptions.TryGetValue(feedUrl, out id) ? new SubscriptionItem(ulong.Parse((string)id, NumberStyles.HexNumber)) : null;
        }

        public void a(ulong persistentId)
        {
            string hex = persistentId.ToString("X16");
            foreach (string url in subscriptions.Where(s => (string)s.Value == hex).Select(s => s.Key).ToList())
            {
                subscriptions.Remove(url);
            }
        }

        public void Add(string feedUrl, ulong persistentId)
        {
            subscriptions[feedUrl] = persistentId.ToString("X16");
        }
    }

    public sealed class SubscriptionItem
    {
        private readonly ulong persistentId;

        internal SubscriptionItem(ulong persistentId)
        {
            this.persistentId = persistentId;
        }

        public ulong a()
        {
            return persistentId;
        }
    }

    public sealed class ItlAlbumList
    {
        private readonly Dictionary<string, object> albums;

        internal ItlAlbumList(LibraryStore store)
        {
            albums = ITunesLibrary.Section(store.Root, "Albums");
        }

        public AlbumItem a(string name, string feedUrl, AlbumType type)
        {
            int id = ITunesLibrary.NextKey(albums);
            Dictionary<string, object> album = new Dictionary<string, object>();
            album["Album ID"] = (long)id;
            album["Name"] = name;
            album["Album Type"] = type.ToString();
            LibraryStore.Set(album, "Feed URL", feedUrl);
            albums[id.ToString()] = album;
            return new AlbumItem(album);
        }

        /// <summary>
        /// The album of this feed, or null.
        /// </summary>
        public AlbumItem a(string feedUrl)
        {
            return albums.Values.Cast<Dictionary<string, object>>().Where(a => LibraryStore.Str(a, "Feed URL") == feedUrl).Select(a => new AlbumItem(a)).FirstOrDefault();
        }
    }

    public sealed class AlbumItem
    {
        private readonly Dictionary<string, object> data;

        internal AlbumItem(Dictionary<string, object> data)
        {
            this.data = data;
        }

        public int g()
        {
            return (int)LibraryStore.Long(data, "Album ID");
        }

        public string c()
        {
            return LibraryStore.Str(data, "Name") ?? "";
        }

        public void a(string albumArtist)
        {
            LibraryStore.Set(data, "Album Artist", albumArtist);
        }
    }

    public sealed class ItlArtistList
    {
        private readonly Dictionary<string, object> artists;

        internal ItlArtistList(LibraryStore store)
        {
            artists = ITunesLibrary.Section(store.Root, "Artists");
        }

        /// <summary>
        /// The artist of this name, made when missing.
        /// </summary>
        public ArtistItem a(string name)
        {
            Dictionary<string, object> artist = artists.Values.Cast<Dictionary<string, object>>().FirstOrDefault(a => LibraryStore.Str(a, "Name") == name);
            if (artist == null)
            {
                int id = ITunesLibrary.NextKey(artists);
                artist = new Dictionary<string, object>();
                artist["Artist ID"] = (long)id;
                artist["Name"] = name;
                artists[id.ToString()] = artist;
            }
            return new ArtistItem(artist);
        }
    }

    public sealed class ArtistItem
    {
        private readonly Dictionary<string, object> data;

        internal ArtistItem(Dictionary<string, object> data)
        {
            this.data = data;
        }

        public int c()
        {
            return (int)LibraryStore.Long(data, "Artist ID");
        }
    }
}
