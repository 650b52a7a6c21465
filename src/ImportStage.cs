/// <summary>
/// Four import stages numbered 0 to 3 in declaration order.
/// </summary>
public enum ImportStage {
    Import0,
    Import1,
    Import2,
    Import3
}
