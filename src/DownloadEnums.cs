// The program's own download enums: where a playlist download comes from, and download priority.
public enum DownloadPlaylistFrom
{
    FromTunesGo,
    FromAlbum,
    FromSpotify,
    FromYoutube
}

public enum DownloadPriority
{
    Low,
    Normal,
    const_2,
    High
}
