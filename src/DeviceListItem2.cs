/*
 * A fixed-size list row that shows a skinned type image beside a device name, which is cut off
 * with an ellipsis when too long.
 */
using System.ComponentModel;
using System.Windows.Forms;
using WUL.Ctrls;

[ToolboxItem(true)]
public class DeviceListItem2 : GPhotoItem
{
	private IContainer components;

	public GImage TypeImage;

	public GLabel DeviceNameLabel;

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
		this.TypeImage = new GImage();
		this.DeviceNameLabel = new GLabel();
		((ISupportInitialize)this.TypeImage).BeginInit();
		base.SuspendLayout();
		this.TypeImage.Location = new System.Drawing.Point(6, 4);
		this.TypeImage.Name = "imgType";
		this.TypeImage.Size = new System.Drawing.Size(24, 26);
		this.TypeImage.SizeMode = PictureBoxSizeMode.CenterImage;
		this.TypeImage.SkinName = "imgAndroidBlogo";
		this.TypeImage.TabIndex = 12;
		this.DeviceNameLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
		this.DeviceNameLabel.AutoEllipsis = true;
		this.DeviceNameLabel.Location = new System.Drawing.Point(36, 10);
		this.DeviceNameLabel.Name = "lblDeviceName";
		this.DeviceNameLabel.Size = new System.Drawing.Size(173, 15);
		this.DeviceNameLabel.TabIndex = 11;
		this.DeviceNameLabel.Text = "DeviceName";
		this.DeviceNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.DeviceNameLabel.WordWrap = false;
		base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		base.GControls.Add(this.DeviceNameLabel);
		base.GControls.Add(this.TypeImage);
		base.Name = "DeviceListItemEx";
		base.Size = new System.Drawing.Size(215, 34);
		((ISupportInitialize)this.TypeImage).EndInit();
		base.ResumeLayout(false);
	}

	public DeviceListItem2(string skinName, string deviceName)
	{
		// This must run first, because it creates the image and label that the next two lines set.
		this.InitializeComponent();
		this.TypeImage.SkinName = skinName;
		this.DeviceNameLabel.Text = deviceName;
	}
}
