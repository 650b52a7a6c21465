/*
 * Holds a playlist entry identified only by an integer Id, set at construction or later.
 */
namespace NewTunesGo.Models
{
    public class TGPlaylistItem
    {
        public TGPlaylistItem()
        {
        }

        public TGPlaylistItem(int id)
        {
            this.Id = id;
        }

        public int Id
        {
            get;
            set;
        }
    }
}
