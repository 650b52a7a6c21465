/// <summary>
/// Three density values numbered 0 to 2; Density0 is the default.
/// </summary>
public enum Density {
    Density0,
    Density1,
    Density2
}
