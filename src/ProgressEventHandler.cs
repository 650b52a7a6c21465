/// <summary>
/// Event-style callback receiving the sender and a SizedProgressChangedEventArgs.
/// </summary>
public delegate void ProgressEventHandler(object sender, SizedProgressChangedEventArgs e);
