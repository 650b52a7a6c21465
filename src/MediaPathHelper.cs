/*
 * Static helpers that, per device platform, decide whether a file, item or extension is filtered
 * out and which media folder receives it. They also map numeric kinds to MediaCategoryType and
 * build unique target paths. Most device methods switch on device.c().x(). Platform 1 chooses
 * between device.n() and device.o() by extension or media type, while platforms 2 and 128 share
 * device.q(). In the switch-based methods, any other platform value gives false or null. Filtered
 * means the extension is not found by AppUtil.ContainsIgnoreCase in the chosen source's b() list.
 */
using System.Collections;
using System.IO;
using ZALRELIN.Device;

public partial class MediaPathHelper
{
	public static bool IsFileFiltered(ItunesTrack track, Device3 device)
	{
		bool filtered = false;
		string extension = Path.GetExtension(track.GetDescription());
		string rawExtension = extension;
		char[] trimChars = new char[1];
		trimChars[0] = '.';
		// The lookup uses the extension without dots and lowercased, so ".MP3" becomes "mp3",
		// while the audio test below gets the raw dotted extension.
		extension = rawExtension.TrimStart(trimChars).ToLower();
		switch (device.c().x())
		{
		case (MobilePlatformID)1:
			if (MediaExtensions.IsAudioExtension(Path.GetExtension(track.GetDescription())))
			{
				filtered = !AppUtil.ContainsIgnoreCase(((DeviceMediaSource)device.n()).b(), extension);
			}
			else
			{
				filtered = !AppUtil.ContainsIgnoreCase(((DeviceMediaSource)device.o()).b(), extension);
			}
			break;
		case (MobilePlatformID)2:
		case (MobilePlatformID)128:
			filtered = !AppUtil.ContainsIgnoreCase(((DeviceMediaSource)device.q()).b(), extension);
			break;
		}
		return filtered;
	}

	public static bool IsSupportedExtension(string filePath)
	{
		// Both tests are substring searches on upper-cased filter strings. A path with no
		// extension gives "", which both strings contain, so the result is false.
		return MediaConstants.AudioOpenFilter.ToUpper().Contains(Path.GetExtension(filePath).ToUpper()) && !MediaConstants.ItunesAudioFilter.ToUpper().Contains(Path.GetExtension(filePath).ToUpper());
	}

	public static bool IsMediaItemFiltered(MediaItem2 item, Device3 device = null)
	{
		bool filtered = false;
		switch (device.c().x())
		{
		case (MobilePlatformID)1:
			// Platform 1 checks only MediaType 1 against n() and MediaType 2 against o(); items of
			// any other type are reported unfiltered.
			if (((MediaInfo)item).bv() == (MediaType)1)
			{
				filtered = !AppUtil.ContainsIgnoreCase(((DeviceMediaSource)device.n()).b(), ((MediaFile2)item).bo());
			}
			else if (((MediaInfo)item).bv() == (MediaType)2)
			{
				filtered = !AppUtil.ContainsIgnoreCase(((DeviceMediaSource)device.o()).b(), ((MediaFile2)item).bo());
			}
			break;
		case (MobilePlatformID)2:
		case (MobilePlatformID)128:
			filtered = !AppUtil.ContainsIgnoreCase(((DeviceMediaSource)device.q()).b(), ((MediaFile2)item).bo());
			break;
		}
		return filtered;
	}

	public static bool IsNameFiltered(string extension, Device3 device = null)
	{
		bool filtered = false;
		// One leading dot is stripped, so "mp3" and ".mp3" give the same answer.
		if (extension.StartsWith("."))
		{
			extension = extension.Substring(1);
		}
		switch (device.c().x())
		{
		case (MobilePlatformID)1:
			// The n() list is chosen when the extension occurs anywhere in AudioOpenFilter,
			// ignoring case, and the o() list otherwise.
			if (MediaConstants.AudioOpenFilter.ToUpper().Contains(extension.ToUpper()))
			{
				filtered = !AppUtil.ContainsIgnoreCase(((DeviceMediaSource)device.n()).b(), extension);
			}
			else
			{
				filtered = !AppUtil.ContainsIgnoreCase(((DeviceMediaSource)device.o()).b(), extension);
			}
			break;
		case (MobilePlatformID)2:
		case (MobilePlatformID)128:
			filtered = !AppUtil.ContainsIgnoreCase(((DeviceMediaSource)device.q()).b(), extension);
			break;
		}
		return filtered;
	}

