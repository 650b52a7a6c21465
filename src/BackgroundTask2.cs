// The program's own task framework: an operation that runs in the background (a task of the
// program, a task list item or a device operation), which can be waited on and cancelled.
using System;

public interface BackgroundTask2 : IAsyncResult, IDisposable, IProgressReporter
{
    /// <summary>
    /// The operation's name.
    /// </summary>
    string i();

    /// <summary>
    /// True once the operation was cancelled.
    /// </summary>
    bool m();

    /// <summary>
    /// True once the operation has completed successfully.
    /// </summary>
    bool k();

    /// <summary>
    /// Waits until the operation has completed; true when it succeeded.
    /// </summary>
    bool o();

    /// <summary>
    /// Waits at most timeout milliseconds (-1 for no limit); true when the operation succeeded.
    /// </summary>
    bool b(int timeout);

    /// <summary>
    /// Asks the operation to stop.
    /// </summary>
    void n();
}
