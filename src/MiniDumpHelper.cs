/*
 * Produces crash dumps, either by launching a separate dumper executable for a given process or by
 * writing a dump of the current process through dbghelp's MiniDumpWriteDump. WriteDump creates the
 * file, WriteDumpForMode turns the mode into flags, and WriteDumpWithFlags makes the native call,
 * attaching the exception being handled when there is one. A failed write deletes the file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

internal static class MiniDumpHelper
{
    /// <summary>
    /// Managed form of the exception record MiniDumpWriteDump takes: thread id, exception pointers
    /// and a Win32 BOOL, laid out sequentially with 4-byte packing as the native call reads it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    private struct MiniDumpExceptionInfo
    {
        public uint ThreadId;

        public IntPtr ExceptionPointers;

        /// <summary>
        /// Marshaled as a 4-byte Win32 BOOL rather than a 1-byte bool, keeping the size the native
        /// struct expects.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool HasExceptionPointers;
    }

    /// <summary>
    /// Starts the dumper with a hidden window and returns Process.Start's result without waiting.
    /// DumpFile and LogFile are quoted together with their keys, so paths containing spaces stay
    /// single arguments; PID and Version are not quoted.
    /// </summary>
    public static bool StartDumpProcess(int processId, string version, string dumperPath, string dumpFile, string logFile)
    {
        Process process = new Process();
        process.StartInfo.FileName = dumperPath;
        process.StartInfo.Arguments = string.Format("PID={0} Version={1} \"DumpFile={2}\" \"LogFile={3}\"", new object[]
        {
            processId,
            version,
            dumpFile,
            logFile
        });
        process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
        return process.Start();
    }

    public static bool WriteDump(string dumpFile, MiniDumpMode mode)
    {
        bool result;
        // Mode0 returns before any file is created, so no empty dump file is left.
        if (mode == MiniDumpMode.Mode0)
        {
            result = false;
        }
        else
        {
            bool flag = false;
            // FileMode.Create truncates an existing file of the same name.
            using (FileStream fileStream = new FileStream(dumpFile, FileMode.Create, FileAccess.Write))
            {
                flag = MiniDumpHelper.WriteDumpForMode(fileStream.SafeFileHandle, mode);
            }
            // The using block has already closed the stream, which lets File.Delete remove a
            // failed dump.
            if (flag)
            {
                result = true;
            }
            else
            {
                File.Delete(dumpFile);
                result = false;
            }
        }
        return result;
    }

    private static bool WriteDumpForMode(SafeHandle fileHandle, MiniDumpMode mode)
    {
        bool result;
        switch (mode)
        {
            case MiniDumpMode.Mode0:
                result = false;
                break;
            case MiniDumpMode.Mode1:
                result = MiniDumpHelper.WriteDumpWithFlags(fileHandle, MiniDumpFlags.Flag5 | MiniDumpFlags.Flag7);
                break;
            case MiniDumpMode.Mode2:
                {
                    if (Debugger.IsAttached)
                    {
                        result = MiniDumpHelper.WriteDumpWithFlags(fileHandle, MiniDumpFlags.Flag1 | MiniDumpFlags.Flag3 | MiniDumpFlags.Flag6);
                    }
                    else
                    {
                        result = MiniDumpHelper.WriteDumpWithFlags(fileHandle, MiniDumpFlags.Flag1 | MiniDumpFlags.Flag3 | MiniDumpFlags.Flag6 | MiniDumpFlags.Flag10);
                    }
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException("dumpType");
        }
        return result;
    }

    private static bool WriteDumpWithFlags(SafeHandle fileHandle, MiniDumpFlags flags)
    {
        bool result;
        Process currentProcess = Process.GetCurrentProcess();

        IntPtr handle = currentProcess.Handle;

        uint id = (uint)currentProcess.Id;
        MiniDumpHelper.MiniDumpExceptionInfo exceptionInfo;
        exceptionInfo.ThreadId = MiniDumpHelper.GetCurrentThreadId();
        exceptionInfo.HasExceptionPointers = false;
        exceptionInfo.ExceptionPointers = IntPtr.Zero;
        // GetExceptionPointers returns zero when no exception is being handled, which selects the
        // overload that passes no exception record.
        exceptionInfo.ExceptionPointers = Marshal.GetExceptionPointers();

        bool flag = false;
        try
        {
            if (exceptionInfo.ExceptionPointers == IntPtr.Zero)
            {
                flag = MiniDumpHelper.MiniDumpWriteDump(handle, id, fileHandle, (uint)flags, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            }
            else
            {
                flag = MiniDumpHelper.MiniDumpWriteDump(handle, id, fileHandle, (uint)flags, ref exceptionInfo, IntPtr.Zero, IntPtr.Zero);
            }
        }
        catch (DllNotFoundException)
        {
            result = false;
            return result;
        }
        result = (flag ? true : false);

        return result;
    }

    /// <summary>
    /// Two overloads of one export: one passes the exception record by reference, and the other
    /// allows IntPtr.Zero when there is none.
    /// </summary>
    [DllImport("dbghelp.dll", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    private static extern bool MiniDumpWriteDump(IntPtr processHandle, uint processId, SafeHandle fileHandle, uint dumpType, ref MiniDumpHelper.MiniDumpExceptionInfo exceptionParam, IntPtr userStreamParam, IntPtr callbackParam);

    [DllImport("dbghelp.dll", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    private static extern bool MiniDumpWriteDump(IntPtr processHandle, uint processId, SafeHandle fileHandle, uint dumpType, IntPtr exceptionParam, IntPtr userStreamParam, IntPtr callbackParam);

    /// <summary>
    /// Native OS thread id, which the exception record needs in place of a managed thread id.
    /// </summary>
    [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
    private static extern uint GetCurrentThreadId();
}
