using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NewTunesGo.SyncToDevice;
using WUL.Ctrls;
using ZALRELIN.Common;
using ZALRELIN.Device;

namespace NewTunesGo.DeviceManagerUI
{
    /// <summary>
    /// The transfer page of TransferiTunesToDeviceForm: the library's playlists to pick from (and,
    /// when the form allows it, the connected device to copy to), then the running copies.
    /// Back or the end of the copies raises Close.
    /// </summary>
    public class TransferiTunesMediasToDevicePage : GUserControl
    {
        private readonly SynciTunesToDevicePage playlistsPage;
        private readonly TransferTaskViewPage tasksPage = new TransferTaskViewPage();
        private readonly ComboBox cmbDevices = new ComboBox();

        public TransferiTunesMediasToDevicePage(Device3 device, bool canSelectDevice)
        {
            Device = device;
            Dock = DockStyle.Fill;
            cmbDevices.SetBounds(8, 4, 300, 24);
            cmbDevices.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbDevices.Visible = canSelectDevice;
            foreach (Device3 connected in DeviceManager.d())
            {
                cmbDevices.Items.Add(new DeviceEntry(connected));
                if (connected.Equals(device))
                {
                    cmbDevices.SelectedIndex = cmbDevices.Items.Count - 1;
                }
            }
            cmbDevices.SelectedIndexChanged += (s, e) => Device = ((DeviceEntry)cmbDevices.SelectedItem).Device;
            playlistsPage = new SynciTunesToDevicePage(device);
            playlistsPage.SetBounds(0, 32, 748, 448);
            playlistsPage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            playlistsPage.InitFinishedNoticeEvent += OnPlaylistsChosen;
            playlistsPage.OnButtonBackClick += (s, e) => Close?.Invoke(this, e);
            tasksPage.Dock = DockStyle.Fill;
            tasksPage.Visible = false;
            Controls.AddRange(new Control[] { cmbDevices, playlistsPage, tasksPage });
        }

        public event EventHandler Close;

        public Device3 Device { get; private set; }

        private void OnPlaylistsChosen(List<iTunesPlaylistItem> playlists, ItunesLibraryLoader loader)
        {
            playlistsPage.Visible = false;
            cmbDevices.Visible = false;
            tasksPage.Visible = true;
            tasksPage.AddItunesPlaylistTransferTask(playlists, loader, Device, false, (s, e) => SafeInvoke(new MethodInvoker(() => Close?.Invoke(this, EventArgs.Empty))));
        }

        private sealed class DeviceEntry
        {
            public readonly Device3 Device;

            public DeviceEntry(Device3 device)
            {
                Device = device;
            }

            public override string ToString()
            {
                return Device.c().DisplayName;
            }
        }
    }
}
