/*
 * Holds the single TaskManager instance, which owns a TaskCollection, saves it to and loads it
 * from an XML file, and relays list and task state changes to registered delegates and to an
 * ordered list of TaskEventListener observers. The collection calls back through
 * OnItemAddedInternal and OnItemRemovedInternal, and tasks call back through the Handle methods.
 * Each path raises its delegate, then Changed, then an observer notification where one applies,
 * and most then save unless the loading or stopping flag is set. Saving does nothing until
 * SetEnabled(true) is called and Load has set the file path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using ZALRELIN.Common;
using ZALRELIN.TaskManagement;

public partial class TaskManager
{
    public static readonly TaskManager Instance = new TaskManager();
    public const string RootElementName = "TaskManagement";
    public const string TasksElementName = "Tasks";
    private TaskCollection tasks;
    private RefreshEventHandler taskStartedHandler;
    private ItemEventHandler itemAddedHandler;
    private ItemEventHandler itemRemovedHandler;
    private CompletedEventHandler taskFinishedHandler;
    private EventHandler changedHandler;
    private List<TaskEventListener> observers;
    private int workingCount;
    private bool suspended;
    private string persistentFile;
    private bool loading;
    private bool stopping;
    private bool enabled;
    /// <summary>
    /// Caches, per ClassName attribute value, the constructor taking an XmlElement, so later
    /// elements with the same class name skip the type lookup. It is static and shared by all
    /// loads.
    /// </summary>
    private static Dictionary<string, ConstructorInfo> mapTaskConstructorInfo = new Dictionary<string, ConstructorInfo>();

    /// <summary>
    /// Passing this to the collection routes its add and remove events back to this instance.
    /// Saving starts disabled.
    /// </summary>
    private TaskManager()
    {
        this.tasks = new TaskCollection(this);
        this.observers = new List<TaskEventListener>();
        this.SetEnabled(false);
    }

    /// <summary>
    /// Returns false when disabled, when Load has set no path, or when SaveToXml throws; the
    /// exception message is only traced.
    /// </summary>
    public bool Save()
    {
        if (this.GetEnabled())
        {
            if (!string.IsNullOrEmpty(this.persistentFile))
            {
                try
                {
                    return this.SaveToXml(this.persistentFile);
                }
                catch (Exception exception)
                {
                    Trace.WriteLine("Save TaskPersistent File Error:" + exception.Message);
                }
            }
        }
        return false;
    }

    public bool GetEnabled()
    {
        return this.enabled;
    }

    public void SetEnabled(bool value)
    {
        this.enabled = value;
    }

    /// <summary>
    /// Writes TaskManagement/Tasks with one Task element per item whose own SaveToXml returns true.
    /// The read lock is held while building and writing so the list cannot change meanwhile, and
    /// lock(this) keeps two saves on this instance from writing the file at once. Returns true or
    /// throws.
    /// </summary>
    public bool SaveToXml(string xmlFilename)
    {
        this.GetTasks().AcquireReadLock();
        try
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(RootElementName);
            doc.AppendChild(root);
            XmlElement tasksElement = doc.CreateElement(TasksElementName);
            root.AppendChild(tasksElement);
            foreach (TaskItem item in (IEnumerable) this.GetTasks())
            {
                XmlElement taskElement = doc.CreateElement("Task");
                if (item.SaveToXml(taskElement))
                {
                    tasksElement.AppendChild(taskElement);
                }
            }
            lock (this)
            {
                doc.Save(xmlFilename);
            }
        }
        finally
        {
            this.tasks.ReleaseReadLock();
        }
        return true;
    }

    internal static XmlNode FindChildElement(XmlElement parent, string name)
    {
        foreach (XmlNode node in parent.ChildNodes)
        {
            if (string.Compare(node.Name, name, true) == 0)
            {
                return node;
            }
        }
        return null;
    }

    /// <summary>
    /// Sets loading so the AddItem calls below do not save a half-loaded list. The path is recorded
    /// even when the file is missing; it then returns true with nothing loaded, and later saves
    /// create the file. The root name check is case-sensitive, while the Tasks lookup ignores case.
    /// Only XmlException becomes false, and the finally block clears loading on every exit.
    /// </summary>
    public bool Load(string xmlFilename)
    {
        try
        {
            this.loading = true;
            this.persistentFile = xmlFilename;
            if (File.Exists(xmlFilename))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external references in the document are not fetched.
                doc.XmlResolver = null;
                doc.Load(xmlFilename);
                XmlElement element = doc.DocumentElement;
                if (element.Name != RootElementName)
                {
                    return false;
                }
                XmlNode node3 = FindChildElement(element, TasksElementName);
                if (node3 != null)
                {
                    // AddItem takes the write lock again on this thread, which ReaderWriterLock
                    // grants to the holder. Its added events therefore run while this lock is
                    // held.
                    this.GetTasks().AcquireWriteLock();
                    try
                    {
                        foreach (XmlNode node in node3.ChildNodes)
                        {
                            if (node.NodeType == XmlNodeType.Element)
                            {
                                TaskItem item;
                                XmlElement element2 = (XmlElement) node;
                                string attribute = element2.GetAttribute("ClassName");
                                if (!string.IsNullOrEmpty(attribute))
                                {
                                    ConstructorInfo info;
                                    if (mapTaskConstructorInfo.TryGetValue(attribute, out info))
                                    {
                                        item = (TaskItem) info.Invoke(new object[] { element2 });
                                        // Finished tasks are constructed but not added, so they
                                        // are left out of the list and of the next save.
                                        if (item.State != TaskState.Finished)
                                        {
                                            this.GetTasks().AddItem(item);
                                        }
                                        continue;
                                    }
                                    // Type.GetType with a name that is not assembly-qualified
                                    // searches only the calling assembly and mscorlib, so two more
                                    // assemblies are tried. A name that resolves to no type with
                                    // an XmlElement constructor is not cached, is looked up again
                                    // for each element, and its element is skipped.
                                    Type type = Type.GetType(attribute);
                                    if (type == null)
                                    {
                                        type = Assembly.GetCallingAssembly().GetType(attribute);
                                    }
                                    if (type == null)
                                    {
                                        type = Assembly.GetEntryAssembly().GetType(attribute);
                                    }
                                    if (type != null)
                                    {
                                        ConstructorInfo constructor = type.GetConstructor(new Type[] { typeof(XmlElement) });
                                        if (constructor != null)
                                        {
                                            mapTaskConstructorInfo.Add(attribute, constructor);
                                            item = (TaskItem) constructor.Invoke(new object[] { element2 });
                                            if (item.State != TaskState.Finished)
                                            {
                                                this.GetTasks().AddItem(item);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        this.GetTasks().ReleaseWriteLock();
                    }
                }
            }
            return true;
        }
        catch (XmlException exception)
        {
            Trace.WriteLine(string.Format("TaskManager LoadFromXml except:{0}", exception.Message));
        }
        finally
        {
            this.loading = false;
        }
        return false;
    }

    /// <summary>
    /// Makes NotifyObservers return at once; notifications raised while suspended are dropped, not
    /// queued.
    /// </summary>
    public void Suspend()
    {
        this.suspended = true;
    }

    public void Resume()
    {
        this.ResumeNotify(true);
    }

    /// <summary>
    /// Does nothing when not suspended. With notify true, observers get one notification with a
    /// null task and kind Quality4.
    /// </summary>
    public void ResumeNotify(bool notify)
    {
        if (this.suspended)
        {
            this.suspended = false;
            if (notify)
            {
                this.NotifyObservers(new TaskNotificationEventArgs(null, Quality.Quality4));
            }
        }
    }

    public void AddObserver(TaskEventListener listener)
    {
        listener.Attach(this);
        this.observers.Add(listener);
    }

    public void RemoveObserver(TaskEventListener listener)
    {
        listener.Detach();
        this.observers.Remove(listener);
    }

    public void Notify(TaskItem task, Quality kind)
    {
        TaskNotificationEventArgs e = new TaskNotificationEventArgs(task, kind);
        this.NotifyObservers(e);
    }

    /// <summary>
    /// Stops at the first observer that marks the event handled. If none does and the kind is
    /// Quality0, the task itself is launched, so a Quality0 notification needs a non-null task.
    /// While suspended, neither dispatch nor launch happens.
    /// </summary>
    public void NotifyObservers(TaskNotificationEventArgs e)
    {
        if (this.suspended)
        {
            return;
        }
        foreach (TaskEventListener listener in this.observers)
        {
            listener.Dispatch(e);
            if (e.IsHandled())
            {
                break;
            }
        }
        if (!e.IsHandled() && e.GetKind() == Quality.Quality0)
        {
            e.GetTask().Launch();
        }
    }

    /// <summary>
    /// Walks backward so a removal at i does not shift items yet to be checked. With Finished items
    /// at 1 and 3 of five, index 3 goes first and index 1 still names the same item.
    /// </summary>
    public void RemoveFinishedTasks()
    {
        this.GetTasks().AcquireWriteLock();
        try
        {
            for (int i = this.tasks.Count - 1; i >= 0; i--)
            {
                TaskItem item = this.tasks.GetItem(i);
                if (item.State == TaskState.Finished)
                {
                    this.tasks.InternallyRemoveAt(i);
                }
            }
        }
        finally
        {
            this.GetTasks().ReleaseWriteLock();
        }
    }

    /// <summary>
    /// RestartTask runs inside ForEachTask's read lock and returns early while stopping is set; the
    /// save follows either way.
    /// </summary>
    public void RestartAllTasks()
    {
        this.GetTasks().ForEachTask(new Action<TaskItem>(this.RestartTask));
        this.Save();
    }

    /// <summary>
    /// The stopping value stays set after this call, suppressing saves on removal and finish and
    /// all restarts until a later call passes false. Notifications are suspended only while the
    /// snapshot is taken and are resumed without the Quality4 message. Stop then runs on the copy,
    /// last item first, outside the lock, so it may change the collection.
    /// </summary>
    public void StopAllTasks(bool stopping)
    {
        Logger.b("Begin StopAllTask", ZALRELIN.Common.LogLevel.Info);
        this.stopping = stopping;
        this.Suspend();
        this.GetTasks().AcquireReadLock();
        TaskItem[] collection = null;
        try
        {
            collection = this.tasks.ToArray();
        }
        finally
        {
            this.GetTasks().ReleaseReadLock();
            this.ResumeNotify(false);
        }
        for (int i = collection.Length - 1; i >= 0; i--)
        {
            TaskItem item = collection[i];
            item.Stop();
        }
    }

    /// <summary>
    /// Holds the read lock itself because the collection's enumerator does not keep it during the
    /// loop.
    /// </summary>
    public void ResetAllTasks()
    {
        this.GetTasks().AcquireReadLock();
        try
        {
            foreach (TaskItem item in (IEnumerable) this.GetTasks())
            {
                item.UnLock();
            }
        }
        finally
        {
            this.GetTasks().ReleaseReadLock();
        }
    }

    internal void OnItemAddedInternal(TaskListEventArgs e)
    {
        this.OnItemAdded(e);
    }

    internal void OnItemRemovedInternal(TaskListEventArgs e)
    {
        this.OnItemRemoved(e);
    }

    internal void HandleTaskStarted(TaskStateChangedEventArgs e)
    {
        this.OnTaskStarted(e);
    }

    /// <summary>
    /// workingCount falls here and rises in HandleTaskStateChanged for each change whose task
    /// reports CountWorking; GetWorkingCount returns the running total.
    /// </summary>
    internal void HandleTaskFinished(TaskStateWithDataEventArgs e)
    {
        this.workingCount--;
        this.OnTaskFinished(e);
    }

    internal void HandleTaskStateChanged(TaskEventArgs2 e)
    {
        if (e.GetTask().CountWorking)
        {
            this.workingCount++;
        }
    }

    /// <summary>
    /// The loading check keeps Load from rewriting the file for each task it adds.
    /// </summary>
    protected void OnItemAdded(TaskListEventArgs e)
    {
        ItemEventHandler handler = this.itemAddedHandler;
        if (handler != null)
        {
            handler(this, e);
        }
        this.OnChanged(e);
        if (!this.loading && !this.stopping)
        {
            this.Save();
        }
    }

    /// <summary>
    /// Observers also receive a Quality1 notification for the removed task; unlike OnItemAdded,
    /// only stopping suppresses the save.
    /// </summary>
    protected void OnItemRemoved(TaskListEventArgs e)
    {
        ItemEventHandler handler = this.itemRemovedHandler;
        if (handler != null)
        {
            handler(this, e);
        }
        this.OnChanged(e);
        this.NotifyObservers(new TaskNotificationEventArgs(e.GetTask(), Quality.Quality1));
        if (!this.stopping)
        {
            this.Save();
        }
    }

    /// <summary>
    /// Observers get a Quality2 notification, and no save follows a start.
    /// </summary>
    protected void OnTaskStarted(TaskStateChangedEventArgs e)
    {
        RefreshEventHandler handler = this.taskStartedHandler;
        if (handler != null)
        {
            handler(this, e);
        }
        this.OnChanged(e);
        this.Notify(e.TaskItem(), Quality.Quality2);
    }

    protected void OnTaskFinished(TaskStateWithDataEventArgs e)
    {
        CompletedEventHandler handler = this.taskFinishedHandler;
        if (handler != null)
        {
            handler(this, e);
        }
        this.OnChanged(e);
        this.Notify(e.TaskItem(), Quality.Quality1);
        if (!this.stopping)
        {
            this.Save();
        }
    }

    /// <summary>
    /// Like the other On methods, this copies the delegate to a local before the null check, so a
    /// handler removed on another thread between check and call does not cause a null invocation.
    /// </summary>
    protected void OnChanged(EventArgs e)
    {
        EventHandler handler = this.changedHandler;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    public bool GetLoading()
    {
        return this.loading;
    }

    public int GetWorkingCount()
    {
        return this.workingCount;
    }

    public TaskCollection GetTasks()
    {
        return this.tasks;
    }

    public void AddItemAddedHandler(ItemEventHandler handler)
    {
        this.itemAddedHandler += handler;
    }

    public void RemoveItemAddedHandler(ItemEventHandler handler)
    {
        this.itemAddedHandler -= handler;
    }

    public void AddItemRemovedHandler(ItemEventHandler handler)
    {
        this.itemRemovedHandler += handler;
    }

    public void RemoveItemRemovedHandler(ItemEventHandler handler)
    {
        this.itemRemovedHandler -= handler;
    }

    public void AddTaskStartedHandler(RefreshEventHandler handler)
    {
        this.taskStartedHandler += handler;
    }

    public void RemoveTaskStartedHandler(RefreshEventHandler handler)
    {
        this.taskStartedHandler -= handler;
    }

    public void AddTaskFinishedHandler(CompletedEventHandler handler)
    {
        this.taskFinishedHandler += handler;
    }

    public void RemoveTaskFinishedHandler(CompletedEventHandler handler)
    {
        this.taskFinishedHandler -= handler;
    }

    public void AddChangedHandler(EventHandler handler)
    {
        this.changedHandler += handler;
    }

    public void RemoveChangedHandler(EventHandler handler)
    {
        this.changedHandler -= handler;
    }

    private void RestartTask(TaskItem taskItem)
    {
        if (this.stopping)
        {
            Logger.b(">> TaskManager RestartResumeAllTask return", ZALRELIN.Common.LogLevel.All);
            return;
        }
        taskItem.Start();
    }
}
