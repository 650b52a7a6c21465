/// <summary>
/// Event-style callback receiving the sender and a TransferEventArgs.
/// </summary>
public delegate void TransferEventHandler(object sender, TransferEventArgs e);
