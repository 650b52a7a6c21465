/*
 * COM interface over a named operation, declared in vtable order, so members must not be
 * reordered. The begin and complete calls pass an IComCallback plus a Guid, which LPStruct sends
 * as a pointer to the Guid; the cancel and pause calls pass only the callback and the name.
 */
using System;
using System.Runtime.InteropServices;

[ComImport, Guid("79eac9e7-baf9-11ce-8c82-00aa004ba90b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IComTransferSink {
    /// <summary>
    /// Failure HRESULTs surface as COMException; mode is the number of patterns passed in.
    /// </summary>
    void BeginTransfer([In, MarshalAs(UnmanagedType.Interface)] IComCallback callback, [In, MarshalAs(UnmanagedType.LPStruct)] Guid interfaceId, [In, MarshalAs(UnmanagedType.LPWStr)] string name, [In] int mode, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] patterns, [In] int reserved);
    void CancelTransfer([In] IComCallback callback, [In, MarshalAs(UnmanagedType.LPWStr)] string name);
    void CompleteTransfer([In, MarshalAs(UnmanagedType.Interface)] IComCallback callback, [In, MarshalAs(UnmanagedType.LPStruct)] Guid interfaceId, [In, MarshalAs(UnmanagedType.LPWStr)] string name);
    void PauseTransfer([In] IComCallback callback, [In, MarshalAs(UnmanagedType.LPWStr)] string name);
    /// <summary>
    /// Both out parameters come back as runtime-wrapped COM objects, while handle and source are
    /// passed in as given.
    /// </summary>
    void ResumeTransfer([In] IntPtr handle, [In, MarshalAs(UnmanagedType.LPWStr)] string name, [In, MarshalAs(UnmanagedType.Interface)] object source, [MarshalAs(UnmanagedType.Interface)] out object result, [MarshalAs(UnmanagedType.Interface)] out IComTransferItemEx item, [In] int reserved);
    /// <summary>
    /// data is a raw pointer passed through unmarshaled, alongside the current and total ints.
    /// </summary>
    void ReportProgress([In] int code, [In] IntPtr data, [In] int current, [In] int total);
    void QueryProgress([In] int code, [In] IntPtr data, out int progress, [In] int reserved);
}
