// Stand-in for the WUL UI library: IniConfig, settings kept in an INI file ([section] and key=value lines).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace WUL.Configuration
{
    public class IniConfig
    {
        private readonly Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public IniConfig(string fileName)
        {
            FileName = fileName;
            if (!File.Exists(fileName))
            {
                return;
            }
            Dictionary<string, string> section = null;
            foreach (string raw in File.ReadAllLines(fileName))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = Section(line.Substring(1, line.Length - 2), true);
                }
                else if (section != null && line.IndexOf('=') > 0 && !line.StartsWith(";"))
                {
                    int eq = line.IndexOf('=');
                    section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
        }

        public string FileName { get; }

        public string ReadValue(string section, string key, string defaultValue)
        {
            Dictionary<string, string> values = Section(section, false);
            return values != null && values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public void WriteValue(string section, string key, string value)
        {
            Section(section, true)[key] = value ?? string.Empty;
            Save();
        }

        public int ReadInt(string section, string key, int defaultValue)
        {
            return int.TryParse(ReadValue(section, key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
        }

        public void WriteInt(string section, string key, int value)
        {
            WriteValue(section, key, value.ToString(CultureInfo.InvariantCulture));
        }

        public bool ReadBool(string section, string key, bool defaultValue)
        {
            string value = ReadValue(section, key, null);
            return value == null ? defaultValue : value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        public void WriteBool(string section, string key, bool value)
        {
            WriteValue(section, key, value ? "1" : "0");
        }

        public DateTime ReadDateTime(string section, string key, DateTime defaultValue)
        {
            return DateTime.TryParse(ReadValue(section, key, null), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime value) ? value : defaultValue;
        }

        public void WriteDateTime(string section, string key, DateTime value)
        {
            WriteValue(section, key, value.ToString("o", CultureInfo.InvariantCulture));
        }

        public void DeleteSection(string section)
        {
            if (sections.Remove(section))
            {
                Save();
            }
        }

        private Dictionary<string, string> Section(string name, bool create)
        {
            if (!sections.TryGetValue(name, out Dictionary<string, string> values) && create)
            {
                values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                sections[name] = values;
            }
            return values;
        }

        private void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, Dictionary<string, string>> section in sections)
            {
                text.Append('[').Append(section.Key).AppendLine("]");
                foreach (KeyValuePair<string, string> pair in section.Value)
                {
                    text.Append(pair.Key).Append('=').AppendLine(pair.Value);
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FileName)));
            File.WriteAllText(FileName, text.ToString());
        }
    }
}
