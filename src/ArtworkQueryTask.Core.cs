using System;
using System.Collections.Generic;
using ZALRELIN.TaskManagement;

// The other half of ArtworkQueryTask: its fields and its run hook, which asks the cover searches in
// turn (iTunes by album, then by song, NetEase, Last.fm by track, then by album) until one finds
// images.
public partial class ArtworkQueryTask
{
    private const string lastFmApiKey = "b25b959554ed76058ac220b7b2e0a026";
    private const string lastFmTrackSearchFormat = "http://ws.audioscrobbler.com/2.0/?method=track.search&api_key={0}&artist={1}&track={2}&format=json";
    private const string lastFmAlbumSearchFormat = "http://ws.audioscrobbler.com/2.0/?method=album.search&api_key={0}&album={1}&format=json";

    private List<string> imageUrls;
    private string artistName;
    private string albumName;
    private string songName;
    private string extraInfo;
    private bool isManual;
    private bool allowOnline;
    private int retryCount;
    private int itemIndex;

    protected override void OnRun(object argument)
    {
        if (!allowOnline)
        {
            return;
        }
        Func<List<string>, bool>[] searches = { QueryItunesByAlbum, QueryItunesBySongName, QueryNetEase, QueryLastFmByTrack, QueryLastFmByAlbum };
        // A search that fails for the network is tried again, at most retryCount times in all.
        for (int attempt = 0; attempt < Math.Max(1, retryCount) && imageUrls.Count == 0; attempt++)
        {
            foreach (Func<List<string>, bool> search in searches)
            {
                if (State == TaskState.Stopped || State == TaskState.Cancelled)
                {
                    return;
                }
                List<string> urls = new List<string>();
                if (search(urls))
                {
                    foreach (string url in urls)
                    {
                        if (!imageUrls.Contains(url))
                        {
                            imageUrls.Add(url);
                        }
                    }
                    return;
                }
            }
        }
    }
}
