/// <summary>
/// Event-style callback receiving the sender and a CleanUpResult.
/// </summary>
public delegate void ObjectEnumHandler(object sender, CleanUpResult result);
