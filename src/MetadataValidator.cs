/*
 * Flags tag strings that look like filler values, one at a time or across an array.
 */
using System.Text.RegularExpressions;

public static class MetadataValidator
{
    public static bool IsPlaceholderTrack(string text)
    {
        return (string.IsNullOrEmpty(text) || Regex.IsMatch(text, @"track|www\.|\.com|\.net|\.us|Unknown|null|\?{2,}"));
    }

    public static bool IsPlaceholderText(string text)
    {
        return (string.IsNullOrEmpty(text) || Regex.IsMatch(text, @"Unknown|null|\?{2,}"));
    }

    /// <summary>
    /// Stops at the first placeholder; an empty array gives false.
    /// </summary>
    public static bool HasPlaceholderText(string[] values)
    {
        bool flag = false;
        foreach (string str in values)
        {
            if (flag = IsPlaceholderText(str))
            {
                break;
            }
        }
        return flag;
    }
}
