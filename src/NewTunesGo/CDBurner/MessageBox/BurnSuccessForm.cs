using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.CDBurner.MessageBox
{
	/// <summary>Tells the user how the burn ended: the disc is ready, or it could not be burned.</summary>
	public class BurnSuccessForm : GHostForm
	{
		public BurnSuccessForm(bool success)
		{
			GImage imgResult = new GImage();
			imgResult.Location = new Point(20, 24);
			imgResult.Size = new Size(48, 48);
			imgResult.SkinName = success ? "imgBurnSuccess" : "imgBurnFailed";
			GLabel labResult = new GLabel();
			labResult.Font = new Font("Segoe UI", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
			labResult.ForeColor = Color.FromArgb(32, 32, 32);
			labResult.Location = new Point(84, 24);
			labResult.Size = new Size(330, 48);
			labResult.TextAlign = ContentAlignment.MiddleLeft;
			labResult.Text = success ? ML.GetText("INF_BurnSuccess", "The CD has been burned successfully.") : ML.GetText("INF_BurnFailed", "Failed to burn the CD. Please check the disc and try again.");
			GButton btnOk = new GButton();
			btnOk.BackgroundSkin = "button";
			btnOk.Location = new Point(287, 100);
			btnOk.Size = new Size(136, 28);
			btnOk.Text = ML.GetText("INF_OK", "OK");
			btnOk.Click += delegate
			{
				base.DialogResult = DialogResult.OK;
			};
			this.Text = ML.GetText("INF_CDBurnMessageTitle", "Burn Audio CD");
			base.ClientSize = new Size(440, 146);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.BackColor = Color.White;
			base.GControls.Add(imgResult);
			base.GControls.Add(labResult);
			base.GControls.Add(btnOk);
			base.AcceptButton = btnOk;
		}
	}
}
