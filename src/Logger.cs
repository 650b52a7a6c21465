// The program's own logging: writes lines with their level to the trace listeners, which the
// program's start points at its log file.
using System;
using System.Diagnostics;

public static class Logger
{
    public static void b(string message, ZALRELIN.Common.LogLevel level)
    {
        Trace.WriteLine(string.Format("[{0}] {1}", level, message));
    }

    public static void b(string message, Exception exception)
    {
        Trace.WriteLine(string.Format("[{0}] {1} {2}", ZALRELIN.Common.LogLevel.Error, message, exception));
    }

    public static void a(Exception exception)
    {
        Trace.WriteLine(string.Format("[{0}] {1}", ZALRELIN.Common.LogLevel.Error, exception));
    }
}
