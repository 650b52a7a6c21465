/*
 * A single-instance recorder page that shows a waveform thumbnail, start and waiting tips, and a
 * panel with the current track's name, artwork and a time readout. The private constructor
 * subscribes to the RecordController singleton's events, and every handler marshals onto the UI
 * thread with SafeInvoke before touching controls. ToggleRecording checks preconditions and local
 * playback, then starts or stops recording. While recording, a timer blinks the "00:00" label
 * until a Level above zero arrives, which swaps the tips for the recording-info panel and stops
 * the timer.
 */
using NewTunesGo;
using NewTunesGo.MediaPlay;
using NewTunesGo.NewNavigate;
using NewTunesGo.Navigate;
using NewTunesGo.Properties;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using WUL.Ctrls;
using WUL.Forms;
using WUL.Localization;
using ZALRELIN.UI.MediaPlay;
using Syromex.Multimedia;

namespace NewTunesGo.Recorder
{
	[ToolboxItem(true)]
	public partial class RecordMainPage : GUserControl
	{
		/// <summary>
		/// Private so the page is only built through GetInstance; it stores itself in the static
		/// field so that later GetInstance calls return this object. ShowTips(true) hides the
		/// blinking label, and the wave panel is centred for the initial size.
		/// </summary>
		private RecordMainPage()
		{
			this.InitializeComponent();
			this.recordController = RecordController.GetInstance();
			this.recordController.AddImageCleared(new EventHandler<RecordController.ThumbnailEventArgs>(this.OnWaveImageChanged));
			this.recordController.AddSaveCompleted(new EventHandler(this.method_5));
			this.recordController.AddVolumeChanged(new EventHandler<RecordController.VolumeEventArgs>(this.OnVolumeChanged));
			this.recordController.AddRecorderStateChanged(new EventHandler<RecorderStateEventArgs>(this.OnRecorderStateChanged));
			this.recordController.AddThumbnailReady(new EventHandler<RecordController.ThumbnailEventArgs>(this.OnArtWorkChanged));
			this.recordController.AddTrackProcessed(new EventHandler<RecordController.TrackSavedEventArgs>(this.OnTrackProcessed));
			this.recordController.AddTrackAvailable(new EventHandler<RecordController.TrackSavedEventArgs>(this.OnTrackAvailable));
			this.recordController.AddRecordingStarted(new EventHandler(this.OnRecordingStarted));
			this.recordController.AddRecordingActiveChanged(new EventHandler<RecordController.RecordingStateEventArgs>(this.OnRecordingActiveChanged));
			RecordMainPage.instance = this;
			this.ShowTips(true);
			this.CenterWavePanel();
		}

