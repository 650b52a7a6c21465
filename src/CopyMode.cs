/// <summary>
/// Copy0Alias and Copy4Alias reuse the values 0 and 4, so ToString may show either name.
/// </summary>
public enum CopyMode {
    Copy0,
    Copy1,
    Copy2,
    Copy3,
    Copy4,
    Copy0Alias = 0,
    Copy4Alias = 4
}
