/*
 * Dialog that hosts the page for transferring library media to a device. If the device is not
 * connected yet, a connection page is shown first, and the dialog switches to the transfer page
 * once the device's connection status reports Connected. The form closes itself when the transfer
 * page raises Close or when OnDeviceDisconnected receives the device the transfer page holds. The
 * title depends on whether iTunes is installed.
 */
using NewTunesGo.Connection;
using NewTunesGo.Navigate;
using NewTunesGo.NewNavigate;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.DeviceManagerUI
{
	public class TransferiTunesToDeviceForm : GHostForm
	{
		private IContainer components;

		private GPageControl pageMain;

		private DeviceMainPage deviceConnectPage;

		private Device3 device;

		private TransferiTunesMediasToDevicePage transferPage;

		/// <summary>
		/// Passed to the transfer page; the constructor's default is true.
		/// </summary>
		private bool canSelectDevice = false;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.pageMain = new GPageControl();
			((ISupportInitialize)this.pageMain).BeginInit();
			base.SuspendLayout();
			((GControl)this.pageMain).Dock = DockStyle.Fill;
			((GControl)this.pageMain).DockWithMargin = true;
			((GControl)this.pageMain).Location = new Point(10, 5);
			((GControl)this.pageMain).Margin = new Padding(0);
			((GControl)this.pageMain).Name = "pageMain";
			((GControl)this.pageMain).Size = new Size(748, 480);
			((GControl)this.pageMain).TabIndex = 1;
			((GControl)this.pageMain).TabStop = false;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.ClientSize = new Size(768, 490);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.FullSkin = true;
			base.GControls.Add(this.pageMain);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "TransferiTunesToDeviceForm";
			base.Padding = new Padding(10, 5, 10, 5);
			base.ShowIcon = false;
			base.StartPosition = FormStartPosition.CenterParent;
			base.Text = "Transfer iTunes to Device";
			((ISupportInitialize)this.pageMain).EndInit();
			base.ResumeLayout(false);
		}

		public TransferiTunesToDeviceForm(Device3 sourceDevice, bool canSelect = true)
		{
			// Must come before InitPages, which adds pages to the pageMain it creates.
			this.InitializeComponent();
			this.canSelectDevice = canSelect;
			// Passes OnDeviceDisconnected to DeviceManager.b; OnTransferPageClose later passes the
			// same handler to DeviceManager.a.
			DeviceManager.b(new DeviceAction(this.OnDeviceDisconnected));
			this.device = sourceDevice;
			((DeviceConnectionSource)sourceDevice.a()).cy(new DeviceStatusHandler(this.OnDeviceConnectionChanged));
			this.InitPages();
			// Only the title changes with the iTunes check; the pages are already built at this
			// point.
			if (ItunesLibraryLoader.IsItunesInstalled())
			{
				base.Text = ML.GetText("INF_TransferItunesToDeviceFormText", "Transfer from iTunes to Device");
				return;
			}
			base.Text = ML.GetText("INF_TransferItunesToDeviceFormTextEx", "Transfer from Muaic library to Device");
		}

		private void OnDeviceConnectionChanged(object sender, EventArgs e)
		{
			// Status changes other than Connected are ignored, so the connection page stays in
			// place until the device connects.
			if (this.device != null && this.device.a().c() == DeviceConnectionStatus.Connected)
			{
				base.SafeInvoke(new MethodInvoker(this.ShowTransferPage));
			}
		}

		private void OnDeviceDisconnected(Device3 sourceDevice)
		{
			// Compares against the device the transfer page holds, not the form's own device
			// field.
			if (sourceDevice.Equals(this.transferPage.Device))
			{
				base.SafeInvoke(new MethodInvoker(base.Close));
			}
		}

		private void InitPages()
		{
			// The transfer page is always added, even when the connection page is made active, so
			// ShowTransferPage can switch to it later.
			this.transferPage = new TransferiTunesMediasToDevicePage(this.device, this.canSelectDevice);
			this.transferPage.Close += new EventHandler(this.OnTransferPageClose);
			this.pageMain.Pages.Add(this.transferPage);
			if (this.device.a().c() != DeviceConnectionStatus.Connected)
			{
				// These defaults are used when no matching device item or connect page is found in
				// the top navigation.
				DevicePageType pageType = DevicePageType.Connecting;
				BackgroundTask2 connectTask = null;
				DeviceListItem deviceListItem = TopNavigateControl.Instance.FindDeviceItem(this.device);
				// Copies the page state and task from the connect page already open in the top
				// navigation, so the dialog resumes from the same point.
				if (deviceListItem != null && deviceListItem.DeviceMainPage.DeviceConnectPage != null)
				{
					pageType = deviceListItem.DeviceMainPage.DeviceConnectPage.CurPageType;
					connectTask = deviceListItem.DeviceMainPage.DeviceConnectPage.CurConnectTask;
				}
				this.deviceConnectPage = new DeviceMainPage(this.device, null);
				((GControl)this.deviceConnectPage).Dock = DockStyle.Fill;
				this.pageMain.Pages.Add(this.deviceConnectPage);
				// The state is applied before the page becomes active and before StartNextPageFlow
				// runs.
				this.deviceConnectPage.ChangePageStateSwitchTask(pageType, connectTask);
				this.pageMain.ActivePage = this.deviceConnectPage;
				this.deviceConnectPage.StartNextPageFlow(false);
				return;
			}
			// An already connected device skips the connection page completely.
			this.pageMain.ActivePage = this.transferPage;
		}

		private void OnTransferPageClose(object sender, EventArgs e)
		{
			// Hands the disconnect handler to DeviceManager.a before closing.
			DeviceManager.a(new DeviceAction(this.OnDeviceDisconnected));
			base.Close();
		}

		private void ShowTransferPage()
		{
			this.pageMain.ActivePage = this.transferPage;
		}
	}
}
