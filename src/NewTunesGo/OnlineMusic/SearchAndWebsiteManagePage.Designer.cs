namespace NewTunesGo.OnlineMusic
{
    partial class SearchAndWebsiteManagePage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBack = new WUL.Ctrls.GPanel();
            this.gRbtnMp3 = new WUL.Ctrls.GRadioButton();
            this.gRbtnMp4 = new WUL.Ctrls.GRadioButton();
            this.gLabel1 = new WUL.Ctrls.GLabel();
            this.gLabel2 = new WUL.Ctrls.GLabel();
            this.fpWebsiteHost = new WUL.Ctrls.GFlowLayoutPanel();
            this.txtkeyWord = new YoutubeSearchBox2();
            this.pnlBack.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBack
            // 
            this.pnlBack.BackColor = System.Drawing.Color.Transparent;
            this.pnlBack.GControls.Add(this.txtkeyWord);
            this.pnlBack.GControls.Add(this.gRbtnMp3);
            this.pnlBack.GControls.Add(this.gRbtnMp4);
            this.pnlBack.GControls.Add(this.gLabel1);
            this.pnlBack.GControls.Add(this.gLabel2);
            this.pnlBack.Location = new System.Drawing.Point(77, 16);
            this.pnlBack.Name = "pnlBack";
            this.pnlBack.Size = new System.Drawing.Size(800, 335);
            this.pnlBack.TabIndex = 1;
            // 
            // gRbtnMp3
            // 
            this.gRbtnMp3.AutoSize = true;
            this.gRbtnMp3.Checked = true;
            this.gRbtnMp3.Font = new System.Drawing.Font("Tahoma", 14F);
            this.gRbtnMp3.Location = new System.Drawing.Point(294, 184);
            this.gRbtnMp3.Name = "gRbtnMp3";
            this.gRbtnMp3.Size = new System.Drawing.Size(16, 16);
            this.gRbtnMp3.TabStop = true;
            // 
            // gRbtnMp4
            // 
            this.gRbtnMp4.AutoSize = true;
            this.gRbtnMp4.Font = new System.Drawing.Font("Tahoma", 8F);
            this.gRbtnMp4.Location = new System.Drawing.Point(445, 184);
            this.gRbtnMp4.Name = "gRbtnMp4";
            this.gRbtnMp4.Size = new System.Drawing.Size(16, 16);
            this.gRbtnMp4.TabIndex = 3;
            this.gRbtnMp4.TabStop = true;
            // 
            // gLabel1
            // 
            this.gLabel1.AutoSize = true;
            this.gLabel1.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.gLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(160)))), ((int)(((byte)(160)))));
            this.gLabel1.Location = new System.Drawing.Point(316, 183);
            this.gLabel1.Name = "gLabel1";
            this.gLabel1.Size = new System.Drawing.Size(39, 19);
            this.gLabel1.Text = "MP3";
            // 
            // gLabel2
            // 
            this.gLabel2.AutoSize = true;
            this.gLabel2.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.gLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(160)))), ((int)(((byte)(160)))));
            this.gLabel2.Location = new System.Drawing.Point(467, 183);
            this.gLabel2.Name = "gLabel2";
            this.gLabel2.Size = new System.Drawing.Size(39, 19);
            this.gLabel2.Text = "MP4";
            // 
            // fpWebsiteHost
            // 
            this.fpWebsiteHost.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.fpWebsiteHost.BackColor = System.Drawing.Color.Transparent;
            this.fpWebsiteHost.FloatScrollBar = true;
            this.fpWebsiteHost.Location = new System.Drawing.Point(3, 380);
            this.fpWebsiteHost.Name = "fpWebsiteHost";
            this.fpWebsiteHost.Size = new System.Drawing.Size(949, 115);
            this.fpWebsiteHost.WrapContents = false;
            // 
            // txtkeyWord
            // 
            this.txtkeyWord.SetPopupEnabled(true);
            this.txtkeyWord.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtkeyWord.Location = new System.Drawing.Point(90, 122);
            this.txtkeyWord.Name = "txtkeyWord";
            this.txtkeyWord.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.txtkeyWord.Size = new System.Drawing.Size(620, 42);
            this.txtkeyWord.TabIndex = 2;
            this.txtkeyWord.TabStop = true;
            // 
            // SearchAndWebsiteManagePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.fpWebsiteHost);
            this.GControls.Add(this.pnlBack);
            this.Name = "SearchAndWebsiteManagePage";
            this.Size = new System.Drawing.Size(955, 531);
            this.SizeChanged += new System.EventHandler(this.SearchAndWebsiteManagePage_SizeChanged);
            this.pnlBack.ResumeLayout(false);
            this.pnlBack.PerformLayout();
            this.ResumeLayout(false);

        }       

        #endregion

        private WUL.Ctrls.GPanel pnlBack;
        private WUL.Ctrls.GFlowLayoutPanel fpWebsiteHost;
        private System.ComponentModel.BackgroundWorker _bwInitWebsitesWorker;
        private YoutubeSearchBox2 txtkeyWord;
        private WUL.Ctrls.GRadioButton gRbtnMp3;
        private WUL.Ctrls.GRadioButton gRbtnMp4;
        private WUL.Ctrls.GLabel gLabel1;
        private WUL.Ctrls.GLabel gLabel2;

    }
}
