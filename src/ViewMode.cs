/// <summary>
/// Three view modes numbered 0 to 2; View0 is the default.
/// </summary>
public enum ViewMode {
    View0,
    View1,
    View2
}
