/*
 * Presents one track row in a list view, either for a track already in the library or for a file
 * being imported from disk or from a connected device. Library rows are filled once from the model
 * through the objectMap column layout. Import rows start as const_1 and move through export,
 * conversion and library-add steps, and each step sets status and calls UpdateStatus. UpdateStatus
 * routes every change into ApplyStatus through the view's SafeInvoke, and ApplyStatus calls
 * NotifyFinished on each terminal status so the completedHandler passed in learns that the import
 * ended. Model property changes and view events are mapped back onto sub-items by column name,
 * with subscriptions added in OnBound and removed in OnUnbound.
 */
using NewTunesGo.Controls;
using NewTunesGo.iTunesLibraryManager.Models;
using NewTunesGo.iTunesLibraryManager.Views;
using NewTunesGo.MediaPlay;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Syromex.iTunes;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Conversion;
using ZALRELIN.Device;
using ZALRELIN.Common;

public partial class TrackController : PresenterBase<TrackModel, iTunesResourcesListItem>
{
	/// <summary>
	/// Binds an existing library track. No trackList is stored, and origin keeps its default value.
	/// </summary>
	public TrackController(TrackModel model, iTunesResourcesListItem view) : base(model, view)
	{
		// The row keeps a back-reference to its controller in Tag.
		view.Tag = this;
		this.status = ImportStatus.const_0;
		this.mediaDirectory = Path.Combine(ITunesLibraryHelper.MediaFolder(), "GarbeMexMusic Medias");
		this.InitializeLibraryItem();
	}

	/// <summary>
	/// Same as the library-row constructor, but it keeps the owning list, which IsLibraryTrack,
	/// IsTransferable and ShowFixMediaInfoButton read.
	/// </summary>
	public TrackController(TrackModel model, iTunesResourcesListItem view, TrackListModel trackList) : base(model, view)
	{
		view.Tag = this;
		this.status = ImportStatus.const_0;
		this.trackList = trackList;
		this.mediaDirectory = Path.Combine(ITunesLibraryHelper.MediaFolder(), "GarbeMexMusic Medias");
		this.InitializeLibraryItem();
	}

	/// <summary>
	/// Import from a file on disk: origin Status1, status const_1 (waiting). Nothing starts here;
	/// StartImport begins the work.
	/// </summary>
	public TrackController(TrackModel model, iTunesResourcesListItem view, string filePath, TrackListModel trackList, TaskCompletedHandler completedHandler) : base(model, view)
	{
		this.subItemMap = new Dictionary<string, GCustomListViewSubItem>();
		this.completedHandler = completedHandler;
		this.filePath = filePath;
		this.trackList = trackList;
		this.status = ImportStatus.const_1;
		view.Tag = this;
		this.origin = global::Status.Status1;
		(view.lstSubStatus as GControl).Text = ML.GetText("INF_Waiting", "Waiting");
		this.mediaDirectory = Path.Combine(ITunesLibraryHelper.MediaFolder(), "GarbeMexMusic Medias");
		// needsConversion takes the result of IsSupportedExtension for the path. RunImport reads
		// it through NeedsConversion to choose between ConvertToMp3 and AddFileToLibrary.
		this.needsConversion = MediaPathHelper.IsSupportedExtension(filePath);
		// The sub-items must exist before UpdateStatus(0), because ApplyStatus for const_1 fills
		// them by Name.
		this.InitializeImportItem();
		this.UpdateStatus(0);
	}

	/// <summary>
	/// Import from a device item: origin Status2. targetName and sourceDevice are used after the
	/// export by AddToTargetPlaylist and LoadTrackFromFile.
	/// </summary>
	public TrackController(TrackModel model, iTunesResourcesListItem view, MediaItem2 mediaItem, string targetName, Device3 device, TrackListModel trackList, TaskCompletedHandler completedHandler) : base(model, view)
	{
		this.subItemMap = new Dictionary<string, GCustomListViewSubItem>();
		this.completedHandler = completedHandler;
		this.mediaItem = mediaItem;
		this.trackList = trackList;
		this.status = ImportStatus.const_1;
		view.Tag = this;
		this.origin = global::Status.Status2;
		this.targetName = targetName;
		this.sourceDevice = device;
		(view.lstSubStatus as GControl).Text = ML.GetText("INF_Waiting", "Waiting");
		this.mediaDirectory = Path.Combine(ITunesLibraryHelper.MediaFolder(), "GarbeMexMusic Medias");
		// Checks the extension of the item's bm() value. OnExportCompleted repeats the check on
		// the exported file path.
		this.needsConversion = MediaPathHelper.IsSupportedExtension(((MediaFile2)mediaItem).bm());
		this.InitializeImportItem();
		this.UpdateStatus(0);
	}

	/// <summary>
	/// The cache file is named after the track id; for example, id 42 gives 42.jpg inside the
	/// artwork cache directory.
	/// </summary>
	private string ThumbnailPath
	{
		get
		{
			string text = AppUtil.ArtworkCacheDirectory();
			return Path.Combine(text, base.GetModel().OriginalObj.GetId() + ".jpg");
		}
	}

	/// <summary>
	/// Nothing happens when a model is attached; the constructors and the status updates fill the
	/// view.
	/// </summary>
	protected override void OnModelAttached()
	{
	}

	/// <summary>
	/// Fills a library row from the model. The column layout is looked up for the model's category
	/// only while objectMap is still null.
	/// </summary>
	private void InitializeLibraryItem()
	{
		if (this.objectMap == null)
		{
			this.objectMap = ColumnLayouts.smethod_0(base.GetModel().iTunesResType);
		}
		base.GetView().ID = base.GetModel().ID;
		base.GetView().Path = base.GetModel().OriginalObj.GetDescription();
		base.GetView().TotalTime = base.GetModel().OriginalObj.GetPlayCount();
		base.GetView().ItemFileSize = base.GetModel().OriginalObj.GetTrackNumber();
		base.GetView().FileName = this.ThumbnailPath;
		// Category const_16 rebuilds every sub-item, including index 0, and returns early, so it
		// skips the row text, the large-icon image and the missing-file check below.
		if (base.GetModel().iTunesResType == CategoryKind.const_16)
		{
			base.GetView().SubItems.Clear();
			base.GetView().SafeInvoke(new MethodInvoker(this.BuildAllSubItems));
			return;
		}
		// Other categories build sub-items from index 1 and use WrapperObj.string_0 as the row
		// text.
		base.GetView().SafeInvoke(new MethodInvoker(this.BuildSubItems));
		base.GetView().Text = base.GetModel().WrapperObj.string_0;
		base.GetView().SubItems[0].Text = string.Empty;
		// In large-icon view, the first entry of WrapperObj.method_1(), if there is one, replaces
		// the ThumbnailPath set above.
		if (base.GetView().View == View.LargeIcon && base.GetModel().WrapperObj.method_1().Count > 0)
		{
			base.GetView().FileName = base.GetModel().WrapperObj.method_1()[0];
			base.GetView().Update();
		}
		base.GetView().SafeInvoke(new MethodInvoker(this.UpdateFileMissingImage));
	}

