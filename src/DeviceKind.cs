/// <summary>
/// Seven device kinds numbered 0 to 6 in declaration order.
/// </summary>
public enum DeviceKind {
    Device0,
    Device1,
    Device2,
    Device3,
    Device4,
    Device5,
    Device6
}
