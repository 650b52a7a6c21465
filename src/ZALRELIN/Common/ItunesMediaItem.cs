using System;
using System.Linq;

namespace ZALRELIN.Common
{
    /// <summary>
    /// This is a media item class for type Itunes. This class contains all information for a media item.
    /// </summary>
    public class ItunesMediaItem : IEquatable<ItunesMediaItem>
    {
        #region Media Item Properties

        /// <summary>
        /// The track ID of the itunes track.
        /// </summary>
        public int TrackID { get; set; }

        /// <summary>
        /// The media item name.
        /// </summary>
        public string MediaName { get; set; }

        /// <summary>
        /// The file path name on this computer.
        /// </summary>
        public string LocationPath { get; set; }

        /// <summary>
        /// All playlist names, separated by '|'.
        /// </summary>
        public string PlaylistItems { get; set; }

        /// <summary>
        /// The file size value on this computer.
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// The genre value from itunes meta data.
        /// </summary>
        public string Genre { get; set; }

        /// <summary>
        /// The album value from itunes meta data.
        /// </summary>
        public string Album { get; set; }

        /// <summary>
        /// The artist value from itunes meta data.
        /// </summary>
        public string Artist { get; set; }

        /// <summary>
        /// The year value from itunes meta data.
        /// </summary>
        public string Year { get; set; }

        /// <summary>
        /// The track number value from itunes meta data.
        /// </summary>
        public string TrackNumber { get; set; }

        /// <summary>
        /// True if the media item contains artwork.
        /// </summary>
        public bool HasArtwork { get; set; }

        private MediaCategory mediaType;
        public enum MediaCategory
        {
            Category0 = 0,
            Category1 = 1,
            Category2 = 2,
            Category3 = 3,
            Category4 = 4,
            Category5 = 5,
            Category6 = 6,
            Category7 = 7,
            Category8 = 8
        }

        /// <summary>
        /// The media type value in device.
        /// </summary>
        public MediaCategory MediaType
        {
            get { return mediaType; }
            // Assigning the value already held leaves the field untouched.
            set { if (value != mediaType) mediaType = value; }
        }

        /// <summary>
        /// Items start in PlaylistKind.const_7 until a playlist assigns another kind, so that value
        /// is the default membership.
        /// </summary>
        private PlaylistKind belongPlaylist = PlaylistKind.const_7;

        /// <summary>
        /// The play list type which the media belongs to.
        /// </summary>
        public PlaylistKind BelongPlaylist
        {
            get { return belongPlaylist; }
            set { belongPlaylist = value; }
        }

        /// <summary>
        /// Check if all metadata is complete.
        /// </summary>
        public bool IsMediaInfoComplete
        {
            // Every one of the six fields must be non-null and non-empty. A blank Year or
            // TrackNumber alone makes the item incomplete.
            get { return !String.IsNullOrEmpty(MediaName) && !String.IsNullOrEmpty(Artist) && !String.IsNullOrEmpty(Album) && !String.IsNullOrEmpty(Genre) && !String.IsNullOrEmpty(Year) && !String.IsNullOrEmpty(TrackNumber); }
        }

        #endregion

        /// <summary>
        /// GetHashCode
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes from the formatted text of name, album, artist and size, so two items
            // agree only when all four render the same. A null field renders as empty text, so
            // null and "" hash alike.
            return string.Format("{0}_{1}_{2}_{3}", MediaName, Album, Artist, Size).GetHashCode();
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj"></param>
        public override bool Equals(object obj)
        {
            // A non-ItunesMediaItem argument becomes null through the "as" cast and compares
            // unequal.
            return ((IEquatable<ItunesMediaItem>)this).Equals(obj as ItunesMediaItem);
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="other"></param>
        bool IEquatable<ItunesMediaItem>.Equals(ItunesMediaItem other)
        {
            // Equality compares the same four fields as the hash, with null and "" alike.
            // TrackID, LocationPath and the tags are ignored.
            return other != null && (MediaName ?? "") == (other.MediaName ?? "") && (Album ?? "") == (other.Album ?? "") && (Artist ?? "") == (other.Artist ?? "") && Size == other.Size;
        }

        /// <summary>
        /// check if synced
        /// </summary>
        public bool Synced
        {
            get { return synced; }
            set
            {
                synced = value;
            }
        }
        private bool synced;

        public override string ToString()
        {
            // LocationPath is printed last, so a long path does not push the tag fields out of
            // view in logs.
            return string.Format("MediaName:{0} TrackNumber:{1} Size:{2} Genre:{3} Album:{4} Artist:{5} Year:{6} LocationPath:{7}", MediaName, TrackNumber, Size, Genre, Album, Artist, Year, LocationPath);
        }

        /// <summary>
        /// date purchased
        /// </summary>
        public DateTime PurchasedDate { get; set; }

        /// <summary>
        /// date release
        /// </summary>
        public DateTime ReleasedDate { get; set; }

        /// <summary>
        /// BPM
        /// </summary>
        public int BPM { get; set; }

        /// <summary>
        /// Composer
        /// </summary>
        public string Composer { get; set; }

        /// <summary>
        /// rating
        /// </summary>
        public int Rating { get; set; }

        /// <summary>
        /// md5 value in kv3g;
        /// </summary>
        public string MediaMD5
        {
            get { return mediaMD5; }
            set
            {
                mediaMD5 = value; }
        }
        /// <summary>
        /// Defaults to empty rather than null, so a reader of MediaMD5 on a new item gets ""
        /// without a null check.
        /// </summary>
        private string mediaMD5 = string.Empty;
    }
}
