/*
 * Drives one transfer of media files to a connected device: it gathers work items from local paths
 * or iTunes playlists, sends them one at a time, counts the results and then links the transferred
 * items into device playlists. A constructor records the sources and sets Status to Wait.
 * StartInitSync then runs InitSyncData in the background to fill waitingItems and to build a
 * size-keyed index of what the device already holds. StartTransfer launches either the
 * TransferNext chain or SyncNextToIOSDevice, depending on the device platform id, and each
 * completion handler updates the shared counters, reports progress and either starts the next item
 * or finishes. Setting Status to Cancel or Finished raises syncEnded and completed, and Cancel or
 * a device loss stops the running tasks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;

public partial class DeviceSyncSession
{
	/// <summary>
	/// Raised from the Status setter after every assignment made through it, with the new value.
	/// </summary>
	public delegate void SyncStatusChangedHandler(NewTunesGo.DeviceManagerUI.SyncStatusType status);

	/// <summary>
	/// Raised by ReportProgress with transferredCount and totalFileCount, so a listener can show,
	/// for example, 3 of 10.
	/// </summary>
	public delegate void SyncProgressHandler(int transferred, int total);

	private Device3 device;

	/// <summary>
	/// Local files or folders to send; null for the playlist constructor, which fills playlists
	/// instead.
	/// </summary>
	private string[] sourcePaths;

	/// <summary>
	/// Maps an iTunes TrackID to the device id of the item created or found for it by
	/// SyncFileToIOSDevice; only the first item per TrackID is stored, and CommitPlaylists reads
	/// this map to fill device playlists.
	/// </summary>
	private Dictionary<int, object> trackIdToDeviceId = new Dictionary<int, object>();

	/// <summary>
	/// Device playlists found or created by ImportPlaylists, keyed by playlist name joined with
	/// IsSmart, so "Workout" with true gives "WorkoutTrue".
	/// </summary>
	private Dictionary<string, object> playlistsByKey = new Dictionary<string, object>();

	/// <summary>
	/// Device ids that got no TrackID entry of their own; CommitPlaylists adds them to
	/// targetPlaylist when no iTunes playlists are being synced.
	/// </summary>
	private List<object> pendingItemIds = new List<object>();

	/// <summary>
	/// iTunes playlists from the third constructor; when non-empty they also send the finish
	/// through CommitPlaylists.
	/// </summary>
	private List<ZALRELIN.Common.iTunesPlaylistItem> playlists;

	/// <summary>
	/// Queue of pending transfers; TransferNext takes items from the front, and
	/// OnIOSCommitCompleted compares its count with transferredCount.
	/// </summary>
	private List<NewTunesGo.SyncToDevice.TransferTaskItem> waitingItems;

	/// <summary>
	/// Items handled in any way, success or failure, which drives progress; syncedCount counts only
	/// successes and failedCount only recorded failures, so the three need not add up.
	/// </summary>
	private int transferredCount;

	private int failedCount;

	private int syncedCount;

	/// <summary>
	/// Number of files queued by CollectTransferItems; it is the progress denominator and the base
	/// of the failed-file figure in LogDropComplete.
	/// </summary>
	private int totalFileCount;

	/// <summary>
	/// Sum in bytes of the source sizes of queued files, reported as Drop_Capacity.
	/// </summary>
	private long totalSize;

	private string currentFileName = string.Empty;

	/// <summary>
	/// Task for the current step (init or the current file upload); Cancel stops it if it has not
	/// completed.
	/// </summary>
	private BackgroundTask2 currentTask;

	/// <summary>
	/// Task that Cancel and OnIOSTaskSyncCompleted stop while it is still running; the commit paths
	/// set it back to null.
	/// </summary>
	private BackgroundTask2 commitTask;

	private long transferredBytes;

	/// <summary>
	/// Size of the file now uploading; the completion handlers add it to transferredBytes and
	/// assign it to one of the per-category byte fields.
	/// </summary>
	private long currentFileSize;

	/// <summary>
	/// Why the session stopped, sent with syncEnded when Status becomes Cancel: Cancel sets
	/// Backup2, low space sets Backup1 and a transfer error shown to the user sets Backup3.
	/// </summary>
	private BackupStage cancelReason;

	/// <summary>
	/// Source label sent with each transfer log entry; the playlist constructor changes it to
	/// "iTunes".
	/// </summary>
	private string sourceName = "PC";

	private NewTunesGo.DeviceManagerUI.SyncStatusType status;

	/// <summary>
	/// Per-category byte figures passed on by RaiseSizesReported; each completion assigns rather
	/// than adds, so they hold the size of the last file of that category, not a total.
	/// </summary>
	private long otherBytes;

	private long fileBytes;

	private long musicBytes;

	/// <summary>
	/// iTunes tracks by TrackID, filled by InitSyncData and looked up by ImportPlaylists.
	/// </summary>
	private Dictionary<int, ZALRELIN.Common.ItunesMediaItem> mediaItemsById = new Dictionary<int, ZALRELIN.Common.ItunesMediaItem>();

	private ItunesLibraryLoader libraryLoader;

	/// <summary>
	/// Set once the init task finishes, cancelled or not; exposed as InitCompleted2.
	/// </summary>
	private bool initCompleted;

	private ZALRELIN.Conversion.ConversionTaskItem conversionTask;

	private MediaItemRecord currentRecord;

	private DeviceSong currentSong;

	private MediaItem2 currentMediaItem;

	/// <summary>
	/// Category for items added by SyncFileToIOSDevice; when left at 0 that method derives a
	/// category per file.
	/// </summary>
	private ZALRELIN.Device.MediaCategoryType mediaCategory;

	/// <summary>
	/// Playlist that every path-based item is linked to, when the second constructor provides one.
	/// </summary>
	private DevicePlaylist2 targetPlaylist;

	private List<ZALRELIN.Common.ItunesMediaItem> playlistMedia;

	/// <summary>
	/// Device items keyed by their size in bytes as a decimal string, where the first item of each
	/// size wins; LinkToPlaylists uses it to match a local file to a device item by size alone.
	/// </summary>
	private Dictionary<string, object> deviceItemsBySize = new Dictionary<string, object>();

	private NewTunesGo.SyncToDevice.TransferTaskItem currentTaskItem;

	private DeviceFolder currentFolder;

	/// <summary>
	/// Created by StartTransfer; the finishing paths stop it to trace the total elapsed seconds.
	/// </summary>
	private Stopwatch stopwatch;

	/// <summary>
	/// Enables LogDropFileType.
	/// </summary>
	private bool collectDropStats;

	/// <summary>
	/// Compared with the queue length in OnIOSCommitCompleted to decide whether more items remain.
	/// </summary>
	private int iosSyncedIndex;

	/// <summary>
	/// Filled from the device by RefreshDeviceSpace; SyncFileToIOSDevice also lowers availableSpace
	/// for each file, with 52,428,800 bytes as the floor below which sending stops.
	/// </summary>
	private long deviceSpace;

	private long availableSpace;

	private bool fromITunes;

	private DeviceSyncSession.SyncStatusChangedHandler statusChanged;

	private EventHandler initCompletedHandler;

	private StatusEventHandler syncEnded;

	private DeviceSyncSession.SyncProgressHandler progressChanged;

	private DataEventHandler sizesReported;

	private EventHandler completed;

	/// <summary>
	/// Assigning through this property has side effects; code that writes the status field directly
	/// (Cancel and the disconnect handlers) avoids them.
	/// </summary>
	public NewTunesGo.DeviceManagerUI.SyncStatusType Status
	{
		get
		{
			return this.status;
		}
		set
		{
			this.status = value;
			// Cancel sends cancelReason and Finished sends Backup0 to the end listeners; both then
			// pass OnDeviceRemoved to DeviceManager.a, the same handler the constructors passed to
			// DeviceManager.b, and assigning the same terminal value again raises the end events
			// again.
			switch (this.status)
			{
			case NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel:
				this.RaiseSyncEnded(this.cancelReason);
				DeviceManager.a(new DeviceAction(this.OnDeviceRemoved));
				break;
			case NewTunesGo.DeviceManagerUI.SyncStatusType.Finished:
				this.RaiseSyncEnded(BackupStage.Backup0);
				DeviceManager.a(new DeviceAction(this.OnDeviceRemoved));
				break;
			}
			// statusChanged fires for every value, after the end events.
			if (this.statusChanged != null)
			{
				this.statusChanged(value);
			}
		}
	}

	public Device3 Device
	{
		get
		{
			return this.device;
		}
	}

	public string CurrentFileName
	{
		get
		{
			return this.currentFileName;
		}
	}

	public int SyncedCount
	{
		get
		{
			return this.syncedCount;
		}
	}

	public int TotalFileCount
	{
		get
		{
			return this.totalFileCount;
		}
	}

	public int TransferredCount
	{
		get
		{
			return this.transferredCount;
		}
	}

	public ItunesLibraryLoader LibraryCache
	{
		get
		{
			return this.libraryLoader;
		}
		set
		{
			this.libraryLoader = value;
		}
	}

	public BackupStage CancelReason
	{
		get
		{
			return this.cancelReason;
		}
	}

	/// <summary>
	/// True once OnInitSyncCompleted has run.
	/// </summary>
	public bool InitCompleted2
	{
		get
		{
			return this.initCompleted;
		}
	}

	/// <summary>
	/// Free slot for the caller; nothing in this class reads it.
	/// </summary>
	public object Tag { get; set; }

	/// <summary>
	/// Session for local files or folders; each constructor hooks OnDeviceDisconnected on the
	/// device connection source and OnDeviceRemoved on DeviceManager, so one session reacts to both
	/// kinds of device loss.
	/// </summary>
	public DeviceSyncSession(string[] paths, Device3 targetDevice, ItunesLibraryLoader loader, bool collectStats)
	{
		// device is set first because the next line reads it through a().
		this.device = targetDevice;
		((DeviceConnectionSource)this.device.a()).c4(new EventHandler(this.OnDeviceDisconnected));
		DeviceManager.b(new DeviceAction(this.OnDeviceRemoved));
		this.waitingItems = new List<NewTunesGo.SyncToDevice.TransferTaskItem>();
		this.sourcePaths = paths;
		this.libraryLoader = loader;
		this.device = targetDevice;
		this.otherBytes = 0L;
		this.fileBytes = 0L;
		this.musicBytes = 0L;
		this.collectDropStats = collectStats;
		// Goes through the setter, but Wait raises no end event, and no statusChanged handler can
		// be attached yet.
		this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Wait;
	}

	/// <summary>
	/// Same as the first constructor, plus a fixed category for SyncFileToIOSDevice and a playlist
	/// that every queued file is linked to.
	/// </summary>
	public DeviceSyncSession(string[] paths, Device3 targetDevice, ItunesLibraryLoader loader, ZALRELIN.Device.MediaCategoryType category, DevicePlaylist2 playlist, bool collectStats)
	{
		this.device = targetDevice;
		((DeviceConnectionSource)this.device.a()).c4(new EventHandler(this.OnDeviceDisconnected));
		DeviceManager.b(new DeviceAction(this.OnDeviceRemoved));
		this.waitingItems = new List<NewTunesGo.SyncToDevice.TransferTaskItem>();
		this.sourcePaths = paths;
		this.libraryLoader = loader;
		this.device = targetDevice;
		this.otherBytes = 0L;
		this.fileBytes = 0L;
		this.musicBytes = 0L;
		this.mediaCategory = category;
		this.targetPlaylist = playlist;
		this.collectDropStats = collectStats;
		this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Wait;
	}

	/// <summary>
	/// Session fed by iTunes playlists instead of paths; sourcePaths stays null, so
	/// CollectTransferItems only imports playlists.
	/// </summary>
	public DeviceSyncSession(List<ZALRELIN.Common.iTunesPlaylistItem> playlistItems, Device3 targetDevice, ItunesLibraryLoader loader, bool collectStats)
	{
		this.device = targetDevice;
		((DeviceConnectionSource)this.device.a()).c4(new EventHandler(this.OnDeviceDisconnected));
		DeviceManager.b(new DeviceAction(this.OnDeviceRemoved));
		this.waitingItems = new List<NewTunesGo.SyncToDevice.TransferTaskItem>();
		this.playlists = playlistItems;
		this.libraryLoader = loader;
		this.device = targetDevice;
		this.otherBytes = 0L;
		this.fileBytes = 0L;
		this.musicBytes = 0L;
		this.collectDropStats = collectStats;
		this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Wait;
		this.sourceName = "iTunes";
	}

	/// <summary>
	/// Writes the field directly and leaves the end events to Cancel, which sets cancelReason to
	/// Backup2 and raises them through the setter.
	/// </summary>
	private void OnDeviceDisconnected(object sender, EventArgs e)
	{
		this.status = NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel;
		this.Cancel();
	}

	/// <summary>
	/// Ignores the removal of any other device; the == comparison against this.device decides.
	/// </summary>
	private void OnDeviceRemoved(Device3 removedDevice)
	{
		if (removedDevice == this.device)
		{
			this.status = NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel;
			this.Cancel();
		}
	}

	/// <summary>
	/// Runs InitSyncData off the calling thread and OnInitSyncCompleted afterwards; StartTransfer
	/// reads the waitingItems that this task fills.
	/// </summary>
	public void StartInitSync()
	{
		System.Diagnostics.Trace.WriteLine("IOSBeginSync initSyncData");
		BackgroundTask task = new BackgroundTask(new JobCallback(this.InitSyncData), null, new TaskCompletedHandler(this.OnInitSyncCompleted), null);
		this.currentTask = task;
		task.w();
	}

	/// <summary>
	/// Completion resets the status to Waiting, unless the session was cancelled meanwhile, and
	/// shows the first queued file name before notifying the initCompleted listeners.
	/// </summary>
	private void OnInitSyncCompleted(object sender, TaskEventArgs3 args)
	{
		this.initCompleted = true;
		AppUtil.DiscardMessage("InitSyncDataFinished IsCompleted");
		if (this.status != NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel)
		{
			this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Wait;
		}
		AppUtil.DiscardMessage(" >><<InitSyncDataFinished 1 " + this.Status.ToString());
		if (this.waitingItems.Count > 0)
		{
			AppUtil.DiscardMessage(" >><<InitSyncDataFinished 2 " + this.Status.ToString());
			this.currentFileName = this.waitingItems[0].FileName;
		}
		if (this.initCompletedHandler != null)
		{
			AppUtil.DiscardMessage(" >><<InitSyncDataFinished 3 " + this.Status.ToString());
			this.initCompletedHandler(this, null);
		}
	}

	/// <summary>
	/// Builds the iTunes track map only when RunModel has its default value, then queues items and
	/// indexes the device; it returns true, and exceptions are not caught here.
	/// </summary>
	private bool InitSyncData(BackgroundTask task, object state)
	{
		if (AppUtil.RunModel == default(RunModel))
		{
			if (File.Exists(ItunesLibraryLoader.GetItunesMusicPath()))
			{
				// An existing loader is reused; otherwise a new one parses the library first and
				// stays in libraryLoader for later GetMediaSubFolder calls.
				if (this.libraryLoader != null)
				{
					this.mediaItemsById = this.libraryLoader.GetMediaItems();
				}
				else
				{
					this.libraryLoader = new ItunesLibraryLoader();
					this.libraryLoader.ParseTracksAndPlaylists(null);
					this.mediaItemsById = this.libraryLoader.GetMediaItems();
				}
			}
			else
			{
				// Without the library file the items come from ITunesHelper; Dictionary.Add throws
				// if two items share a TrackID, which ends the init task.
				this.playlistMedia = ITunesHelper.GetPlaylistMedia();
				foreach (ZALRELIN.Common.ItunesMediaItem item in this.playlistMedia)
				{
					this.mediaItemsById.Add(item.TrackID, item);
				}
			}
		}
		// Queueing runs before indexing, so the index covers only items already on the device when
		// init runs.
		this.CollectTransferItems();
		this.IndexDeviceItems();
		return true;
	}

	/// <summary>
	/// Resets the totals, then imports playlists and adds paths; playlists come from the collection
	/// under n() for platform 1 and under q() for platforms 2 and 128, and for any other platform
	/// id no playlist is imported.
	/// </summary>
	private void CollectTransferItems()
	{
		this.totalFileCount = 0;
		this.totalSize = 0L;
		if (this.playlists != null)
		{
			PlaylistCollection devicePlaylists = null;
			ZALRELIN.Device.MobilePlatformID platform = this.device.c().x();
			if (platform == (ZALRELIN.Device.MobilePlatformID)1)
			{
				devicePlaylists = ((DeviceLibrary)this.device.n()).p();
			}
			else if (platform == (ZALRELIN.Device.MobilePlatformID)2 || platform == (ZALRELIN.Device.MobilePlatformID)128)
			{
				devicePlaylists = ((DeviceLibrary)this.device.q()).p();
			}
			if (devicePlaylists != null)
			{
				this.ImportPlaylists(this.playlists, devicePlaylists);
			}
		}
		if (this.sourcePaths != null)
		{
			this.AddPaths(this.sourcePaths);
		}
	}

	/// <summary>
	/// For each iTunes playlist, finds or creates the matching device playlist, then queues every
	/// track not yet queued and records which device playlists each queued file belongs to; files
	/// are deduplicated by LocationPath across all playlists. If playlists A and B both hold track
	/// 5 at path X, A queues X with counts {A:1}, B only adds B:1 to that record, and
	/// totalFileCount rises once. It returns early when Status becomes Cancel, which skips the
	/// final dx call.
	/// </summary>
	public void ImportPlaylists(List<ZALRELIN.Common.iTunesPlaylistItem> playlistItems, PlaylistCollection devicePlaylists)
	{
		// Local list of queued records used only for the LocationPath lookup; waitingItems gets
		// its own MediaItemRecord built from the same counts dictionary.
		List<MediaItemRecord> records = new List<MediaItemRecord>();
		foreach (ZALRELIN.Common.iTunesPlaylistItem playlistItem in playlistItems)
		{
			if (this.Status == NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel)
			{
				return;
			}
			DevicePlaylist2 devicePlaylist = null;
			bool create = false;
			// On platform 1 a name match is enough, and a missing playlist is created for kinds
			// const_7, const_3 and const_4; elsewhere a match must also have f() false, and
			// creation needs kind const_7. Either way a playlist with no tracks is never created.
			if (this.device.c().x() == (ZALRELIN.Device.MobilePlatformID)1)
			{
				foreach (DevicePlaylist2 candidate in (IEnumerable)devicePlaylists)
				{
					if (this.Status == NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel)
					{
						return;
					}
					if (((NamedItem)candidate).d1() == playlistItem.PlayListName)
					{
						devicePlaylist = candidate;
						break;
					}
				}
				if (devicePlaylist == null && (playlistItem.PlaylstType == PlaylistKind.const_7 || playlistItem.PlaylstType == PlaylistKind.const_3 || playlistItem.PlaylstType == PlaylistKind.const_4) && playlistItem.TrackIDs != null && playlistItem.TrackIDs.Length > 0)
				{
					create = true;
				}
			}
			else
			{
				foreach (DevicePlaylist2 candidate in (IEnumerable)devicePlaylists)
				{
					if (this.Status == NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel)
					{
						return;
					}
					if (((NamedItem)candidate).d1() == playlistItem.PlayListName && !candidate.f())
					{
						devicePlaylist = candidate;
						break;
					}
				}
				if (devicePlaylist == null && playlistItem.PlaylstType == PlaylistKind.const_7 && playlistItem.PlaylstType != PlaylistKind.const_3 && playlistItem.PlaylstType != PlaylistKind.const_4 && playlistItem.PlaylstType != PlaylistKind.const_6 && playlistItem.PlaylstType != PlaylistKind.const_1 && playlistItem.PlaylstType != PlaylistKind.const_5 && playlistItem.PlaylstType != PlaylistKind.const_2 && playlistItem.PlaylstType != 0 && playlistItem.TrackIDs != null && playlistItem.TrackIDs.Length > 0)
				{
					create = true;
				}
			}
			if (create)
			{
				devicePlaylist = devicePlaylists.Add(playlistItem.PlayListName);
			}
			if (devicePlaylist != null)
			{
				// The device playlist id is written back onto the iTunes item, and the playlist is
				// cached under name plus IsSmart for CommitPlaylists.
				playlistItem.PlaylistID = ((IItemIdentity)devicePlaylist).b();
				this.playlistsByKey[playlistItem.PlayListName + playlistItem.IsSmart.ToString()] = devicePlaylist;
			}
			if (playlistItem.TrackIDs != null)
			{
				for (int i = 0; i < playlistItem.TrackIDs.Length; i++)
				{
					if (this.Status == NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel)
					{
						return;
					}
					try
					{
						ZALRELIN.Common.ItunesMediaItem mediaItem = null;
						// Tracks missing from mediaItemsById are skipped without a trace.
						this.mediaItemsById.TryGetValue(playlistItem.TrackIDs[i], out mediaItem);
						if (mediaItem != null)
						{
							bool found = false;
							// Linear scan over records, so the import cost grows with the number
							// of tracks times the number of queued files.
							foreach (MediaItemRecord record in records)
							{
								if (this.Status == NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel)
								{
									return;
								}
								if (record.LocationPath == mediaItem.LocationPath)
								{
									// Starting as true when there is no device playlist means
									// nothing is added to ItemCounts in that case.
									bool linked = devicePlaylist == null;
									foreach (KeyValuePair<DevicePlaylist2, int> pair in record.ItemCounts)
									{
										if (!linked && ((IItemIdentity)pair.Key).b().Equals(((IItemIdentity)devicePlaylist).b()))
										{
											linked = true;
											break;
										}
									}
									if (!linked)
									{
										record.ItemCounts.Add(devicePlaylist, 1);
									}
									found = true;
								}
							}
							if (!found)
							{
								// counts may stay empty when there is no device playlist; the file
								// is still queued.
								Dictionary<DevicePlaylist2, int> counts = new Dictionary<DevicePlaylist2, int>();
								if (devicePlaylist != null)
								{
									counts.Add(devicePlaylist, 1);
								}
								this.totalFileCount++;
								this.totalSize += mediaItem.Size;
								records.Add(new MediaItemRecord(counts, mediaItem));
								this.waitingItems.Add(new NewTunesGo.SyncToDevice.TransferTaskItem(this.device, new MediaItemRecord(counts, mediaItem)));
							}
						}
					}
					catch (Exception)
					{
						// A failing track is traced and skipped, and the loop carries on with the
						// next TrackID.
						System.Diagnostics.Trace.WriteLine("Sync: ImportItuesPlayList Exception!");
					}
				}
			}
		}
		((DeviceSyncOperation)devicePlaylists).dx(null, null);
	}

	/// <summary>
	/// Queues each path whose extension smethod_10 accepts for category 8067; directories are
	/// walked recursively, files at each level first and then subfolders, and an empty array queues
	/// nothing.
	/// </summary>
	private void AddPaths(string[] paths)
	{
		if (paths.Length > 0)
		{
			foreach (string path in paths)
			{
				if (Directory.Exists(path))
				{
					foreach (string file in Directory.GetFiles(path))
					{
						string extension = Path.GetExtension(file);
						if (!string.IsNullOrEmpty(extension) && MediaExtensions.smethod_10(extension, (ZALRELIN.Device.MediaCategoryType)8067))
						{
							// The count rises before the existence check, so a missing file still
							// counts toward totalFileCount but adds no bytes.
							this.totalFileCount++;
							if (File.Exists(file))
							{
								FileInfo fileInfo = new FileInfo(file);
								this.totalSize += fileInfo.Length;
							}
							// With a target playlist each file carries counts {targetPlaylist: 1}
							// so it can be linked on completion; otherwise only the path is
							// queued.
							if (this.targetPlaylist != null)
							{
								Dictionary<DevicePlaylist2, int> counts = new Dictionary<DevicePlaylist2, int>();
								counts.Add(this.targetPlaylist, 1);
								this.waitingItems.Add(new NewTunesGo.SyncToDevice.TransferTaskItem(this.device, new MediaItemRecord(file, counts)));
							}
							else
							{
								this.waitingItems.Add(new NewTunesGo.SyncToDevice.TransferTaskItem(this.device, file));
							}
						}
					}
					// Recursion over GetDirectories reaches every nested folder, and the call
					// depth grows with folder nesting.
					this.AddPaths(Directory.GetDirectories(path));
				}
				else
				{
					// A non-directory path is treated as a file even if it does not exist;
					// TransferNext later logs it as FileNoExsits.
					string extension2 = Path.GetExtension(path);
					if (!string.IsNullOrEmpty(extension2) && MediaExtensions.smethod_10(extension2, (ZALRELIN.Device.MediaCategoryType)8067))
					{
						this.totalFileCount++;
						if (File.Exists(path))
						{
							FileInfo fileInfo2 = new FileInfo(path);
							this.totalSize += fileInfo2.Length;
						}
						if (this.targetPlaylist != null)
						{
							Dictionary<DevicePlaylist2, int> counts2 = new Dictionary<DevicePlaylist2, int>();
							counts2.Add(this.targetPlaylist, 1);
							this.waitingItems.Add(new NewTunesGo.SyncToDevice.TransferTaskItem(this.device, new MediaItemRecord(path, counts2)));
						}
						else
						{
							this.waitingItems.Add(new NewTunesGo.SyncToDevice.TransferTaskItem(this.device, path));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds a newly created device item to the size index unless an item with the same size string
	/// is already there, so a second 4194304-byte item leaves the first in place.
	/// </summary>
	private void RegisterDeviceItem(MediaItem2 item)
	{
		long size = ((MediaInfo)item).bw();
		string key = size.ToString();
		if (!this.deviceItemsBySize.ContainsKey(key))
		{
			this.deviceItemsBySize.Add(key, item);
		}
	}

	/// <summary>
	/// Fills deviceItemsBySize from the device's songs and folder files on platform 1, or from the
	/// q() library on platforms 2 and 128; other platforms leave it empty.
	/// </summary>
	private void IndexDeviceItems()
	{
		if (this.device.c().x() == (ZALRELIN.Device.MobilePlatformID)1)
		{
			foreach (DeviceSong song in (IEnumerable)this.device.n().n())
			{
				long size = ((MediaInfo)song).bw();
				string key = size.ToString();
				if (!this.deviceItemsBySize.ContainsKey(key))
				{
					this.deviceItemsBySize.Add(key, song);
				}
			}
			foreach (DeviceFolder folder in (IEnumerable)this.device.o().f())
			{
				foreach (DevicePlaylistItem2 fileItem in (IEnumerable)folder.j())
				{
					long size = ((MediaInfo)fileItem).bw();
					string key = size.ToString();
					if (!this.deviceItemsBySize.ContainsKey(key))
					{
						this.deviceItemsBySize.Add(key, fileItem);
					}
				}
			}
		}
		else if (this.device.c().x() == (ZALRELIN.Device.MobilePlatformID)2 || this.device.c().x() == (ZALRELIN.Device.MobilePlatformID)128)
		{
			foreach (MediaItem2 item in (IEnumerable)this.device.q().n())
			{
				long size = ((MediaInfo)item).bw();
				string key = size.ToString();
				if (!this.deviceItemsBySize.ContainsKey(key))
				{
					this.deviceItemsBySize.Add(key, item);
				}
			}
		}
	}

	/// <summary>
	/// syncEnded gets the stage wrapped in EnumEventArgs, then completed fires with null args.
	/// </summary>
	private void RaiseSyncEnded(BackupStage stage)
	{
		if (this.syncEnded != null)
		{
			this.syncEnded(this, new EnumEventArgs(stage));
		}
		if (this.completed != null)
		{
			this.completed(this, null);
		}
	}

	/// <summary>
	/// Reads available and total space after calling b(20000) on the task returned by f; a null
	/// figure leaves the earlier value, which is 0 on first use.
	/// </summary>
	private void RefreshDeviceSpace()
	{
		BackgroundTask2 task = ((DeviceCapabilities)this.device.i()).f(null, null);
		task.b(20000);
		if (this.device.i().al() != null)
		{
			this.availableSpace = this.device.i().al().b();
		}
		if (this.device.i().am() != null)
		{
			this.deviceSpace = this.device.i().am().b();
		}
	}

	/// <summary>
	/// Refreshes the space figures, then starts the per-file chain on a background task:
	/// TransferNext for platforms other than 2 and 128, SyncNextToIOSDevice for those two.
	/// </summary>
	public void StartTransfer()
	{
		AppUtil.DiscardMessage(">><<ImportTask StartTransfer ");
		this.RefreshDeviceSpace();
		BackgroundTask task = null;
		if (this.device.c().x() != (ZALRELIN.Device.MobilePlatformID)2 && this.device.c().x() != (ZALRELIN.Device.MobilePlatformID)128)
		{
			task = new BackgroundTask(new TaskCompletedHandler(this.TransferNext), null);
		}
		else
		{
			task = new BackgroundTask(new TaskCompletedHandler(this.SyncNextToIOSDevice), null);
		}
		task.w();
		// Timing starts once the task is launched; the finishing paths stop it and trace the
		// elapsed seconds.
		this.stopwatch = new Stopwatch();
		this.stopwatch.Start();
	}

	/// <summary>
	/// Sends the queue one file at a time: each call removes the head item and starts its upload,
	/// and the completion handlers call back in for the next file. Skipped items recurse directly,
	/// so each missing or unconvertible file in a row adds one frame to the call stack.
	/// </summary>
	private void TransferNext(object sender, EventArgs e)
	{
		// When smethod_1 is false the DropFilesToAndroid quota is checked, and with 0 remaining
		// the session finishes before sending anything further.
		if (!RegistrationManager.smethod_1())
		{
			int limit = 10;
			int remaining = 0;
			RegistrationManager.GetLimits("DropFilesToAndroid", out limit, out remaining);
			if (remaining <= 0)
			{
				this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Finished;
				this.LogDropComplete();
				return;
			}
		}
		// A cancel seen between files notifies listeners and raises the end events with
		// cancelReason.
		if (this.Status == NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel)
		{
			if (this.statusChanged != null)
			{
				this.statusChanged(NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel);
			}
			this.RaiseSyncEnded(this.cancelReason);
		}
		else
		{
			// An empty queue means every item was handled, so the session finishes and logs its
			// totals.
			if (this.waitingItems.Count <= 0)
			{
				this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Finished;
				this.LogDropComplete();
				this.stopwatch.Stop();
				System.Diagnostics.Trace.WriteLine(string.Format("Transfer Need Total Timer = {0}s", this.stopwatch.Elapsed.TotalSeconds));
			}
			else
			{
				this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Syncing;
				this.currentTaskItem = this.waitingItems[0];
				string fileName = this.currentTaskItem.FileName;
				this.currentFileName = fileName;
				this.currentRecord = this.currentTaskItem.ImportFileArgs;
				// The head is removed before the upload starts, so LinkToPlaylists can tell that
				// this item has left the queue.
				this.waitingItems.RemoveAt(0);
				if (File.Exists(fileName))
				{
					string convertedPath = string.Empty;
					if (this.currentTaskItem.NeedConvert)
					{
						// A failed conversion counts as handled but not synced, so it later shows
						// up in Drop_FailedFlies.
						if (!this.TryConvert(this.currentTaskItem, out convertedPath))
						{
							this.transferredCount++;
							this.ReportProgress();
							DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.sourceName, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus.Fail, ZALRELIN.UI.DataCollectUtil.TransferFailType.ConvertFail, this.GetTransferSource(), "");
							this.TransferNext(null, null);
							return;
						}
						this.SyncToAndroidDevice(convertedPath);
					}
					else
					{
						this.SyncToAndroidDevice(fileName);
					}
				}
				else
				{
					// A missing file is logged and skipped without raising transferredCount, so
					// progress can end below totalFileCount.
					DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.sourceName, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus.Fail, ZALRELIN.UI.DataCollectUtil.TransferFailType.FileNoExsits, this.GetTransferSource(), fileName);
					System.Diagnostics.Trace.WriteLine(string.Format("DragSync: {0} not exsist", fileName));
					this.TransferNext(null, null);
				}
			}
		}
	}

	/// <summary>
	/// Uploads one file; when TryFindOnDevice finds the file already present, it only links it to
	/// its playlists and counts it as synced. Audio goes through the song library with
	/// OnSongTransferCompleted, other handled extensions go to a device folder with
	/// OnFileTransferCompleted, and those handlers continue the chain.
	/// </summary>
	private void SyncToAndroidDevice(string filePath)
	{
		try
		{
			// Tag fixing is best effort: its exception is traced and the upload goes ahead.
			this.FixId3Info(this.currentTaskItem.ImportFileArgs.SourceItem, filePath);
		}
		catch (Exception ex)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("ImportTask SyncToAndroidDevice FixID3Info Except {0} {1}", filePath, ex));
		}
		MediaItem2 existing = null;
		if (!this.TryFindOnDevice(filePath, out existing))
		{
			ZALRELIN.Device.MediaCategoryType mediaCategoryType = (ZALRELIN.Device.MediaCategoryType)0;
			string folder = this.GetDeviceFolder(filePath, true);
			// With no device folder the session ends as Cancel with Backup1.
			if (string.IsNullOrEmpty(folder))
			{
				this.cancelReason = BackupStage.Backup1;
				this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel;
			}
			else
			{
				folder += this.GetMediaSubFolder(this.currentRecord.LocationPath, this.libraryLoader, true, out mediaCategoryType);
				BackgroundTask2 task = null;
				string extension = Path.GetExtension(filePath);
				// Audio goes to the song library and extensions in string_1 go to a device folder.
				if (MediaExtensions.IsAudioExtension(extension))
				{
					// BuildUniqueSongPath may append a number, so a taken /Music/a.mp3 gives
					// /Music/a1.mp3; only the resulting file name is joined to folder.
					string songPath = this.BuildUniqueSongPath(folder, Path.GetFileName(filePath));
					this.currentSong = this.device.n().n().Add(folder + "/" + Path.GetFileName(songPath));
					if (this.currentSong != null)
					{
						FileMediaSource source = new FileMediaSource(filePath);
						this.currentFileSize = ((IFileSource)source).ar();
						// bu receives the file source, OnSongTransferCompleted and the source as
						// state; OnTransferProgress is attached to the returned task through cm.
						task = ((MediaFile2)this.currentSong).bu((ContentSource)source, new TaskCompletedHandler(this.OnSongTransferCompleted), source);
						((IProgressReporter)task).cm(new ProgressChangedEventHandler(this.OnTransferProgress));
						// The song is registered by size at once, before the upload completes.
						this.RegisterDeviceItem(this.currentSong);
					}
				}
				else if (MediaExtensions.string_1.ToUpper().Contains(extension.ToUpper()))
				{
					// Looks the folder up by path, then creates it, and falls back to the first
					// existing folder when both give null.
					this.currentFolder = this.device.o().f().o(folder);
					if (this.currentFolder == null)
					{
						this.currentFolder = this.device.o().f().Add(folder, (ContainerKind)1);
					}
					if (this.currentFolder == null && ((ICollection)this.device.o().f()).Count > 0)
					{
						this.currentFolder = this.device.o().f()[0];
					}
					string path = this.BuildUniquePath(folder, Path.GetFileName(filePath));
					DevicePlaylistItem2 fileItem = this.currentFolder.j().Add(Path.GetFileName(path));
					if (fileItem != null)
					{
						FileMediaSource source2 = new FileMediaSource(filePath);
						this.currentFileSize = ((IFileSource)source2).ar();
						task = ((MediaFile2)fileItem).bu((ContentSource)source2, new TaskCompletedHandler(this.OnFileTransferCompleted), source2);
						((IProgressReporter)task).cm(new ProgressChangedEventHandler(this.OnTransferProgress));
						this.RegisterDeviceItem(fileItem);
					}
				}
				// When the extension matches neither branch, task stays null and no completion
				// handler is attached for this file.
				this.currentFileName = filePath;
				this.ReportProgress();
				this.currentTask = task;
			}
		}
		else
		{
			// The file is already on the device, so it is counted from the local file length and
			// linked through the size index instead of being uploaded.
			this.LinkToPlaylists(this.currentTaskItem, null);
			FileInfo fileInfo = new FileInfo(filePath);
			this.transferredBytes += fileInfo.Length;
			this.syncedCount++;
			this.transferredCount++;
			this.ReportProgress();
			DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.sourceName, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus.Success, ZALRELIN.UI.DataCollectUtil.TransferFailType.None, this.GetTransferSource(), "");
			this.TransferNext(null, null);
		}
	}

	/// <summary>
	/// Adds the device item matching this file to each of its playlists once, then calls d4 on each
	/// changed playlist. It acts only on an item already removed from waitingItems, and takes the
	/// given item or else the size-index entry for the local file length, so any device item of
	/// equal size counts as the same file. Each playlist gets one entry whatever the count value,
	/// and FileInfo.Length throws if the local file is gone.
	/// </summary>
	private void LinkToPlaylists(NewTunesGo.SyncToDevice.TransferTaskItem taskItem, MediaItem2 mediaItem)
	{
		MediaItem2 item = null;
		FileInfo fileInfo = new FileInfo(taskItem.ImportFileArgs.LocationPath);
		long size = fileInfo.Length;
		if (!this.waitingItems.Contains(taskItem) && taskItem.ImportFileArgs.ItemCounts != null)
		{
			if (mediaItem == null)
			{
				object found = null;
				this.deviceItemsBySize.TryGetValue(size.ToString(), out found);
				item = (found as MediaItem2);
			}
			else
			{
				item = mediaItem;
			}
			if (item != null && taskItem.ImportFileArgs.ItemCounts != null)
			{
				foreach (KeyValuePair<DevicePlaylist2, int> pair in taskItem.ImportFileArgs.ItemCounts)
				{
					bool linked = false;
					foreach (PlaylistEntry entry in (IEnumerable)pair.Key.g())
					{
						if (entry.s().Equals(((IItemIdentity)item).b()))
						{
							linked = true;
							break;
						}
					}
					if (!linked)
					{
						pair.Key.g().Add(((IItemIdentity)item).b());
						((AsyncPlaylistHost)pair.Key).d4(null, null);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only refreshes the displayed file name; byte progress is not taken from this event.
	/// </summary>
	private void OnTransferProgress(object sender, ProgressChangedEventArgs e)
	{
		if (e.UserState is FileStream)
		{
			FileStream fileStream = e.UserState as FileStream;
			this.currentFileName = fileStream.Name;
		}
	}

	/// <summary>
	/// Completion for a folder upload. Result 1 is success: playlist ids are added as many times as
	/// each count says, the byte figures and syncedCount are updated and one quota unit is used. On
	/// failure the entry is removed from currentFolder; error 2 cancels with Backup1, error 3
	/// counts as failed, and other errors are not counted as failed.
	/// </summary>
	private void OnFileTransferCompleted(object sender, TaskEventArgs3 args)
	{
		if (args.e() == (ZALRELIN.Device.SyncResult)1)
		{
			Trace.WriteLine(string.Format("successed Transfer file {0}", this.currentFileName));
			if (args.e() != (ZALRELIN.Device.SyncResult)4)
			{
				if (this.currentMediaItem != null && this.currentRecord.ItemCounts != null)
				{
					foreach (KeyValuePair<DevicePlaylist2, int> current in this.currentRecord.ItemCounts)
					{
						// The id is added Value times per playlist; ImportPlaylists and AddPaths
						// always store a count of 1.
						for (int i = 0; i < current.Value; i++)
						{
							current.Key.g().Add(((IItemIdentity)this.currentMediaItem).b());
						}
						((AsyncPlaylistHost)current.Key).d4(null, null);
					}
				}
				// The category comes from a substring test of the uppercased extension against
				// each uppercased list, in the order string_0, string_1, string_2, and the first
				// list containing it wins.
				string extension = Path.GetExtension(this.currentFileName).ToUpper();
				if (MediaExtensions.string_0.ToUpper().Contains(extension))
				{
					this.musicBytes = this.currentFileSize;
				}
				else if (MediaExtensions.string_1.ToUpper().Contains(extension))
				{
					this.fileBytes = this.currentFileSize;
				}
				else if (MediaExtensions.string_2.ToUpper().Contains(extension))
				{
					this.otherBytes = this.currentFileSize;
				}
				this.transferredBytes += this.currentFileSize;
				this.syncedCount++;
				DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.sourceName, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus.Success, ZALRELIN.UI.DataCollectUtil.TransferFailType.None, this.GetTransferSource(), "");
				this.RaiseSizesReported();
				if (!RegistrationManager.smethod_1())
				{
					RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
				}
			}
		}
		else
		{
			if (this.currentFolder != null)
			{
				DevicePlaylistItem2 fileItem = this.currentMediaItem as DevicePlaylistItem2;
				this.currentFolder.j().Remove(fileItem);
			}
			// Error 2 also sets Status to Cancel, so the next TransferNext call raises the end
			// events and stops.
			if (((DeviceErrorFlags)args).k() == 2)
			{
				Trace.WriteLine(string.Format("Transfer failed file {0} Not EnoughSpace", this.currentFileName));
				this.cancelReason = BackupStage.Backup1;
				this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel;
				DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.sourceName, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus.Fail, ZALRELIN.UI.DataCollectUtil.TransferFailType.NotEnoughSpace, this.GetTransferSource(), "");
				this.failedCount++;
			}
			else if (((DeviceErrorFlags)args).k() == 3)
			{
				this.failedCount++;
				DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.sourceName, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus.Fail, ZALRELIN.UI.DataCollectUtil.TransferFailType.SizeMorethan2G, this.GetTransferSource(), "");
				Trace.WriteLine(string.Format("Transfer failed file {0} 2GB", this.currentFileName));
			}
		}
		// Once the quota runs out the session finishes at once and this file is not added to
		// transferredCount; otherwise the chain moves on to the next file.
		if (!RegistrationManager.smethod_1())
		{
			int limit = 10;
			int remaining = 0;
			RegistrationManager.GetLimits("DropFilesToAndroid", out limit, out remaining);
			if (remaining <= 0)
			{
				this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Finished;
				this.LogDropComplete();
			}
			else
			{
				this.transferredCount++;
				this.ReportProgress();
				this.TransferNext(null, null);
			}
		}
		else
		{
			this.transferredCount++;
			this.ReportProgress();
			this.TransferNext(null, null);
		}
	}

	/// <summary>
	/// Completion for a song upload, with the same flow as OnFileTransferCompleted, except that it
	/// links currentSong, marks the iTunes source item Synced on success and removes the song from
	/// the library on failure.
	/// </summary>
	private void OnSongTransferCompleted(object sender, TaskEventArgs3 args)
	{
		if (args.e() == (ZALRELIN.Device.SyncResult)1)
		{
			Trace.WriteLine(string.Format("Drag successed Synced file {0}", this.currentFileName));
			if (args.e() != (ZALRELIN.Device.SyncResult)4)
			{
				if (this.currentRecord.ItemCounts != null)
				{
					foreach (KeyValuePair<DevicePlaylist2, int> current in this.currentRecord.ItemCounts)
					{
						for (int i = 0; i < current.Value; i++)
						{
							current.Key.g().Add(((IItemIdentity)this.currentSong).b());
						}
						((AsyncPlaylistHost)current.Key).d4(null, null);
					}
				}
				if (this.currentRecord.SourceItem != null)
				{
					this.currentRecord.SourceItem.Synced = true;
				}
				string extension = Path.GetExtension(this.currentFileName).ToUpper();
				if (MediaExtensions.string_0.ToUpper().Contains(extension))
				{
					this.musicBytes = this.currentFileSize;
				}
				else if (MediaExtensions.string_1.ToUpper().Contains(extension))
				{
					this.fileBytes = this.currentFileSize;
				}
				else if (MediaExtensions.string_2.ToUpper().Contains(extension))
				{
					this.otherBytes = this.currentFileSize;
				}
				this.transferredBytes += this.currentFileSize;
				this.syncedCount++;
				DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.sourceName, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus.Success, ZALRELIN.UI.DataCollectUtil.TransferFailType.None, this.GetTransferSource(), "");
				this.RaiseSizesReported();
				if (!RegistrationManager.smethod_1())
				{
					RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
				}
			}
		}
		else
		{
			if (this.currentSong != null)
			{
				this.device.n().n().Remove(this.currentSong);
			}
			if (((DeviceErrorFlags)args).k() == 2)
			{
				Trace.WriteLine(string.Format("Drag failed Synced file {0} Not EnoughSpace", this.currentFileName));
				this.cancelReason = BackupStage.Backup1;
				this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel;
				DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.sourceName, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus.Fail, ZALRELIN.UI.DataCollectUtil.TransferFailType.NotEnoughSpace, this.GetTransferSource(), "");
				this.failedCount++;
			}
			else if (((DeviceErrorFlags)args).k() == 3)
			{
				this.failedCount++;
				DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.sourceName, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus.Fail, ZALRELIN.UI.DataCollectUtil.TransferFailType.SizeMorethan2G, this.GetTransferSource(), "");
				Trace.WriteLine(string.Format("Drag failed Synced file {0} 2GB", this.currentFileName));
			}
		}
		if (!RegistrationManager.smethod_1())
		{
			int limit = 10;
			int remaining = 0;
			RegistrationManager.GetLimits("DropFilesToAndroid", out limit, out remaining);
			if (remaining <= 0)
			{
				this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Finished;
				this.LogDropComplete();
			}
			else
			{
				this.transferredCount++;
				this.ReportProgress();
				this.TransferNext(null, null);
			}
		}
		else
		{
			this.transferredCount++;
			this.ReportProgress();
			this.TransferNext(null, null);
		}
	}

	/// <summary>
	/// Returns folder/fileName, or the first free numbered variant, testing each candidate with d
	/// on j(); the number goes before the extension and is always built from the original name.
	/// With song.mp3 and song1.mp3 both present it tries song.mp3, then song1.mp3, and returns
	/// song2.mp3; when j() is null it returns the plain path.
	/// </summary>
	public string BuildUniquePath(string folder, string fileName)
	{
		string path = folder + "/" + fileName;
		int index = 0;
		while (true)
		{
			index++;
			if (this.device.j() == null || !this.device.j().d(path))
			{
				break;
			}
			path = folder + "/" + Path.GetFileNameWithoutExtension(fileName) + index.ToString() + Path.GetExtension(fileName);
		}
		return path;
	}

	/// <summary>
	/// Uses the same numbering as BuildUniquePath, but a path counts as taken when any song in the
	/// library has it as bn(), and each try rescans the whole library.
	/// </summary>
	private string BuildUniqueSongPath(string folder, string fileName)
	{
		string path = folder + "/" + fileName;
		int index = 0;
		while (true)
		{
			index++;
			bool taken = false;
			foreach (DeviceSong song in (IEnumerable)this.device.n().n())
			{
				if (((MediaFile2)song).bn() == path)
				{
					taken = true;
					break;
				}
			}
			if (!taken)
			{
				return path;
			}
			path = folder + "/" + Path.GetFileNameWithoutExtension(fileName) + index.ToString() + Path.GetExtension(fileName);
		}
	}

	/// <summary>
	/// Sends one file through the q() library. It charges the file size plus 1,048,576 bytes
	/// against availableSpace and stops when less than 52,428,800 bytes remain, picks a media
	/// category, adds the item and records its device id for playlist linking. A file already on
	/// the device counts as synced at once, and any exception counts the file as failed and
	/// handled.
	/// </summary>
	private void SyncFileToIOSDevice(string filePath, NewTunesGo.SyncToDevice.TransferTaskItem taskItem)
	{
		MediaItem2 existing = null;
		try
		{
			this.FixId3Info(taskItem.ImportFileArgs.SourceItem, filePath);
		}
		catch (Exception ex)
		{
			Trace.WriteLine(string.Format("ImportTask SyncFileToiDevice FixID3Info Except {0} {1}", filePath, ex));
		}
		try
		{
			FilePathSource source = new FilePathSource(filePath);
			if (!this.TryFindOnDevice(filePath, out existing))
			{
				// The charge stays even if the file is then refused: with 60 MiB available, a 9
				// MiB file leaves 50 MiB and passes, while a 9.5 MiB file leaves 49.5 MiB and the
				// method returns without counting the file.
				this.availableSpace -= ((IFileSource)source).ar() + 1048576L;
				if (this.availableSpace < 52428800L)
				{
					return;
				}
				ZALRELIN.Device.MediaCategoryType mediaCategoryType = (ZALRELIN.Device.MediaCategoryType)0;
				mediaCategoryType = this.mediaCategory;
				// A category given to the constructor wins; otherwise the iTunes media type maps
				// to a device category, and if that gives 0, GetMediaSubFolder supplies one
				// through its out parameter.
				if (mediaCategoryType == (ZALRELIN.Device.MediaCategoryType)0)
				{
					switch (taskItem.ImportFileArgs.MediaType)
					{
					case ZALRELIN.Common.ItunesMediaItem.MediaCategory.Category1:
						mediaCategoryType = (ZALRELIN.Device.MediaCategoryType)1;
						break;
					case ZALRELIN.Common.ItunesMediaItem.MediaCategory.Category2:
						mediaCategoryType = (ZALRELIN.Device.MediaCategoryType)2;
						break;
					case ZALRELIN.Common.ItunesMediaItem.MediaCategory.Category3:
						mediaCategoryType = (ZALRELIN.Device.MediaCategoryType)128;
						break;
					case ZALRELIN.Common.ItunesMediaItem.MediaCategory.Category4:
						mediaCategoryType = (ZALRELIN.Device.MediaCategoryType)1024;
						break;
					case ZALRELIN.Common.ItunesMediaItem.MediaCategory.Category5:
						mediaCategoryType = (ZALRELIN.Device.MediaCategoryType)256;
						break;
					case ZALRELIN.Common.ItunesMediaItem.MediaCategory.Category6:
						mediaCategoryType = (ZALRELIN.Device.MediaCategoryType)4096;
						break;
					case ZALRELIN.Common.ItunesMediaItem.MediaCategory.Category7:
						mediaCategoryType = (ZALRELIN.Device.MediaCategoryType)2048;
						break;
					default:
						mediaCategoryType = (ZALRELIN.Device.MediaCategoryType)0;
						break;
					}
					if (mediaCategoryType == (ZALRELIN.Device.MediaCategoryType)0)
					{
						this.GetMediaSubFolder(filePath, this.libraryLoader, true, out mediaCategoryType);
					}
				}
				this.currentMediaItem = this.device.q().n().Add(Path.GetFileName(filePath), mediaCategoryType);
				BackgroundTask2 task = null;
				if (this.currentMediaItem != null)
				{
					task = ((MediaFile2)this.currentMediaItem).bu((ContentSource)source, new TaskCompletedHandler(this.OnIOSTaskSyncCompleted), this.currentMediaItem);
					this.currentFileSize = ((IFileSource)source).ar();
					((IProgressReporter)task).cm(new ProgressChangedEventHandler(this.OnTransferProgress));
					// The first item for a TrackID goes into trackIdToDeviceId; path items without
					// a source item, and repeats of a TrackID, go to pendingItemIds.
					if (taskItem.ImportFileArgs.SourceItem != null && !this.trackIdToDeviceId.ContainsKey(taskItem.ImportFileArgs.SourceItem.TrackID))
					{
						this.trackIdToDeviceId.Add(taskItem.ImportFileArgs.SourceItem.TrackID, ((IItemIdentity)this.currentMediaItem).b());
					}
					else
					{
						this.pendingItemIds.Add(((IItemIdentity)this.currentMediaItem).b());
					}
					this.RegisterDeviceItem(this.currentMediaItem);
				}
				this.currentTask = task;
			}
			else
			{
				// The file is already present, so its device id is reused and it is counted
				// without an upload; no completion handler runs for it.
				this.currentFileName = Path.GetFileName(filePath);
				DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.sourceName, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus.Success, ZALRELIN.UI.DataCollectUtil.TransferFailType.None, "Internal", "");
				if (taskItem.ImportFileArgs.SourceItem != null && !this.trackIdToDeviceId.ContainsKey(taskItem.ImportFileArgs.SourceItem.TrackID))
				{
					this.trackIdToDeviceId.Add(taskItem.ImportFileArgs.SourceItem.TrackID, ((IItemIdentity)existing).b());
				}
				else
				{
					this.pendingItemIds.Add(((IItemIdentity)existing).b());
				}
				this.syncedCount++;
				this.transferredCount++;
				this.ReportProgress();
			}
		}
		catch (Exception ex2)
		{
			Logger.b("ImportTask SyncFileToiDevice Except:", ex2);
			this.failedCount++;
			this.transferredCount++;
			this.ReportProgress();
		}
	}

	/// <summary>
	/// Adds the recorded device ids to the device playlists and then commits. With iTunes
	/// playlists, each playlist gets the ids of its tracks from trackIdToDeviceId, skipping ids
	/// already present, so tracks 5 and 9 with only 5 mapped add one entry; otherwise
	/// targetPlaylist gets every pendingItemIds entry. iTunes playlists take priority over
	/// targetPlaylist.
	/// </summary>
	private void CommitPlaylists()
	{
		if (this.device.q() is DeviceSession)
		{
			(this.device.q() as DeviceSession).a();
		}
		try
		{
			if (this.playlists != null && this.playlists.Count > 0)
			{
				foreach (ZALRELIN.Common.iTunesPlaylistItem playlistItem in this.playlists)
				{
					object value = null;
					this.playlistsByKey.TryGetValue(playlistItem.PlayListName + playlistItem.IsSmart.ToString(), out value);
					if (value != null && playlistItem.TrackIDs != null)
					{
						object deviceId = null;
						DevicePlaylist2 devicePlaylist = value as DevicePlaylist2;
						foreach (int trackId in playlistItem.TrackIDs)
						{
							this.trackIdToDeviceId.TryGetValue(trackId, out deviceId);
							if (deviceId != null)
							{
								bool found = false;
								foreach (PlaylistEntry entry in (IEnumerable)devicePlaylist.g())
								{
									if (entry.s().Equals(deviceId))
									{
										found = true;
										break;
									}
								}
								if (!found)
								{
									devicePlaylist.g().Add(deviceId);
								}
							}
						}
						((AsyncPlaylistHost)devicePlaylist).d4(null, null);
					}
				}
			}
			else if (this.targetPlaylist != null)
			{
				foreach (object itemId in this.pendingItemIds)
				{
					if (itemId != null)
					{
						bool found2 = false;
						foreach (PlaylistEntry entry2 in (IEnumerable)this.targetPlaylist.g())
						{
							if (entry2.s().Equals(itemId))
							{
								found2 = true;
								break;
							}
						}
						if (!found2)
						{
							this.targetPlaylist.g().Add(itemId);
						}
					}
				}
				((AsyncPlaylistHost)this.targetPlaylist).d4(null, null);
			}
		}
		finally
		{
			// In finally, so the commit and OnPlaylistsCommitted are requested even if linking
			// threw; this happens only when q() is a DeviceSession.
			if (this.device.q() is DeviceSession)
			{
				DeviceSessionHelper.a(this.device.q() as DeviceSession, new TaskCompletedHandler(this.OnPlaylistsCommitted), null);
			}
		}
	}

	/// <summary>
	/// Ends a session that is not already cancelled; a cancelled one keeps its Cancel status and
	/// the end events it already raised.
	/// </summary>
	private void OnPlaylistsCommitted(object sender, TaskEventArgs3 args)
	{
		if (this.status != NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel)
		{
			this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Finished;
			this.LogDropComplete();
			this.stopwatch.Stop();
			System.Diagnostics.Trace.WriteLine(string.Format(">>>Transfer Need Total Timer = {0}s", this.stopwatch.Elapsed.TotalSeconds));
			this.commitTask = null;
		}
	}

	/// <summary>
	/// Links a file's device item into each playlist in its counts; when no item is given, it takes
	/// the first item of equal size from a linear scan of the q() library. With countWhenDone,
	/// playlists whose f() is false count the file: a new link counts in OnPlaylistCommitted after
	/// d4, and an existing link counts at once. Counting is per playlist, so a file in two such
	/// playlists raises the counters twice, and a file with no playlists counts once.
	/// </summary>
	private void AddToPlaylists(NewTunesGo.SyncToDevice.TransferTaskItem taskItem, MediaItem2 mediaItem, bool countWhenDone)
	{
		MediaItem2 item = null;
		FileInfo fileInfo = new FileInfo(taskItem.ImportFileArgs.LocationPath);
		long size = fileInfo.Length;
		if (taskItem.ImportFileArgs.ItemCounts != null && taskItem.ImportFileArgs.ItemCounts.Count > 0)
		{
			if (mediaItem == null)
			{
				foreach (MediaItem2 candidate in (IEnumerable)this.device.q().n())
				{
					if (((MediaInfo)candidate).bw() == size)
					{
						item = candidate;
						break;
					}
				}
			}
			else
			{
				item = mediaItem;
			}
			if (item != null)
			{
				foreach (KeyValuePair<DevicePlaylist2, int> pair in taskItem.ImportFileArgs.ItemCounts)
				{
					bool linked = false;
					foreach (PlaylistEntry entry in (IEnumerable)pair.Key.g())
					{
						if (entry.s().Equals(((IItemIdentity)item).b()))
						{
							linked = true;
							break;
						}
					}
					if (!linked)
					{
						pair.Key.g().Add(((IItemIdentity)item).b());
						Trace.WriteLine(string.Format(">>>> {0},{1}", ((NamedItem)pair.Key).d1(), ((NamedItem)item).d1()));
						if (countWhenDone && !pair.Key.f())
						{
							((AsyncPlaylistHost)pair.Key).d4(new CommitOptions(this.OnPlaylistCommitted), null);
						}
						else
						{
							((AsyncPlaylistHost)pair.Key).d4(null, null);
						}
					}
					else if (countWhenDone && !pair.Key.f())
					{
						this.CountSynced();
					}
				}
			}
		}
		else if (countWhenDone)
		{
			this.CountSynced();
		}
	}

	/// <summary>
	/// Counts a success that needed no upload or commit.
	/// </summary>
	private void CountSynced()
	{
		this.syncedCount++;
		this.transferredCount++;
		this.ReportProgress();
	}

	/// <summary>
	/// Counts as synced only when the playlist commit reports result 1, and always counts as
	/// handled.
	/// </summary>
	private void OnPlaylistCommitted(object sender, PlaylistResult result)
	{
		if (((TaskEventArgs3)result).e() == (ZALRELIN.Device.SyncResult)1)
		{
			this.syncedCount++;
		}
		this.transferredCount++;
		this.ReportProgress();
	}

	/// <summary>
	/// Completion for one upload started by SyncFileToIOSDevice. Result 1 counts as synced and uses
	/// a quota unit; a cancel (a6 true) removes the device item; any other result calls f on the
	/// item, removes it, shows the error on the UI thread and logs it as NotEnoughSpace. Every
	/// outcome counts as handled and reports progress, running out of quota finishes the session
	/// and calls n on commitTask, and exceptions are logged and swallowed.
	/// </summary>
	private void OnIOSTaskSyncCompleted(object sender, TaskEventArgs3 args)
	{
		try
		{
			MediaItem2 item = null;
			if (((ICancellable)args).a8() != null)
			{
				item = (((ICancellable)args).a8() as MediaItem2);
				if (item != null)
				{
					this.currentFileName = ((MediaFile2)item).bm();
				}
			}
			if (args.e() == (ZALRELIN.Device.SyncResult)1)
			{
				this.syncedCount++;
				DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.sourceName, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus.Success, ZALRELIN.UI.DataCollectUtil.TransferFailType.None, "Internal", "");
				if (!RegistrationManager.smethod_1())
				{
					RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
				}
			}
			else if (((ICancellable)args).a6())
			{
				DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.sourceName, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus.Fail, ZALRELIN.UI.DataCollectUtil.TransferFailType.ManuCancel, "Internal", "");
				this.device.q().n().Remove(item);
			}
			else
			{
				((IDeviceTransfer)item).f();
				this.device.q().n().Remove(item);
				// SafeInvoke runs ShowTransferError on the form, which may set Status to Cancel
				// with Backup3.
				NewTunesGo.TunesGoForm.Instance.SafeInvoke(new TaskCompletedHandler(this.ShowTransferError), new object[]
				{
					sender,
					args
				});
				DataCollectLogger.LogTransferToDevice(this.device.c().x().ToString(), this.sourceName, ZALRELIN.UI.DataCollectUtil.TransferFinishedStatus.Fail, ZALRELIN.UI.DataCollectUtil.TransferFailType.NotEnoughSpace, "Internal", "");
			}
			this.transferredCount++;
			this.ReportProgress();
			if (!RegistrationManager.smethod_1())
			{
				int limit = 10;
				int remaining = 0;
				RegistrationManager.GetLimits("DropFilesToAndroid", out limit, out remaining);
				if (remaining <= 0)
				{
					this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Finished;
					this.LogDropComplete();
					if (this.commitTask != null)
					{
						this.commitTask.n();
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger.b("ImportTask IOSTaskSyncComplete except:", ex);
		}
	}

	/// <summary>
	/// Decides what follows a commit: on cancel, only the playlist commit; below 52,428,800 bytes
	/// available, Cancel with Backup1; while items remain, the next item; otherwise the playlist
	/// commit or Finished.
	/// </summary>
	private void OnIOSCommitCompleted(object sender, TaskEventArgs3 args)
	{
		AppUtil.DiscardMessage(">>>>IOSCommitCompleted");
		GC.Collect();
		if (((ICancellable)args).a6())
		{
			AppUtil.DiscardMessage(">>>>IOSCommitCompleted e.Cancelled = true");
			if (this.playlists != null && this.playlists.Count > 0 || this.targetPlaylist != null)
			{
				this.CommitPlaylists();
			}
			return;
		}
		if (this.availableSpace < 52428800L)
		{
			AppUtil.DiscardMessage(">>>>IOSCommitCompleted CardAvailableSpace < MinSpace");
			this.cancelReason = BackupStage.Backup1;
			this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel;
			this.LogDropComplete();
			this.stopwatch.Stop();
			System.Diagnostics.Trace.WriteLine(string.Format("Transfer Need Total Timer = {0}s", this.stopwatch.Elapsed.TotalSeconds));
			this.commitTask = null;
			return;
		}
		AppUtil.DiscardMessage(string.Format(">>>>IOSCommitCompleted transferedFiles={0} WaitTransferTaskItems.Count ={1} IOSSyncedIndex = {2}:", this.transferredCount, this.waitingItems.Count, this.iosSyncedIndex));
		// More items remain when not every queued item has been handled and iosSyncedIndex is
		// short of the last index; with 5 queued, 3 handled and index 2, 2 < 4, so the next item
		// starts unless Status is Cancel or Finished.
		if (this.transferredCount != this.waitingItems.Count && this.iosSyncedIndex < this.waitingItems.Count - 1)
		{
			AppUtil.DiscardMessage(">>>>IOSCommitCompleted transferedFiles != WaitTransferTaskItems.Count");
			NewTunesGo.DeviceManagerUI.SyncStatusType currentStatus = this.Status;
			if (currentStatus != NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel && currentStatus != NewTunesGo.DeviceManagerUI.SyncStatusType.Finished && this.iosSyncedIndex < this.waitingItems.Count)
			{
				AppUtil.DiscardMessage(">>>>IOSCommitCompleted transferedFiles != WaitTransferTaskItems.Count IOSBeginSync");
				this.SyncNextToIOSDevice(null, null);
			}
			return;
		}
		AppUtil.DiscardMessage(">>>>IOSCommitCompleted transferedFiles == WaitTransferTaskItems.Count");
		if (this.playlists != null && this.playlists.Count > 0 || this.targetPlaylist != null)
		{
			this.CommitPlaylists();
			return;
		}
		this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Finished;
		this.LogDropComplete();
		this.stopwatch.Stop();
		System.Diagnostics.Trace.WriteLine(string.Format(">>>>Transfer Need Total Timer = {0}s", this.stopwatch.Elapsed.TotalSeconds));
		this.commitTask = null;
	}

	/// <summary>
	/// Same ending as the last part of OnIOSCommitCompleted: the playlist commit when there is
	/// anything to link, otherwise Finished with logging and timing.
	/// </summary>
	private void FinishIOSSync()
	{
		if (this.playlists != null && this.playlists.Count > 0 || this.targetPlaylist != null)
		{
			this.CommitPlaylists();
			return;
		}
		this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Finished;
		this.LogDropComplete();
		this.stopwatch.Stop();
		System.Diagnostics.Trace.WriteLine(string.Format(">>>>Transfer Need Total Timer = {0}s", this.stopwatch.Elapsed.TotalSeconds));
		if (this.commitTask != null)
		{
			this.commitTask = null;
		}
	}

	/// <summary>
	/// Public so callers can re-send the current counts; 4 handled of 10 queued gives (4, 10).
	/// </summary>
	public void ReportProgress()
	{
		if (this.progressChanged != null)
		{
			this.progressChanged(this.transferredCount, this.totalFileCount);
		}
	}

	/// <summary>
	/// Builds a message from the error bits of k(): when all bits of 65537 are set it uses the
	/// read-failure text, else when all bits of 65538 are set the playlist warning with the device
	/// name, and any other nonzero value shows an empty message. Every nonzero value cancels with
	/// Backup3 and counts a failure; 0 does nothing.
	/// </summary>
	private void ShowTransferError(object sender, TaskEventArgs3 args)
	{
		string message = string.Empty;
		string displayName = this.device.c().DisplayName;
		if (((DeviceErrorFlags)args).k() != 0)
		{
			if ((((DeviceErrorFlags)args).k() & 65537) == 65537)
			{
				message = WUL.Localization.ML.GetText(MediaConstants.DbKey, MediaConstants.CannotReadIosDeviceText);
			}
			else if ((((DeviceErrorFlags)args).k() & 65538) == 65538)
			{
				message = string.Format(WUL.Localization.ML.GetText(MediaConstants.CdbKey, MediaConstants.SyncPlaylistWarningText), displayName);
			}
			MessageBoxHelper.Show(null, message);
			this.cancelReason = BackupStage.Backup3;
			this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel;
			this.failedCount++;
		}
	}

	/// <summary>
	/// Sends the last per-category sizes, not totals.
	/// </summary>
	private void RaiseSizesReported()
	{
		if (this.sizesReported != null)
		{
			this.sizesReported(new ProgressEventArgs(this.musicBytes, this.fileBytes, this.otherBytes));
		}
	}

	/// <summary>
	/// Writes the summary event; the failed figure is totalFileCount minus syncedCount, so skipped
	/// and unconverted files count as failed, and 10 queued with 7 synced log 3.
	/// </summary>
	private void LogDropComplete()
	{
		KeyValuePair<string, string>[] pairs = new KeyValuePair<string, string>[4];
		pairs[0] = DataCollectLogger.MakePair("Drop_FromWhere", this.fromITunes ? "iTunes" : "PC");
		pairs[1] = DataCollectLogger.MakePair("Drop_FileNum", this.totalFileCount.ToString());
		pairs[2] = DataCollectLogger.MakePair("Drop_Capacity", this.totalSize.ToString());
		pairs[3] = DataCollectLogger.MakePair("Drop_FailedFlies", (this.totalFileCount - this.syncedCount).ToString());
		DataCollectLogger.WriteLog("Drop_Complete", pairs);
	}

	/// <summary>
	/// Writes only when the session was built with collectStats true.
	/// </summary>
	private void LogDropFileType(string fileType)
	{
		if (this.collectDropStats)
		{
			KeyValuePair<string, string>[] pairs = new KeyValuePair<string, string>[1];
			pairs[0] = DataCollectLogger.MakePair("Drop_FliesType", fileType);
			DataCollectLogger.WriteLog("Drop", pairs);
		}
	}

	/// <summary>
	/// Stops everything in flight. The field is set to Cancel first so that loops and handlers
	/// polling Status stop, then the commit, current and conversion tasks are stopped if still
	/// running. Since the field now reads Cancel, the closing test passes unless another thread has
	/// set Syncing since, and the setter raises syncEnded with Backup2, then completed and
	/// statusChanged.
	/// </summary>
	public void Cancel()
	{
		this.cancelReason = BackupStage.Backup2;
		this.status = NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel;
		if (this.commitTask != null && !((IAsyncResult)this.commitTask).IsCompleted)
		{
			System.Diagnostics.Trace.WriteLine(">>>btnCancel_Click IOSCommitTask.Cancel()");
			this.commitTask.n();
		}
		if (this.currentTask != null && !((IAsyncResult)this.currentTask).IsCompleted)
		{
			this.currentTask.n();
		}
		if (this.conversionTask != null && !this.conversionTask.bo())
		{
			((TaskControl)this.conversionTask).f();
		}
		if (this.Status != NewTunesGo.DeviceManagerUI.SyncStatusType.Syncing)
		{
			this.Status = NewTunesGo.DeviceManagerUI.SyncStatusType.Cancel;
		}
	}

	/// <summary>
	/// Adds a handler without a lock: Combine builds a new delegate, CompareExchange stores it only
	/// if the field still holds the value read, and otherwise the loop retries with the newer
	/// value; the other Add and Remove methods below follow the same pattern.
	/// </summary>
	public void AddStatusChanged(DeviceSyncSession.SyncStatusChangedHandler handler)
	{
		DeviceSyncSession.SyncStatusChangedHandler current = this.statusChanged;
		DeviceSyncSession.SyncStatusChangedHandler previous;
		do
		{
			previous = current;
			DeviceSyncSession.SyncStatusChangedHandler value = (DeviceSyncSession.SyncStatusChangedHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange<DeviceSyncSession.SyncStatusChangedHandler>(ref this.statusChanged, value, previous);
		}
		while (current != previous);
	}

	/// <summary>
	/// Removes the handler with the same retry loop; removing one that was never added leaves the
	/// field as it was.
	/// </summary>
	public void RemoveStatusChanged(DeviceSyncSession.SyncStatusChangedHandler handler)
	{
		DeviceSyncSession.SyncStatusChangedHandler current = this.statusChanged;
		DeviceSyncSession.SyncStatusChangedHandler previous;
		do
		{
			previous = current;
			DeviceSyncSession.SyncStatusChangedHandler value = (DeviceSyncSession.SyncStatusChangedHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange<DeviceSyncSession.SyncStatusChangedHandler>(ref this.statusChanged, value, previous);
		}
		while (current != previous);
	}

	/// <summary>
	/// Subscribes to init completion, with the same retry loop as AddStatusChanged.
	/// </summary>
	public void AddInitCompleted(EventHandler handler)
	{
		EventHandler current = this.initCompletedHandler;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler value = (EventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange<EventHandler>(ref this.initCompletedHandler, value, previous);
		}
		while (current != previous);
	}

	public void RemoveInitCompleted(EventHandler handler)
	{
		EventHandler current = this.initCompletedHandler;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler value = (EventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange<EventHandler>(ref this.initCompletedHandler, value, previous);
		}
		while (current != previous);
	}

	/// <summary>
	/// Subscribes to the end event raised with the stop reason.
	/// </summary>
	public void AddSyncEnded(StatusEventHandler handler)
	{
		StatusEventHandler current = this.syncEnded;
		StatusEventHandler previous;
		do
		{
			previous = current;
			StatusEventHandler value = (StatusEventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange<StatusEventHandler>(ref this.syncEnded, value, previous);
		}
		while (current != previous);
	}

	public void RemoveSyncEnded(StatusEventHandler handler)
	{
		StatusEventHandler current = this.syncEnded;
		StatusEventHandler previous;
		do
		{
			previous = current;
			StatusEventHandler value = (StatusEventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange<StatusEventHandler>(ref this.syncEnded, value, previous);
		}
		while (current != previous);
	}

	/// <summary>
	/// Subscribes to (handled, total) progress updates.
	/// </summary>
	public void AddProgressChanged(DeviceSyncSession.SyncProgressHandler handler)
	{
		DeviceSyncSession.SyncProgressHandler current = this.progressChanged;
		DeviceSyncSession.SyncProgressHandler previous;
		do
		{
			previous = current;
			DeviceSyncSession.SyncProgressHandler value = (DeviceSyncSession.SyncProgressHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange<DeviceSyncSession.SyncProgressHandler>(ref this.progressChanged, value, previous);
		}
		while (current != previous);
	}

	public void RemoveProgressChanged(DeviceSyncSession.SyncProgressHandler handler)
	{
		DeviceSyncSession.SyncProgressHandler current = this.progressChanged;
		DeviceSyncSession.SyncProgressHandler previous;
		do
		{
			previous = current;
			DeviceSyncSession.SyncProgressHandler value = (DeviceSyncSession.SyncProgressHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange<DeviceSyncSession.SyncProgressHandler>(ref this.progressChanged, value, previous);
		}
		while (current != previous);
	}

	/// <summary>
	/// Subscribes to the per-category byte size reports.
	/// </summary>
	public void AddSizesReported(DataEventHandler handler)
	{
		DataEventHandler current = this.sizesReported;
		DataEventHandler previous;
		do
		{
			previous = current;
			DataEventHandler value = (DataEventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange<DataEventHandler>(ref this.sizesReported, value, previous);
		}
		while (current != previous);
	}

	public void RemoveSizesReported(DataEventHandler handler)
	{
		DataEventHandler current = this.sizesReported;
		DataEventHandler previous;
		do
		{
			previous = current;
			DataEventHandler value = (DataEventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange<DataEventHandler>(ref this.sizesReported, value, previous);
		}
		while (current != previous);
	}

	/// <summary>
	/// Subscribes to the argument-free end notification raised right after syncEnded.
	/// </summary>
	public void AddCompleted(EventHandler handler)
	{
		EventHandler current = this.completed;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler value = (EventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange<EventHandler>(ref this.completed, value, previous);
		}
		while (current != previous);
	}

	public void RemoveCompleted(EventHandler handler)
	{
		EventHandler current = this.completed;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler value = (EventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange<EventHandler>(ref this.completed, value, previous);
		}
		while (current != previous);
	}
}
