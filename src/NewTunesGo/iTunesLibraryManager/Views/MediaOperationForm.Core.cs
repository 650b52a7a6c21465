// The other half of MediaOperationForm: the task whose progress the window shows.
using ZALRELIN.TaskManagement;

namespace NewTunesGo.iTunesLibraryManager.Views
{
    public partial class MediaOperationForm
    {
        private TaskItem task;
    }
}
