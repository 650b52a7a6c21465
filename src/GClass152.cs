/*
 * Searches a JSON video feed and turns each result entry into a MediaItem, next to small mutable
 * holders for cached tracks and groups of tracks. SearchFirst, Search, SearchPage and
 * SearchPageByAuthor all go through SearchVideos. SearchVideos builds the request from a page
 * number, downloads and parses the feed, fills each item through the private Parse helpers, and
 * then takes the video id from the first link with ParseQueryString. TrackCache only wraps two
 * dictionaries supplied by its caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

public class TrackEntry
{
	public TrackEntry(MediaItem2 track, int id, bool isActive, bool isPending, string label)
	{
		this.track = track;
		this.id = id;
		this.isActive = isActive;
		this.isPending = isPending;
		this.label = label;
	}

	/// <summary>
	/// Reassigns id and label and always leaves the entry active and not pending, whatever the
	/// flags were before.
	/// </summary>
	public void Update(int id, string label)
	{
		this.id = id;
		this.label = label;
		this.isActive = true;
		this.isPending = false;
	}

	public MediaItem2 Track
	{
		get
		{
			return this.track;
		}
	}

	public int Id
	{
		get
		{
			return this.id;
		}
	}

	public bool IsActive
	{
		get
		{
			return this.isActive;
		}
		set
		{
			this.isActive = value;
		}
	}

	public bool IsPending
	{
		get
		{
			return this.isPending;
		}
		set
		{
			this.isPending = value;
		}
	}

	/// <summary>
	/// Returns -1 when there is no track; otherwise the value comes from the track's b method
	/// through IItemIdentity, boxed as object either way.
	/// </summary>
	public object Score
	{
		get
		{
			if (this.track != null)
			{
				return ((IItemIdentity)this.track).b();
			}
			return -1;
		}
	}

	public string Label
	{
		get
		{
			return this.label;
		}
		set
		{
			this.label = value;
		}
	}

	private MediaItem2 track;

	private int id;

	private bool isActive;

	private bool isPending;

	private string label = string.Empty;
}

public class TrackGroup
{
	/// <summary>
	/// Each element of entries must be a TrackEntry or the cast throws InvalidCastException;
	/// elements are copied into a list owned by this group, so later changes to the passed
	/// collection are not seen here.
	/// </summary>
	public TrackGroup(DevicePlaylist2 source, ulong revision, bool isDirty, ICollection entries)
	{
		this.source = source;
		this.revision = revision;
		this.isDirty = isDirty;
		foreach (object obj in entries)
		{
			TrackEntry item = (TrackEntry)obj;
			this.entries.Add(item);
		}
	}

	/// <summary>
	/// Starts a new revision: the group is marked dirty and loses all entries, so HasEntries stays
	/// false until entries are added again.
	/// </summary>
	public void Reset(ulong revision)
	{
		this.revision = revision;
		this.isDirty = true;
		this.entries.Clear();
	}

	public ulong Revision
	{
		get
		{
			return this.revision;
		}
	}

	public DevicePlaylist2 Source
	{
		get
		{
			return this.source;
		}
	}

	public bool IsDirty
	{
		get
		{
			return this.isDirty;
		}
		set
		{
			this.isDirty = value;
		}
	}

	public bool HasEntries
	{
		get
		{
			return this.entries.Count > 0;
		}
	}

	/// <summary>
	/// Returns the live list, not a copy; adding or removing through it changes this group
	/// directly.
	/// </summary>
	public List<TrackEntry> Entries
	{
		get
		{
			return this.entries;
		}
	}

	private DevicePlaylist2 source;

	private ulong revision;

	private bool isDirty = false;

	private List<TrackEntry> entries = new List<TrackEntry>();
}

public class TrackCache
{
	/// <summary>
	/// Keeps the caller's dictionaries by reference, so ClearAll empties them for every other
	/// holder too.
	/// </summary>
	public TrackCache(Dictionary<object, TrackEntry> tracks, Dictionary<object, TrackGroup> groups)
	{
		this.tracks = tracks;
		this.groups = groups;
	}

	public void ClearAll()
	{
		this.tracks.Clear();
		this.groups.Clear();
	}

	public Dictionary<object, TrackEntry> Tracks
	{
		get
		{
			return this.tracks;
		}
	}

	public Dictionary<object, TrackGroup> Groups
	{
		get
		{
			return this.groups;
		}
	}

	private Dictionary<object, TrackEntry> tracks;

	private Dictionary<object, TrackGroup> groups;
}

public class VideoSearchClient : IVideoSearch
{
	MediaItem IVideoSearch.SearchFirst(string query)
	{
		// Asks for one result with page 0, which SearchVideos maps to start index 1; returns null
		// when no entry survives filtering.
		List<MediaItem> list = this.SearchVideos(query, "", 1, 0);
		if (list != null && list.Count >= 1)
		{
			return list[0];
		}
		return null;
	}

	List<MediaItem> IVideoSearch.Search(string query)
	{
		// Requests the first page.
		return this.SearchPage(query, 1);
	}

	public List<MediaItem> SearchPage(string query, int page)
	{
		return this.SearchVideos(query, "", DefaultPageSize, page);
	}

	public List<MediaItem> SearchPageByAuthor(string query, string author, int page)
	{
		return this.SearchVideos(query, author, DefaultPageSize, page);
	}

	/// <summary>
	/// Any failure inside, whether network, JSON or parse, leaves as an Exception that carries the
	/// original as its inner exception.
	/// </summary>
	public List<MediaItem> SearchVideos(string query, string author, int pageSize, int page)
	{
		List<MediaItem> list = new List<MediaItem>();
		List<MediaItem> result;
		try
		{
			WebClient webClient = new WebClient();
			webClient.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
			// Turns a 1-based page into the feed's 1-based start index: page 3 with pageSize 12
			// gives (3-1)*12+1 = 25, and page 0 or below gives 1.
			if (page > 0)
			{
				page = (page - 1) * pageSize + 1;
			}
			else
			{
				page = 1;
			}
			string text = string.Format(SearchUrlFormat, new object[]
			{
				pageSize,
				page,
				query
			});
			if (!string.IsNullOrEmpty(author))
			{
				text = string.Format(text + "&author={0}", author);
			}
			Stream stream = webClient.OpenRead(text);
			StreamReader streamReader = new StreamReader(stream);
			string value = streamReader.ReadToEnd();
			stream.Close();
			streamReader.Close();
			JObject jobject = JObject.Parse(value);
			// A feed without an entry array yields an empty list, not null.
			if (jobject["feed"]["entry"] == null)
			{
				result = list;
			}
			else
			{
				JArray jarray = JArray.Parse(jobject["feed"]["entry"].ToString());
				using (IEnumerator<JToken> enumerator = jarray.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						JToken jtoken = enumerator.Current;
						MediaItem item = new MediaItem();
						// The view count also acts as a filter: an entry without a statistics
						// block gives an empty string and is skipped entirely.
						item.Copyright = this.ParseViewCount((JObject)jtoken);
						if (!string.IsNullOrEmpty(item.Copyright))
						{
							item.Title = this.ParseTitle((JObject)jtoken);
							item.Attributes = this.ParseLinks((JObject)jtoken);
							item.Author = this.ParsePublished((JObject)jtoken);
							item.Language = this.ParseUpdated((JObject)jtoken);
							item.Contributor = this.ParseAuthor((JObject)jtoken);
							item.PlaybackPosition = this.ParseDuration((JObject)jtoken);
							// The id comes from the "v" parameter of the first link's href; if it
							// is absent the whole search fails instead of skipping that entry.
							IDictionary<string, string> idictionary = VideoSearchClient.ParseQueryString(item.Attributes[0].Value);
							string value2 = string.Empty;
							if (!idictionary.TryGetValue("v", out value2))
							{
								throw new Exception("SearchResult Exception");
							}
							item.Link = new Uri(string.Format(PlayerUrlFormat, value2));
							item.Category = value2;
							list.Add(item);
						}
					}
				}
				result = list;
			}
		}
		catch (Exception innerException)
		{
			throw new Exception("SearchResult Exception", innerException);
		}
		return result;
	}

	/// <summary>
	/// Drops everything up to the first '?', then splits on '&amp;' and '='. Only a pair with
	/// exactly one '=' gets a decoded value; others map to empty. A repeated key makes
	/// Dictionary.Add throw. For "x?v=ab&amp;t", v maps to decoded "ab" and t to empty.
	/// </summary>
	public static IDictionary<string, string> ParseQueryString(string url)
	{
		if (url.Contains("?"))
		{
			url = url.Substring(url.IndexOf('?') + 1);
		}
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		foreach (string text in Regex.Split(url, "&"))
		{
			string[] array2 = Regex.Split(text, "=");
			dictionary.Add(array2[0], (array2.Length == 2) ? VideoSearchClient.DecodeValue(array2[1]) : string.Empty);
		}
		return dictionary;
	}

	private static string DecodeValue(string value)
	{
		return PathNormalizer.c(value);
	}

	/// <summary>
	/// Shared pattern of the Parse helpers: read the "$t" value, throw on null or on text
	/// containing "been+removed", and trim quotes and backslashes from both ends.
	/// </summary>
	private string ParseTitle(JObject entry)
	{
		JToken jtoken = entry["title"]["$t"];
		string text = (jtoken == null) ? null : jtoken.ToString();
		if (text == null || text.Contains("been+removed"))
		{
			throw new Exception("VideoTitle Parse Faile Exception ");
		}
		return text.Trim(this.trimChars);
	}

	private string ParsePublished(JObject entry)
	{
		JToken jtoken = entry["published"]["$t"];
		string text = (jtoken == null) ? null : jtoken.ToString();
		if (text == null || text.Contains("been+removed"))
		{
			throw new Exception("VideoPublished Parse Faile Exception ");
		}
		return text.Trim(this.trimChars);
	}

	private string ParseUpdated(JObject entry)
	{
		JToken jtoken = entry["updated"]["$t"];
		string text = (jtoken == null) ? null : jtoken.ToString();
		if (text == null || text.Contains("been+removed"))
		{
			throw new Exception("Videoupdate Parse Faile Exception ");
		}
		return text.Trim(this.trimChars);
	}

	/// <summary>
	/// Returns "" instead of throwing when the statistics block is missing, which SearchVideos
	/// reads as "skip this entry".
	/// </summary>
	private string ParseViewCount(JObject entry)
	{
		if (entry["yt$statistics"] == null)
		{
			return "";
		}
		JToken jtoken = entry["yt$statistics"]["viewCount"];
		string text = (jtoken == null) ? null : jtoken.ToString();
		if (text == null || text.Contains("been+removed"))
		{
			throw new Exception("Videoupdate Parse Faile Exception ");
		}
		return text.Trim(this.trimChars);
	}

	/// <summary>
	/// Only the first author is read, and null is returned when it has no name. Website gets the
	/// last '/'-separated segment of the author uri, so a uri ending in "/users/abc" gives "abc";
	/// Role gets the whole uri.
	/// </summary>
	private Credit ParseAuthor(JObject entry)
	{
		JArray jarray = JArray.Parse(entry["author"].ToString());
		if (jarray[0]["name"] == null)
		{
			return null;
		}
		string authorName;
		string text = jarray[0]["uri"]["$t"].ToString();
		char[] separator = new char[]
		{
			'/'
		};
		string[] array = text.Split(separator);
		authorName = array[array.Length - 1];
		Credit credit = new Credit();
		JToken jtoken = jarray[0]["name"]["$t"];
		string text2 = (jtoken == null) ? null : jtoken.ToString();
		if (text2 == null || text2.Contains("been+removed"))
		{
			throw new Exception("Videoupdate Parse Faile Exception ");
		}
		credit.Name = text2.Trim(this.trimChars);
		credit.Role = jarray[0]["uri"]["$t"].ToString().Trim(this.trimChars);
		credit.Website = authorName.Trim(this.trimChars);
		return credit;
	}

	/// <summary>
	/// One attribute per link, rel as Key and href as Value, in feed order so SearchVideos can rely
	/// on index 0.
	/// </summary>
	private List<ItemAttribute> ParseLinks(JObject entry)
	{
		JArray jarray = JArray.Parse(entry["link"].ToString());
		List<ItemAttribute> list = new List<ItemAttribute>();
		foreach (JToken jtoken in jarray)
		{
			ItemAttribute item = new ItemAttribute();
			item.Key = jtoken["rel"].ToString().Trim(this.trimChars);
			item.Value = jtoken["href"].ToString().Trim(this.trimChars);
			// Removes the literal feature parameter from the href, so the stored value and the
			// query parsed from it never contain it.
			item.Value = item.Value.Replace("&feature=youtube_gdata", "");
			list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// The seconds value must be an integer string or int.Parse throws; 90 becomes a TimeSpan of 1
	/// minute 30 seconds.
	/// </summary>
	private TimeSpan ParseDuration(JObject entry)
	{
		JArray.Parse(entry["media$group"]["media$category"].ToString());
		JToken jtoken = entry["media$group"]["yt$duration"]["seconds"];
		string text = (jtoken == null) ? null : jtoken.ToString();
		if (text == null || text.Contains("been+removed"))
		{
			throw new Exception("Videoupdate Parse Faile Exception ");
		}
		return new TimeSpan(0, 0, int.Parse(text.Trim(this.trimChars)));
	}

	private const string SearchUrlFormat = "http://gdata.youtube.com/feeds/api/videos/?alt=json&max-results={0}&start-index={1}&q={2}";

	private const string PlayerUrlFormat = "https://www.youtube.com/v/{0}?version=3&autohide=1&fs=0&iv_load_policy=3&modestbranding=1&rel=0&showinfo=0&color=white&disablekb=0&autoplay=0&vq=hd720";

	private const int DefaultPageSize = 12;

	private char[] trimChars = new char[]
	{
		'\'',
		'"',
		'\\'
	};
}
