/*
 * Turns file extensions and folder kinds into shell icons, with type names for files, and caches
 * each result for the life of the process. GetIcon and GetFolderIconImage check their dictionaries
 * first and load only on a miss. The loaders call SHGetFileInfo, clone the icon behind the
 * returned handle, and release that handle through NativeMethods.DestroyIcon. LoadIcon stores its
 * own result, which GetIcon then reads back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using ZALRELIN.Common;

public static class FileTypeRegistry
{
	private static Dictionary<string, FileIconInfo> largeIconCache = new Dictionary<string, FileIconInfo>();

	private static Dictionary<string, FileIconInfo> smallIconCache = new Dictionary<string, FileIconInfo>();

	private static Dictionary<string, Image> folderIconCache = new Dictionary<string, Image>();

	public static FileIconInfo GetIcon(string extension, IconSize iconSize, bool linkOverlay)
	{
		FileIconInfo iconInfo = null;
		// A null or empty extension maps to "Unknown", and lower-casing makes ".MP3" and ".mp3"
		// share one entry; ".mp3" with linkOverlay true gives the key ".mp3True".
		extension = string.IsNullOrEmpty(extension) ? "Unknown" : extension;
		extension = extension.ToLower();
		string cacheKey = extension + linkOverlay.ToString();
		if (iconSize == IconSize.Large)
		{
			if (!largeIconCache.ContainsKey(cacheKey))
			{
				// LoadIcon adds the entry itself, so the indexer below finds it; the returned
				// value is simply replaced by that same cached object.
				iconInfo = FileTypeRegistry.LoadIcon(extension, iconSize, linkOverlay);
			}
			iconInfo = largeIconCache[cacheKey];
		}
		else
		{
			if (!smallIconCache.ContainsKey(cacheKey))
			{
				iconInfo = FileTypeRegistry.LoadIcon(extension, iconSize, linkOverlay);
			}
			iconInfo = smallIconCache[cacheKey];
		}
		return iconInfo;
	}

	private static FileIconInfo LoadIcon(string extension, IconSize iconSize, bool linkOverlay)
	{
		FileIconInfo result = null;
		ShellApi.GStruct3 fileInfo = default(ShellApi.GStruct3);
		// The branches below add 32768 for a link overlay and 1 for the small size, so a small
		// linked icon is queried with 1296 + 32768 + 1 = 34065.
		uint flags = 1296u;
		if (linkOverlay)
		{
			flags += 32768u;
		}
		if (IconSize.Small == iconSize)
		{
			flags += 1u;
		}
		ShellApi.SHGetFileInfo(extension, 128u, ref fileInfo, (uint)Marshal.SizeOf(fileInfo), flags);
		Icon icon = (Icon)Icon.FromHandle(fileInfo.intptr_0).Clone();
		// The clone made above is what the method keeps; the handle that SHGetFileInfo filled in
		// is released here.
		NativeMethods.DestroyIcon(fileInfo.intptr_0);
		result = new FileIconInfo(icon.ToBitmap(), fileInfo.string_1);
		if (iconSize == IconSize.Large)
		{
			// The key is built exactly as in GetIcon, so the two agree; Dictionary.Add throws on
			// an existing key, and GetIcon only calls this method on a miss.
			largeIconCache.Add(extension + linkOverlay.ToString(), result);
		}
		else
		{
			smallIconCache.Add(extension + linkOverlay.ToString(), result);
		}
		return result;
	}

	public static Image GetFolderIconImage(IconSize iconSize, FolderType folderType, bool linkOverlay)
	{
		Image result = null;
		// Joins all three arguments, so Small, OpenIcon and false give "SmallOpenIconFalse".
		string cacheKey = iconSize.ToString() + folderType.ToString() + linkOverlay.ToString();
		if (folderIconCache.ContainsKey(cacheKey))
		{
			result = folderIconCache[cacheKey];
		}
		else
		{
			result = FileTypeRegistry.LoadFolderIcon(iconSize, folderType, linkOverlay).ToBitmap();
			folderIconCache.Add(cacheKey, result);
		}
		return result;
	}

	private static Icon LoadFolderIcon(IconSize iconSize, FolderType folderType, bool linkOverlay)
	{
		// An open icon adds 2, the small size adds 1 and a link overlay adds 32768, so a small
		// open linked folder is queried with 272 + 2 + 1 + 32768 = 33043.
		uint flags = 272u;
		if (folderType == FolderType.OpenIcon)
		{
			flags += 2u;
		}
		if (IconSize.Small == iconSize)
		{
			flags += 1u;
		}
		if (linkOverlay)
		{
			flags += 32768u;
		}
		ShellApi.GStruct3 fileInfo = default(ShellApi.GStruct3);
		// Folder icons here vary only by size, open state and overlay, so one fixed name serves
		// every request.
		ShellApi.SHGetFileInfo("AnyNonEmptyStringWillDo", 16u, ref fileInfo, (uint)Marshal.SizeOf(fileInfo), flags);
		Icon icon = (Icon)Icon.FromHandle(fileInfo.intptr_0).Clone();
		NativeMethods.DestroyIcon(fileInfo.intptr_0);
		return icon;
	}
}
