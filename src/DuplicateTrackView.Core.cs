using System.Collections.Generic;
using WUL.Ctrls;

// The names under which ITunesLibraryPresenter drives DuplicateTrackView.
public partial class DuplicateTrackView
{
    internal void method_2(Dictionary<int, KeyValuePair<string, string>> columns) => InitializeColumns(columns);
    internal void method_3() => BeginListUpdate();
    internal void method_4() => EndListUpdate();
    internal GPhotoView.GPhotoItemCollection method_5() => GetItems();
    internal void method_6(bool select) => SelectAll(select);
    internal bool method_7() => IsNameChecked();
    internal bool method_8() => IsArtistChecked();
    internal bool method_9() => IsAlbumChecked();
    internal bool method_10() => IsGenreChecked();
    internal bool method_11() => IsSizeChecked();
    internal GCustomListBox.SelectedObjectCollection method_12() => GetSelectedItems();
    internal void RequestCleanDuplicates() => CleanDuplicates();
    internal void UpdateCountText(string text) => SetCountText(text);
    internal void method_18(int percent) => ShowProgress(percent);
    internal void method_20() => ShowDeleting();
    internal void method_21() => ShowDeleteDone();
    internal void method_22() => ShowLoading();
    internal void method_23() => ShowReady();
    internal void SetFilterCheckBoxes(bool artist, bool album, bool genre, bool size) => SetCheckedFilters(artist, album, genre, size);
}
