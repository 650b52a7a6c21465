/// <summary>
/// Four layout values numbered 0 to 3; Layout0 is the default.
/// </summary>
public enum Layout {
    Layout0,
    Layout1,
    Layout2,
    Layout3
}
