// The program's own text helpers: numbers and durations read from text.
using System;
using System.Globalization;
using System.Xml;

public static class DurationParser
{
    /// <summary>
    /// The text as a whole number, or 0 when it is not one.
    /// </summary>
    public static int ParseInt(string text)
    {
        int value;
        return int.TryParse(text == null ? null : text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
    }

    /// <summary>
    /// True for null, empty or blank text.
    /// </summary>
    public static bool smethod_0(string text)
    {
        return text == null || text.Trim().Length == 0;
    }

    /// <summary>
    /// A duration in milliseconds from "1234" (milliseconds), "m:ss", "h:mm:ss" or an ISO 8601
    /// duration such as "PT3M45S"; 0 when the text is none of these.
    /// </summary>
    public static long smethod_13(string text)
    {
        if (smethod_0(text))
        {
            return 0;
        }
        text = text.Trim();
        long milliseconds;
        if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out milliseconds))
        {
            return milliseconds;
        }
        if (text.StartsWith("P", StringComparison.OrdinalIgnoreCase))
        {
            try
            {
                return (long)XmlConvert.ToTimeSpan(text.ToUpperInvariant()).TotalMilliseconds;
            }
            catch (FormatException)
            {
                return 0;
            }
        }
        double seconds = 0;
        foreach (string part in text.Split(':'))
        {
            double number;
            if (!double.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return 0;
            }
            seconds = seconds * 60 + number;
        }
        return (long)(seconds * 1000);
    }
}
