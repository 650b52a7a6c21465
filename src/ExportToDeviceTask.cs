/*
 * Copies media from a source device, or from iTunes tracks on disk, onto a destination device,
 * with separate paths for iOS/iPod and Android destinations. Each constructor picks an ExportMode,
 * stores the inputs and subscribes OnDeviceRemoved with DeviceManager. Start runs Prepare in the
 * background to connect and load the destination, then raises taskCompleted; RunExport sets up the
 * free-space budget and BeginExport picks one of four per-item jobs. The Android jobs take one
 * item per call and call themselves again after each outcome; the iOS jobs loop from currentIndex,
 * queue copies with completion callbacks, then commit the device session, whose handler either
 * resumes or finishes. The jobs share counters and the objectMap/idMap tables, which the playlist
 * steps read at the end, and SetStatus is where every terminal state raises the finish events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using NewTunesGo.DeviceManagerUI;
using NewTunesGo.Models;
using ZALRELIN.Conversion;
using ZALRELIN.Device;
using WUL.Localization;
using TransferFinishedStatus = ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus;
using TransferFailType = ZALRELIN.UI.DataCollectUtil.TransferFailType;

public partial class ExportToDeviceTask : IExportTask
{
    /// <summary>
    /// Only subscribes the removal handler; exportMode, both devices and all item lists keep their
    /// default values.
    /// </summary>
    public ExportToDeviceTask()
    {
        DeviceManager.b(new DeviceAction(this.OnDeviceRemoved));
    }

    /// <summary>
    /// Builds a new delegate over the same instance method; delegate equality compares target and
    /// method, so it matches the one handed to DeviceManager.b in the constructor.
    /// </summary>
    ~ExportToDeviceTask()
    {
        DeviceManager.a(new DeviceAction(this.OnDeviceRemoved));
    }

    /// <summary>
    /// Runs when DeviceManager reports a device; it reacts only when that device is the source or
    /// the destination. exportStatus is written before CancelExport so a loop that is reading the
    /// field between items sees Cancel at once.
    /// </summary>
    private void OnDeviceRemoved(Device3 device)
    {
        if (device == this.destinationDevice || device == this.sourceDevice)
        {
            this.exportStatus = ExportStatusType.Cancel;
            this.CancelExport();
        }
    }

    /// <summary>
    /// Mode const_0: devices only, with no item list, so totalStepCount stays 0.
    /// </summary>
    public ExportToDeviceTask(Device3 source, Device3 destination)
    {
        DeviceManager.b(new DeviceAction(this.OnDeviceRemoved));
        this.exportMode = ExportMode.const_0;
        this.sourceDevice = source;
        this.destinationDevice = destination;
    }

    /// <summary>
    /// Mode const_3: the caller's list object is stored as is, not copied, so the Android path's
    /// RemoveAt calls shrink the caller's list too. The playlist becomes sourcePlaylist, whose name
    /// later groups copied items in SyncSourcePlaylist and playlistMappings.
    /// </summary>
    public ExportToDeviceTask(Device3 source, Device3 destination, List<MediaItem2> items, DevicePlaylist2 playlist)
    {
        DeviceManager.b(new DeviceAction(this.OnDeviceRemoved));
        this.exportMode = ExportMode.const_3;
        this.sourceDevice = source;
        this.destinationDevice = destination;
        this.pendingExports = items;
        this.totalStepCount = items.Count;
        this.sourcePlaylist = playlist;
    }

    /// <summary>
    /// Mode const_1: items plus a media category; SyncPlaylists has no case for this mode, so it
    /// ends with no playlist step.
    /// </summary>
    public ExportToDeviceTask(Device3 source, Device3 destination, List<MediaItem2> items, MediaCategoryType category)
    {
        DeviceManager.b(new DeviceAction(this.OnDeviceRemoved));
        this.exportMode = ExportMode.const_1;
        this.sourceDevice = source;
        this.destinationDevice = destination;
        this.pendingExports = items;
        this.totalStepCount = items.Count;
        this.mediaCategory = category;
        this.totalStepCount = items.Count;
    }

    /// <summary>
    /// Mode const_2: the playlist is stored as targetPlaylist, and SyncItemsToPlaylist adds every
    /// mapped device item to it after the copies.
    /// </summary>
    public ExportToDeviceTask(Device3 source, Device3 destination, List<MediaItem2> items, DevicePlaylist2 playlist, MediaCategoryType category)
    {
        DeviceManager.b(new DeviceAction(this.OnDeviceRemoved));
        this.exportMode = ExportMode.const_2;
        this.sourceDevice = source;
        this.destinationDevice = destination;
        this.pendingExports = items;
        this.targetPlaylist = playlist;
        this.mediaCategory = category;
        this.totalStepCount = items.Count;
    }

    /// <summary>
    /// Mode const_4: destination only; BeginExport groups this mode with the iTunes modes const_5
    /// to const_7.
    /// </summary>
    public ExportToDeviceTask(Device3 destination)
    {
        DeviceManager.b(new DeviceAction(this.OnDeviceRemoved));
        this.exportMode = ExportMode.const_4;
        this.destinationDevice = destination;
    }

    /// <summary>
    /// Mode const_5: iTunes tracks with no playlist; totalStepCount is the track count at
    /// construction.
    /// </summary>
    public ExportToDeviceTask(Device3 destination, List<ItunesTrack> tracks)
    {
        DeviceManager.b(new DeviceAction(this.OnDeviceRemoved));
        this.exportMode = ExportMode.const_5;
        this.destinationDevice = destination;
        this.itunesTracks = tracks;
        this.totalStepCount = tracks.Count;
    }

    /// <summary>
    /// Mode const_6: tracks are copied and then added to an existing device playlist by
    /// SyncItunesTracksToPlaylist.
    /// </summary>
    public ExportToDeviceTask(Device3 destination, DevicePlaylist2 playlist, List<ItunesTrack> tracks)
    {
        DeviceManager.b(new DeviceAction(this.OnDeviceRemoved));
        this.exportMode = ExportMode.const_6;
        this.destinationDevice = destination;
        this.itunesTracks = tracks;
        this.targetPlaylist = playlist;
        this.totalStepCount = tracks.Count;
    }

    /// <summary>
    /// Mode const_7 with one iTunes playlist; SyncItunesPlaylistSelection falls back to this field
    /// when itunesPlaylists is null or empty.
    /// </summary>
    public ExportToDeviceTask(Device3 destination, List<ItunesTrack> tracks, Playlist2 playlist)
    {
        DeviceManager.b(new DeviceAction(this.OnDeviceRemoved));
        this.exportMode = ExportMode.const_7;
        this.destinationDevice = destination;
        this.itunesTracks = tracks;
        this.itunesPlaylist = playlist;
        this.totalStepCount = tracks.Count;
    }

    /// <summary>
    /// Also mode const_7, but with a playlist list; SyncItunesPlaylistSelection uses it first when
    /// it has at least one entry.
    /// </summary>
    public ExportToDeviceTask(Device3 destination, List<ItunesTrack> tracks, List<Playlist2> playlists)
    {
        DeviceManager.b(new DeviceAction(this.OnDeviceRemoved));
        this.exportMode = ExportMode.const_7;
        this.destinationDevice = destination;
        this.itunesTracks = tracks;
        this.itunesPlaylists = playlists;
        this.totalStepCount = tracks.Count;
    }

    /// <summary>
    /// Called by SetStatus for each terminal state (Cancel, Faild, Finished), so after the export
    /// ends a device removal no longer reaches this task.
    /// </summary>
    private void UnregisterDeviceHandler()
    {
        DeviceManager.a(new DeviceAction(this.OnDeviceRemoved));
    }

    /// <summary>
    /// Sets Wait, then runs Prepare in a BackgroundTask with OnPrepared as its completion handler.
    /// The task is kept in currentTask so CancelExport and AbortExport can call n() on it while
    /// preparation is still running.
    /// </summary>
    public void Start()
    {
        this.SetStatus(ExportStatusType.Wait);
        BackgroundTask task = new BackgroundTask(new JobCallback(this.Prepare), null, new TaskCompletedHandler(this.OnPrepared), null);
        this.currentTask = task;
        task.w();
    }

    /// <summary>
    /// Does not inspect e, so taskCompleted is raised with null args whether Prepare succeeded or
    /// set Cancel; listeners must check the status themselves.
    /// </summary>
    private void OnPrepared(object sender, TaskEventArgs3 e)
    {
        this.prepared = true;
        if (this.taskCompleted != null)
        {
            this.taskCompleted(this, null);
        }
    }

    /// <summary>
    /// Connects and loads the destination in two possible ways. When destinationDevice.a().f() is
    /// false, it first requests a ConnectFlags.Full connection and needs o() to be true before
    /// calling PrepareTarget; otherwise it goes straight to PrepareTarget. Any failure sets Cancel,
    /// which through SetStatus unregisters the handler and raises the finish events, and then
    /// returns false.
    /// </summary>
    private bool Prepare(BackgroundTask task, object state)
    {
        if (!this.destinationDevice.a().f())
        {
            this.connectOperation = this.destinationDevice.a().a(ConnectFlags.Full, IntPtr.Zero, ConnectOptions.None, null, null);
            if (this.connectOperation.o())
            {
                if (!this.PrepareTarget())
                {
                    this.SetStatus(ExportStatusType.Cancel);
                    return false;
                }
            }
            else
            {
                this.SetStatus(ExportStatusType.Cancel);
                return false;
            }
        }
        else if (!this.PrepareTarget())
        {
            this.SetStatus(ExportStatusType.Cancel);
            return false;
        }
        // Runs only after the target is ready; trackIndex is then queried with method_1 by byte
        // size before each copy, so content already on the device can be mapped instead of copied
        // again.
        this.trackIndex.LoadDevice(this.destinationDevice);
        return true;
    }

    /// <summary>
    /// Chooses by the destination's platform id: iOS and iPod go to PrepareIosTarget, and every
    /// other value, Android included, goes to PrepareAndroidTarget.
    /// </summary>
    private bool PrepareTarget()
    {
        if (this.destinationDevice.c().x() == MobilePlatformID.iOS || this.destinationDevice.c().x() == MobilePlatformID.iPod)
        {
            return this.PrepareIosTarget();
        }
        return this.PrepareAndroidTarget();
    }

    /// <summary>
    /// Returns true at once when the q() library already reports ConnectionState.Loaded. Otherwise
    /// it starts f() with OnConnectError as the completion handler and succeeds only when o() is
    /// true and bit 2 of cv() is set. For example, cv() = 3 gives 3 &amp; 2 = 2 and passes, while
    /// cv() = 1 gives 0 and fails.
    /// </summary>
    private bool PrepareIosTarget()
    {
        bool result;
        if (((DeviceCapabilities)this.destinationDevice.q()).cu() == ConnectionState.Loaded || ((DeviceCapabilities)this.destinationDevice.q()).cu() == ConnectionState.Loaded)
        {
            result = true;
        }
        else
        {
            this.connectOperation = ((DeviceCapabilities)this.destinationDevice.q()).f(new TaskCompletedHandler(this.OnConnectError), null);
            if (this.connectOperation.o() && ((int)((DeviceCapabilities)this.destinationDevice.q()).cv() & 2) == 2)
            {
                if (((int)((DeviceCapabilities)this.destinationDevice.q()).cv() & 2) != 2)
                {
                    result = false;
                }
                else
                {
                    // The temp folder receives files pulled from the source before conversion or
                    // tag rewriting, so it must exist before any iOS copy starts.
                    if (!Directory.Exists(this.tempFolder))
                    {
                        Directory.CreateDirectory(this.tempFolder);
                    }
                    result = true;
                }
            }
            else
            {
                result = false;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true without work when the n() library is already Loaded; the temp folder is then
    /// not checked in this method. Otherwise it loads n().p(), then n() itself, then o() if that
    /// one is not yet Loaded, and returns false when the second or third step's o() is false.
    /// </summary>
    private bool PrepareAndroidTarget()
    {
        bool result = true;
        if (((DeviceCapabilities)this.destinationDevice.n()).cu() != ConnectionState.Loaded && ((DeviceCapabilities)this.destinationDevice.n()).cu() != ConnectionState.Loaded)
        {
            this.connectOperation = ((DeviceCapabilities)((DeviceLibrary)this.destinationDevice.n()).p()).f(null, null);
            // The result of this first step is ignored, so the load continues even when it fails.
            this.connectOperation.o();
            this.connectOperation = ((DeviceCapabilities)this.destinationDevice.n()).f(null, null);
            if (!this.connectOperation.o())
            {
                return false;
            }
            if (((DeviceCapabilities)this.destinationDevice.o()).cu() != ConnectionState.Loaded && ((DeviceCapabilities)this.destinationDevice.o()).cu() != ConnectionState.Loaded)
            {
                this.connectOperation = ((DeviceCapabilities)this.destinationDevice.o()).f(null, null);
                if (!this.connectOperation.o())
                {
                    return false;
                }
            }
            // The temp folder is created only when HasDirectAccess reports false for the
            // destination.
            if (!this.HasDirectAccess(this.destinationDevice) && !Directory.Exists(this.tempFolder))
            {
                Directory.CreateDirectory(this.tempFolder);
            }
        }
        return result;
    }

    /// <summary>
    /// Completion handler for the iOS library load. Any nonzero k() value ends the export as Faild,
    /// which raises the finish events with Backup1. Bits 1 and 2 only choose which localized text
    /// is looked up.
    /// </summary>
    private void OnConnectError(object sender, TaskEventArgs3 e)
    {
        if (((DeviceErrorFlags)e).k() != 0)
        {
            string text = this.destinationDevice.c().DisplayName;
            if ((((DeviceErrorFlags)e).k() & 1) == 1)
            {
                ML.GetText(MediaConstants.DbKey, MediaConstants.CannotReadIosDeviceText);
            }
            else if ((((DeviceErrorFlags)e).k() & 2) == 2)
            {
                string.Format(ML.GetText(MediaConstants.CdbKey, MediaConstants.SyncPlaylistWarningText), text);
            }
            this.SetStatus(ExportStatusType.Faild);
        }
    }

    /// <summary>
    /// freeSpace must be filled from the destination before BeginExport, because the Android copies
    /// ask it for a folder with method_5 and the iOS loops draw down its GetEndTime budget.
    /// </summary>
    void IExportTask.RunExport()
    {
        this.freeSpace.InitializeFromDevice(this.destinationDevice);
        this.BeginExport();
    }

    /// <summary>
    /// Ensures the smethod_17 folder exists, since every path that pulls an item to a local file
    /// writes there. The job is then chosen by destination platform and mode: iOS or iPod with
    /// modes const_4 to const_7 runs ExportItunesToIosNext, other iOS modes run
    /// ExportDeviceToIosNext, and Android runs the matching Android job.
    /// </summary>
    private void BeginExport()
    {
        Trace.WriteLine("ExportToDeviceTask BeginExport begin");
        if (!Directory.Exists(MediaExtensions.smethod_17()))
        {
            Directory.CreateDirectory(MediaExtensions.smethod_17());
        }
        BackgroundTask task = null;
        if (this.destinationDevice.c().x() == MobilePlatformID.iOS || this.destinationDevice.c().x() == MobilePlatformID.iPod)
        {
            if (this.exportMode == ExportMode.const_5 || this.exportMode == ExportMode.const_6 || this.exportMode == ExportMode.const_7 || this.exportMode == ExportMode.const_4)
            {
                task = new BackgroundTask(new JobCallback(this.ExportItunesToIosNext), null);
            }
            else
            {
                task = new BackgroundTask(new JobCallback(this.ExportDeviceToIosNext), null);
            }
        }
        else if (this.exportMode == ExportMode.const_5 || this.exportMode == ExportMode.const_6 || this.exportMode == ExportMode.const_7 || this.exportMode == ExportMode.const_4)
        {
            task = new BackgroundTask(new JobCallback(this.ExportItunesToAndroidNext), null);
        }
        else
        {
            task = new BackgroundTask(new JobCallback(this.ExportDeviceToAndroidNext), null);
        }
        task.w();
    }

    /// <summary>
    /// Handles one pending item per call. CopyItemToAndroid and every failure branch call this
    /// method again directly, so the whole export runs as nested calls on the background thread.
    /// The chain ends when the list is empty or processedCount exceeds totalStepCount, at which
    /// point playlists are synced and the status becomes Finished.
    /// </summary>
    private bool ExportDeviceToAndroidNext(BackgroundTask task, object state)
    {
        // When smethod_1 is false, the "DropFilesToAndroid" quota is read. With nothing remaining,
        // the export ends as Finished, not Faild, and the items still in the list are left
        // unprocessed.
        if (!RegistrationManager.smethod_1())
        {
            int total;
            int remaining;
            RegistrationManager.GetLimits("DropFilesToAndroid", out total, out remaining);
            if (remaining <= 0)
            {
                this.SetStatus(ExportStatusType.Finished);
                return true;
            }
        }
        // With three items, each outcome takes one from the front and adds one to processedCount.
        // After the third, Count is 0, so the method falls through to SyncPlaylists.
        if (this.pendingExports.Count != 0 && this.processedCount <= this.totalStepCount)
        {
            if (this.exportStatus == ExportStatusType.Cancel)
            {
                this.SetStatus(ExportStatusType.Cancel);
                return true;
            }
            // Both devices must pass a().f(); otherwise the export ends as Faild. The item is
            // removed from the list before the second check, and if that check fails the method
            // returns true without counting the item or calling itself again.
            if (this.sourceDevice.a().f() && this.destinationDevice.a().f())
            {
                MediaItem2 item = this.pendingExports[0];
                this.currentItemName = ((NamedItem)item).d1();
                this.pendingExports.RemoveAt(0);
                if (this.sourceDevice.a().f() && this.destinationDevice.a().f())
                {
                    // When NeedsCopy is true, the destination does not list the item's extension,
                    // so the item is pulled to the temp folder and converted before it is copied.
                    if (this.NeedsCopy(item))
                    {
                        // The item is first read into a local temp file named after its title.
                        // Characters are replaced with '_' by DpiScaler.GetSafeFileName, and the source
                        // extension is kept so the converter sees the real format.
                        string text = Path.Combine(MediaExtensions.smethod_17(), DpiScaler.GetSafeFileName(((NamedItem)item).d1(), '_') + "." + ((MediaFile2)item).bo());
                        // bt may return null; the read is judged by File.Exists on the temp path,
                        // not by o()'s result.
                        this.currentTask = ((MediaFile2)item).bt(StreamHelper.a(text), null, null);
                        if (this.currentTask != null)
                        {
                            this.currentTask.o();
                        }
                        if (File.Exists(text))
                        {
                            string path;
                            // On success the converted path is what gets copied, and only the
                            // pulled temp file is deleted afterwards; a failed delete is traced
                            // and ignored.
                            if (this.TryConvert(item, text, out path))
                            {
                                this.CopyItemToAndroid(item, path);
                                try
                                {
                                    File.Delete(text);
                                }
                                catch (Exception ex)
                                {
                                    Trace.WriteLine(ex);
                                }
                            }
                            else
                            {
                                // A failed conversion counts as processed and failed, is reported
                                // as ConvertFail, and the chain moves on to the next item.
                                Trace.WriteLine(string.Format("Converter failed: {0}", text));
                                DataCollectLogger.WriteLog("Library_ToDevice_Failed", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Library_ToDeviceFail_Reason", "Converter failed") });
                                DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.sourceDevice.c().x().ToString(), TransferFinishedStatus.Fail, TransferFailType.ConvertFail, this.GetSourceKind(), "");
                                this.failedCount++;
                                this.processedCount++;
                                this.RaiseProgress();
                                this.ExportDeviceToAndroidNext(null, null);
                            }
                        }
                        else
                        {
                            // No temp file means the read from the source failed; this is reported
                            // as ReadFail and the chain continues.
                            Trace.WriteLine(string.Format("read failed: {0}", text));
                            DataCollectLogger.WriteLog("Library_ToDevice_Failed", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Library_ToDeviceFail_Reason", "Read file failed") });
                            DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.sourceDevice.c().x().ToString(), TransferFinishedStatus.Fail, TransferFailType.ReadFail, this.GetSourceKind(), "");
                            this.failedCount++;
                            this.processedCount++;
                            this.RaiseProgress();
                            this.ExportDeviceToAndroidNext(null, null);
                        }
                    }
                    else
                    {
                        // Items from an iOS source that pass MediaExtensions.IsUnsupportedFormat are pulled
                        // to a local file first, so the tags can be rewritten from the device
                        // metadata before copying. All other items stream straight from the
                        // source.
                        if (this.sourceDevice != null && (this.sourceDevice.c().x() == MobilePlatformID.iOS || this.sourceDevice.c().x() == MobilePlatformID.iPod) && MediaExtensions.IsUnsupportedFormat(item))
                        {
                            string text2 = Path.Combine(MediaExtensions.smethod_17(), DpiScaler.GetSafeFileName(((NamedItem)item).d1(), '_') + "." + ((MediaFile2)item).bo());
                            this.currentTask = ((MediaFile2)item).bt(StreamHelper.a(text2), null, null);
                            if (this.currentTask != null)
                            {
                                this.currentTask.o();
                            }
                            if (File.Exists(text2))
                            {
                                // The tags are rewritten on the local copy before it is handed to
                                // CopyItemToAndroid, which then sends that file instead of
                                // streaming from the source.
                                this.FixTagsFromItem(item, text2);
                                this.CopyItemToAndroid(item, text2);
                                try
                                {
                                    File.Delete(text2);
                                }
                                catch (Exception ex2)
                                {
                                    Trace.WriteLine(ex2);
                                }
                            }
                            else
                            {
                                Trace.WriteLine(string.Format("read failed: {0}", text2));
                                DataCollectLogger.WriteLog("Library_ToDevice_Failed", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Library_ToDeviceFail_Reason", "Read file failed") });
                                DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.sourceDevice.c().x().ToString(), TransferFinishedStatus.Fail, TransferFailType.ReadFail, this.GetSourceKind(), "");
                                this.failedCount++;
                                this.processedCount++;
                                this.RaiseProgress();
                                this.ExportDeviceToAndroidNext(null, null);
                            }
                            // The return here ends this call on both outcomes; the next item is
                            // reached through the nested calls made by CopyItemToAndroid or by the
                            // failure branch above.
                            return true;
                        }
                        // An empty path tells CopyItemToAndroid to stream straight from the source
                        // item.
                        this.CopyItemToAndroid(item, "");
                    }
                }
                return true;
            }
            this.SetStatus(ExportStatusType.Faild);
            return true;
        }
        this.SyncPlaylists();
        this.SetStatus(ExportStatusType.Finished);
        return true;
    }

    /// <summary>
    /// Copies one item to an Android destination and then continues the chain. The size comes from
    /// the local file when one exists, or from the item's bw() otherwise. A trackIndex match for
    /// that size is treated as already present: the item is mapped and counted as a success without
    /// copying and without using quota. Otherwise freeSpace.method_5 picks a folder, audio goes
    /// into the n().n() library, and other media into a folder of o().f().
    /// </summary>
    private void CopyItemToAndroid(MediaItem2 item, string localPath = "")
    {
        long num = 0L;
        // This reduces to "localPath is non-empty and the file exists". An empty path, or a path
        // whose file was never written, falls back to bw().
        if (localPath != string.Empty && (localPath == string.Empty || File.Exists(localPath)))
        {
            FileInfo fileInfo = new FileInfo(localPath);
            num = fileInfo.Length;
        }
        else
        {
            num = ((MediaInfo)item).bw();
        }
        ((MediaInfo)item).bv();
        object obj = null;
        if (!this.trackIndex.method_1(num, out obj))
        {
            string text;
            // An empty folder from method_5 means no storage location was found for this size; the
            // export then ends as Faild with Backup1 and the chain stops.
            string folder = this.freeSpace.method_5(num, out text);
            if (string.IsNullOrEmpty(folder))
            {
                this.SetResultStage(BackupStage.Backup1);
                this.SetStatus(ExportStatusType.Faild);
            }
            else
            {
                folder += this.GetSubFolder(item);
                try
                {
                    ContentSource source = null;
                    // A local file keeps its own extension, so a converted file is named for its
                    // new format; a streamed item uses "." plus its bo() value.
                    string extension = (!(localPath != string.Empty) || !File.Exists(localPath)) ? ("." + ((MediaFile2)item).bo()) : Path.GetExtension(localPath);
                    if (((MediaInfo)item).bv() == MediaType.Audio)
                    {
                        // Device names use GetSafeFileName with ' ' as the replacement, unlike the
                        // '_' used for temp file names.
                        MediaItem2 target = this.destinationDevice.n().n().Add(folder + "/" + DpiScaler.GetSafeFileName(((NamedItem)item).d1(), ' ') + extension);
                        if (localPath != string.Empty && File.Exists(localPath))
                        {
                            source = new FileMediaSource(localPath);
                            this.connectOperation = ((MediaFile2)target).bu(source, new TaskCompletedHandler(this.OnCopyError), null);
                        }
                        else
                        {
                            source = new MediaStreamSource2((MediaFile2)item, false);
                            this.connectOperation = ((MediaFile2)target).bu(source, new TaskCompletedHandler(this.OnCopyError), null);
                        }
                        // The target is added to trackIndex before the copy result is checked.
                        this.trackIndex.AddDeviceItem(target);
                        if (this.connectOperation.o())
                        {
                            // Only the audio branch calls MarkDeviceChanged; the non-audio success
                            // path below does not.
                            this.MarkDeviceChanged();
                            // objectMap is keyed by the source item's b() identity, and the first
                            // mapping wins. The playlist steps read its values as the device items
                            // to add.
                            if (!this.objectMap.ContainsKey(((IItemIdentity)item).b()))
                            {
                                this.objectMap.Add(((IItemIdentity)item).b(), ((IItemIdentity)target).b());
                            }
                            if (this.sourcePlaylist != null)
                            {
                                string playlistName = ((NamedItem)this.sourcePlaylist).d1();
                                // Each entry pairs the source playlist's name with the new device
                                // item; SyncMappedPlaylists groups these by name.
                                this.playlistMappings.Add(new ExportToDeviceTask.ItemMapping(playlistName, ((IItemIdentity)target).b()));
                            }
                            this.successCount++;
                            this.processedCount++;
                            DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.sourceDevice.c().x().ToString(), TransferFinishedStatus.Success, TransferFailType.None, this.GetSourceKind(), "");
                            this.RaiseProgress();
                            // Quota is consumed only after a real copy succeeds, never for a
                            // trackIndex match or a failure.
                            if (!RegistrationManager.smethod_1())
                            {
                                RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
                            }
                            this.ExportDeviceToAndroidNext(null, null);
                        }
                        else
                        {
                            ((IDeviceTransfer)target).f();
                            if (this.sourceDevice.a().f() && this.destinationDevice.a().f())
                            {
                                DataCollectLogger.WriteLog("Library_ToDevice_Failed", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Library_ToDeviceFail_Reason", "sync failed") });
                                this.failedCount++;
                                this.processedCount++;
                                this.RaiseProgress();
                                this.ExportDeviceToAndroidNext(null, null);
                            }
                            else
                            {
                                this.SetStatus(ExportStatusType.Cancel);
                            }
                        }
                    }
                    else
                    {
                        // The folder is looked up by path and created with ContainerKind.Folder
                        // when missing; if creation also yields null, the first existing folder is
                        // used. When the collection is empty, deviceFolder stays null, the j()
                        // call throws, and the catch below counts the item as failed.
                        DeviceFolder deviceFolder = this.destinationDevice.o().f().o(folder);
                        if (deviceFolder == null)
                        {
                            deviceFolder = this.destinationDevice.o().f().Add(folder, ContainerKind.Folder);
                        }
                        if (deviceFolder == null && ((ICollection)this.destinationDevice.o().f()).Count > 0)
                        {
                            deviceFolder = this.destinationDevice.o().f()[0];
                        }
                        DevicePlaylistItem2 target2 = deviceFolder.j().Add(DpiScaler.GetSafeFileName(((NamedItem)item).d1(), ' ') + extension);
                        if (localPath != string.Empty && File.Exists(localPath))
                        {
                            // The non-audio branch uses FilePathSource and passes no completion
                            // handler, so OnCopyError is not called for these copies.
                            source = new FilePathSource(localPath);
                            this.connectOperation = ((MediaFile2)target2).bu(source, null, null);
                        }
                        else
                        {
                            source = new MediaStreamSource2((MediaFile2)item, false);
                            this.connectOperation = ((MediaFile2)target2).bu(source, null, null);
                        }
                        this.trackIndex.AddDeviceItem(target2);
                        if (this.connectOperation.o())
                        {
                            if (!this.objectMap.ContainsKey(((IItemIdentity)item).b()))
                            {
                                this.objectMap.Add(((IItemIdentity)item).b(), ((IItemIdentity)target2).b());
                            }
                            this.successCount++;
                            this.processedCount++;
                            DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.sourceDevice.c().x().ToString(), TransferFinishedStatus.Success, TransferFailType.None, this.GetSourceKind(), "");
                            this.RaiseProgress();
                            if (!RegistrationManager.smethod_1())
                            {
                                RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
                            }
                            this.ExportDeviceToAndroidNext(null, null);
                        }
                        else
                        {
                            ((IDeviceTransfer)target2).f();
                            if (!this.sourceDevice.a().f() || !this.destinationDevice.a().f())
                            {
                                this.SetStatus(ExportStatusType.Cancel);
                            }
                            else
                            {
                                DataCollectLogger.WriteLog("Library_ToDevice_Failed", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Library_ToDeviceFail_Reason", "sync failed") });
                                DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.sourceDevice.c().x().ToString(), TransferFinishedStatus.Fail, TransferFailType.WriteToDevice, this.GetSourceKind(), "");
                                this.failedCount++;
                                this.processedCount++;
                                this.RaiseProgress();
                                this.ExportDeviceToAndroidNext(null, null);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    this.failedCount++;
                    this.processedCount++;
                    DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.sourceDevice.c().x().ToString(), TransferFinishedStatus.Fail, TransferFailType.Exception, this.GetSourceKind(), "");
                    this.RaiseProgress();
                    this.ExportDeviceToAndroidNext(null, null);
                }
            }
        }
        else
        {
            // This branch runs for a trackIndex hit: the existing device object found by method_1
            // is mapped and reported as a success, but no quota is consumed.
            if (!this.objectMap.ContainsKey(((IItemIdentity)item).b()))
            {
                this.objectMap.Add(((IItemIdentity)item).b(), ((IItemIdentity)(obj as MediaItem2)).b());
            }
            this.successCount++;
            this.processedCount++;
            DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.sourceDevice.c().x().ToString(), TransferFinishedStatus.Success, TransferFailType.None, this.GetSourceKind(), "");
            this.RaiseProgress();
            this.ExportDeviceToAndroidNext(null, null);
        }
    }

    /// <summary>
    /// The iTunes counterpart of ExportDeviceToAndroidNext: one track per call, with the next call
    /// made by CopyTrackToAndroid or by a failure branch. Only the destination is checked, since
    /// the source files are local. The track's GetDescription value is used as the file path
    /// throughout.
    /// </summary>
    private bool ExportItunesToAndroidNext(BackgroundTask task, object state)
    {
        if (!RegistrationManager.smethod_1())
        {
            int total;
            int remaining;
            RegistrationManager.GetLimits("DropFilesToAndroid", out total, out remaining);
            if (remaining <= 0)
            {
                this.SetStatus(ExportStatusType.Finished);
                return true;
            }
        }
        if (this.itunesTracks.Count != 0 && this.processedCount <= this.totalStepCount)
        {
            if (this.exportStatus == ExportStatusType.Cancel)
            {
                this.SetStatus(ExportStatusType.Cancel);
                return true;
            }
            if (!this.destinationDevice.a().f())
            {
                this.SetStatus(ExportStatusType.Faild);
                return true;
            }
            ItunesTrack track = this.itunesTracks[0];
            this.currentItemName = track.GetTitle();
            // The track leaves the list before processing, so a track that fails is not retried.
            this.itunesTracks.RemoveAt(0);
            if (File.Exists(track.GetDescription()))
            {
                // Tracks flagged by IsFileFiltered are converted first. ConvertForDeviceAndWait
                // stores its ConversionTaskItem in conversionTaskItem so that a cancel can call
                // f() on it mid-conversion.
                if (MediaPathHelper.IsFileFiltered(track, this.destinationDevice))
                {
                    string path;
                    if (MediaPathHelper.ConvertForDeviceAndWait(track, track.GetDescription(), out path, out this.conversionTaskItem, this.destinationDevice))
                    {
                        this.CopyTrackToAndroid(track, path);
                    }
                    else
                    {
                        Trace.WriteLine(string.Format("Converter failed: {0}", track.GetDescription()));
                        DataCollectLogger.WriteLog("Library_ToDevice_Failed", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Library_ToDeviceFail_Reason", "Converter failed") });
                        DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), "iTunes", TransferFinishedStatus.Fail, TransferFailType.ConvertFail, this.GetSourceKind(), "");
                        this.failedCount++;
                        this.processedCount++;
                        this.RaiseProgress();
                        this.ExportItunesToAndroidNext(null, null);
                    }
                }
                else
                {
                    this.CopyTrackToAndroid(track, "");
                }
            }
            else
            {
                // A missing source file is reported as FileNoExsits, with the path in the last log
                // argument, and counted as failed.
                Trace.WriteLine(string.Format("File {0} not exists", track.GetDescription()));
                DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), "iTunes", TransferFinishedStatus.Fail, TransferFailType.FileNoExsits, this.GetSourceKind(), track.GetDescription());
                this.failedCount++;
                this.processedCount++;
                this.RaiseProgress();
                this.ExportItunesToAndroidNext(null, null);
            }
            return true;
        }
        this.SyncPlaylists();
        Trace.WriteLine("ExportToDeviceTask ExportiTunesToAndroidNext Finished");
        this.SetStatus(ExportStatusType.Finished);
        return true;
    }

    /// <summary>
    /// Copies one iTunes track to an Android destination and continues the chain. An empty or
    /// missing filePath falls back to the track's own file. Tags are filled in before the length is
    /// read, so the size used for the trackIndex lookup and the folder choice reflects the file as
    /// it will be sent.
    /// </summary>
    private void CopyTrackToAndroid(ItunesTrack track, string filePath = "")
    {
        long num = 0L;
        if (filePath == string.Empty || (filePath != string.Empty && !File.Exists(filePath)))
        {
            filePath = track.GetDescription();
            num = track.GetTrackNumber();
        }
        if (MediaExtensions.IsAudioExtension(Path.GetExtension(filePath)))
        {
            this.FixTagsFromTrack(track, filePath);
        }
        FileInfo fileInfo = new FileInfo(filePath);
        num = fileInfo.Length;
        object obj = null;
        if (!this.trackIndex.method_1(num, out obj))
        {
            string text;
            string folder = this.freeSpace.method_5(num, out text);
            if (string.IsNullOrEmpty(folder))
            {
                this.SetResultStage(BackupStage.Backup1);
                this.SetStatus(ExportStatusType.Faild);
            }
            else
            {
                // Tracks go into a subfolder from MediaPathHelper.smethod_0 under the folder
                // method_5 returned.
                folder += MediaPathHelper.smethod_0(track);
                try
                {
                    if (filePath == string.Empty || (filePath != string.Empty && !File.Exists(filePath)))
                    {
                        filePath = track.GetDescription();
                    }
                    // The audio-or-other branch is chosen by the original file's extension, not
                    // the converted file's, while the device name below comes from the file
                    // actually sent.
                    if (MediaExtensions.IsAudioExtension(Path.GetExtension(track.GetDescription())))
                    {
                        MediaItem2 target = this.destinationDevice.n().n().Add(folder + "/" + Path.GetFileName(filePath));
                        FileMediaSource source = new FileMediaSource(filePath);
                        this.connectOperation = ((MediaFile2)target).bu(source, new TaskCompletedHandler(this.OnCopyError), null);
                        this.trackIndex.AddDeviceItem(target);
                        if (this.connectOperation.o())
                        {
                            this.MarkDeviceChanged();
                            // Tracks are mapped twice: objectMap is keyed by the ItunesTrack
                            // object for the playlist steps that walk all mapped values, and idMap
                            // is keyed by GetId so SyncItunesPlaylists can turn iTunes playlist
                            // entries into device items.
                            if (!this.objectMap.ContainsKey(track))
                            {
                                this.objectMap.Add(track, ((IItemIdentity)target).b());
                            }
                            if (!this.idMap.ContainsKey(track.GetId()))
                            {
                                this.idMap.Add(track.GetId(), ((IItemIdentity)target).b());
                            }
                            if (this.sourcePlaylist != null)
                            {
                                string playlistName = ((NamedItem)this.sourcePlaylist).d1();
                                this.playlistMappings.Add(new ExportToDeviceTask.ItemMapping(playlistName, ((IItemIdentity)target).b()));
                            }
                            this.successCount++;
                            this.processedCount++;
                            DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), "iTunes", TransferFinishedStatus.Success, TransferFailType.None, this.GetSourceKind(), "");
                            this.RaiseProgress();
                            if (!RegistrationManager.smethod_1())
                            {
                                RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
                            }
                            this.ExportItunesToAndroidNext(null, null);
                        }
                        else
                        {
                            this.destinationDevice.n().n().Remove(target as DeviceSong);
                            // For iTunes sources sourceDevice is null, so only the destination's
                            // a().f() decides between cancelling the export and counting this
                            // track as failed.
                            if ((this.sourceDevice != null && !this.sourceDevice.a().f()) || (this.destinationDevice != null && !this.destinationDevice.a().f()))
                            {
                                this.SetStatus(ExportStatusType.Cancel);
                            }
                            else
                            {
                                DataCollectLogger.WriteLog("Library_ToDevice_Failed", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Library_ToDeviceFail_Reason", "sync failed") });
                                this.failedCount++;
                                this.processedCount++;
                                this.RaiseProgress();
                                this.ExportItunesToAndroidNext(null, null);
                            }
                        }
                    }
                    else
                    {
                        DeviceFolder deviceFolder = this.destinationDevice.o().f().o(folder);
                        if (deviceFolder == null)
                        {
                            deviceFolder = this.destinationDevice.o().f().Add(folder, ContainerKind.Folder);
                        }
                        if (deviceFolder == null && ((ICollection)this.destinationDevice.o().f()).Count > 0)
                        {
                            deviceFolder = this.destinationDevice.o().f()[0];
                        }
                        DevicePlaylistItem2 target2 = deviceFolder.j().Add(Path.GetFileName(filePath));
                        FileMediaSource fileSource = new FileMediaSource(filePath);
                        // fileSource is passed both as the copy source and as the completion state
                        // for OnCopyError.
                        this.connectOperation = ((MediaFile2)target2).bu(fileSource, new TaskCompletedHandler(this.OnCopyError), fileSource);
                        this.trackIndex.AddDeviceItem(target2);
                        if (this.connectOperation.o())
                        {
                            if (!this.objectMap.ContainsKey(track))
                            {
                                this.objectMap.Add(track, ((IItemIdentity)target2).b());
                            }
                            if (!this.idMap.ContainsKey(track.GetId()))
                            {
                                this.idMap.Add(track.GetId(), ((IItemIdentity)target2).b());
                            }
                            this.successCount++;
                            this.processedCount++;
                            DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), "iTunes", TransferFinishedStatus.Success, TransferFailType.None, this.GetSourceKind(), "");
                            this.RaiseProgress();
                            if (!RegistrationManager.smethod_1())
                            {
                                RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
                            }
                            this.ExportItunesToAndroidNext(null, null);
                        }
                        else
                        {
                            // On failure, j() is called on the source through bl1 and the target
                            // is removed from the folder before the cancel-or-count decision.
                            if (fileSource != null)
                            {
                                ((bl1)fileSource).j();
                            }
                            deviceFolder.j().Remove(target2);
                            if ((this.sourceDevice != null && !this.sourceDevice.a().f()) || (this.destinationDevice != null && !this.destinationDevice.a().f()))
                            {
                                this.SetStatus(ExportStatusType.Cancel);
                            }
                            else
                            {
                                DataCollectLogger.WriteLog("Library_ToDevice_Failed", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Library_ToDeviceFail_Reason", "sync failed") });
                                this.failedCount++;
                                this.processedCount++;
                                this.RaiseProgress();
                                this.ExportItunesToAndroidNext(null, null);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    this.failedCount++;
                    DataCollectLogger.WriteLog("Library_ToDevice_Failed", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Library_ToDeviceFail_Reason", "sync failed") });
                    DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), "iTunes", TransferFinishedStatus.Fail, TransferFailType.Exception, this.GetSourceKind(), "");
                    this.processedCount++;
                    this.RaiseProgress();
                    this.ExportItunesToAndroidNext(null, null);
                }
            }
        }
        else
        {
            // A trackIndex hit maps the existing device object in both tables and counts a
            // success, consuming no quota.
            if (!this.objectMap.ContainsKey(track))
            {
                this.objectMap.Add(track, ((IItemIdentity)(obj as MediaItem2)).b());
            }
            if (!this.idMap.ContainsKey(track.GetId()))
            {
                this.idMap.Add(track.GetId(), ((IItemIdentity)(obj as MediaItem2)).b());
            }
            this.successCount++;
            this.processedCount++;
            DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), "iTunes", TransferFinishedStatus.Success, TransferFailType.None, this.GetSourceKind(), "");
            this.RaiseProgress();
            this.ExportItunesToAndroidNext(null, null);
        }
    }

    /// <summary>
    /// Adds or sets AppUtil.DeviceFlags[destinationDevice] to true; calling it again leaves the
    /// entry true.
    /// </summary>
    private void MarkDeviceChanged()
    {
        if (!AppUtil.DeviceFlags.ContainsKey(this.destinationDevice))
        {
            AppUtil.DeviceFlags.Add(this.destinationDevice, true);
            return;
        }
        if (!AppUtil.DeviceFlags[this.destinationDevice])
        {
            AppUtil.DeviceFlags[this.destinationDevice] = true;
        }
    }

    /// <summary>
    /// Completion handler for Android copies that only logs; counters are updated by the caller
    /// after o(). Failure codes are matched by exact value: k() == 2 is logged as NotEnoughSpace,
    /// k() == 3 as SizeMorethan2G, and any other nonzero code as WriteToDevice. Success logs
    /// nothing.
    /// </summary>
    private void OnCopyError(object sender, TaskEventArgs3 e)
    {
        if (e.e() != SyncResult.Success)
        {
            if (((DeviceErrorFlags)e).k() == 2)
            {
                DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.GetTargetName(), TransferFinishedStatus.Fail, TransferFailType.NotEnoughSpace, this.GetSourceKind(), "");
                return;
            }
            if (((DeviceErrorFlags)e).k() == 3)
            {
                DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.GetTargetName(), TransferFinishedStatus.Fail, TransferFailType.SizeMorethan2G, this.GetSourceKind(), "");
                return;
            }
            DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.GetTargetName(), TransferFinishedStatus.Fail, TransferFailType.WriteToDevice, this.GetSourceKind(), "");
        }
    }

    /// <summary>
    /// Returns "iTunes" for modes const_4 to const_7 and the source platform name otherwise; for
    /// example, mode const_3 from an Android source gives MobilePlatformID.Android.ToString().
    /// </summary>
    public string GetTargetName()
    {
        if (this.exportMode == ExportMode.const_5 || this.exportMode == ExportMode.const_6 || this.exportMode == ExportMode.const_7)
        {
            return "iTunes";
        }
        if (this.exportMode != ExportMode.const_4)
        {
            return this.sourceDevice.c().x().ToString();
        }
        return "iTunes";
    }

    /// <summary>
    /// Queues copies from a device source to an iOS/iPod destination. Unlike the Android path,
    /// pendingExports is not shrunk; currentIndex is the resume position and is advanced for every
    /// item tried. Copies finish in OnIosItemCopied, and after the loop the finally block commits
    /// the session with OnDeviceCommitted, which either resumes or finishes.
    /// </summary>
    private bool ExportDeviceToIosNext(BackgroundTask task, object state)
    {
        if (!RegistrationManager.smethod_1())
        {
            int total;
            int remaining;
            RegistrationManager.GetLimits("DropFilesToAndroid", out total, out remaining);
            if (remaining <= 0)
            {
                this.SetStatus(ExportStatusType.Finished);
                return true;
            }
        }
        if (this.exportStatus == ExportStatusType.Cancel)
        {
            this.SetStatus(ExportStatusType.Cancel);
            return true;
        }
        if (this.sourceDevice.a().f() && this.destinationDevice.a().f())
        {
            // a() on the DeviceSession is paired with the DeviceSessionHelper.a commit in the
            // finally block below.
            if (this.destinationDevice.q() is DeviceSession)
            {
                ((DeviceSession)this.destinationDevice.q()).a();
            }
            try
            {
                if (this.currentItemName == "" && this.pendingExports.Count > 0)
                {
                    this.currentItemName = ((MediaFile2)this.pendingExports[0]).bm();
                }
                int num = this.currentIndex;
                // The loop stops once the budget drops below MinFreeSpace. With a 60 MiB budget, a
                // 5 MiB file reserves 6 MiB, leaving 54 MiB and queuing the copy. A 10 MiB file
                // would leave 49 MiB, so AddItemToIos returns without queuing or counting that
                // item, and the loop then stops.
                while (num < this.pendingExports.Count && this.freeSpace.GetEndTime() >= MinFreeSpace)
                {
                    MediaItem2 item = this.pendingExports[num];
                    if (this.exportStatus == ExportStatusType.Cancel)
                    {
                        this.SetStatus(ExportStatusType.Cancel);
                        break;
                    }
                    // Same pull, convert and copy order as the Android path, but here the read's
                    // success is taken from o() on the read task rather than from File.Exists.
                    if (this.NeedsCopy(item))
                    {
                        string text = Path.Combine(MediaExtensions.smethod_17(), DpiScaler.GetSafeFileName(((NamedItem)item).d1(), '_') + "." + ((MediaFile2)item).bo());
                        this.currentTask = ((MediaFile2)item).bt(StreamHelper.a(text), null, null);
                        if (this.currentTask.o())
                        {
                            string path;
                            if (this.TryConvert(item, text, out path))
                            {
                                this.AddItemToIos(item, path);
                                try
                                {
                                    File.Delete(text);
                                }
                                catch (Exception ex)
                                {
                                    Trace.WriteLine(ex);
                                }
                            }
                            else
                            {
                                // Failures on the iOS paths pass the literal "Internal" as the
                                // source kind instead of GetSourceKind().
                                DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.sourceDevice.c().x().ToString(), TransferFinishedStatus.Fail, TransferFailType.ConvertFail, "Internal", "");
                                this.failedCount++;
                                this.processedCount++;
                                this.RaiseProgress();
                            }
                        }
                        else
                        {
                            DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.sourceDevice.c().x().ToString(), TransferFinishedStatus.Fail, TransferFailType.ReadFail, "Internal", "");
                            this.failedCount++;
                            this.processedCount++;
                            this.RaiseProgress();
                        }
                    }
                    else if (MediaExtensions.IsUnsupportedFormat(item))
                    {
                        string text2 = Path.Combine(MediaExtensions.smethod_17(), DpiScaler.GetSafeFileName(((NamedItem)item).d1(), '_') + "." + ((MediaFile2)item).bo());
                        this.currentTask = ((MediaFile2)item).bt(StreamHelper.a(text2), null, null);
                        if (this.currentTask.o())
                        {
                            this.FixTagsFromItem(item, text2);
                            this.AddItemToIos(item, text2);
                            try
                            {
                                File.Delete(text2);
                            }
                            catch (Exception ex2)
                            {
                                Trace.WriteLine(ex2);
                            }
                        }
                        else
                        {
                            DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.sourceDevice.c().x().ToString(), TransferFinishedStatus.Fail, TransferFailType.ReadFail, "Internal", "");
                            this.failedCount++;
                            this.processedCount++;
                            this.RaiseProgress();
                        }
                    }
                    else
                    {
                        this.AddItemToIos(item, "");
                    }
                    // currentIndex counts every item tried, failed ones included; GC.Collect runs
                    // at 10, 20, 30 and so on.
                    this.currentIndex++;
                    if (this.currentIndex > 0 && this.currentIndex % 10 == 0)
                    {
                        GC.Collect();
                    }
                    num++;
                }
            }
            finally
            {
                // Runs after a normal end or a break, but it commits only when the status is not
                // Cancel. It sets Exporting while the commit runs. When q() is not a
                // DeviceSession, no commit starts and this method sets no final status.
                if (this.destinationDevice.q() is DeviceSession && this.GetStatus() != ExportStatusType.Cancel)
                {
                    this.SetStatus(ExportStatusType.Exporting);
                    this.commitTask = DeviceSessionHelper.a((DeviceSession)this.destinationDevice.q(), new TaskCompletedHandler(this.OnDeviceCommitted), null);
                }
            }
            return true;
        }
        this.SetStatus(ExportStatusType.Faild);
        return true;
    }

    /// <summary>
    /// Completion of the session commit. When a6() is true it returns and leaves the status
    /// unchanged. A budget below MinFreeSpace ends as Faild. Otherwise it resumes only if
    /// processedCount differs from the list size and currentIndex is below Count - 1. With 5 items
    /// and currentIndex 5, 5 &lt; 4 is false, so playlists are synced and the export finishes.
    /// </summary>
    private void OnDeviceCommitted(object sender, TaskEventArgs3 e)
    {
        GC.Collect();
        if (((ICancellable)e).a6())
        {
            return;
        }
        if (this.freeSpace.GetEndTime() < MinFreeSpace)
        {
            this.SetStatus(ExportStatusType.Faild);
            this.commitTask = null;
            return;
        }
        if (this.processedCount != this.pendingExports.Count && this.currentIndex < this.pendingExports.Count - 1)
        {
            if (this.GetStatus() != ExportStatusType.Cancel && this.GetStatus() != ExportStatusType.Finished && this.currentIndex < this.pendingExports.Count)
            {
                this.ExportDeviceToIosNext(null, null);
            }
            return;
        }
        this.SyncPlaylists();
        this.SetStatus(ExportStatusType.Finished);
        this.commitTask = null;
    }

    /// <summary>
    /// Overwrites the title and the other listed tags on the local file with the device item's
    /// values, unlike FixTagsFromTrack, which only fills empty ones. It returns early when a source
    /// device exists and is not iOS, so an iPod source is skipped while a null source proceeds.
    /// </summary>
    private void FixTagsFromItem(MediaItem2 item, string filePath)
    {
        if (this.sourceDevice != null && this.sourceDevice.c().x() != MobilePlatformID.iOS)
        {
            return;
        }
        try
        {
            if (File.Exists(filePath))
            {
                using (ArtworkWriter writer = ArtworkWriter.a(filePath))
                {
                    MediaTags tags = writer.d();
                    tags.b(((NamedItem)item).d1());
                    tags.b(new string[]
                    {
                        ((AudioInfo)item).b1()
                    });
                    tags.e(((AudioInfo)item).b3());
                    tags.a(new string[]
                    {
                        ((AudioInfo)item).b5()
                    });
                    tags.a((uint)((AudioInfo)item).b7());
                    // When the item is not a DeviceTrack the as-cast gives null and this call
                    // throws; the catch logs it and the file is sent as it stands.
                    tags.b((uint)((ExtendedTags)(item as DeviceTrack)).n());
                    writer.a();
                }
            }
        }
        catch (Exception ex)
        {
            Logger.b(string.Format("ExportToDeviceTask FixID3Info to File Error file:{0} Error:", filePath), ex);
        }
    }

    /// <summary>
    /// Fills each tag from the iTunes track only when the file's value is empty or zero and the
    /// track has a value. For example, an empty title on the file with "Song" on the track sets the
    /// title, while a title already present is kept. writer.a() is called only when at least one
    /// field was set.
    /// </summary>
    private void FixTagsFromTrack(ItunesTrack track, string filePath)
    {
        try
        {
            if (File.Exists(filePath))
            {
                using (ArtworkWriter writer = ArtworkWriter.a(filePath))
                {
                    bool flag = false;
                    MediaTags tags = writer.d();
                    if (string.IsNullOrEmpty(tags.e()) && !string.IsNullOrEmpty(track.GetTitle()))
                    {
                        tags.b(track.GetTitle());
                        flag = true;
                    }
                    if (tags.j().Length == 0 && !string.IsNullOrEmpty(track.GetFormat()))
                    {
                        tags.b(new string[]
                        {
                            track.GetFormat()
                        });
                        flag = true;
                    }
                    if (string.IsNullOrEmpty(tags.p()) && !string.IsNullOrEmpty(track.GetGenre()))
                    {
                        tags.e(track.GetGenre());
                        flag = true;
                    }
                    if (tags.k().Length == 0 && !string.IsNullOrEmpty(track.GetAlbum()))
                    {
                        tags.a(new string[]
                        {
                            track.GetAlbum()
                        });
                        flag = true;
                    }
                    if (tags.l() <= 0u && track.GetVolume() > 0)
                    {
                        tags.a((uint)track.GetVolume());
                        flag = true;
                    }
                    if (tags.m() <= 0u && track.GetDiscNumber() > 0)
                    {
                        tags.b((uint)track.GetDiscNumber());
                        flag = true;
                    }
                    // The last artwork entry is used. flag is set even when the picture cannot be
                    // built or the image check fails, so the file is still passed to writer.a() in
                    // that case.
                    if (tags.s().Length == 0 && track.ReadArtworkItems().Count > 0)
                    {
                        try
                        {
                            List<byte[]> artworkItems = track.ReadArtworkItems();
                            ArtworkImage image = new ArtworkImage(artworkItems[artworkItems.Count - 1]);
                            ArtworkPicture picture = null;
                            if (ArtworkImage.f(image, null))
                            {
                                picture = new ArtworkPicture(image);
                            }
                            if (picture != null)
                            {
                                tags.a(new IPicture[]
                                {
                                    picture
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.b("ExportToDeviceTask FixID3Info[tag.Pictures]  except:", ex);
                        }
                        flag = true;
                    }
                    if (flag)
                    {
                        writer.a();
                    }
                }
            }
        }
        catch (Exception ex2)
        {
            Logger.b(string.Format("ExportToDeviceTask FixID3Info befor add to device File Error file:{0} Error:", track.GetDescription()), ex2);
        }
    }

    /// <summary>
    /// Queues one copy to the iOS library; success and failure are counted later in
    /// OnIosItemCopied. The size is taken as in CopyItemToAndroid. A trackIndex hit counts as an
    /// immediate success. Otherwise size plus ReservedBytes is deducted from the budget first, and
    /// the method returns without queuing or counting anything when that leaves less than
    /// MinFreeSpace.
    /// </summary>
    private void AddItemToIos(MediaItem2 item, string localPath = "")
    {
        try
        {
            long num = 0L;
            if (localPath != string.Empty && File.Exists(localPath))
            {
                FileInfo fileInfo = new FileInfo(localPath);
                num = fileInfo.Length;
            }
            else
            {
                num = ((MediaInfo)item).bw();
            }
            object obj = null;
            ContentSource source = null;
            if (!this.trackIndex.method_1(num, out obj))
            {
                SyncTimeRange range = this.freeSpace;
                range.SetEndTime(range.GetEndTime() - (num + ReservedBytes));
                if (this.freeSpace.GetEndTime() < MinFreeSpace)
                {
                    return;
                }
                string extension = (!(localPath != string.Empty) || !File.Exists(localPath)) ? ("." + ((MediaFile2)item).bo()) : Path.GetExtension(localPath);
                // The device name is the item's d1() plus the chosen extension, filed under the
                // item's own bl() category.
                MediaItem2 target = this.destinationDevice.q().n().Add(((NamedItem)item).d1() + extension, ((IMediaCategory)item).bl());
                if (localPath != string.Empty && File.Exists(localPath))
                {
                    source = new FileMediaSource(localPath);
                    // target is passed as the completion state so OnIosItemCopied can read it back
                    // through a8() and find which item finished.
                    this.connectOperation = ((MediaFile2)target).bu(source, new TaskCompletedHandler(this.OnIosItemCopied), target);
                }
                else
                {
                    source = new MediaStreamSource2((MediaFile2)item, false);
                    this.connectOperation = ((MediaFile2)target).bu(source, new TaskCompletedHandler(this.OnIosItemCopied), target);
                }
                this.trackIndex.AddDeviceItem(target);
                // The mapping is recorded as soon as the copy is queued, before its result is
                // known, so a failed copy still leaves its entry in objectMap.
                if (!this.objectMap.ContainsKey(((IItemIdentity)item).b()))
                {
                    this.objectMap.Add(((IItemIdentity)item).b(), ((IItemIdentity)target).b());
                }
            }
            else
            {
                if (localPath != string.Empty && File.Exists(localPath))
                {
                    this.currentItemName = Path.GetFileName(localPath);
                }
                else
                {
                    this.currentItemName = ((NamedItem)item).d1();
                }
                if (!this.objectMap.ContainsKey(((IItemIdentity)item).b()))
                {
                    this.objectMap.Add(((IItemIdentity)item).b(), ((IItemIdentity)(obj as MediaItem2)).b());
                }
                // A trackIndex hit consumes no quota and still counts toward processedCount, which
                // OnDeviceCommitted compares against the list size.
                this.successCount++;
                this.processedCount++;
                DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.sourceDevice.c().x().ToString(), TransferFinishedStatus.Success, TransferFailType.None, "Internal", "");
                this.RaiseProgress();
            }
        }
        catch (Exception)
        {
            this.failedCount++;
            this.processedCount++;
            DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.sourceDevice.c().x().ToString(), TransferFinishedStatus.Fail, TransferFailType.WriteToDevice, "Internal", "");
            this.RaiseProgress();
        }
    }

    /// <summary>
    /// Completion handler for each queued iOS copy. On success it marks the device changed, records
    /// the playlist mapping, counts a success and consumes quota. On failure it removes the item
    /// from q().n(), counts a failure, and logs SyncResult.Stopped as ManuCancel and any other
    /// failure as NotEnoughSpace. If the quota is then exhausted, the export is set Finished and
    /// n() is called on the pending commit.
    /// </summary>
    private void OnIosItemCopied(object sender, TaskEventArgs3 e)
    {
        MediaItem2 item = null;
        if (((ICancellable)e).a8() != null)
        {
            item = (((ICancellable)e).a8() as MediaItem2);
            this.currentItemName = ((NamedItem)item).d1();
        }
        if (e.e() == SyncResult.Success)
        {
            this.MarkDeviceChanged();
            if (this.sourcePlaylist != null)
            {
                string playlistName = ((NamedItem)this.sourcePlaylist).d1();
                this.playlistMappings.Add(new ExportToDeviceTask.ItemMapping(playlistName, ((IItemIdentity)item).b()));
            }
            this.successCount++;
            this.processedCount++;
            DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.sourceDevice.c().x().ToString(), TransferFinishedStatus.Success, TransferFailType.None, "Internal", "");
            this.RaiseProgress();
            if (!RegistrationManager.smethod_1())
            {
                RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
            }
        }
        else
        {
            this.destinationDevice.q().n().Remove(item);
            this.failedCount++;
            this.processedCount++;
            this.RaiseProgress();
            if (e.e() == SyncResult.Stopped)
            {
                DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.sourceDevice.c().x().ToString(), TransferFinishedStatus.Fail, TransferFailType.ManuCancel, "Internal", "");
            }
            else
            {
                DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), this.sourceDevice.c().x().ToString(), TransferFinishedStatus.Fail, TransferFailType.NotEnoughSpace, "Internal", "");
            }
        }
        if (!RegistrationManager.smethod_1())
        {
            int total;
            int remaining;
            RegistrationManager.GetLimits("DropFilesToAndroid", out total, out remaining);
            if (remaining <= 0)
            {
                this.SetStatus(ExportStatusType.Finished);
                if (this.commitTask != null)
                {
                    this.commitTask.n();
                }
            }
        }
    }

    /// <summary>
    /// The iTunes counterpart of ExportDeviceToIosNext, looping over itunesTracks from
    /// currentIndex. Differences: a Cancel seen on entry returns without setting a status, only the
    /// destination's a().f() is checked, and a failed check ends as Cancel rather than Faild. The
    /// free-space check sits at the top of each iteration instead of in the loop condition.
    /// </summary>
    private bool ExportItunesToIosNext(BackgroundTask task, object state)
    {
        if (!RegistrationManager.smethod_1())
        {
            int total;
            int remaining;
            RegistrationManager.GetLimits("DropFilesToAndroid", out total, out remaining);
            if (remaining <= 0)
            {
                this.SetStatus(ExportStatusType.Finished);
                return true;
            }
        }
        if (this.exportStatus == ExportStatusType.Cancel)
        {
            return true;
        }
        if (this.destinationDevice.a().f())
        {
            if (this.destinationDevice.q() is DeviceSession)
            {
                ((DeviceSession)this.destinationDevice.q()).a();
            }
            try
            {
                if (this.currentItemName == "" && this.itunesTracks.Count > 0)
                {
                    this.currentItemName = this.itunesTracks[0].GetTitle();
                }
                for (int i = this.currentIndex; i < this.itunesTracks.Count; i++)
                {
                    if (this.freeSpace.GetEndTime() < MinFreeSpace)
                    {
                        break;
                    }
                    ItunesTrack track = this.itunesTracks[i];
                    if (this.exportStatus == ExportStatusType.Cancel)
                    {
                        this.SetStatus(ExportStatusType.Cancel);
                        break;
                    }
                    // The track's GetDescription value is its file path; a missing file is counted
                    // as failed right away and logged with that path.
                    string filePath = track.GetDescription();
                    if (File.Exists(filePath))
                    {
                        if (MediaPathHelper.IsFileFiltered(track, this.destinationDevice))
                        {
                            string path;
                            if (MediaPathHelper.ConvertForDeviceAndWait(track, track.GetDescription(), out path, out this.conversionTaskItem, this.destinationDevice))
                            {
                                this.AddTrackToIos(track, path);
                            }
                            else
                            {
                                DataCollectLogger.WriteLog("Library_ToDevice_Failed", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Library_ToDeviceFail_Reason", "Converter failed") });
                                DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), "iTunes", TransferFinishedStatus.Fail, TransferFailType.ConvertFail, "Internal", "");
                                this.failedCount++;
                                this.processedCount++;
                                this.RaiseProgress();
                            }
                        }
                        else
                        {
                            this.AddTrackToIos(track, "");
                        }
                    }
                    else
                    {
                        this.failedCount++;
                        this.processedCount++;
                        this.RaiseProgress();
                        Trace.WriteLine(string.Format("file {0} not exists", track.GetDescription()));
                        DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), "iTunes", TransferFinishedStatus.Fail, TransferFailType.FileNoExsits, "Internal", track.GetDescription());
                    }
                    this.currentIndex++;
                    if (this.currentIndex > 0 && this.currentIndex % 10 == 0)
                    {
                        GC.Collect();
                    }
                }
            }
            finally
            {
                // Same commit rule as the device loop: skipped on Cancel, otherwise the status is
                // set to Exporting and OnItunesCommitted runs when the commit completes.
                if (this.destinationDevice.q() is DeviceSession && this.GetStatus() != ExportStatusType.Cancel)
                {
                    this.SetStatus(ExportStatusType.Exporting);
                    this.commitTask = DeviceSessionHelper.a((DeviceSession)this.destinationDevice.q(), new TaskCompletedHandler(this.OnItunesCommitted), null);
                }
            }
            return true;
        }
        this.SetStatus(ExportStatusType.Cancel);
        return true;
    }

    /// <summary>
    /// Same decisions as OnDeviceCommitted, measured against itunesTracks, except that a6() being
    /// true sets Cancel here instead of leaving the status unchanged.
    /// </summary>
    private void OnItunesCommitted(object sender, TaskEventArgs3 e)
    {
        GC.Collect();
        if (((ICancellable)e).a6())
        {
            this.SetStatus(ExportStatusType.Cancel);
            return;
        }
        if (this.freeSpace.GetEndTime() < MinFreeSpace)
        {
            this.SetStatus(ExportStatusType.Faild);
            this.commitTask = null;
            return;
        }
        if (this.processedCount != this.itunesTracks.Count && this.currentIndex < this.itunesTracks.Count - 1)
        {
            if (this.GetStatus() != ExportStatusType.Cancel && this.GetStatus() != ExportStatusType.Finished && this.currentIndex < this.itunesTracks.Count)
            {
                this.ExportItunesToIosNext(null, null);
            }
            return;
        }
        this.SyncPlaylists();
        this.SetStatus(ExportStatusType.Finished);
        this.commitTask = null;
    }

    /// <summary>
    /// Queues one iTunes track for the iOS library; a null track is ignored without counting. Tags
    /// are filled for every file here, unlike the Android path, which first checks
    /// IsAudioExtension. The size comes from the source's ar(). The category is the constructor's
    /// mediaCategory, or is derived per track when it is None.
    /// </summary>
    private void AddTrackToIos(ItunesTrack track, string filePath = "")
    {
        if (track != null)
        {
            try
            {
                long num = 0L;
                if (filePath == string.Empty || (filePath != string.Empty && !File.Exists(filePath)))
                {
                    filePath = track.GetDescription();
                }
                this.FixTagsFromTrack(track, filePath);
                FilePathSource source = new FilePathSource(filePath);
                num = ((IFileSource)source).ar();
                object obj = null;
                Trace.WriteLine(string.Format("SynciTunesToIOSDevice:{0}", filePath));
                if (!this.trackIndex.method_1(num, out obj))
                {
                    SyncTimeRange range = this.freeSpace;
                    // Same reservation rule as AddItemToIos: size plus 1 MiB is deducted, and the
                    // track is left uncounted when the budget falls below MinFreeSpace.
                    range.SetEndTime(range.GetEndTime() - (num + ReservedBytes));
                    if (this.freeSpace.GetEndTime() < MinFreeSpace)
                    {
                        return;
                    }
                    MediaCategoryType category = MediaCategoryType.None;
                    category = this.mediaCategory;
                    if (category == MediaCategoryType.None)
                    {
                        category = MediaPathHelper.GetMediaCategory(track);
                    }
                    MediaItem2 target = this.destinationDevice.q().n().Add(Path.GetFileName(filePath), category);
                    this.connectOperation = ((MediaFile2)target).bu(source, new TaskCompletedHandler(this.OnIosTrackCopied), target);
                    this.trackIndex.AddDeviceItem(target);
                    // Both maps are filled when the copy is queued; idMap is what lets
                    // SyncItunesPlaylists place this device item into the right iTunes playlists.
                    if (!this.objectMap.ContainsKey(track))
                    {
                        this.objectMap.Add(track, ((IItemIdentity)target).b());
                    }
                    if (!this.idMap.ContainsKey(track.GetId()))
                    {
                        this.idMap.Add(track.GetId(), ((IItemIdentity)target).b());
                    }
                }
                else
                {
                    this.currentItemName = Path.GetFileName(filePath);
                    Trace.WriteLine(string.Format("SynciTunesToIOSDevice:{0} Exsist", filePath));
                    MediaItem2 existing = obj as MediaItem2;
                    if (!this.objectMap.ContainsKey(track))
                    {
                        this.objectMap.Add(track, ((IItemIdentity)existing).b());
                    }
                    if (!this.idMap.ContainsKey(track.GetId()))
                    {
                        this.idMap.Add(track.GetId(), ((IItemIdentity)existing).b());
                    }
                    this.successCount++;
                    this.processedCount++;
                    DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), "iTunes", TransferFinishedStatus.Success, TransferFailType.None, "Internal", "");
                    this.RaiseProgress();
                }
            }
            catch (Exception)
            {
                Trace.WriteLine(string.Format("SynciTunesToIOSDevice:{0} except", filePath));
                this.failedCount++;
                this.processedCount++;
                DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), "iTunes", TransferFinishedStatus.Fail, TransferFailType.WriteToDevice, "Internal", "");
                this.RaiseProgress();
            }
        }
    }

    /// <summary>
    /// Completion handler for iTunes copies to iOS. It works like OnIosItemCopied, but on failure
    /// it calls f() on the item instead of removing it from the library, and no playlistMappings
    /// entry is recorded on success.
    /// </summary>
    private void OnIosTrackCopied(object sender, TaskEventArgs3 e)
    {
        MediaItem2 item = null;
        if (((ICancellable)e).a8() != null)
        {
            item = (((ICancellable)e).a8() as MediaItem2);
            this.currentItemName = ((MediaFile2)item).bm();
        }
        if (e.e() == SyncResult.Success)
        {
            Trace.WriteLine(string.Format("SynciTunesToIOSDevice:{0} success", this.currentItemName));
            this.MarkDeviceChanged();
            this.successCount++;
            this.processedCount++;
            DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), "iTunes", TransferFinishedStatus.Success, TransferFailType.None, "Internal", "");
            this.RaiseProgress();
            if (!RegistrationManager.smethod_1())
            {
                RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
            }
        }
        else
        {
            ((IDeviceTransfer)item).f();
            this.failedCount++;
            this.processedCount++;
            this.RaiseProgress();
            if (e.e() == SyncResult.Stopped)
            {
                DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), "iTunes", TransferFinishedStatus.Fail, TransferFailType.ManuCancel, "Internal", "");
            }
            else
            {
                DataCollectLogger.LogTransferToDevice(this.destinationDevice.c().x().ToString(), "iTunes", TransferFinishedStatus.Fail, TransferFailType.NotEnoughSpace, "Internal", "");
            }
        }
        if (!RegistrationManager.smethod_1())
        {
            int total;
            int remaining;
            RegistrationManager.GetLimits("DropFilesToAndroid", out total, out remaining);
            if (remaining <= 0)
            {
                this.SetStatus(ExportStatusType.Finished);
                if (this.commitTask != null)
                {
                    this.commitTask.n();
                }
            }
        }
    }

    /// <summary>
    /// Mode const_2: each objectMap value is added to targetPlaylist unless an entry whose s()
    /// equals it already exists. Each check scans the whole playlist, so 100 items against a
    /// 500-entry playlist can take up to 50,000 comparisons. It then commits with d4 and closes the
    /// session without a completion handler.
    /// </summary>
    private void SyncItemsToPlaylist()
    {
        if (this.destinationDevice.q() is DeviceSession)
        {
            ((DeviceSession)this.destinationDevice.q()).a();
        }
        foreach (KeyValuePair<object, object> keyValuePair in this.objectMap)
        {
            bool flag = false;
            IEnumerator enumerator2 = ((IEnumerable)this.targetPlaylist.g()).GetEnumerator();
            try
            {
                while (enumerator2.MoveNext())
                {
                    if (((object)((PlaylistEntry)enumerator2.Current).s()).Equals(keyValuePair.Value))
                    {
                        flag = true;
                        break;
                    }
                }
            }
            finally
            {
                // The enumerator is disposed when it implements IDisposable, matching what foreach
                // does.
                IDisposable disposable = enumerator2 as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            if (!flag)
            {
                this.targetPlaylist.g().Add(keyValuePair.Value);
            }
        }
        try
        {
            ((AsyncPlaylistHost)this.targetPlaylist).d4((CommitOptions)null, null);
        }
        finally
        {
            if (this.destinationDevice.q() is DeviceSession)
            {
                DeviceSessionHelper.a((DeviceSession)this.destinationDevice.q(), null, null);
            }
        }
    }

    /// <summary>
    /// Mode const_3: it finds the device playlist named like sourcePlaylist, creating it in the n()
    /// library on Android or the q() library on iOS/iPod. Every objectMap value is then added with
    /// no duplicate check, so a second run can add entries twice.
    /// </summary>
    private void SyncSourcePlaylist()
    {
        if (this.destinationDevice.q() is DeviceSession)
        {
            ((DeviceSession)this.destinationDevice.q()).a();
        }
        DevicePlaylist2 playlist = MediaPathHelper.FindChildByName(((NamedItem)this.sourcePlaylist).d1(), this.destinationDevice);
        if (playlist == null)
        {
            if (this.destinationDevice.c().x() != MobilePlatformID.iOS && this.destinationDevice.c().x() != MobilePlatformID.iPod)
            {
                playlist = ((DeviceLibrary)this.destinationDevice.n()).p().Add(((NamedItem)this.sourcePlaylist).d1());
            }
            else
            {
                playlist = ((DeviceLibrary)this.destinationDevice.q()).p().Add(((NamedItem)this.sourcePlaylist).d1());
            }
        }
        foreach (KeyValuePair<object, object> keyValuePair in this.objectMap)
        {
            playlist.g().Add(keyValuePair.Value);
        }
        try
        {
            ((AsyncPlaylistHost)playlist).d4((CommitOptions)null, null);
        }
        finally
        {
            if (this.destinationDevice.q() is DeviceSession)
            {
                DeviceSessionHelper.a((DeviceSession)this.destinationDevice.q(), null, null);
            }
        }
    }

    private void SyncDeviceExport()
    {
    }

    /// <summary>
    /// Mode const_6, iTunes tracks into an existing device playlist: the same add-if-missing scan
    /// against targetPlaylist as SyncItemsToPlaylist.
    /// </summary>
    private void SyncItunesTracksToPlaylist()
    {
        if (this.destinationDevice.q() is DeviceSession)
        {
            ((DeviceSession)this.destinationDevice.q()).a();
        }
        foreach (KeyValuePair<object, object> keyValuePair in this.objectMap)
        {
            bool flag = false;
            IEnumerator enumerator2 = ((IEnumerable)this.targetPlaylist.g()).GetEnumerator();
            try
            {
                while (enumerator2.MoveNext())
                {
                    if (((object)((PlaylistEntry)enumerator2.Current).s()).Equals(keyValuePair.Value))
                    {
                        flag = true;
                        break;
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator2 as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            if (!flag)
            {
                this.targetPlaylist.g().Add(keyValuePair.Value);
            }
        }
        try
        {
            ((AsyncPlaylistHost)this.targetPlaylist).d4((CommitOptions)null, null);
        }
        finally
        {
            if (this.destinationDevice.q() is DeviceSession)
            {
                DeviceSessionHelper.a((DeviceSession)this.destinationDevice.q(), null, null);
            }
        }
    }

    /// <summary>
    /// Finds or creates the device playlist by the iTunes playlist's method_0() name. It adds every
    /// exported track in objectMap, not just the tracks of that playlist, skipping values already
    /// present.
    /// </summary>
    private void SyncItunesPlaylist()
    {
        if (this.itunesPlaylist == null)
        {
            return;
        }
        if (this.destinationDevice.q() is DeviceSession)
        {
            ((DeviceSession)this.destinationDevice.q()).a();
        }
        DevicePlaylist2 playlist = MediaPathHelper.FindChildByName(this.itunesPlaylist.method_0(), this.destinationDevice);
        if (playlist == null)
        {
            if (this.destinationDevice.c().x() != MobilePlatformID.iOS && this.destinationDevice.c().x() != MobilePlatformID.iPod)
            {
                playlist = ((DeviceLibrary)this.destinationDevice.n()).p().Add(this.itunesPlaylist.method_0());
            }
            else
            {
                playlist = ((DeviceLibrary)this.destinationDevice.q()).p().Add(this.itunesPlaylist.method_0());
            }
        }
        foreach (KeyValuePair<object, object> keyValuePair in this.objectMap)
        {
            bool flag = false;
            IEnumerator enumerator2 = ((IEnumerable)playlist.g()).GetEnumerator();
            try
            {
                while (enumerator2.MoveNext())
                {
                    if (((object)((PlaylistEntry)enumerator2.Current).s()).Equals(keyValuePair.Value))
                    {
                        flag = true;
                        break;
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator2 as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            if (!flag)
            {
                playlist.g().Add(keyValuePair.Value);
            }
        }
        try
        {
            ((AsyncPlaylistHost)playlist).d4((CommitOptions)null, null);
        }
        finally
        {
            if (this.destinationDevice.q() is DeviceSession)
            {
                DeviceSessionHelper.a((DeviceSession)this.destinationDevice.q(), null, null);
            }
        }
    }

    /// <summary>
    /// For each iTunes playlist, it finds or creates the device playlist by name and adds only the
    /// entries whose Id was exported, looked up in idMap, skipping ones already present. Each
    /// playlist is committed with d4 inside the loop, and a single session commit in finally covers
    /// all of them.
    /// </summary>
    private void SyncItunesPlaylists()
    {
        if (this.destinationDevice.q() is DeviceSession)
        {
            ((DeviceSession)this.destinationDevice.q()).a();
        }
        try
        {
            foreach (Playlist2 itunesList in this.itunesPlaylists)
            {
                DevicePlaylist2 playlist = MediaPathHelper.FindChildByName(itunesList.method_0(), this.destinationDevice);
                if (playlist == null)
                {
                    if (this.destinationDevice.c().x() != MobilePlatformID.iOS && this.destinationDevice.c().x() != MobilePlatformID.iPod)
                    {
                        playlist = ((DeviceLibrary)this.destinationDevice.n()).p().Add(itunesList.method_0());
                    }
                    else
                    {
                        playlist = ((DeviceLibrary)this.destinationDevice.q()).p().Add(itunesList.method_0());
                    }
                }
                object obj = null;
                foreach (TGPlaylistItem tgplaylistItem in itunesList.method_18())
                {
                    // TryGetValue resets obj to null on a miss, so a value from the previous entry
                    // never carries over.
                    this.idMap.TryGetValue(tgplaylistItem.Id, out obj);
                    if (obj != null)
                    {
                        bool flag = false;
                        IEnumerator enumerator3 = ((IEnumerable)playlist.g()).GetEnumerator();
                        try
                        {
                            while (enumerator3.MoveNext())
                            {
                                if (((object)((PlaylistEntry)enumerator3.Current).s()).Equals(obj))
                                {
                                    flag = true;
                                    break;
                                }
                            }
                        }
                        finally
                        {
                            IDisposable disposable = enumerator3 as IDisposable;
                            if (disposable != null)
                            {
                                disposable.Dispose();
                            }
                        }
                        if (!flag)
                        {
                            playlist.g().Add(obj);
                        }
                    }
                }
                ((AsyncPlaylistHost)playlist).d4((CommitOptions)null, null);
            }
        }
        finally
        {
            if (this.destinationDevice.q() is DeviceSession)
            {
                DeviceSessionHelper.a((DeviceSession)this.destinationDevice.q(), null, null);
            }
        }
    }

    private void SyncItunesLibraryExport()
    {
    }

    /// <summary>
    /// Runs once at the end of every path. Modes const_1 and const_5 reach the default case and do
    /// no playlist work.
    /// </summary>
    private void SyncPlaylists()
    {
        switch (this.exportMode)
        {
            case ExportMode.const_0:
                this.SyncDeviceExport();
                return;
            case ExportMode.const_2:
                this.SyncItemsToPlaylist();
                return;
            case ExportMode.const_3:
                this.SyncSourcePlaylist();
                return;
            case ExportMode.const_4:
                this.SyncItunesLibraryExport();
                return;
            case ExportMode.const_6:
                this.SyncItunesTracksToPlaylist();
                return;
            case ExportMode.const_7:
                this.SyncItunesPlaylistSelection();
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// A non-empty itunesPlaylists list takes precedence; the single itunesPlaylist is used only
    /// when the list is null or empty.
    /// </summary>
    private void SyncItunesPlaylistSelection()
    {
        if (this.itunesPlaylists != null && this.itunesPlaylists.Count > 0)
        {
            this.SyncItunesPlaylists();
            return;
        }
        if (this.itunesPlaylist != null)
        {
            this.SyncItunesPlaylist();
        }
    }

    /// <summary>
    /// Groups playlistMappings by playlist name on the iOS library, caching each found or created
    /// playlist in a dictionary so a name is resolved once. For example, ("Road", A) then ("Road",
    /// B) searches for "Road" once, and B comes from the cache. When sourcePlaylist is null nothing
    /// is resolved and every mapping is skipped. The session commit reports through
    /// OnPlaylistSynced.
    /// </summary>
    private void SyncMappedPlaylists()
    {
        Dictionary<string, DevicePlaylist2> dictionary = new Dictionary<string, DevicePlaylist2>();
        foreach (ExportToDeviceTask.ItemMapping mapping in this.playlistMappings)
        {
            DevicePlaylist2 playlist = null;
            if (!dictionary.ContainsKey(mapping.Key))
            {
                if (this.sourcePlaylist != null)
                {
                    IEnumerator enumerator = ((IEnumerable)((DeviceLibrary)this.destinationDevice.q()).p()).GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            DevicePlaylist2 existing = (DevicePlaylist2)enumerator.Current;
                            if (((NamedItem)existing).d1() == mapping.Key)
                            {
                                playlist = existing;
                                dictionary.Add(mapping.Key, playlist);
                                break;
                            }
                        }
                    }
                    finally
                    {
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                    if (playlist == null)
                    {
                        playlist = ((DeviceLibrary)this.destinationDevice.q()).p().Add(mapping.Key);
                        dictionary.Add(mapping.Key, playlist);
                    }
                }
            }
            else
            {
                dictionary.TryGetValue(mapping.Key, out playlist);
            }
            if (playlist != null)
            {
                playlist.g().Add(mapping.Value);
            }
        }
        // The session is opened only after the entries have been added; it wraps just the d4
        // commits.
        if (this.destinationDevice.q() is DeviceSession)
        {
            ((DeviceSession)this.destinationDevice.q()).a();
        }
        try
        {
            foreach (DevicePlaylist2 playlist2 in dictionary.Values)
            {
                ((AsyncPlaylistHost)playlist2).d4((CommitOptions)null, null);
            }
        }
        finally
        {
            if (this.destinationDevice.q() is DeviceSession)
            {
                DeviceSessionHelper.a((DeviceSession)this.destinationDevice.q(), new TaskCompletedHandler(this.OnPlaylistSynced), null);
            }
        }
    }

    /// <summary>
    /// Sets Finished, which unregisters the removal handler and raises the finish events with
    /// Backup0.
    /// </summary>
    public void OnPlaylistSynced(object sender, TaskEventArgs3 e)
    {
        this.SetStatus(ExportStatusType.Finished);
    }

    /// <summary>
    /// Recreates each playlist in playlists on the iOS library with a fresh Add, without looking
    /// for an existing one of the same name. Only entries whose s() has a device item in objectMap
    /// are included.
    /// </summary>
    private void SyncPlaylistCollection()
    {
        if (this.destinationDevice.q() is DeviceSession)
        {
            ((DeviceSession)this.destinationDevice.q()).a();
        }
        List<DevicePlaylist2> list = new List<DevicePlaylist2>();
        foreach (DevicePlaylist2 source in (IEnumerable)this.playlists)
        {
            DevicePlaylist2 playlist = ((DeviceLibrary)this.destinationDevice.q()).p().Add(((NamedItem)source).d1());
            foreach (PlaylistEntry entry in (IEnumerable)source.g())
            {
                object item;
                if (this.objectMap.TryGetValue(entry.s(), out item))
                {
                    playlist.g().Add(item);
                }
            }
            list.Add(playlist);
        }
        try
        {
            foreach (DevicePlaylist2 playlist2 in list)
            {
                ((AsyncPlaylistHost)playlist2).d4((CommitOptions)null, null);
            }
        }
        finally
        {
            if (this.destinationDevice.q() is DeviceSession)
            {
                DeviceSessionHelper.a((DeviceSession)this.destinationDevice.q(), null, null);
            }
        }
    }

    /// <summary>
    /// exportStatus is set before stopping anything so the copy loops see Cancel between items. It
    /// then stops the current task, any conversion and any pending commit, and raises the Cancel
    /// notifications through SetStatus.
    /// </summary>
    private void CancelExport()
    {
        this.SetResultStage(BackupStage.Backup2);
        this.exportStatus = ExportStatusType.Cancel;
        if (this.currentTask != null)
        {
            this.currentTask.n();
        }
        if (this.conversionTaskItem != null)
        {
            ((TaskControl)this.conversionTaskItem).f();
        }
        if (this.commitTask != null)
        {
            this.commitTask.n();
        }
        this.SetStatus(ExportStatusType.Cancel);
    }

    /// <summary>
    /// exportFinishedEvent is raised first with null args, then exportFinished with the stage
    /// wrapped in EnumEventArgs.
    /// </summary>
    private void RaiseExportFinished(BackupStage stage)
    {
        Trace.WriteLine("ExportToDeviceTask SyncFinishedNotify ExportFinishedCallBack");
        if (this.exportFinishedEvent != null)
        {
            this.exportFinishedEvent(this, null);
        }
        Trace.WriteLine("ExportToDeviceTask SyncFinishedNotify ExportFinished");
        if (this.exportFinished != null)
        {
            this.exportFinished(this, new EnumEventArgs(stage));
        }
    }

    /// <summary>
    /// Reports (processedCount, totalStepCount). An exception from a handler is traced and
    /// swallowed; with several subscribers, handlers after the one that threw are not called.
    /// </summary>
    private void RaiseProgress()
    {
        if (this.progressChanged != null)
        {
            try
            {
                this.progressChanged(this.processedCount, this.totalStepCount);
            }
            catch (Exception)
            {
                Trace.WriteLine(string.Format("ExportProgressEvent except: curExportTotalCount = {0},exportMediatotalCount = {1}", this.processedCount, this.totalStepCount));
            }
        }
    }

    /// <summary>
    /// Returns true when the destination's accepted list, checked with AppUtil.ContainsIgnoreCase
    /// against the item's bo() value, does not include it. On Android, audio is checked against n()
    /// and video against o(), and any other media type gives false. iOS and iPod use q(). Any other
    /// platform gives false.
    /// </summary>
    public bool NeedsCopy(MediaItem2 item)
    {
        bool result = false;
        switch (this.destinationDevice.c().x())
        {
            case MobilePlatformID.Android:
                if (((MediaInfo)item).bv() == MediaType.Audio)
                {
                    result = !AppUtil.ContainsIgnoreCase(((DeviceMediaSource)this.destinationDevice.n()).b(), ((MediaFile2)item).bo());
                }
                else if (((MediaInfo)item).bv() == MediaType.Video)
                {
                    result = !AppUtil.ContainsIgnoreCase(((DeviceMediaSource)this.destinationDevice.o()).b(), ((MediaFile2)item).bo());
                }
                break;
            case MobilePlatformID.iOS:
            case MobilePlatformID.iPod:
                result = !AppUtil.ContainsIgnoreCase(((DeviceMediaSource)this.destinationDevice.q()).b(), ((MediaFile2)item).bo());
                break;
        }
        return result;
    }

    /// <summary>
    /// Adds the handler without a lock: it combines against a snapshot and publishes with
    /// CompareExchange. If another thread changed the field in between, the returned value differs
    /// from the snapshot and the loop retries with the newer list.
    /// </summary>
    public void AddStatusChangedHandler(ExportStatusChangedHandler handler)
    {
        ExportStatusChangedHandler current = this.statusChanged;
        ExportStatusChangedHandler previous;
        do
        {
            previous = current;
            ExportStatusChangedHandler value = (ExportStatusChangedHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<ExportStatusChangedHandler>(ref this.statusChanged, value, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Same compare-and-retry loop, using Delegate.Remove.
    /// </summary>
    public void RemoveStatusChangedHandler(ExportStatusChangedHandler handler)
    {
        ExportStatusChangedHandler current = this.statusChanged;
        ExportStatusChangedHandler previous;
        do
        {
            previous = current;
            ExportStatusChangedHandler value = (ExportStatusChangedHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<ExportStatusChangedHandler>(ref this.statusChanged, value, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Subscribers receive the final BackupStage through EnumEventArgs from RaiseExportFinished.
    /// </summary>
    public void AddExportFinishedHandler(StatusEventHandler handler)
    {
        StatusEventHandler current = this.exportFinished;
        StatusEventHandler previous;
        do
        {
            previous = current;
            StatusEventHandler value = (StatusEventHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<StatusEventHandler>(ref this.exportFinished, value, previous);
        }
        while (current != previous);
    }

    public void RemoveExportFinishedHandler(StatusEventHandler handler)
    {
        StatusEventHandler current = this.exportFinished;
        StatusEventHandler previous;
        do
        {
            previous = current;
            StatusEventHandler value = (StatusEventHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<StatusEventHandler>(ref this.exportFinished, value, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Subscribers are raised just before the exportFinished handlers, with null event args.
    /// </summary>
    public void AddExportFinishedEventHandler(EventHandler handler)
    {
        EventHandler current = this.exportFinishedEvent;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler value = (EventHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<EventHandler>(ref this.exportFinishedEvent, value, previous);
        }
        while (current != previous);
    }

    public void RemoveExportFinishedEventHandler(EventHandler handler)
    {
        EventHandler current = this.exportFinishedEvent;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler value = (EventHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<EventHandler>(ref this.exportFinishedEvent, value, previous);
        }
        while (current != previous);
    }

    ExportStatusType IExportTask.imethod_6()
    {
        return this.exportStatus;
    }

    /// <summary>
    /// Stores the status, notifies statusChanged, and on terminal states unregisters the removal
    /// handler and raises the finish events. Cancel reports Backup2 and Faild reports Backup1, both
    /// through the stored result stage; Finished passes Backup0 directly without storing it. Wait
    /// and Exporting only notify. Each terminal call raises the finish events again.
    /// </summary>
    public void SetStatus(ExportStatusType status)
    {
        this.exportStatus = status;
        if (this.statusChanged != null)
        {
            this.statusChanged(status);
        }
        Trace.WriteLine("ExportToDeviceTask ExportStatusType:" + status.ToString());
        switch (this.exportStatus)
        {
            case ExportStatusType.Cancel:
                this.UnregisterDeviceHandler();
                this.SetResultStage(BackupStage.Backup2);
                this.RaiseExportFinished(this.GetResultStage());
                return;
            default:
                return;
            case ExportStatusType.Faild:
                this.UnregisterDeviceHandler();
                this.SetResultStage(BackupStage.Backup1);
                this.RaiseExportFinished(this.GetResultStage());
                return;
            case ExportStatusType.Finished:
                this.UnregisterDeviceHandler();
                this.RaiseExportFinished(BackupStage.Backup0);
                return;
        }
    }

    /// <summary>
    /// Always High for this task.
    /// </summary>
    Priority IExportTask.imethod_0()
    {
        return Priority.High;
    }

    /// <summary>
    /// Fixed at construction from the list size.
    /// </summary>
    int IExportTask.imethod_1()
    {
        return this.totalStepCount;
    }

    /// <summary>
    /// processedCount is raised together with either successCount or failedCount at every increment
    /// in this file.
    /// </summary>
    int IExportTask.imethod_2()
    {
        return this.processedCount;
    }

    int IExportTask.imethod_3()
    {
        return this.successCount;
    }

    public void AddProgressChangedHandler(ProgressChangedHandler handler)
    {
        ProgressChangedHandler current = this.progressChanged;
        ProgressChangedHandler previous;
        do
        {
            previous = current;
            ProgressChangedHandler value = (ProgressChangedHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<ProgressChangedHandler>(ref this.progressChanged, value, previous);
        }
        while (current != previous);
    }

    public void RemoveProgressChangedHandler(ProgressChangedHandler handler)
    {
        ProgressChangedHandler current = this.progressChanged;
        ProgressChangedHandler previous;
        do
        {
            previous = current;
            ProgressChangedHandler value = (ProgressChangedHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<ProgressChangedHandler>(ref this.progressChanged, value, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Subscribes to taskCompleted, which OnPrepared raises once Prepare has run.
    /// </summary>
    void IExportTask.imethod_19(EventHandler handler)
    {
        EventHandler current = this.taskCompleted;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler value = (EventHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<EventHandler>(ref this.taskCompleted, value, previous);
        }
        while (current != previous);
    }

    void IExportTask.RemovePreparedHandler(EventHandler handler)
    {
        EventHandler current = this.taskCompleted;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler value = (EventHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<EventHandler>(ref this.taskCompleted, value, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Same steps as CancelExport: set the field first, stop the running work, then raise Cancel
    /// through SetStatus.
    /// </summary>
    void IExportTask.AbortExport()
    {
        this.SetResultStage(BackupStage.Backup2);
        this.exportStatus = ExportStatusType.Cancel;
        if (this.currentTask != null)
        {
            this.currentTask.n();
        }
        if (this.conversionTaskItem != null)
        {
            ((TaskControl)this.conversionTaskItem).f();
        }
        if (this.commitTask != null)
        {
            this.commitTask.n();
        }
        this.SetStatus(ExportStatusType.Cancel);
    }

    string IExportTask.imethod_5()
    {
        return this.currentItemName;
    }

    Device3 IExportTask.imethod_8()
    {
        return this.destinationDevice;
    }

    int IExportTask.imethod_4()
    {
        return this.failedCount;
    }

    BackupStage IExportTask.imethod_9()
    {
        return this.resultStage;
    }

    void IExportTask.imethod_10(BackupStage stage)
    {
        this.resultStage = stage;
    }

    private bool prepared = true;

    /// <summary>
    /// 52428800 bytes, which is 50 × 1024 × 1024. The iOS loops stop, and the commit handlers end
    /// as Faild, when freeSpace.GetEndTime() drops below it.
    /// </summary>
    private const long MinFreeSpace = 52428800L;

    /// <summary>
    /// 1048576 bytes, which is 1024 × 1024, added to each file's size when reserving budget on the
    /// iOS paths.
    /// </summary>
    private const long ReservedBytes = 1048576L;

    /// <summary>
    /// The same folder that BeginExport creates; the Prepare*Target methods also create it before
    /// any pull to disk.
    /// </summary>
    private string tempFolder = MediaExtensions.smethod_17();

    /// <summary>
    /// Null when one of the iTunes constructors was used; code reaching it on those paths checks
    /// for null first.
    /// </summary>
    private Device3 sourceDevice;

    private Device3 destinationDevice;

    /// <summary>
    /// Set only by the const_3 constructor; its name labels playlistMappings entries and the device
    /// playlist built in SyncSourcePlaylist.
    /// </summary>
    private DevicePlaylist2 sourcePlaylist;

    private DevicePlaylist2 targetPlaylist;

    private ExportMode exportMode;

    /// <summary>
    /// The Android job removes from the front of this list; the iOS job indexes it with
    /// currentIndex and leaves it whole.
    /// </summary>
    private List<MediaItem2> pendingExports;

    private List<ItunesTrack> itunesTracks;

    /// <summary>
    /// None means AddTrackToIos derives the category from each track.
    /// </summary>
    private MediaCategoryType mediaCategory;

    /// <summary>
    /// Reused for each connect or copy; the Android paths read o() from it right after starting a
    /// copy.
    /// </summary>
    private BackgroundTask2 connectOperation;

    /// <summary>
    /// The read, or the Start task, that CancelExport stops with n().
    /// </summary>
    private BackgroundTask2 currentTask;

    /// <summary>
    /// Read between items by the loops; written directly by the cancel paths and through SetStatus.
    /// </summary>
    private ExportStatusType exportStatus;

    private PlaylistCollection playlists;

    private Playlist2 itunesPlaylist;

    private List<Playlist2> itunesPlaylists;

    private int successCount;

    private int processedCount;

    private int totalStepCount;

    private int failedCount;

    /// <summary>
    /// Filled by ConvertForDeviceAndWait; cancelling calls f() on it so a running conversion stops.
    /// </summary>
    private ConversionTaskItem conversionTaskItem;

    /// <summary>
    /// Reported through imethod_5 as the name of the item in progress.
    /// </summary>
    private string currentItemName;

    /// <summary>
    /// Resume position for the iOS loops across session commits; advanced for every item tried.
    /// </summary>
    private int currentIndex;

    /// <summary>
    /// The pending session commit; cancelling, or running out of quota, calls n() on it.
    /// </summary>
    private BackgroundTask2 commitTask;

    /// <summary>
    /// Maps a source item's identity, or an ItunesTrack object, to its device item; the first
    /// mapping for a key is kept.
    /// </summary>
    private Dictionary<object, object> objectMap = new Dictionary<object, object>();

    /// <summary>
    /// iTunes track id to device item, read by SyncItunesPlaylists to resolve playlist entries.
    /// </summary>
    private Dictionary<int, object> idMap = new Dictionary<int, object>();

    private List<ExportToDeviceTask.ItemMapping> playlistMappings = new List<ExportToDeviceTask.ItemMapping>();

    private List<string> exportedNames = new List<string>();

    private ExportStatusChangedHandler statusChanged;

    private StatusEventHandler exportFinished;

    private EventHandler exportFinishedEvent;

    private ProgressChangedHandler progressChanged;

    private EventHandler taskCompleted;

    private BackupStage resultStage;

    /// <summary>
    /// Loaded in Prepare, queried with method_1 by file size before each copy, and extended with
    /// each new device item.
    /// </summary>
    private DeviceTrackIndex trackIndex = new DeviceTrackIndex();

    /// <summary>
    /// Initialized in RunExport; method_5 chooses Android folders, and its end time serves as the
    /// byte budget that the iOS paths draw down.
    /// </summary>
    private SyncTimeRange freeSpace = new SyncTimeRange();

    /// <summary>
    /// Pairs a playlist name (Key) with a copied device item (Value) for SyncMappedPlaylists.
    /// </summary>
    private struct ItemMapping
    {
        public ItemMapping(string key, object value)
        {
            this.Key = key;
            this.Value = value;
        }

        public string Key;

        public object Value;
    }
}
