/*
 * Reads and changes an iTunes library through its COM interface: it turns tracks and playlists
 * into ItunesMediaItem and iTunesPlaylistItem objects, and writes edits, artwork, deletions and
 * new files back. Each static method that talks to iTunes opens its own ITunesController in a
 * using block and disposes it before returning, so this class holds no state between calls. Track
 * lookups walk the tracks of the playlist from FindSpecialPlaylist, or the user playlists of the
 * library source, and act on the first match. Failures are caught inside each method, and almost
 * all are written to the trace. The method then returns an empty or partly filled collection,
 * false, -1 or an empty string, or makes no further change.
 */
using iTunesLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using ZALRELIN.Common;

public class ITunesHelper
{
	public ITunesHelper()
	{
	}

	/// <summary>
	/// Logs one trace line per row of deletedObjectIds, which must be a two-dimensional object
	/// array whose column 1 holds the playlist ID and column 2 the track ID as boxed ints; any
	/// other shape makes a cast throw.
	/// </summary>
	private static void LogDeletedObjects(object deletedObjectIds, object changedObjectIds)
	{
		object[,] objArray = (object[,])deletedObjectIds;
		for (int i = 0; i < objArray.GetLength(0); i++)
		{
			int trackId = (int)objArray[i, 2];
			int playlistId = (int)objArray[i, 1];
			System.Diagnostics.Trace.WriteLine(string.Format("deletedObjectIDs||trackID:{0},playlistID:{1}", trackId, playlistId));
		}
	}

