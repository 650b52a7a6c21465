/// <summary>
/// Portrait is 0 and Landscape is 1, so the default is Portrait.
/// </summary>
public enum Orientation {
    Portrait,
    Landscape
}
