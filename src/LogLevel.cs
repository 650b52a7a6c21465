/// <summary>
/// Five levels numbered 0 to 4, so numeric comparisons follow declaration order.
/// </summary>
public enum LogLevel {
    Level0,
    Level1,
    Level2,
    Level3,
    Level4
}
