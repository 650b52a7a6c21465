/// <summary>
/// Members are separate bits, so Read | Write gives 3; the uint base makes room for Locked.
/// </summary>
public enum Access : uint {
    Locked = 0x80000000,
    Read = 1,
    Write = 2,
    Execute = 4,
    Delete = 0x40
}
