/*
 * Copies the file-backed tracks of one source playlist to a connected device and shows the
 * progress in a list row. BeginSync stores the caller's shared track-to-item map and callbacks,
 * then starts a background task that chains device load tasks, each completion handler starting
 * the next, until StartSync runs. StartSync picks SyncPlaylist or SyncTracks; both copy a batch
 * starting at curIndex and then commit the device transaction. OnCommitCompleted calls StartSync
 * again, so batches repeat until no tracks remain. Complete then links the copied items into the
 * device playlist, or finishes at once, and raises the completion callback. Cancel sets Export2,
 * which the loops check before each track.
 */
using System;
using NewTunesGo.Models;
using System.Collections.Generic;
using WUL.Ctrls;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using ZALRELIN.Device;
using ZALRELIN.Common;
using ZALRELIN.Conversion;
using ZALRELIN.UI.DataCollectUtil;
using System.Threading;
namespace NewTunesGo.DeviceManagerUI
{
	[ToolboxItem(true)]
	public partial class iTunesResListItem : WUL.Ctrls.GCustomListViewItem
	{
		/// <summary>
		/// Source playlist whose items fill Tracks; its method_0 text is the row label and the
		/// device playlist name.
		/// </summary>
		private Playlist2 playlist;
		private DeviceTrackIndex mediaDpUtil;
		private Device3 destDevice;
		/// <summary>
		/// Serves twice: method_5 picks the device folder and CardType for Android copies, and
		/// Get/SetEndTime act as a running byte budget for copies on the other path.
		/// </summary>
		private SyncTimeRange deviceStorageUtil;
		/// <summary>
		/// Latest load or copy task; Cancel calls n() on it, and the Android copy reads its o() and
		/// m() results.
		/// </summary>
		private BackgroundTask2 currentlyTask;
		/// <summary>
		/// Set by CommitTransaction and cleared in OnCommitCompleted, so it is non-null only while
		/// a commit is pending.
		/// </summary>
		private BackgroundTask2 commitTask;
		private List<ItunesTrack> Tracks;
		/// <summary>
		/// Failed tracks; subtracted from syncedCount in the label, and any nonzero value makes
		/// Export3 show the same image as Export2.
		/// </summary>
		private int faileCount;
		private EventHandler updateProgressHandler;
		private TaskCompletedHandler completeHandler;
		/// <summary>
		/// Counts every ReportProgress call, failures included.
		/// </summary>
		private int syncedCount;
		/// <summary>
		/// The caller's map from source track to device item, kept across rows; a null value marks
		/// a track recorded without a MediaItem2, which SyncPlaylist counts as a failure.
		/// </summary>
		private Dictionary<object, MediaItem2> existMedias;
		private ConversionTaskItem conversionTaskItem;
		/// <summary>
		/// Index of the next track; it is kept between batches so each StartSync pass resumes where
		/// the previous one stopped.
		/// </summary>
		private int curIndex;
		/// <summary>
		/// Tracks copied in the current pass, reset at its start and compared with the batch size.
		/// </summary>
		private int needCommitCunt;
		private DevicePlaylist2 dvplaylist;
		/// <summary>
		/// True from BeginTransaction until OnCommitCompleted; set only when q() is a
		/// DeviceSession.
		/// </summary>
		private bool inTransaction;
		/// <summary>
		/// Starts as "Internal" and is overwritten by method_5; only passed to the transfer logger.
		/// </summary>
		private string CardType;
		/// <summary>
		/// Device items to link into the device playlist; Contains checks keep it free of
		/// duplicates.
		/// </summary>
		private List<MediaItem2> plMedia;
		private int tracksCount;
		private ExportStage itemStatus;
		private IContainer components;
		private WUL.Ctrls.GCheckBox chkCheck;
		private WUL.Ctrls.GCustomListViewSubItem chkHeader;
		private WUL.Ctrls.GCustomListViewSubItem HeaderName;
		private WUL.Ctrls.GLabel labsubSize;
		private WUL.Ctrls.GImage imgState;
		private WUL.Ctrls.Html.GHtmlLabel labName;
		/// <summary>
		/// Goes through SafeInvoke because ItemStatus is set from background callbacks.
		/// </summary>
		private void ShowState(string skinName)
		{
			base.SafeInvoke(new MethodInvoker(delegate()
			{
				this.imgState.Visible = true;
				this.imgState.SkinName = skinName;
			}));
		}
		/// <summary>
		/// Leaves destDevice, mediaDpUtil and deviceStorageUtil null, and the sync path
		/// dereferences destDevice, so BeginSync needs an instance made with the other constructor.
		/// </summary>
		public iTunesResListItem(Playlist2 playlist, string name)
		{
			this.Tracks = new List<ItunesTrack>();
			this.CardType = "Internal";
			this.plMedia = new List<MediaItem2>();
			this.InitializeComponent();

			this.playlist = playlist;
			// LoadTracks has to run after InitializeComponent because it writes labsubSize.
			labName.Text = string.Format("{0}({1})", name, LoadTracks());
		}
		public iTunesResListItem(Playlist2 playlist, string name, Device3 device, DeviceTrackIndex trackIndex, SyncTimeRange storage)
		{
			this.Tracks = new List<ItunesTrack>();
			this.CardType = "Internal";
			this.plMedia = new List<MediaItem2>();
			this.InitializeComponent();

			this.playlist = playlist;
			destDevice = device;
			mediaDpUtil = trackIndex;
			deviceStorageUtil = storage;
            // The two quote arguments put double quotes round the face name; for name "Mix" and 12
            // tracks the label is Mix (<font face="Segoe UI" color=#23d751>12</font>).
            labName.Text = string.Format(
                "{0} (<font face={1}Segoe UI{2} color=#23d751>{3}</font>)",
                name,
                "\"",
                "\"",
                LoadTracks());
		}
		/// <summary>
		/// Keeps only tracks found in the library whose description is non-empty, doesn't start
		/// with "http", doesn't end in ".pdf" (any case) and names an existing file. GetTrackNumber
		/// values of kept tracks are summed and shown through FormatSize; the count goes to
		/// tracksCount and is returned.
		/// </summary>
		private int LoadTracks()
		{
			int num = 0;
			long num2 = 0L;
			foreach (TGPlaylistItem current in this.playlist.method_18())
			{
				ItunesTrack track = LibraryService.smethod_1().GetAt(current.Id);
				if (track != null && !string.IsNullOrEmpty(track.GetDescription()) && !track.GetDescription().StartsWith("http") && !track.GetDescription().EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) && File.Exists(track.GetDescription()))
				{
					this.Tracks.Add(track);
					num++;
					num2 += track.GetTrackNumber();
				}
			}
			this.tracksCount = num;
			this.labsubSize.Text = DpiScaler.FormatSize(num2);
			return num;
		}
		/// <summary>
		/// Only the reference is stored, so RememberMedia's additions are visible to the caller and
		/// to later rows sharing the map. Export1 shows the wait image before any work starts.
		/// </summary>
		public void BeginSync(ref Dictionary<object, MediaItem2> objectMap, TaskCompletedHandler completedHandler, EventHandler progressHandler)
		{
			this.existMedias = objectMap;
			this.updateProgressHandler = progressHandler;
			this.completeHandler = completedHandler;
			this.ItemStatus = ExportStage.Export1;
			new BackgroundTask(new JobCallback(this.RunSyncTask), null).w();
		}
		/// <summary>
		/// Returns true whatever LoadDeviceData does.
		/// </summary>
		public bool RunSyncTask(BackgroundTask task, object state)
		{
			this.LoadDeviceData();
			return true;
		}
		/// <summary>
		/// For Android it checks n(), o() and n().p() in that order, and for other platforms q()
		/// and q().p(); the first whose cu() equals const_0 gets a load task with the matching
		/// handler, which continues the chain. When none does, StartSync runs directly on this
		/// thread. Always returns true.
		/// </summary>
		private bool LoadDeviceData()
		{
			bool result = true;
			if (this.destDevice.c().x() == MobilePlatformID.Android)
			{
				if (((DeviceCapabilities)this.destDevice.n()).cu() == ConnectionState.const_0)
				{
					this.currentlyTask = ((DeviceCapabilities)this.destDevice.n()).f(new TaskCompletedHandler(this.OnMusicLoaded), null);
					return result;
				}
				if (((DeviceCapabilities)this.destDevice.o()).cu() == ConnectionState.const_0)
				{
					this.currentlyTask = ((DeviceCapabilities)this.destDevice.o()).f(new TaskCompletedHandler(this.OnVideoLoaded), null);
					return result;
				}
				if (((DeviceCapabilities)((DeviceLibrary)this.destDevice.n()).p()).cu() == ConnectionState.const_0)
				{
					this.currentlyTask = ((DeviceCapabilities)((DeviceLibrary)this.destDevice.n()).p()).f(new TaskCompletedHandler(this.OnPlaylistLoaded), null);
					return result;
				}
			}
			else
			{
				if (((DeviceCapabilities)this.destDevice.q()).cu() == ConnectionState.const_0)
				{
					this.currentlyTask = ((DeviceCapabilities)this.destDevice.q()).f(new TaskCompletedHandler(this.OnMediaLoaded), null);
					return result;
				}
				if (((DeviceCapabilities)((DeviceLibrary)this.destDevice.q()).p()).cu() == ConnectionState.const_0)
				{
					this.currentlyTask = ((DeviceCapabilities)((DeviceLibrary)this.destDevice.q()).p()).f(new TaskCompletedHandler(this.OnPlaylistLoaded), null);
					return result;
				}
			}
			this.StartSync();
			return result;
		}
		/// <summary>
		/// Next step of the non-Android chain: load q().p() if needed, else sync.
		/// </summary>
		public void OnMediaLoaded(object sender, TaskEventArgs3 e)
		{
			Logger.b("LoadMediaCompletedHandler =" + e.e().ToString(), ZALRELIN.Common.LogLevel.Debug);
			if (((DeviceCapabilities)((DeviceLibrary)this.destDevice.q()).p()).cu() == ConnectionState.const_0)
			{
				this.currentlyTask = ((DeviceCapabilities)((DeviceLibrary)this.destDevice.q()).p()).f(new TaskCompletedHandler(this.OnPlaylistLoaded), null);
				return;
			}
			this.StartSync();
		}
		/// <summary>
		/// Rechecks each later step's state, so steps that are already loaded are skipped.
		/// </summary>
		public void OnMusicLoaded(object sender, TaskEventArgs3 e)
		{
			Logger.b("LoadMusicCompletedHandler =" + e.e().ToString(), ZALRELIN.Common.LogLevel.Debug);
			if (((DeviceCapabilities)this.destDevice.o()).cu() == ConnectionState.const_0)
			{
				this.currentlyTask = ((DeviceCapabilities)this.destDevice.o()).f(new TaskCompletedHandler(this.OnVideoLoaded), null);
				return;
			}
			if (((DeviceCapabilities)((DeviceLibrary)this.destDevice.n()).p()).cu() == ConnectionState.const_0)
			{
				this.currentlyTask = ((DeviceCapabilities)((DeviceLibrary)this.destDevice.n()).p()).f(new TaskCompletedHandler(this.OnPlaylistLoaded), null);
				return;
			}
			this.StartSync();
		}
		public void OnVideoLoaded(object sender, TaskEventArgs3 e)
		{
			Logger.b("LoadVideoCompletedHandler =" + e.e().ToString(), ZALRELIN.Common.LogLevel.Debug);
			if (((DeviceCapabilities)((DeviceLibrary)this.destDevice.n()).p()).cu() == ConnectionState.const_0)
			{
				this.currentlyTask = ((DeviceCapabilities)((DeviceLibrary)this.destDevice.n()).p()).f(new TaskCompletedHandler(this.OnPlaylistLoaded), null);
				return;
			}
			this.StartSync();
		}
		/// <summary>
		/// Last link of every chain.
		/// </summary>
		public void OnPlaylistLoaded(object sender, TaskEventArgs3 e)
		{
			Logger.b("LoadplaylistCompletedHandler =" + e.e().ToString(), ZALRELIN.Common.LogLevel.Debug);
			this.StartSync();
		}
		/// <summary>
		/// The label shows successes capped at the total: with 5 reports, 1 failure and 10 tracks
		/// it reads 4/10. Each track outcome should pass through here once.
		/// </summary>
		private void ReportProgress()
		{
			if (this.updateProgressHandler != null)
			{
				this.updateProgressHandler(this, null);
			}
			this.syncedCount++;
			base.SafeInvoke(new MethodInvoker(delegate()
			{
				this.labName.Text = string.Format(
                    "{0} (<font face={1}Segoe UI{2} color=#23d751>{3}</font>/{4})", 
                    this.playlist.method_0(), 
                    "\"", 
                    "\"", 
                    Math.Min(this.syncedCount - this.faileCount, this.tracksCount), 
                    this.tracksCount);
			}));
		}
		/// <summary>
		/// Runs again after every commit, so LoadDevice is called once per batch.
		/// </summary>
		private void StartSync()
		{
			this.mediaDpUtil.LoadDevice(this.destDevice);
			if (this.IsPlaylist)
			{
				this.SyncPlaylist();
				return;
			}
			this.SyncTracks();
		}
		/// <summary>
		/// flag stays true only when no track gets past the cancel check in this pass, either
		/// because curIndex has reached the end or because the quota fails on the first track. The
		/// batch size is DefaultBatchSize, or 10 when IsItunesInstalled is true or the device is
		/// iPod, and a batch breaks early only inside a transaction. curIndex advances before the
		/// copy, so a failed track isn't retried.
		/// </summary>
		private void SyncTracks()
		{
			bool flag = true;
			try
			{
				this.needCommitCunt = 0;
				for (int i = this.curIndex; i < this.Tracks.Count; i++)
				{
					if (!this.TryConsumeQuota())
					{
						break;
					}
					if (this.itemStatus == ExportStage.Export2)
					{
						return;
					}
					flag = false;
					this.curIndex++;
					ItunesTrack track = this.Tracks[i];
					this.SyncingFileName = track.GetTitle();
					this.BeginTransaction();
					this.SyncTrack(track);
					this.needCommitCunt++;
					int num = MediaConstants.DefaultBatchSize;
					if (ItunesLibraryLoader.IsItunesInstalled() || this.destDevice.c().x() == MobilePlatformID.iPod)
					{
						num = 10;
					}
					if (this.inTransaction && this.needCommitCunt == num)
					{
						break;
					}
				}
			}
			finally
			{
                // Runs on every exit, cancel included. With an open transaction completion waits:
                // the commit calls StartSync, that pass finds no tracks, flag stays true and
                // Complete runs. Without one, every remaining track is handled in this pass and
                // Complete runs now.
                this.CommitTransaction(onCompleted: new TaskCompletedHandler(this.OnCommitCompleted));
				if (this.itemStatus != ExportStage.Export2 && (flag || !this.inTransaction))
				{
					this.Complete();
				}
			}
		}
		/// <summary>
		/// When smethod_1() is false, fails if the second out value of GetLimits is at most zero,
		/// and consumes one unit even then; failure paths give it back through RestoreQuota.
		/// </summary>
		private bool TryConsumeQuota()
		{
			bool result = true;
			if (!RegistrationManager.smethod_1())
			{
				int num = 10;
				int num2 = 0;
				RegistrationManager.GetLimits("DropFilesToAndroid", out num, out num2);
				if (num2 <= 0)
				{
					result = false;
				}
			}
			if (!RegistrationManager.smethod_1())
			{
				RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
			}
			return result;
		}
		/// <summary>
		/// A count of -1 returns the unit taken by TryConsumeQuota.
		/// </summary>
		private static void RestoreQuota()
		{
			if (!RegistrationManager.smethod_1())
			{
				RegistrationManager.ConsumeCount("DropFilesToAndroid", -1);
			}
		}
		/// <summary>
		/// Finds the device playlist by name, or creates it on n() (platforms other than iOS and
		/// iPod) or q(), and waits on d4 with a 3000 argument. Tracks already in existMedias aren't
		/// copied: their item joins plMedia (null counts as a failure), progress is reported, and
		/// no quota or batch slot is used. Other tracks follow the same quota, batch and commit
		/// rules as SyncTracks.
		/// </summary>
		private void SyncPlaylist()
		{
			bool flag = true;
			try
			{
				if (this.IsPlaylist)
				{
					string text = this.playlist.method_0();
					this.dvplaylist = MediaPathHelper.FindChildByName(text, this.destDevice);
					if (this.dvplaylist == null)
					{
						if (this.destDevice.c().x() != MobilePlatformID.iOS && this.destDevice.c().x() != MobilePlatformID.iPod)
						{
							this.dvplaylist = ((DeviceLibrary)this.destDevice.n()).p().Add(text);
						}
						else
						{
							this.dvplaylist = ((DeviceLibrary)this.destDevice.q()).p().Add(text);
						}
						if (this.dvplaylist != null)
						{
							((AsyncPlaylistHost)this.dvplaylist).d4(null, null).b(3000);
						}
					}
					this.needCommitCunt = 0;
					for (int i = this.curIndex; i < this.Tracks.Count; i++)
					{
						if (this.itemStatus == ExportStage.Export2)
						{
							return;
						}
						flag = false;
						this.curIndex++;
						ItunesTrack track = this.Tracks[i];
						this.SyncingFileName = track.GetTitle();
						this.BeginTransaction();
						MediaItem2 mediaItem = null;
						if (this.existMedias.ContainsKey(track))
						{
							this.existMedias.TryGetValue(track, out mediaItem);
							if (mediaItem != null)
							{
								if (!this.plMedia.Contains(mediaItem))
								{
									this.plMedia.Add(mediaItem);
								}
							}
							else
							{
								this.faileCount++;
							}
							this.ReportProgress();
						}
						else
						{
							if (!this.TryConsumeQuota())
							{
								break;
							}
							this.SyncTrack(track);
							this.needCommitCunt++;
							int num = MediaConstants.DefaultBatchSize;
							if (ItunesLibraryLoader.IsItunesInstalled() || this.destDevice.c().x() == MobilePlatformID.iPod)
							{
								num = 10;
							}
							if (this.inTransaction && this.needCommitCunt == num)
							{
								break;
							}
						}
					}
				}
			}
			finally
			{
                this.CommitTransaction(onCompleted: new TaskCompletedHandler(this.OnCommitCompleted));
				if (this.itemStatus != ExportStage.Export2 && (flag || !this.inTransaction))
				{
					Thread.Sleep(100);
					this.Complete();
				}
			}
		}
		/// <summary>
		/// When AddMediaToPlaylist returns true, completion waits for OnPlaylistSynced, so the
		/// completion callback runs once on either path.
		/// </summary>
		private void Complete()
		{
			if (this.AddMediaToPlaylist())
			{
				return;
			}
			this.ItemStatus = ExportStage.Export3;
			if (this.completeHandler != null)
			{
				this.completeHandler(this, null);
			}
		}
		/// <summary>
		/// The inTransaction guard makes the calls after the first one in a batch do nothing.
		/// </summary>
		private void BeginTransaction()
		{
			if (this.destDevice.q() is DeviceSession && !this.inTransaction)
			{
				this.inTransaction = true;
				((DeviceSession)this.destDevice.q()).a();
			}
		}
		/// <summary>
		/// Without an open transaction nothing is committed and onCompleted never runs, so
		/// StartSync isn't re-entered; the callers' finally blocks then call Complete themselves.
		/// </summary>
		private BackgroundTask2 CommitTransaction(TaskCompletedHandler onCompleted)
		{
			if (this.destDevice.q() is DeviceSession && this.inTransaction)
			{
				this.commitTask = DeviceSessionHelper.a((DeviceSession)this.destDevice.q(), onCompleted, null);
			}
			return this.commitTask;
		}
		/// <summary>
		/// Clears the transaction state before StartSync so the next batch can open a new
		/// transaction; pauses 500 ms when IsItunesInstalled is false.
		/// </summary>
		public void OnCommitCompleted(object sender, TaskEventArgs3 e)
		{
			this.inTransaction = false;
			this.commitTask = null;
			if (!ItunesLibraryLoader.IsItunesInstalled())
			{
				Thread.Sleep(500);
			}
			this.StartSync();
		}
		/// <summary>
		/// iOS and iPod take one path; every other platform takes the Android path.
		/// </summary>
		private bool SyncTrack(ItunesTrack track)
		{
			if (this.destDevice.c().x() == MobilePlatformID.iOS || this.destDevice.c().x() == MobilePlatformID.iPod)
			{
				return this.SyncTrackToIos(track);
			}
			return this.SyncTrackToAndroid(track);
		}
		/// <summary>
		/// When IsFileFiltered is true the track is converted first and the converted path is
		/// copied; a failed conversion returns the quota, counts a failure and reports. An empty
		/// path makes the copy use the source file.
		/// </summary>
		private bool SyncTrackToIos(ItunesTrack track)
		{
			string text = string.Empty;
			bool flag;
			if (MediaPathHelper.IsFileFiltered(track, this.destDevice))
			{
				if (flag = MediaPathHelper.ConvertForDeviceAndWait(track, track.GetDescription(), out text, out this.conversionTaskItem, this.destDevice))
				{
					flag = this.CopyToIosDevice(track, text);
				}
				else
				{
					iTunesResListItem.RestoreQuota();
					this.faileCount++;
					this.ReportProgress();
				}
			}
			else
			{
				flag = this.CopyToIosDevice(track, "");
			}
			return flag;
		}
		/// <summary>
		/// Same flow as SyncTrackToIos, with the Android copy.
		/// </summary>
		private bool SyncTrackToAndroid(ItunesTrack track)
		{
			string text = string.Empty;
			bool flag;
			if (MediaPathHelper.IsFileFiltered(track, this.destDevice))
			{
				if (flag = MediaPathHelper.ConvertForDeviceAndWait(track, track.GetDescription(), out text, out this.conversionTaskItem, this.destDevice))
				{
					flag = this.CopyToAndroidDevice(track, text);
				}
				else
				{
					iTunesResListItem.RestoreQuota();
					this.faileCount++;
					this.ReportProgress();
				}
			}
			else
			{
				flag = this.CopyToAndroidDevice(track, "");
			}
			return flag;
		}
		/// <summary>
		/// An empty or missing path falls back to the source file; audio files get
		/// FixTagsBeforeCopy, and the length is always read from the file on disk. When method_1
		/// matches that length, obj is reused as the device item and nothing is copied.
		/// </summary>
		private bool CopyToAndroidDevice(ItunesTrack track, string filePath = "")
		{
			long lFileLen = 0L;
			bool result = true;
			if (filePath == string.Empty || (filePath != string.Empty && !File.Exists(filePath)))
			{
				filePath = track.GetDescription();
				lFileLen = track.GetTrackNumber();
			}
			if (MediaExtensions.IsAudioExtension(Path.GetExtension(filePath)))
			{
				DeviceTrackIndex.FixTagsBeforeCopy(track, filePath);
			}
			FileInfo fileInfo = new FileInfo(filePath);
			lFileLen = fileInfo.Length;
			object obj = null;
			if (this.mediaDpUtil.method_1(lFileLen, out obj))
			{
				this.RememberMedia(track, obj);
				if (!this.plMedia.Contains(obj as MediaItem2))
				{
					this.plMedia.Add(obj as MediaItem2);
				}
				this.ReportProgress();
			}
			else
			{
				// method_5 picks the target folder from the length and sets CardType; smethod_0
				// appends the track's subpath.
				string text = this.deviceStorageUtil.method_5(lFileLen, out this.CardType);
				text += MediaPathHelper.smethod_0(track);
				try
				{
					if (filePath == string.Empty || (filePath != string.Empty && !File.Exists(filePath)))
					{
						filePath = track.GetDescription();
					}
					ContentSource source = null;
					if (MediaExtensions.IsAudioExtension(Path.GetExtension(filePath)))
					{
						// Audio goes to n().n() at folder + "/" + file name. On success the item
						// is recorded and another quota unit is consumed; on failure the item is
						// removed, the quota returned, and a failure counted only when m() is
						// false.
						MediaItem2 mediaItem = this.destDevice.n().n().Add(text + "/" + Path.GetFileName(filePath));
						source = new FileMediaSource(filePath);
						this.currentlyTask = ((MediaFile2)mediaItem).bu(source, null, null);
						this.mediaDpUtil.AddDeviceItem(mediaItem);
						if (this.currentlyTask.o())
						{
							if (!this.plMedia.Contains(mediaItem) && mediaItem != null)
							{
								this.plMedia.Add(mediaItem);
							}
							this.RememberMedia(track, mediaItem);
							if (!RegistrationManager.smethod_1())
							{
								RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
							}
						}
						else
						{
							result = false;
							if (source != null)
							{
								(source as bl1)?.j();
							}
							iTunesResListItem.RestoreQuota();
							this.destDevice.n().n().Remove(mediaItem as DeviceSong);
							if (!this.currentlyTask.m())
							{
								this.faileCount++;
							}
						}
					}
					else
					{
						// Non-audio goes to a folder from o().f(): found by name, else added, else
						// the first one. These items are never put in plMedia, so they don't join
						// the device playlist.
						DeviceFolder folder = this.destDevice.o().f().o(text);
						if (folder == null)
						{
							folder = this.destDevice.o().f().Add(text, ContainerKind.Folder);
						}
						if (folder == null && this.destDevice.o().f().Count > 0)
						{
							folder = this.destDevice.o().f()[0];
						}
						DevicePlaylistItem2 folderItem = folder.j().Add(Path.GetFileName(filePath));
						source = new FilePathSource(filePath);
						this.currentlyTask = ((MediaFile2)folderItem).bu(source, null, null);
						this.mediaDpUtil.AddDeviceItem(folderItem);
						if (this.currentlyTask.o())
						{
							this.RememberMedia(track, folderItem);
							if (!RegistrationManager.smethod_1())
							{
								RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
							}
						}
						else
						{
							result = false;
							iTunesResListItem.RestoreQuota();
							folder.j().Remove(folderItem);
							if (!this.currentlyTask.m())
							{
								this.faileCount++;
							}
						}
					}
					// One report covers both branches, success or failure.
					this.ReportProgress();
				}
				catch (Exception ex)
				{
					this.faileCount++;
					result = false;
					this.ReportProgress();
					Logger.b("iTunesResListItem SynciTunesToAndroidDevice Except", ex);
				}
			}
			return result;
		}
		/// <summary>
		/// The length comes from the FilePathSource. Without a match from method_1, the length plus
		/// 1048576 is taken from the GetEndTime budget. With a budget of 60,000,000 and a 9,000,000
		/// byte file, 49,951,424 is left, which is below 52,428,800, so the track fails.
		/// </summary>
		private bool CopyToIosDevice(ItunesTrack track, string filePath = "")
		{
			bool result = true;
			try
			{
				long lFileLen = 0L;
				if (filePath == string.Empty || (filePath != string.Empty && !File.Exists(filePath)))
				{
					filePath = track.GetDescription();
				}
				DeviceTrackIndex.FixTagsBeforeCopy(track, filePath);
				FilePathSource fileSource = new FilePathSource(filePath);
				lFileLen = ((IFileSource)fileSource).ar();
				object obj = null;
				Logger.b(string.Format("iTunesResListItem SynciTunesToIOSDevice:{0}", filePath), ZALRELIN.Common.LogLevel.Info);
				if (!this.mediaDpUtil.method_1(lFileLen, out obj))
				{
					this.deviceStorageUtil.SetEndTime(this.deviceStorageUtil.GetEndTime() - (lFileLen + 1048576L));
					if (this.deviceStorageUtil.GetEndTime() < 52428800L)
					{
						// This early return gives back the reserved space and the quota count.
						this.deviceStorageUtil.SetEndTime(this.deviceStorageUtil.GetEndTime() + (lFileLen + 1048576L));
						iTunesResListItem.RestoreQuota();
						this.faileCount++;
						this.ReportProgress();
						return false;
					}
					MediaCategoryType category = default(MediaCategoryType);
					category = MediaPathHelper.GetMediaCategory(track);
					MediaItem2 mediaItem = this.destDevice.q().n().Add(Path.GetFileName(filePath), category);
					// The copy runs asynchronously; its result and progress are handled in
					// OnIosCopyCompleted, so true here only means the copy started.
					this.currentlyTask = ((MediaFile2)mediaItem).bu(fileSource, new TaskCompletedHandler(this.OnIosCopyCompleted), mediaItem);
					this.mediaDpUtil.AddDeviceItem(mediaItem);
				}
				else
				{
					Logger.b(string.Format("iTunesResListItem SynciTunesToIOSDevice:{0} Exsist", filePath), ZALRELIN.Common.LogLevel.Info);
					this.RememberMedia(track, obj);
					if (!this.plMedia.Contains(obj as MediaItem2))
					{
						this.plMedia.Add(obj as MediaItem2);
					}
					this.ReportProgress();
				}
			}
			catch (Exception ex)
			{
				result = false;
				this.ReportProgress();
				Logger.b(string.Format("iTunesResListItem SynciTunesToIOSDevice:{0} except", filePath), ex);
				this.faileCount++;
			}
			return result;
		}
		/// <summary>
		/// The first entry for a track is kept; an item that isn't a MediaItem2 is stored as null.
		/// </summary>
		private void RememberMedia(ItunesTrack track, object deviceItem)
		{
			if (!this.existMedias.ContainsKey(track))
			{
				this.existMedias.Add(track, deviceItem as MediaItem2);
			}
		}
		/// <summary>
		/// Each plMedia item with a non-null b() is added unless some playlist entry's s() equals
		/// it; with A and B queued and A present, only B is added. Returns true only when something
		/// was added and the d4 commit started, so OnPlaylistSynced will finish the row. An
		/// exception returns false, and Complete then finishes at once.
		/// </summary>
		private bool AddMediaToPlaylist()
		{
			bool result = false;
			try
			{
				if (!this.IsPlaylist)
				{
					result = false;
				}
				else if (this.dvplaylist == null)
				{
					result = false;
				}
				else
				{
					if (this.dvplaylist.g() == null)
					{
						Logger.b("dvplaylist,items is null", ZALRELIN.Common.LogLevel.Debug);
						result = false;
					}
					else
					{
						foreach (MediaItem2 current in this.plMedia)
						{
							bool flag = false;
							if (((IItemIdentity)current).b() != null)
							{
								using (IEnumerator<PlaylistEntry> enumerator2 = this.dvplaylist.g().GetEnumerator())
								{
									while (enumerator2.MoveNext())
									{
										PlaylistEntry current2 = enumerator2.Current;
										if (current2.s() != null && current2.s().Equals(((IItemIdentity)current).b()))
										{
											flag = true;
										}
									}
								}
								if (!flag && this.dvplaylist.g() != null)
								{
									this.dvplaylist.g().Add(((IItemIdentity)current).b());
									result = true;
								}
							}
						}
						if (result)
						{
                            ((AsyncPlaylistHost)this.dvplaylist).d4(new CommitOptions(this.OnPlaylistSynced), null);
						}
					}
				}
			}
			catch (Exception ex)
			{
				result = false;
				Logger.a(ex);
			}
			return result;
		}
		/// <summary>
		/// Finishes the row the same way Complete does when no playlist update is pending.
		/// </summary>
		public void OnPlaylistSynced(object sender, PlaylistResult result)
		{
			this.ItemStatus = ExportStage.Export3;
			if (this.completeHandler != null)
			{
				this.completeHandler(this, null);
			}
		}
		/// <summary>
		/// The third argument passed to bu comes back through a8(), which gives the device item. A
		/// failure returns the quota, counts a failure unless a6() is true, and logs j() text or
		/// "WriteToDevice"; progress is reported in both cases.
		/// </summary>
		private void OnIosCopyCompleted(object sender, TaskEventArgs3 e)
		{
			MediaItem2 mediaItem = ((ICancellable)e).a8() as MediaItem2;
			if (mediaItem != null)
			{
				this.SyncingFileName = ((MediaFile2)mediaItem).bm();
			}
			if (e.e() == SyncResult.Success)
			{
				if (!this.plMedia.Contains(mediaItem) && mediaItem != null)
				{
					this.plMedia.Add(mediaItem);
				}
				DataCollectLogger.LogTransferToDevice(this.destDevice.c().x().ToString(), "FromiTunes", TransferFinishedStatus.Success, TransferFailType.None, this.CardType, "");
			}
			else
			{
				iTunesResListItem.RestoreQuota();
				if (!((ICancellable)e).a6())
				{
					this.faileCount++;
				}
				DataCollectLogger.LogTransferToDeviceRaw(this.destDevice.c().x().ToString(), "FromiTunes", TransferFinishedStatus.Fail, (!string.IsNullOrEmpty(((DeviceErrorFlags)e).j())) ? ((DeviceErrorFlags)e).j() : "WriteToDevice", this.CardType, "");
			}
			this.ReportProgress();
		}
		/// <summary>
		/// Android playlists count unless method_16 is 2, 3, 4, 5 or 26; on iOS and iPod any kind
		/// other than Library and Unknown counts. Other platforms return false and use SyncTracks.
		/// </summary>
		private bool IsPlaylist
		{
			get
			{
				bool result = false;
				switch (this.destDevice.c().x())
				{
				case MobilePlatformID.Android:
					if (this.playlist.method_16() != 2 && this.playlist.method_16() != 5 && this.playlist.method_16() != 3 && this.playlist.method_16() != 4 && this.playlist.method_16() != 26)
					{
						result = true;
					}
					break;
				case MobilePlatformID.iOS:
				case MobilePlatformID.iPod:
					if (this.playlist.method_25() != PlaylistKind.Library && this.playlist.method_25() != PlaylistKind.Unknown)
					{
						result = true;
					}
					break;
				}
				return result;
			}
		}
		/// <summary>
		/// Export2 stops the loops at their next check; both pending tasks get n().
		/// </summary>
		public void Cancel()
		{
			if (this.currentlyTask != null)
			{
				this.currentlyTask.n();
			}
			if (this.commitTask != null)
			{
				this.commitTask.n();
			}
			this.ItemStatus = ExportStage.Export2;
		}
		public Playlist2 Playlist
		{
			get
			{
				return this.playlist;
			}
		}
		protected override WUL.Ctrls.GCheckBox InitCheckBox()
		{
			return this.chkCheck;
		}
		public int TraksCount
		{
			get
			{
				return this.tracksCount;
			}
		}
		/// <summary>
		/// Setting the status also updates the image; Export3 with any failure shows the same image
		/// as Export2.
		/// </summary>
		public ExportStage ItemStatus
		{
			get
			{
				return this.itemStatus;
			}
			set
			{
				this.itemStatus = value;
				switch (value)
				{
				case ExportStage.Export1:
					this.ShowState("WaitImage");
					return;
				case ExportStage.Export2:
					this.ShowState("ExportfinishedImageB");
					return;
				case ExportStage.Export3:
					if (this.faileCount > 0)
					{
						this.ShowState("ExportfinishedImageB");
						return;
					}
					this.ShowState("ExportFinishedImage_v80");
					return;
				default:
					return;
				}
			}
		}
		/// <summary>
		/// Set to each track's title before its copy; the copy completion on the iOS path replaces
		/// it with the item's bm().
		/// </summary>
		public string SyncingFileName { get; set; }
		public int FailCount
		{
			get
			{
				return this.faileCount;
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Two sub-items: a 30-wide column for the check box and a 299-wide one holding the name
		/// label, the size label and the state image.
		/// </summary>
		private void InitializeComponent()
		{
            this.chkCheck = new WUL.Ctrls.GCheckBox();
            this.chkHeader = new WUL.Ctrls.GCustomListViewSubItem();
            this.HeaderName = new WUL.Ctrls.GCustomListViewSubItem();
            this.labsubSize = new WUL.Ctrls.GLabel();
            this.imgState = new WUL.Ctrls.GImage();
            this.labName = new WUL.Ctrls.Html.GHtmlLabel();
            this.HeaderName.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgState)).BeginInit();
            this.SuspendLayout();
            // 
            // chkCheck
            // 
            this.chkCheck.AutoSize = true;
            this.chkCheck.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chkCheck.Location = new System.Drawing.Point(7, 9);
            this.chkCheck.Name = "chkCheck";
            this.chkCheck.Size = new System.Drawing.Size(22, 22);
            this.chkCheck.TabIndex = 1;
            this.chkCheck.TabStop = true;
            // 
            // chkHeader
            // 
            this.chkHeader.Name = "chkHeader";
            this.chkHeader.Width = 30;
            // 
            // HeaderName
            // 
            this.HeaderName.GControls.Add(this.labsubSize);
            this.HeaderName.GControls.Add(this.imgState);
            this.HeaderName.GControls.Add(this.labName);
            this.HeaderName.Name = "HeaderName";
            this.HeaderName.Text = "gCustomListViewSubItem2";
            this.HeaderName.Width = 299;
            // 
            // labsubSize
            // 
            this.labsubSize.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labsubSize.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.labsubSize.Location = new System.Drawing.Point(204, 12);
            this.labsubSize.Name = "labsubSize";
            this.labsubSize.Size = new System.Drawing.Size(67, 17);
            this.labsubSize.TabIndex = 6;
            // 
            // imgState
            // 
            this.imgState.Location = new System.Drawing.Point(277, 11);
            this.imgState.Name = "imgState";
            this.imgState.Size = new System.Drawing.Size(18, 18);
            this.imgState.TabIndex = 7;
            // 
            // labName
            // 
            this.labName.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.labName.Location = new System.Drawing.Point(7, 12);
            this.labName.Name = "labName";
            this.labName.Size = new System.Drawing.Size(193, 17);
            this.labName.TabIndex = 9;
            this.labName.TabStop = true;
            this.labName.Text = "gHtmlLabel1";
            // 
            // iTunesResListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.chkHeader);
            this.GControls.Add(this.HeaderName);
            this.GControls.Add(this.chkCheck);
            this.Name = "iTunesResListItem";
            this.Size = new System.Drawing.Size(349, 40);
            this.SubItems.Add(this.chkHeader);
            this.SubItems.Add(this.HeaderName);
            this.View = System.Windows.Forms.View.Details;
            this.HeaderName.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgState)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}
