/*
 * Shows a question dialog in one of two modes chosen by the constructor's flag. With the flag set,
 * the caller's message appears with a caller-captioned Export button and a Cancel button.
 * Otherwise a localized tip appears with an OK button and a don't-show-again checkbox, and the
 * caller's message is ignored. The flag is kept in hasTaskRung so the Load handler can centre
 * whichever buttons are visible. Export and OK end the dialog with DialogResult.OK, Cancel with
 * DialogResult.Cancel.
 */
using NewTunesGo;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.MessageBoxes
{
    public partial class FormToPlusQuestionForm : GHostForm
    {
        private IContainer components = null;

        private GLabel labInfo;

        private GButton btnCancel;

        private GButton btnExport;

        public GImage imgIcon;

        private GButton btnOk;

        private GCheckBox chbAskAgain;

        private GLabel gLabel1;

        /// <summary>
        /// Mode flag from the constructor, read again on Load to decide which buttons
        /// ArrangeButtons lays out.
        /// </summary>
        private bool hasTaskRung;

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
            this.labInfo = new GLabel();
            this.btnCancel = new GButton();
            this.btnExport = new GButton();
            this.imgIcon = new GImage();
            this.btnOk = new GButton();
            this.chbAskAgain = new GCheckBox();
            this.gLabel1 = new GLabel();
            this.imgIcon.BeginInit();
            base.SuspendLayout();
            this.labInfo.Font = new Font("Tahoma", 10f);
            this.labInfo.ForeColor = Color.FromArgb(140, 140, 140);
            this.labInfo.Location = new Point(96, 6);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new Size(387, 85);
            this.labInfo.TabIndex = 7;
            this.labInfo.Text = "Moving...";
            this.labInfo.TextAlign = ContentAlignment.MiddleLeft;
            this.btnCancel.BackgroundSkin = "BtnRound_v80";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
            this.btnCancel.Location = new Point(324, 121);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(120, 28);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnExport.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
            this.btnExport.Location = new Point(72, 121);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(120, 28);
            this.btnExport.TabIndex = 5;
            this.btnExport.Text = "Export";
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            this.imgIcon.ErrorImage = null;
            this.imgIcon.InitialImage = null;
            this.imgIcon.Location = new Point(8, 2);
            this.imgIcon.Margin = new Padding(0);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new Size(88, 109);
            this.imgIcon.SizeMode = PictureBoxSizeMode.AutoSize;
            this.imgIcon.SkinName = "InformationIconEx";
            this.imgIcon.TabIndex = 8;
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
            this.btnOk.Location = new Point(198, 121);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(120, 28);
            this.btnOk.TabIndex = 9;
            this.btnOk.Text = "OK";
            this.chbAskAgain.Font = new Font("Tahoma", 10f);
            this.chbAskAgain.ForeColor = Color.FromArgb(140, 140, 140);
            this.chbAskAgain.Location = new Point(96, 92);
            this.chbAskAgain.Name = "chbAskAgain";
            this.chbAskAgain.Size = new Size(19, 21);
            this.chbAskAgain.TabStop = true;
            this.chbAskAgain.Text = "don't show this again.";
            this.gLabel1.AutoSize = true;
            this.gLabel1.Font = new Font("Tahoma", 10f);
            this.gLabel1.ForeColor = Color.FromArgb(140, 140, 140);
            this.gLabel1.Location = new Point(112, 95);
            this.gLabel1.Name = "gLabel1";
            this.gLabel1.Size = new Size(55, 17);
            this.gLabel1.Text = "gLabel1";
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.ClientSize = new Size(493, 167);
            this.Font = new Font("Segoe UI", 9.5f);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            base.GControls.Add(this.labInfo);
            base.GControls.Add(this.btnCancel);
            base.GControls.Add(this.btnExport);
            base.GControls.Add(this.imgIcon);
            base.GControls.Add(this.btnOk);
            base.GControls.Add(this.chbAskAgain);
            base.GControls.Add(this.gLabel1);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormToPlusQuestionForm";
            this.SkinName = "SkinForm";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = " ";
            base.FormClosing += new FormClosingEventHandler(this.FormToPlusQuestionForm_FormClosing);
            base.Load += new EventHandler(this.FormToPlusQuestionForm_Load);
            this.imgIcon.EndInit();
            base.ResumeLayout(false);
        }

        public FormToPlusQuestionForm(string string_0, string string_1, bool bool_0)
        {
            this.InitializeComponent();
            this.Text = MediaConstants.InformationTitle;
            this.btnExport.Text = string_1;
            this.btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            this.btnOk.Text = ML.GetText("INF_OK", "OK");
            // The checkbox is only 19 pixels wide, so the caption the user sees comes from gLabel1
            // placed just to its right; both get the same text.
            this.chbAskAgain.Text = ML.GetText("INF_askAgainText", "Don't show this again");
            this.gLabel1.Text = ML.GetText("INF_askAgainText", "Don't show this again");
            this.hasTaskRung = bool_0;
            if (bool_0)
            {
                this.labInfo.Text = string_0;
                this.btnExport.Visible = true;
                this.btnCancel.Visible = true;
                this.btnOk.Visible = false;
                this.chbAskAgain.Visible = false;
                return;
            }
            this.labInfo.Text = ML.GetText("INF_formToPluginTipsEx", "Did you know you can switch from the main interface to the iTunes side plug-in? Use the toggle icon in the upper right comer to switch between the two. Try it out!");
            this.btnOk.Visible = true;
            this.btnOk.BackgroundSkin = "Button";
            this.chbAskAgain.Visible = true;
            this.btnExport.Visible = false;
            this.btnCancel.Visible = false;
        }

        private void ArrangeButtons(bool bool_0)
        {
            if (bool_0)
            {
                // Export and Cancel each get half the form width less a scaled 10-pixel gap as
                // both limits, then the pair plus gap is centred: with width 509, gap 10 and two
                // 120-pixel buttons, Export starts at (509-120-120-10)/2 = 129 and Cancel at
                // 129+120+10 = 259.
                int width = (base.Width - DpiScaler.Scale(10)) / 2;
                AppUtil.AutoSizeControlWidth(this.btnExport, width, width);
                AppUtil.AutoSizeControlWidth(this.btnCancel, width, width);
                this.btnExport.Left = (((base.Width - this.btnExport.Width) - this.btnCancel.Width) - DpiScaler.Scale(10)) / 2;
                this.btnCancel.Left = this.btnExport.Right + DpiScaler.Scale(10);
            }
            else
            {
                AppUtil.AutoSizeControlWidth(this.btnOk, base.Width, base.Width);
                // A single OK button is centred the same way: width 509 and button 120 give Left
                // (509-120)/2 = 194.
                this.btnOk.Left = (base.Width - this.btnOk.Width) / 2;
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Export has no DialogResult set in the designer, so this handler sets it; assigning
            // DialogResult on a modal form closes it.
            base.DialogResult = DialogResult.OK;
        }

        private void FormToPlusQuestionForm_Load(object sender, EventArgs e)
        {
            this.ArrangeButtons(this.hasTaskRung);
        }
    }
}
