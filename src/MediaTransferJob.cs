using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ZALRELIN.Conversion;
using ZALRELIN.Device;
using ZALRELIN.UI.DataCollectUtil;
using ZALRELIN.UI.DeviceResources.MediaAndPlaylist;
using WUL.Localization;

public partial class MediaTransferJob
{
    /// <summary>
    /// The device that imports copy onto and whose library holds the item; every platform check
    /// against iOS or iPod on it chooses between the q() library path and the Android n()/o() path.
    /// </summary>
    private Device3 device;
    /// <summary>
    /// Set only by the device-to-device constructor; it supplies the folder layout in
    /// CopyMediaToAndroid and decides whether CopyFileToIos writes tags from an iOS source.
    /// </summary>
    private Device3 sourceDevice;
    /// <summary>
    /// Assigned only through TargetDevice; the export-to-device paths create their entries, folders
    /// and playlists on this device, so it must be set before those paths run.
    /// </summary>
    private Device3 targetDevice;
    /// <summary>
    /// Starts as the item to transfer, but the copy methods overwrite it with the newly created
    /// device entry, so after a copy starts it refers to the target entry.
    /// </summary>
    private MediaItem2 media;
    private MediaCategoryType mediaCategory;
    private DevicePlaylist2 playlist;
    /// <summary>
    /// The device task currently running; completion handlers clear it, and CancelTransfer and
    /// RequestDelete call n() on it while it is non-null.
    /// </summary>
    private BackgroundTask2 operation;
    /// <summary>
    /// For PC sources it is the file to copy, and for iTunes sources it is the track description.
    /// For device sources that convert, ExportToTempAndConvert replaces it with the temp export
    /// path.
    /// </summary>
    private string sourcePath;
    /// <summary>
    /// Taken from conversionTask.q() when a conversion is created, before the task starts.
    /// </summary>
    private string convertedPath;
    private bool convertOnTransfer;
    private TaskCompletedHandler transferCompleted;
    private TaskCompletedHandler finishedHandler;
    /// <summary>
    /// Last status passed to SetState; CurrentState exposes it and can overwrite it without
    /// notifying observers.
    /// </summary>
    private MediaItemStatus state;
    private TrackEntry playlistInfo;
    private bool isQuiet;
    /// <summary>
    /// Set when a conversion reports Failed, so that RequestDelete raises the deleted event
    /// directly instead of touching a device entry.
    /// </summary>
    private bool convertFailed;
    private PlaylistEntry pendingTask;
    /// <summary>
    /// Guards StartFix against starting a second lookup; OnFixCompleted clears it whatever the
    /// result.
    /// </summary>
    private bool isFixing;
    /// <summary>
    /// Snapshot of the track's tags taken by ApplyTrackInfo before it overwrites them;
    /// RefreshMetadata reapplies it.
    /// </summary>
    private TrackInfo previousInfo;
    private string pendingInfo;
    /// <summary>
    /// Prepended to every Android folder path, and compared against the internal storage root by
    /// StorageLocation.
    /// </summary>
    private string storagePrefix;
    private MediaFromType source;
    private ItunesTrack itunesTrack;
    private MediaTransferStage transferStage;
    /// <summary>
    /// When non-empty, entries created on the target device are added to the device playlist of
    /// this name, and iTunes exports are added to the library playlist of this name.
    /// </summary>
    private string playlistName;
    /// <summary>
    /// Selects the category library playlist that AddToItunes adds the track to.
    /// </summary>
    private MediaCategoryType exportCategory;
    /// <summary>
    /// Invoked at the end of the export paths; only the ExportToPC branch passes the real result,
    /// and the other callers pass null args.
    /// </summary>
    private TaskCompletedHandler exportCallback;
    private string exportFolder;
    /// <summary>
    /// Entry created on targetDevice by the export-to-device copies; OnTargetTransferCompleted
    /// checks its status and adds it to playlistName.
    /// </summary>
    private MediaItem2 exportedMedia;
    private MusicInfoLookupTask lookupTask;
    private ConversionTaskItem conversionTask;
    public NodeEventHandler FixCompleted;
    public ProgressEventHandler FixProgressChanged;
    public SelectionEventHandler SaveCompleted;
    private MediaItem2 previousMedia;
    private string note;
    private string tempExportPath;
    /// <summary>
    /// List rows that mirror this job; SetState, PlaylistInfo and IsQuiet push their values to each
    /// of them.
    /// </summary>
    private IList observers = new List<IListItem>();
    private EventHandlerList events = new EventHandlerList();
    /// <summary>
    /// Key under which AddCompletedHandler stores the handlers that RaiseDeleted invokes.
    /// </summary>
    private readonly object deletedEventKey = new object();

    /// <summary>
    /// Wraps an item that is already on the device. It does not assign source and does not call
    /// ResolveTransferMode; it sets status const_22 directly.
    /// </summary>
    public MediaTransferJob(Device3 device, MediaItem2 item, MediaCategoryType category, DevicePlaylist2 targetPlaylist, bool quiet = false)
    {
        this.device = device;
        this.media = item;
        this.mediaCategory = category;
        this.isQuiet = quiet;
        this.playlist = targetPlaylist;
        this.SetState(MediaItemStatus.const_22, string.Empty, null);
    }

    /// <summary>
    /// Device-to-device transfer; because source is FromDevice, ResolveTransferMode chooses const_2
    /// when converting or when the item's format is flagged, and const_0 otherwise.
    /// </summary>
    public MediaTransferJob(Device3 device, Device3 otherDevice, MediaItem2 item, MediaCategoryType category, DevicePlaylist2 targetPlaylist, TaskCompletedHandler completed, bool convert = false)
    {
        this.device = device;
        this.sourceDevice = otherDevice;
        this.media = item;
        this.mediaCategory = category;
        this.convertOnTransfer = convert;
        this.transferCompleted = completed;
        this.playlist = targetPlaylist;
        this.source = MediaFromType.FromDevice;
        this.ResolveTransferMode();
    }

    /// <summary>
    /// The track description serves as the file path, both here and in StartTransfer.
    /// ResolveTransferMode has no FromiTunes case, so this constructor leaves the status unset.
    /// </summary>
    public MediaTransferJob(Device3 device, ItunesTrack track, MediaCategoryType category, DevicePlaylist2 targetPlaylist, TaskCompletedHandler completed, bool convert = false)
    {
        this.device = device;
        this.itunesTrack = track;
        this.sourcePath = track.GetDescription();
        this.mediaCategory = category;
        this.convertOnTransfer = convert;
        this.transferCompleted = completed;
        this.source = MediaFromType.FromiTunes;
        this.playlist = targetPlaylist;
        this.ResolveTransferMode();
    }

    /// <summary>
    /// PC file transfer; ResolveTransferMode sets const_1 when convert is true, otherwise const_0.
    /// </summary>
    public MediaTransferJob(Device3 device, string path, MediaCategoryType category, DevicePlaylist2 targetPlaylist, TaskCompletedHandler completed, bool convert = false)
    {
        this.device = device;
        this.sourcePath = path;
        this.mediaCategory = category;
        this.convertOnTransfer = convert;
        this.transferCompleted = completed;
        this.playlist = targetPlaylist;
        this.source = MediaFromType.FromPC;
        this.ResolveTransferMode();
    }

    /// <summary>
    /// Unlike the PC constructor above, this one does not assign source, so the waiting status
    /// ResolveTransferMode picks depends on the default value of source; it also keeps
    /// finishedHandler, which OnFinished calls.
    /// </summary>
    public MediaTransferJob(Device3 device, string path, MediaCategoryType category, DevicePlaylist2 targetPlaylist, TaskCompletedHandler completed, TaskCompletedHandler finished, bool convert = false)
    {
        this.device = device;
        this.sourcePath = path;
        this.mediaCategory = category;
        this.convertOnTransfer = convert;
        this.transferCompleted = completed;
        this.finishedHandler = finished;
        this.playlist = targetPlaylist;
        this.ResolveTransferMode();
    }

    /// <summary>
    /// Adds the item's identity b() to the playlist's entry list only if no entry already equals
    /// it, so repeated calls do not add duplicates; the playlist is committed with d4 even when
    /// nothing was added.
    /// </summary>
    private void AddToPlaylist(MediaItem2 item, DevicePlaylist2 targetPlaylist)
    {
        bool flag = false;
        if (targetPlaylist == null)
        {
            // A null playlist returns before the commit, so nothing is saved.
            return;
        }
        foreach (PlaylistEntry entry in targetPlaylist.g())
        {
            if (entry.s().Equals(((IItemIdentity)item).b()))
            {
                flag = true;
                break;
            }
        }
        if (!flag)
        {
            targetPlaylist.g().Add(((IItemIdentity)item).b());
        }
        ((AsyncPlaylistHost)targetPlaylist).d4((CommitOptions)null, null);
    }

    /// <summary>
    /// Dispatches on source and the convert flag. The completed parameter reaches only the
    /// conversion paths, while the plain copy paths report through the transferCompleted delegate
    /// given to the constructor.
    /// </summary>
    public void StartTransfer(TaskCompletedHandler completed)
    {
        MediaFromType mediaFromType = this.source;
        if (mediaFromType == MediaFromType.FromPC)
        {
            if (this.convertOnTransfer)
            {
                this.ConvertAndTransfer(this.sourcePath, completed);
            }
            else
            {
                this.TransferFile(this.sourcePath);
            }
        }
        else if (mediaFromType == MediaFromType.FromiTunes)
        {
            if (this.convertOnTransfer)
            {
                this.ConvertAndTransfer(this.itunesTrack.GetDescription(), completed);
            }
            else
            {
                this.TransferFile(this.itunesTrack.GetDescription());
            }
        }
        else if (mediaFromType == MediaFromType.FromDevice)
        {
            if (this.convertOnTransfer)
            {
                // Device media that must be converted is first exported to a temp file;
                // OnExportDeviceCompleted then starts the conversion.
                this.ExportToTempAndConvert();
            }
            else
            {
                this.TransferDeviceMedia(this.media);
            }
        }
        // Runs for every source value, including values that none of the branches above handle and
        // that start no task.
        this.SetState(MediaItemStatus.const_5, MediaConstants.WaitingText, null);
    }

