using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NewTunesGo.Connection.DeviceTootip;
using NewTunesGo.Navigate;
using WUL.Ctrls;

namespace NewTunesGo.DeviceManagerUI.DeviceTooltip
{
    /// <summary>
    /// The drop-down that lists the connected devices by name; picking one raises
    /// NotifySelectedDevice with the device's row as sender and hides the list. It hides as soon
    /// as it loses focus.
    /// </summary>
    public class SelectDeviceForm : GHostForm
    {
        private const int RowHeight = 28;
        private static SelectDeviceForm instance;
        private readonly GCustomListBox lbDevices;
        private readonly List<DeviceListItem> items = new List<DeviceListItem>();
        private bool filling;

        private SelectDeviceForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.White;
            Padding = new Padding(1);
            Width = 204;
            lbDevices = new GCustomListBox { Dock = DockStyle.Fill, FixedItemSize = RowHeight, BorderStyle = BorderStyle.None, HotlightBackColor = Color.FromArgb(213, 236, 235) };
            lbDevices.SelectedValueChanged += OnSelectedValueChanged;
            Controls.Add(lbDevices);
            Deactivate += (s, e) => Hide();
        }

        public static SelectDeviceForm Instance
        {
            get { return instance ?? (instance = new SelectDeviceForm()); }
        }

        public event EventHandler NotifySelectedDevice;

        /// <summary>
        /// The height that shows every device.
        /// </summary>
        public int ShowHeight
        {
            get { return items.Count * RowHeight + Padding.Vertical; }
        }

        /// <summary>
        /// Lists these device rows.
        /// </summary>
        public void method_0(List<DeviceListItem> deviceItems)
        {
            items.Clear();
            items.AddRange(deviceItems);
            method_2();
        }

        /// <summary>
        /// Lists the rows again, leaving out the devices that went; with fewer than two it hides.
        /// </summary>
        public void method_2()
        {
            items.RemoveAll(x => x == null || x.IsDisposed);
            filling = true;
            try
            {
                lbDevices.BeginUpdate();
                lbDevices.Items.Clear();
                foreach (DeviceListItem item in items)
                {
                    lbDevices.Items.Add(new DeviceTootipItem(item.Device) { Selected = item.Device == AppUtil.CurrentDevice });
                }
            }
            finally
            {
                lbDevices.EndUpdate();
                filling = false;
            }
            if (Visible)
            {
                Height = ShowHeight;
                if (items.Count < 2)
                {
                    Hide();
                }
            }
        }

        private void OnSelectedValueChanged(object sender, EventArgs e)
        {
            DeviceTootipItem selected = lbDevices.SelectedItem as DeviceTootipItem;
            if (filling || selected == null)
            {
                return;
            }
            DeviceListItem item = items.FirstOrDefault(x => x.Device == selected.Device);
            Hide();
            if (item != null)
            {
                NotifySelectedDevice?.Invoke(item, EventArgs.Empty);
            }
        }
    }
}
