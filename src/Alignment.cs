/// <summary>
/// Three alignment values numbered 0 to 2, with Align0 as the default.
/// </summary>
public enum Alignment {
    Align0,
    Align1,
    Align2
}
