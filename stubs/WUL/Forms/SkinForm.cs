// Stand-in for the WUL UI library: SkinForm, a WinForms Form whose window transitions show or hide the window plainly.
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Threading;
using System.Windows.Forms;
using WUL.Localization;

namespace WUL.Forms
{
    [Flags]
    public enum WindowAnimateType
    {
        None = 0,
        AW_HOR_POSITIVE = 0x1,
        AW_HOR_NEGATIVE = 0x2,
        AW_VER_POSITIVE = 0x4,
        AW_VER_NEGATIVE = 0x8,
        AW_CENTER = 0x10,
        AW_SLIDE_FROM_LEFT = 0x100,
        AW_SLIDE_FROM_RIGHT = 0x200,
        AW_SLIDE_FROM_TOP = 0x400,
        AW_SLIDE_FROM_BOTTOM = 0x800,
        AW_SLIDE_TO_LEFT = 0x1000,
        AW_SLIDE_TO_RIGHT = 0x2000,
        AW_SLIDE_TO_TOP = 0x4000,
        AW_SLIDE_TO_BOTTOM = 0x8000,
        AW_HIDE = 0x10000,
        AW_ACTIVATE = 0x20000,
        AW_SLIDE = 0x40000,
        AW_BLEND = 0x80000,
        AW_STRETCH_IN = 0x100000,
        OpenFromLeftToRight = AW_SLIDE | AW_HOR_POSITIVE,
        Default = AW_BLEND
    }

    public enum WindowStateChangeAnimateType
    {
        AW_NONE
    }

    /// <summary>How a window appears, goes or changes state; the stand-in shows and hides it plainly.</summary>
    public class WindowTransition<T>
    {
        public T AnimateType { get; set; }

        public int Duration { get; set; }
    }

    /// <summary>
    /// Runs a delegate on a control's thread; does nothing once the control is gone. A control
    /// without a window yet (or whose window is being made) belongs to the UI thread: Mono's
    /// WinForms context sends to the thread that made the program's first control, and runs the
    /// call in place on that thread.
    /// </summary>
    internal static class SafeCaller
    {
        private static readonly SynchronizationContext UiContext = new WindowsFormsSynchronizationContext();

        public static object Invoke(Control control, Delegate method, object[] args)
        {
            if (control.IsDisposed || control.Disposing)
            {
                return null;
            }
            if (control.InvokeRequired)
            {
                return control.Invoke(method, args);
            }
            object result = null;
            UiContext.Send(delegate { result = method.DynamicInvoke(args); }, null);
            return result;
        }

        public static void BeginInvoke(Control control, Delegate method, object[] args)
        {
            if (control.IsDisposed || control.Disposing)
            {
                return;
            }
            if (control.IsHandleCreated)
            {
                control.BeginInvoke(method, args);
            }
            else
            {
                UiContext.Post(delegate { method.DynamicInvoke(args); }, null);
            }
        }
    }

    public class SkinForm : Form, WUL.Ctrls.IGControlContainer, IMessageFilter
    {
        public static TextRenderingHint DefaultTextRenderingHint { get; set; } = TextRenderingHint.SystemDefault;

        public static WindowTransition<WindowAnimateType> DefaultTransition { get; } = new WindowTransition<WindowAnimateType>();

        public SkinForm()
        {
            AppearTransition = new WindowTransition<WindowAnimateType> { AnimateType = DefaultTransition.AnimateType };
            ExitTransition = new WindowTransition<WindowAnimateType> { AnimateType = DefaultTransition.AnimateType };
            ML.LanguageChanged += OnLanguageChanged;
        }

        public event EventHandler LanguageChanged;

        public string SkinName { get; set; }

        public bool FullSkin { get; set; }

        public bool AllowDragResize { get; set; } = true;

        /// <summary>Without a close box the caption shows no window buttons.</summary>
        public bool CloseBox
        {
            get => ControlBox;
            set => ControlBox = value;
        }

        public WindowTransition<WindowAnimateType> AppearTransition { get; }

        public WindowTransition<WindowAnimateType> ExitTransition { get; }

        public WindowTransition<WindowStateChangeAnimateType> StateTransition { get; } = new WindowTransition<WindowStateChangeAnimateType>();

        public Control.ControlCollection GControls => Controls;

        public IntPtr ContainerHandle => Handle;

        /// <summary>The program's icon, taken from its executable.</summary>
        public Icon GetAppIcon()
        {
            try
            {
                return Icon.ExtractAssociatedIcon(Application.ExecutablePath) ?? Icon;
            }
            catch (Exception)
            {
                return Icon;
            }
        }

        public void SafeInvoke(MethodInvoker method)
        {
            SafeCaller.Invoke(this, method, null);
        }

        public object SafeInvoke(Delegate method, params object[] args)
        {
            return SafeCaller.Invoke(this, method, args);
        }

        public void SafeBeginInvoke(Delegate method, params object[] args)
        {
            SafeCaller.BeginInvoke(this, method, args);
        }

        protected virtual void OnShowWindow(ShowWindowEventArgs args)
        {
        }

        protected override void SetVisibleCore(bool value)
        {
            if (value != Visible && !IsDisposed)
            {
                OnShowWindow(new ShowWindowEventArgs(value));
            }
            base.SetVisibleCore(value);
        }

        /// <summary>
        /// A click on another of the program's windows takes the focus and the activation from a form shown
        /// beside them, as on Windows: Mono raises neither there, so drop-downs that close on them stayed open.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            Application.RemoveMessageFilter(this);
            if (Visible && !Modal)
            {
                Application.AddMessageFilter(this);
            }
            base.OnVisibleChanged(e);
        }

        public bool PreFilterMessage(ref Message m)
        {
            if ((m.Msg == 0x201 || m.Msg == 0x204 || m.Msg == 0xA1) && FromChildHandle(m.HWnd)?.TopLevelControl is Form form && form != this)
            {
                BeginInvoke(new MethodInvoker(delegate { OnLostFocus(EventArgs.Empty); OnDeactivate(EventArgs.Empty); }));
            }
            return false;
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            LanguageChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            ML.LanguageChanged -= OnLanguageChanged;
            Application.RemoveMessageFilter(this);
            base.Dispose(disposing);
        }
    }
}
