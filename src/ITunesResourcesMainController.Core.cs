// The other half of ITunesResourcesMainController: selecting tracks given by id, its page's header,
// and matching a list row to its playlist entry.
using System.Collections.Generic;
using NewTunesGo.Models;

public partial class ITunesResourcesMainController
{
    /// <summary>
    /// Selects the rows of the tracks with these ids.
    /// </summary>
    public void method_35(List<int> trackIds)
    {
        Dictionary<int, ItunesTrack> tracks = GetModel().Tracks();
        foreach (int id in trackIds)
        {
            ItunesTrack track;
            if (tracks.TryGetValue(id, out track))
            {
                listController.SelectTrack(track);
            }
        }
    }

    /// <summary>
    /// The header of this playlist's page, with its Add, Export and Delete buttons.
    /// </summary>
    public ResourcesHeaderView HeaderView()
    {
        return headerPresenter.GetView();
    }

    /// <summary>Filters the shown tracks by the search text (the top bar's search box).</summary>
    public void ApplySearchText(string text)
    {
        listController.ApplySearchText(text);
    }

    private sealed partial class PlaylistItemMatcher
    {
        /// <summary>
        /// True for the playlist entry of the row in item.
        /// </summary>
        public bool MatchesTrack(TGPlaylistItem entry)
        {
            NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem row = item as NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem;
            return row != null && entry != null && entry.Id == row.ID;
        }
    }
}
