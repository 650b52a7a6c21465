// The program's own browser helper data: the head of a browser cache entry (its size, source
// address and local file), as the cache lookup fills it in.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public struct CacheEntryInfo
{
    public int int_0;

    [MarshalAs(UnmanagedType.LPTStr)]
    public string string_0;

    [MarshalAs(UnmanagedType.LPTStr)]
    public string string_1;
}
