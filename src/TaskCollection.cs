/*
 * Keeps an ordered list of TaskItem objects guarded by one ReaderWriterLock and reports additions
 * and removals back to the owning TaskManager. Most query members run under the read lock. The add
 * and remove paths take the write lock, attach or detach the item, and then call
 * OnItemAddedInternal or OnItemRemovedInternal on the manager. Callers may also hold the lock
 * themselves through the public Acquire and Release methods, as TaskManager does around
 * enumeration, saving and loading.
 */
using System;
using System.Collections;
using System.Threading;
using ZALRELIN.TaskManagement;

public partial class TaskCollection : IList
{
    private TaskManager taskManager;
    private ArrayList taskList;
    /// <summary>
    /// Guards taskList. The -1 timeout used by the acquire methods waits without limit, and each
    /// acquire must be matched by a release on the same thread.
    /// </summary>
    private ReaderWriterLock taskMutex;

    public TaskCollection(TaskManager manager)
    {
        this.taskMutex = new ReaderWriterLock();
        this.taskList = new ArrayList();
        this.taskManager = manager;
    }

    public void AcquireReadLock()
    {
        this.taskMutex.AcquireReaderLock(-1);
    }

    public void ReleaseReadLock()
    {
        this.taskMutex.ReleaseReaderLock();
    }

    public void AcquireWriteLock()
    {
        this.taskMutex.AcquireWriterLock(-1);
    }

    public void ReleaseWriteLock()
    {
        this.taskMutex.ReleaseWriterLock();
    }

    /// <summary>
    /// Runs action under the read lock, so action must not take the write lock on this thread (for
    /// example through AddItem). ReaderWriterLock does not upgrade a held reader lock, and the
    /// unlimited wait would never end.
    /// </summary>
    public void ForEachTask(Action<TaskItem> action)
    {
        this.AcquireReadLock();
        try
        {
            foreach (TaskItem item in this.taskList)
            {
                action(item);
            }
        }
        finally
        {
            this.ReleaseReadLock();
        }
    }

    public void ForEachTaskWhere(Predicate<TaskItem> condition, Action<TaskItem> action)
    {
        this.AcquireReadLock();
        try
        {
            foreach (TaskItem item in this.taskList)
            {
                if (condition(item))
                {
                    action(item);
                }
            }
        }
        finally
        {
            this.ReleaseReadLock();
        }
    }

    public bool Exists(Predicate<TaskItem> condition)
    {
        return (this.Find(condition) != null);
    }

    /// <summary>
    /// Returns the first match in list order, or null when nothing matches or the list is empty.
    /// The finally block releases the lock even on the early return.
    /// </summary>
    public TaskItem Find(Predicate<TaskItem> condition)
    {
        this.AcquireReadLock();
        try
        {
            foreach (TaskItem item in this.taskList)
            {
                if (condition(item))
                {
                    return item;
                }
            }
        }
        finally
        {
            this.ReleaseReadLock();
        }
        return null;
    }

    public bool Any(Predicate<TaskItem> condition)
    {
        this.AcquireReadLock();
        try
        {
            foreach (TaskItem item in this.taskList)
            {
                if (condition(item))
                {
                    return true;
                }
            }
        }
        finally
        {
            this.ReleaseReadLock();
        }
        return false;
    }

    public int CountOfType<T>() where T: TaskItem
    {
        return this.CountMatching(t => t is T);
    }

    /// <summary>
    /// Counts over a ToArray copy taken under the read lock. An empty list or a condition that
    /// never matches gives 0.
    /// </summary>
    public int CountMatching(Predicate<TaskItem> condition)
    {
        int num = 0;
        this.AcquireReadLock();
        try
        {
            foreach (TaskItem item in this.taskList.ToArray())
            {
                if (condition(item))
                {
                    num++;
                }
            }
        }
        finally
        {
            this.ReleaseReadLock();
        }
        return num;
    }

    public int CountWorkingMatching(Predicate<TaskItem> condition)
    {
        int num = 0;
        this.AcquireReadLock();
        try
        {
            foreach (TaskItem item in this.taskList.ToArray())
            {
                if (item.IsWorking && condition(item))
                {
                    num++;
                }
            }
        }
        finally
        {
            this.ReleaseReadLock();
        }
        return num;
    }