	/// <summary>
	/// Creates sub-items for an import row from the layout of the list's category; ApplyStatus
	/// writes their text later.
	/// </summary>
	private void InitializeImportItem()
	{
		if (this.objectMap == null)
		{
			this.objectMap = ColumnLayouts.smethod_0(this.trackList.ItemSource());
		}
		foreach (KeyValuePair<int, KeyValuePair<string, string>> keyValuePair in this.objectMap)
		{
			// Entry 0 is skipped, as in BuildSubItems. Each sub-item is inserted at its objectMap
			// key, so the keys decide the column order.
			if (keyValuePair.Key != 0)
			{
				GCustomListViewSubItem item = this.CreateSubItem(keyValuePair.Value.Key, keyValuePair.Value.Value);
				base.GetView().SubItems.Insert(keyValuePair.Key, item);
			}
		}
		// Copies the text of sub-item 1, which CreateSubItem has not set, then clears the text of
		// sub-item 0; ApplyStatus writes the real name later.
		base.GetView().Text = base.GetView().SubItems[1].Text;
		base.GetView().SubItems[0].Text = string.Empty;
	}

	/// <summary>
	/// Builds a sub-item of the type named in the layout and names it after its column, so
	/// ApplyStatus and RefreshSubItemTexts can find it by Name. An unknown type name falls back to
	/// a plain GCustomListViewSubItem, and every result gets Width 500.
	/// </summary>
	private GCustomListViewSubItem CreateSubItem(string typeName, string name)
	{
		GCustomListViewSubItem gcustomListViewSubItem;
		switch (typeName)
		{
		case "ButtonCustomListViewSubItem":
			// The edit button starts hidden and forwards its clicks to the view's OnEditClicked.
			gcustomListViewSubItem = new ButtonCustomListViewSubItem
			{
				Name = name,
				Visible = false,
				ButtonSize = new Size(20, 20)
			};
			(gcustomListViewSubItem as ButtonCustomListViewSubItem).Click += base.GetView().OnEditClicked;
			break;
		case "ButtonTextCustomListViewSubItem":
			// The search button starts hidden. Its click goes to OnSearchButtonClick, which acts
			// only when CanSearchOnline is true.
			gcustomListViewSubItem = new ButtonTextCustomListViewSubItem
			{
				ButtonVisible = false,
				ButtonSize = new Size(20, 20)
			};
			gcustomListViewSubItem.Name = name;
			(gcustomListViewSubItem as ButtonTextCustomListViewSubItem).ButtonClick += this.OnSearchButtonClick;
			break;
		case "CheckBoxCustomListViewSubItem":
			gcustomListViewSubItem = new CheckBoxCustomListViewSubItem
			{
				Name = name,
				Size = new Size(39, 33),
				Checked = false
			};
			break;
		case "TextEditCustomListViewSubItem":
			gcustomListViewSubItem = new TextEditCustomListViewSubItem
			{
				Name = name
			};
			break;
		case "ComboBoxCustomListViewSubItem":
			gcustomListViewSubItem = new ComboBoxCustomListViewSubItem
			{
				Name = name
			};
			break;
		default:
			gcustomListViewSubItem = new GCustomListViewSubItem();
			gcustomListViewSubItem.Name = name;
			break;
		}
		gcustomListViewSubItem.Width = 500;
		return gcustomListViewSubItem;
	}

	/// <summary>
	/// Every status change passes through here. The progress value is captured in the closure, and
	/// ApplyStatus runs through the view's SafeInvoke, reading this.status at the moment it runs.
	/// </summary>
	private void UpdateStatus(int progress)
	{
		base.GetView().SafeInvoke(new MethodInvoker(() => this.ApplyStatus(progress)));
	}

	/// <summary>
	/// Called by ApplyStatus for each terminal status. For a device import that did not end in
	/// const_12, and only while RegistrationManager.smethod_1() is false, ConsumeCount is called
	/// with -1 for the DropFilesToAndroid counter. The handler then receives this controller as
	/// sender and null arguments.
	/// </summary>
	private void NotifyFinished()
	{
		if (this.status != ImportStatus.const_12 && this.origin == global::Status.Status2 && !RegistrationManager.smethod_1())
		{
			RegistrationManager.ConsumeCount("DropFilesToAndroid", -1);
		}
		if (this.completedHandler != null)
		{
			this.completedHandler(this, null);
		}
	}

	/// <summary>
	/// Runs RunImport on a new BackgroundTask started through w(); the rest of the import proceeds
	/// through callbacks.
	/// </summary>
	public void StartImport()
	{
		new BackgroundTask(new JobCallback(this.RunImport), null).w();
	}

	/// <summary>
	/// Chooses the first step by origin and returns true in every case, so outcomes are reported
	/// only through status. Any origin other than Status1 and Status2 does nothing.
	/// </summary>
	private bool RunImport(BackgroundTask task, object state)
	{
		Status genum = this.origin;
		if (genum != global::Status.Status1)
		{
			if (genum == global::Status.Status2)
			{
				this.ExportFromDevice();
			}
		}
		else
		{
			FileInfo fileInfo = new FileInfo(this.filePath);
			// An empty file ends at once in const_13 (add failed), without any conversion.
			if (fileInfo.Length != 0L)
			{
				if (this.NeedsConversion())
				{
					this.ConvertToMp3(this.filePath);
				}
				else
				{
					this.AddFileToLibrary(this.filePath);
				}
			}
			else
			{
				this.status = ImportStatus.const_13;
				this.UpdateStatus(0);
			}
		}
		return true;
	}

