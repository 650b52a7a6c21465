// MediaViewItem's part of IListItem that its job calls: the quiet flag and the item shown.
namespace ZALRELIN.UI.DeviceResources.MediaAndPlaylist
{
    public partial class MediaViewItem
    {
        /// <summary>
        /// A quiet job's rows cannot be renamed.
        /// </summary>
        void IListItem.imethod_5(bool quiet)
        {
            forbiddenEdit = quiet;
        }

        MediaItem2 IListItem.GetMediaItem()
        {
            return mediaController.CurrentMedia;
        }
    }
}
