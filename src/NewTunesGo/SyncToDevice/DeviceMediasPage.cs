/*
 * A WinForms control that lists the media of one device playlist or category as check-box rows and
 * runs delete, remove-from-playlist, add-to-playlist and drag-drop on them. ShowPlaylistMedias
 * stores the task and the caller's media dictionary, then rebuilds the list on the UI thread.
 * Medias holds each row's checked flag, and the check, selection and select-all handlers keep it
 * in step with the list while MediasCount and SelectMediasCount drive the count label. Deletes ask
 * Yes/No first, change device data per platform, save asynchronously, and let completion callbacks
 * remove rows and raise the refresh and work-end events. Owners hook in through public events,
 * most of which forward to inner controls or private delegates.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Threading;

using ZALRELIN.Device;
using ZALRELIN.UI.DeviceResources.Musics;
using WUL.Ctrls;
using WUL.Ctrls.GHeader;
using WUL.Ctrls.Html;
using WUL.Localization;

namespace NewTunesGo.SyncToDevice
{
    [ToolboxItem(true)]
    public class DeviceMediasPage : WUL.Ctrls.GUserControl
    {
        /// <summary>
        /// Device
        /// </summary>
        private Device3 curDevice;

        /// <summary>
        /// Number of rows shown. _showMedias sets it while building the list, and completion
        /// callbacks decrement it once per removed row.
        /// </summary>
        private int MediasCount;
        /// <summary>
        /// Number of checked rows. It is recounted from the list by updateSelectMediasCount and the
        /// selection handler, or set directly by chkall_Click.
        /// </summary>
        private int SelectMediasCount;

        /// <summary>
        /// Maps each shown media to its checked flag. It is taken from the task's flags, written by
        /// the check handlers, and loses keys when rows are deleted.
        /// </summary>
        private Dictionary<MediaItem2, bool> Medias;
        /// <summary>
        /// Media dictionary passed in by the caller. True deletes remove the deleted media from it.
        /// </summary>
        private Dictionary<MediaItem2, bool> allMedias;
        /// <summary>
        /// Owner of the shown task. It is null when a category is shown rather than a playlist, and
        /// that switches the delete code to whole-library deletes.
        /// </summary>
        private DevicePlaylist2 playlist;

        /// <summary>
        /// Last task passed to ShowPlaylistMedias. RefreshMedias, MediaCategoryType, the drag-enter
        /// check and the menu all read it, so a task must be shown before they run.
        /// </summary>
        private MediaTaskInfo showMediaEventArgs;

        public ClassItemAction OnShowPlaylistMedias;

        /// <summary>
        /// Private delegates behind the public events below. They are raised only when a handler is
        /// attached, with null arguments or this as sender.
        /// </summary>
        private event EventHandler updateSelectMediaCount;
        private event StringActionHandler dragdropHandler;
        private event DeviceOperationHandler refreshPlaylistMedias;
        private event EventHandler onWorkEnd;
        private event EventHandler onWorkStart;
        private event EventHandler notifyUpdateExportButtonState;
        public DeviceMediasPage()
        {
            InitializeComponent();
            // The list and imgBk share the same bounds. Keeping the list in front hides the drop
            // overlay until an acceptable drag arrives.
            lvDeviceMedias.BringToFront();
        }

        /// <summary>
        /// Resets the counters and stores the task and dictionary, then rebuilds on the UI thread
        /// through SafeInvoke, so it may be called from a worker thread. _showMedias recounts both
        /// counters from the task's flags.
        /// </summary>
        public void ShowPlaylistMedias(MediaTaskInfo e, Dictionary<MediaItem2, bool> allMedia)
        {
            // set default
            MediasCount = 0;
            SelectMediasCount = 0;

            // Medias is replaced on every show, so flags edited for an earlier task are not
            // carried over.
            Medias = e.GetFlagsByKey();

            showMediaEventArgs = e;
            allMedias = allMedia;

            this.SafeInvoke(new MethodInvoker(_showMedias));
        }

        private void _showMedias()
        {
            _showMedias(showMediaEventArgs);
        }

        /// <summary>
        /// Clears and refills the list from the task's flags, counting rows and checked rows as it
        /// goes, and then refreshes the label and the select-all box.
        /// </summary>
        private void _showMedias(MediaTaskInfo e)
        {
            lvDeviceMedias.BeginUpdate();
            lvDeviceMedias.Items.Clear();
            playlist = e.GetTaskOwner();
            // The title comes from the first source present: the owning playlist, then the
            // category provider's name, then a localized Videos or Musics label chosen by the
            // media type.
            labPlaylistName.Text = e.GetTaskOwner() != null ? e.GetTaskOwner().d1() : e.GetCategoryProvider() != null ? e.GetCategoryProvider().GetName() : e.GetMediaType() == MediaType.Video ? ML.GetText("INF_MovieCategory", " Videos") : ML.GetText("INF_MusicCategory", "Musics");

            // The selection handler is detached while items are added, so that filling the list
            // does not write flags back or recount for each new row. It is reattached after the
            // loop.
            lvDeviceMedias.SelectedIndexChanged -= new EventHandler(lvDeviceMedias_SelectedIndexChanged);
            foreach (KeyValuePair<MediaItem2, bool> m in e.GetFlagsByKey())
            {
                DeviceMediaItem dmi = new DeviceMediaItem(m.Key, m.Value);
                MediasCount++;
                if (m.Value)
                    SelectMediasCount++;

                lvDeviceMedias.Items.Add(dmi);
            }
            lvDeviceMedias.SelectedIndexChanged += new EventHandler(lvDeviceMedias_SelectedIndexChanged);

            // Called before EndUpdate so the label and check box already match the new rows when
            // the list repaints.
            updateMediasCount();
            lvDeviceMedias.EndUpdate();
        }
        /// <summary>
        /// Reshows the last task with a new dictionary. It does nothing until a task has been shown
        /// once.
        /// </summary>
        public void RefreshMedias(Dictionary<MediaItem2, bool> medias)
        {
            if (showMediaEventArgs != null)
                ShowPlaylistMedias(showMediaEventArgs, medias);
        }

        /// <summary>
        /// Copies one row's check state into Medias, recounts from the list, and tells listeners
        /// that the selection count changed.
        /// </summary>
        private void deviceMediaItem_MouseModify(object sender, EventArgs e)
        {
            DeviceMediaItem dmi = sender as DeviceMediaItem;
            Medias[dmi.Media] = dmi.Checked;
            updateSelectMediasCount();
            if (updateSelectMediaCount != null)
                updateSelectMediaCount(null, null);
        }

        private void updateMediasCount()
        {

            // With 3 of 10 rows checked the label shows a colored "3" followed by "/10". With none
            // checked it shows just "10".
            if (SelectMediasCount > 0)
                labCount.Text = string.Format("<div align=right><font color=#23d751>{0}</font>/{1}</div>", SelectMediasCount, MediasCount);
            else
                labCount.Text = string.Format("<div align=right>{0}</div>", MediasCount);

            // The guard leaves an empty list's select-all box as it was. Otherwise the box is
            // checked only when every row is checked.
            if (MediasCount > 0)
                chkall.Checked = SelectMediasCount == MediasCount;
            // Export button listeners are told on every recount, so they can follow the new count.
            if (notifyUpdateExportButtonState != null)
                notifyUpdateExportButtonState(this, null);
        }

        /// <summary>
        /// Recounts checked rows by walking the list instead of trusting the counters, then
        /// refreshes the label.
        /// </summary>
        private void updateSelectMediasCount()
        {
            SelectMediasCount = 0;
            foreach (DeviceMediaItem m in lvDeviceMedias.Items)
            {
                if (m.Checked)
                    SelectMediasCount++;
            }
            updateMediasCount();
        }
        #region property
        public Device3 Device
        {
            get { return curDevice; }
            set
            {
                // Assigning the same device again returns early and changes nothing.
                if (curDevice == value) return;

                curDevice = value;
            }
        }

        public string PlayListName
        {
            set { labPlaylistName.Text = value; }
        }

        public DevicePlaylist2 CurPlaylist
        {
            get { return playlist; }
        }
        /// <summary>
        /// Reads the category from the stored task. It throws if no task has been shown yet.
        /// </summary>
        public MediaCategoryType MediaCategoryType
        {
            get
            {
                return showMediaEventArgs.GetMediaCategory();
            }
        }
        #endregion

        #region event
        /// <summary>
        /// Handlers are attached straight to btnBack.Click, so the sender they receive is the
        /// button, not this page.
        /// </summary>
        public event EventHandler btnBackClick
        {
            add
            {
                btnBack.Click += value;
            }
            remove
            {
                btnBack.Click -= value;
            }
        }
        #region drag event
        /// <summary>
        /// Each handler is attached to both the list and the overlay image, because either one can
        /// be on top while the drop happens.
        /// </summary>
        public event DragEventHandler lvDeviceMediasDragDrop
        {
            add
            {
                lvDeviceMedias.DragDrop += value;
                imgBk.DragDrop += value;
            }
            remove
            {
                lvDeviceMedias.DragDrop -= value;
                imgBk.DragDrop -= value;
            }
        }
        #endregion

        public MediaTaskInfo ShowMediaArgs
        {
            get { return showMediaEventArgs; }
        }
        public string PlaylistName
        {
            get { return labPlaylistName.Text; }
        }
        
        public event EventHandler miExportPC_Click
        {
            add
            {
                miExportPC.Click += value;
            }
            remove
            {
                miExportPC.Click -= value;
            }
        }
        public event EventHandler miExportToiTunes_Click
        {
            add
            {
                miExportToiTunes.Click += value;
            }
            remove
            {
                miExportToiTunes.Click -= value;
            }
        }
        public int SelectItemsCount
        {
            get { return SelectMediasCount; }
        }

        /// <summary>
        /// Returns false only for the Indeterminate state. Both Checked and Unchecked return true.
        /// </summary>
        public bool CheckedAll
        {
            get
            {
                if (chkall.CheckState == CheckState.Indeterminate)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Raised with null sender and arguments after single-row check changes and selection
        /// changes.
        /// </summary>
        public event EventHandler NoticeUpdateSelectMediaCount
        {
            add
            {
                updateSelectMediaCount += value;
            }
            remove
            {
                updateSelectMediaCount -= value;
            }
        }
        public event StringActionHandler DragdropCallBackHandler
        {
            add
            {
                dragdropHandler += value;
            }
            remove
            {
                dragdropHandler -= value;
            }
        }

        public event DeviceOperationHandler RefreshPlaylistMedias
        {
            add
            {
                refreshPlaylistMedias += value;
            }
            remove
            {
                refreshPlaylistMedias -= value;
            }
        }

        /// <summary>
        /// Raised through lvChkChange once a delete or remove has been confirmed, before any device
        /// data is changed.
        /// </summary>
        public event EventHandler DeleteOperateStartNotifyHandle
        {
            add
            {
                onWorkStart += value;
            }
            remove
            {
                onWorkStart -= value;
            }
        }

        /// <summary>
        /// Raised through lvSuccAfter from the completion callbacks after rows have been removed.
        /// </summary>
        public event EventHandler DeleteOperateEndNotifyHandle
        {
            add
            {
                onWorkEnd += value;
            }
            remove
            {
                onWorkEnd -= value;
            }
        }

        public event EventHandler NotifyUpdateExportButtonStateHandler
        {
            add
            {
                notifyUpdateExportButtonState += value;
            }
            remove
            {
                notifyUpdateExportButtonState -= value;
            }
        }
        #endregion

        private void lvChkChange()
        {
            if (onWorkStart != null)
            {
                onWorkStart(this, null);
            }
        }

        private void lvSuccAfter()
        {
            if (onWorkEnd != null)
            {
                onWorkEnd(this, null);
            }
        }

        /// <summary>
        /// By the time this runs chkall.Checked already holds its new value. Both list handlers are
        /// detached so that setting each row does not fire a recount or a flag write per row, and
        /// both are reattached at the end.
        /// </summary>
        private void chkall_Click(object sender, EventArgs e)
        {
            lvDeviceMedias.SelectedIndexChanged -= new EventHandler(lvDeviceMedias_SelectedIndexChanged);
            lvDeviceMedias.ItemCheck -= new GCustomListItemCheckEventHandler(lvDeviceMedias_ItemCheck);
            lvDeviceMedias.BeginUpdate();
            foreach (DeviceMediaItem m in lvDeviceMedias.Items)
            {
                m.Checked = chkall.Checked;
                Medias[m.Media] = chkall.Checked;
            }
            lvDeviceMedias.EndUpdate();
            // Every row now matches the box, so the count is set directly. With 10 rows it becomes
            // 10 or 0 without another walk of the list.
            SelectMediasCount = chkall.Checked ? MediasCount : 0;
            updateMediasCount();

            lvDeviceMedias.SelectedIndexChanged += new EventHandler(lvDeviceMedias_SelectedIndexChanged);
            lvDeviceMedias.ItemCheck += new GCustomListItemCheckEventHandler(lvDeviceMedias_ItemCheck);
        }

        /// <summary>
        /// Brings the main form to the front and decides whether a drag is accepted. For iOS and
        /// platform code 128 the drag is refused unless bit 2 of curDevice.q().cv() is set.
        /// </summary>
        private void imgBk_DragEnter(object sender, DragEventArgs e)
        {
            TunesGoForm.Instance.Activate();
            if (curDevice.c().x() == MobilePlatformID.iOS || (int)curDevice.c().x() == 128)
            {
                if (((int)curDevice.q().cv() & 2) != 2)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
            }
            // Only file drops are examined. Other data formats leave e.Effect unchanged.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // While the device is not ready, every file drop is refused.
                if (!curDevice.IsReady())
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }

                int videoCount;
                string strExt;

                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

                videoCount = 0;
                // Counts dropped files, plus the top-level files of dropped folders (subfolders
                // are not searched), whose upper-cased extension MediaExtensions.smethod_10
                // accepts for the shown category. A file without an extension is never counted.
                foreach (string f in files)
                {
                    if (Directory.Exists(f))
                    {
                        foreach (string child in Directory.GetFiles(f))
                        {
                            strExt = Path.GetExtension(child).ToUpper();
                            if (!string.IsNullOrEmpty(strExt) && MediaExtensions.smethod_10(strExt, showMediaEventArgs.GetMediaCategory()))
                            {
                                videoCount++;
                            }
                        }
                    }
                    else
                    {
                        strExt = Path.GetExtension(f).ToUpper();
                        if (!string.IsNullOrEmpty(strExt) && MediaExtensions.smethod_10(strExt, showMediaEventArgs.GetMediaCategory()))
                        {
                            videoCount++;
                        }
                    }
                }

                // A single accepted file is enough to allow the drop, show the drop skin, and
                // raise the overlay above the list.
                if (videoCount > 0)
                {
                    e.Effect = DragDropEffects.All;
                    imgBk.SkinName = "imgDragIn";
                    imgBk.BringToFront();
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
        }

        // 容器内项目拖动
        private void lvDeviceMedias_DragStart(object sender, GControlEventArgs e)
        {
            // A drag starts only when some row is selected. The drag context carries the device
            // and a callback that forwards the result string.
            if (lvDeviceMedias.SelectedIndex >= 0)
            {
                DragContext dra = new DragContext();
                dra.Data = curDevice;
                dra.Handler = new StringActionHandler(TunesGoDragDrop_PlaylistCallBack2);

                FileDragDropHelper.Instance.StartDrag(dra);
            }
        }

        /// <summary>
        /// The drag helper may call back off the UI thread, so the owner's handler is invoked
        /// through SafeInvoke.
        /// </summary>
        private void TunesGoDragDrop_PlaylistCallBack2(string d)
        {
            if (dragdropHandler != null)
            {
                SafeInvoke(new StringActionHandler(dragdropHandler), d);
            }
        }

        /// <summary>
        /// Copies every row's check state into Medias, recounts, and notifies listeners, then sets
        /// the select-all box to three states. With 10 rows, 3 checked gives Indeterminate, 10
        /// gives Checked and 0 gives Unchecked. An empty list counts as all checked, because 0
        /// equals 0.
        /// </summary>
        private void lvDeviceMedias_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectMediasCount = 0;
            foreach (DeviceMediaItem m in lvDeviceMedias.Items)
            {
                Medias[m.Media] = m.Checked;
                if (m.Checked)
                    SelectMediasCount++;
            }
            updateMediasCount();
            if (updateSelectMediaCount != null)
                updateSelectMediaCount(null, null);
            if (SelectMediasCount == lvDeviceMedias.Items.Count)
            {
                chkall.CheckState = System.Windows.Forms.CheckState.Checked;
            }
            else if (SelectMediasCount > 0)
            {
                chkall.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            }
            else
            {
                chkall.CheckState = System.Windows.Forms.CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Stores the changed row's state and then recounts the whole list.
        /// </summary>
        private void lvDeviceMedias_ItemCheck(object sender, GCustomListItemCheckEventArgs e)
        {
            DeviceMediaItem dmi = e.Item as DeviceMediaItem;
            Medias[dmi.Media] = dmi.Checked;
            updateSelectMediasCount();
        }

        /// <summary>
        /// Rebuilds the "Add to Playlist" submenu each time the menu opens and enables the other
        /// items for the current selection. The playlist collection is chosen by platform. Any
        /// other platform leaves it null, so the submenu stays empty and hidden.
        /// </summary>
        private void exportMenu_Opening(object sender, CancelEventArgs e)
        {
            this.miAddtoPlaylist.DropDownItems.Clear();
            this.miAddtoPlaylist.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;

            PlaylistCollection playlists = null;
            switch (curDevice.c().x())
            {
                case MobilePlatformID.Android:
                    playlists = curDevice.n().p();
                    break;
                case MobilePlatformID.iOS:
                case (MobilePlatformID)128:
                    playlists = curDevice.q().p();
                    break;
            }
            if (playlists != null)
                foreach (DevicePlaylist2 pl in playlists)
                {
                    // Smart playlists are not offered. Tag keeps the playlist object, which the
                    // add handlers read back.
                    if (pl.GetKind() != PlaylistKindCode.Smart)
                    {
                        ToolStripMenuItem tsmi = new ToolStripMenuItem(pl.d1());
                        tsmi.ForeColor = Color.FromArgb(81, 81, 81);
                        tsmi.AutoSize = false;
                        tsmi.Width = exportMenu.Width;
                        tsmi.Height = 34;
                        tsmi.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.GraphicsUnit.Pixel);
                        tsmi.ImageAlign = ContentAlignment.TopCenter;
                        tsmi.Tag = pl;
                        miAddtoPlaylist.DropDownItems.Add(tsmi);
                    }
                }

            // Adding to a playlist is hidden for Movie and for the category codes 1024, 512 and
            // 4096, and also when no playlist entry was built.
            miAddtoPlaylist.Visible =
                this.MediaCategoryType != MediaCategoryType.Movie
                && (int)this.MediaCategoryType != 1024
                && (int)this.MediaCategoryType != 512
                && (int)this.MediaCategoryType != 4096
                && miAddtoPlaylist.DropDownItems.Count > 0;

            // Delete and both exports need at least one selected row.
            this.miDelete.Enabled = lvDeviceMedias.SelectedItems.Count > 0;
            miExportPC.Enabled = lvDeviceMedias.SelectedItems.Count > 0;
            miExportToiTunes.Enabled = lvDeviceMedias.SelectedItems.Count > 0;
            // Remove is shown only inside a playlist, with a selection, and when playlist.f() is
            // false.
            miRemove.Visible = playlist != null && lvDeviceMedias.SelectedItems.Count > 0 && !playlist.f();
            // The separator shows only when both items around it are visible.
            toolStripSeparator2.Visible = miRemove.Visible && miAddtoPlaylist.Visible;

            miItemInfo.Text = ML.GetText("INF_iTunesListViewMenuGetInfo", "Get Info");
            miItemInfo.Enabled = lvDeviceMedias.SelectedItems.Count == 1;
            // Each item is stretched to the menu width, as the submenu entries are.
            miDelete.Width = miExportPC.Width = miExportToiTunes.Width = miRemove.Width = miAddtoPlaylist.Width = miItemInfo.Width = exportMenu.Width;
        }

        /// <summary>
        /// Android delete or remove. The prompt wording depends on the mode and on whether one row
        /// or several are selected. On Yes it raises the start event, then tries to delete files
        /// first and marks items directly only if no file delete was started. Exceptions are traced
        /// and swallowed.
        /// </summary>
        private void DeleteMusicItems(bool isDelAndroidOrIOSFile = false)
        {
            try
            {
                string msg = string.Empty;
                int itemCount = lvDeviceMedias.SelectedItems.Count;
                if (itemCount == 1)
                {
                    if (isDelAndroidOrIOSFile)
                    {
                        msg = ML.GetText(MediaConstants.DeleteSingleMusicKey, MediaConstants.DeleteSingleMusicPrompt);
                        msg = string.Format(msg, curDevice.c().DisplayName);
                    }
                    else
                    {
                        msg = ML.GetText(MediaConstants.RemoveSingleMusicKey, MediaConstants.RemoveSingleMusicPrompt);
                        msg = string.Format(msg, PlaylistName);
                    }
                }
                else
                {
                    if (isDelAndroidOrIOSFile)
                    {
                        msg = ML.GetText(MediaConstants.DeleteMusicsKey, MediaConstants.DeleteMusicsPrompt);
                        msg = string.Format(msg, itemCount, curDevice.c().DisplayName);
                    }
                    else
                    {
                        msg = ML.GetText(MediaConstants.RemoveMusicsKey, MediaConstants.RemoveMusicsPrompt);
                        msg = string.Format(msg, itemCount, PlaylistName);
                    }
                }
                // Any answer other than Yes leaves the device data and the list untouched.
                DialogResult dr = MessageBoxHelper.Show(TunesGoForm.Instance, msg, ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    lvChkChange();

                    // When a file delete was started, marking is postponed: delFinished runs
                    // DoDeleteMusicItems later with the mode saved in forceDelete.
                    if (!DeleteAndroidOriginalMusicItems(isDelAndroidOrIOSFile))
                    {
                        DoDeleteMusicItems(isDelAndroidOrIOSFile);
                    }

                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("DeviceMediasPage DeleteMusicItems except:{0}", ex.Message));
            }

        }

        /// <summary>
        /// Saves the mode for the completion callback and collects the bn() paths of selected media
        /// for which isFromCopyveDir is false. Inside a playlist paths are collected only for true
        /// deletes. In category view they are collected whatever the mode.
        /// </summary>
        private bool DeleteAndroidOriginalMusicItems(bool isDelOriginalFile)
        {
            forceDelete = isDelOriginalFile;
            List<string> delAndroidOriMedias = new List<string>();

            if (playlist != null)
            {
                foreach (DeviceMediaItem dmi in lvDeviceMedias.SelectedItems)
                {
                    if (dmi.Media != null)
                    {
                        if (isDelOriginalFile && !isFromCopyveDir(dmi.Media))
                        {
                            delAndroidOriMedias.Add(((MediaFile2)dmi.Media).bn());
                        }
                    }

                }
            }
            else
            {
                foreach (DeviceMediaItem dmi in lvDeviceMedias.SelectedItems)
                {
                    if (!isFromCopyveDir(dmi.Media))
                    {
                        delAndroidOriMedias.Add(((MediaFile2)dmi.Media).bn());
                    }
                }
            }

            // Returns DeleteFiles' result. With no paths it returns false, so the caller marks the
            // items itself.
            if (delAndroidOriMedias.Count > 0)
                return DeviceFileDeleter.DeleteFiles(curDevice, delAndroidOriMedias, new TaskCompletedHandler(delFinished));
            else
                return delAndroidOriMedias.Count > 0;

        }

        /// <summary>
        /// The deleter's completion may arrive on another thread, so the follow-up work is
        /// marshaled to the UI.
        /// </summary>
        void delFinished(object sender, TaskEventArgs3 e)
        {
            SafeInvoke(new MethodInvoker(vchkDelSucc));
        }

        /// <summary>
        /// Carries the delete mode from DeleteAndroidOriginalMusicItems to vchkDelSucc across the
        /// asynchronous file delete.
        /// </summary>
        bool forceDelete;

        /// <summary>
        /// Marks the selected media and their playlist entries through f(); rows are removed later
        /// by vchkOperaEndExecWork. A true delete in a playlist marks the media, drops it from
        /// allMedias, and marks each entry in every Android playlist whose s() equals the media's
        /// b(). A plain remove marks matching entries of the shown playlist only.
        /// </summary>
        private void DoDeleteMusicItems(bool isDelOriginalFile)
        {
            if (playlist != null)
            {
                foreach (DeviceMediaItem dmi in lvDeviceMedias.SelectedItems)
                {

                    if (dmi.Media != null)
                    {
                        if (isDelOriginalFile)
                        {
                            ((IDeviceTransfer)dmi.Media).f();
                            allMedias.Remove(dmi.Media);
                            foreach (DevicePlaylist2 p in curDevice.n().p())
                            {
                                foreach (PlaylistEntry pi in p.g())
                                {
                                    if (pi.s().Equals(((IItemIdentity)dmi.Media).b()))
                                    {
                                        ((IDeviceTransfer)pi).f();
                                    }
                                }
                            }
                        }
                        else
                        {
                            foreach (PlaylistEntry pi in playlist.g())
                            {
                                if (pi.s().Equals(((IItemIdentity)dmi.Media).b()))
                                {
                                    ((IDeviceTransfer)pi).f();
                                }

                            }
                        }
                    }
                }

                // Both branches save all playlists once after the loop, so entry deletions are
                // written in a single batch; a plain remove refreshes the lists once written.
                curDevice.n().p().dx(isDelOriginalFile ? null : new TaskCompletedHandler(vchkOperaEndExecWork), isDelOriginalFile);
            }
            else
            {
                // In category view every selected media gets the full delete, whatever the flag
                // says.
                foreach (DeviceMediaItem dmi in lvDeviceMedias.SelectedItems)
                {
                    ((IDeviceTransfer)dmi.Media).f();
                    allMedias.Remove(dmi.Media);
                    foreach (DevicePlaylist2 p in curDevice.n().p())
                    {
                        foreach (PlaylistEntry pi in p.g())
                        {
                            if (pi.s().Equals(((IItemIdentity)dmi.Media).b()))
                            {
                                ((IDeviceTransfer)pi).f();
                            }
                        }
                    }
                }
                curDevice.n().p().dx(null, null);
            }

            // A true delete saves the library, and with it refreshes the lists in
            // vchkOperaEndExecWork; a plain playlist remove refreshes after the playlists' save.
            if (lvDeviceMedias.SelectedItems.Count > 0)
            {
                // Only true deletes save the library here. Movies are saved through curDevice.o()
                // and other categories through n(), and both end in vchkOperaEndExecWork. The rows
                // are still selected at this point, because removal happens in that callback.
                if (isDelOriginalFile)
                {
                    if (this.MediaCategoryType == MediaCategoryType.Movie)
                    {
                        curDevice.o().dx(new TaskCompletedHandler(vchkOperaEndExecWork), isDelOriginalFile);
                    }
                    else
                    {
                        curDevice.n().dx(new TaskCompletedHandler(vchkOperaEndExecWork), isDelOriginalFile);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the library sub path is non-empty and the media's path does not
        /// contain it, with a case-sensitive match. With an empty sub path it returns false, so
        /// every selected file qualifies for file deletion.
        /// </summary>
        private bool isFromCopyveDir(MediaItem2 m)
        {
            if (!string.IsNullOrEmpty(curDevice.n().c().GetSubPath()))
            {
                if (!((MediaFile2)m).bn().Contains(curDevice.n().c().GetSubPath()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Completion for the Android saves, marshaled to the UI. On success it removes each
        /// selected non-excluded row along with its Medias key and count. It then drops entries
        /// whose i() is Deleted from every Android playlist, raises the refresh with no playlist,
        /// and queues the label update and the end event. On any other result nothing changes and
        /// no end event is raised.
        /// </summary>
        private void vchkOperaEndExecWork(object sender, TaskEventArgs3 e)
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                if (e.e() == SyncResult.Success)
                {
                    try
                    {
                        this.lvDeviceMedias.BeginUpdate();
                        foreach (DeviceMediaItem dmi in lvDeviceMedias.SelectedItems)
                        {
                            if (!MediaExtensions.IsExcluded(dmi.Media))
                            {
                                this.lvDeviceMedias.Items.Remove(dmi);
                                Medias.Remove(dmi.Media);
                                MediasCount--;
                            }
                        }
                    }
                    finally
                    {
                        this.lvDeviceMedias.EndUpdate();
                    }

                    foreach (DevicePlaylist2 p in curDevice.n().p())
                    {
                        // The loop walks backwards so that removing an entry does not shift the
                        // indices still to be visited.
                        for (int i = p.g().Count - 1; i >= 0; i--)
                        {
                            PlaylistEntry pi = p.g()[i];
                            if (((IDeviceTransfer)pi).i() == EntryStatus.Deleted)
                            {
                                p.g().Remove(pi);
                            }
                        }
                    }

                    if (refreshPlaylistMedias != null)
                        refreshPlaylistMedias(null, ConnectionMode.Connected);

                    // Queued through SafeInvoke so they run after this callback finishes.
                    this.SafeInvoke(new MethodInvoker(updateMediasCount));
                    this.SafeInvoke(new MethodInvoker(lvSuccAfter));
                }
            }));
        }

        /// <summary>
        /// Resumes the Android delete after the file delete, using the saved mode.
        /// </summary>
        private void vchkDelSucc()
        {
            DoDeleteMusicItems(forceDelete);
        }

        private void onDeleteFinished(object sender, TaskEventArgs3 e)
        {
            SafeInvoke(new MethodInvoker(deleteFinished));
        }

        /// <summary>
        /// Removes the selected non-excluded rows and decrements the count, without touching Medias
        /// or the playlists. It then refreshes with the current playlist and queues the label
        /// update and the end event.
        /// </summary>
        private void deleteFinished()
        {
            try
            {
                this.lvDeviceMedias.BeginUpdate();
                foreach (DeviceMediaItem dmi in lvDeviceMedias.SelectedItems)
                {
                    if (!MediaExtensions.IsExcluded(dmi.Media))
                    {
                        this.lvDeviceMedias.Items.Remove(dmi);
                        MediasCount--;
                    }
                }
            }
            finally
            {
                this.lvDeviceMedias.EndUpdate();
            }


            if (refreshPlaylistMedias != null)
                refreshPlaylistMedias(this.playlist, ConnectionMode.Connected);

            this.SafeInvoke(new MethodInvoker(updateMediasCount));
            this.SafeInvoke(new MethodInvoker(lvSuccAfter));

        }

        /// <summary>
        /// iOS follow-up that removes the selected non-excluded rows and marks their media dirty.
        /// It then drops Deleted entries from the shown playlist, marking the playlist dirty for
        /// each one found. It dereferences playlist, so a playlist must be shown.
        /// </summary>
        private void deleteFinishedIos()
        {
            try
            {
                this.lvDeviceMedias.BeginUpdate();
                foreach (DeviceMediaItem dmi in lvDeviceMedias.SelectedItems)
                {
                    if (!MediaExtensions.IsExcluded(dmi.Media))
                    {
                        this.lvDeviceMedias.Items.Remove(dmi);
                        ((IDeviceTransfer)dmi.Media).MarkDirty();
                        MediasCount--;
                    }
                }

                for (int i = playlist.g().Count - 1; i >= 0; i--)
                {
                    PlaylistEntry pi = playlist.g()[i];
                    bool saveRequired = false;
                    if (((IDeviceTransfer)pi).i() == EntryStatus.Deleted)
                    {
                        playlist.g().Remove(pi);
                        saveRequired = true;
                    }
                    if (saveRequired)
                        ((IDeviceTransfer)playlist).MarkDirty();
                }
            }
            finally
            {
                this.lvDeviceMedias.EndUpdate();
            }


            if (refreshPlaylistMedias != null)
                refreshPlaylistMedias(this.playlist, ConnectionMode.Connected);

            this.SafeInvoke(new MethodInvoker(updateMediasCount));
            this.SafeInvoke(new MethodInvoker(lvSuccAfter));
        }

        /// <summary>
        /// Logs the action and dispatches by platform; other platforms do nothing. The count update
        /// queued here runs before any asynchronous completion, and the completions queue another
        /// update once rows are gone.
        /// </summary>
        private void miDelete_Click(object sender, EventArgs e)
        {
            DataCollectLogger.LogEmptyEvent("Delete_Music");
            switch (curDevice.c().x())
            {
                case MobilePlatformID.Android:
                    {
                        DeleteMusicItems(true);
                        SafeInvoke(new MethodInvoker(updateMediasCount));
                    }
                    break;
                case MobilePlatformID.iOS:
                case (MobilePlatformID)128:
                    {
                        DeleteIOSMediaItems(true);
                        SafeInvoke(new MethodInvoker(updateMediasCount));
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the details of the selected media, as the library's Get Info does.
        /// </summary>
        private void miItemInfo_Click(object sender, EventArgs e)
        {
            // Uses the first selected row. The menu enables this item only when exactly one row is
            // selected.
            using (MediaDetailsForm form = new MediaDetailsForm(((DeviceMediaItem)lvDeviceMedias.SelectedItems[0]).Media, curDevice))
            {
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// Runs the non-deleting path of the platform's delete. Only shown when a playlist is open,
        /// because miRemove needs one.
        /// </summary>
        private void miRemove_Click(object sender, EventArgs e)
        {
            switch (curDevice.c().x())
            {
                case MobilePlatformID.Android:
                    DeleteMusicItems(false);
                    break;
                case MobilePlatformID.iOS:
                case (MobilePlatformID)128:
                    DeleteIOSMediaItems(false);
                    break;
            }
            SafeInvoke(new MethodInvoker(updateMediasCount));
        }

        /// <summary>
        /// Platform code 128 is handled like iOS; other platforms add nothing.
        /// </summary>
        private void miAddtoPlaylist_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            DataCollectLogger.LogEmptyEvent("AddtoPlaylist");
            switch (curDevice.c().x())
            {
                case MobilePlatformID.Android:
                    AddMusicItemsToAndroidPlaylist(sender, e);
                    break;
                case MobilePlatformID.iOS:
                case (MobilePlatformID)128:
                    AddMusicItemsToIOSPlaylist(sender, e);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Adds the selected media to the clicked playlist on iOS. The duplicate prompt may cancel
        /// the add. A session is opened before the edits and closed in finally with no callbacks.
        /// Media are added only when they are not excluded, no entry matches them in the loop, and
        /// their status is Local.
        /// </summary>
        private void AddMusicItemsToIOSPlaylist(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Tag != null)
            {
                ToolStripMenuItem tsmi = e.ClickedItem as ToolStripMenuItem;
                DevicePlaylist2 pl = tsmi.Tag as DevicePlaylist2;

                if (pl != null && lvDeviceMedias.SelectedItems.Count > 0)
                {

                    if (!MediaExtensions.ProcessIOSPlaylistDupMediasFile(this, pl.d1(), lvDeviceMedias.SelectedItems.Count))
                    {
                        return;
                    }


                    try
                    {

                        if (curDevice.q() is DeviceSession)
                        {
                            ((DeviceSession)curDevice.q()).a();
                        }

                        foreach (DeviceMediaItem dmi in lvDeviceMedias.SelectedItems)
                        {
                            if (!MediaExtensions.IsExcluded(dmi.Media))
                            {
                                bool isDup = false;
                                foreach (PlaylistEntry pi in pl.g())
                                {
                                    if (pi.s().Equals(((IItemIdentity)dmi.Media).b()) || ((MediaInfo)dmi.Media).bv() != MediaType.Audio)
                                    {
                                        isDup = true;
                                        break;
                                    }
                                }
                                if (!isDup && ((IDeviceTransfer)dmi.Media).i() == EntryStatus.Local)
                                {
                                    PlaylistEntry pi = pl.g().Add(((IItemIdentity)dmi.Media).b());
                                    pi.AddMedia(dmi.Media);
                                }
                            }
                        }

                        // Commits the playlist; new_playlist receives the result.
                        pl.d4(new CommitOptions(new_playlist), pl);
                    }
                    finally
                    {
                        if (curDevice.q() is DeviceSession)
                        {
                            DeviceSessionHelper.a((DeviceSession)curDevice.q(), null, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Android version with no session and no duplicate prompt. Only the identifier is added to
        /// the playlist. The commit runs even when no row is selected.
        /// </summary>
        private void AddMusicItemsToAndroidPlaylist(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Tag != null)
            {
                ToolStripMenuItem tsmi = e.ClickedItem as ToolStripMenuItem;
                DevicePlaylist2 pl = tsmi.Tag as DevicePlaylist2;
                if (pl != null)
                {
                    if (lvDeviceMedias.SelectedItems.Count > 0)
                    {
                        foreach (DeviceMediaItem dmi in lvDeviceMedias.SelectedItems)
                        {
                            bool isDup = false;
                            foreach (PlaylistEntry pi in pl.g())
                            {
                                if (pi.s().Equals(((IItemIdentity)dmi.Media).b()) || ((MediaInfo)dmi.Media).bv() != MediaType.Audio)
                                {
                                    isDup = true;
                                    break;
                                }
                            }
                            if (!isDup && ((IDeviceTransfer)dmi.Media).i() == EntryStatus.Local)
                            {
                                pl.g().Add(((IItemIdentity)dmi.Media).b());
                            }
                        }
                    }
                    pl.d4(new CommitOptions(new_playlist), pl);
                }
            }
        }

        /// <summary>
        /// iOS delete or remove. The prompt defaults to No. On Yes it raises the start event and
        /// opens a session, then for a true delete marks each media, drops it from allMedias, and
        /// removes its entries from every non-smart playlist unless
        /// MediaConstants.IsFlagged(curDevice). A plain remove deletes matching entries from the
        /// shown playlist only.
        /// </summary>
        private void DeleteIOSMediaItems(bool isDelAndroidMusicFile = false)
        {
            string msg = string.Empty;

            int itemCount = lvDeviceMedias.SelectedItems.Count;
            if (isDelAndroidMusicFile)
            {
                if (itemCount == 1)
                {
                    msg = ML.GetText(MediaConstants.DeleteSingleMediaKey, MediaConstants.DeleteSingleMediaPrompt);
                    msg = string.Format(msg, PlaylistName, curDevice.c().DisplayName);
                }
                else
                {
                    msg = ML.GetText(MediaConstants.DeleteMediasKey, MediaConstants.DeleteMediasPrompt);
                    msg = string.Format(msg, itemCount, PlaylistName, curDevice.c().DisplayName);
                }
            }
            else
            {
                if (itemCount == 1)
                {
                    msg = ML.GetText(MediaConstants.RemoveSingleMediaKey, MediaConstants.RemoveSingleMediaPrompt);
                    msg = string.Format(msg, PlaylistName);
                }
                else
                {
                    msg = ML.GetText(MediaConstants.RemoveMediasKey, MediaConstants.RemoveMediasPrompt);
                    msg = string.Format(msg, itemCount, PlaylistName);
                }
            }

            DialogResult dr = MessageBoxHelper.Show(this, msg, ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (dr == DialogResult.Yes)
            {
                try
                {
                    lvChkChange();
                    if (curDevice.q() is DeviceSession)
                    {
                        ((DeviceSession)curDevice.q()).a();
                    }


                    foreach (DeviceMediaItem dmi in lvDeviceMedias.SelectedItems)
                    {
                        if (!MediaExtensions.IsExcluded(dmi.Media))
                        {
                            if (isDelAndroidMusicFile)
                            {
                                ((IDeviceTransfer)dmi.Media).f();
                                allMedias.Remove(dmi.Media);
                                foreach (DevicePlaylist2 p in curDevice.q().p())
                                {
                                    if (p.GetKind() != PlaylistKindCode.Smart && !MediaConstants.IsFlagged(curDevice))
                                    {
                                        // The loop walks backwards because entries are removed in
                                        // place.
                                        for (int i = p.g().Count - 1; i >= 0; i--)
                                        {
                                            PlaylistEntry pi = p.g()[i];
                                            if (pi.s().Equals(((IItemIdentity)dmi.Media).b()))
                                            {
                                                p.g().Remove(pi);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                for (int i = playlist.g().Count - 1; i >= 0; i--)
                                {
                                    PlaylistEntry pi = playlist.g()[i];
                                    if (pi.s().Equals(((IItemIdentity)dmi.Media).b()))
                                    {
                                        playlist.g().Remove(pi);
                                    }
                                }
                            }
                        }
                    }
                    // Playlists are saved before the library, and neither save has a callback.
                    // Completion comes through the session close in finally.
                    curDevice.q().p().dx(null, null);
                    curDevice.q().dx(null, isDelAndroidMusicFile);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("DeviceMediasPage DeleteIOSMediaItems except:{0}", ex.Message));
                }
                finally
                {
                    if (curDevice.q() is DeviceSession)
                    {
                        // The finally block closes the session even after an exception, and
                        // vchkOperaEndExecWorkIOS is wired only when the device object is a
                        // DeviceSession.
                        DeviceSessionHelper.a((DeviceSession)curDevice.q(), new TaskCompletedHandler(vchkOperaEndExecWorkIOS), null);
                    }
                }
            }
        }

        /// <summary>
        /// iOS completion, marshaled to the UI. On success it removes rows, Medias keys and counts,
        /// marks media dirty, and drops Deleted entries from each playlist, marking changed
        /// playlists dirty. The finally block always ends the list update, refreshes, and raises
        /// the end event, even when the result was not success.
        /// </summary>
        private void vchkOperaEndExecWorkIOS(object sender, TaskEventArgs3 e)
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                try
                {
                    if (e.e() == SyncResult.Success)
                    {
                        this.lvDeviceMedias.BeginUpdate();
                        foreach (DeviceMediaItem dmi in lvDeviceMedias.SelectedItems)
                        {
                            if (!MediaExtensions.IsExcluded(dmi.Media))
                            {
                                this.lvDeviceMedias.Items.Remove(dmi);
                                Medias.Remove(dmi.Media);
                                ((IDeviceTransfer)dmi.Media).MarkDirty();
                                MediasCount--;
                            }
                        }

                        foreach (DevicePlaylist2 p in curDevice.q().p())
                        {
                            bool saveRequired = false;
                            for (int i = p.g().Count - 1; i >= 0; i--)
                            {
                                PlaylistEntry pi = p.g()[i];
                                if (((IDeviceTransfer)pi).i() == EntryStatus.Deleted)
                                {
                                    p.g().Remove(pi);
                                    saveRequired = true;
                                }
                            }
                            if (saveRequired)
                                ((IDeviceTransfer)p).MarkDirty();
                        }
                    }
                }
                finally
                {
                    this.lvDeviceMedias.EndUpdate();
                    if (refreshPlaylistMedias != null)
                        refreshPlaylistMedias(null, ConnectionMode.Connected);

                    this.SafeInvoke(new MethodInvoker(updateMediasCount));
                    this.SafeInvoke(new MethodInvoker(lvSuccAfter));
                }
            }));
        }

        /// <summary>
        /// Public hook whose event argument is not used; it runs deleteFinishedIos on the UI
        /// thread.
        /// </summary>
        public void OnPlaylistSyncStarted(object sender, TaskEventArgs3 e)
        {
            SafeInvoke(new MethodInvoker(deleteFinishedIos));
        }

        /// <summary>
        /// Blocks the calling thread for 5000 ms and then reports true.
        /// </summary>
        private bool waitForSync(BackgroundTask task, object state)
        {
            Thread.Sleep(5000);
            return true;
        }

        #region new playlist
        /// <summary>
        /// Completion for playlist commits. The log entry is written before the result is checked.
        /// On success the playlist is read from a8() of the arguments, the refresh is raised in
        /// Disconnected mode, and the label is updated.
        /// </summary>
        private void new_playlist(object sender, TaskEventArgs3 e)
        {
            DataCollectLogger.LogEmptyEvent("New_Playlist");
            SafeInvoke(new MethodInvoker(() =>
            {
                if (e.e() == SyncResult.Success)
                {
                    DevicePlaylist2 pl = ((ICancellable)e).a8() as DevicePlaylist2;
                    if (refreshPlaylistMedias != null)
                        refreshPlaylistMedias(pl, ConnectionMode.Disconnected);

                    updateMediasCount();
                }
            }
            ));
        }
        #endregion

        /// <summary>
        /// Scroll bars are shown only while the pointer is over the list.
        /// </summary>
        private void lvDeviceMedias_MouseEnter(object sender, EventArgs e)
        {
            lvDeviceMedias.ScrollBars = GScrollBars.Vertical;
        }

        private void lvDeviceMedias_MouseLeave(object sender, EventArgs e)
        {
            lvDeviceMedias.ScrollBars = GScrollBars.None;
        }

        /// <summary>
        /// Clears the drop skin and puts the list back on top, undoing what DragEnter did.
        /// </summary>
        private void imgBk_DragLeave(object sender, EventArgs e)
        {
            imgBk.SkinName = "";
            lvDeviceMedias.BringToFront();
        }

        /// <summary>
        /// Resets the overlay and logs the drop. The files themselves are handled by handlers added
        /// through lvDeviceMediasDragDrop.
        /// </summary>
        private void imgBk_DragDrop(object sender, DragEventArgs e)
        {
            imgBk.SkinName = "";
            lvDeviceMedias.BringToFront();
            DataCollectLogger.WriteLog("Drop_Complete", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("DroptoWhere", "SongPage") });
        }

        #region Component Designer generated code

        /// <summary>
        /// Container for designer components such as the context menu; it is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires their handlers. Both the list and imgBk use the same
        /// DragEnter and DragDrop handlers, and the list starts without scroll bars.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lvDeviceMedias = new WUL.Ctrls.GPhotoView();
            this.gHeaderItem1 = new WUL.Ctrls.GHeader.GHeaderItem();
            this.gHeaderItem2 = new WUL.Ctrls.GHeader.GHeaderItem();
            this.exportMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.miExportPC = new System.Windows.Forms.ToolStripMenuItem();
            this.miExportToiTunes = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.miRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.miAddtoPlaylist = new System.Windows.Forms.ToolStripMenuItem();
            this.miItemInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.gPanel1 = new WUL.Ctrls.GPanel();
            this.btnBack = new WUL.Ctrls.GButton();
            this.labPlaylistName = new WUL.Ctrls.GLabel();
            this.chkall = new WUL.Ctrls.GCheckBox();
            this.labCount = new WUL.Ctrls.Html.GHtmlLabel();
            this.gButton1 = new WUL.Ctrls.GButton();
            this.imgBk = new WUL.Ctrls.GImage();
            this.exportMenu.SuspendLayout();
            this.gPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgBk)).BeginInit();
            this.SuspendLayout();
            // 
            // lvDeviceMedias
            // 
            this.lvDeviceMedias.AllowDrop = true;
            this.lvDeviceMedias.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvDeviceMedias.BackColor = System.Drawing.Color.Transparent;
            this.lvDeviceMedias.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lvDeviceMedias.CheckBoxes = true;
            this.lvDeviceMedias.CheckBoxSelectMode = true;
            this.lvDeviceMedias.Columns.AddRange(new WUL.Ctrls.GHeader.GHeaderItem[] {
            this.gHeaderItem1,
            this.gHeaderItem2});
            this.lvDeviceMedias.ContextMenuStrip = this.exportMenu;
            this.lvDeviceMedias.CoverSkin = "DefaultMusicThumbnail";
            this.lvDeviceMedias.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvDeviceMedias.ErrorPhotoSkin = "ErrorMusicThumb";
            this.lvDeviceMedias.EvenLineColor = System.Drawing.Color.White;
            this.lvDeviceMedias.FixedItemSize = 32;
            this.lvDeviceMedias.ForeColor = System.Drawing.Color.FromArgb(87, 87, 87);
            this.lvDeviceMedias.FrameSelectionBorderColor = System.Drawing.Color.FromArgb(235, 250, 231);
            this.lvDeviceMedias.GridLines = WUL.Ctrls.ListViewGridLines.Horizontal;
            this.lvDeviceMedias.GridLinesColor = System.Drawing.Color.Transparent;
            this.lvDeviceMedias.HeaderHeight = 21;
            this.lvDeviceMedias.HeaderSkin = "";
            this.lvDeviceMedias.HighlightBackColor = System.Drawing.Color.FromArgb(235, 250, 231);
            this.lvDeviceMedias.HighlightForeColor = System.Drawing.Color.FromArgb(87, 87, 87);
            this.lvDeviceMedias.HighlightNoFocusBackColor = System.Drawing.Color.FromArgb(235, 250, 231);
            this.lvDeviceMedias.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(87, 87, 87);
            this.lvDeviceMedias.HotlightBackColor = System.Drawing.Color.FromArgb(240, 245, 250);
            this.lvDeviceMedias.HotlightForeColor = System.Drawing.Color.FromArgb(87, 87, 87);
            this.lvDeviceMedias.Location = new System.Drawing.Point(0, 38);
            this.lvDeviceMedias.Name = "lvDeviceMedias";
            this.lvDeviceMedias.OddLineColor = System.Drawing.Color.FromArgb(244, 243, 244);
            this.lvDeviceMedias.OutlineColor = System.Drawing.Color.Empty;
            this.lvDeviceMedias.ScrollBars = WUL.Ctrls.GScrollBars.None;
            this.lvDeviceMedias.ScrollBarSize = new System.Drawing.Size(6, 0);
            this.lvDeviceMedias.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lvDeviceMedias.ShowZebras = true;
            this.lvDeviceMedias.Size = new System.Drawing.Size(305, 495);
            this.lvDeviceMedias.TabIndex = 7;
            this.lvDeviceMedias.TabStop = true;
            this.lvDeviceMedias.View = System.Windows.Forms.View.Details;
            this.lvDeviceMedias.SelectedIndexChanged += new System.EventHandler(this.lvDeviceMedias_SelectedIndexChanged);
            this.lvDeviceMedias.ItemCheck += new WUL.Ctrls.GCustomListItemCheckEventHandler(this.lvDeviceMedias_ItemCheck);
            this.lvDeviceMedias.MouseEnter += new System.EventHandler(this.lvDeviceMedias_MouseEnter);
            this.lvDeviceMedias.MouseLeave += new System.EventHandler(this.lvDeviceMedias_MouseLeave);
            this.lvDeviceMedias.DragStart += new WUL.Ctrls.GControlEventHandler(this.lvDeviceMedias_DragStart);
            this.lvDeviceMedias.DragDrop += new System.Windows.Forms.DragEventHandler(this.imgBk_DragDrop);
            this.lvDeviceMedias.DragEnter += new System.Windows.Forms.DragEventHandler(this.imgBk_DragEnter);
            // 
            // gHeaderItem1
            // 
            this.gHeaderItem1.Name = "gHeaderItem1";
            this.gHeaderItem1.Width = 50;
            // 
            // gHeaderItem2
            // 
            this.gHeaderItem2.Name = "gHeaderItem2";
            this.gHeaderItem2.Text = "Name";
            this.gHeaderItem2.Width = 254;
            // 
            // exportMenu
            // 
            this.exportMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDelete,
            this.toolStripSeparator1,
            this.miExportPC,
            this.miExportToiTunes,
            this.toolStripSeparator2,
            this.miRemove,
            this.miAddtoPlaylist,
            this.miItemInfo});
            this.exportMenu.Name = "contextMenuStrip1";
            this.exportMenu.ShowImageMargin = false;
            this.exportMenu.Size = new System.Drawing.Size(173, 186);
            this.exportMenu.Opening += new System.ComponentModel.CancelEventHandler(this.exportMenu_Opening);
            // 
            // miDelete
            // 
            this.miDelete.AutoSize = false;
            this.miDelete.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.miDelete.ForeColor = System.Drawing.Color.FromArgb(81, 81, 81);
            this.miDelete.Name = "miDelete";
            this.miDelete.Size = new System.Drawing.Size(161, 34);
            this.miDelete.Text = "Delete";
            this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(169, 6);
            // 
            // miExportPC
            // 
            this.miExportPC.AutoSize = false;
            this.miExportPC.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.miExportPC.ForeColor = System.Drawing.Color.FromArgb(81, 81, 81);
            this.miExportPC.Name = "miExportPC";
            this.miExportPC.Size = new System.Drawing.Size(161, 34);
            this.miExportPC.Text = "Export to  PC";
            // 
            // miExportToiTunes
            // 
            this.miExportToiTunes.AutoSize = false;
            this.miExportToiTunes.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.miExportToiTunes.ForeColor = System.Drawing.Color.FromArgb(81, 81, 81);
            this.miExportToiTunes.Name = "miExportToiTunes";
            this.miExportToiTunes.Size = new System.Drawing.Size(161, 34);
            this.miExportToiTunes.Text = "Export to iTunes";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(169, 6);
            // 
            // miRemove
            // 
            this.miRemove.AutoSize = false;
            this.miRemove.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.miRemove.ForeColor = System.Drawing.Color.FromArgb(81, 81, 81);
            this.miRemove.Name = "miRemove";
            this.miRemove.Size = new System.Drawing.Size(161, 34);
            this.miRemove.Text = "Remove from PlayLis";
            this.miRemove.Click += new System.EventHandler(this.miRemove_Click);
            // 
            // miAddtoPlaylist
            // 
            this.miAddtoPlaylist.AutoSize = false;
            this.miAddtoPlaylist.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.miAddtoPlaylist.ForeColor = System.Drawing.Color.FromArgb(81, 81, 81);
            this.miAddtoPlaylist.Name = "miAddtoPlaylist";
            this.miAddtoPlaylist.Size = new System.Drawing.Size(161, 34);
            this.miAddtoPlaylist.Text = "Add to Playlist";
            this.miAddtoPlaylist.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.miAddtoPlaylist_DropDownItemClicked);
            // 
            // miItemInfo
            // 
            this.miItemInfo.AutoSize = false;
            this.miItemInfo.Font = this.miRemove.Font;
            this.miItemInfo.ForeColor = this.miRemove.ForeColor;
            this.miItemInfo.Name = "miItemInfo";
            this.miItemInfo.Size = this.miRemove.Size;
            this.miItemInfo.Text = "Get Info";
            this.miItemInfo.Click += new System.EventHandler(this.miItemInfo_Click);
            // 
            // gPanel1
            // 
            this.gPanel1.BackgroundSkin = "pnlPlaylist";
            this.gPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.gPanel1.GControls.Add(this.btnBack);
            this.gPanel1.GControls.Add(this.labPlaylistName);
            this.gPanel1.GControls.Add(this.chkall);
            this.gPanel1.GControls.Add(this.labCount);
            this.gPanel1.GControls.Add(this.gButton1);
            this.gPanel1.Location = new System.Drawing.Point(0, 0);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(305, 38);
            // 
            // btnBack
            // 
            this.btnBack.BackgroundSkin = "btnLMove";
            this.btnBack.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBack.Location = new System.Drawing.Point(3, 3);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(22, 33);
            // 
            // labPlaylistName
            // 
            this.labPlaylistName.AutoSize = true;
            this.labPlaylistName.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labPlaylistName.ForeColor = System.Drawing.Color.FromArgb(87, 87, 87);
            this.labPlaylistName.Location = new System.Drawing.Point(47, 10);
            this.labPlaylistName.Name = "labPlaylistName";
            this.labPlaylistName.Size = new System.Drawing.Size(54, 17);
            this.labPlaylistName.Text = "gLabel1";
            this.labPlaylistName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkall
            // 
            this.chkall.AutoSize = true;
            this.chkall.Location = new System.Drawing.Point(20, 8);
            this.chkall.Name = "chkall";
            this.chkall.Size = new System.Drawing.Size(22, 22);
            this.chkall.TabStop = true;
            this.chkall.Click += new System.EventHandler(this.chkall_Click);
            // 
            // labCount
            // 
            this.labCount.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labCount.ForeColor = System.Drawing.Color.FromArgb(87, 87, 87);
            this.labCount.Location = new System.Drawing.Point(228, 11);
            this.labCount.Name = "labCount";
            this.labCount.Size = new System.Drawing.Size(65, 16);
            this.labCount.TabIndex = 1;
            this.labCount.TabStop = true;
            this.labCount.Text = "0/0";
            // 
            // gButton1
            // 
            this.gButton1.Location = new System.Drawing.Point(136, 8);
            this.gButton1.Name = "gButton1";
            this.gButton1.Size = new System.Drawing.Size(75, 23);
            this.gButton1.Text = "gButton1";
            this.gButton1.Visible = false;
            // 
            // imgBk
            // 
            this.imgBk.AllowDrop = true;
            this.imgBk.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.imgBk.Location = new System.Drawing.Point(0, 38);
            this.imgBk.Name = "imgBk";
            this.imgBk.Padding = new System.Windows.Forms.Padding(3);
            this.imgBk.Size = new System.Drawing.Size(305, 495);
            this.imgBk.TabIndex = 8;
            this.imgBk.DragDrop += new System.Windows.Forms.DragEventHandler(this.imgBk_DragDrop);
            this.imgBk.DragEnter += new System.Windows.Forms.DragEventHandler(this.imgBk_DragEnter);
            this.imgBk.DragLeave += new System.EventHandler(this.imgBk_DragLeave);
            // 
            // DeviceMediasPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.imgBk);
            this.GControls.Add(this.lvDeviceMedias);
            this.GControls.Add(this.gPanel1);
            this.Name = "DeviceMediasPage";
            this.Size = new System.Drawing.Size(305, 533);
            this.exportMenu.ResumeLayout(false);
            this.gPanel1.ResumeLayout(false);
            this.gPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgBk)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Rows are DeviceMediaItem objects with check boxes and extended multi-selection. It is
        /// the source of SelectedItems for every menu action.
        /// </summary>
        private WUL.Ctrls.GPhotoView lvDeviceMedias;
        private WUL.Ctrls.GHeader.GHeaderItem gHeaderItem1;
        private WUL.Ctrls.GHeader.GHeaderItem gHeaderItem2;
        private WUL.Ctrls.GPanel gPanel1;
        private WUL.Ctrls.GButton btnBack;
        private WUL.Ctrls.GLabel labPlaylistName;
        /// <summary>
        /// Three-state select-all box. The selection handler sets its state, and its click sets
        /// every row.
        /// </summary>
        private WUL.Ctrls.GCheckBox chkall;
        private System.Windows.Forms.ContextMenuStrip exportMenu;
        private System.Windows.Forms.ToolStripMenuItem miDelete;
        private System.Windows.Forms.ToolStripMenuItem miExportPC;
        private System.Windows.Forms.ToolStripMenuItem miExportToiTunes;
        private System.Windows.Forms.ToolStripMenuItem miRemove;
        private System.Windows.Forms.ToolStripMenuItem miAddtoPlaylist;
        private System.Windows.Forms.ToolStripMenuItem miItemInfo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// Drop overlay with the same bounds as the list. It is raised only during an accepted
        /// drag.
        /// </summary>
        private WUL.Ctrls.GImage imgBk;
        /// <summary>
        /// HTML label that shows the checked-to-total count built in updateMediasCount.
        /// </summary>
        private WUL.Ctrls.Html.GHtmlLabel labCount;
        private WUL.Ctrls.GButton gButton1;

        #endregion
    }
}
