// The program's own task framework: the error side of a completed task's event.
public interface DeviceErrorFlags
{
    /// <summary>
    /// Error flags; 0 when there is no error.
    /// </summary>
    int k();

    /// <summary>
    /// Error text; empty when there is none.
    /// </summary>
    string j();

    TaskCompletedStatus l();
}
