// The program's own task framework: the states of a task in the task list.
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
