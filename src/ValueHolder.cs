/// <summary>
/// Holds an int set once in the constructor, exposed read-only.
/// </summary>
public class ValueHolder
{
	private int storedValue;

	public ValueHolder(int value)
	{
		this.storedValue = value;
	}

	public int Value
	{
		get
		{
			return this.storedValue;
		}
	}
}
