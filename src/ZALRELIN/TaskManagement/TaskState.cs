namespace ZALRELIN.TaskManagement
{
    public enum TaskState
    {
        None,
        Waiting,
        Running,
        Paused,
        Stopped,
        Finished,
        Failed,
        Cancelled
    }
}
