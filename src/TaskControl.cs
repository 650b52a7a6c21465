// The program's own task framework: a task that runs its work on a thread of its own, reports
// progress, can be cancelled and waited on, and tells how it ended to its TaskCompletedHandler
// handlers.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;

public abstract class TaskControl : BackgroundTask2, IBusyCheckable
{
    private readonly object syncRoot = new object();
    private readonly ManualResetEvent doneEvent = new ManualResetEvent(false);
    private readonly object argument;
    private readonly object userState;
    private TaskCompletedHandler completed;
    private ProgressChangedEventHandler progressChanged;
    private volatile bool started;
    private volatile bool done;
    private volatile bool cancelled;
    private volatile bool succeeded;
    private volatile bool disposed;
    private string statusText;

    /// <summary>
    /// The argument goes to Execute; the user state comes back in the completion event.
    /// </summary>
    protected TaskControl(object argument, TaskCompletedHandler completed, object userState)
    {
        this.argument = argument;
        this.userState = userState;
        this.completed = completed;
    }

    /// <summary>
    /// The error that ended the work, if any. Its message becomes the completion's error text.
    /// </summary>
    public Exception Exception { get; set; }

    public bool IsDisposed()
    {
        return disposed;
    }

    /// <summary>
    /// The work, run on the task's thread. Returns true when it succeeded.
    /// </summary>
    protected abstract bool Execute(object state);

    /// <summary>
    /// Starts the work on a background thread. A task starts once; later calls do nothing.
    /// </summary>
    public virtual void w()
    {
        Thread thread;
        lock (syncRoot)
        {
            if (started || disposed)
            {
                return;
            }
            started = true;
            thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Name = i();
        }
        thread.Start();
    }

    /// <summary>
    /// Starts the task and waits at most timeout milliseconds for it. A task still running then
    /// is cancelled. True when it succeeded in time.
    /// </summary>
    public bool c(int timeout)
    {
        w();
        bool result = b(timeout);
        if (!done)
        {
            f();
        }
        return result;
    }

    /// <summary>
    /// Waits until the task has completed or been cancelled; true when it succeeded. A task that
    /// runs its work elsewhere is waited on until it calls m.
    /// </summary>
    public bool a6()
    {
        return b(-1);
    }

    public bool b(int timeout)
    {
        if (!disposed)
        {
            doneEvent.WaitOne(timeout, false);
        }
        return done && succeeded;
    }

    /// <summary>
    /// True once the task has completed.
    /// </summary>
    public bool bo()
    {
        return done;
    }

    bool IBusyCheckable.IsFinished()
    {
        return bo();
    }

    /// <summary>
    /// Asks the work to stop (it checks cl()) and releases whoever waits on the task at once.
    /// </summary>
    public void f()
    {
        if (done || cancelled)
        {
            return;
        }
        cancelled = true;
        SignalDone();
    }

    /// <summary>
    /// True once the task was asked to stop.
    /// </summary>
    public bool cl()
    {
        return cancelled;
    }

    public string i()
    {
        return GetType().Name;
    }

    /// <summary>
    /// Sets the text that the completion event carries as its error text.
    /// </summary>
    public void UpdateStatus(string text)
    {
        statusText = text;
    }

    public void ReportProgress(int percentage)
    {
        OnProgress(new ProgressChangedEventArgs(Math.Max(0, Math.Min(100, percentage)), userState));
    }

    /// <summary>
    /// Reports done out of total as a percentage; true once done reaches total.
    /// </summary>
    public bool UpdateProgress(long done, long total)
    {
        if (total > 0)
        {
            ReportProgress((int)Math.Min(100L, done * 100L / total));
        }
        return done >= total;
    }

    public virtual void OnProgress(ProgressChangedEventArgs e)
    {
        ProgressChangedEventHandler handler = progressChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    /// <summary>
    /// Adds a progress handler.
    /// </summary>
    public void cm(ProgressChangedEventHandler handler)
    {
        lock (syncRoot)
        {
            progressChanged += handler;
        }
    }

    /// <summary>
    /// Adds a completion handler.
    /// </summary>
    public void co(TaskCompletedHandler handler)
    {
        lock (syncRoot)
        {
            completed += handler;
        }
    }

    private void Run()
    {
        bool result = false;
        try
        {
            if (!cancelled)
            {
                result = Execute(argument);
            }
        }
        catch (Exception ex)
        {
            Exception = ex;
            Trace.WriteLine(string.Format("{0} failed: {1}", i(), ex));
        }
        m(result);
    }

    /// <summary>
    /// Completes the task with the work's result: cleans up, tells the completion handlers and
    /// releases the waiters. Tasks that run their work elsewhere call it themselves. A task
    /// completes once.
    /// </summary>
    protected void m(bool result)
    {
        lock (syncRoot)
        {
            if (done)
            {
                return;
            }
            succeeded = result && !cancelled && Exception == null;
            done = true;
        }
        try
        {
            Cleanup(succeeded);
        }
        catch (Exception ex)
        {
            Trace.WriteLine(string.Format("{0} cleanup failed: {1}", i(), ex));
        }
        TaskCompletedStatus status = cancelled ? TaskCompletedStatus.Canceled : (succeeded ? TaskCompletedStatus.Success : TaskCompletedStatus.Failed);
        string text = statusText;
        if (text == null && Exception != null)
        {
            text = Exception.Message;
        }
        a(new TaskEventArgs3(userState, status, 0, text));
        SignalDone();
    }

    /// <summary>
    /// Runs on the task's thread after the work, before the waiters are released.
    /// </summary>
    protected virtual void Cleanup(bool succeeded)
    {
    }

    /// <summary>
    /// Releases whoever waits on the task.
    /// </summary>
    public virtual void SignalDone()
    {
        if (!disposed)
        {
            doneEvent.Set();
        }
    }

    /// <summary>
    /// Tells the completion handlers how the task ended.
    /// </summary>
    protected virtual void a(TaskEventArgs3 e)
    {
        TaskCompletedHandler handler = completed;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    public void Dispose()
    {
        if (disposed)
        {
            return;
        }
        f();
        disposed = true;
        GC.SuppressFinalize(this);
    }

    bool BackgroundTask2.m()
    {
        return cancelled;
    }

    bool BackgroundTask2.k()
    {
        return done && succeeded;
    }

    bool BackgroundTask2.o()
    {
        return a6();
    }

    void BackgroundTask2.n()
    {
        f();
    }

    object IAsyncResult.AsyncState
    {
        get { return userState; }
    }

    WaitHandle IAsyncResult.AsyncWaitHandle
    {
        get { return doneEvent; }
    }

    bool IAsyncResult.CompletedSynchronously
    {
        get { return false; }
    }

    bool IAsyncResult.IsCompleted
    {
        get { return done; }
    }
}
