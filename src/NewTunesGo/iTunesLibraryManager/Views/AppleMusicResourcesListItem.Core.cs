// The program's own Apple Music replacement list: the other half of AppleMusicResourcesListItem
// (the row's download task).
using ZALRELIN.UI.Download;

namespace NewTunesGo.iTunesLibraryManager.Views
{
    public partial class AppleMusicResourcesListItem
    {
        /// <summary>
        /// The replacement download of this row's track, when the row runs one itself.
        /// </summary>
        private DownloadTaskItem taskItem;
    }
}
