/*
 * Holds a playlist owner, a category provider, a media type and a per-item boolean map, all set
 * once by the constructor and returned as they are by the getters. GetMediaCategory derives the
 * item's category from these.
 */
using System;

[Serializable]
public class MediaTaskInfo
{
	private DevicePlaylist2 taskOwner;

	private MediaCategoryProvider categoryProvider;

	private ZALRELIN.Device.MediaType mediaType;

	private System.Collections.Generic.Dictionary<MediaItem2, bool> objectMap;

	public MediaTaskInfo(DevicePlaylist2 owner, MediaCategoryProvider provider, ZALRELIN.Device.MediaType type, System.Collections.Generic.Dictionary<MediaItem2, bool> flags)
	{
		taskOwner = owner;
		categoryProvider = provider;
		mediaType = type;
		// The dictionary reference is stored, not copied, so later changes the caller makes to it
		// show through GetFlagsByKey.
		objectMap = flags;
	}

	public DevicePlaylist2 GetTaskOwner()
	{
		return taskOwner;
	}

	public MediaCategoryProvider GetCategoryProvider()
	{
		return categoryProvider;
	}

	public ZALRELIN.Device.MediaType GetMediaType()
	{
		return mediaType;
	}

	public System.Collections.Generic.Dictionary<MediaItem2, bool> GetFlagsByKey()
	{
		return objectMap;
	}

	public ZALRELIN.Device.MediaCategoryType GetMediaCategory()
	{
		ZALRELIN.Device.MediaCategoryType result = ZALRELIN.Device.MediaCategoryType.None;
		// A non-null provider always decides the category, whatever mediaType holds.
		if (categoryProvider != null)
		{
			result = categoryProvider.GetCategoryType();
		}
		else
		{
			// Example: with no provider, Audio gives Music and Video gives Video. Any other type
			// leaves the default None.
			switch (mediaType)
			{
			case ZALRELIN.Device.MediaType.Audio:
				result = ZALRELIN.Device.MediaCategoryType.Music;
				break;
			case ZALRELIN.Device.MediaType.Video:
				result = ZALRELIN.Device.MediaCategoryType.Video;
				break;
			}
		}
		return result;
	}
}
