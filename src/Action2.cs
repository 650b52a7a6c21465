/// <summary>
/// Four actions numbered 0 to 3; Action22 holds the value 2, not 22.
/// </summary>
public enum Action2 {
    Action0,
    Action1,
    Action22,
    Action3
}
