using System.Collections.Generic;

/// <summary>
/// One usage record as the program builds it for the uploader: its name, its key/value pairs and
/// its child records (one per data item or array property).
/// </summary>
public class DataRecord
{
    public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();

    public List<DataRecord> Children { get; } = new List<DataRecord>();

    /// <summary>Sets a value; a key given twice keeps the last value.</summary>
    public void a(string key, string value)
    {
        this.Values[key ?? string.Empty] = value ?? string.Empty;
    }

    /// <summary>Makes a new child record; it belongs to this record once a(DataRecord) adds it.</summary>
    public DataRecord d()
    {
        return new DataRecord();
    }

    public void a(DataRecord child)
    {
        this.Children.Add(child);
    }
}

/// <summary>The top record of one usage event, named after the event.</summary>
public class CollectUnit : DataRecord
{
    public CollectUnit(string name)
    {
        this.Name = name;
    }

    public string Name { get; }
}
