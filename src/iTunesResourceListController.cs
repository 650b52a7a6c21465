/*
 * Shows the tracks of an iTunes library source as list rows and handles the work started from
 * those rows. One TrackController per row is kept in the controllers map, keyed by track id.
 * RefreshTrackItems compares that map with the model's Tracks(), then removes stale rows and adds
 * new ones on the UI thread, flushing every 1000 rows. Dropped files become Pending rows that
 * import one after another: StartNextPendingImport starts the first Pending row, and
 * OnImportCompleted registers the result and calls it again. Copies to a device go through
 * duplicate, quota, conversion and free-space checks before the batch reaches the SyncQueue, and a
 * static flag shared by every instance stops a new search task from starting while one is marked
 * running.
 */
using Mp4V2;
using Newtonsoft.Json;
using NewTunesGo;
using NewTunesGo.DeviceManagerUI;
using NewTunesGo.iTunesLibraryManager;
using NewTunesGo.iTunesLibraryManager.Models;
using NewTunesGo.iTunesLibraryManager.Views;
using NewTunesGo.MediaPlay;
using NewTunesGo.MessageBoxes;
using NewTunesGo.NewNavigate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Syromex.iTunes;
using WSCommon.Text;
using ZALRELIN.AppModel;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Disc;
using ZALRELIN.Libray;
using ZALRELIN.ResourceSyncSubSystem;
using ZALRELIN.UI.Main;
using WUL.Ctrls;
using WUL.Localization;
using System.Drawing;
using NewTunesGo.iTunesLibraryManager.Views.AppleMusic.Control;
using System.Linq;
using KvAppFoundation.Format;

/// <summary>
/// 音视频播放器：Itunes Music 列表数据源控制器
/// </summary>
public class ITunesResourceListController : PresenterBase<TrackListModel, ITunesResourcesListView>
{
    #region 私有变量字段

    /// <summary>
    /// Built in the constructor with this controller's list view; CopySelectedToDevice adds each
    /// finished batch to it and then calls ProcessNext.
    /// </summary>
    private SyncQueue syncQueue;

    /// <summary>
    /// 是否正在设置列表
    /// </summary>
    public bool isLoading;

    /// <summary>
    /// 列表项是否改变
    /// </summary>
    public bool updatesSuspended;

    /// <summary>
    /// 列表状态容器.
    /// </summary>
    private CategoryKind itemSource;

    /// <summary>
    /// 记录列表项数据字典;key = originalobj.Id; value = TrackController 类型 对象
    /// </summary>
    private Dictionary<int, TrackController> controllers = new Dictionary<int, TrackController>();

    /// <summary>
    /// Backs the ProcessedCount property. RefreshTrackItems counts with a local of the same name
    /// and leaves this field as it is.
    /// </summary>
    private int processedCount;

    /// <summary>
    /// Known tracks, used by AddFilesToView and AddFilesToDevice to find duplicates. CompleteLoad
    /// rebuilds it, and OnImportCompleted adds each track that imports successfully.
    /// </summary>
    private DeviceTrackIndex trackIndex = new DeviceTrackIndex();
    /// <summary>
    /// Duplicates found by the latest drop. The key is the dropped path (AddFilesToView) or the
    /// MediaItem2 itself (AddFilesToDevice), and the value is the match that trackIndex returned.
    /// </summary>
    private Dictionary<object, object> duplicates = new Dictionary<object, object>();
    /// <summary>
    /// Static, so a filter running in any instance makes StartSearch in every instance only store
    /// its text. FilterItems sets it and OnSearchCompleted clears it.
    /// </summary>
    private static bool isSearching;
    /// <summary>
    /// The first StartSearch call creates it, and every later search task reuses it.
    /// </summary>
    private static TaskCompletedHandler searchCompletedHandler;
    /// <summary>
    /// The last text passed to StartSearch. FilterItems and the add pass of RefreshTrackItems read
    /// it, and an empty value means every row is shown.
    /// </summary>
    private string searchText = "";
    /// <summary>
    /// Track ids whose file names RefreshFixedTrackNames reloads. Callers fill it through
    /// TracksToRefresh, and each non-empty pass clears it.
    /// </summary>
    private List<int> tracksToRefresh = new List<int>();
    #endregion 私有变量字段

    // Methods
    #region 构造函数

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="trackListModel"></param>
    /// <param name="listView"></param>
    public ITunesResourceListController(TrackListModel trackListModel, ITunesResourcesListView listView) : base(trackListModel, listView)
    {
        // Each controller owns one sync queue, which is tied to the view that base stored from
        // listView.
        this.syncQueue = new SyncQueue(base.GetView());
    }
    #endregion 构造函数

    #region 添加移除控制器事件

    /// <summary>
    /// 重载添加自身控件事件入口.
    /// </summary>
    protected override void OnBound()
    {
        // The base binding runs first. OnUnbound later removes the same set of subscriptions, nine
        // on the view and two on the model, passing delegates to the same handler methods.
        base.OnBound();

        //排序切换事件
        base.GetView().Subscribe<int>("SelectedIndexChanged", new EventHandler<ValueEventArgs<int>>(this.OnSelectedIndexChanged));
        //选中项集合改变.
        base.GetView().Subscribe<WUL.Ctrls.GCustomListBox.SelectedObjectCollection>("SelectedItemsChange", new EventHandler<ValueEventArgs<WUL.Ctrls.GCustomListBox.SelectedObjectCollection>>(this.OnSelectedItemsChanged));
        base.GetView().Subscribe<string>("DeleteSelectedItem", new EventHandler<ValueEventArgs<string>>(this.OnDeleteSelectedItem));
        base.GetView().Subscribe<int>("FixMediaInfo", new EventHandler<ValueEventArgs<int>>(this.OnFixMediaInfo));
        base.GetView().Subscribe<int>("OpenFileLocation", new EventHandler<ValueEventArgs<int>>(this.OnOpenFileLocation));
        base.GetView().Subscribe<string>("DragStart", new EventHandler<ValueEventArgs<string>>(this.OnDragStart));
        base.GetView().Subscribe<Playlist2>("AddToSelectedItemsPlaylist", new EventHandler<ValueEventArgs<Playlist2>>(this.OnAddToPlaylist));
        base.GetView().Subscribe<Device3>("AddToSelectedItemsDevice", new EventHandler<ValueEventArgs<Device3>>(this.OnAddToDevice));
        base.GetView().Subscribe<GCustomListItem>("LookFileInfo", new EventHandler<ValueEventArgs<GCustomListItem>>(this.OnLookFileInfo));

        base.GetModel().Subscribe<ItunesTrack>("AddNewMissingTrack", new EventHandler<ValueEventArgs<ItunesTrack>>(this.OnMissingTrackAdded));
        base.GetModel().Subscribe<ItunesTrack>("RemoveTrack", new EventHandler<ValueEventArgs<ItunesTrack>>(this.OnTrackRemoved));
    }

    /// <summary>
    /// 查询当前选中列表的Info信息
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnLookFileInfo(object sender, ValueEventArgs<GCustomListItem> e)
    {
        // Nothing opens for a row that is not an iTunesResourcesListItem or whose ID has no
        // controller.
        var item = e.GetValue() as iTunesResourcesListItem;
        if (item == null) return;

        if (!this.controllers.ContainsKey(item.ID)) return;
        var controller = this.controllers[item.ID];

        // The details form is built and shown modally on the UI thread, and the using block
        // disposes it when the dialog closes.
        this.GetView().SafeInvoke(delegate
        {
            using (var f = new iTunesMediaDetailsForm(controller.GetModel().OriginalObj))
            {
                f.ShowDialog(this.GetView());
            }
        });
    }

    private void OnTrackRemoved(object sender, ValueEventArgs<ItunesTrack> e)
    {
        // Only the row leaves the view. The TrackController stays in controllers, so the next
        // RefreshTrackItems still sees it when it compares with the library.
        if (this.controllers.ContainsKey(e.GetValue().GetId()))
        {
            this.GetView().SafeInvoke(delegate
            {
                var model = controllers[e.GetValue().GetId()];
                base.GetView().PhotoItems().Remove(model.GetView());
            });
        }
    }

