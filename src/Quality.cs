/// <summary>
/// Five quality values numbered 0 to 4; Quality0 is the default.
/// </summary>
public enum Quality {
    Quality0,
    Quality1,
    Quality2,
    Quality3,
    Quality4
}