		/// <summary>
		/// Lock-free add and remove: it reads the current delegate, builds the combined one, and
		/// retries if another thread swapped the field between the read and the CompareExchange.
		/// </summary>
		public event EventHandler OnRecordFinishAnimateHander
		{
			add
			{
				EventHandler eventHandler;
				EventHandler eventHandler2 = this.recordingCompletedDelegate;
				do
				{
					eventHandler = eventHandler2;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler, value);
					eventHandler2 = Interlocked.CompareExchange<EventHandler>(ref this.recordingCompletedDelegate, value2, eventHandler);
				}
				while (eventHandler2 != eventHandler);
			}
			remove
			{
				EventHandler eventHandler;
				EventHandler eventHandler2 = this.recordingCompletedDelegate;
				do
				{
					eventHandler = eventHandler2;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler, value);
					eventHandler2 = Interlocked.CompareExchange<EventHandler>(ref this.recordingCompletedDelegate, value2, eventHandler);
				}
				while (eventHandler2 != eventHandler);
			}
		}

		/// <summary>
		/// Same retry pattern as the accessor above; OnRecorderStateChanged raises this event on
		/// the UI thread.
		/// </summary>
		public event EventHandler OnRecordingStateChanged
		{
			add
			{
				EventHandler eventHandler;
				EventHandler eventHandler2 = this.recordingStateChanged;
				do
				{
					eventHandler = eventHandler2;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler, value);
					eventHandler2 = Interlocked.CompareExchange<EventHandler>(ref this.recordingStateChanged, value2, eventHandler);
				}
				while (eventHandler2 != eventHandler);
			}
			remove
			{
				EventHandler eventHandler;
				EventHandler eventHandler2 = this.recordingStateChanged;
				do
				{
					eventHandler = eventHandler2;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler, value);
					eventHandler2 = Interlocked.CompareExchange<EventHandler>(ref this.recordingStateChanged, value2, eventHandler);
				}
				while (eventHandler2 != eventHandler);
			}
		}

		/// <summary>
		/// The true branch only changes the text and hides the blinking label; it leaves panel
		/// visibility to the caller. The false branch also hides the recording info and brings the
		/// tips panel to the front.
		/// </summary>
		private void ShowTips(bool tips = true)
		{
			if (tips)
			{
				this.labTips.Text = ML.GetText("INF_RecordTips", "Tap REC to start recording from any music station or music software.");
				this.labZero.Visible = false;
			}
			else
			{
				this.labTips.Text = ML.GetText("INF_WaitRecordTips", "There is no sound, you can play a song to record.");
				this.pnlRecordingInfo.Visible = false;
				this.pnlTips.Visible = true;
				this.pnlTips.BringToFront();
			}
		}

		/// <summary>
		/// The designer sets the interval to 1000, so the first blink comes after one second and
		/// every later one after 500 ms.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e)
		{
			if (this.showWaitRecordStatus)
			{
				base.SafeInvoke(new MethodInvoker(this.ToggleWaitTips));
			}
			this.timer1.Interval = 500;
		}

		private void OnRecordingActiveChanged(object sender, RecordController.RecordingStateEventArgs e)
		{
			if (e.Active)
			{
				this.UpdateRecordingState();
			}
			// The animation is hidden for both active and inactive changes.
			base.SafeInvoke(new MethodInvoker(RecordMainPage.HideRecordAnimation));
		}

		private void OnArtWorkChanged(object sender, RecordController.ThumbnailEventArgs e)
		{
			base.SafeInvoke(delegate
			{
				this.imgArtWork.Image = e.Thumbnail;
			});
		}

		private void OnRecorderStateChanged(object sender, RecorderStateEventArgs eventArgs)
		{
			base.SafeInvoke(delegate
			{
				if (this.recordingStateChanged != null)
				{
					this.recordingStateChanged(sender, eventArgs);
				}
			});
		}

		private void OnVolumeChanged(object sender, RecordController.VolumeEventArgs e)
		{
			base.SafeInvoke(delegate
			{
				// The readout is built from Level taken as whole seconds, so a Level of 75.4
				// becomes 75 and displays "01:15".
				this.labDuration.Text = this.FormatDuration((int)e.Level);
				// Any positive Level ends the waiting state for good in this pass: blinking stops
				// and the info panel replaces the tips.
				if (e.Level > 0.0)
				{
					this.showWaitRecordStatus = false;
					this.pnlRecordingInfo.Visible = true;
					this.pnlRecordingInfo.BringToFront();
					this.pnlTips.Visible = false;
					this.timer1.Enabled = false;
				}
			});
		}

		/// <summary>
		/// Lazily creates the page on first use; the constructor also fills the static field.
		/// </summary>
		public static RecordMainPage GetInstance()
		{
			if (RecordMainPage.instance == null)
			{
				RecordMainPage.instance = new RecordMainPage();
			}
			return RecordMainPage.instance;
		}

		protected override void OnLoad(EventArgs eventArgs_0)
		{
			base.OnLoad(eventArgs_0);
		}

		public void EnsureInitialized()
		{
			// Only the first call reaches InitializeRecorder.
			if (!this.hasInit)
			{
				this.InitializeRecorder();
			}
		}

		private void InitializeRecorder()
		{
			// The flag is set before calling the controller, so a repeated EnsureInitialized skips
			// this even if that call throws.
			this.hasInit = true;
			this.recordController.method_12();
		}

		private void OnWaveImageChanged(object sender, RecordController.ThumbnailEventArgs e)
		{
			base.SafeInvoke(new MethodInvoker(this.RefreshWave));
		}

		private void imgWave_Paint(object sender, SkinPaintEventArgs e)
		{
			// Draws the controller's thumbnail stretched over the whole image area. It does so
			// only when the controller, its recorder and the thumbnail all exist, and it holds the
			// recorder's lock so drawing runs apart from other code that locks that object.
			if (this.recordController != null && this.recordController.Recorder != null && this.recordController.Thumbnail != null)
			{
				Rectangle clientRectangle;
				lock (this.recordController.Recorder)
				{
					clientRectangle = this.imgWave.ClientRectangle;
					e.Graphics.DrawImage(this.recordController.Thumbnail, clientRectangle, new Rectangle(0, 0, this.recordController.Thumbnail.Width, this.recordController.Thumbnail.Height), GraphicsUnit.Pixel);
				}
			}
		}

		/// <summary>
		/// Only the minutes and seconds parts of the span are used, so 3661 seconds gives "01:01"
		/// and the hour is dropped.
		/// </summary>
		public string FormatDuration(int int_0)
		{
			TimeSpan timeSpan = new TimeSpan(0, 0, int_0);
			return string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
		}

		private void CenterWavePanel()
		{
			// Integer centring: a 1000x700 page and an 896x605 panel give the location (52, 47).
			this.pnlWave.Location = new Point((base.Width - this.pnlWave.Width) / 2, (base.Height - this.pnlWave.Height) / 2);
		}

		private void OnRecordingStarted(object sender, EventArgs e)
		{
			base.SafeInvoke(new MethodInvoker(this.ResetRecordingView));
		}

		private void OnTrackAvailable(object sender, RecordController.TrackSavedEventArgs e)
		{
			base.SafeInvoke(delegate
			{
				// The file name without its extension becomes the song label, and the artwork is
				// reset to the default skin until OnTrackProcessed supplies one.
				this.labsongName.Text = Path.GetFileNameWithoutExtension(e.SourcePath);
				this.imgArtWork.Image = null;
				this.imgArtWork.SkinName = "imgDefaultArtWork_V80";
				TunesGoForm.Instance.SetRecordingAnimation("imgRecordAnimating_v80", true);
			});
			// Runs outside the delegate, but UpdateRecordingState marshals to the UI thread
			// itself.
			this.UpdateRecordingState();
		}

		private void OnTrackProcessed(object sender, RecordController.TrackSavedEventArgs e)
		{
			base.SafeInvoke(delegate
			{
				this.imgArtWork.Image = e.Artwork;
				// An empty or null Artist keeps the file-name label set by OnTrackAvailable.
				this.labsongName.Text = (string.IsNullOrEmpty(e.Artist) ? this.labsongName.Text : e.Artist);
			});
		}

		public void ToggleRecording()
		{
			// The && short-circuits, so the stop-playback prompt only appears when method_19
			// returns true. The controller's IsRecording then chooses between starting and
			// stopping.
			if (this.method_19() && this.ConfirmStopLocalPlayback())
			{
				if (!this.recordController.IsRecording)
				{
					this.method_17();
					return;
				}
				this.StopRecording();
				return;
			}
		}

		public void StopRecording()
		{
			// Turning off the timer first stops the blinking before the recording is finished and
			// the button skin reset.
			this.timer1.Enabled = false;
			this.recordController.FinishRecording(true);
			this.recordController.StopClipboardWatch();
			DataCollectLogger.LogEmptyEvent("Recorder_Cancel");
			RecordControllerPage.smethod_0().BtnRecordSkinName = "BtnRecord_V802";
		}

		private void ShowRecordFinishAnimation()
		{
			// The animation is skipped while the app is busy or when the top navigation is not on
			// Align2.
			if (AppUtil.IsBusy)
			{
				return;
			}
			if (TopNavigateControl.Instance.CurContrlPage != Alignment.Align2)
			{
				return;
			}
			// At scale 1 with a 1000-pixel-wide form, the start point is (920, 75) and the end
			// point's X is (1000 - 58) / 2 = 471.
			PointF pointF = new PointF((float)(TunesGoForm.Instance.Width - DpiScaler.Scale(80)), (float)DpiScaler.Scale(75));
			PointF pointF2 = new PointF(30f, 30f);
			PointF pointF3 = new PointF((float)((TunesGoForm.Instance.Width - DpiScaler.Scale(58)) / 2), (float)(TunesGoForm.Instance.Height - DpiScaler.Scale(70)));
			// Shown modally at the main form's size and disposed when it closes.
			using (AnimateForm animateForm = new AnimateForm(pointF, pointF2, pointF3))
			{
				animateForm.Size = AppStartup.MainForm.Size;
				animateForm.ShowDialog();
			}
		}

		private void UpdateRecordingState()
		{
			base.SafeInvoke(new MethodInvoker(this.ApplyRecordingState));
		}

		private bool ConfirmStopLocalPlayback()
		{
			// Each player is checked in turn: a playing one prompts and is stopped on Yes, and a
			// paused one is stopped without asking. The value returned is the answer to the last
			// prompt shown, or true if none was shown.
			bool flag = true;
			if (AudioPlayControl.GetInstance().State == PlayerState.Playing)
			{
				flag = MessageBoxHelper.Show(this, ML.GetText("INF_StopLocalPlaying", "The music is playing in TunesGo. Are you sure you want to stop it and start the recorder?"), ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes;
				if (flag)
				{
					AudioPlayControl.GetInstance().Stop();
				}
			}
			else if (AudioPlayControl.GetInstance().State == PlayerState.Paused)
			{
				AudioPlayControl.GetInstance().Stop();
			}
			AVPlayForm avplayForm = AVPlayForm.smethod_2();
			if (avplayForm.State == PlayerState.Playing)
			{
				flag = MessageBoxHelper.Show(this, ML.GetText("INF_StopLocalPlaying", "The music is playing in TunesGo. Are you sure you want to stop it and start the recorder?"), ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes;
				if (flag)
				{
					avplayForm.Stop();
				}
			}
			else if (avplayForm.State == PlayerState.Paused)
			{
				avplayForm.Stop();
			}
			return flag;
		}

		private void RecordMainPage_SizeChanged(object sender, EventArgs e)
		{
			this.CenterWavePanel();
		}

		private void pnlBotton_SizeChanged(object sender, EventArgs e)
		{
			this.CenterWavePanel();
		}

		private void RecordMainPage_VisibleChanged(object sender, EventArgs e)
		{
			// Passes the page's current visibility to the controller on every visibility change.
			this.recordController.SetRecorderPaused(base.Visible);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			// Called for both disposing and finalizer paths, after the components are released.
			if (this.recordController != null)
			{
				this.recordController.ReportRecordingComplete();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The wave panel's SizeChanged reuses the bottom panel's handler, and
		/// both recentre the wave panel.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.pnlWave = new GPanel();
			this.imgWave = new GImage();
			this.pnlBotton = new GPanel();
			this.pnlTips = new GPanel();
			this.labTips = new GLabel();
			this.labZero = new GLabel();
			this.pnlRecordingInfo = new GPanel();
			this.labsongName = new GLabel();
			this.imgArtWork = new GImage();
			this.labDuration = new GLabel();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.pnlWave.SuspendLayout();
			((ISupportInitialize)this.imgWave).BeginInit();
			this.pnlBotton.SuspendLayout();
			this.pnlTips.SuspendLayout();
			this.pnlRecordingInfo.SuspendLayout();
			((ISupportInitialize)this.imgArtWork).BeginInit();
			base.SuspendLayout();
			this.pnlWave.BackColor = Color.Transparent;
			this.pnlWave.GControls.Add(this.imgWave);
			this.pnlWave.GControls.Add(this.pnlBotton);
			this.pnlWave.Location = new Point(0, 0);
			this.pnlWave.Margin = new Padding(0);
			this.pnlWave.Name = "pnlWave";
			this.pnlWave.Size = new Size(896, 605);
			this.pnlWave.SizeChanged += new EventHandler(this.pnlBotton_SizeChanged);
			this.imgWave.Animated = false;
			this.imgWave.ForeColor = Color.White;
			this.imgWave.Image = Resources.tunesgo_Record0;
			this.imgWave.Location = new Point(232, 43);
			this.imgWave.Name = "imgWave";
			this.imgWave.Size = new Size(460, 312);
			this.imgWave.SkinName = "imgWaveBackGround1";
			this.imgWave.Paint += new SkinPaintEventHandler(this.imgWave_Paint);
			this.pnlBotton.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.pnlBotton.BackColor = Color.Transparent;
			this.pnlBotton.GControls.Add(this.pnlTips);
			this.pnlBotton.GControls.Add(this.pnlRecordingInfo);
			this.pnlBotton.Location = new Point(0, 362);
			this.pnlBotton.Margin = new Padding(0);
			this.pnlBotton.Name = "pnlBotton";
			this.pnlBotton.Size = new Size(896, 226);
			this.pnlBotton.SizeChanged += new EventHandler(this.pnlBotton_SizeChanged);
			this.pnlTips.BackColor = Color.Transparent;
			this.pnlTips.GControls.Add(this.labTips);
			this.pnlTips.GControls.Add(this.labZero);
			this.pnlTips.Location = new Point(176, 20);
			this.pnlTips.Name = "pnlTips";
			this.pnlTips.Size = new Size(545, 164);
			this.pnlTips.TabIndex = 3;
			this.labTips.AutoHeight = true;
			this.labTips.Font = new Font("Tahoma", 14f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
			this.labTips.ForeColor = Color.Gainsboro;
			this.labTips.Location = new Point(3, 40);
			this.labTips.Name = "labTips";
			this.labTips.Size = new Size(539, 17);
			this.labTips.Text = "Tap REC to start recording from any music station or music software.";
			this.labTips.TextAlign = ContentAlignment.MiddleCenter;
			this.labZero.AutoHeight = true;
			this.labZero.Font = new Font("Segoe UI", 20f, FontStyle.Bold, GraphicsUnit.Pixel, 0);
			this.labZero.ForeColor = Color.Red;
			this.labZero.Location = new Point(167, 69);
			this.labZero.Name = "labZero";
			this.labZero.Size = new Size(211, 28);
			this.labZero.TabIndex = 3;
			this.labZero.Text = "00:00";
			this.labZero.TextAlign = ContentAlignment.MiddleCenter;
			this.pnlRecordingInfo.BackColor = Color.Transparent;
			this.pnlRecordingInfo.GControls.Add(this.labsongName);
			this.pnlRecordingInfo.GControls.Add(this.imgArtWork);
			this.pnlRecordingInfo.GControls.Add(this.labDuration);
			this.pnlRecordingInfo.Location = new Point(302, 20);
			this.pnlRecordingInfo.Name = "pnlRecordingInfo";
			this.pnlRecordingInfo.Size = new Size(293, 164);
			this.pnlRecordingInfo.Visible = false;
			this.labsongName.AutoHeight = true;
			this.labsongName.Font = new Font("Tahoma", 12f, FontStyle.Bold, GraphicsUnit.Pixel, 0);
			this.labsongName.ForeColor = Color.Gainsboro;
			this.labsongName.Location = new Point(-126, 7);
			this.labsongName.Name = "labsongName";
			this.labsongName.Size = new Size(545, 14);
			this.labsongName.TabIndex = 1;
			this.labsongName.Text = "Song Name";
			this.labsongName.TextAlign = ContentAlignment.MiddleCenter;
			this.imgArtWork.Location = new Point(91, 28);
			this.imgArtWork.Name = "imgArtWork";
			this.imgArtWork.Size = new Size(110, 110);
			this.imgArtWork.SkinName = "imgDefaultArtWork_V80";
			this.labDuration.AutoHeight = true;
			this.labDuration.Font = new Font("Tahoma", 13f, FontStyle.Bold, GraphicsUnit.Pixel, 0);
			this.labDuration.ForeColor = Color.Gainsboro;
			this.labDuration.Location = new Point(41, 145);
			this.labDuration.Name = "labDuration";
			this.labDuration.Size = new Size(211, 16);
			this.labDuration.TabIndex = 2;
			this.labDuration.Text = "00:00";
			this.labDuration.TextAlign = ContentAlignment.MiddleCenter;
			this.timer1.Interval = 1000;
			this.timer1.Tick += new EventHandler(this.timer1_Tick);
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.FromArgb(30, 30, 30);
			this.Font = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			base.GControls.Add(this.pnlWave);
			base.Name = "RecordMainPage";
			base.Size = new Size(896, 605);
			base.SizeChanged += new EventHandler(this.RecordMainPage_SizeChanged);
			base.VisibleChanged += new EventHandler(this.RecordMainPage_VisibleChanged);
			this.pnlWave.ResumeLayout(false);
			((ISupportInitialize)this.imgWave).EndInit();
			this.pnlBotton.ResumeLayout(false);
			this.pnlBotton.PerformLayout();
			this.pnlTips.ResumeLayout(false);
			this.pnlRecordingInfo.ResumeLayout(false);
			((ISupportInitialize)this.imgArtWork).EndInit();
			base.ResumeLayout(false);
		}

		private void ToggleWaitTips()
		{
			this.ShowTips(false);
			// Each call flips the label, so consecutive ticks make "00:00" blink.
			this.labZero.Visible = !this.labZero.Visible;
		}

		private static void HideRecordAnimation()
		{
			TunesGoForm.Instance.SetRecordingAnimation("imgRecordAnimating_v80(1)", false);
		}

		private void OnRecordFinished()
		{
			// The library view is notified only if it exists, then the main form is updated and
			// the finish animation may run.
			if (MusicLibraryNavigateControl.Instance != null)
			{
				MusicLibraryNavigateControl.Instance.OnRecordingSaved();
			}
			TunesGoForm.Instance.method_49(true);
			this.ShowRecordFinishAnimation();
		}

		private void RefreshWave()
		{
			this.imgWave.Refresh();
		}

		private void ResetRecordingView()
		{
			// Resets the view for a new recording: the clipboard watch stops, the record button
			// skin is reset and the tips come back in front of the info panel.
			this.recordController.StopClipboardWatch();
			RecordControllerPage.smethod_0().BtnRecordSkinName = "BtnRecord_V802";
			this.pnlRecordingInfo.Visible = false;
			this.pnlTips.Visible = true;
			this.pnlTips.BringToFront();
		}

		private void ApplyRecordingState()
		{
			// While recording, the page enters waiting mode and starts blinking; OnVolumeChanged
			// ends this. Otherwise the start tips are restored.
			if (this.recordController.IsRecording)
			{
				this.showWaitRecordStatus = true;
				this.timer1.Enabled = true;
				return;
			}
			this.pnlRecordingInfo.Visible = false;
			this.pnlTips.Visible = true;
			this.ShowTips(true);
			this.pnlTips.BringToFront();
		}

		private static RecordMainPage instance;

		private RecordController recordController;

		/// <summary>
		/// Set once by InitializeRecorder and never cleared.
		/// </summary>
		private bool hasInit;

		/// <summary>
		/// True from the time recording is applied until the first positive Level; timer ticks
		/// blink only while it is set.
		/// </summary>
		private bool showWaitRecordStatus;

		private EventHandler recordingCompletedDelegate;

		private EventHandler recordingStateChanged;

		private IContainer components;

		private GImage imgWave;

		private GPanel pnlWave;

		private GPanel pnlBotton;

		private GPanel pnlTips;

		private GLabel labTips;

		private GPanel pnlRecordingInfo;

		private GLabel labsongName;

		private GImage imgArtWork;

		private GLabel labDuration;

		private System.Windows.Forms.Timer timer1;

		private GLabel labZero;
	}
}
