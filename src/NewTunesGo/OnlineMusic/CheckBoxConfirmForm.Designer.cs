using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using WUL.Ctrls;

namespace NewTunesGo.OnlineMusic
{
	public class CheckBoxConfirmForm : GHostForm
	{
		private System.ComponentModel.IContainer components;

		private GImage imgIcon;

		private GLabel labMessage;

		private GCheckBox chbox;

		private GButton btnYes;

		private GButton btnNo;

		private GLabel lbchboxText;

		public CheckBoxConfirmForm()
		{
			this.InitializeComponent();
		}

        public CheckBoxConfirmForm(string string_0, string string_1, string string_2, string string_3 = "Yes", string string_4 = "NO", bool bool_0 = false, bool bool_1 = false)
            : this()
		{
			this.labMessage.Text = string_0;
			this.lbchboxText.Text = string_1;
			this.Text = string_2;
			this.chbox.Checked = bool_0;
			if (bool_1)
			{
				this.btnYes.Text = string_4;
				this.btnYes.DialogResult = DialogResult.No;
				this.btnNo.Text = string_3;
				this.btnNo.DialogResult = DialogResult.Yes;
			}
			else
			{
				this.btnYes.Text = string_3;
				this.btnYes.DialogResult = DialogResult.Yes;
				this.btnNo.Text = string_4;
				this.btnNo.DialogResult = DialogResult.No;
			}
		}

		public bool IsCheck
		{
			get
			{
				return this.chbox.Checked;
			}
		}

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
			this.imgIcon = new GImage();
			this.labMessage = new GLabel();
			this.chbox = new GCheckBox();
			this.btnYes = new GButton();
			this.btnNo = new GButton();
			this.lbchboxText = new GLabel();
			((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
			base.SuspendLayout();
			this.imgIcon.ErrorImage = null;
			this.imgIcon.InitialImage = null;
			this.imgIcon.Location = new Point(0, 2);
			this.imgIcon.Margin = new Padding(0);
			this.imgIcon.Name = "imgIcon";
			this.imgIcon.Size = new Size(88, 109);
			this.imgIcon.SkinName = "InformationIconEx";
			this.imgIcon.TabIndex = 1;
			this.labMessage.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.labMessage.Font = new Font("Segoe UI", 13f, FontStyle.Regular, GraphicsUnit.Pixel);
			this.labMessage.ForeColor = Color.FromArgb(100, 100, 100);
			this.labMessage.Location = new Point(94, 2);
			this.labMessage.Name = "labMessage";
			this.labMessage.Size = new Size(396, 87);
			this.labMessage.TabIndex = 2;
			this.labMessage.Text = "Message";
			this.labMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.chbox.AutoSize = true;
			this.chbox.Font = new Font("Segoe UI Semibold", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.chbox.ForeColor = Color.FromArgb(150, 150, 150);
			this.chbox.Location = new Point(98, 95);
			this.chbox.Name = "chbox";
			this.chbox.Size = new Size(22, 22);
			this.chbox.TabStop = true;
			this.btnYes.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
			this.btnYes.BackColor = Color.Transparent;
			this.btnYes.DialogResult = DialogResult.Yes;
			this.btnYes.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel, 0);
			this.btnYes.Location = new Point(131, 128);
			this.btnYes.Name = "btnYes";
			this.btnYes.Size = new Size(120, 28);
			this.btnYes.TabIndex = 3;
			this.btnYes.Text = "Yes";
			this.btnNo.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
			this.btnNo.BackColor = Color.Transparent;
			this.btnNo.BackgroundSkin = "BtnRound_v80";
			this.btnNo.DialogResult = DialogResult.No;
			this.btnNo.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel, 0);
			this.btnNo.Location = new Point(264, 128);
			this.btnNo.Name = "btnNo";
			this.btnNo.Size = new Size(120, 28);
			this.btnNo.TabIndex = 4;
			this.btnNo.Text = "No";
			this.lbchboxText.AutoSize = true;
			this.lbchboxText.Font = new Font("Segoe UI", 13f, FontStyle.Regular, GraphicsUnit.Pixel);
			this.lbchboxText.ForeColor = Color.FromArgb(150, 150, 150);
			this.lbchboxText.Location = new Point(118, 98);
			this.lbchboxText.Name = "lbchboxText";
			this.lbchboxText.Size = new Size(54, 17);
			this.lbchboxText.Text = "gLabel1";
			this.lbchboxText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.ClientSize = new Size(515, 176);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.FullSkin = true;
			base.GControls.Add(this.imgIcon);
			base.GControls.Add(this.labMessage);
			base.GControls.Add(this.chbox);
			base.GControls.Add(this.btnYes);
			base.GControls.Add(this.btnNo);
			base.GControls.Add(this.lbchboxText);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "CheckBoxConfirmForm";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.SkinName = "SkinForm";
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "CheckBoxConfirmForm";
			base.Load += new EventHandler(this.CheckBoxConfirmForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
			base.ResumeLayout(false);
		}

		private void CheckBoxConfirmForm_Load(object sender, EventArgs e)
		{
		}
	}
}
