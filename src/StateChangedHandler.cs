/// <summary>
/// Callback receiving a single RetryPolicy value and returning nothing.
/// </summary>
public delegate void StateChangedHandler(RetryPolicy retryPolicy);
