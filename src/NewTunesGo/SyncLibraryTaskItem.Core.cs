// The other half of SyncLibraryTaskItem: starting the library sync and telling when it is done.
namespace NewTunesGo
{
    public partial class SyncLibraryTaskItem
    {
        public event TaskCompletedHandler TaskFinished;

        /// <summary>
        /// Starts the sync on its own thread; TaskFinished is raised when it ends.
        /// </summary>
        public void SyncLibrary()
        {
            co((sender, e) => TaskFinished?.Invoke(sender, e));
            w();
        }
    }
}
