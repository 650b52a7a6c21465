/// <summary>
/// Callback receiving two ints, current and total, with no sender.
/// </summary>
public delegate void ProgressChangedHandler(int current, int total);
