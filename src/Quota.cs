/// <summary>
/// Four quota values numbered 0 to 3; Quota0 is the default.
/// </summary>
public enum Quota {
    Quota0,
    Quota1,
    Quota2,
    Quota3
}
