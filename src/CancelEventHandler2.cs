/// <summary>
/// Event-style callback receiving the sender and a ProgressWithFlagsEventArgs instance.
/// </summary>
public delegate void CancelEventHandler2(object sender, ProgressWithFlagsEventArgs e);
