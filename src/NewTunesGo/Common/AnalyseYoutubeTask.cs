/*
 * Finds playable video streams for a YouTube link and collects them in VideoPlayUrl. The link is
 * either a URL given directly or one picked from a playlist fetched from the site's API. The
 * constructor used sets isAnalyseYoutubeUrl, which OnRun checks to choose AnalyseUrl or
 * AnalysePlaylist; the playlist path fills YoutubeUrlList and then runs AnalyseUrl on the entry it
 * picked. Progress reports 1 while the playlist is fetched, 2 when the stream lookup starts, then
 * percentages up to 100.
 */
using System;
using System.Collections.Generic;




using ZALRELIN.TaskManagement;
using System.Diagnostics;
using NewTunesGo.Share;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace NewTunesGo.Common
{
	public class AnalyseYoutubeTask : TaskItem
	{
		private bool isAnalyseYoutubeUrl;

		private bool filterStreams;

		private List<VideoStreamInfo> videoPlayUrls;

		private List<string> youtubeUrls;

		private string youtubeUrl;

		private string playlistId;

		private int playlistIndex;

		private VideoStreamFinder streamFinder;

		public bool IsAnalyseYoutubeUrl
		{
			get
			{
				return this.isAnalyseYoutubeUrl;
			}
			private set
			{
				this.isAnalyseYoutubeUrl = value;
			}
		}

		public List<VideoStreamInfo> VideoPlayUrl
		{
			get
			{
				return this.videoPlayUrls;
			}
		}

		public List<string> YoutubeUrlList
		{
			get
			{
				return this.youtubeUrls;
			}
		}

		public AnalyseYoutubeTask(string url, bool filterVideo = true)
		{
			this.videoPlayUrls = new List<VideoStreamInfo>();
			this.youtubeUrls = new List<string>();
			this.youtubeUrl = url;
			this.isAnalyseYoutubeUrl = true;
			this.filterStreams = filterVideo;
		}

		/// <summary>
		/// filterStreams keeps its default of false here, so playlist mode keeps every stream it
		/// finds.
		/// </summary>
		public AnalyseYoutubeTask(string listId, int index)
		{
            this.videoPlayUrls = new List<VideoStreamInfo>();
            this.youtubeUrls = new List<string>();
			this.playlistId = listId;
			this.playlistIndex = index;
			this.isAnalyseYoutubeUrl = false;
		}

		protected override void OnRun(object state)
		{
			if (this.isAnalyseYoutubeUrl)
			{
				this.AnalyseUrl();
				return;
			}
			this.AnalysePlaylist();
		}

		private void AnalysePlaylist()
		{
			try
			{
				this.OnProgressChanged(new ProgressWithFlagsEventArgs(1, ""));
				// An empty response returns without marking the task failed.
				string text = PathNormalizer.a().d(string.Format("http://{0}/api/v2/download?type=playlist&id={1}", AppUtil.GarbeMexSite, this.playlistId));
				if (string.IsNullOrEmpty(text))
				{
					return;
				}
                JObject jObject = JObject.Parse(text);
                Playlist playlist = (Playlist)JsonConvert.DeserializeObject(jObject.ToString(), typeof(Playlist));
				foreach (Music current in playlist.music)
				{
					this.youtubeUrls.Add(current.youtube);
				}
				// An index outside the list leaves youtubeUrl unset, so the first entry is used
				// instead. An empty list makes that index throw, which is caught and fails the
				// task.
				if (this.playlistIndex >= 0 && this.playlistIndex <= this.youtubeUrls.Count - 1)
				{
					this.youtubeUrl = this.youtubeUrls[this.playlistIndex];
				}
				if (string.IsNullOrEmpty(this.youtubeUrl))
				{
					this.youtubeUrl = this.youtubeUrls[0];
				}
				this.AnalyseUrl();
			}
			catch (Exception ex)
			{
				Trace.WriteLine("AnalyseYoutubeTask OnWork Exception:" + ex.ToString());
				this.RequestFailure();
			}
		}

		private void AnalyseUrl()
		{
			if (string.IsNullOrEmpty(this.youtubeUrl))
			{
				return;
			}
			// smethod_3 overwrites youtubeUrl through its out argument, and a false result ends
			// the task without failure.
			if (!YoutubeUrlHelper.smethod_3(this.youtubeUrl, out this.youtubeUrl))
			{
				return;
			}
			try
			{
				this.OnProgressChanged(new ProgressWithFlagsEventArgs(2, ""));
				List<VideoStreamInfo> list = null;
				// Errors from the first lookup are ignored so that the fallback below still gets a
				// chance.
				try
				{
					list = YoutubeUrlHelper.smethod_2(this.youtubeUrl, false);
				}
				catch
				{
				}
				int num = 0;
				if (list == null || list.Count <= 0)
				{
					// Any earlier finder is released and replaced, and the new one is released
					// right after use.
					if (this.streamFinder != null)
					{
						this.streamFinder.Release();
					}
					this.streamFinder = new VideoStreamFinder();
					list = this.streamFinder.FindStreams(this.youtubeUrl);
					this.streamFinder.Release();
					this.streamFinder = null;
				}
				if (list != null && list.Count > 0)
				{
					foreach (VideoStreamInfo current in list)
					{
						num++;
						// With filtering on, a stream is kept only when its delivery is not
						// Density2, its extension is .mp4 or .3gp, and its resolution is nonzero.
						if (!this.filterStreams || (current.GetDelivery() != Density.Density2 && (current.VideoExtension() == ".mp4" || current.VideoExtension() == ".3gp") && current.GetResolution() != 0))
						{
							this.videoPlayUrls.Add(current);
							// num counts every stream, kept or not, so the third of four streams
							// reports 75. Streams that are skipped report nothing.
							this.OnProgressChanged(new ProgressWithFlagsEventArgs((int)((double)num * 1.0 / (double)list.Count * 100.0), ""));
						}
					}
					this.OnProgressChanged(new ProgressWithFlagsEventArgs(100, ""));
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("AnalyseYoutubeTask OnWork Exception:" + ex.ToString());
				this.RequestFailure();
			}
		}
	}
}
