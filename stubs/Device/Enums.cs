// Stand-in for the device framework (ZALRELIN.Device): the enums its callers compare against.
using System;

namespace ZALRELIN.Device
{
    public enum MobilePlatformID
    {
        Unknown = 0,
        Android = 1,
        iOS = 2,
        WindowsPhone = 4,
        WINMOBILE = 8,
        Symbian = 16,
        BLACKBERRY = 32,
        WindowsMedia = 64,
        iPod = 128,
        WindowsMediaPocket = 256,
        AndroidTablet = 512
    }

    public enum DeviceConnectionStatus
    {
        Disconnected = 0,
        Connected = 4
    }

    [Flags]
    public enum MediaCategoryType
    {
        None = 0,
        Music = 1,
        Movie = 2,
        Podcast = 4,
        Audiobook = 8,
        MusicVideo = 0x20,
        TVShow = 0x40,
        VideoPodcast = 0x400,
        HomeVideo = 0x2000,
        Ringtone = 0x4000,
        iTunesU = 0x10000,
        MovieRental = 0x20000,
        HDvideo = 0x40000,
        Audio_Visual = 0x80000,
        BrokenDataItem = 0x100000,
        Playlist = 0x200000,
        Smart_Playlist = 0x400000,
        MusicFolder = 0x800000,
        EM_MEDIACATEGORY_VIDEO_BOOK = 0x1000000,
        EM_MEDIACATEGORY_VIDEO_JUNK = 0x2000000,
        ImportMusic = 0x4000000,
        MusicTypes = 0x8000000,
        Others = 0x10000000,
        StudyFromTed = 0x20000000,
        EducationCourse = 0x40000000,
        Video = 0x800,
        All = -1
    }

    public enum MediaType
    {
        None = 0,
        Audio = 1,
        Video = 2,
        RingTone = 3,
        File = 4,
        NotSupported = 5,
        AndroidPlaylist = 6,
        AudioStation = 7
    }

    public enum SyncResult
    {
        Success = 1,
        Error = 2,
        Sync_Confirm = 3,
        Stopped = 4
    }

    public enum EntryStatus
    {
        Local = 0,
        Syncing = 1,
        Deleted = 2,
        Invalid = 3,
        UserCreated = 4,
        HadDownload = 5,
        IpodIPhoneMask = 6,
        Folder_Playlist = 7,
        NormalPlaylist_Smart = 8
    }

    public enum PlaylistKindCode
    {
        Normal = 0,
        Smart = 1,
        System = 2,
        EmptyPlaylist = 3
    }

    public enum TagKey
    {
        Artist,
        Album,
        AlbumArtist,
        Genre,
        Kind,
        MediaKind,
        Category,
        Lyrics,
        Label,
        Show,
        SortTitle,
        SortArtist
    }

    public enum StorageKind
    {
        Internal,
        External
    }

    [Flags]
    public enum NewTuneGoDeviceCapability
    {
        RelatedToPlaylist_UploadPlaylistToDevice = 1,
        Write = 2
    }

    public enum ConnectFlags
    {
        Silent,
        Full
    }

    public enum ConnectOptions
    {
        None
    }

    public enum IMediaLocator
    {
        Read
    }

    public enum TrackKind
    {
        Local,
        Cloud
    }
}

public enum ConnectionState
{
    const_0 = 0,
    Loading = 1,
    Loaded = 2
}

public enum ContainerKind
{
    Folder = 1
}
