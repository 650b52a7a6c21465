/*
 * IUnknown-based COM interface whose declaration order fixes its vtable slots. Both methods return
 * the raw HRESULT instead of throwing, and QueryCallback yields an unwrapped interface pointer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComImport, ComVisible(false), Guid("00000001-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IComCallback {
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int QueryCallback([In, MarshalAs(UnmanagedType.Interface)] object source, [In, MarshalAs(UnmanagedType.LPStruct)] Guid interfaceId, out IntPtr result);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int SetCallbackEnabled([In] bool enabled);
}
