/*
 * Runs as a background task that rebuilds a media index from the local iTunes library. It clears
 * the index, then walks the library's file tracks through the iTunes COM controller, turning each
 * into an ItunesMediaItem keyed by track ID. Along the way it sorts the items into the index's
 * podcast, music, video and file lists depending on file existence, metadata and artwork checks.
 * After the scan it hands the whole dictionary to a second background task that logs ID3 data, and
 * passes it to ReplaceTracks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using ZALRELIN.Common;
using ZALRELIN.UI.DataCollectUtil;
using iTunesLib;

public class ItunesLibraryScanner : BackgroundTask
{
    private MediaLibraryIndex library;

    public ItunesLibraryScanner(MediaLibraryIndex library)
    {
        this.library = library;
    }
    /// <summary>
    /// Job callback for the second task: state must be the track dictionary, and a null state
    /// returns false without logging. Every item is wrapped under the "IDThree" tag and written in
    /// one call.
    /// </summary>
    private bool CollectId3Info(BackgroundTask task, object state)
    {
        if (state == null)
        {
            return false;
        }
        Dictionary<int, ItunesMediaItem> dictionary = (Dictionary<int, ItunesMediaItem>)state;
        List<SingleMediaID3InfoCollect> list = new List<SingleMediaID3InfoCollect>();
        foreach (ItunesMediaItem current in dictionary.Values)
        {
            list.Add(new SingleMediaID3InfoCollect("IDThree", current));
        }
        DataCollectLogger.WriteCollectData("IDThree", list.ToArray());
        return true;
    }
    /// <summary>
    /// With no index there is nothing to fill and it reports success at once.
    /// </summary>
    protected override bool Execute(object state)
    {
        if (this.library == null)
        {
            return true;
        }
        // Cleared before scanning, so the early returns below leave the index empty rather than
        // stale.
        this.library.ClearAll();
        Dictionary<int, ItunesMediaItem> dictionary = new Dictionary<int, ItunesMediaItem>();
        // Keyed by the items themselves, so matches rely on ItunesMediaItem's own equality and
        // hash code; the first item seen becomes the value later equal items are paired with.
        Dictionary<ItunesMediaItem, ItunesMediaItem> hashtable = new Dictionary<ItunesMediaItem, ItunesMediaItem>();
        bool result;
        using (ITunesController iTunes = new ITunesController())
        {
            IITPlaylist mainLibrary = iTunes.FindSpecialPlaylist();
            if (mainLibrary == null)
            {
                result = true;
                return result;
            }
            else
            {
                IITTrackCollection tracks = mainLibrary.Tracks;
                int num = tracks.Count;
                // The iTunes COM track collection is 1-based, so the loop reads indices Count down
                // to 1 and stops before 0. Non-file tracks are skipped.
                while (num != 0)
                {
                    IITFileOrCDTrack source = tracks[num] as IITFileOrCDTrack;
                    num--;
                    if (source != null)
                    {
                        if (source.Kind == ITTrackKind.ITTrackKindFile)
                        {
                            try
                            {
                                int trackID = source.trackID;
                                ItunesMediaItem itunesMediaItem = new ItunesMediaItem();
                                itunesMediaItem.TrackID = source.trackID;
                                itunesMediaItem.Size = source.Size;
                                itunesMediaItem.Album = ItunesLibraryScanner.TrimSpaces(source.Album);
                                itunesMediaItem.Artist = ItunesLibraryScanner.TrimSpaces(source.Artist);
                                itunesMediaItem.LocationPath = source.Location;
                                itunesMediaItem.MediaName = ItunesLibraryScanner.TrimSpaces(source.Name);
                                // Leading zeros are stripped from the integer's text, which only
                                // affects a zero value: Year 0 becomes "" while 2012 stays "2012";
                                // TrackNumber behaves the same.
                                itunesMediaItem.Year = ItunesLibraryScanner.TrimSpaces(source.Year.ToString()).TrimStart(new char[]
                                {
                                    '0'
                                });
                                itunesMediaItem.TrackNumber = ItunesLibraryScanner.TrimSpaces(source.TrackNumber.ToString()).TrimStart(new char[]
                                {
                                    '0'
                                });
                                itunesMediaItem.Genre = ItunesLibraryScanner.TrimSpaces(source.Genre);
                                itunesMediaItem.HasArtwork = (source.Artwork.Count > 0);
                                itunesMediaItem.Composer = source.Composer;
                                itunesMediaItem.Rating = source.Rating;
                                itunesMediaItem.ReleasedDate = source.ReleaseDate;
                                KeyValuePair<int, ItunesMediaItem> keyValuePair = new KeyValuePair<int, ItunesMediaItem>(trackID, itunesMediaItem);
                                // On a repeated track ID the first item is kept and the later one
                                // is ignored entirely.
                                if (!dictionary.ContainsKey(keyValuePair.Key))
                                {
                                    dictionary.Add(keyValuePair.Key, keyValuePair.Value);
                                    // Locations that are directories stay in the dictionary but go
                                    // through none of the checks below.
                                    if (!Directory.Exists(keyValuePair.Value.LocationPath))
                                    {
                                        // When base.cl() returns true the scan stops with false,
                                        // skipping both the ID3 task and ReplaceTracks.
                                        if (base.cl())
                                        {
                                            result = false;
                                            return result;
                                        }
                                        // A path with no file behind it goes only to AddPodcast.
                                        // An existing file can be added to several lists at once.
                                        if (!File.Exists(keyValuePair.Value.LocationPath))
                                        {
                                            this.library.AddPodcast(keyValuePair.Value);
                                        }
                                        else
                                        {
                                            if (!keyValuePair.Value.IsMediaInfoComplete)
                                            {
                                                this.library.AddMusic(keyValuePair.Value);
                                            }
                                            if (!keyValuePair.Value.HasArtwork)
                                            {
                                                this.library.AddVideo(keyValuePair.Value);
                                            }
                                            // A second item equal to an earlier one is reported
                                            // through AddFile together with that first item.
                                            if (hashtable.ContainsKey(keyValuePair.Value))
                                            {
                                                this.library.AddFile(hashtable[keyValuePair.Value], keyValuePair.Value);
                                            }
                                            else
                                            {
                                                hashtable.Add(keyValuePair.Value, keyValuePair.Value);
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing track is logged and skipped. If it failed after the
                                // dictionary add, it stays in the dictionary.
                                Trace.WriteLine(string.Format("check itunes track info exception:{0}", ex));
                            }
                        }
                    }
                }
            }
        }
        // Every collected item, including directories and items sent to no list, goes both to the
        // ID3 logging task and to ReplaceTracks.
        new BackgroundTask(new JobCallback(this.CollectId3Info), dictionary).w();
        this.library.ReplaceTracks(dictionary);
        result = true;
        return result;
    }
    /// <summary>
    /// Only plain spaces are trimmed, not tabs or other whitespace; a null value becomes an empty
    /// string.
    /// </summary>
    private static string TrimSpaces(string value)
    {
        if (value == null)
        {
            return string.Empty;
        }
        return value.Trim(new char[]
        {
            ' '
        });
    }
}
