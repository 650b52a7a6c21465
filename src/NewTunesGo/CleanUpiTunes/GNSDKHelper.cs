/*
 * Identifies a piece of audio by fingerprinting it and running a MusicID-File lookup, then turns
 * the album responses into TrackInfo tag values. The static constructor calls Init once, which
 * sets up the SDK manager, logging, a user that is cached on disk, and a default locale; it leaves
 * the shared gnuser and isInit fields behind for the queries. Each public query calls Init again
 * if isInit is still false, then follows the same path. It makes a MusicIDFileEvents handler and a
 * GnMusicIdFile bound to gnuser, and fingerprints the stream under a fixed file name. It then
 * calls DoTrackId and blocks on the handler's Done event, which MusicIdFileComplete sets. After
 * that it reads the status and albums from the file info. GetTag merges one best candidate into an
 * existing TrackInfo, while the two list queries return separate candidates.
 */
#region Using Directives

using GracenoteSDK;
using NewTunesGo.CleanUpiTunes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

#endregion

namespace NewTunesGo.CleanUpiTunes
{
	/// <summary>
	/// Has only static members plus two nested SDK callback classes. Every public query reads
	/// isInit first, so a failed start in the static constructor is retried on each later call
	/// instead of being final.
	/// </summary>
	public class GNSDKHelper
	{
		/// <summary>
		/// Handed to GnManager together with kLicenseInputModeString, so the manager takes this
		/// value as the license text itself rather than as a file path.
		/// </summary>
		private const string licenseStr = "<GRACENOTE_LICENSE>";

		/// <summary>
		/// Assigned only in GetUser. Every query builds its GnMusicIdFile from it, so a query that
		/// runs while isInit is true always uses the user from the last successful Init.
		/// </summary>
		private static GnUser gnuser;

		/// <summary>
		/// Becomes true only when Init reaches its last step without throwing. The queries use it
		/// to decide between running a lookup and returning their input (or an empty list) at once.
		/// </summary>
		private static bool isInit;

		/// <summary>
		/// GetUser reads it to choose the registration mode, and Init applies it to the user's
		/// options. It therefore has to hold its final value before Init runs.
		/// </summary>
		private static GnLookupMode lookupMode;

