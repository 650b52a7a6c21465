using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using iTunesLib;
using ZALRELIN.Common;

/// <summary>
/// Runs the fixes chosen on the clean-up page over what the analysis put in the index: tags and
/// covers looked up and written into the files and the library (both licence-gated), dead tracks
/// and later duplicates removed from the library. Failures are counted per kind.
/// </summary>
public class CleanUpTask : BackgroundTask
{
    private readonly MediaLibraryIndex library;
    private readonly bool fixId3, fixCover, fixMissing, fixDuplicate;
    private readonly int mode;

    /// <summary>Why the last failed fix failed.</summary>
    public string string_0 = string.Empty;

    /// <summary>Failed tag, cover, missing and duplicate fixes.</summary>
    public int int_2, int_3, int_4, int_5;

    public CleanUpTask(MediaLibraryIndex library, bool fixId3, bool fixCover, bool fixMissing, bool fixDuplicate)
        : this(0, library, fixId3, fixCover, fixMissing, fixDuplicate)
    {
    }

    public CleanUpTask(int mode, MediaLibraryIndex library, bool fixId3, bool fixCover, bool fixMissing, bool fixDuplicate)
    {
        this.mode = mode;
        this.library = library;
        this.fixId3 = fixId3;
        this.fixCover = fixCover;
        this.fixMissing = fixMissing;
        this.fixDuplicate = fixDuplicate;
    }

    protected override bool Execute(object state)
    {
        bool registered = RegistrationManager.IsActivated();
        using (ITunesController iTunes = new ITunesController())
        {
            IITPlaylist main = iTunes.FindSpecialPlaylist();
            if (main == null)
            {
                string_0 = "No iTunes library";
                return false;
            }
            Dictionary<int, IITTrack> tracks = new Dictionary<int, IITTrack>();
            foreach (IITTrack track in main.Tracks)
            {
                tracks[track.trackID] = track;
            }
            int done = 0;
            int total = Math.Max(1, library.GetMusicCount() + library.GetVideoCount() + library.GetPodcastCount() + library.GetItemFileCount());
            // Tag and cover fixes are for registered users only; unregistered runs skip them and
            // the controller then offers registration.
            if (fixId3 && registered)
            {
                foreach (ItunesMediaItem item in new List<ItunesMediaItem>(library.GetMusicItems().Values))
                {
                    if (cl()) return false;
                    if (!FixTags(item, tracks)) int_2++;
                    UpdateProgress(++done, total);
                }
            }
            if (fixCover && registered)
            {
                foreach (ItunesMediaItem item in new List<ItunesMediaItem>(library.GetVideoItems().Values))
                {
                    if (cl()) return false;
                    if (!FixCover(item, tracks)) int_3++;
                    UpdateProgress(++done, total);
                }
            }
            if (fixMissing)
            {
                foreach (ItunesMediaItem item in new List<ItunesMediaItem>(library.GetPodcastItems().Values))
                {
                    if (cl()) return false;
                    if (!Remove(item.TrackID, tracks)) int_4++;
                    UpdateProgress(++done, total);
                }
            }
            if (fixDuplicate)
            {
                // The first track of each group stays; the later copies leave the library.
                foreach (Dictionary<int, string> files in new List<Dictionary<int, string>>(library.GetItemFiles().Values))
                {
                    foreach (int trackId in new List<int>(files.Keys))
                    {
                        if (cl()) return false;
                        if (!Remove(trackId, tracks)) int_5++;
                        UpdateProgress(++done, total);
                    }
                }
            }
        }
        return int_2 + int_3 + int_4 + int_5 == 0;
    }

    private bool Remove(int trackId, Dictionary<int, IITTrack> tracks)
    {
        IITTrack track;
        if (!tracks.TryGetValue(trackId, out track))
        {
            string_0 = "Track not found";
            return false;
        }
        try
        {
            track.Delete();
            tracks.Remove(trackId);
            return true;
        }
        catch (Exception ex)
        {
            string_0 = ex.Message;
            return false;
        }
    }

    private bool FixTags(ItunesMediaItem item, Dictionary<int, IITTrack> tracks)
    {
        string reason = string.Empty;
        List<TrackInfo> found = QueryId3Task.Lookup(item.LocationPath, 1, ref reason);
        if (found.Count == 0)
        {
            string_0 = reason;
            return false;
        }
        IITTrack track;
        tracks.TryGetValue(item.TrackID, out track);
        return QueryId3Task.WriteTags(item.LocationPath, track, found[0], ref string_0);
    }

    private bool FixCover(ItunesMediaItem item, Dictionary<int, IITTrack> tracks)
    {
        IITTrack track;
        if (!tracks.TryGetValue(item.TrackID, out track) || !File.Exists(item.LocationPath))
        {
            return false;
        }
        CoverSearchJob job = new CoverSearchJob(item.Artist, item.Album, item.MediaName, AppUtil.ArtworkCacheDirectory(), mode, item.LocationPath, 1, true);
        if (!job.c(60000) || job.method_0().Count == 0)
        {
            string_0 = "No cover found";
            return false;
        }
        try
        {
            track.AddArtworkFromFile(job.method_0()[0]);
            return true;
        }
        catch (Exception ex)
        {
            string_0 = ex.Message;
            Trace.WriteLine(ex);
            return false;
        }
    }
}
