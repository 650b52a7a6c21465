namespace ZALRELIN.TaskManagement
{
    public enum TaskExecuteMode
    {
        Asynchronous,
        Synchronous
    }
}
