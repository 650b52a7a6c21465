/// <summary>
/// Four sensitivity levels numbered 0 to 3 in declaration order.
/// </summary>
public enum Sensitivity {
    Level0,
    Level1,
    Level2,
    Level3
}
