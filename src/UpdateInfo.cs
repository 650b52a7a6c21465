/*
 * Holds the values of an update descriptor: URL and text fields plus a list of version entries.
 * ParseXml fills it from the root element, taking WhatNews entries and falling back to
 * BuyWhatNews, and Reset empties it after a failed fetch. GetLatestVersion reports the first
 * entry, while BuildWhatsNewHtml renders the entry with the highest version.
 */
using System;
using System.Text;
using System.Xml;
using Syromex.LiveUpdate;
using WUL.Localization;

public class UpdateInfo
{
	private UpdateVersionList versionItems;

	private string exeUrl;

	private string exeTrialUrl;

	private string buyUrl;

	private string regKeyCode;

	private string confirmText;

	private string latestVersion;

	public UpdateInfo()
	{
		versionItems = new UpdateVersionList();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetExeUrl()
	{
		return exeUrl;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetExeTrialUrl()
	{
		return exeTrialUrl;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetBuyUrl()
	{
		return buyUrl;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetRegKeyCode()
	{
		return regKeyCode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetConfirmText()
	{
		return confirmText;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public UpdateVersionList GetVersionItems()
	{
		return versionItems;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetLatestVersion()
	{
		// Takes the first entry in document order, not the highest, and also caches it in
		// latestVersion.
		if (versionItems.Count > 0)
		{
			latestVersion = versionItems[0].Version;
			return latestVersion;
		}
		return string.Empty;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string BuildWhatsNewHtml()
	{
		StringBuilder stringBuilder = new StringBuilder();
		string empty = string.Empty;
		stringBuilder.AppendLine("<style>h1,h2,h3,h4,h5,li,tr,td,div,p,b,i,font {font-family:'Tahoma'}</style>");
		if (versionItems.Count > 1)
		{
			stringBuilder.Append(ML.GetText("INF_Multi_version", "Found new versions, What's new:"));
		}
		else
		{
			stringBuilder.Append(ML.GetText("INF_OneVersion", "Found new version, What's new:"));
		}
		stringBuilder.AppendLine("<h4 style='margin:0 0 5px 0;padding:0;font-size:14px;font-weight:normal'>");
		stringBuilder.AppendLine(empty);
		stringBuilder.Append("</h4>");
		// Needs at least one entry; with none, this stays null and the Split below throws.
		UpdateVersionItem updateVersionItem = null;
		// Keeps the highest System.Version: for entries 2.1.0 then 2.3.0, it picks 2.3.0. A
		// version string that System.Version cannot parse throws here.
		foreach (UpdateVersionItem item in versionItems)
		{
			if (versionItems.IndexOf(item) == 0)
			{
				updateVersionItem = item;
			}
			else if (new Version(item.Version) > new Version(updateVersionItem.Version))
			{
				updateVersionItem = item;
			}
		}
		// Each line of Text becomes one list item: A\nB gives two li elements, and a trailing
		// newline adds an empty one.
		string[] array = updateVersionItem.Text.Split('\n');
		stringBuilder.AppendLine(string.Format("<h5 style='margin:3px 0 3px 0;padding:0;font-weight:bold;font-size:15px'>{0:s} {1:s}:</h5>", ML.GetText("INF_UpdateVersion", "Version"), updateVersionItem.Version));
		stringBuilder.AppendLine("<ul style='margin: 0 0 0 18px'>");
		string[] array2 = array;
		foreach (string arg in array2)
		{
			stringBuilder.AppendLine(string.Format("<li style='font-size:13px'>{0:s}</li>", arg));
		}
		stringBuilder.AppendLine("</ul>");
		return stringBuilder.ToString();
	}

	public void ParseXml(XmlNode node)
	{
		if (node == null)
		{
			return;
		}
		XmlNode whatNewsNode = null;
		XmlNode buyWhatNewsNode = null;
		// Children that are present overwrite the stored values, and absent ones keep what an
		// earlier parse or Reset left. When a child repeats, the last one wins.
		foreach (XmlNode childNode in node.ChildNodes)
		{
			switch (childNode.Name)
			{
			case "ExeUrl":
				exeUrl = childNode.InnerText;
				break;
			case "ExeTrialUrl":
				exeTrialUrl = childNode.InnerText;
				break;
			case "BuyUrl":
				buyUrl = childNode.InnerText;
				break;
			case "RegkeyCode":
				regKeyCode = childNode.InnerText;
				break;
			case "Confirm":
				confirmText = childNode.InnerText;
				break;
			case "WhatNews":
				whatNewsNode = childNode;
				break;
			case "BuyWhatNews":
				buyWhatNewsNode = childNode;
				break;
			}
		}
		// BuyWhatNews is read only when WhatNews exists but has no element children. Without
		// WhatNews, the list stays empty.
		versionItems.Clear();
		if (whatNewsNode != null && ParseVersionItems(whatNewsNode) == 0)
		{
			ParseVersionItems(buyWhatNewsNode);
		}
	}

	private int ParseVersionItems(XmlNode node)
	{
		if (node == null)
		{
			return 0;
		}
		int num = 0;
		foreach (XmlNode childNode in node.ChildNodes)
		{
			if (childNode.NodeType == XmlNodeType.Element)
			{
				UpdateVersionItem item = new UpdateVersionItem();
				versionItems.Add(item);
				// Indexing by num relies on the list having been cleared before the first call, so
				// position num is the item just added. Only element children count; text and
				// comment nodes are skipped.
				versionItems[num].ParseNode(childNode);
				num++;
			}
		}
		return num;
	}

	public void Reset()
	{
		// Sets empty strings rather than null, so the IsNullOrEmpty checks in DownloadUpdate still
		// return early. latestVersion is left as is but is recomputed on each read.
		exeUrl = string.Empty;
		exeTrialUrl = string.Empty;
		buyUrl = string.Empty;
		regKeyCode = string.Empty;
		confirmText = string.Empty;
		versionItems.Clear();
	}
}
