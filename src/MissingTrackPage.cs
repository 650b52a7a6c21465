/*
 * Runs the missing-track page. When the busy state turns on, a background scan walks the current
 * library playlist and adds each track whose path no longer exists to the model. Tracks announced
 * by the model's AddNewFileMissingTrack event go into the trackListModel that backs the list view.
 * Delete-all runs a second background task that removes each found track from every playlist and
 * from that list. Completion handlers then update the view and the scanning and cleaning flags.
 */
using Ipod.Tasks;
using NewTunesGo.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

public class MissingTrackPage : PresenterBase<AppleMusicModel, MissingTrackListView>
{
    private BackgroundTask cleanTask;

    private ITunesResourceListController listController;

    /// <summary>
    /// Each scan sets this to the playlist item count, and both scan and clean progress divide by
    /// it, so clean progress is measured against all tracks rather than only the missing ones.
    /// </summary>
    private int totalTrackCount;

    private BackgroundTask scanTask;

    private bool scanning;

    private bool cleaning;

    /// <summary>
    /// Backs the list view built in OnModelAttached; model events add to it, ShowMissingTracks
    /// replaces its contents and cleaning removes from it.
    /// </summary>
    private TrackListModel trackListModel = new TrackListModel(new Dictionary<int, ItunesTrack>(), CategoryKind.MissingTracks);

    public MissingTrackPage(AppleMusicModel model, MissingTrackListView view)
        : base(model, view)
    {
    }

    protected override void OnBound()
    {
        base.OnBound();
        GetView().Subscribe<string>("DeleteAllMissingTrack", new EventHandler<ValueEventArgs<string>>(OnDeleteAllRequested));
        GetView().Subscribe<string>("Close", new EventHandler<ValueEventArgs<string>>(OnCloseRequested));
        GetModel().Subscribe<ItunesTrack>("AddNewFileMissingTrack", new EventHandler<ValueEventArgs<ItunesTrack>>(OnMissingTrackAdded));
    }

    protected override void OnUnbound()
    {
        base.OnUnbound();
        // New delegate instances still unsubscribe, because delegates with the same target and
        // method compare equal.
        GetView().Unsubscribe<string>("DeleteAllMissingTrack", new EventHandler<ValueEventArgs<string>>(OnDeleteAllRequested));
        GetView().Unsubscribe<string>("Close", new EventHandler<ValueEventArgs<string>>(OnCloseRequested));
        GetModel().Unsubscribe<ItunesTrack>("AddNewFileMissingTrack", new EventHandler<ValueEventArgs<ItunesTrack>>(OnMissingTrackAdded));
    }

    private void OnCloseRequested(object sender, ValueEventArgs<string> e)
    {
        ClearAndStop();
    }

    public void ClearAndStop()
    {
        // Calls f() on whichever tasks exist, then empties the model's missing-track collection;
        // trackListModel is left as it is.
        if (scanTask != null)
        {
            ((TaskControl)scanTask).f();
        }
        if (cleanTask != null)
        {
            ((TaskControl)cleanTask).f();
        }
        GetModel().GetMissingTracks().Clear();
    }

    private void OnMissingTrackAdded(object sender, ValueEventArgs<ItunesTrack> e)
    {
        GetView().SetCountText(GetModel().GetMissingTrackCount().ToString());
        trackListModel.AddMissingTrack(e.GetValue().GetId(), e.GetValue());
    }

    private void OnDeleteAllRequested(object sender, ValueEventArgs<string> e)
    {
        // Busy is published first, and the cleaning flag is set before w() is called on the new
        // task.
        Publish("IsBusy", true);
        cleanTask = new BackgroundTask(CleanMissingTracks, null, OnCleanCompleted, null);
        SetCleaning(value: true);
        cleanTask.w();
    }

    private bool CleanMissingTracks(BackgroundTask task, object state)
    {
        GetView().SetStateText(ML.GetText("INF_CleanMissingTrackCleaningTitle", "Cleaning Missing iTunes Tracks"));
        GetView().SetStartEnabled(false);
        // The missing count is read once, so the displayed remainder is that figure minus the
        // tracks processed; for example, 12 missing with 5 done shows 7.
        int num = GetModel().GetMissingTrackCount();
        int num2 = 0;
        // The model's collection is only read here: tracks leave the playlists only if the library
        // still indexes them, every track leaves trackListModel, and NotifyMissingTracksChanged
        // runs even when the loop stops early.
        foreach (KeyValuePair<int, ItunesTrack> item in GetModel().GetMissingTracks())
        {
            if (((TaskControl)cleanTask).cl())
            {
                break;
            }
            num2++;
            if (LibraryService.GetLibrary().HasIndex(item.Key))
            {
                foreach (Playlist2 item2 in LibraryService.GetLibrary().ListAll())
                {
                    LibraryService.RemoveFromPlaylist(item2, item.Key);
                }
            }
            trackListModel.RemoveTrack(item.Key);
            // Example: a totalTrackCount of 200 with 50 cleaned gives floor(25.0) = 25 percent.
            GetView().SetProgressPercent((int)Math.Floor((double)num2 / Convert.ToDouble(totalTrackCount) * 100.0));
            GetView().SetCountValue(num - num2);
            Publish("TaskTrackCount", num - num2);
        }
        GetModel().NotifyMissingTracksChanged();
        return true;
    }

