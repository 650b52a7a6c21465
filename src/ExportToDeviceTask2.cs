/*
 * Writes a queue of media items from a device to files and then records them either in the iTunes
 * library through its COM interface (DaemonModel) or in the application's own LibraryService,
 * converting files whose extensions are not listed. Start runs PrepareLibrary in the background to
 * snapshot the iTunes tracks and playlists. OnPrepareCompleted then fixes totalCount and the
 * session type and raises started. RunExport begins ExportNext, which takes one item at a time and
 * either reuses a matching library track or starts a transfer whose completion,
 * OnFileTransferCompleted, calls ExportNext again. currentItem, status and the step counters are
 * shared across these calls, and SetExportStatus ends the run and raises the finished events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using iTunesLib;
using NewTunesGo;
using NewTunesGo.DeviceManagerUI;
using NewTunesGo.Models;
using ZALRELIN.Common;
using ZALRELIN.Conversion;
using ZALRELIN.Device;
using ZALRELIN.UI;
using ZALRELIN.UI.DeviceResources.Files;
using WUL.Localization;
using File = System.IO.File;
using Path = System.IO.Path;
using DataCollectUtil = ZALRELIN.UI.DataCollectUtil;

public partial class ExportToDeviceTask2 : IExportTask
{
	/// <summary>
	/// iTunes tracks keyed by TrackID. PrepareLibrary fills it only in DaemonModel; FindInItunes
	/// and ExistsInItunes read it and match nothing while it is empty.
	/// </summary>
	private Dictionary<int, ItunesMediaItem> objectMap = new Dictionary<int, ItunesMediaItem>();

	private Device3 sourceDevice;

	private string exportFolder;

	/// <summary>
	/// Copy of the current item's ExportType. OnFileTransferCompleted reads it after the
	/// asynchronous transfer ends.
	/// </summary>
	private Priority currentExportType = Priority.Low;

	/// <summary>
	/// Latest background operation: the prepare task, the run task or the file transfer returned by
	/// bt. AbortExport calls n() on whichever one it holds at that moment.
	/// </summary>
	private BackgroundTask2 IConnectionOperation;

	/// <summary>
	/// Queue consumed from index 0 by ExportNext. The constructor keeps the caller's list object
	/// rather than a copy, so that list shrinks as items are taken.
	/// </summary>
	private List<ExportMediaItem> pendingExports;

	/// <summary>
	/// Queue size at preparation time. It is the denominator of progress reports, and ExportNext
	/// applies its existing-file rules only while it is above 0.
	/// </summary>
	private int totalCount = 0;

	private ExportMediaItem currentItem = null;

	private ExportStatusType status;

	private string targetFilePath;

	/// <summary>
	/// failedCount counts failed transfers and conversions, totalStepCount counts items whose
	/// export step succeeded, and currentStepIndex counts every processed item. For example, with 3
	/// items where one transfer fails and two succeed, the counts end at 1, 2 and 3.
	/// </summary>
	private int failedCount = 0;

	private int totalStepCount = 0;

	private int currentStepIndex = 0;

	private ItunesLibraryLoader libraryLoader = null;

	/// <summary>
	/// Last conversion started by ConvertToVideo or ConvertToAudio, kept so AbortExport can call
	/// f() on it.
	/// </summary>
	private ConversionTaskItem conversionTask = null;

	private TrackCache userState = null;

	private string targetName;

	private List<ItunesMediaItem> itunesMediaItems = null;

	private List<iTunesPlaylistItem> itunesPlaylists = null;

	private EventHandler started;

	private ExportStatusChangedHandler statusChanged;

	private StatusEventHandler resultReported;

	private EventHandler finished;

	private ProgressChangedHandler progressChanged;

	/// <summary>
	/// ExportType of the first queued item, fixed in OnPrepareCompleted. SetExportStatus uses it,
	/// not the per-item type, to decide whether to call LibraryService.smethod_4().
	/// </summary>
	private Priority sessionExportType;

	private BackupStage backupStage;

	public ExportToDeviceTask2(Device3 destinationDevice, List<ExportMediaItem> exports, string exportFolderName)
	{
		// OnDeviceRemoved is handed to DeviceManager.b here. SetExportStatus hands a new delegate
		// for the same method to DeviceManager.a on Cancel or Finished.
		DeviceManager.b(new DeviceAction(OnDeviceRemoved));
		sourceDevice = destinationDevice;
		exportFolder = exportFolderName;
		pendingExports = exports;
	}

	/// <summary>
	/// When the reported device is the one this task holds, status becomes Cancel and
	/// SetExportStatus runs its cancel path at once. A running ExportNext sees the cancel before it
	/// takes its next item.
	/// </summary>
	private void OnDeviceRemoved(Device3 destinationDevice)
	{
		if (destinationDevice == sourceDevice)
		{
			status = ExportStatusType.Cancel;
			SetExportStatus(ExportStatusType.Cancel);
		}
	}

	/// <summary>
	/// PrepareLibrary runs as the job and OnPrepareCompleted as the completion. RunExport relies on
	/// totalCount and objectMap, which are set only after this task completes, so it should follow
	/// the started event.
	/// </summary>
	public void Start()
	{
		BackgroundTask task = new BackgroundTask(new JobCallback(PrepareLibrary), null, new TaskCompletedHandler(OnPrepareCompleted), null);
		IConnectionOperation = task;
		task.w();
	}

	private void OnPrepareCompleted(object sender, TaskEventArgs3 args)
	{
		totalCount = pendingExports.Count;
		// Example: a queue whose first item is Normal gives a Normal session; an empty queue gives
		// Low.
		sessionExportType = ((pendingExports.Count <= 0) ? Priority.Low : pendingExports[0].ExportType);
		if (this.started != null)
		{
			this.started(this, null);
		}
		// currentItem is non-null from here on when the queue has items. This lets SetExportStatus
		// log counts even before ExportNext takes an item.
		if (pendingExports.Count > 0)
		{
			currentItem = pendingExports[0];
		}
	}

	/// <summary>
	/// Only DaemonModel builds objectMap and itunesPlaylists; other modes leave them as they are
	/// and use LibraryService instead. The method returns true in every case. When the music path
	/// file exists, ItunesLibraryLoader parses it once and the same loader is reused on later
	/// calls. Otherwise ITunesHelper supplies the items and playlists.
	/// </summary>
	private bool PrepareLibrary(BackgroundTask task, object state)
	{
		if (AppUtil.RunModel == RunModel.DaemonModel)
		{
			if (File.Exists(ItunesLibraryLoader.GetItunesMusicPath()))
			{
				if (libraryLoader != null)
				{
					// objectMap is replaced by the loader's dictionary, not merged with earlier
					// entries.
					objectMap = libraryLoader.GetMediaItems();
					itunesPlaylists = libraryLoader.GetPlaylists();
				}
				else
				{
					libraryLoader = new ItunesLibraryLoader();
					libraryLoader.ParseTracksAndPlaylists(null);
					objectMap = libraryLoader.GetMediaItems();
					itunesPlaylists = libraryLoader.GetPlaylists();
				}
			}
			else
			{
				itunesMediaItems = ITunesHelper.GetAllMedia();
				foreach (ItunesMediaItem item in itunesMediaItems)
				{
					// Each item is keyed by its TrackID so FindInItunes and ExistsInItunes can
					// scan one map in either source case.
					objectMap.Add(item.TrackID, item);
				}
				itunesPlaylists = ITunesHelper.GetAllPlaylists();
			}
		}
		return true;
	}

	void IExportTask.RunExport()
	{
		// ExportNext is registered as the completion handler of a task with no job.
		// IConnectionOperation is assigned only after w() is called on the task.
		BackgroundTask task = new BackgroundTask(new TaskCompletedHandler(ExportNext), null);
		task.w();
		IConnectionOperation = task;
	}

	/// <summary>
	/// Handles one queue item per call. It loops back to itself either directly, when the item is
	/// skipped or already in a library, or through OnFileTransferCompleted after the transfer
	/// started by bt ends. Items are therefore exported strictly one after another.
	/// </summary>
	private void ExportNext(object sender, EventArgs e)
	{
		// When RegistrationManager.smethod_1() is false, the remaining "DropFilesToAndroid" count
		// is checked before each item. At 0 or below the run ends as Finished, not Cancel, and
		// later items stay queued.
		if (!RegistrationManager.smethod_1())
		{
			int limit = 10;
			int remaining = 0;
			RegistrationManager.GetLimits("DropFilesToAndroid", out limit, out remaining);
			if (remaining <= 0)
			{
				SetExportStatus(ExportStatusType.Finished);
				return;
			}
		}
		// imethod_6 returns status, which OnDeviceRemoved and AbortExport set to Cancel, so a
		// cancel takes effect at this item boundary.
		if (((IExportTask)this).imethod_6() == ExportStatusType.Cancel)
		{
			SetExportStatus(ExportStatusType.Cancel);
			return;
		}
		if (pendingExports.Count == 0)
		{
			SetExportStatus(ExportStatusType.Finished);
			return;
		}
		// Only the first item moves status into Exporting, so statusChanged fires once here rather
		// than once per item.
		if (((IExportTask)this).imethod_6() != ExportStatusType.Exporting)
		{
			SetExportStatus(ExportStatusType.Exporting);
		}
		currentItem = pendingExports[0];
		targetName = ((NamedItem)currentItem.Media).d1();
		// The item leaves the queue before its export, so a failure never re-queues it.
		pendingExports.RemoveAt(0);
		bool flag = false;
		currentExportType = currentItem.ExportType;
		int trackId = -1;
		if (currentItem.ExportType == Priority.Normal)
		{
			// Only Normal items are looked up. DaemonModel searches objectMap through
			// FindInItunes; other modes search LibraryService through FindInLibrary, which puts
			// the matched id in trackId.
			flag = ((AppUtil.RunModel == RunModel.DaemonModel) ? FindInItunes() : FindInLibrary(currentItem.Media, out trackId));
		}
		if (!flag)
		{
			if (!Directory.Exists(currentItem.ExportPath))
			{
				Directory.CreateDirectory(currentItem.ExportPath);
			}
			// The file name joins the media's d1() value with the extension of bn(), and
			// DpiScaler.GetSafeFileName cleans it using '_'.
			targetFilePath = Path.Combine(currentItem.ExportPath, DpiScaler.GetSafeFileName(((NamedItem)currentItem.Media).d1() + Path.GetExtension(((MediaFile2)currentItem.Media).bn()), '_'));
			bool flag2 = true;
			// If AskAgain is set and the file exists, Normal items pass through
			// MediaExtensions.smethod_11 with 1 and other items ask the user. If AskAgain is
			// cleared, the remembered answer applies to every file, whether it exists or not.
			if (totalCount > 0)
			{
				if (CopyFileConfirmForm.AskAgain)
				{
					if (File.Exists(targetFilePath))
					{
						if (currentItem.ExportType == Priority.Normal)
						{
							targetFilePath = MediaExtensions.smethod_11(targetFilePath, 1);
						}
						else
						{
							// The prompt runs through TunesGoForm.Instance.SafeInvoke. Cancel
							// skips this item, No sends the path through smethod_11, and any other
							// answer keeps targetFilePath unchanged.
							DialogResult dialogResult = (DialogResult)TunesGoForm.Instance.SafeInvoke(new ConfirmPromptHandler(ConfirmOverwrite), new object[] { targetFilePath });
							if (dialogResult == DialogResult.Cancel)
							{
								flag2 = false;
							}
							else if (dialogResult == DialogResult.No)
							{
								targetFilePath = MediaExtensions.smethod_11(targetFilePath, 1);
							}
						}
					}
				}
				else if (!CopyFileConfirmForm.RememberedAnswer)
				{
					// A remembered false answer applies smethod_11 without checking File.Exists.
					targetFilePath = MediaExtensions.smethod_11(targetFilePath, 1);
				}
			}
			if (flag2)
			{
				// The transfer's completion calls OnFileTransferCompleted, which continues the
				// queue, so this call returns without advancing the counters.
				IConnectionOperation = ((MediaFile2)currentItem.Media).bt(new FileExportTarget(targetFilePath), new TaskCompletedHandler(OnFileTransferCompleted), null);
				return;
			}
			// An item the user cancelled is logged as a success for Normal exports and counted in
			// both step counters before the next item.
			if (currentExportType == Priority.Normal)
			{
				DataCollectLogger.LogTransferToiTunes(sourceDevice, DataCollectUtil.TransferFinishedStatus.Success, DataCollectUtil.TransferFailType.None);
			}
			totalStepCount++;
			currentStepIndex++;
			ReportProgress();
			ExportNext(null, null);
			return;
		}
		// A matching library track exists, so the file is not transferred again.
		if (currentItem.ExportType == Priority.Normal)
		{
			if (AppUtil.RunModel == RunModel.DaemonModel)
			{
				// The already-present iTunes track is added to the wanted playlists. When the file
				// is gone or ExportToItunes returns false, totalStepCount and the usage count stay
				// unchanged, but the item still counts as processed.
				if (File.Exists(currentItem.IniTunesFileName) && ExportToItunes(currentItem.IniTunesFileName))
				{
					totalStepCount++;
					if (!RegistrationManager.smethod_1())
					{
						RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
					}
				}
			}
			else
			{
				// The matched LibraryService id is added to the playlist names FindInLibrary
				// collected.
				AddToPlaylists(trackId);
				totalStepCount++;
				if (!RegistrationManager.smethod_1())
				{
					RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
				}
			}
			DataCollectLogger.LogTransferToiTunes(sourceDevice, DataCollectUtil.TransferFinishedStatus.Success, DataCollectUtil.TransferFailType.None);
		}
		else
		{
			totalStepCount++;
		}
		currentStepIndex++;
		ReportProgress();
		ExportNext(null, null);
	}

	/// <summary>
	/// Runs only when sourceDevice is null or its platform is iOS; the parameter holds a file path,
	/// as File.Exists tests it. The file is opened with ArtworkWriter.a, the media's values are
	/// copied into its MediaTags, and writer.a() is called. A missing file is skipped and any
	/// exception is logged, so callers carry on in both cases.
	/// </summary>
	private void FixId3Info(MediaItem2 media, string exportFolderName)
	{
		if (sourceDevice != null && sourceDevice.c().x() != MobilePlatformID.iOS)
		{
			return;
		}
		try
		{
			if (File.Exists(exportFolderName))
			{
				using (ArtworkWriter writer = ArtworkWriter.a(exportFolderName))
				{
					MediaTags tags = writer.d();
					tags.b(((NamedItem)media).d1());
					tags.b(new string[] { ((AudioInfo)media).b1() });
					tags.e(((AudioInfo)media).b3());
					tags.a(new string[] { ((AudioInfo)media).b5() });
					tags.a((uint)((AudioInfo)media).b7());
					tags.b((uint)((ExtendedTags)(media as DeviceTrack)).n());
					writer.a();
				}
			}
		}
		catch (Exception ex)
		{
			Logger.b(string.Format("ExportToDeviceTask FixID3Info to File Error file:{0} Error:", exportFolderName), ex);
		}
	}

	/// <summary>
	/// Decides the outcome of one transfer. On failure the partial target is deleted and counted.
	/// On success, a Normal item goes to ExportToItunes in DaemonModel; in other modes it is
	/// converted when needed and recorded through TransferMedia. Other items are only counted.
	/// Progress, the usage limit and the next ExportNext call follow in every case.
	/// </summary>
	public void OnFileTransferCompleted(object sender, TaskEventArgs3 args)
	{
		if (args.e() != SyncResult.Success)
		{
			try
			{
				// Removing the target leaves no partial file at the chosen path; delete errors are
				// only traced.
				if (File.Exists(targetFilePath))
				{
					File.Delete(targetFilePath);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine($"ExportMediaCompletedHandler exception: {ex}");
			}
			failedCount++;
			DataCollectLogger.WriteLog("Library_FromDevice_Failed", new[] { DataCollectLogger.MakePair("Library_FromDeviceFail_Reaso", "Read file failed") });
			if (currentExportType == Priority.Normal)
			{
				DataCollectLogger.LogTransferToiTunes(sourceDevice, DataCollectUtil.TransferFinishedStatus.Fail, DataCollectUtil.TransferFailType.ReadFail);
			}
		}
		else if (currentItem.ExportType == Priority.Normal)
		{
			if (AppUtil.RunModel == RunModel.DaemonModel)
			{
				// Tags are rewritten before the file reaches ExportToItunes, but only for items
				// MediaExtensions.IsUnsupportedFormat flags.
				if (MediaExtensions.IsUnsupportedFormat(currentItem.Media))
				{
					FixId3Info(currentItem.Media, targetFilePath);
				}
				if (ExportToItunes(targetFilePath))
				{
					totalStepCount++;
					if (currentExportType == Priority.Normal)
					{
						DataCollectLogger.LogTransferToiTunes(sourceDevice, DataCollectUtil.TransferFinishedStatus.Success, DataCollectUtil.TransferFailType.None);
					}
					if (!RegistrationManager.smethod_1())
					{
						RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
					}
				}
			}
			else
			{
				string text = Path.GetExtension(targetFilePath);
				// Contains on the upper-cased string_5 is a substring test, so an extension counts
				// as listed if its upper-case text appears anywhere in that string.
				if (!MediaExtensions.string_5.ToUpper().Contains(text.ToUpper()))
				{
					string convertedPath = string.Empty;
					// On success ConvertIfNeeded has replaced the exported file with the converted
					// one and put the new path in convertedPath.
					ConvertIfNeeded(targetFilePath, ref convertedPath);
					if (File.Exists(convertedPath))
					{
						TransferMedia(currentItem.Media, convertedPath);
						// FixId3Info runs on the converted file after TransferMedia has recorded
						// it.
						FixId3Info(currentItem.Media, convertedPath);
						DataCollectLogger.LogTransferToiTunes(sourceDevice, DataCollectUtil.TransferFinishedStatus.Success, DataCollectUtil.TransferFailType.None);
						totalStepCount++;
						if (!RegistrationManager.smethod_1())
						{
							RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
						}
					}
					else
					{
						DataCollectLogger.LogTransferToiTunes(sourceDevice, DataCollectUtil.TransferFinishedStatus.Fail, DataCollectUtil.TransferFailType.ConvertFail);
						failedCount++;
					}
				}
				else
				{
					TransferMedia(currentItem.Media, targetFilePath);
					totalStepCount++;
					DataCollectLogger.LogTransferToiTunes(sourceDevice, DataCollectUtil.TransferFinishedStatus.Success, DataCollectUtil.TransferFailType.None);
					if (!RegistrationManager.smethod_1())
					{
						RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
					}
				}
			}
		}
		else
		{
			totalStepCount++;
			if (!RegistrationManager.smethod_1())
			{
				RegistrationManager.ConsumeCount("DropFilesToAndroid", 1);
			}
		}
		currentStepIndex++;
		ReportProgress();
		// The limit is checked again after each transfer, so the run stops as soon as consumption
		// reaches the limit.
		if (!RegistrationManager.smethod_1())
		{
			int limit = 10;
			int remaining = 0;
			RegistrationManager.GetLimits("DropFilesToAndroid", out limit, out remaining);
			if (remaining <= 0)
			{
				SetExportStatus(ExportStatusType.Finished);
				return;
			}
		}
		ExportNext(null, null);
	}

	/// <summary>
	/// Returns true with reportedPercent at -1 when LibraryService.smethod_1() is null. Otherwise a
	/// root-playlist record matches when its track number equals the media's bw() and the file
	/// named by GetDescription() exists. SaveTrackRecord and SaveBasicTrackRecord store bw() as the
	/// track number and the exported path as the description, so this finds earlier exports still
	/// on disk. reportedPercent then holds that record's GetId().
	/// </summary>
	private bool FindInLibrary(MediaItem2 media, out int reportedPercent)
	{
		reportedPercent = -1;
		if (LibraryService.smethod_1() == null)
		{
			return true;
		}
		// Playlist-category names are collected before the search, so AddToPlaylists has targets
		// whether or not a record matches.
		foreach (KeyValuePair<string, MediaCategoryType> inPlaylist in currentItem.InPlaylists)
		{
			if (inPlaylist.Value == MediaCategoryType.Playlist)
			{
				currentItem.ExportToiTunesPlaylist.Add(inPlaylist.Key, inPlaylist.Value);
			}
		}
		foreach (TGPlaylistItem item in LibraryService.smethod_1().GetRoot().method_18())
		{
			ItunesTrack track = LibraryService.smethod_1().GetAt(item.Id);
			if (track != null && track.GetTrackNumber() == ((MediaInfo)media).bw() && File.Exists(track.GetDescription()))
			{
				reportedPercent = track.GetId();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Takes the first objectMap entry whose Size equals the media's bw(); every branch of the
	/// platform test applies that same comparison. The match is stored on currentItem, and only
	/// playlist names whose non-smart iTunes playlist does not yet list that TrackID are kept.
	/// Example: an item in "Road" and "Gym" whose iTunes "Road" already has the track keeps only
	/// "Gym". With no match, every Playlist-category name is kept and IniTunes stays unchanged.
	/// </summary>
	private bool FindInItunes()
	{
		bool result = false;
		currentItem.ExportToiTunesPlaylist.Clear();
		foreach (KeyValuePair<int, ItunesMediaItem> item in objectMap)
		{
			bool flag = false;
			if (sourceDevice.c().x() != MobilePlatformID.iOS)
			{
				if (sourceDevice.c().x() != MobilePlatformID.Android)
				{
					if (((MediaInfo)currentItem.Media).bv() == ZALRELIN.Device.MediaType.Video)
					{
						if (item.Value.Size == ((MediaInfo)currentItem.Media).bw())
						{
							flag = true;
						}
					}
					else if (item.Value.Size == ((MediaInfo)currentItem.Media).bw())
					{
						flag = true;
					}
				}
				else if (item.Value.Size == ((MediaInfo)currentItem.Media).bw())
				{
					flag = true;
				}
			}
			else if (item.Value.Size == ((MediaInfo)currentItem.Media).bw())
			{
				flag = true;
			}
			if (!flag)
			{
				continue;
			}
			result = true;
			currentItem.IniTunes = true;
			currentItem.IniTunesFileName = item.Value.LocationPath;
			currentItem.iTunesTrackId = item.Value.TrackID;
			foreach (KeyValuePair<string, MediaCategoryType> inPlaylist in currentItem.InPlaylists)
			{
				bool flag2 = false;
				if (inPlaylist.Value == MediaCategoryType.Playlist)
				{
					foreach (iTunesPlaylistItem item2 in itunesPlaylists)
					{
						// Only the first non-smart playlist with the matching name is examined.
						// The loop breaks after it whether or not the track was found.
						if (!item2.IsSmart && item2.PlayListName == inPlaylist.Key)
						{
							if (item2.TrackIDs != null)
							{
								foreach (int playlistTrackId in item2.TrackIDs)
								{
									if (playlistTrackId == item.Value.TrackID)
									{
										flag2 = true;
										break;
									}
								}
							}
							break;
						}
					}
					if (!flag2 && !currentItem.ExportToiTunesPlaylist.ContainsKey(inPlaylist.Key))
					{
						currentItem.ExportToiTunesPlaylist.Add(inPlaylist.Key, inPlaylist.Value);
					}
				}
			}
			break;
		}
		if (!result)
		{
			foreach (KeyValuePair<string, MediaCategoryType> inPlaylist2 in currentItem.InPlaylists)
			{
				if (inPlaylist2.Value == MediaCategoryType.Playlist)
				{
					currentItem.ExportToiTunesPlaylist.Add(inPlaylist2.Key, inPlaylist2.Value);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// iOS and Android items get the full record through SaveTrackRecord, with the media cast as
	/// DeviceTrack; other platforms get SaveBasicTrackRecord. Either way the new record's id is
	/// returned.
	/// </summary>
	public int TransferMedia(MediaItem2 media, string exportFolderName)
	{
		if (sourceDevice.c().x() == MobilePlatformID.iOS || sourceDevice.c().x() == MobilePlatformID.Android)
		{
			return SaveTrackRecord(media as DeviceTrack, exportFolderName);
		}
		return SaveBasicTrackRecord(media, exportFolderName);
	}

	/// <summary>
	/// Builds an ItunesTrack from the track's values and takes its id from
	/// LibraryService.smethod_1().IndexOf(record). The record is then added to the root playlist
	/// and a category playlist, and finally to the named playlists through AddToPlaylists.
	/// </summary>
	public int SaveTrackRecord(DeviceTrack deviceTrack, string exportFolderName)
	{
		ItunesTrack record = new ItunesTrack();
		record.SetTitle(((NamedItem)deviceTrack).d1());
		record.SetDescription(exportFolderName);
		record.SetTrackNumber((int)((MediaInfo)deviceTrack).bw());
		record.SetPlayCount((int)(((MediaItem2)deviceTrack).GetDuration() * 1000.0));
		record.SetTempo((short)((((ExtendedTags)deviceTrack).l() * 1000) / 1000));
		record.SetDuration((short)(((ExtendedTags)deviceTrack).j() / 1000));
		record.SetVolume((short)((AudioInfo)deviceTrack).b7());
		record.SetRating(((ExtendedTags)deviceTrack).r());
		record.SetComposer(((ExtendedTags)deviceTrack).af());

		string tags = string.Empty;
		string tags2 = string.Empty;
		string tags3 = string.Empty;
		((ExtendedTags)deviceTrack).ah().a(TagKey.Artist, out tags);
		((ExtendedTags)deviceTrack).ah().a(TagKey.Label, out tags3);
		((ExtendedTags)deviceTrack).ah().a(TagKey.Album, out tags2);
		// The Artist tag is stored as the format and the Album tag as the genre, as
		// SaveBasicTrackRecord does. Both stay empty when the tag is missing.
		record.SetGenre(tags2);
		record.SetFormat(tags);
		record.SetAlbum(((AudioInfo)deviceTrack).b5());
		record.SetDiscNumber(((ExtendedTags)deviceTrack).m());
		record.SetLabel(tags3);
		// The id must be set before AddPlaylistTrack and AddToPlaylists, which refer to the record
		// only by that number.
		record.SetId(LibraryService.smethod_1().IndexOf(record));
		// Runs after the basic setters and sets several of the same fields again, such as tempo,
		// duration, volume, rating, composer, disc number and album. Its values win unless it
		// throws partway.
		WriteTrackExtendedInfo(deviceTrack, record);
		int trackId = record.GetId();
		LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetRoot(), trackId);
		string tags4 = string.Empty;
		// MusicVideo goes into two playlists, GetCurrent and GetQuaternary. Categories without a
		// case stay only in the root playlist.
		switch (((IMediaCategory)deviceTrack).bl())
		{
		case MediaCategoryType.Ringtone:
			if (((ExtendedTags)deviceTrack).ah().a(TagKey.Kind, out tags4))
			{
				record.SetKind(tags4);
				LibraryService.smethod_1().Remove(record);
			}
			LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetSeptenary(), trackId);
			break;
		case MediaCategoryType.Podcast:
			if (((ExtendedTags)deviceTrack).ah().a(TagKey.Kind, out tags4))
			{
				record.SetKind(tags4);
				LibraryService.smethod_1().Remove(record);
			}
			LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetOctonary(), trackId);
			break;
		case MediaCategoryType.Music:
			LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetCurrent(), trackId);
			break;
		case MediaCategoryType.Movie:
			LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetSelected(), trackId);
			break;
		case MediaCategoryType.TVShow:
			LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetDefault(), trackId);
			break;
		case MediaCategoryType.MusicVideo:
			LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetCurrent(), trackId);
			LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetQuaternary(), trackId);
			break;
		case MediaCategoryType.HomeVideo:
			LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetQuinary(), trackId);
			break;
		case MediaCategoryType.Audiobook:
			LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetSenary(), trackId);
			break;
		}
		AddToPlaylists(record.GetId());
		return record.GetId();
	}

	/// <summary>
	/// Optional tags are applied only when the lookup returns true and the value is non-null, so a
	/// missing tag leaves the field as it was. Any exception is traced and stops the copying at
	/// that field, keeping the fields already set.
	/// </summary>
	private void WriteTrackExtendedInfo(DeviceTrack deviceTrack, ItunesTrack record)
	{
		try
		{
			record.SetTempo((short)((((ExtendedTags)deviceTrack).l() * 1000) / 1000));
			record.SetBeatsPerMinute((ushort)((ExtendedTags)deviceTrack).l());
			string tags = string.Empty;
			if (((ExtendedTags)deviceTrack).ah().a(TagKey.SortTitle, out tags) && tags != null)
			{
				record.SetSortTitle(tags);
			}
			string tags2 = string.Empty;
			if (((ExtendedTags)deviceTrack).ah().a(TagKey.Category, out tags2) && tags2 != null)
			{
				record.SetCategory(tags2);
			}
			record.SetIsCompilation(((ExtendedTags)deviceTrack).g());
			record.SetComposer(((ExtendedTags)deviceTrack).af());
			DateTime dateTime = ((IMediaDates)deviceTrack).bx();
			// Any modification date falling on the first day of its year is replaced by
			// DateTime.Now. For example, day 1 becomes the current time, while day 2 is kept.
			if (dateTime.DayOfYear == 1)
			{
				record.SetModified(DateTime.Now);
			}
			else
			{
				record.SetModified(((IMediaDates)deviceTrack).bx());
			}
			record.SetLastPlayed(((IMediaDates)deviceTrack).GetLastPlayDate());
			string tags3 = string.Empty;
			if (((ExtendedTags)deviceTrack).ah().a(TagKey.Lyrics, out tags3) && tags3 != null)
			{
				record.SetLyrics(tags3);
			}
			record.SetStartOffset((short)((ExtendedTags)deviceTrack).o());
			record.SetStopOffset((short)((ExtendedTags)deviceTrack).p());
			string tags4 = string.Empty;
			record.SetAlbum(tags4);
			if (((ExtendedTags)deviceTrack).ah().a(TagKey.Genre, out tags4) && tags4 != null)
			{
				record.SetAlbum(tags4);
			}
			string tags5 = string.Empty;
			if (((ExtendedTags)deviceTrack).ah().a(TagKey.SortArtist, out tags5) && tags5 != null)
			{
				record.SetSortArtist(tags5);
			}
			record.SetReleased(((ExtendedTags)deviceTrack).x());
			record.SetChecked(((MediaItem2)((ExtendedTags)deviceTrack)).GetCreatedTime());
			record.SetBitrate(deviceTrack.GetPlayCountUser());
			record.SetSkipCount(((ExtendedTags)deviceTrack).t());
			record.SetPurchased(((ExtendedTags)deviceTrack).v());
			record.SetFlags((byte)((ExtendedTags)deviceTrack).r());
			record.SetDuration((short)(((ExtendedTags)deviceTrack).j() / 1000));
			record.SetPlays(((ExtendedTags)deviceTrack).w());
			record.SetYear(((ExtendedTags)deviceTrack).b7());
			record.SetScore(((ExtendedTags)deviceTrack).t());
			record.SetDiscNumber(((ExtendedTags)deviceTrack).m());
			record.SetVolume((short)((AudioInfo)deviceTrack).b7());
			string tags6 = string.Empty;
			// A non-empty Show tag sets the grouping. An empty Show tag falls back to b3() only
			// when MediaKind starts with "TV Show", ignoring case. With no Show tag, grouping is
			// left unset.
			if (((ExtendedTags)deviceTrack).ah().a(TagKey.Show, out tags6))
			{
				if (!string.IsNullOrEmpty(tags6))
				{
					record.SetGrouping(tags6);
				}
				else
				{
					string mediaKind = string.Empty;
					if (((ExtendedTags)deviceTrack).ah().a(TagKey.MediaKind, out mediaKind) && mediaKind != null && mediaKind.StartsWith("TV Show", StringComparison.OrdinalIgnoreCase))
					{
						record.SetGrouping(((AudioInfo)deviceTrack).b3());
					}
				}
			}
			record.SetLevel(((ExtendedTags)deviceTrack).q());
			record.SetAdded(((ExtendedTags)deviceTrack).x());
			record.SetRating(((ExtendedTags)deviceTrack).r());
		}
		catch (Exception ex)
		{
			Trace.WriteLine($"ExportTask WriteTrackExIinfo Except {ex.Message}");
		}
	}

	/// <summary>
	/// Sets kind to 1 for Audio and 2 for any other type and stores it with SetRating; a video
	/// gives 2. After the root playlist, Audio goes to GetCurrent and Video to GetSelected, while
	/// other types stay only in the root. Named playlists follow through AddToPlaylists.
	/// </summary>
	public int SaveBasicTrackRecord(MediaItem2 media, string exportFolderName)
	{
		int kind = ((((MediaInfo)media).bv() != ZALRELIN.Device.MediaType.Audio) ? 2 : 1);
		ItunesTrack record = new ItunesTrack();
		record.SetTitle(((NamedItem)media).d1());
		record.SetDescription(exportFolderName);
		record.SetTrackNumber((int)((MediaInfo)media).bw());
		record.SetPlayCount((int)(media.GetDuration() * 1000.0));
		record.SetVolume((short)((AudioInfo)media).b7());
		record.SetRating(kind);
		record.SetAlbum(((AudioInfo)media).b5());
		record.SetGenre(((AudioInfo)media).b3());
		record.SetFormat(((AudioInfo)media).b1());
		record.SetId(LibraryService.smethod_1().IndexOf(record));
		int trackId = record.GetId();
		LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetRoot(), trackId);
		switch (((MediaInfo)media).bv())
		{
		case ZALRELIN.Device.MediaType.Audio:
			LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetCurrent(), trackId);
			break;
		case ZALRELIN.Device.MediaType.Video:
			LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetSelected(), trackId);
			break;
		}
		AddToPlaylists(record.GetId());
		return record.GetId();
	}

	/// <summary>
	/// The parameter reportedPercent carries a library track id. For each name in
	/// ExportToiTunesPlaylist, the playlist whose method_0() equals the name is used, or one is
	/// created, named through method_1 and added to the library. The id is added only when
	/// ContainsTrack is false, so repeated calls add no duplicates. An empty dictionary does
	/// nothing.
	/// </summary>
	private void AddToPlaylists(int reportedPercent)
	{
		if (currentItem.ExportToiTunesPlaylist.Count <= 0)
		{
			return;
		}
		foreach (KeyValuePair<string, MediaCategoryType> exportToiTunesPlaylist in currentItem.ExportToiTunesPlaylist)
		{
			Playlist2 playlist = null;
			using (List<Playlist2>.Enumerator enumerator2 = LibraryService.smethod_1().ListAll().GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					Playlist2 current = enumerator2.Current;
					if (current.method_0() == exportToiTunesPlaylist.Key)
					{
						playlist = current;
						break;
					}
				}
			}
			if (playlist == null)
			{
				playlist = new Playlist2();
				playlist.method_1(exportToiTunesPlaylist.Key);
				LibraryService.AddPlaylistToLibrary(playlist);
				DevicePlaylist2 devicePlaylist = null;
				// A newly created playlist on an iOS device looks for a device playlist with the
				// same d1() name. When f() is true on it, method_21 and method_23 take its d() and
				// e() values; other platforms skip this step.
				if (sourceDevice.c().x() == MobilePlatformID.iOS)
				{
					foreach (DevicePlaylist2 candidate in (IEnumerable)((DeviceLibrary)sourceDevice.q()).p())
					{
						if (((NamedItem)candidate).d1() == playlist.method_0())
						{
							devicePlaylist = candidate;
							break;
						}
					}
				}
				if (devicePlaylist != null && devicePlaylist.f())
				{
					playlist.method_21(devicePlaylist.d());
					playlist.method_23(devicePlaylist.e());
				}
			}
			if (playlist != null && !playlist.ContainsTrack(reportedPercent))
			{
				LibraryService.AddPlaylistTrack(playlist, reportedPercent);
			}
		}
	}

	/// <summary>
	/// Opens one ITunesController for the call. When currentItem.IniTunes was set by FindInItunes,
	/// the file is not added; instead the track with iTunesTrackId is added to each wanted
	/// playlist. Otherwise the file itself is added, converted first when its extension is not in
	/// string_5. Exceptions are traced, and result keeps the value it had reached.
	/// </summary>
	private bool ExportToItunes(string exportFolderName)
	{
		bool result = false;
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				string text = Path.GetExtension(exportFolderName);
				// In this branch result is true when no playlist is wanted, or when any playlist
				// already holds or accepts the track. It is never set back to false here.
				if (currentItem.IniTunes)
				{
					if (currentItem.ExportToiTunesPlaylist.Count > 0)
					{
						foreach (KeyValuePair<string, MediaCategoryType> exportToiTunesPlaylist in currentItem.ExportToiTunesPlaylist)
						{
							IITUserPlaylist iITUserPlaylist = null;
							foreach (IITPlaylist playlist in controller.GetITunesApp().LibrarySource.Playlists)
							{
								if (playlist is IITUserPlaylist iITUserPlaylist2 && iITUserPlaylist2.Name == exportToiTunesPlaylist.Key && !iITUserPlaylist2.Smart)
								{
									iITUserPlaylist = iITUserPlaylist2;
									break;
								}
							}
							if (iITUserPlaylist == null)
							{
								iITUserPlaylist = (IITUserPlaylist)controller.GetITunesApp().CreatePlaylist(exportToiTunesPlaylist.Key);
							}
							bool flag = false;
							foreach (IITTrack track in iITUserPlaylist.Tracks)
							{
								if (track.TrackDatabaseID == currentItem.iTunesTrackId)
								{
									flag = true;
									break;
								}
							}
							if (!flag)
							{
								object trackToAdd = null;
								// The library playlist is scanned for the track object because
								// AddTrack takes the track itself by ref, not its id.
								foreach (IITTrack track2 in controller.GetITunesApp().LibraryPlaylist.Tracks)
								{
									if (track2.TrackDatabaseID == currentItem.iTunesTrackId)
									{
										trackToAdd = track2;
										break;
									}
								}
								if (trackToAdd != null && iITUserPlaylist.AddTrack(ref trackToAdd) != null)
								{
									result = true;
								}
							}
							else
							{
								result = true;
							}
						}
					}
					else
					{
						result = true;
					}
				}
				else
				{
					// A Playlist-category entry matches a non-smart playlist by name. Other
					// categories take the first non-smart playlist of the corresponding
					// SpecialKind, with MusicVideo sharing the Music kind.
					if (currentItem.ExportToiTunesPlaylist.Count > 0)
					{
						foreach (KeyValuePair<string, MediaCategoryType> exportToiTunesPlaylist2 in currentItem.ExportToiTunesPlaylist)
						{
							IITUserPlaylist iITUserPlaylist3 = null;
							foreach (IITPlaylist playlist2 in controller.GetITunesApp().LibrarySource.Playlists)
							{
								if (!(playlist2 is IITUserPlaylist iITUserPlaylist4) || iITUserPlaylist4.Smart)
								{
									continue;
								}
								if (exportToiTunesPlaylist2.Value == MediaCategoryType.Playlist)
								{
									if (iITUserPlaylist4.Name == exportToiTunesPlaylist2.Key)
									{
										iITUserPlaylist3 = iITUserPlaylist4;
										break;
									}
									continue;
								}
								bool flag2 = false;
								switch (exportToiTunesPlaylist2.Value)
								{
								case MediaCategoryType.Ringtone:
									flag2 = iITUserPlaylist4.SpecialKind == ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindRingtones;
									break;
								case MediaCategoryType.Podcast:
									flag2 = iITUserPlaylist4.SpecialKind == ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindPodcasts;
									break;
								case MediaCategoryType.Music:
									flag2 = iITUserPlaylist4.SpecialKind == ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindMusic;
									break;
								case MediaCategoryType.Movie:
									flag2 = iITUserPlaylist4.SpecialKind == ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindMovies;
									break;
								case MediaCategoryType.HomeVideo:
									flag2 = iITUserPlaylist4.SpecialKind == ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindVideos;
									break;
								case MediaCategoryType.TVShow:
									flag2 = iITUserPlaylist4.SpecialKind == ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindTVShows;
									break;
								case MediaCategoryType.MusicVideo:
									flag2 = iITUserPlaylist4.SpecialKind == ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindMusic;
									break;
								}
								if (flag2)
								{
									iITUserPlaylist3 = iITUserPlaylist4;
									break;
								}
							}
							if (iITUserPlaylist3 == null)
							{
								iITUserPlaylist3 = (IITUserPlaylist)controller.GetITunesApp().CreatePlaylist(exportToiTunesPlaylist2.Key);
							}
							// The file is added once for each wanted playlist. A failed conversion
							// sets result to false and a successful add sets it to true, so a
							// later entry's outcome overwrites an earlier one.
							if (MediaExtensions.string_5.ToUpper().Contains(text.ToUpper()))
							{
								if (iITUserPlaylist3.AddFile(exportFolderName) != null)
								{
									result = true;
								}
							}
							else
							{
								string convertedPath = string.Empty;
								if (ConvertIfNeeded(exportFolderName, ref convertedPath))
								{
									// When ExistsInItunes reports true, the entry counts as done
									// without a second AddFile.
									if (!ExistsInItunes(convertedPath))
									{
										if (iITUserPlaylist3.AddFile(convertedPath) != null)
										{
											result = true;
										}
									}
									else
									{
										result = true;
									}
								}
								else
								{
									result = false;
								}
							}
						}
					}
					else if (MediaExtensions.string_5.ToUpper().Contains(text.ToUpper()))
					{
						if (controller.GetITunesApp().LibraryPlaylist.AddFile(exportFolderName) != null)
						{
							result = true;
						}
					}
					else
					{
						string convertedPath2 = string.Empty;
						if (ConvertIfNeeded(exportFolderName, ref convertedPath2))
						{
							if (!ExistsInItunes(convertedPath2))
							{
								IITOperationStatus iITOperationStatus = controller.GetITunesApp().LibraryPlaylist.AddFile(convertedPath2);
								if (iITOperationStatus != null)
								{
									result = true;
								}
							}
							else
							{
								result = true;
							}
						}
						else
						{
							result = false;
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			Trace.WriteLine("export to itunes" + ex.Message);
		}
		return result;
	}

	/// <summary>
	/// Returns true when no file exists at the path, so callers count it as done and skip AddFile.
	/// Otherwise it matches an objectMap entry with the same byte size as the file and a MediaName
	/// equal to the current media's d1(). For example, a 4000000-byte file matches only an entry
	/// whose Size is 4000000 and whose name is equal.
	/// </summary>
	private bool ExistsInItunes(string exportFolderName)
	{
		if (!File.Exists(exportFolderName))
		{
			return true;
		}
		FileInfo fileInfo = new FileInfo(exportFolderName);
		using (Dictionary<int, ItunesMediaItem>.Enumerator enumerator = objectMap.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, ItunesMediaItem> current = enumerator.Current;
				if (current.Value.Size == fileInfo.Length && current.Value.MediaName == ((NamedItem)currentItem.Media).d1())
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The lower-cased extension goes to IsConversionRequired. Its upper-cased form found in
	/// string_1 chooses ConvertToVideo; otherwise ConvertToAudio runs. Success also needs
	/// ReplaceWithConverted to succeed, and convertedPath receives its result path, which is empty
	/// when it fails.
	/// </summary>
	private bool ConvertIfNeeded(string exportFolderName, ref string convertedPath)
	{
		bool flag = false;
		string extension = string.Empty;
		string extensionOriginal = Path.GetExtension(exportFolderName).ToLower();
		if (DpiScaler.IsConversionRequired(extensionOriginal))
		{
			flag = ((!MediaExtensions.string_1.Contains(extensionOriginal.ToUpper())) ? ConvertToAudio(exportFolderName, out extension) : ConvertToVideo(exportFolderName, out extension));
			if (flag)
			{
				string resultPath = string.Empty;
				flag = ReplaceWithConverted(exportFolderName, extension, out resultPath);
				convertedPath = resultPath;
			}
		}
		else
		{
			// A file that DpiScaler.IsConversionRequired does not flag is reported as converted, but
			// convertedPath is left unchanged. Callers that start with an empty convertedPath then
			// test or add an empty path.
			flag = true;
		}
		return flag;
	}

	/// <summary>
	/// Builds the options and keeps the task in conversionTask so AbortExport can reach it. a6() is
	/// read right after w(): false logs a failure and returns false, true sets outputPath to
	/// conversionTask.q(). Any exception returns false with an empty outputPath.
	/// </summary>
	private bool ConvertToVideo(string exportFolderName, out string outputPath)
	{
		try
		{
			bool result = false;
			outputPath = string.Empty;
			ConversionOptions options = new AudioConverterOptions();
			options.a().a(CodecNames.e("AVC "));
			options.a().e(44100);
			options.a().f(2);
			options.a().d(128000);
			options.a().c(CodecNames.e("AAC "));
			options.a().b(CodecNames.e("H264"));
			options.a().a(24.0);
			options.a().c(800000);
			options.a().a(VideoProfile.Baseline);
			options.a().a(((AppPaths)AppServices.a).m().g());
			options.a(AppUtil.UserCacheDirectory());
			conversionTask = new ConversionTaskItem(exportFolderName, options);
			((BackgroundTask)conversionTask).w();
			if (!((TaskControl)conversionTask).a6())
			{
				result = false;
				DataCollectLogger.WriteLog("Convert_Music_Complete", new[] { DataCollectLogger.MakePair("Convert_Music_State", "Converter failed") });
				DataCollectLogger.LogConvertFile(DataCollectUtil.TransferFinishedStatus.Fail, exportFolderName);
				return result;
			}
			outputPath = conversionTask.q();
			result = true;
			DataCollectLogger.WriteLog("Convert_Music_Complete", new[] { DataCollectLogger.MakePair("Convert_Music_State", "Converter Success") });
			DataCollectLogger.LogConvertFile(DataCollectUtil.TransferFinishedStatus.Success, exportFolderName);
			return result;
		}
		catch (Exception ex)
		{
			Trace.WriteLine("DownloadTaskItem Convert Media Error:{0}", ex.ToString());
			outputPath = string.Empty;
			return false;
		}
	}

	/// <summary>
	/// Follows the same steps as ConvertToVideo with "MP3 " codecs and the f() folder. It logs
	/// under the same event names.
	/// </summary>
	private bool ConvertToAudio(string exportFolderName, out string outputPath)
	{
		try
		{
			bool result = false;
			outputPath = string.Empty;
			ConversionOptions options = new AudioConverterOptions();
			options.a().a(CodecNames.e("MP3 "));
			options.a().e(44100);
			options.a().f(2);
			options.a().d(128000);
			options.a().c(CodecNames.e("MP3 "));
			options.a().a(((AppPaths)AppServices.a).m().f());
			options.a(AppUtil.UserCacheDirectory());
			conversionTask = new ConversionTaskItem(exportFolderName, options);
			((BackgroundTask)conversionTask).w();
			if (!((TaskControl)conversionTask).a6())
			{
				result = false;
				DataCollectLogger.WriteLog("Convert_Music_Complete", new[] { DataCollectLogger.MakePair("Convert_Music_State", "Converter failed") });
				DataCollectLogger.LogConvertFile(DataCollectUtil.TransferFinishedStatus.Fail, exportFolderName);
				return result;
			}
			outputPath = conversionTask.q();
			result = true;
			DataCollectLogger.WriteLog("Convert_Music_Complete", new[] { DataCollectLogger.MakePair("Convert_Music_State", "Converter Success") });
			DataCollectLogger.LogConvertFile(DataCollectUtil.TransferFinishedStatus.Success, exportFolderName);
			return result;
		}
		catch (Exception ex)
		{
			Trace.WriteLine("DownloadTaskItem Convert Media Error:{0}", ex.ToString());
			outputPath = string.Empty;
			return false;
		}
	}

	/// <summary>
	/// The result keeps the exported file's folder and name with the converted extension. For
	/// example, song.wma with a converted .mp3 becomes song.mp3. The exported original is deleted
	/// first, and the temporary converted file is deleted last whether or not the copy worked.
	/// </summary>
	private bool ReplaceWithConverted(string exportFolderName, string convertedPath, out string resultPath)
	{
		bool result = false;
		resultPath = string.Empty;
		string text = Path.Combine(Path.GetDirectoryName(exportFolderName), Path.GetFileNameWithoutExtension(exportFolderName)) + Path.GetExtension(convertedPath);
		try
		{
			File.Delete(exportFolderName);
		}
		catch (Exception value)
		{
			Trace.WriteLine(value);
		}
		try
		{
			bool flag;
			// While the candidate exists, the next one is tried with a counter from 1: song.mp3,
			// then song(1).mp3, then song(2).mp3.
			for (int i = 1; (flag = File.Exists(text)) == true; text = Path.Combine(Path.GetDirectoryName(exportFolderName), $"{Path.GetFileNameWithoutExtension(exportFolderName)}({i})" + Path.GetExtension(convertedPath)), i++)
			{
			}
			File.Copy(convertedPath, text, overwrite: true);
			resultPath = text;
			result = true;
		}
		catch (Exception value2)
		{
			Trace.WriteLine(value2);
		}
		try
		{
			File.Delete(convertedPath);
		}
		catch (Exception value3)
		{
			Trace.WriteLine(value3);
		}
		return result;
	}

	/// <summary>
	/// The check box appears only when more than one item was queued. ExportNext reads
	/// CopyFileConfirmForm.AskAgain and RememberedAnswer for later files.
	/// </summary>
	private DialogResult ConfirmOverwrite(string exportFolderName)
	{
		using (CopyFileConfirmForm copyFileConfirmForm = new CopyFileConfirmForm(string.Format(ML.GetText("INF_FileExists", "This file already contains a file named {0}. Do you want to overwrite the existing file?"), Path.GetFileName(exportFolderName))))
		{
			copyFileConfirmForm.ShowCheckBox = totalCount > 1;
			return copyFileConfirmForm.ShowDialog();
		}
	}

	/// <summary>
	/// resultReported receives the stage wrapped in EnumEventArgs before finished is raised with
	/// null arguments.
	/// </summary>
	private void RaiseFinished(BackupStage stage)
	{
		if (resultReported != null)
		{
			resultReported(this, new EnumEventArgs(stage));
		}
		if (this.finished != null)
		{
			this.finished(this, null);
		}
	}

	/// <summary>
	/// Handlers receive the processed count and the queue size; for example, the second of five
	/// items reports (2, 5).
	/// </summary>
	private void ReportProgress()
	{
		if (progressChanged != null)
		{
			progressChanged(currentStepIndex, totalCount);
		}
	}

	/// <summary>
	/// Raises the finished events, marks Cancel so ExportNext stops at the next item, then calls
	/// n() on the current operation and f() on any conversion before SetExportStatus runs its
	/// cancel path.
	/// </summary>
	void IExportTask.AbortExport()
	{
		RaiseFinished(BackupStage.Backup2);
		status = ExportStatusType.Cancel;
		if (IConnectionOperation != null)
		{
			IConnectionOperation.n();
		}
		if (conversionTask != null)
		{
			((TaskControl)conversionTask).f();
		}
		SetExportStatus(ExportStatusType.Cancel);
	}

	/// <summary>
	/// Adds to started without a lock. The combined delegate is stored only if the field still
	/// holds the value read; otherwise the loop retries, so a concurrent add or remove is not lost.
	/// Every add and remove method below uses this same loop.
	/// </summary>
	void IExportTask.imethod_19(EventHandler handler)
	{
		EventHandler eventHandler = started;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value2 = (EventHandler)System.Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref started, value2, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Removes a handler from started, the same event imethod_19 adds to.
	/// </summary>
	void IExportTask.RemovePreparedHandler(EventHandler handler)
	{
		EventHandler eventHandler = started;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value2 = (EventHandler)System.Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref started, value2, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	public void AddStatusChangedHandler(ExportStatusChangedHandler handler)
	{
		ExportStatusChangedHandler gDelegate = statusChanged;
		ExportStatusChangedHandler gDelegate2;
		do
		{
			gDelegate2 = gDelegate;
			ExportStatusChangedHandler value2 = (ExportStatusChangedHandler)System.Delegate.Combine(gDelegate2, handler);
			gDelegate = Interlocked.CompareExchange(ref statusChanged, value2, gDelegate2);
		}
		while ((object)gDelegate != gDelegate2);
	}

	public void RemoveStatusChangedHandler(ExportStatusChangedHandler handler)
	{
		ExportStatusChangedHandler gDelegate = statusChanged;
		ExportStatusChangedHandler gDelegate2;
		do
		{
			gDelegate2 = gDelegate;
			ExportStatusChangedHandler value2 = (ExportStatusChangedHandler)System.Delegate.Remove(gDelegate2, handler);
			gDelegate = Interlocked.CompareExchange(ref statusChanged, value2, gDelegate2);
		}
		while ((object)gDelegate != gDelegate2);
	}

	public void AddResultReportedHandler(StatusEventHandler handler)
	{
		StatusEventHandler gDelegate = resultReported;
		StatusEventHandler gDelegate2;
		do
		{
			gDelegate2 = gDelegate;
			StatusEventHandler value2 = (StatusEventHandler)System.Delegate.Combine(gDelegate2, handler);
			gDelegate = Interlocked.CompareExchange(ref resultReported, value2, gDelegate2);
		}
		while ((object)gDelegate != gDelegate2);
	}

	public void RemoveResultReportedHandler(StatusEventHandler handler)
	{
		StatusEventHandler gDelegate = resultReported;
		StatusEventHandler gDelegate2;
		do
		{
			gDelegate2 = gDelegate;
			StatusEventHandler value2 = (StatusEventHandler)System.Delegate.Remove(gDelegate2, handler);
			gDelegate = Interlocked.CompareExchange(ref resultReported, value2, gDelegate2);
		}
		while ((object)gDelegate != gDelegate2);
	}

	public void AddFinishedHandler(EventHandler handler)
	{
		EventHandler eventHandler = finished;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value2 = (EventHandler)System.Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref finished, value2, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	public void RemoveFinishedHandler(EventHandler handler)
	{
		EventHandler eventHandler = finished;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value2 = (EventHandler)System.Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref finished, value2, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	public void AddProgressChangedHandler(ProgressChangedHandler handler)
	{
		ProgressChangedHandler gDelegate = progressChanged;
		ProgressChangedHandler gDelegate2;
		do
		{
			gDelegate2 = gDelegate;
			ProgressChangedHandler value2 = (ProgressChangedHandler)System.Delegate.Combine(gDelegate2, handler);
			gDelegate = Interlocked.CompareExchange(ref progressChanged, value2, gDelegate2);
		}
		while ((object)gDelegate != gDelegate2);
	}

	public void RemoveProgressChangedHandler(ProgressChangedHandler handler)
	{
		ProgressChangedHandler gDelegate = progressChanged;
		ProgressChangedHandler gDelegate2;
		do
		{
			gDelegate2 = gDelegate;
			ProgressChangedHandler value2 = (ProgressChangedHandler)System.Delegate.Remove(gDelegate2, handler);
			gDelegate = Interlocked.CompareExchange(ref progressChanged, value2, gDelegate2);
		}
		while ((object)gDelegate != gDelegate2);
	}

	/// <summary>
	/// imethod_8 returns sourceDevice, so both platform reads concern the same device. iOS and
	/// Android use the count of q().n(); other platforms sum the counts of n().n() and o().n(). Any
	/// exception yields 0.
	/// </summary>
	private int GetDeviceMediaCount()
	{
		int result = 0;
		try
		{
			Device3 device = ((IExportTask)this).imethod_8();
			if (device != null)
			{
				result = ((device.c().x() != MobilePlatformID.iOS && sourceDevice.c().x() != MobilePlatformID.Android) ? (((ICollection)device.n().n()).Count + ((System.Collections.ICollection)device.o().n()).Count) : ((ICollection)device.q().n()).Count);
			}
		}
		catch
		{
		}
		return result;
	}

	ExportStatusType IExportTask.imethod_6()
	{
		return status;
	}

	/// <summary>
	/// Stores the new status, and only Cancel and Finished end the run. Both may call
	/// LibraryService.smethod_4() in FormModel for Normal sessions, log totals when currentItem is
	/// set, pass OnDeviceRemoved to DeviceManager.a, and raise the finished events. Cancel uses
	/// Backup2 and Finished uses Backup0.
	/// </summary>
	public void SetExportStatus(ExportStatusType newStatus)
	{
		status = newStatus;
		switch (status)
		{
		case ExportStatusType.Cancel:
			if (AppUtil.RunModel == RunModel.FormModel && sessionExportType == Priority.Normal)
			{
				LibraryService.smethod_4();
			}
			if (currentItem != null)
			{
				DataCollectLogger.WriteLog("Export_Complete", new[] { DataCollectLogger.MakePair("Export_Flies", totalCount.ToString()), DataCollectLogger.MakePair("Export_Playlist", currentItem.ExportToiTunesPlaylist.Count.ToString()), DataCollectLogger.MakePair("device_musiccount", GetDeviceMediaCount().ToString()) });
			}
			DeviceManager.a(new DeviceAction(OnDeviceRemoved));
			RaiseFinished(BackupStage.Backup2);
			break;
		case ExportStatusType.Finished:
			if (AppUtil.RunModel == RunModel.FormModel && sessionExportType == Priority.Normal)
			{
				LibraryService.smethod_4();
			}
			if (currentItem != null)
			{
				DataCollectLogger.WriteLog("Export_Complete", new[] { DataCollectLogger.MakePair("Export_Flies", totalCount.ToString()), DataCollectLogger.MakePair("Export_Playlist", currentItem.ExportToiTunesPlaylist.Count.ToString()), DataCollectLogger.MakePair("device_musiccount", GetDeviceMediaCount().ToString()) });
			}
			DeviceManager.a(new DeviceAction(OnDeviceRemoved));
			RaiseFinished(BackupStage.Backup0);
			break;
		}
		// statusChanged fires for every status passed in, including Exporting.
		if (this.statusChanged != null)
		{
			this.statusChanged(newStatus);
		}
	}

	/// <summary>
	/// imethod_1 to imethod_4 return totalCount, currentStepIndex, totalStepCount and failedCount
	/// in that order.
	/// </summary>
	int IExportTask.imethod_1()
	{
		return totalCount;
	}

	int IExportTask.imethod_2()
	{
		return currentStepIndex;
	}

	int IExportTask.imethod_3()
	{
		return totalStepCount;
	}

	public Priority GetSessionExportType()
	{
		return sessionExportType;
	}

	/// <summary>
	/// userState is only stored here and returned by GetUserState; nothing else in this class reads
	/// it.
	/// </summary>
	public void SetUserState(TrackCache state)
	{
		userState = state;
	}

	public TrackCache GetUserState()
	{
		return userState;
	}

	Priority IExportTask.imethod_0()
	{
		return GetSessionExportType();
	}

	string IExportTask.imethod_5()
	{
		return targetName;
	}

	Device3 IExportTask.imethod_8()
	{
		return sourceDevice;
	}

	int IExportTask.imethod_4()
	{
		return failedCount;
	}

	/// <summary>
	/// backupStage is only set through imethod_10. RaiseFinished passes its own stage values rather
	/// than this field.
	/// </summary>
	BackupStage IExportTask.imethod_9()
	{
		return backupStage;
	}

	void IExportTask.imethod_10(BackupStage stage)
	{
		backupStage = stage;
	}
}
