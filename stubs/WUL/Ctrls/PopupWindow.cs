// Stand-in for the WUL UI library: PopupWindow, a drop-down (WinForms' ToolStripDropDown) that shows one control.
using System.Windows.Forms;

namespace WUL.Ctrls
{
    public class PopupWindow : ToolStripDropDown
    {
        public PopupWindow(Control content)
        {
            Padding = Padding.Empty;
            Margin = Padding.Empty;
            AutoSize = false;
            content.Dock = DockStyle.Fill;
            ToolStripControlHost host = new ToolStripControlHost(content) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false };
            Items.Add(host);
            SizeChanged += (sender, e) => host.Size = ClientSize;
            // Mono's host centres the control on the host's earlier height; the control fills the popup instead.
            LayoutCompleted += (sender, e) => content.Bounds = ClientRectangle;
        }

        private bool resizable = true;
        private bool focusOnOpen = true;
        private PermissionFlags showingAnimation;
        private PermissionFlags hidingAnimation;

        /// <summary>Whether the user may resize the popup.</summary>
        public void method_14(bool value)
        {
            resizable = value;
        }

        /// <summary>Whether the popup takes the focus when it opens.</summary>
        public void method_10(bool value)
        {
            focusOnOpen = value;
        }

        /// <summary>Animation when the popup opens; the stand-in shows it plainly.</summary>
        public void method_6(PermissionFlags animation)
        {
            showingAnimation = animation;
        }

        /// <summary>Animation when the popup closes; the stand-in hides it plainly.</summary>
        public void method_4(PermissionFlags animation)
        {
            hidingAnimation = animation;
        }
    }
}
