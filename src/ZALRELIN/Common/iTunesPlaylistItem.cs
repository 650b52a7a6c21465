namespace ZALRELIN.Common
{
    /// <summary>
    /// Holds one playlist read from the library, with its track IDs and kind. Membership is by
    /// TrackIDs, which are matched against ItunesMediaItem.TrackID.
    /// </summary>
    public class iTunesPlaylistItem
    {
        /// <summary>
        /// Initializes a new instance of the iTunesPlaylistItem class.
        /// </summary>
        public iTunesPlaylistItem()
        {
            // New playlists take the same default kind as new media items, so an unclassified
            // playlist and its tracks agree.
            this.PlaylstType = PlaylistKind.const_7;
        }

        /// <summary>
        /// the playlist in itunes will have a serial number,  start from 0
        /// </summary>
        public int iTunesPlaylistNumberID { get; set; }

        /// <summary>
        /// itunesplaylist type.
        ///      1=userlist.
        ///      2=smartlist.
        ///      3=master.
        ///      4=podcast.
        ///      5=purchase.
        ///      6=video.
        ///      7=other.
        /// </summary>
        public int iTunesPlaylistType { get; set; }

        /// <summary>
        /// the playlist's ID
        /// </summary>
        public object PlaylistID { get; set; }

        /// <summary>
        /// The playlist name
        /// </summary>
        public string PlayListName { get; set; }


        /// <summary>
        /// List of all tracks
        /// </summary>
        public int[] TrackIDs { get; set; }

        /// <summary>
        /// Search sub playlist.
        /// </summary>
        public int DistinguishedKindValue { get; set; }

        /// <summary>
        /// gets or sets the playlist type.
        /// </summary>
        public PlaylistKind PlaylstType { get; set; }

        /// <summary>
        /// gets or sets whether this playlist is smart.
        /// </summary>
        public bool IsSmart { get; set; }
    }
}
