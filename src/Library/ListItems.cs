// The program's own contracts of playable rows in the library and device lists, and the list
// that the player bar plays from.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZALRELIN.Device;

/// <summary>
/// A row of the device media list that can be played.
/// </summary>
public interface IPlayableItem
{
    int Id { get; }
    int Index { get; }
    long FileSize { get; }
    string GetArtist();
    string GetTrackName();
    string GetPath();
    MediaItem2 CreateMediaSource();
    Image GetThumbnail();
    ImportStage GetSourceKind();
    double GetTotalTime();
    bool IsFlagged();
    void SetFlagged(bool value);
    MediaType GetMediaType();
    void SetPlayVisible(bool value);
    void ShowPauseImage();
    void ShowPlayingAnimation();
}

/// <summary>
/// A row of the music library's track list.
/// </summary>
public interface ITrackListItem
{
    string Name { get; }
    int Index { get; }
    long FileSize { get; }
    int Id();
    string GetArtist();
    string GetTrackName();
    string GetPath();
    MediaItem2 CreateMediaSource();
    Image GetThumbnail();
    ImportStage GetSourceKind();
    double GetTotalTime();
    bool IsFlagged();
    void SetFlagged(bool value);
    MediaType GetMediaType();
    void SetPlayVisible(bool value);
    void ShowPauseImage();
    void ShowPlayingAnimation();
}

/// <summary>
/// A row that hosts a library track (list and picture views).
/// </summary>
public interface IListItemHost
{
}

/// <summary>
/// What the player bar plays: files in order, each with its title and artist.
/// </summary>
public interface IPlaybackSource
{
    int Count { get; }
    string GetPath(int index);
    string GetTitle(int index);
    string GetArtist(int index);
    /// <summary>
    /// Shows which entry plays (-1: none).
    /// </summary>
    void ShowPlaying(int index, bool playing);
}

/// <summary>
/// The rows of a track list as a playback source.
/// </summary>
public class PlaylistItemsAdapter : IPlaybackSource
{
    private readonly List<ITrackListItem> items;

    public PlaylistItemsAdapter(IEnumerable rows)
    {
        items = rows.OfType<ITrackListItem>().ToList();
    }

    public int Count
    {
        get { return items.Count; }
    }

    public string GetPath(int index)
    {
        return items[index].GetPath();
    }

    public string GetTitle(int index)
    {
        return items[index].GetTrackName();
    }

    public string GetArtist(int index)
    {
        return items[index].GetArtist();
    }

    public void ShowPlaying(int index, bool playing)
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].SetPlayVisible(i == index);
            if (i == index)
            {
                if (playing)
                {
                    items[i].ShowPlayingAnimation();
                }
                else
                {
                    items[i].ShowPauseImage();
                }
            }
        }
    }
}
