/*
 * Shows a caller-supplied message in an HTML label beside an information icon, with one button
 * whose caption the caller also supplies and which returns DialogResult.OK. The label sits inside
 * a panel, grows only in height, and is re-centred vertically whenever its size changes.
 */
namespace NewTunesGo.MessageBoxes
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using WUL.Ctrls;
    using WUL.Ctrls.Html;

    public class HtmlLableMessageForm : GHostForm
    {
        private IContainer components = null;
        private GImage imgIcon;
        private GHtmlLabel labInfo;
        private GButton btnRestore;
        private GPanel gPanel1;

        public HtmlLableMessageForm(string string_0, string string_1)
        {
            this.InitializeComponent();
            this.labInfo.Text = string_0;
            this.btnRestore.Text = string_1;
        }

        private void btnRestore_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.OK;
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
            this.imgIcon = new GImage();
            this.labInfo = new GHtmlLabel();
            this.btnRestore = new GButton();
            this.gPanel1 = new GPanel();
            this.imgIcon.BeginInit();
            this.gPanel1.SuspendLayout();
            base.SuspendLayout();
            this.imgIcon.ErrorImage = null;
            this.imgIcon.InitialImage = null;
            this.imgIcon.Location = new System.Drawing.Point(9, 53);
            this.imgIcon.Margin = new Padding(0);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new System.Drawing.Size(0x58, 0x6d);
            this.imgIcon.SizeMode = PictureBoxSizeMode.AutoSize;
            this.imgIcon.SkinName = "InformationIconEx";
            this.imgIcon.TabIndex = 6;
            this.labInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labInfo.AutoSizeHeightOnly = true;
            this.labInfo.Font = new System.Drawing.Font("Segoe UI", 16f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.labInfo.ForeColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.labInfo.Location = new System.Drawing.Point(3, 3);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new System.Drawing.Size(0x1ac, 0x15);
            this.labInfo.TabIndex = 7;
            this.labInfo.TabStop = true;
            this.labInfo.Text = "Moving...";
            this.labInfo.SizeChanged += new EventHandler(this.labInfo_SizeChanged);
            this.btnRestore.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnRestore.DialogResult = DialogResult.OK;
            this.btnRestore.Font = new System.Drawing.Font("Segoe UI", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnRestore.Location = new System.Drawing.Point(0x18c, 0xd9);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new System.Drawing.Size(120, 0x1c);
            this.btnRestore.TabIndex = 5;
            this.btnRestore.Text = "OK";
            this.btnRestore.Click += new EventHandler(this.btnRestore_Click);
            this.gPanel1.GControls.Add(this.labInfo);
            this.gPanel1.Location = new System.Drawing.Point(100, 0x17);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(0x1af, 170);
            base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.ClientSize = new System.Drawing.Size(563, 270);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            base.GControls.Add(this.imgIcon);
            base.GControls.Add(this.btnRestore);
            base.GControls.Add(this.gPanel1);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "HtmlLableMessageForm";
            this.SkinName = "SkinForm";
            base.StartPosition = FormStartPosition.CenterParent;
            this.imgIcon.EndInit();
            this.gPanel1.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        private void labInfo_SizeChanged(object sender, EventArgs e)
        {
            // Height 170 and label 21 give Top (170-21)/2 = 74; a label taller than the panel gets
            // a negative Top and overflows both edges equally.
            this.labInfo.Top = (this.gPanel1.Height - this.labInfo.Height) / 2;
        }
    }
}
