/*
 * Combinable flags whose names state their values, so Flag1 | Flag16 gives 17.
 */
using System;

[Flags]
public enum PermissionFlags {
    None,
    Flag1,
    Flag2,
    Flag4 = 4,
    Flag8 = 8,
    Flag16 = 0x10,
    Flag262144 = 0x40000,
    Flag524288 = 0x80000,
    Flag1048576 = 0x100000,
    Flag2097152 = 0x200000
}
