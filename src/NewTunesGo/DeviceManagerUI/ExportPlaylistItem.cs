/*
 * Describes one playlist to export: its name, category, Android media type and source device
 * playlist. All four are set once in the constructor and exposed through read-only properties, so
 * an instance never changes after it is built.
 */
using ZALRELIN.Device;

namespace NewTunesGo.DeviceManagerUI
{
	public class ExportPlaylistItem
	{
		private string playlistName;

		private MediaCategoryType playlistType;

		/// <summary>
		/// Stored separately from playlistType, so a playlist carries both a category and an
		/// Android media type.
		/// </summary>
		private MediaType androidPlaylistType;

		private DevicePlaylist2 playlist;

		public ExportPlaylistItem(string name, MediaCategoryType mediaCategory, MediaType androidType, DevicePlaylist2 sourcePlaylist)
		{
			this.playlistName = name;
			this.playlistType = mediaCategory;
			this.androidPlaylistType = androidType;
			this.playlist = sourcePlaylist;
		}

		public string PlaylistName
		{
			get
			{
				return this.playlistName;
			}
		}

		public MediaCategoryType PlaylistType
		{
			get
			{
				return this.playlistType;
			}
		}

		public MediaType AndroidPlaylistType
		{
			get
			{
				return this.androidPlaylistType;
			}
		}

		public DevicePlaylist2 Playlist
		{
			get
			{
				return this.playlist;
			}
		}
	}
}
