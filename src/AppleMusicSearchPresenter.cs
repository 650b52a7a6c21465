/*
 * Drives a two-phase view for protected .m4p tracks. When busy turns on, a background scan walks
 * the current library's method_18 list. It puts each existing .m4p track with no same-title,
 * same-format copy in another format into the model, then files every model track into the
 * playlist named by MediaConstants.DrmMusicLabel. A view event later starts a second background
 * task that searches each model track once and records the first result's address per track id in
 * youtubeUrls. Both tasks push status, counts and progress into the view, their completion
 * handlers settle the final view state, and CloseAndReset calls f() on both tasks and passes
 * playlistChanged to the navigation control.
 */
using NewTunesGo;
using NewTunesGo.Models;
using NewTunesGo.NewNavigate;
using NewTunesGo.OnlineMusic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;
using WUL.Localization;

public class AppleMusicSearchPresenter : PresenterBase<AppleMusicModel, AppleMusicListView>
{
    /// <summary>
    /// Set at the end of ScanAppleMusic to whether the DrmMusicLabel playlist grew, and handed to
    /// method_49 by CloseAndReset; it stays false until a scan reaches its end.
    /// </summary>
    private bool playlistChanged;

    /// <summary>
    /// Created anew on each search event; OnCancelSearch and CloseAndReset call f() on it when it
    /// exists, and SearchOnYoutube polls its cl() between tracks.
    /// </summary>
    private BackgroundTask searchTask;//获取可下载音乐的任务

    /// <summary>
    /// Size of the method_18 list in the current scan, used as the divisor for its progress
    /// percentage.
    /// </summary>
    private int scanTotal;

    /// <summary>
    /// Created each time busy turns on; CloseAndReset calls f() on it when it exists.
    /// </summary>
    private BackgroundTask scanTask;

    /// <summary>
    /// Keyed by track id, so a track matched twice keeps its first address; handed whole to the
    /// view when the search completes, and its count decides the final status text.
    /// </summary>
    private Dictionary<int, string> youtubeUrls = new Dictionary<int, string>();//记录可以自动下载下来的内容

    /// <summary>
    /// OnSearchCompleted sets it true; outside code reads and writes it through GetIsActive and
    /// SetIsActive.
    /// </summary>
    private bool isActive;

    public AppleMusicSearchPresenter(AppleMusicModel model, AppleMusicListView view) : base(model, view)
    {
    }

    /// <summary>
    /// Wires three view events and one model event to their handlers; OnUnbound removes the same
    /// four under the same names.
    /// </summary>
    protected override void OnBound()
    {
        base.OnBound();
        base.GetView().Subscribe<string>("SearchAppleMusicTrackOnYoutube", new EventHandler<ValueEventArgs<string>>(this.OnSearchOnYoutube));
        base.GetView().Subscribe<string>("Close", new EventHandler<ValueEventArgs<string>>(this.OnClose));
        base.GetView().Subscribe<string>("CancelSearchAppleMusic", new EventHandler<ValueEventArgs<string>>(this.OnCancelSearch));
        base.GetModel().Subscribe<ItunesTrack>("AddNewFileAppleMusicTrack", new EventHandler<ValueEventArgs<ItunesTrack>>(this.OnTrackAdded));
    }
    protected override void OnUnbound()
    {
        base.OnUnbound();
        // Fresh delegates are passed here; C# delegate equality compares target and method, so
        // each equals the one given to Subscribe in OnBound.
        base.GetView().Unsubscribe<string>("SearchAppleMusicTrackOnYoutube", new EventHandler<ValueEventArgs<string>>(this.OnSearchOnYoutube));
        base.GetView().Unsubscribe<string>("Close", new EventHandler<ValueEventArgs<string>>(this.OnClose));
        base.GetView().Unsubscribe<string>("CancelSearchAppleMusic", new EventHandler<ValueEventArgs<string>>(this.OnCancelSearch));
        base.GetModel().Unsubscribe<ItunesTrack>("AddNewFileAppleMusicTrack", new EventHandler<ValueEventArgs<ItunesTrack>>(this.OnTrackAdded));
    }

