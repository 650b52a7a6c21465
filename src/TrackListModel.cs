/*
 * Holds the tracks for one list and raises change notifications for the presenter. The tracks come
 * either from a playlist or from a fixed dictionary. SourceAvailability picks the source: the
 * playlist constructor sets Available, and each read then rebuilds the dictionary from the
 * playlist. The dictionary constructor sets Unavailable, and the given dictionary is returned as
 * is.
 */
using NewTunesGo;
using NewTunesGo.Models;
using System.Collections.Generic;
using WUL.Ctrls;

public class TrackListModel : ModelBase
{
    public Availability SourceAvailability;

    private CategoryKind categoryKind;

    private Dictionary<int, ItunesTrack> tracks;

    private Playlist2 playlist;

    private WUL.Ctrls.GCustomListBox.SelectedObjectCollection selectedItems;

    private byte mediaKindCode = 4;

    private object syncRoot = new object();

    public TrackListModel(Playlist2 sourcePlaylist)
    {
        playlist = sourcePlaylist;
        // Taken from the playlist's method_16; the dictionary constructor keeps the default of 4
        // instead.
        mediaKindCode = sourcePlaylist.method_16();
        SourceAvailability = Availability.Available;
    }

    public TrackListModel(Dictionary<int, ItunesTrack> sourceTracks, CategoryKind kind)
    {
        tracks = sourceTracks;
        mediaKindCode = 4;
        categoryKind = kind;
        SourceAvailability = Availability.Unavailable;
    }

    /// <summary>
    /// Dictionary-backed models return the kind given to their constructor; playlist-backed ones
    /// derive it from the playlist through ITunesMediaUtil.GetMediaKind.
    /// </summary>
    public CategoryKind ItemSource()
    {
        if (SourceAvailability == Availability.Unavailable)
        {
            return categoryKind;
        }
        return ITunesMediaUtil.GetMediaKind(playlist);
    }

    /// <summary>
    /// For a playlist-backed model, each call builds a fresh dictionary. Every playlist item is
    /// looked up through LibraryService.smethod_1().GetAt, and the first item with a given id wins.
    /// A track is skipped if it is null, if its description is empty, if the description starts
    /// with "http", or if it ends in ".pdf" in any case. Changes made through ReplaceTracks or
    /// AddTrack are replaced on the next call.
    /// </summary>
    public Dictionary<int, ItunesTrack> Tracks()
    {
        lock (syncRoot)
        {
            if (SourceAvailability == Availability.Unavailable)
            {
                return tracks;
            }
            tracks = new Dictionary<int, ItunesTrack>();
            foreach (TGPlaylistItem item in playlist.method_18())
            {
                if (!tracks.ContainsKey(item.Id))
                {
                    ItunesTrack track = LibraryService.smethod_1().GetAt(item.Id);
                    if (track != null && !string.IsNullOrEmpty(track.GetDescription()) && !track.GetDescription().StartsWith("http") && !track.GetDescription().EndsWith(".pdf", System.StringComparison.OrdinalIgnoreCase))
                    {
                        tracks.Add(item.Id, track);
                    }
                }
            }
            return tracks;
        }
    }

    public void ReplaceTracks(Dictionary<int, ItunesTrack> newTracks)
    {
        tracks = newTracks;
        NotifyPropertyChanged("SetItems");
    }

    public void AddTrack(int id, ItunesTrack track)
    {
        tracks.Add(id, track);
        NotifyPropertyChanged("AddTrack");
    }

    /// <summary>
    /// Unlike AddTrack, raises no property change; instead the track itself is published as
    /// "AddNewMissingTrack".
    /// </summary>
    public void AddMissingTrack(int id, ItunesTrack track)
    {
        tracks.Add(id, track);
        Publish("AddNewMissingTrack", track);
    }

    public Playlist2 Playlist()
    {
        return playlist;
    }

    /// <summary>
    /// Drops the cached dictionary so no track from the old playlist remains; SourceAvailability
    /// keeps its value.
    /// </summary>
    public void SetPlaylist(Playlist2 newPlaylist)
    {
        tracks = null;
        playlist = newPlaylist;
    }

    public GCustomListBox.SelectedObjectCollection SelectedItems()
    {
        return selectedItems;
    }

    public void SetSelectedItems(GCustomListBox.SelectedObjectCollection newSelectedItems)
    {
        selectedItems = newSelectedItems;
        // The presenter reacts to this name by enabling or disabling its selection controls.
        NotifyPropertyChanged("SelectedItemsChanged");
    }

    /// <summary>
    /// An unknown id or a null dictionary does nothing; otherwise the removed track is published as
    /// "RemoveTrack".
    /// </summary>
    internal void RemoveTrack(int id)
    {
        if (tracks != null && tracks.ContainsKey(id))
        {
            ItunesTrack removed = tracks[id];
            tracks.Remove(id);
            Publish("RemoveTrack", removed);
        }
    }

    /// <summary>
    /// True only for a playlist-backed model whose playlist is null, for example after
    /// SetPlaylist(null).
    /// </summary>
    internal bool IsUnbound()
    {
        if (SourceAvailability == Availability.Available && playlist == null)
        {
            return true;
        }
        return false;
    }
}
