/*
 * A Yes/No confirmation dialog that keeps its "don't ask again" choice in static fields shared by
 * every instance. The constructor fills in the message and localized captions and, in FormModel
 * run mode, enlarges and reskins the form. Load then resizes and recenters the buttons, and
 * FormClosed stores the answer when the box is ticked.
 */
using WUL.Ctrls;
using WUL.Localization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace ZALRELIN.UI.DeviceResources.Files
{
	public class CopyFileConfirmForm : GHostForm
	{
		private IContainer components;

		private GLabel labTitle;

		private GButton btnNo;

		private GButton btnYes;

		private GImage imgIcon;

		private GCheckBox ckbAsk;

		/// <summary>
		/// Only FormClosed changes this, and only to false; nothing here sets it back to true.
		/// </summary>
		public static bool AskAgain = true;

		public static bool RememberedAnswer;

		public CopyFileConfirmForm(string message)
		{
			InitializeComponent();
			labTitle.Text = message;
			ckbAsk.Text = ML.GetText("INF_ApplytoAll", "Don't ask me again.");
			btnYes.Text = ML.GetText("INF_Yes", "Yes");
			btnNo.Text = ML.GetText("INF_No", "No");
			// Each new instance resets the remembered answer to true before any choice is made.
			RememberedAnswer = true;
			if (AppUtil.RunModel == RunModel.FormModel)
			{
				base.Size = new System.Drawing.Size(DpiScaler.Scale(500), DpiScaler.Scale(198));
				btnNo.Size = (btnYes.Size = new System.Drawing.Size(DpiScaler.Scale(120), DpiScaler.Scale(28)));
				labTitle.Width = base.Width - imgIcon.Width - DpiScaler.Scale(30);
				imgIcon.SkinName = "InformationIconEx";
				imgIcon.Left = DpiScaler.Scale(8);
				btnNo.BackgroundSkin = "BtnRound_v80";
				btnYes.BackgroundSkin = "Button";
				btnYes.Left = imgIcon.Right + (base.Width - imgIcon.Width - btnYes.Width * 2) / 2;
				btnNo.Left = btnYes.Right;
				base.SkinName = "SkinForm";
				base.Text = MediaConstants.InformationTitle;
			}
		}

		private void LayoutButtons()
		{
			if (AppUtil.RunModel == RunModel.FormModel)
			{
				int a = (base.Width - imgIcon.Width - DpiScaler.Scale(10)) / 2;
				AppUtil.AutoSizeControlWidth(btnNo, a, a);
				AppUtil.AutoSizeControlWidth(btnYes, a, a);
				// Centers the pair, with a scaled 10 px gap, in the space right of the icon. For
				// example, with a form 500 wide, an icon 76 wide at x 8 and buttons 120 each: 84 +
				// (500 - 76 - 250) / 2 = 171.
				btnYes.Left = imgIcon.Right + (base.Width - imgIcon.Width - btnYes.Width - btnNo.Width - DpiScaler.Scale(10)) / 2;
				btnNo.Left = btnYes.Right + DpiScaler.Scale(10);
			}
		}

		private void CopyFileConfirmForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// A Cancel result leaves the stored answer untouched even when the box is ticked.
			if (ckbAsk.Checked && base.DialogResult != DialogResult.Cancel)
			{
				AskAgain = false;
				RememberedAnswer = base.DialogResult == DialogResult.Yes;
			}
		}

		public bool ShowCheckBox
		{
			get
			{
				return ckbAsk.Visible;
			}
			set
			{
				ckbAsk.Visible = value;
			}
		}

		private void CopyFileConfirmForm_Load(object sender, EventArgs e)
		{
			LayoutButtons();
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
			this.labTitle = new GLabel();
			this.btnNo = new GButton();
			this.btnYes = new GButton();
			this.imgIcon = new GImage();
			this.ckbAsk = new GCheckBox();
			((ISupportInitialize)this.imgIcon).BeginInit();
			base.SuspendLayout();
			this.labTitle.Font = new Font("Segoe UI", 13f, FontStyle.Regular, GraphicsUnit.Pixel);
			this.labTitle.ForeColor = Color.FromArgb(140, 140, 140);
			this.labTitle.Location = new Point(80, 13);
			this.labTitle.Name = "labTitle";
			this.labTitle.Size = new Size(248, 63);
			this.labTitle.Text = "Moving...";
			this.labTitle.TextAlign = ContentAlignment.MiddleLeft;
			this.btnNo.BackgroundSkin = "BtnRound_v80";
			this.btnNo.DialogResult = DialogResult.No;
			this.btnNo.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
			this.btnNo.Location = new Point(212, 107);
			this.btnNo.Name = "btnNo";
			this.btnNo.Size = new Size(94, 28);
			this.btnNo.TabIndex = 2;
			this.btnNo.Text = "No";
			this.btnYes.DialogResult = DialogResult.Yes;
			this.btnYes.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
			this.btnYes.Location = new Point(110, 107);
			this.btnYes.Name = "btnYes";
			this.btnYes.Size = new Size(94, 28);
			this.btnYes.TabIndex = 1;
			this.btnYes.Text = "Yes";
			this.imgIcon.ErrorImage = null;
			this.imgIcon.InitialImage = null;
			this.imgIcon.Location = new Point(0, 2);
			this.imgIcon.Margin = new System.Windows.Forms.Padding(0);
			this.imgIcon.Name = "imgIcon";
			this.imgIcon.Size = new Size(76, 140);
			this.imgIcon.SizeMode = PictureBoxSizeMode.AutoSize;
			this.imgIcon.SkinName = "QuestionIcon";
			this.ckbAsk.AutoSize = true;
			this.ckbAsk.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
			this.ckbAsk.ForeColor = Color.FromArgb(140, 140, 140);
			this.ckbAsk.Location = new Point(77, 84);
			this.ckbAsk.Name = "ckbAsk";
			this.ckbAsk.Size = new Size(134, 22);
			this.ckbAsk.TabStop = true;
			this.ckbAsk.Text = "Don't ask me again";
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.CancelButton = this.btnNo;
			base.ClientSize = new Size(338, 147);
			base.CloseBox = false;
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.FullSkin = true;
			base.GControls.Add(this.labTitle);
			base.GControls.Add(this.btnNo);
			base.GControls.Add(this.btnYes);
			base.GControls.Add(this.imgIcon);
			base.GControls.Add(this.ckbAsk);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "CopyFileConfirmForm";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.SkinName = "SkinFormEx";
			base.StartPosition = FormStartPosition.CenterParent;
			base.Text = "Question";
			base.FormClosed += this.CopyFileConfirmForm_FormClosed;
			base.Load += this.CopyFileConfirmForm_Load;
			((ISupportInitialize)this.imgIcon).EndInit();
			base.ResumeLayout(false);
		}
	}
}
