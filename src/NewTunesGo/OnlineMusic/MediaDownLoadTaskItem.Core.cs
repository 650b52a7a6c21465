// The program's own download list: the other half of MediaDownLoadTaskItem (delete, open location).
namespace NewTunesGo.OnlineMusic
{
    public partial class MediaDownLoadTaskItem
    {
        /// <summary>
        /// Removes the row and its task, keeping the downloaded file.
        /// </summary>
        public void DeleteTask()
        {
            this.RemoveItem(false, true);
            DownLoadTaskPage.GetInstance()?.RefreshTaskForm();
        }

        /// <summary>
        /// Shows the downloaded file in its folder.
        /// </summary>
        public void OpenFileLocation()
        {
            if (System.IO.File.Exists(this.downTask.DownloadFileName))
            {
                DpiScaler.OpenInExplorer(this.downTask.DownloadFileName);
            }
        }
    }
}
