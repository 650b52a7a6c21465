/*
 * Answers three separate environment questions: whether a native image of WUL.Core sits under the
 * Windows assembly folder, whether LicenseChecker reports a case with no value from smethod_10,
 * and what a file's lowercase MD5 hex is. Each method returns false or an empty string when its
 * folder or file is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class AssemblyCacheChecker
{
	public static bool HasNativeImages()
	{
		bool result = false;
		List<string> list = new List<string>();
		if (Directory.Exists("c:\\Windows\\assembly"))
		{
			string[] directories = Directory.GetDirectories("c:\\Windows\\assembly");
			if (directories != null && directories.Length > 0)
			{
				for (int i = 0; i < directories.Length; i++)
				{
					// The folder-name test ignores case and matches on a substring, so every
					// NativeImages folder counts whatever suffix its name carries.
					if (directories[i].ToLower().Contains("nativeimages") && Directory.Exists(Path.Combine(directories[i], "WUL.Core")))
					{
						list.Add(Path.Combine(directories[i], "WUL.Core"));
					}
				}
				if (list.Count > 0)
				{
					List<string> list2 = new List<string>();
					// The subfolders one level under each WUL.Core folder are gathered first, and
					// the first one holding WUL.Core.ni.dll ends the search with true.
					foreach (string item in list)
					{
						list2.AddRange(Directory.GetDirectories(item));
					}
					if (list2.Count > 0)
					{
						foreach (string item2 in list2)
						{
							if (File.Exists(Path.Combine(item2, "WUL.Core.ni.dll")))
							{
								return true;
							}
						}
					}
				}
			}
		}
		return result;
	}

	public static bool IsLicenseMissing()
	{
		bool result = false;
		// True only when smethod_3 returns true and smethod_10 returns null or empty; smethod_10
		// is not called when smethod_3 is false.
		if (LicenseChecker.smethod_3() && string.IsNullOrEmpty(LicenseChecker.smethod_10()))
		{
			result = true;
		}
		return result;
	}

	public static string ComputeMd5Hash(string filePath)
	{
		string result = string.Empty;
		if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
		{
			FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
			try
			{
				MD5 mD = MD5.Create();
				byte[] value = mD.ComputeHash(fileStream);
				mD.Clear();
				StringBuilder stringBuilder = new StringBuilder();
				// Each of the 16 hash bytes becomes two lowercase hex digits, so 0x0A gives "0a"
				// and the whole result is 32 characters.
				for (int i = 0; i < value.Length; i++)
				{
					stringBuilder.Append(value[i].ToString("x2"));
				}
				result = stringBuilder.ToString();
			}
			finally
			{
				if (fileStream != null)
				{
					((IDisposable)fileStream).Dispose();
				}
			}
		}
		return result;
	}
}
