/// <summary>
/// Four export stages numbered 0 to 3 in declaration order.
/// </summary>
public enum ExportStage {
    Export0,
    Export1,
    Export2,
    Export3
}
