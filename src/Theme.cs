/// <summary>
/// Two themes, with Theme0 at 0 and Theme1 at 1.
/// </summary>
public enum Theme {
    Theme0,
    Theme1
}
