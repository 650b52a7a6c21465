using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NewTunesGo.DeviceManagerUI;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.UI.MessageBoxes;
using WUL.Animation;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.SyncToDevice
{
	[ToolboxItem(true)]
	public partial class SyncToDevicePage : GUserControl
	{
		private IContainer components;

		private GPanel pnlMiddle;

		private GButton btnSync;

		private GButton btnDrag;

		private GPageControl SyncPages;

		private GPanel pnlBotton;

		public StorageBarControl SDStorageBar;

		private GPanel pnlDeviceStorage;

		private GLabel labStorages;

		private DevicePlaylistPage devicePlaylistPage1;

		private DeviceMediasPage deviceMediasPage1;

		private ContextMenuStrip importMenu;

		private ToolStripMenuItem miAddFile;

		private ToolStripMenuItem miAddiTunesMdia;

		private ContextMenuStrip exportMenu;

		private ToolStripMenuItem miExportiTunes;

		private ToolStripMenuItem miExportPC;

		private TaskStatusControl taskStatusControl1;

		private GLabel labCanUsedSize;

		private GImage gImage1;

		private GImage imgSpiteLine;

		private GPanel pnlTaskAnimate;

		private Device3 device;

		private SynciTunesToDevicePage synciTunesToDevicePage;

		private SyncDragFileToDevicePage syncDragFileToDevicePage;

		public static bool IsSyncBusy;

		public static bool IsExportBusy;

		private long otherSize;

		private long musicSize;

		private long MoviceSize;

		private long usedSize;

		private long totalSize;

		private GUserControl curControl;

		private LoadingControl mask;

		private DeleteAnimateMaskControl deleteAnimateMask;

		private int syncitunesFlag;

		private int flag;

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			pnlMiddle = new GPanel();
			btnSync = new GButton();
			btnDrag = new GButton();
			gImage1 = new GImage();
			imgSpiteLine = new GImage();
			SyncPages = new GPageControl();
			pnlBotton = new GPanel();
			SDStorageBar = new StorageBarControl();
			taskStatusControl1 = new TaskStatusControl();
			labCanUsedSize = new GLabel();
			pnlDeviceStorage = new GPanel();
			labStorages = new GLabel();
			importMenu = new ContextMenuStrip(components);
			miAddiTunesMdia = new ToolStripMenuItem();
			miAddFile = new ToolStripMenuItem();
			exportMenu = new ContextMenuStrip(components);
			miExportiTunes = new ToolStripMenuItem();
			miExportPC = new ToolStripMenuItem();
			pnlTaskAnimate = new GPanel();
			devicePlaylistPage1 = new DevicePlaylistPage();
			deviceMediasPage1 = new DeviceMediasPage();
			pnlMiddle.SuspendLayout();
			((ISupportInitialize) gImage1).BeginInit();
			((ISupportInitialize) imgSpiteLine).BeginInit();
			((ISupportInitialize) SyncPages).BeginInit();
			pnlBotton.SuspendLayout();
			pnlDeviceStorage.SuspendLayout();
			importMenu.SuspendLayout();
			exportMenu.SuspendLayout();
			SuspendLayout();
			pnlMiddle.BackColor = Color.White;
			pnlMiddle.Dock = DockStyle.Top;
			pnlMiddle.GControls.Add(btnSync);
			pnlMiddle.GControls.Add(btnDrag);
			pnlMiddle.GControls.Add(gImage1);
			pnlMiddle.GControls.Add(imgSpiteLine);
			pnlMiddle.Location = new Point(0, 0);
			pnlMiddle.Name = "pnlMiddle";
			pnlMiddle.Size = new Size(642, 44);
			pnlMiddle.TabIndex = 3;
			btnSync.BackgroundSkin = "btnHomeFrame";
			btnSync.Font = new Font("Segoe UI", 13f, FontStyle.Bold, GraphicsUnit.Pixel);
			btnSync.GlyphSkin = "btnImportGraphic";
			btnSync.Location = new Point(0, 0);
			btnSync.Name = "btnSync";
			btnSync.Size = new Size(165, 44);
			btnSync.Text = "Sync ";
			btnSync.UseSysBackground = false;
			btnSync.MouseDown += btnSync_MouseDown;
			btnDrag.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			btnDrag.BackgroundSkin = "btnHomeFrame";
			btnDrag.Enabled = false;
			btnDrag.Font = new Font("Segoe UI", 13f, FontStyle.Bold, GraphicsUnit.Pixel);
			btnDrag.GlyphSkin = "btnexportGraphic_v80";
			btnDrag.Location = new Point(167, 0);
            ((GControl) btnDrag).Name = "btnDrag";
			btnDrag.Opacity = 0.5;
			btnDrag.Size = new Size(475, 44);
			btnDrag.TabIndex = 1;
			btnDrag.TabStop = false;
			btnDrag.Text = "Drag&&Drop ";
			btnDrag.UseSysBackground = false;
			btnDrag.MouseDown += btnDrag_MouseDown;
			gImage1.Location = new Point(165, 0);
			gImage1.Name = "gImage1";
			gImage1.Size = new Size(2, 44);
			gImage1.SkinName = "ImageVline";
			imgSpiteLine.Dock = DockStyle.Bottom;
			imgSpiteLine.Location = new Point(0, 42);
			imgSpiteLine.Name = "imgSpiteLine";
			imgSpiteLine.Size = new Size(642, 2);
			imgSpiteLine.SkinName = "imgSpliteLine";
			imgSpiteLine.TabIndex = 20;
			SyncPages.AllowDrop = true;
			SyncPages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			SyncPages.BackColor = Color.White;
			SyncPages.Location = new Point(1, 470);
			SyncPages.Name = "SyncPages";
			SyncPages.Size = new Size(642, 465);
			SyncPages.TabStop = false;
			SyncPages.Visible = false;
			pnlBotton.BackgroundSkin = "pnlBotton";
			pnlBotton.Dock = DockStyle.Bottom;
			pnlBotton.GControls.Add(SDStorageBar);
			pnlBotton.GControls.Add(taskStatusControl1);
			pnlBotton.GControls.Add(labCanUsedSize);
			pnlBotton.Location = new Point(0, 468);
			pnlBotton.Name = "pnlBotton";
			pnlBotton.Size = new Size(642, 35);
			pnlBotton.TabIndex = 4;
			SDStorageBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			SDStorageBar.Location = new Point(13, 11);
			SDStorageBar.SetMinimumTotalWeight(100.0);
			SDStorageBar.Name = "SDStorageBar";
			SDStorageBar.SetFillWhole(true);
			SDStorageBar.Size = new Size(249, 16);
			SDStorageBar.SetSkinName("StoragerProBar");
			SDStorageBar.TabIndex = 32;
			SDStorageBar.TabStop = false;
			SDStorageBar.AddHotChangedHandler(OnStorageSegmentHot);
			SDStorageBar.MouseLeave += SDStorageBar_MouseLeave;
			taskStatusControl1.Location = new Point(270, 4);
            ((GControl) taskStatusControl1).Name = "taskStatusControl1";
			taskStatusControl1.Size = new Size(37, 27);
			taskStatusControl1.TabStop = true;
			taskStatusControl1.TaskCount = 0;
			labCanUsedSize.AutoSize = true;
			labCanUsedSize.Font = new Font("Segoe UI", 10f, FontStyle.Bold, GraphicsUnit.Pixel);
			labCanUsedSize.ForeColor = Color.FromArgb(140, 140, 140);
			labCanUsedSize.Location = new Point(212, 13);
            ((GControl) labCanUsedSize).Name = "labCanUsedSize";
			labCanUsedSize.Size = new Size(47, 12);
			labCanUsedSize.Text = "              ";
			pnlDeviceStorage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			pnlDeviceStorage.BackgroundSkin = "pnlstorages";
			pnlDeviceStorage.GControls.Add(labStorages);
			pnlDeviceStorage.Location = new Point(6, 413);
			pnlDeviceStorage.Name = "pnlDeviceStorage";
			pnlDeviceStorage.Size = new Size(92, 61);
			pnlDeviceStorage.Visible = false;
			labStorages.Font = new Font("Segoe UI", 10f, FontStyle.Bold, GraphicsUnit.Pixel);
			labStorages.ForeColor = Color.FromArgb(140, 140, 140);
			labStorages.Location = new Point(5, 5);
			labStorages.Name = "labStorages";
			labStorages.Size = new Size(82, 44);
			labStorages.Text = "Music:200MB";
			labStorages.TextAlign = ContentAlignment.MiddleCenter;
			importMenu.Items.AddRange(new ToolStripItem[2]
			{
				miAddiTunesMdia,
				miAddFile
			});
			importMenu.MinimumSize = new Size(165, 0);
			importMenu.Name = "playlistMenu";
			importMenu.ShowImageMargin = false;
			importMenu.Size = new Size(165, 48);
			miAddiTunesMdia.Font = new Font("Segoe UI", 13f, FontStyle.Regular, GraphicsUnit.Pixel);
			miAddiTunesMdia.ForeColor = Color.FromArgb(81, 81, 81);
			miAddiTunesMdia.Name = "miAddiTunesMdia";
			miAddiTunesMdia.Size = new Size(163, 22);
			miAddiTunesMdia.Text = "Import from iTunes";
			miAddiTunesMdia.Click += miAddiTunesMdia_Click;
			miAddFile.Font = new Font("Segoe UI", 13f, FontStyle.Regular, GraphicsUnit.Pixel);
			miAddFile.ForeColor = Color.FromArgb(81, 81, 81);
			miAddFile.Name = "miAddFile";
			miAddFile.Size = new Size(163, 22);
			miAddFile.Text = "Import from PC";
			miAddFile.Click += miAddFile_Click;
			exportMenu.Items.AddRange(new ToolStripItem[2]
			{
				miExportiTunes,
				miExportPC
			});
			exportMenu.MinimumSize = new Size(155, 0);
			exportMenu.Name = "contextMenuStrip1";
			exportMenu.ShowImageMargin = false;
			exportMenu.Size = new Size(155, 48);
			miExportiTunes.Font = new Font("Segoe UI", 13f, FontStyle.Regular, GraphicsUnit.Pixel);
			miExportiTunes.ForeColor = Color.FromArgb(81, 81, 81);
			miExportiTunes.Name = "miExportiTunes";
			miExportiTunes.Size = new Size(146, 22);
			miExportiTunes.Text = "Export to iTunes";
			miExportiTunes.Click += miExportiTunes_Click;
			miExportPC.Font = new Font("Segoe UI", 13f, FontStyle.Regular, GraphicsUnit.Pixel);
			miExportPC.ForeColor = Color.FromArgb(81, 81, 81);
			miExportPC.Name = "miExportPC";
			miExportPC.Size = new Size(146, 22);
			miExportPC.Text = "Export to PC";
			miExportPC.Click += miExportPC_Click;
			pnlTaskAnimate.BackgroundSkin = "pnlTaskAnimate";
			pnlTaskAnimate.Location = new Point(77, 183);
			pnlTaskAnimate.Name = "pnlTaskAnimate";
			pnlTaskAnimate.Size = new Size(103, 102);
			pnlTaskAnimate.Visible = false;
			devicePlaylistPage1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			devicePlaylistPage1.Device = null;
			devicePlaylistPage1.LoadDataPercentage = 0;
			devicePlaylistPage1.Location = new Point(0, 44);
			devicePlaylistPage1.Margin = new Padding(0);
            ((GControl) devicePlaylistPage1).Name = "devicePlaylistPage1";
			devicePlaylistPage1.Size = new Size(318, 424);
			devicePlaylistPage1.TabIndex = 5;
			devicePlaylistPage1.TabStop = true;
			deviceMediasPage1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			deviceMediasPage1.Device = null;
			deviceMediasPage1.Location = new Point(320, 44);
            ((GControl) deviceMediasPage1).Name = "deviceMediasPage1";
			deviceMediasPage1.Size = new Size(318, 424);
			deviceMediasPage1.TabStop = true;
			AllowDrop = true;
			AutoScaleDimensions = new SizeF(96f, 96f);
			AutoScaleMode = AutoScaleMode.Dpi;
			GControls.Add(SyncPages);
			GControls.Add(pnlMiddle);
			GControls.Add(devicePlaylistPage1);
			GControls.Add(deviceMediasPage1);
			GControls.Add(pnlBotton);
			GControls.Add(pnlDeviceStorage);
			GControls.Add(pnlTaskAnimate);
            base.Name = "SyncToDevicePage";
			base.Size = new Size(642, 503);
			pnlMiddle.ResumeLayout(false);
			((ISupportInitialize) gImage1).EndInit();
			((ISupportInitialize) imgSpiteLine).EndInit();
			((ISupportInitialize) SyncPages).EndInit();
			pnlBotton.ResumeLayout(false);
			pnlBotton.PerformLayout();
			pnlDeviceStorage.ResumeLayout(false);
			importMenu.ResumeLayout(false);
			exportMenu.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}

		public SyncToDevicePage(Device3 sourceDevice)
		{
			InitializeComponent();
			Width = devicePlaylistPage1.Width;
			// Hidden, the panel that slides over the lists does not follow the page's width.
			SyncPages.Width = Width;
			device = sourceDevice;
			if (sourceDevice.a().c() == DeviceConnectionStatus.Connected)
			{
				SafeInvoke(new MethodInvoker(UpdateStorageBar));
			}
			else
			{
				((DeviceConnectionSource) device.a()).cz(OnConnectionStatusChanged);
				((DeviceConnectionSource) device.a()).cy(OnConnectionStatusChanged);
			}
			devicePlaylistPage1.OnShowPlaylistMedias += OnShowPlaylistMedias;
			devicePlaylistPage1.OnDragDropNotify += OnPlaylistDragDrop;
			devicePlaylistPage1.LoadDeviceDataFinishedNotify += OnLoadDeviceDataFinished;
			devicePlaylistPage1.lvDeviceList_SelectItem += OnDeviceListSelectItem;
			devicePlaylistPage1.DragdropCallBackHandler += ExportSelectedTo;
			devicePlaylistPage1.miExportPC_Click += miExportPC_Click;
			devicePlaylistPage1.miExportToiTunes_Click += miExportiTunes_Click;
			devicePlaylistPage1.BeginLoadData += OnBeginLoadData;
			devicePlaylistPage1.EndLoadData += OnEndLoadData;
			devicePlaylistPage1.UpdateLoadProgress += OnLoadProgress;
			devicePlaylistPage1.NotifyUpdateExportButtonStateHandler += OnExportButtonStateChanged;
			devicePlaylistPage1.Device = sourceDevice;
			deviceMediasPage1.btnBackClick += OnMediasBackClick;
			deviceMediasPage1.NoticeUpdateSelectMediaCount += OnSelectMediaCountChanged;
			deviceMediasPage1.lvDeviceMediasDragDrop += OnMediasDragDrop;
			deviceMediasPage1.DragdropCallBackHandler += ExportSelectedTo;
			deviceMediasPage1.miExportPC_Click += miExportPC_Click;
			deviceMediasPage1.miExportToiTunes_Click += miExportiTunes_Click;
			deviceMediasPage1.RefreshPlaylistMedias += OnRefreshPlaylistMedias;
			deviceMediasPage1.DeleteOperateStartNotifyHandle += OnDeleteOperateStart;
			deviceMediasPage1.DeleteOperateEndNotifyHandle += OnDeleteOperateEnd;
			deviceMediasPage1.NotifyUpdateExportButtonStateHandler += OnExportButtonStateChanged;
			taskStatusControl1.TaskStatusControlClick += ToggleTasksView;
			curControl = devicePlaylistPage1;
			DpiScaler.ScaleMenu(importMenu);
			DpiScaler.ScaleMenu(exportMenu);
		}

		private void OnExportButtonStateChanged(object sender, EventArgs e)
		{
			int count = 0;
			count = devicePlaylistPage1.SelectItemsCount;
			if (count == 0)
			{
				count = deviceMediasPage1.SelectItemsCount;
			}
			if (count > 0)
			{
				btnDrag.Enabled = true;
				btnDrag.Opacity = 1.0;
			}
			else
			{
				btnDrag.Enabled = false;
				btnDrag.Opacity = 0.5;
			}
		}

		private void OnDeleteOperateEnd(object sender, EventArgs e)
		{
			ShowDeleteMask(false);
		}

		private void OnDeleteOperateStart(object sender, EventArgs e)
		{
			ShowDeleteMask(true);
		}

		private void OnLoadProgress(int percentage)
		{
			if (mask != null)
			{
				mask.ProgressPercentage = percentage;
			}
		}

		private void OnEndLoadData(object sender, EventArgs e)
		{
			ShowLoadingMask(false);
		}

		private void OnBeginLoadData(object sender, EventArgs e)
		{
			if (mask != null)
			{
				mask.ProgressPercentage = 0;
				mask.Device = device;
			}
			ShowLoadingMask(true);
		}

		private void OnRefreshPlaylistMedias(DevicePlaylist2 playlist, ConnectionMode mode)
		{
			devicePlaylistPage1.OnPlaylistMediasChanged(playlist, mode);
			LoadMediaSizes(true);
			// The device's page in the Device Manager, kept apart from this one, reads it again too.
			NewNavigate.TopNavigateControl.Instance?.RefreshDevicePage(device);
		}

		private void ShowLoadingMask(bool show)
		{
			if (base.IsDisposed)
			{
				return;
			}
			if (show)
			{
				if (mask == null)
				{
					mask = new LoadingControl(device);
					mask.Parent = this;
					mask.SetBounds(0, 0, Width, Height);
				}
				mask.method_0(10);
				mask.Show();
			}
			else if (mask != null)
			{
				mask.method_2();
				mask.Hide();
			}
		}

		private void ShowDeleteMask(bool show)
		{
			if (base.IsDisposed)
			{
				return;
			}
			if (show)
			{
				if (deleteAnimateMask == null)
				{
					deleteAnimateMask = new DeleteAnimateMaskControl();
					deleteAnimateMask.Parent = TunesGoForm.Instance;
				}
				deleteAnimateMask.SetBounds(0, 0, TunesGoForm.Instance.Width, TunesGoForm.Instance.Height);
				deleteAnimateMask.method_1();
				deleteAnimateMask.Show();
			}
			else if (deleteAnimateMask != null)
			{
				deleteAnimateMask.Hide();
			}
		}

		private void OnDeviceListSelectItem(object sender, GCustomListSelectItemEventArgs e)
		{
		}

		private void OnLoadDeviceDataFinished(object sender, EventArgs e)
		{
			deviceMediasPage1.Device = device;
			deviceMediasPage1.RefreshMedias(devicePlaylistPage1.AllMedias);
		}

		private void ChangeDevice(Device3 newDevice)
		{
			ResetLayout();
			device = newDevice;
			if (device != null)
			{
				if (newDevice.a().c() == DeviceConnectionStatus.Connected)
				{
					SafeInvoke(new MethodInvoker(UpdateStorageBar));
				}
				else
				{
					((DeviceConnectionSource) device.a()).cz(OnConnectionStatusChanged);
					((DeviceConnectionSource) device.a()).cy(OnConnectionStatusChanged);
				}
			}
			if (synciTunesToDevicePage != null)
			{
				synciTunesToDevicePage.Device = newDevice;
			}
			if (syncDragFileToDevicePage != null)
			{
				syncDragFileToDevicePage.Device = newDevice;
			}
			devicePlaylistPage1.Device = newDevice;
		}

		private void OnConnectionStatusChanged(object sender, DeviceStatusEventArgs e)
		{
			if (e.a() == DeviceConnectionStatus.Connected)
			{
				SafeInvoke(new MethodInvoker(LoadStorageForced));
			}
		}

		private void LoadStorageForced()
		{
			LoadStorageInfo(true);
		}

		private void LoadStorageInfo(bool force)
		{
			DeviceStorageInfo storage = device.i();
			if (storage != null)
			{
				storage.e(OnStorageInfoChanged);
				if (!force && ((DeviceCapabilities) storage).cu() == ConnectionState.Loaded)
				{
					UpdateTotalSize();
				}
				else
				{
					((DeviceCapabilities) storage).f(OnStorageInfoLoaded, (object) null);
				}
			}
		}

		private void OnStorageInfoChanged(object sender, EventArgs e)
		{
			((DeviceCapabilities) device.i()).f(OnStorageInfoLoaded, (object) null);
		}

		private void OnStorageInfoLoaded(object sender, TaskEventArgs3 e)
		{
			if (e.e() == SyncResult.Success)
			{
				SafeInvoke(new MethodInvoker(UpdateTotalSize));
			}
		}

		private void UpdateTotalSize()
		{
			DeviceStorageInfo storage = device.i();
			SDStorageBar.GetSegments().Clear();
			totalSize = storage.al().a();
			if (storage.am().f() == StorageKind.External)
			{
				totalSize += storage.am().a();
			}
			SDStorageBar.SetMinimumTotalWeight(totalSize);
			LoadMediaSizes(true);
		}

		private void LoadMediaSizes(bool refresh)
		{
			if (device == null)
			{
				return;
			}
			DeviceSyncQueue queue = device.g();
			if (queue != null)
			{
			    ((DeviceCapabilities) queue).f(OnMediaSizesLoaded, (object) null);
            }
        }

        private void OnMediaSizesLoaded(object sender, TaskEventArgs3 e)
		{
			if (!DeviceManager.b() && e.e() == SyncResult.Success)
			{
				SafeInvoke(new MethodInvoker(UpdateStorageBar));
			}
		}

		public void UpdateStorageBar()
		{
			DeviceStorageInfo storage = device.i();
			SDStorageBar.GetSegments().Clear();
			totalSize = storage.al().a();
			usedSize = storage.al().c();
			if (storage.am().f() == StorageKind.External)
			{
				totalSize += storage.am().a();
				usedSize += storage.am().c();
			}
			SDStorageBar.SetMinimumTotalWeight(totalSize);
			if (SDStorageBar.GetTotalWeight() > 0.0)
			{
				otherSize = usedSize - device.g().m().c() - device.g().j().c();
				MoviceSize = device.g().m().c();
				musicSize = device.g().j().c();
				long value = totalSize - usedSize;
				if (value < 0)
				{
					value = 0L;
				}
				SDStorageBar.GetSegments().Add(ML.GetText("INF_Audio", "Musics"), musicSize);
				SDStorageBar.GetSegments().Add(ML.GetText("INF_Video", "Movies"), MoviceSize);
				SDStorageBar.GetSegments().Add(ML.GetText("INF_Other", "Others"), otherSize);
				SDStorageBar.GetSegments().Add(ML.GetText("INF_CanUse", "Free"), value);
				labCanUsedSize.Text = string.Format("{0}", DpiScaler.FormatSize(totalSize));
			}
			else
			{
				labCanUsedSize.Text = string.Format("{0}", DpiScaler.FormatSize(totalSize));
			}
		}

		private void OnStorageBarUpdate(ProgressEventArgs progress)
		{
			SafeInvoke(new MethodInvoker(() =>
			{
			    if (SDStorageBar.GetTotalWeight() <= 0.0)
			    {
			        return;
			    }
			    SDStorageBar.GetSegments().Clear();
			    MoviceSize += progress.GetOffset();
			    musicSize += progress.GetTotalBytes();
			    otherSize += progress.GetTransferred();
			    usedSize += progress.GetOffset() + progress.GetTotalBytes() + progress.GetTransferred();
			    var num4 = totalSize - usedSize;
			    if (num4 < 0L)
			    {
			        num4 = 0L;
			    }
			    SDStorageBar.GetSegments().Add(ML.GetText("INF_Audio", "Musics"), musicSize);
			    SDStorageBar.GetSegments().Add(ML.GetText("INF_Video", "Movies"), MoviceSize);
			    SDStorageBar.GetSegments().Add(ML.GetText("INF_Other", "Others"), otherSize);
			    SDStorageBar.GetSegments().Add(ML.GetText("INF_CanUse", "Free"), num4);
			    labCanUsedSize.Text = string.Format(ML.GetText("INF_CanUsdedStorages", "{0}"), DpiScaler.FormatSize(totalSize));
			}));
		}

		private void OnReloadStorage(object sender, EventArgs e)
		{
			LoadStorageInfo(true);
		}

		private void IgnoreEvent(object sender, EventArgs e)
		{
		}

		private void ResetLayout()
		{
			devicePlaylistPage1.Location = new Point(DpiScaler.Scale(1), DpiScaler.Scale(44));
			deviceMediasPage1.Location = new Point(DpiScaler.Scale(320), DpiScaler.Scale(44));
			SyncPages.Location = pnlBotton.Location;
			SyncPages.Width = deviceMediasPage1.Width;
			SDStorageBar.GetSegments().Clear();
			base.Text = string.Empty;
			MoviceSize = 0L;
			musicSize = 0L;
			otherSize = 0L;
			usedSize = 0L;
		}

		private void EnsureSyncPages()
		{
			if (synciTunesToDevicePage == null)
			{
				synciTunesToDevicePage = new SynciTunesToDevicePage(device);
				synciTunesToDevicePage.InitFinishedNoticeEvent += OnItunesInitFinished;
				synciTunesToDevicePage.OnButtonBackClick += OnSyncItunesBack;
				synciTunesToDevicePage.TabStop = true;
				SyncPages.Pages.Add((GControl) synciTunesToDevicePage);
				SyncPages.ActivePage = (GControl) synciTunesToDevicePage;
			}
			if (syncDragFileToDevicePage == null)
			{
				syncDragFileToDevicePage = new SyncDragFileToDevicePage(device);
				syncDragFileToDevicePage.Device = device;
				syncDragFileToDevicePage.UpdateSDStorageBar += OnStorageBarUpdate;
				syncDragFileToDevicePage.RefreshPlaylistMedias += OnRefreshPlaylistMedias;
				syncDragFileToDevicePage.NotifyUpdateTaskCount += OnTaskCountChanged;
				syncDragFileToDevicePage.HideTasksViewHandle += OnHideTasksView;
				syncDragFileToDevicePage.BeginAddTaskAnimateHander += OnBeginAddTaskAnimate;
				syncDragFileToDevicePage.TabStop = true;
				SyncPages.Pages.Add((GControl) syncDragFileToDevicePage);
			}
		}

		private void OnBeginAddTaskAnimate(object sender, EventArgs e)
		{
			pnlTaskAnimate.Location = new Point((devicePlaylistPage1.Width - DpiScaler.Scale(102)) / 2, devicePlaylistPage1.Top + (devicePlaylistPage1.Height - DpiScaler.Scale(102)) / 2);
			pnlTaskAnimate.Size = new Size(DpiScaler.Scale(102), DpiScaler.Scale(102));
			pnlTaskAnimate.Opacity = 1.0;
			pnlTaskAnimate.Visible = true;
			pnlTaskAnimate.BringToFront();
			PlayAddTaskAnimation();
		}

		private void OnHideTasksView(object sender, EventArgs e)
		{
			ToggleTasksView(sender, e);
		}

		private void OnTaskCountChanged(int count)
		{
			taskStatusControl1.TaskCount = count;
		}

		private void OnSyncItunesBack(object sender, EventArgs e)
		{
			HideItunesPage();
		}

		private void OnItunesInitFinished(List<iTunesPlaylistItem> playlists, ItunesLibraryLoader loader)
		{
			HideItunesPage();
			syncDragFileToDevicePage.AddSyncTask(playlists, loader, false);
		}

		private void OnPlaylistDragDrop(string[] files, MediaCategoryType mediaCategory, DevicePlaylist2 playlist)
		{
			syncDragFileToDevicePage.AddDroppedFiles(files, mediaCategory, playlist, true);
		}

		private void OnMediasDragDrop(object sender, DragEventArgs e)
		{
			((Form) TunesGoForm.Instance).Activate();
			string[] files = (string[]) e.Data.GetData(DataFormats.FileDrop);
			if (device == null)
			{
				return;
			}
			if (files != null && files.Length > 0)
			{
				syncDragFileToDevicePage.AddDroppedFiles(files, deviceMediasPage1.MediaCategoryType, deviceMediasPage1.CurPlaylist, true);
			}
		}

		public void ShowSyncPages()
		{
			EnsureSyncPages();
		}

		private void OnShowPlaylistMedias(MediaTaskInfo taskInfo)
		{
			SlideToMediasPage();
			deviceMediasPage1.Device = device;
			deviceMediasPage1.ShowPlaylistMedias(taskInfo, devicePlaylistPage1.AllMedias);
		}

		private void OnMediasBackClick(object sender, EventArgs e)
		{
			SlideToPlaylistPage();
			devicePlaylistPage1.method_35();
		}

		private void OnSelectMediaCountChanged(object sender, EventArgs e)
		{
			devicePlaylistPage1.method_35();
		}

		public Device3 Device
		{
			get
			{
				return device;
			}
			set
			{
				if (device != value)
				{
					ChangeDevice(value);
				}
			}
		}

		public bool AllSyncTaskFinished
		{
			get
			{
				bool result = true;
				if (syncDragFileToDevicePage != null)
				{
					result = syncDragFileToDevicePage.IsIdle();
				}
				return result;
			}
		}

		private void OnExportToItunes(object sender, EventArgs e)
		{
			miExportiTunes_Click(sender, e);
		}

		private void OnStorageSegmentHot(object sender, StorageBarControl.Segment segment)
		{
			if (segment != null)
			{
				Trace.WriteLine(string.Format("{0},{1},{2},{3}", segment.GetLabel(), segment.bounds.Left, segment.bounds.Width, pnlDeviceStorage.Width));
				pnlDeviceStorage.BackgroundSkin = "pnlstorages";
				var num = segment.bounds.Left + (segment.bounds.Width - DpiScaler.Scale(40)) / 2;
				num = SDStorageBar.Left + num;
				if (num < 0)
				{
					pnlDeviceStorage.BackgroundSkin = "pnlstorages(1)";
					num = segment.bounds.Left + segment.bounds.Width / 2;
				}
				else if (num + pnlDeviceStorage.Width > SDStorageBar.Right)
				{
					pnlDeviceStorage.BackgroundSkin = "pnlstorages(2)";
					num = segment.bounds.Right - pnlDeviceStorage.Width - segment.bounds.Width / 2;
				}
				labStorages.Text = segment.GetLabel() + "\r\n" + DpiScaler.FormatSize((long) segment.GetWeight());
				if (num < SDStorageBar.Left)
				{
					num = SDStorageBar.Left;
				}
				pnlDeviceStorage.Left = num;
				if (!pnlDeviceStorage.Visible)
				{
					pnlDeviceStorage.Visible = true;
				}
			}
		}

		private void SDStorageBar_MouseLeave(object sender, EventArgs e)
		{
			pnlDeviceStorage.Visible = false;
		}

		public void RefreshPlaylists()
		{
			devicePlaylistPage1.method_33(true);
		}

		private string GetOpenFilter(MediaCategoryType mediaCategory)
		{
			string text = string.Empty;
			switch (mediaCategory)
			{
			case MediaCategoryType.Ringtone:
			case MediaCategoryType.Podcast:
				text = string.Format(MediaConstants.AudioOpenFilter, ML.GetText(MediaConstants.MusicFilesKey, MediaConstants.MusicFilesLabel));
				break;
			default:
				text = string.Format(MediaConstants.AllMediaOpenFilter, ML.GetText(MediaConstants.AllMusicAndVideosKey, MediaConstants.AllMusicAndVideosLabel));
				break;
			case MediaCategoryType.Movie:
			case MediaCategoryType.MusicVideo:
			case MediaCategoryType.TVShow:
			case MediaCategoryType.Video:
				text = string.Format(MediaConstants.VideoOpenFilter, ML.GetText(MediaConstants.VideoFilesKey, MediaConstants.VideoFilesLabel));
				break;
			}
			return text;
		}

		private MediaCategoryType GetCurrentCategory(out DevicePlaylist2 playlist)
		{
			MediaCategoryType result = MediaCategoryType.Music;
			playlist = null;
			if (curControl is DevicePlaylistPage)
			{
				if (devicePlaylistPage1.SelectItemsCount == 1 && devicePlaylistPage1.SelectedItem != null)
				{
					result = devicePlaylistPage1.SelectedItem.MediaCategoryType;
					playlist = devicePlaylistPage1.SelectedItem.Playlist;
				}
			}
			else
			{
				result = deviceMediasPage1.MediaCategoryType;
				playlist = deviceMediasPage1.CurPlaylist;
			}
			return result;
		}

		private void OnImportMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			if (!importMenu.Visible)
			{
				importMenu.AllowTransparency = true;
				Point point = PointToScreen(new Point(btnSync.Left, btnSync.Top + btnSync.Height));
				importMenu.Show(point, ToolStripDropDownDirection.BelowRight);
			}
			else
			{
				importMenu.Close(ToolStripDropDownCloseReason.AppClicked);
			}
		}

		private void miAddiTunesMdia_Click(object sender, EventArgs e)
		{
			DataCollectLogger.LogEmptyEvent("ImportFromiTunes");
			if (syncitunesFlag == 0)
			{
				syncitunesFlag = 1;
				EnsureSyncPages();
				SyncPages.Visible = false;
				SyncPages.Height = deviceMediasPage1.Height;
				SyncPages.ActivePage = (GControl) synciTunesToDevicePage;
				SyncPages.Top -= SyncPages.Height;
				SyncPages.Visible = false;
				SyncPages.BringToFront();
				pnlMiddle.BringToFront();
				ShowItunesPage();
			}
			else
			{
				syncitunesFlag = 0;
				HideItunesPage();
			}
		}

		private void CloseItunesPage()
		{
			if (syncitunesFlag == 1)
			{
				syncitunesFlag = 0;
				HideItunesPage();
			}
		}

		private void ToggleTasksView(object sender, EventArgs e)
		{
			if (flag == 1)
			{
				flag = 0;
				HideTasksView();
			}
			else
			{
				flag = 1;
				SyncPages.ActivePage = (GControl) syncDragFileToDevicePage;
				SyncPages.Height = devicePlaylistPage1.Height + pnlMiddle.Height;
				SyncPages.BringToFront();
				pnlBotton.BringToFront();
				ShowTasksView();
			}
			syncitunesFlag = 0;
		}

		private void ShowTasksView()
		{
			DataCollectLogger.LogEmptyEvent("Task_Center");
			PointFAnimation pointFAnimation = new PointFAnimation();
			pointFAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(300.0));
			((Timeline) pointFAnimation).FrameRate = 20.0;
			PointF point = pnlBotton.Location;
			pointFAnimation.FromValue = pnlBotton.Location;
			point.Y = 0f;
			pointFAnimation.ToValue = point;
			PointFProperSetter pointFProperSetter = new PointFProperSetter(SyncPages, SetSyncPagesLocation);
			pointFAnimation.PropertySetter = pointFProperSetter;
			Storyboard storyboard = new Storyboard();
			storyboard.AddChild(pointFAnimation);
			((Timeline) storyboard).Completed += OnTasksViewShown;
			storyboard.Begin();
		}

		private void OnTasksViewShown(object sender, EventArgs e)
		{
			pnlDeviceStorage.BringToFront();
		}

		private void HideTasksView()
		{
			PointFAnimation pointFAnimation = new PointFAnimation();
			pointFAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(300.0));
			((Timeline) pointFAnimation).FrameRate = 200.0;
			pointFAnimation.FromValue = SyncPages.Location;
			pointFAnimation.ToValue = pnlBotton.Location;
			PointFProperSetter pointFProperSetter = new PointFProperSetter(SyncPages, MoveTasksViewDown);
			pointFAnimation.PropertySetter = pointFProperSetter;
			Storyboard storyboard = new Storyboard();
			storyboard.AddChild(pointFAnimation);
			((Timeline) storyboard).Completed += OnTasksViewHidden;
			storyboard.Begin();
		}

		private void OnTasksViewHidden(object sender, EventArgs e)
		{
			SyncPages.Visible = false;
			pnlDeviceStorage.BringToFront();
		}

		private void SlideToMediasPage()
		{
			PointFAnimation pointFAnimation = new PointFAnimation();
			pointFAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(300.0));
			((Timeline) pointFAnimation).FrameRate = 20.0;
			PointF point = devicePlaylistPage1.Location;
			pointFAnimation.FromValue = point;
			point.X -= Width;
			pointFAnimation.ToValue = point;
			PointFProperSetter pointFProperSetter = new PointFProperSetter(devicePlaylistPage1, MovePlaylistPageOut);
			pointFAnimation.PropertySetter = pointFProperSetter;
			PointFAnimation pointFAnimation2 = new PointFAnimation();
			pointFAnimation2.Duration = new Duration(TimeSpan.FromMilliseconds(300.0));
			((Timeline) pointFAnimation2).FrameRate = 20.0;
			PointF pointFrom = deviceMediasPage1.Location;
			pointFAnimation2.FromValue = pointFrom;
			pointFAnimation2.ToValue = devicePlaylistPage1.Location;
			PointFProperSetter pointFProperSetter2 = new PointFProperSetter(deviceMediasPage1, MoveMediasPageIn);
			pointFAnimation2.PropertySetter = pointFProperSetter2;
			Storyboard storyboard = new Storyboard();
			storyboard.AddChild(pointFAnimation);
			storyboard.AddChild(pointFAnimation2);
			((Timeline) storyboard).Completed += OnSlideToMediasFinished;
			storyboard.Begin();
		}

		private void OnSlideToMediasFinished(object sender, EventArgs e)
		{
			curControl = deviceMediasPage1;
		}

		private void SlideToPlaylistPage()
		{
			PointFAnimation pointFAnimation = new PointFAnimation();
			pointFAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(300.0));
			((Timeline) pointFAnimation).FrameRate = 20.0;
			PointF point = deviceMediasPage1.Location;
			pointFAnimation.FromValue = point;
			point.X = Width;
			pointFAnimation.ToValue = point;
			PointFProperSetter pointFProperSetter = new PointFProperSetter(deviceMediasPage1, MoveMediasPageOut);
			pointFAnimation.PropertySetter = pointFProperSetter;
			PointFAnimation pointFAnimation2 = new PointFAnimation();
			pointFAnimation2.Duration = new Duration(TimeSpan.FromMilliseconds(300.0));
			((Timeline) pointFAnimation2).FrameRate = 20.0;
			PointF pointFrom = devicePlaylistPage1.Location;
			pointFAnimation2.FromValue = pointFrom;
			pointFAnimation2.ToValue = deviceMediasPage1.Location;
			PointFProperSetter pointFProperSetter2 = new PointFProperSetter(devicePlaylistPage1, MovePlaylistPageIn);
			pointFAnimation2.PropertySetter = pointFProperSetter2;
			Storyboard storyboard = new Storyboard();
			storyboard.AddChild(pointFAnimation);
			storyboard.AddChild(pointFAnimation2);
			((Timeline) storyboard).Completed += OnSlideToPlaylistFinished;
			storyboard.Begin();
		}

		private void OnSlideToPlaylistFinished(object sender, EventArgs e)
		{
			curControl = devicePlaylistPage1;
		}

		private void ShowItunesPage()
		{
			PointFAnimation pointFAnimation = new PointFAnimation();
			pointFAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(300.0));
			((Timeline) pointFAnimation).FrameRate = 20.0;
			PointF point = pnlMiddle.Location;
			point.Y -= SyncPages.Height;
			pointFAnimation.FromValue = point;
			point.Y = pnlMiddle.Location.Y + pnlMiddle.Height;
			pointFAnimation.ToValue = point;
			PointFProperSetter pointFProperSetter = new PointFProperSetter(SyncPages, SetItunesPageLocation);
			pointFAnimation.PropertySetter = pointFProperSetter;
			Storyboard storyboard = new Storyboard();
			storyboard.AddChild(pointFAnimation);
			((Timeline) storyboard).Completed += OnItunesPageShown;
			storyboard.Begin();
		}

		private void OnItunesPageShown(object sender, EventArgs e)
		{
			pnlDeviceStorage.BringToFront();
		}

		private void HideItunesPage()
		{
			PointFAnimation pointFAnimation = new PointFAnimation();
			pointFAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(300.0));
			((Timeline) pointFAnimation).FrameRate = 20.0;
			PointF point = SyncPages.Location;
			pointFAnimation.FromValue = point;
			point.Y -= SyncPages.Height;
			pointFAnimation.ToValue = point;
			PointFProperSetter pointFProperSetter = new PointFProperSetter(SyncPages, MoveItunesPageUp);
			pointFAnimation.PropertySetter = pointFProperSetter;
			Storyboard storyboard = new Storyboard();
			storyboard.AddChild(pointFAnimation);
			((Timeline) storyboard).Completed += OnItunesPageHidden;
			storyboard.Begin();
		}

		private void OnItunesPageHidden(object sender, EventArgs e)
		{
			pnlDeviceStorage.BringToFront();
			SyncPages.Visible = false;
			syncitunesFlag = 0;
		}

		private void PlayAddTaskAnimation()
		{
			PointFAnimation pointFAnimation = new PointFAnimation();
			pointFAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(600.0));
			((Timeline) pointFAnimation).FrameRate = 40.0;
			PointF pointFrom = new PointF((devicePlaylistPage1.Width - DpiScaler.Scale(102)) / 2, devicePlaylistPage1.Top + (devicePlaylistPage1.Height - DpiScaler.Scale(102)) / 2);
			pointFAnimation.FromValue = pointFrom;
			PointF point = new PointF(taskStatusControl1.Location.X, pnlBotton.Top + taskStatusControl1.Location.Y);
			pointFAnimation.ToValue = point;
			((Timeline) pointFAnimation).ProgressSpeedAcc = 2.0;
			PointFProperSetter pointFProperSetter = new PointFProperSetter(pnlTaskAnimate, SetTaskAnimateLocation);
			pointFAnimation.PropertySetter = pointFProperSetter;
			PointFAnimation pointFAnimation2 = new PointFAnimation();
			pointFAnimation2.Duration = new Duration(TimeSpan.FromMilliseconds(600.0));
			((Timeline) pointFAnimation2).FrameRate = 40.0;
			PointF pointFrom2 = new PointF((float) DpiScaler.Scale(102), (float) DpiScaler.Scale(102));
			pointFAnimation2.FromValue = pointFrom2;
			PointF pointTo = new PointF((float) taskStatusControl1.Size.Width, (float) taskStatusControl1.Height);
			pointFAnimation2.ToValue = pointTo;
			PointFProperSetter pointFProperSetter2 = new PointFProperSetter(pnlTaskAnimate, SetTaskAnimateSize);
			pointFAnimation2.PropertySetter = pointFProperSetter2;
			DoubleAnimation doubleAnimation = new DoubleAnimation(1.0, 0.5, new Duration(TimeSpan.FromMilliseconds(600.0)), FillBehavior.HoldEnd);
			DoublePropertySetter doublePropertySetter = new DoublePropertySetter(pnlTaskAnimate, SetTaskAnimateOpacity);
			doubleAnimation.PropertySetter = doublePropertySetter;
			Storyboard storyboard = new Storyboard();
			storyboard.AddChild(pointFAnimation);
			storyboard.AddChild(pointFAnimation2);
			storyboard.AddChild(doubleAnimation);
			((Timeline) storyboard).Completed += OnAddTaskAnimationFinished;
			storyboard.Begin();
		}

		private void OnAddTaskAnimationFinished(object sender, EventArgs e)
		{
			pnlTaskAnimate.Visible = false;
		}

		private void ExportSelectedTo(string targetFolder)
		{
			List<ExportMediaItem> list = new List<ExportMediaItem>();
			if (!MediaExtensions.smethod_2(targetFolder))
			{
				MessageBoxHelper.Show(this, ML.GetText("INF_NoAccessPermissions", "No access permissions"), ML.GetText("INF_Information", "Information"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			long num = 0L;
			long num2;
			if (curControl is DevicePlaylistPage)
			{
				bool value = true;
				List<DevicePlaylistItem> list2 = devicePlaylistPage1.method_38();
				foreach (DevicePlaylistItem item2 in list2)
				{
					long num3 = 0L;
					CollectExportItems(item2.PlaylistMedias, targetFolder, list, Priority.Low, item2.PlaylistName, item2.MediaCategory, item2.MediaType, out num3);
					num += num3;
					if (!item2.ItemsAllChecked && value)
					{
						value = false;
					}
				}
				LogExport(value, true);
			}
			else if (curControl is DeviceMediasPage)
			{
				num2 = 0L;
				CollectExportItems(deviceMediasPage1.ShowMediaArgs.GetFlagsByKey(), targetFolder, list, Priority.Low, string.Empty, deviceMediasPage1.ShowMediaArgs.GetCategoryProvider(), deviceMediasPage1.ShowMediaArgs.GetMediaType(), out num2);
				num += num2;
				LogExport(deviceMediasPage1.CheckedAll, false);
			}
			if (MediaExtensions.smethod_4(targetFolder, num))
			{
				if (list.Count > 0)
				{
					syncDragFileToDevicePage.AddExportTask(list, targetFolder);
				}
			}
			else
			{
				MessageBoxHelper.Show(this, ML.GetText("INF_DiskSpace", "Available free space is not enough! Please select other disk!"), ML.GetText("INF_Information", "Information"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		private void LogExport(bool chooseAll, bool fromPlaylistPage)
		{
			DataCollectLogger.WriteLog("Export_Complete", new KeyValuePair<string, string>[]
			{
				DataCollectLogger.MakePair("Choose_All", chooseAll ? "1" : "0"),
				DataCollectLogger.MakePair("Export_FromWhere", fromPlaylistPage ? "PlaylistPage" : "SongPage")
			});
		}

		private void CollectExportItems(Dictionary<MediaItem2, bool> medias, string targetFolder, List<ExportMediaItem> items, Priority priority, string playlistName, MediaCategoryProvider categoryProvider, MediaType mediaType, out long size)
		{
			size = 0L;
			string path = targetFolder;
			foreach (KeyValuePair<MediaItem2, bool> item in medias)
			{
				if (!item.Value)
				{
					continue;
				}
				if (priority == Priority.Low)
				{
					items.Add(new ExportMediaItem(item.Key, path, priority, playlistName));
					size += ((MediaInfo) item.Key).bw();
					continue;
				}
				bool found = false;
				foreach (ExportMediaItem item2 in items)
				{
					if (item2.Media != item.Key)
					{
						continue;
					}
					if (categoryProvider != null)
					{
						item2.InPlaylists.Add(playlistName, categoryProvider.GetCategoryType());
					}
					else
					{
					    switch (mediaType)
					    {
					        case MediaType.Audio:
					            item2.InPlaylists.Add(playlistName, MediaCategoryType.Music);
					            break;
					        case MediaType.RingTone:
					            item2.InPlaylists.Add(playlistName, MediaCategoryType.Ringtone);
					            break;
					        case MediaType.Video:
					            item2.InPlaylists.Add(playlistName, MediaCategoryType.Movie);
					            break;
                        }
					}
					found = true;
				}
				if (found)
				{
					continue;
				}
				var exportMediaItem = new ExportMediaItem(item.Key, path, priority, playlistName);
				if (categoryProvider != null)
				{
					exportMediaItem.InPlaylists.Add(playlistName, categoryProvider.GetCategoryType());
				}
				else if (mediaType == MediaType.None)
				{
					exportMediaItem.InPlaylists.Add(playlistName, MediaCategoryType.Music);
				}
				else
				{
				    switch (mediaType)
				    {
				        case MediaType.Audio:
				            exportMediaItem.InPlaylists.Add(playlistName, MediaCategoryType.Music);
				            break;
				        case MediaType.RingTone:
				            exportMediaItem.InPlaylists.Add(playlistName, MediaCategoryType.Ringtone);
				            break;
				        case MediaType.Video:
				            exportMediaItem.InPlaylists.Add(playlistName, MediaCategoryType.Movie);
				            break;
				    }
				}
				items.Add(exportMediaItem);
				size += ((MediaInfo) item.Key).bw();
			}
		}

		private string GetExportFolder(string root)
		{
			string text = Path.Combine(root, "GarbeMexMusic");
			if (!Directory.Exists(text))
			{
				Directory.CreateDirectory(text);
			}
			text = Path.Combine(text, "Export Files");
			if (!Directory.Exists(text))
			{
				Directory.CreateDirectory(text);
			}
			return text;
		}

		private void btnSync_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			CloseItunesPage();
			if (!importMenu.Visible)
			{
				importMenu.AllowTransparency = true;
				Point point = PointToScreen(new Point(btnSync.Left, btnSync.Top + btnSync.Height));
				importMenu.Show(point, ToolStripDropDownDirection.BelowRight);
			}
			else
			{
				importMenu.Close(ToolStripDropDownCloseReason.AppClicked);
			}
		}

		private void btnDrag_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			CloseItunesPage();
			if (!exportMenu.Visible)
			{
				exportMenu.AllowTransparency = true;
				Point point = PointToScreen(new Point(btnDrag.Left, btnDrag.Top + btnDrag.Height));
				exportMenu.Show(point, ToolStripDropDownDirection.BelowRight);
			}
			else
			{
				exportMenu.Close(ToolStripDropDownCloseReason.AppClicked);
			}
		}

		private void SetSyncPagesLocation(object target, PointF location)
		{
			GControl gControl = (GControl) target;
			gControl.Location = Point.Round(location);
			if (!gControl.Visible)
			{
				SyncPages.Visible = true;
			}
		}

		private static void MoveTasksViewDown(object target, PointF location)
		{
			GControl gControl = (GControl) target;
			gControl.Location = Point.Round(location);
		}

		private static void MovePlaylistPageOut(object target, PointF location)
		{
			GControl gControl = (GControl) target;
			gControl.Location = Point.Round(location);
		}

		private static void MoveMediasPageIn(object target, PointF location)
		{
			GControl gControl = (GControl) target;
			gControl.Location = Point.Round(location);
		}

		private static void MoveMediasPageOut(object target, PointF location)
		{
			GControl gControl = (GControl) target;
			gControl.Location = Point.Round(location);
		}

		private static void MovePlaylistPageIn(object target, PointF location)
		{
			GControl gControl = (GControl) target;
			gControl.Location = Point.Round(location);
		}

		private void SetItunesPageLocation(object target, PointF location)
		{
			GControl gControl = (GControl) target;
			gControl.Location = Point.Round(location);
			if (!SyncPages.Visible)
			{
				SyncPages.Visible = true;
			}
		}

		private static void MoveItunesPageUp(object target, PointF location)
		{
			GControl gControl = (GControl) target;
			gControl.Location = Point.Round(location);
		}

		private void SetTaskAnimateLocation(object target, PointF location)
		{
			GControl gControl = (GControl) target;
			gControl.Location = Point.Round(location);
			if (!SyncPages.Visible)
			{
				pnlTaskAnimate.Visible = true;
			}
		}

		private void SetTaskAnimateSize(object target, PointF size)
		{
			GControl gControl = (GControl) target;
			Point point = Point.Round(size);
			gControl.Size = new Size(point.X, point.Y);
			if (!SyncPages.Visible)
			{
				pnlTaskAnimate.Visible = true;
			}
		}

		private static void SetTaskAnimateOpacity(object target, double opacity)
		{
			GControl gControl = (GControl) target;
			gControl.Opacity = opacity;
		}
	}
}
