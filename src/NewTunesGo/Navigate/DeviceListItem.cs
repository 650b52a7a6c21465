/*
 * A device's top-level row in the navigation tree: it shows the device name and a platform logo,
 * and it lazily creates the DeviceManagerMainPage tied to this device. BindDevice subscribes to
 * the device's connection, removal and info events; those handlers go through SafeInvoke to
 * refresh the name or clear the child nodes. Child nodes are treated as PlaylistTreeNode2 when
 * marking pages for reload. Renaming through the label editor writes the device's CustomName, and
 * dropping another device's media on the row starts a copy onto this device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using NewTunesGo.DeviceManagerUI;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Device;

namespace NewTunesGo.Navigate
{
	[DesignerCategory("UserControl")]
	public class DeviceListItem : GCustomTreeNode
	{
		private System.ComponentModel.IContainer components;

		private GLabel lblDeviceName;

		private GImage imgType;

		private ContextMenuStrip MainMenu;

		private ToolStripMenuItem miNewPlaylist;

		private GPanel pnlBk;

		private Device3 device;

		private DeviceManagerMainPage deviceMainPage;

		private GUserControl owner;

		public override string Text
		{
			get
			{
				return lblDeviceName.Text;
			}
			set
			{
				lblDeviceName.Text = value;
			}
		}

		public Device3 Device
		{
			get
			{
				return device;
			}
		}

		public DeviceManagerMainPage DeviceMainPage
		{
			get
			{
				// Created on first access and kept afterwards; DeviceMainPageEx returns the same
				// field without creating it, so it is null until this getter or ResetMainPage has
				// run.
				if (deviceMainPage == null)
				{
					deviceMainPage = new DeviceManagerMainPage(owner, this);
				}
				return deviceMainPage;
			}
		}

		public DeviceManagerMainPage DeviceMainPageEx
		{
			get
			{
				return deviceMainPage;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// The main page belongs to this row, so it is disposed with it.
			if (deviceMainPage != null)
			{
				deviceMainPage.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblDeviceName = new WUL.Ctrls.GLabel();
			this.MainMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.miNewPlaylist = new System.Windows.Forms.ToolStripMenuItem();
			this.pnlBk = new WUL.Ctrls.GPanel();
			this.imgType = new WUL.Ctrls.GImage();
			this.MainMenu.SuspendLayout();
			this.pnlBk.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.imgType).BeginInit();
			base.SuspendLayout();
			this.lblDeviceName.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lblDeviceName.AutoEllipsis = true;
			this.lblDeviceName.Font = new System.Drawing.Font("Segoe UI", 13f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.lblDeviceName.ForeColor = System.Drawing.Color.FromArgb(81, 81, 81);
			this.lblDeviceName.Location = new System.Drawing.Point(38, 6);
			this.lblDeviceName.Name = "lblDeviceName";
			this.lblDeviceName.Size = new System.Drawing.Size(173, 15);
			this.lblDeviceName.TabIndex = 7;
			this.lblDeviceName.Text = "DeviceName";
			this.lblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblDeviceName.WordWrap = false;
			this.lblDeviceName.Click += new System.EventHandler(lblDeviceName_Click);
			this.MainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[1]
			{
				this.miNewPlaylist
			});
			this.MainMenu.Name = "contextMenuStrip1";
			this.MainMenu.ShowImageMargin = false;
			this.MainMenu.Size = new System.Drawing.Size(121, 26);
			this.MainMenu.Opening += new System.ComponentModel.CancelEventHandler(MainMenu_Opening);
			this.miNewPlaylist.Font = new System.Drawing.Font("Segoe UI", 13f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.miNewPlaylist.ForeColor = System.Drawing.Color.FromArgb(81, 81, 81);
			this.miNewPlaylist.Name = "miNewPlaylist";
			this.miNewPlaylist.Size = new System.Drawing.Size(120, 22);
			this.miNewPlaylist.Text = "New Playlist";
			this.miNewPlaylist.Click += new System.EventHandler(miNewPlaylist_Click);
			this.pnlBk.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlBk.GControls.Add(this.lblDeviceName);
			this.pnlBk.GControls.Add(this.imgType);
			this.pnlBk.Location = new System.Drawing.Point(0, 4);
			this.pnlBk.Name = "pnlBk";
			this.pnlBk.Size = new System.Drawing.Size(215, 26);
			this.imgType.Location = new System.Drawing.Point(8, 0);
			this.imgType.Name = "imgType";
			this.imgType.Size = new System.Drawing.Size(24, 26);
			this.imgType.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.imgType.SkinName = "imgAndroidBlogo";
			this.imgType.TabIndex = 10;
			base.AllowDrop = true;
			base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			base.GControls.Add(this.pnlBk);
			base.Name = "DeviceListItem";
			base.Padding = new System.Windows.Forms.Padding(0, 4, 0, 4);
			base.Size = new System.Drawing.Size(215, 34);
			base.MouseEnter += new System.EventHandler(DeviceListItem_MouseEnter);
			base.MouseLeave += new System.EventHandler(DeviceListItem_MouseLeave);
			base.DragEnter += new System.Windows.Forms.DragEventHandler(DeviceListItem_DragEnter);
			base.DragDrop += new System.Windows.Forms.DragEventHandler(DeviceListItem_DragDrop);
			this.MainMenu.ResumeLayout(false);
			this.pnlBk.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.imgType).EndInit();
			base.ResumeLayout(false);
		}

		public DeviceListItem(GUserControl ownerControl, Device3 sourceDevice)
		{
			InitializeComponent();
			owner = ownerControl;
			device = sourceDevice;
			// iOS and iPod devices get the iOS logo and every other platform gets the Android
			// logo; OnSelectedChanged repeats this choice and adds a "(1)" suffix when the row is
			// selected.
			if (sourceDevice.c().x() == MobilePlatformID.iOS || sourceDevice.c().x() == MobilePlatformID.iPod)
			{
				imgType.SkinName = "imgIOSBLogoEx";
			}
			else
			{
				imgType.SkinName = "imgAndroidBlogo";
			}
			lblDeviceName.ForeColor = AppUtil.DarkTextColor;
			lblDeviceName.Font = AppUtil.BoldFont;
		}

		/// <summary>
		/// Pairs with EndTreeUpdate or EndTreeUpdateRedraw; both do nothing while the row is not in
		/// a tree view.
		/// </summary>
		public void BeginTreeUpdate()
		{
			GCustomTreeView treeView = base.TreeView;
			if (treeView != null)
			{
				treeView.BeginUpdate();
			}
		}

		public void EndTreeUpdate()
		{
			GCustomTreeView treeView = base.TreeView;
			if (treeView != null)
			{
				treeView.EndUpdate();
			}
		}

		public void EndTreeUpdateRedraw(bool redraw)
		{
			GCustomTreeView treeView = base.TreeView;
			if (treeView != null)
			{
				treeView.EndUpdate(redraw);
			}
		}

		/// <summary>
		/// Does nothing until the main page has been created, unlike ResetMainPage, which creates
		/// it.
		/// </summary>
		public void ActivateMainPage(bool refresh = true)
		{
			if (deviceMainPage != null)
			{
				deviceMainPage.method_5(refresh);
			}
		}

		public void OpenNodePage(PlaylistTreeNode2 node, bool force = false)
		{
			if (deviceMainPage != null)
			{
				deviceMainPage.method_6(node, force);
			}
		}

		public void ResetMainPage()
		{
			DeviceMainPage.method_9(false, false);
			UpdateDeviceName();
		}

		public void BindDevice(Device3 sourceDevice)
		{
			// Existing child nodes are cleared before rebinding; nodes are loaded at once only if
			// the device is already connected, and otherwise wait for a Connected status event.
			base.Nodes.Clear();
			device = sourceDevice;
			sourceDevice.a().cy(OnConnectionStatusChanged);
			sourceDevice.a().c4(OnDeviceRemoved);
			sourceDevice.c().c(OnDeviceInfoChanged);
			UpdateDeviceName();
			if (sourceDevice.a().c() == DeviceConnectionStatus.Connected)
			{
				LoadDeviceNodes(this, null);
			}
		}

		private void OnConnectionStatusChanged(object sender, DeviceStatusEventArgs e)
		{
			// Connection changes are acted on only while DeviceManager.b() returns false.
			if (!DeviceManager.b())
			{
				HandleConnectionStatus(sender, e);
			}
		}

		private void HandleConnectionStatus(object sender, DeviceStatusEventArgs e)
		{
			if (e.a() == DeviceConnectionStatus.Connected)
			{
				LoadDeviceNodes(sender, e);
			}
		}

		private void OnDeviceInfoChanged(object sender, EventArgs e)
		{
			SafeInvoke(new MethodInvoker(UpdateDeviceName));
		}

		private void UpdateDeviceName()
		{
			DeviceDetails details = device.c();
			lblDeviceName.Text = details.DisplayName;
			string manufacturer = device.c().Manufacturer;
		}

		private void OnDeviceRemoved(object sender, EventArgs e)
		{
			SafeInvoke(new EventHandler(ClearDeviceNodes), sender, e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
		}

		private void LoadDeviceNodes(object sender, DeviceStatusEventArgs e)
		{
		}

		private void ClearDeviceNodes(object sender, EventArgs e)
		{
			if (!base.Disposing && !base.IsDisposed)
			{
				// Removal events whose arguments are ErrorEventArgs leave the nodes and context
				// menu in place; any other arguments clear both.
				System.IO.ErrorEventArgs errorEventArgs = e as System.IO.ErrorEventArgs;
				if (errorEventArgs == null)
				{
					base.Nodes.Clear();
					this.ContextMenuStrip = null;
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (base.IsSelected)
			{
				base.OnMouseDown(e);
			}
			else
			{
				base.OnMouseDown(e);
			}
		}

		protected override void InitLabelEditor(GTextBox editor)
		{
			base.InitLabelEditor(editor);
			editor.Font = lblDeviceName.Font;
			editor.Bounds = new Rectangle(lblDeviceName.Left, lblDeviceName.Top + (lblDeviceName.Height - editor.Height) / 2, base.ClientRectangle.Right - lblDeviceName.Left, editor.Height);
			editor.AutoSize = false;
		}

		protected override void OnBeforeLabelEdit(GCustomTreeNodeLabelEditEventArgs labelEditEventArgs)
		{
			base.OnBeforeLabelEdit(labelEditEventArgs);
			lblDeviceName.Visible = false;
		}

		protected override void OnAfterLabelEdit(GCustomTreeNodeLabelEditEventArgs labelEditEventArgs)
		{
			base.OnAfterLabelEdit(labelEditEventArgs);
			lblDeviceName.Visible = !labelEditEventArgs.CancelEdit;
			// A null label means no new text was committed, so nothing changes; an empty label
			// clears CustomName and puts DeviceName back as the displayed text.
			if (labelEditEventArgs.Label == null)
			{
				return;
			}
			if (!string.IsNullOrEmpty(labelEditEventArgs.Label))
			{
				device.c().CustomName = labelEditEventArgs.Label;
				return;
			}
			device.c().CustomName = string.Empty;
			labelEditEventArgs.Label = device.c().DeviceName;
		}

		protected override void OnAfterCollapse(EventArgs e)
		{
			base.OnAfterCollapse(e);
		}

		protected override void OnSelectedChanged(EventArgs e)
		{
			base.OnSelectedChanged(e);
			if (base.IsSelected)
			{
				lblDeviceName.ForeColor = Color.FromArgb(35, 215, 81);
				if (device.c().x() == MobilePlatformID.iOS || device.c().x() == MobilePlatformID.iPod)
				{
					imgType.SkinName = "imgIOSBLogoEx(1)";
				}
				else
				{
					imgType.SkinName = "imgAndroidBlogo(1)";
				}
			}
			else
			{
				lblDeviceName.ForeColor = Color.FromArgb(140, 140, 140);
				if (device.c().x() == MobilePlatformID.iOS || device.c().x() == MobilePlatformID.iPod)
				{
					imgType.SkinName = "imgIOSBLogoEx";
				}
				else
				{
					imgType.SkinName = "imgAndroidBlogo";
				}
			}
		}

		protected override void OnOwnerFocusChanged(GCustomTreeNodeStateChangedEventArgs stateChangedEventArgs)
		{
			base.OnOwnerFocusChanged(stateChangedEventArgs);
		}

		private void miNewPlaylist_Click(object sender, EventArgs e)
		{
			DeviceMainPage.method_14();
		}

		private void MainMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The menu text is localized again each time the menu opens, and the menu is
			// DPI-scaled before it is shown.
			miNewPlaylist.Text = ML.GetText("INF_NewPlayList", "New playlist");
			DpiScaler.ScaleMenu(MainMenu);
		}

		private void lblDeviceName_Click(object sender, EventArgs e)
		{
		}

		private void DeviceListItem_MouseEnter(object sender, EventArgs e)
		{
		}

		private void DeviceListItem_MouseLeave(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Media dragged from another device's lists are copied onto this device.
		/// </summary>
		private void DeviceListItem_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DraggedFromDevice(e) != null ? DragDropEffects.Copy : DragDropEffects.None;
		}

		private void DeviceListItem_DragDrop(object sender, DragEventArgs e)
		{
			Device3 source = DraggedFromDevice(e);
			if (source != null)
			{
				MediaExportHelper.DropFilesToDevice(FindForm(), source, device);
			}
		}

		/// <summary>
		/// The other device whose media are dragged, or null.
		/// </summary>
		private Device3 DraggedFromDevice(DragEventArgs e)
		{
			// Returns null when the data carries no DragContext, when its Data is not a Device3,
			// or when the source is this row's own device, so dropping on the same device has no
			// effect.
			Device3 source = ((DragContext)e.Data.GetData(typeof(DragContext)))?.Data as Device3;
			return source != device ? source : null;
		}

		protected override void OnAfterExpand(EventArgs e)
		{
			base.OnAfterExpand(e);
			if (base.HasChildren && base.IsSelected)
			{
				// Scrolls at most to the twelfth child: with 20 children node 11 is made visible,
				// and with 5 children node 4 is.
				int index = (base.NodesCount > 12) ? 12 : base.NodesCount;
				base.Nodes[index - 1].EnsureVisible();
			}
		}

		public void MarkNodesForReload()
		{
			// Sets NeedReloadData on each child's media page; the page reloads on its own later
			// rather than here.
			foreach (PlaylistTreeNode2 node in base.Nodes)
			{
				node.GetMediaPage().NeedReloadData = true;
			}
		}

		public string DeviceTypeSkinName
		{
			get
			{
				return imgType.SkinName;
			}
		}

		public string DeviceName
		{
			get
			{
				return lblDeviceName.Text;
			}
		}
	}
}
