// The program's own drag payload: library tracks dragged from a track list (or device items dragged
// from a device playlist) onto a playlist.
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device;

public class DragSourceNode
{
    public DragSourceNode(object owner, List<ItunesTrack> tracks, Playlist2 playlist, MediaCategoryType categoryType)
    {
        Owner = owner;
        Tracks = tracks;
        Playlist = playlist;
        CategoryType = categoryType;
    }

    public object Owner { get; private set; }

    public List<ItunesTrack> Tracks { get; private set; }

    /// <summary>
    /// The playlist the tracks come from, null when it may not be used.
    /// </summary>
    public Playlist2 Playlist { get; private set; }

    public MediaCategoryType CategoryType { get; private set; }

    /// <summary>
    /// Device items and the device playlist node they come from (a device drag only).
    /// </summary>
    public ICollection Items { get; private set; }

    public PlaylistTreeNode2 SourceNode { get; private set; }

    public TrackCache Options { get; private set; }
}
