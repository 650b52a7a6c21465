/*
 * Two checks on media: one requires the track's listed accessors to return non-zero and non-empty
 * values, and the other tests a file name's extension against AudioOpenFilter.
 */
using System.IO;

internal static class MediaFileChecks
{
	public static bool IsValidMediaItem(DeviceTrack track)
	{
		if (((ExtendedTags)track).m() != 0L && !string.IsNullOrEmpty(((NamedItem)track).d1()) && !string.IsNullOrEmpty(((AudioInfo)track).b3()) && !string.IsNullOrEmpty(((AudioInfo)track).b1()) && !string.IsNullOrEmpty(((AudioInfo)track).b5()) && ((AudioInfo)track).b7() != 0 && ((ExtendedTags)track).ag())
		{
			return true;
		}
		return false;
	}

	public static bool HasSupportedExtension(string fileName)
	{
		// Compares case-insensitively. An empty extension is found at index 0, which fails the > 0
		// test, so names without an extension return false.
		if (MediaConstants.AudioOpenFilter.IndexOf(Path.GetExtension(fileName).ToUpper(), System.StringComparison.CurrentCultureIgnoreCase) > 0)
		{
			return true;
		}
		return false;
	}
}
