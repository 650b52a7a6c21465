/// <summary>
/// Four sort modes numbered from 0.
/// </summary>
public enum Sort57 {
    Sort0,
    Sort1,
    Sort2,
    Sort3
}
