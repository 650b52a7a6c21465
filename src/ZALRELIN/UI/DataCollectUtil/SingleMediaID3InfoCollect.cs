using ZALRELIN.Common;

namespace ZALRELIN.UI.DataCollectUtil
{
    /// <summary>
    /// Usage-statistics node for one library track: which of its tags and its cover are filled.
    /// </summary>
    public class SingleMediaID3InfoCollect : CollectDataBase
    {
        private readonly ItunesMediaItem item;

        public SingleMediaID3InfoCollect(string nodeName, ItunesMediaItem item)
            : base(nodeName)
        {
            this.item = item;
        }

        public bool HasTitle => !string.IsNullOrEmpty(item.MediaName);

        public bool HasArtist => !string.IsNullOrEmpty(item.Artist);

        public bool HasAlbum => !string.IsNullOrEmpty(item.Album);

        public bool HasGenre => !string.IsNullOrEmpty(item.Genre);

        public bool HasYear => !string.IsNullOrEmpty(item.Year);

        public bool HasArtwork => item.HasArtwork;

        public string Extension => System.IO.Path.GetExtension(item.LocationPath ?? string.Empty).ToLowerInvariant();
    }
}
