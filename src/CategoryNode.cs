using WUL.Ctrls;

/// <summary>
/// A tree node that groups rows (such as the connect-a-device rows) under one heading.
/// </summary>
public class CategoryNode : GCustomTreeNode
{
}
