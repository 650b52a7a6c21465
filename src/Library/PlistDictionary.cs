// The program's own reader of Apple property lists (the "iTunes Library.xml"): a dict as a dictionary.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

public class PlistDictionary : Dictionary<string, object>
{
    public PlistDictionary()
    {
    }

    /// <summary>
    /// Reads the document's top dict.
    /// </summary>
    public PlistDictionary(XmlDocument document) : this(document.SelectSingleNode("/plist/dict"))
    {
    }

    private PlistDictionary(XmlNode dict)
    {
        if (dict == null)
        {
            return;
        }
        string key = null;
        foreach (XmlNode node in dict.ChildNodes)
        {
            if (node.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            if (node.Name == "key")
            {
                key = node.InnerText;
            }
            else if (key != null)
            {
                this[key] = ReadValue(node);
                key = null;
            }
        }
    }

    private static object ReadValue(XmlNode node)
    {
        switch (node.Name)
        {
            case "dict":
                return new PlistDictionary(node);
            case "array":
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child.NodeType == XmlNodeType.Element)
                    {
                        list.Add(ReadValue(child));
                    }
                }
                return list;
            case "integer":
                long number;
                return long.TryParse(node.InnerText, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : 0L;
            case "real":
                double real;
                return double.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out real) ? real : 0.0;
            case "date":
                DateTime date;
                return DateTime.TryParse(node.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out date) ? date : DateTime.MinValue;
            case "true":
                return true;
            case "false":
                return false;
            case "data":
                try
                {
                    return Convert.FromBase64String(node.InnerText.Trim());
                }
                catch (FormatException)
                {
                    return new byte[0];
                }
            default:
                return node.InnerText;
        }
    }

    /// <summary>
    /// The value under the key as text, "" when absent.
    /// </summary>
    public static string b(PlistDictionary dict, string key)
    {
        object value;
        return dict != null && dict.TryGetValue(key, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : "";
    }
}
