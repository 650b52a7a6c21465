using System;
using System.Collections.Generic;
using System.Linq;
using ZALRELIN.Device;

public class DuplicateMediaScanner : BackgroundTask
{
    private Option state = Option.Option1;

    private DuplicateMediaIndex index;

    private Device3 sourceDevice;

    private bool includeName = true;

    private bool includeArtist;

    private bool includeAlbum;

    private bool includeSize;

    private WUL.Ctrls.GPhotoView photoView;

    private TaskCompletedHandler scanCompleted;

    private TaskCompletedHandler otherCompleted;

    private StateTransitionHandler stateChanged;

    public DuplicateMediaScanner(Device3 device, WUL.Ctrls.GPhotoView photoView, bool matchArtist, bool matchAlbum, bool matchSize, TaskCompletedHandler scanCompleted, TaskCompletedHandler otherCompleted)
    {
        sourceDevice = device;
        this.photoView = photoView;
        includeArtist = matchArtist;
        includeAlbum = matchAlbum;
        includeSize = matchSize;
        this.scanCompleted = scanCompleted;
        this.otherCompleted = otherCompleted;
        index = new DuplicateMediaIndex();
    }

    /// <summary>
    /// Starts a scan only from Option1 or Option6; in any other state only the base start runs.
    /// </summary>
    protected override bool Execute(object state)
    {
        if (this.state == Option.Option1 || this.state == Option.Option6)
        {
            BackgroundTask scanTask = new BackgroundTask(ScanDuplicates, state, scanCompleted, null);
            scanTask.w();
        }
        return base.Execute(state);
    }

    /// <summary>
    /// Builds the duplicate index from the device's audio items. Android and iOS use different
    /// media managers but the same key.
    /// </summary>
    private bool ScanDuplicates(BackgroundTask task, object state)
    {
        SetState(Option.Option2);
        try
        {
            index.entriesByKey.Clear();
            if (sourceDevice.GetInfo().GetDetails().GetPlatform() == MobilePlatformID.Cli)
            {
                if (sourceDevice.GetAndroidMediaManager().GetSyncState() != ConnectionState.Loading)
                {
                    sourceDevice.GetAndroidMediaManager().Load();
                }
                long num = 0L;
                // Waits up to 20 seconds in 500 ms steps for loading to end, then proceeds with
                // whatever media has loaded.
                while (sourceDevice.GetAndroidMediaManager().GetSyncState() == ConnectionState.Loading && num < 20000)
                {
                    System.Threading.Thread.Sleep(500);
                    num += 500;
                }
                foreach (MediaItem2 item in sourceDevice.GetAndroidMediaManager().GetMedias())
                {
                    if (item.GetCategory() != MediaCategoryType.Audio)
                    {
                        continue;
                    }
                    if (base.cl())
                    {
                        break;
                    }
                    // Key is name_artist_album_size, lowercased, with unselected or empty parts
                    // left blank. For example, name only gives "song_ _ _" without spaces, i.e.
                    // "song___".
                    string text = string.Concat(string.Concat(string.Concat(string.Concat(string.Concat(string.Concat((!includeName || string.IsNullOrEmpty(item.GetName())) ? string.Empty : item.GetName().ToLower(), "_"), (!includeArtist || string.IsNullOrEmpty(item.GetArtist())) ? string.Empty : item.GetArtist().ToLower()), "_"), (!includeAlbum || string.IsNullOrEmpty(item.GetAlbum())) ? string.Empty : item.GetAlbum().ToLower()), "_"), includeSize ? item.GetSize().ToString() : string.Empty);
                    index.AddToIndex(text, item);
                }
                return true;
            }
            Logger.b("ScranDuplicateMedias IOS Device", ZALRELIN.Common.LogLevel.Info);
            if (sourceDevice.GetMediaManager().GetSyncState() != ConnectionState.Loading)
            {
                sourceDevice.GetMediaManager().Load();
            }
            long num2 = 0L;
            while (sourceDevice.GetMediaManager().GetSyncState() == ConnectionState.Loading && num2 < 20000)
            {
                Logger.b("curDevice.MediaManager.SyncState == SyncState.Loading", ZALRELIN.Common.LogLevel.Info);
                System.Threading.Thread.Sleep(500);
                num2 += 500;
            }
            Logger.b("ScranDuplicateMedias IOS Device Dupicate Media", ZALRELIN.Common.LogLevel.Info);

            foreach (MediaItem2 item2 in sourceDevice.GetMediaManager().GetAllMedias())
            {
                if (item2.GetCategory() != MediaCategoryType.Audio)
                {
                    continue;
                }
                if (base.cl())
                {
                    break;
                }
                string text2 = string.Concat(string.Concat(string.Concat(string.Concat(string.Concat(string.Concat((!includeName || string.IsNullOrEmpty(item2.GetName())) ? string.Empty : item2.GetName().ToLower(), "_"), (!includeArtist || string.IsNullOrEmpty(item2.GetArtist())) ? string.Empty : item2.GetArtist().ToLower()), "_"), (!includeAlbum || string.IsNullOrEmpty(item2.GetAlbum())) ? string.Empty : item2.GetAlbum().ToLower()), "_"), includeSize ? item2.GetSize().ToString() : string.Empty);
                index.AddToIndex(text2, item2);
            }
        }
        catch
        {
        }
        return true;
    }

    public Option GetState()
    {
        return state;
    }

    /// <summary>
    /// Handlers receive the new state first, then the previous one.
    /// </summary>
    public void SetState(Option newState)
    {
        Option result = state;
        state = newState;
        if (stateChanged != null)
        {
            stateChanged(newState, result);
        }
    }

    public Dictionary<string, List<MediaItem2>> GetIndex()
    {
        return index.entriesByKey;
    }

    /// <summary>
    /// Compare-exchange loop adds the handler without a lock; it retries if another thread changed
    /// the list meanwhile.
    /// </summary>
    public void AddStateChangedHandler(StateTransitionHandler handler)
    {
        StateTransitionHandler gDelegate = stateChanged;
        StateTransitionHandler gDelegate2;
        do
        {
            gDelegate2 = gDelegate;
            gDelegate = System.Threading.Interlocked.CompareExchange(ref stateChanged, (StateTransitionHandler)Delegate.Combine(gDelegate2, handler), gDelegate2);
        }
        while (gDelegate != gDelegate2);
    }

    public void RemoveStateChangedHandler(StateTransitionHandler handler)
    {
        StateTransitionHandler gDelegate = stateChanged;
        StateTransitionHandler gDelegate2;
        do
        {
            gDelegate2 = gDelegate;
            gDelegate = System.Threading.Interlocked.CompareExchange(ref stateChanged, (StateTransitionHandler)Delegate.Remove(gDelegate2, handler), gDelegate2);
        }
        while (gDelegate != gDelegate2);
    }
}
