/// <summary>
/// Factory callback that maps an IClassTreeNode to an IChildHandle.
/// </summary>
public delegate IChildHandle NodeFactoryHandler(IClassTreeNode node);
