/// <summary>
/// How much a mini dump holds, numbered from 0; Mode0 writes none.
/// </summary>
public enum MiniDumpMode {
    Mode0,
    Mode1,
    Mode2
}