    /// <summary>
    /// Counts only items that are both working and of type T, through CountWorkingMatching.
    /// CountOfType counts every item of type T.
    /// </summary>
    public int CountOfTypeMatching<T>() where T: TaskItem
    {
        return this.CountWorkingMatching(t => t is T);
    }

    /// <summary>
    /// Each item goes through its own AddItem call, so the lock is taken per item, one added event
    /// is raised per item, and other threads may interleave between them.
    /// </summary>
    public void AddRange(TaskItem[] tasks)
    {
        foreach (TaskItem item in tasks)
        {
            this.AddItem(item);
        }
    }

    /// <summary>
    /// The added event is raised after the write lock is released, so manager handlers, which may
    /// save the list under the read lock, run outside this call's write lock. The index is the one
    /// ArrayList.Add returns, the old Count: adding to a list of 3 items returns 3.
    /// </summary>
    public int AddItem(TaskItem task)
    {
        int index = -1;
        this.AcquireWriteLock();
        try
        {
            index = this.taskList.Add(task);
            task.AttachToManager(this.taskManager);
        }
        finally
        {
            this.ReleaseWriteLock();
        }
        if (this.taskManager != null)
        {
            this.taskManager.OnItemAddedInternal(new TaskListEventArgs(task, Direction.Forward, index));
        }
        return index;
    }

    public bool ContainsItem(TaskItem task)
    {
        return this.taskList.Contains(task);
    }

    public int IndexOfItem(TaskItem task)
    {
        return this.taskList.IndexOf(task);
    }

    /// <summary>
    /// Returns the first position whose Id matches, or -1. Called under RemoveById's write lock,
    /// the read acquire here is granted because ReaderWriterLock counts it against the writer lock
    /// the thread already holds.
    /// </summary>
    public int IndexOfId(int taskid)
    {
        this.AcquireReadLock();
        try
        {
            for (int i = 0; i < this.taskList.Count; i++)
            {
                TaskItem item = (TaskItem) this.taskList[i];
                if (item.Id == taskid)
                {
                    return i;
                }
            }
        }
        finally
        {
            this.ReleaseReadLock();
        }
        return -1;
    }

    /// <summary>
    /// Returns the position the id had before removal, or -1 when no item has it and nothing is
    /// removed.
    /// </summary>
    public int RemoveById(int taskid)
    {
        this.AcquireWriteLock();
        try
        {
            int index = this.IndexOfId(taskid);
            if (index >= 0)
            {
                this.InternallyRemoveAt(index);
            }
            return index;
        }
        finally
        {
            this.ReleaseWriteLock();
        }
    }

    /// <summary>
    /// ArrayList.Insert throws for an index below 0 or above Count; the list is then unchanged and
    /// no event is raised.
    /// </summary>
    public void InsertItem(int index, TaskItem task)
    {
        this.AcquireWriteLock();
        try
        {
            this.taskList.Insert(index, task);
            task.AttachToManager(this.taskManager);
        }
        finally
        {
            this.ReleaseWriteLock();
        }
        if (this.taskManager != null)
        {
            this.taskManager.OnItemAddedInternal(new TaskListEventArgs(task, Direction.Forward, index));
        }
    }

    /// <summary>
    /// Moves without attaching, detaching or raising an event. newIndex is a position in the list
    /// before the move, and the item lands in front of the item that was there. With A,B,C,D,
    /// MoveItem(0, 3) removes A, lowers newIndex to 2 and gives B,C,A,D; MoveItem(3, 1) gives
    /// A,D,B,C.
    /// </summary>
    public void MoveItem(int oldIndex, int newIndex)
    {
        if (oldIndex != newIndex)
        {
            this.AcquireWriteLock();
            try
            {
                TaskItem taskNow = (TaskItem) this.taskList[oldIndex];
                this.taskList.RemoveAt(oldIndex);
                if (oldIndex < newIndex)
                {
                    newIndex--;
                }
                this.taskList.Insert(newIndex, taskNow);
            }
            finally
            {
                this.ReleaseWriteLock();
            }
        }
    }

    /// <summary>
    /// Expects the caller to hold the write lock. It does nothing for a null task or a negative
    /// index, which is what IndexOfItem returns for an absent item. The event is raised here only
    /// when notification is true.
    /// </summary>
    private void __Clear(TaskItem task, int index, bool notification)
    {
        if ((task != null) && (index >= 0))
        {
            TaskManager manager = this.taskManager;
            this.taskList.RemoveAt(index);
            task.DetachFromManager();
            if (notification && (manager != null))
            {
                manager.OnItemRemovedInternal(new TaskListEventArgs(task, Direction.Backward, index));
            }
        }
    }

