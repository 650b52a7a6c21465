/// <summary>
/// Reads through ResCount2() but writes through the setter-only ResCount property.
/// </summary>
public interface ITreeItemCounted : ITreeItem {
    [System.Runtime.CompilerServices.SpecialName]
    int ResCount2();
    int ResCount { set; }
}
