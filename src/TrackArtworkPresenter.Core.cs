using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NewTunesGo.iTunesLibraryManager.Models;
using ZALRELIN.TaskManagement;

// The other half of TrackArtworkPresenter: the running cover search and what it found.
public partial class TrackArtworkPresenter
{
    private ArtworkQueryTask artworkTask;

    /// <summary>
    /// Downloads the found covers into the artwork cache, adds them to the track's artwork list
    /// and shows the first; with none found the tile offers to add a cover by hand.
    /// </summary>
    private void OnArtworkTaskCompleted(object sender, TaskStateWithDataEventArgs e)
    {
        ArtworkQueryTask task = e.TaskItem() as ArtworkQueryTask;
        if (task == null || task != artworkTask)
        {
            return;
        }
        try
        {
            int index = 0;
            foreach (string url in task.ImageUrls())
            {
                using (Image image = ArtworkQueryTask.DownloadImage(url))
                {
                    if (image == null)
                    {
                        continue;
                    }
                    string path = Path.Combine(AppUtil.ArtworkCacheDirectory(), string.Format("{0}_{1}.jpg", GetModel().ID, index++));
                    image.Save(path, System.Drawing.Imaging.ImageFormat.Jpeg);
                    if (!GetModel().WrapperObj.LoadArtworkPaths().Contains(path))
                    {
                        GetModel().WrapperObj.LoadArtworkPaths().Add(path);
                    }
                }
            }
            if (GetModel().WrapperObj.LoadArtworkPaths().Count == 0)
            {
                GetView().SafeInvoke(new MethodInvoker(ShowAddArtworkPlaceholder));
                return;
            }
            GetView().SafeInvoke(new MethodInvoker(delegate
            {
                GetView().LoadArtwork(GetModel().WrapperObj.LoadArtworkPaths()[0]);
                // A found cover is ticked for saving.
                GetView().SetSelected(true);
                if (GetModel().WrapperObj.LoadArtworkPaths().Count > 1)
                {
                    ShowNextButtonOnTop();
                }
            }));
        }
        finally
        {
            // The page counts one report per track, found or not.
            Publish<int>("QueryArtworkDone", GetModel().ID);
        }
    }
}
