// The program's own task framework: a task whose work is a JobCallback (or, for subclasses, their
// Execute), run on a thread of its own; see TaskControl.
public class BackgroundTask : TaskControl
{
    private readonly JobCallback job;

    protected BackgroundTask()
        : base(null, null, null)
    {
    }

    public BackgroundTask(JobCallback job, object state)
        : this(job, state, null, null)
    {
    }

    /// <summary>
    /// A task with no work of its own: started, it only calls the completion handler on its thread.
    /// </summary>
    public BackgroundTask(TaskCompletedHandler completed, object userState)
        : this(null, null, completed, userState)
    {
    }

    public BackgroundTask(JobCallback job, object state, TaskCompletedHandler completed, object userState)
        : base(state, completed, userState)
    {
        this.job = job;
    }

    protected override bool Execute(object state)
    {
        if (job == null)
        {
            return true;
        }
        return job(this, state);
    }
}