    /// <summary>
    /// Re-resolves the waiting status and stores the prefix before starting, because the Android
    /// copy paths read storagePrefix while they build target folders.
    /// </summary>
    public void StartTransferFromPath(TaskCompletedHandler completed, string prefix)
    {
        this.ResolveTransferMode();
        this.storagePrefix = prefix;
        this.StartTransfer(completed);
    }

    /// <summary>
    /// The prefix is stored before delegating, so whatever runs next sees it.
    /// </summary>
    public void PrepareTransfer(TaskCompletedHandler completed, MediaFromType mediaFromType, MediaCategoryType category, string path, string prefix)
    {
        this.storagePrefix = prefix;
        this.method_3(completed, mediaFromType, category, path);
    }

    /// <summary>
    /// Passes useFolder false, so the export goes to TempExportPath rather than into folder, which
    /// is only kept in exportFolder; TempExportPath must therefore be set before this call.
    /// </summary>
    public void BeginExport(TaskCompletedHandler completed, MediaFromType mediaFromType, string folder)
    {
        this.exportFolder = folder;
        this.source = mediaFromType;
        this.exportCallback = completed;
        this.SetState(MediaItemStatus.const_6, MediaConstants.UploadingText, null);
        this.ExportToFile(folder, false);
    }

    /// <summary>
    /// Only FromPC and FromDevice set a status; any other source leaves the current status
    /// unchanged.
    /// </summary>
    public void ResolveTransferMode()
    {
        switch (this.source)
        {
            case MediaFromType.FromPC:
                if (this.convertOnTransfer)
                {
                    this.SetState(MediaItemStatus.const_1, MediaConstants.WaitingText, null);
                }
                else
                {
                    this.SetState(MediaItemStatus.const_0, MediaConstants.WaitingText, null);
                }
                break;
            case MediaFromType.FromDevice:
                // Device media that IsUnsupportedFormat flags is shown as needing conversion even when
                // convertOnTransfer is false.
                if (this.convertOnTransfer || MediaExtensions.IsUnsupportedFormat(this.media))
                {
                    this.SetState(MediaItemStatus.const_2, MediaConstants.WaitingText, null);
                    return;
                }
                this.SetState(MediaItemStatus.const_0, MediaConstants.WaitingText, null);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Starts the first export stage. With useFolder true, the file is named from the item's title
    /// made safe with '_' plus the extension of bn(), and an existing file of that name is replaced
    /// by the result of smethod_11(path, 1). The path also goes in as the task state, which
    /// OnExportCompleted reads back with a8().
    /// </summary>
    private void ExportToFile(string folder, bool useFolder = true)
    {
        this.transferStage = MediaTransferStage.Sort1;
        string path = this.TempExportPath;
        if (useFolder)
        {
            path = Path.Combine(folder, DpiScaler.GetSafeFileName(((NamedItem)this.media).d1() + Path.GetExtension(((MediaFile2)this.media).bn()), '_'));
            if (File.Exists(path))
            {
                path = MediaExtensions.smethod_11(path, 1);
            }
        }
        // A null task means nothing was started, and then no progress handler is attached.
        BackgroundTask2 exportOperation = ((MediaFile2)this.media).bt((ExportTarget2)new FileExportTarget(path), new TaskCompletedHandler(this.OnExportCompleted), path);
        if (exportOperation != null)
        {
            ((IProgressReporter)exportOperation).cm(new ProgressChangedEventHandler(this.OnExportProgressChanged));
        }
    }

    private void OnExportProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        this.SetState(MediaItemStatus.const_6, MediaConstants.UploadingText, e);
    }

    /// <summary>
    /// On failure the partly written file at the state path is deleted (any exception there is only
    /// traced) and status const_4 is set. On success the next step depends on source: ExportToPC
    /// finishes and calls back with the result, ExportToiTunes converts or registers the file, and
    /// ExportToDevice converts or copies to targetDevice.
    /// </summary>
    public void OnExportCompleted(object sender, TaskEventArgs3 result)
    {
        string text = ((ICancellable)result).a8() as string;
        if (result.e() != SyncResult.Success)
        {
            try
            {
                if (File.Exists(text))
                {
                    File.Delete(text);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("ExportMediaCompletedHandler exception: {0}", ex));
            }
            this.SetState(MediaItemStatus.const_4, MediaConstants.FailedText, null);
            return;
        }
        switch (this.source)
        {
            case MediaFromType.ExportToPC:
                this.SetState(MediaItemStatus.const_21, string.Empty, null);
                if (this.exportCallback != null)
                {
                    this.exportCallback(this, result);
                }
                break;
            case MediaFromType.ExportToiTunes:
                // Files that IsSupportedExtension accepts go through conversion first, and
                // OnConversionCompleted then calls AddToItunes with the converted path; other
                // files are registered as they are.
                if (MediaPathHelper.IsSupportedExtension(text))
                {
                    this.ConvertAndTransfer(text, null);
                    return;
                }
                this.AddToItunes(this.media, text);
                return;
            case MediaFromType.ExportToDevice:
                if (this.ConvertOnTransfer)
                {
                    this.ConvertAndTransfer(text, null);
                    return;
                }
                // The copy streams from the source item itself rather than from the exported file.
                this.TransferExportedMediaToTarget();
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Third stage of an export to a second device without conversion; iOS and iPod targets share
    /// one path, and every other platform uses the Android path.
    /// </summary>
    private void TransferExportedMediaToTarget()
    {
        this.transferStage = MediaTransferStage.Sort3;
        if (this.targetDevice.c().x() == MobilePlatformID.iOS || this.targetDevice.c().x() == MobilePlatformID.iPod)
        {
            this.CopyMediaToIosTarget(this.media);
            return;
        }
        this.CopyMediaToAndroidTarget(this.media);
    }

    /// <summary>
    /// Same split as above, but it copies the converted file from disk instead of streaming the
    /// source item.
    /// </summary>
    private void TransferFileToTarget(string path)
    {
        this.transferStage = MediaTransferStage.Sort3;
        if (this.targetDevice.c().x() == MobilePlatformID.iOS || this.targetDevice.c().x() == MobilePlatformID.iPod)
        {
            this.CopyFileToIosTarget(path);
            return;
        }
        this.CopyFileToAndroidTarget(path);
    }

    /// <summary>
    /// If the target library reports ConnectionState.const_0, f() is started and b(60000) is called
    /// on the returned task before the entry is added. The entry is named from the source title
    /// plus the converted file's extension, takes the source item's category, and is added to
    /// playlistName only when the copy completes.
    /// </summary>
    private void CopyFileToIosTarget(string path)
    {
        FilePathSource fileSource = new FilePathSource(path);
        if (((DeviceCapabilities)this.targetDevice.q()).cu() == ConnectionState.const_0)
        {
            ((DeviceCapabilities)this.targetDevice.q()).f((TaskCompletedHandler)null, null).b(60000);
        }
        this.exportedMedia = this.targetDevice.q().n().Add(((NamedItem)this.media).d1() + Path.GetExtension(path), ((IMediaCategory)this.media).bl());
        if (this.exportedMedia != null)
        {
            this.operation = ((MediaFile2)this.exportedMedia).bu((ContentSource)fileSource, new TaskCompletedHandler(this.OnTargetTransferCompleted), fileSource);
            if (this.operation != null)
            {
                ((IProgressReporter)this.operation).cm(new ProgressChangedEventHandler(this.OnTransferProgressChanged));
            }
        }
    }

    /// <summary>
    /// Finds the library playlist named playlistName, or creates it and adds it to the library. On
    /// iOS it then looks for a device playlist of the same name, and when that playlist's f() is
    /// true, copies its d() and e() values onto the new library playlist. The track is added only
    /// if the playlist does not already contain it.
    /// </summary>
    private void AddToItunesPlaylist(int trackId)
    {
        if (string.IsNullOrEmpty(this.playlistName))
        {
            return;
        }
        Playlist2 libraryPlaylist = null;
        // The name is compared with ==, so the match is case-sensitive.
        foreach (Playlist2 existing in LibraryService.smethod_1().ListAll())
        {
            if (existing.method_0() == this.playlistName)
            {
                libraryPlaylist = existing;
                break;
            }
        }
        if (libraryPlaylist == null)
        {
            libraryPlaylist = new Playlist2();
            libraryPlaylist.method_1(this.playlistName);
            LibraryService.AddPlaylistToLibrary(libraryPlaylist);
            DevicePlaylist2 devicePlaylist = null;
            if (this.device.c().x() == MobilePlatformID.iOS)
            {
                foreach (DevicePlaylist2 candidate in ((DeviceLibrary)this.device.q()).p())
                {
                    if (((NamedItem)candidate).d1() == libraryPlaylist.method_0())
                    {
                        devicePlaylist = candidate;
                        break;
                    }
                }
            }
            if (devicePlaylist != null && devicePlaylist.f())
            {
                libraryPlaylist.method_21(devicePlaylist.d());
                libraryPlaylist.method_23(devicePlaylist.e());
            }
        }
        if (libraryPlaylist != null && !libraryPlaylist.ContainsTrack(trackId))
        {
            LibraryService.AddPlaylistTrack(libraryPlaylist, trackId);
        }
    }

    /// <summary>
    /// Maps a category to one of the library's fixed playlists. Categories without a case, such as
    /// None, keep the GetCurrent playlist; for example, Movie gives GetSelected and TVShow gives
    /// GetQuaternary.
    /// </summary>
    private Playlist2 GetLibraryPlaylist(MediaCategoryType category)
    {
        Playlist2 libraryPlaylist = LibraryService.smethod_1().GetCurrent();
        switch (category)
        {
            case MediaCategoryType.MusicVideo:
                libraryPlaylist = LibraryService.smethod_1().GetOctonary();
                break;
            case MediaCategoryType.Music:
                libraryPlaylist = LibraryService.smethod_1().GetCurrent();
                break;
            case MediaCategoryType.Movie:
                libraryPlaylist = LibraryService.smethod_1().GetSelected();
                break;
            case MediaCategoryType.TVShow:
                libraryPlaylist = LibraryService.smethod_1().GetQuaternary();
                break;
            case MediaCategoryType.Podcast:
                libraryPlaylist = LibraryService.smethod_1().GetSeptenary();
                break;
            case MediaCategoryType.Audiobook:
                libraryPlaylist = LibraryService.smethod_1().GetSenary();
                break;
            case MediaCategoryType.HomeVideo:
                libraryPlaylist = LibraryService.smethod_1().GetDefault();
                break;
            case MediaCategoryType.iTunesU:
                libraryPlaylist = LibraryService.smethod_1().GetPrimary();
                break;
            case MediaCategoryType.VideoPodcast:
                libraryPlaylist = LibraryService.smethod_1().GetQuinary();
                break;
        }
        return libraryPlaylist;
    }

    /// <summary>
    /// The file path is resolved to a library track. The track is added to its category playlist
    /// and then to playlistName, and the status becomes const_21. If no track is found, the status
    /// becomes const_10. In both cases exportCallback is called with null args.
    /// </summary>
    private void AddToItunes(MediaItem2 item, string path)
    {
        ItunesTrack track = this.FindItunesEntry(item, path);
        if (track != null)
        {
            Playlist2 libraryPlaylist = this.GetLibraryPlaylist(this.exportCategory);
            LibraryService.AddPlaylistTrack(libraryPlaylist, track.GetId());
            this.AddToItunesPlaylist(track.GetId());
            this.SetState(MediaItemStatus.const_21, string.Empty, null);
        }
        else
        {
            this.SetState(MediaItemStatus.const_10, MediaConstants.FailedText, null);
        }
        if (this.exportCallback != null)
        {
            this.exportCallback(this, null);
        }
    }

    /// <summary>
    /// iOS and iPod items are looked up as DeviceTrack; the as cast passes null for an item of any
    /// other type.
    /// </summary>
    public ItunesTrack FindItunesEntry(MediaItem2 item, string path)
    {
        if (this.device.c().x() == MobilePlatformID.iOS || this.device.c().x() == MobilePlatformID.iPod)
        {
            return LibraryService.smethod_13((object)item as DeviceTrack, path);
        }
        return LibraryService.FindCopiedTrack(item, path);
    }

    /// <summary>
    /// Copies a device item onto an Android target. The folder is storagePrefix plus the layout
    /// smethod_1 gives for the target. The extension is matched case-insensitively as a substring
    /// of string_0 or string_1, so "mp3" matches when "MP3" appears anywhere in the uppercased
    /// list. An extension found in neither list starts nothing and raises no callback.
    /// </summary>
    private void CopyMediaToAndroidTarget(MediaItem2 item)
    {
        string folder = this.storagePrefix + MediaPathHelper.smethod_1(item, this.targetDevice);
        string text = ((MediaFile2)item).bo();
        if (MediaExtensions.string_0.ToUpper().Contains(text.ToUpper()))
        {
            // The string_0 kind goes into the song collection n().n() under a unique path built
            // from the title made safe with spaces.
            string targetPath = MediaPathHelper.GetUniqueTargetPath(folder, DpiScaler.GetSafeFileName(((NamedItem)item).d1(), ' ') + "." + ((MediaFile2)item).bo(), this.targetDevice);
            DeviceSong song = this.targetDevice.n().n().Add(targetPath);
            this.exportedMedia = song;
            if (song != null)
            {
                MediaStreamSource2 streamSource = new MediaStreamSource2((MediaFile2)item, false);
                this.operation = ((MediaFile2)song).bu((ContentSource)streamSource, new TaskCompletedHandler(this.OnTargetTransferCompleted), null);
                if (this.operation != null)
                {
                    ((IProgressReporter)this.operation).cm(new ProgressChangedEventHandler(this.OnTransferProgressChanged));
                    return;
                }
            }
        }
        else if (MediaExtensions.string_1.ToUpper().Contains(text.ToUpper()))
        {
            // The string_1 kind goes into a folder of o().f(). The folder is looked up by path,
            // created if missing, and if creation returns null as well, the first existing folder
            // is used.
            DeviceFolder targetFolder = this.targetDevice.o().f().o(folder);
            if (targetFolder == null)
            {
                targetFolder = this.targetDevice.o().f().Add(folder, ContainerKind.Folder);
            }
            if (targetFolder == null && ((ICollection)this.targetDevice.o().f()).Count > 0)
            {
                targetFolder = this.targetDevice.o().f()[0];
            }
            string targetPath = MediaPathHelper.GetUniquePath(folder, DpiScaler.GetSafeFileName(((NamedItem)item).d1(), ' ') + "." + ((MediaFile2)item).bo(), this.targetDevice);
            DevicePlaylistItem2 entry = targetFolder.j().Add(targetPath);
            if (entry != null)
            {
                this.exportedMedia = entry;
                MediaStreamSource2 streamSource = new MediaStreamSource2((MediaFile2)item, false);
                this.operation = ((MediaFile2)entry).bu((ContentSource)streamSource, new TaskCompletedHandler(this.OnTargetTransferCompleted), null);
                if (this.operation != null)
                {
                    ((IProgressReporter)this.operation).cm(new ProgressChangedEventHandler(this.OnTransferProgressChanged));
                }
            }
        }
    }

    /// <summary>
    /// Same routing as CopyMediaToAndroidTarget, but it reads a file from disk. Path.GetExtension
    /// keeps the dot, so the target name is the safe title plus ".mp3", and the list check looks
    /// for ".MP3".
    /// </summary>
    private void CopyFileToAndroidTarget(string path)
    {
        string folder = this.storagePrefix + MediaPathHelper.smethod_1(this.media, this.targetDevice);
        string extension = Path.GetExtension(path);
        if (MediaExtensions.string_0.ToUpper().Contains(extension.ToUpper()))
        {
            string targetPath = MediaPathHelper.GetUniqueTargetPath(folder, DpiScaler.GetSafeFileName(((NamedItem)this.media).d1(), ' ') + extension, this.targetDevice);
            DeviceSong song = this.targetDevice.n().n().Add(targetPath);
            this.exportedMedia = song;
            if (song != null)
            {
                FileMediaSource fileSource = new FileMediaSource(path);
                this.operation = ((MediaFile2)song).bu((ContentSource)fileSource, new TaskCompletedHandler(this.OnTargetTransferCompleted), null);
                if (this.operation != null)
                {
                    ((IProgressReporter)this.operation).cm(new ProgressChangedEventHandler(this.OnTransferProgressChanged));
                    return;
                }
            }
        }
        else if (MediaExtensions.string_1.ToUpper().Contains(extension.ToUpper()))
        {
            DeviceFolder targetFolder = this.targetDevice.o().f().o(folder);
            if (targetFolder == null)
            {
                targetFolder = this.targetDevice.o().f().Add(folder, ContainerKind.Folder);
            }
            if (targetFolder == null && ((ICollection)this.targetDevice.o().f()).Count > 0)
            {
                targetFolder = this.targetDevice.o().f()[0];
            }
            string targetPath = MediaPathHelper.GetUniquePath(folder, DpiScaler.GetSafeFileName(((NamedItem)this.media).d1(), ' ') + extension, this.targetDevice);
            DevicePlaylistItem2 entry = targetFolder.j().Add(targetPath);
            if (entry != null)
            {
                this.exportedMedia = entry;
                FileMediaSource fileSource = new FileMediaSource(path);
                this.operation = ((MediaFile2)entry).bu((ContentSource)fileSource, new TaskCompletedHandler(this.OnTargetTransferCompleted), null);
                if (this.operation != null)
                {
                    ((IProgressReporter)this.operation).cm(new ProgressChangedEventHandler(this.OnTransferProgressChanged));
                }
            }
        }
    }

    /// <summary>
    /// Unlike the file variant, this adds the new entry to playlistName before the copy starts.
    /// OnTargetTransferCompleted adds it again on completion, which AddToPlaylist's duplicate check
    /// turns into a commit with no new entry.
    /// </summary>
    private void CopyMediaToIosTarget(MediaItem2 item)
    {
        MediaStreamSource2 streamSource = new MediaStreamSource2((MediaFile2)item, false);
        if (((DeviceCapabilities)this.targetDevice.q()).cu() == ConnectionState.const_0)
        {
            ((DeviceCapabilities)this.targetDevice.q()).f((TaskCompletedHandler)null, null).b(60000);
        }
        this.exportedMedia = this.targetDevice.q().n().Add(((NamedItem)item).d1() + "." + ((MediaFile2)item).bo(), ((IMediaCategory)item).bl());
        if (this.exportedMedia != null)
        {
            if (!string.IsNullOrEmpty(this.playlistName))
            {
                DevicePlaylist2 targetPlaylist = this.GetOrCreateTargetPlaylist(this.playlistName);
                this.AddToPlaylist(this.exportedMedia, targetPlaylist);
            }
            this.operation = ((MediaFile2)this.exportedMedia).bu((ContentSource)streamSource, new TaskCompletedHandler(this.OnTargetTransferCompleted), streamSource);
            if (this.operation != null)
            {
                ((IProgressReporter)this.operation).cm(new ProgressChangedEventHandler(this.OnTransferProgressChanged));
            }
        }
    }

    /// <summary>
    /// Success and Error both add the exported entry to playlistName and then set the status
    /// through HandleTransferResult. Stopped while the entry still reports Syncing returns at once,
    /// with no deleted event and no callback; otherwise Stopped raises the deleted event. In all
    /// cases that do not return early, exportCallback is called with null args.
    /// </summary>
    private void OnTargetTransferCompleted(object sender, TaskEventArgs3 result)
    {
        this.operation = null;
        switch (result.e())
        {
            case SyncResult.Success:
            case SyncResult.Error:
                if (!string.IsNullOrEmpty(this.playlistName))
                {
                    DevicePlaylist2 targetPlaylist = this.GetOrCreateTargetPlaylist(this.playlistName);
                    this.AddToPlaylist(this.exportedMedia, targetPlaylist);
                }
                this.HandleTransferResult(sender, result);
                break;
            case SyncResult.Stopped:
                if (this.exportedMedia != null && ((IDeviceTransfer)this.exportedMedia).i() == EntryStatus.Syncing)
                {
                    return;
                }
                this.RaiseDeleted();
                break;
        }
        if (this.exportCallback != null)
        {
            this.exportCallback(this, null);
        }
    }

    /// <summary>
    /// Returns null for an empty name. Otherwise it reuses a child of the target device with that
    /// name, or adds a playlist to the q() library on iOS and iPod and to the n() library
    /// elsewhere.
    /// </summary>
    private DevicePlaylist2 GetOrCreateTargetPlaylist(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        DevicePlaylist2 targetPlaylist = MediaPathHelper.FindChildByName(name, this.targetDevice);
        if (targetPlaylist == null)
        {
            if (this.targetDevice.c().x() == MobilePlatformID.iOS || this.targetDevice.c().x() == MobilePlatformID.iPod)
            {
                targetPlaylist = ((DeviceLibrary)this.targetDevice.q()).p().Add(name);
            }
            else
            {
                targetPlaylist = ((DeviceLibrary)this.targetDevice.n()).p().Add(name);
            }
        }
        return targetPlaylist;
    }

    /// <summary>
    /// Starts a tag lookup only when no fix is running and IsValidMediaItem rejects the current
    /// item; in every other case it returns null. Reading TempFolderPath here creates the per-item
    /// temp folder. Handlers are attached before w() starts the task. With deferStart, the task is
    /// returned unstarted and the caller must start it. isFixing is set in both cases.
    /// </summary>
    public BackgroundTask2 StartFix(bool deferStart = false)
    {
        if (!this.isFixing && !MediaFileChecks.IsValidMediaItem((DeviceTrack)(object)this.CurrentMedia))
        {
            this.SetState(MediaItemStatus.const_0, MediaConstants.WaitingText, null);
            this.lookupTask = new MusicInfoLookupTask((DeviceTrack)(object)this.media, this.TempFolderPath, deferStart);
            ((TaskControl)this.lookupTask).cm(new ProgressChangedEventHandler(this.OnFixProgressChanged));
            ((TaskControl)this.lookupTask).co(new TaskCompletedHandler(this.OnFixCompleted));
            if (!deferStart)
            {
                this.lookupTask.w();
            }
            this.isFixing = true;
            return this.lookupTask;
        }
        return null;
    }

    /// <summary>
    /// The edit opened with b() must be closed with c() before the d4 commit; editOpen records
    /// whether it is open so that the catch block can close it. A current item that is not a
    /// DeviceTrack returns with no status change and no SaveCompleted event. A null covers list
    /// throws inside the try and is reported as a failed save.
    /// </summary>
    public void SaveMetadata(TrackInfo info, List<Image> covers, bool keepEmbeddedCover = false)
    {
        bool editOpen = false;
        try
        {
            DeviceTrack track = (object)this.CurrentMedia as DeviceTrack;
            if (track == null)
            {
                return;
            }
            ((IDeviceTransfer)this.CurrentMedia).b();
            editOpen = true;
            this.ApplyTrackInfo(track, info);
            // When the caller asks to keep an embedded cover and ag() reports one, the supplied
            // covers are discarded so the existing artwork is not replaced.
            if (keepEmbeddedCover && ((ExtendedTags)track).ag())
            {
                covers = new List<Image>();
            }
            if (covers.Count > 0)
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // Only the first image is written, re-encoded as JPEG. The stream is rewound
                    // so that b0 reads it from the start.
                    covers[0].Save(memoryStream, ImageFormat.Jpeg);
                    memoryStream.Position = 0L;
                    ((IThumbnailSource)track).b0(FileMediaSource.a(memoryStream, (string)null), (TaskCompletedHandler)null, null);
                }
            }
            this.SetState(MediaItemStatus.const_20, ML.GetText("INF_FixSaving", "Saving ..."), null);
            ((IDeviceTransfer)this.CurrentMedia).c();
            editOpen = false;
            ((AsyncPlaylistHost)this.CurrentMedia).d4(new CommitOptions(this.OnMetadataSaved), null);
        }
        catch (Exception ex)
        {
            Trace.WriteLine(string.Format("SaveMetadata exception: {0}", ex));
            if (editOpen)
            {
                ((IDeviceTransfer)this.CurrentMedia).c();
            }
            this.SetState(MediaItemStatus.const_10, MediaConstants.FailedText, null);
            // A failed save is reported with SyncResult.Error, code -1, and the item id as the
            // record value.
            this.RaiseSaveCompleted(this, new TimedRecord(new TaskEventArgs3(null, SyncResult.Error, -1, ""), (long)((IItemIdentity)this.media).b()));
        }
    }

    /// <summary>
    /// After the commit, the cached thumbnail and the per-item temp folder are deleted, and each
    /// observer row whose imethod_0 returns this job and which is a MediaViewItem is asked to
    /// rebuild its thumbnail. Any exception in this cleanup is swallowed so that the status and the
    /// event still fire.
    /// </summary>
    private void OnMetadataSaved(object sender, TaskEventArgs3 result)
    {
        try
        {
            File.Delete(this.GetThumbnailCachePath());
            if (!string.IsNullOrEmpty(this.TempFolderPath))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(this.TempFolderPath);
                if (directoryInfo.Exists)
                {
                    directoryInfo.Delete(true);
                }
            }
            foreach (IListItem item in this.observers)
            {
                if ((object)item.imethod_0() == this)
                {
                    MediaViewItem viewItem = item as MediaViewItem;
                    if (viewItem != null)
                    {
                        viewItem.QueueThumbnailRebuild();
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        result.e();
        // Status const_13 is set whatever result reports; receivers of SaveCompleted read the
        // outcome from the record.
        this.SetState(MediaItemStatus.const_13, string.Empty, null);
        this.RaiseSaveCompleted(sender, new TimedRecord(result, (long)((IItemIdentity)this.media).b()));
    }

    private void OnFixProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        // Each lookup progress step is shown on the rows and forwarded with the item id, so
        // listeners can tell which item is being fixed.
        this.SetState(MediaItemStatus.const_17, ML.GetText("ID3InfoFixing", MediaConstants.FixingText), e);
        this.RaiseFixProgress(sender, new SizedProgressChangedEventArgs(e, (long)((IItemIdentity)this.media).b()));
    }

    private void OnFixCompleted(object sender, TaskEventArgs3 result)
    {
        // Only a successful lookup opens an edit and writes the found tags into the track in
        // memory; when RegistrationManager.smethod_1 returns false, it also consumes one
        // "FixMusic" count.
        if (result.e() == SyncResult.Success)
        {
            DeviceTrack track = (DeviceTrack)(object)this.CurrentMedia;
            ((IDeviceTransfer)track).b();
            this.ApplyTrackInfo(track, this.lookupTask.GetTrackInfo());
            if (!RegistrationManager.smethod_1())
            {
                RegistrationManager.ConsumeCount("FixMusic", 1);
            }
            this.SetState(MediaItemStatus.const_18, string.Empty, null);
        }
        else
        {
            this.SetState(MediaItemStatus.const_19, string.Empty, null);
        }
        // Cleared on both outcomes, so StartFix can be called again.
        this.isFixing = false;
        this.RaiseFixCompleted(sender, new SizedRecord(result, (long)((IItemIdentity)this.CurrentMedia).b()));
    }

    /// <summary>
    /// The current tags are snapshotted before being overwritten, which is what lets
    /// RefreshMetadata undo the change. Track number and year are parsed with ParseLeadingNumber,
    /// and the cover path is kept in PendingInfo rather than applied.
    /// </summary>
    private void ApplyTrackInfo(DeviceTrack track, TrackInfo info)
    {
        this.previousInfo = new TrackInfo(track);
        ((AudioInfo)track).b4(info.GetAlbum());
        ((ExtendedTags)track).a(info.GetAlbumArtist());
        ((AudioInfo)track).b2(info.GetArtist());
        ((NamedItem)track).dt(info.GetTitle());
        ((ExtendedTags)track).f(ParseLeadingNumber(info.GetTrackNumber()));
        ((AudioInfo)track).b8(ParseLeadingNumber(info.GetYear()));
        ((AudioInfo)track).b6(info.GetGenre());
        this.PendingInfo = info.GetCoverPath();
    }

    /// <summary>
    /// Returns the integer before the first '/', or the whole string when there is none; "3/12"
    /// gives 3, "2015" gives 2015, and "abc", "/5", null and empty give 0.
    /// </summary>
    private static int ParseLeadingNumber(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return 0;
        }
        int slash = value.IndexOf('/');
        int number;
        return int.TryParse(slash >= 0 ? value.Substring(0, slash) : value, out number) ? number : 0;
    }

    /// <summary>
    /// When IsSameTrack reports that previousInfo matches null, nothing is reapplied. Otherwise the
    /// snapshot is written back; ApplyTrackInfo first re-snapshots the current tags, so a second
    /// call swaps them back again. The status ends at const_13 either way.
    /// </summary>
    public void RefreshMetadata()
    {
        if (TrackInfo.IsSameTrack(this.previousInfo, null))
        {
            this.SetState(MediaItemStatus.const_13, string.Empty, null);
        }
        else
        {
            this.ApplyTrackInfo((DeviceTrack)(object)this.CurrentMedia, this.previousInfo);
            this.SetState(MediaItemStatus.const_13, string.Empty, null);
        }
    }

    /// <summary>
    /// Second stage: an empty path falls back to sourcePath, and transferStage becomes Sort2 before
    /// the conversion is chosen.
    /// </summary>
    private void ConvertAndTransfer(string path, TaskCompletedHandler completed)
    {
        if (string.IsNullOrEmpty(path))
        {
            path = this.sourcePath;
        }
        this.transferStage = MediaTransferStage.Sort2;
        // Video categories go to ConvertToMp4. None, MusicVideo and Podcast go there only when
        // smethod_13 accepts the extension, and are otherwise converted to audio. Music and
        // Audiobook always become MP3, and any other category starts nothing.
        switch (this.mediaCategory)
        {
            case MediaCategoryType.Movie:
            case MediaCategoryType.TVShow:
            case MediaCategoryType.HomeVideo:
            case MediaCategoryType.VideoPodcast:
                this.ConvertToMp4(path, completed);
                return;
            case MediaCategoryType.None:
            case MediaCategoryType.MusicVideo:
            case MediaCategoryType.Podcast:
                {
                    string extension = Path.GetExtension(path);
                    if (MediaExtensions.smethod_13(extension))
                    {
                        this.ConvertToMp4(path, completed);
                        return;
                    }
                    this.ConvertToAudio(path);
                    return;
                }
            case MediaCategoryType.Music:
                this.ConvertToMp3(path, completed);
                return;
            case MediaCategoryType.Audiobook:
                this.ConvertToAudio(path);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Audio conversion for the None, MusicVideo, Podcast and Audiobook cases uses the MP3
    /// converter without a caller callback.
    /// </summary>
    private void ConvertToAudio(string path)
    {
        this.ConvertToMp3(path, null);
    }

    /// <summary>
    /// The output folder comes from ResolveMediaFolderByPath for this device, and the format is set
    /// to "mp3". OnConversionCompleted is attached before the caller's handler, and convertedPath
    /// is read from the task before w() starts it.
    /// </summary>
    private void ConvertToMp3(string path, TaskCompletedHandler completed)
    {
        ConversionOptions options = new AudioConverterOptions(MediaPathHelper.ResolveMediaFolderByPath(path, this.device));
        options.a().a("mp3");
        options.a(((AppPaths)AppServices.a).m().a());
        this.conversionTask = new ConversionTaskItem(path, options);
        ((TaskControl)this.conversionTask).co(new TaskCompletedHandler(this.OnConversionCompleted));
        if (completed != null)
        {
            ((TaskControl)this.conversionTask).co(new TaskCompletedHandler(completed.Invoke));
        }
        ((TaskControl)this.conversionTask).cm(new ProgressChangedEventHandler(this.OnConversionProgressChanged));
        this.convertedPath = this.conversionTask.q();
        ((BackgroundTask)this.conversionTask).w();
    }

    /// <summary>
    /// Same setup as ConvertToMp3, except that no output format is set on the options.
    /// </summary>
    private void ConvertKeepingFormat(string path, TaskCompletedHandler completed)
    {
        ConversionOptions options = new AudioConverterOptions(MediaPathHelper.ResolveMediaFolderByPath(path, this.device));
        options.a(((AppPaths)AppServices.a).m().a());
        this.conversionTask = new ConversionTaskItem(path, options);
        ((TaskControl)this.conversionTask).co(new TaskCompletedHandler(this.OnConversionCompleted));
        if (completed != null)
        {
            ((TaskControl)this.conversionTask).co(new TaskCompletedHandler(completed.Invoke));
        }
        ((TaskControl)this.conversionTask).cm(new ProgressChangedEventHandler(this.OnConversionProgressChanged));
        this.convertedPath = this.conversionTask.q();
        ((BackgroundTask)this.conversionTask).w();
    }

    private void OnConversionProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        this.SetState(MediaItemStatus.const_8, string.Empty, e);
    }

    /// <summary>
    /// On Success, the output file must still exist. The file then goes to AddToItunes for
    /// ExportToiTunes, to targetDevice for ExportToDevice, and to the job's own device otherwise. A
    /// missing file is reported like a failure, while an empty output path starts nothing.
    /// conversionTask is cleared afterwards. Failed and Canceled notify transferCompleted and
    /// exportCallback, log the failure, and Canceled also raises the deleted event.
    /// </summary>
    private void OnConversionCompleted(object sender, TaskEventArgs3 result)
    {
        string text = ML.GetText("INF_ConvertionFailed", "Convertion Failed");
        switch (((DeviceErrorFlags)result).l())
        {
            case TaskCompletedStatus.Success:
                try
                {
                    if (this.conversionTask == null)
                    {
                        return;
                    }
                    // A null or empty output path skips both the transfer and the failure report;
                    // only conversionTask is cleared.
                    if (!string.IsNullOrEmpty(this.conversionTask.q()))
                    {
                        if (File.Exists(this.conversionTask.q()))
                        {
                            this.SetState(MediaItemStatus.const_12, string.Empty, null);
                            if (this.source == MediaFromType.ExportToiTunes)
                            {
                                this.AddToItunes(this.media, this.conversionTask.q());
                            }
                            else if (this.source == MediaFromType.ExportToDevice)
                            {
                                this.TransferFileToTarget(this.conversionTask.q());
                            }
                            else
                            {
                                this.TransferFile(this.conversionTask.q());
                            }
                        }
                        else
                        {
                            this.SetState(MediaItemStatus.const_11, text, null);
                            if (this.transferCompleted != null)
                            {
                                this.transferCompleted(this, new TaskEventArgs3(((ICancellable)result).a8(), SyncResult.Error, -1, ""));
                            }
                            if (this.exportCallback != null)
                            {
                                this.exportCallback(this, null);
                            }
                            DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.source.ToString(), TransferFinishedStatus.Fail, TransferFailType.ConvertFail, "Internal", "");
                        }
                    }
                    if (this.conversionTask != null)
                    {
                        this.conversionTask = null;
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                    this.SetState(MediaItemStatus.const_11, text, null);
                }
                break;
            case TaskCompletedStatus.Failed:
                this.SetState(MediaItemStatus.const_11, text, null);
                if (this.transferCompleted != null)
                {
                    this.transferCompleted(this, new TaskEventArgs3(((ICancellable)result).a8(), SyncResult.Error, -1, ""));
                }
                if (this.exportCallback != null)
                {
                    this.exportCallback(this, null);
                }
                DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.source.ToString(), TransferFinishedStatus.Fail, TransferFailType.ConvertFail, "Internal", "");
                // Marks the job so that RequestDelete removes the row directly, since no device
                // entry was created.
                this.convertFailed = true;
                break;
            case TaskCompletedStatus.Canceled:
                this.RaiseDeleted();
                DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.source.ToString(), TransferFinishedStatus.Fail, TransferFailType.ManuCancel, "Internal", "");
                if (this.transferCompleted != null)
                {
                    // A canceled conversion is reported to transferCompleted as SyncResult.Stopped
                    // rather than Error.
                    this.transferCompleted(this, new TaskEventArgs3(((ICancellable)result).a8(), SyncResult.Stopped, -1, ""));
                }
                if (this.exportCallback != null)
                {
                    this.exportCallback(this, null);
                }
                break;
        }
    }

    /// <summary>
    /// Final stage for imports; iOS and iPod use the library copy, and every other platform uses
    /// the folder-based Android copy.
    /// </summary>
    private void TransferFile(string path)
    {
        this.transferStage = MediaTransferStage.Sort3;
        if (this.device.c().x() == MobilePlatformID.iOS || this.device.c().x() == MobilePlatformID.iPod)
        {
            this.CopyFileToIos(path);
            return;
        }
        this.CopyFileToAndroid(path);
    }

    private void TransferDeviceMedia(MediaItem2 item)
    {
        if (this.device.c().x() == MobilePlatformID.iOS || this.device.c().x() == MobilePlatformID.iPod)
        {
            this.CopyMediaToIos(item);
            return;
        }
        this.CopyMediaToAndroid(item);
    }

    /// <summary>
    /// An audio track from iTunes has its tags fixed in the file before the copy. Audio from an iOS
    /// source device has the source item's tags written into the exported file. The entry name
    /// joins sourcePath's file name with the copied file's extension; for example, "song.flac"
    /// converted to "x/song.mp3" becomes "song.mp3".
    /// </summary>
    private void CopyFileToIos(string path)
    {
        if (this.source == MediaFromType.FromiTunes && MediaExtensions.IsAudioExtension(Path.GetExtension(path)))
        {
            DeviceTrackIndex.FixTagsBeforeCopy(this.itunesTrack, path);
        }
        if (this.source == MediaFromType.FromDevice && this.sourceDevice != null && this.sourceDevice.c().x() == MobilePlatformID.iOS && this.media != null && ((MediaInfo)this.media).bv() == MediaType.Audio)
        {
            DeviceTrackIndex.WriteTagsToFile(this.media, path);
        }
        FilePathSource fileSource = new FilePathSource(path);
        MediaCategoryType category = this.ResolveCategory(path);
        // media is replaced by the new device entry here; later status, rename and delete calls
        // act on that entry.
        this.media = this.device.q().n().Add(Path.GetFileName(Path.ChangeExtension(this.sourcePath, Path.GetExtension(path))), category);
        if (this.media != null)
        {
            this.operation = ((MediaFile2)this.media).bu((ContentSource)fileSource, new TaskCompletedHandler(this.OnTransferCompleted), fileSource);
            if (this.operation != null)
            {
                ((IProgressReporter)this.operation).cm(new ProgressChangedEventHandler(this.OnTransferProgressChanged));
            }
        }
    }

    /// <summary>
    /// For PC sources with a target playlist, the category follows the extension: audio becomes
    /// Music, anything else becomes Movie. Without a playlist the job's category is kept. iTunes
    /// and device sources take the category from the track or item.
    /// </summary>
    private MediaCategoryType ResolveCategory(string path)
    {
        MediaCategoryType category = this.mediaCategory;
        switch (this.source)
        {
            case MediaFromType.FromPC:
                {
                    string extension = Path.GetExtension(path);
                    if (this.playlist != null)
                    {
                        if (MediaExtensions.IsAudioExtension(extension))
                        {
                            category = MediaCategoryType.Music;
                        }
                        else
                        {
                            category = MediaCategoryType.Movie;
                        }
                    }
                    break;
                }
            case MediaFromType.FromiTunes:
                category = MediaPathHelper.GetMediaCategory(this.itunesTrack);
                break;
            case MediaFromType.FromDevice:
                category = ((IMediaCategory)this.media).bl();
                break;
        }
        return category;
    }

    /// <summary>
    /// The entry is named with bm() of CurrentMedia, which is still the source item when this runs.
    /// Afterwards media holds the new entry, while item remains the stream's source.
    /// </summary>
    private void CopyMediaToIos(MediaItem2 item)
    {
        MediaStreamSource2 streamSource = new MediaStreamSource2((MediaFile2)item, false);
        this.media = this.device.q().n().Add(((MediaFile2)this.CurrentMedia).bm(), ((IMediaCategory)item).bl());
        if (this.media != null)
        {
            this.operation = ((MediaFile2)this.media).bu((ContentSource)streamSource, new TaskCompletedHandler(this.OnTransferCompleted), streamSource);
            if (this.operation != null)
            {
                ((IProgressReporter)this.operation).cm(new ProgressChangedEventHandler(this.OnTransferProgressChanged));
            }
        }
    }

    /// <summary>
    /// Android copy from disk. The folder comes from smethod_17 for the path and the category. The
    /// song kind is added as folder plus "/" plus the file name of the unique path, while the
    /// string_1 kind adds only the file name inside the resolved folder.
    /// </summary>
    private void CopyFileToAndroid(string path)
    {
        if (this.source == MediaFromType.FromiTunes && MediaExtensions.IsAudioExtension(Path.GetExtension(path)))
        {
            DeviceTrackIndex.FixTagsBeforeCopy(this.itunesTrack, path);
        }
        DeviceFolder targetFolder;
        string folder = this.storagePrefix + MediaPathHelper.smethod_17(path, this.mediaCategory);
        string extension = Path.GetExtension(path);
        if (MediaExtensions.string_0.ToUpper().Contains(extension.ToUpper()))
        {
            string targetPath = MediaPathHelper.GetUniqueTargetPath(folder, Path.GetFileName(path), this.device);
            DeviceSong song = this.device.n().n().Add(folder + "/" + Path.GetFileName(targetPath));
            this.media = song;
            if (song != null)
            {
                FileMediaSource fileSource = new FileMediaSource(path);
                this.operation = ((MediaFile2)song).bu((ContentSource)fileSource, new TaskCompletedHandler(this.OnTransferCompleted), fileSource);
                if (this.operation != null)
                {
                    ((IProgressReporter)this.operation).cm(new ProgressChangedEventHandler(this.OnTransferProgressChanged));
                    return;
                }
            }
        }
        else if (MediaExtensions.string_1.ToUpper().Contains(extension.ToUpper()))
        {
            targetFolder = this.device.o().f().o(folder);
            if (targetFolder == null)
            {
                targetFolder = this.device.o().f().Add(folder, ContainerKind.Folder);
            }
            if (targetFolder == null && ((ICollection)this.device.o().f()).Count > 0)
            {
                targetFolder = this.device.o().f()[0];
            }
            string targetPath = MediaPathHelper.GetUniquePath(folder, Path.GetFileName(path), this.device);
            DevicePlaylistItem2 entry = targetFolder.j().Add(Path.GetFileName(targetPath));
            if (entry != null)
            {
                this.media = entry;
                FileMediaSource fileSource = new FileMediaSource(path);
                this.operation = ((MediaFile2)entry).bu((ContentSource)fileSource, new TaskCompletedHandler(this.OnTransferCompleted), fileSource);
                if (this.operation != null)
                {
                    ((IProgressReporter)this.operation).cm(new ProgressChangedEventHandler(this.OnTransferProgressChanged));
                }
            }
        }
    }

    /// <summary>
    /// Same routing as CopyMediaToAndroidTarget, but the folder layout comes from sourceDevice
    /// while the entry, the unique name and the folder are created on the job's own device.
    /// </summary>
    private void CopyMediaToAndroid(MediaItem2 item)
    {
        string folder = this.storagePrefix + MediaPathHelper.smethod_1(item, this.sourceDevice);
        string text = ((MediaFile2)item).bo();
        if (MediaExtensions.string_0.ToUpper().Contains(text.ToUpper()))
        {
            string targetPath = MediaPathHelper.GetUniqueTargetPath(folder, DpiScaler.GetSafeFileName(((NamedItem)item).d1(), ' ') + "." + ((MediaFile2)item).bo(), this.device);
            DeviceSong song = this.device.n().n().Add(targetPath);
            this.media = song;
            if (song != null)
            {
                MediaStreamSource2 streamSource = new MediaStreamSource2((MediaFile2)item, false);
                this.operation = ((MediaFile2)song).bu((ContentSource)streamSource, new TaskCompletedHandler(this.OnTransferCompleted), streamSource);
                if (this.operation != null)
                {
                    ((IProgressReporter)this.operation).cm(new ProgressChangedEventHandler(this.OnTransferProgressChanged));
                    return;
                }
            }
        }
        else if (MediaExtensions.string_1.ToUpper().Contains(text.ToUpper()))
        {
            DeviceFolder targetFolder = this.device.o().f().o(folder);
            if (targetFolder == null)
            {
                targetFolder = this.device.o().f().Add(folder, ContainerKind.Folder);
            }
            if (targetFolder == null && ((ICollection)this.device.o().f()).Count > 0)
            {
                targetFolder = this.device.o().f()[0];
            }
            string targetPath = MediaPathHelper.GetUniquePath(folder, DpiScaler.GetSafeFileName(((NamedItem)item).d1(), ' ') + "." + ((MediaFile2)item).bo(), this.device);
            DevicePlaylistItem2 entry = targetFolder.j().Add(targetPath);
            if (entry != null)
            {
                this.media = entry;
                MediaStreamSource2 streamSource = new MediaStreamSource2((MediaFile2)item, false);
                this.operation = ((MediaFile2)entry).bu((ContentSource)streamSource, new TaskCompletedHandler(this.OnTransferCompleted), streamSource);
                if (this.operation != null)
                {
                    ((IProgressReporter)this.operation).cm(new ProgressChangedEventHandler(this.OnTransferProgressChanged));
                }
            }
        }
    }

    /// <summary>
    /// Progress from every copy path maps to the uploading status.
    /// </summary>
    private void OnTransferProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        this.SetState(MediaItemStatus.const_6, MediaConstants.UploadingText, e);
    }

