/*
 * Fetches an update descriptor as a UTF-8 string, parses it into a shared UpdateInfo, and can then
 * download the installer it names into the temp folder. CheckForUpdates must run first, because
 * its completion handler fills updateInfo and DownloadUpdate reads the download URL from it. One
 * WebClient serves both steps, and the caller's callback receives the outcome once.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

public class LiveUpdateDownloader
{
	public delegate void UpdateCheckedHandler(object sender, bool failed, UpdateInfo info);

	internal UpdateInfo updateInfo;

	/// <summary>
	/// Shared by the descriptor fetch and the installer download, so CancelDownload cancels
	/// whichever asynchronous operation is pending.
	/// </summary>
	private WebClient webClient;

	private UpdateCheckedHandler updateCheckedCallback;

	/// <summary>
	/// Null until DownloadUpdate runs; after that it holds the full temp path of the download
	/// target, not just the name.
	/// </summary>
	private string fileName;

	public LiveUpdateDownloader()
	{
		updateInfo = new UpdateInfo();
		webClient = new WebClient();
	}

	public void CancelDownload()
	{
		if (webClient != null)
		{
			webClient.CancelAsync();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public UpdateInfo GetInfo()
	{
		return updateInfo;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetFileName()
	{
		return fileName;
	}

	public void CheckForUpdates(string url, UpdateCheckedHandler callback)
	{
		// A null callback makes this line throw.
		updateCheckedCallback = callback.Invoke;
		Uri address = new Uri(url);
		webClient.Encoding = Encoding.GetEncoding("UTF-8");
		webClient.DownloadStringCompleted += webClient_DownloadStringCompleted;
		webClient.DownloadStringAsync(address);
	}

	private void webClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
	{
		bool flag = false;
		// A client that is still busy when the fetch completes is treated like an error, and
		// updateInfo is cleared.
		if (e.Error != null || webClient.IsBusy)
		{
			flag = true;
		}
		if (flag)
		{
			updateInfo.Reset();
		}
		else
		{
			ParseUpdateXml(e.Result);
		}
		if (updateCheckedCallback != null)
		{
			updateCheckedCallback(null, flag, updateInfo);
			// Cleared after one call, so a later completion event does not call this caller again.
			updateCheckedCallback = null;
		}
	}

	private void ParseUpdateXml(string xml)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		try
		{
			// Removes one leading character, and only if it is not '<', such as a byte-order mark
			// before the root element.
			xml = Regex.Replace(xml, "^[^<]", "");
			using (StringReader input = new StringReader(xml))
			{
				xmlDocument.Load(input);
				XmlNode documentElement = xmlDocument.DocumentElement;
				updateInfo.ParseXml(documentElement);
			}
		}
		catch (XmlException ex)
		{
			Trace.WriteLine("Get LiveUpdate Error:" + ex.Message);
			Trace.WriteLine("The LiveUpdate Xml:" + xml);
		}
	}

	public void DownloadUpdate(System.Net.DownloadProgressChangedEventHandler progressHandler, AsyncCompletedEventHandler completedHandler)
	{
		Uri address;
		if (!string.IsNullOrEmpty(updateInfo.GetExeUrl()))
		{
			address = new Uri(updateInfo.GetExeUrl());
		}
		else
		{
			if (string.IsNullOrEmpty(updateInfo.GetExeTrialUrl()))
			{
				return;
			}
			address = new Uri(updateInfo.GetExeTrialUrl());
		}
		string text = Path.GetTempPath();
		if (address.Segments.Length > 0)
		{
			// A path ending in setup%20v2.exe gives setup v2.exe. A root-only path trims to an
			// empty name and gets the fallback below.
			fileName = Uri.UnescapeDataString(address.Segments[address.Segments.Length - 1]).TrimEnd('/');
		}
		if (string.IsNullOrEmpty(fileName) || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
		{
			fileName = "MobileGoUpdateTempFile.exe";
		}
		text = (fileName = Path.Combine(text, fileName));
		webClient.DownloadProgressChanged += progressHandler.Invoke;
		webClient.DownloadFileCompleted += completedHandler.Invoke;
		webClient.DownloadFileAsync(address, text);
	}
}