    private void OnClose(object sender, ValueEventArgs<string> e)
    {
        this.CloseAndReset();
    }
    private void OnCancelSearch(object sender, ValueEventArgs<string> e)
    {
        if (this.searchTask != null) this.searchTask.f();
    }

    /// <summary>
    /// Calls f() on whichever of the two tasks exists, releases the view items, then tells the
    /// navigation control through method_49 whether the scan grew the DRM playlist; that step is
    /// skipped when no Instance exists.
    /// </summary>
    public void CloseAndReset()
    {
        bool flag = this.searchTask != null;
        if (flag)
        {
            this.searchTask.f();
        }
        flag = (this.scanTask != null);
        if (flag)
        {
            this.scanTask.f();
        }
        base.GetView().ReleaseItems();
        //navigate music
        if (MusicLibraryNavigateControl.Instance != null)
        {
            MusicLibraryNavigateControl.Instance.method_49(this.playlistChanged);
        }
    }
    private void OnTrackAdded(object sender, ValueEventArgs<ItunesTrack> e)
    {
        // Count text is refreshed from method_10 before the row for the added track is inserted
        // under its id.
        base.GetView().CountText = base.GetModel().method_10().ToString();
        base.GetView().AddTrack(e.GetValue().GetId(), e.GetValue());
    }
    private void OnSearchOnYoutube(object sender, ValueEventArgs<string> e)
    {
        // Busy is published before the task starts; OnSearchCompleted publishes false once the
        // task finishes.
        this.Publish<bool>("IsBusy", true);
        this.searchTask = new BackgroundTask(new JobCallback(this.SearchOnYoutube), null, new TaskCompletedHandler(this.OnSearchCompleted), null);
        this.searchTask.w();
    }

