/*
 * A one-line Windows Forms strip that lets the user pick an audio bitrate or video resolution for
 * a YouTube link and queue the chosen stream for download. A caller sets YoutubeUrl and calls
 * StartAnalysis, which disables the inputs, shows the animation panel and starts an
 * AnalyseYoutubeTask. When that task completes, its callback is marshalled to the UI thread, the
 * inputs come back, the stream list is stored in VideoInfos, and FillResolutions builds the combo
 * box from the radio-button choice. The Download button passes the selected stream to
 * DownLoadTaskPage, and the close button raises Closed.
 */
using NewTunesGo.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.OnlineMusic
{
	[ToolboxItem(true)]
	public partial class DownloadResolutionControl : GUserControl
	{
		/// <summary>
		/// Pairs one stream with the text shown for it; ToString returns that text so the combo box
		/// displays it.
		/// </summary>
		private class ResolutionOption
		{
			private string displayText;

			private VideoStreamInfo videoInfo;

			[System.Runtime.CompilerServices.SpecialName]
			public string DisplayText()
			{
				return this.displayText;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public VideoStreamInfo VideoInfo()
			{
				return this.videoInfo;
			}

			public ResolutionOption(VideoStreamInfo info, string text)
			{
				this.displayText = text;
				this.videoInfo = info;
			}

			public override string ToString()
			{
				return this.displayText;
			}
		}

		private IContainer components;

		private GButton btnDownload;

		private GPanel pnlBk;

		private GImage imgAnimate;

		private GLabel lbSaveas;

		private GRadioButton radMp3;

		private GRadioButton radMp4;

		private GComboBox cbResolution;

		private GLabel lbBitrate;

		private GButton btnClose;

		private EventHandler loadDataCompletedHandler;

		private EventHandler closedHandler;

		private string _youtubeUrl;

		/// <summary>
		/// Holds the streams from the last analysis; FillResolutions reorders this same list in
		/// place when it sorts.
		/// </summary>
		private List<VideoStreamInfo> _videoInfos;

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.btnDownload = new GButton();
			this.pnlBk = new GPanel();
			this.imgAnimate = new GImage();
			this.lbSaveas = new GLabel();
			this.radMp3 = new GRadioButton();
			this.radMp4 = new GRadioButton();
			this.cbResolution = new GComboBox();
			this.lbBitrate = new GLabel();
			this.btnClose = new GButton();
			this.pnlBk.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.imgAnimate).BeginInit();
			base.SuspendLayout();
			this.btnDownload.Font = new System.Drawing.Font("Segoe UI", 14f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.btnDownload.Location = new System.Drawing.Point(365, 5);
			this.btnDownload.Name = "btnDownload";
			this.btnDownload.Size = new System.Drawing.Size(99, 28);
			this.btnDownload.TabIndex = 6;
			this.btnDownload.Text = "Download";
			this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
			this.pnlBk.GControls.Add(this.imgAnimate);
			this.pnlBk.Location = new System.Drawing.Point(2, 1);
			this.pnlBk.Name = "pnlBk";
			this.pnlBk.Size = new System.Drawing.Size(37, 37);
			this.pnlBk.TabIndex = 11;
			this.imgAnimate.Location = new System.Drawing.Point(3, 3);
			this.imgAnimate.Name = "imgAnimate";
			this.imgAnimate.Size = new System.Drawing.Size(30, 30);
			this.imgAnimate.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.imgAnimate.SkinName = "imgDeleteAnimate";
			this.lbSaveas.AutoSize = true;
			this.lbSaveas.Location = new System.Drawing.Point(114, 109);
			this.lbSaveas.Name = "lbSaveas";
			this.lbSaveas.Size = new System.Drawing.Size(45, 13);
			this.lbSaveas.Text = "Save as";
			this.radMp3.AutoSize = true;
			this.radMp3.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
			this.radMp3.Location = new System.Drawing.Point(44, 10);
			this.radMp3.Name = "radMp3";
			this.radMp3.Size = new System.Drawing.Size(46, 17);
			this.radMp3.TabStop = true;
			this.radMp3.Text = "MP3";
			this.radMp3.CheckedChanged += new System.EventHandler(this.radMp3_CheckedChanged);
			this.radMp3.Click += new System.EventHandler(this.lbBitrate_Click);
			this.radMp4.AutoSize = true;
			this.radMp4.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
			this.radMp4.Location = new System.Drawing.Point(106, 10);
			this.radMp4.Name = "radMp4";
			this.radMp4.Size = new System.Drawing.Size(52, 17);
			this.radMp4.TabIndex = 12;
			this.radMp4.TabStop = true;
			this.radMp4.Text = "Video";
			this.radMp4.CheckedChanged += new System.EventHandler(this.radMp4_CheckedChanged);
			this.cbResolution.Location = new System.Drawing.Point(254, 6);
			this.cbResolution.MinimumSize = new System.Drawing.Size(0, 25);
			this.cbResolution.Name = "cbResolution";
			this.cbResolution.Padding = new System.Windows.Forms.Padding(5, 5, 0, 0);
			this.cbResolution.Size = new System.Drawing.Size(92, 26);
			this.cbResolution.TabStop = false;
			this.lbBitrate.AutoSize = true;
			this.lbBitrate.Font = new System.Drawing.Font("Tahoma", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.lbBitrate.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
			this.lbBitrate.Location = new System.Drawing.Point(193, 12);
			this.lbBitrate.Name = "lbBitrate";
			this.lbBitrate.Size = new System.Drawing.Size(58, 16);
			this.lbBitrate.TabIndex = 13;
			this.lbBitrate.Text = "Bit-Rate:";
			this.lbBitrate.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.lbBitrate.Click += new System.EventHandler(this.lbBitrate_Click);
			this.btnClose.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnClose.BackgroundSkin = "DownloadTaskClose_v80";
			this.btnClose.Location = new System.Drawing.Point(485, -6);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(35, 35);
			this.btnClose.TabIndex = 14;
			this.btnClose.UseSysBackground = false;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			base.GControls.Add(this.btnDownload);
			base.GControls.Add(this.lbSaveas);
			base.GControls.Add(this.radMp3);
			base.GControls.Add(this.radMp4);
			base.GControls.Add(this.cbResolution);
			base.GControls.Add(this.lbBitrate);
			base.GControls.Add(this.pnlBk);
			base.GControls.Add(this.btnClose);
			base.Name = "DownloadResolutionControl";
			base.Size = new System.Drawing.Size(515, 39);
			this.pnlBk.ResumeLayout(false);
			this.pnlBk.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.imgAnimate).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// The add and remove accessors retry a CompareExchange until no other thread changed the
		/// delegate in between, so concurrent subscribers are not lost.
		/// </summary>
		public event EventHandler OnLoadDataCompeleted
		{
			add
			{
				EventHandler eventHandler = this.loadDataCompletedHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)System.Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.loadDataCompletedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.loadDataCompletedHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)System.Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.loadDataCompletedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		public event EventHandler Closed
		{
			add
			{
				EventHandler eventHandler = this.closedHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)System.Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.closedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.closedHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)System.Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.closedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		public List<VideoStreamInfo> VideoInfos
		{
			get
			{
				return this._videoInfos;
			}
			set
			{
				this._videoInfos = value;
			}
		}

		public string YoutubeUrl
		{
			get
			{
				return this._youtubeUrl;
			}
			set
			{
				this._youtubeUrl = value;
			}
		}

		/// <summary>
		/// The label reads BitRate when MP3 is checked and Quality otherwise, so it must be re-run
		/// whenever the radio choice changes.
		/// </summary>
		private void ApplyLocalization()
		{
			this.lbSaveas.Text = ML.GetText("INF_SaveAs", "Save as");
			this.radMp3.Text = ML.GetText("INF_Audio", "Audio");
			this.radMp4.Text = ML.GetText("INF_Video", "Video");
			this.lbBitrate.Text = (this.radMp3.Checked ? ML.GetText("INF_BitRate", "BitRate") : ML.GetText("INF_Quality", "Quality"));
			this.btnDownload.Text = ML.GetText("INF_PlayerDownload", "Download");
		}

		/// <summary>
		/// Clears the combo box first, so a null VideoInfos leaves it empty rather than showing
		/// stale options.
		/// </summary>
		private void FillResolutions()
		{
			this.cbResolution.Text = "";
			this.cbResolution.Items.Clear();
			if (this._videoInfos == null)
			{
				return;
			}
			// Video mode keeps only streams whose Delivery is not Density2, whose extension is
			// .mp4 or .3gp, and whose resolution is nonzero.
			if (!this.radMp3.Checked)
			{
				this.SortVideoInfos(this._videoInfos, true);
				foreach (VideoStreamInfo current in this._videoInfos)
				{
					if (current.GetDelivery() != Density.Density2)
					{
						if (!(current.VideoExtension() != ".mp4") || !(current.VideoExtension() != ".3gp"))
						{
							if (current.GetResolution() != 0)
							{
								this.AddResolutionOption(current, true);
							}
						}
					}
				}
			}
			else
			{
				// Audio mode keeps streams with a positive bitrate and drops .webm ones.
				this.SortVideoInfos(this._videoInfos, false);
				foreach (VideoStreamInfo current2 in this._videoInfos)
				{
					if (current2.GetAudioBitrate() > 0 && !(current2.VideoExtension() == ".webm"))
					{
						this.AddResolutionOption(current2, false);
					}
				}
			}
			// Index 0 holds the highest value, because options are inserted at the front of an
			// ascending list.
			if (this.cbResolution.Items.Count > 0)
			{
				this.cbResolution.SelectedIndex = 0;
				return;
			}
			this.cbResolution.SelectedIndex = -1;
		}

		private void radMp3_CheckedChanged(object sender, System.EventArgs e)
		{
			this.FillResolutions();
		}

		/// <summary>
		/// Builds text such as 720P or 128Kbps and inserts it at the top. Sorted input [360, 720,
		/// 1080] therefore ends up as [1080P, 720P, 360P].
		/// </summary>
		private void AddResolutionOption(VideoStreamInfo videoInfo, bool isVideo)
		{
			DownloadResolutionControl.ResolutionOption option = null;
			if (isVideo)
			{
				option = new DownloadResolutionControl.ResolutionOption(videoInfo, videoInfo.GetResolution().ToString() + "P");
			}
			else
			{
				option = new DownloadResolutionControl.ResolutionOption(videoInfo, videoInfo.GetAudioBitrate() + "Kbps");
			}
			// Duplicates are matched by display text, so of two 720P streams only the first one
			// met in sorted order is kept.
			if (!this.ContainsResolution(option.DisplayText()))
			{
				this.cbResolution.Items.Insert(0, option);
			}
		}

		/// <summary>
		/// Ordinal-culture CompareTo on the display text, returning true on the first exact match;
		/// every item is assumed to be a ResolutionOption.
		/// </summary>
		private bool ContainsResolution(string text)
		{
			foreach (object item in this.cbResolution.Items)
			{
				DownloadResolutionControl.ResolutionOption option = (DownloadResolutionControl.ResolutionOption)item;
				if (option.DisplayText().CompareTo(text) == 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Ascending bubble sort that swaps only on a strict greater-than, so equal values keep
		/// their original relative order.
		/// </summary>
		private void SortVideoInfos(List<VideoStreamInfo> infos, bool byResolution)
		{
			for (int i = 0; i < infos.Count - 1; i++)
			{
				for (int j = 0; j < infos.Count - 1 - i; j++)
				{
					int num = 0;
					int num2 = 0;
					if (byResolution)
					{
						num = infos[j].GetResolution();
						num2 = infos[j + 1].GetResolution();
					}
					else
					{
						num = infos[j].GetAudioBitrate();
						num2 = infos[j + 1].GetAudioBitrate();
					}
					if (num > num2)
					{
						VideoStreamInfo value = infos[j];
						infos[j] = infos[j + 1];
						infos[j + 1] = value;
					}
				}
			}
		}

		/// <summary>
		/// Disables every input before any check, so an early return leaves the strip inert until a
		/// later analysis completes.
		/// </summary>
		public void StartAnalysis()
		{
			this.cbResolution.Text = "";
			this.cbResolution.Items.Clear();
			this.btnDownload.Enabled = false;
			this.radMp4.Enabled = false;
			this.radMp3.Enabled = false;
			this.cbResolution.Enabled = false;
			// The analysis also stops when DurationParser.smethod_0 accepts the URL, or when the
			// URL does not contain youtube.com in any letter case.
			if (DurationParser.smethod_0(this.YoutubeUrl))
			{
				return;
			}
			if (!this.YoutubeUrl.ToUpper().Contains("YOUTUBE.COM"))
			{
				return;
			}
			this.pnlBk.Visible = true;
			// A previous task still running is removed from the task list and asked to stop before
			// it is replaced.
			if (this._analyseYoutubeTask != null)
			{
				this._analyseYoutubeTask.Remove();
				this._analyseYoutubeTask.RequestStop();
			}
			this._analyseYoutubeTask = new AnalyseYoutubeTask(this.YoutubeUrl, false);
			TaskManager.Instance.GetTasks().AddItem(this._analyseYoutubeTask);
			// The handler is attached before Start so a fast completion is not missed.
			this._analyseYoutubeTask.Completed += new CompletedEventHandler(this.OnAnalyseCompleted);
			this._analyseYoutubeTask.Start();
		}

		/// <summary>
		/// The task may complete on another thread, so handling is posted to the UI thread.
		/// </summary>
		private void OnAnalyseCompleted(object sender, TaskStateWithDataEventArgs e)
		{
			this.SafeBeginInvoke(new CompletedEventHandler(this.HandleAnalyseCompleted), new object[]
			{
				sender,
				e
			});
		}

		private void HandleAnalyseCompleted(object sender, TaskStateWithDataEventArgs e)
		{
			// Ignores completions from tasks that StartAnalysis has since replaced.
			if (this._analyseYoutubeTask != null && object.ReferenceEquals(sender, this._analyseYoutubeTask))
			{
				this.pnlBk.Visible = false;
				this.btnDownload.Enabled = true;
				this.radMp4.Enabled = true;
				this.radMp3.Enabled = true;
				this.cbResolution.Enabled = true;
				AnalyseYoutubeTask analyseYoutubeTask = this._analyseYoutubeTask;
				this.VideoInfos = analyseYoutubeTask.VideoPlayUrl;
				this.FillResolutions();
				if (this.loadDataCompletedHandler != null)
				{
					this.loadDataCompletedHandler(this, new System.EventArgs());
				}
				// Clearing the field makes any repeated completion from this task a no-op.
				this._analyseYoutubeTask = null;
			}
		}

		/// <summary>
		/// With nothing selected, the combo box gets focus and a prompt instead of a download.
		/// </summary>
		private void btnDownload_Click(object sender, System.EventArgs e)
		{
			if (this.cbResolution.SelectedItem == null)
			{
				this.cbResolution.Focus();
				this.cbResolution.Text = "choose  item";
				return;
			}
			VideoStreamInfo videoInfo = (this.cbResolution.SelectedItem as DownloadResolutionControl.ResolutionOption).VideoInfo();
			// MP3 mode takes the stream's audio extension, video mode its video extension; the
			// same MP3 flag is passed on to the download.
			string extension = this.radMp3.Checked ? videoInfo.AudioExtension() : videoInfo.VideoExtension();
			DownLoadTaskPage downLoadTaskPage = DownLoadTaskPage.GetInstance();
			if (downLoadTaskPage != null)
			{
				// Nothing is queued when no DownLoadTaskPage instance exists, but the event is
				// still logged.
				downLoadTaskPage.AddTimedDownload(videoInfo.GetUrl(), videoInfo.GetSignature(), videoInfo.GetTitle(), extension, this.radMp3.Checked, videoInfo.GetAudioBitrate(), default(System.TimeSpan), videoInfo.GetResolution(), videoInfo.GetIsEncrypted(), videoInfo.GetDescription());
			}
			DataCollectLogger.LogEmptyEvent("YouTube_Download");
		}

		/// <summary>
		/// Forwards the click's EventArgs to Closed subscribers.
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			if (this.closedHandler != null)
			{
				this.closedHandler(this, e);
			}
		}

		private void lbBitrate_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Only the label texts are refreshed here; the combo box list is rebuilt by the MP3
		/// button's CheckedChanged.
		/// </summary>
		private void radMp4_CheckedChanged(object sender, System.EventArgs e)
		{
			this.ApplyLocalization();
		}
	}
}
