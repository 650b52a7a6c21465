using System;
using System.Runtime.InteropServices;

public partial class PlaylistSyncTask
{
    private TrackCache trackCache;

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr memcmp(byte[] first, byte[] second, IntPtr count);
}
