// Stand-in for the Gracenote SDK (GracenoteSDK namespace): a query's tags (read with TagLibSharp from the
// WAV the caller feeds in) are looked up in the web stand-in's catalogue, whose album, artist, title,
// genre, year and track number make the answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GracenoteSDK
{
    public enum GnLicenseInputMode { kLicenseInputModeString }
    public enum GnLogPackageType { kLogPackageAllGNSDK }
    public enum GnUserRegisterMode { kUserRegModeOnline, kUserRegModeLocalOnly }
    public enum GnLookupMode { kLookupModeOnline, kLookupModeLocal }
    public enum GnLocaleGroup { kLocaleGroupMusic }
    public enum GnLanguage { kLanguageEnglish }
    public enum GnRegion { kRegionDefault }
    public enum GnDescriptor { kDescriptorSimplified }
    public enum GnDataLevel { kDataLevel_1 }
    public enum GnMusicIdFileProcessType { kQueryReturnAll }
    public enum GnMusicIdFileResponseType { kResponseAlbums }
    public enum GnMusicIdFileInfoStatus { kStatusUnprocessed, kStatusResultNone, kStatusResultSingle, kStatusResultMultiple }
    public enum GnMusicIdFileCallbackStatus { }

    public enum GnStatus
    {
        kStatusUnknown, kStatusBegin, kStatusProgress, kStatusComplete, kStatusErrorInfo, kStatusConnecting,
        kStatusSending, kStatusReceiving, kStatusDisconnected, kStatusReading, kStatusWriting
    }

    public interface IGnCancellable
    {
    }

    public class GnError
    {
    }

    public class GnResponseDataMatches
    {
    }

    public class GnString
    {
        private readonly string value;

        public GnString(string value)
        {
            this.value = value;
        }

        public string c_str()
        {
            return this.value;
        }
    }

    public class GnManager
    {
        public GnManager(string libraryPath, string license, GnLicenseInputMode mode)
        {
        }

        /// <summary>Serialized user: its registration mode and client id.</summary>
        public GnString UserRegister(GnUserRegisterMode mode, string clientId, string clientIdTag, string applicationVersion)
        {
            return new GnString(mode + "|" + clientId + "|" + applicationVersion);
        }
    }

    public class GnUserOptions
    {
        private GnLookupMode mode;

        public void LookupMode(GnLookupMode mode)
        {
            this.mode = mode;
        }
    }

    public class GnUser
    {
        private readonly string serialized;
        private readonly GnUserOptions options = new GnUserOptions();

        public GnUser(string serializedUser, string clientId)
        {
            this.serialized = serializedUser;
        }

        public bool IsLocalOnly()
        {
            return this.serialized.StartsWith(GnUserRegisterMode.kUserRegModeLocalOnly.ToString());
        }

        public GnUserOptions Options()
        {
            return this.options;
        }
    }

    public class GnLocale
    {
        public static GnLocale GroupDefault { get; private set; }

        public GnLocale(GnLocaleGroup group, GnLanguage language, GnRegion region, GnDescriptor descriptor, GnUser user, object statusEvents)
        {
        }

        public void SetGroupDefault()
        {
            GroupDefault = this;
        }
    }

    public class GnLogFilters
    {
        public GnLogFilters Error() => this;
        public GnLogFilters Warning() => this;
    }

    public class GnLogColumns
    {
        public GnLogColumns All() => this;
    }

    public class GnLogOptions
    {
        public GnLogOptions MaxSize(ulong size) => this;
        public GnLogOptions Archive(bool archive) => this;
    }

    /// <summary>The SDK log: once enabled, lookups that find nothing are written to it as warnings.</summary>
    public class GnLog
    {
        internal static string EnabledPath;
        private readonly string path;

        public GnLog(string path, object logEvents)
        {
            this.path = path;
        }

        public void Filters(GnLogFilters filters)
        {
        }

        public void Columns(GnLogColumns columns)
        {
        }

        public void Options(GnLogOptions options)
        {
        }

        public void Enable(GnLogPackageType package)
        {
            EnabledPath = this.path;
        }

        internal static void Warning(string text)
        {
            try
            {
                if (EnabledPath != null)
                {
                    File.AppendAllText(EnabledPath, DateTime.Now.ToString("s") + " WARNING " + text + Environment.NewLine);
                }
            }
            catch (IOException)
            {
            }
        }
    }

    public abstract class GnStatusEventsDelegate : IDisposable
    {
        public abstract void StatusEvent(GnStatus status, uint percentComplete, uint bytesTotalSent, uint bytesTotalReceived, IGnCancellable canceller);

        public void Dispose()
        {
        }
    }

    public abstract class GnMusicIdFileEventsDelegate : GnStatusEventsDelegate
    {
        public abstract void MusicIdFileStatusEvent(GnMusicIdFileInfo fileinfo, GnMusicIdFileCallbackStatus status, uint currentFile, uint totalFiles, IGnCancellable canceller);
        public abstract void GatherFingerprint(GnMusicIdFileInfo fileInfo, uint currentFile, uint totalFiles, IGnCancellable canceller);
        public abstract void GatherMetadata(GnMusicIdFileInfo fileInfo, uint currentFile, uint totalFiles, IGnCancellable canceller);
        public abstract void MusicIdFileAlbumResult(GnResponseAlbums albumResult, uint currentAlbum, uint totalAlbums, IGnCancellable canceller);
        public abstract void MusicIdFileMatchResult(GnResponseDataMatches matchesResult, uint currentAlbum, uint totalAlbums, IGnCancellable canceller);
        public abstract void MusicIdFileResultNotFound(GnMusicIdFileInfo fileInfo, uint currentFile, uint totalFiles, IGnCancellable canceller);
        public abstract void MusicIdFileComplete(GnError completeError);
    }

    /// <summary>Walks a result list; hasNext moves to the next item, which Current (and next) then give.</summary>
    public class GnEnumerator<T>
    {
        internal IList<T> Items = new List<T>();
        private int index = -1;

        public T Current => this.Items[this.index];

        public bool hasNext()
        {
            return ++this.index < this.Items.Count;
        }

        public T next()
        {
            return this.Current;
        }
    }

    public class GnEnumerable<T, TEnumerator> where TEnumerator : GnEnumerator<T>, new()
    {
        internal readonly List<T> Items = new List<T>();

        public uint count()
        {
            return (uint)this.Items.Count;
        }

        public TEnumerator GetEnumerator()
        {
            return new TEnumerator { Items = this.Items };
        }
    }

    public class GnAlbumEnumerator : GnEnumerator<GnAlbum> { }
    public class GnAlbumEnumerable : GnEnumerable<GnAlbum, GnAlbumEnumerator> { }
    public class GnTrackEnumerator : GnEnumerator<GnTrack> { }
    public class GnTrackEnumerable : GnEnumerable<GnTrack, GnTrackEnumerator> { }

    public class GnTitle
    {
        public string Display { get; internal set; } = string.Empty;
    }

    public class GnName
    {
        public string Display { get; internal set; } = string.Empty;
    }

    public class GnArtist
    {
        public GnName Name { get; } = new GnName();
    }

    public class GnTrack
    {
        public GnTitle Title { get; } = new GnTitle();
        public GnArtist Artist { get; } = new GnArtist();
        public string TrackNumber { get; internal set; } = string.Empty;
    }

    public class GnAlbum
    {
        internal string GenreName = string.Empty;

        public GnTitle Title { get; } = new GnTitle();
        public GnArtist Artist { get; } = new GnArtist();
        public string Year { get; internal set; } = string.Empty;
        public GnTrackEnumerable TracksMatched { get; } = new GnTrackEnumerable();
        public GnTrackEnumerable Tracks { get; } = new GnTrackEnumerable();

        public string Genre(GnDataLevel level)
        {
            return this.GenreName;
        }
    }

    public class GnResponseAlbums
    {
        public GnAlbumEnumerable Albums { get; } = new GnAlbumEnumerable();
    }

    public class GnMusicIdFileInfo
    {
        private readonly MemoryStream audio = new MemoryStream();
        private uint sampleRate, bits, channels;
        private GnMusicIdFileInfoStatus status;

        internal GnMusicIdFileInfo(string identifier)
        {
            this.Identifier = identifier;
        }

        public string Identifier { get; }

        public string FileName { get; set; }

        public GnResponseAlbums AlbumResponse { get; } = new GnResponseAlbums();

        public GnMusicIdFileInfoStatus Status()
        {
            return this.status;
        }

        public void FingerprintBegin(uint sampleRate, uint bitsPerSample, uint channels)
        {
            this.sampleRate = sampleRate;
            this.bits = bitsPerSample;
            this.channels = channels;
            this.audio.SetLength(0);
        }

        /// <summary>The data after the 44-byte WAV header; enough is had once the tag chunk and some audio are in.</summary>
        public bool FingerprintWrite(byte[] data, uint size)
        {
            this.audio.Write(data, 0, (int)size);
            return this.audio.Length >= 256 * 1024;
        }

        public void FingerprintEnd()
        {
        }

        /// <summary>
        /// Rebuilds the WAV image from the format and the fed data (a LIST INFO chunk follows the
        /// header when the WAV carries tags) and takes its tags as the one matching album.
        /// </summary>
        internal void Identify()
        {
            byte[] data = this.audio.ToArray();
            int listSize = 0;
            if (data.Length >= 4 && Encoding.ASCII.GetString(data, 0, 4) == "INFO")
            {
                listSize = 4;
                while (listSize + 8 <= data.Length && data[listSize] == (byte)'I')
                {
                    int size = BitConverter.ToInt32(data, listSize + 4);
                    listSize += 8 + size + (size & 1);
                }
                listSize = Math.Min(listSize, data.Length);
            }
            var image = new MemoryStream();
            var w = new BinaryWriter(image, Encoding.ASCII);
            w.Write("RIFF".ToCharArray());
            w.Write(36 + data.Length);
            w.Write("WAVEfmt ".ToCharArray());
            w.Write(16);
            w.Write((short)1);
            w.Write((short)this.channels);
            w.Write((int)this.sampleRate);
            w.Write((int)(this.sampleRate * this.channels * this.bits / 8));
            w.Write((short)(this.channels * this.bits / 8));
            w.Write((short)this.bits);
            w.Write((listSize > 0 ? "LIST" : "data").ToCharArray());
            w.Write(listSize > 0 ? listSize : data.Length);
            w.Write(data);
            w.Flush();
            image.Position = 0;
            TagLib.Tag tag;
            string albumTitle, artist;
            using (var file = TagLib.File.Create(new MemoryFile(this.FileName ?? this.Identifier, image), "audio/wav", TagLib.ReadStyle.None))
            {
                tag = file.Tag;
                var info = file.GetTag(TagLib.TagTypes.RiffInfo) as TagLib.Riff.InfoTag;
                albumTitle = tag.Album ?? (info == null ? null : string.Join("", info.GetValuesAsStrings("IPRD")));
                artist = tag.FirstPerformer ?? tag.FirstAlbumArtist;
            }
            this.status = GnMusicIdFileInfoStatus.kStatusResultNone;
            if (string.IsNullOrEmpty(tag.Title))
            {
                return;
            }
            foreach (Newtonsoft.Json.Linq.JToken hit in Catalogue(tag.Title + " " + (artist ?? string.Empty)))
            {
                // A hit must carry the same title, and the artist when the query has one.
                if (!string.Equals((string)hit["trackName"], tag.Title.Trim(), StringComparison.OrdinalIgnoreCase)
                    || (!string.IsNullOrEmpty(artist) && !string.Equals((string)hit["artistName"], artist.Trim(), StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }
                var album = new GnAlbum { Year = ((string)hit["releaseDate"] ?? string.Empty).Split('-')[0], GenreName = (string)hit["primaryGenreName"] ?? string.Empty };
                album.Title.Display = (string)hit["collectionName"] ?? string.Empty;
                album.Artist.Name.Display = (string)hit["artistName"] ?? string.Empty;
                var track = new GnTrack { TrackNumber = (string)hit["trackNumber"] ?? string.Empty };
                track.Title.Display = (string)hit["trackName"] ?? string.Empty;
                track.Artist.Name.Display = album.Artist.Name.Display;
                album.TracksMatched.Items.Add(track);
                album.Tracks.Items.Add(track);
                this.AlbumResponse.Albums.Items.Add(album);
            }
            int count = this.AlbumResponse.Albums.Items.Count;
            this.status = count == 0 ? GnMusicIdFileInfoStatus.kStatusResultNone : count == 1 ? GnMusicIdFileInfoStatus.kStatusResultSingle : GnMusicIdFileInfoStatus.kStatusResultMultiple;
        }

        /// <summary>
        /// The service's song search (GARBEMEX_GRACENOTE_URL, else its own host through the proxy).
        /// </summary>
        private static Newtonsoft.Json.Linq.JArray Catalogue(string term)
        {
            string root = Environment.GetEnvironmentVariable("GARBEMEX_GRACENOTE_URL") ?? "http://c.web.cddbp.net";
            try
            {
                using (var client = new System.Net.WebClient { Encoding = Encoding.UTF8 })
                {
                    string json = client.DownloadString(root.TrimEnd('/') + "/search?entity=song&limit=10&term=" + Uri.EscapeDataString(term.Trim()));
                    // Dates stay text, so a release date gives its year as written.
                    var reader = new Newtonsoft.Json.JsonTextReader(new StringReader(json)) { DateParseHandling = Newtonsoft.Json.DateParseHandling.None };
                    return (Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.Linq.JObject.Load(reader)["results"] ?? new Newtonsoft.Json.Linq.JArray();
                }
            }
            catch (Exception ex)
            {
                GnLog.Warning("catalogue not reached: " + ex.Message);
                return new Newtonsoft.Json.Linq.JArray();
            }
        }
    }

    internal class MemoryFile : TagLib.File.IFileAbstraction
    {
        public MemoryFile(string name, Stream stream)
        {
            this.Name = name;
            this.ReadStream = stream;
        }

        public string Name { get; }
        public Stream ReadStream { get; }
        public Stream WriteStream => this.ReadStream;

        public void CloseStream(Stream stream)
        {
        }
    }

    public class GnMusicIdFileInfoManager
    {
        internal readonly List<GnMusicIdFileInfo> Infos = new List<GnMusicIdFileInfo>();

        public GnMusicIdFileInfo Add(string identifier)
        {
            var info = new GnMusicIdFileInfo(identifier);
            this.Infos.Add(info);
            return info;
        }
    }

    public class GnMusicIdFile : IGnCancellable
    {
        private readonly GnMusicIdFileEventsDelegate events;

        public GnMusicIdFile(GnUser user, GnMusicIdFileEventsDelegate events)
        {
            this.events = events;
        }

        public GnMusicIdFileInfoManager FileInfos { get; } = new GnMusicIdFileInfoManager();

        /// <summary>Identifies every added file in turn, raising the SDK's events; returns when all are done.</summary>
        public void DoTrackId(GnMusicIdFileProcessType processType, GnMusicIdFileResponseType responseType)
        {
            uint total = (uint)this.FileInfos.Infos.Count, n = 0;
            this.events?.StatusEvent(GnStatus.kStatusBegin, 0, 0, 0, this);
            foreach (GnMusicIdFileInfo info in this.FileInfos.Infos)
            {
                n++;
                this.events?.StatusEvent(GnStatus.kStatusReading, 100 * (n - 1) / total, 0, 0, this);
                info.Identify();
                if (info.Status() == GnMusicIdFileInfoStatus.kStatusResultNone)
                {
                    GnLog.Warning("no match for " + info.Identifier);
                    this.events?.MusicIdFileResultNotFound(info, n, total, this);
                }
                else
                {
                    this.events?.MusicIdFileAlbumResult(info.AlbumResponse, n, total, this);
                }
            }
            this.events?.StatusEvent(GnStatus.kStatusComplete, 100, 0, 0, this);
            this.events?.MusicIdFileComplete(new GnError());
        }
    }
}
