/// <summary>
/// Three anchor values numbered 0 to 2; default(Anchor) is Anchor0.
/// </summary>
public enum Anchor {
    Anchor0,
    Anchor1,
    Anchor2
}
