using System;
using System.Collections.Generic;
using System.IO;

namespace NewTunesGo.CarPlaylistMgr
{
	public partial class CarPlaylistItem
	{
		/// <summary>The extensions the car plays (".MP3", ".M4A", ".WAV"); null keeps every file as it is.</summary>
		public List<string> SupportedFormats { get; set; }

		/// <summary>
		/// The file to copy for a track: the track itself when the car plays its format, else an MP3
		/// converted from it into a temporary folder (the sync runs off the UI thread).
		/// </summary>
		private string ToCarFormat(string file)
		{
			if (this.SupportedFormats == null || this.SupportedFormats.Exists(ext => string.Equals(ext, Path.GetExtension(file), StringComparison.OrdinalIgnoreCase)))
			{
				return file;
			}
			string folder = Path.Combine(AppUtil.UserCacheDirectory(), "CarPlaylist", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			TransferItem convert = new TransferItem(file, folder, true, false);
			convert.w();
			return convert.a6() && File.Exists(convert.DestFileName) ? convert.DestFileName : file;
		}
	}
}
