using System;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Device;

public partial class DeviceSyncSession
{
    /// <summary>
    /// iOS transfer: copies the items from the one after the last synced, each waited for, until
    /// the queue ends, the space floor is reached or the trial runs out, then commits the device;
    /// OnIOSCommitCompleted carries on or finishes.
    /// </summary>
    private void SyncNextToIOSDevice(object sender, EventArgs e)
    {
        if (this.Status == NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel)
        {
            this.RaiseSyncEnded(this.cancelReason);
            return;
        }
        int index = this.currentTaskItem == null ? 0 : this.iosSyncedIndex + 1;
        for (; index < this.waitingItems.Count && this.Status != NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel && this.Status != NewTunesGo.DeviceManagerUI.SyncStatusType.Finished; index++)
        {
            // In trial mode the count is read before each file, as on Android: with 0 uses left the sync ends.
            int limit, remaining = 1;
            if (!RegistrationManager.smethod_1())
            {
                RegistrationManager.GetLimits("DropFilesToAndroid", out limit, out remaining);
            }
            if (remaining <= 0)
            {
                this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Finished;
                this.LogDropComplete();
                break;
            }
            this.iosSyncedIndex = index;
            this.currentTaskItem = this.waitingItems[index];
            this.currentRecord = this.currentTaskItem.ImportFileArgs;
            this.currentFileName = this.currentTaskItem.FileName;
            string path = this.currentTaskItem.FileName;
            if (!File.Exists(path) || (this.currentTaskItem.NeedConvert && !this.TryConvert(this.currentTaskItem, out path)))
            {
                this.transferredCount++;
                this.ReportProgress();
                DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.sourceName, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus.Fail, ZALRELIN.UI.DataCollectUtil.TransferFailType.ConvertFail, this.GetTransferSource(), path);
                continue;
            }
            BackgroundTask2 previous = this.currentTask;
            this.SyncFileToIOSDevice(path, this.currentTaskItem);
            if (this.availableSpace < 52428800L)
            {
                break;
            }
            if (this.currentTask != null && this.currentTask != previous)
            {
                this.currentTask.o();
            }
        }
        if (this.Status == NewTunesGo.DeviceManagerUI.SyncStatusType.Finished && (this.playlists != null && this.playlists.Count > 0 || this.targetPlaylist != null))
        {
            // The trial ran out: the files copied join their playlists with the session's commit.
            this.CommitPlaylists();
            return;
        }
        this.commitTask = this.device.q().dx(new TaskCompletedHandler(this.OnIOSCommitCompleted), null);
    }

    /// <summary>
    /// Converts an item the device cannot play; the running conversion can be cancelled.
    /// </summary>
    private bool TryConvert(NewTunesGo.SyncToDevice.TransferTaskItem item, out string path)
    {
        return MediaPathHelper.ConvertForDeviceAndWait(null, item.FileName, out path, out this.conversionTask, this.device);
    }

    /// <summary>
    /// Fills the file's empty tags from the iTunes item it came from.
    /// </summary>
    private void FixId3Info(ItunesMediaItem source, string filePath)
    {
        if (source == null || !File.Exists(filePath))
        {
            return;
        }
        using (ArtworkWriter writer = ArtworkWriter.a(filePath))
        {
            MediaTags tags = writer.d();
            bool changed = false;
            if (string.IsNullOrEmpty(tags.e()) && !string.IsNullOrEmpty(source.MediaName))
            {
                tags.b(source.MediaName);
                changed = true;
            }
            if (tags.j().Length == 0 && !string.IsNullOrEmpty(source.Artist))
            {
                tags.b(new string[] { source.Artist });
                changed = true;
            }
            if (tags.k().Length == 0 && !string.IsNullOrEmpty(source.Genre))
            {
                tags.a(new string[] { source.Genre });
                changed = true;
            }
            if (string.IsNullOrEmpty(tags.p()) && !string.IsNullOrEmpty(source.Album))
            {
                tags.e(source.Album);
                changed = true;
            }
            if (changed)
            {
                writer.a();
            }
        }
    }

    /// <summary>
    /// A device item of the same byte size as the file, taken to be the same media.
    /// </summary>
    private bool TryFindOnDevice(string filePath, out MediaItem2 existing)
    {
        object found;
        this.deviceItemsBySize.TryGetValue(new FileInfo(filePath).Length.ToString(), out found);
        existing = found as MediaItem2;
        return existing != null;
    }

    /// <summary>
    /// The storage root with room for the file, or an empty string when there is none.
    /// </summary>
    private string GetDeviceFolder(string filePath, bool reserve)
    {
        DeviceSpace space = this.device.i().am();
        long need = new FileInfo(filePath).Length + (reserve ? 1048576L : 0L);
        return space.b() >= need ? space.e() : string.Empty;
    }

    /// <summary>
    /// The folder below the storage root for the file and the device category it goes to.
    /// </summary>
    private string GetMediaSubFolder(string path, ItunesLibraryLoader loader, bool byExtension, out MediaCategoryType category)
    {
        bool audio = MediaExtensions.IsAudioExtension(Path.GetExtension(path));
        category = audio ? (MediaCategoryType)1 : (MediaCategoryType)2;
        return MediaPathHelper.smethod_17(path, category);
    }

    /// <summary>
    /// The kind of storage written to, for the transfer log.
    /// </summary>
    private string GetTransferSource()
    {
        return this.device.i().am().f().ToString();
    }
}
