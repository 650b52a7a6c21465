using WUL.Ctrls;

namespace NewTunesGo.CarPlaylistMgr
{
    partial class ConvertFormatSelectForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private GPanel pnlFormats;
        private GLabel labInfo;
        private GCheckBox ckbAsk;
        private GButton btnOk;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlFormats = new WUL.Ctrls.GPanel();
            this.labInfo = new WUL.Ctrls.GLabel();
            this.ckbAsk = new WUL.Ctrls.GCheckBox();
            this.btnOk = new WUL.Ctrls.GButton();
            this.SuspendLayout();
            // 
            // pnlFormats
            // 
            this.pnlFormats.BackColor = System.Drawing.Color.Transparent;
            this.pnlFormats.Location = new System.Drawing.Point(49, 59);
            this.pnlFormats.Name = "pnlFormats";
            this.pnlFormats.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.pnlFormats.Size = new System.Drawing.Size(407, 120);
            // 
            // labInfo
            // 
            this.labInfo.AutoSize = true;
            this.labInfo.Location = new System.Drawing.Point(46, 28);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new System.Drawing.Size(179, 13);
            this.labInfo.Text = "请选择车载设备支持的媒体格式:";
            // 
            // ckbAsk
            // 
            this.ckbAsk.AutoSize = true;
            this.ckbAsk.Location = new System.Drawing.Point(49, 189);
            this.ckbAsk.Name = "ckbAsk";
            this.ckbAsk.Size = new System.Drawing.Size(145, 22);
            this.ckbAsk.TabIndex = 1;
            this.ckbAsk.TabStop = true;
            this.ckbAsk.Text = "Don\'t ask me again";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(194, 226);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(113, 41);
            this.btnOk.Text = "Ok";
            // 
            // ConvertFormatSelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(501, 284);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.GControls.Add(this.pnlFormats);
            this.GControls.Add(this.labInfo);
            this.GControls.Add(this.ckbAsk);
            this.GControls.Add(this.btnOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConvertFormatSelectForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select support fomats";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConvertFormatSelectForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
