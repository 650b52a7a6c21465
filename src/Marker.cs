/// <summary>
/// Two markers, with Marker0 at 0 and Marker1 at 1.
/// </summary>
public enum Marker {
    Marker0,
    Marker1
}