    /// <summary>
    /// Runs on the search task and sorts each model track into one of three outcomes. A new match
    /// is recorded in youtubeUrls and shown. A match already being downloaded is found among the
    /// download manager's PageUrl values. Otherwise nothing was found. Returns false as soon as
    /// searchTask.cl() is true, true after the last track.
    /// </summary>
    private bool SearchOnYoutube(BackgroundTask task, object state)
    {
        base.GetView().StatusText = ML.GetText("INF_ScanningAppleMusic", "Scanning Apple Music in your library…");
        base.GetView().SearchText = ML.GetText("INF_Cancel");
        int Num = base.GetModel().method_10();//获取列表中m4p的数量
        int num = 0;//记录已经完成的数量

        // Snapshot of the page addresses already downloading, taken once before the loop, so
        // downloads started during the search are not seen.
        List<DownloadTask> downlingTask = NewTunesGo.TunesGoForm.Instance.taskManagePage.DownloadingTasks;
        List<string> lst_me = new List<string>();
        if (downlingTask != null && downlingTask.Count > 0)
        {
            foreach (DownloadTask dt in downlingTask)
            {
                lst_me.Add(dt.PageUrl);
            }
        }

        foreach (KeyValuePair<int, ItunesTrack> keyValuePair in base.GetModel().method_9())
        {
            // Polls searchTask rather than the task argument; a true cl() stops the loop and
            // returns false before the next track.
            if (searchTask.cl()) return false;
            try
            {
                base.GetView().StatusText = string.Format(ML.GetText("INF_SearshMusicFromYoutube", "Search music from YouTube:\"{0}\""), keyValuePair.Value.GetTitle());
                //开始搜索在优兔上可以下载的资源
                string songName = System.Web.HttpUtility.UrlEncode(keyValuePair.Value.GetTitle() + ' ' + keyValuePair.Value.GetFormat());
                // Only the first result is used (page 1, one item). The query is the title and the
                // artist, encoded together.
                List<MediaItem> mvTrackList = MediaSearchService.smethod_0().SearchPage(songName, "", 1,1);
                // The query joins GetTitle and GetFormat with a space before encoding, and only
                // the first result's first attribute value is compared and stored.
                if (mvTrackList.Count > 0 && !lst_me.Contains(mvTrackList[0].Attributes[0].Value))
                {
                    base.GetView().UpdateTrack(keyValuePair.Value.GetId(), mvTrackList[0].Attributes[0].Value,true);
                    // A duplicate id keeps its first address, since Add would throw on a second
                    // one.
                    if (!youtubeUrls.ContainsKey(keyValuePair.Value.GetId()))
                    {
                        youtubeUrls.Add(keyValuePair.Value.GetId(), mvTrackList[0].Attributes[0].Value);
                    }
                }
                else if (mvTrackList.Count > 0 && lst_me.Contains(mvTrackList[0].Attributes[0].Value))
                {
                    //在正在下载的链接中，将这个UI提示为"This track already is added to download list."
                    base.GetView().UpdateTrack(keyValuePair.Value.GetId(), ML.GetText("INF_TrackAlreadyAdded", "This track already added to download list."), false);//提示这个歌已经是在下载中了
                }
                else
                {
                    base.GetView().UpdateTrack(keyValuePair.Value.GetId(), ML.GetText("INF_NoAvailableInYouTube", "No track is available in YouTube."), false);
                }
                // num advances only when the try body completes, so a track that threw is marked
                // unavailable but not counted.
                num++;
                base.GetView().CountText = num.ToString();
                // Percentage floors done over total: 3 of 8 tracks gives 37.5, shown as 37.
                base.GetView().SetProgress((int)Math.Floor((double)num / Convert.ToDouble(Num) * 100.0));
            }
            catch (Exception ex)
            {
                // A failure on one track is logged and the loop moves on to the next.
                System.Diagnostics.Trace.WriteLine("AsyncSearchAppleMusicTrack Exception:" + ex.ToString());
                base.GetView().UpdateTrack(keyValuePair.Value.GetId(), ML.GetText("INF_NoAvailableInYouTube", "No track is available in YouTube."), false);
            }
        }
        return true;
    }

    /// <summary>
    /// Runs when the search task ends. It clears busy, passes youtubeUrls to the view and chooses
    /// status and SearchEnabled by whether any match was found. It then logs counts for the search
    /// and marks the presenter active.
    /// </summary>
    private void OnSearchCompleted(object sender, TaskEventArgs3 args)
    {
        this.Publish<bool>("IsBusy", false);
        base.GetView().HideProgressImage();
        base.GetView().SetYoutubeMatches(this.youtubeUrls);
        if (this.youtubeUrls.Count <= 0)
        {
            base.GetView().CountText = this.youtubeUrls.Count.ToString();
            base.GetView().Caption = "";
            base.GetView().StatusText = ML.GetText("INF_NoAvailableInYouTube", "No track is available in YouTube.");
            base.GetView().SearchEnabled = false;
        }
        else
        {
            //可以下载
            base.GetView().CountText = this.youtubeUrls.Count.ToString();
            base.GetView().Caption = "";
            base.GetView().StatusText = string.Format(ML.GetText("INF_AvailAndDownloadFromYoutube", "{0} are available in YouTube. One-click to download all music and add to Apple Music-Free Playlist."), this.youtubeUrls.Count);
            base.GetView().SearchEnabled = true;
        }
        int countMusic = 0;
        // Counts library tracks whose description is an existing file, the base for the percentage
        // logged below.
        List<ItunesTrack> fileList = LibraryService.smethod_1().ListChildren(LibraryService.smethod_1().GetCurrent().method_6());
        foreach (ItunesTrack song in fileList)
        {
            if(File.Exists(song.GetDescription()))
            {
                countMusic++;
            }
        }
        // AppleMusic_Percent is method_10 over that file count times 100 with two decimals, so 5
        // of 200 files logs 2.50.
        DataCollectLogger.WriteLog("AppleMusic_SearchComplete", new KeyValuePair<string, string>[]
        {
            //记录搜索成功这个事件
            DataCollectLogger.MakePair("AppleMusic_Count", this.GetModel().method_10().ToString()),
            DataCollectLogger.MakePair("AppleMusic_Percent", ((double)this.GetModel().method_10() / (double)countMusic * 100.0).ToString("f2")),
            DataCollectLogger.MakePair("AppleMusic_NotDownload", (LibraryService.smethod_1().GetCurrent().method_18().Count).ToString()),
            DataCollectLogger.MakePair("AppleMusic_vailableDownload", (this.youtubeUrls.Count).ToString())
        });
        this.SetIsActive(true);
    }

