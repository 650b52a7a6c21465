// The program's own task framework: how a background task ended.
public enum TaskCompletedStatus
{
    Success,
    Failed,
    Canceled
}
