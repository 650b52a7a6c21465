/*
 * Holds one media item's location, category and size, plus an optional source item and a
 * dictionary of per-playlist integers, all exposed through read-write properties.
 */
using ZALRELIN.Common;

using System.Collections.Generic;

public class MediaItemRecord
{
	/// <summary>
	/// Keyed by DevicePlaylist2 and shared by reference with the caller, not copied, so the
	/// caller's later changes show here.
	/// </summary>
	private Dictionary<DevicePlaylist2, int> itemCounts;

	private string locationPath;

	private ItunesMediaItem.MediaCategory mediaType;

	private ItunesMediaItem sourceItem;

	private long size;

	/// <summary>
	/// Leaves MediaType at its default, Size at 0 and SourceItem null.
	/// </summary>
	public MediaItemRecord(string locationPath, Dictionary<DevicePlaylist2, int> itemCounts)
	{
		this.itemCounts = itemCounts;
		this.locationPath = locationPath;
	}

	public MediaItemRecord(string locationPath, Dictionary<DevicePlaylist2, int> itemCounts, ItunesMediaItem.MediaCategory mediaType, long size)
	{
		this.itemCounts = itemCounts;
		this.locationPath = locationPath;
		this.mediaType = mediaType;
		this.size = size;
	}

	/// <summary>
	/// Copies location, category and size from the item once, so later changes to those on the item
	/// aren't reflected. SourceItem keeps the item reference itself.
	/// </summary>
	public MediaItemRecord(Dictionary<DevicePlaylist2, int> itemCounts, ItunesMediaItem item)
	{
		this.itemCounts = itemCounts;
		locationPath = item.LocationPath;
		mediaType = item.MediaType;
		size = item.Size;
		sourceItem = item;
	}

	public Dictionary<DevicePlaylist2, int> ItemCounts
	{
		get
		{
			return itemCounts;
		}
		set
		{
			itemCounts = value;
		}
	}

	public string LocationPath
	{
		get
		{
			return locationPath;
		}
		set
		{
			locationPath = value;
		}
	}

	public ItunesMediaItem.MediaCategory MediaType
	{
		get
		{
			return mediaType;
		}
		set
		{
			mediaType = value;
		}
	}

	public long Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	public ItunesMediaItem SourceItem
	{
		get
		{
			return sourceItem;
		}
		set
		{
			sourceItem = value;
		}
	}
}
