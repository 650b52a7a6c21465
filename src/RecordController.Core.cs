using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// The set-up of the recorder: the sound-card recorder, its timers and handlers, and the save queue
/// through which each finished piece is tagged, given a cover and imported into the library.
/// </summary>
public partial class RecordController
{
	private readonly Queue<string> pendingSaves = new Queue<string>();

	private bool isSaving;

	private RecordController()
	{
		string tempFolder = Path.Combine(AppPaths.b(), "temp");
		this.lookupFilePath = Path.Combine(tempFolder, "RecordLookup.mp3");
		this.recorder = new RenderLock(Path.Combine(tempFolder, "Recording"));
		// The song is looked up on a copy of the piece so far (the recorder's live file).
		this.recordedFilePath = this.recorder.LiveFile;
		this.recorder.a(new EventHandler<RecorderStateEventArgs>(this.OnRecorderStateChanged));
		this.recorder.a(new EventHandler<RecorderStateEventArgs>(this.OnRecorderStopped));
		this.recorder.LevelChanged += this.OnVolumeChanged;
		this.recorder.ImageCleared += this.OnImageCleared;
		this.recorder.ItemCompleted += this.OnItemEvent;
		this.spotifyTimer = new System.Windows.Forms.Timer { Interval = 1000 };
		this.spotifyTimer.Tick += this.SpotifyTimer_Tick;
		this.coverLookupTimer = new System.Windows.Forms.Timer { Interval = 1000 };
		this.coverLookupTimer.Tick += this.CoverLookupTimer_Tick;
	}

	/// <summary>Prepares the recorder when the record page is first shown: sound card and input settings.</summary>
	public void method_12()
	{
		this.ReportSoundCardState();
		this.inputEnabled = AppStartup.AppSettings.j().d();
		this.inputDeviceIndex = AppStartup.AppSettings.j().a();
		this.ApplyInputSettings();
	}

	/// <summary>Starts listening; false when the output drive is full.</summary>
	public bool StartRecording()
	{
		string outputFolder = AppStartup.AppSettings.j().f();
		if (!this.HasEnoughFreeSpace(outputFolder))
		{
			return false;
		}
		this.lookupAttempts = 0;
		this.lookupTrackInfo = null;
		// The song being recorded is looked up while it records, so the page shows its title and cover.
		this.coverLookupTimer.Enabled = true;
		this.recorder.Start();
		this.StartClipboardWatch();
		this.recordingActiveChanged?.Invoke(null, new RecordController.RecordingStateEventArgs(true));
		return true;
	}

	private void OnRecorderStopped(object sender, RecorderStateEventArgs args)
	{
		if (args.a() == RecorderState.eMM_Stop)
		{
			this.coverLookupTimer.Enabled = false;
			this.recordingActiveChanged?.Invoke(null, new RecordController.RecordingStateEventArgs(false));
			// The page goes back to its idle view, ready for the next recording.
			this.recordingStarted?.Invoke(null, EventArgs.Empty);
		}
	}

	/// <summary>A finished piece (on the UI thread): checked against the trial and charged one use, then saved in turn.</summary>
	private void SavePiece(string filePath)
	{
		this.trackAvailable?.Invoke(this, new RecordController.TrackSavedEventArgs(filePath));
		if (!this.CheckTrialAllowed(false))
		{
			AppUtil.DeleteFileWithRetry(filePath);
			this.FinishRecording(false);
			return;
		}
		RegistrationManager.ConsumeCount(RecordController.TrialFeatureKey, 1);
		this.pendingSaves.Enqueue(filePath);
		this.SaveNext();
	}

	private void SaveNext()
	{
		lock (this.pendingSaves)
		{
			if (this.isSaving || this.pendingSaves.Count == 0)
			{
				return;
			}
			this.isSaving = true;
			this.saveFileName = this.pendingSaves.Dequeue();
		}
		this.saveTrackInfo = null;
		BackgroundTask task = new BackgroundTask(new JobCallback(this.LookupAndSave), null);
		task.co(new TaskCompletedHandler(this.OnSaveCompleted));
		task.co(delegate
		{
			lock (this.pendingSaves)
			{
				this.isSaving = false;
			}
			this.SaveNext();
		});
		task.w();
	}

	private bool LookupAndSave(BackgroundTask task, object state)
	{
		if (File.Exists(this.saveFileName))
		{
			CoverArtDownloader downloader = new CoverArtDownloader(this.saveFileName, AppUtil.ArtworkCacheDirectory(), true, 1, true);
			downloader.c(60000);
			this.saveTrackInfo = downloader.GetTrackInfo();
			if (this.saveTrackInfo.coverFiles.Count > 0)
			{
				using (System.Drawing.Image image = System.Drawing.Image.FromFile(this.saveTrackInfo.coverFiles[0]))
				{
					System.Drawing.Bitmap cover = new System.Drawing.Bitmap(image, new System.Drawing.Size(266, 266));
					this.thumbnailReady?.Invoke(null, new RecordController.ThumbnailEventArgs(cover));
					this.trackProcessed?.Invoke(this, new RecordController.TrackSavedEventArgs(this.saveFileName, cover, this.saveTrackInfo.GetTitle()));
				}
			}
		}
		return this.SaveTagsAndImport(task, state);
	}

	private sealed partial class InvokeContext
	{
		public void method_0()
		{
			this.Owner.SavePiece(this.Args.FilePath);
		}
	}
}
