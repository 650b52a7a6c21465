/*
 * Callback getting a ComCallbackData passed by ref and marked In, plus a raw context pointer.
 */
using System;
using System.Runtime.InteropServices;

public delegate void ComStructCallback([In] ref ComCallbackData data, IntPtr context);
