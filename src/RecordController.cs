/*
 * Runs one shared recording session (from GetInstance) around a single recorder object, caches its
 * state and volume in fields, and passes them on through its own events. While a recording runs,
 * one timer starts a cover-art lookup on a copy of the recorded file once the level is loud
 * enough. A second timer ends the recording when the external player's track title changes. A save
 * runs SaveTagsAndImport: it writes tags to the saved file, moves the file to the output folder,
 * and adds it to the media library with playlist, album and artist entries. OnSaveCompleted then
 * clears the per-save fields and restarts the wait before the next lookup. Every step of that save
 * chain reads saveFileName and saveTrackInfo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN;
using ZALRELIN.Device;
using ZALRELIN.UI.Common;
using ZALRELIN.Common;
public partial class RecordController
{
	/// <summary>
	/// Carries the values WriteTags reads back from the tagged file to ImportToLibrary, which
	/// copies them into the new library track.
	/// </summary>
	internal class RecordInfo
	{
		public string Title { get; set; }

		public long Size2 { get; set; }

		/// <summary>
		/// Length in seconds, taken from TotalSeconds of the writer's duration. ImportToLibrary
		/// scales it by 1000, so 215.4 becomes 215400.
		/// </summary>
		public double Duration2 { get; set; }

		public int SampleRate2 { get; set; }

		public int BitRate2 { get; set; }

		/// <summary>
		/// Year as read back from the writer after tagging. ImportToLibrary narrows it to short and
		/// may replace it with the parsed metadata year.
		/// </summary>
		public uint Year { get; set; }

		public int Channels2 { get; set; }
	}

	public class RecordingStateEventArgs : EventArgs
	{
		public RecordingStateEventArgs(bool active)
		{
			this.Active = active;
		}

		public bool Active { get; private set; }
	}

	public class FileNameEventArgs : EventArgs
	{
		public FileNameEventArgs(string fileName)
		{
			this.FileName = fileName;
		}

		public string FileName { get; private set; }
	}

	public class VolumeEventArgs : EventArgs
	{
		public VolumeEventArgs(double level)
		{
			this.Level = level;
		}

		public double Level { get; private set; }
	}

	/// <summary>
	/// The thumbnail may be null: OnImageCleared raises the event with a null bitmap to signal that
	/// the image was cleared.
	/// </summary>
	public class ThumbnailEventArgs : EventArgs
	{
		public ThumbnailEventArgs(Bitmap thumbnail)
		{
			this.Thumbnail = thumbnail;
		}

		public Bitmap Thumbnail { get; private set; }
	}

	/// <summary>
	/// Comes in three forms: path only, path with artwork and a name string, or path with a library
	/// track. OnCoverLookupCompleted uses the artwork form and passes the looked-up title as
	/// Artist.
	/// </summary>
	public class TrackSavedEventArgs : EventArgs
	{
		public TrackSavedEventArgs(string sourcePath)
		{
			this.SourcePath = sourcePath;
		}

		public TrackSavedEventArgs(string sourcePath, Image artwork, string artist)
			: this(sourcePath)
		{
			this.Artist = artist;
			this.Artwork = artwork;
		}

		public TrackSavedEventArgs(string sourcePath, ItunesTrack track)
			: this(sourcePath)
		{
			this.Track = track;
		}

		public ItunesTrack Track { get; set; }

		public string SourcePath { get; set; }

		public Image Artwork { get; set; }

		public string Artist { get; set; }
	}

	/// <summary>
	/// Same key as the literal passed to GetLimits and TryConsumeQuota in CheckTrialAllowed.
	/// </summary>
	private const string TrialFeatureKey = "DownMp3FromYoutube";

	/// <summary>
	/// The recorder's reported level must exceed this before CoverLookupTimer_Tick starts a lookup.
	/// SpotifyTimer_Tick uses its own lower cut-off of 3.
	/// </summary>
	private const double VolumeThreshold = 20.0;

	/// <summary>
	/// Win32 app-command values sit in the high word of WM_APPCOMMAND's lParam: mute is 8 &lt;&lt;
	/// 16 = 524288, volume down is 9 &lt;&lt; 16 = 589824, and volume up is 10 &lt;&lt; 16 =
	/// 655360.
	/// </summary>
	private const int AppCommandVolumeMute = 524288;

	private const int AppCommandVolumeUp = 655360;

	private const int AppCommandVolumeDown = 589824;

	/// <summary>
	/// WM_APPCOMMAND is 0x319, which is 793. RaiseSystemVolume passes the same numbers as literals.
	/// </summary>
	private const int WmAppCommand = 793;

	/// <summary>
	/// Guards creation of the shared instance in GetInstance.
	/// </summary>
	private static readonly object InstanceLock = new object();

	private static RecordController instance;

	/// <summary>
	/// Scratch copy of the recording used for cover lookup. It is deleted when the lookup
	/// completes, whatever the result.
	/// </summary>
	private string lookupFilePath;

	private RenderLock recorder;

	/// <summary>
	/// Cached input flag. The matching properties push it and the device index to the recorder
	/// together through ApplyInputSettings.
	/// </summary>
	private bool inputEnabled;

	private bool soundCardReady;

	/// <summary>
	/// The recording that CopyRecordingForLookup copies, and the source path that trackProcessed
	/// reports.
	/// </summary>
	private string recordedFilePath;

	/// <summary>
	/// Last level read from the recorder in OnVolumeChanged. Both timers compare against it.
	/// </summary>
	private double volumeLevel;

	/// <summary>
	/// True from StartCoverLookup until ResetCoverLookup. A successful lookup leaves it set, so no
	/// further lookup starts until a save completes or a lookup fails.
	/// </summary>
	private bool isLookingUpCover;

	private int inputDeviceIndex;

	/// <summary>
	/// Number of lookups started. CoverLookupTimer_Tick starts no more once it reaches 30.
	/// </summary>
	private int lookupAttempts;

	/// <summary>
	/// Result of the last successful lookup. Cleared when a lookup fails.
	/// </summary>
	private TrackInfo lookupTrackInfo;

	/// <summary>
	/// Path and metadata of the file being saved. SaveTagsAndImport and its helpers read both, and
	/// OnSaveCompleted clears both.
	/// </summary>
	private string saveFileName;

	private TrackInfo saveTrackInfo;

	/// <summary>
	/// Last device state seen in OnDeviceStateChanged. Only changes from it are acted on.
	/// </summary>
	private bool deviceConnected;

	private System.Windows.Forms.Timer spotifyTimer;

	/// <summary>
	/// Title seen on the previous poll. A different title triggers StopRecording.
	/// </summary>
	private string lastSpotifyTitle;

	/// <summary>
	/// Set by the first ReportRecordingComplete, so the sound-card restore runs once.
	/// </summary>
	private bool soundCardRestored;

	private System.Windows.Forms.Timer coverLookupTimer;

	private CoverArtDownloader coverDownloader;

	/// <summary>
	/// Environment.TickCount at the last lookup reset. A value of 0 means no reset has happened
	/// yet, so the first lookup can start without waiting.
	/// </summary>
	private long lastLookupTick;

	private EventHandler<RecordController.VolumeEventArgs> volumeChanged;

	private EventHandler<RecordController.FileNameEventArgs> fileNameChanged;

	private EventHandler<RecordController.ThumbnailEventArgs> thumbnailReady;

	private EventHandler saveCompleted;

	private EventHandler<RecordController.ThumbnailEventArgs> imageCleared;

	private EventHandler<RecorderStateEventArgs> recorderStateChanged;

	private EventHandler<RecordController.TrackSavedEventArgs> trackAvailable;

	private EventHandler<RecordController.TrackSavedEventArgs> trackProcessed;

	private EventHandler recordingStarted;

	private EventHandler<RecordController.RecordingStateEventArgs> recordingActiveChanged;

	/// <summary>
	/// Starts a lookup only when four things hold: none is running, the level is above 20, fewer
	/// than 30 have been started, and either no reset has happened or more than 10000 ms have
	/// passed since the last one. Example: a lookup that fails at tick 50000 blocks new ones until
	/// TickCount reaches 60001 or later.
	/// </summary>
	private void CoverLookupTimer_Tick(object sender, EventArgs e)
	{
		if (!this.isLookingUpCover && this.volumeLevel > VolumeThreshold && this.lookupAttempts < 30 && (this.lastLookupTick == 0L || Environment.TickCount - this.lastLookupTick > 10000))
		{
			this.lookupAttempts++;
			this.StartCoverLookup();
		}
	}

	/// <summary>
	/// Builds the shared controller lazily under InstanceLock, so first calls from several threads
	/// get the same object.
	/// </summary>
	public static RecordController GetInstance()
	{
		lock (RecordController.InstanceLock)
		{
			if (RecordController.instance == null)
			{
				RecordController.instance = new RecordController();
			}
			return RecordController.instance;
		}
	}

	/// <summary>
	/// Passes the flag straight to the recorder. A recorder must be assigned before this is called.
	/// </summary>
	public void SetRecorderPaused(bool paused)
	{
		this.recorder.c(paused);
	}

	/// <summary>
	/// Polls the external player. The first title seen while it plays only fills the stored title.
	/// A later, different title ends the recording, but only when the level is above 3. A change
	/// seen while quieter is not stored, so the stop fires on the first louder tick. The cover
	/// timer is switched off before the stop and is not switched back on here.
	/// </summary>
	private void SpotifyTimer_Tick(object sender, EventArgs e)
	{
		if (SpotifyHelper.IsSpotifyRunning() && SpotifyHelper.IsSpotifyPlaying())
		{
			string text = SpotifyHelper.GetSpotifyTrackTitle();
			if (string.IsNullOrEmpty(this.lastSpotifyTitle))
			{
				this.lastSpotifyTitle = text;
			}
			if (this.lastSpotifyTitle != text && this.volumeLevel > 3.0)
			{
				this.lastSpotifyTitle = text;
				this.coverLookupTimer.Enabled = false;
				this.StopRecording();
			}
		}
	}

	/// <summary>
	/// Despite the name, enables the timer whose ticks poll the external player; StopClipboardWatch
	/// disables it.
	/// </summary>
	public void StartClipboardWatch()
	{
		this.spotifyTimer.Enabled = true;
	}

	public void StopClipboardWatch()
	{
		this.spotifyTimer.Enabled = false;
	}

	/// <summary>
	/// On entering Play, input capture is turned off while the external player is playing.
	/// Otherwise the input flag and device index come from the app settings. Either way, the state
	/// is then forwarded to subscribers with a null sender.
	/// </summary>
	private void OnRecorderStateChanged(object sender, RecorderStateEventArgs args)
	{
		if (args.a() == RecorderState.eMM_Play)
		{
			if (SpotifyHelper.IsSpotifyRunning() && SpotifyHelper.IsSpotifyPlaying())
			{
				this.IsInputEnabled = false;
			}
			else
			{
				this.IsInputEnabled = AppStartup.AppSettings.j().d();
				this.InputDeviceIndex = AppStartup.AppSettings.j().a();
			}
		}
		EventHandler<RecorderStateEventArgs> handler = this.recorderStateChanged;
		if (handler != null)
		{
			handler(null, args);
		}
	}

	/// <summary>
	/// Ignores null args. Acts only when the reported state differs from the cached one. A
	/// disconnect stops the recording when the external player process is running.
	/// </summary>
	private void OnDeviceStateChanged(object sender, DeviceStateEventArgs args)
	{
		if (args != null && this.deviceConnected != args.a())
		{
			this.deviceConnected = args.a();
			if (!this.deviceConnected && SpotifyHelper.IsSpotifyRunning())
			{
				this.StopRecording();
			}
		}
	}

	/// <summary>
	/// Re-raises the recorder's image-cleared notice as imageCleared with a null thumbnail.
	/// </summary>
	private void OnImageCleared(object sender, EventArgs e)
	{
		EventHandler<RecordController.ThumbnailEventArgs> handler = this.imageCleared;
		if (handler != null)
		{
			handler(null, new RecordController.ThumbnailEventArgs(null));
		}
	}

	/// <summary>
	/// Caches the recorder's level first, so both timers see the newest value, then raises
	/// volumeChanged with it.
	/// </summary>
	public void OnVolumeChanged(object sender, EventArgs e)
	{
		this.volumeLevel = (double)this.recorder.f();
		EventHandler<RecordController.VolumeEventArgs> handler = this.volumeChanged;
		if (handler != null)
		{
			handler(null, new RecordController.VolumeEventArgs(this.volumeLevel));
		}
	}

	/// <summary>
	/// Sets the running flag that CoverLookupTimer_Tick checks, then points the downloader at the
	/// scratch copy. The completion handler is attached before w() is called.
	/// </summary>
	private void StartCoverLookup()
	{
		this.isLookingUpCover = true;
		this.CopyRecordingForLookup();
		this.coverDownloader = new CoverArtDownloader(this.lookupFilePath, AppUtil.ArtworkCacheDirectory(), true, 1, true);
		((TaskControl)this.coverDownloader).co(new TaskCompletedHandler(this.OnCoverLookupCompleted));
		this.coverDownloader.w();
	}

	/// <summary>
	/// Makes sure the temp folder exists, then copies the recording over any earlier copy. A
	/// failure is only logged, and StartCoverLookup still runs the downloader on whatever is at
	/// lookupFilePath.
	/// </summary>
	private void CopyRecordingForLookup()
	{
		try
		{
			string text = System.IO.Path.Combine(AppPaths.b(), "temp");
			if (!System.IO.Directory.Exists(text))
			{
				System.IO.Directory.CreateDirectory(text);
			}
			System.IO.File.Copy(this.recordedFilePath, this.lookupFilePath, true);
		}
		catch (Exception ex)
		{
			Logger.a(ex);
		}
	}

	/// <summary>
	/// Deletes the scratch copy first, on every outcome. On success with at least one cover file,
	/// the first file is loaded, scaled to 266 by 266, and sent both as thumbnailReady and as
	/// trackProcessed with the recording path and the looked-up title. On failure the lookup state
	/// is reset, which starts the 10000 ms wait, and the lookup result is dropped.
	/// </summary>
	private void OnCoverLookupCompleted(object sender, TaskEventArgs3 args)
	{
		AppUtil.DeleteFileWithRetry(this.lookupFilePath);
		if (args.e() == ZALRELIN.Device.SyncResult.Success)
		{
			CoverArtDownloader downloader = sender as CoverArtDownloader;
			this.lookupTrackInfo = downloader.GetTrackInfo();
			if (this.lookupTrackInfo.coverFiles != null && this.lookupTrackInfo.coverFiles.Count > 0)
			{
				// The "as Bitmap" cast yields null for a loaded image that is not a Bitmap, and
				// then no event is raised.
				Image image = Image.FromFile(this.lookupTrackInfo.coverFiles[0]) as Bitmap;
				if (image != null)
				{
					Size size = new Size(266, 266);
					Bitmap bitmap = new Bitmap(image, size);
					EventHandler<RecordController.ThumbnailEventArgs> handler = this.thumbnailReady;
					if (handler != null)
					{
						handler(null, new RecordController.ThumbnailEventArgs(bitmap));
					}
					EventHandler<RecordController.TrackSavedEventArgs> handler2 = this.trackProcessed;
					if (handler2 != null)
					{
						handler2(sender, new RecordController.TrackSavedEventArgs(this.recordedFilePath, bitmap, this.lookupTrackInfo.GetTitle()));
					}
				}
			}
		}
		else
		{
			this.ResetCoverLookup();
			this.lookupTrackInfo = null;
		}
	}

	/// <summary>
	/// Clears the running flag and records the tick from which CoverLookupTimer_Tick measures its
	/// 10000 ms wait.
	/// </summary>
	private void ResetCoverLookup()
	{
		this.isLookingUpCover = false;
		this.lastLookupTick = Environment.TickCount;
	}

	/// <summary>
	/// Once a check succeeds, later calls return at once. While it keeps failing, each call checks
	/// again and logs another Fail.
	/// </summary>
	public void ReportSoundCardState()
	{
		if (this.soundCardReady)
		{
			return;
		}
		this.soundCardReady = SoundCardDetector.c();
		string a = "Recorder_REC";
		KeyValuePair<string, string>[] array = new KeyValuePair<string, string>[1];
		array[0] = DataCollectLogger.MakePair("REC_SoundCardState", this.soundCardReady ? "Success" : "Fail");
		DataCollectLogger.WriteLog(a, array);
	}

	/// <summary>
	/// The flag is set before SoundCardDetector.a() is called, so later calls skip the restore even
	/// if this one throws. A throw logs Fail in place of Success.
	/// </summary>
	public void ReportRecordingComplete()
	{
		try
		{
			if (!this.soundCardRestored)
			{
				this.soundCardRestored = true;
				SoundCardDetector.a();
				string a = "Recorder_Complete";
				KeyValuePair<string, string>[] array = new KeyValuePair<string, string>[1];
				array[0] = DataCollectLogger.MakePair("RECComplete_SoundCardState", "Success");
				DataCollectLogger.WriteLog(a, array);
			}
		}
		catch (Exception ex)
		{
			string a2 = "Recorder_Complete";
			KeyValuePair<string, string>[] array2 = new KeyValuePair<string, string>[1];
			array2[0] = DataCollectLogger.MakePair("RECComplete_SoundCardState", "Fail");
			DataCollectLogger.WriteLog(a2, array2);
			Logger.a(ex);
		}
	}

	/// <summary>
	/// Sends 50 WM_APPCOMMAND volume-up requests, one step each, to this process's main window. The
	/// same handle is passed as wParam, the window the command comes from.
	/// </summary>
	private void RaiseSystemVolume()
	{
		IntPtr handle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
		for (int i = 0; i < 50; i++)
		{
			RecordController.SendMessageW(handle, 793, handle, new IntPtr(655360));
		}
	}

	/// <summary>
	/// Pushes both cached input settings to the recorder together. With no recorder, the values
	/// stay only in the fields.
	/// </summary>
	private void ApplyInputSettings()
	{
		if (this.recorder != null)
		{
			this.recorder.a(this.inputDeviceIndex, this.inputEnabled);
		}
	}

	/// <summary>
	/// Both ending paths first call f() on any cover downloader, then make different recorder
	/// calls: FinishRecording passes its flag to d, while StopRecording calls o.
	/// </summary>
	public void FinishRecording(bool flag = false)
	{
		if (this.coverDownloader != null)
		{
			((TaskControl)this.coverDownloader).f();
		}
		if (this.recorder != null)
		{
			this.recorder.d(flag);
		}
	}

	public void StopRecording()
	{
		if (this.coverDownloader != null)
		{
			((TaskControl)this.coverDownloader).f();
		}
		if (this.recorder != null)
		{
			this.recorder.o();
		}
	}

	/// <summary>
	/// Returns true when the drive holding path has more than 10485760 bytes (10 MiB) free. If the
	/// drive cannot be read, the error is logged and true is returned.
	/// </summary>
	private bool HasEnoughFreeSpace(string path)
	{
		bool result;
		try
		{
			DriveInfo driveInfo = new DriveInfo(System.IO.Path.GetPathRoot(path));
			result = (driveInfo.TotalFreeSpace > 10485760L);
		}
		catch (Exception ex)
		{
			Logger.a(ex);
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Packs sender, args and this controller into an InvokeContext and runs its method_0 through
	/// the main form's SafeInvoke.
	/// </summary>
	private void OnItemEvent(object sender, ItemEventArgs args)
	{
		RecordController.InvokeContext context = new RecordController.InvokeContext();
		context.Sender = sender;
		context.Args = args;
		context.Owner = this;
		NewTunesGo.TunesGoForm.Instance.SafeInvoke(new MethodInvoker(context.method_0));
	}

	/// <summary>
	/// Logs the result name, such as "SaveTask:Success", with " ID3 fix failed" added when metadata
	/// was present but incomplete. The save fields and the lookup timing are reset before
	/// saveCompleted is raised, so handlers see them cleared and the next lookup waits 10000 ms.
	/// </summary>
	private void OnSaveCompleted(object sender, TaskEventArgs3 args)
	{
		string text = "SaveTask:" + Enum.GetName(typeof(ZALRELIN.Device.SyncResult), args.e());
		if (TrackInfo.IsDifferentTrack(this.saveTrackInfo, null) && !this.saveTrackInfo.IsComplete())
		{
			text += " ID3 fix failed";
		}
		string a = "Recorder_Complete";
		KeyValuePair<string, string>[] array = new KeyValuePair<string, string>[1];
		array[0] = DataCollectLogger.MakePair("Recorder_State", text);
		DataCollectLogger.WriteLog(a, array);
		this.saveTrackInfo = null;
		this.ResetCoverLookup();
		this.saveFileName = string.Empty;
		EventHandler handler = this.saveCompleted;
		if (handler != null)
		{
			handler(sender, args);
		}
	}

	/// <summary>
	/// Order matters: tags are written at the original path, then the file is moved, and the
	/// library gets the moved path. An empty saveFileName skips tagging and leaves info null, so
	/// the import adds nothing. Returns true whether or not a track comes back. An exception
	/// reaching this catch is stored on task and makes the result false.
	/// </summary>
	private bool SaveTagsAndImport(BackgroundTask task, object state)
	{
		bool flag = true;
		Logger.b(string.Format("RecordCpmtroller SaveID3InfoAndImportItunes  fileName = {0}", this.saveFileName), ZALRELIN.Common.LogLevel.All);
		string text = this.saveFileName;
		RecordController.RecordInfo info = null;
		if (!string.IsNullOrEmpty(this.saveFileName))
		{
			this.WriteTags(this.saveFileName, out info);
		}
		text = this.MoveToOutputFolder(text);
		Logger.b(string.Format("RecordCpmtroller SaveID3InfoAndImportItunes  temFileName = {0}", text), ZALRELIN.Common.LogLevel.All);
		bool result;
		try
		{
			ItunesTrack track = this.ImportToLibrary(text, info);
			if (track != null)
			{
				Logger.b(string.Format("RecordCpmtroller SaveID3InfoAndImportItunes complete trackid = {0}", track.GetId()), ZALRELIN.Common.LogLevel.All);
			}
			result = flag;
			return result;
		}
		catch (Exception ex)
		{
			task.Exception = ex;
			Logger.a(ex);
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Tags are written only when save metadata is present. The artist falls back to the album
	/// artist, the track number and year are written only when they are unsigned numbers, and the
	/// first cover file goes in as JPEG bytes. A cover failure is logged and tagging goes on. info
	/// is built after tagging, so an exception before that point leaves it null.
	/// </summary>
	private void WriteTags(string filePath, out RecordController.RecordInfo info)
	{
		info = null;
		try
		{
			using (ArtworkWriter writer = ArtworkWriter.a(filePath))
			{
				if (TrackInfo.IsDifferentTrack(this.saveTrackInfo, null))
				{
					if (!string.IsNullOrEmpty(this.saveTrackInfo.GetArtist()))
					{
						writer.d().b(new string[] { this.saveTrackInfo.GetArtist() });
					}
					else if (!string.IsNullOrEmpty(this.saveTrackInfo.GetAlbumArtist()))
					{
						writer.d().b(new string[] { this.saveTrackInfo.GetAlbumArtist() });
					}
					if (!string.IsNullOrEmpty(this.saveTrackInfo.GetTitle()))
					{
						writer.d().b(this.saveTrackInfo.GetTitle());
					}
					if (!string.IsNullOrEmpty(this.saveTrackInfo.GetAlbum()))
					{
						writer.d().e(this.saveTrackInfo.GetAlbum());
					}
					if (!string.IsNullOrEmpty(this.saveTrackInfo.GetTrackNumber()) && DpiScaler.IsUnsignedNumber(this.saveTrackInfo.GetTrackNumber()))
					{
						writer.d().b(uint.Parse(this.saveTrackInfo.GetTrackNumber()));
					}
					if (!string.IsNullOrEmpty(this.saveTrackInfo.GetYear()) && DpiScaler.IsUnsignedNumber(this.saveTrackInfo.GetYear()))
					{
						writer.d().a(uint.Parse(this.saveTrackInfo.GetYear()));
					}
					if (!string.IsNullOrEmpty(this.saveTrackInfo.GetGenre()))
					{
						writer.d().a(new string[] { this.saveTrackInfo.GetGenre() });
					}
					try
					{
						if (this.saveTrackInfo.coverFiles != null && this.saveTrackInfo.coverFiles.Count >= 1 && this.saveTrackInfo.coverFiles[0] != null)
						{
							Image image = Image.FromFile(this.saveTrackInfo.coverFiles[0]);
							ArtworkImage artworkImage = new ArtworkImage(DpiScaler.GetJpegBytes(image));
							ArtworkPicture picture = null;
							if (ArtworkImage.f(artworkImage, null))
							{
								picture = new ArtworkPicture(artworkImage);
							}
							if (picture != null)
							{
								writer.d().a(new ArtworkPicture[] { picture });
							}
						}
					}
					catch (Exception ex)
					{
						Logger.a(ex);
					}
					writer.a();
				}
				info = new RecordController.RecordInfo();
				if (TrackInfo.IsDifferentTrack(this.saveTrackInfo, null) && !string.IsNullOrEmpty(this.saveTrackInfo.GetTitle()))
				{
					info.Title = this.saveTrackInfo.GetTitle();
				}
				else
				{
					// Example: "C:\Rec\take 3.mp3" gives the title "take 3".
					info.Title = Path.GetFileNameWithoutExtension(filePath);
				}
				// Audio properties are read from the same open writer after tagging.
				info.Size2 = writer.ab() - writer.ac();
				info.Duration2 = writer.b().a().TotalSeconds;
				info.SampleRate2 = writer.b().i();
				info.BitRate2 = writer.b().c();
				info.Year = writer.d().l();
				info.Channels2 = (int)writer.b().h();
			}
		}
		catch (Exception ex2)
		{
			Logger.a(ex2);
		}
	}

	/// <summary>
	/// With a title present and no lossy encoding in it, the target is "{title}-{artist}.mp3" in
	/// the configured output folder. On a name clash a counter starting at 1 is added, so
	/// "Song-Band.mp3" becomes "Song-Band1.mp3", then "Song-Band2.mp3". Otherwise the file stays
	/// where it is.
	/// </summary>
	private string MoveToOutputFolder(string filePath)
	{
		string text = filePath;
		try
		{
			if (TrackInfo.IsDifferentTrack(this.saveTrackInfo, null) && !string.IsNullOrEmpty(this.saveTrackInfo.GetTitle()))
			{
				string text2 = NameSanitizer.ReplaceInvalidFileNameChars(this.saveTrackInfo.GetTitle());
				if (!AppUtil.HasLossyEncoding(text2))
				{
					string text4 = NameSanitizer.ReplaceInvalidFileNameChars(this.saveTrackInfo.GetArtist());
					string text3 = string.Format("{0}-{1}.mp3", text2, text4);
					text = System.IO.Path.Combine(AppStartup.AppSettings.j().f(), text3);
					int num = 1;
					while (File.Exists(text))
					{
						text3 = string.Format("{0}-{1}{2}.mp3", text2, text4, num);
						text = System.IO.Path.Combine(AppStartup.AppSettings.j().f(), text3);
						num++;
					}
					// Copy then delete, with no overwrite. If the copy throws, the original stays
					// in place and its path is returned.
					File.Copy(filePath, text, false);
					AppUtil.DeleteFileWithRetry(filePath);
				}
			}
		}
		catch (Exception ex)
		{
			// If the failure came before the target file existed, the original path is returned.
			// If the copy had already landed, the new path is kept even when the delete failed.
			Logger.a(ex);
			if (!File.Exists(text))
			{
				text = filePath;
			}
		}
		return text;
	}

	/// <summary>
	/// Returns null without touching the library when info is missing or no library service is
	/// available. Otherwise builds a track from info and overlays the save metadata. It then adds
	/// the track to the root, the current list and the recorded playlist, and makes sure matching
	/// album and artist entries exist.
	/// </summary>
	private ItunesTrack ImportToLibrary(string filePath, RecordController.RecordInfo info)
	{
		ItunesTrack track = null;
		ItunesTrack result;
		try
		{
			if (info == null || LibraryService.smethod_1() == null)
			{
				result = null;
				return result;
			}
			System.Collections.Generic.List<ItunesTrack> list = LibraryService.smethod_1().ListRoots();
			if (list != null)
			{
				track = new ItunesTrack();
				track.SetTitle(info.Title);
				track.SetDescription(filePath);
				track.SetTrackNumber((int)info.Size2);
				// Converts seconds to milliseconds: 215.4 becomes 215400.
				track.SetPlayCount((int)(info.Duration2 * 1000.0));
				track.SetTempo((short)(info.SampleRate2 * 1000));
				track.SetVolume((short)info.Year);
				track.SetRating(info.Channels2);
				track.SetId(LibraryService.smethod_1().IndexOf(track));
				if (TrackInfo.IsDifferentTrack(this.saveTrackInfo, null))
				{
					if (!string.IsNullOrEmpty(this.saveTrackInfo.GetArtist()))
					{
						track.SetFormat(this.saveTrackInfo.GetArtist());
					}
					else if (!string.IsNullOrEmpty(this.saveTrackInfo.GetAlbumArtist()))
					{
						track.SetFormat(this.saveTrackInfo.GetAlbumArtist());
					}
					if (!string.IsNullOrEmpty(this.saveTrackInfo.GetAlbum()))
					{
						track.SetGenre(this.saveTrackInfo.GetAlbum());
					}
					if (!string.IsNullOrEmpty(this.saveTrackInfo.GetGenre()))
					{
						track.SetAlbum(this.saveTrackInfo.GetGenre());
					}
					// A year that does not parse as a short sets 0, replacing the value taken from
					// info.Year above. A track number that does not parse likewise sets 0.
					if (!string.IsNullOrEmpty(this.saveTrackInfo.GetYear()))
					{
						short value;
						short.TryParse(this.saveTrackInfo.GetYear(), out value);
						track.SetVolume(value);
					}
					if (!string.IsNullOrEmpty(this.saveTrackInfo.GetTrackNumber()))
					{
						int value2;
						int.TryParse(this.saveTrackInfo.GetTrackNumber(), out value2);
						track.SetDiscNumber(value2);
					}
				}
				track.SetModified(DateTime.Now);
			}
			if (LibraryService.smethod_1().ListRoots() != null)
			{
				if (LibraryService.smethod_1().GetRoot() != null)
				{
					LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetRoot(), track.GetId());
				}
				if (LibraryService.smethod_1().GetCurrent() != null)
				{
					LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetCurrent(), track.GetId());
				}
				Playlist2 playlist = null;
				// The recorded playlist is found by name and created on first use, so repeated
				// saves share one playlist.
				playlist = LibraryService.smethod_1().GetByName(MediaConstants.RecordedLabel);
				if (playlist == null)
				{
					playlist = new Playlist2();
					playlist.method_1(MediaConstants.RecordedLabel);
					LibraryService.AddPlaylistToLibrary(playlist);
				}
				LibraryService.AddPlaylistTrack(playlist, track.GetId());
			}
			this.AddAlbumIfMissing(track);
			this.AddArtistIfMissing(track);
			LibraryService.smethod_1().Remove(track);
			LibraryService.smethod_4();
		}
		catch (Exception ex)
		{
			Logger.a(ex);
		}
		return track;
	}

	/// <summary>
	/// Returns when IsSameTrack matches saveTrackInfo against null, before any member is read. An
	/// existing album counts only when both album and album artist match exactly; a null and an
	/// empty string do not match. With only the artist known, the search is skipped and a new entry
	/// is made.
	/// </summary>
	private void AddAlbumIfMissing(ItunesTrack track)
	{
		bool flag = false;
		if (TrackInfo.IsSameTrack(this.saveTrackInfo, null))
		{
			return;
		}
		if (!string.IsNullOrEmpty(this.saveTrackInfo.GetAlbum()) || !string.IsNullOrEmpty(this.saveTrackInfo.GetAlbumArtist()))
		{
			foreach (AlbumSyncItem current in LibraryService.smethod_1().ListGroups())
			{
				if (string.Equals(current.method_6(), this.saveTrackInfo.GetAlbum()) && string.Equals(current.method_8(), this.saveTrackInfo.GetAlbumArtist()))
				{
					flag = true;
					break;
				}
			}
		}
		if (!flag && (!string.IsNullOrEmpty(this.saveTrackInfo.GetAlbum()) || !string.IsNullOrEmpty(this.saveTrackInfo.GetAlbumArtist()) || !string.IsNullOrEmpty(this.saveTrackInfo.GetArtist())))
		{
			AlbumSyncItem album = new AlbumSyncItem();
			album.method_7(this.saveTrackInfo.GetAlbum());
			album.method_11(this.saveTrackInfo.GetAlbumArtist());
			album.method_9(this.saveTrackInfo.GetArtist());
			LibraryService.smethod_1().CountInGroup(album);
		}
	}

	/// <summary>
	/// An existing entry matches on either the artist or the album artist. When a new entry is
	/// needed and the artist is empty, the album artist is copied into saveTrackInfo, which changes
	/// what later readers of that object see.
	/// </summary>
	private void AddArtistIfMissing(ItunesTrack track)
	{
		bool flag = false;
		if (TrackInfo.IsSameTrack(this.saveTrackInfo, null))
		{
			return;
		}
		if (!string.IsNullOrEmpty(this.saveTrackInfo.GetAlbumArtist()) || !string.IsNullOrEmpty(this.saveTrackInfo.GetArtist()))
		{
			foreach (ArtistSyncItem current in LibraryService.smethod_1().ListTypes())
			{
				if (string.Equals(current.method_6(), this.saveTrackInfo.GetArtist()) || string.Equals(current.method_6(), this.saveTrackInfo.GetAlbumArtist()))
				{
					flag = true;
					break;
				}
			}
		}
		if (!flag && (!string.IsNullOrEmpty(this.saveTrackInfo.GetAlbumArtist()) || !string.IsNullOrEmpty(this.saveTrackInfo.GetArtist())))
		{
			if (string.IsNullOrEmpty(this.saveTrackInfo.GetArtist()))
			{
				this.saveTrackInfo.SetArtist(this.saveTrackInfo.GetAlbumArtist());
			}
			ArtistSyncItem artist = new ArtistSyncItem();
			artist.method_7(this.saveTrackInfo.GetArtist());
			LibraryService.smethod_1().CountOfType(artist);
		}
	}

	/// <summary>
	/// Registered installs pass at once, without checking or using any quota.
	/// </summary>
	public bool CheckTrialAllowed(bool allowIfRemaining)
	{
		if (RegistrationManager.smethod_1())
		{
			return true;
		}
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		RegistrationManager.GetLimits("DownMp3FromYoutube", out num2, out num3);
		// If allowIfRemaining is set and some quota is left, the call succeeds without using any.
		// Otherwise one unit is asked for, which may show the trial prompt on the main form; the
		// caller spends it (SavePiece).
		return num3 > 0 && allowIfRemaining || RegistrationManager.TryConsumeQuota("DownMp3FromYoutube", 1, out num, NewTunesGo.TunesGoForm.Instance, ZALRELIN.UI.Main.TrialType.Record, false);
	}

	/// <summary>
	/// The setters push to the recorder only on a real change, so setting the same value again does
	/// nothing.
	/// </summary>
	public bool IsInputEnabled
	{
		get
		{
			return this.inputEnabled;
		}
		set
		{
			if (this.inputEnabled != value)
			{
				this.inputEnabled = value;
				this.ApplyInputSettings();
			}
		}
	}

	public int InputDeviceIndex
	{
		get
		{
			return this.inputDeviceIndex;
		}
		set
		{
			if (this.inputDeviceIndex != value)
			{
				this.inputDeviceIndex = value;
				this.ApplyInputSettings();
			}
		}
	}

	/// <summary>
	/// True while paused or playing. IsCapturing below is true only while playing.
	/// </summary>
	public bool IsRecording
	{
		get
		{
			return this.recorder != null && (this.recorder.h() == RecorderState.eMM_Pause || this.recorder.h() == RecorderState.eMM_Play);
		}
	}

	public bool IsCapturing
	{
		get
		{
			return this.recorder != null && this.recorder.h() == RecorderState.eMM_Play;
		}
	}

	public bool IsSoundCardReady
	{
		get
		{
			return this.soundCardReady;
		}
		set
		{
			this.soundCardReady = value;
		}
	}

	/// <summary>
	/// Reads the recorder through a local copy and locks on that object while fetching the bitmap.
	/// </summary>
	public Bitmap Thumbnail
	{
		get
		{
			RenderLock current = this.recorder;
			if (current == null)
			{
				return null;
			}
			lock (current)
			{
				return current.l();
			}
		}
	}

	public RenderLock Recorder
	{
		get
		{
			return this.recorder;
		}
	}

	/// <summary>
	/// These attach to the recorder directly, so a recorder must be assigned first.
	/// </summary>
	public void SubscribeRecorderState(EventHandler<RecorderStateEventArgs> handler)
	{
		this.recorder.a(handler);
	}

	public void UnsubscribeRecorderState(EventHandler<RecorderStateEventArgs> handler)
	{
		this.recorder.b(handler);
	}

	/// <summary>
	/// Lock-free add: combine the handler with a snapshot, and publish the result only if the field
	/// still holds that snapshot, retrying otherwise. This keeps a concurrent add or remove from
	/// being lost. Every add and remove method below uses the same loop.
	/// </summary>
	public void AddVolumeChanged(EventHandler<RecordController.VolumeEventArgs> handler)
	{
		EventHandler<RecordController.VolumeEventArgs> eventHandler = this.volumeChanged;
		EventHandler<RecordController.VolumeEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<RecordController.VolumeEventArgs> value = (EventHandler<RecordController.VolumeEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler<RecordController.VolumeEventArgs>>(ref this.volumeChanged, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void RemoveVolumeChanged(EventHandler<RecordController.VolumeEventArgs> handler)
	{
		EventHandler<RecordController.VolumeEventArgs> eventHandler = this.volumeChanged;
		EventHandler<RecordController.VolumeEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<RecordController.VolumeEventArgs> value = (EventHandler<RecordController.VolumeEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler<RecordController.VolumeEventArgs>>(ref this.volumeChanged, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void AddFileNameChanged(EventHandler<RecordController.FileNameEventArgs> handler)
	{
		EventHandler<RecordController.FileNameEventArgs> eventHandler = this.fileNameChanged;
		EventHandler<RecordController.FileNameEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<RecordController.FileNameEventArgs> value = (EventHandler<RecordController.FileNameEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler<RecordController.FileNameEventArgs>>(ref this.fileNameChanged, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void RemoveFileNameChanged(EventHandler<RecordController.FileNameEventArgs> handler)
	{
		EventHandler<RecordController.FileNameEventArgs> eventHandler = this.fileNameChanged;
		EventHandler<RecordController.FileNameEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<RecordController.FileNameEventArgs> value = (EventHandler<RecordController.FileNameEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler<RecordController.FileNameEventArgs>>(ref this.fileNameChanged, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// OnCoverLookupCompleted raises thumbnailReady with the 266 by 266 bitmap.
	/// </summary>
	public void AddThumbnailReady(EventHandler<RecordController.ThumbnailEventArgs> handler)
	{
		EventHandler<RecordController.ThumbnailEventArgs> eventHandler = this.thumbnailReady;
		EventHandler<RecordController.ThumbnailEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<RecordController.ThumbnailEventArgs> value = (EventHandler<RecordController.ThumbnailEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler<RecordController.ThumbnailEventArgs>>(ref this.thumbnailReady, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void RemoveThumbnailReady(EventHandler<RecordController.ThumbnailEventArgs> handler)
	{
		EventHandler<RecordController.ThumbnailEventArgs> eventHandler = this.thumbnailReady;
		EventHandler<RecordController.ThumbnailEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<RecordController.ThumbnailEventArgs> value = (EventHandler<RecordController.ThumbnailEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler<RecordController.ThumbnailEventArgs>>(ref this.thumbnailReady, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// OnSaveCompleted raises saveCompleted with the task's own sender and args, after the save
	/// fields are cleared.
	/// </summary>
	public void AddSaveCompleted(EventHandler handler)
	{
		EventHandler eventHandler = this.saveCompleted;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.saveCompleted, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void RemoveSaveCompleted(EventHandler handler)
	{
		EventHandler eventHandler = this.saveCompleted;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.saveCompleted, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// OnImageCleared raises imageCleared with a null Thumbnail.
	/// </summary>
	public void AddImageCleared(EventHandler<RecordController.ThumbnailEventArgs> handler)
	{
		EventHandler<RecordController.ThumbnailEventArgs> eventHandler = this.imageCleared;
		EventHandler<RecordController.ThumbnailEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<RecordController.ThumbnailEventArgs> value = (EventHandler<RecordController.ThumbnailEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler<RecordController.ThumbnailEventArgs>>(ref this.imageCleared, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void RemoveImageCleared(EventHandler<RecordController.ThumbnailEventArgs> handler)
	{
		EventHandler<RecordController.ThumbnailEventArgs> eventHandler = this.imageCleared;
		EventHandler<RecordController.ThumbnailEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<RecordController.ThumbnailEventArgs> value = (EventHandler<RecordController.ThumbnailEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler<RecordController.ThumbnailEventArgs>>(ref this.imageCleared, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// Subscribes to the controller's own event, which OnRecorderStateChanged raises with a null
	/// sender. SubscribeRecorderState instead attaches to the recorder directly.
	/// </summary>
	public void AddRecorderStateChanged(EventHandler<RecorderStateEventArgs> handler)
	{
		EventHandler<RecorderStateEventArgs> eventHandler = this.recorderStateChanged;
		EventHandler<RecorderStateEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<RecorderStateEventArgs> value = (EventHandler<RecorderStateEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler<RecorderStateEventArgs>>(ref this.recorderStateChanged, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void RemoveRecorderStateChanged(EventHandler<RecorderStateEventArgs> handler)
	{
		EventHandler<RecorderStateEventArgs> eventHandler = this.recorderStateChanged;
		EventHandler<RecorderStateEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<RecorderStateEventArgs> value = (EventHandler<RecorderStateEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler<RecorderStateEventArgs>>(ref this.recorderStateChanged, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void AddTrackAvailable(EventHandler<RecordController.TrackSavedEventArgs> handler)
	{
		EventHandler<RecordController.TrackSavedEventArgs> eventHandler = this.trackAvailable;
		EventHandler<RecordController.TrackSavedEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<RecordController.TrackSavedEventArgs> value = (EventHandler<RecordController.TrackSavedEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler<RecordController.TrackSavedEventArgs>>(ref this.trackAvailable, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void RemoveTrackAvailable(EventHandler<RecordController.TrackSavedEventArgs> handler)
	{
		EventHandler<RecordController.TrackSavedEventArgs> eventHandler = this.trackAvailable;
		EventHandler<RecordController.TrackSavedEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<RecordController.TrackSavedEventArgs> value = (EventHandler<RecordController.TrackSavedEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler<RecordController.TrackSavedEventArgs>>(ref this.trackAvailable, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// OnCoverLookupCompleted raises trackProcessed, and its Artist field holds the looked-up
	/// title.
	/// </summary>
	public void AddTrackProcessed(EventHandler<RecordController.TrackSavedEventArgs> handler)
	{
		EventHandler<RecordController.TrackSavedEventArgs> eventHandler = this.trackProcessed;
		EventHandler<RecordController.TrackSavedEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<RecordController.TrackSavedEventArgs> value = (EventHandler<RecordController.TrackSavedEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler<RecordController.TrackSavedEventArgs>>(ref this.trackProcessed, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void RemoveTrackProcessed(EventHandler<RecordController.TrackSavedEventArgs> handler)
	{
		EventHandler<RecordController.TrackSavedEventArgs> eventHandler = this.trackProcessed;
		EventHandler<RecordController.TrackSavedEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<RecordController.TrackSavedEventArgs> value = (EventHandler<RecordController.TrackSavedEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler<RecordController.TrackSavedEventArgs>>(ref this.trackProcessed, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void AddRecordingStarted(EventHandler handler)
	{
		EventHandler eventHandler = this.recordingStarted;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.recordingStarted, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void RemoveRecordingStarted(EventHandler handler)
	{
		EventHandler eventHandler = this.recordingStarted;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.recordingStarted, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void AddRecordingActiveChanged(EventHandler<RecordController.RecordingStateEventArgs> handler)
	{
		EventHandler<RecordController.RecordingStateEventArgs> eventHandler = this.recordingActiveChanged;
		EventHandler<RecordController.RecordingStateEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<RecordController.RecordingStateEventArgs> value = (EventHandler<RecordController.RecordingStateEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler<RecordController.RecordingStateEventArgs>>(ref this.recordingActiveChanged, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void RemoveRecordingActiveChanged(EventHandler<RecordController.RecordingStateEventArgs> handler)
	{
		EventHandler<RecordController.RecordingStateEventArgs> eventHandler = this.recordingActiveChanged;
		EventHandler<RecordController.RecordingStateEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<RecordController.RecordingStateEventArgs> value = (EventHandler<RecordController.RecordingStateEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler<RecordController.RecordingStateEventArgs>>(ref this.recordingActiveChanged, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// Win32 SendMessageW, which returns only after the target window's procedure has handled the
	/// message.
	/// </summary>
	[DllImport("user32.dll", EntryPoint = "SendMessageW")]
	public static extern IntPtr SendMessageW(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

	private sealed partial class InvokeContext
	{
		/// <summary>
		/// Holds the state that OnItemEvent captures for the call it runs on the main form.
		/// </summary>
		public RecordController Owner;

		public object Sender;

		public ItemEventArgs Args;
	}
}
