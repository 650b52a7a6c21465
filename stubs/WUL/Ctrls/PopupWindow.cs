// Stand-in for the WUL UI library: PopupWindow, a drop-down (WinForms' ToolStripDropDown) that shows one control.
using System;
using System.Reflection;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    public class PopupWindow : ToolStripDropDown, IMessageFilter
    {
        public PopupWindow(Control content)
        {
            Padding = Padding.Empty;
            Margin = Padding.Empty;
            AutoSize = false;
            content.Dock = DockStyle.Fill;
            ToolStripControlHost host = new ToolStripControlHost(content) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false };
            Items.Add(host);
            // Nobody disposes a popup: undisposed, its buffers and host would be finalized after the windowing system is gone.
            Application.ApplicationExit += (sender, e) => Dispose();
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

        /// <summary>
        /// A popup that is not to take the focus leaves the keys to the control that has it. Mono's drop-down takes
        /// them as it opens, and with them the clicks outside it that close it; such a popup gives the keys back and
        /// closes on a click outside itself.
        /// </summary>
        protected override void OnOpened(EventArgs e)
        {
            if (!focusOnOpen)
            {
                typeof(ToolStrip).GetProperty("KeyboardActive", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, false);
                Application.RemoveMessageFilter(this);
                Application.AddMessageFilter(this);
            }
            base.OnOpened(e);
        }

        protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
        {
            Application.RemoveMessageFilter(this);
            base.OnClosed(e);
        }

        public bool PreFilterMessage(ref Message m)
        {
            if ((m.Msg == 0x201 || m.Msg == 0x204 || m.Msg == 0xA1) && AutoClose && !Bounds.Contains(MousePosition))
            {
                BeginInvoke(new MethodInvoker(() => Close(ToolStripDropDownCloseReason.AppClicked)));
            }
            return false;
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
