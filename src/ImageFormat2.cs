/// <summary>
/// Five image formats numbered 0 to 4; Format0 is the default.
/// </summary>
public enum ImageFormat2 {
    Format0,
    Format1,
    Format2,
    Format3,
    Format4
}
