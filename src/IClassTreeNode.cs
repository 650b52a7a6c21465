/// <summary>
/// A device tree node that holds category rows; it is told when one of its rows is selected.
/// </summary>
public interface IClassTreeNode
{
    void OnRowSelected();
}

/// <summary>
/// What a node factory hands back for a class node's child.
/// </summary>
public interface IChildHandle
{
}
