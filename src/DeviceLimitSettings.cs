/*
 * Keeps a device limit and an email in the current user's registry key, stored Base64-encoded.
 * RefreshDeviceLimit can read both from an XML file, then delete the file and merge them into the
 * BusinessTimes value as "version;limit;email". When the file gives no email, it starts a
 * background refresh that rewrites PersonalTimes as "version;limit". LoadLimitFromRegistry prefers
 * PersonalTimes over BusinessTimes and takes the second ';' field, or the only field if there is
 * one. DeviceInfos holds a separate string encoded as big-endian UTF-16 and then Base64.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using Microsoft.Win32;

public class DeviceLimitSettings
{
	private static int DefaultLimit = 5;

	private static string BusinessTimesValueName = "BusinessTimes";

	private static string PersonalTimesValueName = "PersonalTimes";

	private static string DeviceInfosValueName = "DeviceInfos";

	private static string RegistryPath = "Software\\Syromex\\MobileTrans\\";

	/// <summary>
	/// Starts from DefaultLimit and an empty email, and swallows any load or Base64 failure, so
	/// whatever was set before the failure is kept. The count is read only when an email is
	/// present. If the count text isn't an integer, TryParse leaves limit at 0.
	/// </summary>
	private static void LoadLimitFromFile(string filePath, out int limit, out string email)
	{
		limit = DefaultLimit;
		email = string.Empty;
		if (File.Exists(filePath))
		{
			XmlDocument xmlDocument = new XmlDocument();
			try
			{
				xmlDocument.Load(filePath);
				email = ReadDeviceLimitValue(xmlDocument, "DeviceLimitEmail");
				if (!string.IsNullOrEmpty(email))
				{
					string text = ReadDeviceLimitValue(xmlDocument, "DeviceLimitCount");
					if (!string.IsNullOrEmpty(text))
					{
						int.TryParse(text, out limit);
					}
				}
			}
			catch (SystemException)
			{
			}
			xmlDocument = null;
		}
	}

	/// <summary>
	/// Returns the UTF-8 text of a Base64-encoded element under /CustomizationSetting/DeviceLimit,
	/// or an empty string when the node is absent or empty. Invalid Base64 throws FormatException
	/// to the caller.
	/// </summary>
	private static string ReadDeviceLimitValue(XmlDocument document, string nodeName)
	{
		string result = string.Empty;
		XmlNode xmlNode = document.SelectSingleNode("/CustomizationSetting/DeviceLimit/" + nodeName);
		if (xmlNode != null && !string.IsNullOrEmpty(xmlNode.InnerText))
		{
			byte[] bytes = Convert.FromBase64String(xmlNode.InnerText);
			result = Encoding.UTF8.GetString(bytes);
		}
		return result;
	}

	public static void LoadLimitFromRegistry(out int limit, out string email)
	{
		limit = DefaultLimit;
		email = string.Empty;
		try
		{
			string text = "";
			using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(RegistryPath, true))
			{
				if (registryKey != null)
				{
					object value = registryKey.GetValue(PersonalTimesValueName);
					if (value != null)
					{
						text = Encoding.UTF8.GetString(Convert.FromBase64String(value.ToString()));
					}
					else
					{
						object value2 = registryKey.GetValue(BusinessTimesValueName);
						if (value2 != null)
						{
							// The literal "5" is stored unencoded, so it is compared before any
							// Base64 decoding.
							if (value2.ToString() == "5")
							{
								text = value2.ToString();
							}
							else
							{
								text = Encoding.UTF8.GetString(Convert.FromBase64String(value2.ToString()));
							}
						}
					}
					string[] array = text.Split(';');
					if (array.Length > 1)
					{
						limit = int.Parse(array[1]);
					}
					else
					{
						limit = int.Parse(array[0]);
					}
				}
				else
				{
					limit = 0;
				}
			}
		}
		catch (Exception value3)
		{
			Trace.WriteLine(value3);
		}
	}

	/// <summary>
	/// Returns an empty string when the key or the value is missing.
	/// </summary>
	public static string GetDeviceInfo()
	{
		string result = string.Empty;
		using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(RegistryPath, true))
		{
			if (registryKey != null)
			{
				object value = registryKey.GetValue(DeviceInfosValueName);
				if (value != null)
				{
					result = Encoding.BigEndianUnicode.GetString(Convert.FromBase64String(value.ToString()));
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Does nothing if the key doesn't exist, because the key is only opened, never created.
	/// </summary>
	public static void SaveDeviceInfo(string deviceInfo)
	{
		using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(RegistryPath, true))
		{
			if (registryKey != null)
			{
				registryKey.SetValue(DeviceInfosValueName, Convert.ToBase64String(Encoding.BigEndianUnicode.GetBytes(deviceInfo)));
				registryKey.Close();
			}
		}
	}

	public static void RefreshDeviceLimit()
	{
		LimitRefresher refresher = new LimitRefresher();
		string path = Path.Combine(AppPaths.b(), "NewCustomization.xml");
		refresher.AppVersion = Assembly.GetExecutingAssembly().GetName().Version;
		refresher.LimitCount = DefaultLimit;
		string text = string.Empty;
		// This open key is handed to the refresher, which closes it only on the paths that write.
		refresher.KeyHandle = Registry.CurrentUser.OpenSubKey(RegistryPath, true);
		if (File.Exists(path))
		{
			LoadLimitFromFile(path, out refresher.LimitCount, out text);
			// The file is deleted after one read, so its values are applied only once.
			File.Delete(path);
		}
		if (!string.IsNullOrEmpty(text))
		{
			try
			{
				if (refresher.KeyHandle != null)
				{
					// Removing PersonalTimes makes later loads fall back to BusinessTimes. A
					// missing value throws, and that is only traced.
					refresher.KeyHandle.DeleteValue(PersonalTimesValueName);
				}
			}
			catch (Exception value)
			{
				Trace.WriteLine(value);
			}
			if (refresher.KeyHandle != null)
			{
				object value2 = refresher.KeyHandle.GetValue(BusinessTimesValueName);
				if (value2 != null)
				{
					string text2;
					if (value2.ToString() != "5")
					{
						text2 = Encoding.UTF8.GetString(Convert.FromBase64String(value2.ToString()));
					}
					else
					{
						text2 = value2.ToString();
					}
					if (text2 != "5" && text2.Contains(";"))
					{
						string[] array = text2.Split(';');
						new Version(array[0]);
						// The stored limit replaces the file's limit only when the stored email
						// matches the file's email.
						if (array[2] == text)
						{
							refresher.LimitCount = int.Parse(array[1]);
						}
					}
				}
				Encoding uTF = Encoding.UTF8;
				object[] array2 = new object[5]
				{
					refresher.AppVersion,
					";",
					refresher.LimitCount,
					";",
					null
				};
				array2[4] = text;
				string value3 = Convert.ToBase64String(uTF.GetBytes(string.Concat(array2)));
				refresher.KeyHandle.SetValue(BusinessTimesValueName, value3);
				refresher.KeyHandle.Close();
			}
		}
		else
		{
			// Runs FetchAndStoreLimit on a thread-pool thread without waiting for it. Its argument
			// is ignored.
			new Action<int>(refresher.FetchAndStoreLimit).BeginInvoke(0, null, null);
		}
	}

	/// <summary>
	/// True when either limit value exists under the key.
	/// </summary>
	public static bool HasStoredLimit()
	{
		bool result = false;
		using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(RegistryPath, true))
		{
			if (registryKey != null)
			{
				result = (registryKey.GetValue(BusinessTimesValueName) != null || registryKey.GetValue(PersonalTimesValueName) != null);
			}
		}
		return result;
	}

	/// <summary>
	/// Carries the version, the limit and the open key into the asynchronous refresh.
	/// </summary>
	private sealed class LimitRefresher
	{
		public Version AppVersion;

		public int LimitCount;

		public RegistryKey KeyHandle;

		public void FetchAndStoreLimit(int unused)
		{
			try
			{
				// The returned text is parsed as the new limit. If it isn't an integer, the old
				// LimitCount is kept and still written.
				string text = PathNormalizer.a().a("http://limits.example/GetMTLimit.php", 10000);
				if (!string.IsNullOrEmpty(text) && KeyHandle != null)
				{
					try
					{
						LimitCount = int.Parse(text);
					}
					catch (Exception value)
					{
						Trace.WriteLine(value);
					}
					string value2 = Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Concat(AppVersion.ToString(), ";", LimitCount)));
					// PersonalTimes is overwritten only if it already exists.
					if (KeyHandle.GetValue(PersonalTimesValueName) != null)
					{
						KeyHandle.SetValue(PersonalTimesValueName, value2);
					}
					KeyHandle.Close();
				}
			}
			catch (Exception value3)
			{
				// On failure, "version;limit" is written to PersonalTimes unconditionally, which
				// creates the value if it is absent.
				string value4 = Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Concat(AppVersion.ToString(), ";", LimitCount)));
				KeyHandle.SetValue(PersonalTimesValueName, value4);
				KeyHandle.Close();
				Trace.WriteLine(value3);
			}
		}
	}
}
