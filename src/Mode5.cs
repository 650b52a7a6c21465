/// <summary>
/// Three modes numbered from 0.
/// </summary>
public enum Mode5 {
    Mode0,
    Mode1,
    Mode2
}