		/// <summary>
		/// Each read creates the folder if it is missing. The log file and the user file below can
		/// therefore be opened without checking the directory first.
		/// </summary>
		private static string GNSDKConfigPath
		{
			get
			{
				String dir = Path.Combine(AppPaths.b(), "GNSDK");
				if (!Directory.Exists(dir))
					Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// <summary>
		/// Passed to GnManager as the library folder. It is created when missing, so the manager
		/// always receives an existing folder, even if that folder is empty.
		/// </summary>
		private static string GNSDKLibPath
		{
			get
			{
				String dir = Path.Combine(AppPaths.ProgramDirectory, "GNSDK");
				if (!Directory.Exists(dir))
					Directory.CreateDirectory(dir);
				return dir;
			}
		}

		private static string GNSDKLogPath
		{
			get
			{
				return Path.Combine(GNSDKConfigPath, "GNSDK.Log");
			}
		}

		private static string GNSDKSerializedLocalePath
		{
			get
			{
				return Path.Combine(GNSDKConfigPath, "serialized_locale.txt");
			}
		}

		/// <summary>
		/// Holds the serialized user text that UserRegister returned. GetUser reads it back on
		/// later runs so that a new registration is needed only when the file is empty or
		/// unsuitable.
		/// </summary>
		private static string GNSDKUserPath
		{
			get
			{
				return Path.Combine(GNSDKConfigPath, "user.txt");
			}
		}

		/// <summary>
		/// Runs once per AppDomain. The lookup mode must be set before Init, because Init reads it.
		/// </summary>
		static GNSDKHelper()
		{
			GNSDKHelper.isInit = false;
			GNSDKHelper.lookupMode = GnLookupMode.kLookupModeOnline;

			if (!GNSDKHelper.isInit)
			{
				// Init catches its own exceptions. A failure here therefore leaves isInit false
				// instead of breaking type initialization, and the public queries try again later.
				GNSDKHelper.Init();
			}
		}

		/// <summary>
		/// The steps run in a fixed order. The manager comes first because GetUser registers
		/// through it; logging is enabled next, then the user is created, then the locale default
		/// is set using that user. Any exception is handed to Logger.a and isInit stays false.
		/// </summary>
		private static void Init()
		{
			try
			{
				GnManager manager = new GnManager(GNSDKHelper.GNSDKLibPath, GNSDKHelper.licenseStr, GnLicenseInputMode.kLicenseInputModeString);

				GnLog log = new GnLog(GNSDKHelper.GNSDKLogPath, null);
				GnLogFilters logFilters = new GnLogFilters();
				// Only errors and warnings are kept, with every column written. Size option 0 is
				// passed and archiving is turned off.
				log.Filters(logFilters.Error().Warning());
				GnLogColumns logColumns = new GnLogColumns();
				log.Columns(logColumns.All());
				GnLogOptions logOptions = new GnLogOptions();
				log.Options(logOptions.MaxSize(0uL).Archive(false));
				// Logging is enabled before the user and locale steps, so problems in those SDK
				// calls are written to GNSDK.Log.
				log.Enable(GnLogPackageType.kLogPackageAllGNSDK);
				string clientId = "<GRACENOTE_CLIENT_ID>";
				string clientIdTag = "<GRACENOTE_CLIENT_TAG>";
				// The user may come from user.txt or from a fresh registration; see GetUser.
				GnUser gUser = GNSDKHelper.GetUser(manager, clientId, clientIdTag, Application.ProductVersion, GNSDKHelper.lookupMode);
				// Applied to whichever user object GetUser returned, so a user that was read back
				// from the file also runs in the configured mode.
				gUser.Options().LookupMode(GNSDKHelper.lookupMode);

				// Must run after the user exists, because the locale is built with it.
				GNSDKHelper.LoadLocale(gUser);

				GNSDKHelper.isInit = true;

				Trace.WriteLine("GNSDKHelper Init Finished");
			}
			catch (Exception ex)
			{
				Exception exception = ex;

				Logger.a(exception);
			}
		}

		/// <summary>
		/// Starts from online registration and switches to local-only when lookupMode is local. A
		/// non-empty user.txt is reused if either the mode is local-only or the stored user is not
		/// local-only. Example: the file holds a local-only user and the mode is online; both tests
		/// fail, so the method registers online and overwrites the file. A missing or empty file
		/// always leads to registration.
		/// </summary>
		private static GnUser GetUser(GnManager manager, string clientId, string clientIdTag, string applicationVersion, GnLookupMode lookupMode)
		{
			string googleUser = string.Empty;
			GnUserRegisterMode gnUserRegisterMode = GnUserRegisterMode.kUserRegModeOnline;
			if (lookupMode == GnLookupMode.kLookupModeLocal)
			{
				gnUserRegisterMode = GnUserRegisterMode.kUserRegModeLocalOnly;
			}
			if (File.Exists(GNSDKHelper.GNSDKUserPath))
			{
				using (StreamReader streamReader = new StreamReader(GNSDKHelper.GNSDKUserPath))
				{
					googleUser = streamReader.ReadToEnd();
				}
			}
			if (googleUser.Length > 0)
			{
				GNSDKHelper.gnuser = new GnUser(googleUser, clientId);
				if (gnUserRegisterMode == GnUserRegisterMode.kUserRegModeLocalOnly || !GNSDKHelper.gnuser.IsLocalOnly())
				{
					return GNSDKHelper.gnuser;
				}
			}
			// c_str turns the SDK string into a .NET string. StreamWriter on a path replaces the
			// file's earlier contents, so user.txt afterwards holds only this user.
			googleUser = manager.UserRegister(gnUserRegisterMode, clientId, clientIdTag, applicationVersion).c_str();
			StreamWriter streamWriter = new StreamWriter(GNSDKHelper.GNSDKUserPath);
			try
			{
				streamWriter.Write(googleUser);
				streamWriter.Close();
			}
			finally
			{
				if (streamWriter != null)
				{
					((IDisposable)streamWriter).Dispose();
				}
			}
			// Built from the same text that was just written. The user in memory and the user on
			// disk therefore match for the next run.
			GNSDKHelper.gnuser = new GnUser(googleUser, clientId);
			return GNSDKHelper.gnuser;
		}

		/// <summary>
		/// Builds an English music locale for the default region with simplified descriptors.
		/// SetGroupDefault then makes it the default for the music locale group, so the queries do
		/// not pass a locale themselves.
		/// </summary>
		private static void LoadLocale(GnUser user)
		{
			using (GNSDKHelper.LookupStatusEvents playerStatusEventsImpl = new GNSDKHelper.LookupStatusEvents())
			{
				GnLocale group = new GnLocale(GnLocaleGroup.kLocaleGroupMusic, GnLanguage.kLanguageEnglish, GnRegion.kRegionDefault, GnDescriptor.kDescriptorSimplified, user, null);
				group.SetGroupDefault();
			}
		}

		/// <summary>
		/// Returns the trackInfo it was given, unchanged, in several cases. Those are: Init fails,
		/// the lookup status is neither a single nor a multiple result, no albums come back, or an
		/// exception occurs. In the status and exception cases FixFailedReason receives the status
		/// name or the exception message. Otherwise FillTagEx merges the best-scoring result,
		/// overwriting fields when fillAll is true and filling only empty ones when it is false.
		/// </summary>
		public static TrackInfo GetTag(Stream inputStream, GnsdkTagLookup task, TrackInfo trackInfo, ref string FixFailedReason, bool fillAll = false)
		{
			TrackInfo result;
			try
			{
				if (!GNSDKHelper.isInit)
				{
					GNSDKHelper.Init();
				}
				if (!GNSDKHelper.isInit)
				{
					result = trackInfo;
				}
				else
				{
					string text = "QueryMusic.wav";
					// Built with the caller's task, so SDK status events reach it as progress
					// reports.
					GNSDKHelper.MusicIDFileEvents eventHandler = new GNSDKHelper.MusicIDFileEvents(task);
					try
					{
						GnMusicIdFile trackIdFile = new GnMusicIdFile(GNSDKHelper.gnuser, eventHandler);
						// The entry is added under a fixed name. The Identifier check after the
						// wait confirms the results are read from this same entry.
						GnMusicIdFileInfo info1 = trackIdFile.FileInfos.Add(text);
						info1.FileName = text;
						GNSDKHelper.FillFileFinger(info1, inputStream);
						trackIdFile.DoTrackId(GnMusicIdFileProcessType.kQueryReturnAll, GnMusicIdFileResponseType.kResponseAlbums);
						// Waits up to 60 seconds. The code continues even if Done was not set in
						// that time, and the status read afterwards decides the outcome.
						eventHandler.Done.WaitOne(60000);
						if (info1.Identifier.Contains(text))
						{
							GnMusicIdFileInfoStatus gnMusicIdFileInfoStatus = info1.Status();
							// Only a single or a multiple result continues. Any other status is
							// returned to the caller by name through FixFailedReason.
							switch (gnMusicIdFileInfoStatus)
							{
							case GnMusicIdFileInfoStatus.kStatusResultSingle:
							case GnMusicIdFileInfoStatus.kStatusResultMultiple:
								break;
							default:
								FixFailedReason = gnMusicIdFileInfoStatus.ToString();
								Trace.WriteLine(string.Format("GNSDKHelper GetTag Fix failed Reason :{0}", FixFailedReason));
								return trackInfo;
							}
							uint num = info1.AlbumResponse.Albums.count();
							if (num > 0u)
							{
								GnResponseAlbums response = info1.AlbumResponse;
								trackInfo = GNSDKHelper.FillTagEx(trackInfo, response, fillAll);
							}
						}
						// Returning from inside the try still runs the finally block, so the
						// handler is disposed before the caller gets the result.
						return trackInfo;
					}
					finally
					{
						if (eventHandler != null)
						{
							((IDisposable)eventHandler).Dispose();
						}
					}
				}
				result = trackInfo;
			}
			catch (Exception ex)
			{
				Exception exception = ex;
				FixFailedReason = exception.Message;
				Trace.WriteLine(string.Format("GNSDKHelper GetTag except :{0}", exception.Message));
				result = trackInfo;
			}
			return result;
		}

		/// <summary>
		/// Sends the text to Logger.b at info level, then flushes the Trace listeners so that
		/// progress markers are written out even if the process stops soon after.
		/// </summary>
		private static void Outlog(string text)
		{
			Logger.b(text, ZALRELIN.Common.LogLevel.Info);
			Trace.Flush();
		}

		/// <summary>
		/// Collects up to two candidates per album: one built from the first matched track and one
		/// from the first track in the album's track list. It then picks up to listNum of them,
		/// fewest empty fields first. A failure in DoTrackId returns an empty list and leaves
		/// FixFailedReason untouched. A bad status puts its name into FixFailedReason.
		/// </summary>
		public static List<TrackInfo> QueryAllMatchMediaInfo(Stream inputStream, ref string FixFailedReason, int listNum = 1)
		{
			List<TrackInfo> list = new List<TrackInfo>();
			List<TrackInfo> list2 = new List<TrackInfo>();
			List<TrackInfo> result;
			try
			{
				if (!GNSDKHelper.isInit)
				{
					GNSDKHelper.Init();
				}
				if (!GNSDKHelper.isInit)
				{
					result = list;
				}
				else
				{
					string text = "QueryMusic.wav";
					// Made with no owner, so status events do nothing and the handler serves only
					// to signal Done.
					GNSDKHelper.MusicIDFileEvents eventHandler = new GNSDKHelper.MusicIDFileEvents(null);
					try
					{
						GnMusicIdFile trackIdFile = new GnMusicIdFile(GNSDKHelper.gnuser, eventHandler);
						GnMusicIdFileInfo info1 = trackIdFile.FileInfos.Add(text);
						info1.FileName = text;
						GNSDKHelper.FillFileFinger(info1, inputStream);
						// If the fingerprinted entry cannot be found, no lookup runs and an empty
						// list is returned.
						if (!info1.Identifier.Contains(text))
						{
							return list;
						}
						else
						{
							try
							{
								trackIdFile.DoTrackId(GnMusicIdFileProcessType.kQueryReturnAll, GnMusicIdFileResponseType.kResponseAlbums);
							}
							catch (Exception ex)
							{
								Exception exception = ex;
								Trace.WriteLine(string.Format("QueryAllMatchMediaInfo except: {0}", exception.Message));
								result = list;
								return result;
							}
							// Waits up to 30 seconds, half the time GetTag allows. The status is
							// read whether or not Done was set.
							eventHandler.Done.WaitOne(30000);
							if (info1.Identifier.Contains(text))
							{
								GnMusicIdFileInfoStatus gnMusicIdFileInfoStatus = info1.Status();
								if (gnMusicIdFileInfoStatus == GnMusicIdFileInfoStatus.kStatusResultSingle || gnMusicIdFileInfoStatus == GnMusicIdFileInfoStatus.kStatusResultMultiple)
								{
									uint num = info1.AlbumResponse.Albums.count();
									if (num > 0u)
									{
										GnAlbumEnumerable albums = info1.AlbumResponse.Albums;
										GnAlbumEnumerator enumerator = albums.GetEnumerator();
										while (enumerator.hasNext())
										{
											GnAlbum current = enumerator.Current;
											GnTrackEnumerator enumerator2 = current.TracksMatched.GetEnumerator();
											// Only the first matched track of each album is used.
											// The album-level fields are copied into each
											// TrackInfo before the track fields.
											if (enumerator2.hasNext())
											{
												TrackInfo matchedInfo = new TrackInfo();
												matchedInfo.SetAlbum(current.Title.Display);
												matchedInfo.SetAlbumArtist(current.Artist.Name.Display);
												matchedInfo.SetYear(current.Year);
												matchedInfo.SetGenre(current.Genre(GnDataLevel.kDataLevel_1));
												GnTrack current2 = enumerator2.Current;
												matchedInfo.SetArtist(current2.Artist.Name.Display);
												matchedInfo.SetTitle(current2.Title.Display);
												matchedInfo.SetTrackNumber(current2.TrackNumber);
												list.Add(matchedInfo);
											}
											GnTrackEnumerable tracks = current.Tracks;
											GnTrackEnumerator enumerator3 = tracks.GetEnumerator();
											// Also adds the album's first listed track as a second
											// candidate. This entry can describe the same track as
											// the matched one or a different one.
											if (enumerator3.hasNext())
											{
												TrackInfo albumTrackInfo = new TrackInfo();
												albumTrackInfo.SetAlbum(current.Title.Display);
												albumTrackInfo.SetAlbumArtist(current.Artist.Name.Display);
												albumTrackInfo.SetYear(current.Year);
												albumTrackInfo.SetGenre(current.Genre(GnDataLevel.kDataLevel_1));
												GnTrack current3 = enumerator3.Current;
												albumTrackInfo.SetArtist(current3.Artist.Name.Display);
												albumTrackInfo.SetTitle(current3.Title.Display);
												albumTrackInfo.SetTrackNumber(current3.TrackNumber);
												list.Add(albumTrackInfo);
											}
										}
									}
								}
								else
								{
									FixFailedReason = gnMusicIdFileInfoStatus.ToString();
								}
							}
						}
					}
					finally
					{
						if (eventHandler != null)
						{
							((IDisposable)eventHandler).Dispose();
						}
					}
					// Each pass scans the candidates from last to first and skips those already
					// picked. It scores each remaining one by counting empty fields out of seven.
					// Because the test is <=, a tie goes to the candidate found later in the scan,
					// which is the earlier one in the list. Example: scores [2,0,0,3] with listNum
					// 2. The first pass picks index 1, the second pass picks index 2, and the loop
					// stops.
					if (list.Count > 0)
					{
						int num2 = 7;
						int num3 = 0;
						while (true)
						{
							num3++;
							num2 = 7;
							TrackInfo best = null;
							for (int i = list.Count - 1; i >= 0; i--)
							{
								TrackInfo item = list[i];
								if (!list2.Contains(item))
								{
									int num4 = 0;
									if (string.IsNullOrEmpty(item.GetAlbum()))
									{
										num4++;
									}
									if (string.IsNullOrEmpty(item.GetAlbumArtist()))
									{
										num4++;
									}
									if (string.IsNullOrEmpty(item.GetYear()))
									{
										num4++;
									}
									if (string.IsNullOrEmpty(item.GetGenre()))
									{
										num4++;
									}
									if (string.IsNullOrEmpty(item.GetArtist()))
									{
										num4++;
									}
									if (string.IsNullOrEmpty(item.GetTitle()))
									{
										num4++;
									}
									if (string.IsNullOrEmpty(item.GetTrackNumber()))
									{
										num4++;
									}
									if (num4 <= num2)
									{
										best = item;
										num2 = num4;
									}
								}
							}
							// The candidate is added only when TrackInfo.IsDifferentTrack(best,
							// null) returns true. If every candidate was already picked, best
							// stays null.
							if (TrackInfo.IsDifferentTrack(best, null))
							{
								list2.Add(best);
							}
							// Stops once listNum candidates are picked, or once there have been as
							// many passes as there are candidates. The loop therefore ends even if
							// some passes add nothing.
							if (list2.Count >= listNum || list.Count <= num3)
							{
								break;
							}
						}
					}
					result = list2;
				}
			}
			catch (Exception ex2)
			{
				Exception exception2 = ex2;
				FixFailedReason = exception2.Message;
				Trace.WriteLine(string.Format("QueryAllMatchMediaInfo except: {0}", exception2.Message));
				// Whatever was picked before the exception is returned, after a forced garbage
				// collection.
				GC.Collect();
				result = list2;
			}
			return result;
		}

		/// <summary>
		/// Same lookup as QueryAllMatchMediaInfo, but it builds one candidate per album and keeps
		/// the SDK's album order without any scoring. A candidate uses the first matched track, or
		/// the album's first listed track when nothing matched. It stops after listNum candidates.
		/// The Outlog calls mark each stage in the log.
		/// </summary>
		public static List<TrackInfo> QueryAllMatchMediaInfoEx(Stream inputStream, ref string FixFailedReason, int listNum = 1)
		{
			List<TrackInfo> list = new List<TrackInfo>();
			List<TrackInfo> result;
			try
			{
				if (!GNSDKHelper.isInit)
				{
					GNSDKHelper.Init();
				}
				if (!GNSDKHelper.isInit)
				{
					result = list;
				}
				else
				{
					string text = "QueryMusic.wav";
					GNSDKHelper.Outlog("GNSDKHelper QueryAllMatchMediaInfo 1");
					GNSDKHelper.MusicIDFileEvents eventHandler = new GNSDKHelper.MusicIDFileEvents(null);
					try
					{
						GNSDKHelper.Outlog("GNSDKHelper QueryAllMatchMediaInfo 2");
						GnMusicIdFile trackIdFile = new GnMusicIdFile(GNSDKHelper.gnuser, eventHandler);
						GnMusicIdFileInfo info1 = trackIdFile.FileInfos.Add(text);
						info1.FileName = text;
						GNSDKHelper.Outlog("GNSDKHelper QueryAllMatchMediaInfo FillFileFinger Begin");
						GNSDKHelper.FillFileFinger(info1, inputStream);
						GNSDKHelper.Outlog("GNSDKHelper QueryAllMatchMediaInfo FillFileFinger end");
						if (!info1.Identifier.Contains(text))
						{
							result = list;
						}
						else
						{
							GNSDKHelper.Outlog("GNSDKHelper QueryAllMatchMediaInfo DoTrackId begin");
							try
							{
								trackIdFile.DoTrackId(GnMusicIdFileProcessType.kQueryReturnAll, GnMusicIdFileResponseType.kResponseAlbums);
							}
							catch (Exception ex)
							{
								Exception exception = ex;
								Trace.WriteLine(string.Format("QueryAllMatchMediaInfo except: {0}", exception.Message));
								result = list;
								return result;
							}
							GNSDKHelper.Outlog("GNSDKHelper QueryAllMatchMediaInfo DoTrackId end");
							eventHandler.Done.WaitOne(30000);
							GNSDKHelper.Outlog("GNSDKHelper QueryAllMatchMediaInfo autoReset.WaitOne end");
							if (info1.Identifier.Contains(text))
							{
								GnMusicIdFileInfoStatus gnMusicIdFileInfoStatus = info1.Status();
								if (gnMusicIdFileInfoStatus == GnMusicIdFileInfoStatus.kStatusResultSingle || gnMusicIdFileInfoStatus == GnMusicIdFileInfoStatus.kStatusResultMultiple)
								{
									GNSDKHelper.Outlog("GNSDKHelper QueryAllMatchMediaInfo 3");
									uint num = info1.AlbumResponse.Albums.count();
									if (num > 0u)
									{
										GnAlbumEnumerable albums = info1.AlbumResponse.Albums;
										GnAlbumEnumerator enumerator = albums.GetEnumerator();
										while (enumerator.hasNext())
										{
											// Checked before each album is read, so with listNum 1
											// only the first album that yields a track is used.
											if (list.Count >= listNum)
											{
												break;
											}
											GnAlbum current = enumerator.Current;
											TrackInfo candidate = new TrackInfo();
											candidate.SetAlbum(current.Title.Display);
											candidate.SetAlbumArtist(current.Artist.Name.Display);
											candidate.SetYear(current.Year);
											candidate.SetGenre(current.Genre(GnDataLevel.kDataLevel_1));
											GnTrackEnumerator enumerator2 = current.TracksMatched.GetEnumerator();
											bool flag = false;
											if (enumerator2.hasNext())
											{
												GnTrack current2 = enumerator2.Current;
												candidate.SetArtist(current2.Artist.Name.Display);
												candidate.SetTitle(current2.Title.Display);
												candidate.SetTrackNumber(current2.TrackNumber);
												list.Add(candidate);
												flag = true;
											}
											// The fallback runs only when no matched track exists.
											// Each album therefore adds at most one candidate.
											if (!flag)
											{
												GnTrackEnumerable tracks = current.Tracks;
												GnTrackEnumerator enumerator3 = tracks.GetEnumerator();
												if (enumerator3.hasNext())
												{
													GnTrack current3 = enumerator3.Current;
													candidate.SetArtist(current3.Artist.Name.Display);
													candidate.SetTitle(current3.Title.Display);
													candidate.SetTrackNumber(current3.TrackNumber);
													list.Add(candidate);
												}
											}
										}
									}
									GNSDKHelper.Outlog("GNSDKHelper QueryAllMatchMediaInfo 4");
								}
								else
								{
									FixFailedReason = gnMusicIdFileInfoStatus.ToString();
								}
							}
						}
					}
					finally
					{
						if (eventHandler != null)
						{
							((IDisposable)eventHandler).Dispose();
						}
					}
					result = list;
				}
			}
			catch (Exception ex2)
			{
				Exception exception2 = ex2;
				FixFailedReason = exception2.Message;
				Trace.WriteLine(string.Format("QueryAllMatchMediaInfo except: {0}", exception2.Message));
				GC.Collect();
				result = list;
			}
			return result;
		}

		/// <summary>
		/// Returns its argument as it is; every call in this class passes values through unchanged.
		/// </summary>
		private static string GetString(string value)
		{
			return value;
		}

		/// <summary>
		/// Chooses between overwriting from the response (FillAllTag) and filling only the fields
		/// that are empty (FillNoneField).
		/// </summary>
		private static TrackInfo FillTag(TrackInfo trackInfo, GnResponseAlbums response, bool fillAll = false)
		{
			if (fillAll)
			{
				trackInfo = GNSDKHelper.FillAllTag(trackInfo, response);
			}
			else
			{
				trackInfo = GNSDKHelper.FillNoneField(trackInfo, response);
			}
			return trackInfo;
		}

		/// <summary>
		/// Turns each matched track of each album into a row of seven strings: album, album artist,
		/// year, genre, track artist, title and track number. It keeps the row with the fewest
		/// empty entries and merges that row into trackInfo. Finally, if artist is empty and album
		/// artist is set, artist is copied from album artist.
		/// </summary>
		private static TrackInfo FillTagEx(TrackInfo trackInfo, GnResponseAlbums response, bool fillAll = false)
		{
			List<string[]> list = new List<string[]>();
			GnAlbumEnumerable albums = response.Albums;
			GnAlbumEnumerator enumerator = albums.GetEnumerator();
			int num = 0;
			while (enumerator.hasNext())
			{
				GnAlbum current = enumerator.Current;
				string text = current.Genre(GnDataLevel.kDataLevel_1);
				num++;
				GnTrackEnumerator enumerator2 = current.TracksMatched.GetEnumerator();
				int num2 = 0;
				while (enumerator2.hasNext())
				{
					num2++;
					string[] array = new string[7];
					array[0] = string.Empty;
					array[1] = string.Empty;
					array[2] = string.Empty;
					array[3] = string.Empty;
					array[4] = string.Empty;
					array[5] = string.Empty;
					array[6] = string.Empty;
					string[] item = array;
					item[0] = current.Title.Display;
					item[1] = GNSDKHelper.GetString(current.Artist.Name.Display);
					item[2] = GNSDKHelper.GetString(current.Year);
					item[3] = text;
					GnTrack current2 = enumerator2.Current;
					item[4] = GNSDKHelper.GetString(current2.Artist.Name.Display);
					// Only title and track number are trimmed. Values are taken as they stand when
					// scoring and merging.
					item[5] = current2.Title.Display.Trim();
					item[6] = current2.TrackNumber.Trim();
					list.Add(item);
				}
				GnTrackEnumerable tracks = current.Tracks;
				GnTrackEnumerator enumerator3 = tracks.GetEnumerator();
				while (enumerator3.hasNext())
				{
					string[] array2 = new string[7];
					array2[0] = string.Empty;
					array2[1] = string.Empty;
					array2[2] = string.Empty;
					array2[3] = string.Empty;
					array2[4] = string.Empty;
					array2[5] = string.Empty;
					array2[6] = string.Empty;
					string[] item2 = array2;
					item2[0] = current.Title.Display;
					item2[1] = GNSDKHelper.GetString(current.Artist.Name.Display);
					item2[2] = GNSDKHelper.GetString(current.Year);
					item2[3] = text;
					GnTrack current3 = enumerator3.Current;
					item2[4] = GNSDKHelper.GetString(current3.Artist.Name.Display);
					item2[5] = GNSDKHelper.GetString(current3.Title.Display);
					item2[6] = GNSDKHelper.GetString(current3.TrackNumber);
				}
			}
			if (list.Count > 0)
			{
				string[] array3 = list[0];
				int num3 = 7;
				// The test is a strict >, so the first row wins a tie. Example: rows with 2, 1 and
				// 1 empty entries lead to the second row being chosen.
				foreach (string[] array4 in list)
				{
					int num4 = 0;

					for (int i = 0; i < array4.Length; i++)
					{
						if (string.IsNullOrEmpty(array4[i]))
						{
							num4++;
						}
					}
					if (num3 > num4)
					{
						array3 = array4;
						num3 = num4;
					}
				}
				if (array3.Length > 0)
				{
					// With fillAll, every non-empty value overwrites the stored one. Artist and
					// album artist stand in for each other when one of them is empty.
					if (fillAll)
					{
						if (!string.IsNullOrEmpty(array3[0]))
						{
							trackInfo.SetAlbum(array3[0]);
						}
						if (!string.IsNullOrEmpty(array3[1]))
						{
							trackInfo.SetAlbumArtist(array3[1]);
						}
						else if (!string.IsNullOrEmpty(array3[4]))
						{
							trackInfo.SetAlbumArtist(array3[4]);
						}
						if (!string.IsNullOrEmpty(array3[2]))
						{
							trackInfo.SetYear(array3[2]);
						}
						if (!string.IsNullOrEmpty(array3[3]))
						{
							trackInfo.SetGenre(array3[3]);
						}
						if (!string.IsNullOrEmpty(array3[4]))
						{
							trackInfo.SetArtist(array3[4]);
						}
						else if (!string.IsNullOrEmpty(array3[1]))
						{
							trackInfo.SetArtist(array3[1]);
						}
						if (!string.IsNullOrEmpty(array3[5]))
						{
							trackInfo.SetTitle(array3[5]);
						}
						if (!string.IsNullOrEmpty(array3[6]))
						{
							trackInfo.SetTrackNumber(array3[6]);
						}
					}
					else
					{
						// Without fillAll, a value is written only where trackInfo has no value
						// yet, so tags the user already has are kept.
						if (!string.IsNullOrEmpty(array3[0]) && string.IsNullOrEmpty(trackInfo.GetAlbum()))
						{
							trackInfo.SetAlbum(array3[0]);
						}
						if (!string.IsNullOrEmpty(array3[1]) && string.IsNullOrEmpty(trackInfo.GetAlbumArtist()))
						{
							trackInfo.SetAlbumArtist(array3[1]);
						}
						if (!string.IsNullOrEmpty(array3[2]) && string.IsNullOrEmpty(trackInfo.GetYear()))
						{
							trackInfo.SetYear(array3[2]);
						}
						if (!string.IsNullOrEmpty(array3[3]) && string.IsNullOrEmpty(trackInfo.GetGenre()))
						{
							trackInfo.SetGenre(array3[3]);
						}
						if (!string.IsNullOrEmpty(array3[4]) && string.IsNullOrEmpty(trackInfo.GetArtist()))
						{
							trackInfo.SetArtist(array3[4]);
						}
						if (!string.IsNullOrEmpty(array3[5]) && string.IsNullOrEmpty(trackInfo.GetTitle()))
						{
							trackInfo.SetTitle(array3[5]);
						}
						if (!string.IsNullOrEmpty(array3[6]) && string.IsNullOrEmpty(trackInfo.GetTrackNumber()))
						{
							trackInfo.SetTrackNumber(array3[6]);
						}
					}
				}
			}
			if (!string.IsNullOrEmpty(trackInfo.GetAlbumArtist()) && string.IsNullOrEmpty(trackInfo.GetArtist()))
			{
				trackInfo.SetArtist(trackInfo.GetAlbumArtist());
			}
			return trackInfo;
		}

		/// <summary>
		/// Walks the albums in order. For each one it clones the current trackInfo and overwrites
		/// the album fields with any non-empty values. Then each matched track overwrites artist,
		/// title and track number. Each candidate is carried into both result and trackInfo, so
		/// later albums build on earlier values. The walk stops at the first candidate that
		/// IsComplete. If none is complete, the last candidate built is returned.
		/// </summary>
		private static TrackInfo FillAllTag(TrackInfo trackInfo, GnResponseAlbums response)
		{
			new List<string[]>();
			GnAlbumEnumerable albums = response.Albums;
			GnAlbumEnumerator enumerator = albums.GetEnumerator();
			int num = 0;
			while (enumerator.hasNext())
			{
				GnAlbum current = enumerator.Current;
				TrackInfo result = trackInfo.Clone();
				if (!string.IsNullOrEmpty(current.Title.Display))
				{
					result.SetAlbum(GNSDKHelper.GetString(current.Title.Display));
				}
				if (!string.IsNullOrEmpty(current.Artist.Name.Display))
				{
					result.SetAlbumArtist(GNSDKHelper.GetString(current.Artist.Name.Display));
				}
				if (!string.IsNullOrEmpty(current.Year))
				{
					result.SetYear(GNSDKHelper.GetString(current.Year));
				}
				string text = current.Genre(GnDataLevel.kDataLevel_1);
				if (!string.IsNullOrEmpty(text))
				{
					result.SetGenre(text);
				}
				num++;
				GnTrackEnumerator enumerator2 = current.TracksMatched.GetEnumerator();
				bool flag = false;
				int num2 = 0;
				while (enumerator2.hasNext())
				{
					num2++;
					TrackInfo candidate = result.Clone();
					GnTrack current2 = enumerator2.Current;
					string value = GNSDKHelper.GetString(current2.Artist.Name.Display);
					if (!string.IsNullOrEmpty(value))
					{
						candidate.SetArtist(value);
					}
					if (!string.IsNullOrEmpty(current2.Title.Display.Trim()))
					{
						candidate.SetTitle(current2.Title.Display.Trim());
					}
					if (!string.IsNullOrEmpty(current2.TrackNumber.Trim()))
					{
						candidate.SetTrackNumber(current2.TrackNumber.Trim());
					}
					// Copying into trackInfo here means the next album's clone starts from this
					// candidate and not from the caller's original values.
					result = candidate.Clone();
					trackInfo = candidate.Clone();
					if (candidate.IsComplete())
					{
						flag = true;
						break;
					}
				}
				if (flag)
				{
					break;
				}
			}
			if (!string.IsNullOrEmpty(trackInfo.GetAlbumArtist()) && string.IsNullOrEmpty(trackInfo.GetArtist()))
			{
				trackInfo.SetArtist(trackInfo.GetAlbumArtist());
			}
			return trackInfo;
		}

		/// <summary>
		/// Works only on clones and fills empty fields only. The first complete candidate becomes
		/// the result, and if no album gives one, the caller's trackInfo comes back unchanged. For
		/// each album, matched tracks are tried first and the album's full track list second.
		/// </summary>
		private static TrackInfo FillNoneField(TrackInfo trackInfo, GnResponseAlbums response)
		{
			GnAlbumEnumerable albums = response.Albums;
			GnAlbumEnumerator enumerator = albums.GetEnumerator();
			while (enumerator.hasNext())
			{
				GnAlbum current = enumerator.Current;
				TrackInfo albumInfo = trackInfo.Clone();
				if (string.IsNullOrEmpty(albumInfo.GetAlbum()))
				{
					albumInfo.SetAlbum(GNSDKHelper.GetString(current.Title.Display));
				}
				if (string.IsNullOrEmpty(albumInfo.GetAlbumArtist()))
				{
					albumInfo.SetAlbumArtist(GNSDKHelper.GetString(current.Artist.Name.Display));
				}
				if (string.IsNullOrEmpty(albumInfo.GetYear()))
				{
					albumInfo.SetYear(GNSDKHelper.GetString(current.Year));
				}
				if (string.IsNullOrEmpty(albumInfo.GetGenre()))
				{
					albumInfo.SetGenre(current.Genre(GnDataLevel.kDataLevel_1));
				}
				GnTrackEnumerator enumerator2 = current.TracksMatched.GetEnumerator();
				bool flag = false;
				while (enumerator2.hasNext())
				{
					TrackInfo matchedCandidate = albumInfo.Clone();
					GnTrack current2 = enumerator2.Current;
					string text = GNSDKHelper.GetString(current2.Artist.Name.Display);
					// The artist test reads the caller's trackInfo rather than the candidate, so
					// an artist already on the input is never replaced.
					if (!string.IsNullOrEmpty(text) && string.IsNullOrEmpty(trackInfo.GetArtist()))
					{
						matchedCandidate.SetArtist(text);
					}
					// Here a title made only of spaces counts as empty because of Trim. The
					// fallback loop below does not trim, so such a title is kept there.
					if (string.IsNullOrEmpty(matchedCandidate.GetTitle().Trim()))
					{
						matchedCandidate.SetTitle(GNSDKHelper.GetString(current2.Title.Display));
					}
					if (string.IsNullOrEmpty(matchedCandidate.GetTrackNumber()))
					{
						matchedCandidate.SetTrackNumber(GNSDKHelper.GetString(current2.TrackNumber));
					}
					if (matchedCandidate.IsComplete())
					{
						albumInfo = matchedCandidate.Clone();
						trackInfo = matchedCandidate.Clone();
						flag = true;
						break;
					}
				}
				// Runs only when no matched track gave a complete record. The first complete
				// candidate from the full track list becomes albumInfo.
				if (!flag)
				{
					GnTrackEnumerable tracks = current.Tracks;
					GnTrackEnumerator enumerator3 = tracks.GetEnumerator();
					while (enumerator3.hasNext())
					{
						TrackInfo candidate = albumInfo.Clone();
						GnTrack current3 = enumerator3.Current;
						Console.WriteLine(current.Title.Display + "_" + current.Artist.Name.Display + "_" + current.Year.ToString() + "_" + current.Genre(GnDataLevel.kDataLevel_1) + "_" + current3.Title.Display + "_" + current3.Artist.Name.Display + "_" + current3.TrackNumber.ToString());

						string text = GNSDKHelper.GetString(current3.Artist.Name.Display);
						if (!string.IsNullOrEmpty(text) && string.IsNullOrEmpty(trackInfo.GetArtist()))
						{
							candidate.SetArtist(text);
						}
						if (string.IsNullOrEmpty(candidate.GetTitle()))
						{
							candidate.SetTitle(GNSDKHelper.GetString(current3.Title.Display));
						}
						if (string.IsNullOrEmpty(candidate.GetTrackNumber()))
						{
							candidate.SetTrackNumber(GNSDKHelper.GetString(current3.TrackNumber));
						}
						if (candidate.IsComplete())
						{
							albumInfo = candidate.Clone();
							break;
						}
					}
				}
				// An album that gives no complete record is dropped, and the next album starts
				// again from the unchanged trackInfo.
				if (albumInfo.IsComplete())
				{
					trackInfo = albumInfo.Clone();
					break;
				}
			}
			return trackInfo;
		}

		/// <summary>
		/// Skips 44 bytes, the size of a canonical WAV header, and feeds the rest in 2048-byte
		/// chunks. The stream must be seekable. FingerprintBegin declares 44100 Hz, 16-bit,
		/// 2-channel audio, so the data is read as that format.
		/// </summary>
		private static bool FillFileFinger(GnMusicIdFileInfo fileInfo, Stream inputStream)
		{
			bool result = false;
			// Disposing the BinaryReader also closes the caller's stream, so the stream cannot be
			// reused after this method returns.
			using (BinaryReader binaryReader = new BinaryReader(inputStream))
			{
				binaryReader.BaseStream.Position = 0L;
				binaryReader.BaseStream.Seek(44L, SeekOrigin.Begin);
				byte[] array = binaryReader.ReadBytes(2048);
				fileInfo.FingerprintBegin(44100u, 16u, 2u);
				// Stops early once FingerprintWrite returns true, or when ReadBytes returns an
				// empty array at the end of the stream. Example: 10000 bytes after the header give
				// four chunks of 2048 and one of 1808.
				while (array.Length > 0)
				{
					if (result = fileInfo.FingerprintWrite(array, (uint)array.Length))
					{
						break;
					}
					array = binaryReader.ReadBytes(2048);
				}
				// Runs after either exit from the loop, so the fingerprint is always closed before
				// DoTrackId.
				fileInfo.FingerprintEnd();
			}
			return result;
		}

		/// <summary>
		/// Writes a header to the console showing whether there was one result or several and how
		/// many albums came back. It then writes one numbered line per album title.
		/// </summary>
		public static void DisplayAlbums(GnResponseAlbums response, GnMusicIdFileInfoStatus status)
		{
			int num = 0;
			if (status == GnMusicIdFileInfoStatus.kStatusResultSingle)
			{
				Console.WriteLine("\n\tSingle result.");
			}
			else if (status == GnMusicIdFileInfoStatus.kStatusResultMultiple)
			{
				Console.WriteLine("\n\tMultiple results.");
			}
			Console.WriteLine("\tAlbum count: " + response.Albums.count());
			GnAlbumEnumerable albums = response.Albums;
			GnAlbumEnumerator enumerator = albums.GetEnumerator();
			while (enumerator.hasNext())
			{
				GnAlbum gnAlbum = enumerator.next();
				GnTitle title = gnAlbum.Title;
				// num = num + 1 is evaluated inside the array, so the first album is printed as
				// match 1.
				Console.WriteLine(string.Concat(new object[]
				{
					"\tMatch ",
					num = num + 1,
					" - Album title:\t\t",
					title.Display
				}));
			}
		}

		/// <summary>
		/// Writes each status to Trace as a name followed by the percent and byte counts. A status
		/// not listed in the switch produces an empty name.
		/// </summary>
		public class LookupStatusEvents : GnStatusEventsDelegate
		{
			public override void StatusEvent(GnStatus status, uint percentComplete, uint bytesTotalSent, uint bytesTotalReceived, IGnCancellable canceller)
			{
				Trace.WriteLine("status (");
				switch (status)
				{
				case GnStatus.kStatusUnknown:
					Trace.Write("Unknown");
					break;
				case GnStatus.kStatusBegin:
					Trace.Write("Begin");
					break;
				case GnStatus.kStatusComplete:
					Trace.Write("Complete");
					break;
				case GnStatus.kStatusConnecting:
					Trace.Write("Connecting");
					break;
				case GnStatus.kStatusSending:
					Trace.Write("Sending");
					break;
				case  GnStatus.kStatusReceiving:
					Trace.Write("Receiving");
					break;
				case GnStatus.kStatusDisconnected:
					Trace.Write("Disconnected");
					break;
				}
				Trace.Write(string.Format("), complete ({0:D}%), sent ({1:D}), received ({2:D})\n", percentComplete, bytesTotalSent, bytesTotalReceived));
			}
		}

		public class MusicIDFileEvents : GnMusicIdFileEventsDelegate
		{
			public static List<string> statusString = new List<string>
			{
				"Unknown",
				"Begin",
				"Progress",
				"Complete",
				"ErrorInfo",
				"Connecting",
				"Sending",
				"Recieving",
				"Disconnected",
				"Reading",
				"Writing"
			};

			/// <summary>
			/// Can be null; the two list queries pass null, and StatusEvent then returns at once.
			/// </summary>
			private GnsdkTagLookup owner;

			/// <summary>
			/// Set by MusicIdFileComplete. Only the query that made this handler waits on it, so
			/// parallel queries cannot take each other's signal.
			/// </summary>
			internal readonly AutoResetEvent Done = new AutoResetEvent(false);

			public MusicIDFileEvents(GnsdkTagLookup owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// kStatusUnknown passes only the percentage to ReportProgress. Each other listed
			/// status calls OnProgress with the percentage and a fixed message, and any other
			/// status does nothing.
			/// </summary>
			public override void StatusEvent(GnStatus status, uint percentComplete, uint bytesTotalSent, uint bytesTotalReceived, IGnCancellable canceller)
			{
				if (owner == null)
					return;
				switch (status)
				{
				case GnStatus.kStatusUnknown:
					owner.ReportProgress(Convert.ToInt32(percentComplete));
					break;
				case GnStatus.kStatusBegin:
					owner.OnProgress(new ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "Begin query GNSDK database"));
					break;
				case GnStatus.kStatusProgress:
					owner.OnProgress(new ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "gnsdk_status_progress"));
					break;
				case GnStatus.kStatusComplete:
					owner.OnProgress(new ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "query GNSDK database complete"));
					break;
				case  GnStatus.kStatusErrorInfo:
					owner.OnProgress(new ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "gnsdk_status_error_info"));
					break;
				case  GnStatus.kStatusConnecting:
					owner.OnProgress(new ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "connectiong GNSDK database"));
					break;
				case  GnStatus.kStatusSending:
					owner.OnProgress(new ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "gnsdk_status_sending"));
					break;
				case  GnStatus.kStatusReceiving:
					owner.OnProgress(new ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "gnsdk_status_receiving"));
					break;
				case  GnStatus.kStatusDisconnected:
					owner.OnProgress(new ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "disconnected"));
					break;
				case  GnStatus.kStatusReading:
					owner.OnProgress(new ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "gnsdk_status_reading"));
					break;
				case  GnStatus.kStatusWriting:
					owner.OnProgress(new ProgressChangedEventArgs(Convert.ToInt32(percentComplete), "gnsdk_status_writing"));
					return;
				default:
					break;
				}
			}

			/// <summary>
			/// Left empty. The queries read results from the file info after Done is signalled
			/// instead of through these callbacks.
			/// </summary>
			public override void MusicIdFileStatusEvent(GnMusicIdFileInfo fileinfo, GnMusicIdFileCallbackStatus status, uint currentFile, uint totalFiles, IGnCancellable canceller)
			{
			}

			public override void GatherFingerprint(GnMusicIdFileInfo fileInfo, uint currentFile, uint totalFiles, IGnCancellable canceller)
			{
			}

			public override void GatherMetadata(GnMusicIdFileInfo fileInfo, uint currentFile, uint totalFiles, IGnCancellable canceller)
			{
			}

			public override void MusicIdFileAlbumResult(GnResponseAlbums albumResult, uint currentAlbum, uint totalAlbums, IGnCancellable canceller)
			{
			}

			public override void MusicIdFileMatchResult(GnResponseDataMatches matchesResult, uint currentAlbum, uint totalAlbums, IGnCancellable canceller)
			{
			}

			public override void MusicIdFileResultNotFound(GnMusicIdFileInfo fileInfo, uint currentFile, uint totalFiles, IGnCancellable canceller)
			{
			}

			/// <summary>
			/// This is the only place the query's wait handle is set. Without it, the query waits
			/// its full timeout.
			/// </summary>
			public override void MusicIdFileComplete(GnError completeError)
			{
				GNSDKHelper.Outlog("GNSDKHelper MusicIdFileComplete");
				this.Done.Set();
			}

			/// <summary>
			/// Calls owner.cl() and always returns false.
			/// </summary>
			public bool cancel_check()
			{
				this.owner.cl();
				return false;
			}
		}
	}
}
