/*
 * Shows a fixed-size information dialog with an icon, a message, an OK button and a guide image
 * that depends on the language. The constructor first lets InitializeComponent build every control
 * with designer placeholders. It then overwrites the texts with localized strings and swaps the
 * guide image. Both later steps write to controls that exist only once InitializeComponent has
 * run.
 */
namespace NewTunesGo.MessageBoxes
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using NewTunesGo.Properties;
    using Syromex.CBS;
    using WUL.Ctrls;
    using WUL.Localization;

    public partial class DeviceSpaceClearGuideForm : GHostForm
    {
        /// <summary>
        /// Nothing here assigns a container, so it stays null and Dispose skips it.
        /// </summary>
        private IContainer components = null;
        private GImage imgGuide;
        private GButton btnOk;
        public GImage imgIcon;
        private GLabel labInfo;

        public DeviceSpaceClearGuideForm()
        {
            this.InitializeComponent();
            this.ApplyLocalizedTexts();
            this.ApplyGuideImage();
        }

        /// <summary>
        /// Each text is looked up by resource key with an English default passed alongside; this
        /// replaces the designer's placeholder texts.
        /// </summary>
        private void ApplyLocalizedTexts()
        {
            this.btnOk.Text = ML.GetText("INF_OK", "OK");
            this.Text = ML.GetText("INF_Information", "Information");
            this.labInfo.Text = ML.GetText("INF_MobelNoEnoughDisk", "There is no enough space for the device.");
        }

        private void ApplyGuideImage()
        {
            // Each listed language sets its own image and returns at once; English and any code
            // not listed reach the final assignment, which repeats the image InitializeComponent
            // already set.
            switch (LanguageProvider.ac())
            {
                case LanguageCode.Spanish:
                    this.imgGuide.Image = Resources.FlagSpain;
                    return;

                case LanguageCode.French:
                    this.imgGuide.Image = Resources.FlagFrance;
                    return;

                case LanguageCode.German:
                    this.imgGuide.Image = Resources.FlagGermany;
                    return;

                case LanguageCode.Japanese:
                    this.imgGuide.Image = Resources.FlagJapan;
                    return;

                case LanguageCode.Portuguese:
                    this.imgGuide.Image = Resources.FlagPortugal;
                    return;

                case LanguageCode.Italian:
                    this.imgGuide.Image = Resources.FlagItaly;
                    return;

                case LanguageCode.English:
                    this.imgGuide.Image = Resources.FlagEgypt;
                    return;
            }
            this.imgGuide.Image = Resources.FlagEgypt;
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
            this.imgGuide = new GImage();
            this.btnOk = new GButton();
            this.imgIcon = new GImage();
            this.labInfo = new GLabel();
            this.imgGuide.BeginInit();
            this.imgIcon.BeginInit();
            base.SuspendLayout();
            this.imgGuide.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
            this.imgGuide.Image = Resources.FlagEgypt;
            this.imgGuide.Location = new System.Drawing.Point(8, 0x9d);
            this.imgGuide.Name = "imgGuide";
            this.imgGuide.Size = new System.Drawing.Size(0x215, 0x6f);
            this.imgGuide.SizeMode = PictureBoxSizeMode.AutoSize;
            this.imgGuide.Click += new EventHandler(this.imgGuide_Click);
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Font = new System.Drawing.Font("Segoe UI", 14f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnOk.Location = new System.Drawing.Point(0xd7, 0x6b);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(120, 0x1c);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "Ok";
            this.imgIcon.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.imgIcon.ErrorImage = null;
            this.imgIcon.InitialImage = null;
            this.imgIcon.Location = new System.Drawing.Point(9, 4);
            this.imgIcon.Margin = new Padding(0);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new System.Drawing.Size(0x58, 0x6d);
            this.imgIcon.SizeMode = PictureBoxSizeMode.AutoSize;
            this.imgIcon.SkinName = "InformationIconEx";
            this.imgIcon.TabIndex = 3;
            this.labInfo.Font = new System.Drawing.Font("Segoe UI", 14f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labInfo.ForeColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.labInfo.Location = new System.Drawing.Point(100, 12);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new System.Drawing.Size(0x1ad, 0x49);
            this.labInfo.TabIndex = 4;
            this.labInfo.Text = "TunesGo is still working on some tasks for you. Are you sure you want to quit TunesGo?";
            this.labInfo.TextAlign = ContentAlignment.MiddleLeft;
            base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.ClientSize = new System.Drawing.Size(550, 0x10f);
            this.Cursor = Cursors.Hand;
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.FullSkin = true;
            base.GControls.Add(this.imgGuide);
            base.GControls.Add(this.btnOk);
            base.GControls.Add(this.imgIcon);
            base.GControls.Add(this.labInfo);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "DeviceSpaceClearGuideForm";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "DeviceSpaceClearGuideForm";
            this.imgGuide.EndInit();
            this.imgIcon.EndInit();
            base.ResumeLayout(false);
        }
    }
}
