// Stand-in for iTunes' own library store: the library folder and its "iTunes Library.xml" (plist),
// read and written here for the COM stand-in (iTunesAppClass) and for the library-file reader (ITunesLibrary).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace iTunesLib
{
    internal sealed class LibraryStore
    {
        public const string XmlName = "iTunes Library.xml";

        private static LibraryStore shared;

        private DateTime stamp;

        public readonly string XmlPath;

        public Dictionary<string, object> Root;

        private LibraryStore(string xmlPath)
        {
            XmlPath = xmlPath;
        }

        /// <summary>
        /// The library folder: the GARBEMEX_ITUNES_LIBRARY environment variable, else the iTunes
        /// folder in the user's music folder.
        /// </summary>
        public static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("GARBEMEX_ITUNES_LIBRARY");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), "iTunes");
                }
                return folder;
            }
        }

        public Dictionary<string, object> Tracks
        {
            get { return (Dictionary<string, object>)Root["Tracks"]; }
        }

        public List<object> Playlists
        {
            get { return (List<object>)Root["Playlists"]; }
        }

        public string MediaFolder
        {
            get { return Path.Combine(Path.GetDirectoryName(XmlPath), "iTunes Media"); }
        }

        /// <summary>
        /// The library of the running "iTunes": created when the folder has none, read again when
        /// someone else wrote the file since.
        /// </summary>
        public static LibraryStore Shared()
        {
            string path = Path.Combine(Folder, XmlName);
            lock (typeof(LibraryStore))
            {
                if (shared == null || shared.XmlPath != path || !File.Exists(path) || File.GetLastWriteTimeUtc(path) != shared.stamp)
                {
                    shared = Open(path);
                }
                return shared;
            }
        }

        public static LibraryStore Open(string xmlPath)
        {
            LibraryStore store = new LibraryStore(xmlPath);
            if (File.Exists(xmlPath))
            {
                store.Root = (Dictionary<string, object>)Plist.Read(xmlPath);
                store.stamp = File.GetLastWriteTimeUtc(xmlPath);
            }
            else
            {
                store.Root = NewRoot(store.MediaFolder);
                store.Save();
            }
            if (!store.Root.ContainsKey("Tracks"))
            {
                store.Root["Tracks"] = new Dictionary<string, object>();
            }
            if (!store.Root.ContainsKey("Playlists"))
            {
                store.Root["Playlists"] = new List<object>();
            }
            store.Normalize();
            return store;
        }

        private static Dictionary<string, object> NewRoot(string mediaFolder)
        {
            Dictionary<string, object> root = new Dictionary<string, object>();
            root["Major Version"] = 1L;
            root["Minor Version"] = 1L;
            root["Application Version"] = "12.0";
            root["Date"] = DateTime.Now;
            root["Features"] = 5L;
            root["Show Content Ratings"] = true;
            root["Music Folder"] = ToUrl(mediaFolder + Path.DirectorySeparatorChar);
            root["Library Persistent ID"] = NewPersistentId();
            root["Tracks"] = new Dictionary<string, object>();
            List<object> playlists = new List<object>();
            root["Playlists"] = playlists;
            int id = 1;
            Dictionary<string, object> master = NewPlaylist(id++, "Library");
            master["Master"] = true;
            master["Visible"] = false;
            master["All Items"] = true;
            playlists.Add(master);
            foreach (Special special in SpecialKinds.Take(5))
            {
                playlists.Add(NewSpecial(id++, special));
            }
            return root;
        }

        /// <summary>
        /// A built-in playlist: its name, the key that marks it, its Distinguished Kind, its COM
        /// kind, and which tracks it holds (null: the ones put in it).
        /// </summary>
        public sealed class Special
        {
            public string Name;
            public string Key;
            public int Kind;
            public ITUserPlaylistSpecialKind ComKind;
            public Func<Dictionary<string, object>, bool> Holds;

            public Special(string name, string key, int kind, ITUserPlaylistSpecialKind comKind, Func<Dictionary<string, object>, bool> holds)
            {
                Name = name;
                Key = key;
                Kind = kind;
                ComKind = comKind;
                Holds = holds;
            }
        }

        /// <summary>
        /// The first five are in every new library; the others are made when first asked for.
        /// </summary>
        public static readonly Special[] SpecialKinds =
        {
            new Special("Music", "Music", 4, ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindMusic, t => !Flag(t, "Has Video") && !Flag(t, "Podcast") && !Flag(t, "iTunesU") && !IsBook(t)),
            new Special("Movies", "Movies", 2, ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindMovies, t => Flag(t, "Has Video") && !Flag(t, "TV Show") && !Flag(t, "Podcast")),
            new Special("TV Shows", "TV Shows", 3, ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindTVShows, t => Flag(t, "TV Show")),
            new Special("Podcasts", "Podcasts", 10, ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindPodcasts, t => Flag(t, "Podcast")),
            new Special("Audiobooks", "Audiobooks", 5, ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindAudiobooks, IsBook),
            new Special("Home Videos", "Home Videos", 7, ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindVideos, null),
            new Special("Tones", "Tones", 6, ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindRingtones, null),
            new Special("iTunes U", "iTunesU", 31, ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindITunesU, null),
            new Special("Books", "Books", 57, ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindBooks, null),
            new Special("Purchased", "Purchased", 58, ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindPurchases, null),
            new Special("Genius", "Genius", 26, ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindGenius, null),
            new Special("iTunes DJ", "iTunes DJ", 59, ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindPartyShuffle, null),
        };

        private static bool IsBook(Dictionary<string, object> track)
        {
            return (Str(track, "Kind") ?? "").Contains("book");
        }

        public static Special SpecialOf(Dictionary<string, object> playlist)
        {
            long kind = Long(playlist, "Distinguished Kind");
            return SpecialKinds.FirstOrDefault(s => s.Kind == kind);
        }

        /// <summary>
        /// The built-in playlist, made when the library has none yet.
        /// </summary>
        public Dictionary<string, object> SpecialPlaylist(Special special)
        {
            Dictionary<string, object> playlist = Playlists.Cast<Dictionary<string, object>>().FirstOrDefault(p => Long(p, "Distinguished Kind") == special.Kind);
            if (playlist == null)
            {
                playlist = NewSpecial(NextId(), special);
                Playlists.Add(playlist);
            }
            return playlist;
        }

        private static Dictionary<string, object> NewSpecial(int id, Special special)
        {
            Dictionary<string, object> playlist = NewPlaylist(id, special.Name);
            playlist["Distinguished Kind"] = (long)special.Kind;
            playlist[special.Key] = true;
            playlist["All Items"] = true;
            return playlist;
        }

        /// <summary>
        /// Lets the library list and the built-in lists hold exactly their tracks, keeping the
        /// entries (and their order) that are still right.
        /// </summary>
        private void Normalize()
        {
            foreach (Dictionary<string, object> playlist in Playlists)
            {
                Func<Dictionary<string, object>, bool> holds = playlist.ContainsKey("Master") ? (t => true) : SpecialOf(playlist)?.Holds;
                if (holds == null)
                {
                    continue;
                }
                HashSet<int> wanted = new HashSet<int>(Tracks.Values.Cast<Dictionary<string, object>>().Where(holds).Select(t => (int)Long(t, "Track ID")));
                List<object> items = playlist.ContainsKey("Playlist Items") ? (List<object>)playlist["Playlist Items"] : new List<object>();
                HashSet<int> seen = new HashSet<int>();
                lock (items)
                {
                    items.RemoveAll(i => !wanted.Contains((int)Long((Dictionary<string, object>)i, "Track ID")) || !seen.Add((int)Long((Dictionary<string, object>)i, "Track ID")));
                    foreach (int id in wanted.Where(id => !seen.Contains(id)).OrderBy(id => id))
                    {
                        items.Add(new Dictionary<string, object> { { "Track ID", (long)id } });
                    }
                }
                playlist["Playlist Items"] = items;
            }
        }

        public static Dictionary<string, object> NewPlaylist(int id, string name)
        {
            Dictionary<string, object> playlist = new Dictionary<string, object>();
            playlist["Name"] = name;
            playlist["Description"] = "";
            playlist["Playlist ID"] = (long)id;
            playlist["Playlist Persistent ID"] = NewPersistentId();
            playlist["Playlist Items"] = new List<object>();
            return playlist;
        }

        /// <summary>
        /// Saves under the lock that Shared() takes too: the stores of every thread write one at a
        /// time, and Shared() never sees a file newer than the store that wrote it knows.
        /// </summary>
        public void Save()
        {
            lock (this)
            lock (typeof(LibraryStore))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(XmlPath));
                Root["Date"] = DateTime.Now;
                Normalize();
                Plist.Write(XmlPath, Root);
                stamp = File.GetLastWriteTimeUtc(XmlPath);
            }
        }

        public static string NewPersistentId()
        {
            byte[] bytes = Guid.NewGuid().ToByteArray();
            return BitConverter.ToUInt64(bytes, 0).ToString("X16");
        }

        /// <summary>
        /// Track and playlist ids share one range, as in iTunes.
        /// </summary>
        public int NextId()
        {
            long max = 0;
            foreach (string key in Tracks.Keys)
            {
                max = Math.Max(max, long.Parse(key));
            }
            foreach (Dictionary<string, object> playlist in Playlists)
            {
                max = Math.Max(max, Long(playlist, "Playlist ID"));
            }
            return (int)max + 1;
        }

        public Dictionary<string, object> Track(int id)
        {
            object track;
            return Tracks.TryGetValue(id.ToString(), out track) ? (Dictionary<string, object>)track : null;
        }

        public Dictionary<string, object> Master
        {
            get { return Playlists.Cast<Dictionary<string, object>>().FirstOrDefault(p => p.ContainsKey("Master")); }
        }

        public static List<int> Items(Dictionary<string, object> playlist)
        {
            object items;
            if (!playlist.TryGetValue("Playlist Items", out items))
            {
                return new List<int>();
            }
            // A list that another thread adds to shows its new count before its new item.
            lock (items)
            {
                return ((List<object>)items).Select(i => (int)Long((Dictionary<string, object>)i, "Track ID")).ToList();
            }
        }

        public static void AddItem(Dictionary<string, object> playlist, int trackId)
        {
            object items;
            if (!playlist.TryGetValue("Playlist Items", out items))
            {
                items = new List<object>();
                playlist["Playlist Items"] = items;
            }
            lock (items)
            {
                ((List<object>)items).Add(new Dictionary<string, object> { { "Track ID", (long)trackId } });
            }
        }

        public static void RemoveItem(Dictionary<string, object> playlist, int trackId)
        {
            object items;
            if (playlist.TryGetValue("Playlist Items", out items))
            {
                lock (items)
                {
                    ((List<object>)items).RemoveAll(i => Long((Dictionary<string, object>)i, "Track ID") == trackId);
                }
            }
        }

        /// <summary>
        /// Takes a track out of the library and out of every playlist.
        /// </summary>
        public void RemoveTrack(int id)
        {
            Tracks.Remove(id.ToString());
            foreach (Dictionary<string, object> playlist in Playlists)
            {
                RemoveItem(playlist, id);
            }
        }

        public Dictionary<string, object> FindByLocation(string path)
        {
            string url = ToUrl(path);
            return Tracks.Values.Cast<Dictionary<string, object>>().FirstOrDefault(t => Str(t, "Location") == url);
        }

        /// <summary>
        /// Adds a media file as iTunes does: files from outside the library folder are copied into
        /// iTunes Media/Music/artist/album, the tags are read with TagLib, the track goes into the
        /// library and its kind's built-in playlist. A file already in the library gives its
        /// track; a file iTunes cannot play gives null.
        /// </summary>
        public Dictionary<string, object> AddFile(string path)
        {
            if (!File.Exists(path) || Array.IndexOf(MediaExtensions, Path.GetExtension(path).ToLowerInvariant()) < 0)
            {
                return null;
            }
            path = Path.GetFullPath(path);
            Dictionary<string, object> track = FindByLocation(path);
            if (track != null)
            {
                return track;
            }
            int id = NextId();
            track = new Dictionary<string, object>();
            track["Track ID"] = (long)id;
            track["Name"] = Path.GetFileNameWithoutExtension(path);
            TagLib.File file = null;
            try
            {
                file = TagFile.Create(path);
                ReadTags(file, track);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (file != null)
                {
                    file.Dispose();
                }
            }
            string folder = Path.GetFullPath(Path.GetDirectoryName(XmlPath));
            if (!path.StartsWith(folder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                string dir = IsVideo(path) ? Path.Combine(MediaFolder, "Movies") : Path.Combine(MediaFolder, "Music", SafeName(Str(track, "Album Artist") ?? Str(track, "Artist") ?? "Unknown Artist"), SafeName(Str(track, "Album") ?? "Unknown Album"));
                Directory.CreateDirectory(dir);
                string target = Path.Combine(dir, Path.GetFileName(path));
                Dictionary<string, object> copied = FindByLocation(target);
                if (copied != null && new FileInfo(target).Length == new FileInfo(path).Length)
                {
                    return copied;
                }
                for (int n = 1; File.Exists(target); n++)
                {
                    target = Path.Combine(dir, Path.GetFileNameWithoutExtension(path) + " " + n + Path.GetExtension(path));
                }
                File.Copy(path, target);
                path = target;
            }
            track["Size"] = new FileInfo(path).Length;
            track["Kind"] = KindName(path);
            track["Date Modified"] = File.GetLastWriteTime(path);
            track["Date Added"] = DateTime.Now;
            track["Persistent ID"] = NewPersistentId();
            track["Track Type"] = "File";
            track["Location"] = ToUrl(path);
            track["File Folder Count"] = 5L;
            track["Library Folder Count"] = 1L;
            if (IsVideo(path))
            {
                track["Has Video"] = true;
                track["Movie"] = true;
            }
            Tracks[id.ToString()] = track;
            return track;
        }

        private static void ReadTags(TagLib.File file, Dictionary<string, object> track)
        {
            TagLib.Tag tag = file.Tag;
            Action<string, object> put = (key, value) =>
            {
                if (value != null && !"".Equals(value) && !0L.Equals(value))
                {
                    track[key] = value;
                }
            };
            put("Name", tag.Title);
            put("Artist", tag.FirstPerformer);
            put("Album Artist", tag.FirstAlbumArtist);
            put("Album", tag.Album);
            put("Genre", tag.FirstGenre);
            put("Composer", tag.FirstComposer);
            put("Comments", tag.Comment);
            put("Year", (long)tag.Year);
            put("Track Number", (long)tag.Track);
            put("Track Count", (long)tag.TrackCount);
            put("Disc Number", (long)tag.Disc);
            put("Disc Count", (long)tag.DiscCount);
            put("BPM", (long)tag.BeatsPerMinute);
            put("Artwork Count", (long)tag.Pictures.Length);
            if (file.Properties != null)
            {
                put("Total Time", (long)file.Properties.Duration.TotalMilliseconds);
                put("Bit Rate", (long)file.Properties.AudioBitrate);
                put("Sample Rate", (long)file.Properties.AudioSampleRate);
            }
        }

        /// <summary>
        /// Sets a key, or removes it for an empty string or zero, as iTunes leaves unset fields out.
        /// </summary>
        public static void Set(Dictionary<string, object> dict, string key, object value)
        {
            if (value == null || (value is string && (string)value == "") || (value is long && (long)value == 0))
            {
                dict.Remove(key);
            }
            else
            {
                dict[key] = value;
            }
        }

        public static string Str(Dictionary<string, object> dict, string key)
        {
            object value;
            return dict.TryGetValue(key, out value) && value != null ? value.ToString() : null;
        }

        public static long Long(Dictionary<string, object> dict, string key)
        {
            object value;
            return dict.TryGetValue(key, out value) && value != null ? Convert.ToInt64(value) : 0;
        }

        public static DateTime Date(Dictionary<string, object> dict, string key)
        {
            object value;
            return dict.TryGetValue(key, out value) && value is DateTime ? (DateTime)value : DateTime.MinValue;
        }

        public static bool Flag(Dictionary<string, object> dict, string key)
        {
            object value;
            return dict.TryGetValue(key, out value) && value is bool && (bool)value;
        }

        public static readonly string[] MediaExtensions = { ".mp3", ".m4a", ".m4b", ".m4p", ".m4r", ".aac", ".aif", ".aiff", ".wav", ".mp4", ".m4v", ".mov" };

        public static bool IsVideo(string path)
        {
            string ext = Path.GetExtension(path).ToLowerInvariant();
            return ext == ".mp4" || ext == ".m4v" || ext == ".mov";
        }

        private static string KindName(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".mp3":
                    return "MPEG audio file";
                case ".m4a":
                case ".aac":
                    return "AAC audio file";
                case ".m4p":
                    return "Protected AAC audio file";
                case ".m4b":
                    return "AAC audio book file";
                case ".m4r":
                    return "Ringtone";
                case ".wav":
                    return "WAV audio file";
                case ".aif":
                case ".aiff":
                    return "AIFF audio file";
                case ".mov":
                    return "QuickTime movie file";
                default:
                    return "MPEG-4 video file";
            }
        }

        private static string SafeName(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return name.Trim().TrimEnd('.');
        }

        /// <summary>
        /// file://localhost/C:/Music/a%20b.mp3 on Windows, file://localhost/home/u/a%20b.mp3 here.
        /// </summary>
        public static string ToUrl(string path)
        {
            string url = new Uri(Path.GetFullPath(path)).AbsoluteUri;
            return "file://localhost/" + url.Substring("file:///".Length);
        }

        public static string FromUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return "";
            }
            if (!url.StartsWith("file://localhost/"))
            {
                return url;
            }
            string path = Uri.UnescapeDataString(url.Substring("file://localhost/".Length));
            return Path.DirectorySeparatorChar == '/' ? "/" + path : path.Replace('/', '\\');
        }
    }

    /// <summary>
    /// Apple's property-list XML: dict, array, string, integer, real, true, false, date, data.
    /// </summary>
    internal static class Plist
    {
        public static object Read(string path)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                document.Load(reader);
            }
            XmlElement plist = document.DocumentElement;
            return Value(plist.ChildNodes.OfType<XmlElement>().First());
        }

        private static object Value(XmlElement element)
        {
            switch (element.Name)
            {
                case "dict":
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    string key = null;
                    foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>())
                    {
                        if (child.Name == "key")
                        {
                            key = child.InnerText;
                        }
                        else
                        {
                            dict[key] = Value(child);
                        }
                    }
                    return dict;
                case "array":
                    return element.ChildNodes.OfType<XmlElement>().Select(Value).ToList();
                case "integer":
                    return long.Parse(element.InnerText, CultureInfo.InvariantCulture);
                case "real":
                    return double.Parse(element.InnerText, CultureInfo.InvariantCulture);
                case "true":
                    return true;
                case "false":
                    return false;
                case "date":
                    return DateTime.Parse(element.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal).ToLocalTime();
                case "data":
                    return Convert.FromBase64String(element.InnerText);
                default:
                    return element.InnerText;
            }
        }

        public static void Write(string path, object root)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, IndentChars = "\t", Encoding = new UTF8Encoding(false) };
            string temp = path + ".tmp";
            using (XmlWriter writer = XmlWriter.Create(temp, settings))
            {
                writer.WriteStartDocument();
                writer.WriteDocType("plist", "-//Apple//DTD PLIST 1.0//EN", "http://www.apple.com/DTDs/PropertyList-1.0.dtd", null);
                writer.WriteStartElement("plist");
                writer.WriteAttributeString("version", "1.0");
                Write(writer, root);
                writer.WriteEndElement();
            }
            // iTunes ends the file with a line break, which readers rely on.
            File.AppendAllText(temp, "\n");
            // Replaced in one step, so a reader never finds the file missing or half written.
            if (File.Exists(path))
            {
                File.Replace(temp, path, null);
            }
            else
            {
                File.Move(temp, path);
            }
        }

        private static void Write(XmlWriter writer, object value)
        {
            if (value is Dictionary<string, object>)
            {
                writer.WriteStartElement("dict");
                foreach (KeyValuePair<string, object> pair in (Dictionary<string, object>)value)
                {
                    writer.WriteElementString("key", pair.Key);
                    Write(writer, pair.Value);
                }
                writer.WriteEndElement();
            }
            else if (value is List<object>)
            {
                writer.WriteStartElement("array");
                foreach (object item in (List<object>)value)
                {
                    Write(writer, item);
                }
                writer.WriteEndElement();
            }
            else if (value is bool)
            {
                writer.WriteElementString((bool)value ? "true" : "false", null);
            }
            else if (value is DateTime)
            {
                writer.WriteElementString("date", ((DateTime)value).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture));
            }
            else if (value is byte[])
            {
                writer.WriteElementString("data", Convert.ToBase64String((byte[])value));
            }
            else if (value is double || value is float)
            {
                writer.WriteElementString("real", Convert.ToDouble(value).ToString(CultureInfo.InvariantCulture));
            }
            else if (value is long || value is int || value is short || value is ulong || value is byte)
            {
                writer.WriteElementString("integer", Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else
            {
                writer.WriteElementString("string", Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }
    }
}
