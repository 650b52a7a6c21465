/*
 * Flags with None at 0, Flag1 at 1 and Flag2 at 2; setting both gives 3.
 */
using System;

[Flags]
public enum NodeFlags {
    None,
    Flag1,
    Flag2
}
