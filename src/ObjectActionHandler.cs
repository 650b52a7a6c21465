/// <summary>
/// Callback receiving one object and returning nothing.
/// </summary>
public delegate void ObjectActionHandler(object item);
