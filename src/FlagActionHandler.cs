/// <summary>
/// Same shape as BoolActionHandler, but a distinct delegate type.
/// </summary>
public delegate void FlagActionHandler(bool flag);
