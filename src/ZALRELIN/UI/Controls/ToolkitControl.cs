/*
 * Tool tile showing a title, a description and an icon, whose texts and icon skin are set from
 * outside through Title, Comments and IconSkin. The background skin follows the pointer: hover and
 * press set different skins, and leaving clears it.
 */
using System;
using System.Windows.Forms;
using WUL.Ctrls;

namespace ZALRELIN.UI.Controls
{
    /** <summary>
     * 综合工具按钮，显示标题及相关简介等,可外部自定义按钮信息。
     * </summary>
     */
    [System.ComponentModel.ToolboxItem(true)]
    public partial class ToolkitControl : GUserControl
    {
        /** <summary>
         * 构造函数
         * </summary>
         */
        public ToolkitControl()
        {
            InitializeComponent();
            this.HandleMessage = true;
        }
        
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.BackgroundSkin = "TBBackgound";
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.BackgroundSkin = string.Empty;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The pressed skin remains until the pointer leaves and OnMouseLeave clears it.
            this.BackgroundSkin = "TBBackgound(1)";
        }
        /// <summary>
        /// Title, Comments and IconSkin read and write the designer-made label and image controls
        /// directly.
        /// </summary>
        public string Title
        {
            get { return this.lbName.Text; }
            set { this.lbName.Text = value; }
        }
        public string Comments
        {
            get { return this.lbComments.Text; }
            set { this.lbComments.Text = value; }
        }
        public string IconSkin
        {
            get { return this.imgIcon.SkinName; }
            set { this.imgIcon.SkinName = value; }
        }
    }
}
