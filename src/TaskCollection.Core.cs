// The program's own task framework: the other half of TaskCollection.
public partial class TaskCollection
{
    /// <summary>
    /// Removes the task at index and detaches it from the manager, without the removed event.
    /// Callers usually hold the writer lock already; the lock is reentrant.
    /// </summary>
    public void InternallyRemoveAt(int index)
    {
        this.AcquireWriteLock();
        try
        {
            this.__Clear((ZALRELIN.TaskManagement.TaskItem)this.taskList[index], index, false);
        }
        finally
        {
            this.ReleaseWriteLock();
        }
    }
}
