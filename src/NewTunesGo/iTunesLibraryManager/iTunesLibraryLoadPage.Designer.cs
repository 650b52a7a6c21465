namespace NewTunesGo.iTunesLibraryManager
{
    partial class iTunesLibraryLoadPage
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lbBigNum = new WUL.Ctrls.GLabel();
            this.lbExplanation = new WUL.Ctrls.GLabel();
            this.plTitle = new WUL.Ctrls.GPanel();
            this.imgRight = new WUL.Ctrls.GImage();
            this.imgLeft = new WUL.Ctrls.GImage();
            this.lbLibraryloadTitle = new WUL.Ctrls.GLabel();
            this.gPanel1 = new WUL.Ctrls.GPanel();
            this.plTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLeft)).BeginInit();
            this.gPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbBigNum
            // 
            this.lbBigNum.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lbBigNum.AutoSize = true;
            this.lbBigNum.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbBigNum.Font = new System.Drawing.Font("Microsoft Sans Serif", 42F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbBigNum.Location = new System.Drawing.Point(55, 0);
            this.lbBigNum.Name = "lbBigNum";
            this.lbBigNum.Size = new System.Drawing.Size(191, 130);
            this.lbBigNum.Text = "19850";
            this.lbBigNum.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbExplanation
            // 
            this.lbExplanation.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lbExplanation.AutoHeight = true;
            this.lbExplanation.AutoSize = true;
            this.lbExplanation.Font = new System.Drawing.Font("Segoe UI", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbExplanation.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
            this.lbExplanation.Location = new System.Drawing.Point(0, 245);
            this.lbExplanation.Name = "lbExplanation";
            this.lbExplanation.Size = new System.Drawing.Size(768, 21);
            this.lbExplanation.Text = "TunesGo is now analysing  your iTunes library.It takes a few seconds.";
            this.lbExplanation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // plTitle
            // 
            this.plTitle.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.plTitle.GControls.Add(this.lbBigNum);
            this.plTitle.GControls.Add(this.imgRight);
            this.plTitle.GControls.Add(this.imgLeft);
            this.plTitle.Location = new System.Drawing.Point(234, 73);
            this.plTitle.Name = "plTitle";
            this.plTitle.Size = new System.Drawing.Size(301, 130);
            // 
            // imgRight
            // 
            this.imgRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.imgRight.Location = new System.Drawing.Point(246, 0);
            this.imgRight.Name = "imgRight";
            this.imgRight.Size = new System.Drawing.Size(55, 130);
            this.imgRight.SkinName = "loadLibraryRightImage";
            // 
            // imgLeft
            // 
            this.imgLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.imgLeft.Location = new System.Drawing.Point(0, 0);
            this.imgLeft.Name = "imgLeft";
            this.imgLeft.Size = new System.Drawing.Size(55, 130);
            this.imgLeft.SkinName = "loadLibraryLeftImage";
            // 
            // lbLibraryloadTitle
            // 
            this.lbLibraryloadTitle.AutoSize = true;
            this.lbLibraryloadTitle.Font = new System.Drawing.Font("Segoe UI Symbol", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lbLibraryloadTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(185)))), ((int)(((byte)(185)))), ((int)(((byte)(185)))));
            this.lbLibraryloadTitle.Location = new System.Drawing.Point(30, 15);
            this.lbLibraryloadTitle.Name = "lbLibraryloadTitle";
            this.lbLibraryloadTitle.Size = new System.Drawing.Size(323, 25);
            this.lbLibraryloadTitle.Text = "Your music experience streamlined.";
            this.lbLibraryloadTitle.Visible = false;
            // 
            // gPanel1
            // 
            this.gPanel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.gPanel1.GControls.Add(this.plTitle);
            this.gPanel1.GControls.Add(this.lbExplanation);
            this.gPanel1.Location = new System.Drawing.Point(42, 59);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(768, 373);
            // 
            // iTunesLibraryLoadPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.lbLibraryloadTitle);
            this.GControls.Add(this.gPanel1);
            this.Name = "iTunesLibraryLoadPage";
            this.Size = new System.Drawing.Size(880, 504);
            this.plTitle.ResumeLayout(false);
            this.plTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLeft)).EndInit();
            this.gPanel1.ResumeLayout(false);
            this.gPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private WUL.Ctrls.GLabel lbBigNum;
        private WUL.Ctrls.GLabel lbExplanation;
        private WUL.Ctrls.GPanel plTitle;
        private WUL.Ctrls.GImage imgRight;
        private WUL.Ctrls.GImage imgLeft;
        private WUL.Ctrls.GLabel lbLibraryloadTitle;
        private WUL.Ctrls.GPanel gPanel1;
    }
}
