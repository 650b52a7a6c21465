// The program's own language and customization settings: the UI language chosen at start and the
// values of the customization file beside the program.
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Syromex.CBS;

public static class LanguageProvider
{
    private static readonly object syncRoot = new object();
    private static XmlDocument customization;
    private static LanguageCode language = LanguageCode.English;

    /// <summary>
    /// Reads the customization file (when there is one) and sets the UI language by its name;
    /// an unknown name keeps English.
    /// </summary>
    public static void Init(string configFilePath, string languageName)
    {
        lock (syncRoot)
        {
            customization = null;
            try
            {
                if (!string.IsNullOrEmpty(configFilePath) && File.Exists(configFilePath))
                {
                    XmlDocument document = new XmlDocument();
                    document.XmlResolver = null;
                    document.Load(configFilePath);
                    customization = document;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("LanguageProvider.Init {0}: {1}", configFilePath, ex.Message));
            }
            try
            {
                language = (LanguageCode)Enum.Parse(typeof(LanguageCode), languageName, true);
            }
            catch (ArgumentException)
            {
                language = LanguageCode.English;
            }
        }
    }

    /// <summary>
    /// The UI language.
    /// </summary>
    public static LanguageCode ac()
    {
        return language;
    }

    /// <summary>
    /// The customization value of that name: from the section of the UI language when the file
    /// has one (&lt;Language name="Japanese"&gt;), else the first of that name; empty when none.
    /// </summary>
    public static string g(string name)
    {
        lock (syncRoot)
        {
            if (customization == null)
            {
                return string.Empty;
            }
            XmlNode node = null;
            foreach (XmlElement section in customization.GetElementsByTagName("Language"))
            {
                if (string.Equals(section.GetAttribute("name"), language.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    node = section.SelectSingleNode(".//" + name);
                    break;
                }
            }
            if (node == null)
            {
                XmlNodeList nodes = customization.GetElementsByTagName(name);
                node = nodes.Count > 0 ? nodes[0] : null;
            }
            return node == null ? string.Empty : node.InnerText.Trim();
        }
    }

    /// <summary>
    /// The distribution channel's id from the customization file.
    /// </summary>
    public static string GetChannelGuid()
    {
        return g("ChannelGuid");
    }
}
