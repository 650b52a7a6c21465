/*
 * Bridges a TrackListModel and its ResourcesHeaderView. Once bound, it subscribes to fourteen
 * named view events and republishes each one under the same name through Publish, so the
 * presenter's listeners never talk to the view directly. Unbinding removes the same fourteen
 * handlers. When a model is attached, it hides header controls that do not fit the playlist's
 * kind. When the model reports a new selection, it enables or disables two selection-dependent
 * controls. Every control change is wrapped in a MethodInvoker and run through the view's
 * SafeInvoke rather than being applied directly.
 */
using NewTunesGo;
using NewTunesGo.Models;
using NewTunesGo.Properties;
using System.ComponentModel;
using System.Windows.Forms;
using WUL.Ctrls;

/// <summary>
/// All behaviour comes from overriding the base hooks OnModelPropertyChanged, OnBound, OnUnbound
/// and OnModelAttached; the constructor only hands the model and view to the base.
/// </summary>
public class PlaylistPresenter : PresenterBase<TrackListModel, ResourcesHeaderView>
{
    public PlaylistPresenter(TrackListModel model, ResourcesHeaderView view) : base(model, view)
    {
    }

    protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Base handling runs before the selection check; any property name other than the one case
        // below falls through the switch untouched.
        base.OnModelPropertyChanged(sender, e);
        switch (e.PropertyName)
        {
            // TrackListModel.SetSelectedItems raises this name after storing the new collection. A
            // count of zero disables the controls from method_4 and method_6, and any positive
            // count enables them. For example, selecting three rows enables both, and clearing the
            // selection disables them again.
            case "SelectedItemsChanged":
                if (GetModel().SelectedItems().Count <= 0)
                {
                    ((GControl)GetView()).SafeInvoke(new MethodInvoker(DisableSelectionActions));
                }
                else
                {
                    ((GControl)GetView()).SafeInvoke(new MethodInvoker(EnableSelectionActions));
                }
                break;
        }
    }

    protected override void OnBound()
    {
        base.OnBound();
        // Each subscription here has a matching Unsubscribe in OnUnbound with the same name,
        // payload type and handler. Adding an event to one list but not the other either leaves a
        // handler attached after unbinding or tries to remove one that was never added.
        GetView().Subscribe<string>("DeleteSelectedItem", OnDeleteSelectedItem);
        GetView().Subscribe<string>("FixMediaInfo", OnFixMediaInfo);
        GetView().Subscribe<string>("OnekeyOrganize", OnOnekeyOrganize);
        GetView().Subscribe<string>("ScanAppleMusic", OnScanAppleMusic);
        GetView().Subscribe<string>("FixArtwork", OnFixArtwork);
        GetView().Subscribe<string>("Cleanup", OnCleanup);
        GetView().Subscribe<string>("CleanMissingTrack", OnCleanMissingTrack);
        GetView().Subscribe<string>("CleanDuplicateTrack", OnCleanDuplicateTrack);
        // Payload types differ: RequestChangeViewModel carries a bool, RequestAddFiles a string
        // array, AddToSelectedItemsDevice a Device3, and the rest a string. The forwarding
        // handlers republish with the same type.
        GetView().Subscribe<bool>("RequestChangeViewModel", OnRequestChangeViewModel);
        GetView().Subscribe<string[]>("RequestAddFiles", OnRequestAddFiles);
        GetView().Subscribe<string>("RequestRefresh", OnRequestRefresh);
        GetView().Subscribe<string>("RequestAddOneFile", OnRequestAddOneFile);
        GetView().Subscribe<string>("RequestExportFileToPc", OnRequestExportFileToPc);
        GetView().Subscribe<Device3>("AddToSelectedItemsDevice", OnAddToSelectedItemsDevice);
    }

    protected override void OnUnbound()
    {
        base.OnUnbound();
        GetView().Unsubscribe<string>("DeleteSelectedItem", OnDeleteSelectedItem);
        GetView().Unsubscribe<string>("FixMediaInfo", OnFixMediaInfo);
        GetView().Unsubscribe<string>("OnekeyOrganize", OnOnekeyOrganize);
        GetView().Unsubscribe<string>("ScanAppleMusic", OnScanAppleMusic);
        GetView().Unsubscribe<string>("FixArtwork", OnFixArtwork);
        GetView().Unsubscribe<string>("Cleanup", OnCleanup);
        GetView().Unsubscribe<string>("CleanMissingTrack", OnCleanMissingTrack);
        GetView().Unsubscribe<string>("CleanDuplicateTrack", OnCleanDuplicateTrack);
        GetView().Unsubscribe<bool>("RequestChangeViewModel", OnRequestChangeViewModel);
        GetView().Unsubscribe<string[]>("RequestAddFiles", OnRequestAddFiles);
        GetView().Unsubscribe<string>("RequestRefresh", OnRequestRefresh);
        GetView().Unsubscribe<string>("RequestAddOneFile", OnRequestAddOneFile);
        GetView().Unsubscribe<string>("RequestExportFileToPc", OnRequestExportFileToPc);
        GetView().Unsubscribe<Device3>("AddToSelectedItemsDevice", OnAddToSelectedItemsDevice);
    }

    protected override void OnModelAttached()
    {
        // Each check is independent, so one playlist can hide several controls. For example, a
        // playlist that is neither regular, library nor custom hides the method_4, method_10 and
        // method_8 controls.
        if (ITunesMediaUtil.IsSpecialPlaylist(GetModel().Playlist()))
        {
            ((GControl)GetView()).SafeInvoke(new MethodInvoker(HideSpecialPlaylistControl));
        }
        if (!ITunesMediaUtil.IsRegularPlaylist(GetModel().Playlist()))
        {
            ((GControl)GetView()).SafeInvoke(new MethodInvoker(HideRegularPlaylistControl));
        }
        // Compares the playlist's method_0 value with MediaConstants.DrmMusicLabel; on a match,
        // the method_5 control is hidden.
        if (GetModel().Playlist().method_0() == MediaConstants.DrmMusicLabel)
        {
            ((GControl)GetView()).SafeInvoke(new MethodInvoker(HideDrmControl));
        }
        // The method_7 control hidden right after this check is hidden for every playlist,
        // whatever its kind.
        if (!ITunesMediaUtil.IsLibraryPlaylist(GetModel().Playlist()))
        {
            ((GControl)GetView()).SafeInvoke(new MethodInvoker(HideLibraryControl));
        }
        ((GControl)GetView()).SafeInvoke(new MethodInvoker(HideUnusedControl));
        if (!ITunesMediaUtil.IsCustomPlaylist(GetModel().Playlist()))
        {
            ((GControl)GetView()).SafeInvoke(new MethodInvoker(HideCustomPlaylistControl));
        }
    }

    private void OnOnekeyOrganize(object sender, ValueEventArgs<string> e)
    {
        // Republishes the view's value unchanged under the same event name; the handlers below
        // follow this pattern for their own names.
        Publish("OnekeyOrganize", e.GetValue());
    }

    private void OnAddToSelectedItemsDevice(object sender, ValueEventArgs<Device3> e)
    {
        Publish("AddToSelectedItemsDevice", e.GetValue());
    }

    private void OnRequestExportFileToPc(object sender, ValueEventArgs<string> e)
    {
        Publish("RequestExportFileToPc", e.GetValue());
    }

    private void OnRequestRefresh(object sender, ValueEventArgs<string> e)
    {
        // Unlike the other forwards, the incoming value is dropped and an empty string is
        // published instead.
        Publish("RequestRefresh", "");
    }

    private void OnRequestAddOneFile(object sender, ValueEventArgs<string> e)
    {
        Publish("RequestAddOneFile", e.GetValue());
    }

    private void OnRequestAddFiles(object sender, ValueEventArgs<string[]> e)
    {
        Publish("RequestAddFiles", e.GetValue());
    }

    private void OnDeleteSelectedItem(object sender, ValueEventArgs<string> e)
    {
        Publish("DeleteSelectedItem", e.GetValue());
    }

    private void OnScanAppleMusic(object sender, ValueEventArgs<string> e)
    {
        Publish("ScanAppleMusic", e.GetValue());
    }

    private void OnFixMediaInfo(object sender, ValueEventArgs<string> e)
    {
        Publish("FixMediaInfo", e.GetValue());
    }

    private void OnFixArtwork(object sender, ValueEventArgs<string> e)
    {
        Publish("FixArtwork", e.GetValue());
    }

    private void OnCleanup(object sender, ValueEventArgs<string> e)
    {
        Publish("Cleanup", e.GetValue());
    }

    private void OnCleanMissingTrack(object sender, ValueEventArgs<string> e)
    {
        Publish("CleanMissingTrack", e.GetValue());
    }

    private void OnCleanDuplicateTrack(object sender, ValueEventArgs<string> e)
    {
        Publish("CleanDuplicateTrack", e.GetValue());
    }

    private void OnRequestChangeViewModel(object sender, ValueEventArgs<bool> e)
    {
        // The bool from the view is forwarded as is.
        Publish("RequestChangeViewModel", e.GetValue());
    }

    /// <summary>
    /// Paired with EnableSelectionActions; both touch the same two controls and are only run
    /// through SafeInvoke from OnModelPropertyChanged.
    /// </summary>
    private void DisableSelectionActions()
    {
        ((GControl)GetView().method_4()).Enabled = false;
        ((GControl)GetView().method_6()).Enabled = false;
    }

    private void EnableSelectionActions()
    {
        ((GControl)GetView().method_4()).Enabled = true;
        ((GControl)GetView().method_6()).Enabled = true;
    }

    private void HideSpecialPlaylistControl()
    {
        ((GControl)GetView().method_9()).Visible = false;
    }

    /// <summary>
    /// method_4 is also a selection control. On a non-regular playlist it is hidden here, while
    /// later selection changes still toggle its Enabled state.
    /// </summary>
    private void HideRegularPlaylistControl()
    {
        ((GControl)GetView().method_4()).Visible = false;
    }

    private void HideDrmControl()
    {
        ((GControl)GetView().method_5()).Visible = false;
    }

    private void HideLibraryControl()
    {
        ((GControl)GetView().method_10()).Visible = false;
    }

    private void HideUnusedControl()
    {
        ((GControl)GetView().method_7()).Visible = false;
    }

    private void HideCustomPlaylistControl()
    {
        ((GControl)GetView().method_8()).Visible = false;
    }
}