    private void OnMissingTrackAdded(object sender, ValueEventArgs<ItunesTrack> e)
    {
        // A track whose id already has a controller is ignored, so repeated model events add at
        // most one row per id.
        if (this.controllers.ContainsKey(e.GetValue().GetId())) return;
        this.GetView().SafeInvoke(delegate
        {
            // The row and its controller are built on the UI thread. The row shows the track's
            // title, and the model records the current ItemSource.
            TrackController controller = new TrackController(new TrackModel(e.GetValue().GetId(), e.GetValue(), base.GetModel().ItemSource()), new iTunesResourcesListItem(e.GetValue().GetTitle()), base.model);
            this.controllers.Add(e.GetValue().GetId(), controller);
            base.GetView().PhotoItems().Add(controller.GetView());
        });
    }
    /// <summary>
    /// 重载解除自身控件事件入口.
    /// </summary>
    protected override void OnUnbound()
    {
        // Mirrors OnBound with one Unsubscribe for each Subscribe, each pointing at the same
        // handler method.
        base.OnUnbound();

        //排序切换事件解除
        base.GetView().Unsubscribe<int>("SelectedIndexChanged", new EventHandler<ValueEventArgs<int>>(this.OnSelectedIndexChanged));
        base.GetView().Unsubscribe<WUL.Ctrls.GCustomListBox.SelectedObjectCollection>("SelectedItemsChange", new EventHandler<ValueEventArgs<WUL.Ctrls.GCustomListBox.SelectedObjectCollection>>(this.OnSelectedItemsChanged));
        base.GetView().Unsubscribe<string>("DeleteSelectedItem", new EventHandler<ValueEventArgs<string>>(this.OnDeleteSelectedItem));
        base.GetView().Unsubscribe<int>("FixMediaInfo", new EventHandler<ValueEventArgs<int>>(this.OnFixMediaInfo));
        base.GetView().Unsubscribe<int>("OpenFileLocation", new EventHandler<ValueEventArgs<int>>(this.OnOpenFileLocation));
        base.GetView().Unsubscribe<string>("DragStart", new EventHandler<ValueEventArgs<string>>(this.OnDragStart));
        base.GetView().Unsubscribe<Playlist2>("AddToSelectedItemsPlaylist", new EventHandler<ValueEventArgs<Playlist2>>(this.OnAddToPlaylist));
        base.GetView().Unsubscribe<Device3>("AddToSelectedItemsDevice", new EventHandler<ValueEventArgs<Device3>>(this.OnAddToDevice));
        base.GetView().Unsubscribe<WUL.Ctrls.GCustomListItem>("LookFileInfo", new EventHandler<ValueEventArgs<GCustomListItem>>(this.OnLookFileInfo));

        base.GetModel().Unsubscribe<ItunesTrack>("AddNewMissingTrack", new EventHandler<ValueEventArgs<ItunesTrack>>(this.OnMissingTrackAdded));
        base.GetModel().Unsubscribe<ItunesTrack>("RemoveTrack", new EventHandler<ValueEventArgs<ItunesTrack>>(this.OnTrackRemoved));
    }
    #endregion 添加移除控制器事件

    #region 刷新列表项数据

    /// <summary>
    /// 监控全局列表状态容器属性状态相应
    /// </summary>
    protected override void OnModelAttached()
    {
        // Stores the source kind and rebuilds the columns for it. Rows load at once only for the
        // Library source; other sources wait for another caller of RefreshTrackItems, such as
        // OnBusyChanged or CompleteLoad.
        this.itemSource = base.GetModel().ItemSource();

        //更新View界面显示状态
        this.UpdateColumns();

        //item-add-remover
        if (base.GetModel().ItemSource() == CategoryKind.Library)
        {
            this.RefreshTrackItems();
        }
    }

    /// <summary>
    /// 更新列表项数据列表，添加新列表数据,
    /// 移除列表中不在数据源中的项
    /// </summary>
    protected void RefreshTrackItems()
    {
        // Guards against re-entry. While a refresh runs, or once the model is unbound, further
        // calls return at once; the outer finally clears isLoading again.
        if (base.GetModel().IsUnbound() || this.isLoading)
        {
            return;
        }
        try
        {
            #region 抛抛线程

            // First the existing rows are greyed, their status text is cleared, and rows without a
            // live controller are dropped. This makes the view react before the slower comparison
            // below.
            this.isLoading = true;

            //1 先把View列表中数据在界面上隐藏，为了界面响应快
            this.GetView().SafeInvoke(this.ResetListItems);

            //construct list
            Dictionary<int, ItunesTrack> dictionary_ = new Dictionary<int, ItunesTrack>();
            // list_ gathers the controllers to remove, and dictionary_ gathers library tracks that
            // have no controller yet.
            List<TrackController> list_ = new List<TrackController>();
            Dictionary<int, ItunesTrack> libraryTracks = base.GetModel().Tracks();

            // A library track with no controller counts as new and waits for the add pass.
            foreach (KeyValuePair<int, ItunesTrack> keyValuePair_ in libraryTracks)
            {
                if (!this.controllers.ContainsKey(keyValuePair_.Key))
                {
                    dictionary_.Add(keyValuePair_.Key, keyValuePair_.Value);
                }
            }
            // A controller goes to the removal list when its id is gone from libraryTracks, or
            // when its status is Removed, Cancelled or Failed. Every other controller is kept as
            // it is.
            foreach (KeyValuePair<int, TrackController> keyValuePair2_ in this.controllers)
            {
                if (libraryTracks.ContainsKey(keyValuePair2_.Key))
                {
                    if (keyValuePair2_.Value.Status() != ImportStatus.Removed && keyValuePair2_.Value.Status() != ImportStatus.Cancelled && keyValuePair2_.Value.Status() != ImportStatus.Failed)
                    {
                        continue;
                    }
                    list_.Add(keyValuePair2_.Value);
                }
                list_.Add(keyValuePair2_.Value);
            }
            #endregion 抛抛线程

            // One local count is shared by both UI passes, so the 1000-row flushing continues
            // across them. For example, with 600 removals the add pass flushes at its 400th new
            // row.
            int processedCount = 0;
            this.GetView().SafeInvoke(delegate
            {
                // The view may already be disposed when this delegate runs on the UI thread; in
                // that case nothing is removed.
                if (this.GetView().IsDisposed) return;
                #region removelist-operation
                // BeginListUpdate holds back repainting, and the finally always pairs it with
                // EndListUpdate, even when an exception occurs.
                base.GetView().BeginListUpdate();

                try
                {
                    foreach (var item in list_)
                    {
                        if (base.GetView().IsDisposed)
                        {
                            break;
                        }
                        processedCount++;
                        base.GetView().PhotoItems().Remove(item.GetView());
                        this.controllers.Remove(item.GetModel().ID);
                        // Every 1000 rows the update is closed, pending window messages are
                        // processed with DoEvents so the window stays responsive, and a new update
                        // is opened.
                        if (processedCount % 1000 == 0)
                        {
                            base.GetView().EndListUpdate();
                            System.Windows.Forms.Application.DoEvents();
                            base.GetView().BeginListUpdate();
                        }
                    }
                }
                finally
                {
                    base.GetView().EndListUpdate();
                }
                #endregion removelist-operation
            });

            // The removal pass has dropped every controller whose id is missing from
            // libraryTracks, and this indexer relies on that. Each remaining model is refreshed
            // from the current library track before new rows are added.
            foreach (KeyValuePair<int, TrackController> pair in this.controllers)
            {
                pair.Value.GetModel().UpdateID3Info(libraryTracks[pair.Key]);
            }

            // For each new track, a row and a TrackController are built and registered in
            // controllers. The controller is subscribed to edit and play requests before its row
            // joins the view.
            this.GetView().SafeInvoke(delegate
            {
                #region addlist-operation
                base.GetView().BeginListUpdate();

                try
                {
                    foreach (var item in dictionary_)
                    {
                        if (base.GetView().IsDisposed)
                        {
                            break;
                        }
                        var lvi = new iTunesResourcesListItem(item.Value.GetTitle());
                        var tc = new TrackModel(item.Key, item.Value, GetModel().ItemSource());
                        tc.Tag = lvi;
                        var controller = new TrackController(tc, lvi, base.model);
                        this.controllers.Add(item.Key, controller);

                        controller.Subscribe<int>("TrackControllerRequestEditMediaInfo", new EventHandler<ValueEventArgs<int>>(this.OnEditMediaInfoRequested));
                        controller.Subscribe<int>("TrackControllerRequestPlayTrack", new EventHandler<ValueEventArgs<int>>(this.OnPlayTrackRequested));

                        var item_ = lvi;
                        // The row is added only when the view and its item list exist and the row
                        // is not already in it.
                        if ((item_ != null && base.GetView() != null) && (base.GetView().PhotoItems() != null && !base.GetView().PhotoItems().Contains(item_)))
                        {
                            base.GetView().PhotoItems().Add(item_);
                        }
                        // A row that a search on the list does not match stays hidden.
                        lvi.Visible = string.IsNullOrEmpty(searchText) || controller.MatchesSearch(AppUtil.ToHalfWidth(searchText.Trim()));

                        // Same 1000-row flush as the removal pass, continuing the count where that
                        // pass stopped.
                        processedCount++;
                        if (processedCount % 1000 == 0)
                        {
                            base.GetView().EndListUpdate();
                            Application.DoEvents();
                            base.GetView().BeginListUpdate();
                        }
                    }
                }
                finally
                {
                    base.GetView().EndListUpdate();
                }
                #endregion addlist-operation
            });
        }
        catch (Exception ex)
        {
            // An exception is only traced. The finally still clears isLoading and updates the
            // view.
            Trace.WriteLine("SetViewStateEx Error: " + ex);
        }
        finally
        {
            this.isLoading = false;
            // An empty list shows the empty panel, except for the Library source, which always
            // shows the list. The panel's flag is true unless the playlist is a special one.
            if (base.GetView().PhotoItems().Count == 0 && base.GetModel().ItemSource() != CategoryKind.Library)
            {
                base.GetView().ShowEmptyPanel(!ITunesMediaUtil.IsSpecialPlaylist(base.GetModel().Playlist()));
            }
            else
            {
                base.GetView().ShowListView();
                this.GetView().SafeInvoke(UpdateSelectAllState);
            }
            // For every source other than Library, each refresh ends by calling the view's
            // PlayFirstItem on the UI thread.
            if (base.GetModel().ItemSource() != CategoryKind.Library)
            {
                this.GetView().SafeInvoke(base.GetView().PlayFirstItem);
            }
        }
    }

