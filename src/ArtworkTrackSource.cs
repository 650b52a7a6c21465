using System.Collections.Generic;
using NewTunesGo.iTunesLibraryManager.Models;

/// <summary>
/// The fix-artwork tab's model: the library tracks without a cover, and those the user picked.
/// </summary>
public class ArtworkTrackSource : ModelBase
{
    /// <summary>Tracks without a cover, by track ID.</summary>
    public Dictionary<int, TrackModel> TracksWithoutCover = new Dictionary<int, TrackModel>();

    /// <summary>Picked tracks, by track ID.</summary>
    public Dictionary<int, TrackModel> PickedTracks = new Dictionary<int, TrackModel>();

    public void method_3(int id, TrackModel track)
    {
        TracksWithoutCover[id] = track;
        Publish<TrackModel>("AddNewNoneArtwork", track);
    }
}
