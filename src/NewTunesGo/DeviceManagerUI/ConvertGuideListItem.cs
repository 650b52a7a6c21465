/*
 * A list row control that shows three detail columns and a delete button, and passes the button's
 * click on as its own event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace NewTunesGo.DeviceManagerUI
{
    [ToolboxItem(true)]
    public class ConvertGuideListItem : GPhotoItem
    {
        private System.ComponentModel.IContainer components = null;
        private GCustomListViewSubItem lstSubName;
        private GCustomListViewSubItem lstSubFormat;
        private GCustomListViewSubItem lstSubSize; 
        private GButton btnDelete;
        public ConvertGuideListItem() { this.InitializeComponent(); }

        /// <summary>
        /// The components container is never filled here, so only the base disposal does any work.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing&&(components!=null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The delete button is anchored top-right at x 425 and 18 pixels wide, ending at 443
        /// inside the 460-wide row, so it keeps that offset from the right edge when the row
        /// resizes.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstSubName = new GCustomListViewSubItem();
            this.lstSubFormat = new GCustomListViewSubItem();
            this.lstSubSize = new GCustomListViewSubItem();
            this.btnDelete = new GButton();
            base.SuspendLayout();
            this.lstSubName.Name = "lstSubName";
            this.lstSubName.Text = "Name";
            this.lstSubName.Width = 0xf0;
            this.lstSubFormat.Name = "lstSubFormat";
            this.lstSubFormat.Text = "Format";
            this.lstSubFormat.Width = 90;
            this.lstSubSize.Name = "lstSubSize";
            this.lstSubSize.Text = "Size";
            this.lstSubSize.Width = 90;
            this.btnDelete.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnDelete.BackgroundSkin = "btncancel";
            this.btnDelete.Location = new System.Drawing.Point(0x1a9, 8);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(0x12, 0x12);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.GControls.Add(this.lstSubName);
            base.GControls.Add(this.lstSubFormat);
            base.GControls.Add(this.lstSubSize);
            base.GControls.Add(this.btnDelete);
            base.Name = "ConvertGuideListItem";
            base.Size = new System.Drawing.Size(460, 34);
            base.SubItems.Add(this.lstSubName);
            base.SubItems.Add(this.lstSubFormat);
            base.SubItems.Add(this.lstSubSize);
            base.View = View.Details;
            base.ResumeLayout(false);
        }
        /// <summary>
        /// Raises btnDeleteClick with this row as sender, not the button, and does nothing when no
        /// handler is attached.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (this.btnDeleteClick != null)
            {
                this.btnDeleteClick(this, e);
            }
        }

        public GCustomListViewItem AssItem
        {
            get; set;
        }

        public event EventHandler btnDeleteClick;
    }
}