	/// <summary>
	/// Copies the device item into mediaDirectory and replaces filePath with the destination, which
	/// OnExportCompleted later converts or loads.
	/// </summary>
	private void ExportFromDevice()
	{
		if (!Directory.Exists(this.mediaDirectory))
		{
			Directory.CreateDirectory(this.mediaDirectory);
		}
		// The destination name is d1() plus the extension of bn(), passed through GetSafeFileName
		// with '_'.
		this.filePath = Path.Combine(this.mediaDirectory, DpiScaler.GetSafeFileName(((NamedItem)this.mediaItem).d1() + Path.GetExtension(((MediaFile2)this.mediaItem).bn()), '_'));
		// When the path already exists, the path returned by smethod_11(path, 1) is used instead.
		if (File.Exists(this.filePath))
		{
			this.filePath = MediaExtensions.smethod_11(this.filePath, 1);
		}
		// Completion goes to OnExportCompleted. Progress is hooked only when bt returns a task.
		BackgroundTask2 task = ((MediaFile2)this.mediaItem).bt(new FileExportTarget(this.filePath), new TaskCompletedHandler(this.OnExportCompleted), null);
		if (task != null)
		{
			task.cm(new ProgressChangedEventHandler(this.OnExportProgress));
		}
	}

	/// <summary>
	/// Export progress sets const_4, one of the two statuses for which ApplyStatus shows the
	/// progress image and the transferring text.
	/// </summary>
	private void OnExportProgress(object sender, ProgressChangedEventArgs e)
	{
		this.status = ImportStatus.const_4;
		this.OnProgressChanged(new ProgressWithFlagsEventArgs(e.ProgressPercentage, null));
	}

	/// <summary>
	/// A result of 1 counts as success. On any other result, the partly written file is deleted (a
	/// failed delete is only traced) and the row ends in const_3.
	/// </summary>
	public void OnExportCompleted(object sender, TaskEventArgs3 e)
	{
		if (e.e() != (SyncResult)1)
		{
			try
			{
				if (File.Exists(this.filePath))
				{
					File.Delete(this.filePath);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(string.Format("ExportMediaCompletedHandler exception: {0}", ex));
			}
			this.status = ImportStatus.const_3;
			this.UpdateStatus(0);
			return;
		}
		// const_5 marks the export as done. The file is then converted when IsSupportedExtension
		// is true; otherwise it is loaded directly as a library track.
		this.status = ImportStatus.const_5;
		this.UpdateStatus(0);
		if (MediaPathHelper.IsSupportedExtension(this.filePath))
		{
			this.ConvertToMp3(this.filePath);
			return;
		}
		ItunesTrack track = this.LoadTrackFromFile(this.mediaItem, this.filePath);
		this.AddLoadedTrack(track);
	}

	/// <summary>
	/// A loaded track joins the list's playlist and the target playlist and ends in success
	/// (const_12); no track ends in add failure (const_13).
	/// </summary>
	private void AddLoadedTrack(ItunesTrack track)
	{
		if (track != null)
		{
			TrackModel trackModel = new TrackModel(track.GetId(), track, this.trackList.ItemSource());
			base.SetModel(trackModel);
			trackModel.Tag = base.GetView();
			LibraryService.AddPlaylistTrack(this.trackList.Playlist(), track.GetId());
			// Tracks added to a playlist of kind const_4 are also added to the list that GetCurrent
			// returns.
			if (this.trackList.Playlist().method_25() == PlaylistKind.const_4)
			{
				LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetCurrent(), track.GetId());
			}
			this.AddToTargetPlaylist(track.GetId());
			this.status = ImportStatus.const_12;
			this.UpdateStatus(0);
			return;
		}
		this.status = ImportStatus.const_13;
		this.UpdateStatus(0);
	}

	/// <summary>
	/// Picks the lookup by the platform id of the source device: ids 2 and 128 use smethod_13 with
	/// the item cast as DeviceTrack, and all others use FindCopiedTrack. It needs sourceDevice,
	/// which only the device-import constructor sets.
	/// </summary>
	public ItunesTrack LoadTrackFromFile(MediaItem2 item, string path)
	{
		if (this.sourceDevice.c().x() != (MobilePlatformID)2 && this.sourceDevice.c().x() != (MobilePlatformID)128)
		{
			return LibraryService.FindCopiedTrack(item, path);
		}
		return LibraryService.smethod_13(item as DeviceTrack, path);
	}

