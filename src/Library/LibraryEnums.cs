// The program's own kinds for the iTunes library pages: playlist and category kinds, list states.
using System;

namespace NewTunesGo
{
    /// <summary>What has happened to a library entry since it was read.</summary>
    public enum OperatorState
    {
        Normal,
        Add,
        Modify,
        Delete,
    }
}

/// <summary>
/// A playlist's kind; the first five values are also read as numbers.
/// </summary>
public enum PlaylistKind
{
    None = 0,
    Library = 1,
    Smart = 2,
    Genius = 3,
    User = 4,
    Folder,
    Distinguished,
    Normal,
    MyPlaylist,
    PlaylistKindMusic,
    PlaylistKindAudiobooks,
    Music,
    Movies,
    TVShows,
    Podcasts,
    Audiobooks,
    Other,
    ITunesMoviesPlaylist,
    ITunesTVShowsPlaylist,
    ITunesPodcastsPlaylist,
    ItunesUPlaylist,
    AudiobookPlaylist,
    MusicVideoPlaylist,
    CloudPlaylist,
    Unknown,
    const_0 = None,
    const_1 = Library,
    const_2 = Smart,
    const_3 = Genius,
    const_4 = User,
    const_5 = Folder,
    const_6 = CloudPlaylist,
    const_7 = MyPlaylist,
    ITPlaylistKindLibrary = Library,
    ITPlaylistKindSmart = Smart,
    ITPlaylistKindGenius = Genius,
    itlPlaylistKindLibrary = Library,
    itlPlaylistKindMusic = PlaylistKindMusic,
}

public enum CategoryKind
{
    Music,
    Movie,
    TvShow,
    MusicFiles,
    HomeVideo,
    ITunesU,
    Podcast,
    Playlist,
    SmartPlaylist,
    Audiobook,
    Books,
    Recordings,
    ReadOnlyList,
    Library,
    MissingTracks,
    Artwork,
    UserSelectionOfPlaylist,
    HomeVideos,
    Movies,
    TvShows,
    MusicVideos,
    Podcasts,
    Audiobooks,
    Apps,
    Tones,
    Genius,
    const_17,
    const_0 = Music,
    const_1 = Movie,
    const_2 = TvShow,
    const_3 = Audiobook,
    const_4 = Tones,
    const_5 = Genius,
    const_6 = MusicVideos,
    const_7 = HomeVideo,
    const_8 = ITunesU,
    const_9 = Podcast,
    const_10 = Apps,
    const_11 = Playlist,
    const_12 = SmartPlaylist,
    const_15 = MusicFiles,
    const_16 = Recordings,
    const_18 = Library,
}

public enum ImportStatus
{
    None,
    Waiting,
    Pending,
    Converting,
    FixingInfo,
    Importing,
    Uploading,
    Transfering,
    Completed,
    Imported = Completed,
    AlreadyExists,
    Failed,
    Cancelled,
    Removed,
    TransferSuccess,
    TransferError,
    TransferElse,
    Reading,
    ReadFailed,
    ConvertFailed,
    const_0 = None,
    const_1 = Pending,
    const_3 = ReadFailed,
    const_4 = Transfering,
    const_5 = Importing,
    const_7 = Converting,
    const_8 = Reading,
    const_9 = ConvertFailed,
    const_12 = Completed,
    const_13 = Failed,
}

public enum MediaChangeKind
{
    TrackAdded,
    TracksReplaced,
    FileAdded,
    FileRemoved,
    MusicAdded,
    MusicRemoved,
    VideoAdded,
    VideoRemoved,
    PodcastAdded,
    PodcastRemoved,
}

public enum SyncTaskStep
{
    None,
    LoadItunesLibrary,
    LoadSyncdata,
    SyncTrack,
    SyncPlaylist,
    SyncAlbum,
    SyncArtist,
    SaveItunesLibrary,
}

public enum ByteOrder
{
    LittleEndian,
    BigEndian,
}

public static class CategoryKinds
{
    /// <summary>
    /// The kind's readable name (ToString may give its const_N alias instead).
    /// </summary>
    public static string Name(CategoryKind kind)
    {
        foreach (string name in Enum.GetNames(typeof(CategoryKind)))
        {
            if (!name.StartsWith("const_") && (CategoryKind)Enum.Parse(typeof(CategoryKind), name) == kind)
            {
                return name;
            }
        }
        return kind.ToString();
    }
}
