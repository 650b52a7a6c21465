/*
 * Background task that fetches lyrics for one song from a target lyric file path, title, artist
 * and duration. Execute tries four sources in turn, QQ music search, NetEase, Geci and Baidu, and
 * stops at the first that returns true. The QQ and NetEase paths leave the text in the lyrics
 * field read by GetLyrics, while the Geci and Baidu paths save a file at the lyric path through
 * DownloadLyricFile. PostRequest and FetchPage serve NetEase with its referer and cookie, and
 * FetchGb2312Lines and FetchGb2312Page read pages as GB2312.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Net;
using System.Web;
using System.Xml;

using ZALRELIN.Common;

internal class LyricsDownloadTask : BackgroundTask
{
    /// <summary>
    /// Read-only record of id, title, artist and duration: the constructor sets all four fields and
    /// only getters follow.
    /// </summary>
    internal class SongInfo
    {
        private int id;

        private string title;

        private string artist;

        private double duration;

        public SongInfo(int id, string title, string artist, double duration)
        {
            this.id = id;
            this.title = title;
            this.artist = artist;
            this.duration = duration;
        }

        public int GetId()
        {
            return this.id;
        }

        public string GetTitle()
        {
            return this.title;
        }

        public string GetArtist()
        {
            return this.artist;
        }

        public double GetDuration()
        {
            return this.duration;
        }
    }

    /// <summary>
    /// Target file for lyrics saved by DownloadLyricFile; Execute skips every source when it or
    /// title is empty.
    /// </summary>
    private string lyricPath;

    private string title;

    private string artist;

    /// <summary>
    /// Compared as text with the NetEase reply's duration to pick an exact match in
    /// TryDownloadFromNetease.
    /// </summary>
    private double duration;

    /// <summary>
    /// Filled by the QQ or NetEase source; the Geci and Baidu paths write to lyricPath instead and
    /// leave it unchanged.
    /// </summary>
    private string lyrics;

    /// <summary>
    /// Template with title and artist slots; SearchBaiduLyricUrl formats it and stores the result
    /// back in this field.
    /// </summary>
    private string baiduSearchUrl = "http://box.zhangmen.baidu.com/x?op=12&count=1&title={0}$${1}$$$$";

    /// <summary>
    /// Base of the lyric file address; SearchBaiduLyricUrl appends the folder and file name to this
    /// field.
    /// </summary>
    private string baiduLyricUrl = "http://box.zhangmen.baidu.com/bdlrc/";

    private List<SongInfo> songs = new List<SongInfo>();

    /// <summary>
    /// Lyrics from NetEase results, keyed both by name_duration and by name alone; the first one
    /// stored under each key wins.
    /// </summary>
    private Dictionary<string, string> lycDict = new Dictionary<string, string>();

    public LyricsDownloadTask(string lyricPath, string title, string artist, double duration, TaskCompletedHandler completedHandler, object state) : base(completedHandler, state)
    {
        this.lyricPath = lyricPath;
        this.title = title;
        this.artist = artist;
        this.duration = duration;
    }

    public string GetLyrics()
    {
        return this.lyrics;
    }

    /// <summary>
    /// Each source runs only when the one before returned false and cl() is false. The else
    /// branches are reached when a source returned true or cl() was true, and they return true.
    /// After the Baidu attempt, whose result is not checked, or when path or title is empty, the
    /// result comes from base.Execute(state). Any exception, such as a parse error in one source,
    /// ends the chain in the catch with false, so later sources are not tried.
    /// </summary>
    protected override bool Execute(object state)
    {
        try
        {
            if (!string.IsNullOrEmpty(this.lyricPath) && !string.IsNullOrEmpty(this.title))
            {
                if (!TryDownloadFromQq() && !this.cl())
                {
                    if(!TryDownloadFromNetease() && !this.cl())
                    {
                        if (!TryDownloadFromGeci() && !this.cl())
                        {
                            this.TryDownloadFromBaidu();
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }

                }
                else
                {
                    return true;
                }
            }

            return base.Execute(state);
        }
        catch (Exception e)
        {
            Logger.b("DowmLoadLyricsFromBaiduTask", e);
            return false;
        }
    }

    /// <summary>
    /// Posts a search for the title with offset 0, limit 5 and type 1, then fetches the lyric for
    /// each returned song id and stores it under two keys. The entry keyed by this title and
    /// duration is picked first, then the one keyed by title alone. A result whose name differs
    /// from this title never matches.
    /// </summary>
    private bool TryDownloadFromNetease()
    {
        string link = "http://music.163.com/api/song/lyric?os=pc&id={0}&lv=-1&kv=-1&tv=-1";

        string postLink = "http://music.163.com/api/search/pc/";
        string postData = string.Format("s={0}&offset={1}&limit={2}&type={3}", this.title, 0, 5, 1);
        //创建post请求参数
        byte[] byteArray = Encoding.UTF8.GetBytes(postData);
        //获取json数据
        string result = PostRequest(postLink, byteArray, 10000);
        //将json数据转化成jsonobject
        JObject job = JObject.Parse(result);
        //获取要下载歌曲的id
        JObject song = (JObject)job.SelectToken("result");
        JArray ja = (JArray)song.SelectToken("songs");
        foreach (JObject jb in ja)
        {
            // Name and duration from the search result form the exact-match key, so a result named
            // Song with duration 215000 gives Song_215000.
            string tempMillionSecond = jb["duration"].ToString();
            string tempTitle = jb["name"].ToString();
            string songLink = string.Format(link, jb["id"].ToString());
            // One extra request per search result; an empty reply makes JObject.Parse throw, which
            // ends Execute in its catch.
            string feedback2 = FetchPage(songLink, 10000);
            //将json数据转化成jsonobject
            JObject job2 = JObject.Parse(feedback2);
            //获取歌词
            if (job2 != null) {
                JObject lrc = (JObject)job2["lrc"];
                if (lrc != null) {
                    StringBuilder tempLyric = new StringBuilder(lrc["lyric"].ToString());

                    var correctLyc = tempLyric.ToString();
                    var key = tempTitle + "_" + tempMillionSecond;
                    if (!lycDict.ContainsKey(key))
                    {
                        lycDict.Add(tempTitle + "_" + tempMillionSecond, correctLyc);
                    }
                    
                    // The title-only key keeps the first result with that name, so with duplicates
                    // the earliest search hit is the fallback.
                    if (!lycDict.ContainsKey(tempTitle))
                    {
                        lycDict.Add(tempTitle, correctLyc);
                    }
                }
            }
        }

        if (lycDict.Count > 0)
        {
            var correctLyric = string.Empty;
            // duration.ToString() must equal the reply's text exactly: 215000 matches Song_215000,
            // while a fractional value such as 215.5 cannot.
            if (lycDict.TryGetValue(title + "_" + duration.ToString(), out correctLyric))
            {
                this.lyrics = correctLyric;
                return true;
            }

            if (lycDict.TryGetValue(title, out correctLyric))
            {
                this.lyrics = correctLyric;
                return true;
            }
        }
        return false;
    }

    //连接服务器
    public string PostRequest(string url, byte[] data, int timeOut)
    {
        if (string.IsNullOrEmpty(url)) return string.Empty;
        HttpWebRequest req = null;
        Stream reqStream = null;
        HttpWebResponse webResponse = null;
        try
        {
            //创建request
            req = (HttpWebRequest)WebRequest.Create(url);
            req.Timeout = timeOut;
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded";
            req.Referer = "http://music.163.com/";
            var ck = new Cookie("appver", "1.5.0.75771");
            ck.Domain = "music.163.com";
            CookieContainer cc = new CookieContainer();
            req.CookieContainer = cc;
            req.CookieContainer.Add(ck);
            //添加post参数
            if (data != null)
            {
                // ContentLength has to be set before anything is written to the request stream.
                req.ContentLength = data.Length;
                reqStream = req.GetRequestStream();
                reqStream.Write(data, 0, data.Length);
            }
            //获取响应数据
            webResponse = (HttpWebResponse)req.GetResponse();
            if (webResponse != null && webResponse.StatusCode == HttpStatusCode.OK)
            {
                using (var sr = new StreamReader(webResponse.GetResponseStream()))
                {
                    return sr.ReadToEnd();
                }

            }
        }
        catch
        {
            return string.Empty;
        }
        finally
        {
            if (webResponse != null)
            {
                webResponse.Close();
                webResponse = null;
            }
            if (reqStream != null)
            {
                reqStream.Close();
                reqStream = null;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// GET counterpart of PostRequest with the same headers and cookie, following redirects;
    /// returns the body on OK, otherwise an empty string.
    /// </summary>
    public string FetchPage(string url, int timeOut)
    {
        HttpWebResponse webResponse = null;
        try
        {
            //创建request
            var req = (HttpWebRequest)WebRequest.Create(url);
            req.Timeout = timeOut;
            req.Method = "GET";
            req.AllowAutoRedirect = true;
            req.ContentType = "application/x-www-form-urlencoded";
            req.Referer = "http://music.163.com/";
            var ck = new Cookie("appver", "1.5.0.75771");
            ck.Domain = "music.163.com";
            CookieContainer cc = new CookieContainer();
            req.CookieContainer = cc;
            req.CookieContainer.Add(ck);
            //获取响应数据
            webResponse = (HttpWebResponse)req.GetResponse();
            if (webResponse != null && webResponse.StatusCode == HttpStatusCode.OK)
            {
                using (var sr = new StreamReader(webResponse.GetResponseStream()))
                {
                    return sr.ReadToEnd();
                }

            }
        }
        catch
        {
            return string.Empty;
        }
        finally
        {
            if (webResponse != null)
            {
                webResponse.Close();
                webResponse = null;
            }
        }

        return string.Empty;
    }


    /// <summary>
    /// Fills the search template with title and artist, reads the page as one GB2312 string and
    /// takes the count element; a zero count returns an empty string. Otherwise the first lrcid
    /// value n becomes the path n/100 then n, so id 123456 gives 1234/123456.lrc appended to
    /// baiduLyricUrl.
    /// </summary>
    public string SearchBaiduLyricUrl(string songTitle, string songArtist)
    {
        baiduSearchUrl = string.Format(baiduSearchUrl, songTitle, songArtist);
        string page = FetchGb2312Lines(baiduSearchUrl);
        string pattern = "<count>(?<count>\\d+)</count>";
        string empty = "<lrcid>(?<id>\\d+)</lrcid>";
        int num = 0;
        int num2 = 0;
        Regex regex = new Regex(pattern);
        Match match = regex.Match(page);
        num = Convert.ToInt32(match.Groups["count"].Value);
        if (num == 0)
        {
            return "";
        }
        regex = new Regex(empty);
        MatchCollection matchCollection = regex.Matches(page);
        // Only the first lrcid match is read; the enumerator is disposed in finally when it
        // implements IDisposable.
        IEnumerator enumerator = matchCollection.GetEnumerator();
        try
        {
            if (enumerator.MoveNext())
            {
                Match match2 = (Match)enumerator.Current;
                num2 = Convert.ToInt32(match2.Groups["id"].ToString());
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        int num3 = num2 / 100;
        this.baiduLyricUrl = this.baiduLyricUrl + num3 + "/" + num2 + ".lrc";
        return this.baiduLyricUrl;
    }

    /// <summary>
    /// Reads the response line by line as GB2312 and joins the lines with no separator, which is
    /// enough for the tag regexes. A WebException returns its message text in place of the page.
    /// </summary>
    private string FetchGb2312Lines(string url)
    {
        try
        {
            StringBuilder stringBuilder = new StringBuilder("");
            WebRequest webRequest = WebRequest.Create(url);
            webRequest.Timeout = 10000;
            StreamReader streamReader = new StreamReader(webRequest.GetResponse().GetResponseStream(), Encoding.GetEncoding("GB2312"));
            while (streamReader.Peek() >= 0)
            {
                stringBuilder.Append(streamReader.ReadLine());
            }
            return stringBuilder.ToString();
        }
        catch (WebException ex)
        {
            return ex.Message;
        }
    }

    /// <summary>
    /// Downloads only when a lyric address came back, since an empty string means no lyric was
    /// listed.
    /// </summary>
    public bool TryDownloadFromBaidu()
    {
        bool flag = false;
        string text = this.SearchBaiduLyricUrl(this.title, this.artist);
        if (!string.IsNullOrEmpty(text))
        {
            flag = this.DownloadLyricFile(text);
        }
        return flag;
    }

    /// <summary>
    /// Queries Geci first with title and artist and collects the non-empty lrc links. When there
    /// are none, it queries again by title alone. Each link is then tried through DownloadLyricFile
    /// in order until one produces the file.
    /// </summary>
    private bool TryDownloadFromGeci()
    {
        bool result;
        string link = string.Format("http://geci.me/api/lyric/{0}/{1}", this.title, this.artist);
        string json = PathNormalizer.a().d(link);
        JObject jObject = JObject.Parse(json);
        JArray jArray = (JArray)jObject.SelectToken("result");
        List<string> lrcList = new List<string>();
        foreach (JObject jObject2 in jArray)
        {
            string text = jObject2["lrc"].ToString();
            if (!string.IsNullOrEmpty(text))
            {
                lrcList.Add(text);
            }
        }
        if (lrcList.Count == 0)
        {
            link = string.Format("http://geci.me/api/lyric/{0}", this.title);
            json = PathNormalizer.a().d(link);
            jObject = JObject.Parse(json);
            jArray = (JArray)jObject.SelectToken("result");
            foreach (JObject jObject3 in jArray)
            {
                string text2 = jObject3["lrc"].ToString();
                if (!string.IsNullOrEmpty(text2))
                {
                    lrcList.Add(text2);
                }
            }
        }
        foreach (string lyricLink in lrcList)
        {
            if (this.DownloadLyricFile(lyricLink))
            {
                result = true;
                return result;
            }
        }
        result = false;
        return result;
    }

    /// <summary>
    /// Hands the url to LyricFileDownloader with lyricPath as target, then calls w() and c(60000).
    /// Success needs c to return true and the file to exist afterwards. Exceptions are logged and
    /// give false.
    /// </summary>
    private bool DownloadLyricFile(string lyricUrl)
    {
        try
        {
            Logger.b(lyricUrl, ZALRELIN.Common.LogLevel.All);
            LyricFileDownloader downloader = new LyricFileDownloader(this.lyricPath, lyricUrl, lyricUrl, DownloadPriority.const_2, null);
            downloader.w();
            if (downloader.c(60000))
            {
                return File.Exists(this.lyricPath);
            }
            return false;
        }
        catch (Exception ex)
        {
            Logger.b("DowmLoadLyricsFromBaiduTask DownLyricFromWeb except", ex);
            return false;
        }
    }

    /// <summary>
    /// Searches by title with n=5 on page 1 and reads a numeric id from the first |-separated field
    /// of f. The first result whose song name equals the title, ignoring case, supplies the id. A
    /// later title match whose singer equals artist exactly overwrites it and ends the loop when
    /// that id is positive.
    /// </summary>
    public bool TryDownloadFromQq()
    {
        string link = string.Format("http://s.music.qq.com/fcgi-bin/music_search_new_platform?t=0&n={0}&aggr=1&cr=1&loginUin={1}&format=json&inCharset=GB2312&outCharset=utf-8&notice=0&platform=jqminiframe.json&needNewCode=0&p={2}&catZhida=0&remoteplace=sizer.newclient.next_song&w={3}", 5, 0, 1, this.title);
        string text = PathNormalizer.a().d(link);
        JObject jObject = JObject.Parse(text);
        JObject jObject2 = jObject["data"] as JObject;
        JObject jObject3 = jObject2["song"] as JObject;
        JArray jArray = (JArray)jObject3.SelectToken("list");
        int countId = 0;
        foreach (JObject jObject4 in jArray)
        {
            string text2 = jObject4["fsong"].ToString();
            if (text2.ToLower() == this.title.ToLower())
            {
                // Runs only while no id has been taken yet, so the first title match is kept
                // unless an artist match follows.
                if (countId == 0)
                {
                    string text3 = jObject4["f"].ToString();
                    
                    if (!string.IsNullOrEmpty(text3))
                    {
                        string[] array = text3.Split(new char[]
                        {
                            '|'
                        });
                        if (array.Length > 0 && !string.IsNullOrEmpty(array[0]))
                        {
                            int.TryParse(array[0], out countId);
                        }
                    }
                }
                string text4 = jObject4["fsinger"].ToString();
                if (!string.IsNullOrEmpty(text4) && text4 == this.artist)
                {
                    string text5 = jObject4["f"].ToString();
                   
                    if (!string.IsNullOrEmpty(text5))
                    {
                        string[] array2 = text5.Split(new char[]
                        {
                            '|'
                        });
                        if (array2.Length > 0 && !string.IsNullOrEmpty(array2[0]))
                        {
                            int.TryParse(array2[0], out countId);
                            if (countId > 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        // No title match, or an id that does not parse, leaves countId at 0 and ends the QQ
        // attempt.
        if (countId == 0)
        {
            return false;
        }
        // The path uses the id's last two digits as folder, so id 123456 gives 56/123456.xml.
        string link2 = string.Format("http://music.qq.com/miniportal/static/lyric/{0}/{1}.xml", countId % 100, countId);
        string text6 = PathNormalizer.a().d(link2);
        // When the first fetch contains that marker text, the page is fetched again and read as
        // GB2312.
        if (text6.Contains("��"))
        {
            text6 = this.FetchGb2312Page(link2);
        }
        XmlDocument xmlDocument = new XmlDocument();
        // A null XmlResolver keeps LoadXml from resolving external DTDs or entities.
        xmlDocument.XmlResolver = null;
        xmlDocument.Normalize();
        try
        {
            xmlDocument.LoadXml(text6);
        }
        catch (Exception)
        {
            return false;
        }
        // InnerText joins all text in the document; non-empty text becomes the lyrics.
        if (!string.IsNullOrEmpty(xmlDocument.InnerText))
        {
            this.lyrics = xmlDocument.InnerText;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same GB2312 read as FetchGb2312Lines, but keeps the whole body with its line breaks; a
    /// WebException yields its message.
    /// </summary>
    private string FetchGb2312Page(string url)
    {
        string result;
        try
        {
            StringBuilder stringBuilder = new StringBuilder("");
            WebRequest webRequest = WebRequest.Create(url);
            webRequest.Timeout = 10000;
            StreamReader streamReader = new StreamReader(webRequest.GetResponse().GetResponseStream(), Encoding.GetEncoding("GB2312"));
            stringBuilder.Append(streamReader.ReadToEnd());
            result = stringBuilder.ToString();
        }
        catch (WebException ex)
        {
            result = ex.Message;
        }
        return result;
    }
}