	/// <summary>
	/// Puts the track into the playlist named targetName, creating that playlist when no library
	/// playlist has exactly that name. Nothing happens when targetName is null or empty.
	/// </summary>
	private void AddToTargetPlaylist(int trackId)
	{
		if (string.IsNullOrEmpty(this.targetName))
		{
			return;
		}
		Playlist2 playlist = null;
		// Uses the first playlist whose method_0() equals targetName by an ordinal, case-sensitive
		// string comparison.
		using (List<Playlist2>.Enumerator enumerator = LibraryService.smethod_1().ListAll().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Playlist2 candidate = enumerator.Current;
				if (candidate.method_0() == this.targetName)
				{
					playlist = candidate;
					break;
				}
			}
		}
		if (playlist == null)
		{
			// A new playlist is named, added to the library and, for platform id 2 only, matched
			// to a device playlist of the same name.
			playlist = new Playlist2();
			playlist.method_1(this.targetName);
			LibraryService.AddPlaylistToLibrary(playlist);
			DevicePlaylist2 devicePlaylist = null;
			if (this.sourceDevice.c().x() == (MobilePlatformID)2)
			{
				foreach (DevicePlaylist2 candidate in (IEnumerable)((DeviceLibrary)this.sourceDevice.q()).p())
				{
					if (candidate.d1() == playlist.method_0())
					{
						devicePlaylist = candidate;
						break;
					}
				}
			}
			// The values d() and e() are copied from the device playlist only when one matched and
			// its f() is true.
			if (devicePlaylist != null && devicePlaylist.f())
			{
				playlist.method_21(devicePlaylist.d());
				playlist.method_23(devicePlaylist.e());
			}
		}
		// ContainsTrack keeps the track from being added twice when the playlist already existed.
		if (playlist != null && !playlist.ContainsTrack(trackId))
		{
			LibraryService.AddPlaylistTrack(playlist, trackId);
		}
	}

	/// <summary>
	/// Starts a conversion to MP3 in GetConvertFolder(). The task is kept in conversionTask so the
	/// completion handlers can read the output path through q(). Any exception during setup ends
	/// the row in const_9 (conversion failed).
	/// </summary>
	private void ConvertToMp3(string sourcePath)
	{
		try
		{
			ConversionOptions options = new AudioConverterOptions();
			options.a().a(CodecNames.e("MP3 "));
			options.a().e(44100);
			options.a().f(2);
			options.a().d(128000);
			options.a().c(CodecNames.e("MP3 "));
			options.a().a(((AppPaths)AppServices.a).m().f());
			options.a(MediaPathHelper.GetConvertFolder());
			this.conversionTask = new ConversionTaskItem(sourcePath, options);
			// Both handlers are attached before w() starts the task, so the task's first events
			// already reach them.
			this.conversionTask.cm(new ProgressChangedEventHandler(this.OnConversionProgress));
			this.conversionTask.co(new TaskCompletedHandler(this.OnConversionCompleted));
			this.conversionTask.w();
		}
		catch (Exception ex)
		{
			Logger.b("ImportPcMediaTask ConvertToMp3 Error:", ex);
			this.status = ImportStatus.const_9;
			this.UpdateStatus(0);
		}
	}

	/// <summary>
	/// Same flow as ConvertToMp3, but with the WAV and PCM codec names and a fixed WAV value in
	/// place of the AppServices setting. Setup errors also end in const_9.
	/// </summary>
	private void ConvertToWav(string sourcePath)
	{
		try
		{
			ConversionOptions options = new AudioConverterOptions();
			options.a().a(CodecNames.e("WAV "));
			options.a().e(44100);
			options.a().f(2);
			options.a().d(128000);
			options.a().c(CodecNames.e("PCM "));
			options.a().a("WAV");
			options.a(MediaPathHelper.GetConvertFolder());
			this.conversionTask = new ConversionTaskItem(sourcePath, options);
			this.conversionTask.cm(new ProgressChangedEventHandler(this.OnConversionProgress));
			this.conversionTask.co(new TaskCompletedHandler(this.OnConversionCompleted));
			this.conversionTask.w();
		}
		catch (Exception ex)
		{
			Logger.b("ImportPcMediaTask ConvertToWAV Error:", ex);
			this.status = ImportStatus.const_9;
			this.UpdateStatus(0);
		}
	}

	/// <summary>
	/// Completion is routed through the view's SafeInvoke and dispatched by origin. Origins other
	/// than Status1 and Status2 are ignored.
	/// </summary>
	private void OnConversionCompleted(object sender, TaskEventArgs3 e)
	{
		base.GetView().SafeInvoke(new MethodInvoker(() =>
		{
			switch (this.origin)
			{
			case global::Status.Status1:
				this.OnPcConversionCompleted(sender, e);
				break;
			case global::Status.Status2:
				this.OnDeviceConversionCompleted(sender, e);
				break;
			}
		}));
	}

	/// <summary>
	/// On result 1, sets const_8 (converted) and adds the file at conversionTask.q() to the
	/// library, which ends in const_12 or const_13. Any other result ends in const_9.
	/// </summary>
	private void OnPcConversionCompleted(object sender, TaskEventArgs3 e)
	{
		if (e.e() == (SyncResult)1)
		{
			this.status = ImportStatus.const_8;
			this.UpdateStatus(0);
			this.AddFileToLibrary(this.conversionTask.q());
			return;
		}
		this.status = ImportStatus.const_9;
		this.UpdateStatus(0);
	}

	/// <summary>
	/// A device conversion loads the track from the converted file and writes the item's tags into
	/// that file. The track is then added to the playlists as in OnExportCompleted, ending in
	/// success (const_12) or add failure (const_13).
	/// </summary>
	private void OnDeviceConversionCompleted(object sender, TaskEventArgs3 e)
	{
		if (e.e() == (SyncResult)1)
		{
			this.status = ImportStatus.const_8;
			this.UpdateStatus(0);
			string text = this.conversionTask.q();
			ItunesTrack track = this.LoadTrackFromFile(this.mediaItem, text);
			DeviceTrackIndex.WriteTagsToFile(this.mediaItem, text);
			this.AddLoadedTrack(track);
			return;
		}
		// Any result other than 1 ends in const_9, as for disk imports.
		this.status = ImportStatus.const_9;
		this.UpdateStatus(0);
	}

	/// <summary>
	/// Adds a file on disk to the library with the kind flags for the list's category. On success,
	/// the new track becomes this controller's model and joins the list's playlist, and also
	/// GetCurrent() for kind const_4, ending in const_12. A null track or any exception ends in
	/// const_13. Unlike AddLoadedTrack, this path does not use targetName.
	/// </summary>
	private void AddFileToLibrary(string path)
	{
		try
		{
			Logger.b("add File:" + path, ZALRELIN.Common.LogLevel.Info);
			ItunesTrack track = ITunesMediaUtil.AddFileToLibraryTrack(path, ITunesMediaUtil.GetKindFlags(this.trackList.ItemSource()));
			if (track != null)
			{
				TrackModel trackModel = new TrackModel(track.GetId(), track, this.trackList.ItemSource());
				trackModel.Tag = base.GetView();
				base.SetModel(trackModel);
				LibraryService.AddPlaylistTrack(this.trackList.Playlist(), track.GetId());
				if (this.trackList.Playlist().method_25() == PlaylistKind.const_4)
				{
					LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetCurrent(), track.GetId());
				}
				this.status = ImportStatus.const_12;
				this.UpdateStatus(0);
			}
			else
			{
				this.status = ImportStatus.const_13;
				this.UpdateStatus(0);
			}
		}
		catch (Exception ex)
		{
			Logger.b("TrackController CreateNewTrack Except:", ex);
			this.status = ImportStatus.const_13;
			this.UpdateStatus(0);
		}
	}

	/// <summary>
	/// Conversion progress sets const_7, the other status, besides const_4, that shows the progress
	/// image.
	/// </summary>
	private void OnConversionProgress(object sender, ProgressChangedEventArgs e)
	{
		this.status = ImportStatus.const_7;
		this.OnProgressChanged(new ProgressWithFlagsEventArgs(e.ProgressPercentage, null));
	}

	/// <summary>
	/// Virtual progress hook; the base version only forwards the percentage to UpdateStatus.
	/// </summary>
	protected virtual void OnProgressChanged(ProgressWithFlagsEventArgs e)
	{
		this.UpdateStatus(e.ProgressPercentage);
	}

	/// <summary>
	/// Maps a layout column name to a field of info, and an unknown or null name gives an empty
	/// string. Some columns share a field: Artist, Narrator and Author read string_1, Codec and
	/// Format read string_4, and Status yields the literal text Status.
	/// </summary>
	private object GetColumnValue(string column, ThumbnailFinder info)
	{
		object obj = "";
		string text = column;
		if (text != null)
		{
			if (!(text == "Name"))
			{
				if (!(text == "Time"))
				{
					if (!(text == "Artist"))
					{
						if (!(text == "Album"))
						{
							if (!(text == "Genre"))
							{
								if (!(text == "Status"))
								{
									if (!(text == "Bit Rate"))
									{
										if (!(text == "Codec"))
										{
											if (!(text == "Size"))
											{
												if (!(text == "Format"))
												{
													if (!(text == "Narrator"))
													{
														if (!(text == "Date Added"))
														{
															if (!(text == "Provider"))
															{
																if (text == "Author")
																{
																	obj = info.string_1;
																}
															}
															else
															{
																obj = info.string_5;
															}
														}
														else
														{
															obj = info.string_6;
														}
													}
													else
													{
														obj = info.string_1;
													}
												}
												else
												{
													obj = info.string_4;
												}
											}
											else
											{
												// Size uses int_3 unless it is negative. In that
												// case, the length of the file at string_7 is read,
												// or 0 is used when that file is missing.
												long num = 0L;
												if (info.int_3 < 0L)
												{
													if (File.Exists(info.string_7))
													{
														num = new FileInfo(info.string_7).Length;
													}
												}
												else
												{
													num = info.int_3;
												}
												obj = DpiScaler.FormatSize(num);
											}
										}
										else
										{
											obj = info.string_4;
										}
									}
									else
									{
										obj = info.int_2;
									}
								}
								else
								{
									obj = "Status";
								}
							}
							else
							{
								obj = info.string_3;
							}
						}
						else
						{
							obj = info.string_2;
						}
					}
					else
					{
						obj = info.string_1;
					}
				}
				else
				{
					// Time divides int_1 by 1000 with integer division before formatting; for
					// example, 215750 becomes 215.
					obj = DpiScaler.smethod_11(info.int_1 / 1000);
				}
			}
			else
			{
				obj = info.string_0;
			}
		}
		return obj;
	}

	/// <summary>
	/// Returns the column values for a device import, read from mediaItem. A null item or an
	/// unhandled column gives an empty string. Time passes GetDuration() to smethod_11 unchanged,
	/// without the division by 1000 done in GetColumnValue.
	/// </summary>
	private object GetMediaItemValue(string column)
	{
		object result = "";
		if (this.mediaItem == null)
		{
			return result;
		}
		string text = column;
		if (text != null)
		{
			if (!(text == "Name"))
			{
				if (!(text == "Time"))
				{
					if (!(text == "Artist"))
					{
						if (!(text == "Album"))
						{
							if (!(text == "Genre"))
							{
								if (text == "Size")
								{
									long num = 0L;
									num = ((MediaInfo)this.mediaItem).bw();
									result = DpiScaler.FormatSize(num);
								}
							}
							else
							{
								result = ((AudioInfo)this.mediaItem).b5();
							}
						}
						else
						{
							result = ((AudioInfo)this.mediaItem).b3();
						}
					}
					else
					{
						result = ((AudioInfo)this.mediaItem).b1();
					}
				}
				else
				{
					result = DpiScaler.smethod_11(this.mediaItem.GetDuration());
				}
			}
			else
			{
				result = ((NamedItem)this.mediaItem).d1();
			}
		}
		return result;
	}

	/// <summary>
	/// Builds a sub-item that shows value, for library rows. No Name is assigned here, so
	/// FindSubItem reaches these sub-items by their objectMap index. A null value shows as empty
	/// text.
	/// </summary>
	private GCustomListViewSubItem CreateSubItemWithValue(string typeName, object value)
	{
		GCustomListViewSubItem gcustomListViewSubItem;
		switch (typeName)
		{
		case "ButtonCustomListViewSubItem":
			gcustomListViewSubItem = new ButtonCustomListViewSubItem
			{
				Visible = false,
				ButtonSize = new Size(20, 20)
			};
			(gcustomListViewSubItem as ButtonCustomListViewSubItem).Click += base.GetView().OnEditClicked;
			break;
		case "ButtonTextCustomListViewSubItem":
		{
			ButtonTextCustomListViewSubItem buttonTextCustomListViewSubItem = new ButtonTextCustomListViewSubItem();
			buttonTextCustomListViewSubItem.ButtonVisible = false;
			buttonTextCustomListViewSubItem.ButtonClick += this.OnSearchButtonClick;
			buttonTextCustomListViewSubItem.ButtonSize = new Size(20, 20);
			buttonTextCustomListViewSubItem.Text = ((value == null) ? "" : value.ToString());
			gcustomListViewSubItem = buttonTextCustomListViewSubItem;
			break;
		}
		case "CheckBoxCustomListViewSubItem":
		{
			CheckBoxCustomListViewSubItem checkBoxCustomListViewSubItem = new CheckBoxCustomListViewSubItem();
			checkBoxCustomListViewSubItem.Size = new Size(22, 22);
			checkBoxCustomListViewSubItem.Checked = false;
			if (base.GetModel() != null)
			{
				// Flags a missing file when the model's description path does not exist; this is
				// skipped when no model is set.
				checkBoxCustomListViewSubItem.ShowFileNotExsitsImage = !File.Exists(base.GetModel().OriginalObj.GetDescription());
			}
			gcustomListViewSubItem = checkBoxCustomListViewSubItem;
			break;
		}
		case "TextEditCustomListViewSubItem":
		{
			TextEditCustomListViewSubItem textEditCustomListViewSubItem = new TextEditCustomListViewSubItem();
			textEditCustomListViewSubItem.Text = ((value == null) ? "" : value.ToString());
			gcustomListViewSubItem = textEditCustomListViewSubItem;
			break;
		}
		case "ComboBoxCustomListViewSubItem":
		{
			ComboBoxCustomListViewSubItem comboBoxCustomListViewSubItem = new ComboBoxCustomListViewSubItem();
			// Expects value to be a List<string>; entry 0 becomes the selection.
			foreach (string entry in value as List<string>)
			{
				comboBoxCustomListViewSubItem.Items.Add(entry);
			}
			comboBoxCustomListViewSubItem.SelectedIndex = 0;
			gcustomListViewSubItem = comboBoxCustomListViewSubItem;
			break;
		}
		default:
			gcustomListViewSubItem = new GCustomListViewSubItem();
			gcustomListViewSubItem.Text = ((value == null) ? "" : value.ToString());
			break;
		}
		gcustomListViewSubItem.Width = 500;
		return gcustomListViewSubItem;
	}

	private void OnSearchButtonClick(object sender, EventArgs e)
	{
		if (this.CanSearchOnline())
		{
			this.OpenYoutubeSearch();
		}
	}

	public void OpenYoutubeSearch()
	{
		// The query is the model's Name and Artist, each followed by a space.
		YoutubePlayerForm.ShowPlayer(base.GetModel().Name + " " + base.GetModel().Artist + " ");
	}

	/// <summary>
	/// True only when a model exists and DurationParser.smethod_0 returns false for each of Album,
	/// Artist and Name.
	/// </summary>
	public bool CanSearchOnline()
	{
		bool result = false;
		if (base.GetModel() != null && !DurationParser.smethod_0(base.GetModel().Album) && !DurationParser.smethod_0(base.GetModel().Artist) && !DurationParser.smethod_0(base.GetModel().Name))
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// UndoMedify refreshes every column from WrapperObj. Any other property updates the sub-item
	/// whose layout column has the same name, using the model's method_1 value, and a property with
	/// no matching column is ignored.
	/// </summary>
	protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		base.OnModelPropertyChanged(sender, e);
		if (e.PropertyName == "UndoMedify")
		{
			this.RefreshAllColumns();
			return;
		}
		GCustomListViewSubItem subItem = this.FindSubItem(e.PropertyName);
		if (subItem != null)
		{
			object value = base.GetModel().method_1(e.PropertyName);
			base.GetView().SafeInvoke(new MethodInvoker(() => (subItem as GControl).Text = value.ToString()));
			// A Name change also becomes the row text.
			if (e.PropertyName == "Name")
			{
				base.GetView().SafeInvoke(new MethodInvoker(() => this.SetItemText(value)));
			}
		}
	}

	/// <summary>
	/// Setting the row text is followed by clearing the text of sub-item 0, as at every other place
	/// where this controller sets the row text.
	/// </summary>
	private void SetItemText(object value)
	{
		base.GetView().Text = value.ToString();
		base.GetView().SubItems[0].Text = string.Empty;
	}

	/// <summary>
	/// Recomputes every layout column except IsSelected and Status from WrapperObj. A column whose
	/// sub-item FindSubItem cannot find is skipped.
	/// </summary>
	private void RefreshAllColumns()
	{
		foreach (KeyValuePair<int, KeyValuePair<string, string>> keyValuePair in this.objectMap)
		{
			if (!(keyValuePair.Value.Value == "IsSelected") && !(keyValuePair.Value.Value == "Status"))
			{
				GCustomListViewSubItem subItem = this.FindSubItem(keyValuePair.Value.Value);
				if (subItem != null)
				{
					object value = this.GetColumnValue(keyValuePair.Value.Value, base.GetModel().WrapperObj);
					base.GetView().SafeInvoke(new MethodInvoker(() => (subItem as GControl).Text = value.ToString()));
					if (keyValuePair.Value.Value == "Name")
					{
						base.GetView().SafeInvoke(new MethodInvoker(() => this.SetItemText(value)));
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the sub-item at the index of the first layout entry named column, or null when
	/// nothing matches or the index is not below SubItemCount. For example, column Artist at key 3
	/// with a SubItemCount of 3 gives null.
	/// </summary>
	private GCustomListViewSubItem FindSubItem(string column)
	{
		int num = -1;
		using (Dictionary<int, KeyValuePair<string, string>>.Enumerator enumerator = this.objectMap.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, KeyValuePair<string, string>> keyValuePair = enumerator.Current;
				if (keyValuePair.Value.Value == column)
				{
					num = keyValuePair.Key;
					break;
				}
			}
		}
		if (num != -1 && base.GetView().SubItemCount > num)
		{
			return base.GetView().SubItems[num];
		}
		return null;
	}

	/// <summary>
	/// Subscribes to the view's three named events, plus DoubleClick for category const_17;
	/// OnUnbound removes the same set.
	/// </summary>
	protected override void OnBound()
	{
		base.OnBound();
		base.GetView().Subscribe<int>("EditMediaInfo", new EventHandler<ValueEventArgs<int>>(this.OnEditMediaInfo));
		base.GetView().Subscribe<int>("PlayTrack", new EventHandler<ValueEventArgs<int>>(this.OnPlayTrack));
		base.GetView().Subscribe<string>("BuildThumbnail", new EventHandler<ValueEventArgs<string>>(this.OnBuildThumbnail));
		if (base.GetModel() != null && base.GetModel().iTunesResType == CategoryKind.const_17)
		{
			base.GetView().DoubleClick += this.method_35;
		}
	}

	protected override void OnUnbound()
	{
		base.OnUnbound();
		// A new delegate for the same method and target compares equal to the one subscribed, so
		// removing it through a fresh instance works.
		base.GetView().Unsubscribe<int>("EditMediaInfo", new EventHandler<ValueEventArgs<int>>(this.OnEditMediaInfo));
		base.GetView().Unsubscribe<int>("PlayTrack", new EventHandler<ValueEventArgs<int>>(this.OnPlayTrack));
		base.GetView().Unsubscribe<string>("BuildThumbnail", new EventHandler<ValueEventArgs<string>>(this.OnBuildThumbnail));
		if (base.GetModel().iTunesResType == CategoryKind.const_17)
		{
			base.GetView().DoubleClick -= this.method_35;
		}
	}

	/// <summary>
	/// Applies the same large-icon image rule as InitializeLibraryItem when the view asks for it.
	/// </summary>
	private void OnBuildThumbnail(object sender, ValueEventArgs<string> e)
	{
		if (base.GetView().View == View.LargeIcon && base.GetModel().WrapperObj.method_1().Count > 0)
		{
			base.GetView().FileName = base.GetModel().WrapperObj.method_1()[0];
		}
	}

	private void OnEditMediaInfo(object sender, ValueEventArgs<int> e)
	{
		// Once a fix is done and the fixing state is off, the button switches to the EditId3 skin
		// before the request is published with the event's value.
		if (base.GetView().FixDone && !base.GetView().ShowFixingMediaInfo)
		{
			this.ShowFixMediaInfoButton("EditId3", false, true);
		}
		this.Publish<int>("TrackControllerRequestEditMediaInfo", e.GetValue());
	}

	private void OnPlayTrack(object sender, ValueEventArgs<int> e)
	{
		this.Publish<int>("TrackControllerRequestPlayTrack", e.GetValue());
	}

	public EventHandler ExtraHandler { get; set; }

	/// <summary>
	/// True when the value of any layout column contains keyword, ignoring case under the current
	/// culture; the first hit returns. An empty keyword matches any row with a non-empty value,
	/// because IndexOf returns 0 for it.
	/// </summary>
	internal bool MatchesSearch(string keyword)
	{
		using (Dictionary<int, KeyValuePair<string, string>>.Enumerator enumerator = this.objectMap.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, KeyValuePair<string, string>> keyValuePair = enumerator.Current;
				string text = this.GetColumnValue(keyValuePair.Value.Value, base.GetModel().WrapperObj).ToString();
				if (!string.IsNullOrEmpty(text) && text.IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) >= 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Shows the edit button with the given skin through SafeInvoke. showFixing takes effect only
	/// for category const_0 or for a playlist named with the localized Record text; otherwise the
	/// fixing state is cleared.
	/// </summary>
	internal void ShowFixMediaInfoButton(string skinName = "", bool showFixing = true, bool fixDone = false)
	{
		base.GetView().SafeInvoke(new MethodInvoker(() =>
		{
			base.GetView().BtnEditGlyphSkin = skinName;
			base.GetView().BtnEditVisible = true;
			base.GetView().RepositionEditButton();
			base.GetView().ShowFixingMediaInfo = ((this.trackList.ItemSource() == CategoryKind.const_0 || this.trackList.Playlist().method_0() == ML.GetText("INF_Record", "Record")) ? showFixing : false);
			base.GetView().FixDone = fixDone;
		}));
	}

	public ImportStatus Status()
	{
		return this.status;
	}

	/// <summary>
	/// Changes the field without calling UpdateStatus, so the row is not redrawn.
	/// </summary>
	public void Status(ImportStatus value)
	{
		this.status = value;
	}

	/// <summary>
	/// True for a list of category const_0, or for a playlist named DownloadedLabel or
	/// RecordedLabel; false when there is no list.
	/// </summary>
	public bool IsLibraryTrack()
	{
		return !(this.trackList == null) && (this.trackList.ItemSource() == CategoryKind.const_0 || (this.trackList.Playlist() != null && (this.trackList.Playlist().method_0() == MediaConstants.DownloadedLabel || this.trackList.Playlist().method_0() == MediaConstants.RecordedLabel)));
	}

	/// <summary>
	/// False only for lists of category const_15 or const_3. A controller without a list counts as
	/// transferable.
	/// </summary>
	public bool IsTransferable()
	{
		return this.trackList == null || (this.trackList.ItemSource() != CategoryKind.const_15 && !(this.trackList.ItemSource() == CategoryKind.const_3));
	}

	public bool NeedsConversion()
	{
		return this.needsConversion;
	}

	/// <summary>
	/// The source of the name depends on origin: the file name without its extension, the device
	/// item's d1(), or the model title. Any other origin gives an empty string.
	/// </summary>
	public string Name
	{
		get
		{
			string result = string.Empty;
			switch (this.origin)
			{
			case global::Status.Status1:
				result = Path.GetFileNameWithoutExtension(this.filePath);
				break;
			case global::Status.Status2:
				result = ((NamedItem)this.mediaItem).d1();
				break;
			case global::Status.Status3:
				result = base.GetModel().OriginalObj.GetTitle();
				break;
			}
			return result;
		}
	}

	public string Format
	{
		get
		{
			string result = string.Empty;
			switch (this.origin)
			{
			case global::Status.Status1:
				// Substring(1) drops the leading dot; for example, song.flac gives FLAC.
				result = Path.GetExtension(this.filePath).Substring(1).ToUpper();
				break;
			case global::Status.Status2:
				result = ((MediaFile2)this.mediaItem).bo().ToUpper();
				break;
			case global::Status.Status3:
				result = Path.GetExtension(base.GetModel().OriginalObj.GetDescription()).Substring(1).ToUpper();
				break;
			}
			return result;
		}
	}

	public string FileSizeText
	{
		get
		{
			string result = string.Empty;
			switch (this.origin)
			{
			// Reads the file's size from disk on each call.
			case global::Status.Status1:
			{
				FileInfo fileInfo = new FileInfo(this.filePath);
				result = DpiScaler.FormatSize(fileInfo.Length);
				break;
			}
			case global::Status.Status2:
				result = DpiScaler.FormatSize(((MediaInfo)this.mediaItem).bw());
				break;
			case global::Status.Status3:
				result = DpiScaler.FormatSize(base.GetModel().OriginalObj.GetTrackNumber());
				break;
			}
			return result;
		}
	}

	public Status Origin()
	{
		return this.origin;
	}

	/// <summary>
	/// Unlike BuildSubItems, includes index 0. It is called only for category const_16, after the
	/// sub-items have been cleared.
	/// </summary>
	private void BuildAllSubItems()
	{
		foreach (KeyValuePair<int, KeyValuePair<string, string>> keyValuePair in this.objectMap)
		{
			object obj = this.GetColumnValue(keyValuePair.Value.Value, base.GetModel().WrapperObj);
			GCustomListViewSubItem item = this.CreateSubItemWithValue(keyValuePair.Value.Key, obj);
			base.GetView().SubItems.Insert(keyValuePair.Key, item);
		}
	}

	private void BuildSubItems()
	{
		foreach (KeyValuePair<int, KeyValuePair<string, string>> keyValuePair in this.objectMap)
		{
			if (keyValuePair.Key != 0)
			{
				object obj = this.GetColumnValue(keyValuePair.Value.Value, base.GetModel().WrapperObj);
				GCustomListViewSubItem item = this.CreateSubItemWithValue(keyValuePair.Value.Key, obj);
				base.GetView().SubItems.Insert(keyValuePair.Key, item);
			}
		}
	}

	/// <summary>
	/// Flags the row when the model's description path does not exist on disk.
	/// </summary>
	private void UpdateFileMissingImage()
	{
		base.GetView().ShowImageFileNotExsits = !File.Exists(base.GetModel().OriginalObj.GetDescription());
	}

	/// <summary>
	/// Redraws the row for the current status: the progress indicators, the background skin and the
	/// text of lstSubStatus. The terminal statuses const_3, const_9, const_12 and const_13 call
	/// NotifyFinished. An exception is logged and also calls NotifyFinished, so the completion
	/// handler still runs.
	/// </summary>
	private void ApplyStatus(int progress)
	{
		try
		{
			iTunesResourcesListItem view = base.GetView();
			view.ItemStatus = this.status;
			// const_0 and const_12 hide every progress and status indicator. Other statuses show
			// the progress image only while exporting (const_4) or converting (const_7).
			if (this.status != ImportStatus.const_0 && this.status != ImportStatus.const_12)
			{
				if (view.View == View.Details)
				{
					view.imgProgressVisible = view.labStatus1Visible = (view.View == View.Details && (this.status == ImportStatus.const_7 || this.status == ImportStatus.const_4));
					view.ProgressBar1Value = progress;
				}
				else
				{
					// Outside Details view, the status label is shown for every status other than
					// const_0 and const_12.
					view.labStatusVisible = true;
					view.imgProgressVisible = (this.status == ImportStatus.const_7 || this.status == ImportStatus.const_4);
					view.progressBarValue = progress;
				}
			}
			else
			{
				view.imgProgressVisible = (view.labStatus1Visible = (view.labStatusVisible = false));
			}
			// The imgProgress background marks a row that is still waiting (const_1).
			if (this.status == ImportStatus.const_1)
			{
				view.BackgroundSkin = "imgProgress";
			}
			else
			{
				view.BackgroundSkin = "";
			}
			switch (this.status)
			{
			case ImportStatus.const_1:
				foreach (GCustomListViewSubItem subItem in view.SubItems)
				{
					// A disk import sets only Name, which also becomes the row text, and the
					// waiting label. A device import fills its other columns from
					// GetMediaItemValue by sub-item Name.
					if (this.origin == global::Status.Status1)
					{
						if ((subItem as GControl).Name == "Name")
						{
							view.Text = (subItem as GControl).Text = Path.GetFileNameWithoutExtension(this.filePath);
							view.SubItems[0].Text = string.Empty;
						}
						if ((subItem as GControl).Name == "lstSubStatus")
						{
							(subItem as GControl).Text = ML.GetText("INF_Waiting", "Waitting");
						}
					}
					else if ((subItem as GControl).Name == "lstSubStatus")
					{
						(subItem as GControl).Text = ML.GetText("INF_Waiting", "Wainting");
					}
					else
					{
						object fieldValue = this.GetMediaItemValue((subItem as GControl).Name);
						(subItem as GControl).Text = fieldValue.ToString();
					}
				}
				view.labStatusText = ML.GetText("INF_Waiting", "Waitting");
				break;
			// Export failure: red error text, then completion.
			case ImportStatus.const_3:
				foreach (GCustomListViewSubItem subItem in view.SubItems)
				{
					if ((subItem as GControl).Name == "lstSubStatus")
					{
						view.labStatusText = ((subItem as GControl).Text = ML.GetText("INF_AddFailed", "Error"));
						view.labStatusForeColor = ((subItem as GControl).ForeColor = Color.Red);
					}
				}
				this.NotifyFinished();
				break;
			case ImportStatus.const_4:
				foreach (GCustomListViewSubItem subItem in view.SubItems)
				{
					if ((subItem as GControl).Name == "lstSubStatus")
					{
						(subItem as GControl).Text = "";
					}
				}
				view.labStatus1Text = (view.labStatusText = ML.GetText("INF_Transferring", "Reading"));
				break;
			// const_5 and const_8 only clear the status cell; the step that follows sets its own
			// status.
			case ImportStatus.const_5:
				foreach (GCustomListViewSubItem subItem in view.SubItems)
				{
					if ((subItem as GControl).Name == "lstSubStatus")
					{
						(subItem as GControl).Text = "";
					}
				}
				break;
			case ImportStatus.const_7:
				foreach (GCustomListViewSubItem subItem in view.SubItems)
				{
					if ((subItem as GControl).Name == "lstSubStatus")
					{
						(subItem as GControl).Text = "";
					}
				}
				view.labStatus1Text = (view.labStatusText = ML.GetText("INF_Converting", "Converting"));
				break;
			case ImportStatus.const_8:
				foreach (GCustomListViewSubItem subItem in view.SubItems)
				{
					if ((subItem as GControl).Name == "lstSubStatus")
					{
						(subItem as GControl).Text = "";
					}
				}
				break;
			case ImportStatus.const_9:
				foreach (GCustomListViewSubItem subItem in view.SubItems)
				{
					if ((subItem as GControl).Name == "lstSubStatus")
					{
						view.labStatusText = ((subItem as GControl).Text = ML.GetText("INF_ConvertFailed", "Failed"));
						view.labStatusForeColor = ((subItem as GControl).ForeColor = Color.Red);
					}
				}
				this.NotifyFinished();
				break;
			// Success copies the new model's data into the row, as InitializeLibraryItem does, and
			// refreshes each sub-item by Name from WrapperObj.
			case ImportStatus.const_12:
				view.ID = base.GetModel().ID;
				view.Path = base.GetModel().OriginalObj.GetDescription();
				view.TotalTime = base.GetModel().OriginalObj.GetPlayCount();
				view.ItemFileSize = base.GetModel().OriginalObj.GetTrackNumber();
				view.FileName = this.ThumbnailPath;
				view.Text = base.GetModel().WrapperObj.string_0;
				view.SafeInvoke(new MethodInvoker(this.RefreshSubItemTexts));
				view.SubItems[0].Text = string.Empty;
				this.NotifyFinished();
				break;
			case ImportStatus.const_13:
				foreach (GCustomListViewSubItem subItem in view.SubItems)
				{
					if ((subItem as GControl).Name == "lstSubStatus")
					{
						view.labStatusText = ((subItem as GControl).Text = ML.GetText("INF_AddFailed", "Failed"));
						view.labStatusForeColor = ((subItem as GControl).ForeColor = Color.Red);
					}
				}
				this.NotifyFinished();
				break;
			}
		}
		catch (Exception ex)
		{
			Logger.a(ex);
			this.NotifyFinished();
		}
	}

	/// <summary>
	/// Looks up each sub-item's value by its Name, so it depends on the names that CreateSubItem
	/// assigns.
	/// </summary>
	private void RefreshSubItemTexts()
	{
		foreach (GCustomListViewSubItem subItem in base.GetView().SubItems)
		{
			object fieldValue = this.GetColumnValue((subItem as GControl).Name, base.GetModel().WrapperObj);
			(subItem as GControl).Text = fieldValue.ToString();
		}
	}

	/// <summary>
	/// Layout from ColumnLayouts: each key is a sub-item index, and each value pairs a sub-item
	/// type name with a column name. It is built once and then shared by building, lookup, refresh
	/// and search.
	/// </summary>
	private Dictionary<int, KeyValuePair<string, string>> objectMap;

	private Dictionary<string, GCustomListViewSubItem> subItemMap = new Dictionary<string, GCustomListViewSubItem>();

	/// <summary>
	/// Current step of an import. It is written before each UpdateStatus and read by ApplyStatus
	/// when that runs.
	/// </summary>
	private ImportStatus status;

	/// <summary>
	/// Source file for disk imports. For device imports, ExportFromDevice replaces it with the path
	/// of the exported file.
	/// </summary>
	private string filePath;

	private TrackListModel trackList;

	private TaskCompletedHandler completedHandler;

	private MediaItem2 mediaItem;

	/// <summary>
	/// Status1 for disk imports and Status2 for device imports; Name, Format and FileSizeText also
	/// handle Status3.
	/// </summary>
	private Status origin;

	/// <summary>
	/// Export destination under the library media folder, set by every constructor.
	/// </summary>
	private string mediaDirectory;

	private string targetName;

	private Device3 sourceDevice;

	/// <summary>
	/// The conversion in progress; its q() gives the output path that the completion handlers read.
	/// </summary>
	private ConversionTaskItem conversionTask;

	/// <summary>
	/// Set only by the import constructors and read by RunImport through NeedsConversion.
	/// </summary>
	private bool needsConversion;
}
