// Stand-in for iTunes' COM API (iTunesLib): the application, its library source, playlists and
// tracks, over the library folder kept by LibraryStore.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace iTunesLib
{
    public enum ITTrackKind
    {
        ITTrackKindUnknown,
        ITTrackKindFile,
        ITTrackKindURL,
    }

    public enum ITUserPlaylistSpecialKind
    {
        ITUserPlaylistSpecialKindNone,
        ITUserPlaylistSpecialKindPurchases,
        ITUserPlaylistSpecialKindPartyShuffle,
        ITUserPlaylistSpecialKindPodcasts,
        ITUserPlaylistSpecialKindFolder,
        ITUserPlaylistSpecialKindVideos,
        ITUserPlaylistSpecialKindMusic,
        ITUserPlaylistSpecialKindMovies,
        ITUserPlaylistSpecialKindTVShows,
        ITUserPlaylistSpecialKindAudiobooks,
        ITUserPlaylistSpecialKindRingtones,
        ITUserPlaylistSpecialKindITunesU,
        ITUserPlaylistSpecialKindGenius,
        ITUserPlaylistSpecialKindGeniusMix,
        ITUserPlaylistSpecialKindBooks,
    }

    public interface IITArtwork
    {
        void SaveArtworkToFile(string filePath);
    }

    public interface IITArtworkCollection
    {
        int Count { get; }

        IITArtwork this[int index] { get; }
    }

    public interface IITTrack
    {
        int trackID { get; }

        int TrackDatabaseID { get; }

        ITTrackKind Kind { get; }

        string Name { get; set; }

        string Artist { get; set; }

        string Album { get; set; }

        string Genre { get; set; }

        string Composer { get; }

        int Year { get; set; }

        int TrackNumber { get; set; }

        int Rating { get; }

        long Size { get; }

        IITArtworkCollection Artwork { get; }

        IITArtwork AddArtworkFromFile(string filePath);

        void Delete();
    }

    public interface IITFileOrCDTrack : IITTrack
    {
        string Location { get; }

        DateTime ReleaseDate { get; }
    }

    public interface IITTrackCollection : IEnumerable
    {
        int Count { get; }

        IITTrack this[int index] { get; }
    }

    public interface IITOperationStatus
    {
        bool InProgress { get; }

        IITTrackCollection Tracks { get; }
    }

    public interface IITPlaylist
    {
        int playlistID { get; }

        string Name { get; }

        IITTrackCollection Tracks { get; }

        void Delete();
    }

    public interface IITLibraryPlaylist : IITPlaylist
    {
        IITOperationStatus AddFile(string filePath);
    }

    public interface IITUserPlaylist : IITPlaylist
    {
        ITUserPlaylistSpecialKind SpecialKind { get; }

        bool Smart { get; }

        IITOperationStatus AddFile(string filePath);

        IITTrack AddTrack(ref object iTrackToAdd);
    }

    public interface IITPlaylistCollection : IEnumerable
    {
    }

    public interface IITSource
    {
        IITPlaylistCollection Playlists { get; }
    }

    public interface IITBrowserWindow
    {
        bool MiniPlayer { get; set; }

        bool Maximized { get; }

        bool Minimized { get; }

        bool Visible { get; set; }
    }

    /// <summary>
    /// The iTunes application. Every instance works on the one library of the library folder.
    /// </summary>
    public class iTunesAppClass
    {
        private static readonly ComBrowserWindow window = new ComBrowserWindow();

        private readonly LibraryStore store = LibraryStore.Shared();

        public string LibraryXMLPath
        {
            get { return store.XmlPath; }
        }

        public IITSource LibrarySource
        {
            get { return new ComSource(store); }
        }

        public IITLibraryPlaylist LibraryPlaylist
        {
            get { return (IITLibraryPlaylist)ComPlaylistBase.Of(store, store.Master); }
        }

        public IITBrowserWindow BrowserWindow
        {
            get { return window; }
        }

        public IITPlaylist CreatePlaylist(string playlistName)
        {
            lock (store)
            {
                Dictionary<string, object> playlist = LibraryStore.NewPlaylist(store.NextId(), playlistName);
                store.Playlists.Add(playlist);
                store.Save();
                return ComPlaylistBase.Of(store, playlist);
            }
        }
    }

    internal sealed class ComBrowserWindow : IITBrowserWindow
    {
        public bool MiniPlayer { get; set; }

        public bool Maximized { get; private set; }

        public bool Minimized { get; private set; }

        public bool Visible { get; set; }
    }

    internal sealed class ComSource : IITSource, IITPlaylistCollection
    {
        private readonly LibraryStore store;

        public ComSource(LibraryStore store)
        {
            this.store = store;
        }

        public IITPlaylistCollection Playlists
        {
            get { return this; }
        }

        public IEnumerator GetEnumerator()
        {
            return store.Playlists.Cast<Dictionary<string, object>>().ToList().Select(p => ComPlaylistBase.Of(store, p)).GetEnumerator();
        }
    }

    internal abstract class ComPlaylistBase : IITPlaylist
    {
        protected readonly LibraryStore store;

        protected readonly Dictionary<string, object> data;

        protected ComPlaylistBase(LibraryStore store, Dictionary<string, object> data)
        {
            this.store = store;
            this.data = data;
        }

        public static IITPlaylist Of(LibraryStore store, Dictionary<string, object> data)
        {
            return data.ContainsKey("Master") ? new ComLibraryPlaylist(store, data) : new ComPlaylist(store, data);
        }

        public int playlistID
        {
            get { return (int)LibraryStore.Long(data, "Playlist ID"); }
        }

        public string Name
        {
            get { return LibraryStore.Str(data, "Name"); }
        }

        public bool IsLibrary
        {
            get { return data.ContainsKey("Master"); }
        }

        public bool Smart
        {
            get { return data.ContainsKey("Smart Info"); }
        }

        public ITUserPlaylistSpecialKind SpecialKind
        {
            get
            {
                if (data.ContainsKey("Folder"))
                {
                    return ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindFolder;
                }
                LibraryStore.Special special = LibraryStore.SpecialOf(data);
                return special == null ? ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindNone : special.ComKind;
            }
        }

        public IITTrackCollection Tracks
        {
            get { return new ComTrackList(LibraryStore.Items(data).Select(id => new ComTrack(store, id, this)).Where(t => t.Data != null)); }
        }

        /// <summary>
        /// Adds the file to the library (see LibraryStore.AddFile) and then to this playlist.
        /// </summary>
        public IITOperationStatus AddFile(string filePath)
        {
            lock (store)
            {
                Dictionary<string, object> track = store.AddFile(filePath);
                List<ComTrack> added = new List<ComTrack>();
                if (track != null)
                {
                    int id = (int)LibraryStore.Long(track, "Track ID");
                    if (!data.ContainsKey("Master") && !data.ContainsKey("Distinguished Kind"))
                    {
                        LibraryStore.AddItem(data, id);
                    }
                    added.Add(new ComTrack(store, id, this));
                }
                store.Save();
                return new ComOperationStatus(new ComTrackList(added));
            }
        }

        public IITTrack AddTrack(ref object iTrackToAdd)
        {
            ComTrack track = iTrackToAdd as ComTrack;
            if (track == null || track.Data == null)
            {
                return null;
            }
            lock (store)
            {
                LibraryStore.AddItem(data, track.trackID);
                store.Save();
            }
            return new ComTrack(store, track.trackID, this);
        }

        public void Delete()
        {
            lock (store)
            {
                store.Playlists.Remove(data);
                store.Save();
            }
        }

        internal void RemoveTrack(int id)
        {
            LibraryStore.RemoveItem(data, id);
        }
    }

    internal sealed class ComPlaylist : ComPlaylistBase, IITUserPlaylist
    {
        public ComPlaylist(LibraryStore store, Dictionary<string, object> data)
            : base(store, data)
        {
        }
    }

    internal sealed class ComLibraryPlaylist : ComPlaylistBase, IITLibraryPlaylist
    {
        public ComLibraryPlaylist(LibraryStore store, Dictionary<string, object> data)
            : base(store, data)
        {
        }
    }

    internal sealed class ComOperationStatus : IITOperationStatus
    {
        public ComOperationStatus(IITTrackCollection tracks)
        {
            Tracks = tracks;
        }

        public bool InProgress
        {
            get { return false; }
        }

        public IITTrackCollection Tracks { get; private set; }
    }

    internal sealed class ComTrackList : IITTrackCollection
    {
        private readonly List<IITTrack> tracks;

        public ComTrackList(IEnumerable<IITTrack> tracks)
        {
            this.tracks = tracks.ToList();
        }

        public int Count
        {
            get { return tracks.Count; }
        }

        public IITTrack this[int index]
        {
            get { return tracks[index - 1]; }
        }

        public IEnumerator GetEnumerator()
        {
            return tracks.GetEnumerator();
        }
    }

    /// <summary>
    /// A file track; edits go to the library file and to the media file's tags, as iTunes does.
    /// </summary>
    internal sealed class ComTrack : IITFileOrCDTrack, IITArtworkCollection
    {
        private readonly LibraryStore store;

        private readonly ComPlaylistBase owner;

        public ComTrack(LibraryStore store, int id, ComPlaylistBase owner)
        {
            this.store = store;
            this.trackID = id;
            this.owner = owner;
        }

        public Dictionary<string, object> Data
        {
            get { return store.Track(trackID); }
        }

        public int trackID { get; private set; }

        public int TrackDatabaseID
        {
            get { return trackID; }
        }

        public ITTrackKind Kind
        {
            get { return LibraryStore.Str(Data, "Track Type") == "URL" ? ITTrackKind.ITTrackKindURL : ITTrackKind.ITTrackKindFile; }
        }

        public string Location
        {
            get { return LibraryStore.FromUrl(LibraryStore.Str(Data, "Location")); }
        }

        public DateTime ReleaseDate
        {
            get { return LibraryStore.Date(Data, "Release Date"); }
        }

        public long Size
        {
            get { return LibraryStore.Long(Data, "Size"); }
        }

        public string Name
        {
            get { return LibraryStore.Str(Data, "Name") ?? ""; }
            set { Edit("Name", value, tag => tag.Title = value); }
        }

        public string Artist
        {
            get { return LibraryStore.Str(Data, "Artist") ?? ""; }
            set { Edit("Artist", value, tag => tag.Performers = string.IsNullOrEmpty(value) ? new string[0] : new[] { value }); }
        }

        public string Album
        {
            get { return LibraryStore.Str(Data, "Album") ?? ""; }
            set { Edit("Album", value, tag => tag.Album = value); }
        }

        public string Genre
        {
            get { return LibraryStore.Str(Data, "Genre") ?? ""; }
            set { Edit("Genre", value, tag => tag.Genres = string.IsNullOrEmpty(value) ? new string[0] : new[] { value }); }
        }

        public string Composer
        {
            get { return LibraryStore.Str(Data, "Composer") ?? ""; }
        }

        public int Year
        {
            get { return (int)LibraryStore.Long(Data, "Year"); }
            set { Edit("Year", (long)value, tag => tag.Year = (uint)Math.Max(0, value)); }
        }

        public int TrackNumber
        {
            get { return (int)LibraryStore.Long(Data, "Track Number"); }
            set { Edit("Track Number", (long)value, tag => tag.Track = (uint)Math.Max(0, value)); }
        }

        public int Rating
        {
            get { return (int)LibraryStore.Long(Data, "Rating"); }
        }

        private void Edit(string key, object value, Action<TagLib.Tag> writeTag)
        {
            lock (store)
            {
                LibraryStore.Set(Data, key, value);
                if (File.Exists(Location))
                {
                    try
                    {
                        using (TagLib.File file = TagLib.File.Create(Location))
                        {
                            writeTag(file.Tag);
                            file.Save();
                        }
                        Data["Date Modified"] = File.GetLastWriteTime(Location);
                        Data["Size"] = new FileInfo(Location).Length;
                    }
                    catch (Exception)
                    {
                    }
                }
                store.Save();
            }
        }

        private TagLib.IPicture[] Pictures()
        {
            try
            {
                using (TagLib.File file = TagLib.File.Create(Location))
                {
                    return file.Tag.Pictures;
                }
            }
            catch (Exception)
            {
                return new TagLib.IPicture[0];
            }
        }

        public IITArtworkCollection Artwork
        {
            get { return this; }
        }

        int IITArtworkCollection.Count
        {
            get { return File.Exists(Location) ? Pictures().Length : 0; }
        }

        IITArtwork IITArtworkCollection.this[int index]
        {
            get { return new ComArtwork(Pictures()[index - 1]); }
        }

        /// <summary>
        /// Puts the image in front of the file's covers.
        /// </summary>
        public IITArtwork AddArtworkFromFile(string filePath)
        {
            TagLib.Picture picture = new TagLib.Picture(filePath) { Type = TagLib.PictureType.FrontCover };
            lock (store)
            {
                using (TagLib.File file = TagLib.File.Create(Location))
                {
                    file.Tag.Pictures = new TagLib.IPicture[] { picture }.Concat(file.Tag.Pictures).ToArray();
                    file.Save();
                    Data["Artwork Count"] = (long)file.Tag.Pictures.Length;
                }
                Data["Size"] = new FileInfo(Location).Length;
                store.Save();
            }
            return new ComArtwork(picture);
        }

        /// <summary>
        /// From the library playlist the track leaves the library; from another playlist it leaves
        /// that playlist only. The media file stays.
        /// </summary>
        public void Delete()
        {
            lock (store)
            {
                if (owner == null || owner.IsLibrary || owner.SpecialKind != ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindNone)
                {
                    store.RemoveTrack(trackID);
                }
                else
                {
                    owner.RemoveTrack(trackID);
                }
                store.Save();
            }
        }
    }

    internal sealed class ComArtwork : IITArtwork
    {
        private readonly TagLib.IPicture picture;

        public ComArtwork(TagLib.IPicture picture)
        {
            this.picture = picture;
        }

        public void SaveArtworkToFile(string filePath)
        {
            File.WriteAllBytes(filePath, picture.Data.Data);
        }
    }
}
