/*
 * Finds duplicate music on a device in the background. Execute starts ScanDuplicates as a separate
 * task, which waits for the device's media source, builds a match key from the selected fields for
 * each music item and files the item in a DuplicateMediaIndex. GetIndex exposes the resulting
 * key-to-items dictionary, and every SetState call reports the transition to the registered
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALRELIN.Device;

public class DuplicateMediaScanner : BackgroundTask
{
    /// <summary>
    /// Starts at Option1 so the first Execute call scans; ScanDuplicates sets Option2, after which
    /// Execute starts no scan until the state is Option1 or Option6 again.
    /// </summary>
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

    protected override bool Execute(object state)
    {
        if (this.state == Option.Option1 || this.state == Option.Option6)
        {
            // The scan runs as its own task, with scanCompleted as its completion handler and
            // Execute's state argument passed on.
            BackgroundTask scanTask = new BackgroundTask(ScanDuplicates, state, scanCompleted, null);
            scanTask.w();
        }
        return base.Execute(state);
    }

    private bool ScanDuplicates(BackgroundTask task, object state)
    {
        SetState(Option.Option2);
        try
        {
            // Each scan rebuilds the index from scratch, and a dictionary obtained earlier through
            // GetIndex is the same object, so it is emptied too.
            index.entriesByKey.Clear();
            if (sourceDevice.c().x() == MobilePlatformID.Android)
            {
                if (sourceDevice.n().cu() != ConnectionState.Loading)
                {
                    sourceDevice.n().f(null, null);
                }
                // Polls every 500 ms for up to 20000 ms, at most 40 sleeps; if cu() still reads
                // Loading after that, the items present so far are scanned anyway.
                long num = 0L;
                while (sourceDevice.n().cu() == ConnectionState.Loading && num < 20000)
                {
                    System.Threading.Thread.Sleep(500);
                    num += 500;
                }
                foreach (MediaItem2 item in sourceDevice.n().n())
                {
                    if (((IMediaCategory)item).bl() != MediaCategoryType.Music)
                    {
                        continue;
                    }
                    if (base.cl())
                    {
                        break;
                    }
                    // The key joins the lowercased name, artist and album and the size with "_"; a
                    // disabled or empty field adds nothing, but its separator stays. Example: name
                    // "Song", artist "ABBA", album and size off gives "song_abba__"; with album
                    // "Gold" and size 1024 it gives "song_abba_gold_1024".
                    string text = string.Concat(string.Concat(string.Concat(string.Concat(string.Concat(string.Concat((!includeName || string.IsNullOrEmpty(((NamedItem)item).d1())) ? string.Empty : ((NamedItem)item).d1().ToLower(), "_"), (!includeArtist || string.IsNullOrEmpty(((AudioInfo)item).b1())) ? string.Empty : ((AudioInfo)item).b1().ToLower()), "_"), (!includeAlbum || string.IsNullOrEmpty(((AudioInfo)item).b3())) ? string.Empty : ((AudioInfo)item).b3().ToLower()), "_"), includeSize ? ((MediaInfo)item).bw().ToString() : string.Empty);
                    index.AddToIndex(text, item);
                }
                return true;
            }
            // Every platform other than Android takes this path, which repeats the Android steps
            // using q() in place of n().
            Logger.b("ScranDuplicateMedias IOS Device", ZALRELIN.Common.LogLevel.Info);
            if (sourceDevice.q().cu() != ConnectionState.Loading)
            {
                sourceDevice.q().f(null, null);
            }
            long num2 = 0L;
            while (sourceDevice.q().cu() == ConnectionState.Loading && num2 < 20000)
            {
                Logger.b("curDevice.MediaManager.SyncState == SyncState.Loading", ZALRELIN.Common.LogLevel.Info);
                System.Threading.Thread.Sleep(500);
                num2 += 500;
            }
            Logger.b("ScranDuplicateMedias IOS Device Dupicate Media", ZALRELIN.Common.LogLevel.Info);

            foreach (MediaItem2 item2 in sourceDevice.q().n())
            {
                if (((IMediaCategory)item2).bl() != MediaCategoryType.Music)
                {
                    continue;
                }
                if (base.cl())
                {
                    break;
                }
                string text2 = string.Concat(string.Concat(string.Concat(string.Concat(string.Concat(string.Concat((!includeName || string.IsNullOrEmpty(((NamedItem)item2).d1())) ? string.Empty : ((NamedItem)item2).d1().ToLower(), "_"), (!includeArtist || string.IsNullOrEmpty(((AudioInfo)item2).b1())) ? string.Empty : ((AudioInfo)item2).b1().ToLower()), "_"), (!includeAlbum || string.IsNullOrEmpty(((AudioInfo)item2).b3())) ? string.Empty : ((AudioInfo)item2).b3().ToLower()), "_"), includeSize ? ((MediaInfo)item2).bw().ToString() : string.Empty);
                index.AddToIndex(text2, item2);
            }
        }
        catch
        {
        }
        // Any exception, including one thrown while waiting or building keys, is swallowed, so
        // true is returned and the index keeps whatever was added before the failure.
        return true;
    }

    public Option GetState()
    {
        return state;
    }

    public void SetState(Option newState)
    {
        // The previous state is captured first so that handlers receive the new value and then the
        // old one.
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

    public void AddStateChangedHandler(StateTransitionHandler handler)
    {
        // Lock-free add: the combined delegate is stored only if stateChanged still holds the
        // value that was read; otherwise the loop retries with the newer value, so concurrent adds
        // are not lost.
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
        // Uses the same compare-and-swap retry as the add; Delegate.Remove drops the last
        // occurrence of the handler and leaves the list unchanged if the handler is absent.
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
