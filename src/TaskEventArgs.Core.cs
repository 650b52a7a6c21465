// The other half of TaskEventArgs<T, U>: the task and the two values it reports (e.g. the old and
// the new step).
public partial class TaskEventArgs<T, U>
{
    private T task;
    private U firstValue;
    private U secondValue;
}
