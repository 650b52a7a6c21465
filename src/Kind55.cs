/// <summary>
/// Value passed to ModeChangedHandler.
/// </summary>
public enum Kind55 {
    Item0,
    Item1,
    Item2,
    Item3,
    Item4,
    Item5,
    Item6
}
