/*
 * Parses a URL query string into name-value pairs stored under case-insensitive keys, optionally
 * unescaping each part. The collection can be frozen or made writable afterwards. Parsing appends
 * to whatever is already stored, so ClearEntries must run before the collection is reused for
 * another query.
 */
using NewTunesGo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

[Serializable]
public class QueryCollection : NameValueCollection
{
    internal QueryCollection()
        : base((IEqualityComparer)StringComparer.OrdinalIgnoreCase)
    {
    }

    internal QueryCollection(int capacity)
        : base(capacity, (IEqualityComparer)StringComparer.OrdinalIgnoreCase)
    {
    }

    /// <summary>
    /// Deserialization constructor required for a [Serializable] NameValueCollection subclass; it
    /// restores state through the base.
    /// </summary>
    protected QueryCollection(System.Runtime.Serialization.SerializationInfo serializationInfo, System.Runtime.Serialization.StreamingContext streamingContext)
        : base(serializationInfo, streamingContext)
    {
    }

    /// <summary>
    /// Parsing happens before IsReadOnly is set, because Add on a read-only NameValueCollection
    /// throws. A null or empty query gives an empty collection.
    /// </summary>
    internal QueryCollection(string query, bool readOnly, bool urlDecode, System.Text.Encoding encoding)
        : base((IEqualityComparer)StringComparer.OrdinalIgnoreCase)
    {
        if (!string.IsNullOrEmpty(query))
        {
            ParseQueryText(query, urlDecode, encoding);
        }
        base.IsReadOnly = readOnly;
    }

    internal void ParseQuery(string query)
    {
        ParseQueryText(query, false, null);
    }

    /// <summary>
    /// Splits on '&amp;' and uses only the first '=' in each segment, so "a=1&amp;b&amp;c=x=y"
    /// gives ("a","1"), (null,"b") and ("c","x=y"). A segment without '=' goes under the null key,
    /// and an empty segment such as the middle of "a&amp;&amp;b" adds (null,""). Repeated keys are
    /// kept, since NameValueCollection stores every value under its key.
    /// </summary>
    internal void ParseQueryText(string query, bool urlDecode, System.Text.Encoding encoding)
    {
        int num = ((query != null) ? query.Length : 0);
        int i = 0;
        while (i < num)
        {
            int num2 = i;
            int num3 = -1;
            for (; i < num; i++)
            {
                char c = query[i];
                switch (c)
                {
                    case '=':
                        if (num3 < 0)
                        {
                            num3 = i;
                        }
                        break;
                    default:
                        if (c != '&')
                        {
                            continue;
                        }
                        break;
                    case '&':
                        break;
                }
                if (c == '&')
                {
                    break;
                }
            }
            string text = null;
            string text2 = null;
            if (num3 >= 0)
            {
                text = query.Substring(num2, num3 - num2);
                text2 = query.Substring(num3 + 1, i - num3 - 1);
            }
            else
            {
                text2 = query.Substring(num2, i - num2);
            }
            if (urlDecode)
            {
                Add(DecodeComponent(text, encoding), DecodeComponent(text2, encoding));
            }
            else
            {
                Add(text, text2);
            }
            // A trailing '&' marks an empty last segment that the loop never reaches, so it is
            // added here: "a=1&" gives ("a","1") and then (null,"").
            if (i == num - 1 && query[i] == '&')
            {
                Add(null, string.Empty);
            }
            i++;
        }
    }

    /// <summary>
    /// Null stays null, so a segment without '=' keeps the null key. Uri.UnescapeDataString turns
    /// %XX sequences back into characters and leaves '+' as is.
    /// </summary>
    private string DecodeComponent(string value, System.Text.Encoding encoding)
    {
        if (value == null)
        {
            return null;
        }
        return Uri.UnescapeDataString(value);
    }

    internal void MakeReadOnly()
    {
        base.IsReadOnly = true;
    }

    internal void MakeWritable()
    {
        base.IsReadOnly = false;
    }

    internal void ClearEntries()
    {
        Clear();
    }
}
