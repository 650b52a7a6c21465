/*
 * Copies pending changes from a source library service into the iTunes library loaded through
 * ITunesLibraryHelper, as one background task. Execute runs a fall-through chain of steps: Init
 * queues artists, albums, tracks and playlists whose state is not Normal; then artists, albums,
 * tracks and playlists are written in that order; the library is saved and unloaded, queued items
 * get the Normal state and temporary files are removed. The order matters because the three id
 * maps are filled by earlier steps and read by later ones. Album and artist ids that differ from
 * the source are recorded before tracks are linked to them, and changed track ids are recorded
 * before favourites and playlist items are written. Counters for the library size, the task total
 * and the items not yet visited are exposed for reporting and written to the finish log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Web;
using ZALRELIN.Common;
using Syromex.iTunes;
using NewTunesGo.Models;
using iTunesLib;

namespace NewTunesGo
{
    public partial class SyncLibraryTaskItem : BackgroundTask
    {
        /// <summary>
        /// Number of root entries in the source library, set by Init from ListRoots() and reported
        /// through LibraryFileNum and the finish log.
        /// </summary>
        private int libraryFileNum;
        /// <summary>
        /// 媒体库文件总数
        /// </summary>
        public int LibraryFileNum
        {
            get { return libraryFileNum; }
        }
        /// <summary>
        /// Sum of the four queue sizes computed by Init; zero makes Execute clean up and stop
        /// before any writing step.
        /// </summary>
        private int totalTaskNum;
        /// <summary>
        /// 任务总数
        /// </summary>
        public int TotalTaskNum
        {
            get { return totalTaskNum; }
        }
        /// <summary>
        /// Set to totalTaskNum before the sync steps and lowered by one for each queued item a sync
        /// loop visits, whatever its state, so during a run it counts items not yet reached; for
        /// example 10 queued items with 4 visited gives 6.
        /// </summary>
        private int failTaskNum;
        /// <summary>
        /// 失败的文件数
        /// </summary>
        public int FailTaskNum
        {
            get { return failTaskNum; }
        }
        /// <summary>
        /// Work queues filled by Init: artists and albums in source order, tracks and playlists
        /// grouped Add, then Modify, then Delete. After a completed run IsSynchronizedAttribute
        /// passes the Normal state to every entry.
        /// </summary>
        private List<ArtistSyncItem> NeedSyncArtists = new List<ArtistSyncItem>();
        private List<AlbumSyncItem> NeedSyncAlbums = new List<AlbumSyncItem>();
        private List<ItunesTrack> NeedSyncTracks = new List<ItunesTrack>();
        private List<Playlist2> NeedSyncPlaylists = new List<Playlist2>();

        /// <summary>
        /// Maps a source track id to the id reported by the track SyncTrack added for it, recorded
        /// only when the two differ; favourites and playlist rebuilding translate ids through it,
        /// and an id with no entry is used unchanged.
        /// </summary>
        private Dictionary<int, int> DicChangeIdTracks = new Dictionary<int, int>();
        /// <summary>
        /// Filled by SyncAlbum with method_2() of each added album mapped to g() of the returned
        /// album when they differ; SyncTrack reads it with a track's GetTotalTracks() value.
        /// </summary>
        private Dictionary<int, int> DicAlbumIdTracks = new Dictionary<int, int>();
        /// <summary>
        /// Filled the same way by SyncArtist, mapping method_2() to c() of the returned artist;
        /// SyncTrack reads it with a track's GetTotalDiscs() value.
        /// </summary>
        private Dictionary<int, int> DicArtistIdTracks = new Dictionary<int, int>();
        private ILibraryService SourceLibrary;
        /// <summary>
        /// Set by LoadiTunesLibrary from ITunesLibraryHelper.Library(); every writing step goes
        /// through it, so it must be non-null before SyncArtist runs.
        /// </summary>
        private ITunesLibrary TargetLibrary;

        /// <summary>
        /// 同步当前步骤
        /// </summary>
        private SyncTaskStep TaskStep;

        /// <summary>
        /// Keeps the given library, though Execute replaces SourceLibrary with
        /// LibraryService.GetMusicLibraryNoLoad() before any step reads it.
        /// </summary>
        public SyncLibraryTaskItem(ILibraryService sourceLibrary)
        {
            this.SourceLibrary = sourceLibrary;
        }

        /// <summary>
        /// Runs the steps from the one named by TaskStep onward using goto case fall-through and
        /// returns true on every path, failures included. An exception from any step lands in the
        /// catch below and skips every step after it, including the save, the state reset and the
        /// cleanup.
        /// </summary>
        protected override bool Execute(object args)
        {
            // Start time for the SaveTime value, which the finish log records in milliseconds.
            DateTime startTime = DateTime.Now;
            try
            {
                LoadiTunesLibrary();
                // From here on all source reads go through this library, so the library the
                // constructor received is not used by the steps.
                SourceLibrary = LibraryService.GetMusicLibraryNoLoad();
                // None and LoadSyncdata start from scratch with Init; any later step value resumes
                // at that step with whatever the queues and maps already hold.
                switch (TaskStep)
                {
                    case SyncTaskStep.None:
                    case SyncTaskStep.LoadSyncdata://加载同步数据 获取任务 任务总数为0 直接完成
                        Init();
                        // With nothing queued there is nothing to write: temporary files are still
                        // cleared, but no sync step runs and no finish log is written.
                        if (totalTaskNum > 0)
                        {
                            // Start the not-yet-visited count at the full total; each sync loop
                            // lowers it once per item.
                            failTaskNum = totalTaskNum;
                            goto case SyncTaskStep.LoadItunesLibrary;
                        }
                        else
                        {
                            ClearCache();
                        }
                        return true;
                    case SyncTaskStep.LoadItunesLibrary:

                        // Reuses the library already loaded at the top of Execute when
                        // ITunesLibraryHelper still returns one, so a second load is attempted
                        // only if the first gave null.
                        if (LoadiTunesLibrary())
                        {
                            DataCollectLogger.WriteLog("StartSaveToLib", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("SaveToLib_type", "iTunes lib") });
                            goto case SyncTaskStep.SyncArtist;
                        }
                        else
                        {
                            // Without an iTunes library the source is closed and the run ends as a
                            // success with the alternative save type logged; no cleanup, state
                            // reset or finish log happens.
                            SourceLibrary.Close();
                            DataCollectLogger.WriteLog("StartSaveToLib", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("SaveToLib_type", "TG lib") });
                            return true;
                        }
                    case SyncTaskStep.SyncArtist://同步艺术家
                        SyncArtist();
                        goto case SyncTaskStep.SyncAlbum;
                    case SyncTaskStep.SyncAlbum:
                        SyncAlbum();
                        goto case SyncTaskStep.SyncTrack;
                    case SyncTaskStep.SyncTrack:
                        SyncTrack();
                        goto case SyncTaskStep.SyncPlaylist;
                    case SyncTaskStep.SyncPlaylist:
                        SyncPlaylist();
                        goto case SyncTaskStep.SaveItunesLibrary;
                    case SyncTaskStep.SaveItunesLibrary:
                        ITunesLibraryHelper.SaveLibrary();
                        ITunesLibraryHelper.UnloadLibrary();
                        // Only this step breaks out of the switch, so the state reset, cleanup and
                        // finish log below run only after a full pass through save and unload.
                        break;
                    default:
                        return true;
                }
                // A run that throws before this point never reaches this call, so its queued items
                // are not passed the Normal state.
                IsSynchronizedAttribute();
                ClearCache();
                // Success count is TotalTaskNum minus FailTaskNum, for example 11 queued with 0
                // unvisited logs 11 successes; SaveTime is the elapsed time since startTime in
                // milliseconds.
                DataCollectLogger.WriteLog("SaveToLibFinished", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Library_MusicCount", LibraryFileNum.ToString()), DataCollectLogger.MakePair("SaveMedias", TotalTaskNum.ToString()), DataCollectLogger.MakePair("SuccessMedia", (TotalTaskNum - FailTaskNum).ToString()), DataCollectLogger.MakePair("FailMedias", FailTaskNum.ToString()), DataCollectLogger.MakePair("SaveTime", (DateTime.Now - startTime).TotalMilliseconds.ToString()) });
                LibraryService.FinishOutputiTunesLib();
            }
            catch (Exception ex)
            {
                // Any exception is handed to Logger.a and swallowed; the caller still receives
                // true.
                Logger.a(ex);
            }
            return true;
        }

        /// <summary>
        /// Passes the Normal state's name to each queued artist, album, track and playlist, the
        /// same string Init compares against when choosing artists and albums to queue.
        /// </summary>
        private void IsSynchronizedAttribute()
        {
            foreach (ArtistSyncItem syncArtist in NeedSyncArtists)
            {
                syncArtist.method_1(OperatorState.Normal.ToString());
            }
            foreach (AlbumSyncItem syncAlbum in NeedSyncAlbums)
            {
                syncAlbum.method_1(OperatorState.Normal.ToString());
            }
            foreach (ItunesTrack syncTrack in NeedSyncTracks)
            {
                syncTrack.SetStatus(OperatorState.Normal.ToString());
            }
            foreach (Playlist2 syncPlaylist in NeedSyncPlaylists)
            {
                syncPlaylist.method_3(OperatorState.Normal.ToString());
            }
        }

        /// <summary>
        /// Best-effort cleanup run after a full sync or when nothing was queued; the empty catch
        /// means a failure in any of these steps never changes Execute's result.
        /// </summary>
        private void ClearCache()
        {
            try
            {
                SourceLibrary.Refresh();
                // The source here is iTunes' own library file: only a separate copy is deleted.
                if (SourceLibrary is FileLibrary && (SourceLibrary as FileLibrary).GetFullFilePath() != ItunesLibraryLoader.GetItunesMusicPath())
                {
                    if (File.Exists((SourceLibrary as FileLibrary).GetFullFilePath()))
                    {
                        File.Delete((SourceLibrary as FileLibrary).GetFullFilePath());
                    }
                }
                // The artwork cache directory is deleted recursively, contents included.
                if (Directory.Exists(AppUtil.ArtworkCacheDirectory()))
                {
                    Directory.Delete(AppUtil.ArtworkCacheDirectory(), true);
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds the four work queues and the task total. It appends to the lists and adds to
        /// totalTaskNum without resetting them, so each call counts on top of the values already
        /// held.
        /// </summary>
        private void Init()
        {
            libraryFileNum = SourceLibrary.ListRoots().Count;
            // Artists and albums are queued for any state other than Normal; only those in the Add
            // state lead to writes later, the rest are just counted as visited.
            foreach (ArtistSyncItem artist in SourceLibrary.ListTypes())
            {
                if (artist.method_0() != OperatorState.Normal.ToString())//不是normal状态入队
                {
                    NeedSyncArtists.Add(artist);
                }
            }
            foreach (AlbumSyncItem album in SourceLibrary.ListGroups())
            {
                if (album.method_0() != OperatorState.Normal.ToString()) //不是normal状态入队
                {
                    NeedSyncAlbums.Add(album);
                }
            }
            // Tracks are gathered by state in Add, Modify, Delete order, so SyncTrack handles
            // every addition before any modify or delete.
            foreach (ItunesTrack trackAdd in SourceLibrary.ListEntriesByState(OperatorState.Add))
            {
                NeedSyncTracks.Add(trackAdd);
            }
            foreach (ItunesTrack trackModify in SourceLibrary.ListEntriesByState(OperatorState.Modify))
            {
                NeedSyncTracks.Add(trackModify);
            }
            foreach (ItunesTrack trackDelete in SourceLibrary.ListEntriesByState(OperatorState.Delete))
            {
                NeedSyncTracks.Add(trackDelete);
            }
            // Playlists follow the same Add, Modify, Delete order.
            foreach (Playlist2 playlistAdd in SourceLibrary.ListByState(OperatorState.Add))
            {
                NeedSyncPlaylists.Add(playlistAdd);
            }
            foreach (Playlist2 playlistModify in SourceLibrary.ListByState(OperatorState.Modify))
            {
                NeedSyncPlaylists.Add(playlistModify);
            }
            foreach (Playlist2 playlistDelete in SourceLibrary.ListByState(OperatorState.Delete))
            {
                NeedSyncPlaylists.Add(playlistDelete);
            }
            // Example: 2 artists, 1 album, 5 tracks and 3 playlists give a total of 11.
            totalTaskNum = totalTaskNum + NeedSyncArtists.Count;//艺术家任务数量
            totalTaskNum = totalTaskNum + NeedSyncAlbums.Count;//专辑任务数量
            totalTaskNum = totalTaskNum + NeedSyncTracks.Count;//歌曲任务数量
            totalTaskNum = totalTaskNum + NeedSyncPlaylists.Count;//播放列表任务
        }

        /// <summary>
        /// Calls CloseLibraryLock and LoadLibrary only when the helper returns no library, then
        /// caches whatever Library() returns; the result is false only when that is still null.
        /// </summary>
        private bool LoadiTunesLibrary()
        {
            if (ITunesLibraryHelper.Library() == null)
            {
                ITunesLibraryHelper.CloseLibraryLock();
                ITunesLibraryHelper.LoadLibrary();
            }
            TargetLibrary = ITunesLibraryHelper.Library();
            if (TargetLibrary != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For each queued artist in the Add state, passes method_6() to TargetLibrary.r().a and
        /// records the returned item's c() against the source's method_2() when they differ. Other
        /// states are counted as visited but nothing is written for them.
        /// </summary>
        private void SyncArtist()
        {
            // Progress restarts at 0 in each step, so the reported percentage is per step, not for
            // the whole run.
            OnProgress(new ProgressWithFlagsEventArgs(0, null));//同步开始记录0
            int totalCount = NeedSyncArtists.Count;
            double currentNumIncrease = 0;
            foreach (ArtistSyncItem artist in NeedSyncArtists)
            {
                failTaskNum--;
                // Progress advances only for Add artists, so with other states queued the value
                // stops below 100; for example 3 Add artists among 4 queued end at 75.
                if (artist.method_0() == OperatorState.Add.ToString())
                {
                    ArtistItem iTunesArtist = TargetLibrary.r().a(artist.method_6());
                    if (artist.method_2() != iTunesArtist.c())
                    {
                        // Dictionary.Add throws on a repeated key, so two added artists with the
                        // same method_2() value would end the run in Execute's catch.
                        DicArtistIdTracks.Add(artist.method_2(), iTunesArtist.c());
                    }
                    currentNumIncrease++;
                    // currentNumIncrease is a double, so 1 of 3 gives 33 rather than the 0 that
                    // integer division would give.
                    OnProgress(new ProgressWithFlagsEventArgs((int)(currentNumIncrease / totalCount * 100), null));//刷新进度
                }
            }
        }

        /// <summary>
        /// Same pattern as SyncArtist for albums: for Add entries it passes method_6(), an empty
        /// string and AlbumType.Cp to TargetLibrary.q().a, passes method_8() to the result's a, and
        /// maps method_2() to g() when they differ, for SyncTrack to use.
        /// </summary>
        private void SyncAlbum()
        {
            OnProgress(new ProgressWithFlagsEventArgs(0, null));//同步开始记录0
            int totalCount = NeedSyncAlbums.Count;
            double currentNumIncrease = 0;
            foreach (AlbumSyncItem album in NeedSyncAlbums)
            {
                failTaskNum--;
                if (album.method_0() == OperatorState.Add.ToString())
                {
                    AlbumItem iTunesAlbum = TargetLibrary.q().a(album.method_6(), "", AlbumType.Cp);
                    iTunesAlbum.a(album.method_8());
                    if (album.method_2() != iTunesAlbum.g())
                    {
                        DicAlbumIdTracks.Add(album.method_2(), iTunesAlbum.g());
                    }
                    currentNumIncrease++;
                    OnProgress(new ProgressWithFlagsEventArgs((int)(currentNumIncrease / totalCount * 100), null));//刷新进度
                }
            }
        }

        /// <summary>
        /// Writes queued tracks by state, then the favourites. Add passes the core fields to
        /// TargetLibrary.m().a and the rest through further calls on the result; Modify takes the
        /// target entry by source id and writes only differing values; Delete calls m().b only when
        /// m().c returns true. A Modify whose target entry is null is skipped without advancing
        /// progress.
        /// </summary>
        private void SyncTrack()
        {
            OnProgress(new ProgressWithFlagsEventArgs(0, null));//同步开始记录0
            int totalCount = NeedSyncTracks.Count;
            double currentNumIncrease = 0;
            ItemSource iTunesTrack;
            foreach (ItunesTrack tgTrack in NeedSyncTracks)
            {
                failTaskNum--;
                if (tgTrack.GetStatus() == OperatorState.Add.ToString())
                {
                    ItemSource addTrack = TargetLibrary.m().a(tgTrack.GetTitle(), tgTrack.GetDescription(), tgTrack.GetTrackNumber(), tgTrack.GetPlayCount(), tgTrack.GetTempo(), tgTrack.GetDuration(), tgTrack.GetVolume(), tgTrack.GetRating());
                    // The source id is mapped only when ao() on the added track differs, so
                    // favourites and playlist rebuilding can reach the new id later.
                    if (tgTrack.GetId() != addTrack.ao())
                    {
                        DicChangeIdTracks.Add(tgTrack.GetId(), addTrack.ao());
                    }
                    addTrack.g(tgTrack.GetFormat());
                    addTrack.q(tgTrack.GetGenre());
                    addTrack.l(tgTrack.GetAlbum());
                    addTrack.b(tgTrack.GetFlags());
                    addTrack.h(tgTrack.GetBitrate());
                    addTrack.t(tgTrack.GetScore());
                    addTrack.l(tgTrack.GetSkipCount());
                    addTrack.y(tgTrack.GetYear());
                    // Optional values are written only when set: a date after DateTime.MinValue,
                    // non-empty lyrics, grouping and composer, and a positive plays value;
                    // otherwise no call is made for them.
                    if (tgTrack.GetAdded() > DateTime.MinValue)
                    {
                        addTrack.c(tgTrack.GetAdded());
                    }
                    if (!string.IsNullOrEmpty(tgTrack.GetLyrics()))
                    {
                        addTrack.a(TrackField.Lyrics, tgTrack.GetLyrics());
                    }
                    if (tgTrack.GetPlays() > 0)
                    {
                        addTrack.v(tgTrack.GetPlays());
                    }
                    if (!string.IsNullOrEmpty(tgTrack.GetGrouping()))
                    {
                        addTrack.m(tgTrack.GetGrouping());
                    }
                    if (!string.IsNullOrEmpty(tgTrack.GetComposer()))
                    {
                        addTrack.h(tgTrack.GetComposer());
                    }
                    try
                    {
                        // GetTotalTracks() serves as the album key, and a value of 0 or less makes
                        // no album call. If SyncAlbum recorded a new id for the key, that id is
                        // passed, otherwise the key itself: key 12 mapped to 40 passes 40,
                        // unmapped key 7 passes 7.
                        if (tgTrack.GetTotalTracks() > 0)
                        {
                            int albumId = tgTrack.GetTotalTracks();
                            //需要iTunes对应的AblumId
                            if (DicAlbumIdTracks.ContainsKey(tgTrack.GetTotalTracks()))
                            {
                                albumId = DicAlbumIdTracks[tgTrack.GetTotalTracks()];
                            }
                            addTrack.e(albumId);
                        }
                        // Same translation for the artist key from GetTotalDiscs(), looked up in
                        // DicArtistIdTracks.
                        if (tgTrack.GetTotalDiscs() > 0)
                        {
                            int artistId = tgTrack.GetTotalDiscs();
                            //需要iTunes对应的ArtistId
                            if (DicArtistIdTracks.ContainsKey(tgTrack.GetTotalDiscs()))
                            {
                                artistId = DicArtistIdTracks[tgTrack.GetTotalDiscs()];
                            }
                            addTrack.k(artistId);
                        }
                    }
                    catch (Exception modifyEx)
                    {
                        // A failure while linking album or artist is only traced, so the track
                        // still counts and progress still advances.
                        Trace.TraceError("SyncLibraryTaskItem SyncTrack add Exception:" + modifyEx.ToString());
                    }
                    currentNumIncrease++;
                    OnProgress(new ProgressWithFlagsEventArgs((int)(currentNumIncrease / totalCount * 100), null));//刷新进度
                }
                else if (tgTrack.GetStatus() == OperatorState.Modify.ToString())
                {
                    // Modify uses the source id directly, not DicChangeIdTracks.
                    iTunesTrack = TargetLibrary.m().d(tgTrack.GetId());
                    // A null result skips the entry: nothing is written and progress does not
                    // advance, though failTaskNum was already lowered for it.
                    if (iTunesTrack != null)
                    {
                        // Each pair compares a value read from iTunesTrack with the source getter
                        // and makes the write call only when they differ, so unchanged fields
                        // cause no call.
                        if (iTunesTrack.bk() != tgTrack.GetFlags())
                        {
                            iTunesTrack.b(tgTrack.GetFlags());
                        }
                        if (iTunesTrack.bp() != tgTrack.GetBitrate())
                        {
                            iTunesTrack.h(tgTrack.GetBitrate());
                        }
                        if (iTunesTrack.a8() != tgTrack.GetScore())
                        {
                            iTunesTrack.t(tgTrack.GetScore());
                        }
                        if (iTunesTrack.bo() != tgTrack.GetSkipCount())
                        {
                            iTunesTrack.l(tgTrack.GetSkipCount());
                        }
                        if (iTunesTrack.aj() != tgTrack.GetYear())
                        {
                            iTunesTrack.y(tgTrack.GetYear());
                        }
                        if (iTunesTrack.ax() != tgTrack.GetTitle())
                        {
                            iTunesTrack.i(tgTrack.GetTitle());
                        }
                        if (iTunesTrack.a3() != tgTrack.GetDescription())
                        {
                            iTunesTrack.j(tgTrack.GetDescription());
                        }
                        if (iTunesTrack.q() != tgTrack.GetAlbum())
                        {
                            iTunesTrack.l(tgTrack.GetAlbum());
                        }
                        if (iTunesTrack.i() != tgTrack.GetDiscNumber())
                        {
                            iTunesTrack.ac(tgTrack.GetDiscNumber());
                        }
                        if (iTunesTrack.f() != tgTrack.GetPlayCount())
                        {
                            iTunesTrack.z(tgTrack.GetPlayCount());
                        }
                        if (iTunesTrack.bf() != tgTrack.GetTempo())
                        {
                            iTunesTrack.h(tgTrack.GetTempo());
                        }
                        if (iTunesTrack.at() != tgTrack.GetDuration())
                        {
                            iTunesTrack.f(tgTrack.GetDuration());
                        }
                        if (iTunesTrack.bc() != tgTrack.GetVolume())
                        {
                            iTunesTrack.g(tgTrack.GetVolume());
                        }
                        if (iTunesTrack.ak() != tgTrack.GetRating())
                        {
                            iTunesTrack.o(tgTrack.GetRating());
                        }
                        if (iTunesTrack.v() != tgTrack.GetFormat())
                        {
                            iTunesTrack.g(tgTrack.GetFormat());
                        }
                        if (iTunesTrack.be() != tgTrack.GetGenre())
                        {
                            iTunesTrack.q(tgTrack.GetGenre());
                        }
                        try
                        {
                            // Album and artist keys are translated exactly as in the Add branch,
                            // with failures traced instead of thrown.
                            if (tgTrack.GetTotalTracks() > 0)
                            {
                                int albumId = tgTrack.GetTotalTracks();
                                //需要iTunes对应的AblumId
                                if (DicAlbumIdTracks.ContainsKey(tgTrack.GetTotalTracks()))
                                {
                                    albumId = DicAlbumIdTracks[tgTrack.GetTotalTracks()];
                                }
                                iTunesTrack.e(albumId);
                            }
                            if (tgTrack.GetTotalDiscs() > 0)
                            {
                                int artistId = tgTrack.GetTotalDiscs();
                                //需要iTunes对应的ArtistId
                                if (DicArtistIdTracks.ContainsKey(tgTrack.GetTotalDiscs()))
                                {
                                    artistId = DicArtistIdTracks[tgTrack.GetTotalDiscs()];
                                }
                                iTunesTrack.k(artistId);
                            }
                        }
                        catch (Exception modifyEx)
                        {
                            Trace.TraceError("SyncLibraryTaskItem SyncTrack Modify Exception:" + modifyEx.ToString());
                        }
                        currentNumIncrease++;
                        OnProgress(new ProgressWithFlagsEventArgs((int)(currentNumIncrease / totalCount * 100), null));//刷新进度
                    }
                }
                else if (tgTrack.GetStatus() == OperatorState.Delete.ToString())
                {
                    // The m().b call is made only when m().c returns true for the id, but the
                    // entry advances progress either way.
                    if (TargetLibrary.m().c(tgTrack.GetId()))
                    {
                        TargetLibrary.m().b(tgTrack.GetId());
                    }
                    currentNumIncrease++;
                    OnProgress(new ProgressWithFlagsEventArgs((int)(currentNumIncrease / totalCount * 100), null));//刷新进度
                }
            }
            // Runs over every enabled root track of the source, not only queued ones, translating
            // each id through DicChangeIdTracks; the id goes to TargetLibrary.t().a().h().Add only
            // when c(track_id) on that list is false.
            foreach (var tgTrack in SourceLibrary.ListRoots()) //用于同步喜爱
            {
                if (tgTrack.GetIsEnabled())
                {
                    int track_id = tgTrack.GetId();
                    if (DicChangeIdTracks.ContainsKey(track_id)) //可能是替换的新的ID
                    {
                        track_id = DicChangeIdTracks[tgTrack.GetId()];
                    }
                    if (!TargetLibrary.t().a().h().c(track_id))
                    {
                        TargetLibrary.t().a().h().Add(track_id);
                    }
                }
            }
        }

        /// <summary>
        /// Recognises the source's built-in playlists by comparing with GetRoot, GetCurrent and the
        /// other special getters, sends a match to its counterpart in TargetLibrary.t() and returns
        /// true. A playlist matching none returns false, so SyncPlaylist treats it as a user
        /// playlist. Only the GetSeptenary and GetOctonary matches use the Genius variant, with the
        /// Music and HomeVideo sections.
        /// </summary>
        private bool SyncPresetPlaylist(Playlist2 playlist)
        {
            // Default section, kept for matches that set none and for no match at all.
            PlaylistKind2 configSection = PlaylistKind2.kConfigSection_Business;
            bool hasSyncPre = false;
            if (playlist == SourceLibrary.GetRoot())
            {
                SyncPresetPlaylist(TargetLibrary.t().a(), playlist);
                hasSyncPre = true;
            }
            else if (playlist == SourceLibrary.GetCurrent())
            {
                SyncPresetPlaylist(TargetLibrary.t().b(), playlist);
                hasSyncPre = true;
            }
            else if (playlist == SourceLibrary.GetSelected())
            {
                SyncPresetPlaylist(TargetLibrary.t().k(), playlist);
                configSection = PlaylistKind2.kConfigSection_Business;
                hasSyncPre = true;
            }
            else if (playlist == SourceLibrary.GetDefault())
            {
                SyncPresetPlaylist(TargetLibrary.t().g(), playlist);
                configSection = PlaylistKind2.kConfigSection_Video;
                hasSyncPre = true;
            }
            else if (playlist == SourceLibrary.GetPrimary())
            {
                SyncPresetPlaylist(TargetLibrary.t().d(), playlist);
                configSection = PlaylistKind2.kConfigSection_TV;
                hasSyncPre = true;
            }
            else if (playlist == SourceLibrary.GetTertiary())
            {
                SyncPresetPlaylist(TargetLibrary.t().e(), playlist);
                configSection = PlaylistKind2.kConfigSection_Ringtone;
                hasSyncPre = true;
            }
            else if (playlist == SourceLibrary.GetSecondary())
            {
                SyncPresetPlaylist(TargetLibrary.t().f(), playlist);
                hasSyncPre = true;
            }
            else if (playlist == SourceLibrary.GetQuaternary())
            {
                SyncPresetPlaylist(TargetLibrary.t().j(), playlist);
                hasSyncPre = true;
            }
            else if (playlist == SourceLibrary.GetQuinary())
            {
                SyncPresetPlaylist(TargetLibrary.t().l(), playlist);
                hasSyncPre = true;
            }
            else if (playlist == SourceLibrary.GetSenary())
            {
                SyncPresetPlaylist(TargetLibrary.t().h(), playlist);
                hasSyncPre = true;
            }
            else if (playlist == SourceLibrary.GetSeptenary())
            {
                SyncPresetPlaylistAddGenius(TargetLibrary.t().c(), playlist, PlaylistKind2.kConfigSection_Music);
                configSection = PlaylistKind2.kConfigSection_Music;
                hasSyncPre = true;
            }
            else if (playlist == SourceLibrary.GetOctonary())
            {
                SyncPresetPlaylistAddGenius(TargetLibrary.t().m(), playlist, PlaylistKind2.kConfigSection_HomeVideo);
                configSection = PlaylistKind2.kConfigSection_HomeVideo;
                hasSyncPre = true;
            }
            else if (playlist == SourceLibrary.GetNonary())
            {
                SyncPresetPlaylist(TargetLibrary.t().i(), playlist);
                configSection = PlaylistKind2.kConfigSection_AudioBook;
                hasSyncPre = true;
            }
            // Runs on every call, including when nothing matched, in which case it receives
            // kConfigSection_Business.
            TargetLibrary.p().a(configSection, true);
            return hasSyncPre;
        }

        /// <summary>
        /// Used for preset playlists other than the two Genius ones and for every user playlist
        /// SyncPlaylist adds or modifies; the item rebuild is done by DeletePlaylistItem.
        /// </summary>
        private void SyncPresetPlaylist(Playlist3 playlist, Playlist2 tgPlaylist)
        {
            //删除播放列表下信息
            DeletePlaylistItem(playlist, tgPlaylist);
        }

        /// <summary>
        /// Rebuilds the items of a Music or HomeVideo preset list in two passes. The first pass,
        /// from the last index down, indexes existing items by e() and passes each item whose e()
        /// names a source track to h().b. The second pass, skipped for a playlist with method_4()
        /// true, adds the source items back, sending items with a non-empty GetKind() through
        /// AddCollectionItem.
        /// </summary>
        private void SyncPresetPlaylistAddGenius(Playlist3 playlist, Playlist2 tgPlaylist, PlaylistKind2 configSection)
        {
            Dictionary<int, Syromex.iTunes.PlaylistItem> exportPlaylistItem = new Dictionary<int, Syromex.iTunes.PlaylistItem>();
            int itemNum = playlist.h().c();
            for (int i = itemNum - 1; i >= 0; i--)
            {
                // Walking backwards, the entry kept for a repeated e() value is the one at the
                // highest index; for example key 5 at indexes 1 and 3 keeps index 3.
                if (!exportPlaylistItem.ContainsKey(playlist.h().d(i).e()))
                    exportPlaylistItem.Add(playlist.h().d(i).e(), playlist.h().d(i));
                // The e() value is used as a source track id, so items the source does not know
                // are left in the target list untouched.
                ItunesTrack iTrack = SourceLibrary.GetAt(playlist.h().d(i).e());
                if (iTrack != null)
                {
                    // The w().a() calls run only for items with j() > 0 in these two sections, a
                    // source track with a non-empty GetKind(), and a non-null result from the
                    // lookup by that kind.
                    if (playlist.h().d(i).j() > 0)
                    {
                        if (configSection == PlaylistKind2.kConfigSection_Music || configSection == PlaylistKind2.kConfigSection_HomeVideo)
                        {
                            if (!string.IsNullOrEmpty(iTrack.GetKind()))
                            {
                                SubscriptionItem subscriptionItem = playlist.w().a().a(iTrack.GetKind());
                                if (subscriptionItem != null)
                                {
                                    playlist.w().a().a(subscriptionItem.a());
                                }
                            }
                        }
                    }
                    playlist.h().b(playlist.h().d(i));
                }
            }
            // With method_4() true the method stops after the first pass and no items are added
            // back.
            if (tgPlaylist.method_4())//smart开启
            {
                return;
            }
            if (tgPlaylist.method_18() != null && tgPlaylist.method_18().Count > 0)
            {
                foreach (NewTunesGo.Models.TGPlaylistItem playlistItem in tgPlaylist.method_18())
                {
                    int playlistItemId = playlistItem.Id;
                    // Target lookups use the translated id, while the GetAt calls below keep
                    // playlistItem.Id, because the map runs from source ids to target ids.
                    if (DicChangeIdTracks.ContainsKey(playlistItemId))//可能是替换的新的ID
                    {
                        playlistItemId = DicChangeIdTracks[playlistItem.Id];
                    }
                    // An id indexed in the first pass is added back for Music and HomeVideo only
                    // when its old item had j() > 0 and the source track has a non-empty
                    // GetKind(), and is then passed to AddCollectionItem with that kind as the
                    // feed URL; otherwise it is not added back. Other sections add it without
                    // conditions.
                    if (exportPlaylistItem.ContainsKey(playlistItemId))
                    {
                        if (configSection == PlaylistKind2.kConfigSection_Music || configSection == PlaylistKind2.kConfigSection_HomeVideo)
                        {
                            //添加没有变化的 和 添加已经变化的
                            Syromex.iTunes.PlaylistItem tempPlaylistItem = exportPlaylistItem[playlistItemId];
                            ItunesTrack sourceTrack = SourceLibrary.GetAt(playlistItem.Id);
                            if (tempPlaylistItem.j() > 0 && sourceTrack != null && !string.IsNullOrEmpty(sourceTrack.GetKind()))
                            {
                                playlist.h().Add(playlistItemId);
                                ItemSource track = TargetLibrary.m().d(playlistItemId);
                                string url = sourceTrack.GetKind();
                                if (!string.IsNullOrEmpty(url))
                                {
                                    AddCollectionItem(track, url, playlist, configSection, sourceTrack.GetRating());
                                }
                            }
                        }
                        else
                        {
                            playlist.h().Add(playlistItemId);
                        }
                    }
                    else
                    {
                        // An id not indexed in the first pass is always added; for Music and
                        // HomeVideo a non-empty GetKind() also sends it through AddCollectionItem,
                        // with GetRating() passed as podcastId.
                        playlist.h().Add(playlistItemId);
                        if (configSection == PlaylistKind2.kConfigSection_Music || configSection == PlaylistKind2.kConfigSection_HomeVideo)
                        {
                            ItemSource track = TargetLibrary.m().d(playlistItemId);
                            ItunesTrack sourceTrack = SourceLibrary.GetAt(playlistItem.Id);
                            string url = sourceTrack.GetKind();
                            if (!string.IsNullOrEmpty(url))
                            {
                                AddCollectionItem(track, url, playlist, configSection, sourceTrack.GetRating());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 添加播放列表项
        /// ExportTask处理
        /// </summary>
        /// <param name="track">添加的歌曲</param>
        /// <param name="feedUrl">播放列表项的FeedUrl</param>
        /// <param name="playlist">在指定播放列表中添加</param>
        /// <param name="configSection">播放列表类型</param>
        /// <param name="podcastId">新建订阅项使用的值</param>
        /// <returns></returns>
        private AlbumItem AddCollectionItem(ItemSource track, string feedUrl, Playlist3 playlist, PlaylistKind2 configSection, int podcastId)
        {
            // Works in three parts keyed by feedUrl: a collection from TargetLibrary.q(), a
            // subscription entry in playlist.w().a(), and the track's own playlist item. For the
            // first two a lookup by feedUrl comes first, and the call with more arguments is made
            // only when it returns null. The result is the collection, or null for an empty URL or
            // any exception; the callers in SyncPresetPlaylistAddGenius ignore it.
            try
            {
                if (string.IsNullOrEmpty(feedUrl))
                {
                    return null;
                }
                AlbumItem tempCollection = null;
                //添加集合列表
                string collectionName = !string.IsNullOrEmpty(track.be()) ? track.be() : track.ax();
                // collectionName prefers track.be() and falls back to track.ax() when be() is
                // empty.
                tempCollection = TargetLibrary.q().a(feedUrl);
                if (tempCollection == null)
                {
                    // Only HomeVideo selects AlbumType.Mixed; every other section passes
                    // AlbumType.Misc.
                    tempCollection = TargetLibrary.q().a(collectionName, feedUrl, configSection == PlaylistKind2.kConfigSection_HomeVideo ? AlbumType.Mixed : AlbumType.Misc);
                }
                Syromex.iTunes.PlaylistItem tempPlaylistItem = null;
                //添加订阅列表项
                SubscriptionItem subscriptionItem = playlist.w().a().a(feedUrl);
                // When the lookup returns null, m().a is called with collectionName, the
                // TrackField.Artwork value, the URL and podcastId, its a6() is stored under
                // feedUrl, and h().a supplies tempPlaylistItem; otherwise tempPlaylistItem comes
                // from h().f on the ao() of the track found through the subscription's a().
                if (subscriptionItem == null)
                {
                    //添加新添加播放Item
                    string artwork = track.b(TrackField.Artwork);
                    ItemSource newSubscriptionTrack = ITunesLibraryHelper.Library().m().a(collectionName, artwork, feedUrl, podcastId);//不同的collectionName的话，会导致歌曲多
                    if (!string.IsNullOrEmpty(track.v()))
                    {
                        newSubscriptionTrack.g(track.v());
                    }
                    newSubscriptionTrack.h(track.az());
                    playlist.w().a().Add(feedUrl, newSubscriptionTrack.a6());
                    tempPlaylistItem = playlist.h().a(newSubscriptionTrack.ao(), collectionName);
                }
                else
                {
                    //订阅列表中有
                    ItemSource tempPlaylistItemTrack = TargetLibrary.m().a(subscriptionItem.a());
                    tempPlaylistItem = playlist.h().f(tempPlaylistItemTrack.ao());
                }
                // These two calls run even when no playlist item was found, so the track takes the
                // collection's g() and c() values in both cases.
                track.e(tempCollection.g());
                track.q(tempCollection.c());
                if (tempPlaylistItem != null)
                {
                    // When h().f already returns an item for the track, h().a is called with its
                    // ao() first; then h().Add adds the track and e() receives
                    // tempPlaylistItem.f().
                    Syromex.iTunes.PlaylistItem trackItem = playlist.h().f(track.ao());
                    if (trackItem != null)
                    {
                        playlist.h().a(track.ao());
                    }
                    playlist.h().Add(track.ao()).e(tempPlaylistItem.f());
                }
                else
                {
                    // With no playlist item the track is not added to the playlist and the case is
                    // logged at Error level with the track id and URL.
                    Logger.b(string.Format("Add Collection Exception: Collection Playlist is Null,TrackId:{0} feedUrl:{1}", track.ao(), feedUrl), ZALRELIN.Common.LogLevel.Error);
                }
                return tempCollection;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("ExportTask AddCollectionItem Except {0}", ex.Message));
                return null;
            }
        }

        /// <summary>
        /// Rebuilds a playlist's items from the source. Walking from the last index down, each item
        /// whose e() value is a track id known to LibraryService.GetMusicLibraryNoLoad() is passed
        /// to h().b, and the others stay. Then a playlist with method_4() true gets every enabled
        /// source track, and any other gets the ids in method_18() in order, each translated
        /// through DicChangeIdTracks.
        /// </summary>
        private void DeletePlaylistItem(Playlist3 playlist, Playlist2 tgPlaylist)
        {
            Dictionary<int, Syromex.iTunes.PlaylistItem> exportPlaylistItem = new Dictionary<int, Syromex.iTunes.PlaylistItem>();
            int itemNum = playlist.h().c();
            for (int i = itemNum - 1; i >= 0; i--)
            {
                if (!exportPlaylistItem.ContainsKey(playlist.h().d(i).e()))
                    exportPlaylistItem.Add(playlist.h().d(i).e(), playlist.h().d(i));
                if (LibraryService.GetMusicLibraryNoLoad().GetAt(playlist.h().d(i).e()) != null)
                {
                    playlist.h().b(playlist.h().d(i));
                }
            }
            // Here the item set is all enabled root tracks of the source, not a filter of the
            // list's own items; for example 3 enabled roots with one re-numbered from 8 to 20 adds
            // 20 and the other two ids as they are.
            if (tgPlaylist.method_4())
            {
                //smart播放列表
                foreach (var iTrack in SourceLibrary.ListRoots())
                {
                    if (iTrack.GetIsEnabled())
                    {
                        int track_id = iTrack.GetId();
                        if (DicChangeIdTracks.ContainsKey(track_id))//可能是替换的新的ID
                        {
                            track_id = DicChangeIdTracks[iTrack.GetId()];
                        }
                        playlist.h().Add(track_id);
                    }
                }
            }
            else
            {
                // A null or empty method_18() adds nothing after the first pass.
                if (tgPlaylist.method_18() != null && tgPlaylist.method_18().Count > 0)
                {
                    foreach (NewTunesGo.Models.TGPlaylistItem playlistItem in tgPlaylist.method_18())
                    {
                        int playlistItemId = playlistItem.Id;
                        if (DicChangeIdTracks.ContainsKey(playlistItemId))//可能是替换的新的ID
                        {
                            playlistItemId = DicChangeIdTracks[playlistItem.Id];
                        }
                        playlist.h().Add(playlistItemId);
                    }
                }
            }
        }

        /// <summary>
        /// Sends built-in playlists to SyncPresetPlaylist and handles the rest by method_2() state:
        /// Add calls t().a with method_0() and passes a non-empty method_20() to c(); Modify gets
        /// t().b(method_6()) and calls d(method_0()) only when x() differs; Delete calls
        /// t().a(method_6()) only when t().b returns non-null. Items are rebuilt afterwards for Add
        /// and Modify results.
        /// </summary>
        private void SyncPlaylist()
        {
            OnProgress(new ProgressWithFlagsEventArgs(0, null));//同步开始记录0
            int totalCount = NeedSyncPlaylists.Count;
            double currentNumIncrease = 0;
            foreach (Playlist2 playlist in NeedSyncPlaylists)
            {
                // Lowered before the preset check, so built-in playlists also count as visited,
                // though they never advance progress.
                failTaskNum--;
                // A true result means the preset path already handled the playlist, so none of the
                // state branches run for it.
                if (!(SyncPresetPlaylist(playlist)))
                {
                    Playlist3 showPlaylist = null;
                    if (playlist.method_2() == OperatorState.Add.ToString())
                    {
                        showPlaylist = TargetLibrary.t().a(playlist.method_0());
                        if(playlist.method_20() != null && playlist.method_20().Length > 0)
                        {
                            showPlaylist.c(playlist.method_20());
                        }
                        currentNumIncrease++;
                        OnProgress(new ProgressWithFlagsEventArgs((int)(currentNumIncrease / totalCount * 100), null));//刷新进度
                    }
                    else if (playlist.method_2() == OperatorState.Modify.ToString())
                    {
                        // A null result skips the rename, the progress step and the item rebuild.
                        showPlaylist = TargetLibrary.t().b(playlist.method_6());
                        if (showPlaylist != null)
                        {
                            if (showPlaylist.x() != playlist.method_0())
                            {
                                showPlaylist.d(playlist.method_0());
                            }
                            currentNumIncrease++;
                            OnProgress(new ProgressWithFlagsEventArgs((int)(currentNumIncrease / totalCount * 100), null));//刷新进度
                        }
                    }
                    else if (playlist.method_2() == OperatorState.Delete.ToString())
                    {
                        // Delete leaves showPlaylist null, so no item rebuild follows.
                        if (TargetLibrary.t().b(playlist.method_6()) != null)
                        {
                            TargetLibrary.t().a(playlist.method_6());
                        }
                        currentNumIncrease++;
                        OnProgress(new ProgressWithFlagsEventArgs((int)(currentNumIncrease / totalCount * 100), null));//刷新进度
                    }
                    if (showPlaylist != null)
                    {
                        try
                        {
                            // Rebuild errors are swallowed, so one playlist cannot stop the rest;
                            // the changes made above stay as written.
                            SyncPresetPlaylist(showPlaylist, playlist);//同步播放列表项
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Settable completion handler; Execute returns on every path without reading it.
        /// </summary>
        public CompletedEventHandler SyncLibraryTaskItem_Completed
        {
            get;
            set;
        }
    }
}