	public static MediaFolder ResolveMediaFolder(ItunesTrack track, Device3 device)
	{
		MediaFolder folder = null;
		// Platform 1 takes c() from the n() or o() source. Platforms 2 and 128 call q().a with
		// type and category 1 for an audio extension, or 2 otherwise.
		switch (device.c().x())
		{
		case (MobilePlatformID)1:
			if (MediaExtensions.IsAudioExtension(Path.GetExtension(track.GetDescription())))
			{
				folder = ((DeviceMediaSource)device.n()).c();
			}
			else
			{
				folder = ((DeviceMediaSource)device.o()).c();
			}
			break;
		case (MobilePlatformID)2:
		case (MobilePlatformID)128:
			if (MediaExtensions.IsAudioExtension(Path.GetExtension(track.GetDescription())))
			{
				folder = device.q().a((MediaType)1, (MediaCategoryType)1);
			}
			else
			{
				folder = device.q().a((MediaType)2, (MediaCategoryType)2);
			}
			break;
		}
		return folder;
	}

	/// <summary>
	/// Makes the same choice as ResolveMediaFolder, with the extension taken directly from
	/// filePath.
	/// </summary>
	public static MediaFolder ResolveMediaFolderByPath(string filePath, Device3 device)
	{
		MediaFolder folder = null;
		switch (device.c().x())
		{
		case (MobilePlatformID)1:
			if (MediaExtensions.IsAudioExtension(Path.GetExtension(filePath)))
			{
				folder = ((DeviceMediaSource)device.n()).c();
			}
			else
			{
				folder = ((DeviceMediaSource)device.o()).c();
			}
			break;
		case (MobilePlatformID)2:
		case (MobilePlatformID)128:
			if (MediaExtensions.IsAudioExtension(Path.GetExtension(filePath)))
			{
				folder = device.q().a((MediaType)1, (MediaCategoryType)1);
			}
			else
			{
				folder = device.q().a((MediaType)2, (MediaCategoryType)2);
			}
			break;
		}
		return folder;
	}

	public static MediaFolder ResolveMediaFolderForItem(MediaItem2 item, Device3 device)
	{
		MediaFolder folder = null;
		switch (device.c().x())
		{
		// Media types other than 1 and 2 fall back to the type-1 folder, unlike
		// IsMediaItemFiltered, which leaves them unfiltered.
		case (MobilePlatformID)1:
			if (((MediaInfo)item).bv() == (MediaType)1)
			{
				folder = ((DeviceMediaSource)device.n()).c();
			}
			else if (((MediaInfo)item).bv() == (MediaType)2)
			{
				folder = ((DeviceMediaSource)device.o()).c();
			}
			else
			{
				folder = ((DeviceMediaSource)device.n()).c();
			}
			break;
		case (MobilePlatformID)2:
		case (MobilePlatformID)128:
			if (((MediaInfo)item).bv() == (MediaType)1)
			{
				folder = device.q().a((MediaType)1, (MediaCategoryType)1);
			}
			else if (((MediaInfo)item).bv() == (MediaType)2)
			{
				folder = device.q().a((MediaType)2, (MediaCategoryType)2);
			}
			else
			{
				folder = device.q().a((MediaType)1, (MediaCategoryType)1);
			}
			break;
		}
		return folder;
	}

	public static DevicePlaylist2 FindChildByName(string name, Device3 device)
	{
		DevicePlaylist2 result = null;
		PlaylistCollection playlists = null;
		MobilePlatformID platform = device.c().x();
		// Every platform other than 2 and 128, including unknown values, uses the n() library
		// here.
		if (platform != (MobilePlatformID)2 && platform != (MobilePlatformID)128)
		{
			// When cu() is not ConnectionState 2, f(null, null).o() is called first, and the
			// collection is then read again from p().
			if (((DeviceCapabilities)((DeviceLibrary)device.n()).p()).cu() != (ConnectionState)2)
			{
				((DeviceCapabilities)((DeviceLibrary)device.n()).p()).f((TaskCompletedHandler)null, (object)null).o();
			}
			playlists = ((DeviceLibrary)device.n()).p();
		}
		else
		{
			if (((DeviceCapabilities)((DeviceLibrary)device.q()).p()).cu() != (ConnectionState)2)
			{
				((DeviceCapabilities)((DeviceLibrary)device.q()).p()).f((TaskCompletedHandler)null, (object)null).o();
			}
			playlists = ((DeviceLibrary)device.q()).p();
		}
		foreach (DevicePlaylist2 playlist in (IEnumerable)playlists)
		{
			// Playlists for which f() is true are skipped. The name match is exact and
			// case-sensitive, the first hit wins, and no hit returns null.
			if (!playlist.f() && ((NamedItem)playlist).d1() == name)
			{
				result = playlist;
				break;
			}
		}
		return result;
	}

