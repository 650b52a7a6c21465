using System.Collections.Generic;

/// <summary>
/// What a library scan found for the clean-up tabs: tracks whose files are gone and protected
/// Apple Music tracks, each published as it is added.
/// </summary>
public class AppleMusicModel : ModelBase
{
    private readonly Dictionary<int, ItunesTrack> missingTracks = new Dictionary<int, ItunesTrack>();
    private readonly Dictionary<int, ItunesTrack> appleMusicTracks = new Dictionary<int, ItunesTrack>();

    public Dictionary<int, ItunesTrack> GetMissingTracks()
    {
        return missingTracks;
    }

    public int GetMissingTrackCount()
    {
        return missingTracks.Count;
    }

    public void AddFileMissingTrack(ItunesTrack track)
    {
        if (!missingTracks.ContainsKey(track.GetId()))
        {
            missingTracks.Add(track.GetId(), track);
            Publish<ItunesTrack>("AddNewFileMissingTrack", track);
        }
    }

    public void NotifyMissingTracksChanged()
    {
        NotifyPropertyChanged("MissingTracks");
    }

    /// <summary>The protected Apple Music tracks.</summary>
    public Dictionary<int, ItunesTrack> method_9()
    {
        return appleMusicTracks;
    }

    public int method_10()
    {
        return appleMusicTracks.Count;
    }

    public void method_22(ItunesTrack track)
    {
        if (!appleMusicTracks.ContainsKey(track.GetId()))
        {
            appleMusicTracks.Add(track.GetId(), track);
            Publish<ItunesTrack>("AddNewFileAppleMusicTrack", track);
        }
    }
}

namespace Ipod.Tasks
{
}
