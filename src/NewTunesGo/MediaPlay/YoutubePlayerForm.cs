/*
 * Searches YouTube for a keyword and plays the results inside an embedded browser window, with
 * floating Download and Next buttons laid over the video. ShowPlayer opens the window, and its
 * Shown handler starts a YoutubeSearchTask. The task's completion is marshalled onto the UI
 * thread, which plays the first track. Each finished page load creates or re-shows the two
 * floating tool forms and puts the browser into the content panel. Next steps through the cached
 * search results, Download queues the current watch-page URL, and size or location changes move
 * the tool forms with the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using NewTunesGo.Controls;
using NewTunesGo.OnlineMusic;
using Syromex.CBS;
using WUL.Ctrls;
using WUL.Forms;
using WUL.Localization;

namespace NewTunesGo.MediaPlay
{
	public partial class YoutubePlayerForm : GHostForm
	{
		private FloatToolForm buttonDownloadform;

		private FloatToolForm buttonNextform;

		/// <summary>
		/// Records whether the tool forms have been shown with this form as owner; later page loads
		/// only toggle their visibility.
		/// </summary>
		private bool isShow;

		private IContainer components;

		private string _keyword;

		/// <summary>
		/// The {0} slot receives the Base64 of the formatted embed URL built in PlayTrack.
		/// </summary>
		private string syromexUrl = "http://playlist.example/singleplayer.php?id={0}";

		private const string YoutubeEmbedUrlFormat = "http://www.youtube.com/embed/{0}?showinfo=0&autoplay=1&rel=0&vq=hd720&color=white&fmt=18";

		private GWebBrowser webBrowser = new GWebBrowser();

		private string _youtubePageUrl = "";

		/// <summary>
		/// Position in the search task's MediaTracks of the track now playing; StartSearch resets
		/// it to 0.
		/// </summary>
		private int _playindex;

		/// <summary>
		/// Reset when the window is shown; used to log elapsed milliseconds when the search
		/// completes.
		/// </summary>
		private DateTime startSearchTime = DateTime.Now;

		/// <summary>
		/// Holds the single open player so that ShowPlayer can close the previous window before
		/// opening a new one.
		/// </summary>
		private static YoutubePlayerForm currentPlayer;

		private GImage imgLoading;

		private GPanel panelContent;

		private GLabel lbErrorMsg;

		private GPanel panelLoad;

		/// <summary>
		/// Runs once, before the first player is created, so the browser settings apply to every
		/// instance.
		/// </summary>
		static YoutubePlayerForm()
		{
			WebBrowserHelper.SetBrowserEmulation(ErrorCode.Code9);
			WebBrowserHelper.SetGpuRendering(true);
		}

		public YoutubePlayerForm(string keyword)
		{
			InitializeComponent();
			WebBrowserHelper.ClearFlashCache(false);
			webBrowser.IsWebBrowserContextMenuEnabled = false;
			webBrowser.WebBrowserShortcutsEnabled = false;
			webBrowser.ScriptErrorsSuppressed = true;
			webBrowser.DocumentCompleted += webBrowser_DocumentCompleted;
			webBrowser.NewWindow2 += webBrowser_NewWindow2;
			_keyword = keyword;
		}

		/// <summary>
		/// Closes any earlier player that is still undisposed, so at most one player is tracked at
		/// a time.
		/// </summary>
		public static void ShowPlayer(string keyword)
		{
			if (currentPlayer != null && !currentPlayer.IsDisposed)
			{
				currentPlayer.Close();
			}
			currentPlayer = new YoutubePlayerForm(keyword);
			currentPlayer.Show();
		}

		private void YoutubePlayerForm_Shown(object sender, EventArgs e)
		{
			if (LanguageProvider.ac() == LanguageCode.English)
			{
				lbErrorMsg.Text = "Searching in YouTube...";
			}
			else
			{
				lbErrorMsg.Text = ML.GetText("INF_Searching", "Searching…");
			}
			startSearchTime = DateTime.Now;
			DataCollectLogger.LogEmptyEvent("Music_RecommendMV");
			StartSearch();
		}

		/// <summary>
		/// Cancels the popup and loads its URL in the same embedded browser, so clicked links stay
		/// inside the player.
		/// </summary>
		private void webBrowser_NewWindow2(object sender, WebBrowserNewWindow2EventArgs e)
		{
			e.Cancel = true;
			webBrowser.Navigate(e.Url);
		}

		/// <summary>
		/// Registers the task with TaskManager before subscribing and starting it.
		/// </summary>
		private void StartSearch()
		{
			_playindex = 0;
			_youtubeSearchTask = new YoutubeSearchTask(_keyword);
			TaskManager.Instance.GetTasks().AddItem(_youtubeSearchTask);
			_youtubeSearchTask.Completed += OnSearchCompleted;
			_youtubeSearchTask.Start();
		}

		/// <summary>
		/// The Completed event may fire off the UI thread, so the work is queued onto the form's
		/// thread through SafeBeginInvoke.
		/// </summary>
		private void OnSearchCompleted(object sender, TaskStateWithDataEventArgs e)
		{
			CompletedEventHandler handler = new CompletedEventHandler(HandleSearchCompleted);
			object[] parameters = new object[2];
			parameters[0] = sender;
			parameters[1] = e;
			SafeBeginInvoke(handler, parameters);
		}

		private void HandleSearchCompleted(object sender, TaskStateWithDataEventArgs e)
		{
			YoutubeSearchTask task = sender as YoutubeSearchTask;
			// A null task, null list or empty list all take the "no result" path below and log a
			// Failed state.
			if (task != null && task.MediaTracks != null && task.MediaTracks.Count > 0)
			{
				KeyValuePair<string, string>[] successData = new KeyValuePair<string, string>[2];
				successData[0] = DataCollectLogger.MakePair("RecommendMV_state", "Sussess");
				successData[1] = DataCollectLogger.MakePair("RecommendMV_time", (DateTime.Now - startSearchTime).TotalMilliseconds.ToString());
				DataCollectLogger.WriteLog("RecommendMV_Complete", successData);
				if (LanguageProvider.ac() == LanguageCode.English)
				{
					lbErrorMsg.Text = "Loading from YouTube…";
				}
				else
				{
					lbErrorMsg.Text = ML.GetText("INF_Loading", "Loading…");
				}
				PlayTrack(task.MediaTracks[0]);
				return;
			}
			lbErrorMsg.Visible = true;
			lbErrorMsg.Text = ML.GetText("INF_NoResult", "Sorry, no search result.");
			imgLoading.Visible = false;
			KeyValuePair<string, string>[] failedData = new KeyValuePair<string, string>[2];
			failedData[0] = DataCollectLogger.MakePair("RecommendMV_state", "Failed");
			failedData[1] = DataCollectLogger.MakePair("RecommendMV_time", (DateTime.Now - startSearchTime).TotalMilliseconds.ToString());
			DataCollectLogger.WriteLog("RecommendMV_Complete", failedData);
		}

		private void PlayTrack(MediaItem item)
		{
			Text = item.Title;
			_youtubePageUrl = string.Format("https://www.youtube.com/watch?v={0}", item.Category);
			byte[] embedUrlBytes = Encoding.ASCII.GetBytes(string.Format(YoutubeEmbedUrlFormat, item.Category));
			string encodedUrl = Convert.ToBase64String(embedUrlBytes);
			webBrowser.Navigate(new Uri(string.Format(syromexUrl, encodedUrl)));
		}

		private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			// Skips creating or showing the tool forms for loads that finish while the window is
			// hidden.
			if (!Visible)
			{
				return;
			}
			if (buttonDownloadform == null)
			{
				buttonDownloadform = new FloatToolForm(panelContent);
				buttonDownloadform.ToolClicked += DownloadClicked;
				buttonDownloadform.ToolText = ML.GetText("INF_PlayerDownload", "Download");
				buttonDownloadform.Width = DpiScaler.Scale(100);
				buttonDownloadform.Height = DpiScaler.Scale(33);
			}
			buttonDownloadform.StartPosition = FormStartPosition.Manual;
			UpdateToolPositions();
			buttonDownloadform.Visible = true;
			if (buttonNextform == null)
			{
				buttonNextform = new FloatToolForm(panelContent);
				if (LanguageProvider.ac() == LanguageCode.Japanese)
				{
					buttonNextform.ToolText = ML.GetText("INF_NextMV", "Next");
				}
				else
				{
					buttonNextform.ToolText = ML.GetText("INF_Next", "Next");
				}
				buttonNextform.ToolClicked += NextClicked;
				buttonNextform.Width = DpiScaler.Scale(100);
				buttonNextform.Height = DpiScaler.Scale(33);
			}
			buttonNextform.StartPosition = FormStartPosition.Manual;
			UpdateToolPositions();
			buttonNextform.Visible = true;
			// Show(this) makes this form the owner of the tool forms. WinForms refuses Show(owner)
			// on a form that is already visible, so they are hidden first.
			if (!isShow)
			{
				buttonDownloadform.Visible = false;
				buttonNextform.Visible = false;
				buttonDownloadform.TopMost = true;
				buttonNextform.TopMost = true;
				buttonDownloadform.Show(this);
				buttonNextform.Show(this);
				isShow = true;
			}
			else
			{
				buttonDownloadform.Visible = true;
				buttonNextform.Visible = true;
				buttonDownloadform.TopMost = true;
				buttonNextform.TopMost = true;
			}
			lbErrorMsg.Visible = false;
			webBrowser.Visible = true;
			webBrowser.Dock = DockStyle.Fill;
			// The browser is added to the panel on the first finished load only; later loads reuse
			// it.
			if (!panelContent.GControls.Contains(webBrowser))
			{
				panelContent.GControls.Add(webBrowser);
			}
		}

		private void NextClicked(object sender, EventArgs e)
		{
			WebBrowserHelper.ClearFlashCache(false);
			// Wraps around: with 3 results and index 2, the index becomes 3, which is not below 3,
			// so it resets to 0 and the first track plays again.
			if (_youtubeSearchTask != null && _youtubeSearchTask.MediaTracks != null && _youtubeSearchTask.MediaTracks.Count > 0)
			{
				_playindex++;
				if (_playindex >= _youtubeSearchTask.MediaTracks.Count)
				{
					_playindex = 0;
				}
				PlayTrack(_youtubeSearchTask.MediaTracks[_playindex]);
			}
		}

		private void DownloadClicked(object sender, EventArgs e)
		{
			// If no download page instance exists, only the event is logged; 720 is passed along
			// with the watch-page URL as both arguments.
			DownLoadTaskPage downloadPage = DownLoadTaskPage.GetInstance();
			if (downloadPage != null)
			{
				downloadPage.AddDownloadWithFormat(_youtubePageUrl, _youtubePageUrl, 720, null);
			}
			DataCollectLogger.LogEmptyEvent("RecommendMV_Download");
		}

		/// <summary>
		/// Offsets are measured from the form's outer Width and Height and then converted through
		/// PointToScreen. Next sits Scale(120) in from the right and Download Scale(10) in, so Next
		/// lies to the left of Download on the same row.
		/// </summary>
		private void UpdateToolPositions()
		{
			if (buttonNextform != null)
			{
				Point nextLocation = PointToScreen(new Point(Width - buttonNextform.Width - DpiScaler.Scale(120), Height - buttonNextform.Height - DpiScaler.Scale(70)));
				buttonNextform.Location = nextLocation;
			}
			if (buttonDownloadform != null)
			{
				Point downloadLocation = PointToScreen(new Point(Width - buttonDownloadform.Width - DpiScaler.Scale(10), Height - buttonDownloadform.Height - DpiScaler.Scale(70)));
				buttonDownloadform.Location = downloadLocation;
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			UpdateToolPositions();
		}

		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);
			UpdateToolPositions();
		}

		/// <summary>
		/// Hides the tool forms and navigates to about:blank to stop playback; any exception during
		/// this is swallowed so closing goes ahead.
		/// </summary>
		private void YoutubePlayerForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				if (buttonNextform != null)
				{
					buttonNextform.Visible = false;
				}
				if (buttonDownloadform != null)
				{
					buttonDownloadform.Visible = false;
				}
				webBrowser.Navigate("about:blank");
			}
			catch
			{
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a black content panel holding a centered loading panel with a spinner image and
		/// status label, and wires the Shown and FormClosing handlers.
		/// </summary>
		private void InitializeComponent()
		{
			imgLoading = new GImage();
			panelContent = new GPanel();
			panelLoad = new GPanel();
			lbErrorMsg = new GLabel();
			((ISupportInitialize)imgLoading).BeginInit();
			panelContent.SuspendLayout();
			panelLoad.SuspendLayout();
			SuspendLayout();
			imgLoading.Anchor = AnchorStyles.Top;
			imgLoading.Location = new Point(150, 14);
			imgLoading.Name = "imgLoading";
			imgLoading.Size = new Size(78, 78);
			imgLoading.SizeMode = PictureBoxSizeMode.AutoSize;
			imgLoading.SkinName = "imgPlayerLoading";
			imgLoading.TabIndex = 13;
			panelContent.BackColor = Color.Black;
			panelContent.Dock = DockStyle.Fill;
			panelContent.GControls.Add(panelLoad);
			panelContent.Location = new Point(0, 0);
			panelContent.Name = "panelContent";
			panelContent.Size = new Size(730, 449);
			panelLoad.Anchor = AnchorStyles.None;
			panelLoad.GControls.Add(lbErrorMsg);
			panelLoad.GControls.Add(imgLoading);
			panelLoad.Location = new Point(186, 136);
			panelLoad.Name = "panelLoad";
			panelLoad.Size = new Size(379, 176);
			lbErrorMsg.Anchor = AnchorStyles.Top;
			lbErrorMsg.Font = new Font("Tahoma", 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			lbErrorMsg.ForeColor = Color.White;
			lbErrorMsg.Location = new Point(48, 95);
			lbErrorMsg.Name = "lbErrorMsg";
			lbErrorMsg.Size = new Size(283, 62);
			lbErrorMsg.TextAlign = ContentAlignment.MiddleCenter;
			AppearTransition.AnimateType = WindowAnimateType.None;
			AutoScaleDimensions = new SizeF(96f, 96f);
			AutoScaleMode = AutoScaleMode.Dpi;
			BackColor = Color.Black;
			ClientSize = new Size(730, 449);
			ExitTransition.AnimateType = WindowAnimateType.Default;
			FormBorderStyle = FormBorderStyle.FixedSingle;
			GControls.Add(panelContent);
			Name = "YoutubePlayerForm";
			ShowIcon = false;
			SkinName = "WebForm";
			StartPosition = FormStartPosition.CenterParent;
			FormClosing += YoutubePlayerForm_FormClosing;
			Shown += YoutubePlayerForm_Shown;
			((ISupportInitialize)imgLoading).EndInit();
			panelContent.ResumeLayout(false);
			panelLoad.ResumeLayout(false);
			panelLoad.PerformLayout();
			ResumeLayout(false);
		}
	}
}
