// The program's own task framework: a download run as a TaskItem of the shared task list (the
// discover page's link downloads and the Apple Music replacements). The work is a DownloadTask
// run on the task's thread.
using System;
using System.IO;
using NewTunesGo.OnlineMusic;
using ZALRELIN.TaskManagement;

namespace ZALRELIN.UI.Download
{
    public enum DownloadTaskStep
    {
        None,
        Analyse,
        Request,
        Download,
        ConversionToAudio,
        FixID3,
        AddToLibrary,
        Transfer
    }

    public class DownloadTaskItem : TaskItem
    {
        private readonly DownloadTask download;
        private DownloadTaskStep step;

        public new event StepChangedHandler<DownloadTaskItem, DownloadTaskStep> StepChanged;

        /// <summary>
        /// A download of the media at url (a video page or the media itself), found on pageUrl.
        /// </summary>
        public DownloadTaskItem(string url, string pageUrl, string userAgent, string category, string extra)
            : base(url, "Download")
        {
            this.download = new DownloadTask(url, null, userAgent, category, extra) { PageUrl = string.IsNullOrEmpty(pageUrl) ? url : pageUrl };
            this.download.ProgressChanged += (sender, e) => this.OnProgressChanged(new ProgressWithFlagsEventArgs(e.ProgressPercentage, null));
            this.download.DownloadStepChanged += (sender, e) =>
            {
                // The task takes the download's name once its link is looked up.
                this.SetName(this.download.FileName);
                this.SetStep(StepOf(this.download.DownloadStep));
            };
        }

        /// <summary>True until the link has been looked up for its stream.</summary>
        public bool NeedAnalyseUrl
        {
            get { return this.step == DownloadTaskStep.None || this.step == DownloadTaskStep.Analyse; }
        }

        public string PageUrl
        {
            get { return this.download.PageUrl; }
        }

        public string FileName
        {
            get { return this.download.DownloadFileName; }
        }

        public long FileSize
        {
            get { return this.download.FileSize; }
        }

        public long DownloadedFileSize
        {
            get { return this.download.DownloadedFileSize; }
        }

        public long DownloadSpeed
        {
            get { return this.download.DownloadSpeed; }
        }

        public TimeSpan FileDuration
        {
            get { return this.download.FileDuration; }
        }

        public string ErrorReason
        {
            get { return this.ErrorText; }
        }

        public override string StateText
        {
            get { return this.State == TaskState.Failed || this.State == TaskState.Finished ? this.download.StateText : base.StateText; }
        }

        public DownloadTaskStep GetCurrentStep()
        {
            return this.step;
        }

        public TimeSpan GetRemainingTime()
        {
            return this.download.method_46();
        }

        /// <summary>
        /// Deletes the downloaded file.
        /// </summary>
        public void DeleteFile()
        {
            if (File.Exists(this.download.DownloadFileName))
            {
                AppUtil.DeleteFileWithRetry(this.download.DownloadFileName);
            }
        }

        protected override void OnRun(object argument)
        {
            if (this.download.DownloadStatus != DownloadStatusType.Wait && this.download.DownloadStatus != DownloadStatusType.Stop)
            {
                this.download.method_47();
            }
            string error = null;
            TaskCompletedHandler done = (sender, e) => error = this.download.DownloadStatus == DownloadStatusType.SuccessComplete ? null : this.download.StateText;
            this.download.Completed += done;
            try
            {
                this.download.StartTask();
                while (this.download.DownloadStatus == DownloadStatusType.Running)
                {
                    if (this.RequestedState == TaskState.Stopped || this.RequestedState == TaskState.Paused || this.RequestedState == TaskState.Cancelled)
                    {
                        this.download.method_41(true);
                        return;
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }
            finally
            {
                this.download.Completed -= done;
            }
            if (error != null)
            {
                this.FailWithMessage(error);
            }
        }

        private void SetStep(DownloadTaskStep value)
        {
            DownloadTaskStep old = this.step;
            this.step = value;
            this.StepChanged?.Invoke(this, new TaskEventArgs<DownloadTaskItem, DownloadTaskStep>(this, old, value));
        }

        private static DownloadTaskStep StepOf(DownloadStepType type)
        {
            switch (type)
            {
            case DownloadStepType.Analyse:
                return DownloadTaskStep.Analyse;
            case DownloadStepType.Downloading:
                return DownloadTaskStep.Download;
            case DownloadStepType.Convert:
                return DownloadTaskStep.ConversionToAudio;
            case DownloadStepType.FixID3:
                return DownloadTaskStep.FixID3;
            case DownloadStepType.AddToLibrary:
                return DownloadTaskStep.AddToLibrary;
            default:
                return DownloadTaskStep.None;
            }
        }
    }
}
