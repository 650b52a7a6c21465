using WUL.Ctrls;

namespace ZALRELIN.UI.Controls
{
    partial class ToolkitControl
    {
        /** <summary> 
         * 必需的设计器变量。
         * </summary>
         */
        private System.ComponentModel.IContainer components = null;

        /** <summary> 
         * 清理所有正在使用的资源。
         * </summary>
         * <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
         */
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /** <summary> 
         * 设计器支持所需的方法 - 不要
         * 使用代码编辑器修改此方法的内容。
         * </summary>
         */
        private void InitializeComponent()
        {
            this.lbName = new GLabel();
            this.lbComments = new GLabel();
            this.imgIcon = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // lbName
            // 
            this.lbName.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lbName.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lbName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lbName.Location = new System.Drawing.Point(89, 3);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(234, 38);
            this.lbName.TabIndex = 2;
            this.lbName.Text = "CLEAN UP ITUNES LIBRARY";
            this.lbName.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lbComments
            // 
            this.lbComments.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lbComments.AutoHeight = true;
            this.lbComments.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbComments.Location = new System.Drawing.Point(89, 45);
            this.lbComments.Name = "lbComments";
            this.lbComments.Size = new System.Drawing.Size(234, 17);
            this.lbComments.TabIndex = 1;
            this.lbComments.Text = "Device's Music to iTunes";
            // 
            // imgIcon
            // 
            this.imgIcon.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.imgIcon.Location = new System.Drawing.Point(10, 15);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new System.Drawing.Size(73, 70);
            this.imgIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgIcon.SkinName = "btnCarPlay_V80";
            // 
            // ToolkitControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add((GControl)(this.lbComments));
            this.GControls.Add((GControl)(this.lbName));
            this.GControls.Add((GControl)(this.imgIcon));
            this.Name = "ToolkitControl";
            this.Size = new System.Drawing.Size(330, 100);
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private GLabel lbName;
        private GLabel lbComments;
        private WUL.Ctrls.GImage imgIcon;
    }
}
