using WUL.Ctrls;

namespace NewTunesGo.Controls
{
    public partial class SelectDisplayItemForm
    {
        /// <summary>
        /// Keeps the user's choice of shown items in the settings (one key per item, in the
        /// section of the item kind) and lays the item's bar out again.
        /// </summary>
        private void ChangeItemVisibale(GControl itemControl, bool visible)
        {
            AppServices.Settings.WriteBool("DisplayItems" + this.nType, itemControl.Name ?? itemControl.ToolTip, visible);
            if (itemControl.Parent is System.Windows.Forms.Control parent)
            {
                parent.PerformLayout();
            }
        }
    }
}
