using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Device;

// The work of a device-to-device copy: the source's media of the category (within the trial
// count) and playlists are read, the destination's media are read, then each media the
// destination lacks is copied and the playlists are rebuilt there.
public partial class DeviceMediaExportTask
{
    private partial struct PendingExport
    {
        public string Name2;

        public object Value;
    }

    private readonly string exportFolderName;
    private readonly List<PendingExport> pendingExports;
    private readonly Dictionary<object, object> objectMap;
    private readonly MediaCategoryType mediaCategory;
    private readonly IWin32Window ownerWindow;
    private readonly Device3 sourceDevice;
    private readonly Device3 destinationDevice;
    private readonly bool useDeviceSync;
    private readonly int maxItemCount;
    private readonly List<DevicePlaylist2> IMediaList = new List<DevicePlaylist2>();
    private readonly Dictionary<string, MediaItem2> destinationMedia = new Dictionary<string, MediaItem2>();
    private ArrayList collectedItems;
    private long alTotalSize;
    private long amTotalSize;
    private int reportedPercent;
    private bool reportOnlyPercent;
    private int totalStepCount;
    private int currentStepIndex;
    private bool useTargetName;
    private string targetName;
    private int itemCount;

    /// <summary>
    /// Reads the source device: its media of the category, cut to the trial count, and the
    /// playlists that hold them. False (the task cancelled) when it cannot be read, holds nothing
    /// or the trial count is used up.
    /// </summary>
    private bool PrepareExport()
    {
        reportOnlyPercent = true;
        IConnectionOperation = ((DeviceCapabilities)sourceDevice.q()).f(null, null);
        IConnectionOperation.cm(OnLoadProgressChanged);
        if (!IConnectionOperation.o())
        {
            return Finish(MediaExportImportTaskStep.LoadDeviceMediaFail);
        }
        List<MediaItem2> items = new List<MediaItem2>();
        foreach (DeviceLibrary library in new DeviceLibrary[] { sourceDevice.n(), sourceDevice.o() })
        {
            foreach (MediaItem2 item in library.n())
            {
                if (mediaCategory == MediaCategoryType.None || mediaCategory == MediaCategoryType.All || (((IMediaCategory)item).bl() & mediaCategory) == mediaCategory)
                {
                    items.Add(item);
                }
            }
        }
        if (items.Count == 0)
        {
            return Finish(MediaExportImportTaskStep.NoMedias);
        }
        if (!AddItemsWithinLimit(items))
        {
            return Finish(MediaExportImportTaskStep.NoRegister);
        }
        foreach (DevicePlaylist2 playlist in sourceDevice.n().p())
        {
            if (!playlist.f())
            {
                IMediaList.Add(playlist);
            }
        }
        return true;
    }

    /// <summary>
    /// Reads the destination device's media, indexed by file name and size.
    /// </summary>
    private bool LoadDestinationMedia()
    {
        reportOnlyPercent = false;
        IConnectionOperation = ((DeviceCapabilities)destinationDevice.q()).f(new TaskCompletedHandler(OnLoadCompleted), null);
        IConnectionOperation.cm(OnLoadProgressChanged);
        if (!IConnectionOperation.o() || currentStep == MediaExportImportTaskStep.LoadDesDeviceMediaFail)
        {
            return false;
        }
        destinationMedia.Clear();
        foreach (DeviceLibrary library in new DeviceLibrary[] { destinationDevice.n(), destinationDevice.o() })
        {
            foreach (MediaItem2 item in library.n())
            {
                destinationMedia[MediaKey(item)] = item;
            }
        }
        return true;
    }

    private static string MediaKey(MediaItem2 item)
    {
        return ((MediaFile2)item).bm().ToLowerInvariant() + "|" + ((MediaInfo)item).bw();
    }

    /// <summary>
    /// Copies each collected media the destination lacks; those it has are only mapped for the
    /// playlists. A failed copy is counted; a full device ends the copy.
    /// </summary>
    private void StartExport()
    {
        totalStepCount = collectedItems.Count;
        currentStepIndex = 0;
        foreach (MediaItem2 item in collectedItems)
        {
            if (IsStopped || RequestedState == ZALRELIN.TaskManagement.TaskState.Cancelled)
            {
                return;
            }
            MediaItem2 target;
            if (!destinationMedia.TryGetValue(MediaKey(item), out target))
            {
                if (destinationDevice.i().am().b() < ((MediaInfo)item).bw())
                {
                    Finish(MediaExportImportTaskStep.None);
                    return;
                }
                DeviceLibrary library = ((MediaInfo)item).bv() == MediaType.Video ? destinationDevice.o() : destinationDevice.n();
                target = library.n().Add(((MediaFile2)item).bm());
                IConnectionOperation = ((MediaFile2)target).bu(new MediaStreamSource2((MediaFile2)item, false), null, null);
                IConnectionOperation.cm(OnExportProgressChanged);
                if (!IConnectionOperation.o())
                {
                    library.n().Remove(target);
                    itemCount++;
                    currentStepIndex++;
                    continue;
                }
                destinationMedia[MediaKey(target)] = target;
            }
            objectMap[((IItemIdentity)item).b()] = ((IItemIdentity)target).b();
            currentStepIndex++;
        }
        OnExportCompleted();
    }

    /// <summary>
    /// Ends the task unfinished at the given step (None keeps the step reached) and returns false.
    /// </summary>
    private bool Finish(MediaExportImportTaskStep step)
    {
        if (step != MediaExportImportTaskStep.None)
        {
            currentStep = step;
        }
        Cancel();
        return false;
    }
}