    private void UpdateColumns()
    {
        // The column layout for the current source is computed here and applied on the UI thread,
        // unless the view has been disposed by then.
        Dictionary<int, KeyValuePair<string, string>> dictionary_ = ColumnLayouts.smethod_0(base.GetModel().ItemSource());

        this.GetView().SafeInvoke(delegate
        {
            if (this.GetView().IsDisposed) return;
            base.GetView().AddColumns(dictionary_);
        });
    }
    #endregion 刷新列表项数据

    #region 显示到界面上列表项数据方法

    /// <summary>
    /// 重置所有View上的列表项数据，为重新加载View列表项数据做好准备
    /// </summary>
    private void ResetListItems()
    {
        // Runs on the UI thread inside one list update, which the finally closes even if an
        // exception occurs.
        base.GetView().BeginListUpdate();

        try
        {
            foreach (NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem lvi in base.GetView().PhotoItems().Cast<iTunesResourcesListItem>().ToArray())
            {
                // Both status colors of every row are reset to grey (140, 140, 140), whatever
                // happens to the row next.
                lvi.labStatus1ForeColor = lvi.labStatusForeColor = Color.FromArgb(140, 140, 140);
                {
                    // A row stays only if its Tag holds a TrackController that is still a value in
                    // controllers. Tracked rows keep their place with blank status text.
                    var controller = lvi.Tag as TrackController;

                    if (this.controllers.ContainsValue(controller)) //如果在,重置
                    {
                        lvi.labStatus1Text = lvi.labStatusText = "";
                    }
                    else  //如果不存在，则直接移除
                    {
                        // The foreach walks a copy of the rows, so every such row goes.
                        base.GetView().PhotoItems().Remove(lvi);
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            // Errors are logged, and the finally still ends the list update.
            Logger.a(ex);
        }
        finally
        {
            base.GetView().EndListUpdate();
        }
    }
    #endregion 显示到界面上列表项数据方法

    #region 界面操作

    /// <summary>
    /// 拖放        文件添加到列表中
    /// </summary>
    /// <param name="icollection_0"></param>
    public void AddFilesToView(ICollection icollection_0)
    {
        // The duplicates map is shared with AddFilesToDevice. Clearing it first keeps an earlier
        // drop's leftovers out of this prompt's count; AddFilesToDevice clears it likewise.
        duplicates.Clear();
        // Paths that trackIndex already knows go into duplicates. A path repeated within one drop
        // is stored there once; all other paths go straight into pathsToAdd.
        var pathsToAdd = new List<string>();
        foreach (string text in icollection_0)
        {
            object obj_;

            if (trackIndex.TryFindFile(text, out obj_))
            {
                if (!duplicates.ContainsKey(text))
                {
                    duplicates.Add(text, obj_);
                }
            }
            else
            {
                pathsToAdd.Add(text);
            }
        }

        // With no duplicates the prompt is skipped and counts as Skip. Replace (OK) appends the
        // duplicate paths after the new ones. For example, a drop of 5 paths with 2 already known
        // asks about 2 items and adds 5 rows on Replace or 3 on Skip.
        if (ConfirmReplaceInLibrary(duplicates.Count))
        {
            foreach (KeyValuePair<object, object> keyValuePair_ in duplicates)
            {
                pathsToAdd.Add(keyValuePair_.Key.ToString());
            }

            // On Skip this clear is skipped, so the duplicates stay in the map until the next
            // drop clears it.
            this.duplicates.Clear();
        }

        // Returns when the drop was empty or held only skipped duplicates.
        if (pathsToAdd.Count == 0) return;
        iTunesResourcesListItem item_;
        TrackController controller;
        int count_media_transform = 0;

        var list_ = new List<GCustomListViewItem>();

        try
        {
            // Each path gets a row with an empty title and a TrackController that reports to
            // OnImportCompleted. Rows that need conversion are counted for the guide.
            foreach (string str in pathsToAdd)
            {
                item_ = new iTunesResourcesListItem(string.Empty);
                controller = new TrackController(null, item_, str, this.model, OnImportCompleted);
                if (controller.NeedsConversion()) count_media_transform++;
                list_.Add(item_);
            }
        }
        finally
        {
            // This runs in finally, so rows built before an exception still reach the view. The
            // conversion guide comes first when needed, then the rows are added and selected, the
            // list scrolls to the end, and StartNextPendingImport begins the import chain.
            ShowConvertGuide(count_media_transform, list_);
            AddItemsToView(list_);
            //req flush...
            this.GetView().EndListUpdate();
            this.GetView().ScrollListToBottom();

            this.StartNextPendingImport();
        }
    }

    private void ShowConvertGuide(int media_transform_count, List<GCustomListViewItem> item_list)
    {
        // The guide opens modally over the main form, and only when at least one row needs
        // conversion.
        if (media_transform_count > 0)
        {
            using (var ff = new ConvertGuideForm(item_list, null))
            {
                ff.ShowDialog(TunesGoForm.Instance);
            }
        }
    }
    /// <summary>
    /// Adds each row to the view and selects it, then shows the empty panel or the list view by the
    /// same rule as RefreshTrackItems. Errors are traced, and EndListUpdate always runs.
    /// </summary>
    private void AddItemsToView(List<GCustomListViewItem> list_)
    {
        try
        {
            this.GetView().BeginListUpdate();
            // When list_ is null, only the empty-panel or list-view state is updated.
            if (list_ != null)
            {
                foreach (var item in list_)
                {
                    base.GetView().PhotoItems().Add(item);
                    item.Selected = true;
                }
            }

            //在list添加之前view已经刷空了，非正常来源的调用，视图做个更新处理
            if (base.GetView().PhotoItems().Count == 0 && base.GetModel().ItemSource() != CategoryKind.Library)
            {
                base.GetView().ShowEmptyPanel(!ITunesMediaUtil.IsSpecialPlaylist(base.GetModel().Playlist()));
            }
            else
            {
                base.GetView().ShowListView();
            }

        }
        catch (Exception ex)
        {
            Trace.WriteLine("iTunesResourceListController AddTracksItemToView:" + ex.ToString());
        }
        finally
        {
            base.GetView().EndListUpdate();
        }
    }

    private bool ConfirmReplaceInLibrary(int count)
    {
        // A count of zero or less asks nothing and returns false, like Skip. Only OK, the first
        // option labeled Replace, returns true.
        if (count <= 0) return false;
        var collection_ = new List<string>();
        collection_.Add(ML.GetText("INF_KeepBoth", "Replace"));
        collection_.Add(ML.GetText("INF_Skip", "Skip"));
        string text = string.Format(ML.GetText("INF_DupulicateFilesTipEx", "There are {0} items already exists in your iTunes, Do you want to replace it ..."), count);
        string caption_ = ML.GetText("INF_Duplicate", "Duplicate");
        var button_ = MessageBoxButtons.OKCancel;
        var dialogResult_ = MessageBoxHelper.ShowOptions(TunesGoForm.Instance, text, caption_, button_, collection_);
        return dialogResult_ == DialogResult.OK;
    }
    /// <summary>
    /// 拖放     选中项添加到设备列表中
    /// </summary>
    /// <param name="icollection_0"></param>
    public void AddFilesToDevice(ICollection icollection_0, Device3 device, string strexportPath)
    {
        var list_2 = new List<MediaItem2>();

        // As in AddFilesToView, the duplicates map is cleared first, so entries left over from a
        // drop where the user chose Skip are not counted or offered again.
        duplicates.Clear();
        // Each MediaItem2 is looked up in trackIndex with method_1, using the value bw() returns.
        // Found items go to duplicates, keyed by the item itself; the rest go to list_2.
        foreach (MediaItem2 obj in icollection_0)
        {
            object obj_;

            if (trackIndex.method_1(((MediaInfo)obj).bw(), out obj_))
            {
                if (!duplicates.ContainsKey(obj))
                {
                    duplicates.Add(obj, obj_);
                }
            }
            else
            {
                list_2.Add(obj);
            }
        }
        // The same Replace or Skip choice as in AddFilesToView: on Replace the duplicate items are
        // appended and the map is cleared.
        if (ConfirmReplaceInLibrary(duplicates.Count))
        {
            foreach (KeyValuePair<object, object> kv in duplicates)
            {
                list_2.Add(kv.Key as MediaItem2);
            }
            duplicates.Clear();
        }
        if (list_2.Count == 0) return;

        int num;
        // The quota call reports in num how many items may go, and only the first num items of
        // list_2 are kept. For example, 8 items with num = 3 import the first 3, and an
        // unregistered user is charged 3. If the call returns false, nothing is imported.
        if (RegistrationManager.TryConsumeQuota("DropFilesToAndroid", list_2.Count, out num, TunesGoForm.Instance, TrialType.AddToiTunesFromDevice, false))
        {
            int num2 = 0;
            var list = new List<MediaItem2>();
            foreach (MediaItem2 item in list_2)
            {
                if (num2 >= num)
                {
                    break;
                }
                list.Add(item);
                num2++;
            }
            if (!RegistrationManager.IsRegistered())
            {
                RegistrationManager.ConsumeCount("DropFilesToAndroid", list.Count);
            }
            // Nothing is imported when the quota allowed zero items.
            if (list.Count == 0) return;

            iTunesResourcesListItem item_;
            TrackController controller;
            int count_media_transform = 0;

            var list_ = new List<GCustomListViewItem>();

            try
            {
                foreach (MediaItem2 file_info in list)
                {
                    item_ = new iTunesResourcesListItem(string.Empty);
                    // Works as in AddFilesToView, except that each controller also gets the source
                    // MediaItem2, the export path and the device.
                    controller = new TrackController(null, item_, file_info, strexportPath, device, this.model, OnImportCompleted);
                    if (controller.NeedsConversion()) count_media_transform++;
                    list_.Add(item_);
                }
            }
            finally
            {
                // Same finally sequence as AddFilesToView: the guide if needed, then add and
                // select the rows, scroll to the end, and start the first Pending import.
                ShowConvertGuide(count_media_transform, list_);
                AddItemsToView(list_);
                //req flush...
                this.GetView().EndListUpdate();
                this.GetView().ScrollListToBottom();

                this.StartNextPendingImport();
            }
        }
    }
    #endregion 界面操作

    #region 控制器回调

    /// <summary>
    /// 写入ID3信息，开启监控转换状态,[加入列表选中集]
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnImportCompleted(object sender, TaskEventArgs3 e)
    {
        // sender is taken to be the TrackController that finished. Only Imported results are
        // registered: added once to controllers by model ID, indexed in trackIndex for later
        // duplicate checks, and subscribed to edit and play requests.
        var obj = sender as TrackController;
        if (obj.Status() == ImportStatus.Imported)
        {
            if (!this.controllers.ContainsKey(obj.GetModel().ID))
            {
                this.controllers.Add(obj.GetModel().ID, obj);
            }
            trackIndex.AddLocalTrack(obj.GetModel().OriginalObj);
            #region 添加控制器请求事件

            //请求选项索引
            obj.Subscribe<int>("TrackControllerRequestEditMediaInfo", new EventHandler<ValueEventArgs<int>>(this.OnEditMediaInfoRequested));

            //请求播放本地音频索引
            obj.Subscribe<int>("TrackControllerRequestPlayTrack", new EventHandler<ValueEventArgs<int>>(this.OnPlayTrackRequested));
            #endregion 添加控制器请求事件
        }

        // Runs for every outcome, so a failed or cancelled import still releases its active count
        // and lets the next Pending row start.
        AppUtil.DecrementActiveCount();
        this.StartNextPendingImport();
    }

    /// <summary>
    /// 增加修复Id3数据后全局列表数据分组
    /// </summary>
    private void RefreshFixedTrackNames()
    {
        // Returns at once when no ids are queued.
        if (this.tracksToRefresh.Count == 0) return;
        // For each listed track with no file names, the names are loaded and the first one becomes
        // the row's FileName. Every row's text, listed or not, is then reset on the UI thread to
        // its model's Name.
        foreach (KeyValuePair<int, TrackController> pair in this.controllers)
        {
            var controller = pair.Value;
            if (this.tracksToRefresh.Contains(controller.GetModel().OriginalObj.GetId()) && controller.GetModel().WrapperObj.FileNames().Count == 0)
            {
                controller.GetModel().WrapperObj.LoadFileNames(null);
                if (controller.GetModel().WrapperObj.FileNames().Count > 0)
                {
                    controller.GetView().FileName = controller.GetModel().WrapperObj.FileNames()[0];
                }
            }
            GetView().SafeInvoke(delegate
            {
                controller.GetView().Text = controller.GetModel().Name;
            });
        }
        // Cleared after the pass, so each queued id is handled once.
        this.tracksToRefresh.Clear();
    }

    /// <summary>
    /// 列表更新
    /// </summary>
    /// <param name="busy"></param>
    internal override void OnBusyChanged(bool busy)
    {
        // Each change of busy state asks for a refresh. The isLoading guard drops the request if a
        // refresh is already running.
        base.OnBusyChanged(busy);

        this.RefreshTrackItems();
    }

    /// <summary>
    /// 非ui事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected override void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only forwards to base; no property change is handled here.
        base.OnModelPropertyChanged(sender, e);
    }


    /// <summary>
    /// 删除列表项
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnDeleteSelectedItem(object sender, ValueEventArgs<string> e)
    {
        // Passes the view's delete request on to this controller's subscribers, under the same
        // name and with the same value.
        this.Publish<string>("DeleteSelectedItem", e.GetValue());
    }

    /// <summary>
    /// 添加列表项至指定列表
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnAddToPlaylist(object sender, ValueEventArgs<Playlist2> e)
    {

        // Each selected row that maps to a controller adds its track's id to the chosen playlist;
        // all other rows are skipped.
        foreach (object obj in base.GetView().SelectedItems())
        {
            var item_ = obj as iTunesResourcesListItem;

            if (item_ == null) continue;

            if (!this.controllers.ContainsKey(item_.ID)) continue;

            var controller = this.controllers[item_.ID];

            LibraryService.AddPlaylistTrack(e.GetValue(), controller.GetModel().OriginalObj.GetId());
        }
    }

    /// <summary>
    /// 批量拷贝时检测重复，等待用户选择
    /// </summary>
    private bool ConfirmReplaceOnDevice(int count)
    {
        // Same prompt as ConfirmReplaceInLibrary, but worded for the device. A count of zero
        // returns false without asking.
        bool result = false;
        if (count > 0)
        {
            var collection_ = new List<string>();
            collection_.Add(ML.GetText("INF_KeepBoth", "Replace"));
            collection_.Add(ML.GetText("INF_Skip", "Skip"));
            string text = string.Format(ML.GetText("INF_DupulicateFilesTip", "There are {0} items already exists in your device, Do you want to replace it ..."), count);
            string caption_ = ML.GetText("INF_Duplicate", "Duplicate");
            var button_ = MessageBoxButtons.OKCancel;
            var dialogResult_ = MessageBoxHelper.ShowOptions(TunesGoForm.Instance, text, caption_, button_, collection_);
            if (dialogResult_ == DialogResult.OK)
            {
                result = true;
            }
            else
            {
                result = false;
            }
        }
        return result;
    }

    /// <summary>
    /// 添加列表项至指定Device
    /// </summary>
    /// <param name="device"></param>
    public void CopySelectedToDevice(Device3 device)
    {
        // Builds one batch per call: one TrackTransfer2 for each selected row whose controller is
        // known and whose file exists at GetDescription(). A transfer is two-step when
        // IsNameFiltered matches the file's extension for this device.
        var deviceAddTrackList = new TrackSyncBatch(device, base.GetView().CurrentPlaylist);
        var device_SubmitDB = TopNavigateControl.Instance.FindDeviceMediaUtil(device);
        foreach (object obj in base.GetView().SelectedItems())
        {
            var listItem_ = obj as iTunesResourcesListItem;
            if (listItem_ == null) continue;

            if (!this.controllers.ContainsKey(listItem_.ID)) continue;

            var controller = this.controllers[listItem_.ID];

            if (!System.IO.File.Exists(controller.GetModel().OriginalObj.GetDescription())) continue;

            TrackTransfer2 ctrlitem_trackadd = new TrackTransfer2(
                device,
                controller,
                base.GetView().CurrentPlaylist);
            ctrlitem_trackadd.SetPlaylistWriter(device_SubmitDB);
            ctrlitem_trackadd.SetIsTwoStep(MediaPathHelper.IsNameFiltered(System.IO.Path.GetExtension(controller.GetModel().OriginalObj.GetDescription()), device));

            deviceAddTrackList.Transfers().Add(ctrlitem_trackadd);
        }

        //先搜索移动端库中存在的音频项
        int existcount_ = 0;
        // A transfer whose file exists and that device_SubmitDB.method_1 finds, looked up by
        // GetTrackNumber(), is marked active, tagged with the match and counted as already on the
        // device.
        foreach (var item in deviceAddTrackList.Transfers())
        {
            var obj = item as TrackTransfer2;
            var trackinfo = obj.ListItem().GetModel().OriginalObj;
            var obj2_ = (object)null;
            if (System.IO.File.Exists(trackinfo.GetDescription()) && device_SubmitDB.method_1(trackinfo.GetTrackNumber(), out obj2_))
            {
                obj.SetIsActive(true);
                obj.SetTag(obj2_);
                existcount_++;
            }
        }

        //做个弹出确认框
        bool result = true;
        // With no existing items, the prompt is not shown and result is false. Since no transfer
        // is active in that case, nothing gets skipped.
        result = this.ConfirmReplaceOnDevice(existcount_);

        int count_all_pass = 0;

        // On Skip, every active transfer is marked done and counted. If that covers all transfers,
        // or the selection produced none, the copy stops.
        if (!result)
        {
            foreach (var item in deviceAddTrackList.Transfers())
            {
                var obj = item as TrackTransfer2;

                if (obj.IsActive())
                {
                    obj.SetIsDone(true);
                    count_all_pass++;
                }
            }
        }

        if (deviceAddTrackList.Transfers().Count == count_all_pass)
        {
            return;
        }


        int num;


        // The quota request counts every transfer, including skipped ones, and num reports how
        // many may go.
        int num2 = deviceAddTrackList.Transfers().Count - 0;
        int count_all_fail = 0;
        // If the quota is refused, the copy stops. Otherwise transfers already done are counted
        // and passed over, and live transfers beyond the first num are marked done. For example, 5
        // transfers with 1 skipped and num = 2 send two, cut two, and leave count_all_fail at 3.
        if (RegistrationManager.TryConsumeQuota("DropFilesToAndroid", num2, out num, this.GetView(), TrialType.AddToDeviceFromiTunes, false))
        {
            int num3 = 0;
            foreach (var item in deviceAddTrackList.Transfers())
            {
                var obj = item as TrackTransfer2;


                //跳过
                if (obj.IsDone())
                {
                    count_all_fail++;
                    continue;
                }

                if (num3 >= num)
                {
                    obj.SetIsDone(true);
                    count_all_fail++;
                }

                num3++;
            }
        }
        else
        {
            return;
        }

        // Stops when every transfer has been skipped or cut.
        if (deviceAddTrackList.Transfers().Count == count_all_fail)
        {
            return;
        }

        int count_media_transform = 0;
        var convertItems = new List<GCustomListViewItem>();


        // The rows of all transfers, done ones included, go into convertItems. Live two-step rows
        // are set to Status3 and counted, and each row's NeedsConversion flag follows IsTwoStep.
        foreach (var item in deviceAddTrackList.Transfers())
        {
            var obj = item as TrackTransfer2;

            convertItems.Add(obj.ListItem().GetView());
            //设置格式转换达成
            if (obj.IsTwoStep() && !obj.IsDone())
            {
                obj.ListItem().Origin(Status.Status3);

                count_media_transform++;
            }
            obj.ListItem().NeedsConversion(obj.IsTwoStep());
        }

        // The guide opens modally over the list, with the device, when any live row needs
        // conversion.
        if (count_media_transform > 0)
        {
            using (var ff = new ConvertGuideForm(convertItems, device))
            {
                ff.ShowDialog(this.GetView());
            }
        }

        #region 遍历格式转换完成后，相应的刷新界面

        //找到转换失败的，跳过
        int count_transform_fail = 0;
        // After the guide, a live two-step transfer whose row is no longer in convertItems is
        // marked done. Every done transfer adds to count_transform_fail, and the copy stops if
        // that covers all transfers.
        foreach (var item in deviceAddTrackList.Transfers())
        {
            var obj = item as TrackTransfer2;
            //跳过
            if (obj.IsDone())
            {
                count_transform_fail++;
                continue;
            }
            if (obj.IsTwoStep())
            {
                var ccc = false;
                foreach (var item2 in convertItems)
                {
                    if (item2.Equals(obj.ListItem().GetView()))
                    {
                        ccc = true;
                        break;
                    }
                }
                if (!ccc)
                {
                    obj.SetIsDone(true);
                    count_transform_fail++;
                }
            }
        }

        if (deviceAddTrackList.Transfers().Count == count_transform_fail)
        {
            return;
        }
        #endregion 遍历格式转换完成后，相应的刷新界面


        //长度+媒体文件大小要在一定限定内，如果超出,提示清理设备空间操作引导框
        long fileSize = 0;
        // Adds up OriginalObj.GetTrackNumber() over the live transfers as the batch's total size.
        foreach (var item in deviceAddTrackList.Transfers())
        {
            var obj = item as TrackTransfer2;

            if (obj.IsDone()) continue;
            //文件总体积汇总
            fileSize += obj.ListItem().GetModel().OriginalObj.GetTrackNumber();
        }

        // Adds 50 MB (52,428,800) of headroom. When the total reaches the free space or more, the
        // clean-up guide is shown and the copy stops before any quota is charged.
        var totalLength = fileSize + 50 * 1024 * 1024;
        //本次增加媒体文件体积和50MB，如果超过设备空间
        if (totalLength >= this.GetDeviceFreeSpace(device))
        {
            using (var f = new DeviceSpaceClearGuideForm())
            {
                f.ShowDialog();
            }
            return;
        }
        else
        {
            // Unregistered users are charged for the transfers still live here: all transfers
            // minus count_transform_fail, which by now counts every done one.
            if (!RegistrationManager.IsRegistered())
            {
                RegistrationManager.ConsumeCount("DropFilesToAndroid", deviceAddTrackList.Transfers().Count - count_transform_fail);
            }
        }

        // The batch is queued and marked pending, and the queue is told to process its next entry.
        this.syncQueue.Batches().Add(deviceAddTrackList);
        deviceAddTrackList.ReportPending();

        this.syncQueue.ProcessNext();
    }

    /// <summary>
    /// 获取设备可用空间
    /// </summary>
    /// <param name="device"></param>
    /// <returns></returns>
    public long GetDeviceFreeSpace(Device3 device)
    {
        // Both branches return the same sum of the two b() readings taken through device.i(). The
        // branch only adds a log line for platforms other than iOS and iPod.
        var platform = device.c().x();
        if (platform != MobilePlatformID.iOS && platform != MobilePlatformID.iPod)
        {
            string format = "Andrice Device Memory.Total ={0}; Memory.Available = {1}; ExternalCard.Total = {2},ExternalCard.Available = {3}";
            object[] args = new object[4];
            args[0] = device.i().al().a();
            args[1] = device.i().al().b();
            args[2] = device.i().am().a();
            args[3] = device.i().am().b();
            Logger.b(string.Format(format, args), ZALRELIN.Common.LogLevel.All);
            return device.i().al().b() + device.i().am().b();
        }
        return device.i().al().b() + device.i().am().b();
    }

    /// <summary>
    /// Does nothing.
    /// </summary>
    public void OnDeviceChanged(Device3 device, DevicePlaylist2 playlist)
    {
    }

    /// <summary>
    /// 从全局列表中添加这些音乐文件到设备中.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnAddToDevice(object sender, ValueEventArgs<Device3> e)
    {
        // Copies the current selection to the device carried by the event.
        Device3 dk_ = e.GetValue();
        this.CopySelectedToDevice(dk_);
    }

    private ZALRELIN.Device.MediaCategoryType GetMediaCategory()
    {
        // Kinds with no case here, including Books, Apps and Tones, return the zero value of
        // MediaCategoryType.
        MediaCategoryType result = 0;
        switch (base.GetModel().ItemSource())
        {
            case CategoryKind.HomeVideos:
                result = MediaCategoryType.HomeVideo;
                break;
            case CategoryKind.Music:
                result = MediaCategoryType.Music;
                break;
            case CategoryKind.Movies:
                result = MediaCategoryType.Movie;
                break;
            case CategoryKind.TvShows:
                result = MediaCategoryType.TVShow;
                break;
            case CategoryKind.MusicVideos:
                result = MediaCategoryType.MusicVideo;
                break;
            case CategoryKind.Podcasts:
                result = MediaCategoryType.Podcast;
                break;
            case CategoryKind.ITunesU:
                result = MediaCategoryType.iTunesU;
                break;
            case CategoryKind.Audiobooks:
                result = MediaCategoryType.Audiobook;
                break;
            case CategoryKind.Books:
                 break;
            case CategoryKind.Apps:
                 break;
            case CategoryKind.Tones:
                 break;
        }
        return result;
    }

    /// <summary>
    /// 拖拽开始,与选中拖拽最相关..
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnDragStart(object sender, ValueEventArgs<string> e)
    {
        // Collects the tracks of selected rows that map to a controller; other rows are left out
        // of the drag.
        var collection_track = new List<ItunesTrack>();

        foreach (object obj in base.GetView().SelectedItems())
        {
            var item_ = obj as iTunesResourcesListItem;

            if (item_ == null) continue;

            if (!this.controllers.ContainsKey(item_.ID)) continue;

            var controller = this.controllers[item_.ID];

            collection_track.Add(controller.GetModel().OriginalObj);
        }

        // The current playlist goes with the drag only when SourceAvailability is Available;
        // otherwise null is passed. The media category comes from GetMediaCategory.
        var filetransfer_preparation = (this.GetModel().SourceAvailability == Availability.Available) ? new DragSourceNode(this, collection_track, base.GetModel().Playlist(), GetMediaCategory()) : new DragSourceNode(this, collection_track, null, GetMediaCategory());
        var stream_file_export = new DragContext();
        stream_file_export.Data = filetransfer_preparation;

        // The handler publishes whatever text it receives as RequestExportFileToPc.
        stream_file_export.Handler = ((text_) =>
        {
            //拷贝到电脑本地-目标-这事件与选中拖拽最相关..
            this.Publish<string>("RequestExportFileToPc", text_);
        });

        // Handing the context to the shared drag helper starts the drag.
        FileDragDropHelper.Instance.StartDrag(stream_file_export);
    }

    /// <summary>
    /// 更新音频ID3信息
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnFixMediaInfo(object sender, ValueEventArgs<int> e)
    {
        // An id with no controller is ignored. A known id publishes its model as
        // RequesEditMediaInfo.
        if (!this.controllers.ContainsKey(e.GetValue()))
        {
            return;
        }
        var controller = this.controllers[e.GetValue()];
        this.Publish<TrackModel>("RequesEditMediaInfo", controller.GetModel());
    }

    /// <summary>
    /// 从lvi右键中打开文件资源所在地
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnOpenFileLocation(object sender, ValueEventArgs<int> e)
    {
        if (!this.controllers.ContainsKey(e.GetValue()))
        {
            return;
        }
        var controller = this.controllers[e.GetValue()];

        // Explorer opens only when the file at GetDescription() exists; otherwise a localized
        // "File not exist" message is shown over the list.
        if (System.IO.File.Exists(controller.GetModel().OriginalObj.GetDescription()))
        {
            DpiScaler.OpenInExplorer(controller.GetModel().OriginalObj.GetDescription());
        }
        else
        {
            MessageBoxHelper.Show(this.GetView(), ML.GetText("TransferErrorReason.FileNotExist", "File not exist"));
        }
    }

    /// <summary>
    /// 内部请求，设置编辑Id3UI索引
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnEditMediaInfoRequested(object sender, ValueEventArgs<int> e)
    {
        // sender must be a TrackController, or nothing happens. The view then selects the row at
        // that controller's index.
        var controller = sender as TrackController;

        if (controller != null)
        {
            this.GetView().SelectItemIndex(controller.GetView().Index);
        }
    }

    /// <summary>
    /// 内部请求，点击播放标题按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnPlayTrackRequested(object sender, ValueEventArgs<int> e)
    {
        var controller = sender as TrackController;

        if (controller != null)
        {
            // Plays the requesting controller's row; a sender that is not a TrackController is
            // ignored.
            this.GetView().PlayItem(controller.GetView());
        }
    }

    /// <summary>
    /// 列表集，更新所有选中列表项
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnSelectedItemsChanged(object sender, ValueEventArgs<WUL.Ctrls.GCustomListBox.SelectedObjectCollection> e)
    {
        //更新列表项
        this.GetModel().SetSelectedItems(e.GetValue());
        //更新删除按钮状态
        this.UpdateCommandStates();
    }

    /// <summary>
    /// Updates the navigation bar's delete, export and add states for the current playlist and
    /// selection.
    /// </summary>
    public void UpdateCommandStates()
    {
        // The library source, and the missing-tracks list (no playlist), leave the navigation buttons untouched.
        if (this.GetModel().ItemSource() == CategoryKind.Library || this.GetModel().ItemSource() == CategoryKind.MissingTracks)
        {
            return;
        }
        // Smart, Library and Genius playlists hide the delete button.
        var isSmartAndRecentlyPlay_3 = base.GetModel().Playlist().GetKind() == PlaylistKind.ITPlaylistKindSmart || base.GetModel().Playlist().GetKind() == PlaylistKind.ITPlaylistKindLibrary || base.GetModel().Playlist().GetKind() == PlaylistKind.ITPlaylistKindGenius;

        NewTunesGo.NewNavigate.MusicLibraryNavigateControl.Instance.ShowDeleteButton = !isSmartAndRecentlyPlay_3;

        // CanDelete and CanExport change only while the list is visible, and each is true exactly
        // when at least one entry is selected.
        if (this.GetView().Visible)
        {
            NewTunesGo.NewNavigate.MusicLibraryNavigateControl.Instance.CanDelete = GetView().SelectedEntries().Count > 0;
            NewTunesGo.NewNavigate.MusicLibraryNavigateControl.Instance.CanExport = GetView().SelectedEntries().Count > 0;
        }
        // CanAdd is false for the four named special playlists and for Library, Genius and Smart
        // kinds, and true for any other playlist.
        if (base.GetModel().Playlist().GetName() == MediaConstants.DownloadedLabel ||
            base.GetModel().Playlist().GetName() == MediaConstants.RecordedLabel ||
            base.GetModel().Playlist().GetName() == MediaConstants.DrmMusicFreeLabel ||
            base.GetModel().Playlist().GetName() == MediaConstants.DrmMusicLabel ||
            base.GetModel().Playlist().GetKind() == PlaylistKind.ITPlaylistKindLibrary ||
            base.GetModel().Playlist().GetKind() == PlaylistKind.ITPlaylistKindGenius)
        {
            NewTunesGo.NewNavigate.MusicLibraryNavigateControl.Instance.CanAdd = false;
        }
        else if (base.GetModel().Playlist().GetKind() == PlaylistKind.ITPlaylistKindSmart)
        {
            NewTunesGo.NewNavigate.MusicLibraryNavigateControl.Instance.CanAdd = false;
        }
        else
        {
            NewTunesGo.NewNavigate.MusicLibraryNavigateControl.Instance.CanAdd = true;
        }
    }

    /// <summary>
    /// req fix ... 编辑
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnSelectedIndexChanged(object sender, ValueEventArgs<int> e)
    {
        // An index with no controller is ignored.
        if (!this.controllers.ContainsKey(e.GetValue()))
        {
            return;
        }
        var controller = this.controllers[e.GetValue()];
        // A row that has finished fixing and is not showing fix progress switches back to the
        // EditId3 button before its model is published as SelectIndexChanged.
        if (controller.GetView().FixDone && !controller.GetView().ShowFixingMediaInfo)
        {
            controller.ShowFixMediaInfoButton("EditId3", false, true);
        }

        this.Publish<TrackModel>("SelectIndexChanged", controller.GetModel());
    }

    /// <summary>
    /// 删除移除
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void OnSearchTextChanged(object sender, ValueEventArgs<string> e)
    {
        // Passes the search box's text to StartSearch.
        this.StartSearch(e.GetValue());
    }

    private void StartSearch(string text)
    {
        // The text is stored even while a search is running; in that case the call only stores it.
        this.searchText = text;

        if (isSearching)
        {
            return;
        }

        // The filter shows and hides rows, so the search's thread runs it on the UI thread.
        JobCallback job = (task, state) => (bool)this.GetView().SafeInvoke(new JobCallback(this.FilterItems), task, state);

        // The completion handler is created on the first search and kept in the static field.
        if (searchCompletedHandler == null)
        {
            searchCompletedHandler = new TaskCompletedHandler(OnSearchCompleted);
        }
        // The job runs under a BackgroundTask, and OnSearchCompleted clears isSearching when it
        // finishes.
        new BackgroundTask(job, null, searchCompletedHandler, null).w();
    }

    /// <summary>
    /// 搜索
    /// </summary>
    /// <param name="text"></param>
    public void ApplySearchText(string text)
    {
        // Same as OnSearchTextChanged, for callers that hold a plain string.
        this.StartSearch(text);
    }

    /// <summary>
    /// 搜索
    /// </summary>
    /// <param name="task"></param>
    /// <param name="state"></param>
    private bool FilterItems(BackgroundTask task, object state)
    {
        // Marks a search as running until OnSearchCompleted clears the flag.
        isSearching = true;

        this.GetView().BeginListUpdate();

        try
        {
            // Empty text makes every row that has a controller visible again.
            if (string.IsNullOrEmpty(searchText))
            {
                foreach (KeyValuePair<int, TrackController> item in this.controllers)
                {
                    item.Value.GetView().Visible = true;
                }
            }
            else
            {
                // The text is trimmed and converted with ToHalfWidth before matching, the same
                // form the add pass of RefreshTrackItems uses. Rows hidden here are also
                // deselected.
                var wrapperstring = AppUtil.ToHalfWidth(searchText.Trim());
                foreach (KeyValuePair<int, TrackController> item in this.controllers)
                {
                    if (item.Value.MatchesSearch(wrapperstring))
                    {
                        item.Value.GetView().Visible = true;
                    }
                    else
                    {
                        item.Value.GetView().Visible = false;
                        item.Value.GetView().Selected = false;
                    }
                }
            }
        }
        finally
        {
            this.GetView().EndListUpdate();
        }
        // Always returns true.
        return true;
    }

    /// <summary>
    /// 请求资源库更新成功后，立即刷新全局列表项
    /// </summary>
    internal bool CompleteLoad(BackgroundTask task, object state)
    {
        // Sets IsRefreshSuppressed and rebuilds trackIndex before reloading, so later duplicate
        // checks use the reloaded library.
        this.IsRefreshSuppressed = true;

        //上一次收集的音频文件ID3清空
        this.trackIndex.Rebuild();

        // Refreshes the rows, then reloads fixed track names only when DisplayView() returns 0.
        this.RefreshTrackItems();
        if (GetView().DisplayView() == 0)
        {
            this.RefreshFixedTrackNames();
        }

        return true;
    }

    /// <summary>
    /// 定位到指定ID的列表项
    /// </summary>
    internal void ScrollToItemById(int id)
    {
        // With no controllers, the edit panel is asked to close. An id with no controller selects
        // index 0.
        if (this.controllers.Count <= 0)
        {
            //除去上次被随机选中的外，如果没有其他列表项,则关闭编辑面板
            this.Publish<string>("CloseEditMediaPanel", "");
            return;
        }
        int int_2 = 0;
        if (this.controllers.ContainsKey(id))
        {
            var controller = this.controllers[id];
            int_2 = controller.GetView().Index;
        }

        this.GetView().SelectItemIndex(int_2);
    }

    public void OnFixMediaInfoStarted(object sender, ValueEventArgs<TrackModel> e)
    {
        if (this.controllers.ContainsKey(e.GetValue().ID))
        {
            this.controllers[e.GetValue().ID].ShowFixMediaInfoButton("FixMediaInfoStateImage(3)", true, false);
        }
    }
    public void OnFixMediaInfoSucceeded(object sender, ValueEventArgs<TrackModel> e)
    {
        if (this.controllers.ContainsKey(e.GetValue().ID))
        {
            this.controllers[e.GetValue().ID].ShowFixMediaInfoButton("FixMediaInfoStateImage(1)", true, true);
        }
    }

    /// <summary>
    /// 更新列表界面Id3
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void OnFixMediaInfoFailed(object sender, ValueEventArgs<NewTunesGo.iTunesLibraryManager.Models.TrackModel> e)
    {
        if (this.controllers.ContainsKey(e.GetValue().ID))
        {
            var controller = this.controllers[e.GetValue().ID];

            controller.ShowFixMediaInfoButton("FixMediaInfoStateImage(0)", true, true);
        }
    }

    /// <summary>
    /// 修正未能够写入的本地ID3信息
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void OnMediaInfoUpdated(object sender, ValueEventArgs<NewTunesGo.iTunesLibraryManager.Models.TrackModel> e)
    {
        // The model is refreshed from LibraryService by id, and the first file name, if any,
        // becomes the row's FileName. On the UI thread the row's text and first sub-item are
        // reset, the EditId3 button is restored and the edit button is hidden.
        if (this.controllers.ContainsKey(e.GetValue().ID))
        {
            var controller = this.controllers[e.GetValue().ID];
            controller.GetModel().UpdateID3Info(LibraryService.GetInstance().GetAt(e.GetValue().ID));
            if (controller.GetModel().WrapperObj.FileNames().Count > 0)
            {
                controller.GetView().FileName = controller.GetModel().WrapperObj.FileNames()[0];
            }

            controller.GetView().Update();

            this.GetView().SafeInvoke(delegate
            {
                controller.GetView().Text = controller.GetModel().Name;

                controller.GetView().SubItems[0].Text = string.Empty;

                controller.ShowFixMediaInfoButton("EditId3", false, true);
                controller.GetView().BtnEditVisible = false;
            });
        }
    }

    /// <summary>
    /// Restores the EditId3 button for the track's row; an id with no controller is ignored.
    /// </summary>
    public void OnEditId3Requested(object sender, ValueEventArgs<TrackModel> e)
    {
        if (this.controllers.ContainsKey(e.GetValue().ID))
        {
            var controller = this.controllers[e.GetValue().ID];
            controller.ShowFixMediaInfoButton("EditId3", false, true);
        }
    }


    /// <summary>
    /// Returns the live list rather than a copy, so ids that callers add are read by the next
    /// RefreshFixedTrackNames.
    /// </summary>
    public List<int> TracksToRefresh
    {
        get
        {
            return this.tracksToRefresh;
        }
    }

    /// <summary>
    /// Plain accessor for processedCount.
    /// </summary>
    public int ProcessedCount
    {
        get
        {
            return this.processedCount;
        }
        set
        {
            this.processedCount = value;
        }
    }
    private bool refreshSuppressed;
    /// <summary>
    /// CompleteLoad sets this to true before each reload.
    /// </summary>
    public bool IsRefreshSuppressed
    {
        get
        {
            return this.refreshSuppressed;
        }
        set
        {
            this.refreshSuppressed = value;
        }
    }

    /// <summary>
    /// 资源库刷新结束，定位上次调节单选媒体资源项
    /// </summary>
    /// <param name="track"></param>
    public void SelectTrack(ItunesTrack track)
    {
        // The first controller whose OriginalObj is == track gets its row selected. No other row
        // is changed, and an unknown track selects nothing.
        foreach (var item in this.controllers)
        {
            if (item.Value.GetModel().OriginalObj == track)
            {
                item.Value.GetView().Selected = true;
                break;
            }
        }
    }

    /// <summary>
    /// 全选
    /// </summary>
    private void UpdateSelectAllState()
    {
        // Does nothing once the view is disposed.
        if (this.GetView().IsDisposed)
        {
            return;
        }
        this.GetView().BeginListUpdate();

        try
        {
            // Equal counts give Checked, and that includes an empty list with nothing selected (0
            // == 0). A partial selection gives Indeterminate, and no selection unchecks the box.
            if (base.GetView().SelectedEntries().Count == base.GetView().PhotoItems().Count)
            {
                this.GetView().SelectAllCheckBox().CheckState = CheckState.Checked;
            }
            else if (base.GetView().SelectedEntries().Count > 0)
            {
                this.GetView().SelectAllCheckBox().CheckState = CheckState.Indeterminate;
            }
            else
            {
                this.GetView().SelectAllCheckBox().Checked = false;
            }
        }
        finally
        {
            this.GetView().EndListUpdate();
        }
    }

    /// <summary>
    /// Setting this to true stops StartNextPendingImport from starting rows.
    /// </summary>
    public bool UpdatesSuspended
    {
        get
        {
            return this.updatesSuspended;
        }
        set
        {
            this.updatesSuspended = value;

            // Only clearing it resumes imports, through OnUpdatesResumed on the UI thread.
            if (!value)
            {
                this.GetView().SafeInvoke(new MethodInvoker(OnUpdatesResumed));
            }
        }
    }

    /// <summary>
    /// Resumes the import chain at the first Pending row.
    /// </summary>
    private void OnUpdatesResumed()
    {
        this.StartNextPendingImport();
    }

    private void StartNextPendingImport()
    {
        // noFix records whether an import was started. IsConnected is set true first and stays
        // true when the suspended check below returns early.
        bool noFix = false;
        if (!AppUtil.IsConnected)
        {
            AppUtil.IsConnected = true;
        }

        if (this.UpdatesSuspended)
        {
            return;
        }

        // Starts only the first Pending row in view order and raises the active count.
        // OnImportCompleted lowers it and calls back here, so rows import one at a time.
        foreach (iTunesResourcesListItem item in base.GetView().PhotoItems())
        {
            if (item.ItemStatus == ImportStatus.Pending)
            {
                var controller = (item.Tag as TrackController);
                AppUtil.IncrementActiveCount();
                noFix = true;
                controller.StartImport();
                break;
            }
        }
        // With no Pending row left, IsConnected is cleared, the navigation bar refreshes its fix
        // state and the audio player refreshes its files.
        if (!noFix)
        {
            AppUtil.IsConnected = false;
            if (MusicLibraryNavigateControl.Instance != null)
            {
                MusicLibraryNavigateControl.Instance.RefreshFixState();
            }
            AudioPlayControl.GetInstance().RefreshFiles();
        }
    }

    /// <summary>
    /// True when any row is Pending, Importing, Uploading, Converting or FixingInfo. An exception
    /// during the walk is swallowed and yields false, because a match would already have ended the
    /// loop.
    /// </summary>
    public bool HasActiveItems
    {
        get
        {
            var anyrequestfixing = false;
            try
            {

                foreach (iTunesResourcesListItem listitem in base.GetView().PhotoItems())
                {
                    if (listitem.ItemStatus == ImportStatus.Pending
                        || listitem.ItemStatus == ImportStatus.Importing
                        || listitem.ItemStatus == ImportStatus.Uploading || listitem.ItemStatus == ImportStatus.Converting)
                    {
                        anyrequestfixing = true;
                        break;
                    }
                    if (listitem.ItemStatus == ImportStatus.FixingInfo)
                    {
                        anyrequestfixing = true;
                        break;
                    }
                }
            }
            catch
            {
            }
            return anyrequestfixing;
        }
    }

    /// <summary>
    /// Same test over the selected entries only, with no exception handling.
    /// </summary>
    public bool HasActiveSelectedItems
    {
        get
        {
            var anyrequestfixing = false;
            foreach (iTunesResourcesListItem listitem in base.GetView().SelectedEntries())
            {
                if (listitem.ItemStatus == ImportStatus.Pending
                    || listitem.ItemStatus == ImportStatus.Importing
                    || listitem.ItemStatus == ImportStatus.Uploading || listitem.ItemStatus == ImportStatus.Converting)
                {
                    anyrequestfixing = true;
                    break;
                }
                if (listitem.ItemStatus == ImportStatus.FixingInfo)
                {
                    anyrequestfixing = true;
                    break;
                }
            }

            return anyrequestfixing;
        }
    }


    /// <summary>
    /// Clears the static flag so that the next StartSearch in any instance can start a task.
    /// </summary>
    private static void OnSearchCompleted(object sender, TaskEventArgs3 e)
    {
        isSearching = false;
    }
    #endregion 控制器回调
}
