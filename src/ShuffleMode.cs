/// <summary>
/// Two shuffle modes, with Shuffle0 at 0 and Shuffle1 at 1.
/// </summary>
public enum ShuffleMode {
    Shuffle0,
    Shuffle1
}
