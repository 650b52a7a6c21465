using System;
using System.Collections.Generic;
using System.IO;

namespace NewTunesGo.CarPlaylistMgr
{
	public partial class CarPlaylistItem
	{
		/// <summary>The extensions the car plays (".MP3", ".M4A", ".WAV"); null keeps every file as it is.</summary>
		public List<string> SupportedFormats { get; set; }

		/// <summary>The converter's codec tag for each format the car may play.</summary>
		private static readonly Dictionary<string, string> Codecs = new Dictionary<string, string> { { ".MP3", "MP3 " }, { ".M4A", "AAC " }, { ".WAV", "PCM " } };

		/// <summary>
		/// The file to copy for a track: the track itself when the car plays its format, else a file of
		/// the first format the car plays, converted from it into a temporary folder (the sync runs off
		/// the UI thread).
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
			convert.Codec = CarPlaylistItem.Codecs[this.SupportedFormats[0].ToUpperInvariant()];
			convert.w();
			return convert.a6() && File.Exists(convert.DestFileName) ? convert.DestFileName : file;
		}
	}
}
