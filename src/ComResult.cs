/*
 * Three results numbered 0 to 2, marked ComVisible so COM clients see them.
 */
using System.Runtime.InteropServices;

[ComVisible(true)]
public enum ComResult {
    Result0,
    Result1,
    Result2
}
