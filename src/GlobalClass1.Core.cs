using System.Collections.Generic;
using NewTunesGo.iTunesLibraryManager.Views;

// The other halves of PresenterBase (following the model's property changes) and of
// ITunesLibraryPresenter (cleaning the chosen duplicates).
public abstract partial class PresenterBase<T, U>
{
    private void method_0()
    {
        if (model != null)
        {
            model.PropertyChanged += OnModelPropertyChanged;
        }
    }

    private void method_2()
    {
        if (model != null)
        {
            model.PropertyChanged -= OnModelPropertyChanged;
        }
    }
}

public partial class ITunesLibraryPresenter
{
    /// <summary>
    /// Removes the chosen rows' tracks from the library (iTunes and every playlist of the loaded
    /// library) and then their rows from the list. The files stay on disk.
    /// </summary>
    private bool method_14(BackgroundTask task, object state)
    {
        List<iTunesResourcesListItem> rows = new List<iTunesResourcesListItem>();
        foreach (object selected in GetView().method_12())
        {
            iTunesResourcesListItem row = selected as iTunesResourcesListItem;
            if (row != null && row.Tag is TrackController)
            {
                rows.Add(row);
            }
        }
        List<iTunesResourcesListItem> removed = new List<iTunesResourcesListItem>();
        using (ITunesController iTunes = new ITunesController())
        {
            foreach (iTunesResourcesListItem row in rows)
            {
                if (task.cl())
                {
                    break;
                }
                ItunesTrack track = ((TrackController)row.Tag).GetModel().OriginalObj;
                iTunesLib.IITTrack libraryTrack = QueryId3Task.FindTrack(iTunes, track.GetId());
                if (libraryTrack != null)
                {
                    libraryTrack.Delete();
                }
                ILibraryService library = LibraryService.GetLibrary();
                if (library != null && library.HasIndex(track.GetId()))
                {
                    foreach (Playlist2 playlist in library.ListAll())
                    {
                        LibraryService.RemoveFromPlaylist(playlist, track.GetId());
                    }
                }
                foreach (List<ItunesTrack> group in GetModel().Groups.Values)
                {
                    group.Remove(track);
                }
                removed.Add(row);
                task.UpdateProgress(removed.Count, rows.Count);
            }
        }
        RemoveItemsContext context = new RemoveItemsContext { Items = removed, Owner = this };
        GetView().SafeInvoke(context.RemoveFromView);
        return true;
    }
}
