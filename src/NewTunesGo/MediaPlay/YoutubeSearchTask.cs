/*
 * Runs a media search for a keyword as a task and exposes the results through MediaTracks.
 */
using NewTunesGo.MediaPlay;
using System.Collections.Generic;

using ZALRELIN.TaskManagement;

namespace NewTunesGo.MediaPlay
{
	public class YoutubeSearchTask : TaskItem
	{
		private string keyword;

		private List<MediaItem> mediaTracks;

		public List<MediaItem> MediaTracks
		{
			get
			{
				return this.mediaTracks;
			}
			private set
			{
				this.mediaTracks = value;
			}
		}

		public YoutubeSearchTask(string searchText)
		{
			this.keyword = "";
			this.keyword = searchText;
		}

		protected override void OnRun(object state)
		{
			try
			{
				// The keyword is URL-encoded before the search. On any exception the task fails
				// and MediaTracks stays null.
				this.mediaTracks = MediaSearchService.smethod_0().SearchPage(System.Web.HttpUtility.UrlEncode(this.keyword), "", 10, 1);
			}
			catch
			{
				this.RequestFailure();
			}
		}
	}
}
