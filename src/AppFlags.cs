// The program's own flags about the system it runs on.
using System;

public static class AppFlags
{
    /// <summary>
    /// The major version of the operating system.
    /// </summary>
    public static readonly int Current = Environment.OSVersion.Version.Major;

    /// <summary>
    /// True when the Windows shell is there to be told about changed folders.
    /// </summary>
    public static readonly bool c = Environment.OSVersion.Platform == PlatformID.Win32NT;
}
