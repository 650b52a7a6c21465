/// <summary>
/// Ascending is 0 and Descending is 1, so the default is Ascending.
/// </summary>
public enum SortOrder2 {
    Ascending,
    Descending
}
