// The program's own task framework: the other half of TaskStateWithDataEventArgs, the task that
// completed.
public partial class TaskStateWithDataEventArgs
{
    private readonly ZALRELIN.TaskManagement.TaskItem taskItem;
}
