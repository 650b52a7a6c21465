/*
 * Adds GetSource(), which returns an IClassTreeNode, on top of ITreeItemCounted.
 */
using System.Runtime.CompilerServices;

public interface ITreeItemSource : ITreeItemCounted {
    [SpecialName]
    IClassTreeNode GetSource();
}
