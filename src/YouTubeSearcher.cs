/*
 * Searches YouTube videos through the Data API v3 and turns each result into a MediaItem.
 * SearchPage fetches one page of search hits and builds title, thumbnail, watch link and player
 * link for each; LoadTrackDetails then makes one more request for all ids of that page to add view
 * count and duration. Paging relies on nextPageToken, which every call overwrites, so pages must
 * be requested in order on one instance, and page 1 restarts the sequence. Network and JSON errors
 * surface as wrapped exceptions.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

public class YouTubeSearcher : IVideoSearch
{
    /// <summary>
    /// Token for the page after the last one fetched; empty before any search or after the last
    /// page.
    /// </summary>
    private string nextPageToken = "";
    private const string ApiKey = "YOUR_YOUTUBE_API_KEY";
    private const string SearchUrlFormat = "https://www.googleapis.com/youtube/v3/search?part=snippet&q={0}&maxResults={1}&type=video&key={2}";
    private const string VideosUrlFormat = "https://www.googleapis.com/youtube/v3/videos?part=statistics,contentDetails,status&id={0}&key={1}";
    private const string EmbedUrlFormat = "http://www.youtube.com/embed/{0}?showinfo=0&autoplay=0&vq=hd720&modestbranding=1";
    private const string PlayerUrlFormat = "http://playlist.example/singleplayer.php?id={0}";
    private const int DefaultPageSize = 12;

    #region Interface

    public List<MediaItem> Search(string keyword)
    {
        return this.Search(keyword, 1);
    }

    public List<MediaItem> Search(string keyword, int page)
    {
        return this.SearchPage(keyword, "", DefaultPageSize, page);
    }

    public List<MediaItem> Search(string keyword, string author, int page)
    {
        return this.SearchPage(keyword, author, DefaultPageSize, page);
    }

    public List<MediaItem> SearchPage(string keyword, string author, int maxResults, int page)
    {
        // The page number is never sent: any page above 1 just continues from the saved token, and
        // once the last page has cleared it such calls return null instead of a list.
        if (nextPageToken == "" && page > 1)
        {
            return null;
        }

        List<MediaItem> list = new List<MediaItem>();
        try
        {
            WebClient webClient = new WebClient();
            webClient.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");

            // Page 1 discards the saved token so an earlier search's position is not reused.
            if (page == 1)
            {
                nextPageToken = "";
            }

            string url = string.Format(SearchUrlFormat, keyword, maxResults, ApiKey);
            url += "&videoCaption=any";
            if (!string.IsNullOrEmpty(author))
            {
                url = string.Format(url + "&author={0}", author);
            }

            if (!string.IsNullOrEmpty(nextPageToken))
            {
                url = string.Format(url + "&pageToken={0}", nextPageToken);
            }

            Stream stream = webClient.OpenRead(url);
            StreamReader streamReader = new StreamReader(stream);
            string response = streamReader.ReadToEnd();

            stream.Close();
            streamReader.Close();

            JObject json = JObject.Parse(response);
            // A response without nextPageToken is the last page, which makes later page-above-1
            // calls return null.
            if (json["nextPageToken"] != null)
            {
                nextPageToken = json["nextPageToken"].ToString();
            }
            else
            {
                nextPageToken = "";
            }
            JArray items = JArray.Parse(json["items"].ToString());

            foreach (var jtoken in items)
            {
                MediaItem item = new MediaItem
                {
                    Title = jtoken["snippet"]["title"].ToString(),
                    Author = jtoken["snippet"]["publishedAt"].ToString(),
                    AlternateLink = new Uri(jtoken["snippet"]["thumbnails"]["default"]["url"].ToString()),
                    Attributes = new List<ItemAttribute>()
                };

                ItemAttribute attribute = new ItemAttribute();
                // The video id is kept in Category, which LoadTrackDetails uses as its lookup key;
                // the first attribute holds the watch page URL.
                item.Category = jtoken["id"]["videoId"].ToString();
                attribute.Value = string.Format("https://www.youtube.com/watch?v={0}", item.Category);
                item.Attributes.Add(attribute);

                // The embed URL is turned into ASCII bytes and then Base64 so it fits into the
                // single id parameter of the player URL, keeping its own ? and & characters inside
                // that one value.
                byte[] bytes = Encoding.ASCII.GetBytes(string.Format(EmbedUrlFormat, item.Category));
                string encoded = Convert.ToBase64String(bytes);
                item.Link = new Uri(string.Format(PlayerUrlFormat, encoded));
                list.Add(item);
            }
        }
        catch (Exception ex)
        {
            // Any failure in the request or in reading the JSON, such as a hit without a snippet,
            // is rethrown with this message and the original as inner exception.
            throw new Exception("SearchResult Exception", ex);
        }
        this.LoadTrackDetails(list);
        return list;
    }

    #endregion Interface

    #region internal

    private void LoadTrackDetails(List<MediaItem> items)
    {
        if (items != null && items.Count > 0)
        {
            // A repeated id keeps its first item here.
            Dictionary<string, MediaItem> dictionary = new Dictionary<string, MediaItem>();
            foreach (MediaItem item in items)
            {
                if (!dictionary.ContainsKey(item.Category))
                {
                    dictionary.Add(item.Category, item);
                }
            }
            try
            {
                WebClient webClient = new WebClient();

                // For ids a, b, c the loop builds "a,b,c," and the trailing comma is cut off; the
                // Count check above keeps Substring from running on an empty string.
                string ids = "";
                foreach (MediaItem item in items)
                {
                    ids = ids + item.Category + ",";
                }
                ids = ids.Substring(0, ids.Length - 1);

                string address = string.Format(VideosUrlFormat, ids, ApiKey);

                Stream stream = webClient.OpenRead(address);
                StreamReader streamReader = new StreamReader(stream);
                string response = streamReader.ReadToEnd();

                stream.Close();
                stream.Close();

                JObject json = JObject.Parse(response);
                JArray videos = JArray.Parse(json["items"].ToString());
                string videoId = "";
                foreach (var jtoken in videos)
                {
                    videoId = jtoken["id"].ToString();
                    // Ids in the response that were not asked for are skipped.
                    if (dictionary.ContainsKey(videoId))
                    {
                        dictionary[videoId].Copyright = jtoken["statistics"]["viewCount"].ToString();
                        string duration = jtoken["contentDetails"]["duration"].ToString();
                        TimeSpan time = ParseDuration(duration);
                        dictionary[videoId].PlaybackPosition = time;
                    }
                }

                foreach (MediaItem item in items)
                {
                    if (dictionary.ContainsKey(item.Category))
                    {
                        item.Copyright = dictionary[item.Category].Copyright;
                        item.Author = dictionary[item.Category].Author;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("GetTrackDetails Exception", ex);
            }
        }
    }

    /// <summary>
    /// Youtube's response is ISO 8601 duration, like PT1H4M20S,so spreate the hours and minutes by the param duration
    /// here, H means hours,M means minutes,S means seconds.
    /// refered to http://dev.w3.org/2009/xptest/shared/datetime.html and http://en.wikipedia.org/wiki/ISO_8601#Durations
    /// </summary>
    private TimeSpan ParseDuration(string duration)
    {
        // The first pattern matches forms with hours, the second forms with minutes but no hours,
        // the third forms with seconds only; each number is matched as one to three word
        // characters before its unit letter.
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\bPT\d{0,2}\wH\d{0,2}\wM\d{0,2}\wS|\bPT\d{0,2}\wH\d{0,2}\wM|\bPT\d{0,2}\wH\d{0,2}\wS|\bPT\d{0,2}\wH");
        System.Text.RegularExpressions.Regex regex2 = new System.Text.RegularExpressions.Regex(@"\bPT\d{0,2}\wM\d{0,2}\wS|\bPT\d{0,2}\wM");
        System.Text.RegularExpressions.Regex regex3 = new System.Text.RegularExpressions.Regex(@"\bPT\d{0,2}\wS?");
        TimeSpan result;
        try
        {
            // For PT1H4M20S: hours = Substring(2, 1) = 1, minutes are the text between H and M =
            // 4, seconds the text between M and S = 20, giving 1:04:20.
            if (regex.Match(duration).Success)
            {
                int hours = 0, minutes = 0, seconds = 0;
                hours = int.Parse(duration.Substring(2, duration.IndexOf("H") - 2));
                if (duration.Contains("M"))
                {
                    minutes = int.Parse(duration.Substring(duration.IndexOf("H") + 1, duration.IndexOf("M") - duration.IndexOf("H") - 1));
                }
                if (duration.Contains("M") && duration.Contains("S"))
                {
                    seconds = int.Parse(duration.Substring(duration.IndexOf("M") + 1, duration.IndexOf("S") - duration.IndexOf("M") - 1));
                }
                // With hours and seconds but no minutes, seconds are read from just after H.
                if (!duration.Contains("M") && duration.Contains("S"))
                {
                    seconds = int.Parse(duration.Substring(duration.IndexOf("H") + 1, duration.IndexOf("S") - duration.IndexOf("H") - 1));
                }
                result = new TimeSpan(hours, minutes, seconds);
            }
            else if (regex2.Match(duration).Success)
            {
                int seconds = 0, minutes = int.Parse(duration.Substring(2, duration.IndexOf("M") - 2));
                if (duration.Contains("S"))
                {
                    seconds = int.Parse(duration.Substring(duration.IndexOf("M") + 1, duration.IndexOf("S") - duration.IndexOf("M") - 1));
                }
                result = new TimeSpan(0, minutes, seconds);
            }
            else if (regex3.Match(duration).Success)
            {
                int seconds = 0;
                seconds = int.Parse(duration.Substring(2, duration.IndexOf("S") - 2));
                result = new TimeSpan(0, 0, seconds);
            }
            else
            {
                // Strings no pattern matches, such as P1DT2H with a day part, give a zero TimeSpan
                // instead of an error.
                result = default(TimeSpan);
            }
        }
        catch (Exception ex)
        {
            throw new Exception("GetYoutubeVideoTimeSpan Exception", ex);
        }
        return result;
    }

    #endregion internal

    /// <summary>
    /// Shares nextPageToken with the other searches, so a later page-above-1 call continues from
    /// this one-result search.
    /// </summary>
    MediaItem IVideoSearch.SearchFirst(string keyword)
    {
        // Page 1 drops any token saved from an earlier search, so the first match is returned.
        var list = this.SearchPage(keyword, "", 1, 1);
        if (list != null && list.Count >= 1)
        {
            return list[0];
        }
        return null;
    }

}
