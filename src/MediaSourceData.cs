/*
 * Carries a set of tracks together with where they came from. The device constructor takes device
 * items, the device and an optional playlist name, and marks FromDevice. The other two
 * constructors take iTunes tracks with a playlist name, or bare names, and both mark FromiTunes.
 * Fields a constructor does not set stay null, and each getter returns the stored reference.
 */
using System.Collections.Generic;
using ZALRELIN.UI.DeviceResources.MediaAndPlaylist;

public class MediaSourceData
{
	private List<MediaItem2> deviceItems;

	private List<ItunesTrack> itunesItems;

	private List<string> itunesNames;

	private Device3 sourceDevice;

	private string playlistName;

	private MediaFromType sourceType;

	public MediaSourceData(List<MediaItem2> items, Device3 device, string name = "")
	{
		this.sourceDevice = device;
		this.deviceItems = items;
		this.playlistName = name;
		this.sourceType = ZALRELIN.UI.DeviceResources.MediaAndPlaylist.MediaFromType.FromDevice;
	}

	public MediaSourceData(List<ItunesTrack> items, string name)
	{
		this.playlistName = name;
		this.itunesItems = items;
		this.sourceType = ZALRELIN.UI.DeviceResources.MediaAndPlaylist.MediaFromType.FromiTunes;
	}

	/// <summary>
	/// Only the names are set, so GetPlaylistName returns null here, not an empty string.
	/// </summary>
	public MediaSourceData(List<string> names)
	{
		this.itunesNames = names;
		this.sourceType = ZALRELIN.UI.DeviceResources.MediaAndPlaylist.MediaFromType.FromiTunes;
	}

	public List<MediaItem2> GetDeviceItems()
	{
		return this.deviceItems;
	}

	public List<ItunesTrack> GetItunesItems()
	{
		return this.itunesItems;
	}

	public List<string> GetItunesNames()
	{
		return this.itunesNames;
	}

	public Device3 GetDevice()
	{
		return this.sourceDevice;
	}

	public string GetPlaylistName()
	{
		return this.playlistName;
	}

	public MediaFromType GetSourceType()
	{
		return this.sourceType;
	}
}
