using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using WUL.Ctrls;

namespace NewTunesGo.Controls
{
    [ToolboxItem(true)]
    public partial class ListButtonControl : GUserControl
    {
        private WUL.Ctrls.GImage ImgIocn;
        private WUL.Ctrls.GPanel pnkBk;
        private WUL.Ctrls.GLabel labTitle;
        private WUL.Ctrls.GLabel labDesc;

        #region Plumbing

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose() ;
            }

            base.Dispose( disposing ) ;
        }

        #endregion
        private void InitializeComponent()
        {
            this.ImgIocn = new WUL.Ctrls.GImage();
            this.pnkBk = new WUL.Ctrls.GPanel();
            this.labTitle = new WUL.Ctrls.GLabel();
            this.labDesc = new WUL.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.ImgIocn)).BeginInit();
            this.pnkBk.SuspendLayout();
            this.SuspendLayout();
            // 
            // ImgIocn
            // 
            this.ImgIocn.Location = new System.Drawing.Point(21, 5);
            this.ImgIocn.Name = "ImgIocn";
            this.ImgIocn.Size = new System.Drawing.Size(73, 70);
            this.ImgIocn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.ImgIocn.SkinName = "btnDeviceInfoCopyMusic_V80";
            this.ImgIocn.TabIndex = 1;
            // 
            // pnkBk
            // 
            this.pnkBk.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right));
            this.pnkBk.GControls.Add(this.labTitle);
            this.pnkBk.GControls.Add(this.labDesc);
            this.pnkBk.Location = new System.Drawing.Point(95, 5);
            this.pnkBk.Name = "pnkBk";
            this.pnkBk.Size = new System.Drawing.Size(275, 70);
            // 
            // labTitle
            // 
            this.labTitle.AutoHeight = true;
            this.labTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.labTitle.DockWithMargin = true;
            this.labTitle.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.labTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.labTitle.Location = new System.Drawing.Point(3, 3);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(269, 17);
            this.labTitle.Text = "Copy Music from Device to iTunes";
            // 
            // labDesc
            // 
            this.labDesc.AutoHeight = true;
            this.labDesc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labDesc.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(182)))), ((int)(((byte)(182)))), ((int)(((byte)(182)))));
            this.labDesc.Location = new System.Drawing.Point(0, 23);
            this.labDesc.Name = "labDesc";
            this.labDesc.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.labDesc.Size = new System.Drawing.Size(275, 47);
            this.labDesc.TabIndex = 1;
            this.labDesc.Text = "Copy music and playlists from iOS/Android devices";
            // 
            // ListButtonControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.ImgIocn);
            this.GControls.Add(this.pnkBk);
            this.MinimumSize = new System.Drawing.Size(390, 66);
            this.Name = "ListButtonControl";
            this.Size = new System.Drawing.Size(390, 79);
            this.SizeChanged += new System.EventHandler(this.ListButtonControl_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.ImgIocn)).EndInit();
            this.pnkBk.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
