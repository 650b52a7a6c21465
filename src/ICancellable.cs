// The program's own task framework: what a completed task's event tells about its caller's state
// and whether it was cancelled.
public interface ICancellable
{
    /// <summary>
    /// The user state given to the task when it was made.
    /// </summary>
    object a8();

    /// <summary>
    /// True when the task ended because it was cancelled.
    /// </summary>
    bool a6();
}
