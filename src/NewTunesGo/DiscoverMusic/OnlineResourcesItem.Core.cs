// The program's own discover page: the other half of OnlineResourcesItem (its task, binding,
// status, removal and the file's location).
using ZALRELIN.TaskManagement;
using ZALRELIN.UI.Download;

namespace NewTunesGo.DiscoverMusic
{
    public partial class OnlineResourcesItem
    {
        private DownloadTaskItem taskItem;

        /// <summary>
        /// Shows the task in this row and follows its progress, state and steps.
        /// </summary>
        public void BindTask(DownloadTaskItem task)
        {
            this.taskItem = task;
            this.TaskName = task.PageUrl;
            task.NameChanged += (sender, e) => this.SafeInvoke(delegate { this.TaskName = ((BackgroundTask2)task).i(); });
            task.Completed += this.OnTaskCompleted;
            task.StateChanged += this.OnTaskStateChanged;
            task.StateTextChanged += this.OnTaskError;
            task.Started += this.OnTaskEvent;
            task.ProgressChanged += this.OnProgressChanged;
            task.StepChanged += this.OnTaskStepChanged;
            this.BtnState = ButtonState.Pause;
        }

        /// <summary>
        /// Brings the row up to the state of its task (for tasks that already ran).
        /// </summary>
        public void UpdateStatus()
        {
            this.ProgressPercent = this.taskItem.ProgressPercentage;
            this.UpdateStatusView(this.taskItem.GetCurrentStep(), this.taskItem.StateText, this.taskItem.ProgressPercentage);
            if (this.taskItem.State == TaskState.Finished)
            {
                this.ShowFinishedInfo(this.taskItem.StateText);
            }
            else if (this.taskItem.State != TaskState.Running && this.taskItem.State != TaskState.Waiting)
            {
                this.BtnState = ButtonState.Retry;
            }
        }

        /// <summary>
        /// Removes the row and its task; the downloaded file stays.
        /// </summary>
        public void RemoveItem()
        {
            this.TrackDeleteFailedDownload();
            this.DeleteTask(false);
        }

        public void OpenFileLocation()
        {
            if (System.IO.File.Exists(this.taskItem.FileName))
            {
                DpiScaler.OpenInExplorer(this.taskItem.FileName);
            }
        }

        private void HandleTaskError(object sender, TaskEventArgs2 e)
        {
            if (this.taskItem.State == TaskState.Failed)
            {
                this.ShowErrorStatus(string.IsNullOrEmpty(this.taskItem.ErrorReason) ? this.taskItem.StateText : this.taskItem.ErrorReason);
                this.BtnState = ButtonState.Retry;
                return;
            }
            this.SetStatusText(this.taskItem.StateText, e);
        }
    }
}
