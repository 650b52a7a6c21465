/*
 * IUnknown-based COM interface whose member order fixes its vtable slots; none of its methods uses
 * PreserveSig, so a failure HRESULT from any method is thrown as an exception.
 */
using System;
using System.Runtime.InteropServices;

[ComImport, Guid("79EAC9E5-BAF9-11CE-8C82-00AA004BA90B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IComStreamSink {
    void OpenStream([In] IntPtr handle);
    void WriteStreamName([In] int index, [In, MarshalAs(UnmanagedType.LPWStr)] string name);
    void SeekStream([In] ChunkKind kind, [In] int offset, [In] int origin);
    void ReadStreamName([In] int index, [In] int length, [In, MarshalAs(UnmanagedType.LPWStr)] string name);
}
