// Stand-in for the WUL UI library: Win32NativeMethods, doing each window call with WinForms' own means (Mono has no user32).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WUL.Forms
{
    public static class Win32NativeMethods
    {
        public const int GWL_HWNDPARENT = -8;
        public const int GWL_STYLE = -16;
        public const int GWL_EXSTYLE = -20;
        public const int WS_CHILD = 0x40000000;
        public const int WS_POPUP = unchecked((int)0x80000000);
        public const int WS_EX_TOOLWINDOW = 0x80;

        public static readonly HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);
        public static readonly HandleRef HWND_NOTOPMOST = new HandleRef(null, new IntPtr(-2));

        private static readonly Dictionary<long, int> longs = new Dictionary<long, int>();

        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            public RECT(Rectangle r)
            {
                left = r.Left;
                top = r.Top;
                right = r.Right;
                bottom = r.Bottom;
            }
        }

        private static Control Find(HandleRef hWnd)
        {
            return hWnd.Handle == IntPtr.Zero ? null : Control.FromHandle(hWnd.Handle);
        }

        public static IntPtr FindWindow(string className, string windowName)
        {
            foreach (Form form in Application.OpenForms)
            {
                if (windowName == null || form.Text == windowName)
                {
                    return form.Handle;
                }
            }
            return IntPtr.Zero;
        }

        public static IntPtr GetForegroundWindow()
        {
            Form form = Form.ActiveForm;
            return form == null ? IntPtr.Zero : form.Handle;
        }

        public static bool SetForegroundWindow(HandleRef hWnd)
        {
            Form form = Find(hWnd)?.FindForm();
            if (form == null)
            {
                return false;
            }
            form.Activate();
            return true;
        }

        /// <summary>SW_HIDE 0, SW_SHOWMAXIMIZED 3, SW_MINIMIZE 6 (or 2), SW_RESTORE 9; others show.</summary>
        public static bool ShowWindow(HandleRef hWnd, int cmdShow)
        {
            Control control = Find(hWnd);
            if (control == null)
            {
                return false;
            }
            bool wasVisible = control.Visible;
            Form form = control as Form;
            if (cmdShow == 0)
            {
                control.Visible = false;
                return wasVisible;
            }
            control.Visible = true;
            if (form != null)
            {
                if (cmdShow == 3)
                {
                    form.WindowState = FormWindowState.Maximized;
                }
                else if (cmdShow == 2 || cmdShow == 6)
                {
                    form.WindowState = FormWindowState.Minimized;
                }
                else if (cmdShow == 9 && form.WindowState == FormWindowState.Minimized)
                {
                    form.WindowState = FormWindowState.Normal;
                }
            }
            return wasVisible;
        }

        public static bool IsWindowVisible(HandleRef hWnd)
        {
            Control control = Find(hWnd);
            return control != null && control.Visible;
        }

        public static bool IsZoomed(HandleRef hWnd)
        {
            return (Find(hWnd) as Form)?.WindowState == FormWindowState.Maximized;
        }

        public static bool IsIconic(HandleRef hWnd)
        {
            return (Find(hWnd) as Form)?.WindowState == FormWindowState.Minimized;
        }

        /// <summary>The window's bounds in screen coordinates.</summary>
        public static bool GetWindowRect(HandleRef hWnd, ref Rectangle rect)
        {
            Control control = Find(hWnd);
            if (control == null)
            {
                return false;
            }
            rect = control.Parent == null ? control.Bounds : control.Parent.RectangleToScreen(control.Bounds);
            return true;
        }

        public static bool GetClientRect(HandleRef hWnd, ref Rectangle rect)
        {
            Control control = Find(hWnd);
            rect = control == null ? Rectangle.Empty : control.ClientRectangle;
            return control != null;
        }

        /// <summary>WinForms keeps no update region: the whole client area counts as to be painted.</summary>
        public static bool GetUpdateRect(HandleRef hWnd, ref Rectangle rect, bool erase)
        {
            return GetClientRect(hWnd, ref rect);
        }

        public static int MapWindowRect(HandleRef from, HandleRef to, ref Rectangle rect)
        {
            Control source = Find(from);
            Control target = Find(to);
            Rectangle screen = source == null ? rect : source.RectangleToScreen(rect);
            rect = target == null ? screen : target.RectangleToClient(screen);
            return 0;
        }

        public static IntPtr GetParent(HandleRef hWnd)
        {
            Control parent = Find(hWnd)?.Parent;
            return parent == null ? IntPtr.Zero : parent.Handle;
        }

        public static IntPtr SetParent(HandleRef hWnd, HandleRef newParent)
        {
            Control control = Find(hWnd);
            IntPtr old = GetParent(hWnd);
            if (control != null)
            {
                control.Parent = Find(newParent);
            }
            return old;
        }

        /// <summary>GW_CHILD (5) gives the first child window; other relations give none.</summary>
        public static IntPtr GetWindow(HandleRef hWnd, int cmd)
        {
            Control control = Find(hWnd);
            return cmd == 5 && control != null && control.Controls.Count > 0 ? control.Controls[0].Handle : IntPtr.Zero;
        }

        public static IntPtr GetWindowLong32(HandleRef hWnd, int index)
        {
            lock (longs)
            {
                if (longs.TryGetValue(Key(hWnd, index), out int value))
                {
                    return new IntPtr(value);
                }
            }
            Control control = Find(hWnd);
            if (index == GWL_STYLE && control != null)
            {
                return new IntPtr(control.Parent != null ? WS_CHILD : WS_POPUP);
            }
            return IntPtr.Zero;
        }

        /// <summary>Styles are kept per window; a window given a parent through GWL_HWNDPARENT gets that owner form.</summary>
        public static IntPtr SetWindowLong32(HandleRef hWnd, int index, int value)
        {
            IntPtr old = GetWindowLong32(hWnd, index);
            lock (longs)
            {
                longs[Key(hWnd, index)] = value;
            }
            if (index == GWL_HWNDPARENT && Find(hWnd) is Form form)
            {
                form.Owner = Find(new HandleRef(null, new IntPtr(value)))?.FindForm();
            }
            return old;
        }

        public static IntPtr SetWindowLong(HandleRef hWnd, int index, HandleRef value)
        {
            return SetWindowLong32(hWnd, index, value.Handle.ToInt32());
        }

        public static IntPtr GetClassLong(HandleRef hWnd, int index)
        {
            return GetWindowLong32(hWnd, 1000 + index);
        }

        public static IntPtr SetClassLong(HandleRef hWnd, int index, IntPtr value)
        {
            return SetWindowLong32(hWnd, 1000 + index, value.ToInt32());
        }

        private static long Key(HandleRef hWnd, int index)
        {
            return (hWnd.Handle.ToInt64() << 16) ^ (index & 0xffff);
        }

        /// <summary>Flags: SWP_NOSIZE 1, SWP_NOMOVE 2, SWP_SHOWWINDOW 0x40, SWP_HIDEWINDOW 0x80.</summary>
        public static bool SetWindowPos(HandleRef hWnd, HandleRef insertAfter, int x, int y, int cx, int cy, uint flags)
        {
            Control control = Find(hWnd);
            if (control == null)
            {
                return false;
            }
            if ((flags & 2) == 0)
            {
                control.Location = new Point(x, y);
            }
            if ((flags & 1) == 0)
            {
                control.Size = new Size(cx, cy);
            }
            if (insertAfter.Handle == HWND_NOTOPMOST.Handle && control is Form form)
            {
                form.TopMost = false;
            }
            if ((flags & 0x40) != 0)
            {
                control.Visible = true;
            }
            else if ((flags & 0x80) != 0)
            {
                control.Visible = false;
            }
            return true;
        }

        /// <summary>There is no device context to print into under WinForms' own painting.</summary>
        public static bool PrintWindow(HandleRef hWnd, HandleRef hdc, int flags)
        {
            return false;
        }

        /// <summary>WM_CLOSE (0x10) closes the form; other messages are not delivered.</summary>
        public static IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg == 0x10)
            {
                Find(hWnd)?.FindForm()?.Close();
            }
            return IntPtr.Zero;
        }

        public static IntPtr SendMessage(HandleRef hWnd, int msg, int wParam, int lParam)
        {
            return SendMessage(hWnd, msg, new IntPtr(wParam), new IntPtr(lParam));
        }

        public static IntPtr ShellExecute(HandleRef hWnd, string verb, string file, string parameters, string directory, int showCmd)
        {
            try
            {
                Process.Start(new ProcessStartInfo(file, parameters ?? string.Empty) { Verb = verb ?? string.Empty, WorkingDirectory = directory ?? string.Empty, UseShellExecute = true });
                return new IntPtr(33);
            }
            catch (Exception)
            {
                return new IntPtr(2);
            }
        }

        /// <summary>Moves a file; a removal delayed until the next restart (no new name) cannot be scheduled.</summary>
        public static bool MoveFileEx(string existingFileName, string newFileName, uint flags)
        {
            if (newFileName == null)
            {
                return false;
            }
            if ((flags & 1) != 0 && File.Exists(newFileName))
            {
                File.Delete(newFileName);
            }
            File.Move(existingFileName, newFileName);
            return true;
        }
    }

    public delegate void WndProcHandler(ref Message msg, ref bool handled);

    /// <summary>Subclasses a window through NativeWindow, offering each message to a handler first.</summary>
    public class WindowHooker : NativeWindow
    {
        private WndProcHandler handler;

        public void SubClass(IntPtr handle, WndProcHandler handler)
        {
            this.handler = handler;
            AssignHandle(handle);
        }

        protected override void WndProc(ref Message m)
        {
            bool handled = false;
            handler?.Invoke(ref m, ref handled);
            if (!handled)
            {
                base.WndProc(ref m);
            }
        }
    }

    public class ShowWindowEventArgs : EventArgs
    {
        public ShowWindowEventArgs(bool show)
        {
            Show = show;
        }

        public bool Show { get; }
    }
}
