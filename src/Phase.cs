/// <summary>
/// Six phases numbered 0 to 5 in declaration order.
/// </summary>
public enum Phase {
    Phase0,
    Phase1,
    Phase2,
    Phase3,
    Phase4,
    Phase5
}
