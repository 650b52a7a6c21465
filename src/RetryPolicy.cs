/// <summary>
/// Three retry policies numbered 0 to 2, passed to StateChangedHandler callbacks.
/// </summary>
public enum RetryPolicy {
    Retry0,
    Retry1,
    Retry2
}
