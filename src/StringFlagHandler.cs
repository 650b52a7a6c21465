/// <summary>
/// Callback receiving a string together with a bool flag.
/// </summary>
public delegate void StringFlagHandler(string value, bool flag);