    /// <summary>
    /// Gives "Internal" when storagePrefix is empty or exactly "/storage/emulated/0", and
    /// "External" for any other prefix, such as "/storage/sdcard1". Only logging reads it.
    /// </summary>
    public string StorageLocation
    {
        get
        {
            string result = "Internal";
            if (!string.IsNullOrEmpty(this.storagePrefix) && this.storagePrefix.CompareTo("/storage/emulated/0") != 0)
            {
                result = "External";
            }
            return result;
        }
    }

    /// <summary>
    /// Success and Error set the row status, notify transferCompleted, and log the outcome; a
    /// failure logs j() as the reason, or "WriteToDevice" when j() is empty. Stopped while the
    /// entry is still Syncing does nothing. Otherwise Stopped raises the deleted event and logs a
    /// manual cancel, without calling transferCompleted.
    /// </summary>
    private void OnTransferCompleted(object sender, TaskEventArgs3 result)
    {
        this.operation = null;
        switch (result.e())
        {
            case SyncResult.Success:
            case SyncResult.Error:
                this.HandleTransferResult(sender, result);
                if (this.transferCompleted != null)
                {
                    this.transferCompleted(this, result);
                }
                if (result.e() == SyncResult.Success)
                {
                    DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.source.ToString(), TransferFinishedStatus.Success, TransferFailType.None, this.StorageLocation, "");
                    return;
                }
                DataCollectLogger.LogTransferToDeviceRaw(this.device.c().x().ToString(), this.source.ToString(), TransferFinishedStatus.Fail, string.IsNullOrEmpty(((DeviceErrorFlags)result).j()) ? "WriteToDevice" : ((DeviceErrorFlags)result).j(), this.StorageLocation, "");
                return;
            case SyncResult.Stopped:
                if (this.media != null && ((IDeviceTransfer)this.media).i() == EntryStatus.Syncing)
                {
                    return;
                }
                this.RaiseDeleted();
                DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.source.ToString(), TransferFinishedStatus.Fail, TransferFailType.ManuCancel, "Internal", "");
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Only Success and Error change the status; other results are left to the callers.
    /// </summary>
    private void HandleTransferResult(object sender, TaskEventArgs3 result)
    {
        switch (result.e())
        {
            case SyncResult.Success:
                this.OnTransferSucceeded(sender, result);
                return;
            case SyncResult.Error:
                this.OnTransferFailed(sender, result);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Uses the device's error text when there is one, and falls back to the generic failure text.
    /// </summary>
    private void OnTransferFailed(object sender, TaskEventArgs3 result)
    {
        string text = ((DeviceErrorFlags)result).j();
        if (string.IsNullOrEmpty(text))
        {
            text = MediaConstants.FailedText;
        }
        this.SetState(MediaItemStatus.const_10, text, null);
    }

    private void OnTransferSucceeded(object sender, TaskEventArgs3 result)
    {
        this.SetState(MediaItemStatus.const_13, string.Empty, null);
    }

    /// <summary>
    /// Forwards only successful results, and only when a finished handler was given to the
    /// constructor.
    /// </summary>
    private void OnFinished(object sender, TaskEventArgs3 result)
    {
        if (result.e() == SyncResult.Success && this.finishedHandler != null)
        {
            this.finishedHandler(this, result);
        }
    }

    private void ExportToTempAndConvert()
    {
        // The temp name is the item's title with characters replaced by '_' by
        // DpiScaler.GetSafeFileName, followed by the device's extension. For example, a title "A/B"
        // with extension "mp3" gives something like "A_B.mp3" in the temp folder.
        string path = Path.Combine(MediaExtensions.smethod_17(), DpiScaler.GetSafeFileName(((NamedItem)this.CurrentMedia).d1(), '_') + "." + ((MediaFile2)this.CurrentMedia).bo());
        this.sourcePath = path;
        // The temp path passes in through sourcePath rather than as task state, so
        // OnExportDeviceCompleted reads it from there.
        this.operation = ((MediaFile2)this.CurrentMedia).bt(StreamHelper.a(path), new TaskCompletedHandler(this.OnExportDeviceCompleted), null);
        if (this.operation != null)
        {
            ((IProgressReporter)this.operation).cm(new ProgressChangedEventHandler(this.OnTempExportProgressChanged));
        }
    }

    /// <summary>
    /// Progress of the temp export is shown as status const_3, which is separate from the upload
    /// status.
    /// </summary>
    private void OnTempExportProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        this.SetState(MediaItemStatus.const_3, string.Empty, e);
    }

    /// <summary>
    /// Success converts the temp file with no extra callback, so only transferCompleted reports the
    /// end, later on. Error sets the failure status and notifies transferCompleted. Stopped while
    /// the item is still Syncing does nothing; otherwise it raises the deleted event.
    /// </summary>
    public void OnExportDeviceCompleted(object sender, TaskEventArgs3 result)
    {
        this.operation = null;
        switch (result.e())
        {
            case SyncResult.Success:
                this.ConvertAndTransfer(this.sourcePath, null);
                return;
            case SyncResult.Error:
                {
                    string text = ((DeviceErrorFlags)result).j();
                    if (string.IsNullOrEmpty(text))
                    {
                        text = MediaConstants.FailedText;
                    }
                    this.SetState(MediaItemStatus.const_10, text, null);
                    if (this.transferCompleted != null)
                    {
                        this.transferCompleted(this, result);
                    }
                    return;
                }
            case SyncResult.Stopped:
                if (this.media != null && ((IDeviceTransfer)this.media).i() == EntryStatus.Syncing)
                {
                    return;
                }
                this.RaiseDeleted();
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Returns null when there is no cache path. A non-empty cache file is read whole into memory
    /// and decoded, and a decode error gives null. Otherwise bz renders a thumbnail of the
    /// requested size into a memory stream. The stream is written to the cache only if o() is true
    /// and it is not empty, and it is then loaded back. Any failure deletes the cache file so a
    /// broken image is not reused.
    /// </summary>
    public Image GetThumbnail(Size size)
    {
        string text = this.GetThumbnailCachePath();
        if (!string.IsNullOrEmpty(text))
        {
            FileInfo fileInfo = new FileInfo(text);
            if (fileInfo.Exists && fileInfo.Length > 0L)
            {
                Image result;
                try
                {
                    int num;
                    byte[] buffer;
                    Image image;
                    using (FileStream fileStream = fileInfo.OpenRead())
                    {
                        // The file is copied into a byte array before decoding, so the returned
                        // image does not keep the file open.
                        num = (int)fileStream.Length;
                        buffer = new byte[num];
                        fileStream.Read(buffer, 0, num);
                        fileStream.Close();
                        image = Image.FromStream(new MemoryStream(buffer));
                    }
                    result = image;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("MediaController GetThumbnailImage except:{0}", ex.Message));
                    result = null;
                }
                return result;
            }
            Image result2 = null;
            try
            {
                using (Stream stream = new MemoryStream(32000))
                {
                    BackgroundTask2 thumbnailOperation = ((IThumbnailSource)this.media).bz(StreamHelper.a(stream, false), new Size(size.Width, size.Height), (TaskCompletedHandler)null, null);
                    stream.Flush();
                    if (thumbnailOperation.o() && stream.Length > 0L)
                    {
                        stream.Position = 0L;
                        using (FileStream fileStream2 = new FileStream(text, FileMode.Create, FileAccess.Write, FileShare.Read))
                        {
                            byte[] buffer2 = new byte[8192];
                            int count;
                            while ((count = stream.Read(buffer2, 0, buffer2.Length)) > 0)
                            {
                                fileStream2.Write(buffer2, 0, count);
                            }
                        }
                    }
                }
                if (File.Exists(text))
                {
                    // The cache file is read through a buffer, like the branch above, so the file
                    // stays unlocked while the returned image is alive.
                    result2 = Image.FromStream(new MemoryStream(File.ReadAllBytes(text)));
                }
            }
            catch (Exception ex)
            {
                if (File.Exists(text))
                {
                    File.Delete(text);
                }
                Trace.WriteLine("GetThumbnail error:" + ex.Message);
                result2 = null;
            }
            return result2;
        }
        return null;
    }

    /// <summary>
    /// Asks both the device task and the conversion task to stop, then shows the canceling status;
    /// their completion handlers then report Stopped or Canceled and raise the deleted event.
    /// </summary>
    public void CancelTransfer()
    {
        if (this.operation != null)
        {
            this.operation.n();
        }
        if (this.conversionTask != null)
        {
            ((TaskControl)this.conversionTask).f();
        }
        this.SetState(MediaItemStatus.const_14, MediaConstants.CancelingText, null);
    }

    /// <summary>
    /// If the conversion failed, the row is removed at once. With no item, nothing happens. A
    /// syncing item with a running task is canceled, while a syncing item without one is left
    /// alone. An idle item is deleted from the device through f() when the job has no playlist;
    /// with a playlist, only the removing status is set.
    /// </summary>
    public void RequestDelete()
    {
        if (this.convertFailed)
        {
            this.RaiseDeleted();
            return;
        }
        if (this.media != null)
        {
            EntryStatus status = ((IDeviceTransfer)this.media).i();
            if (status == EntryStatus.Syncing)
            {
                if (this.operation != null)
                {
                    this.SetState(MediaItemStatus.const_14, MediaConstants.CancelingText, null);
                    this.operation.n();
                    return;
                }
            }
            else
            {
                if (this.playlist == null)
                {
                    ((IDeviceTransfer)this.media).f();
                    this.SetState(MediaItemStatus.const_7, ML.GetText("INF_Deleting", "Deleting"), null);
                    return;
                }
                this.SetState(MediaItemStatus.const_16, MediaConstants.RemovingText, null);
            }
        }
    }

    /// <summary>
    /// Does nothing while the entry is syncing or when the name has not changed. The rename is an
    /// edit between b() and c(). On iOS and iPod the whole q() library is saved, with OnRenameSaved
    /// as the completion; elsewhere the entry is committed and then the n() library is saved for
    /// audio or the o() library for other media types.
    /// </summary>
    public void RenameMedia(string name)
    {
        if (((IDeviceTransfer)this.media).i() != EntryStatus.Syncing && name != ((NamedItem)this.CurrentMedia).d1())
        {
            ((IDeviceTransfer)this.media).b();
            ((NamedItem)this.media).dt(name);
            ((IDeviceTransfer)this.media).c();
            if (this.device.c().x() == MobilePlatformID.iOS || this.device.c().x() == MobilePlatformID.iPod)
            {
                ((DeviceSyncOperation)this.device.q()).dx(new TaskCompletedHandler(this.OnRenameSaved), null);
            }
            else
            {
                ((AsyncPlaylistHost)this.media).d4((CommitOptions)null, null);
                if (((MediaInfo)this.media).bv() == MediaType.Audio)
                {
                    ((DeviceSyncOperation)this.device.n()).dx((TaskCompletedHandler)null, null);
                }
                else
                {
                    ((DeviceSyncOperation)this.device.o()).dx((TaskCompletedHandler)null, null);
                }
            }
        }
    }

    private void OnRenameSaved(object sender, TaskEventArgs3 result)
    {
    }

    private void RaiseDeleted()
    {
        // Handlers come from the events list under deletedEventKey, which is the list
        // AddCompletedHandler fills.
        EventHandler handler = this.events[this.deletedEventKey] as EventHandler;
        if (handler != null)
        {
            handler(this, new EventArgs());
        }
    }

    /// <summary>
    /// Records the status, then pushes it to each observer together with the current isQuiet flag
    /// and optional progress.
    /// </summary>
    public void SetState(MediaItemStatus status, string text, ProgressChangedEventArgs progress = null)
    {
        this.state = status;
        foreach (IListItem item in this.observers)
        {
            item.SetStatus(status, text, this.isQuiet, progress);
        }
    }

    public MediaCategoryType MediaCategory
    {
        get { return this.mediaCategory; }
    }

    public string SourcePath
    {
        get { return this.sourcePath; }
    }

    public IList Observers
    {
        get { return this.observers; }
    }

    public MediaItem2 CurrentMedia
    {
        get { return this.media; }
        // Swapping the item resets the status to const_22 on every observer.
        set
        {
            this.media = value;
            this.SetState(MediaItemStatus.const_22, string.Empty, null);
        }
    }

    /// <summary>
    /// Empty string for sources without a case; PC sources show the file name without extension,
    /// and export and device sources show the item title.
    /// </summary>
    public string DisplayName
    {
        get
        {
            string result = string.Empty;
            switch (this.source)
            {
                case MediaFromType.FromPC:
                    result = Path.GetFileNameWithoutExtension(this.sourcePath);
                    break;
                case MediaFromType.FromiTunes:
                    result = this.itunesTrack.GetTitle();
                    break;
                case MediaFromType.FromDevice:
                    result = ((NamedItem)this.media).d1();
                    break;
                case MediaFromType.ExportToPC:
                case MediaFromType.ExportToiTunes:
                case MediaFromType.ExportToDevice:
                    result = ((NamedItem)this.media).d1();
                    break;
            }
            return result;
        }
    }

    /// <summary>
    /// Drops the leading dot of the extension and upper-cases it, so ".mp3" gives "MP3"; the PC and
    /// iTunes cases therefore need a path that has an extension.
    /// </summary>
    public string FileType
    {
        get
        {
            string result = string.Empty;
            switch (this.source)
            {
                case MediaFromType.FromPC:
                    result = Path.GetExtension(this.sourcePath).Substring(1).ToUpper();
                    break;
                case MediaFromType.FromiTunes:
                    result = Path.GetExtension(this.itunesTrack.GetDescription()).Substring(1).ToUpper();
                    break;
                case MediaFromType.FromDevice:
                    result = ((MediaFile2)this.media).bo().ToUpper();
                    break;
                case MediaFromType.ExportToPC:
                case MediaFromType.ExportToiTunes:
                case MediaFromType.ExportToDevice:
                    result = ((MediaFile2)this.media).bo().ToUpper();
                    break;
            }
            return result;
        }
    }

    /// <summary>
    /// PC sources read the file's length from disk, so the file must exist; device and export
    /// sources format bw() of the current item.
    /// </summary>
    public string FileSize
    {
        get
        {
            string result = string.Empty;
            switch (this.source)
            {
                case MediaFromType.FromPC:
                    {
                        FileInfo fileInfo = new FileInfo(this.sourcePath);
                        result = DpiScaler.FormatSize(fileInfo.Length);
                        break;
                    }
                case MediaFromType.FromiTunes:
                    result = DpiScaler.FormatSize(this.itunesTrack.GetTrackNumber());
                    break;
                case MediaFromType.FromDevice:
                    result = DpiScaler.FormatSize(((MediaInfo)this.CurrentMedia).bw());
                    break;
                case MediaFromType.ExportToPC:
                case MediaFromType.ExportToiTunes:
                case MediaFromType.ExportToDevice:
                    result = DpiScaler.FormatSize(((MediaInfo)this.CurrentMedia).bw());
                    break;
            }
            return result;
        }
    }

    public string PendingInfo
    {
        get { return this.pendingInfo; }
        set { this.pendingInfo = value; }
    }

    public MediaItemStatus CurrentState
    {
        get { return this.state; }
        set { this.state = value; }
    }

    /// <summary>
    /// Per-item temp folder next to the thumbnail cache file, named by the item id; for example,
    /// with a cache file in C:\cache and id 42 it is C:\cache/42. The folder is created when it is
    /// read. The result is empty when there is no cache path.
    /// </summary>
    public string TempFolderPath
    {
        get
        {
            string text = this.GetThumbnailCachePath();
            string result;
            if (!string.IsNullOrEmpty(text))
            {
                string directoryName = Path.GetDirectoryName(text);
                DirectoryInfo directoryInfo = new DirectoryInfo(directoryName + "/" + ((IItemIdentity)this.media).b().ToString());
                if (!directoryInfo.Exists)
                {
                    directoryInfo.Create();
                }
                result = directoryInfo.FullName;
            }
            else
            {
                result = string.Empty;
            }
            return result;
        }
    }

    public TrackEntry PlaylistInfo
    {
        get { return this.playlistInfo; }
        // Layout3 marks a local, active and pending playlist entry, Layout2 an active entry that
        // is not pending, and Layout1 every other case, including a null value or an item that is
        // not local; each observer receives the chosen layout.
        set
        {
            this.playlistInfo = value;
            Layout layout;
            if (this.media != null && ((IDeviceTransfer)this.media).i() == EntryStatus.Local && this.playlistInfo != null && this.playlistInfo.IsActive)
            {
                if (this.playlistInfo.IsPending)
                {
                    layout = Layout.Layout3;
                }
                else
                {
                    layout = Layout.Layout2;
                }
            }
            else
            {
                layout = Layout.Layout1;
            }
            foreach (IListItem item in this.observers)
            {
                item.IniTunesState = layout;
            }
        }
    }

    /// <summary>
    /// Changing the flag is pushed to each observer through imethod_5, and later SetState calls
    /// pass it along too.
    /// </summary>
    public bool IsQuiet
    {
        get { return this.isQuiet; }
        set
        {
            this.isQuiet = value;
            foreach (IListItem item in this.observers)
            {
                item.imethod_5(this.isQuiet);
            }
        }
    }

    public PlaylistEntry PendingTask
    {
        get { return this.pendingTask; }
        set { this.pendingTask = value; }
    }

    public bool IsFixing
    {
        get { return this.isFixing; }
    }

    /// <summary>
    /// False when the device's c() object does not implement IDeviceAccess; otherwise whatever r()
    /// returns.
    /// </summary>
    public bool IsLocked
    {
        get
        {
            IDeviceAccess deviceAccess = this.device.c() as IDeviceAccess;
            return deviceAccess != null && deviceAccess.r();
        }
    }

    public bool ConvertOnTransfer
    {
        get { return this.convertOnTransfer; }
        set { this.convertOnTransfer = value; }
    }

    /// <summary>
    /// True when the item's extension appears in AudioOpenFilter but not in ItunesAudioFilter, both
    /// checked as case-insensitive substrings.
    /// </summary>
    public bool IsMusicFormat
    {
        get
        {
            return MediaConstants.AudioOpenFilter.ToUpper().Contains(((MediaFile2)this.media).bo().ToUpper()) && !MediaConstants.ItunesAudioFilter.ToUpper().Contains(((MediaFile2)this.media).bo().ToUpper());
        }
    }

    public MediaItem2 PreviousMedia
    {
        get { return this.previousMedia; }
        set { this.previousMedia = value; }
    }

    public MediaTransferStage TransferStage
    {
        get { return this.transferStage; }
    }

    public string Note
    {
        get { return this.note; }
        set { this.note = value; }
    }

    public string TempExportPath
    {
        get { return this.tempExportPath; }
        set { this.tempExportPath = value; }
    }

    public MediaFromType Source
    {
        get { return this.source; }
        set { this.source = value; }
    }

    public Device3 TargetDevice
    {
        get { return this.targetDevice; }
        set { this.targetDevice = value; }
    }

    /// <summary>
    /// Handlers registered here are the ones RaiseDeleted invokes: on cancel, on a stop that is not
    /// still syncing, and when RequestDelete removes a row after a failed conversion.
    /// </summary>
    public void AddCompletedHandler(EventHandler handler)
    {
        this.events.AddHandler(this.deletedEventKey, handler);
    }

    public void RemoveCompletedHandler(EventHandler handler)
    {
        this.events.RemoveHandler(this.deletedEventKey, handler);
    }

    /// <summary>
    /// Null-checked wrapper; listeners receive the lookup result together with the item id.
    /// </summary>
    private void RaiseFixCompleted(object sender, SizedRecord record)
    {
        if (this.FixCompleted != null)
        {
            this.FixCompleted(sender, record);
        }
    }

    private void RaiseFixProgress(object sender, SizedProgressChangedEventArgs e)
    {
        if (this.FixProgressChanged != null)
        {
            this.FixProgressChanged(sender, e);
        }
    }

    /// <summary>
    /// Null-checked wrapper used for both successful and failed metadata saves.
    /// </summary>
    private void RaiseSaveCompleted(object sender, TimedRecord record)
    {
        if (this.SaveCompleted != null)
        {
            this.SaveCompleted(sender, record);
        }
    }
}
