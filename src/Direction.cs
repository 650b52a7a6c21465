/// <summary>
/// Forward is 0 and Backward is 1, so the default is Forward.
/// </summary>
public enum Direction {
    Forward,
    Backward
}
