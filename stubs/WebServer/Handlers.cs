// Stand-in for the answers of each web service the program calls, one handler per service family,
// each computed from the request and the catalogue; what is sent to the server is kept as receipts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StandIn.Web
{
    public class Handlers
    {
        private readonly Catalogue catalogue;
        private readonly string dataDir;
        private readonly Dictionary<int, int> views = new Dictionary<int, int>();
        private int receipts;

        public Handlers(Catalogue catalogue, string dataDir)
        {
            this.catalogue = catalogue;
            this.dataDir = dataDir;
        }

        // Routed by path alone, so a host reached through the proxy and the program's own site
        // settings pointing here directly give the same answers.
        public Response Route(Request r)
        {
            string p = r.Path;
            if (p.StartsWith("/api/v2/download") || p.StartsWith("/spotify/"))
            {
                return Site(r);
            }
            if (p.StartsWith("/liveupdate") || p.StartsWith("/002/"))
            {
                return Updates(r);
            }
            if (p.StartsWith("/watch") || p.StartsWith("/get_video_info") || p.StartsWith("/embed/") || p.StartsWith("/videoplayback") || p.StartsWith("/youtube/v3/") || p.StartsWith("/complete/search") || p.StartsWith("/singleplayer.php"))
            {
                return Videos(r);
            }
            if (p == "/search" || p.StartsWith("/2.0") || p.StartsWith("/api/search/pc") || p.StartsWith("/art/"))
            {
                return Covers(r);
            }
            if (p.StartsWith("/api/song/lyric") || p.StartsWith("/api/lyric/") || p.StartsWith("/fcgi-bin/music_search") || p.StartsWith("/miniportal/static/lyric/") || p == "/x" || p.EndsWith(".lrc"))
            {
                return Lyrics(r);
            }
            if (p.StartsWith("/media/"))
            {
                Match m = Regex.Match(p, @"^/media/(\w+)\.(mp3|m4a|mp4)$");
                Song song = m.Success ? catalogue.Find(m.Groups[1].Value) : null;
                return song == null ? Response.NotFound(p) : Response.Bytes(File.ReadAllBytes(catalogue.Media(song, m.Groups[2].Value)), m.Groups[2].Value == "mp3" ? "audio/mpeg" : m.Groups[2].Value == "m4a" ? "audio/mp4" : "video/mp4");
            }
            if (p.EndsWith("/GetMTLimit.php"))
            {
                return Response.Text(catalogue.Limit.ToString());
            }
            if (p.StartsWith("/share/"))
            {
                return Shared(r);
            }
            if (r.Method == "POST" || p.EndsWith(".php"))
            {
                return Receipt(r);
            }
            return Page(r);
        }

        // A shared playlist's page: the playlist that the program posted to /api/share/playlist
        // under that id (kept among the receipts), with its songs.
        private Response Shared(Request r)
        {
            string id = r.Path.Substring("/share/".Length);
            string received = Path.Combine(dataDir, "received");
            JObject share = !Directory.Exists(received) ? null : Directory.GetDirectories(received, "*api_share_playlist")
                .Select(d => JObject.Parse(File.ReadAllText(Path.Combine(d, "body.bin")))).LastOrDefault(x => (string)x["id"] == id);
            if (share == null)
            {
                return Response.NotFound(id);
            }
            string name = HttpUtility.HtmlEncode((string)share["name"]);
            var html = new StringBuilder("<html><head><title>" + name + "</title></head><body><h2>" + name + "</h2><ul>");
            foreach (JToken song in share["songs"])
            {
                html.AppendFormat("<li>{0} - {1} ({2})</li>", HttpUtility.HtmlEncode((string)song["title"]), HttpUtility.HtmlEncode(string.Join(", ", song["artists"].Values<string>())), HttpUtility.HtmlEncode((string)song["album"]));
            }
            return Response.Html(html.Append("</ul></body></html>").ToString());
        }

        // The program's own site: playlists, albums and songs for download, Spotify links.
        private Response Site(Request r)
        {
            if (r.Path.StartsWith("/spotify/"))
            {
                string[] parts = (r.Query["url"] ?? "").Split(new[] { '/', '?', ':' }, StringSplitOptions.RemoveEmptyEntries);
                int k = Array.FindLastIndex(parts, x => x == "playlist" || x == "album" || x == "artist" || x == "track");
                if (k < 0 || k + 1 >= parts.Length)
                {
                    return Response.NotFound(r.Query["url"]);
                }
                if (r.Path.StartsWith("/spotify/track") || parts[k] == "track")
                {
                    Song song = catalogue.Find(parts[k + 1]);
                    return song == null ? Response.NotFound(parts[k + 1]) : Response.Json(Track(song, r));
                }
                Playlist found = catalogue.FindList(parts[k], parts[k + 1]);
                if (found == null)
                {
                    return Response.NotFound(parts[k + 1]);
                }
                if (parts[k] == "artist")
                {
                    return Response.Json(new { tracks = found.Songs.Select(s => Track(s, r)) });
                }
                if (parts[k] == "album")
                {
                    return Response.Json(new { name = found.Title, items = found.Songs.Select(s => Track(s, r)) });
                }
                return Response.Json(new { name = found.Title, items = found.Songs.Select(s => new { track = Track(s, r) }) });
            }
            string type = r.Query["type"];
            string id = r.Query["id"] ?? "";
            if (type == "song" || type == "youtube")
            {
                Song song = catalogue.Find(id);
                return song == null ? Response.NotFound(id) : Response.Json(Music(song, 0, r));
            }
            Playlist list = catalogue.FindList(type, id);
            return list == null ? Response.NotFound(id) : Response.Json(new { title = list.Title, music = list.Songs.Select((s, i) => Music(s, i, r)) });
        }

        // The update check (LiveUpdate.ini's UpdateUrl: /liveupdate?pid={0}&ver={1}&email={2}), the
        // setup file, and the resource packages with their Update.ini.
        private Response Updates(Request r)
        {
            JObject update = catalogue.Update;
            List<JToken> versions = update["versions"].OrderByDescending(v => new Version((string)v["version"])).ToList();
            if (r.Path.StartsWith("/liveupdate/"))
            {
                JToken setup = versions.FirstOrDefault(v => r.Path == string.Format("/liveupdate/{0}_{1}.exe", update["setupName"], v["version"]));
                return setup == null ? Response.NotFound(r.Path) : Response.Bytes(catalogue.Zip(new Dictionary<string, string> { { "version.txt", (string)setup["version"] }, { "WhatsNew.txt", (string)setup["text"] } }), "application/octet-stream");
            }
            if (r.Path.StartsWith("/liveupdate"))
            {
                Version current;
                if (!Version.TryParse(r.Query["ver"], out current))
                {
                    current = new Version(0, 0);
                }
                List<JToken> newer = versions.Where(v => new Version((string)v["version"]) > current).ToList();
                var root = new XElement("LiveUpdate");
                if (newer.Count > 0)
                {
                    root.Add(new XElement("ExeUrl", string.Format("{0}/liveupdate/{1}_{2}.exe", r.Self, update["setupName"], newer[0]["version"])));
                    root.Add(new XElement("RegkeyCode", r.Query["pid"] + "-" + newer[0]["version"]));
                }
                if (!string.IsNullOrEmpty((string)update["buyUrl"]))
                {
                    root.Add(new XElement("BuyUrl", (string)update["buyUrl"]));
                }
                root.Add(new XElement("Confirm", ""));
                root.Add(new XElement("WhatNews", newer.Select(v => new XElement("Item", new XElement("Version", (string)v["version"]), new XElement("Text", (string)v["text"])))));
                return Response.Text("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + root, "text/xml; charset=utf-8");
            }
            List<JObject> packages = update["packages"].Cast<JObject>().ToList();
            if (r.Path.EndsWith("/Update.ini"))
            {
                var ini = new StringBuilder();
                foreach (JObject package in packages)
                {
                    byte[] zip = Package(package);
                    string md5 = BitConverter.ToString(MD5.Create().ComputeHash(zip)).Replace("-", "").ToLowerInvariant();
                    ini.AppendFormat("[{0}]\r\nVersion={1}\r\nUrl={2}/{3}/{0}.zip\r\nSize={4}\r\nMD5={5}\r\n\r\n", package["name"], package["version"], r.Self, package["path"], zip.Length, md5);
                }
                return Response.Text(ini.ToString());
            }
            JObject wanted = packages.FirstOrDefault(x => r.Path == string.Format("/{0}/{1}.zip", x["path"], x["name"]));
            return wanted == null ? Response.NotFound(r.Path) : Response.Bytes(Package(wanted), "application/zip");
        }

        // The video site: search and details (Data API v3), suggestions, watch, embed and player pages,
        // video information and the streams themselves (itag 18: MP4, itag 140: M4A).
        private Response Videos(Request r)
        {
            string p = r.Path;
            if (p.StartsWith("/youtube/v3/search"))
            {
                List<Song> hits = catalogue.Search(r.Query["q"]);
                int max = int.TryParse(r.Query["maxResults"], out int m) ? Math.Max(1, m) : 5;
                int from = int.TryParse((r.Query["pageToken"] ?? "").TrimStart('p'), out int f) ? f : 0;
                return Response.Json(new
                {
                    kind = "youtube#searchListResponse",
                    nextPageToken = from + max < hits.Count ? "p" + (from + max) : null,
                    pageInfo = new { totalResults = hits.Count, resultsPerPage = max },
                    items = hits.Skip(from).Take(max).Select(s => new
                    {
                        kind = "youtube#searchResult",
                        id = new { kind = "youtube#video", videoId = s.VideoId },
                        snippet = new { publishedAt = s.Year + "-01-01T00:00:00.000Z", title = s.Name, description = s.Album, channelTitle = s.Artist, thumbnails = new { @default = Thumb(s, r, 120, 90), medium = Thumb(s, r, 320, 180), high = Thumb(s, r, 480, 360) } }
                    })
                });
            }
            if (p.StartsWith("/youtube/v3/videos"))
            {
                IEnumerable<Song> found = (r.Query["id"] ?? "").Split(',').Select(catalogue.Find).Where(s => s != null);
                return Response.Json(new
                {
                    kind = "youtube#videoListResponse",
                    items = found.Select(s => new { kind = "youtube#video", id = s.VideoId, contentDetails = new { duration = IsoDuration(s.Seconds), definition = "sd" }, statistics = new { viewCount = Views(s).ToString() }, status = new { uploadStatus = "processed", privacyStatus = "public", embeddable = true } })
                });
            }
            if (p.StartsWith("/complete/search"))
            {
                string q = Regex.Replace(r.Query["q"] ?? "", @"\s*-\s*$", "").Trim();
                IEnumerable<string> suggestions = catalogue.Search(q).SelectMany(s => new[] { s.Title, s.Name }).Distinct().Take(10);
                return Response.Json(new object[] { q, suggestions.Select(t => new object[] { t, 0 }) });
            }
            if (p.StartsWith("/singleplayer.php"))
            {
                string embed = Encoding.ASCII.GetString(Convert.FromBase64String((r.Query["id"] ?? "").Replace(' ', '+')));
                return Response.Html("<html><head><title>Player</title></head><body><iframe width=\"640\" height=\"360\" src=\"" + HttpUtility.HtmlAttributeEncode(embed) + "\"></iframe></body></html>");
            }
            string key = r.Query["v"] ?? r.Query["video_id"] ?? r.Query["id"] ?? p.Split('/').Last();
            Song song = catalogue.Find(key);
            if (song == null)
            {
                return Response.NotFound(key);
            }
            if (p.StartsWith("/videoplayback"))
            {
                string ext = r.Query["itag"] == "18" ? "mp4" : r.Query["itag"] == "140" ? "m4a" : null;
                if (ext == null)
                {
                    return Response.NotFound("itag " + r.Query["itag"]);
                }
                lock (views)
                {
                    views[song.Id] = Views(song) + 1;
                }
                return Response.Bytes(File.ReadAllBytes(catalogue.Media(song, ext)), ext == "mp4" ? "video/mp4" : "audio/mp4");
            }
            Dictionary<string, string> info = VideoInfo(song, r);
            if (p.StartsWith("/get_video_info"))
            {
                return Response.Text(string.Join("&", info.Select(x => x.Key + "=" + HttpUtility.UrlEncode(x.Value))), "application/x-www-form-urlencoded");
            }
            string title = HttpUtility.HtmlEncode(song.Name);
            string config = p.StartsWith("/watch") ? "<script>var ytplayer = ytplayer || {}; ytplayer.config = " + Newtonsoft.Json.JsonConvert.SerializeObject(new { args = info }) + ";</script>" : "";
            return Response.Html(string.Format("<html><head><title>{0} - YouTube</title><meta property=\"og:title\" content=\"{0}\"><meta property=\"og:image\" content=\"{1}\"><meta itemprop=\"duration\" content=\"{2}\"></head><body><h1>{0}</h1><video controls src=\"{3}\"></video>{4}</body></html>", title, Art(song, r, 480, 360), IsoDuration(song.Seconds), Stream(song, r, 18), config));
        }

        // Cover art: iTunes search, Last.fm, NetEase search, and the images themselves.
        private Response Covers(Request r)
        {
            string p = r.Path;
            if (p.StartsWith("/art/"))
            {
                Match m = Regex.Match(p, @"^/art/(\w+)/(\d+)x(\d+)");
                Song song = m.Success ? catalogue.Find(m.Groups[1].Value) : null;
                return song == null ? Response.NotFound(p) : Response.Bytes(catalogue.Cover(song, int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value)), "image/jpeg");
            }
            if (p == "/search")
            {
                bool album = r.Query["entity"] == "album";
                List<Song> hits = catalogue.Search(r.Query["term"]);
                if (album)
                {
                    hits = hits.GroupBy(s => s.Album).Select(g => g.First()).ToList();
                }
                int limit = int.TryParse(r.Query["limit"], out int l) ? l : 50;
                List<object> results = hits.Take(limit).Select(s => album
                    ? (object)new { wrapperType = "collection", collectionType = "Album", collectionId = s.Id, artistName = s.Artist, collectionName = s.Album, artworkUrl60 = Art(s, r, 60, 60), artworkUrl100 = Art(s, r, 100, 100), trackCount = catalogue.Songs.Count(x => x.Album == s.Album), primaryGenreName = s.Genre, releaseDate = s.Year + "-01-01T08:00:00Z" }
                    : new { wrapperType = "track", kind = "song", trackId = s.Id, artistName = s.Artist, collectionName = s.Album, trackName = s.Title, artworkUrl30 = Art(s, r, 30, 30), artworkUrl60 = Art(s, r, 60, 60), artworkUrl100 = Art(s, r, 100, 100), previewUrl = r.Self + "/media/" + s.Id + ".m4a", trackTimeMillis = s.Millis, trackNumber = s.Track, primaryGenreName = s.Genre, releaseDate = s.Year + "-01-01T08:00:00Z" }).ToList();
                return Response.Json(new { resultCount = results.Count, results });
            }
            if (p.StartsWith("/2.0"))
            {
                string method = r.Query["method"] ?? "";
                if (method == "album.search")
                {
                    var albums = catalogue.Search(r.Query["album"]).GroupBy(s => s.Album).Select(g => g.First()).ToList();
                    return Response.Json(new { results = new Dictionary<string, object> { { "opensearch:totalResults", albums.Count.ToString() }, { "albummatches", new { album = albums.Select(s => new { name = s.Album, artist = s.Artist, url = r.Self + "/music/" + s.AlbumId, image = Images(s, r) }) } } } });
                }
                if (method == "track.search")
                {
                    List<Song> tracks = catalogue.Search(r.Query["track"] + " " + r.Query["artist"]);
                    return Response.Json(new { results = new Dictionary<string, object> { { "opensearch:totalResults", tracks.Count.ToString() }, { "trackmatches", new { track = tracks.Select(s => new { name = s.Title, artist = s.Artist, url = r.Self + "/music/" + s.Id, listeners = Views(s).ToString(), image = Images(s, r) }) } } } });
                }
                return Response.Json(new { error = 3, message = "Invalid Method - No method with that name in this package" });
            }
            // NetEase search, a form posted as s=...&offset=...&limit=...&type=1.
            var form = r.Form;
            List<Song> songs = catalogue.Search(form["s"]);
            int offset = int.TryParse(form["offset"], out int o) ? o : 0;
            int count = int.TryParse(form["limit"], out int c) ? c : 30;
            return Response.Json(new
            {
                code = 200,
                result = new { songCount = songs.Count, songs = songs.Skip(offset).Take(count).Select(s => new { id = s.Id, name = s.Title, duration = s.Millis, artists = new[] { new { id = 0, name = s.Artist } }, album = new { id = 0, name = s.Album, picUrl = Art(s, r, 300, 300) } }) }
            });
        }

        // Lyric sites: NetEase, QQ (search and XML), geci (search and .lrc), Baidu (GB2312 XML and .lrc).
        private Response Lyrics(Request r)
        {
            string p = r.Path;
            Match file = Regex.Match(p, @"/(\d+)\.(lrc|xml)$");
            if (file.Success)
            {
                Song song = catalogue.Find(file.Groups[1].Value);
                if (song == null || song.Lyrics == null)
                {
                    return Response.NotFound(p);
                }
                return file.Groups[2].Value == "xml" ? Response.Text("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<lyric><![CDATA[" + song.Lyrics + "]]></lyric>", "text/xml; charset=utf-8") : Response.Text(song.Lyrics);
            }
            if (p.StartsWith("/api/song/lyric"))
            {
                Song song = catalogue.Find(r.Query["id"]);
                return song == null || song.Lyrics == null ? Response.Json(new { nolyric = true, code = 200 }) : Response.Json(new { code = 200, lrc = new { version = 1, lyric = song.Lyrics } });
            }
            if (p.StartsWith("/api/lyric/"))
            {
                string[] parts = p.Substring("/api/lyric/".Length).Split('/');
                List<Song> hits = WithLyrics(parts[0], parts.Length > 1 ? parts[1] : "");
                return Response.Json(new { count = hits.Count, code = 0, result = hits.Select(s => new { aid = s.Id, artist_id = 0, song = s.Title, sid = s.Id, lrc = r.Self + "/lrc/" + s.Id + ".lrc" }) });
            }
            if (p.StartsWith("/fcgi-bin/"))
            {
                List<Song> hits = catalogue.Search(r.Query["w"]).Take(int.TryParse(r.Query["n"], out int n) ? n : 10).ToList();
                return Response.Json(new { code = 0, data = new { song = new { curnum = hits.Count, totalnum = hits.Count, list = hits.Select(s => new { fsong = s.Title, fsinger = s.Artist, albumName = s.Album, f = string.Join("|", s.Id, s.Title, s.Artist, s.Album, s.Seconds) }) } } });
            }
            // Baidu: /x?op=12&count=1&title=TITLE$$ARTIST$$$$, read by the program as GB2312.
            string[] asked = (r.Query["title"] ?? "").Split(new[] { "$$" }, StringSplitOptions.None);
            List<Song> found = WithLyrics(asked[0], asked.Length > 1 ? asked[1] : "");
            var result = new XElement("result", new XElement("count", found.Count), found.Select(s => new XElement("url", new XElement("encode", r.Self + "/media/"), new XElement("decode", s.Id + ".mp3"), new XElement("type", 8), new XElement("lrcid", s.Id), new XElement("flag", 1))));
            Encoding gb2312;
            try
            {
                gb2312 = Encoding.GetEncoding("GB2312");
            }
            catch (ArgumentException)
            {
                gb2312 = Encoding.ASCII;
            }
            return Response.Text("<?xml version=\"1.0\" encoding=\"gb2312\" ?>" + result.ToString(SaveOptions.DisableFormatting), "text/xml; charset=gb2312", gb2312);
        }

        // Any other host's page (music sites, the discovery page): its playlists, albums and songs,
        // with players, video links and the program's tunesgo: download links.
        private Response Page(Request r)
        {
            Match m = Regex.Match(r.Path, @"-(\w+)\.html$");
            Playlist only = m.Success ? catalogue.FindList("playlist", m.Groups[1].Value) : null;
            IEnumerable<Song> songs = only != null ? only.Songs : r.Query["q"] != null ? catalogue.Search(r.Query["q"]) : catalogue.Songs;
            string api = "tunesgo://" + r.Host + "/api/v2/download?type=";
            var html = new StringBuilder("<html><head><title>" + HttpUtility.HtmlEncode(only != null ? only.Title : r.Host) + "</title></head><body><h2>Playlists</h2><ul>");
            foreach (Playlist list in catalogue.Playlists)
            {
                html.AppendFormat("<li><a href=\"/music/{0}-{1}.html\">{2}</a> <a class=\"download\" href=\"{3}playlist&id={1}\">Download</a></li>", Catalogue.Slug(list.Title), list.Id, HttpUtility.HtmlEncode(list.Title), api);
            }
            html.Append("</ul><h2>Albums</h2><ul>");
            foreach (IGrouping<string, Song> album in catalogue.Songs.GroupBy(s => s.Album))
            {
                html.AppendFormat("<li><img src=\"{0}\"> {1} <a class=\"download\" href=\"{2}album&id={3}\">Download</a></li>", Art(album.First(), r, 100, 100), HttpUtility.HtmlEncode(album.Key), api, album.First().AlbumId);
            }
            html.Append("</ul><h2>Songs</h2><ul>");
            foreach (Song s in songs)
            {
                html.AppendFormat("<li><a href=\"https://www.youtube.com/watch?v={0}\">{1}</a> <audio controls src=\"{2}/media/{3}.mp3\"></audio> <a class=\"download\" href=\"{4}song&id={3}\">Download</a></li>", s.VideoId, HttpUtility.HtmlEncode(s.Name), r.Self, s.Id, api);
            }
            return Response.Html(html.Append("</ul></body></html>").ToString());
        }

        // Feedback, telemetry and uploads: kept in DATA/received/<time>-<n>-<host+path>/ (request.txt,
        // body.bin and each multipart part); answered "1" when something arrived.
        private Response Receipt(Request r)
        {
            int n = Interlocked.Increment(ref receipts);
            string dir = Path.Combine(dataDir, "received", string.Format("{0:yyyyMMdd-HHmmss}-{1:D3}-{2}", DateTime.Now, n, Safe(r.Host + r.Path)));
            Directory.CreateDirectory(dir);
            var head = new StringBuilder(r.Method + " " + r.Self + r.Target + "\r\n");
            foreach (string name in r.Headers)
            {
                head.Append(name + ": " + r.Headers[name] + "\r\n");
            }
            File.WriteAllText(Path.Combine(dir, "request.txt"), head.ToString());
            File.WriteAllBytes(Path.Combine(dir, "body.bin"), r.Body);
            Match boundary = Regex.Match(r.Headers["Content-Type"] ?? "", "boundary=\"?([^\";]+)");
            if (boundary.Success)
            {
                Encoding latin1 = Encoding.GetEncoding(28591);
                int i = 0;
                foreach (string part in latin1.GetString(r.Body).Split(new[] { "--" + boundary.Groups[1].Value }, StringSplitOptions.None))
                {
                    int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    if (split < 0)
                    {
                        continue;
                    }
                    Match name = Regex.Match(part.Substring(0, split), "filename=\"([^\"]*)\"");
                    if (!name.Success)
                    {
                        name = Regex.Match(part.Substring(0, split), "name=\"([^\"]*)\"");
                    }
                    string content = part.Substring(split + 4);
                    content = content.EndsWith("\r\n") ? content.Substring(0, content.Length - 2) : content;
                    File.WriteAllBytes(Path.Combine(dir, string.Format("part{0}-{1}", ++i, Safe(name.Groups[1].Value))), latin1.GetBytes(content));
                }
            }
            return Response.Text(r.Body.Length > 0 || r.Query.Count > 0 ? "1" : "0");
        }

        private byte[] Package(JObject package)
        {
            return catalogue.Zip(((JObject)package["files"]).Properties().Select(x => new KeyValuePair<string, string>(x.Name, (string)x.Value)));
        }

        private List<Song> WithLyrics(string title, string artist)
        {
            return catalogue.Songs.Where(s => s.Lyrics != null && string.Equals(s.Title, title.Trim(), StringComparison.OrdinalIgnoreCase) && (artist.Trim() == "" || string.Equals(s.Artist, artist.Trim(), StringComparison.OrdinalIgnoreCase))).ToList();
        }

        private Dictionary<string, string> VideoInfo(Song s, Request r)
        {
            return new Dictionary<string, string>
            {
                { "status", "ok" },
                { "video_id", s.VideoId },
                { "title", s.Name },
                { "author", s.Artist },
                { "length_seconds", s.Seconds.ToString() },
                { "view_count", Views(s).ToString() },
                { "thumbnail_url", Art(s, r, 120, 90) },
                { "url_encoded_fmt_stream_map", "itag=18&url=" + HttpUtility.UrlEncode(Stream(s, r, 18)) + "&type=" + HttpUtility.UrlEncode("video/mp4; codecs=\"mp4v.20.3, mp4a.40.2\"") + "&quality=medium&clen=" + new FileInfo(catalogue.Media(s, "mp4")).Length },
                { "adaptive_fmts", "itag=140&url=" + HttpUtility.UrlEncode(Stream(s, r, 140)) + "&type=" + HttpUtility.UrlEncode("audio/mp4; codecs=\"mp4a.40.2\"") + "&bitrate=128000&clen=" + new FileInfo(catalogue.Media(s, "m4a")).Length }
            };
        }

        private int Views(Song s)
        {
            lock (views)
            {
                return views.TryGetValue(s.Id, out int n) ? n : 0;
            }
        }

        private static object Track(Song s, Request r)
        {
            return new { id = s.Id.ToString(), name = s.Title, preview_url = r.Self + "/media/" + s.Id + ".mp3", duration_ms = s.Millis, track_number = s.Track, album = new { id = s.AlbumId, name = s.Album }, artists = new[] { new { id = Catalogue.Slug(s.Artist), name = s.Artist } } };
        }

        private static object Music(Song s, int index, Request r)
        {
            return new { Index = index, title = s.Title, artists = new[] { s.Artist }, album = s.Album, albumId = s.AlbumId, Year = s.Year, genres_str = s.Genre, durationMs = s.Millis.ToString(), youtube = "https://www.youtube.com/watch?v=" + s.VideoId, CoverUrl = Art(s, r, 300, 300) };
        }

        private static object[] Images(Song s, Request r)
        {
            return new[] { new[] { "small", "34" }, new[] { "medium", "64" }, new[] { "large", "174" }, new[] { "extralarge", "300" } }
                .Select(x => (object)new Dictionary<string, string> { { "#text", Art(s, r, int.Parse(x[1]), int.Parse(x[1])) }, { "size", x[0] } }).ToArray();
        }

        private static object Thumb(Song s, Request r, int width, int height)
        {
            return new { url = Art(s, r, width, height), width, height };
        }

        private static string Art(Song s, Request r, int width, int height)
        {
            return string.Format("{0}/art/{1}/{2}x{3}.jpg", r.Self, s.Id, width, height);
        }

        private static string Stream(Song s, Request r, int itag)
        {
            return string.Format("{0}/videoplayback?id={1}&itag={2}", r.Self, s.VideoId, itag);
        }

        private static string IsoDuration(int seconds)
        {
            return "PT" + (seconds >= 60 ? seconds / 60 + "M" : "") + seconds % 60 + "S";
        }

        private static string Safe(string text)
        {
            string safe = Regex.Replace(text ?? "", @"[^\w.-]+", "_").Trim('_');
            return safe.Length > 60 ? safe.Substring(0, 60) : safe;
        }
    }
}
