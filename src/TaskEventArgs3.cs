// The program's own task framework: what a completed task or device operation reports to its
// TaskCompletedHandler: the caller's state, the result, error flags and error text.
using System;
using ZALRELIN.Device;

public class TaskEventArgs3 : EventArgs, ICancellable, DeviceErrorFlags
{
    private readonly object userState;
    private readonly SyncResult result;
    private readonly int errorFlags;
    private readonly string errorText;
    private readonly TaskCompletedStatus status;

    public TaskEventArgs3(object userState, SyncResult result, int errorFlags, string errorText)
        : this(userState, result, errorFlags, errorText, StatusOf(result))
    {
    }

    internal TaskEventArgs3(object userState, TaskCompletedStatus status, int errorFlags, string errorText)
        : this(userState, ResultOf(status), errorFlags, errorText, status)
    {
    }

    private TaskEventArgs3(object userState, SyncResult result, int errorFlags, string errorText, TaskCompletedStatus status)
    {
        this.userState = userState;
        this.result = result;
        this.errorFlags = errorFlags;
        this.errorText = errorText ?? string.Empty;
        this.status = status;
    }

    public SyncResult e()
    {
        return result;
    }

    public object a8()
    {
        return userState;
    }

    public bool a6()
    {
        return status == TaskCompletedStatus.Canceled;
    }

    public int k()
    {
        return errorFlags;
    }

    public string j()
    {
        return errorText;
    }

    public TaskCompletedStatus l()
    {
        return status;
    }

    /// <summary>
    /// Result 1 is success, as the device callers read it; the other results are told apart by
    /// their names (a cancel or stop, a success or completion, else a failure).
    /// </summary>
    private static TaskCompletedStatus StatusOf(SyncResult value)
    {
        if (Convert.ToInt32(value) == 1)
        {
            return TaskCompletedStatus.Success;
        }
        string name = (Enum.GetName(typeof(SyncResult), value) ?? string.Empty).ToLowerInvariant();
        if (name.Contains("cancel") || name.Contains("stop"))
        {
            return TaskCompletedStatus.Canceled;
        }
        if (name.StartsWith("succ") || name == "ok" || name == "completed" || name == "finished")
        {
            return TaskCompletedStatus.Success;
        }
        return TaskCompletedStatus.Failed;
    }

    private static SyncResult ResultOf(TaskCompletedStatus value)
    {
        if (value == TaskCompletedStatus.Success)
        {
            return (SyncResult)Enum.ToObject(typeof(SyncResult), 1);
        }
        foreach (SyncResult candidate in Enum.GetValues(typeof(SyncResult)))
        {
            if (StatusOf(candidate) == value)
            {
                return candidate;
            }
        }
        return default(SyncResult);
    }
}
