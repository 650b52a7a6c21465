// Stand-in for the video page parser component (a COM server in the product): given a video page
// URL it fetches the video's information from the video site (the web stand-in) and reports its
// title and streams as XML to the parse-completed handlers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Web;
using System.Xml.Linq;

public delegate void ParseCompletedDelegate(string xmlText, out int state);

/// <summary>The parser's event interface.</summary>
public interface IParseEvents
{
    void Notify(string message, out int result);
}

/// <summary>The parser's event source.</summary>
public interface IVideoParserBase
{
    void AddParseCompletedHandler(ParseCompletedDelegate handler);

    void RemoveParseCompletedHandler(ParseCompletedDelegate handler);
}

public interface IVideoParser
{
    /// <summary>Initialises the parser.</summary>
    void imethod_0();

    /// <summary>Adds a parse-completed handler.</summary>
    void imethod_0(ParseCompletedDelegate handler);

    /// <summary>Releases the parser.</summary>
    void imethod_1();

    /// <summary>Parses the video page at the URL; the handlers get the result.</summary>
    void imethod_2(string url);

    /// <summary>Sets the log folder.</summary>
    void imethod_3(string logPath);

    /// <summary>Sets the cookie sent with the requests.</summary>
    void imethod_4(string cookie);
}

public class VideoParserCom : IVideoParser, IVideoParserBase
{
    private readonly List<ParseCompletedDelegate> handlers = new List<ParseCompletedDelegate>();
    private string cookie = string.Empty;

    public void imethod_0()
    {
    }

    public void imethod_0(ParseCompletedDelegate handler)
    {
        AddParseCompletedHandler(handler);
    }

    public void AddParseCompletedHandler(ParseCompletedDelegate handler)
    {
        lock (handlers)
        {
            handlers.Add(handler);
        }
    }

    public void RemoveParseCompletedHandler(ParseCompletedDelegate handler)
    {
        lock (handlers)
        {
            handlers.Remove(handler);
        }
    }

    public void imethod_1()
    {
        lock (handlers)
        {
            handlers.Clear();
        }
    }

    public void imethod_3(string logPath)
    {
    }

    public void imethod_4(string cookie)
    {
        this.cookie = cookie ?? string.Empty;
    }

    /// <summary>
    /// Answers &lt;video title cookie user_agent&gt; with one &lt;stream quality="itag"&gt; holding a
    /// &lt;segment&gt; URL per stream of the video; an empty text when the video can't be had.
    /// </summary>
    public void imethod_2(string url)
    {
        string xml = string.Empty;
        try
        {
            Uri page = new Uri(url);
            string id = HttpUtility.ParseQueryString(page.Query)["v"] ?? page.Segments[page.Segments.Length - 1];
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                if (cookie.Length > 0)
                {
                    client.Headers[HttpRequestHeader.Cookie] = cookie;
                }
                NameValueCollection info = HttpUtility.ParseQueryString(client.DownloadString(string.Format("{0}://{1}/get_video_info?video_id={2}", page.Scheme, page.Authority, Uri.EscapeDataString(id))));
                XElement video = new XElement("video", new XAttribute("title", info["title"] ?? id), new XAttribute("cookie", cookie), new XAttribute("user_agent", "Mozilla/5.0"));
                foreach (string map in new[] { info["url_encoded_fmt_stream_map"], info["adaptive_fmts"] })
                {
                    foreach (string entry in (map ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        NameValueCollection stream = HttpUtility.ParseQueryString(entry);
                        if (!string.IsNullOrEmpty(stream["url"]) && !string.IsNullOrEmpty(stream["itag"]))
                        {
                            video.Add(new XElement("stream", new XAttribute("quality", stream["itag"]), new XElement("segment", stream["url"])));
                        }
                    }
                }
                xml = video.ToString();
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine("video parser: " + ex.Message);
        }
        ParseCompletedDelegate[] current;
        lock (handlers)
        {
            current = handlers.ToArray();
        }
        foreach (ParseCompletedDelegate handler in current)
        {
            int state;
            handler(xml, out state);
        }
    }
}
