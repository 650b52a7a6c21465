using System.Runtime.InteropServices;

/// <summary>
/// The data block that a COM callback passes by reference (ComStructCallback).
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct ComCallbackData
{
}
