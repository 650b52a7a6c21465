/*
 * A details-view playlist row with three sub-items: a checkbox, an icon and the playlist name. The
 * base class's checkbox hooks are overridden to use the designer-made chkChecked, which is hidden
 * in LargeIcon view.
 */
using WUL.Ctrls;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using WUL.Ctrls.Styles;
using WUL.Localization;

namespace NewTunesGo.Controls
{
    [ToolboxItem(true)]
    public class PlaylistItem : GCustomListViewItem
    {
        ShuffleMode nType;
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        private WUL.Ctrls.GCustomListViewSubItem subItemCheckbox;
        private WUL.Ctrls.GCustomListViewSubItem subItemIcon;
        private WUL.Ctrls.GCustomListViewSubItem subItemText;
        private WUL.Ctrls.GCheckBox chkChecked;
        private WUL.Ctrls.GImage imgICON;
        private WUL.Ctrls.GLabel labPlName;
        /// <summary>
        /// The mode is stored after InitializeComponent has built the sub-items.
        /// </summary>
        public PlaylistItem(ShuffleMode nType)
        {
            InitializeComponent();
            this.nType = nType;
        }
        /// <summary>
        /// Hands the base class the existing designer checkbox instead of a new one.
        /// </summary>
        protected override GCheckBox InitCheckBox()
        {
            return chkChecked;
        }

        protected override void InitCheckBox(WUL.Ctrls.GCheckBox checkBox)
        {
            // The argument is ignored; chkChecked is always the one initialized.
            base.InitCheckBox(chkChecked);
            this.chkChecked.Visible = this.View != View.LargeIcon;
        }

        public string PLName
        {
            set
            {
                this.labPlName.Text = value;
            }
        }

        /// <summary>
        /// Takes a skin name, not an image.
        /// </summary>
        public string ICON
        {
            set
            {
                this.imgICON.SkinName = value;
            }
        }

        /// <summary>
        /// Each sub-item is added both as a child control and to SubItems; widths 30+29+146 = 205
        /// fit inside the 210-wide row.
        /// </summary>
        private void InitializeComponent()
        {
            this.subItemCheckbox = new WUL.Ctrls.GCustomListViewSubItem();
            this.chkChecked = new WUL.Ctrls.GCheckBox();
            this.subItemIcon = new WUL.Ctrls.GCustomListViewSubItem();
            this.imgICON = new WUL.Ctrls.GImage();
            this.subItemText = new WUL.Ctrls.GCustomListViewSubItem();
            this.labPlName = new WUL.Ctrls.GLabel();
            this.subItemCheckbox.SuspendLayout();
            this.subItemIcon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgICON)).BeginInit();
            this.subItemText.SuspendLayout();
            this.SuspendLayout();
            // 
            // subItemCheckbox
            // 
            this.subItemCheckbox.GControls.Add(this.chkChecked);
            this.subItemCheckbox.Name = "subItemCheckbox";
            this.subItemCheckbox.Width = 30;
            // 
            // chkChecked
            // 
            this.chkChecked.ContentLayout = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkChecked.Cursor = System.Windows.Forms.Cursors.Default;
            this.chkChecked.Location = new System.Drawing.Point(2, 1);
            this.chkChecked.Name = "chkChecked";
            this.chkChecked.Size = new System.Drawing.Size(26, 29);
            this.chkChecked.Spacing = 0;
            this.chkChecked.TabIndex = 3;
            this.chkChecked.TabStop = true;
            // 
            // subItemIcon
            // 
            this.subItemIcon.GControls.Add(this.imgICON);
            this.subItemIcon.Name = "subItemIcon";
            this.subItemIcon.Width = 29;
            // 
            // imgICON
            // 
            this.imgICON.Location = new System.Drawing.Point(3, 4);
            this.imgICON.Name = "imgICON";
            this.imgICON.Size = new System.Drawing.Size(22, 22);
            this.imgICON.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            // 
            // subItemText
            // 
            this.subItemText.GControls.Add(this.labPlName);
            this.subItemText.Name = "subItemText";
            this.subItemText.Width = 146;
            // 
            // labPlName
            // 
            this.labPlName.AutoSize = true;
            this.labPlName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labPlName.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labPlName.Location = new System.Drawing.Point(4, 0);
            this.labPlName.Name = "labPlName";
            this.labPlName.Size = new System.Drawing.Size(142, 33);
            this.labPlName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PlaylistItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.subItemCheckbox);
            this.GControls.Add(this.subItemIcon);
            this.GControls.Add(this.subItemText);
            this.Name = "PlaylistItem";
            this.Size = new System.Drawing.Size(210, 33);
            this.SubItems.Add(subItemCheckbox);
            this.SubItems.Add(subItemIcon);
            this.SubItems.Add(subItemText);
            this.View = View.Details;
            this.subItemCheckbox.ResumeLayout(false);
            this.subItemIcon.ResumeLayout(false);
            this.subItemIcon.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgICON)).EndInit();
            this.subItemText.ResumeLayout(false);
            this.subItemText.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
