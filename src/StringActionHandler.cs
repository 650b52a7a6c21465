/// <summary>
/// Callback receiving one string value and returning nothing.
/// </summary>
public delegate void StringActionHandler(string value);
