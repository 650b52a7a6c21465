/*
 * Background tasks for a media-device tool. One task gathers album-art image URLs from online
 * search services and can download an image. Two hold state for overwrite prompts and pending
 * track lists, and two run exports of device media: one through a batch exporter, the other to PC
 * folders grouped by playlist. A generic scheduler starts waiting tasks up to a concurrency limit.
 * The query methods append to a URL list owned by the caller and return whether that list is
 * non-empty, so several can be tried in turn on the same list. Export tasks report progress
 * through base-class hooks, and their Stop overrides set flags or stop inner operations.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using ZALRELIN;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.TaskManagement;
using ZALRELIN.UI;
using ZALRELIN.UI.DeviceResources.Files;
using ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia;
using WUL.Ctrls;
using WUL.Localization;

public partial class ArtworkQueryTask : TaskItem
{
	/// <summary>
	/// Returns the live list that the task fills, not a copy, so callers see later additions.
	/// </summary>
	public List<string> ImageUrls()
	{
		return imageUrls;
	}

	/// <summary>
	/// Runs once, before the class is first used, so DefaultArtworkSource.Instance observes
	/// TaskManager before any artwork task exists.
	/// </summary>
	static ArtworkQueryTask()
	{
		TaskManager.Instance.AddObserver(DefaultArtworkSource.Instance);
	}

	/// <summary>
	/// The caller chooses the query terms; retries defaults to 3, and online defaults to true.
	/// </summary>
	public ArtworkQueryTask(string artist, string album, string title, string extra, int index, int retries = 3, bool manual = false, bool online = true)
		: base()
	{
		// The list is created empty here, so ImageUrls never returns null.
		imageUrls = new List<string>();
		artistName = artist;
		albumName = album;
		isManual = manual;
		extraInfo = extra;
		allowOnline = online;
		retryCount = retries;
		itemIndex = index;
		songName = title;
	}

	/// <summary>
	/// Uses a 10-second request timeout and a 20-second read/write timeout. Any failure, whether
	/// network, HTTP or image decoding, is traced and yields null instead of an exception.
	/// </summary>
	public static Image DownloadImage(string imageUrl)
	{
		HttpWebRequest httpWebRequest = (HttpWebRequest)System.Net.WebRequest.Create(imageUrl);
		httpWebRequest.Timeout = 10000;
		httpWebRequest.ReadWriteTimeout = 20000;
		try
		{
			using (HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse())
			{
				using (Stream responseStream = response.GetResponseStream())
				{
					// The whole body is buffered first, and the position is rewound to 0 so
					// Image.FromStream decodes from the start rather than from the end of the
					// copied data.
					MemoryStream memoryStream = new MemoryStream();
					responseStream.CopyTo(memoryStream);
					memoryStream.Position = 0;
					return Image.FromStream(memoryStream);
				}
			}
		}
		catch (System.Exception ex)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("ArtworkQueryTask GetImageFromUrl except :{0}", ex.Message));
		}
		return null;
	}

	/// <summary>
	/// Searches iTunes albums by albumName with limit=5. Each result adds at most one URL,
	/// preferring artworkUrl100 over artworkUrl60, so one call adds at most five entries.
	/// </summary>
	private bool QueryItunesByAlbum(List<string> urls)
	{
		try
		{
			if (string.IsNullOrEmpty(albumName))
			{
				// An empty album name returns false even if urls already holds entries from an
				// earlier query.
				return false;
			}
			string url = string.Format("https://itunes.apple.com/search?term={0}&entity=album&limit=5", albumName);
			if (string.IsNullOrEmpty(url))
			{
				return false;
			}
			// The response text from PathNormalizer.a().d is parsed as JSON; any parse or cast
			// failure falls through to the catch and is logged.
			string str = PathNormalizer.a().d(url);
			JObject jObject = JObject.Parse(str);
			if (jObject == null)
			{
				return false;
			}
			if (jObject["results"] == null)
			{
				return false;
			}
			JArray jArray = (JArray)jObject.SelectToken("results");
			if (((JContainer)jArray).Count == 0)
			{
				return false;
			}
			foreach (JObject jObject2 in jArray)
			{
				if (!string.IsNullOrEmpty((string)jObject2["artworkUrl100"]))
				{
					urls.Add((string)jObject2["artworkUrl100"]);
				}
				else if (!string.IsNullOrEmpty((string)jObject2["artworkUrl60"]))
				{
					urls.Add((string)jObject2["artworkUrl60"]);
				}
			}
		}
		catch (System.Exception ex)
		{
			Logger.a(ex);
		}
		Logger.b("***GetAlbumImageFromiTunesAPIByAlbum imageurllist.Count = " + urls.Count, ZALRELIN.Common.LogLevel.Info);
		// The result reflects the whole list, including entries added before this call, not just
		// this query's hits.
		return urls.Count > 0;
	}

	/// <summary>
	/// Same scheme as the album query, but searches tracks by songName; results without either
	/// artwork field are skipped.
	/// </summary>
	private bool QueryItunesBySongName(List<string> urls)
	{
		try
		{
			if (string.IsNullOrEmpty(songName))
			{
				return false;
			}
			string url = string.Format("https://itunes.apple.com/search?term={0}&entity=musicTrack&limit=5", songName);
			if (string.IsNullOrEmpty(url))
			{
				return false;
			}
			string str = PathNormalizer.a().d(url);
			JObject jObject = JObject.Parse(str);
			if (jObject == null)
			{
				return false;
			}
			if (jObject["results"] == null)
			{
				return false;
			}
			JArray jArray = (JArray)jObject.SelectToken("results");
			if (((JContainer)jArray).Count == 0)
			{
				return false;
			}
			foreach (JObject jObject2 in jArray)
			{
				if (!string.IsNullOrEmpty((string)jObject2["artworkUrl100"]))
				{
					urls.Add((string)jObject2["artworkUrl100"]);
				}
				else if (!string.IsNullOrEmpty((string)jObject2["artworkUrl60"]))
				{
					urls.Add((string)jObject2["artworkUrl60"]);
				}
			}
		}
		catch (System.Exception ex)
		{
			Logger.a(ex);
		}
		Logger.b("***GetAlbumImageFromiTunesAPIBySongName imageurllist.Count = " + urls.Count, ZALRELIN.Common.LogLevel.Info);
		return urls.Count > 0;
	}

	/// <summary>
	/// Posts a form search for songName (offset 0, limit 50, type 1) to NetEase. It takes album
	/// picUrl values from the songs in order and stops after two have been added.
	/// </summary>
	private bool QueryNetEase(List<string> urls)
	{
		try
		{
			string body = string.Format("s={0}&offset={1}&limit={2}&type={3}", new object[] { songName, 0, 50, 1 });
			string url = "http://music.163.com/api/search/pc/";
			byte[] data = Encoding.UTF8.GetBytes(body);
			// PostRequest returns an empty string on failure; JObject.Parse then throws, so the
			// catch logs it and the method falls through to the final count check.
			string str = PostRequest(url, data, 10000);
			JObject jObject = JObject.Parse(str);
			if (jObject == null)
			{
				return false;
			}
			JObject jObject2 = (JObject)jObject.SelectToken("result");
			if (jObject2 == null)
			{
				return false;
			}
			JArray jArray = (JArray)jObject2.SelectToken("songs");
			if (jArray == null)
			{
				return false;
			}
			int num = 0;
			foreach (JObject obj in jArray)
			{
				// num counts only the URLs actually added, so songs without an album or picUrl do
				// not use up the two slots.
				if (num >= 2)
				{
					break;
				}
				if (obj["album"] != null)
				{
					JObject jObject3 = (JObject)obj["album"];
					if (jObject3["picUrl"] != null)
					{
						urls.Add(jObject3["picUrl"].ToString());
						num++;
					}
				}
			}
		}
		catch (System.Exception ex)
		{
			Logger.a(ex);
		}
		Logger.b("***GetAlbumImgFromNetEasy imageurllist.Count = " + urls.Count, ZALRELIN.Common.LogLevel.Info);
		return urls.Count > 0;
	}

	/// <summary>
	/// Sends a form-encoded POST with a fixed referer and an appver cookie. It returns the body
	/// text only on HTTP 200; an empty url, any other status, or any exception all give an empty
	/// string.
	/// </summary>
	public string PostRequest(string url, byte[] data, int timeout)
	{
		if (string.IsNullOrEmpty(url))
		{
			return string.Empty;
		}
		Stream stream = null;
		HttpWebResponse httpWebResponse = null;
		try
		{
			HttpWebRequest httpWebRequest = (HttpWebRequest)System.Net.WebRequest.Create(url);
			httpWebRequest.Timeout = timeout;
			httpWebRequest.Method = "POST";
			httpWebRequest.ContentType = "application/x-www-form-urlencoded";
			httpWebRequest.Referer = "http://music.163.com/";
			Cookie cookie = new Cookie("appver", "1.5.0.75771");
			cookie.Domain = "music.163.com";
			CookieContainer cookieContainer = new CookieContainer();
			httpWebRequest.CookieContainer = cookieContainer;
			httpWebRequest.CookieContainer.Add(cookie);
			// With null data no body is written and ContentLength stays unset.
			if (data != null)
			{
				httpWebRequest.ContentLength = data.Length;
				stream = httpWebRequest.GetRequestStream();
				stream.Write(data, 0, data.Length);
			}
			httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
			if (httpWebResponse != null && httpWebResponse.StatusCode == HttpStatusCode.OK)
			{
				using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
				{
					// The body is fully read before the finally block closes the response.
					return streamReader.ReadToEnd();
				}
			}
		}
		catch
		{
			return string.Empty;
		}
		finally
		{
			// Closes the response and request stream on every path, including the early return
			// inside the try.
			if (httpWebResponse != null)
			{
				httpWebResponse.Close();
				httpWebResponse = null;
			}
			if (stream != null)
			{
				stream.Close();
				stream = null;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Needs both artistName and songName. The format fills {0} with the API key, {1} with the
	/// artist and {2} with the song.
	/// </summary>
	private bool QueryLastFmByTrack(List<string> urls)
	{
		try
		{
			if (string.IsNullOrEmpty(artistName) || string.IsNullOrEmpty(songName))
			{
				return false;
			}
			string url = string.Format(lastFmTrackSearchFormat, lastFmApiKey, artistName, songName);
			if (string.IsNullOrEmpty(url))
			{
				return false;
			}
			string str = PathNormalizer.a().d(url);
			JObject jObject = JObject.Parse(str);
			if (jObject == null)
			{
				return false;
			}
			if (jObject["results"] == null)
			{
				return false;
			}
			JObject jObject2 = (JObject)jObject["results"];
			if (jObject2["trackmatches"] == null)
			{
				return false;
			}
			JObject jObject3 = (JObject)jObject2["trackmatches"];
			JArray jArray = (JArray)jObject3.SelectToken("track");
			if (((JContainer)jArray).Count == 0)
			{
				return false;
			}
			foreach (JObject jObject4 in jArray)
			{
				if (jObject4["image"] == null)
				{
					// A track with no image field, or with an empty image array, ends the method
					// with false, even if earlier tracks already added URLs.
					return false;
				}
				JArray jArray2 = (JArray)jObject4.SelectToken("image");
				if (((JContainer)jArray2).Count == 0)
				{
					return false;
				}
				foreach (JObject jObject5 in jArray2)
				{
					// Only images of size "large" are kept, and each URL is added once even when
					// several tracks share it.
					if (!string.IsNullOrEmpty((string)jObject5["#text"]) && jObject5["size"].ToString() == "large" && !urls.Contains((string)jObject5["#text"]))
					{
						urls.Add((string)jObject5["#text"]);
					}
				}
			}
		}
		catch (System.Exception ex)
		{
			Logger.a(ex);
		}
		Logger.b("***GetImageFromLastFm imageurllist.Count = " + urls.Count, ZALRELIN.Common.LogLevel.Info);
		return urls.Count > 0;
	}

	/// <summary>
	/// Searches Last.fm albums by albumName. Images are taken only from matches whose name and
	/// artist equal albumName and artistName exactly (case-sensitive).
	/// </summary>
	private bool QueryLastFmByAlbum(List<string> urls)
	{
		try
		{
			if (string.IsNullOrEmpty(albumName))
			{
				return false;
			}
			string url = string.Format(lastFmAlbumSearchFormat, lastFmApiKey, albumName);
			if (string.IsNullOrEmpty(url))
			{
				return false;
			}
			string str = PathNormalizer.a().d(url);
			JObject jObject = JObject.Parse(str);
			if (jObject == null)
			{
				return false;
			}
			JObject jObject2 = (JObject)jObject["results"];
			if (jObject2["albummatches"] == null)
			{
				return false;
			}
			JObject jObject3 = (JObject)jObject2["albummatches"];
			JArray jArray = (JArray)jObject3.SelectToken("album");
			if (((JContainer)jArray).Count == 0)
			{
				return false;
			}
			foreach (JObject jObject4 in jArray)
			{
				// A non-matching album is skipped silently, but a matching album with an empty
				// image array returns false at once.
				if (jObject4["name"] != null && jObject4["artist"] != null && jObject4["name"].ToString() == albumName && jObject4["artist"].ToString() == artistName && jObject4["image"] != null)
				{
					JArray jArray2 = (JArray)jObject4.SelectToken("image");
					if (((JContainer)jArray2).Count == 0)
					{
						return false;
					}
					foreach (JObject jObject5 in jArray2)
					{
						// Unlike the track query, URLs are not checked for duplicates here.
						if (!string.IsNullOrEmpty((string)jObject5["#text"]) && jObject5["size"].ToString() == "large")
						{
							urls.Add((string)jObject5["#text"]);
						}
					}
				}
			}
		}
		catch (System.Exception ex)
		{
			Logger.a(ex);
		}
		Logger.b("***GetAlbumImageFromLastFm imageurllist.Count = " + urls.Count, ZALRELIN.Common.LogLevel.Info);
		return urls.Count > 0;
	}
}
public partial class OverwriteConfirmTask : TaskItem
{
	/// <summary>
	/// Keeps the owner window for modal prompts and the file list to be copied into path.
	/// </summary>
	public OverwriteConfirmTask(IWin32Window owner, List<string> fileList, string path)
		: base()
	{
		ownerWindow = owner;
		files = fileList;
		// The count is taken when the task is built, for the checkbox rule.
		fileCount = files.Count;
		sourcePath = path;
	}

	/// <summary>
	/// Shows a modal confirmation naming only the file part of filePath; the form is disposed when
	/// the dialog closes.
	/// </summary>
	private DialogResult ConfirmOverwrite(string filePath)
	{
		using (CopyFileConfirmForm copyFileConfirmForm = new CopyFileConfirmForm(string.Format(ML.GetText("INF_FileExists", "This file already contains a file named {0}. Do you want to overwrite the existing file?"), Path.GetFileName(filePath))))
		{
			// The checkbox is shown only when more than one file is involved, since with a single
			// file there are no later files for it to affect.
			copyFileConfirmForm.ShowCheckBox = fileCount > 1;
			return copyFileConfirmForm.ShowDialog(ownerWindow);
		}
	}

	public string GetSourcePath()
	{
		return sourcePath;
	}

	/// <summary>
	/// Reports copiedCount, not the fileCount taken at construction.
	/// </summary>
	public int GetItemCount()
	{
		return copiedCount;
	}
}
public partial class PendingFilesTask : TaskItem
{
	/// <summary>
	/// trackCount is taken from trackList once, so later changes to the list do not update it;
	/// silent defaults to false.
	/// </summary>
	public PendingFilesTask(IWin32Window owner, List<ItunesTrack> trackList, Playlist2 targetPlaylist, bool silent = false)
		: base()
	{
		ownerWindow = owner;
		tracks = trackList;
		trackCount = trackList.Count;
		playlist = targetPlaylist;
		isSilent = silent;
	}
}
public partial class ExportToiTunesTask : ExportImportTaskBase<ExportItem, MediaExportImportTaskStep>, IDeviceTask, ICountable
{
	public ExportToiTunesTask(IWin32Window owner, Device3 destinationDevice, ICollection exportItems)
		: base("ExportToiTunes", "ExportToiTunes")
	{
		ownerWindow = owner;
		sourceDevice = destinationDevice;
		items = exportItems;
	}

	/// <summary>
	/// Runs the whole batch inside OnRun. The result of a6() after Start decides between Complete
	/// and Cancel, and currentStep records which outcome applies.
	/// </summary>
	protected override void OnRun(object state)
	{
		saveStateText = MediaConstants.ExportingLabel;
		currentStep = MediaExportImportTaskStep.Exporting;
		batchExportTask = new BatchExportTask(false, null, null);
		((TaskControl)batchExportTask).cm(OnExportProgressChanged);
		// Per-item Complete handlers are attached before Start, so no item can finish unobserved.
		foreach (IBatchExportItem item in items)
		{
			item.Complete += OnItemStateChanged;
		}
		batchExportTask.Start(items);
		if (((TaskControl)batchExportTask).a6())
		{
			currentStep = MediaExportImportTaskStep.ExportToDeviceCompleted;
			Complete(null);
			return;
		}
		currentStep = MediaExportImportTaskStep.ExportToiTunesFail;
		Cancel();
	}

	/// <summary>
	/// Counts finished items by result: Repeat0 results raise totalStepCount, which
	/// GetCompletedCount exposes, and Repeat1 or Repeat2 raise currentStepIndex, which Length
	/// exposes. Other results are not counted.
	/// </summary>
	private void OnItemStateChanged(object sender, System.EventArgs e)
	{
		switch ((sender as IBatchExportItem).Result)
		{
		case RepeatMode.Repeat0:
			totalStepCount++;
			break;
		case RepeatMode.Repeat1:
		case RepeatMode.Repeat2:
			currentStepIndex++;
			break;
		}
	}

	/// <summary>
	/// Each batch progress report refreshes the state text and then forwards the percentage
	/// together with the current step.
	/// </summary>
	private void OnExportProgressChanged(object sender, ProgressChangedEventArgs e)
	{
		OnStateTextChanged(new TaskEventArgs2(this));
		base.OnProgressChanged(new ProgressWithFlagsEventArgs(e.ProgressPercentage, currentStep));
	}

	protected override void OnStateTextChanged(TaskEventArgs2 e)
	{
		// State text is suppressed while currentStep still holds the enum's zero value, that is,
		// before OnRun sets a step.
		if (currentStep != 0)
		{
			base.OnStateTextChanged(e);
		}
	}

	/// <summary>
	/// Stops the base task first, then the inner batch exporter if OnRun created one.
	/// </summary>
	public override void Stop()
	{
		base.Stop();
		if (batchExportTask != null)
		{
			((TaskControl)batchExportTask).f();
		}
	}

	Device3 IDeviceTask.GetDevice()
	{
		return sourceDevice;
	}

	int IDeviceTask.GetCompletedCount()
	{
		return totalStepCount;
	}

	public int Length()
	{
		return currentStepIndex;
	}

	public IWin32Window GetOwnerWindow()
	{
		return ownerWindow;
	}
}
public partial class ExportAllMediasToPCTask : ExportImportTaskBase<ExportAllMediasToPCTask, MediaExportImportTaskStep>, ITaggedNode, ICountable
{
	/// <summary>
	/// Collections are created up front so OnRun and the copy helpers never see null lists or maps.
	/// </summary>
	public ExportAllMediasToPCTask(IWin32Window owner, Device3 destinationDevice, MediaCategoryType category)
		: base("ExportAllMediasToPC", "ExportAllMediasToPC")
	{
		pendingExports = new List<MediaItem2>();
		collectedItems = new ArrayList();
		playlists = new List<DevicePlaylist2>();
		objectMap = new Dictionary<object, object>();
		ownerWindow = owner;
		sourceDevice = destinationDevice;
		mediaCategory = category;
	}

	/// <summary>
	/// Loads device media, keeps the items whose category flags include all of mediaCategory (or
	/// every item when the category is All), and maps each playlist to its entry ids. It then runs
	/// ConvertFile on the UI thread before starting the export. Each stage checks useDeviceSync so
	/// that a Stop call ends the run early.
	/// </summary>
	protected override void OnRun(object state)
	{
		IConnectionOperation = ((DeviceCapabilities)sourceDevice.q()).f(new TaskCompletedHandler(MarkCompleted), null);
		((IProgressReporter)IConnectionOperation).cm(OnLoadProgressChanged);
		if (useDeviceSync)
		{
			return;
		}
		if (IConnectionOperation.o())
		{
			foreach (MediaItem2 medium in sourceDevice.q().n())
			{
				if (useDeviceSync)
				{
					return;
				}
				if ((((IMediaCategory)medium).bl() & mediaCategory) == mediaCategory || mediaCategory == MediaCategoryType.All)
				{
					pendingExports.Add(medium);
				}
			}
			// If no media match the category, the task cancels with NoMedias.
			if (pendingExports.Count == 0)
			{
				currentStep = MediaExportImportTaskStep.NoMedias;
				Cancel();
			}
			else
			{
				foreach (DevicePlaylist2 playlist in ((DeviceLibrary)sourceDevice.q()).p())
				{
					if (useDeviceSync)
					{
						return;
					}
					List<object> mediaIds = new List<object>();
					foreach (PlaylistEntry playlistItem in playlist.g())
					{
						mediaIds.Add(playlistItem.s());
					}
					// objectMap later lets CopyFileToPlaylistFolders find every playlist that
					// contains a given media id.
					objectMap.Add(playlist, mediaIds);
				}
				if (useDeviceSync)
				{
					return;
				}
				// SafeInvoke marshals ConvertFile onto the owner control's thread. A false result
				// cancels the task with NoRegister; a true result starts the export over
				// collectedItems.
				if ((bool)((GControl)ownerWindow).SafeInvoke(new CollectionFilterHandler(ConvertFile), new object[] { pendingExports }))
				{
					exportEnumerator = collectedItems.GetEnumerator();
					totalStepCount = collectedItems.Count;
					currentStep = MediaExportImportTaskStep.Exporting;
					OnProgressChanged(new ProgressWithFlagsEventArgs(0, currentStep));
					ExportNext();
				}
				else
				{
					currentStep = MediaExportImportTaskStep.NoRegister;
					Cancel();
				}
			}
		}
		else
		{
			currentStep = MediaExportImportTaskStep.LoadDeviceMediaFail;
			Cancel();
		}
	}

	/// <summary>
	/// Setting this flag lets a later Stop call go past its early return and stop the base task and
	/// the load operation.
	/// </summary>
	public void MarkCompleted(object sender, TaskEventArgs3 e)
	{
		useTargetName = true;
	}

	/// <summary>
	/// Writes tags from the media item into the exported file. It does this only when the device is
	/// absent or reports iOS, and only if the output file exists. Failures are logged, never
	/// thrown.
	/// </summary>
	private void FixId3Info(MediaItem2 mediaItem, string outputFile)
	{
		if (sourceDevice != null && sourceDevice.c().x() != MobilePlatformID.iOS)
		{
			return;
		}
		try
		{
			if (!File.Exists(outputFile))
			{
				return;
			}
			using (ArtworkWriter file = ArtworkWriter.a(outputFile))
			{
				MediaTags tags = file.d();
				tags.b(((NamedItem)mediaItem).d1());
				string[] performers = new string[1] { ((AudioInfo)mediaItem).b1() };
				tags.b(performers);
				tags.e(((AudioInfo)mediaItem).b3());
				string[] albumArtists = new string[1] { ((AudioInfo)mediaItem).GetAlbumArtist() };
				tags.SetAlbumArtists(albumArtists);
				tags.a((uint)((AudioInfo)mediaItem).b7());
				tags.SetTrackCount((uint)((ExtendedTags)(mediaItem as DeviceTrack)).n());
				file.a();
			}
		}
		catch (System.Exception innerException)
		{
			Logger.b(string.Format("ExportAllMediasToPCTask FixID3Info to File Error file:{0} Error:", outputFile), innerException);
		}
	}

	/// <summary>
	/// Copies sourceFile into a folder for each playlist that contains the item, under targetName,
	/// creating folders as needed and overwriting files with the same name. A failure for one
	/// playlist is logged and the remaining playlists are still tried.
	/// </summary>
	private void CopyFileToPlaylistFolders(MediaItem2 mediaItem, string sourceFile)
	{
		bool flag = false;
		foreach (KeyValuePair<object, object> item in objectMap)
		{
			try
			{
				DevicePlaylist2 playlist = item.Key as DevicePlaylist2;
				List<object> mediaIds = item.Value as List<object>;
				if (mediaIds.Contains(((IItemIdentity)mediaItem).b()))
				{
					string path = Path.Combine(targetName, DpiScaler.GetSafeFileName(((NamedItem)playlist).d1().ToString(), '_'));
					if (!Directory.Exists(path))
					{
						Directory.CreateDirectory(path);
					}
					// exportFolderName ends as the path of the last copy made, and
					// ITaggedNode.Length exposes that path.
					exportFolderName = Path.Combine(path, DpiScaler.GetSafeFileName(((NamedItem)mediaItem).d1() + Path.GetExtension(((MediaFile2)mediaItem).bn()), '_'));
					File.Copy(sourceFile, exportFolderName, true);
					flag = true;
				}
			}
			catch (System.Exception innerException)
			{
				Logger.b("ExportAllMediasToPcTask CopyFileToPlaylistFolder except: ", innerException);
			}
		}
		try
		{
			// The source is deleted only if at least one copy succeeded, so an item that belongs
			// to no playlist keeps its original file.
			if (flag)
			{
				File.Delete(sourceFile);
			}
		}
		catch (System.Exception innerException)
		{
			Logger.b("ExportAllMediasToPcTask CopyFileToPlaylistFolder delete except: ", innerException);
		}
	}

	private DialogResult ConfirmOverwrite(string filePath)
	{
		using (CopyFileConfirmForm copyFileConfirmForm = new CopyFileConfirmForm(string.Format(ML.GetText("INF_FileExists", "This file already contains a file named {0}. Do you want to overwrite the existing file?"), Path.GetFileName(filePath))))
		{
			// Here the checkbox depends on totalStepCount, the number of items to export.
			copyFileConfirmForm.ShowCheckBox = totalStepCount > 1;
			return copyFileConfirmForm.ShowDialog(ownerWindow);
		}
	}

	/// <summary>
	/// Before exporting, percentages are passed through unchanged. During export, each item gets an
	/// equal share of 100. For example, with totalStepCount 4, currentStepIndex 2 and 50 percent,
	/// step is 25 and num is 25 + 12.5, truncated to 37.
	/// </summary>
	private void OnLoadProgressChanged(object sender, ProgressChangedEventArgs e)
	{
		if (currentStep != MediaExportImportTaskStep.Exporting)
		{
			base.OnProgressChanged(new ProgressWithFlagsEventArgs(e.ProgressPercentage, currentStep));
			return;
		}
		float step = 100f / (float)totalStepCount;
		int num = (int)(step * (float)(currentStepIndex - 1) + step * (float)e.ProgressPercentage / 100f);
		num = System.Math.Min(100, num);
		// Progress never moves backwards and is capped at 100; unchanged values are not
		// re-reported.
		if (reportedPercent > num)
		{
			num = reportedPercent;
		}
		if (reportedPercent != num)
		{
			reportedPercent = num;
			base.OnProgressChanged(new ProgressWithFlagsEventArgs(reportedPercent, null));
		}
	}

	protected override void OnStateTextChanged(TaskEventArgs2 e)
	{
		if (currentStep != 0)
		{
			base.OnStateTextChanged(e);
		}
	}

	/// <summary>
	/// Always sets useDeviceSync so that OnRun's loops stop. It stops the base task and the load
	/// operation only after MarkCompleted has set useTargetName.
	/// </summary>
	public override void Stop()
	{
		useDeviceSync = true;
		if (!useTargetName)
		{
			return;
		}
		base.Stop();
		if (IConnectionOperation != null)
		{
			IConnectionOperation.n();
		}
	}

	Device3 IDeviceTask.GetDevice()
	{
		return sourceDevice;
	}

	/// <summary>
	/// GetCompletedCount reports currentStepIndex here, whereas the other export task reports
	/// totalStepCount.
	/// </summary>
	int IDeviceTask.GetCompletedCount()
	{
		return currentStepIndex;
	}

	string ITaggedNode.Length()
	{
		return exportFolderName;
	}

	int ICountable.Length()
	{
		return itemCount;
	}
}
public partial class TaskEventArgs<T, U> : System.EventArgs where T : TaskItem
{
	/// <summary>
	/// The task and both values are set only here; the setters are private, so the arguments cannot
	/// be changed after construction.
	/// </summary>
	public TaskEventArgs(T taskItem, U first, U second)
		: base()
	{
		SetTask(taskItem);
		SetFirstValue(first);
		SetSecondValue(second);
	}

	public T GetTask()
	{
		return task;
	}

	private void SetTask(T value)
	{
		task = value;
	}

	public U GetFirstValue()
	{
		return firstValue;
	}

	private void SetFirstValue(U value)
	{
		firstValue = value;
	}

	public U GetSecondValue()
	{
		return secondValue;
	}

	private void SetSecondValue(U value)
	{
		secondValue = value;
	}
}
internal partial class NormalTaskScheduler<T> : TaskEventListener where T : TaskItem
{
	/// <summary>
	/// Counts tasks in the manager's collection that are Running and of type T, giving 0 when there
	/// is no manager. The predicate delegate is created on first use and then reused.
	/// </summary>
	public int CountRunning()
	{
		int result = 0;
		if (Manager() != null)
		{
			TaskCollection tasks = Manager().GetTasks();
			if (NormalTaskScheduler<T>.runningPredicate == null)
			{
				NormalTaskScheduler<T>.runningPredicate = IsRunningTask;
			}
			result = tasks.CountMatching(NormalTaskScheduler<T>.runningPredicate);
		}
		return result;
	}

	public int GetMaxConcurrency()
	{
		return maxConcurrency;
	}

	/// <summary>
	/// Only an increase sends a Quality4 notification, which OnEvent handles by starting waiting
	/// tasks; a decrease does not stop tasks that are already running.
	/// </summary>
	public void SetMaxConcurrency(int value)
	{
		if (value != maxConcurrency)
		{
			int num = maxConcurrency;
			maxConcurrency = value;
			if (value > num && Manager() != null)
			{
				Manager().Notify(null, Quality.Quality4);
			}
		}
	}

	/// <summary>
	/// Quality0 handles a single task of type T: it is started if there is room, and marked handled
	/// either way. Quality1, Quality2 and Quality4 start other waiting tasks while there is room.
	/// </summary>
	protected override void OnEvent(TaskNotificationEventArgs e)
	{
		switch (e.GetKind())
		{
		case Quality.Quality0:
			if (e.GetTask() is T)
			{
				if (CanStartMore())
				{
					e.GetTask().Start();
				}
				e.SetHandled(true);
			}
			break;
		case Quality.Quality1:
		case Quality.Quality2:
		case Quality.Quality4:
			if (!CanStartMore())
			{
				break;
			}
			try
			{
				// A snapshot array is used because starting tasks can change the manager's
				// collection during the loop.
				TaskItem[] array = Manager().GetTasks().ToArray();
				foreach (TaskItem taskItem in array)
				{
					// The task that raised the event is skipped, and capacity is checked again
					// after each start, so for example a limit of 2 with 1 running starts just one
					// more task.
					if (taskItem != null && taskItem != e.GetTask() && taskItem.State == TaskState.Waiting && CanStartMore())
					{
						taskItem.Start();
						if (!CanStartMore())
						{
							break;
						}
					}
				}
				break;
			}
			catch (System.Exception ex)
			{
				Logger.b("NormalTaskItemTaskScheduler onSchedule Except:", ex);
				break;
			}
		}
	}

	/// <summary>
	/// Recounts on every call, so each check sees tasks started earlier in the same loop.
	/// </summary>
	private bool CanStartMore()
	{
		int num = CountRunning();
		return num < maxConcurrency;
	}

	public NormalTaskScheduler()
		: base()
	{
		// By default only one task of type T runs at a time.
		maxConcurrency = 1;
	}

	/// <summary>
	/// Only Running tasks of type T count toward the limit; tasks of other types never count.
	/// </summary>
	private static bool IsRunningTask(TaskItem task)
	{
		if (task.State == TaskState.Running)
		{
			return task is T;
		}
		return false;
	}

	/// <summary>
	/// Creates the single shared Instance before the closed generic type is first used.
	/// </summary>
	static NormalTaskScheduler()
	{
		NormalTaskScheduler<T>.Instance = new NormalTaskScheduler<T>();
	}
}