    /// <summary>
    /// Columns are keyed by index, and each pair names the sub-item type and its bound property;
    /// column 0 is a checkbox bound to IsSelected.
    /// </summary>
    protected override void OnModelAttached()
    {
        Dictionary<int, KeyValuePair<string, string>> dictionary = new Dictionary<int, KeyValuePair<string, string>>();
        dictionary.Add(0, new KeyValuePair<string, string>("CheckBoxCustomListViewSubItem", "IsSelected"));
        dictionary.Add(1, new KeyValuePair<string, string>("GCustomListViewSubItem", "Name"));
        dictionary.Add(2, new KeyValuePair<string, string>("GCustomListViewSubItem", "Artist"));
        dictionary.Add(3, new KeyValuePair<string, string>("GCustomListViewSubItem", "Album"));
        dictionary.Add(4, new KeyValuePair<string, string>("GCustomListViewSubItem", "YouTube Url"));
        base.GetView().ConfigureColumns(dictionary);
        base.GetView().CountText = "0";
        base.GetView().StatusText = ML.GetText("INF_FixCoversLoading", "loading...");
    }

    protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        base.OnModelPropertyChanged(sender, e);
    }

    /// <summary>
    /// With no tracks in the model the view shows an empty result and stops; otherwise the search
    /// button appears and the status shows the track count.
    /// </summary>
    private void OnScanCompleted(object sender, TaskEventArgs3 args)
    {
        base.GetView().HideProgressImage();
        if (base.GetModel().method_10() <= 0)
        {
            base.GetView().ShowSearchResult(false);
            return;
        }
        base.GetView().ShowSearchButton();
        base.GetView().StatusText = string.Format(ML.GetText("INF_FoundAppleMusic", "{0} found as Apple Music. Search free music from YouTube."), base.GetModel().method_10());
    }
    /// <summary>
    /// Runs on the scan task. An item qualifies when it resolves by Id and its description is an
    /// existing file path ending in .m4p in any case. ListByNameAndKind must also find no entry
    /// with the same title and format whose description is a non-empty, non-.m4p path. Qualified
    /// tracks go into the model through method_22, and afterwards all model tracks are added to the
    /// DrmMusicLabel playlist.
    /// </summary>
    private bool ScanAppleMusic(BackgroundTask task, object state)
    {
        ILibraryService ginterface = LibraryService.smethod_1();
        // Returns false when there is no library service or cl() is already true, before any item
        // is read.
        if (ginterface == null) return false;
        if (task.cl()) return false;

        List<TGPlaylistItem> toGoPlaylists = ginterface.GetCurrent().method_18();
        this.scanTotal = toGoPlaylists.Count;
        int num = 0;

        foreach (TGPlaylistItem toGoPlaylist in toGoPlaylists)
        {

            try
            {
                // cl() is checked before each item and again before the name search; a true value
                // returns false and skips the playlist step.
                if (task.cl()) return false;
                num++;
                ItunesTrack gclass = ginterface.GetAt(toGoPlaylist.Id);//搜索songs中Playlist中的资源
                // These continue statements still pass through finally, so skipped items advance
                // progress too.
                if (gclass == null) continue;
                if (string.IsNullOrEmpty(gclass.GetDescription())) continue;
                if (!System.IO.File.Exists(gclass.GetDescription())) continue;

                if (task.cl()) return false;
                if (gclass.GetDescription().EndsWith(".m4p", StringComparison.OrdinalIgnoreCase))
                {
                    List<ItunesTrack> songs = LibraryService.smethod_1().ListByNameAndKind(gclass.GetTitle(), gclass.GetFormat());
                    bool flag = false;
                    // flag turns true at the first same-title entry with a non-.m4p description;
                    // such a track has another copy and is left out.
                    foreach (ItunesTrack gclass2 in songs)
                    {
                        if (!string.IsNullOrEmpty(gclass2.GetDescription()) && !gclass2.GetDescription().EndsWith(".m4p", StringComparison.OrdinalIgnoreCase))
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (!flag)
                    {
                        this.GetModel().method_22(gclass);
                        this.GetView().CountText = this.GetModel().method_10().ToString();
                    }
                }

            }
            catch (Exception ex3)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("AsyncSanAppleMusicTrack exception:{0}", ex3.ToString()));
            }
            finally
            {
                // Progress is reported for every item, skipped and failed ones included, so item
                // 10 of 50 reports 20.
                task.ReportProgress((int)Math.Floor((double)num / Convert.ToDouble(this.scanTotal) * 100.0));
            }
        }/*搜索排除掉music中可以下载的资源*/
        // The DrmMusicLabel playlist is looked up by name and is created, registered and attached
        // when absent, so the loop below has a playlist to fill.
        Playlist2 hashPlaylist = LibraryService.smethod_1().GetByName(MediaConstants.DrmMusicLabel);
        if (hashPlaylist == null)
        {
            hashPlaylist = new Playlist2();
            hashPlaylist.method_1(MediaConstants.DrmMusicLabel);
            LibraryService.AddPlaylistToLibrary(hashPlaylist);
            LibraryService.smethod_1().Attach(hashPlaylist);
        }

        // Track count before adding; playlistChanged is true only when method_24 grows, for
        // example from 4 to 7.
        int count = hashPlaylist.method_24();
        foreach (KeyValuePair<int, ItunesTrack> keyValuePair2 in this.GetModel().method_9())
        {
            LibraryService.AddPlaylistTrack(hashPlaylist, keyValuePair2.Value.GetId());
        }
        this.playlistChanged = (hashPlaylist.method_24() - count > 0);
        LibraryService.smethod_10(hashPlaylist);
        return true;
    }
    /// <summary>
    /// busy true starts a new scan task with OnScanProgressChanged passed to cm; busy false
    /// rebuilds the track list from the model.
    /// </summary>
    internal override void OnBusyChanged(bool busy)
    {
        base.OnBusyChanged(busy);
        if (busy)
        {
            this.scanTask = new BackgroundTask(new JobCallback(this.ScanAppleMusic), null, new TaskCompletedHandler(this.OnScanCompleted), null);
            this.scanTask.cm(new ProgressChangedEventHandler(this.OnScanProgressChanged));
            this.scanTask.w();
            return;
        }
        this.ShowTracks();
    }
    private void OnScanProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        this.GetView().SetProgress(e.ProgressPercentage);
    }
    /// <summary>
    /// Clears PhotoItems, then adds one row per model track keyed by track id.
    /// </summary>
    private void ShowTracks()
    {
        this.GetView().PhotoItems.Clear();
        foreach (KeyValuePair<int, ItunesTrack> keyValuePair in this.GetModel().method_9())
        {
            this.GetView().AddTrack(keyValuePair.Value.GetId(), keyValuePair.Value);
        }
    }

    public bool GetIsActive()
    {
        return this.isActive;
    }

    public void SetIsActive(bool value)
    {
        this.isActive = value;
    }
}
