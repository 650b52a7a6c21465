/// <summary>
/// Idle is 0, Running is 1 and Done is 2, so an unset value reads as Idle.
/// </summary>
public enum TransferState {
    Idle,
    Running,
    Done
}