    private void OnCleanCompleted(object sender, TaskEventArgs3 e)
    {
        Publish("IsBusy", false);
        Publish("TaskDone", "");
        GetView().HideProgressImage();
        GetView().FinishClean(true);
        SetScanning(value: true);
        SetCleaning(value: false);
    }

    protected override void OnModelAttached()
    {
        // Builds a details-mode list over trackListModel, docks it to fill the context panel, and
        // resets the count and status text before any scan result arrives.
        ITunesResourcesListView listView = new ITunesResourcesListView(CategoryKind.MissingTracks, null);
        listController = new ITunesResourceListController(trackListModel, listView);
        listView.ShowListView();
        ((GControl)listController.GetView()).Dock = DockStyle.Fill;
        listController.GetView().ViewMode(View.Details);
        GetView().GetContextPanel().GControls.Add((GControl)listController.GetView());
        GetView().SetCountText("0");
        GetView().SetStateText(ML.GetText("INF_FixCoversLoading", "Loading..."));
    }

    protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        base.OnModelPropertyChanged(sender, e);
    }

    private bool ScanMissingTracks(BackgroundTask task, object state)
    {
        ILibraryService library = LibraryService.GetLibrary();
        // Without a library the scan returns false at once; it returns true only after every
        // playlist item has been visited.
        if (library != null)
        {
            if (((TaskControl)task).cl())
            {
                return false;
            }
            List<TGPlaylistItem> list = library.GetCurrent().GetItems();
            totalTrackCount = list.Count;
            int num = 0;
            foreach (TGPlaylistItem item in list)
            {
                try
                {
                    if (((TaskControl)task).cl())
                    {
                        return false;
                    }
                    num++;
                    ItunesTrack track = library.GetAt(item.Id);
                    // A track counts as missing only when it exists, its path is non-empty, and
                    // neither a file nor a directory is found at that path.
                    if (track == null || Directory.Exists(track.GetDescription()) || string.IsNullOrEmpty(track.GetDescription()) || File.Exists(track.GetDescription()))
                    {
                        continue;
                    }
                    if (((TaskControl)task).cl())
                    {
                        return false;
                    }
                    GetModel().AddFileMissingTrack(track);
                }
                catch (Exception ex)
                {
                    // A failure on one track is traced and the scan goes on to the next track.
                    Trace.WriteLine($"check itunes track info exception:{ex}");
                }
                finally
                {
                    ((TaskControl)task).ReportProgress((int)Math.Floor((double)num / Convert.ToDouble(totalTrackCount) * 100.0));
                    // Both reports run in finally, so every visited item counts, including skipped
                    // ones, failed ones and the one where a return false exits; for example, item
                    // 3 of 8 reports floor(37.5) = 37.
                    Publish("TaskTrackCount", GetModel().GetMissingTrackCount());
                }
            }
            return true;
        }
        return false;
    }

    internal override void OnBusyChanged(bool busy)
    {
        base.OnBusyChanged(busy);
        if (busy)
        {
            // When busy turns on, a scan task is built with OnScanCompleted and
            // OnScanProgressChanged is passed to its cm(); when busy turns off, the list is
            // refilled from the model's missing tracks.
            scanTask = new BackgroundTask(ScanMissingTracks, null, OnScanCompleted, null);
            ((TaskControl)scanTask).cm(OnScanProgressChanged);
            scanTask.w();
        }
        else
        {
            ShowMissingTracks();
        }
    }

    internal void RefreshView()
    {
        GetView().InvokeStart();
    }

    private void OnScanProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        GetView().SetProgressPercent(e.ProgressPercentage);
    }

    private void ShowMissingTracks()
    {
        trackListModel.ReplaceTracks(GetModel().GetMissingTracks());
    }

    private void OnScanCompleted(object sender, TaskEventArgs3 e)
    {
        GetView().HideProgressImage();
        Publish("ScanDone", "");
        // With nothing found, the view finishes in its not-cleaned form and the start button is
        // not shown; otherwise the status shows the count followed by the localized text.
        if (GetModel().GetMissingTrackCount() <= 0)
        {
            GetView().FinishClean(false);
            return;
        }
        GetView().ShowStartButton();
        GetView().ShowCaption("");
        GetView().SetStateText(GetModel().GetMissingTrackCount().ToString() + " " + string.Format(ML.GetText("INF_CleanMissingTrackLoadDoneInfo", "found missing in iTunes."), new object[0]));
    }

    public bool GetScanning()
    {
        return scanning;
    }

    public void SetScanning(bool value)
    {
        scanning = value;
    }

    public bool GetCleaning()
    {
        return cleaning;
    }

    public void SetCleaning(bool value)
    {
        cleaning = value;
    }
}
