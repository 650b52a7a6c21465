namespace ZALRELIN.UI.DeviceResources.Musics
{
    partial class MediaDetailsForm
    {
        private System.ComponentModel.IContainer components;
        private WUL.Ctrls.GListView detailList;
        private WUL.Ctrls.GHeader.GHeaderItem nameColumn;
        private WUL.Ctrls.GHeader.GHeaderItem valueColumn;
        private WUL.Ctrls.GButton btnClose;
        private WUL.Ctrls.GLabel labDeviceName;
        private System.Windows.Forms.ContextMenuStrip copyMenus;
        private System.Windows.Forms.ToolStripMenuItem miCopy;
        private WUL.Ctrls.GButton btnCopy;
        private WUL.Ctrls.GImage imgWait;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.detailList = new WUL.Ctrls.GListView();
            this.nameColumn = new WUL.Ctrls.GHeader.GHeaderItem();
            this.valueColumn = new WUL.Ctrls.GHeader.GHeaderItem();
            this.copyMenus = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.btnClose = new WUL.Ctrls.GButton();
            this.labDeviceName = new WUL.Ctrls.GLabel();
            this.btnCopy = new WUL.Ctrls.GButton();
            this.imgWait = new WUL.Ctrls.GImage();
            this.copyMenus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgWait)).BeginInit();
            this.SuspendLayout();
            // 
            // detailList
            // 
            this.detailList.BackColor = System.Drawing.Color.White;
            this.detailList.CheckSize = new System.Drawing.Size(22, 22);
            this.detailList.Columns.AddRange(new WUL.Ctrls.GHeader.GHeaderItem[] {
            this.nameColumn,
            this.valueColumn});
            this.detailList.ContextMenuStrip = this.copyMenus;
            this.detailList.EvenLineColor = System.Drawing.Color.FromArgb(243, 246, 250);
            this.detailList.ForeColor = System.Drawing.Color.FromArgb(160, 160, 160);
            this.detailList.GridLinesColor = System.Drawing.Color.White;
            this.detailList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.detailList.HighlightBackColor = System.Drawing.Color.FromArgb(235, 250, 231);
            this.detailList.HighlightForeColor = System.Drawing.Color.FromArgb(160, 160, 160);
            this.detailList.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(160, 160, 160);
            this.detailList.HotlightBackColor = System.Drawing.Color.FromArgb(247, 250, 253);
            this.detailList.ItemHeight = 22;
            this.detailList.Location = new System.Drawing.Point(16, 44);
            this.detailList.Name = "detailList";
            this.detailList.OddLineColor = System.Drawing.Color.White;
            this.detailList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.detailList.ShowZebras = true;
            this.detailList.Size = new System.Drawing.Size(465, 291);
            this.detailList.TabStop = true;
            this.detailList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.detailList_KeyDown);
            // 
            // nameColumn
            // 
            this.nameColumn.Name = "nameColumn";
            this.nameColumn.Text = "Name";
            this.nameColumn.Width = 120;
            // 
            // valueColumn
            // 
            this.valueColumn.Name = "valueColumn";
            this.valueColumn.Text = "Value";
            this.valueColumn.Width = 330;
            // 
            // copyMenus
            // 
            this.copyMenus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miCopy});
            this.copyMenus.Name = "copyMenus";
            this.copyMenus.Size = new System.Drawing.Size(107, 26);
            // 
            // miCopy
            // 
            this.miCopy.Name = "miCopy";
            this.miCopy.Size = new System.Drawing.Size(106, 22);
            this.miCopy.Text = "Copy";
            this.miCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.AutoSize = true;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnClose.Location = new System.Drawing.Point(376, 344);
            this.btnClose.MinimumSize = new System.Drawing.Size(75, 23);
            this.btnClose.Name = "btnClose";
            this.btnClose.Padding = new System.Windows.Forms.Padding(3);
            this.btnClose.Size = new System.Drawing.Size(100, 29);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            // 
            // labDeviceName
            // 
            this.labDeviceName.AutoEllipsis = true;
            this.labDeviceName.AutoSize = true;
            this.labDeviceName.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.labDeviceName.ForeColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.labDeviceName.Location = new System.Drawing.Point(14, 14);
            this.labDeviceName.MaximumSize = new System.Drawing.Size(470, 0);
            this.labDeviceName.Name = "labDeviceName";
            this.labDeviceName.Size = new System.Drawing.Size(44, 17);
            this.labDeviceName.Text = "Name";
            // 
            // btnCopy
            // 
            this.btnCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCopy.AutoSize = true;
            this.btnCopy.BackgroundSkin = "BtnRound_v80";
            this.btnCopy.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnCopy.Location = new System.Drawing.Point(16, 344);
            this.btnCopy.MinimumSize = new System.Drawing.Size(75, 23);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Padding = new System.Windows.Forms.Padding(3);
            this.btnCopy.Size = new System.Drawing.Size(143, 29);
            this.btnCopy.TabIndex = 1;
            this.btnCopy.Text = "Copy to clipboard";
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // imgWait
            // 
            this.imgWait.Location = new System.Drawing.Point(215, 170);
            this.imgWait.Name = "imgWait";
            this.imgWait.Size = new System.Drawing.Size(32, 31);
            this.imgWait.SkinName = "imgDeleteAnimate";
            this.imgWait.TabIndex = 3;
            // 
            // MediaDetailsForm
            // 
            this.AllowTransparency = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = (System.Windows.Forms.IButtonControl)this.btnClose;
            this.ClientSize = new System.Drawing.Size(496, 385);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.GControls.Add(this.detailList);
            this.GControls.Add(this.btnCopy);
            this.GControls.Add(this.btnClose);
            this.GControls.Add(this.labDeviceName);
            this.GControls.Add(this.imgWait);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MediaDetailsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Media details information";
            this.copyMenus.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgWait)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
