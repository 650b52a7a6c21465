// The program's own download task: the part that replaces a library track (Apple Music replacements).
namespace NewTunesGo.OnlineMusic
{
    public partial class DownloadTask
    {
        /// <summary>The library track that this download replaces.</summary>
        public ItunesTrack gclass115_0;

        /// <summary>A replacement found for a library track.</summary>
        public DownloadTask(string url, bool addToLibrary, string category, ItunesTrack track)
        {
            this.gclass115_0 = track;
            this.PageUrl = url;
            this.FileName = track.GetTitle();
            this.artist = track.GetFormat();
            this.album = track.GetAlbum();
            this.AddToLibrary = addToLibrary;
            this.DownloadPlaylistName = string.IsNullOrEmpty(category) ? MediaConstants.DownloadedLabel : category;
            this.DownloadPLlistFrom = "FromAppleMusic";
        }
    }
}
