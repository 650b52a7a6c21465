/*
 * Extends IComTransferItem. Only GetItemInfo keeps PreserveSig: it returns its HRESULT and fills a
 * caller buffer of bufferSize, while the other three methods throw on failure.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComImport, Guid("79EAC9E4-BAF9-11CE-8C82-00AA004BA90B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IComTransferItemEx : IComTransferItem {
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int GetItemInfo(IntPtr buffer, uint bufferSize, out uint written);
    void GetItemSize(long offset, int origin, out ulong size);
    void SetItemPriority(int priority);
    void FinishItem();
}
