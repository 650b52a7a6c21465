/// <summary>
/// Three zoom levels numbered 0 to 2; Zoom0 is the default.
/// </summary>
public enum ZoomLevel {
    Zoom0,
    Zoom1,
    Zoom2
}
