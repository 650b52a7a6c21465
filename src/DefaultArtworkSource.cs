/*
 * Limits how many ArtworkQueryTask items run at once by listening to task notifications from its
 * manager. A new artwork task is launched when it arrives only if the running count is below
 * maxTasks. Otherwise it stays unlaunched until a later Quality1, Quality2 or Quality4
 * notification, when OnEvent launches waiting tasks in list order. SetMaxTasks triggers that
 * refill when the cap rises. The static helpers count or cancel artwork tasks through
 * TaskManager.Instance rather than through the listener's own manager.
 */
using ZALRELIN.TaskManagement;

public class DefaultArtworkSource : TaskEventListener
{
    /// <summary>
    /// Shared instance, built eagerly, so the settings read in the constructor runs when the type
    /// is first used.
    /// </summary>
    public static readonly DefaultArtworkSource Instance = new DefaultArtworkSource();

    private int maxTasks = 1;

    public DefaultArtworkSource()
    {
        // Overwrites the field's initial 1: the cap comes from the ArtworkQuery/MaxTasks setting,
        // with 5 passed as the fallback value.
        maxTasks = AppServices.Settings.ReadInt("ArtworkQuery", "MaxTasks", 5);
    }

    public int CountRunningTasks()
    {
        var num = 0;
        // A listener with no manager reports zero running tasks, so CanStartMore then returns true
        // for any positive cap.
        if (Manager() != null)
        {
            num = Manager().GetTasks().CountMatching(delegate (TaskItem taskItem)
            {
                return taskItem.State == TaskState.Running && taskItem is ArtworkQueryTask;
            });
        }

        return num;
    }

    private bool CanStartMore()
    {
        var num = CountRunningTasks();
        // Example: with a cap of 5, three running tasks give true and five give false; a cap of 0
        // or less never allows a launch.
        return num < maxTasks;
    }

    protected override void OnEvent(TaskNotificationEventArgs e)
    {
        switch (e.GetKind())
        {
            case Quality.Quality0:
                if (e.GetTask() is ArtworkQueryTask)
                {
                    if (CanStartMore())
                    {
                        e.GetTask().Launch();
                    }

                    // Marked handled even when the cap is reached, so the task is not launched
                    // here and waits for a later refill.
                    e.SetHandled(true);
                }

                return;
            case Quality.Quality1:
            case Quality.Quality2:
            case Quality.Quality4:
                if (!CanStartMore())
                {
                    return;
                }

                // Works on a snapshot array so the loop walks a fixed copy while launches change
                // task states.
                TaskItem[] tasks = Manager().GetTasks().ToArray();
                foreach (TaskItem taskItem in tasks)
                {
                    ArtworkQueryTask task = taskItem as ArtworkQueryTask;
                    // Skips the task that raised the event and rechecks the cap for each
                    // candidate; with a cap of 3, one running task and four waiting, the first two
                    // waiting tasks launch and the method returns after the second.
                    if (task != null && (object)task != e.GetTask() && task.State == TaskState.Waiting && CanStartMore())
                    {
                        task.Launch();
                        if (!CanStartMore())
                        {
                            return;
                        }
                    }
                }

                return;
            default:
                return;
        }
    }

    public int GetMaxTasks()
    {
        return maxTasks;
    }

    public void SetMaxTasks(int value)
    {
        if (value != maxTasks)
        {
            int previous = maxTasks;
            maxTasks = value;
            // Only an increase notifies, with no task and kind Quality4, which OnEvent answers by
            // launching waiting tasks; lowering the cap stops nothing that is already running.
            if (value > previous && Manager() != null)
            {
                Manager().Notify(null, Quality.Quality4);
            }
        }
    }

    public int RunningTaskCount()
    {
        return CountRunningTasks();
    }

    public static int CountAllTasks()
    {
        int count = 0;
        if (TaskManager.Instance != null)
        {
            count = TaskManager.Instance.GetTasks().CountMatching(delegate (TaskItem taskItem)
            {
                return taskItem is ArtworkQueryTask;
            });
        }

        return count;
    }

    public static void CancelAllTasks()
    {
        if (TaskManager.Instance != null)
        {
            TaskItem taskItem;
            // Looks up the first artwork task again on every pass because each Stop and Remove
            // changes the list; the loop ends once none is found.
            do
            {
                taskItem = TaskManager.Instance.GetTasks().Find(delegate (TaskItem item)
                {
                    return item is ArtworkQueryTask;
                });
                if (taskItem != null)
                {
                    taskItem.Stop();
                    taskItem.Remove();
                }
            }
            while (taskItem != null);
        }
    }
}
