/*
 * Collect data for a node name plus one fixed attribute name and value. SetUnit stores the unit as
 * the root, then passes that pair to the unit's a.
 */
using ZALRELIN.UI.DataCollectUtil;

public class NamedCollectData : CollectDataBase
{
	private string attributeName;

	private string attributeValue;

	public NamedCollectData(string attributeName, string nodeName, string attributeValue)
		: base(nodeName)
	{
		this.attributeName = attributeName;
		this.attributeValue = attributeValue;
	}

	public CollectUnit GetUnit()
	{
		return rootUnit;
	}

	public void SetUnit(CollectUnit unit)
	{
		rootUnit = unit;
		rootUnit.a(attributeName, attributeValue);
	}
}
