// The program's own task framework: whether a task runs on a pool thread or on the caller's.
namespace ZALRELIN.TaskManagement
{
    public enum TaskExecuteMode
    {
        Asynchronous,
        Synchronous
    }
}
