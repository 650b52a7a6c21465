/// <summary>
/// Base for objects fed task events: Manager() returns the manager stored by Attach until Detach
/// clears it, and Dispatch forwards each event to OnEvent.
/// </summary>
public abstract class TaskEventListener {
    private TaskManager manager;
    protected abstract void OnEvent(TaskNotificationEventArgs e);
    public TaskEventListener() {
    }
    internal void Attach(TaskManager taskManager) {
        manager = taskManager;
    }
    internal void Detach() {
        manager = null;
    }
    internal void Dispatch(TaskNotificationEventArgs e) {
        OnEvent(e);
    }
    public TaskManager Manager() {
        return manager;
    }
}
