using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using WUL.Ctrls;
using WUL.Ctrls.Html;

namespace NewTunesGo.CarPlaylistMgr
{
    partial class CarPlaylistItem
    {
        private System.ComponentModel.IContainer components = null;
        private GCustomListViewSubItem chkHeader;
        private GCustomListViewSubItem lsNameHeader;
        private GCheckBox chkCheck;
        private GImage imgState;
        private GLabel labsubSize;
        private GHtmlLabel labName;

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
            this.chkHeader = new WUL.Ctrls.GCustomListViewSubItem();
            this.chkCheck = new WUL.Ctrls.GCheckBox();
            this.lsNameHeader = new WUL.Ctrls.GCustomListViewSubItem();
            this.imgState = new WUL.Ctrls.GImage();
            this.labsubSize = new WUL.Ctrls.GLabel();
            this.labName = new WUL.Ctrls.Html.GHtmlLabel();
            this.chkHeader.SuspendLayout();
            this.lsNameHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgState)).BeginInit();
            this.SuspendLayout();
            // 
            // chkHeader
            // 
            this.chkHeader.GControls.Add(this.chkCheck);
            this.chkHeader.Name = "chkHeader";
            this.chkHeader.Width = 30;
            // 
            // chkCheck
            // 
            this.chkCheck.AutoSize = true;
            this.chkCheck.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chkCheck.Location = new System.Drawing.Point(4, 9);
            this.chkCheck.Name = "chkCheck";
            this.chkCheck.Size = new System.Drawing.Size(22, 22);
            this.chkCheck.TabIndex = 2;
            this.chkCheck.TabStop = true;
            // 
            // lsNameHeader
            // 
            this.lsNameHeader.GControls.Add(this.imgState);
            this.lsNameHeader.GControls.Add(this.labsubSize);
            this.lsNameHeader.GControls.Add(this.labName);
            this.lsNameHeader.Name = "lsNameHeader";
            this.lsNameHeader.Width = 316;
            // 
            // imgState
            // 
            this.imgState.Location = new System.Drawing.Point(284, 11);
            this.imgState.Name = "imgState";
            this.imgState.Size = new System.Drawing.Size(18, 18);
            this.imgState.TabIndex = 11;
            // 
            // labsubSize
            // 
            this.labsubSize.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labsubSize.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.labsubSize.Location = new System.Drawing.Point(211, 12);
            this.labsubSize.Name = "labsubSize";
            this.labsubSize.Size = new System.Drawing.Size(67, 17);
            this.labsubSize.TabIndex = 10;
            // 
            // labName
            // 
            this.labName.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.labName.Location = new System.Drawing.Point(14, 12);
            this.labName.Name = "labName";
            this.labName.Size = new System.Drawing.Size(193, 17);
            this.labName.TabIndex = 12;
            this.labName.TabStop = true;
            this.labName.Text = "gHtmlLabel1";
            // 
            // CarPlaylistItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.chkHeader);
            this.GControls.Add(this.lsNameHeader);
            this.Name = "CarPlaylistItem";
            this.Size = new System.Drawing.Size(366, 40);
            this.SubItems.Add(this.chkHeader);
            this.SubItems.Add(this.lsNameHeader);
            this.View = System.Windows.Forms.View.Details;
            this.chkHeader.ResumeLayout(false);
            this.chkHeader.PerformLayout();
            this.lsNameHeader.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgState)).EndInit();
            this.ResumeLayout(false);

        }
    }

}
