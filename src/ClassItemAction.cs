/// <summary>
/// Callback that receives one MediaTaskInfo and returns nothing.
/// </summary>
public delegate void ClassItemAction(MediaTaskInfo taskInfo);
