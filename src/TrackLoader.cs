/*
 * Fetches JSON for a track URL from a service on AppUtil.GarbeMexSite, through
 * PathNormalizer.a().d, and turns each track object into a SpotifyTrack added to the caller's
 * list. GetTracks picks one of three collection parsers by URL substring, and LoadSingleTrack
 * handles a single track. The parsers share one field mapping: string_0 is the name, string_1 the
 * album name, string_2 the first artist's name, string_3 preview_url, string_4 duration_ms as
 * text, and string_5 a label for the whole collection. An empty response leaves the list
 * untouched.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Common;

public static class TrackLoader
{
	public static string GetTracks(List<SpotifyTrack> tracks, string url)
	{
		// Checks run in the order playlist, album, artist, so a URL containing both album and
		// artist is treated as an album; a URL matching none returns an empty string and adds
		// nothing.
		if (url.Contains("playlist"))
		{
			return LoadPlaylistTracks(tracks, url);
		}
		if (url.Contains("album"))
		{
			return LoadAlbumTracks(tracks, url);
		}
		if (url.Contains("artist"))
		{
			return LoadArtistTracks(tracks, url);
		}
		return string.Empty;
	}

	/// <summary>
	/// Reads the root tracks array; each string_5 and the returned string take that track's first
	/// artist name, so the result is the last track's artist.
	/// </summary>
	private static string LoadArtistTracks(List<SpotifyTrack> tracks, string url)
	{
		string result = string.Empty;
		string text = PathNormalizer.a().d($"https://{AppUtil.GarbeMexSite}/spotify/get-tracks?url={url}");
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		Newtonsoft.Json.Linq.JObject root = Newtonsoft.Json.Linq.JObject.Parse(text);
		foreach (Newtonsoft.Json.Linq.JObject item in (Newtonsoft.Json.Linq.JArray)root.SelectToken("tracks"))
		{
			if (item != null)
			{
				SpotifyTrack track = new SpotifyTrack();
				track.string_0 = item["name"].ToString();
				track.string_3 = item["preview_url"].ToString();
				track.string_4 = item["duration_ms"].ToString();
				Newtonsoft.Json.Linq.JObject album = (Newtonsoft.Json.Linq.JObject)item["album"];
				if (album != null)
				{
					track.string_1 = album["name"].ToString();
				}
				Newtonsoft.Json.Linq.JArray artists = (Newtonsoft.Json.Linq.JArray)item.SelectToken("artists");
				// Only the first listed artist is kept; with an empty artists array, string_2
				// keeps its initial value.
				if (artists.Count > 0)
				{
					Newtonsoft.Json.Linq.JObject artist = (Newtonsoft.Json.Linq.JObject)artists[0];
					if (artist != null)
					{
						track.string_2 = artist["name"].ToString();
					}
				}
				track.string_5 = result = track.string_2.ToString();
				Logger.b(track.string_5 + " " + track.string_0 + " " + track.string_1 + " " + track.string_2 + " " + track.string_4 + " " + track.string_3, ZALRELIN.Common.LogLevel.Info);
				tracks.Add(track);
			}
		}
		return result;
	}

	/// <summary>
	/// Album responses list tracks under items without their own album object, so string_1,
	/// string_5 and the return value all come from the root name.
	/// </summary>
	private static string LoadAlbumTracks(List<SpotifyTrack> tracks, string url)
	{
		string result = string.Empty;
		string text = PathNormalizer.a().d($"https://{AppUtil.GarbeMexSite}/spotify/get-tracks?url={url}");
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		Newtonsoft.Json.Linq.JObject root = Newtonsoft.Json.Linq.JObject.Parse(text);
		foreach (Newtonsoft.Json.Linq.JObject item in (Newtonsoft.Json.Linq.JArray)root.SelectToken("items"))
		{
			if (item != null)
			{
				SpotifyTrack track = new SpotifyTrack();
				track.string_0 = item["name"].ToString();
				track.string_3 = item["preview_url"].ToString();
				track.string_4 = item["duration_ms"].ToString();
				track.string_1 = root["name"].ToString();
				Newtonsoft.Json.Linq.JArray artists = (Newtonsoft.Json.Linq.JArray)item.SelectToken("artists");
				if (artists.Count > 0)
				{
					Newtonsoft.Json.Linq.JObject artist = (Newtonsoft.Json.Linq.JObject)artists[0];
					if (artist != null)
					{
						track.string_2 = artist["name"].ToString();
					}
				}
				track.string_5 = result = root["name"].ToString();
				Logger.b(track.string_5 + " " + track.string_0 + " " + track.string_1 + " " + track.string_2 + " " + track.string_4 + " " + track.string_3, ZALRELIN.Common.LogLevel.Info);
				tracks.Add(track);
			}
		}
		return result;
	}

	/// <summary>
	/// Playlist items wrap the track in a track field, and entries where that field is null or
	/// renders as empty text are skipped; string_5 and the result are the playlist's root name.
	/// </summary>
	private static string LoadPlaylistTracks(List<SpotifyTrack> tracks, string url)
	{
		string result = string.Empty;
		string text = PathNormalizer.a().d($"https://{AppUtil.GarbeMexSite}/spotify/get-tracks?url={url}");
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		Newtonsoft.Json.Linq.JObject root = Newtonsoft.Json.Linq.JObject.Parse(text);
		foreach (Newtonsoft.Json.Linq.JObject item in (Newtonsoft.Json.Linq.JArray)root.SelectToken("items"))
		{
			if (item != null && item["track"] != null && !string.IsNullOrEmpty(item["track"].ToString()))
			{
				Newtonsoft.Json.Linq.JObject trackItem = (Newtonsoft.Json.Linq.JObject)item["track"];
				if (trackItem != null)
				{
					SpotifyTrack track = new SpotifyTrack();
					track.string_0 = trackItem["name"].ToString();
					track.string_3 = trackItem["preview_url"].ToString();
					track.string_4 = trackItem["duration_ms"].ToString();
					Newtonsoft.Json.Linq.JObject album = (Newtonsoft.Json.Linq.JObject)trackItem["album"];
					if (album != null)
					{
						track.string_1 = album["name"].ToString();
					}
					Newtonsoft.Json.Linq.JArray artists = (Newtonsoft.Json.Linq.JArray)trackItem.SelectToken("artists");
					if (artists.Count > 0)
					{
						Newtonsoft.Json.Linq.JObject artist = (Newtonsoft.Json.Linq.JObject)artists[0];
						if (artist != null)
						{
							track.string_2 = artist["name"].ToString();
						}
					}
					track.string_5 = result = root["name"].ToString();
					Logger.b(track.string_5 + " " + track.string_0 + " " + track.string_1 + " " + track.string_2 + " " + track.string_4 + " " + track.string_3, ZALRELIN.Common.LogLevel.Info);
					tracks.Add(track);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Uses the single-track endpoint and parses the root as the track itself; string_5 is left
	/// unset and nothing is returned, so callers see only the added track.
	/// </summary>
	public static void LoadSingleTrack(List<SpotifyTrack> tracks, string url)
	{
		string text = PathNormalizer.a().d($"https://{AppUtil.GarbeMexSite}/spotify/track?url={url}");
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		Newtonsoft.Json.Linq.JObject val = Newtonsoft.Json.Linq.JObject.Parse(text);
		SpotifyTrack track = new SpotifyTrack();
		track.string_0 = val["name"].ToString();
		track.string_3 = val["preview_url"].ToString();
		track.string_4 = val["duration_ms"].ToString();
		Newtonsoft.Json.Linq.JObject album = (Newtonsoft.Json.Linq.JObject)val["album"];
		if (album != null)
		{
			track.string_1 = album["name"].ToString();
		}
		Newtonsoft.Json.Linq.JArray artists = (Newtonsoft.Json.Linq.JArray)val.SelectToken("artists");
		if (artists.Count > 0)
		{
			Newtonsoft.Json.Linq.JObject artist = (Newtonsoft.Json.Linq.JObject)artists[0];
			if (artist != null)
			{
				track.string_2 = artist["name"].ToString();
			}
		}
		Logger.b(track.string_0 + " " + track.string_1 + " " + track.string_2 + " " + track.string_4 + " " + track.string_3, ZALRELIN.Common.LogLevel.Info);
		tracks.Add(track);
	}
}
