/// <summary>
/// Callback that receives a single bool and returns nothing.
/// </summary>
public delegate void BoolActionHandler(bool value);
