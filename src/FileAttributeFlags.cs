/*
 * Combinable uint bit flags, so Flag0 | Flag4 gives 0x11; Flag11 holds a higher bit than Flag12.
 */
using System;

[Flags]
public enum FileAttributeFlags : uint {
    Flag0 = 1,
    Flag1 = 2,
    Flag2 = 4,
    Flag3 = 8,
    Flag4 = 0x10,
    Flag5 = 0x20,
    Flag6 = 0x40,
    Flag7 = 0x80,
    Flag8 = 0x100,
    Flag9 = 0x200,
    Flag10 = 0x2000,
    Flag11 = 0x8000,
    Flag12 = 0x4000,
    Flag13 = 0x10000,
    Flag14 = 0x20000
}
