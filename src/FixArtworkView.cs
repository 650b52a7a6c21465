/*
 * Finds library tracks that have no cover art, runs an artwork search for each of them and writes
 * the chosen pictures back into the media files. It also holds a helper that passes a video URL to
 * a COM parser and builds a stream list from the parser's XML reply, plus a combo box that draws
 * its border only while active. In the presenter, OnBusyChanged(true) starts a background scan
 * (DoSearchWork) that fills the model's TracksWithoutCover. Each track reported through the
 * model's "AddNewNoneArtwork" event gets a photo item and a child TrackArtworkPresenter, stored in
 * dictionaryArtworkViewItems under the track id. Later view requests use that dictionary to search
 * for artwork (OnRequestFixArtwork and OnQueryArtworkDone) or to save it (DoSaveWork).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using NewTunesGo.Models;
using NewTunesGo.iTunesLibraryManager.Models;
using NewTunesGo.iTunesLibraryManager.Views;
using WUL.Ctrls;
using WUL.Forms;

/// <summary>
/// Presenter that connects the view's fix, save, cancel and close requests to the track model and
/// to one child presenter per track that lacks artwork. It reports progress through the "IsBusy",
/// "TaskTrackCount", "QueryArtworkDone", "ScanDone" and "TaskDone" publications.
/// </summary>
public class ArtworkFixPage : PresenterBase<ArtworkTrackSource, MissingCoverView>
{
    /// <summary>
    /// Created in OnBusyChanged(true); stays null until the first scan, which is why StopAllTasks
    /// checks it.
    /// </summary>
    private BackgroundTask backgroundWorker_Search;
    /// <summary>
    /// Number of tracks pending when the fix request started; OnQueryArtworkDone uses it as the
    /// progress denominator.
    /// </summary>
    private int totalQueryCount;
    private BackgroundTask backgroundWorker_Saving;
    /// <summary>
    /// Set to true by DoSaveWork after the first successful file write; nothing in this class sets
    /// it back to false.
    /// </summary>
    private bool artworkPending;
    /// <summary>
    /// Ids of tracks whose file write finished without an exception; the list is never cleared
    /// here, so it grows across saves.
    /// </summary>
    private List<int> list_SavedMediaInfoTypes = new List<int>();
    /// <summary>
    /// Keyed by the track's OriginalObj.GetId(); DoSaveWork looks items up by the photo item's ID,
    /// so the two ids must agree.
    /// </summary>
    private Dictionary<int, TrackArtworkPresenter> dictionaryArtworkViewItems = new Dictionary<int, TrackArtworkPresenter>();
    /// <summary>
    /// Used as a set of track ids whose artwork search has not yet reported back; the values are
    /// always null.
    /// </summary>
    private Dictionary<int, object> searchArtworkTask = new Dictionary<int, object>();

    public ArtworkFixPage(ArtworkTrackSource page, MissingCoverView control)
        : base(page, control)
    {
    }

    protected override void OnBound()
    {
        base.OnBound();
        GetView().Subscribe<string>("RequestFixArtwork", new EventHandler<ValueEventArgs<string>>(OnRequestFixArtwork));
        GetView().Subscribe<string>("RequestSaveArtwork", new EventHandler<ValueEventArgs<string>>(OnRequestSaveArtwork));
        GetView().Subscribe<string>("CancelSearch", new EventHandler<ValueEventArgs<string>>(OnCancelSearch));
        GetView().Subscribe<string>("CancelSaving", new EventHandler<ValueEventArgs<string>>(OnCancelSaving));
        GetView().Subscribe<string>("Close", new EventHandler<ValueEventArgs<string>>(OnClose));
        GetModel().Subscribe<TrackModel>("AddNewNoneArtwork", new EventHandler<ValueEventArgs<TrackModel>>(OnAddNewNoneArtwork));
    }

    protected override void OnUnbound()
    {
        base.OnUnbound();
        GetView().Unsubscribe<string>("RequestFixArtwork", new EventHandler<ValueEventArgs<string>>(OnRequestFixArtwork));
        GetView().Unsubscribe<string>("RequestSaveArtwork", new EventHandler<ValueEventArgs<string>>(OnRequestSaveArtwork));
        GetView().Unsubscribe<string>("CancelSearch", new EventHandler<ValueEventArgs<string>>(OnCancelSearch));
        GetView().Unsubscribe<string>("CancelSaving", new EventHandler<ValueEventArgs<string>>(OnCancelSaving));
        GetView().Unsubscribe<string>("Close", new EventHandler<ValueEventArgs<string>>(OnClose));
        GetModel().Unsubscribe<TrackModel>("AddNewNoneArtwork", new EventHandler<ValueEventArgs<TrackModel>>(OnAddNewNoneArtwork));
    }

    private void OnClose(object sender, ValueEventArgs<string> e)
    {
        // Closing the view stops the scan and every per-track search and empties the model's
        // missing-cover list.
        StopAllTasks();
    }

    /// <summary>
    /// Asks the view to run the fix request
    /// </summary>
    internal void ShowResults()
    {
        GetView().RequestFix();
    }

    /// <summary>
    /// Asks the view to run the save request
    /// </summary>
    internal void ShowNotice()
    {
        GetView().RequestSave();
    }

    /// <summary>
    /// CloseFixArtworkView()
    /// </summary>
    public void StopAllTasks()
    {
        // The search task exists only after a scan was started, hence the null check.
        if (backgroundWorker_Search != null)
        {
            backgroundWorker_Search.f();
        }

        foreach (KeyValuePair<int, TrackArtworkPresenter> kvpItem in dictionaryArtworkViewItems)
        {
            kvpItem.Value.StopArtworkSearch();
        }

        // Only the model list is cleared here; the child presenters and photo items stay until the
        // next OnBusyChanged(true).
        GetModel().TracksWithoutCover.Clear();
    }

    /// <summary>
    /// CancelAsync event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnCancelSearch(object sender, ValueEventArgs<string> e)
    {
        // Stops every child search and reports completion at once, without waiting for the
        // remaining "QueryArtworkDone" events.
        foreach (KeyValuePair<int, TrackArtworkPresenter> kvpItem in dictionaryArtworkViewItems)
        {
            kvpItem.Value.StopArtworkSearch();
        }

        GetView().ShowFixCompleted();
        this.Publish<bool>("IsBusy", false);
    }

    /// <summary>
    /// Cancel Saving event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnCancelSaving(object sender, ValueEventArgs<string> e)
    {
        // The saving task exists only once a save has been requested.
        if (backgroundWorker_Saving != null)
        {
            backgroundWorker_Saving.f();
        }
        GetView().ShowSaveCompleted();
        this.Publish<bool>("IsBusy", false);
    }

    /// <summary>
    /// AddNewTrackArtwork
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnAddNewNoneArtwork(object sender, ValueEventArgs<TrackModel> e)
    {
        // Both locals are declared outside the lambda so the UI-thread delegate can assign them
        // and the code after SafeInvoke can read them.
        iTunesResourcesImageViewItem photoViewItem = null;
        TrackArtworkPresenter fixArtworkViewItem = null;
        try
        {
            GetView().SafeInvoke(new MethodInvoker(() =>
            {
                photoViewItem = new iTunesResourcesImageViewItem();
                // If the view or its photo collection is unavailable, only the track ID is traced
                // and no presenter is created, so the null check below returns early.
                if ((this.GetView() != null) && (this.GetView().GetPhotoItems() != null))
                {
                    this.GetView().GetPhotoItems().Add(photoViewItem);
                    fixArtworkViewItem = new TrackArtworkPresenter(e.GetValue(), photoViewItem);
                    return;
                }
                System.Diagnostics.Trace.WriteLine(e.GetValue().ID);
            }));
            if (fixArtworkViewItem == null)
            {
                return;
            }
            // 注册事件
            fixArtworkViewItem.Subscribe<int>("QueryArtworkDone", new EventHandler<ValueEventArgs<int>>(OnQueryArtworkDone));
            fixArtworkViewItem.Subscribe<TrackModel>("AddSelectItem", new EventHandler<ValueEventArgs<TrackModel>>(OnAddSelectItem));
            fixArtworkViewItem.Subscribe<TrackModel>("DeleteSelectItem", new EventHandler<ValueEventArgs<TrackModel>>(OnDeleteSelectItem));
            fixArtworkViewItem.Subscribe<TrackModel>("DeleteSelectItem", new EventHandler<ValueEventArgs<TrackModel>>(OnDeleteSelectItem));
            fixArtworkViewItem.Subscribe<TrackModel>("AddedNewArtWark", new EventHandler<ValueEventArgs<TrackModel>>(OnAddedNewArtwork));
            // Dictionary.Add throws on a duplicate track id; the catch below only traces it, and
            // the photo item added above stays in the view.
            dictionaryArtworkViewItems.Add(e.GetValue().OriginalObj.GetId(), fixArtworkViewItem);

            // While tracks are being added, the count text shows the number of tracks without
            // covers.
            this.GetView().SetCountText(GetModel().TracksWithoutCover.Count.ToString());

        }
        catch (Exception eee)
        {
            System.Diagnostics.Trace.WriteLine(eee);
        }
    }

    /// <summary>
    /// Add select trackmodel
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnAddSelectItem(object sender, ValueEventArgs<TrackModel> e)
    {
        // Once the user picks items, the count text switches to the number of picked tracks.
        GetModel().PickedTracks.Add(e.GetValue().ID, e.GetValue());
        GetView().SetCountText(GetModel().PickedTracks.Count.ToString());
    }

    /// <summary>
    /// Delete select track
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnDeleteSelectItem(object sender, ValueEventArgs<TrackModel> e)
    {
        GetModel().PickedTracks.Remove(e.GetValue().ID);
        GetView().SetCountText(GetModel().PickedTracks.Count.ToString());
    }

    /// <summary>
    /// RequestSaveArtWorkInfo event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnRequestSaveArtwork(object sender, ValueEventArgs<string> e)
    {
        // Busy is published and the view switched to its saving state before the background save
        // starts; ProcessCompleted is the completion handler.
        this.Publish<bool>("IsBusy", true);
        GetView().ShowSavingState();
        backgroundWorker_Saving = new BackgroundTask(new JobCallback(DoSaveWork), (object)null, new TaskCompletedHandler(ProcessCompleted), (object)null);
        backgroundWorker_Saving.w();
    }

    /// <summary>
    /// Get saved track id list
    /// </summary>
    /// <returns></returns>
    public List<int> SavedTrackIds()
    {
        // Returns the field itself rather than a copy, so callers see ids added by later saves.
        return list_SavedMediaInfoTypes;
    }

    /// <summary>
    /// DoSaveWork
    /// </summary>
    /// <param name="bw"></param>
    /// <param name="e"></param>
    /// <returns></returns>
    private bool DoSaveWork(BackgroundTask bw, object e)
    {

        // The count is read once; an empty collection returns true without touching progress.
        int count = GetView().GetPhotoItems().Count;
        if (count <= 0)
        {
            return true;
        }
        int i = 0;
        GPhotoView.GPhotoItemCollection photoViewItems = GetView().GetPhotoItems();
        for (; i < count; i++)
        {
            // Cancellation is checked before each item, so a cancel between items returns false
            // and leaves the items already written as they are.
            if (bw.cl())
            {
                return false;
            }
            iTunesResourcesImageViewItem photoItem = photoViewItems[i] as iTunesResourcesImageViewItem;
            // Only checked items are saved; unchecked ones still advance the progress below.
            if ((photoItem != null) && photoItem.HasChecked)
            {
                TrackArtworkPresenter artworkItemViewFixImageItem = dictionaryArtworkViewItems[photoItem.ID];
                // GetDescription() is used as the track's file path; the item is skipped when
                // either the track file or the chosen image file is missing.
                if (!System.IO.File.Exists(artworkItemViewFixImageItem.GetModel().OriginalObj.GetDescription()))
                {
                    continue;
                }
                if (!System.IO.File.Exists(photoItem.FileName))
                {
                    continue;
                }
                try
                {
                    using (ArtworkWriter file = ArtworkWriter.a(artworkItemViewFixImageItem.GetModel().OriginalObj.GetDescription()))
                    {
                        // The chosen image is re-encoded to JPEG bytes before it is wrapped as
                        // artwork.
                        System.Drawing.Image image = System.Drawing.Image.FromFile(photoItem.FileName);
                        ArtworkImage artworkImage = new ArtworkImage(DpiScaler.GetJpegBytes(image));
                        ArtworkPicture picture = null;
                        // If ArtworkImage.f rejects the image, no picture is set, but file.a()
                        // still runs and the track id is still recorded.
                        if (ArtworkImage.f(artworkImage, null))
                            picture = new ArtworkPicture(artworkImage);
                        if (picture != null)
                        {
                            MediaTags tags = file.d();
                            tags.a(new IPicture[] { picture });
                        }

                        // A second cancellation check just before file.a(); returning here still
                        // disposes the writer through the using block.
                        if (bw.cl())
                        {
                            return false;
                        }
                        file.a();
                        // The id is recorded only when no exception was thrown for this item.
                        list_SavedMediaInfoTypes.Add(artworkItemViewFixImageItem.GetModel().OriginalObj.GetId());
                        if (!HasArtworkPending())
                        {
                            SetArtworkPending(true);
                        }

                    }

                }
                catch (Exception eee)
                {
                    // A failure on one track is traced and the loop moves on to the next item.
                    System.Diagnostics.Trace.WriteLine(string.Format("Save Media info Error:{0}", eee));
                }
            }

            // Progress uses i before the increment, so with count 4 it reads 0, 25, 50 and 75
            // while the remaining count reads 3, 2, 1 and 0; the loop never reports 100.
            double currentprogress = Convert.ToDouble(i) / Convert.ToDouble(count) * 100;
            int remaining = count - (i + 1);
            GetView().SetCountText(remaining.ToString());
            GetView().SetProgressPosition(currentprogress);
        }
        return true;
    }

    /// <summary>
    /// Save Track Artwork process completed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ProcessCompleted(object sender, TaskEventArgs3 e)
    {
        // Every child presenter is refreshed so its item reflects what was written, then busy is
        // cleared and "TaskDone" is published.
        GetView().ShowDoneState();
        foreach (KeyValuePair<int, TrackArtworkPresenter> kvp in dictionaryArtworkViewItems)
        {
            kvp.Value.Refresh();
        }
        this.Publish<bool>("IsBusy", false);
        this.Publish<string>("TaskDone", "");
    }

    /// <summary>
    /// 查询专辑封面信息
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnRequestFixArtwork(object sender, ValueEventArgs<string> e)
    {
        // With no child presenters, completion is published at once; the loop below then runs zero
        // times and totalQueryCount becomes 0.
        this.Publish<bool>("IsBusy", true);
        GetView().ShowSearchingState();
        searchArtworkTask.Clear();
        if ((dictionaryArtworkViewItems == null) || (dictionaryArtworkViewItems.Count <= 0))
        {
            GetView().ShowScanDoneState();
            this.Publish<bool>("IsBusy", false);
            this.Publish<string>("QueryArtworkDone", "");
        }
        foreach (KeyValuePair<int, TrackArtworkPresenter> kvp in dictionaryArtworkViewItems)
        {
            // Each child is told OnBusyChanged(true) and its id is marked pending; each completion
            // arrives through "QueryArtworkDone" and removes that id.
            kvp.Value.OnBusyChanged(true);
            if (!searchArtworkTask.ContainsKey(kvp.Key))
            {
                searchArtworkTask.Add(kvp.Key, null);
            }
        }
        totalQueryCount = searchArtworkTask.Count;
    }

    /// <summary>
    /// New artwork added for a track
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnAddedNewArtwork(object sender, ValueEventArgs<TrackModel> e)
    {
        GetView().ShowSaveButton();
    }

    /// <summary>
    /// Search Artwork Done event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnQueryArtworkDone(object sender, ValueEventArgs<int> e)
    {
        System.Diagnostics.Trace.WriteLine("Artwork Done! :" + e.GetValue());
        // An id that is not pending is ignored, but the current pending count is still published.
        if (searchArtworkTask.ContainsKey(e.GetValue()))
        {
            searchArtworkTask.Remove(e.GetValue());
        }

        int currentsearchresourcecount = searchArtworkTask.Count;
        this.Publish<int>("TaskTrackCount", currentsearchresourcecount);
        if (currentsearchresourcecount == 0)
        {
            // Successes are counted over the model's TracksWithoutCover, by asking each track's
            // wrapper whether it now has artwork.
            int successfinds = 0;
            foreach (KeyValuePair<int, TrackModel> kvp in GetModel().TracksWithoutCover)
            {
                if (kvp.Value.WrapperObj.HasArtwork())
                {
                    successfinds++;
                }
            }
            this.Publish<bool>("IsBusy", false);
            this.Publish<string>("QueryArtworkDone", "");
            GetView().ShowFixResult(successfinds, GetModel().TracksWithoutCover.Count);
        }
        else
        {
            // For example, with 10 queries and 4 still pending, progress is (10 - 4) / 10 * 100 =
            // 60.
            double currentprogress = (Convert.ToDouble(totalQueryCount - currentsearchresourcecount) / Convert.ToDouble(totalQueryCount)) * 100;
            GetView().SetProgressPosition(currentprogress);
        }
    }

    /// <summary>
    /// When open FixArtworkView from MenuView
    /// </summary>
    /// <param name="firstfetch"></param>
    internal override void OnBusyChanged(bool firstfetch)
    {
        // true resets the page and starts a new library scan; false only calls OnModelAttached,
        // which is empty here.
        base.OnBusyChanged(firstfetch);
        if (firstfetch)
        {
            // Photo items, child presenters and picked tracks are all dropped before the new scan,
            // so stale ids cannot reach DoSaveWork.
            GetView().GetPhotoItems().Clear();
            foreach (KeyValuePair<int, TrackArtworkPresenter> kvpItem in dictionaryArtworkViewItems)
            {
                kvpItem.Value.StopArtworkSearch();
            }
            dictionaryArtworkViewItems.Clear();
            GetModel().PickedTracks.Clear();
            backgroundWorker_Search = new BackgroundTask(new JobCallback(DoSearchWork), (object)null, new TaskCompletedHandler(OnSearchCompleted), (object)null);
            backgroundWorker_Search.cm(new System.ComponentModel.ProgressChangedEventHandler(OnSearchProgressChanged));
            backgroundWorker_Search.w();
            GetView().ShowLoadingState();
        }

        else
        {
            // OnModelAttached has an empty body in this class.
            OnModelAttached();
        }
    }

    /// <summary>
    /// Process changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnSearchProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
    {
        // Forwards the percentage passed to ReportProgress in DoSearchWork to the view's progress
        // bar.
        GetView().SetProgressPosition((double)e.ProgressPercentage);
    }

    /// <summary>
    /// 查找到所有没有专辑封面的歌曲
    /// </summary>
    /// <param name="bw"></param>
    /// <param name="e"></param>
    private bool DoSearchWork(BackgroundTask bw, object e)
    {
        // If no library service is available, the scan returns false without touching the model.
        ILibraryService currentMediaLib = LibraryService.smethod_1();
        if (currentMediaLib != null)
        {
            // 加载当前媒体库中Tracks
            GetModel().TracksWithoutCover.Clear();
            // i starts at -1 and is incremented first, so the first pass uses index 0. The loop
            // makes one extra pass with i equal to count, which indexes nothing but reports 100;
            // with count 3 the reports are 0, 33, 66 and 100.
            int i = -1;
            int count = currentMediaLib.GetCurrent().method_18().Count;
            do
            {
                i++;
                if (bw.cl())
                {
                    return false;
                }
                try
                {
                    if (i < count)
                    {
                        TGPlaylistItem item = currentMediaLib.GetCurrent().method_18()[i];
                        // 们使用助手类来获取track,track中封装了相关方法可以直接获取其他所需数据
                        ItunesTrack oTrack = LibraryService.smethod_1().GetAt(item.Id);
                        // continue inside the try still runs the finally block, so skipped tracks
                        // also report progress and the running count.
                        if (oTrack == null) continue;
                        // Only entries whose description names an existing file, not a directory
                        // and not empty, are examined.
                        if (System.IO.Directory.Exists(oTrack.GetDescription())) continue;
                        if (string.IsNullOrEmpty(oTrack.GetDescription())) continue;
                        if (!System.IO.File.Exists(oTrack.GetDescription())) continue;

                        // Filter
                        TrackModel currItemMthModel = new TrackModel(oTrack.GetId(), oTrack, CategoryKind.Artwork);
                        if (bw.cl())
                        {
                            return false;
                        }
                        // A track is added only when its wrapper reports no artwork and its ID is
                        // not already listed; the model's method_3 receives it.
                        if ((!currItemMthModel.WrapperObj.HasArtwork()) && (!GetModel().TracksWithoutCover.ContainsKey(currItemMthModel.ID)))
                        {
                            if (bw.cl())
                            {
                                return false;
                            }
                            GetModel().method_3(currItemMthModel.ID, currItemMthModel);
                        }
                    }
                }
                catch (Exception eee)
                {
                    // An exception for one track is traced and the scan continues with the next
                    // index.
                    System.Diagnostics.Trace.WriteLine(string.Format("check itunes track artwork info exception:{0}", eee));
                }

                finally
                {
                    bw.ReportProgress((int)Math.Floor((i / Convert.ToDouble(count)) * 100));
                    // Publishes the running number of tracks without covers after every index.
                    this.Publish<int>("TaskTrackCount", GetModel().TracksWithoutCover.Count);
                }
            }
            while (i < currentMediaLib.GetCurrent().method_18().Count);
            return true;

        }

        return false;
    }

    /// <summary>
    /// Search process complete
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnSearchCompleted(object sender, TaskEventArgs3 e)
    {
        // The view switches to its scan-done state and "ScanDone" is published.
        GetView().ShowScanDoneState();
        this.Publish<string>("ScanDone", "");
    }

    /// <summary>
    /// UpdateOtherParameters
    /// </summary>
    protected override void OnModelAttached()
    {

    }

    /// <summary>
    /// Whether saved artwork is pending
    /// </summary>
    /// <returns></returns>
    public bool HasArtworkPending()
    {
        return this.artworkPending;
    }
    /// <summary>
    /// Set whether saved artwork is pending
    /// </summary>
    /// <param name="value"></param>
    public void SetArtworkPending(bool value)
    {
        this.artworkPending = value;
    }

}


/// <summary>
/// Passes a video URL to a COM parser and blocks until the parser's XML callback fills the stream
/// list or 30 seconds pass. Each stream is matched by its "itag" code against
/// VideoStreamInfo.KnownStreams.
/// </summary>
public class VideoStreamFinder
{
    /// <summary>
    /// Signal of data receiving 
    /// </summary>
    private AutoResetEvent dataReceived;
    /// <summary>
    /// Video parser instance
    /// </summary>
    private IVideoParser parser;
    /// <summary>
    /// Parsed streams
    /// </summary>
    private List<VideoStreamInfo> streams = new List<VideoStreamInfo>();
    // Fields to pass on to videoplayback http request
    private string cookie = "";
    private string userAgent = "";
    /// <summary>
    /// Constructor
    /// </summary>
    public VideoStreamFinder()
    { CreateParser(); }
    /// <summary>
    /// Create parser instance
    /// </summary>
    private bool CreateParser()
    {
        // Returns false with parser left null when the download package is not ready; the
        // constructor ignores the result, so FindStreams tries again later.
        if (!ComponentChecker.EnsureDownloadPackageReady())
        {
            return false;
        }
        // OnParseCompleted is passed to the parser as a ParseCompletedDelegate; it fills the
        // stream list and signals the waiting FindStreams.
        parser = (IVideoParser)new VideoParserCom();
        parser.imethod_0();
        parser.imethod_3(AppStartup.ReqServiceLogPath);
        parser.imethod_0(new ParseCompletedDelegate(OnParseCompleted));
        return true;
    }
    /// <summary>
    /// Query UrlModel
    /// </summary>
    /// <param name="videoUrl"></param>
    /// <returns></returns>
    public List<VideoStreamInfo> FindStreams(string videoUrl)
    {
        // The event is created on demand because the finally block below closes and nulls it after
        // every call.
        if (dataReceived == null)
        {
            dataReceived = new AutoResetEvent(false);
        }
        // If the parser still cannot be created, the list is returned as it is, possibly holding
        // results from an earlier call.
        if (parser == null && !CreateParser())
        {
            return this.streams;
        }
        // Clears any stale signal so the wait below ends only for this request.
        dataReceived.Reset();
        if (videoUrl == null)
        {
            throw new ArgumentNullException("videoUrl");
        }
        try
        {
            parser.imethod_4(cookie);
            parser.imethod_2(videoUrl);
            // Waits at most 30000 ms and ignores whether the wait timed out; a timeout returns
            // whatever the list holds.
            dataReceived.WaitOne(30000, false);
        }
        catch (Exception e)
        {
            System.Diagnostics.Trace.WriteLine(e.Message);
        }
        finally
        {
            // The field is nulled before the event is closed; OnParseCompleted checks the field
            // for null before signalling.
            AutoResetEvent @event = dataReceived;
            dataReceived = null;
            @event.Close();
        }
        // The same list instance is returned on every call, and OnParseCompleted clears it, so
        // earlier returned results change too.
        return this.streams;
    }
    /// <summary>
    /// Update UrlModel
    /// </summary>
    /// <param name="xml"></param>
    /// <param name="state"></param>
    private void OnParseCompleted(string xmlText, out int state)
    {
        // The list is emptied before parsing, so malformed or empty XML leaves no streams.
        this.streams.Clear();
        state = -1;
        if (!string.IsNullOrEmpty(xmlText))
        {
            XmlDocument xml = new XmlDocument();
            try
            {
                xml.LoadXml(xmlText);
            }
            catch (XmlException)
            {
                // On malformed XML, state becomes 1 and the method returns without signalling the
                // event.
                state = 1;
                if (dataReceived != null)
                {
                    dataReceived.Close();
                }
                return;
            }
            // 读取XML文档
            XmlElement builder = xml.DocumentElement;
            // 获取Title, Cookie
            string title = DpiScaler.GetSafeFileName(DpiScaler.DecodeHtmlEntities(DpiScaler.DecodeHtmlEntities(builder.GetAttribute("title"))), '_');
            string cookieValue = builder.GetAttribute("cookie");

            // An empty cookie attribute keeps the previous cookie; GetAttribute returns an empty
            // string when the attribute is missing.
            if (!string.IsNullOrEmpty(cookieValue))
            {
                cookie = cookieValue;
            }
            this.userAgent = builder.GetAttribute("user_agent");

            foreach (XmlNode node in builder.ChildNodes)
            {
                XmlElement element;
                // Only child elements named "stream" are read; each of their "segment" children
                // carries a stream URL as its text.
                if (((element = node as XmlElement) != null) && (string.Compare(element.Name, "stream") == 0))
                {
                    int outerQuality = int.Parse(element.GetAttribute("quality"));

                    foreach (XmlNode seg in element.ChildNodes)
                    {
                        if (string.Compare(seg.Name, "segment") == 0)
                        {
                            XmlElement order = (XmlElement)seg;
                            // The "itag" value is taken from the segment URL's query and parsed
                            // with int.Parse.
                            string str2 = PathNormalizer.a(new Uri(order.InnerText).Query)["itag"];
                            int innerFormatCode = int.Parse(str2);
                            VideoStreamInfo info = null;
                            // 匹配existsInfo
                            foreach (VideoStreamInfo exists in VideoStreamInfo.KnownStreams)
                            {
                                if (exists.GetItag() == innerFormatCode)
                                {
                                    info = exists;
                                    break;
                                }
                            }
                            if (info != null)
                            {
                                VideoStreamInfo info3 = new VideoStreamInfo(info);
                                info3.SetUrl(order.InnerText.ToString());
                                info3.SetTitle(title);
                                info3.SetIsEncrypted(false);
                                info = info3;
                            }
                            else
                            {
                                // An unknown itag still yields an entry, built from the code
                                // alone, with only the URL set and no title.
                                VideoStreamInfo info2 = new VideoStreamInfo(innerFormatCode);
                                info2.SetUrl(order.InnerText.ToString());
                                info = info2;
                            }
                            this.streams.Add(info);
                        }
                    }
                }
            }
        }
        // After success or empty input, state is 1 and the event is set, which wakes the waiting
        // FindStreams.
        state = 1;
        if (dataReceived != null)
        {
            dataReceived.Set();
        }
    }
    /// <summary>
    /// Dispose
    /// </summary>
    public void Release()
    {
        // Exceptions are swallowed. A nulled parser makes the next FindStreams create a new one.
        try
        {
            if (dataReceived != null)
                dataReceived.Close();
            if (parser != null)
            {
                parser.imethod_1();
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(parser);
                parser = null;
            }
        }
        catch
        { }
    }
}

/// <summary>
/// A combo box whose border is drawn by the base class only while it is hot, focused or pressed.
/// </summary>
[System.ComponentModel.ToolboxItem(true)]
public class ActiveBorderComboBox : GComboBox
{
    /// <summary>
    /// Constructor
    /// </summary>
    public ActiveBorderComboBox()
    {
    }
    /// <summary>
    /// In any other state nothing is drawn, so the idle control has no visible border.
    /// </summary>
    protected override void OnPaintBorder(SkinPaintEventArgs e)
    {
        if (Hot || Focused || Pressed)
        {
            base.OnPaintBorder(e);
        }
    }
}
