/*
 * Shows a skinned list of devices and reports which one the user picks. Callers fill it through
 * ClearItems, LoadDevices or AddDevices, which wrap each Device3 in a DeviceTootipItem row.
 * Picking a row hides the control and raises SelectionChanged, and a CancelMode notification also
 * hides it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using WUL.Ctrls;
using WUL.Core;
using WUL.Localization;

[ToolboxItem(true)]
public class DeviceTooltipControl : GUserControl
{
    private IContainer components = null;
    private GCustomListBox lbDevices;
    private Device3 sourceDevice;

    public event EventHandler SelectionChanged;

    public Step DisplayMode { get; set; }

    public DeviceTooltipControl()
	{
		InitializeComponent();
        // Any CancelMode raised on this control hides it, so it can be dismissed without a
        // selection.
        CancelMode += new EventHandler(DeviceTooltipControl_CancelMode);
	}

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
        this.lbDevices = new GCustomListBox();
        this.SuspendLayout();
        this.lbDevices.BackColor = Color.Transparent;
        this.lbDevices.BorderColor = Color.Transparent;
        this.lbDevices.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.lbDevices.Dock = DockStyle.Fill;
        this.lbDevices.FixedItemSize = 28;
        this.lbDevices.HotlightBackColor = Color.FromArgb(213, 236, 235);
        this.lbDevices.Location = new Point(8, 2);
        this.lbDevices.Name = "lbDevices";
        this.lbDevices.Size = new Size(188, 80);
        this.lbDevices.TabStop = true;
        this.lbDevices.SelectedValueChanged += new EventHandler(this.lbDevices_SelectedValueChanged);
        this.AutoScaleDimensions = new SizeF(6F, 12F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackgroundSkin = "TBToDeviceTootpis";
        this.GControls.Add(this.lbDevices);
        this.Name = "DeviceTootips";
        this.Padding = new System.Windows.Forms.Padding(8, 2, 8, 12);
        this.Size = new Size(204, 94);
        this.ResumeLayout(false);
    }

    private void DeviceTooltipControl_CancelMode(object sender, EventArgs e)
    {
        this.Hide();
    }
	
    internal void ClearItems()
	{
        lbDevices.Items.Clear();
	}

    /// <summary>
    /// Items are appended, not replaced, so callers clear first for a fresh list; the finally block
    /// makes EndUpdate run and redrawing resume even if wrapping an item throws.
    /// </summary>
    internal void LoadDevices(Device3 device, List<Device3> devices)
    {
        try
        {
            sourceDevice = device;
            lbDevices.BeginUpdate();
            foreach (Device3 item in devices)
            {
                NewTunesGo.Connection.DeviceTootip.DeviceTootipItem listitem = new NewTunesGo.Connection.DeviceTootip.DeviceTootipItem(item);
                lbDevices.Items.Add(listitem);
            }
        }
        finally
        {
            lbDevices.EndUpdate();
        }
    }
    
	public void AddDevices(List<Device3> devices)
	{
        try
        {
            lbDevices.BeginUpdate();
            foreach (Device3 item in devices)
            {
                NewTunesGo.Connection.DeviceTootip.DeviceTootipItem listitem = new NewTunesGo.Connection.DeviceTootip.DeviceTootipItem(item);
                lbDevices.Items.Add(listitem);
            }
        }
        finally
        {
            lbDevices.EndUpdate();
        }
	}

    private void lbDevices_SelectedValueChanged(object sender, EventArgs e)
    {
        // Changes that leave nothing selected are ignored.
        if (lbDevices.SelectedItem != null)
        {
            Device3 device = ((NewTunesGo.Connection.DeviceTootip.DeviceTootipItem)this.lbDevices.SelectedItem).Device;
            // The control hides before the event is raised, and the chosen Device3 is passed as
            // sender, so handlers cast sender instead of expecting this control.
            this.Hide();
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(device, new EventArgs());
            }
        }
    }
}
