/// <summary>
/// Predicate over an object item and a MediaChangeKind that returns a bool.
/// </summary>
public delegate bool ItemFilterHandler(object item, MediaChangeKind changeKind);