    /// <summary>
    /// The removal event fires after the lock is released, and it fires even when the task was not
    /// found, then carrying index -1.
    /// </summary>
    public void RemoveItem(TaskItem task)
    {
        TaskManager manager = this.taskManager;
        int index = -1;
        this.AcquireWriteLock();
        try
        {
            index = this.IndexOfItem(task);
            this.__Clear(task, index, false);
        }
        finally
        {
            this.ReleaseWriteLock();
        }
        if (manager != null)
        {
            manager.OnItemRemovedInternal(new TaskListEventArgs(task, Direction.Backward, index));
        }
    }

    /// <summary>
    /// Walks from the last index down so each RemoveAt leaves the positions still to visit
    /// unchanged; with three items the events report indexes 2, 1, 0. These events are raised while
    /// the write lock is still held.
    /// </summary>
    void IList.Clear()
    {
        this.AcquireWriteLock();
        try
        {
            for (int i = this.taskList.Count - 1; i >= 0; i--)
            {
                TaskItem task = (TaskItem) this.taskList[i];
                this.__Clear(task, i, true);
            }
        }
        finally
        {
            this.ReleaseWriteLock();
        }
    }

    /// <summary>
    /// An out-of-range index throws from the indexer before anything is removed. The finally block
    /// still releases the lock, and no event is raised.
    /// </summary>
    void IList.RemoveAt(int index)
    {
        TaskItem task = null;
        this.AcquireWriteLock();
        try
        {
            task = (TaskItem) this.taskList[index];
            this.__Clear(task, index, false);
        }
        finally
        {
            this.ReleaseWriteLock();
        }
        if (this.taskManager != null)
        {
            this.taskManager.OnItemRemovedInternal(new TaskListEventArgs(task, Direction.Backward, index));
        }
    }

    public TaskItem GetItem(int index)
    {
        return (TaskItem) this.taskList[index];
    }

    public void SetItem(int index, TaskItem task)
    {
        this.taskList[index] = task;
    }

    int IList.Add(object value)
    {
        return this.AddItem((TaskItem) value);
    }

    bool IList.Contains(object value)
    {
        return this.taskList.Contains(value);
    }

    int IList.IndexOf(object value)
    {
        return this.taskList.IndexOf(value);
    }

    void IList.Insert(int index, object value)
    {
        this.InsertItem(index, (TaskItem) value);
    }

    bool IList.IsFixedSize
    {
        get
        {
            return false;
        }
    }

    bool IList.IsReadOnly
    {
        get
        {
            return false;
        }
    }

    void IList.Remove(object value)
    {
        this.RemoveItem((TaskItem) value);
    }

    object IList.this[int index]
    {
        get
        {
            return this.GetItem(index);
        }
        set
        {
            this.SetItem(index, (TaskItem) value);
        }
    }

    public void CopyTo(Array array, int index)
    {
        this.AcquireReadLock();
        try
        {
            this.taskList.CopyTo(array, index);
        }
        finally
        {
            this.ReleaseReadLock();
        }
    }

    public TaskItem[] ToArray()
    {
        this.AcquireReadLock();
        try
        {
            TaskItem[] array = new TaskItem[this.taskList.Count];
            this.taskList.CopyTo(array);
            return array;
        }
        finally
        {
            this.ReleaseReadLock();
        }
    }

    public int Count
    {
        get
        {
            this.AcquireReadLock();
            try
            {
                return this.taskList.Count;
            }
            finally
            {
                this.ReleaseReadLock();
            }
        }
    }

    bool ICollection.IsSynchronized
    {
        get
        {
            return this.taskList.IsSynchronized;
        }
    }

    public object SyncRoot
    {
        get
        {
            return this.taskList.SyncRoot;
        }
    }

    /// <summary>
    /// The read lock covers only creating the enumerator, not the enumeration itself. TaskManager's
    /// foreach loops hold the read lock around the whole loop.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        this.AcquireReadLock();
        try
        {
            return this.taskList.GetEnumerator();
        }
        finally
        {
            this.ReleaseReadLock();
        }
    }
}
