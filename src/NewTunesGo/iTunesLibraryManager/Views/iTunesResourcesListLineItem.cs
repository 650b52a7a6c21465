/*
 * A list row that draws only a thin horizontal divider image, with its checkbox hidden and the row
 * disabled and unselectable, so it separates entries without reacting to input.
 */
namespace NewTunesGo.iTunesLibraryManager.Views
{
    using System.Windows.Forms;
    using WUL.Ctrls;

    public class iTunesResourcesListLineItem : GPhotoItem
    {
        private System.ComponentModel.IContainer components;
        private GImage imgSpiteLine;

        public iTunesResourcesListLineItem()
        {
            this.InitializeComponent();
            base.Enabled = false;
        }

        protected override void InitCheckBox(GCheckBox checkBox)
        {
            checkBox.Visible = false;
            base.InitCheckBox(checkBox);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The 2-pixel divider sits at y=16 in the 34-pixel row, and its left and right anchors
        /// stretch it to follow the row's width.
        /// </summary>
        private void InitializeComponent()
        {
            this.imgSpiteLine = new GImage();
            ((System.ComponentModel.ISupportInitialize)this.imgSpiteLine).BeginInit();
            base.SuspendLayout();
            this.imgSpiteLine.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.imgSpiteLine.Location = new System.Drawing.Point(0, 16);
            this.imgSpiteLine.Name = "imgSpiteLine";
            this.imgSpiteLine.Size = new System.Drawing.Size(827, 2);
            this.imgSpiteLine.SkinName = "imgSpliteLine";
            this.imgSpiteLine.TabIndex = 19;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.GControls.Add(this.imgSpiteLine);
            base.Name = "iTunesResourcesListLineItem";
            base.Selectable = false;
            base.Size = new System.Drawing.Size(827, 34);
            ((System.ComponentModel.ISupportInitialize)this.imgSpiteLine).EndInit();
            base.ResumeLayout(false);
        }
    }
}
