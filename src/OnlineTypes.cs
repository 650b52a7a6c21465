// The program's own online music data and helpers: video search results, Spotify tracks, the
// search services, video links and their streams, website thumbnails.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Web;
using Newtonsoft.Json.Linq;

/// <summary>
/// One video of a playlist feed: title, video id, duration, published and updated.
/// </summary>
public class YoutubeVideoInfo
{
    public string string_0;
    public string string_1;
    public string string_2;
    public string string_3;
    public string string_4;
}

/// <summary>
/// One Spotify track: name, album, artist, preview link, duration (ms), the list it came from and
/// the video search result that matched it.
/// </summary>
public class SpotifyTrack
{
    public string string_0;
    public string string_1;
    public string string_2;
    public string string_3;
    public string string_4;
    public string string_5;
    public string string_6;
}

public interface IVideoSearch
{
    MediaItem SearchFirst(string keyword);

    List<MediaItem> Search(string keyword);
}

/// <summary>
/// The video search that the pages share.
/// </summary>
public static class MediaSearchService
{
    private static readonly YouTubeSearcher searcher = new YouTubeSearcher();

    public static YouTubeSearcher smethod_0()
    {
        return searcher;
    }
}

/// <summary>
/// Finds the video that matches a track (title, artist, duration as text).
/// </summary>
public static class MusicSearchApi
{
    /// <summary>
    /// Returns an ANSI string (JSON of the best match: videoId, title, url), "{}" when none matches.
    /// </summary>
    public static IntPtr SearchMusic(string title, string artist, string duration)
    {
        string result = "{}";
        List<MediaItem> found = new YouTubeSearcher().SearchPage(HttpUtility.UrlEncode(title + " " + artist), "", 5, 1);
        MediaItem best = found?.FirstOrDefault(m => m.Title.IndexOf(title, StringComparison.OrdinalIgnoreCase) >= 0) ?? found?.FirstOrDefault();
        if (best != null)
        {
            result = new JObject { ["videoId"] = best.Category, ["title"] = best.Title, ["url"] = best.Attributes[0].Value }.ToString(Newtonsoft.Json.Formatting.None);
        }
        return Marshal.StringToHGlobalAnsi(result);
    }

    /// <summary>
    /// The video link of a search result that SearchMusic gave.
    /// </summary>
    public static string VideoUrlOf(string searchResult)
    {
        return string.IsNullOrEmpty(searchResult) ? string.Empty : (string)JObject.Parse(searchResult)["url"];
    }
}

/// <summary>
/// Video links: recognising them and reading the streams a video offers.
/// </summary>
public static class YoutubeUrlHelper
{
    public static string WatchUrl(string videoId)
    {
        return "https://www.youtube.com/watch?v=" + videoId;
    }

    /// <summary>
    /// True when the link names a video (watch, short or embed link); gives the plain watch link.
    /// </summary>
    public static bool smethod_3(string url, out string watchUrl)
    {
        watchUrl = url;
        if (string.IsNullOrEmpty(url))
        {
            return false;
        }
        Match m = Regex.Match(url, @"(?:youtube\.com/(?:watch\?(?:.*&)?v=|embed/|v/)|youtu\.be/)([\w-]+)", RegexOptions.IgnoreCase);
        if (!m.Success)
        {
            return false;
        }
        watchUrl = WatchUrl(m.Groups[1].Value);
        return true;
    }

    /// <summary>
    /// The streams of a video, from its video information (each stream of both stream maps).
    /// </summary>
    public static List<VideoStreamInfo> smethod_2(string watchUrl, bool decryptSignature)
    {
        smethod_3(watchUrl, out watchUrl);
        string id = HttpUtility.ParseQueryString(new Uri(watchUrl).Query)["v"];
        string text;
        using (WebClient client = new WebClient())
        {
            text = client.DownloadString("http://www.youtube.com/get_video_info?video_id=" + id);
        }
        var info = HttpUtility.ParseQueryString(text);
        List<VideoStreamInfo> streams = new List<VideoStreamInfo>();
        foreach (string map in new[] { info["url_encoded_fmt_stream_map"], info["adaptive_fmts"] })
        {
            foreach (string entry in (map ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var fields = HttpUtility.ParseQueryString(entry);
                int itag = int.Parse(fields["itag"]);
                VideoStreamInfo known = VideoStreamInfo.KnownStreams.FirstOrDefault(s => s.GetItag() == itag);
                VideoStreamInfo stream = known != null ? new VideoStreamInfo(known) : new VideoStreamInfo(itag);
                stream.SetUrl(fields["url"]);
                stream.SetTitle(info["title"]);
                stream.SetDescription(info["thumbnail_url"]);
                streams.Add(stream);
            }
        }
        return streams;
    }

    /// <summary>
    /// The thumbnail link that smethod_2 keeps with each stream.
    /// </summary>
    public static string ThumbnailOf(VideoStreamInfo stream)
    {
        return stream.GetDescription();
    }
}

/// <summary>
/// Makes the picture of a website tile: the page's own image (og:image, else its first image),
/// else a tile with the site's name; the page title comes back too.
/// </summary>
public static class ThumbnailService
{
    /// <summary>
    /// Returns the thumbnail file, or an empty string when the page cannot be read.
    /// </summary>
    public static string smethod_1(string url, int width, int height, out string title)
    {
        title = string.Empty;
        if (!url.Contains("://"))
        {
            url = "http://" + url;
        }
        string html;
        try
        {
            using (WebClient client = new WebClient())
            {
                html = client.DownloadString(url);
            }
        }
        catch (Exception ex)
        {
            Logger.a(ex);
            return string.Empty;
        }
        Uri page = new Uri(url);
        title = HttpUtility.HtmlDecode(Regex.Match(html, @"<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups[1].Value.Trim());
        if (title.Length == 0)
        {
            title = page.Host;
        }
        Match image = Regex.Match(html, "property=\"og:image\" content=\"([^\"]+)\"", RegexOptions.IgnoreCase);
        if (!image.Success)
        {
            image = Regex.Match(html, "<img[^>]+src=\"([^\"]+)\"", RegexOptions.IgnoreCase);
        }
        string folder = Path.Combine(AppUtil.UserCacheDirectory(), "Thumbnails");
        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, Regex.Replace(page.Host + page.AbsolutePath, @"[^\w.-]+", "_") + ".png");
        using (Bitmap tile = new Bitmap(Math.Max(1, width), Math.Max(1, height)))
        {
            using (Graphics g = Graphics.FromImage(tile))
            {
                g.Clear(Color.White);
                Image picture = null;
                try
                {
                    if (image.Success)
                    {
                        using (WebClient client = new WebClient())
                        {
                            picture = Image.FromStream(new MemoryStream(client.DownloadData(new Uri(page, HttpUtility.HtmlDecode(image.Groups[1].Value)))));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.a(ex);
                }
                if (picture != null)
                {
                    g.DrawImage(picture, 0, 0, tile.Width, tile.Height);
                    picture.Dispose();
                }
                else
                {
                    using (Font font = new Font(FontFamily.GenericSansSerif, 12f))
                    {
                        g.DrawString(page.Host, font, Brushes.DimGray, new RectangleF(4, 4, tile.Width - 8, tile.Height - 8), new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
                    }
                }
            }
            tile.Save(file, ImageFormat.Png);
        }
        return file;
    }
}
