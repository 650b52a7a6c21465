using System;

/// <summary>
/// The kinds of data a minidump holds, as the dump writer's bits: FlagN is bit N-1.
/// </summary>
[Flags]
public enum MiniDumpFlags : uint
{
    Flag1 = 0x1,
    Flag3 = 0x4,
    Flag5 = 0x10,
    Flag6 = 0x20,
    Flag7 = 0x40,
    Flag10 = 0x200
}
