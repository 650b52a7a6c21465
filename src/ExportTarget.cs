/// <summary>
/// Pairs a device media item with a playlist that lists it.
/// </summary>
public class ExportTarget
{
	public ExportTarget(MediaItem2 item, DevicePlaylist2 playlist)
	{
		this.Item = item;
		this.Playlist = playlist;
	}

	public MediaItem2 Item { get; set; }

	public DevicePlaylist2 Playlist { get; set; }
}
