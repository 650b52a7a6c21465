/*
 * COM interface keyed by a string, whose declaration order fixes its vtable slots, so members must
 * not be reordered. Two calls fill a caller-supplied char buffer and report a written count, one
 * takes a key and field with no buffer, and one passes a raw pointer with a size. All four methods
 * keep PreserveSig and return the HRESULT as an int, so callers must check it instead of catching
 * exceptions.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("79eac9ec-baf9-11ce-8c82-00aa004ba90b")]
public interface IComDeviceStore {
    /// <summary>
    /// SizeParamIndex 4 names bufferSize as the buffer length; written receives the count the
    /// callee reports.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int ReadDeviceData([In, MarshalAs(UnmanagedType.LPWStr)] string key, [In] DeviceDataKind dataKind, [In] int flags, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.LPWStr, SizeParamIndex=4)] char[] buffer, [In] int bufferSize, out int written, [In] int reserved);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int ReadDeviceField([In, MarshalAs(UnmanagedType.LPWStr)] string key, [In, MarshalAs(UnmanagedType.LPWStr)] string field, [In] int flags, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.LPWStr, SizeParamIndex=4)] char[] buffer, [In] int bufferSize, out int written, [In] int reserved);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    int DeleteDeviceField([In, MarshalAs(UnmanagedType.LPWStr)] string key, [In, MarshalAs(UnmanagedType.LPWStr)] string field, [In] int flags);

    /// <summary>
    /// data must point to memory that stays valid for the whole call and matches dataSize.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int WriteDeviceData([In, MarshalAs(UnmanagedType.LPWStr)] string key, DeviceWriteKind writeKind, [In] int flags, [In] System.IntPtr data, [In] int dataSize, out int written, [In] int reserved);
}
