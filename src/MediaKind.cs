/// <summary>
/// Six media kinds numbered 0 to 5 in declaration order.
/// </summary>
public enum MediaKind {
    Media0,
    Media1,
    Media2,
    Media3,
    Media4,
    Media5
}
