using System;
using System.Runtime.InteropServices;

public class NativeMethods
{
    [DllImport("User32.dll")]
    public static extern int DestroyIcon(IntPtr hIcon);
}
