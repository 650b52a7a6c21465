/// <summary>
/// Unavailable is 0, so an unset Availability reads as Unavailable.
/// </summary>
public enum Availability {
    Unavailable,
    Available
}
