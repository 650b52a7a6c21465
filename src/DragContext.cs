/// <summary>
/// Pairs drag data with the handler that is called with the drop folder.
/// </summary>
public class DragContext
{
	public object Data { get; set; }

	public StringActionHandler Handler { get; set; }
}
