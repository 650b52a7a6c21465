/// <summary>
/// Three repeat modes numbered 0 to 2; Repeat0 is the default.
/// </summary>
public enum RepeatMode {
    Repeat0,
    Repeat1,
    Repeat2
}
