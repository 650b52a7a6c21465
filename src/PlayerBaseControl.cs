/*
 * A plain Control base that lets subclasses attach to or detach from an existing window handle by
 * calling Control's non-public WindowAssignHandle and WindowReleaseHandle through reflection.
 * After attaching, it syncs one bit of the window's class value with the control's
 * StandardDoubleClick style. Either method throws if reflection cannot find its target.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WUL.Forms;

[System.ComponentModel.ToolboxItem(false)]
[System.ComponentModel.DesignerCategory("Code")]
public class PlayerBaseControl : Control
{
    public PlayerBaseControl()
    {
    }

    protected void AssignWindowHandle(IntPtr handle, bool assignUniqueId)
    {
        Type type = typeof(Control);
        MethodInfo method = type.GetMethod("WindowAssignHandle", BindingFlags.Instance | BindingFlags.NonPublic);
        if (method != null)
        {
            method.Invoke(this, new object[]
            {
                handle,
                assignUniqueId
            });
            HandleRef wnd = new HandleRef(this, handle);
            // Reads the class value at index -26, then sets bit 8 when StandardDoubleClick is on,
            // or clears it with mask -9 (every bit except 8) when it is off.
            int num = (int)Win32NativeMethods.GetClassLong(wnd, -26);
            int num2 = num;
            if (GetStyle(ControlStyles.StandardDoubleClick))
            {
                num |= 8;
            }
            else
            {
                num &= -9;
            }

            // Writes back only when that bit actually changed, avoiding a needless class update.
            if (num != num2)
            {
                Win32NativeMethods.SetClassLong(new HandleRef(this, Handle), -26, (IntPtr)num);
            }
        } else
        {
            throw new System.Exception("The WindowAssignHandle method not Found.");
        }
    }

    protected void ReleaseWindowHandle()
    {
        Type type = typeof(Control);
        MethodInfo method = type.GetMethod("WindowReleaseHandle", BindingFlags.Instance | BindingFlags.NonPublic);
        if (method == null)
        {
            throw new Exception("The WindowReleaseHandle method not Found.");
        }

        method.Invoke(this, new object[0]);
    }
}
