/*
 * Holds the state for one media item being exported. The media, destination path, Priority export
 * type and playlist name are fixed in the constructor and read-only. The iTunes flags, playlist,
 * track id and file name are set afterwards through public setters. The two playlist dictionaries
 * are created empty in the constructor, so they are null only if a setter assigns null.
 */
using iTunesLib;
using System.Collections.Generic;
using ZALRELIN.Device;

namespace NewTunesGo.DeviceManagerUI
{
	public class ExportMediaItem
	{
		private MediaItem2 media;

		private string exportPath;

		private Priority exportType;

		private string playlistName;

		private bool iniTunes;

		private bool iniTunesPlaylist;

		/// <summary>
		/// Maps a playlist name key to its category for the playlists that hold this media.
		/// </summary>
		private Dictionary<string, MediaCategoryType> inPlaylists;

		/// <summary>
		/// Same key-to-category shape, used for the iTunes playlists this item should be added to.
		/// </summary>
		private Dictionary<string, MediaCategoryType> exportToiTunesPlaylist;

		public MediaItem2 Media
		{
			get
			{
				return this.media;
			}
		}

		public string ExportPath
		{
			get
			{
				return this.exportPath;
			}
		}

		public Priority ExportType
		{
			get
			{
				return this.exportType;
			}
		}

		public string PlaylistName
		{
			get
			{
				return this.playlistName;
			}
		}

		public bool IniTunes
		{
			get
			{
				return this.iniTunes;
			}
			set
			{
				this.iniTunes = value;
			}
		}

		public bool IniTunesPlaylist
		{
			get
			{
				return this.iniTunesPlaylist;
			}
			set
			{
				this.iniTunesPlaylist = value;
			}
		}

		/// <summary>
		/// Left null and 0 until set, just as IniTunesFileName stays null.
		/// </summary>
		public IITPlaylist iTunesPlaylist
		{
			get;
			set;
		}

		public int iTunesTrackId
		{
			get;
			set;
		}

		public string IniTunesFileName
		{
			get;
			set;
		}

		public Dictionary<string, MediaCategoryType> InPlaylists
		{
			get
			{
				return this.inPlaylists;
			}
			set
			{
				this.inPlaylists = value;
			}
		}

		public Dictionary<string, MediaCategoryType> ExportToiTunesPlaylist
		{
			get
			{
				return this.exportToiTunesPlaylist;
			}
			set
			{
				this.exportToiTunesPlaylist = value;
			}
		}

		public ExportMediaItem(MediaItem2 mediaItem, string path, Priority type, string playlist)
		{
			this.media = mediaItem;
			this.exportPath = path;
			this.exportType = type;
			this.playlistName = playlist;
			// Created here so that callers can add entries straight away without a null check.
			this.inPlaylists = new Dictionary<string, MediaCategoryType>();
			this.exportToiTunesPlaylist = new Dictionary<string, MediaCategoryType>();
		}
	}
}
