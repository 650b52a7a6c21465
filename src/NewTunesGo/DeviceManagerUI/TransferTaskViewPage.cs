/*
 * Keeps a queue of device sync and export jobs, each shown as a row in a custom tree view, with a
 * centred placeholder image in place of the tree while no rows exist. Each Add method builds a job
 * object and wraps it in a row item. It then hooks the row's start and delete events and the job's
 * completion and status events, and inserts the row at the top of the tree. When a row starts or a
 * job reports status, DoNextTransTask runs. It does nothing while any row is syncing or exporting;
 * otherwise it starts the oldest waiting row whose data is ready. Deleting rows hides the tree
 * again once none remain.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN;
using WUL.Ctrls;
using ZALRELIN.Device;
using System.Diagnostics;
using System.ComponentModel;
using ZALRELIN.Common;
using NewTunesGo.SyncToDevice;

namespace NewTunesGo.DeviceManagerUI
{
    [ToolboxItem(true)]
    public class TransferTaskViewPage : GUserControl
    {


        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Holds TransferItem and ExportDeviceMeidaItem rows. New rows go in at index 0, so the
        /// lowest index is the newest row and the highest is the oldest.
        /// </summary>
        private GCustomTreeView tvTransfers;
        private GImage imgMusic;

        /// <summary>
        /// Set in the Load handler, then handed to every DeviceSyncSession that AddTransferTask
        /// creates. Before Load runs it is still null.
        /// </summary>
        private ItunesLibraryLoader itunesXML;
        private TransferItem currTransferItem;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        /// <summary>
        /// Builds the tree, which fills the control, and the placeholder image, then wires the Load
        /// and SizeChanged handlers that set up iTunes data and keep the image centred.
        /// </summary>
        private void InitializeComponent()
        {
            this.tvTransfers = new WUL.Ctrls.GCustomTreeView();
            this.imgMusic = new WUL.Ctrls.GImage();
            this.imgMusic.BeginInit();
            this.SuspendLayout();
            // 
            // tvTransfers
            // 
            this.tvTransfers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tvTransfers.BackColor = System.Drawing.SystemColors.Menu;
            this.tvTransfers.BackgroundSkin = "transfertvbackground";
            this.tvTransfers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvTransfers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvTransfers.FullRowSelect = true;
            this.tvTransfers.HighlightBackColor = System.Drawing.Color.WhiteSmoke;
            this.tvTransfers.HighlightForeColor = System.Drawing.Color.Black;
            this.tvTransfers.HighlightNoFocusBackColor = System.Drawing.Color.WhiteSmoke;
            this.tvTransfers.HorizontalScrollbar = false;
            this.tvTransfers.HotlightBackColor = System.Drawing.Color.FromArgb(237, 250, 255);
            this.tvTransfers.HotlightForeColor = System.Drawing.Color.Black;
            this.tvTransfers.Indent = 5;
            this.tvTransfers.ItemHeight = 59;
            this.tvTransfers.Location = new System.Drawing.Point(0, 0);
            this.tvTransfers.Name = "tvTransfers";
            this.tvTransfers.ScrollBars = WUL.Ctrls.GScrollBars.None;
            this.tvTransfers.ShowLines = false;
            this.tvTransfers.ShowRootLines = false;
            this.tvTransfers.Size = new System.Drawing.Size(770, 626);
            this.tvTransfers.TabIndex = 1;
            this.tvTransfers.TabStop = true;
            // 
            // imgMusic
            // 
            this.imgMusic.Location = new System.Drawing.Point(303, 150);
            this.imgMusic.Name = "imgMusic";
            this.imgMusic.Size = new System.Drawing.Size(165, 162);
            this.imgMusic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgMusic.SkinName = "imgTaskwater";
            this.imgMusic.TabIndex = 2;
            // 
            // TransferTaskViewPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.tvTransfers);
            this.GControls.Add(this.imgMusic);
            this.Name = "TransferTaskViewPage";
            this.Size = new System.Drawing.Size(770, 626);
            this.Load += new System.EventHandler(this.TransferTaskViewPage_Load);
            this.SizeChanged += new System.EventHandler(this.TransferTaskViewPage_SizeChanged);
            this.imgMusic.EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Recounts on every read by walking all rows. See GetIngTaskCounts for which statuses
        /// count.
        /// </summary>
        public int TransferingTasks
        {
            get
            {
                return this.GetIngTaskCounts();
            }
        }
        /// <summary>
        /// The white background replaces the Menu colour set during initialization. The tree starts
        /// hidden, so the placeholder image shows until the first row is added.
        /// </summary>
        public TransferTaskViewPage()
        {
            InitializeComponent();
            this.tvTransfers.BackColor = Color.White;
            this.tvTransfers.Visible = false;
        }

        /// <summary>
        /// Any exception from starting the iTunes load is only traced, so the page still shows when
        /// loading fails.
        /// </summary>
        private void TransferTaskViewPage_Load(object sender, EventArgs e)
        {
            try
            {
                InitMediaData();
            }
            catch (Exception ex)
            {
                Trace.Write(ex.StackTrace);
                Trace.WriteLine(ex.Message);
            }
        }

        private void InitMediaData()
        {
            // The loader object is always created. It only starts reading tracks and playlists
            // when iTunes is installed; otherwise it is passed to sync sessions unloaded.
            itunesXML = new ItunesLibraryLoader();
            if (ItunesLibraryLoader.IsItunesInstalled())
                itunesXML.BeginLoadTracksAndPlaylists();
        }


        /// <summary>
        /// device is either a PlaylistTreeNode2, which gives the device, its parent playlist and
        /// the category, or is cast to a DeviceListItem. In that case only the device is taken, the
        /// playlist stays null and the type stays None.
        /// </summary>
        public void AddTransferTask(string[] playlists, object device, bool isFromOtherPlaylist, EventHandler endCall)
        {
            Device3 deviceEntry = null;
            DevicePlaylist2 playlist = null;
            MediaCategoryType type = MediaCategoryType.None;
            if (device is PlaylistTreeNode2)
            {
                deviceEntry = (device as PlaylistTreeNode2).GetDevice();
                playlist = (device as PlaylistTreeNode2).GetParentNode();
                type = (device as PlaylistTreeNode2).GetCategoryType();
            }
            else
            {
                deviceEntry = (device as NewTunesGo.Navigate.DeviceListItem).Device;
            }

            DeviceSyncSession refsync = new DeviceSyncSession(playlists, deviceEntry, this.itunesXML, type, playlist, isFromOtherPlaylist);
            // Tag keeps the caller's original object, tree node or list item, on the session.
            refsync.Tag = device;
            // The caller's endCall runs when the session completes. The sync-ended event
            // separately moves the queue on to the next row.
            refsync.AddCompleted(new System.EventHandler(endCall.Invoke));
            refsync.AddSyncEnded(new StatusEventHandler(this.DeviceDisConnectEventHandle));
            TransferItem item = new TransferItem(refsync);
            item.DeleteItemEventHandle += new EventHandler(this.RemoveItemHandle);
            item.StartSync += new EventHandler(this.DoNextSyncHandle);

            this.tvTransfers.BeginUpdate();
            // Inserting at index 0 puts the newest row on top. DoNextTransTask walks from the last
            // index, so the oldest waiting row is served first.
            this.tvTransfers.Nodes.Insert(0, item);
            this.tvTransfers.EndUpdate();

            this.tvTransfers.Visible = true;
            this.imgMusic.Visible = false;
         
            // Initialization starts only after the row is in the tree and the tree is visible.
            refsync.StartInitSync();
        }

        /// <summary>
        /// Unlike the sync path, export tasks call Start before their row is inserted. The finished
        /// event goes to the caller and the result event moves the queue along.
        /// </summary>
        public void AddExportTask(List<ExportMediaItem> nodeInfos, PlaylistTreeNode2 sourceDevice, string destPath,  EventHandler endCall)
        {
            ExportToDeviceTask2 refsync = new ExportToDeviceTask2(sourceDevice.GetDevice(),nodeInfos, destPath);
            refsync.AddFinishedHandler(new EventHandler(endCall.Invoke));
            refsync.AddResultReportedHandler(new StatusEventHandler(this.DeviceDisConnectEventHandle));
            NewTunesGo.SyncToDevice.ExportDeviceMeidaItem item = new NewTunesGo.SyncToDevice.ExportDeviceMeidaItem(refsync);
            item.StartExportEvent += new EventHandler(this.DoNextSyncHandle);
            item.DeleteItemEventHandle += new EventHandler(this.RemoveItemHandle);
            refsync.Start();
            this.tvTransfers.BeginUpdate();
            this.tvTransfers.Nodes.Insert(0, item);
            this.tvTransfers.EndUpdate();

            this.tvTransfers.Visible = true;
            this.imgMusic.Visible = false;
        }

        public void AddExportTaskWithOptions(List<ExportMediaItem> nodeInfos, PlaylistTreeNode2 sourceDevice, string destPath, TrackCache mediaData, EventHandler endCall)
        {
            ExportToDeviceTask2 refsync = new ExportToDeviceTask2(sourceDevice.GetDevice(), nodeInfos, destPath);
            refsync.AddFinishedHandler(new EventHandler(endCall.Invoke));
            refsync.AddResultReportedHandler(new StatusEventHandler(this.DeviceDisConnectEventHandle));
            // Same steps as AddExportTask, except that the track cache is attached to the task as
            // its user state before it starts.
            refsync.SetUserState(mediaData);
            NewTunesGo.SyncToDevice.ExportDeviceMeidaItem item = new NewTunesGo.SyncToDevice.ExportDeviceMeidaItem(refsync);
            item.StartExportEvent += new EventHandler(this.DoNextSyncHandle);
            item.DeleteItemEventHandle += new EventHandler(this.RemoveItemHandle);
            refsync.Start();
            this.tvTransfers.BeginUpdate();
            this.tvTransfers.Nodes.Insert(0, item);
            this.tvTransfers.EndUpdate();

            this.tvTransfers.Visible = true;
            this.imgMusic.Visible = false;
        }

        /// <summary>
        /// Builds a device-to-device export limited to one media category. It uses the same row
        /// wiring and start-then-insert order as the other export methods.
        /// </summary>
        public void AddDeviceExportTask(Device3 sourceDevice, Device3 destDevice, List<MediaItem2> playlist,  ZALRELIN.Device.MediaCategoryType mediaCategoryType, EventHandler endCall)
        {
            ExportToDeviceTask iHandle = new ExportToDeviceTask(sourceDevice, destDevice, playlist, mediaCategoryType);
            iHandle.AddExportFinishedEventHandler(new EventHandler(endCall.Invoke));
            iHandle.AddExportFinishedHandler(new StatusEventHandler(this.DeviceDisConnectEventHandle));
            NewTunesGo.SyncToDevice.ExportDeviceMeidaItem item = new NewTunesGo.SyncToDevice.ExportDeviceMeidaItem(iHandle);
            item.StartExportEvent += new EventHandler(this.DoNextSyncHandle);
            item.DeleteItemEventHandle += new EventHandler(this.RemoveItemHandle);
            iHandle.Start();
            this.tvTransfers.BeginUpdate();
            this.tvTransfers.Nodes.Insert(0, item);
            this.tvTransfers.EndUpdate();

            this.tvTransfers.Visible = true;
            this.imgMusic.Visible = false;
        }

        /// <summary>
        /// Same as AddDeviceExportTask, but the export carries a target playlist instead of a
        /// category.
        /// </summary>
        public void AddDeviceMediaExportTask(Device3 source, Device3 destDevice, List<MediaItem2> playlist, DevicePlaylist2 mediaDatabase, EventHandler endCall)
        {
            ExportToDeviceTask iHandle = new ExportToDeviceTask(source, destDevice, playlist, mediaDatabase);
            iHandle.AddExportFinishedEventHandler(new EventHandler(endCall.Invoke));
            iHandle.AddExportFinishedHandler(new StatusEventHandler(this.DeviceDisConnectEventHandle));
            NewTunesGo.SyncToDevice.ExportDeviceMeidaItem item = new NewTunesGo.SyncToDevice.ExportDeviceMeidaItem(iHandle);
            item.StartExportEvent += new EventHandler(this.DoNextSyncHandle);
            item.DeleteItemEventHandle += new EventHandler(this.RemoveItemHandle);
            iHandle.Start();
            this.tvTransfers.BeginUpdate();
            this.tvTransfers.Nodes.Insert(0, item);
            this.tvTransfers.EndUpdate();

            this.tvTransfers.Visible = true;
            this.imgMusic.Visible = false;
        }

        /// <summary>
        /// Passes both the target playlist and the category to the export task.
        /// </summary>
        public void AddDeviceCategoryExportTask(Device3 source, Device3 destDevice, List<MediaItem2> playlist, DevicePlaylist2 mediaDatabase,ZALRELIN.Device.MediaCategoryType mediaCategoryType, EventHandler endCall)
        {
            ExportToDeviceTask iHandle = new ExportToDeviceTask(source, destDevice, playlist, mediaDatabase, mediaCategoryType);
            iHandle.AddExportFinishedEventHandler(new EventHandler(endCall.Invoke));
            iHandle.AddExportFinishedHandler(new StatusEventHandler(this.DeviceDisConnectEventHandle));
            NewTunesGo.SyncToDevice.ExportDeviceMeidaItem item = new NewTunesGo.SyncToDevice.ExportDeviceMeidaItem(iHandle);
            item.StartExportEvent += new EventHandler(this.DoNextSyncHandle);
            item.DeleteItemEventHandle += new EventHandler(this.RemoveItemHandle);
            iHandle.Start();
            this.tvTransfers.BeginUpdate();
            this.tvTransfers.Nodes.Insert(0, item);
            this.tvTransfers.EndUpdate();

            this.tvTransfers.Visible = true;
            this.imgMusic.Visible = false;
        }

        /// <summary>
        /// Exports library tracks to one device, with no target playlist.
        /// </summary>
        public void AddLibraryExportTask(Device3 mediaDevice, List<ItunesTrack> listInfo, EventHandler endCall)
        {
            ExportToDeviceTask iHandle = new ExportToDeviceTask(mediaDevice, listInfo);
            iHandle.AddExportFinishedEventHandler(new EventHandler(endCall.Invoke));
            iHandle.AddExportFinishedHandler(new StatusEventHandler(this.DeviceDisConnectEventHandle));
            NewTunesGo.SyncToDevice.ExportDeviceMeidaItem item = new NewTunesGo.SyncToDevice.ExportDeviceMeidaItem(iHandle);
            item.StartExportEvent += new EventHandler(this.DoNextSyncHandle);
            item.DeleteItemEventHandle += new EventHandler(this.RemoveItemHandle);
            iHandle.Start();
            this.tvTransfers.BeginUpdate();
            this.tvTransfers.Nodes.Insert(0, item);
            this.tvTransfers.EndUpdate();

            this.tvTransfers.Visible = true;
            this.imgMusic.Visible = false;
        }

        /// <summary>
        /// Uses the loader passed in by the caller instead of the itunesXML field, and builds the
        /// session from iTunes playlist items instead of playlist names.
        /// </summary>
        public void AddItunesPlaylistTransferTask(List<iTunesPlaylistItem> playlist, ItunesLibraryLoader itunesXml, Device3 currentDevice, bool isFromOtherPlaylist, EventHandler endCall)
        {
            DeviceSyncSession refsync = new DeviceSyncSession(playlist, currentDevice, itunesXml, isFromOtherPlaylist);
            refsync.AddSyncEnded(new StatusEventHandler(this.DeviceDisConnectEventHandle));
            refsync.AddCompleted(new EventHandler(endCall.Invoke));
            TransferItem item = new TransferItem(refsync);
            item.DeleteItemEventHandle += new EventHandler(this.RemoveItemHandle);
            item.StartSync += new EventHandler(this.DoNextSyncHandle);

            this.tvTransfers.BeginUpdate();
            this.tvTransfers.Nodes.Insert(0, item);
            this.tvTransfers.EndUpdate();

            this.tvTransfers.Visible = true;

            refsync.StartInitSync();
        }
        /// <summary>
        /// Exports library tracks into a given device playlist.
        /// </summary>
        public void AddPlaylistExportTask(Device3 mediaDevice, DevicePlaylist2 mediaDatabase, List<ItunesTrack> listInfo, EventHandler endCall)
        {
            ExportToDeviceTask refsync = new ExportToDeviceTask(mediaDevice, mediaDatabase, listInfo);
            refsync.AddExportFinishedEventHandler(new EventHandler(endCall.Invoke));
            refsync.AddExportFinishedHandler(new StatusEventHandler(this.DeviceDisConnectEventHandle));
            NewTunesGo.SyncToDevice.ExportDeviceMeidaItem item = new NewTunesGo.SyncToDevice.ExportDeviceMeidaItem(refsync);
            item.StartExportEvent += new EventHandler(this.DoNextSyncHandle);
            item.DeleteItemEventHandle += new EventHandler(this.RemoveItemHandle);
            refsync.Start();
            this.tvTransfers.BeginUpdate();
            this.tvTransfers.Nodes.Insert(0, item);
            this.tvTransfers.EndUpdate();

            this.tvTransfers.Visible = true;
            this.imgMusic.Visible = false;
        }
        /// <summary>
        /// Exports selected tracks together with one playlist.
        /// </summary>
        public void AddPlaylistSelectionExportTask(Device3 mediaDevice, List<ItunesTrack> listInfo, Playlist2 playlist, EventHandler endCall)
        {
            ExportToDeviceTask refsync = new ExportToDeviceTask(mediaDevice, listInfo, playlist);
            refsync.AddExportFinishedEventHandler(new EventHandler(endCall.Invoke));
            refsync.AddExportFinishedHandler(new StatusEventHandler(this.DeviceDisConnectEventHandle));
            NewTunesGo.SyncToDevice.ExportDeviceMeidaItem item = new NewTunesGo.SyncToDevice.ExportDeviceMeidaItem(refsync);
            item.StartExportEvent += new EventHandler(this.DoNextSyncHandle);
            item.DeleteItemEventHandle += new EventHandler(this.RemoveItemHandle);
            refsync.Start();
            this.tvTransfers.BeginUpdate();
            this.tvTransfers.Nodes.Insert(0, item);
            this.tvTransfers.EndUpdate();

            this.tvTransfers.Visible = true;
            this.imgMusic.Visible = false;
        }

        /// <summary>
        /// Exports tracks together with several playlists in one task.
        /// </summary>
        public void AddMultiPlaylistExportTask(Device3 mediaDevice, List<ItunesTrack> listInfo, List<Playlist2> playlists, EventHandler endCall)
        {
            ExportToDeviceTask refsync = new ExportToDeviceTask(mediaDevice, listInfo, playlists);
            refsync.AddExportFinishedEventHandler(new EventHandler(endCall.Invoke));
            refsync.AddExportFinishedHandler(new StatusEventHandler(this.DeviceDisConnectEventHandle));
            NewTunesGo.SyncToDevice.ExportDeviceMeidaItem item = new NewTunesGo.SyncToDevice.ExportDeviceMeidaItem(refsync);
            item.StartExportEvent += new EventHandler(this.DoNextSyncHandle);
            item.DeleteItemEventHandle += new EventHandler(this.RemoveItemHandle);
            refsync.Start();
            this.tvTransfers.BeginUpdate();
            this.tvTransfers.Nodes.Insert(0, item);
            this.tvTransfers.EndUpdate();

            this.tvTransfers.Visible = true;
            this.imgMusic.Visible = false;
        }
        /// <summary>
        /// Shared by the sync and export rows' start events. Each of them asks the queue to look
        /// for the next row to run.
        /// </summary>
        private void DoNextSyncHandle(object sender, EventArgs e)
        {
            DoNextTransTask();
        }

        /// <summary>
        /// Returns at once if any row is running. Otherwise it starts at most one row and stops
        /// after starting it.
        /// </summary>
        private void DoNextTransTask()
        {
            if (HasTransferTask())
                return;
            TransferItem transferItem;
            ExportDeviceMeidaItem item;
            // Walks from the oldest row to the newest. For example, with rows [C waiting and
            // ready, B waiting but still initializing, A finished], A and B are skipped and C
            // starts.
            for (int i = tvTransfers.Nodes.Count - 1; i >= 0; i--)
            {
               
                if (tvTransfers.Nodes[i] is TransferItem)
                {
                    transferItem = null;
                    transferItem = (tvTransfers.Nodes[i] as TransferItem);
                    AppUtil.DiscardMessage(">><<SyncNext " + transferItem.SyncStatus.ToString());

                    // A row must be both waiting and finished initializing. A waiting row still
                    // initializing is passed over, so a newer ready row can start before it.
                    if ((transferItem.SyncStatus == SyncStatusType.Wait) && transferItem.InitDataFinished)
                    {
                        transferItem.StartTransfer();
                        return;
                    }
                    // A TransferItem that cannot start moves on to the next index. Any row that is
                    // not a TransferItem is handled as an export row below.
                    continue;
                }
                item = null;
                item = (tvTransfers.Nodes[i] as ExportDeviceMeidaItem);
                if ((item.ExportStatusType == ExportStatusType.Wait) && item.InitDataFinished)
                {
                    item.BeginExport();
                    return;
                }
            }
        }

        /// <summary>
        /// Sets sync rows to Cancel only while they wait. Export rows are set to Cancel only while
        /// exporting at High priority. Other rows keep their status.
        /// </summary>
        private void CancelIngTransTasks()
        {
            TransferItem transferItem = null;
            ExportDeviceMeidaItem item = null;
            for (int t = 0; t  < this.tvTransfers.Nodes.Count; t++)
            {
                if (tvTransfers.Nodes[t] is TransferItem)
                {
                    transferItem = (tvTransfers.Nodes[t] as TransferItem);
                    if (transferItem.SyncStatus == SyncStatusType.Wait)
                    {
                        transferItem.SyncStatus = SyncStatusType.Cancel;
                    }
                }
                else
                {
                    item = (tvTransfers.Nodes[t] as ExportDeviceMeidaItem);
                    if (item.ExportStatusType == ExportStatusType.Exporting && item.ExportType==Priority.High)
                    {
                        item.ExportStatusType = ExportStatusType.Cancel;
                    } 
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any row is syncing or exporting. This check is what keeps
        /// DoNextTransTask from starting a second row. A null node collection returns false.
        /// </summary>
        private bool HasTransferTask()
        {
            TransferItem transferItem = null;
            ExportDeviceMeidaItem item = null;
            if (tvTransfers.Nodes == null)
            {
                return false;
            }
            for (int i = 0; i < this.tvTransfers.Nodes.Count; i++)
            {
                if (tvTransfers.Nodes[i] is TransferItem)
                {
                    transferItem = (tvTransfers.Nodes[i] as TransferItem);
                    if (transferItem.SyncStatus == SyncStatusType.Syncing)
                    {
                        return true;
                    }
                }
                else
                {
                    item = (tvTransfers.Nodes[i] as ExportDeviceMeidaItem);
                    if (item.ExportStatusType == ExportStatusType.Exporting)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Counts rows that are not yet finished or cancelled, and for export rows also not failed.
        /// For example, a syncing TransferItem, a finished TransferItem and a failed export row
        /// give 1.
        /// </summary>
        private int GetIngTaskCounts()
        {
            TransferItem transferItem = null;
            ExportDeviceMeidaItem item = null;
            int number = 0;
            if (tvTransfers.Nodes == null)
            {
                return number;
            }
            for (int i = 0; i < this.tvTransfers.Nodes.Count; i++)
            {
                if (tvTransfers.Nodes[i] is TransferItem)
                {
                    transferItem = (tvTransfers.Nodes[i] as TransferItem);
                    if (transferItem.SyncStatus != SyncStatusType.Finished && transferItem.SyncStatus != SyncStatusType.Cancel)
                    {
                        number++;
                    }
                }
                else
                {
                    item = (tvTransfers.Nodes[i] as ExportDeviceMeidaItem);
                    if (item.ExportStatusType != ExportStatusType.Finished && item.ExportStatusType != ExportStatusType.Cancel && item.ExportStatusType!=ExportStatusType.Faild)
                    {
                        number++;
                    }
                }
            }
            return number;
        }

        /// <summary>
        /// Every status or result event from a job moves the queue on. The event's arguments are
        /// not inspected.
        /// </summary>
        private void DeviceDisConnectEventHandle(object sender, EnumEventArgs e)
        {
            DoNextTransTask();
        }

        /// <summary>
        /// Removing a row does not start another one. A null sender removes nothing, but the
        /// empty-tree check still runs and can bring the placeholder back.
        /// </summary>
        private void RemoveItemHandle(object sender, EventArgs e)
        {
            if (sender!=null)
            {
                if (sender is TransferItem)
                {
                    tvTransfers.Nodes.Remove((sender as TransferItem));
                }
                else
                {
                    tvTransfers.Nodes.Remove((sender as NewTunesGo.SyncToDevice.ExportDeviceMeidaItem));
                }
            }
            if (tvTransfers.Nodes.Count == 0)
            {
                this.tvTransfers.Visible = false;
                this.imgMusic.Visible = true;
            }
        }

        /// <summary>
        /// Centres the placeholder using integer division. At the default 770x626 size with a
        /// 165x162 image, the image sits at (302, 232).
        /// </summary>
        private void TransferTaskViewPage_SizeChanged(object sender, EventArgs e)
        {
            this.imgMusic.Location = new Point((Width - this.imgMusic.Width) / 2, (Height -this.imgMusic.Height) / 2);
        }

    }
}
