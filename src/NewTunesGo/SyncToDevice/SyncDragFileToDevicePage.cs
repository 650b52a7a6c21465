/*
 * Queues transfers between the PC and a device and shows them as nodes in a tree view. The queue
 * holds sync sessions, built from dropped files or playlist items, and export tasks. New nodes go
 * in at the top, and at most one sync or export is started by the queue at a time: each status
 * callback or start request scans from the bottom for the oldest waiting item whose data is ready.
 * A tips panel with a drop frame takes the tree's place whenever the list is empty. Status
 * callbacks feed the task-count, storage-bar and playlist-refresh notifications that the host
 * subscribes to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NewTunesGo.DeviceManagerUI;
using ZALRELIN;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;
using WUL.Ctrls;

namespace NewTunesGo.SyncToDevice
{
	[ToolboxItem(true)]
	public class SyncDragFileToDevicePage : GUserControl
	{
    private IContainer components;

    private GCustomTreeView tvTransfers;

    private GPanel pnlTips;

    private GImage imgMusic;

    private GImage imgBk;

    private GButton btnHide;

		private Device3 device;

		private TransferItem currTransferItem;

		/// <summary>
		/// Cleared when RefreshDeviceData starts a reload, and set to true only in
		/// OnSecondLoadFinished.
		/// </summary>
		public bool loadDataFinished;

		/// <summary>
		/// Created in the constructor and handed to every session built from dropped files; it
		/// starts loading only when iTunes is reported installed, and stays null if its constructor
		/// threw.
		/// </summary>
		private ItunesLibraryLoader itunesXML;

		/// <summary>
		/// Raised with each sizes report from any sync session this page created.
		/// </summary>
		public event DataEventHandler UpdateSDStorageBar;

		/// <summary>
		/// Called with a null first argument and ConnectionMode.Disconnected after a sync session
		/// reports Backup0 or Backup2.
		/// </summary>
		public DeviceOperationHandler RefreshPlaylistMedias;

		/// <summary>
		/// Assigning the instance already held is ignored, so the connection handler is never
		/// registered twice on one device.
		/// </summary>
		public Device3 Device
		{
			get
			{
				return this.device;
			}
			set
			{
				if (this.device != value)
				{
					this.SetDevice(value);
				}
			}
		}

		/// <summary>
		/// Receives the number of items that are waiting, syncing or exporting.
		/// </summary>
		public event IntActionHandler NotifyUpdateTaskCount;

		/// <summary>
		/// Raised with a null sender and null args from the hide button, the tips panel and both
		/// images.
		/// </summary>
		public event EventHandler HideTasksViewHandle;

		public event EventHandler BeginAddTaskAnimateHander;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tree and the tips panel share the same drag-enter and drag-drop handlers, so a drag
        /// over either passes the same file checks.
        /// </summary>
        private void InitializeComponent()
        {
            this.tvTransfers = new WUL.Ctrls.GCustomTreeView();
            this.pnlTips = new WUL.Ctrls.GPanel();
            this.imgMusic = new WUL.Ctrls.GImage();
            this.imgBk = new WUL.Ctrls.GImage();
            this.btnHide = new WUL.Ctrls.GButton();
            this.pnlTips.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgMusic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgBk)).BeginInit();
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
            this.tvTransfers.FullRowSelect = true;
            this.tvTransfers.HighlightBackColor = System.Drawing.Color.Transparent;
            this.tvTransfers.HighlightForeColor = System.Drawing.Color.Black;
            this.tvTransfers.HighlightNoFocusBackColor = System.Drawing.Color.Transparent;
            this.tvTransfers.HorizontalScrollbar = false;
            this.tvTransfers.HotlightBackColor = System.Drawing.Color.Transparent;
            this.tvTransfers.HotlightForeColor = System.Drawing.Color.Black;
            this.tvTransfers.Indent = 5;
            this.tvTransfers.ItemHeight = 59;
            this.tvTransfers.Location = new System.Drawing.Point(16, 313);
            this.tvTransfers.Name = "tvTransfers";
            this.tvTransfers.Padding = new System.Windows.Forms.Padding(5);
            this.tvTransfers.ScrollBars = WUL.Ctrls.GScrollBars.None;
            this.tvTransfers.ShowLines = false;
            this.tvTransfers.ShowRootLines = false;
            this.tvTransfers.Size = new System.Drawing.Size(291, 131);
            this.tvTransfers.TabStop = true;
            this.tvTransfers.MouseEnter += new System.EventHandler(this.tvTransfers_MouseEnter);
            this.tvTransfers.MouseLeave += new System.EventHandler(this.tvTransfers_MouseLeave);
            this.tvTransfers.DragDrop += new System.Windows.Forms.DragEventHandler(this.pnlTips_DragDrop);
            this.tvTransfers.DragEnter += new System.Windows.Forms.DragEventHandler(this.pnlTips_DragEnter);
            this.tvTransfers.DragLeave += new System.EventHandler(this.tvTransfers_DragLeave);
            // 
            // pnlTips
            // 
            this.pnlTips.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTips.BackColor = System.Drawing.Color.Transparent;
            this.pnlTips.GControls.Add(this.imgMusic);
            this.pnlTips.Location = new System.Drawing.Point(11, 32);
            this.pnlTips.Name = "pnlTips";
            this.pnlTips.Size = new System.Drawing.Size(295, 419);
            this.pnlTips.Click += new System.EventHandler(this.btnHide_Click);
            this.pnlTips.SizeChanged += new System.EventHandler(this.pnlTips_SizeChanged);
            this.pnlTips.DragDrop += new System.Windows.Forms.DragEventHandler(this.pnlTips_DragDrop);
            this.pnlTips.DragEnter += new System.Windows.Forms.DragEventHandler(this.pnlTips_DragEnter);
            this.pnlTips.DragLeave += new System.EventHandler(this.pnlTips_DragLeave);
            // 
            // imgMusic
            // 
            this.imgMusic.Location = new System.Drawing.Point(81, 148);
            this.imgMusic.Name = "imgMusic";
            this.imgMusic.Size = new System.Drawing.Size(132, 123);
            this.imgMusic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgMusic.SkinName = "imgTaskwater";
            this.imgMusic.Click += new System.EventHandler(this.btnHide_Click);
            // 
            // imgBk
            // 
            this.imgBk.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.imgBk.Location = new System.Drawing.Point(8, 11);
            this.imgBk.Name = "imgBk";
            this.imgBk.Size = new System.Drawing.Size(305, 442);
            this.imgBk.SkinName = "imgDragBk";
            this.imgBk.Click += new System.EventHandler(this.btnHide_Click);
            // 
            // btnHide
            // 
            this.btnHide.BackgroundSkin = "btnUnexpend";
            this.btnHide.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnHide.Location = new System.Drawing.Point(149, 17);
            this.btnHide.Name = "btnHide";
            this.btnHide.Size = new System.Drawing.Size(22, 14);
            this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
            // 
            // SyncDragFileToDevicePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.imgBk);
            this.GControls.Add(this.btnHide);
            this.GControls.Add(this.pnlTips);
            this.GControls.Add(this.tvTransfers);
            this.Name = "SyncDragFileToDevicePage";
            this.Size = new System.Drawing.Size(320, 461);
            this.Load += new System.EventHandler(this.SyncDragFileToDevicePage_Load);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.SyncDragFileToDevicePage_DragEnter);
            this.pnlTips.ResumeLayout(false);
            this.pnlTips.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgMusic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgBk)).EndInit();
            this.ResumeLayout(false);

        }
        
		/// <summary>
		/// The tree is laid exactly over the tips panel and hidden until a task is added. The
		/// device is assigned directly rather than through SetDevice, so no connection handler is
		/// registered for this first device.
		/// </summary>
		public SyncDragFileToDevicePage(Device3 sourceDevice)
		{
			this.InitializeComponent();
			this.tvTransfers.BackColor = Color.White;
			this.tvTransfers.Location = this.pnlTips.Location;
			this.tvTransfers.Size = this.pnlTips.Size;
			this.tvTransfers.Visible = false;
			// The drop frame is the page's background, under the tips and the task list.
			this.imgBk.SendToBack();
			this.device = sourceDevice;
			this.LoadItunesLibrary();
		}

		/// <summary>
		/// Any exception is swallowed, so a failure here leaves dropped-file sessions receiving a
		/// null or unloaded library.
		/// </summary>
		private void LoadItunesLibrary()
		{
			try
			{
				this.itunesXML = new ItunesLibraryLoader();
				if (ItunesLibraryLoader.IsItunesInstalled())
				{
					this.itunesXML.BeginLoadTracksAndPlaylists();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Drags over the page's own background are always accepted; the file checks run only over
		/// the tips panel and the tree.
		/// </summary>
		private void SyncDragFileToDevicePage_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.All;
		}

		/// <summary>
		/// The handler is detached from the old device before the swap, so callbacks from that
		/// device no longer reset this view. Passing null just detaches the handler and leaves the
		/// list as it is.
		/// </summary>
		private void SetDevice(Device3 sourceDevice)
		{
			if (this.device != null)
			{
				((DeviceConnectionSource)this.device.a()).c5(new EventHandler(this.OnDeviceConnectionChanged));
			}
			this.device = sourceDevice;
			if (this.device != null)
			{
				((DeviceConnectionSource)this.device.a()).c4(new EventHandler(this.OnDeviceConnectionChanged));
				// SafeInvoke runs the reset through the control, so the tree is touched from the
				// UI side even when SetDevice is called from elsewhere.
				base.SafeInvoke(new MethodInvoker(this.ResetView));
			}
		}

		private void OnDeviceConnectionChanged(object sender, EventArgs e)
		{
			base.SafeInvoke(new MethodInvoker(this.ResetView));
		}

		/// <summary>
		/// Drops every queued item without cancelling it, then shows the tips panel; any exception
		/// is only traced.
		/// </summary>
		private void ResetView()
		{
			try
			{
				this.tvTransfers.BeginUpdate();
				this.tvTransfers.Nodes.Clear();
				this.tvTransfers.EndUpdate();
				this.tvTransfers.Visible = false;
				this.pnlTips.Visible = true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(string.Format("SyncDragFileToDevicePage DefaultUI except:{0}", ex.Message));
			}
		}

		/// <summary>
		/// Shared by sync sessions and export tasks. Backup0 and Backup2 move the queue on; for
		/// sync sessions, a playlist refresh is requested first. Backup1 and Backup3 are traced as
		/// lack of space and cancel the rest. StartNextTask and CancelWaitingTasks run directly on
		/// the thread that raised the event, while the refresh and count updates go through
		/// SafeInvoke.
		/// </summary>
		private void OnTransferStatusChanged(object sender, EnumEventArgs e)
		{
			switch (e.GetCurrentValue())
			{
			case BackupStage.Backup0:
			case BackupStage.Backup2:
				if (sender is DeviceSyncSession)
				{
					base.SafeInvoke(new MethodInvoker(this.RaiseRefreshPlaylistMedias));
				}
				this.StartNextTask();
				break;
			case BackupStage.Backup1:
			case BackupStage.Backup3:
				Trace.WriteLine("DragSync:TransferFinishedNotify NotEnoughSpace");
				this.CancelWaitingTasks();
				break;
			}
			base.SafeInvoke(new MethodInvoker(this.NotifyTaskCount));
		}

		private void RaiseRefreshPlaylistMedias()
		{
			if (this.RefreshPlaylistMedias != null)
			{
				this.RefreshPlaylistMedias(null, ConnectionMode.Disconnected);
			}
		}

		/// <summary>
		/// Because new items are inserted at index 0, the end of the list holds the earliest ones.
		/// For example, adding A then B gives [B, A], and the loop at i = 1 checks A first. Items
		/// that are not ready yet are skipped. Any node that is not a TransferItem is treated as an
		/// export item. Exceptions are swallowed.
		/// </summary>
		private void StartNextTask()
		{
			try
			{
				if (!this.IsTransferring())
				{
					for (int i = this.tvTransfers.Nodes.Count - 1; i >= 0; i--)
					{
						if (this.tvTransfers.Nodes[i] is TransferItem)
						{
							TransferItem transferItem = null;
							transferItem = (this.tvTransfers.Nodes[i] as TransferItem);
							if (transferItem.SyncStatus == SyncStatusType.Wait && transferItem.InitDataFinished)
							{
								Trace.WriteLine(string.Format("DragSync: SyncNext Files = {0}", transferItem.SyncStatus));
								transferItem.StartTransfer();
								this.currTransferItem = transferItem;
								// Only one item is started per call; the next one waits for the
								// following status callback.
								break;
							}
						}
						else
						{
							ExportDeviceMeidaItem exportDeviceMeidaItem = null;
							exportDeviceMeidaItem = (this.tvTransfers.Nodes[i] as ExportDeviceMeidaItem);
							if (exportDeviceMeidaItem.ExportStatusType == ExportStatusType.Wait && exportDeviceMeidaItem.InitDataFinished)
							{
								exportDeviceMeidaItem.BeginExport();
								break;
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Waiting sync items become Cancel. Export items are changed only while Exporting; waiting
		/// export items keep their state.
		/// </summary>
		private void CancelWaitingTasks()
		{
			try
			{
				TransferItem transferItem = null;
				ExportDeviceMeidaItem exportDeviceMeidaItem = null;
				for (int i = 0; i < this.tvTransfers.Nodes.Count; i++)
				{
					if (this.tvTransfers.Nodes[i] is TransferItem)
					{
						transferItem = (this.tvTransfers.Nodes[i] as TransferItem);
						if (transferItem.SyncStatus == SyncStatusType.Wait)
						{
							transferItem.SyncStatus = SyncStatusType.Cancel;
						}
					}
					else
					{
						exportDeviceMeidaItem = (this.tvTransfers.Nodes[i] as ExportDeviceMeidaItem);
						if (exportDeviceMeidaItem.ExportStatusType == ExportStatusType.Exporting)
						{
							exportDeviceMeidaItem.ExportStatusType = ExportStatusType.Cancel;
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Any exception during the scan makes this return false, which lets StartNextTask start
		/// another item.
		/// </summary>
		private bool IsTransferring()
		{
			bool result;
			try
			{
				TransferItem transferItem = null;
				ExportDeviceMeidaItem exportDeviceMeidaItem = null;
				for (int i = 0; i < this.tvTransfers.Nodes.Count; i++)
				{
					if (this.tvTransfers.Nodes[i] is TransferItem)
					{
						transferItem = (this.tvTransfers.Nodes[i] as TransferItem);
						if (transferItem.SyncStatus == SyncStatusType.Syncing)
						{
							result = true;
							return result;
						}
					}
					else
					{
						exportDeviceMeidaItem = (this.tvTransfers.Nodes[i] as ExportDeviceMeidaItem);
						if (exportDeviceMeidaItem.ExportStatusType == ExportStatusType.Exporting)
						{
							result = true;
							return result;
						}
					}
				}
			}
			catch
			{
			}
			result = false;
			return result;
		}

		/// <summary>
		/// Waiting items count as busy here, unlike IsTransferring. An empty list, or an exception
		/// during the scan, gives true.
		/// </summary>
		public bool IsIdle()
		{
			bool result;
			try
			{
				TransferItem transferItem = null;
				ExportDeviceMeidaItem exportDeviceMeidaItem = null;
				for (int i = 0; i < this.tvTransfers.Nodes.Count; i++)
				{
					if (this.tvTransfers.Nodes[i] is TransferItem)
					{
						transferItem = (this.tvTransfers.Nodes[i] as TransferItem);
						if (transferItem.SyncStatus == SyncStatusType.Syncing || transferItem.SyncStatus == SyncStatusType.Wait)
						{
							result = false;
							return result;
						}
					}
					else
					{
						exportDeviceMeidaItem = (this.tvTransfers.Nodes[i] as ExportDeviceMeidaItem);
						if (exportDeviceMeidaItem.ExportStatusType == ExportStatusType.Exporting || exportDeviceMeidaItem.ExportStatusType == ExportStatusType.Wait)
						{
							result = false;
							return result;
						}
					}
				}
			}
			catch
			{
			}
			result = true;
			return result;
		}

		private void OnSizesReported(ProgressEventArgs args)
		{
			// The handler is copied first, so an unsubscribe between the null check and the call
			// cannot leave a null to invoke.
			DataEventHandler handler = this.UpdateSDStorageBar;
			if (handler != null)
			{
				handler(args);
			}
		}

		private void RaiseBeginAddTaskAnimate()
		{
			if (this.BeginAddTaskAnimateHander != null)
			{
				this.BeginAddTaskAnimateHander(this, null);
			}
		}

		/// <summary>
		/// Takes no quota, unlike AddDroppedFiles. The node is inserted and shown before
		/// StartInitSync runs, so status callbacks from the session always find its node in the
		/// tree.
		/// </summary>
		public void AddSyncTask(List<iTunesPlaylistItem> pendingExports, ItunesLibraryLoader itunesLibrary, bool flag)
		{
			this.RaiseBeginAddTaskAnimate();
			DeviceSyncSession syncSession = new DeviceSyncSession(pendingExports, this.device, itunesLibrary, flag);
			syncSession.AddSyncEnded(new StatusEventHandler(this.OnTransferStatusChanged));
			syncSession.AddSizesReported(new DataEventHandler(this.OnSizesReported));
			TransferItem transferItem = new TransferItem(syncSession);
			transferItem.DeleteItemEventHandle += new EventHandler(this.OnDeleteItem);
			transferItem.StartSync += new EventHandler(this.OnStartTask);
			this.tvTransfers.BeginUpdate();
			this.tvTransfers.Nodes.Insert(0, transferItem);
			base.SafeInvoke(new MethodInvoker(this.NotifyTaskCount));
			this.tvTransfers.EndUpdate();
			this.tvTransfers.Visible = true;
			this.pnlTips.Visible = false;
			syncSession.StartInitSync();
		}

		/// <summary>
		/// Any sender that is not a TransferItem is removed as an export item. Removing the last
		/// node brings the tips panel back. The task count is not re-sent here.
		/// </summary>
		private void OnDeleteItem(object sender, EventArgs e)
		{
			if (sender != null)
			{
				if (sender is TransferItem)
				{
					this.tvTransfers.Nodes.Remove(sender as TransferItem);
				}
				else
				{
					this.tvTransfers.Nodes.Remove(sender as ExportDeviceMeidaItem);
				}
			}
			if (this.tvTransfers.Nodes.Count == 0)
			{
				this.tvTransfers.Visible = false;
				this.pnlTips.Visible = true;
			}
		}

		private void NotifyTaskCount()
		{
			if (this.NotifyUpdateTaskCount != null)
			{
				this.NotifyUpdateTaskCount(this.GetActiveTaskCount());
			}
		}

		/// <summary>
		/// Example: nodes [sync Wait, sync Syncing, export Cancel] give 2.
		/// </summary>
		private int GetActiveTaskCount()
		{
			int num = 0;
			TransferItem transferItem = null;
			ExportDeviceMeidaItem exportDeviceMeidaItem = null;
			for (int i = 0; i < this.tvTransfers.Nodes.Count; i++)
			{
				if (this.tvTransfers.Nodes[i] is TransferItem)
				{
					transferItem = (this.tvTransfers.Nodes[i] as TransferItem);
					if (transferItem.SyncStatus == SyncStatusType.Syncing || transferItem.SyncStatus == SyncStatusType.Wait)
					{
						num++;
					}
				}
				else
				{
					exportDeviceMeidaItem = (this.tvTransfers.Nodes[i] as ExportDeviceMeidaItem);
					if (exportDeviceMeidaItem.ExportStatusType == ExportStatusType.Exporting || exportDeviceMeidaItem.ExportStatusType == ExportStatusType.Wait)
					{
						num++;
					}
				}
			}
			return num;
		}

		public void AddDroppedFiles(string[] files, MediaCategoryType mediaCategory, DevicePlaylist2 playlist, bool flag)
		{
			int num;
			// One unit of the quota is taken before anything is queued; if that fails, the method
			// returns and nothing is added.
			if (!RegistrationManager.TryConsumeQuota("DropFilesToAndroid", 1, out num, this, ZALRELIN.UI.Main.TrialType.PluginAddDeviceFromPc, false))
			{
				return;
			}
			this.RaiseBeginAddTaskAnimate();
			DeviceSyncSession syncSession = new DeviceSyncSession(files, this.device, this.itunesXML, mediaCategory, playlist, flag);
			syncSession.AddSyncEnded(new StatusEventHandler(this.OnTransferStatusChanged));
			syncSession.AddSizesReported(new DataEventHandler(this.OnSizesReported));
			TransferItem transferItem = new TransferItem(syncSession);
			transferItem.DeleteItemEventHandle += new EventHandler(this.OnDeleteItem);
			transferItem.StartSync += new EventHandler(this.OnStartTask);
			this.tvTransfers.BeginUpdate();
			this.tvTransfers.Nodes.Insert(0, transferItem);
			this.tvTransfers.EndUpdate();
			syncSession.StartInitSync();
			this.tvTransfers.Visible = true;
			this.pnlTips.Visible = false;
			base.SafeInvoke(new MethodInvoker(this.NotifyTaskCount));
		}

		private void pnlTips_DragDrop(object sender, DragEventArgs e)
		{
		}

		public void AddExportTask(List<ExportMediaItem> pendingExports, string targetFolder)
		{
			int num;
			// The quota is taken before the null-device check, so a call made with no device still
			// uses a unit. The start animation here is raised last, after the task starts.
			if (!RegistrationManager.TryConsumeQuota("DropFilesToAndroid", 1, out num, this, ZALRELIN.UI.Main.TrialType.ExportDeviceToPc, false))
			{
				return;
			}
			if (this.device == null)
			{
				return;
			}
			ExportToDeviceTask2 exportTask = new ExportToDeviceTask2(this.device, pendingExports, targetFolder);
			exportTask.AddResultReportedHandler(new StatusEventHandler(this.OnTransferStatusChanged));
			ExportDeviceMeidaItem exportDeviceMeidaItem = new ExportDeviceMeidaItem(exportTask);
			exportDeviceMeidaItem.StartExportEvent += new EventHandler(this.OnStartTask);
			exportDeviceMeidaItem.DeleteItemEventHandle += new EventHandler(this.OnDeleteItem);
			this.tvTransfers.BeginUpdate();
			this.tvTransfers.Nodes.Insert(0, exportDeviceMeidaItem);
			this.tvTransfers.EndUpdate();
			exportTask.Start();
			this.tvTransfers.Visible = true;
			this.pnlTips.Visible = false;
			base.SafeInvoke(new MethodInvoker(this.NotifyTaskCount));
			this.RaiseBeginAddTaskAnimate();
		}

		private void OnStartTask(object sender, EventArgs e)
		{
			this.StartNextTask();
		}

		/// <summary>
		/// On iPod and iOS devices without the playlist-upload capability, every drag is refused. A
		/// drag without file data leaves the effect unchanged. A dropped folder is searched one
		/// level deep only, because Directory.GetFiles is called without recursion. Files without
		/// an extension are skipped. Example: a folder holding one file with a matching extension
		/// and one without any extension gives num = 1, so the drop is accepted.
		/// </summary>
		private void pnlTips_DragEnter(object sender, DragEventArgs e)
		{
			if (this.device.c().x() == MobilePlatformID.iPod || this.device.c().x() == MobilePlatformID.iOS)
			{
				if ((((DeviceCapabilities)this.device.q()).cv() & NewTuneGoDeviceCapability.RelatedToPlaylist_UploadPlaylistToDevice) != NewTuneGoDeviceCapability.RelatedToPlaylist_UploadPlaylistToDevice)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
			}
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				if (!this.device.IsReady())
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				string[] array = (string[])e.Data.GetData(DataFormats.FileDrop);
				int num = 0;
				string[] array2 = array;
				for (int i = 0; i < array2.Length; i++)
				{
					string text = array2[i];
					if (Directory.Exists(text))
					{
						string[] files = Directory.GetFiles(text);
						for (int j = 0; j < files.Length; j++)
						{
							string text2 = files[j];
							string text3 = Path.GetExtension(text2).ToUpper();
							if (!string.IsNullOrEmpty(text3) && MediaExtensions.smethod_10(text3, MediaCategoryType.Podcast | MediaCategoryType.Audiobook | MediaCategoryType.HomeVideo | MediaCategoryType.VideoPodcast | MediaCategoryType.Movie | MediaCategoryType.Music | MediaCategoryType.MovieRental))
							{
								num++;
							}
						}
					}
					else
					{
						string text3 = Path.GetExtension(text).ToUpper();
						if (!string.IsNullOrEmpty(text3) && MediaExtensions.smethod_10(text3, MediaCategoryType.Podcast | MediaCategoryType.Audiobook | MediaCategoryType.HomeVideo | MediaCategoryType.VideoPodcast | MediaCategoryType.Movie | MediaCategoryType.Music | MediaCategoryType.MovieRental))
						{
							num++;
						}
					}
				}
				if (num > 0)
				{
					e.Effect = DragDropEffects.All;
					// The highlighted frame stays until one of the DragLeave handlers restores the
					// plain skin.
					this.imgBk.SkinName = "imgDragBk(1)";
					return;
				}
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Runs only when reload is true and the state read through n() is not Loaded. It clears
		/// loadDataFinished and passes OnFirstLoadFinished as the completion callback.
		/// </summary>
		public void RefreshDeviceData(bool reload)
		{
			if (reload && ((DeviceCapabilities)this.device.n()).cu() != ConnectionState.Loaded)
			{
				this.loadDataFinished = false;
				if (((DeviceLibrary)this.device.n()).p() != null)
				{
					((DeviceCapabilities)((DeviceLibrary)this.device.n()).p()).f(null, null);
				}
				((DeviceCapabilities)this.device.n()).f(new TaskCompletedHandler(this.OnFirstLoadFinished), null);
			}
		}

		/// <summary>
		/// If the state read through o() is already Loaded, the chain ends here: loadDataFinished
		/// stays false and the queue is not moved on.
		/// </summary>
		private void OnFirstLoadFinished(object sender, TaskEventArgs3 e)
		{
			if (((DeviceCapabilities)this.device.o()).cu() != ConnectionState.Loaded)
			{
				this.loadDataFinished = false;
				((DeviceCapabilities)this.device.o()).f(new TaskCompletedHandler(this.OnSecondLoadFinished), null);
			}
		}

		/// <summary>
		/// Starting the queue here lets items that were waiting for device data begin.
		/// </summary>
		private void OnSecondLoadFinished(object sender, TaskEventArgs3 e)
		{
			this.loadDataFinished = true;
			this.StartNextTask();
		}

		private void SyncDragFileToDevicePage_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The vertical scrollbar appears only while the pointer is over the list.
		/// </summary>
		private void tvTransfers_MouseEnter(object sender, EventArgs e)
		{
			this.tvTransfers.ScrollBars = GScrollBars.Vertical;
		}

		private void tvTransfers_MouseLeave(object sender, EventArgs e)
		{
			this.tvTransfers.ScrollBars = GScrollBars.None;
		}

		private void pnlTips_DragLeave(object sender, EventArgs e)
		{
			this.imgBk.SkinName = "imgDragBk";
		}

		private void tvTransfers_DragLeave(object sender, EventArgs e)
		{
			this.imgBk.SkinName = "imgDragBk";
		}

		private void btnHide_Click(object sender, EventArgs e)
		{
			if (this.HideTasksViewHandle != null)
			{
				this.HideTasksViewHandle(null, null);
			}
		}

		private void OnTreeMouseDown(object sender, MouseEventArgs e)
		{
			if (this.tvTransfers.SelectedNode != null)
			{
				if (!this.tvTransfers.SelectedNode.ClientRectangle.Contains(new Point(e.X, e.Y)))
				{
					if (this.HideTasksViewHandle != null)
					{
						this.HideTasksViewHandle(null, null);
					}
				}
			}
		}

		/// <summary>
		/// Keeps the image centred in the panel. With the designer sizes, a 295x419 panel and a
		/// 132x123 image give ((295-132)/2, (419-123)/2) = (81, 148), the same as its designer
		/// location.
		/// </summary>
		private void pnlTips_SizeChanged(object sender, EventArgs e)
		{
			this.imgMusic.Location = new Point((this.pnlTips.Width - this.imgMusic.Width) / 2, (this.pnlTips.Height - this.imgMusic.Height) / 2);
		}
	}
}
