/// <summary>
/// Four filter values numbered 0 to 3; Filter0 is the default.
/// </summary>
public enum Filter {
    Filter0,
    Filter1,
    Filter2,
    Filter3
}
