/*
 * Shows the tracks of a playlist or album taken from one of three sources, lets the user tick the
 * ones to keep, and passes the ticked tracks to the download queue. ApplyLocalization chooses the
 * path. Spotify and server sources start a BackgroundTask right away. The YouTube source instead
 * launches the YTFeedsFetch helper with this window's handle, and starts the same task only when
 * the helper's text arrives in WndProc. LoadTracks adds rows through small invoker objects passed
 * to SafeInvoke, and greys out a row as already downloaded when a library playlist of the same
 * name holds an item with an equal title. Every checkbox change ends in RefreshSelectionState or
 * UpdateSelectionSummary, which keep the header checkbox, the count label and the Download button
 * consistent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Windows.Forms;
using ZALRELIN.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZALRELIN.UI.Main;
using WUL.Ctrls;
using WUL.Ctrls.GHeader;
using WUL.Ctrls.Html;
using WUL.Localization;
using NewTunesGo.Controls;
using NewTunesGo.OnlineMusic;
using NewTunesGo.Share;
namespace NewTunesGo.DiscoverPlaylists
{
	public partial class DownloadPlaylistForm : GHostForm
	{
		private IContainer components;

		private GButton btnDownload;

		private GCustomListView lvTracks;

		private GHeaderItem gheadername;

		private GHeaderItem gheaderChk;

		private GCheckBox chkSelect;

		private GLabel lbTrackCount;

		private GLabel lbSaveas;

		private GRadioButton radVideo;

		private GRadioButton radAudio;

		private GPanel pnlBk;

		private GImage imgAnimate;

		private GHeaderItem gheaderArist;

		private GHeaderItem gheaderAlbum;

		private GHeaderItem gheaderState;

		private Timer timer1;

		private GHtmlLabel lblSpotifySearchInfo;

		/// <summary>
		/// Source-specific input: the Spotify argument for TrackLoader.GetTracks, the Url line sent
		/// to the YouTube helper, or the id placed in the server download URL.
		/// </summary>
		private string strParam;

		/// <summary>
		/// Server response for the FromTunesGo and FromAlbum sources, kept after LoadServerTracks
		/// deserializes it.
		/// </summary>
		private Playlist _Playlist;

		/// <summary>
		/// The single loading job. StartLoading replaces it, OnLoadFinished and the Spotify loop
		/// check its cl() result, and FormClosing calls f() on it.
		/// </summary>
		private BackgroundTask LoadCurrTunesGolibrarytask;

		/// <summary>
		/// Selects the source. The loader, the download action and the column layout all switch on
		/// this value.
		/// </summary>
		private DownloadPlaylistFrom downPlFormType;

		/// <summary>
		/// Spotify search progress counters shown in lblSpotifySearchInfo. searchIndex counts
		/// tracks tried; successSeachCount plus failedSearchCount always equals searchIndex after
		/// each loop step.
		/// </summary>
		private int searchIndex;

		private int successSeachCount;

		private int failedSearchCount;

		/// <summary>
		/// Number of tracks TrackLoader returned; the denominator of the "x/y" progress text.
		/// </summary>
		private int totalTracks;

		/// <summary>
		/// Raw text received from the YouTube helper through WndProc, read once by
		/// LoadYoutubeTracks.
		/// </summary>
		private StringBuilder feedData;

		/// <summary>
		/// Milliseconds counted by timer1_Tick while it waits for the helper process; grows by 1000
		/// per tick.
		/// </summary>
		private int timerOut;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. pnlBk has exactly the bounds of lvTracks (32,40, 491x395), so showing
		/// it covers the list with the loading animation. chkSelect sits over the 40-pixel first
		/// column and acts as the select-all box. Both radio buttons share one CheckedChanged
		/// handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnDownload = new WUL.Ctrls.GButton();
			this.lvTracks = new WUL.Ctrls.GCustomListView();
			this.gheaderChk = new WUL.Ctrls.GHeader.GHeaderItem();
			this.gheadername = new WUL.Ctrls.GHeader.GHeaderItem();
			this.gheaderArist = new WUL.Ctrls.GHeader.GHeaderItem();
			this.gheaderAlbum = new WUL.Ctrls.GHeader.GHeaderItem();
			this.gheaderState = new WUL.Ctrls.GHeader.GHeaderItem();
			this.chkSelect = new WUL.Ctrls.GCheckBox();
			this.lbTrackCount = new WUL.Ctrls.GLabel();
			this.lbSaveas = new WUL.Ctrls.GLabel();
			this.radVideo = new WUL.Ctrls.GRadioButton();
			this.radAudio = new WUL.Ctrls.GRadioButton();
			this.pnlBk = new WUL.Ctrls.GPanel();
			this.imgAnimate = new WUL.Ctrls.GImage();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.lblSpotifySearchInfo = new WUL.Ctrls.Html.GHtmlLabel();
			this.pnlBk.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgAnimate)).BeginInit();
			base.SuspendLayout();
			this.btnDownload.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnDownload.Font = new System.Drawing.Font("Segoe UI", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.btnDownload.Location = new System.Drawing.Point(370, 474);
			this.btnDownload.Name = "btnDownload";
			this.btnDownload.Size = new System.Drawing.Size(153, 28);
			this.btnDownload.Text = "Download";
			this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
			this.lvTracks.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Left);
			this.lvTracks.Columns.AddRange(new WUL.Ctrls.GHeader.GHeaderItem[]
			{
				this.gheaderChk,
				this.gheadername,
				this.gheaderArist,
				this.gheaderAlbum,
				this.gheaderState
			});
			this.lvTracks.FixedItemSize = 33;
			this.lvTracks.Font = new System.Drawing.Font("Segoe UI", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lvTracks.ForeColor = System.Drawing.Color.FromArgb(84, 84, 84);
			this.lvTracks.FrameSelectionBorderColor = System.Drawing.Color.FromArgb(235, 250, 231);
			this.lvTracks.HeaderHeight = 33;
			this.lvTracks.HighlightBackColor = System.Drawing.Color.FromArgb(235, 250, 231);
			this.lvTracks.HighlightForeColor = System.Drawing.Color.FromArgb(182, 182, 182);
			this.lvTracks.HighlightNoFocusBackColor = System.Drawing.Color.FromArgb(235, 250, 231);
			this.lvTracks.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(182, 182, 182);
			this.lvTracks.HotlightBackColor = System.Drawing.Color.FromArgb(235, 250, 231);
			this.lvTracks.HotlightForeColor = System.Drawing.Color.FromArgb(182, 182, 182);
			this.lvTracks.Location = new System.Drawing.Point(32, 40);
			this.lvTracks.Name = "lvTracks";
			this.lvTracks.Size = new System.Drawing.Size(491, 395);
			this.lvTracks.TabStop = true;
			this.lvTracks.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvTracks_ColumnClick);
			this.gheaderChk.Name = "gheaderChk";
			this.gheaderChk.Width = 40;
			this.gheadername.MinimumSize = new System.Drawing.Size(60, 0);
			this.gheadername.Name = "gheadername";
			this.gheadername.Text = "Name";
			this.gheadername.Width = 180;
			this.gheaderArist.MinimumSize = new System.Drawing.Size(60, 0);
			this.gheaderArist.Name = "gheaderArist";
			this.gheaderArist.Text = "Arist";
			this.gheaderArist.Width = 105;
			this.gheaderAlbum.MinimumSize = new System.Drawing.Size(60, 0);
			this.gheaderAlbum.Name = "gheaderAlbum";
			this.gheaderAlbum.Text = "Album";
			this.gheaderAlbum.Width = 105;
			this.gheaderState.Name = "gheaderState";
			this.gheaderState.Width = 47;
			this.chkSelect.AutoSize = true;
			this.chkSelect.Checked = true;
			this.chkSelect.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkSelect.Location = new System.Drawing.Point(46, 46);
			this.chkSelect.Name = "chkSelect";
			this.chkSelect.Size = new System.Drawing.Size(32, 17);
			this.chkSelect.TabStop = true;
			this.chkSelect.Text = "  ";
			this.chkSelect.CheckedChanged += new System.EventHandler(this.chkSelect_CheckedChanged);
			this.lbTrackCount.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.lbTrackCount.AutoSize = true;
			this.lbTrackCount.Font = new System.Drawing.Font("Tahoma", 13f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbTrackCount.ForeColor = System.Drawing.Color.FromArgb(84, 84, 84);
			this.lbTrackCount.Location = new System.Drawing.Point(33, 454);
			this.lbTrackCount.Name = "lbTrackCount";
			this.lbTrackCount.Size = new System.Drawing.Size(93, 16);
			this.lbTrackCount.Text = "33 of 33 tracks";
			this.lbSaveas.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.lbSaveas.AutoSize = true;
			this.lbSaveas.Font = new System.Drawing.Font("Tahoma", 13f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbSaveas.ForeColor = System.Drawing.Color.FromArgb(84, 84, 84);
			this.lbSaveas.Location = new System.Drawing.Point(33, 479);
			this.lbSaveas.Name = "lbSaveas";
			this.lbSaveas.Size = new System.Drawing.Size(62, 16);
			this.lbSaveas.TabIndex = 1;
			this.lbSaveas.Text = "Save as :";
			this.radVideo.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.radVideo.AutoSize = true;
			this.radVideo.Font = new System.Drawing.Font("Tahoma", 13f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.radVideo.ForeColor = System.Drawing.Color.FromArgb(84, 84, 84);
			this.radVideo.Location = new System.Drawing.Point(206, 479);
			this.radVideo.Name = "radVideo";
			this.radVideo.Size = new System.Drawing.Size(51, 20);
			this.radVideo.TabStop = true;
			this.radVideo.Text = "MP4";
			this.radVideo.CheckedChanged += new System.EventHandler(this.radAudio_CheckedChanged);
			this.radAudio.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.radAudio.AutoSize = true;
			this.radAudio.Font = new System.Drawing.Font("Tahoma", 13f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.radAudio.ForeColor = System.Drawing.Color.FromArgb(84, 84, 84);
			this.radAudio.Location = new System.Drawing.Point(126, 479);
			this.radAudio.Name = "radAudio";
			this.radAudio.Size = new System.Drawing.Size(51, 20);
			this.radAudio.TabIndex = 2;
			this.radAudio.TabStop = true;
			this.radAudio.Text = "MP3";
			this.radAudio.CheckedChanged += new System.EventHandler(this.radAudio_CheckedChanged);
			this.pnlBk.BackgroundSkin = "pnlDeleteAnimateBk";
			this.pnlBk.GControls.Add(this.imgAnimate);
			this.pnlBk.Location = new System.Drawing.Point(32, 40);
			this.pnlBk.Name = "pnlBk";
			this.pnlBk.Size = new System.Drawing.Size(491, 395);
			this.pnlBk.TabIndex = 9;
			this.imgAnimate.Location = new System.Drawing.Point(230, 182);
			this.imgAnimate.Name = "imgAnimate";
			this.imgAnimate.Size = new System.Drawing.Size(30, 30);
			this.imgAnimate.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.imgAnimate.SkinName = "imgDeleteAnimate";
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			this.lblSpotifySearchInfo.AutoSizeHeightOnly = true;
			this.lblSpotifySearchInfo.Font = new System.Drawing.Font("Tahoma", 9.5f);
			this.lblSpotifySearchInfo.ForeColor = System.Drawing.Color.FromArgb(84, 84, 84);
			this.lblSpotifySearchInfo.Location = new System.Drawing.Point(32, 8);
			this.lblSpotifySearchInfo.Name = "lblSpotifySearchInfo";
			this.lblSpotifySearchInfo.Size = new System.Drawing.Size(491, 16);
			this.lblSpotifySearchInfo.TabStop = true;
			this.lblSpotifySearchInfo.Text = "gHtmlLabel1";
			this.lblSpotifySearchInfo.Visible = false;
			base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			base.ClientSize = new System.Drawing.Size(554, 519);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			base.FullSkin = true;
			base.GControls.Add(this.btnDownload);
			base.GControls.Add(this.lvTracks);
			base.GControls.Add(this.chkSelect);
			base.GControls.Add(this.lbTrackCount);
			base.GControls.Add(this.lbSaveas);
			base.GControls.Add(this.radVideo);
			base.GControls.Add(this.radAudio);
			base.GControls.Add(this.pnlBk);
			base.GControls.Add(this.lblSpotifySearchInfo);
			base.Location = new System.Drawing.Point(266, 0);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "DownloadPlaylistForm";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.SkinName = "SkinForm";
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DownloadPlaylistFrom";
			base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DownloadPlaylistForm_FormClosing);
			this.pnlBk.ResumeLayout(false);
			this.pnlBk.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgAnimate)).EndInit();
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Title used for the window caption, the duplicate check against library playlists, the
		/// YouTube download request and the usage log.
		/// </summary>
		private string playlistName;

		/// <summary>
		/// Also starts loading, so downPlFormType and strParam must be set before this runs.
		/// </summary>
		private void ApplyLocalization()
		{
			this.Text = ML.GetText("INF_Playlist", "Playlist");
			this.gheadername.Text = ML.GetText("INF_Name", "Name");
			this.gheaderArist.Text = ML.GetText("INF_Artist", "Artist");
			this.gheaderAlbum.Text = ML.GetText("INF_Album", "Album");
			this.lbSaveas.Text = ML.GetText("INF_SaveAs", "Save as:");
			// Starts the count at "0/0" until rows arrive.
			this.lbTrackCount.Text = string.Format(ML.GetText("INF_SelectTracls", "{0}/{1} tracks"), 0, 0);
			this.btnDownload.Text = ML.GetText("INF_Download", "Download");
			this.radAudio.Text = ML.GetText("INF_Audio", "MP3");
			this.radVideo.Text = ML.GetText("INF_Video", "MP4");
			// Non-YouTube sources can load at once. YouTube first needs the helper's output, which
			// reaches WndProc and calls StartLoading from there.
			if (this.downPlFormType != DownloadPlaylistFrom.FromYoutube)
			{
				this.StartLoading();
				return;
			}
			this.MergeColumnsForYoutube();
			this.LaunchYoutubeFeedFetcher();
		}

		/// <summary>
		/// YouTube rows carry only a checkbox, a title and an optional glyph. The Name column takes
		/// over the artist and album widths (180 + 105 + 105 = 390) and those two columns are
		/// removed, so the row cells line up with the headers.
		/// </summary>
		private void MergeColumnsForYoutube()
		{
			this.gheadername.Width = this.gheadername.Width + this.gheaderArist.Width + this.gheaderAlbum.Width;
			this.lvTracks.Columns.Remove(this.gheaderAlbum);
			this.lvTracks.Columns.Remove(this.gheaderArist);
		}

		/// <summary>
		/// Called once for non-YouTube sources and again each time WndProc receives helper data. An
		/// existing task whose bo() is false gets f() and a6() before a new task is created with
		/// LoadTracks as the job and OnLoadFinished as the completion handler.
		/// </summary>
		private void StartLoading()
		{
			if (this.LoadCurrTunesGolibrarytask != null && !this.LoadCurrTunesGolibrarytask.bo())
			{
				this.LoadCurrTunesGolibrarytask.f();
				this.LoadCurrTunesGolibrarytask.a6();
			}
			this.LoadCurrTunesGolibrarytask = new BackgroundTask(new JobCallback(this.LoadTracks), null, new TaskCompletedHandler(this.OnLoadFinished), null);
			this.LoadCurrTunesGolibrarytask.w();
		}

		/// <summary>
		/// Job body. It shows the loading panel through SafeInvoke, then runs the loader for the
		/// current source. The returned bool is false when a loader found nothing to parse or no
		/// server response.
		/// </summary>
		private bool LoadTracks(BackgroundTask task, object state)
		{
			this.BeginLoadingUi();
			bool result = true;
			switch (this.downPlFormType)
			{
			case DownloadPlaylistFrom.FromSpotify:
				result = this.LoadSpotifyTracks();
				break;
			case DownloadPlaylistFrom.FromYoutube:
				result = this.LoadYoutubeTracks();
				break;
			case DownloadPlaylistFrom.FromTunesGo:
			case DownloadPlaylistFrom.FromAlbum:
				result = this.LoadServerTracks();
				break;
			}
			return result;
		}

		/// <summary>
		/// Parses the helper text into YoutubeVideoInfo records. Records are separated by the
		/// "|StringListSplitter|" marker, which is first turned into ';'. Each record is
		/// CR/LF-separated key=value lines, for example "title=Song A" then "videoID=xyz", giving
		/// string_0 = "Song A" and string_1 = "xyz".
		/// </summary>
		private bool LoadYoutubeTracks()
		{
			YoutubeLoadContext context = new YoutubeLoadContext();
			context.Form = this;
			List<YoutubeVideoInfo> list = new List<YoutubeVideoInfo>();
			// Converting the marker to ';' means any ';' already inside the text also splits
			// records.
			string text = this.feedData.ToString().Replace("|StringListSplitter|", ";");
			string[] array = text.Split(new char[]
			{
				';'
			});
			if (array.Length == 0)
			{
				return false;
			}
			// The first segment is read as "key=value" and its value becomes the playlist name.
			// This segment then also goes through the record loop below, but it is dropped there
			// unless it has both a title and a videoID.
			if (!string.IsNullOrEmpty(array[0]))
			{
				string[] array2 = array[0].Split(new char[]
				{
					'='
				});
				this.playlistName = array2[1];
				Logger.b(string.Format("Youtube PlaylistName ={0}", this.playlistName), ZALRELIN.Common.LogLevel.Trace);
			}
			string[] array3 = array;
			for (int i = 0; i < array3.Length; i++)
			{
				string text2 = array3[i];
				if (!string.IsNullOrEmpty(text2))
				{
					string[] array4 = text2.Split(new char[]
					{
						'\r',
						'\n'
					});
					YoutubeVideoInfo video = new YoutubeVideoInfo();
					string[] array5 = array4;
					for (int j = 0; j < array5.Length; j++)
					{
						string text3 = array5[j];
						if (!string.IsNullOrEmpty(text3))
						{
							// Splitting on '=' keeps only the text between the first and second
							// '=' as the value, so a value that contains '=' is cut short.
							string[] array6 = text3.Split(new char[]
							{
								'='
							});
							string text4;
							if ((text4 = array6[0]) != null)
							{
								if (!(text4 == "title"))
								{
									if (!(text4 == "videoID"))
									{
										if (!(text4 == "duration"))
										{
											if (!(text4 == "published"))
											{
												// Keys title, videoID, duration, published and
												// updated fill string_0 to string_4 in that order.
												// Any other key is ignored.
												if (text4 == "updated")
												{
													video.string_4 = array6[1];
												}
											}
											else
											{
												video.string_3 = array6[1];
											}
										}
										else
										{
											video.string_2 = array6[1];
										}
									}
									else
									{
										video.string_1 = array6[1];
									}
								}
								else
								{
									video.string_0 = array6[1];
								}
							}
						}
					}
					Logger.b(string.Format("YoutubeVideoInfo title ={0} videoID ={1} duration= {2}", video.string_0, video.string_1, video.string_2), ZALRELIN.Common.LogLevel.Trace);
					list.Add(video);
				}
			}
			// With no name from the first segment, a "Ytb_" name is made so the library lookup and
			// the download request still get a non-empty name.
			if (string.IsNullOrEmpty(this.playlistName))
			{
				System.Random random = new System.Random(1000);
				this.playlistName = "Ytb_" + random.Next().ToString();
			}
			Playlist2 libraryPlaylist = LibraryService.smethod_1().GetByName(this.playlistName);
			context.ExistingItems = null;
			if (libraryPlaylist != null)
			{
				context.ExistingItems = LibraryService.smethod_1().ListChildren(libraryPlaylist.method_6());
			}
			// Duplicate marking applies only when a library playlist of this name exists and has
			// children. Otherwise every row is added as not downloaded.
			if (libraryPlaylist != null && context.ExistingItems != null && context.ExistingItems.Count > 0)
			{
				using (List<YoutubeVideoInfo>.Enumerator enumerator = list.GetEnumerator())
				{
					// One invoker and one delegate are reused for all items. Video is reassigned
					// before each SafeInvoke, so AddMatchedRow reads the current item.
					MethodInvoker method = null;
					YoutubeMatchedRowInvoker matchedInvoker = new YoutubeMatchedRowInvoker();
					matchedInvoker.Context = context;
					while (enumerator.MoveNext())
					{
						matchedInvoker.Video = enumerator.Current;
						// Only records with both a title and a videoID become rows.
						if (!string.IsNullOrEmpty(matchedInvoker.Video.string_0) && !string.IsNullOrEmpty(matchedInvoker.Video.string_1))
						{
							if (method == null)
							{
								method = new MethodInvoker(matchedInvoker.AddMatchedRow);
							}
							base.SafeInvoke(method);
						}
					}
				}
			}
			else
			{
				using (List<YoutubeVideoInfo>.Enumerator enumerator2 = list.GetEnumerator())
				{
					MethodInvoker method2 = null;
					YoutubeRowInvoker rowInvoker = new YoutubeRowInvoker();
					rowInvoker.Context = context;
					while (enumerator2.MoveNext())
					{
						rowInvoker.Video = enumerator2.Current;
						if (!string.IsNullOrEmpty(rowInvoker.Video.string_0) && !string.IsNullOrEmpty(rowInvoker.Video.string_1))
						{
							if (method2 == null)
							{
								method2 = new MethodInvoker(rowInvoker.AddRow);
							}
							base.SafeInvoke(method2);
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Handles the data message the YouTube helper sends to the handle passed on its command
		/// line. lParam points to a CopyDataStruct whose DataLength bytes are copied out and
		/// decoded as UTF-16 (Encoding.Unicode), then stored in feedData before a load starts. Any
		/// other message only goes through the base handler.
		/// </summary>
		protected override void WndProc(ref Message message)
		{
			base.WndProc(ref message);
			int msg = message.Msg;
			if (msg != 74)
			{
				return;
			}
			CopyDataStruct copyData = default(CopyDataStruct);
			Type type = copyData.GetType();
			copyData = (CopyDataStruct)message.GetLParam(type);
			byte[] data = new byte[copyData.DataLength];
			Marshal.Copy(copyData.DataPointer, data, 0, data.Length);
			string content = Encoding.Unicode.GetString(data);
			this.feedData = new StringBuilder(content);
			this.StartLoading();
		}

		/// <summary>
		/// Shows the loading panel and starts timer1, which hides the panel once the helper process
		/// ends or about a minute passes. Then it starts YTFeedsFetch.exe from the YTFeedsFetch
		/// folder next to the running executable. When the file is absent, nothing is started and
		/// only the timer clears the panel.
		/// </summary>
		public void LaunchYoutubeFeedFetcher()
		{
			this.BeginLoadingUi();
			this.timer1.Enabled = true;
			try
			{
				string text = Path.GetDirectoryName(Process.GetCurrentProcess().Modules[0].FileName);
				string text2 = Path.Combine(text, "YTFeedsFetch\\YTFeedsFetch.exe");
				if (File.Exists(text2))
				{
					string arguments = string.Empty;
					// Everything goes in one quoted argument as CR/LF-separated key=value lines.
					// Double quotes in strParam become %22 so they cannot end the quoted argument
					// early.
					arguments = string.Format("\"MessageHandle={0}\r\nUrl={1}\r\nMaxCount={2}\r\nCookie={3}\"", new object[]
					{
						base.Handle,
						(this.strParam ?? string.Empty).Replace("\"", "%22"),
						1000,
						""
					});
					ProcessStartInfo startInfo = new ProcessStartInfo(text2, arguments)
					{
						CreateNoWindow = true,
						UseShellExecute = false
					};
					Process.Start(startInfo);
				}
			}
			catch (System.Exception ex)
			{
				Trace.WriteLine(ex.Message, "Launch YTFeedFetch Error");
			}
		}

		/// <summary>
		/// Copies the flag into a SearchStatusUpdater and runs it through SafeInvoke so the label
		/// text is rebuilt from the current counters.
		/// </summary>
		private void UpdateSearchStatus(bool showStatus = true)
		{
			SearchStatusUpdater updater = new SearchStatusUpdater();
			updater.ShowStatus = showStatus;
			updater.Form = this;
			base.SafeInvoke(new MethodInvoker(updater.UpdateStatusText));
		}

		/// <summary>
		/// TrackLoader fills the list and returns the playlist name. Each track is then searched
		/// one at a time, and only tracks whose search succeeds become rows. Progress is refreshed
		/// after every track, so a 20-track list where 18 searches succeed ends showing 20/20 with
		/// 18 success and 2 failed.
		/// </summary>
		private bool LoadSpotifyTracks()
		{
			SpotifyLoadContext context = new SpotifyLoadContext();
			context.Form = this;
			List<SpotifyTrack> list = new List<SpotifyTrack>();
			this.playlistName = TrackLoader.GetTracks(list, this.strParam);
			bool result;
			// When cl() is already true after fetching, nothing is searched and the job returns
			// false.
			if (this.LoadCurrTunesGolibrarytask.cl())
			{
				result = false;
			}
			else
			{
				this.totalTracks = list.Count;
				this.UpdateSearchStatus(true);
				Playlist2 libraryPlaylist = LibraryService.smethod_1().GetByName(this.playlistName);
				context.ExistingItems = null;
				if (libraryPlaylist != null)
				{
					context.ExistingItems = LibraryService.smethod_1().ListChildren(libraryPlaylist.method_6());
				}
				if (libraryPlaylist != null && context.ExistingItems != null && context.ExistingItems.Count > 0)
				{
					using (List<SpotifyTrack>.Enumerator enumerator = list.GetEnumerator())
					{
						MethodInvoker method = null;
						SpotifyMatchedRowInvoker matchedInvoker = new SpotifyMatchedRowInvoker();
						matchedInvoker.Context = context;
						while (enumerator.MoveNext())
						{
							matchedInvoker.Track = enumerator.Current;
							// Checked before each search, so a true cl() stops the loop between
							// tracks, leaving the rows added so far.
							if (this.LoadCurrTunesGolibrarytask.cl())
							{
								break;
							}
							if (this.SearchTrack(matchedInvoker.Track))
							{
								if (method == null)
								{
									method = new MethodInvoker(matchedInvoker.AddMatchedRow);
								}
								base.SafeInvoke(method);
								this.successSeachCount++;
							}
							else
							{
								Logger.b(string.Format("Search From MoveDown Fail title ={0},Artists={1}, duration ={2}", matchedInvoker.Track.string_0, matchedInvoker.Track.string_2, matchedInvoker.Track.string_4), ZALRELIN.Common.LogLevel.Error);
								this.failedSearchCount++;
							}
							this.searchIndex++;
							this.UpdateSearchStatus(true);
						}
					}
				}
				else
				{
					using (List<SpotifyTrack>.Enumerator enumerator2 = list.GetEnumerator())
					{
						MethodInvoker method2 = null;
						SpotifyRowInvoker rowInvoker = new SpotifyRowInvoker();
						rowInvoker.Context = context;
						while (enumerator2.MoveNext())
						{
							rowInvoker.Track = enumerator2.Current;
							if (this.LoadCurrTunesGolibrarytask.cl())
							{
								break;
							}
							if (this.SearchTrack(rowInvoker.Track))
							{
								if (method2 == null)
								{
									method2 = new MethodInvoker(rowInvoker.AddRow);
								}
								base.SafeInvoke(method2);
								this.successSeachCount++;
							}
							else
							{
								Logger.b(string.Format("Search From MoveDown Fail title ={0},Artists={1}, duration ={2}", rowInvoker.Track.string_0, rowInvoker.Track.string_2, rowInvoker.Track.string_4), ZALRELIN.Common.LogLevel.Error);
								this.failedSearchCount++;
							}
							this.searchIndex++;
							this.UpdateSearchStatus(true);
						}
					}
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Converts string_4 with DurationParser.smethod_13, divides the result by 1000 with
		/// integer division (215400 gives 215), and formats it with DpiScaler.smethod_11. It then
		/// calls MusicSearchApi.SearchMusic with string_0, string_2 and that text. A result that is
		/// not empty and not "{}" is stored in string_6 and counts as found. An exception is logged
		/// and counts as not found.
		/// </summary>
		private bool SearchTrack(SpotifyTrack track)
		{
			bool result = false;
			try
			{
				string arg = DpiScaler.smethod_11(DurationParser.smethod_13(track.string_4) / 1000L);
				Logger.b(string.Format("MovieDownLoad.SearchMusic title ={0},artists={1},duration={2}", track.string_0, track.string_2, arg), ZALRELIN.Common.LogLevel.Trace);
				IntPtr intPtr = MusicSearchApi.SearchMusic(track.string_0, track.string_2, arg);
				// The native call returns a pointer to an ANSI string; it is copied into a managed
				// string here.
				string text = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(intPtr);
				if (!string.IsNullOrEmpty(text) && text != "{}")
				{
					track.string_6 = text;
					result = true;
				}
			}
			catch (System.Exception ex)
			{
				Logger.a(ex);
			}
			return result;
		}

		/// <summary>
		/// Builds the download API URL with type=album for FromAlbum and type=playlist otherwise,
		/// using strParam as the id, and takes the text from PathNormalizer.a().d. An empty result
		/// returns false. Otherwise the JSON becomes the Playlist, and its title drives the window
		/// caption and the duplicate check.
		/// </summary>
		private bool LoadServerTracks()
		{
			ServerLoadContext context = new ServerLoadContext();
			context.Form = this;
			string text = string.Empty;
			if (this.downPlFormType == DownloadPlaylistFrom.FromAlbum)
			{
				text = PathNormalizer.a().d(string.Format("http://{0}/api/v2/download?type=album&id={1}", AppUtil.GarbeMexSite, this.strParam));
			}
			else
			{
				text = PathNormalizer.a().d(string.Format("http://{0}/api/v2/download?type=playlist&id={1}", AppUtil.GarbeMexSite, this.strParam));
			}
			bool result;
			if (string.IsNullOrEmpty(text))
			{
				result = false;
			}
			else
			{
				JObject jObject = JObject.Parse(text);
				// The parsed JObject is turned back into text and deserialized into Playlist, so
				// malformed JSON throws at Parse before this point.
				Playlist playlist = (Playlist)JsonConvert.DeserializeObject(jObject.ToString(), typeof(Playlist));
				this._Playlist = playlist;
				this.playlistName = this._Playlist.title;
				Playlist2 libraryPlaylist = LibraryService.smethod_1().GetByName(this._Playlist.title);
				context.ExistingItems = null;
				if (libraryPlaylist != null)
				{
					context.ExistingItems = LibraryService.smethod_1().ListChildren(libraryPlaylist.method_6());
				}
				if (libraryPlaylist != null && context.ExistingItems != null && context.ExistingItems.Count > 0)
				{
					using (List<Music>.Enumerator enumerator = this._Playlist.music.GetEnumerator())
					{
						MethodInvoker method = null;
						ServerMatchedRowInvoker matchedInvoker = new ServerMatchedRowInvoker();
						matchedInvoker.Context = context;
						while (enumerator.MoveNext())
						{
							matchedInvoker.Song = enumerator.Current;
							// Songs without a youtube value get no row.
							if (!string.IsNullOrEmpty(matchedInvoker.Song.youtube))
							{
								if (method == null)
								{
									method = new MethodInvoker(matchedInvoker.AddMatchedRow);
								}
								base.SafeInvoke(method);
							}
						}
					}
				}
				else
				{
					using (List<Music>.Enumerator enumerator2 = this._Playlist.music.GetEnumerator())
					{
						MethodInvoker method2 = null;
						ServerRowInvoker rowInvoker = new ServerRowInvoker();
						rowInvoker.Context = context;
						while (enumerator2.MoveNext())
						{
							rowInvoker.Song = enumerator2.Current;
							if (!string.IsNullOrEmpty(rowInvoker.Song.youtube))
							{
								if (method2 == null)
								{
									method2 = new MethodInvoker(rowInvoker.AddRow);
								}
								base.SafeInvoke(method2);
							}
						}
					}
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Completion handler for the loading task. When cl() is true, OnLoadCompleted is skipped.
		/// Either way the finally block hides the loading panel, so it never stays up after the job
		/// ends.
		/// </summary>
		private void OnLoadFinished(object sender, TaskEventArgs3 args)
		{
			MethodInvoker method_ = null;
			try
			{
				if (this.LoadCurrTunesGolibrarytask != null && this.LoadCurrTunesGolibrarytask.cl())
				{
					return;
				}
				if (method_ == null)
				{
					method_ = new MethodInvoker(this.OnLoadCompleted);
				}
				base.SafeInvoke(method_);
			}
			finally
			{
				this.EndLoadingUi();
			}
		}

		private void BeginLoadingUi()
		{
			base.SafeInvoke(new MethodInvoker(this.ShowLoadingPanel));
		}

		private void EndLoadingUi()
		{
			base.SafeInvoke(new MethodInvoker(this.HideLoadingPanel));
		}

		/// <summary>
		/// Builds one row whose Tag holds the Music object for the download step. A row marked
		/// downloaded gets silver text, an unticked box and a disabled "imgDownloaded" glyph in the
		/// state column. The first artist fills the artist cell, or an empty string when the array
		/// is empty.
		/// </summary>
		private void AddMusicRow(Music music, bool downloaded)
		{
			Color color = Color.FromArgb(84, 84, 84);
			if (downloaded)
			{
				color = Color.Silver;
			}
			GCustomListViewSubItem gListSubItem_ = null;
			GCustomListViewItem gCustomListViewItem = new GCustomListViewItem();
			gCustomListViewItem.MouseDoubleClick += this.OnItemDoubleClick;
			// Every row builder adds the checkbox sub-item first; CountCheckedItems,
			// RefreshSelectionState and the download methods depend on it being SubItems[0].
			CheckBoxCustomListViewSubItem checkBoxCustomListViewSubItem = new CheckBoxCustomListViewSubItem();
			checkBoxCustomListViewSubItem.CheckBox.Checked = !downloaded;
			checkBoxCustomListViewSubItem.CheckBox.CheckedChanged += this.OnItemCheckedChanged;
			gCustomListViewItem.SubItems.Add(checkBoxCustomListViewSubItem);
			gListSubItem_ = new GCustomListViewSubItem(music.title);
			gListSubItem_.ForeColor = color;
			gCustomListViewItem.SubItems.Add(gListSubItem_);
			gListSubItem_ = new GCustomListViewSubItem((music.artists.Length > 0) ? music.artists[0] : string.Empty);
			gListSubItem_.ForeColor = color;
			gCustomListViewItem.SubItems.Add(gListSubItem_);
			gListSubItem_ = new GCustomListViewSubItem(music.album);
			gListSubItem_.ForeColor = color;
			gCustomListViewItem.SubItems.Add(gListSubItem_);
			if (downloaded)
			{
				ButtonCustomListViewSubItem buttonCustomListViewSubItem = new ButtonCustomListViewSubItem();
				buttonCustomListViewSubItem.GlyphSkin = "imgDownloaded";
				buttonCustomListViewSubItem.Visible = true;
				buttonCustomListViewSubItem.btButton.Enabled = false;
				buttonCustomListViewSubItem.btButton.AutoSize = true;
				gCustomListViewItem.SubItems.Add(buttonCustomListViewSubItem);
			}
			gCustomListViewItem.Tag = music;
			this.lvTracks.Items.Add(gCustomListViewItem);
			gCustomListViewItem.EnsureVisible();
			this.UpdateSelectionSummary();
		}

		/// <summary>
		/// Syncs the header checkbox with the rows. For example, 3 of 5 ticked gives Indeterminate,
		/// "3/5 tracks" and an enabled Download button. Setting Checked or Unchecked may fire
		/// chkSelect_CheckedChanged, but every row already has that state, so no row changes.
		/// Indeterminate is set with the handler detached. With zero rows, the count is 0 and the
		/// box is unchecked.
		/// </summary>
		private void UpdateSelectionSummary()
		{
			int num = this.CountCheckedItems();
			if (num == 0)
			{
				this.chkSelect.CheckState = CheckState.Unchecked;
			}
			else if (num == this.lvTracks.Items.Count)
			{
				this.chkSelect.CheckState = CheckState.Checked;
			}
			else
			{
				this.chkSelect.CheckedChanged -= this.chkSelect_CheckedChanged;
				this.chkSelect.CheckState = CheckState.Indeterminate;
				this.chkSelect.CheckedChanged += this.chkSelect_CheckedChanged;
			}
			this.lbTrackCount.Text = string.Format(ML.GetText("INF_SelectTracls", "{0}/{1} tracks"), num, this.lvTracks.Items.Count);
			this.btnDownload.Enabled = (num > 0);
		}

		private int CountCheckedItems()
		{
			int num = 0;
			foreach (GCustomListViewItem gCustomListViewItem in this.lvTracks.Items)
			{
				if ((gCustomListViewItem.SubItems[0] as CheckBoxCustomListViewSubItem).Checked)
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Same row layout as AddMusicRow, with string_0 in the name column, string_2 in the artist
		/// column and string_1 in the album column. The Tag holds the SpotifyTrack.
		/// </summary>
		private void AddSpotifyRow(SpotifyTrack track, bool downloaded)
		{
			Color color = Color.FromArgb(84, 84, 84);
			if (downloaded)
			{
				color = Color.Silver;
			}
			GCustomListViewSubItem gListSubItem_ = null;
			GCustomListViewItem gCustomListViewItem = new GCustomListViewItem();
			gCustomListViewItem.MouseDoubleClick += this.OnItemDoubleClick;
			CheckBoxCustomListViewSubItem checkBoxCustomListViewSubItem = new CheckBoxCustomListViewSubItem();
			checkBoxCustomListViewSubItem.CheckBox.Checked = !downloaded;
			checkBoxCustomListViewSubItem.CheckBox.CheckedChanged += this.OnItemCheckedChanged;
			gCustomListViewItem.SubItems.Add(checkBoxCustomListViewSubItem);
			gListSubItem_ = new GCustomListViewSubItem(track.string_0);
			gListSubItem_.ForeColor = color;
			gCustomListViewItem.SubItems.Add(gListSubItem_);
			gListSubItem_ = new GCustomListViewSubItem(track.string_2);
			gListSubItem_.ForeColor = color;
			gCustomListViewItem.SubItems.Add(gListSubItem_);
			gListSubItem_ = new GCustomListViewSubItem(track.string_1);
			gListSubItem_.ForeColor = color;
			gCustomListViewItem.SubItems.Add(gListSubItem_);
			if (downloaded)
			{
				ButtonCustomListViewSubItem buttonCustomListViewSubItem = new ButtonCustomListViewSubItem();
				buttonCustomListViewSubItem.GlyphSkin = "imgDownloaded";
				buttonCustomListViewSubItem.Visible = true;
				buttonCustomListViewSubItem.btButton.Enabled = false;
				buttonCustomListViewSubItem.btButton.AutoSize = true;
				gCustomListViewItem.SubItems.Add(buttonCustomListViewSubItem);
			}
			gCustomListViewItem.Tag = track;
			this.lvTracks.Items.Add(gCustomListViewItem);
			gCustomListViewItem.EnsureVisible();
			this.UpdateSelectionSummary();
		}

		/// <summary>
		/// Adds only the checkbox, string_0 and the optional glyph, matching the three columns left
		/// by MergeColumnsForYoutube.
		/// </summary>
		private void AddYoutubeRow(YoutubeVideoInfo video, bool downloaded)
		{
			Color color = Color.FromArgb(84, 84, 84);
			if (downloaded)
			{
				color = Color.Silver;
			}
			GCustomListViewSubItem gListSubItem_ = null;
			GCustomListViewItem gCustomListViewItem = new GCustomListViewItem();
			gCustomListViewItem.MouseDoubleClick += this.OnItemDoubleClick;
			CheckBoxCustomListViewSubItem checkBoxCustomListViewSubItem = new CheckBoxCustomListViewSubItem();
			checkBoxCustomListViewSubItem.CheckBox.Checked = !downloaded;
			checkBoxCustomListViewSubItem.CheckBox.CheckedChanged += this.OnItemCheckedChanged;
			gCustomListViewItem.SubItems.Add(checkBoxCustomListViewSubItem);
			gListSubItem_ = new GCustomListViewSubItem(video.string_0);
			gListSubItem_.ForeColor = color;
			gCustomListViewItem.SubItems.Add(gListSubItem_);
			if (downloaded)
			{
				ButtonCustomListViewSubItem buttonCustomListViewSubItem = new ButtonCustomListViewSubItem();
				buttonCustomListViewSubItem.GlyphSkin = "imgDownloaded";
				buttonCustomListViewSubItem.Visible = true;
				buttonCustomListViewSubItem.btButton.Enabled = false;
				buttonCustomListViewSubItem.btButton.AutoSize = true;
				gCustomListViewItem.SubItems.Add(buttonCustomListViewSubItem);
			}
			gCustomListViewItem.Tag = video;
			this.lvTracks.Items.Add(gCustomListViewItem);
			gCustomListViewItem.EnsureVisible();
			this.UpdateSelectionSummary();
		}

		/// <summary>
		/// DownloadServerTracks handles both the FromTunesGo and FromAlbum sources.
		/// TunesGoForm.Instance.method_22() runs after any source's download step, including when
		/// that step returned early.
		/// </summary>
		private void btnDownload_Click(object sender, System.EventArgs e)
		{
			switch (this.downPlFormType)
			{
			case DownloadPlaylistFrom.FromSpotify:
				this.DownloadSpotifyTracks();
				break;
			case DownloadPlaylistFrom.FromYoutube:
				this.DownloadYoutubeTracks();
				break;
			case DownloadPlaylistFrom.FromTunesGo:
			case DownloadPlaylistFrom.FromAlbum:
				this.DownloadServerTracks();
				break;
			}
			TunesGoForm.Instance.method_22();
		}

		/// <summary>
		/// Collects the ticked rows' tags and asks RegistrationManager.TryConsumeQuota for that
		/// many items. It stops if the request is refused. It keeps only as many as the returned
		/// allowance, in list order: 10 ticked with an allowance of 3 keeps the first 3 rows. Those
		/// are then reversed and queued with the MP3 choice, and the form closes when shown modally
		/// because DialogResult is set.
		/// </summary>
		private void DownloadSpotifyTracks()
		{
			List<SpotifyTrack> list = new List<SpotifyTrack>();
			foreach (GCustomListViewItem gCustomListViewItem in this.lvTracks.Items)
			{
				if ((gCustomListViewItem.SubItems[0] as CheckBoxCustomListViewSubItem).Checked)
				{
					list.Add(gCustomListViewItem.Tag as SpotifyTrack);
				}
			}
			// Nothing ticked means no quota request and no dialog result, so the form stays open.
			if (list.Count <= 0)
			{
				return;
			}
			int num = 0;
			if (!RegistrationManager.TryConsumeQuota("DownMp3FromYoutube", list.Count, out num, this, TrialType.spotifyplistDown, false))
			{
				return;
			}
			if (list.Count > num)
			{
				list = list.GetRange(0, num);
			}
			base.Enabled = false;
			// The queue receives the kept rows in reverse of their list order.
			list.Reverse();
			DownLoadTaskPage downLoadTaskPage = DownLoadTaskPage.GetInstance();
			if (downLoadTaskPage != null)
			{
				downLoadTaskPage.AddTrackDownloads(list, this.radAudio.Checked);
			}
			base.Enabled = true;
			this.LogDownloadStart(list.Count);
			base.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		/// <summary>
		/// Same quota, trim and reverse steps as the Spotify path. The playlist name is also passed
		/// to the queue.
		/// </summary>
		private void DownloadYoutubeTracks()
		{
			List<YoutubeVideoInfo> list = new List<YoutubeVideoInfo>();
			foreach (GCustomListViewItem gCustomListViewItem in this.lvTracks.Items)
			{
				if ((gCustomListViewItem.SubItems[0] as CheckBoxCustomListViewSubItem).Checked)
				{
					list.Add(gCustomListViewItem.Tag as YoutubeVideoInfo);
				}
			}
			if (list.Count <= 0)
			{
				return;
			}
			int num = 0;
			if (!RegistrationManager.TryConsumeQuota("DownMp3FromYoutube", list.Count, out num, this, TrialType.spotifyplistDown, false))
			{
				return;
			}
			if (list.Count > num)
			{
				list = list.GetRange(0, num);
			}
			base.Enabled = false;
			list.Reverse();
			DownLoadTaskPage downLoadTaskPage = DownLoadTaskPage.GetInstance();
			if (downLoadTaskPage != null)
			{
				downLoadTaskPage.AddSearchResultDownloads(list, this.radAudio.Checked, this.playlistName, false);
			}
			base.Enabled = true;
			this.LogDownloadStart(list.Count);
			base.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		/// <summary>
		/// "Video" when the MP4 radio is ticked, otherwise "Audio", including when neither radio is
		/// ticked.
		/// </summary>
		private string GetDownType
		{
			get
			{
				string result = "Audio";
				if (this.radVideo.Checked)
				{
					result = "Video";
				}
				return result;
			}
		}

		/// <summary>
		/// Writes one usage record with the type, the count actually queued after the quota trim,
		/// and the playlist name. The "Donwload_Count" key is sent exactly as spelled.
		/// </summary>
		private void LogDownloadStart(int count)
		{
			string string_ = "Discover_Download_Start";
			DataCollectLogger.WriteLog(string_, new KeyValuePair<string, string>[]
			{
				DataCollectLogger.MakePair("Download_Type", this.GetDownType),
				DataCollectLogger.MakePair("Donwload_Count", count.ToString()),
				DataCollectLogger.MakePair("Download_PlaylistName", this.playlistName)
			});
		}

		/// <summary>
		/// Applies the header state to every row. The per-row handler is detached during each
		/// change so RefreshSelectionState runs once at the end rather than once per row.
		/// </summary>
		private void chkSelect_CheckedChanged(object sender, System.EventArgs e)
		{
			foreach (GCustomListViewItem gCustomListViewItem in this.lvTracks.Items)
			{
				CheckBoxCustomListViewSubItem checkBoxCustomListViewSubItem = gCustomListViewItem.SubItems[0] as CheckBoxCustomListViewSubItem;
				if (checkBoxCustomListViewSubItem != null)
				{
					checkBoxCustomListViewSubItem.CheckBox.CheckedChanged -= this.OnItemCheckedChanged;
					checkBoxCustomListViewSubItem.Checked = this.chkSelect.Checked;
					checkBoxCustomListViewSubItem.CheckBox.CheckedChanged += this.OnItemCheckedChanged;
				}
			}
			this.RefreshSelectionState();
		}

		private void lvTracks_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			this.RefreshSelectionState();
		}

		private void OnSelectionChanged(object sender, System.EventArgs e)
		{
			this.RefreshSelectionState();
		}

		private void OnItemCheckedChanged(object sender, System.EventArgs e)
		{
			this.RefreshSelectionState();
		}

		/// <summary>
		/// UpdateControlStates runs first so an empty list still gets chkSelect and Download
		/// disabled before the early return. With ticked rows neither none nor all, the header
		/// becomes Indeterminate and the button keeps the enabled state UpdateControlStates gave
		/// it.
		/// </summary>
		private void RefreshSelectionState()
		{
			int num = 0;
			this.UpdateControlStates();
			if (this.lvTracks.Items.Count == 0)
			{
				return;
			}
			foreach (GCustomListViewItem gCustomListViewItem in this.lvTracks.Items)
			{
				if ((gCustomListViewItem.SubItems[0] as CheckBoxCustomListViewSubItem).Checked)
				{
					num++;
				}
			}
			this.lbTrackCount.Text = string.Format(ML.GetText("INF_SelectTracls", "{0}/{1} tracks"), num, this.lvTracks.Items.Count);
			if (num == this.lvTracks.Items.Count)
			{
				this.chkSelect.CheckedChanged -= this.chkSelect_CheckedChanged;
				this.chkSelect.Checked = true;
				this.btnDownload.Enabled = true;
				this.chkSelect.CheckedChanged += this.chkSelect_CheckedChanged;
				return;
			}
			if (num == 0)
			{
				this.chkSelect.CheckedChanged -= this.chkSelect_CheckedChanged;
				this.chkSelect.Checked = false;
				this.btnDownload.Enabled = false;
				this.chkSelect.CheckedChanged += this.chkSelect_CheckedChanged;
				return;
			}
			this.chkSelect.CheckedChanged -= this.chkSelect_CheckedChanged;
			this.chkSelect.CheckState = CheckState.Indeterminate;
			this.chkSelect.CheckedChanged += this.chkSelect_CheckedChanged;
		}

		private void UpdateControlStates()
		{
			this.chkSelect.Enabled = (this.lvTracks.Items.Count > 0);
			this.btnDownload.Enabled = (this.CountCheckedItems() > 0);
		}

		/// <summary>
		/// Double-clicking a row flips its tick through the checkbox sub-item in position 0.
		/// </summary>
		private void OnItemDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			GCustomListViewItem gCustomListViewItem = sender as GCustomListViewItem;
			if (gCustomListViewItem != null)
			{
				CheckBoxCustomListViewSubItem checkBoxCustomListViewSubItem = gCustomListViewItem.SubItems[0] as CheckBoxCustomListViewSubItem;
				checkBoxCustomListViewSubItem.Checked = !checkBoxCustomListViewSubItem.Checked;
			}
		}

		/// <summary>
		/// Runs every 1000 ms while the YouTube helper works. The check reads timerOut before
		/// adding 1000, so with the helper still running, the 62nd tick sees 61000 &gt; 60000 and
		/// hides the panel.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			if (!this.IsFeedFetcherRunning() || this.timerOut > 60000)
			{
				this.timer1.Enabled = false;
				this.EndLoadingUi();
			}
			this.timerOut += 1000;
		}

		/// <summary>
		/// Running means any process named YTFeedsFetch, not only the one this form started.
		/// </summary>
		private bool IsFeedFetcherRunning()
		{
			Process[] processesByName = Process.GetProcessesByName("YTFeedsFetch");
			return processesByName != null && processesByName.Length > 0;
		}

		/// <summary>
		/// Calls f() on the loading task when one exists, whether or not it has finished.
		/// </summary>
		private void DownloadPlaylistForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (this.LoadCurrTunesGolibrarytask != null)
			{
				this.LoadCurrTunesGolibrarytask.f();
			}
		}

		/// <summary>
		/// Both radio buttons call this, so switching between MP3 and MP4 rewrites the progress
		/// text with the matching wording. Unlike SearchStatusUpdater, it does not change the
		/// label's visibility.
		/// </summary>
		private void radAudio_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.radVideo.Checked)
			{
				this.lblSpotifySearchInfo.Text = string.Format(ML.GetText("INF_SearchSpotifyVideoPlaylistInfo", "Searching <font color=#23d751>{0}/{1}</font> videos to download. <font color=#23d751>{2}</font> success, <font color=#23d751>{3}</font> failed."), new object[]
				{
					this.searchIndex,
					this.totalTracks,
					this.successSeachCount,
					this.failedSearchCount
				});
				return;
			}
			this.lblSpotifySearchInfo.Text = string.Format(ML.GetText("INF_SearchSpotifyMusicPlaylistInfo", "Searching <font color=#23d751>{0}/{1}</font> music to download. <font color=#23d751>{2}</font> success, <font color=#23d751>{3}</font> failed."), new object[]
			{
				this.searchIndex,
				this.totalTracks,
				this.successSeachCount,
				this.failedSearchCount
			});
		}

		/// <summary>
		/// The caption becomes the playlist name when one was found; otherwise the localized
		/// "Playlist" text stays.
		/// </summary>
		private void OnLoadCompleted()
		{
			this.chkSelect.Enabled = true;
			this.btnDownload.Enabled = (this.lvTracks.Items.Count > 0);
			if (!string.IsNullOrEmpty(this.playlistName))
			{
				this.Text = this.playlistName;
			}
		}

		/// <summary>
		/// Download stays disabled while the overlay covers the list; HideLoadingPanel re-enables
		/// it through RefreshSelectionState.
		/// </summary>
		private void ShowLoadingPanel()
		{
			this.btnDownload.Enabled = false;
			this.pnlBk.Visible = true;
		}

		private void HideLoadingPanel()
		{
			this.pnlBk.Visible = false;
			this.RefreshSelectionState();
		}

		/// <summary>
		/// State shared by one YouTube load: the current library playlist's children (null when
		/// none) and the form the rows are added to.
		/// </summary>
		private sealed class YoutubeLoadContext
		{
			public List<ItunesTrack> ExistingItems;

			public DownloadPlaylistForm Form;
		}

		private sealed class YoutubeMatchedRowInvoker
		{
			public YoutubeLoadContext Context;

			public YoutubeVideoInfo Video;

			/// <summary>
			/// The downloaded flag is true when any existing item's GetTitle() equals the video
			/// title exactly, with case-sensitive string equality.
			/// </summary>
			public void AddMatchedRow()
			{
				this.Context.Form.AddYoutubeRow(this.Video, this.Context.ExistingItems.Find(new Predicate<ItunesTrack>(this.TitleMatches)) != null);
			}

			public bool TitleMatches(ItunesTrack track)
			{
				return track.GetTitle() == this.Video.string_0;
			}
		}

		private sealed class YoutubeRowInvoker
		{
			public YoutubeLoadContext Context;

			public YoutubeVideoInfo Video;

			public void AddRow()
			{
				this.Context.Form.AddYoutubeRow(this.Video, false);
			}
		}

		/// <summary>
		/// Builds the progress text from the form's counters in video or music wording, depending
		/// on the MP4 radio. ShowStatus decides whether the label is visible; every call shown
		/// passes true.
		/// </summary>
		private sealed class SearchStatusUpdater
		{
			public DownloadPlaylistForm Form;

			public bool ShowStatus;

			public void UpdateStatusText()
			{
				string text = string.Empty;
				if (this.Form.radVideo.Checked)
				{
					text = string.Format(ML.GetText("INF_SearchSpotifyVideoPlaylistInfo", "Searching <font color=#23d751>{0}/{1}</font> videos to download. <font color=#23d751>{2}</font> success, <font color=#23d751>{3}</font> failed."), new object[]
					{
						this.Form.searchIndex,
						this.Form.totalTracks,
						this.Form.successSeachCount,
						this.Form.failedSearchCount
					});
				}
				else
				{
					text = string.Format(ML.GetText("INF_SearchSpotifyMusicPlaylistInfo", "Searching <font color=#23d751>{0}/{1}</font> music to download. <font color=#23d751>{2}</font> success, <font color=#23d751>{3}</font> failed."), new object[]
					{
						this.Form.searchIndex,
						this.Form.totalTracks,
						this.Form.successSeachCount,
						this.Form.failedSearchCount
					});
				}
				this.Form.lblSpotifySearchInfo.Text = text;
				this.Form.lblSpotifySearchInfo.Visible = this.ShowStatus;
			}
		}

		private sealed class SpotifyLoadContext
		{
			public List<ItunesTrack> ExistingItems;

			public DownloadPlaylistForm Form;
		}

		private sealed class SpotifyMatchedRowInvoker
		{
			public SpotifyLoadContext Context;

			public SpotifyTrack Track;

			/// <summary>
			/// The downloaded flag is true when any library item's title exactly equals string_0.
			/// </summary>
			public void AddMatchedRow()
			{
				this.Context.Form.AddSpotifyRow(this.Track, this.Context.ExistingItems.Find(new Predicate<ItunesTrack>(this.TitleMatches)) != null);
			}

			public bool TitleMatches(ItunesTrack track)
			{
				return track.GetTitle() == this.Track.string_0;
			}
		}

		private sealed class SpotifyRowInvoker
		{
			public SpotifyLoadContext Context;

			public SpotifyTrack Track;

			public void AddRow()
			{
				this.Context.Form.AddSpotifyRow(this.Track, false);
			}
		}

		private sealed class ServerLoadContext
		{
			public List<ItunesTrack> ExistingItems;

			public DownloadPlaylistForm Form;
		}

		private sealed class ServerMatchedRowInvoker
		{
			public ServerLoadContext Context;

			public Music Song;

			/// <summary>
			/// The downloaded flag is true when any library item's title exactly equals the song
			/// title.
			/// </summary>
			public void AddMatchedRow()
			{
				this.Context.Form.AddMusicRow(this.Song, this.Context.ExistingItems.Find(new Predicate<ItunesTrack>(this.TitleMatches)) != null);
			}

			public bool TitleMatches(ItunesTrack track)
			{
				return track.GetTitle() == this.Song.title;
			}
		}

		private sealed class ServerRowInvoker
		{
			public ServerLoadContext Context;

			public Music Song;

			public void AddRow()
			{
				this.Context.Form.AddMusicRow(this.Song, false);
			}
		}

		/// <summary>
		/// Mirrors the native block the helper passes by pointer. The field order and types must
		/// stay as they are, or DataLength and DataPointer would be read from the wrong offsets.
		/// </summary>
		private struct CopyDataStruct
		{
			public IntPtr DataTag;

			public int DataLength;

			public IntPtr DataPointer;
		}
	}
}
