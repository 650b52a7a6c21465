// The program's own task framework: the other half of TaskStateChangedEventArgs, the task whose
// state changed.
public partial class TaskStateChangedEventArgs
{
    private readonly ZALRELIN.TaskManagement.TaskItem taskItem;
}
