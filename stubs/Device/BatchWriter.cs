// Stand-in for the device framework's batch writer: it waits until every operation of a batch has
// ended, the point at which the framework writes the batch to the device in one go (the device
// stand-in writes each operation as it runs).
using System.Threading;

public class BatchWriter : BackgroundTask
{
    public enum BatchMode
    {
        Default
    }

    private readonly BackgroundTask2[] batch;

    public BatchWriter(BackgroundTask2[] batch, BatchMode mode, object target, object progress, object state)
    {
        this.batch = batch;
    }

    protected override bool Execute(object state)
    {
        bool done = true;
        foreach (BackgroundTask2 operation in batch)
        {
            if (operation != null)
            {
                WaitHandle.WaitAll(new[] { operation.AsyncWaitHandle });
                done &= !operation.m();
            }
        }
        return done;
    }
}