	/// <summary>
	/// Builds a map from each file track's trackID to an ItunesMediaItem. A null playlist returns
	/// the empty map, and an exception returns whatever was added before it.
	/// </summary>
	public static Dictionary<int, ItunesMediaItem> GetFileTracksById()
	{
		Dictionary<int, ItunesMediaItem> mediaItems = new Dictionary<int, ItunesMediaItem>();
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				IITPlaylist playlist = controller.FindSpecialPlaylist();
				if (playlist == null)
				{
					return mediaItems;
				}
				IITTrackCollection tracks = playlist.Tracks;
				// The collection is indexed from 1, so the loop runs from Count down to 1; with
				// three tracks it reads indexes 3, 2 and 1.
				for (int i = tracks.Count; i > 0; i--)
				{
					IITFileOrCDTrack fileTrack = tracks[i] as IITFileOrCDTrack;
					// Only plain file tracks are kept, so CD tracks and anything that is not an
					// IITFileOrCDTrack are skipped.
					if (fileTrack != null && fileTrack.Kind == ITTrackKind.ITTrackKindFile)
					{
						// Year and TrackNumber are ints turned into text with leading zeros
						// stripped, so an unset value of 0 becomes an empty string while 7 stays
						// "7".
						mediaItems.Add(fileTrack.trackID, new ItunesMediaItem()
						{
							TrackID = fileTrack.trackID,
							Size = fileTrack.Size,
							Album = ITunesHelper.TrimSpaces(fileTrack.Album),
							Artist = ITunesHelper.TrimSpaces(fileTrack.Artist),
							LocationPath = fileTrack.Location,
							MediaName = ITunesHelper.TrimSpaces(fileTrack.Name),
							Year = ITunesHelper.TrimSpaces(fileTrack.Year.ToString()).TrimStart(new char[] { '0' }),
							TrackNumber = ITunesHelper.TrimSpaces(fileTrack.TrackNumber.ToString()).TrimStart(new char[] { '0' }),
							Genre = ITunesHelper.TrimSpaces(fileTrack.Genre),
							HasArtwork = (fileTrack.Artwork.Count > 0 ? true : false),
							Composer = fileTrack.Composer,
							Rating = fileTrack.Rating,
							ReleasedDate = fileTrack.ReleaseDate
						});
					}
				}
			}
		}
		catch (Exception exception)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("iTunesHelper GetiTunesTrack Exception: {0}", exception.Message));
		}
		return mediaItems;
	}

	/// <summary>
	/// Trims only space characters at both ends, leaving tabs and other whitespace, and turns null
	/// into an empty string so callers can chain further string calls.
	/// </summary>
	private static string TrimSpaces(string value)
	{
		if (value == null)
		{
			return string.Empty;
		}
		return value.Trim(new char[] { ' ' });
	}

	/// <summary>
	/// Writes album, artist, track number, genre and year onto the first track whose trackID
	/// matches trackInfo. If no track matches, nothing changes.
	/// </summary>
	internal static void ModifyTrackInfo(TrackInfo trackInfo)
	{
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				foreach (IITTrack track in controller.FindSpecialPlaylist().Tracks)
				{
					if (track.trackID != trackInfo.GetTrackId())
					{
						continue;
					}
					track.Album = trackInfo.GetAlbum();
					track.Artist = trackInfo.GetArtist();
					// An empty track number is written as 0, and one in number/total form keeps its
					// number; any other value that is not numeric makes int.Parse throw, which leaves
					// Album and Artist already changed and the rest unchanged.
					track.TrackNumber = (string.IsNullOrEmpty(trackInfo.GetTrackNumber()) ? 0 : int.Parse(trackInfo.GetTrackNumber().Split('/')[0]));
					track.Genre = trackInfo.GetGenre();
					// An empty year is written as 0. A non-numeric year makes int.Parse throw
					// after the other four fields are already written, and the catch only traces
					// it.
					track.Year = (string.IsNullOrEmpty(trackInfo.GetYear()) ? 0 : int.Parse(trackInfo.GetYear()));
					break;
				}
			}
		}
		catch (Exception exception)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("iTunesHelper ModifyTrackInfo exception :{0}", exception.Message));
		}
	}

	/// <summary>
	/// Saves the first artwork of the track with the given TrackDatabaseID to filePath; this
	/// matches on TrackDatabaseID, not trackID as ModifyTrackInfo does. No matching track, or a
	/// track without artwork, writes no file.
	/// </summary>
	internal static void SaveTrackArtwork(string filePath, int trackDatabaseId)
	{
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				foreach (IITTrack track in controller.FindSpecialPlaylist().Tracks)
				{
					if (track.TrackDatabaseID != trackDatabaseId)
					{
						continue;
					}
					if (track.Artwork.Count > 0)
					{
						// Artwork is indexed from 1, so this is the first image of the track.
						IITArtwork item = track.Artwork[1];
						item.SaveArtworkToFile(filePath);
						item = null;
					}
					break;
				}
			}
		}
		catch (Exception exception)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("iTunesHelper GetTrackArtWark exception :{0}", exception.Message));
		}
	}

	/// <summary>
	/// Adds the file to a plain, non-smart user playlist named MediaConstants.DownloadedLabel,
	/// creating that playlist first when none exists.
	/// </summary>
	internal static void AddTrackToGoPlaylist(string filePath)
	{
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				IITUserPlaylist targetPlaylist = null;
				foreach (IITPlaylist item in controller.GetITunesApp().LibrarySource.Playlists)
				{
					IITUserPlaylist playlist = item as IITUserPlaylist;
					// Skips special playlists such as Music, smart playlists and names that are
					// not an exact, case-sensitive match; the first playlist that passes is used.
					if (playlist == null || playlist.SpecialKind != ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindNone || playlist.Smart || !(playlist.Name == MediaConstants.DownloadedLabel))
					{
						continue;
					}
					targetPlaylist = playlist;
					break;
				}
				if (targetPlaylist == null)
				{
					targetPlaylist = controller.GetITunesApp().CreatePlaylist(MediaConstants.DownloadedLabel) as IITUserPlaylist;
				}
				targetPlaylist.AddFile(filePath);
			}
		}
		catch (Exception exception)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("iTunesHelper AddTrackToTunesGoPlaylist Exception: {0}", exception.Message));
		}
	}

	/// <summary>
	/// Saves the image to a fixed file in the image cache folder and has iTunes add that file as
	/// artwork to the first track whose trackID matches. Every exception here is swallowed without
	/// a trace line.
	/// </summary>
	internal static void SetTrackArtwork(int trackId, Image artwork)
	{
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				foreach (IITTrack track in controller.FindSpecialPlaylist().Tracks)
				{
					if (track.trackID != trackId)
					{
						continue;
					}
					Bitmap bitmap = new Bitmap(artwork);
					string artworkPath = System.IO.Path.Combine(ITunesHelper.GetImageCacheFolder(), "TrackArtwork.jpg");
					// Every call reuses the same file name, so any previous image is removed
					// before the new bitmap is saved.
					if (File.Exists(artworkPath))
					{
						File.Delete(artworkPath);
					}
					bitmap.Save(artworkPath);
					track.AddArtworkFromFile(artworkPath);
					break;
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Returns the ImageCache folder under AppPaths.b(), creating it on first use. Directory errors
	/// are not caught here and go to the caller.
	/// </summary>
	private static string GetImageCacheFolder()
	{
		string folder = System.IO.Path.Combine(AppPaths.b(), "ImageCache");
		if (!Directory.Exists(folder))
		{
			Directory.CreateDirectory(folder);
		}
		return folder;
	}

	/// <summary>
	/// Removes the first track whose trackID matches through IITTrack.Delete; if no track matches,
	/// nothing happens.
	/// </summary>
	internal static void DeleteTrack(int trackId)
	{
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				foreach (IITTrack track in controller.FindSpecialPlaylist().Tracks)
				{
					if (track.trackID != trackId)
					{
						continue;
					}
					track.Delete();
					break;
				}
			}
		}
		catch (Exception exception)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("iTunesHelper DeleteTrack Exception: {0}", exception.Message));
		}
	}

	/// <summary>
	/// Works like DeleteTrack, but first moves the track's file into a TunesGo-Duplicate folder
	/// under ITunesLibraryHelper.MediaFolder(), creating the folder if needed.
	/// </summary>
	internal static void DeleteTrackAndBackup(int trackId)
	{
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				foreach (IITTrack track in controller.FindSpecialPlaylist().Tracks)
				{
					if (track.trackID != trackId)
					{
						continue;
					}
					// This inner catch keeps a failed backup from stopping the removal: the track
					// is still deleted from iTunes even when the file could not be copied or
					// deleted.
					try
					{
						IITFileOrCDTrack fileTrack = track as IITFileOrCDTrack;
						if (fileTrack != null && File.Exists(fileTrack.Location))
						{
							string backupFolder = System.IO.Path.Combine(ITunesLibraryHelper.MediaFolder(), "TunesGo-Duplicate");
							DirectoryInfo directoryInfo = new DirectoryInfo(backupFolder);
							if (!directoryInfo.Exists)
							{
								directoryInfo.Create();
							}
							string backupPath = System.IO.Path.Combine(backupFolder, System.IO.Path.GetFileName(fileTrack.Location));
							backupPath = DpiScaler.GetUniqueFilePath(backupPath);
							// The copy comes before the delete, so a failed copy throws before the
							// original file is removed.
							File.Copy(fileTrack.Location, backupPath, true);
							File.Delete(fileTrack.Location);
						}
					}
					catch (Exception exception)
					{
						System.Diagnostics.Trace.WriteLine(exception.ToString());
					}
					track.Delete();
					break;
				}
			}
		}
		catch (Exception exception1)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("iTunesHelper DeleteTrackAndBackup Exception: {0}", exception1.Message));
		}
	}

	/// <summary>
	/// Adds a file to the main library and returns the TrackDatabaseID of the first track it
	/// produced. It returns -1 when the add throws, yields no tracks or reading them fails.
	/// </summary>
	internal static int AddTrackFromFile(string filePath)
	{
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				IITOperationStatus status = controller.GetITunesApp().LibraryPlaylist.AddFile(filePath);
				// Blocks the calling thread and checks every 100 ms until iTunes reports the add
				// as finished; the loop has no upper bound.
				while (status != null && status.InProgress)
				{
					Thread.Sleep(100);
				}
				if (status != null && status.Tracks.Count > 0)
				{
					try
					{
						// The loop returns on its first track, so only one ID comes back even when
						// the add produced several.
						foreach (IITTrack track in status.Tracks)
						{
							return track.TrackDatabaseID;
						}
					}
					catch (Exception)
					{
					}
				}
			}
		}
		catch (Exception exception1)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("iTunesHelper AddTrack Exception: {0}", exception1.Message));
		}
		return -1;
	}

	/// <summary>
	/// Derives the binary library path from the XML path by keeping its folder and using the name
	/// iTunes Library.itl: for an XML path of D\lib.xml it returns D\iTunes Library.itl. Returns an
	/// empty string on failure.
	/// </summary>
	internal static string GetLibraryPath()
	{
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				string directoryName = System.IO.Path.GetDirectoryName(controller.GetLibraryXmlPath());
				return System.IO.Path.Combine(directoryName, "iTunes Library.itl");
			}
		}
		catch (Exception exception)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("iTunesHelper GetLibraryPath Exception: {0}", exception.Message));
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the library XML path reported by the controller, or an empty string when that call
	/// throws.
	/// </summary>
	internal static string GetiTunesXmlPath()
	{
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				return controller.GetLibraryXmlPath();
			}
		}
		catch (Exception exception)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("iTunesHelper iTunesXMLPath Exception: {0}", exception.Message));
		}
		return string.Empty;
	}

	/// <summary>
	/// Lists every file or CD track of the FindSpecialPlaylist playlist. Unlike GetFileTracksById
	/// it keeps CD tracks, fills TrackID from TrackDatabaseID and leaves MediaType unset. On an
	/// exception it returns the items gathered so far.
	/// </summary>
	internal static List<ItunesMediaItem> GetAllMedia()
	{
		List<ItunesMediaItem> itunesMediaItems = new List<ItunesMediaItem>();
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				foreach (IITTrack track in controller.FindSpecialPlaylist().Tracks)
				{
					IITFileOrCDTrack fileTrack = track as IITFileOrCDTrack;
					if (fileTrack == null)
					{
						continue;
					}
					ItunesMediaItem itunesMediaItem = new ItunesMediaItem()
					{
						TrackID = fileTrack.TrackDatabaseID,
						Size = fileTrack.Size,
						Album = ITunesHelper.TrimSpaces(fileTrack.Album),
						Artist = ITunesHelper.TrimSpaces(fileTrack.Artist),
						LocationPath = fileTrack.Location,
						MediaName = ITunesHelper.TrimSpaces(fileTrack.Name)
					};
					int year = fileTrack.Year;
					itunesMediaItem.Year = ITunesHelper.TrimSpaces(year.ToString()).TrimStart(new char[] { '0' });
					int trackNumber = fileTrack.TrackNumber;
					itunesMediaItem.TrackNumber = ITunesHelper.TrimSpaces(trackNumber.ToString()).TrimStart(new char[] { '0' });
					itunesMediaItem.Genre = ITunesHelper.TrimSpaces(fileTrack.Genre);
					itunesMediaItem.HasArtwork = (fileTrack.Artwork.Count > 0 ? true : false);
					itunesMediaItem.Composer = fileTrack.Composer;
					itunesMediaItem.Rating = fileTrack.Rating;
					itunesMediaItem.ReleasedDate = fileTrack.ReleaseDate;
					itunesMediaItems.Add(itunesMediaItem);
				}
			}
		}
		catch (Exception exception)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("iTunesHelper GetAllMedia Exception: {0}", exception.Message));
		}
		return itunesMediaItems;
	}

	/// <summary>
	/// Collects tracks from the built-in media playlists and tags each one with a MediaCategory
	/// chosen by its playlist's kind.
	/// </summary>
	internal static List<ItunesMediaItem> GetPlaylistMedia()
	{
		List<ItunesMediaItem> itunesMediaItems = new List<ItunesMediaItem>();
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				foreach (IITPlaylist playlist in controller.GetITunesApp().LibrarySource.Playlists)
				{
					IITUserPlaylist userPlaylist = playlist as IITUserPlaylist;
					if (userPlaylist == null)
					{
						continue;
					}
					// Only Music, Ringtones, Movies, Podcasts, TV Shows, Videos and Audiobooks
					// playlists pass; all others, including plain and smart user playlists, are
					// skipped.
					if (userPlaylist.SpecialKind != ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindMusic && userPlaylist.SpecialKind != ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindRingtones && userPlaylist.SpecialKind != ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindMovies && userPlaylist.SpecialKind != ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindPodcasts && userPlaylist.SpecialKind != ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindTVShows && userPlaylist.SpecialKind != ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindVideos && userPlaylist.SpecialKind != ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindAudiobooks)
					{
						continue;
					}
					ItunesMediaItem.MediaCategory mediaCategory = ItunesMediaItem.MediaCategory.Category8;
					switch (userPlaylist.SpecialKind)
					{
						case ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindPodcasts:
						{
							mediaCategory = ItunesMediaItem.MediaCategory.Category3;
							break;
						}
						case ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindVideos:
						{
							mediaCategory = ItunesMediaItem.MediaCategory.Category6;
							break;
						}
						case ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindMusic:
						{
							mediaCategory = ItunesMediaItem.MediaCategory.Category1;
							break;
						}
						case ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindMovies:
						{
							mediaCategory = ItunesMediaItem.MediaCategory.Category2;
							break;
						}
						case ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindTVShows:
						{
							mediaCategory = ItunesMediaItem.MediaCategory.Category4;
							break;
						}
						case ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindAudiobooks:
						{
							mediaCategory = ItunesMediaItem.MediaCategory.Category7;
							break;
						}
						case ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindRingtones:
						{
							mediaCategory = ItunesMediaItem.MediaCategory.Category5;
							break;
						}
						default:
						{
							break;
						}
					}
					foreach (IITTrack track in userPlaylist.Tracks)
					{
						IITFileOrCDTrack fileTrack = track as IITFileOrCDTrack;
						if (fileTrack == null)
						{
							continue;
						}
						ItunesMediaItem itunesMediaItem = new ItunesMediaItem()
						{
							TrackID = fileTrack.TrackDatabaseID,
							Size = fileTrack.Size,
							Album = ITunesHelper.TrimSpaces(fileTrack.Album),
							Artist = ITunesHelper.TrimSpaces(fileTrack.Artist),
							LocationPath = fileTrack.Location,
							MediaName = ITunesHelper.TrimSpaces(fileTrack.Name)
						};
						int year = fileTrack.Year;
						itunesMediaItem.Year = ITunesHelper.TrimSpaces(year.ToString()).TrimStart(new char[] { '0' });
						int trackNumber = fileTrack.TrackNumber;
						itunesMediaItem.TrackNumber = ITunesHelper.TrimSpaces(trackNumber.ToString()).TrimStart(new char[] { '0' });
						itunesMediaItem.Genre = ITunesHelper.TrimSpaces(fileTrack.Genre);
						itunesMediaItem.HasArtwork = (fileTrack.Artwork.Count > 0 ? true : false);
						itunesMediaItem.Composer = fileTrack.Composer;
						itunesMediaItem.Rating = fileTrack.Rating;
						itunesMediaItem.ReleasedDate = fileTrack.ReleaseDate;
						itunesMediaItem.MediaType = mediaCategory;
						// Duplicates are judged by ItunesMediaItem's own equality. Where that
						// equality treats the same track found in two playlists as equal, the
						// playlist visited first decides its MediaType.
						if (itunesMediaItems.Contains(itunesMediaItem))
						{
							continue;
						}
						itunesMediaItems.Add(itunesMediaItem);
					}
				}
			}
		}
		catch (Exception exception)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("iTunesHelper GetPlayListMedia Exception: {0}", exception.Message));
		}
		return itunesMediaItems;
	}

	/// <summary>
	/// Turns each user playlist except folders and Genius playlists into an iTunesPlaylistItem.
	/// Each item carries the playlist's ID, name and kind, plus the TrackDatabaseIDs of its tracks
	/// in playlist order.
	/// </summary>
	internal static List<iTunesPlaylistItem> GetAllPlaylists()
	{
		List<iTunesPlaylistItem> iTunesPlaylistItems = new List<iTunesPlaylistItem>();
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				foreach (IITPlaylist playlist in controller.GetITunesApp().LibrarySource.Playlists)
				{
					IITUserPlaylist userPlaylist = playlist as IITUserPlaylist;
					if (userPlaylist == null || userPlaylist.SpecialKind == ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindFolder || userPlaylist.SpecialKind == ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindGenius)
					{
						continue;
					}
					iTunesPlaylistItem playlistItem = new iTunesPlaylistItem()
					{
						PlaylistID = userPlaylist.playlistID,
						PlayListName = userPlaylist.Name,
						iTunesPlaylistType = (int)userPlaylist.SpecialKind,
						iTunesPlaylistNumberID = userPlaylist.playlistID,
						PlaylstType = ITunesHelper.GetPlaylistKind(userPlaylist),
						IsSmart = userPlaylist.Smart
					};
					List<int> trackIds = new List<int>();
					foreach (IITTrack track in userPlaylist.Tracks)
					{
						trackIds.Add(track.TrackDatabaseID);
					}
					playlistItem.TrackIDs = trackIds.ToArray();
					iTunesPlaylistItems.Add(playlistItem);
				}
			}
		}
		catch (Exception exception)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("iTunesHelper GetAllPlayList Exception: {0}", exception.Message));
		}
		return iTunesPlaylistItems;
	}

	/// <summary>
	/// Collapses SpecialKind into PlaylistKind. Videos and Movies both become Movies, Party Shuffle
	/// and Ringtones become Other, and every kind not listed, plain playlists included, stays
	/// Normal.
	/// </summary>
	private static PlaylistKind GetPlaylistKind(IITUserPlaylist userPlaylist)
	{
		PlaylistKind playlistKind = PlaylistKind.Normal;
		switch (userPlaylist.SpecialKind)
		{
			case ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindPodcasts:
			{
				playlistKind = PlaylistKind.Podcasts;
				break;
			}
			case ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindMusic:
			{
				playlistKind = PlaylistKind.Music;
				break;
			}
			case ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindVideos:
			case ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindMovies:
			{
				playlistKind = PlaylistKind.Movies;
				break;
			}
			case ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindTVShows:
			{
				playlistKind = PlaylistKind.TVShows;
				break;
			}
			case ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindAudiobooks:
			{
				playlistKind = PlaylistKind.Audiobooks;
				break;
			}
			case ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindPartyShuffle:
			case ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindRingtones:
			{
				playlistKind = PlaylistKind.Other;
				break;
			}
			default:
			{
				break;
			}
		}
		return playlistKind;
	}

	/// <summary>
	/// Tells whether a plain, non-smart user playlist with exactly this name exists. A null or
	/// empty name returns false without contacting iTunes, and a failed lookup also returns false.
	/// </summary>
	internal static bool IsNonSmartPlaylistExisting(string playlistName)
	{
		if (string.IsNullOrEmpty(playlistName))
		{
			return false;
		}
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				foreach (IITPlaylist item in controller.GetITunesApp().LibrarySource.Playlists)
				{
					IITUserPlaylist playlist = item as IITUserPlaylist;
					if (playlist == null || playlist.SpecialKind != ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindNone || playlist.Smart || !(playlistName == playlist.Name))
					{
						continue;
					}
					return true;
				}
			}
		}
		catch (Exception exception)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("iTunesHelper IsExsistNonSmartPlayList Exception: {0}", exception.Message));
		}
		return false;
	}

	/// <summary>
	/// Creates a playlist with the given name and reports whether iTunes returned one; it makes no
	/// check for an existing playlist of that name.
	/// </summary>
	internal static bool AddPlaylist(string playlistName)
	{
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				if (controller.GetITunesApp().CreatePlaylist(playlistName) != null)
				{
					return true;
				}
			}
		}
		catch (Exception exception)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("iTunesHelper AddPlayList Exception: {0}", exception.Message));
		}
		return false;
	}

	/// <summary>
	/// Adds the file to the first plain, non-smart user playlist whose name matches exactly; when
	/// none matches, the file is added nowhere.
	/// </summary>
	internal static void AddTrackToPlaylist(string playlistName, string filePath)
	{
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				foreach (IITPlaylist playlist in controller.GetITunesApp().LibrarySource.Playlists)
				{
					IITUserPlaylist userPlaylist = playlist as IITUserPlaylist;
					if (userPlaylist == null || userPlaylist.SpecialKind != ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindNone || userPlaylist.Smart || !(userPlaylist.Name == playlistName))
					{
						continue;
					}
					userPlaylist.AddFile(filePath);
					break;
				}
			}
		}
		catch (Exception exception)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("iTunesHelper AddTrackToPlaylist Exception: {0}", exception.Message));
		}
	}

	/// <summary>
	/// Reads the tracks of only the first plain, non-smart user playlist, because the outer loop
	/// breaks after it; with no such playlist the result is empty.
	/// </summary>
	internal static Dictionary<string, ItunesMediaItem> GetPlaylistMediaByKey(string key)
	{
		Dictionary<string, ItunesMediaItem> mediaItems = new Dictionary<string, ItunesMediaItem>();
		try
		{
			using (ITunesController controller = new ITunesController())
			{
				foreach (IITPlaylist playlist in controller.GetITunesApp().LibrarySource.Playlists)
				{
					IITUserPlaylist userPlaylist = playlist as IITUserPlaylist;
					if (userPlaylist == null || userPlaylist.SpecialKind != ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindNone || userPlaylist.Smart)
					{
						continue;
					}
					foreach (IITTrack track in userPlaylist.Tracks)
					{
						IITFileOrCDTrack fileTrack = track as IITFileOrCDTrack;
						if (fileTrack == null)
						{
							continue;
						}
						// For a track named " Song " with size 4096 the key is "Song4096". A later
						// track with the same key is skipped, so the first one found is kept.
						string mediaKey = string.Concat(ITunesHelper.TrimSpaces(fileTrack.Name), fileTrack.Size.ToString());
						if (mediaItems.ContainsKey(mediaKey))
						{
							continue;
						}
						ItunesMediaItem itunesMediaItem = new ItunesMediaItem()
						{
							TrackID = fileTrack.TrackDatabaseID,
							Size = fileTrack.Size,
							Album = ITunesHelper.TrimSpaces(fileTrack.Album),
							Artist = ITunesHelper.TrimSpaces(fileTrack.Artist),
							LocationPath = fileTrack.Location,
							MediaName = ITunesHelper.TrimSpaces(fileTrack.Name)
						};
						int year = fileTrack.Year;
						itunesMediaItem.Year = ITunesHelper.TrimSpaces(year.ToString()).TrimStart(new char[] { '0' });
						int trackNumber = fileTrack.TrackNumber;
						itunesMediaItem.TrackNumber = ITunesHelper.TrimSpaces(trackNumber.ToString()).TrimStart(new char[] { '0' });
						itunesMediaItem.Genre = ITunesHelper.TrimSpaces(fileTrack.Genre);
						itunesMediaItem.HasArtwork = (fileTrack.Artwork.Count > 0 ? true : false);
						itunesMediaItem.Composer = fileTrack.Composer;
						itunesMediaItem.Rating = fileTrack.Rating;
						itunesMediaItem.ReleasedDate = fileTrack.ReleaseDate;
						mediaItems.Add(mediaKey, itunesMediaItem);
					}
					break;
				}
			}
		}
		catch (Exception exception)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("iTunesHelper GetPlayListMedia Exception: {0}", exception.Message));
		}
		return mediaItems;
	}
}