	public static MediaCategoryType GetMediaCategory(ItunesTrack track)
	{
		MediaCategoryType result = (MediaCategoryType)1;
		int kind = track.GetRating();
		// Several values share a category: for example, 4, 6 and 12 all give 128, and any unlisted
		// value such as 16 gives 0.
		switch (kind)
		{
		case 1:
			result = (MediaCategoryType)1;
			break;
		case 2:
			result = (MediaCategoryType)2;
			break;
		case 4:
		case 6:
		case 12:
			result = (MediaCategoryType)128;
			break;
		case 8:
			result = (MediaCategoryType)2048;
			break;
		case 32:
		case 33:
		case 35:
			result = (MediaCategoryType)512;
			break;
		case 64:
		case 66:
			result = (MediaCategoryType)1024;
			break;
		case 1024:
			result = (MediaCategoryType)4096;
			break;
		case 2097152:
		case 2097154:
			result = (MediaCategoryType)256;
			break;
		default:
			result = (MediaCategoryType)0;
			break;
		}
		return result;
	}

	public static MediaCategoryType GetCategoryForType(int type)
	{
		MediaCategoryType result = (MediaCategoryType)1;
		// Unlisted values keep the initial 1, the same result as input 4, so the return value
		// alone cannot tell them apart.
		switch (type)
		{
		case 2:
			result = (MediaCategoryType)2;
			break;
		case 3:
			result = (MediaCategoryType)1024;
			break;
		case 4:
			result = (MediaCategoryType)1;
			break;
		case 5:
			result = (MediaCategoryType)8192;
			break;
		case 10:
			result = (MediaCategoryType)128;
			break;
		case 31:
			result = (MediaCategoryType)256;
			break;
		case 47:
			result = (MediaCategoryType)512;
			break;
		case 48:
			result = (MediaCategoryType)4096;
			break;
		case 58:
			result = (MediaCategoryType)2048;
			break;
		}
		return result;
	}

	public static bool IsUnsupportedType(int type)
	{
		bool result = true;
		// Its list matches GetCategoryForType's nine case labels, so 7 gives true and 47 gives
		// false.
		switch (type)
		{
		case 2:
		case 3:
		case 4:
		case 5:
		case 10:
		case 31:
		case 47:
		case 48:
		case 58:
			result = false;
			break;
		}
		return result;
	}

	public static string GetConvertFolder()
	{
		// A fixed subfolder under the library helper's MediaFolder(), created if it does not
		// exist.
		string text = Path.Combine(ITunesLibraryHelper.MediaFolder(), "GarbeMexMusic-Convert");
		DirectoryInfo directoryInfo = new DirectoryInfo(text);
		if (!directoryInfo.Exists)
		{
			directoryInfo.Create();
		}
		return text;
	}

	public static string GetUniqueTargetPath(string folder, string fileName, Device3 device)
	{
		// Joins with a forward slash and compares ordinally against bn() of every song from
		// device.n().n(). Example: if "Music/a.mp3" is taken, the next candidate is
		// "Music/a1.mp3", then "Music/a2.mp3".
		string text = folder + "/" + fileName;
		int index = 0;
		bool exists = true;
		while (exists)
		{
			// index is incremented before the scan, so the first renamed candidate uses 1, and the
			// whole list is rescanned for each candidate.
			index++;
			exists = false;
			foreach (DeviceSong song in (IEnumerable)device.n().n())
			{
				if (((MediaFile2)song).bn() == text)
				{
					exists = true;
					break;
				}
			}
			if (exists)
			{
				string[] parts = new string[5];
				parts[0] = folder;
				parts[1] = "/";
				parts[2] = Path.GetFileNameWithoutExtension(fileName);
				parts[3] = index.ToString();
				parts[4] = Path.GetExtension(fileName);
				text = string.Concat(parts);
			}
		}
		return text;
	}

	public static string GetUniquePath(string folder, string fileName, Device3 device)
	{
		string text = folder + "/" + fileName;
		int index = 1;
		// Gives the same a1, a2 sequence as GetUniqueTargetPath but checks device.j().d(text);
		// when j() returns null, the first path is returned unchecked.
		while (device.j() != null && device.j().d(text))
		{
			string[] parts = new string[5];
			parts[0] = folder;
			parts[1] = "/";
			parts[2] = Path.GetFileNameWithoutExtension(fileName);
			parts[3] = index.ToString();
			parts[4] = Path.GetExtension(fileName);
			text = string.Concat(parts);
			index++;
		}
		return text;
	}
}
