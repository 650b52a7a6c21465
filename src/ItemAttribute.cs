/// <summary>
/// Pairs a key string with a value string; nothing enforces unique keys.
/// </summary>
public class ItemAttribute
{
    public string Key { get; set; }

    public string Value { get; set; }
}
