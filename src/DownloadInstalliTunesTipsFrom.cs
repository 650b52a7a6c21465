/*
 * Shows a fixed, skinned dialog saying a required program is missing; its single button opens the
 * download page and closes the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

public class DownloadInstalliTunesTipsFrom : GHostForm
{
	private IContainer icontainer_0;

	private GLabel labInfo;

	private GButton btnDownloadIntall;

	private GImage imgIcon;

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.icontainer_0 != null)
		{
			this.icontainer_0.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.labInfo = new GLabel();
		this.btnDownloadIntall = new GButton();
		this.imgIcon = new GImage();
		((ISupportInitialize)this.imgIcon).BeginInit();
		base.SuspendLayout();
		this.labInfo.Font = new Font("Segoe UI", 13f, FontStyle.Regular, GraphicsUnit.Pixel);
		this.labInfo.ForeColor = Color.FromArgb(140, 140, 140);
		this.labInfo.Location = new Point(79, 10);
		this.labInfo.Name = "labInfo";
		this.labInfo.Size = new Size(337, 82);
		this.labInfo.Text = "Oops! It seems you've forgotten to install iTunes.  Download the latest iTunes from www.apple.com/itunes, then start TunesGo after the installation.";
		this.labInfo.TextAlign = ContentAlignment.MiddleLeft;
		this.btnDownloadIntall.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
		this.btnDownloadIntall.Location = new Point(173, 103);
		this.btnDownloadIntall.Name = "btnDownloadIntall";
		this.btnDownloadIntall.Size = new Size(134, 28);
		this.btnDownloadIntall.Text = "Download iTunes";
		this.btnDownloadIntall.Click += new EventHandler(this.btnDownloadIntall_Click);
		this.imgIcon.ErrorImage = null;
		this.imgIcon.InitialImage = null;
		this.imgIcon.Location = new Point(0, 2);
		this.imgIcon.Margin = new Padding(0);
		this.imgIcon.Name = "imgIcon";
		this.imgIcon.Size = new Size(76, 140);
		this.imgIcon.SizeMode = PictureBoxSizeMode.AutoSize;
		this.imgIcon.SkinName = "ImgTipsICON";
		this.imgIcon.TabIndex = 3;
		base.AcceptButton = this.btnDownloadIntall;
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		base.ClientSize = new Size(418, 147);
		base.CloseBox = false;
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.FullSkin = true;
		base.GControls.Add(this.labInfo);
		base.GControls.Add(this.btnDownloadIntall);
		base.GControls.Add(this.imgIcon);
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "DownloadInstalliTunesTipsFrom";
		base.Padding = new Padding(0, 25, 0, 0);
		base.ShowIcon = false;
		base.ShowInTaskbar = false;
		base.SkinName = "SkinFormEx";
		base.StartPosition = FormStartPosition.CenterScreen;
		((ISupportInitialize)this.imgIcon).EndInit();
		base.ResumeLayout(false);
	}

	public DownloadInstalliTunesTipsFrom()
	{
		this.InitializeComponent();
	}

	private void btnDownloadIntall_Click(object sender, EventArgs e)
	{
		string url = "http://www.apple.com/cn/itunes/download/";
		DpiScaler.OpenUrl(url, false);
		// The form sets CloseBox off, so this Close is the usual way out; Enter also reaches it
		// through AcceptButton.
		base.Close();
	}
}
