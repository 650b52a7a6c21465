/*
 * Looks up tags for a track from an audio stream as a background task. Execute queries with a
 * clone of the stored track and replaces the stored track only when the lookup is accepted;
 * GetTagResult then returns it.
 */
using System;
using System.IO;
using System.IO.Compression;
using NewTunesGo.CleanUpiTunes;

public class GnsdkTagLookup : BackgroundTask
{
    private Stream stream;

    private TrackInfo trackInfo;

    private bool compareResult;

    public string tagError = string.Empty;

    public GnsdkTagLookup(Stream stream, TrackInfo track, bool compareResult = false)
    {
        this.stream = stream;
        trackInfo = track;
        this.compareResult = compareResult;
    }

    public TrackInfo GetTagResult()
    {
        return trackInfo;
    }

    protected override bool Execute(object state)
    {
        try
        {
            // Passing a clone keeps trackInfo unchanged when the lookup throws or is rejected;
            // GetTag writes any error text into tagError through ref.
            TrackInfo result = GNSDKHelper.GetTag(stream, this, trackInfo.Clone(), ref tagError, compareResult);
            if (compareResult)
            {
                // Rejected when the result is the same track yet lacks the required fields.
                if (TrackInfo.IsSameTrack(result, trackInfo) && !result.HasRequiredFields())
                {
                    return false;
                }
                trackInfo = result;
                return true;
            }
            trackInfo = result.Clone();
            return trackInfo.IsComplete();
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine("GNSDK query Failed:" + ex);
        }
        return false;
    }
}
