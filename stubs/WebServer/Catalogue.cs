// Stand-in for the web services' content: a catalogue folder of song tags, playlists, lyric texts and
// update information, from which media files (ffmpeg), covers (System.Drawing) and zips are made.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace StandIn.Web
{
    public class Song
    {
        public int Id;
        public string Title;
        public string Artist;
        public string Album;
        public string Year;
        public string Genre;
        public int Seconds;
        public int Track;
        public string Lyrics;

        // An eleven-character video id, as the video site's links carry.
        public string VideoId
        {
            get { return "v" + Id.ToString("D10"); }
        }

        public string AlbumId
        {
            get { return Catalogue.Slug(Album); }
        }

        public string Name
        {
            get { return Artist + " - " + Title; }
        }

        public int Millis
        {
            get { return Seconds * 1000; }
        }
    }

    public class Playlist
    {
        public string Id;
        public string Title;
        public List<Song> Songs;
    }

    public class Catalogue
    {
        public readonly List<Song> Songs = new List<Song>();
        public readonly List<Playlist> Playlists = new List<Playlist>();
        public readonly JObject Update;
        public readonly int Limit;
        private readonly string mediaDir;
        private readonly DateTime stamp;

        public Catalogue(string dir, string dataDir)
        {
            JObject root = JObject.Parse(File.ReadAllText(Path.Combine(dir, "catalogue.json")));
            Limit = (int?)root["limit"] ?? 0;
            foreach (JObject item in root["songs"])
            {
                Song song = item.ToObject<Song>();
                string lyrics = Path.Combine(dir, "lyrics", song.Id + ".lrc");
                song.Lyrics = File.Exists(lyrics) ? File.ReadAllText(lyrics) : null;
                song.Track = Songs.Count(s => s.Album == song.Album) + 1;
                Songs.Add(song);
            }
            foreach (JObject item in root["playlists"])
            {
                Playlists.Add(new Playlist { Id = (string)item["id"], Title = (string)item["title"], Songs = item["songs"].Select(id => Songs.First(s => s.Id == (int)id)).ToList() });
            }
            string update = Path.Combine(dir, "update.json");
            Update = JObject.Parse(File.ReadAllText(update));
            stamp = File.GetLastWriteTime(update);
            mediaDir = Path.Combine(dataDir, "media");
        }

        public static string Slug(string text)
        {
            return Regex.Replace((text ?? "").ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-');
        }

        public Song Find(string key)
        {
            return Songs.FirstOrDefault(s => s.Id.ToString() == key || s.VideoId == key || Slug(s.Title) == Slug(key));
        }

        // A playlist by id or name; an album or an artist by name or its slug.
        public Playlist FindList(string type, string key)
        {
            if (type == "album" || type == "artist")
            {
                List<Song> songs = Songs.Where(s => Slug(type == "album" ? s.Album : s.Artist) == Slug(key)).ToList();
                return songs.Count == 0 ? null : new Playlist { Id = Slug(key), Title = type == "album" ? songs[0].Album : songs[0].Artist, Songs = songs };
            }
            return Playlists.FirstOrDefault(p => p.Id == key || Slug(p.Title) == Slug(key));
        }

        // Songs whose tags hold any word of the query, best matches first.
        public List<Song> Search(string query)
        {
            string[] words = Regex.Split((query ?? "").ToLowerInvariant(), @"[^\p{L}\p{N}]+").Where(w => w != "").ToArray();
            return Songs.Select(s => new { Song = s, Score = words.Count(w => (s.Title + " " + s.Artist + " " + s.Album + " " + s.Genre).ToLowerInvariant().Contains(w)) })
                .Where(x => x.Score > 0).OrderByDescending(x => x.Score).ThenBy(x => x.Song.Id).Select(x => x.Song).ToList();
        }

        public string Media(Song song, string extension)
        {
            return Path.Combine(mediaDir, song.Id + "." + extension);
        }

        // A tone as MP3 and M4A, and a coloured clip with it as MP4, all tagged; one cover per album.
        public void MakeMedia()
        {
            Directory.CreateDirectory(mediaDir);
            foreach (Song s in Songs)
            {
                string tags = string.Format("-metadata title={0} -metadata artist={1} -metadata album={2} -metadata date={3} -metadata genre={4} -metadata track={5}", Quote(s.Title), Quote(s.Artist), Quote(s.Album), Quote(s.Year), Quote(s.Genre), s.Track);
                string tone = string.Format("-f lavfi -i sine=frequency={0}:duration={1}", 220 + s.Id % 100 * 55, s.Seconds);
                Ffmpeg(Media(s, "mp3"), tone + " -c:a libmp3lame -b:a 128k -id3v2_version 3 " + tags);
                Ffmpeg(Media(s, "m4a"), tone + " -c:a aac -b:a 128k " + tags);
                Ffmpeg(Media(s, "mp4"), string.Format("-f lavfi -i color=c=0x{0:X6}:s=320x180:d={1} {2} -c:v mpeg4 -c:a aac -shortest {3}", Colour(s.Album), s.Seconds, tone, tags));
                string cover = Path.Combine(mediaDir, s.AlbumId + ".jpg");
                if (!File.Exists(cover))
                {
                    DrawCover(s, cover);
                }
            }
        }

        public byte[] Cover(Song song, int width, int height)
        {
            using (Image source = Image.FromFile(Path.Combine(mediaDir, song.AlbumId + ".jpg")))
            using (var bitmap = new Bitmap(source, Math.Min(width, 1200), Math.Min(height, 1200)))
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Jpeg);
                return memory.ToArray();
            }
        }

        // Built the same way every time, so its size and MD5 stay put while the catalogue does.
        public byte[] Zip(IEnumerable<KeyValuePair<string, string>> files)
        {
            using (var memory = new MemoryStream())
            {
                using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    foreach (KeyValuePair<string, string> file in files)
                    {
                        ZipArchiveEntry entry = zip.CreateEntry(file.Key);
                        entry.LastWriteTime = stamp;
                        using (var writer = new StreamWriter(entry.Open(), new UTF8Encoding(false)))
                        {
                            writer.Write(file.Value);
                        }
                    }
                }
                return memory.ToArray();
            }
        }

        private static string Quote(string value)
        {
            return "\"" + (value ?? "").Replace("\"", "\\\"") + "\"";
        }

        private static int Colour(string text)
        {
            int hash = 17;
            foreach (char c in text ?? "")
            {
                hash = unchecked(hash * 31 + c);
            }
            return (hash & 0x7F7F7F) + 0x202020;
        }

        private static void Ffmpeg(string output, string arguments)
        {
            if (File.Exists(output))
            {
                return;
            }
            string part = Path.Combine(Path.GetDirectoryName(output), "part-" + Path.GetFileName(output));
            var info = new ProcessStartInfo("ffmpeg", "-y -v error " + arguments + " \"" + part + "\"") { UseShellExecute = false, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new IOException("ffmpeg " + arguments + ": " + error);
                }
            }
            File.Move(part, output);
        }

        private static void DrawCover(Song song, string path)
        {
            int c = Colour(song.Album);
            using (var bitmap = new Bitmap(300, 300))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.FromArgb(c >> 16 & 255, c >> 8 & 255, c & 255));
                using (var disc = new SolidBrush(Color.FromArgb(90, 0, 0, 0)))
                {
                    g.FillEllipse(disc, 60, 70, 180, 180);
                }
                g.FillEllipse(Brushes.White, 135, 145, 30, 30);
                try
                {
                    using (var font = new Font(FontFamily.GenericSansSerif, 18, FontStyle.Bold))
                    {
                        g.DrawString(song.Album, font, Brushes.White, new RectangleF(12, 10, 276, 56));
                        g.DrawString(song.Artist, font, Brushes.White, new RectangleF(12, 258, 276, 40));
                    }
                }
                catch (ArgumentException)
                {
                    // No font on this machine: the cover keeps its colour and disc.
                }
                bitmap.Save(path, ImageFormat.Jpeg);
            }
        }
    }
}
