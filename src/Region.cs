/// <summary>
/// Five region values numbered 0 to 4; Region0 is the default.
/// </summary>
public enum Region {
    Region0,
    Region1,
    Region2,
    Region3,
    Region4
}
