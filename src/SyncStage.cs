/// <summary>
/// Five sync stages numbered 0 to 4 in declaration order.
/// </summary>
public enum SyncStage {
    Stage0,
    Stage1,
    Stage2,
    Stage3,
    Stage4
}
