/// <summary>
/// Four status values numbered 0 to 3; Status0 is the default.
/// </summary>
public enum Status {
    Status0,
    Status1,
    Status2,
    Status3
}
