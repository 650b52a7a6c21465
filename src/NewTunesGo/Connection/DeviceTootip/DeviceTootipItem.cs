/*
 * Shows one device as a selectable list entry whose only visible part is a bold green name label.
 * The constructor that takes a Device3 keeps the device for the Device property and fills the
 * label from the DisplayName returned by its c() call. DevcieName reads and writes the label text
 * directly, so it can later differ from the device's own name.
 */
namespace NewTunesGo.Connection.DeviceTootip
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using WUL.Ctrls;

    [ToolboxItem(true)]
    public class DeviceTootipItem : GCustomListItem
    {
        private IContainer components = null;
        private Device3 device;
        private GLabel labDevcieName;

        /// <summary>
        /// The base handler runs first so that Selected already holds the new state when the skin
        /// is chosen.
        /// </summary>
        protected override void OnSelectedChanged(GCustomListSelectItemEventArgs e)
        {
            base.OnSelectedChanged(e);
            if (base.Selected)
            {
                base.BackgroundSkin = "NavigateNodeImg";
            }
            else
            {
                base.BackgroundSkin = string.Empty;
            }
        }

        public DeviceTootipItem()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() builds the label before its text is set, and sourceDevice must not be
        /// null because c() is called on it.
        /// </summary>
        public DeviceTootipItem(Device3 sourceDevice) : this()
        {
            this.device = sourceDevice;
            this.labDevcieName.Text = sourceDevice.c().DisplayName;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labDevcieName = new GLabel();
            base.SuspendLayout();
            this.labDevcieName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labDevcieName.AutoEllipsis = true;
            this.labDevcieName.AutoHeight = true;
            this.labDevcieName.Font = new System.Drawing.Font("Segoe UI", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.labDevcieName.ForeColor = System.Drawing.Color.FromArgb(0x23, 0xd7, 0x51);
            this.labDevcieName.Location = new System.Drawing.Point(0x11, 5);
            this.labDevcieName.Name = "labDevcieName";
            this.labDevcieName.Size = new System.Drawing.Size(0xa1, 0x13);
            this.labDevcieName.Text = "DevcieName";
            base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.GControls.Add(this.labDevcieName);
            base.Name = "DeviceTootipItem";
            base.Size = new System.Drawing.Size(0xc9, 0x1c);
            base.ResumeLayout(false);
        }

        public string DevcieName
        {
            get
            {
                return this.labDevcieName.Text;
            }
            set
            {
                this.labDevcieName.Text = value;
            }
        }

        public Device3 Device
        {
            get
            {
                return this.device;
            }
        }
    }
}
