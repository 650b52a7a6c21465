using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using WUL.Localization;

namespace NewTunesGo.LyricShow
{
	public partial class ShowLyricForm
	{
		private LyricsDownloadTask lyricsTask;

		/// <summary>
		/// Shows the lyrics of the playing track: those saved in AppStartup.LyricsDirectory, else
		/// fetched from the lyric sites and saved there first.
		/// </summary>
		public void ShowTrackLyrics(string title, string artist, double duration)
		{
			string path = ShowLyricForm.LyricPath(title, artist);
			this.ShowLyrics();
			if (File.Exists(path))
			{
				this.LyricText = ShowLyricForm.ReadLyrics(path);
				return;
			}
			this.LyricText = ML.GetText("INF_LyricsSearching", "Searching for lyrics...");
			if (this.lyricsTask != null)
			{
				this.lyricsTask.f();
			}
			Directory.CreateDirectory(AppStartup.LyricsDirectory);
			this.lyricsTask = new LyricsDownloadTask(path, title, artist, duration, new TaskCompletedHandler(this.OnLyricsDownloaded), path);
			this.lyricsTask.w();
		}

		/// <summary>The file that keeps a track's lyrics.</summary>
		public static string LyricPath(string title, string artist)
		{
			return Path.Combine(AppStartup.LyricsDirectory, NameSanitizer.ReplaceInvalidFileNameChars(artist + " - " + title) + ".lrc");
		}

		private void OnLyricsDownloaded(object sender, TaskEventArgs3 e)
		{
			LyricsDownloadTask task = (LyricsDownloadTask)sender;
			string path = (string)e.a8();
			// One site gives the text itself rather than a file: it is saved like the others.
			if (!File.Exists(path) && !string.IsNullOrEmpty(task.GetLyrics()))
			{
				File.WriteAllText(path, task.GetLyrics());
			}
			string text = File.Exists(path) ? ShowLyricForm.ReadLyrics(path) : ML.GetText("INF_LyricsNotFound", "No lyrics found for this song.");
			base.SafeInvoke(delegate
			{
				this.LyricText = text;
			});
		}

		/// <summary>The lyric lines without their time tags and header tags, one after another.</summary>
		private static string ReadLyrics(string path)
		{
			return string.Join("  /  ", File.ReadAllLines(path).Select(line => Regex.Replace(line, @"\[[^\]]*\]", string.Empty).Trim()).Where(line => line.Length > 0));
		}
	}
}
