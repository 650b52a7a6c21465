/*
 * Runs a cover-art lookup for one library media item as a background task, starting from a
 * TrackInfo built from the item's tags and a given cover path. SearchCovers fills that TrackInfo's
 * coverFiles by running a CoverSearchJob and reports progress through the base task. The three
 * progress handlers map a sub-job's 0–100 percent into fixed bands of the task's overall progress.
 * GetTrackInfo returns the same TrackInfo object that the search updates.
 */
using System;
using System.ComponentModel;
using System.IO;
using ZALRELIN.Common;

public partial class MusicInfoLookupTask : BackgroundTask
{
    private ItunesMediaItem mediaItem;

    private TrackInfo trackInfo;

    private bool applyChanges;

    private bool forceLookup;

    private int maxResults;

    private int searchMode;

    /// <summary>
    /// mode and resultCount are passed unchanged to each CoverSearchJob as its search mode and
    /// result count.
    /// </summary>
    public MusicInfoLookupTask(ItunesMediaItem item, string coverPath, int mode, bool force = false, int resultCount = 1, bool apply = true)
    {
        this.mediaItem = item;
        this.trackInfo = new TrackInfo(item);
        this.trackInfo.SetCoverPath(coverPath);
        this.applyChanges = apply;
        this.forceLookup = force;
        this.maxResults = resultCount;
        this.searchMode = mode;
    }

    public MusicInfoLookupTask(DeviceTrack deviceTrack, string coverPath, bool apply = true)
    {
    }

    public TrackInfo GetTrackInfo()
    {
        return this.trackInfo;
    }

    /// <summary>
    /// Returns true at once when cover files are already present, and false when the item's file is
    /// missing on disk. Artist, album and title each come from the track info, falling back to the
    /// media item's own field when empty. Any exception makes the result false.
    /// </summary>
    private bool SearchCovers()
    {
        bool result;
        try
        {
            if (this.trackInfo.coverFiles.Count > 0)
            {
                result = true;
            }
            else if (!File.Exists(this.mediaItem.LocationPath))
            {
                result = false;
            }
            else
            {
                string text = string.IsNullOrEmpty(this.trackInfo.GetArtist()) ? this.mediaItem.Artist : this.trackInfo.GetArtist();
                string text2 = string.IsNullOrEmpty(this.trackInfo.GetAlbum()) ? this.mediaItem.Album : this.trackInfo.GetAlbum();
                string text3 = string.IsNullOrEmpty(this.trackInfo.GetTitle()) ? this.mediaItem.MediaName : this.trackInfo.GetTitle();
                CoverSearchJob coverJob = new CoverSearchJob(text, text2, text3, AppUtil.ArtworkCacheDirectory(), this.searchMode, this.mediaItem.LocationPath, this.maxResults, true);
                coverJob.cm(new ProgressChangedEventHandler(this.OnCoverProgressChanged));
                coverJob.w();
                if (coverJob.a6())
                {
                    this.trackInfo.coverFiles = coverJob.method_0();
                    base.ReportProgress(90);
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
        }
        catch (Exception exception)
        {
            Logger.a(exception);
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Maps job progress into the 60–80 band: 50 percent becomes 10 + 60 = 70. SearchCovers then
    /// reports 90 on success.
    /// </summary>
    private void OnCoverProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        base.ReportProgress((int)((double)e.ProgressPercentage * 0.2) + 60);
    }

    /// <summary>
    /// Same mapping, into the 40–60 band: 100 percent gives 20 + 40 = 60.
    /// </summary>
    private void OnSecondStageProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        base.ReportProgress((int)((double)e.ProgressPercentage * 0.2) + 40);
    }

    /// <summary>
    /// Maps into the 5–25 band; for example, 100 percent gives 20 + 5 = 25.
    /// </summary>
    private void OnFirstStageProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        base.ReportProgress((int)((double)e.ProgressPercentage * 0.2) + 5);
    }
}
