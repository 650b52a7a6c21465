/*
 * Copies one track from its list item's media to a device and drives that item's status display.
 * Start either copies the file directly or, for a two-step item, first converts it by media
 * category and then copies the result. For non-iOS platforms the copy goes into a folder in the
 * device's storage. For iOS or value 128 it goes into the device's media library, sometimes after
 * a connection task runs first. Progress and completion callbacks reach the owner control through
 * SafeInvoke, and the results are reported through the completed handler with this object as
 * sender.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NewTunesGo.iTunesLibraryManager.Views;
using ZALRELIN.Conversion;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

public partial class TrackTransfer2
{
    /// <summary>
    /// Takes the target device, the list controller whose view shows this item's status, and the
    /// playlist.
    /// </summary>
    public TrackTransfer2(Device3 device, TrackController controller, Playlist2 playlist)
    {
        this.device = device;
        this.controller = controller;
        this.playlist = playlist;
        this.source = TrackTransfer2.TransferSource.Device;
    }

    public TrackTransfer2(string sourcePath, TrackController controller, Playlist2 playlist)
    {
        this.sourcePath = sourcePath;
        this.controller = controller;
        this.playlist = playlist;
        this.source = TrackTransfer2.TransferSource.File;
    }

    /// <summary>
    /// Sets both status labels to the waiting text in grey, so it shows whichever view layout is
    /// active.
    /// </summary>
    public void MarkWaiting()
    {
        this.controller.Status(ImportStatus.Waiting);
        this.controller.GetView().ItemStatus = ImportStatus.Waiting;
        this.controller.GetView().labStatusVisible = true;
        this.controller.GetView().labStatus1Visible = true;
        this.controller.GetView().labStatus1Text = (this.controller.GetView().labStatusText = MediaConstants.WaitingText);
        this.controller.GetView().labStatus1ForeColor = (this.controller.GetView().labStatusForeColor = Color.FromArgb(140, 140, 140));
    }

    /// <summary>
    /// The owner and handler are stored before any work starts, because every later callback goes
    /// through them.
    /// </summary>
    public void Start(GUserControl owner, TaskCompletedHandler completedHandler)
    {
        this.owner = owner;
        this.completedHandler = completedHandler;
        if (this.IsTwoStep())
        {
            this.ConvertAndTransfer(this.TrackName());
            return;
        }
        this.TransferFile(this.TrackName());
    }

    /// <summary>
    /// Used by the one-at-a-time path; TransferToStorage puts this folder in front of a path built
    /// from the track's model.
    /// </summary>
    public void StartWithFile(GUserControl owner, TaskCompletedHandler completedHandler, string targetFolder)
    {
        this.targetFolder = targetFolder;
        this.Start(owner, completedHandler);
    }

    /// <summary>
    /// Chooses a conversion from the media category number. Some categories decide by file
    /// extension through MediaExtensions.smethod_13, and others always go to ConvertAudio or
    /// ConvertForDevice. A category not listed starts no conversion.
    /// </summary>
    private void ConvertAndTransfer(string path)
    {
        iTunesResourcesListItem itunesResourcesListItem = this.controller.GetView();
        this.controller.Status(ImportStatus.Transfering);
        itunesResourcesListItem.ItemStatus = ImportStatus.Transfering;
        switch ((int)this.MediaCategory())
        {
            case 0:
            case 128:
            case 256:
                {
                    string extension = Path.GetExtension(path);
                    if (MediaExtensions.smethod_13(extension))
                    {
                        this.ConvertForDevice(path);
                        break;
                    }
                    this.ConvertAudio(path);
                    break;
                }
            case 1:
            case 2048:
                this.ConvertAudio(path);
                break;
            case 2:
            case 512:
            case 1024:
            case 4096:
                this.ConvertForDevice(path);
                break;
        }
    }

    /// <summary>
    /// Builds audio conversion options from the device media folder for the source path. The
    /// completion and progress handlers are attached before the task is started.
    /// </summary>
    private void ConvertAudio(string path)
    {
        ConversionOptions options = new AudioConverterOptions(MediaPathHelper.ResolveMediaFolderByPath(path, this.device));
        options.a().a("mp3");
        options.a(((AppPaths)AppServices.a).m().a());
        this.conversionTask = new ConversionTaskItem(path, options);
        ((TaskControl)this.conversionTask).co(new TaskCompletedHandler(this.OnConversionCompleted));
        ((TaskControl)this.conversionTask).cm(new ProgressChangedEventHandler(this.OnConversionProgress));
        ((BackgroundTask)this.conversionTask).w();
    }

    /// <summary>
    /// Conversion fills the first half of the bar: 60% converted shows as 30.
    /// </summary>
    private void OnConversionProgress(object sender, ProgressChangedEventArgs e)
    {
        this.ReportProgress((int)((double)e.ProgressPercentage * 0.5));
    }

    /// <summary>
    /// On success, an existing converted file is copied with TransferFile and the item is marked
    /// busy, while a missing file is reported as a transfer error through the handler. Status
    /// values 2 and 4 are also reported as errors, and any other status ends without a report.
    /// </summary>
    private void OnConversionCompleted(object sender, TaskEventArgs3 args)
    {
        TaskCompletedStatus status = ((DeviceErrorFlags)args).l();
        if (status == TaskCompletedStatus.Success)
        {
            try
            {
                if (!string.IsNullOrEmpty(this.conversionTask.q()))
                {
                    if (File.Exists(this.conversionTask.q()))
                    {
                        this.TransferFile(this.conversionTask.q());
                        this.SetItemBusy(true);
                    }
                    else
                    {
                        iTunesResourcesListItem itunesResourcesListItem = this.controller.GetView();
                        this.controller.Status(ImportStatus.TransferError);
                        itunesResourcesListItem.ItemStatus = ImportStatus.TransferError;
                        this.SetItemBusy(false);
                        if (this.completedHandler != null)
                        {
                            this.completedHandler(this, null);
                        }
                    }
                }
                if (this.conversionTask != null)
                {
                    this.conversionTask = null;
                }
            }
            catch (Exception exception)
            {
                Logger.a(exception);
            }
            return;
        }
        if ((int)status != 2 && (int)status != 4)
        {
            return;
        }
        iTunesResourcesListItem itunesResourcesListItem2 = this.controller.GetView();
        this.controller.Status(ImportStatus.TransferError);
        itunesResourcesListItem2.ItemStatus = ImportStatus.TransferError;
        this.SetItemBusy(false);
        if (this.completedHandler != null)
        {
            this.completedHandler(this, null);
        }
    }

    /// <summary>
    /// Routes by platform: iOS and value 128 go to the media library, and other platforms go to
    /// storage folders.
    /// </summary>
    private void TransferFile(string path)
    {
        if (this.Device().c().x() != MobilePlatformID.iOS && (int)this.Device().c().x() != 128)
        {
            this.TransferToStorage(path);
            return;
        }
        this.TransferToIosLibrary(path);
    }

    private void TransferToIosLibrary(string path)
    {
        // Audio files get their tags adjusted by DeviceTrackIndex before the copy.
        if (MediaExtensions.IsAudioExtension(Path.GetExtension(path)))
        {
            DeviceTrackIndex.FixTagsBeforeCopy(this.ListItem().GetModel().OriginalObj, path);
        }
        // When the connection state equals const_0, a device task runs first with the path passed
        // to it, and OnUploadResult uploads or reports failure. Otherwise the upload starts at
        // once.
        if (((DeviceCapabilities)this.Device().q()).cu() == ConnectionState.const_0)
        {
            BackgroundTask2 task = ((DeviceCapabilities)this.device.q()).f(new TaskCompletedHandler(this.OnUploadResult), path);
            ((IProgressReporter)task).cm(new ProgressChangedEventHandler(this.OnConnectProgress));
            return;
        }
        this.UploadFile(path);
    }

    private void OnConnectProgress(object sender, ProgressChangedEventArgs e)
    {
    }

    /// <summary>
    /// Names the library entry after the track, but with the extension of the file being copied.
    /// For example, track "Song.wav" copied from "out.m4a" gives "Song.m4a". If no entry is
    /// created, no copy task starts.
    /// </summary>
    private void UploadFile(string path)
    {
        FilePathSource fileSource = new FilePathSource(path);
        MediaCategoryType mediaCategoryType = MediaPathHelper.GetMediaCategory(this.ListItem().GetModel().OriginalObj);
        this.mediaItem = this.Device().q().n().Add(Path.GetFileName(Path.ChangeExtension(this.TrackName(), Path.GetExtension(path))), mediaCategoryType);
        if (this.mediaItem != null)
        {
            this.transferTask = ((MediaFile2)this.mediaItem).bu((ContentSource)fileSource, new TaskCompletedHandler(this.OnTransferCompleted), fileSource);
            if (this.transferTask != null)
            {
                ((IProgressReporter)this.transferTask).cm(new ProgressChangedEventHandler(this.OnTransferProgress));
            }
        }
    }

    public void OnUploadResult(object sender, TaskEventArgs3 args)
    {
        if (args.e() == SyncResult.Success)
        {
            string text = (string)((ICancellable)args).a8();
            this.UploadFile(text);
            return;
        }
        this.owner.SafeInvoke(new MethodInvoker(this.ReportFailure));
    }

    /// <summary>
    /// A two-step item's copy fills the second half of the bar: 40% copied shows as 50 + 20 = 70.
    /// </summary>
    private void OnTransferProgress(object sender, ProgressChangedEventArgs e)
    {
        int num = e.ProgressPercentage;
        if (this.IsTwoStep())
        {
            num = 50 + (int)((double)e.ProgressPercentage * 0.5);
        }
        this.ReportProgress(num);
    }

    /// <summary>
    /// Runs on the owner's thread. On success, the device item is also passed to the playlist
    /// writer, which must already have been set with SetPlaylistWriter.
    /// </summary>
    private void OnTransferCompleted(object sender, TaskEventArgs3 args)
    {
        this.owner.SafeInvoke(new MethodInvoker(delegate ()
        {
            if (args.e() == SyncResult.Success)
            {
                iTunesResourcesListItem itunesResourcesListItem = this.controller.GetView();
                this.controller.Status(ImportStatus.TransferSuccess);
                itunesResourcesListItem.ItemStatus = ImportStatus.TransferSuccess;
                this.playlistWriter.AddDeviceItem(this.mediaItem);
            }
            else
            {
                iTunesResourcesListItem itunesResourcesListItem2 = this.controller.GetView();
                this.controller.Status(ImportStatus.TransferElse);
                itunesResourcesListItem2.ItemStatus = ImportStatus.TransferElse;
            }
            this.SetItemBusy(false);
            if (this.completedHandler != null)
            {
                this.completedHandler(this, null);
            }
        }));
    }

    /// <summary>
    /// Busy shows the progress image and the current view's label, using the second label in
    /// Details view. Not busy hides the image. Unless the status is TransferSuccess, it then shows
    /// the failed text in red on both labels; on success both labels are hidden.
    /// </summary>
    public void SetItemBusy(bool busy)
    {
        this.owner.SafeInvoke(new MethodInvoker(delegate ()
        {
            this.controller.GetView().imgProgressVisible = busy;
            if (busy)
            {
                if (this.controller.GetView().View == View.Details)
                {
                    this.controller.GetView().labStatus1Visible = true;
                    return;
                }
                this.controller.GetView().labStatusVisible = true;
                return;
            }
            else
            {
                if (this.controller.Status() != ImportStatus.TransferSuccess)
                {
                    this.controller.GetView().labStatus1Text = (this.controller.GetView().labStatusText = MediaConstants.FailedText);
                    this.controller.GetView().labStatusVisible = (this.controller.GetView().labStatus1Visible = true);
                    this.controller.GetView().labStatusForeColor = (this.controller.GetView().labStatus1ForeColor = Color.Red);
                    return;
                }
                this.controller.GetView().labStatusVisible = (this.controller.GetView().labStatus1Visible = false);
                return;
            }
        }));
    }

    /// <summary>
    /// Sets the view and controller status to TransferElse, which a later SetItemBusy(false) shows
    /// as failed.
    /// </summary>
    public void ResetStatus()
    {
        TrackController trackController = this.controller;
        this.controller.GetView().ItemStatus = ImportStatus.TransferElse;
        trackController.Status(ImportStatus.TransferElse);
    }

    /// <summary>
    /// The target path is targetFolder plus a path from the track's model. Extensions found in
    /// string_0 become a song entry at a unique path. Those found in string_1 go into a folder that
    /// is looked up, created, or else taken as the first existing folder. Matching is a
    /// case-insensitive substring test against the list string, and other extensions start no copy.
    /// </summary>
    private void TransferToStorage(string path)
    {
        if (MediaExtensions.IsAudioExtension(Path.GetExtension(path)))
        {
            DeviceTrackIndex.FixTagsBeforeCopy(this.controller.GetModel().OriginalObj, path);
        }
        string file = this.targetFolder + MediaPathHelper.smethod_0(this.controller.GetModel().OriginalObj);
        string extension = Path.GetExtension(path);
        if (MediaExtensions.string_0.ToUpper().Contains(extension.ToUpper()))
        {
            string text = MediaPathHelper.GetUniqueTargetPath(file, Path.GetFileName(path), this.device);
            DeviceSong deviceSong = this.device.n().n().Add(file + "/" + Path.GetFileName(text));
            this.mediaItem = deviceSong;
            if (deviceSong != null)
            {
                FileMediaSource e2 = new FileMediaSource(path);
                this.transferTask = ((MediaFile2)deviceSong).bu((ContentSource)e2, new TaskCompletedHandler(this.OnTransferCompleted), null);
                if (this.transferTask != null)
                {
                    ((IProgressReporter)this.transferTask).cm(new ProgressChangedEventHandler(this.OnTransferProgress));
                    return;
                }
            }
        }
        else if (MediaExtensions.string_1.ToUpper().Contains(extension.ToUpper()))
        {
            DeviceFolder folder = this.device.o().f().o(file);
            if (folder == null)
            {
                folder = this.device.o().f().Add(file, ContainerKind.Folder);
            }
            if (folder == null && ((System.Collections.ICollection)this.device.o().f()).Count > 0)
            {
                folder = this.device.o().f()[0];
            }
            string text2 = MediaPathHelper.GetUniquePath(file, Path.GetFileName(path), this.device);
            DevicePlaylistItem2 video = folder.j().Add(Path.GetFileName(text2));
            if (video != null)
            {
                this.mediaItem = video;
                FileMediaSource e3 = new FileMediaSource(path);
                this.transferTask = ((MediaFile2)video).bu((ContentSource)e3, new TaskCompletedHandler(this.OnTransferCompleted), null);
                if (this.transferTask != null)
                {
                    ((IProgressReporter)this.transferTask).cm(new ProgressChangedEventHandler(this.OnTransferProgress));
                }
            }
        }
    }

    /// <summary>
    /// Details view updates the second progress bar and label, and other views update the first. At
    /// 100 or more, the progress image and label are hidden.
    /// </summary>
    private void ReportProgress(int percent)
    {
        this.owner.SafeInvoke(new MethodInvoker(delegate ()
        {
            if (this.controller.GetView().View == View.Details)
            {
                this.controller.GetView().imgProgressVisible = ((percent >= 100) ? false : true);
                this.controller.GetView().labStatus1Visible = ((percent >= 100) ? false : true);
                this.controller.GetView().ProgressBar1Value = percent;
                this.controller.GetView().labStatus1Text = ML.GetText("INF_Transferring", "Transferring");
                return;
            }
            this.controller.GetView().imgProgressVisible = ((percent >= 100) ? false : true);
            this.controller.GetView().labStatusVisible = ((percent >= 100) ? false : true);
            this.controller.GetView().progressBarValue = percent;
            this.controller.GetView().labStatusText = ML.GetText("INF_Transferring", "Transferring");
        }));
    }

    /// <summary>
    /// Cancels only the copy task when one exists; a running conversion task is not touched here.
    /// </summary>
    public void Cancel()
    {
        if (this.transferTask != null)
        {
            this.transferTask.n();
        }
    }

    public Device3 Device()
    {
        return this.device;
    }

    public TrackController ListItem()
    {
        return this.controller;
    }

    public Playlist2 Playlist()
    {
        return this.playlist;
    }

    public bool IsActive()
    {
        return this.isActive;
    }

    public void SetIsActive(bool value)
    {
        this.isActive = value;
    }

    public object Tag()
    {
        return this.tag;
    }

    public void SetTag(object value)
    {
        this.tag = value;
    }

    /// <summary>
    /// The batch sets this right after starting an item, so the item stays listed while counting as
    /// done.
    /// </summary>
    public void SetIsDone(bool value)
    {
        this.isDone = value;
    }

    public bool IsDone()
    {
        return this.isDone;
    }

    /// <summary>
    /// A two-step item is converted before it is copied, and its progress bar is split into two
    /// halves.
    /// </summary>
    public bool IsTwoStep()
    {
        return this.isTwoStep;
    }

    public void SetIsTwoStep(bool value)
    {
        this.isTwoStep = value;
    }

    public string TrackName()
    {
        return this.controller.GetModel().OriginalObj.GetDescription();
    }

    public MediaCategoryType MediaCategory()
    {
        return MediaPathHelper.GetMediaCategory(this.controller.GetModel().OriginalObj);
    }

    public void SetPlaylistWriter(DeviceTrackIndex writer)
    {
        this.playlistWriter = writer;
    }

    public MediaItem2 MediaItem()
    {
        return this.mediaItem;
    }

    /// <summary>
    /// Runs on the owner's thread when the connection task fails. It marks the item as not
    /// transferred, clears busy and calls the handler.
    /// </summary>
    private void ReportFailure()
    {
        iTunesResourcesListItem itunesResourcesListItem = this.controller.GetView();
        this.controller.Status(ImportStatus.TransferElse);
        itunesResourcesListItem.ItemStatus = ImportStatus.TransferElse;
        this.SetItemBusy(false);
        if (this.completedHandler != null)
        {
            this.completedHandler(this, null);
        }
    }

    private Device3 device;

    private TrackController controller;

    private Playlist2 playlist;

    private GUserControl owner;

    private TaskCompletedHandler completedHandler;

    private MediaItem2 mediaItem;

    private BackgroundTask2 transferTask;

    private DeviceTrackIndex playlistWriter;

    private string sourcePath;

    private TrackTransfer2.TransferSource source;

    private string targetFolder;

    private ConversionTaskItem conversionTask;

    private bool isActive;

    private object tag;

    private bool isDone;

    private bool isTwoStep;

    internal enum TransferSource
    {
        Device,
        File
    }
}
