/// <summary>
/// Callback taking only a ProgressEventArgs, with no sender argument.
/// </summary>
public delegate void DataEventHandler(ProgressEventArgs args);
