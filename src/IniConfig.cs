using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

// The program's own settings files: an ini file of [sections] and key=value lines, read once and
// written back on every change.
public class IniConfig
{
    private readonly object syncRoot = new object();
    private readonly List<KeyValuePair<string, List<KeyValuePair<string, string>>>> sections = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();
    private readonly string fileName;

    public IniConfig(string fileName)
    {
        this.fileName = fileName;
        Load();
    }

    public string FileName
    {
        get { return fileName; }
    }

    public string ReadValue(string section, string key, string defaultValue)
    {
        lock (syncRoot)
        {
            List<KeyValuePair<string, string>> entries = FindSection(section, false);
            if (entries != null)
            {
                int index = IndexOfKey(entries, key);
                if (index >= 0)
                {
                    return entries[index].Value;
                }
            }
        }
        return defaultValue;
    }

    public void WriteValue(string section, string key, string value)
    {
        lock (syncRoot)
        {
            List<KeyValuePair<string, string>> entries = FindSection(section, true);
            KeyValuePair<string, string> entry = new KeyValuePair<string, string>(key, value ?? string.Empty);
            int index = IndexOfKey(entries, key);
            if (index >= 0)
            {
                entries[index] = entry;
            }
            else
            {
                entries.Add(entry);
            }
            Save();
        }
    }

    public int ReadInt(string section, string key, int defaultValue)
    {
        int value;
        if (int.TryParse(ReadValue(section, key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            return value;
        }
        return defaultValue;
    }

    public void WriteInt(string section, string key, int value)
    {
        WriteValue(section, key, value.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// True for "1" or "true" (any case), false for "0" or "false"; anything else gives the default.
    /// </summary>
    public bool ReadBool(string section, string key, bool defaultValue)
    {
        string text = ReadValue(section, key, null);
        if (text == null)
        {
            return defaultValue;
        }
        text = text.Trim();
        if (text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }
        if (text == "0" || string.Equals(text, "false", StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }
        return defaultValue;
    }

    public void WriteBool(string section, string key, bool value)
    {
        WriteValue(section, key, value ? "1" : "0");
    }

    public DateTime ReadDateTime(string section, string key, DateTime defaultValue)
    {
        DateTime value;
        if (DateTime.TryParse(ReadValue(section, key, null), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value))
        {
            return value;
        }
        return defaultValue;
    }

    public void WriteDateTime(string section, string key, DateTime value)
    {
        WriteValue(section, key, value.ToString("o", CultureInfo.InvariantCulture));
    }

    public void DeleteSection(string section)
    {
        lock (syncRoot)
        {
            int index = IndexOfSection(section);
            if (index >= 0)
            {
                sections.RemoveAt(index);
                Save();
            }
        }
    }

    private int IndexOfSection(string section)
    {
        for (int i = 0; i < sections.Count; i++)
        {
            if (string.Equals(sections[i].Key, section, StringComparison.OrdinalIgnoreCase))
            {
                return i;
            }
        }
        return -1;
    }

    private List<KeyValuePair<string, string>> FindSection(string section, bool create)
    {
        int index = IndexOfSection(section);
        if (index >= 0)
        {
            return sections[index].Value;
        }
        if (!create)
        {
            return null;
        }
        List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();
        sections.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(section, entries));
        return entries;
    }

    private static int IndexOfKey(List<KeyValuePair<string, string>> entries, string key)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            if (string.Equals(entries[i].Key, key, StringComparison.OrdinalIgnoreCase))
            {
                return i;
            }
        }
        return -1;
    }

    private void Load()
    {
        if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
        {
            return;
        }
        List<KeyValuePair<string, string>> current = null;
        foreach (string rawLine in File.ReadAllLines(fileName, Encoding.UTF8))
        {
            string line = rawLine.Trim();
            if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
            {
                continue;
            }
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                current = FindSection(line.Substring(1, line.Length - 2).Trim(), true);
                continue;
            }
            int equals = line.IndexOf('=');
            if (current == null || equals <= 0)
            {
                continue;
            }
            string key = line.Substring(0, equals).Trim();
            string value = line.Substring(equals + 1).Trim();
            int index = IndexOfKey(current, key);
            if (index < 0)
            {
                current.Add(new KeyValuePair<string, string>(key, value));
            }
        }
    }

    private void Save()
    {
        if (string.IsNullOrEmpty(fileName))
        {
            return;
        }
        StringBuilder text = new StringBuilder();
        foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> section in sections)
        {
            text.Append('[').Append(section.Key).Append(']').AppendLine();
            foreach (KeyValuePair<string, string> entry in section.Value)
            {
                text.Append(entry.Key).Append('=').Append(entry.Value).AppendLine();
            }
            text.AppendLine();
        }
        string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        File.WriteAllText(fileName, text.ToString(), Encoding.UTF8);
    }
}
