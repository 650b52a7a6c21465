// The program's own task framework: an operation that reports its progress.
using System.ComponentModel;

public interface IProgressReporter
{
    /// <summary>
    /// Adds a handler that gets the operation's progress in percent.
    /// </summary>
    void cm(ProgressChangedEventHandler handler);
}
