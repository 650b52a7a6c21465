/*
 * Event argument types. TaskEventArgs2 carries the affected TaskItem. TaskListEventArgs adds the
 * direction and list position of an add or remove. TaskNotificationEventArgs carries a task with a
 * Quality kind plus a handled flag that observers set to stop further dispatch.
 */
using System;
using ZALRELIN.TaskManagement;

public class TaskEventArgs2 : EventArgs
{
    private TaskItem taskItem;

    public TaskEventArgs2(TaskItem task)
    {
        this.taskItem = task;
    }

    public TaskItem GetTask()
    {
        return this.taskItem;
    }
}

public class TaskListEventArgs : TaskEventArgs2
{
    private Direction action;
    /// <summary>
    /// Holds the list position at the time of the event; RemoveItem passes -1 when the task was not
    /// in the list.
    /// </summary>
    private int taskPosition;

    public TaskListEventArgs(TaskItem task, Direction action, int position) : base(task)
    {
        this.action = action;
        this.taskPosition = position;
    }

    public Direction GetAction()
    {
        return this.action;
    }

    public int GetIndex()
    {
        return this.taskPosition;
    }
}

public class TaskNotificationEventArgs : EventArgs
{
    private TaskItem taskItem;
    private Quality kind;
    private bool handled;

    public TaskNotificationEventArgs(TaskItem task, Quality kind)
    {
        this.taskItem = task;
        this.kind = kind;
    }

    public TaskItem GetTask()
    {
        return this.taskItem;
    }

    public Quality GetKind()
    {
        return this.kind;
    }

    public bool IsHandled()
    {
        return this.handled;
    }

    public void SetHandled(bool value)
    {
        this.handled = value;
    }
}
