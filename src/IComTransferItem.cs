/*
 * IUnknown-based COM interface whose member order fixes its vtable slots, and failure HRESULTs
 * throw. InitializeItem takes a name, an IComStreamSink, FileAttributeFlags and a raw context
 * pointer.
 */
using System;
using System.Runtime.InteropServices;

[ComImport, Guid("79EAC9E3-BAF9-11CE-8C82-00AA004BA90B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IComTransferItem {
    void InitializeItem([In, MarshalAs(UnmanagedType.LPWStr)] string name, [In, MarshalAs(UnmanagedType.Interface)] IComStreamSink streamSink, [In] IntPtr reserved, [In] FileAttributeFlags flags, [In] IntPtr context);
    void ReleaseItem([In] IntPtr handle);
    void SetItemRange([In] int start, [In] int end);
    void SetItemState([In] int state);
    void StartItem();
    void StopItem();
}
