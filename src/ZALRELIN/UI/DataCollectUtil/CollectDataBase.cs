/*
 * Base for collect data objects that publish their own public properties by reflection. Assigning
 * DataObject writes each non-null simple property into that record as a name and formatted value.
 * Assigning RootUnit does the same into the unit. For each array property, it also fills a record
 * from the unit's d with one entry per non-null element and passes that record to the unit's a.
 * Booleans become 1 or 0.
 */
using System;
using System.Globalization;
using System.Reflection;
using ZALRELIN;

namespace ZALRELIN.UI.DataCollectUtil
{
	public class CollectDataBase : ICollectData
	{
		private const string general = "G";

		private string nodeName;

		protected CollectUnit rootUnit;

		private DataRecord dataObject;

		public CollectDataBase(string nodeName)
		{
			this.nodeName = nodeName;
		}

		public DataRecord DataObject
		{
			get
			{
				return dataObject;
			}
			set
			{
				dataObject = value;
				foreach (PropertyInfo property in GetType().GetProperties())
				{
					if (property.PropertyType.IsArray)
					{
						continue;
					}
					object propertyValue = property.GetValue(this, null);
					if (propertyValue != null && IsSimpleType(property.PropertyType))
					{
						dataObject.a(property.Name, FormatValue(property.PropertyType, propertyValue));
					}
				}
			}
		}

		public CollectUnit RootUnit
		{
			get
			{
				return rootUnit;
			}
			set
			{
				rootUnit = value;
				foreach (PropertyInfo property in GetType().GetProperties())
				{
					if (property.PropertyType.IsArray)
					{
						DataRecord record = rootUnit.d();
						Array items = (Array)property.GetValue(this, null);
						if (items != null)
						{
							foreach (object item in items)
							{
								if (item == null)
								{
									continue;
								}
								// Array elements skip FormatValue: booleans become 1 or 0, and
								// everything else uses plain ToString.
								record.a(property.Name, item is bool ? ToFlag(item) : item.ToString());
							}
						}
						rootUnit.a(record);
						continue;
					}
					object propertyValue = property.GetValue(this, null);
					if (propertyValue != null && IsSimpleType(property.PropertyType))
					{
						rootUnit.a(property.Name, FormatValue(property.PropertyType, propertyValue));
					}
				}
			}
		}

		public virtual bool LoadData()
		{
			return false;
		}

		private static bool IsSimpleType(Type type)
		{
			// IsValueType already covers primitives, enums, DateTime and other structs. Classes
			// other than string are skipped.
			return type.IsPrimitive || type.IsValueType || type == typeof(string);
		}

		private static string ToFlag(object value)
		{
			// Compares the lower-cased text with "true", so any other value yields "0".
			return value.ToString().ToLower() == "true" ? "1" : "0";
		}

		private static string FormatValue(Type type, object value)
		{
			switch (type.Name)
			{
				case "DateTime":
					// DateTime keeps ToString, which follows the current culture instead of en-US.
					return value.ToString();
				case "Boolean":
					return ToFlag(value);
				default:
					IFormattable formattable = value as IFormattable;
					// IFormattable values use the G format in en-US, so a double 1.5 gives "1.5"
					// whatever the current culture is.
					return formattable == null ? value.ToString() : formattable.ToString(general, eucuture);
			}
		}

		private static CultureInfo eucuture = CultureInfo.CreateSpecificCulture("en-US");
	}
}
