/*
 * A list-view item that shows a device icon docked left and the device name beside it. Built from
 * a Device3, it picks the displayed name and chooses the iPhone or Android skin from the device's
 * platform. Mouse enter and leave then swap between the highlight and normal skin of that same
 * platform, based on isiPhone.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using WUL.Ctrls;
using WUL.Ctrls.Styles.Skins.Button;
using WUL.Ctrls.Styles;
using WUL.Localization;

namespace NewTunesGo.Controls
{
    [ToolboxItem(true)]
    public class DeviceIconItem : GCustomListViewItem
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        private GImage imgIcon;
        private GLabel lbText;

        /// <summary>
        /// Places a 30x30 icon docked left and a label at x=30 whose width is capped at 180 with
        /// ellipsis, and wires the hover handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.imgIcon = new WUL.Ctrls.GImage();
            this.lbText = new WUL.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            this.imgIcon.Dock = System.Windows.Forms.DockStyle.Left;
            this.imgIcon.Location = new System.Drawing.Point(0, 0);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new System.Drawing.Size(30, 30);
            this.imgIcon.SkinName = "imgAndroidIcon";
            this.imgIcon.TabIndex = 3;
            this.lbText.AutoEllipsis = true;
            this.lbText.AutoSize = true;
            this.lbText.Font = new System.Drawing.Font("Segoe UI Semibold", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(67)))), ((int)(((byte)(67)))), ((int)(((byte)(67)))));
            this.lbText.Location = new System.Drawing.Point(30, 7);
            this.lbText.MaximumSize = new System.Drawing.Size(180, 0);
            this.lbText.Name = "lbText";
            this.lbText.Size = new System.Drawing.Size(66, 17);
            this.lbText.TabIndex = 2;
            this.lbText.Text = "LG Nexue";
            this.lbText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.lbText);
            this.GControls.Add(this.imgIcon);
            this.Name = "DeviceIconItem";
            this.Size = new System.Drawing.Size(228, 30);
            this.MouseEnter += new EventHandler(DeviceIconItem_MouseEnter);
            this.MouseLeave += new EventHandler(DeviceIconItem_MouseLeave);
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// Defaults to true, so an item built with the parameterless constructor hovers with iPhone
        /// skins unless IsiPhone is set.
        /// </summary>
        private bool isiPhone = true;

        public DeviceIconItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Changing this does not repaint the icon; it only takes effect on the next mouse enter or
        /// leave.
        /// </summary>
        public bool IsiPhone
        {
            set { isiPhone = value; }
            get { return isiPhone; }
        }

        public DeviceIconItem(Device3 sourceDevice)
            : this()
        {
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CurrentDevice = sourceDevice;
            // DeviceName wins unless it equals the empty string, in which case CustomName is
            // shown.
            this.lbText.Text = CurrentDevice.c().DeviceName != string.Empty ? CurrentDevice.c().DeviceName : CurrentDevice.c().CustomName;
            // apple的设备id是2   
            this.isiPhone = CurrentDevice.c().x() == ZALRELIN.Device.MobilePlatformID.iOS || ((int)CurrentDevice.c().x()) == 128;
            if (isiPhone)
            {
                this.imgIcon.SkinName = "imgiPhoneIcon";
            }
            else
            {
                this.imgIcon.SkinName = "imgAndroidIcon";
            }
        }

        public Device3 CurrentDevice;

        public override string Text
        {
            get
            {
                return this.lbText.Text;
            }
            set
            {
                this.lbText.Text = value;
            }
        }

        /// <summary>
        /// The hover handlers overwrite whatever skin is set here on the next enter or leave.
        /// </summary>
        public string SkinName
        {
            set
            {
                this.imgIcon.SkinName = value;
            }
            get
            {
                return this.imgIcon.SkinName;
            }
        }

        private void DeviceIconItem_MouseEnter(object sender, EventArgs e)
        {
            this.SkinName = isiPhone ? "imgiPhoneIconHighlight" : "imgAndroidIconHighlight";
        }

        private void DeviceIconItem_MouseLeave(object sender, EventArgs e)
        {
            this.SkinName = isiPhone ? "imgiPhoneIcon" : "imgAndroidIcon";
        }
    }
}
