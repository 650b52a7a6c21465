/*
 * Frees native icon handles through User32 DestroyIcon, except under Mono, where it returns 1
 * without calling it.
 */
using System;
using System.Runtime.InteropServices;

public class NativeMethods
{
    [DllImport("User32.dll", EntryPoint = "DestroyIcon")]
    private static extern int DestroyIconNative(IntPtr hIcon);

    // Mono has no User32: there an icon handle is its own and is not freed this way.
    public static int DestroyIcon(IntPtr hIcon)
    {
        return Type.GetType("Mono.Runtime") == null ? DestroyIconNative(hIcon) : 1;
    }
}
