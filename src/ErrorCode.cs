/// <summary>
/// Values start at 3 and skip 6, so 0, 1, 2 and 6 have no name.
/// </summary>
public enum ErrorCode {
    Code3 = 3,
    Code4,
    Code5,
    Code7 = 7,
    Code8,
    Code9,
    Code10,
    Code11
}
