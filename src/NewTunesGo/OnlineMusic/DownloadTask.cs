// The program's own download task: one media download from a link, a search result, a site's
// music entry or a Spotify track. It analyses the link, downloads the stream into the download
// folder, converts audio to MP3, writes the tags and adds the file to the library's playlist.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;
using System.Xml;
using NewTunesGo.Share;
using ZALRELIN.Device;

namespace NewTunesGo.OnlineMusic
{
    public enum DownloadStatusType
    {
        None,
        Wait,
        Running,
        Stop,
        SuccessComplete,
        AnalyseFaild,
        DownloadFaild,
        ConvertFaild,
        FixID3Faild,
        AddToLibraryFaild
    }

    public enum DownloadStepType
    {
        None,
        Analyse,
        Downloading,
        Convert,
        FixID3,
        AddToLibrary
    }

    public partial class DownloadTask
    {
        private DownloadStatusType status = DownloadStatusType.Wait;
        private DownloadStepType step;
        private Thread worker;
        private volatile bool stopRequested;
        private DateTime startTime;
        private long startBytes;
        private string streamUrl;
        private string thumbnailUrl;

        public string PageUrl;
        public string SourceUrl;
        public string FileName;
        public string Category = string.Empty;
        public MediaType MediaType = MediaType.Audio;
        public bool AddToLibrary = true;
        public bool NeedCheckAuth;
        public string DownloadPlaylistName = MediaConstants.DownloadedLabel;
        public string DownloadPLlistFrom = string.Empty;
        public int AudioBitrate = 128;
        public int IVideoQuality = 360;
        public string DownloadFileName = string.Empty;
        public string ThumbnailFile = string.Empty;
        public long FileSize;
        public long DownloadedFileSize;
        public long DownloadSpeed;
        public TimeSpan FileDuration;
        public int ProgressPercentage;
        /// <summary>The library track id of the finished file.</summary>
        public int int_4;
        /// <summary>The title the finished file carries, when it differs from the file name.</summary>
        public string string_17;
        public Music music_0;
        public SpotifyTrack gclass103_0;
        private string artist = string.Empty;
        private string album = string.Empty;

        public event EventHandler DownloadStatusChanged;
        public event EventHandler DownloadStepChanged;
        public event ProgressChangedEventHandler ProgressChanged;
        public event EventHandler UpdateMediaThumbnailCompeleted;
        public event TaskCompletedHandler Completed;

        /// <summary>A stream chosen in the resolution list (see DownloadResolutionControl); the
        /// description is the video's thumbnail link.</summary>
        public DownloadTask(string title, string url, string signature, string userAgent, string extension, bool isAudio, int audioBitrate, TimeSpan start, int resolution, bool encrypted, string description)
        {
            this.SourceUrl = url;
            this.FileName = title;
            this.thumbnailUrl = description;
            this.MediaType = isAudio ? MediaType.Audio : MediaType.Video;
            this.AudioBitrate = audioBitrate > 0 ? audioBitrate : 128;
            this.IVideoQuality = resolution;
            this.DownloadPLlistFrom = "FromLink";
        }

        /// <summary>A song of the site's lists.</summary>
        public DownloadTask(bool addToLibrary, string category, Music music, bool needCheckAuth)
        {
            this.music_0 = music;
            this.PageUrl = music.youtube;
            this.FileName = music.title;
            this.artist = music.artists != null && music.artists.Length > 0 ? music.artists[0] : string.Empty;
            this.album = music.album;
            this.AddToLibrary = addToLibrary;
            this.Category = category ?? string.Empty;
            this.DownloadPlaylistName = string.IsNullOrEmpty(category) ? MediaConstants.DownloadedLabel : category;
            this.NeedCheckAuth = needCheckAuth;
            this.DownloadPLlistFrom = "FromTunesGo";
        }

        /// <summary>A Spotify track with the video search result that matched it.</summary>
        public DownloadTask(SpotifyTrack track, string searchResult, string playlistName)
        {
            this.gclass103_0 = track;
            this.PageUrl = MusicSearchApi.VideoUrlOf(searchResult);
            this.FileName = track.string_0;
            this.artist = track.string_2;
            this.album = track.string_1;
            this.DownloadPlaylistName = string.IsNullOrEmpty(playlistName) ? MediaConstants.DownloadedLabel : playlistName;
            this.DownloadPLlistFrom = "FromSpotify";
        }

        /// <summary>A video search result.</summary>
        public DownloadTask(YoutubeVideoInfo video, bool addToLibrary, string category)
        {
            this.PageUrl = YoutubeUrlHelper.WatchUrl(video.string_1);
            this.FileName = video.string_0;
            this.AddToLibrary = addToLibrary;
            this.DownloadPlaylistName = string.IsNullOrEmpty(category) ? MediaConstants.DownloadedLabel : category;
            this.DownloadPLlistFrom = "FromYoutube";
        }

        /// <summary>A link, downloaded as MP3 audio.</summary>
        public DownloadTask(string url, string fileName, string userAgent, string category, string extra)
            : this(url, fileName, 0, userAgent, category, extra, null)
        {
            this.MediaType = MediaType.Audio;
        }

        /// <summary>A link, downloaded as video of the given resolution (0: the best offered).</summary>
        public DownloadTask(string url, string fileName, int format, string userAgent, string category, string extra, object playlist)
        {
            this.PageUrl = url;
            this.FileName = string.IsNullOrEmpty(fileName) ? url : fileName;
            this.MediaType = MediaType.Video;
            this.IVideoQuality = format;
            this.DownloadPlaylistName = string.IsNullOrEmpty(category) ? MediaConstants.DownloadedLabel : category;
            this.DownloadPLlistFrom = "FromLink";
        }

        /// <summary>A task saved by TaskManager2.</summary>
        public DownloadTask(XmlElement element)
        {
            this.PageUrl = element.GetAttribute("PageUrl");
            this.SourceUrl = element.GetAttribute("SourceUrl");
            this.FileName = element.GetAttribute("FileName");
            this.artist = element.GetAttribute("Artist");
            this.album = element.GetAttribute("Album");
            this.MediaType = (MediaType)Enum.Parse(typeof(MediaType), element.GetAttribute("MediaType"));
            this.DownloadPlaylistName = element.GetAttribute("Playlist");
            this.DownloadPLlistFrom = element.GetAttribute("From");
            this.DownloadFileName = element.GetAttribute("File");
            this.IVideoQuality = int.Parse(element.GetAttribute("Quality"));
            this.AddToLibrary = element.GetAttribute("AddToLibrary") != "False";
            this.status = (DownloadStatusType)Enum.Parse(typeof(DownloadStatusType), element.GetAttribute("Status"));
            // A task that was running when the program closed comes back paused.
            if (this.status == DownloadStatusType.Running)
            {
                this.status = DownloadStatusType.Stop;
            }
        }

        /// <summary>
        /// Writes the task into the element; false when there is nothing to keep.
        /// </summary>
        public bool method_0(XmlElement element)
        {
            if (string.IsNullOrEmpty(this.PageUrl) && string.IsNullOrEmpty(this.SourceUrl))
            {
                return false;
            }
            element.SetAttribute("ClassName", typeof(DownloadTask).FullName);
            element.SetAttribute("PageUrl", this.PageUrl ?? string.Empty);
            element.SetAttribute("SourceUrl", this.SourceUrl ?? string.Empty);
            element.SetAttribute("FileName", this.FileName ?? string.Empty);
            element.SetAttribute("Artist", this.artist ?? string.Empty);
            element.SetAttribute("Album", this.album ?? string.Empty);
            element.SetAttribute("MediaType", this.MediaType.ToString());
            element.SetAttribute("Playlist", this.DownloadPlaylistName ?? string.Empty);
            element.SetAttribute("From", this.DownloadPLlistFrom ?? string.Empty);
            element.SetAttribute("File", this.DownloadFileName ?? string.Empty);
            element.SetAttribute("Quality", this.IVideoQuality.ToString());
            element.SetAttribute("AddToLibrary", this.AddToLibrary.ToString());
            element.SetAttribute("Status", this.status.ToString());
            return true;
        }

        public DownloadStatusType DownloadStatus
        {
            get { return this.status; }
            set
            {
                if (this.status != value)
                {
                    this.status = value;
                    this.DownloadStatusChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public DownloadStepType DownloadStep
        {
            get { return this.step; }
            private set
            {
                this.step = value;
                this.DownloadStepChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public string StateText
        {
            get
            {
                switch (this.status)
                {
                case DownloadStatusType.Wait:
                case DownloadStatusType.None:
                    return "Waiting";
                case DownloadStatusType.Running:
                    return this.step == DownloadStepType.Analyse ? "Analyzing" : this.step == DownloadStepType.Convert ? "Converting" : this.step == DownloadStepType.FixID3 ? "Writing tags" : this.step == DownloadStepType.AddToLibrary ? "Adding to library" : "Downloading";
                case DownloadStatusType.Stop:
                    return "Paused";
                case DownloadStatusType.SuccessComplete:
                    return "Completed";
                case DownloadStatusType.AnalyseFaild:
                    return "Analysis failed";
                case DownloadStatusType.DownloadFaild:
                    return "Download failed";
                case DownloadStatusType.ConvertFaild:
                    return "Conversion failed";
                case DownloadStatusType.FixID3Faild:
                    return "Writing tags failed";
                default:
                    return "Adding to library failed";
                }
            }
        }

        /// <summary>
        /// Starts (or resumes) the task on its own thread.
        /// </summary>
        public void StartTask()
        {
            this.DownloadStatus = DownloadStatusType.Running;
            lock (this)
            {
                // A worker that a pause has not ended yet carries on with the task.
                this.stopRequested = false;
                if (this.worker != null && this.worker.IsAlive)
                {
                    return;
                }
                this.worker = new Thread(this.Run) { IsBackground = true, Name = "Download " + this.FileName };
                this.worker.Start();
            }
        }

        /// <summary>
        /// Stops the task; it keeps what it downloaded and can resume.
        /// </summary>
        public void method_41(bool byUser)
        {
            this.stopRequested = true;
            this.worker?.Join(3000);
            if (this.status == DownloadStatusType.Running || this.status == DownloadStatusType.Wait)
            {
                this.DownloadStatus = DownloadStatusType.Stop;
            }
        }

        /// <summary>
        /// Cancels the task for good (its row is being removed).
        /// </summary>
        public void CancelTask()
        {
            this.stopRequested = true;
            this.worker?.Join(3000);
        }

        /// <summary>
        /// The time left at the current speed; MaxValue when unknown.
        /// </summary>
        public TimeSpan method_46()
        {
            if (this.DownloadSpeed <= 0 || this.FileSize <= 0)
            {
                return TimeSpan.MaxValue;
            }
            return TimeSpan.FromSeconds((this.FileSize - this.DownloadedFileSize) / (double)this.DownloadSpeed);
        }

        /// <summary>
        /// Resets a failed task for a fresh run.
        /// </summary>
        public void method_47()
        {
            this.streamUrl = null;
            this.DownloadedFileSize = 0;
            this.ProgressPercentage = 0;
            this.DownloadStep = DownloadStepType.None;
            this.DownloadStatus = DownloadStatusType.Wait;
        }

        private void Run()
        {
            DownloadStatusType failure = DownloadStatusType.AnalyseFaild;
            try
            {
                this.DownloadStep = DownloadStepType.Analyse;
                this.Analyse();
                failure = DownloadStatusType.DownloadFaild;
                this.DownloadStep = DownloadStepType.Downloading;
                string part = this.Download();
                if (part == null)
                {
                    return;
                }
                failure = DownloadStatusType.ConvertFaild;
                this.DownloadStep = DownloadStepType.Convert;
                this.DownloadFileName = this.Convert(part);
                failure = DownloadStatusType.FixID3Faild;
                this.DownloadStep = DownloadStepType.FixID3;
                this.WriteTags();
                failure = DownloadStatusType.AddToLibraryFaild;
                this.DownloadStep = DownloadStepType.AddToLibrary;
                if (this.AddToLibrary)
                {
                    this.AddToPlaylist();
                }
                this.string_17 = this.FileName;
                this.DownloadStatus = DownloadStatusType.SuccessComplete;
                this.Completed?.Invoke(this, new TaskEventArgs3(this, SyncResult.Success, 0, string.Empty));
            }
            catch (Exception ex)
            {
                // The abort that ends this background thread at exit is no failure, whatever exception
                // it ends the step with (a web request ends with a WebException): reporting one would
                // wait forever on the ended UI thread, and letting it out of the thread ends the
                // process as a crash.
                if ((Thread.CurrentThread.ThreadState & System.Threading.ThreadState.AbortRequested) != 0)
                {
                    return;
                }
                Logger.a(ex);
                this.DownloadStatus = failure;
                this.Completed?.Invoke(this, new TaskEventArgs3(this, SyncResult.Error, 0, ex.Message));
            }
        }

        /// <summary>
        /// Finds the stream: a video page link is looked up for its streams (audio: the best audio
        /// stream, video: the stream nearest the asked resolution); any other link is the media itself.
        /// </summary>
        private void Analyse()
        {
            if (!string.IsNullOrEmpty(this.streamUrl))
            {
                return;
            }
            string page = string.IsNullOrEmpty(this.PageUrl) ? this.SourceUrl : this.PageUrl;
            if (!YoutubeUrlHelper.smethod_3(page, out string watch))
            {
                this.streamUrl = page;
                // A link named for itself takes the name of the file it points at.
                if (this.FileName == page && Uri.TryCreate(page, UriKind.Absolute, out Uri link) && Path.GetFileNameWithoutExtension(link.LocalPath).Length > 0)
                {
                    this.FileName = Path.GetFileNameWithoutExtension(link.LocalPath);
                }
                this.LoadThumbnail(this.thumbnailUrl);
                return;
            }
            System.Collections.Generic.List<VideoStreamInfo> streams = YoutubeUrlHelper.smethod_2(watch, false);
            VideoStreamInfo chosen = this.MediaType == MediaType.Video
                ? streams.Where(s => s.GetResolution() > 0).OrderBy(s => this.IVideoQuality <= 0 ? -s.GetResolution() : Math.Abs(s.GetResolution() - this.IVideoQuality)).FirstOrDefault()
                : streams.Where(s => s.GetResolution() == 0 && s.GetAudioBitrate() > 0).OrderByDescending(s => s.GetAudioBitrate()).FirstOrDefault() ?? streams.FirstOrDefault();
            if (chosen == null)
            {
                throw new InvalidOperationException("No stream offered for " + page);
            }
            this.streamUrl = chosen.GetUrl();
            if (this.MediaType == MediaType.Video)
            {
                this.IVideoQuality = chosen.GetResolution();
            }
            if (string.IsNullOrEmpty(this.FileName) || this.FileName == page)
            {
                this.FileName = chosen.GetTitle();
            }
            this.LoadThumbnail(YoutubeUrlHelper.ThumbnailOf(chosen));
        }

        private void LoadThumbnail(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            try
            {
                string file = Path.Combine(Path.GetTempPath(), "GarbeMexThumbs", SafeName(this.FileName) + ".jpg");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(url, file);
                }
                this.ThumbnailFile = file;
                this.UpdateMediaThumbnailCompeleted?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Logger.a(ex);
            }
        }

        /// <summary>
        /// Downloads the stream into a ".part" file of the download folder, resuming what is there.
        /// Returns null when stopped.
        /// </summary>
        private string Download()
        {
            string folder = AppServices.a.e().SavePath;
            Directory.CreateDirectory(folder);
            string ext = Path.GetExtension(new Uri(this.streamUrl).AbsolutePath);
            if (this.streamUrl.Contains("videoplayback"))
            {
                ext = this.MediaType == MediaType.Video ? ".mp4" : ".m4a";
            }
            string part = Path.Combine(folder, SafeName(this.FileName) + (string.IsNullOrEmpty(ext) ? ".mp3" : ext) + ".part");
            long have = File.Exists(part) ? new FileInfo(part).Length : 0;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(this.streamUrl);
            request.UserAgent = "Mozilla/5.0";
            if (have > 0)
            {
                request.AddRange(have);
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream input = response.GetResponseStream())
            {
                bool resumed = have > 0 && response.StatusCode == HttpStatusCode.PartialContent;
                if (!resumed)
                {
                    have = 0;
                }
                this.FileSize = response.ContentLength > 0 ? response.ContentLength + have : 0;
                this.DownloadedFileSize = have;
                this.startTime = DateTime.Now;
                this.startBytes = have;
                using (FileStream output = new FileStream(part, resumed ? FileMode.Append : FileMode.Create))
                {
                    byte[] buffer = new byte[65536];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        this.DownloadedFileSize += read;
                        double seconds = (DateTime.Now - this.startTime).TotalSeconds;
                        this.DownloadSpeed = seconds > 0 ? (long)((this.DownloadedFileSize - this.startBytes) / seconds) : 0;
                        this.Report(this.FileSize > 0 ? (int)(this.DownloadedFileSize * 100 / this.FileSize) : 0);
                        // Stopping under StartTask's lock: a resume either keeps this worker or starts a new one.
                        lock (this)
                        {
                            if (this.stopRequested)
                            {
                                this.worker = null;
                                return null;
                            }
                        }
                    }
                }
            }
            if (this.FileSize == 0)
            {
                this.FileSize = this.DownloadedFileSize;
            }
            return part;
        }

        /// <summary>
        /// Audio becomes MP3 (ffmpeg); a file that already is MP3, and video, keep their format.
        /// </summary>
        private string Convert(string part)
        {
            string file = part.Substring(0, part.Length - ".part".Length);
            if (this.MediaType == MediaType.Video || file.EndsWith(".mp3", StringComparison.OrdinalIgnoreCase))
            {
                file = UniqueName(file);
                File.Move(part, file);
                return file;
            }
            string mp3 = UniqueName(Path.ChangeExtension(file, ".mp3"));
            ProcessStartInfo start = new ProcessStartInfo("ffmpeg", string.Format("-nostdin -loglevel error -y -f mp4 -i \"{0}\" -vn -b:a {1}k \"{2}\"", part, this.AudioBitrate, mp3))
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
            using (Process process = Process.Start(start))
            {
                process.WaitForExit();
                if (process.ExitCode != 0 || !File.Exists(mp3))
                {
                    throw new InvalidOperationException("ffmpeg could not convert " + part);
                }
            }
            File.Delete(part);
            this.Report(100);
            return mp3;
        }

        private void WriteTags()
        {
            using (TagLib.File file = TagLib.File.Create(this.DownloadFileName))
            {
                // A video page's download is titled by its name; a link to the media itself keeps
                // the title its file has, and takes the name only where it has none.
                string page = string.IsNullOrEmpty(this.PageUrl) ? this.SourceUrl : this.PageUrl;
                if (YoutubeUrlHelper.smethod_3(page, out _) || string.IsNullOrEmpty(file.Tag.Title))
                {
                    file.Tag.Title = this.FileName;
                }
                if (!string.IsNullOrEmpty(this.artist))
                {
                    file.Tag.Performers = new[] { this.artist };
                }
                if (!string.IsNullOrEmpty(this.album))
                {
                    file.Tag.Album = this.album;
                }
                if (this.music_0 != null && uint.TryParse(this.music_0.Year, out uint year))
                {
                    file.Tag.Year = year;
                }
                file.Save();
                this.FileDuration = file.Properties.Duration;
            }
            this.FileSize = new FileInfo(this.DownloadFileName).Length;
        }

        /// <summary>
        /// Adds the file to the library and to its playlist ("Downloaded" unless the task came
        /// from a named list), made when missing.
        /// </summary>
        private static readonly object PlaylistLock = new object();

        private void AddToPlaylist()
        {
            iTunesLib.iTunesAppClass itunes = new iTunesLib.iTunesAppClass();
            string name = string.IsNullOrEmpty(this.DownloadPlaylistName) ? MediaConstants.DownloadedLabel : this.DownloadPlaylistName;
            iTunesLib.IITOperationStatus added;
            // Downloads of one list end together: one finds or makes the playlist at a time.
            lock (PlaylistLock)
            {
                iTunesLib.IITPlaylist playlist = itunes.LibrarySource.Playlists.Cast<iTunesLib.IITPlaylist>().FirstOrDefault(p => p.Name == name) ?? itunes.CreatePlaylist(name);
                added = ((iTunesLib.IITUserPlaylist)playlist).AddFile(this.DownloadFileName);
            }
            if (added.Tracks.Count > 0)
            {
                this.int_4 = added.Tracks[1].TrackDatabaseID;
            }
        }

        private static string SafeName(string name)
        {
            string safe = string.Join("_", (name ?? "download").Split(Path.GetInvalidFileNameChars())).Trim();
            return safe.Length == 0 ? "download" : safe;
        }

        private static string UniqueName(string file)
        {
            string result = file;
            for (int i = 1; File.Exists(result); i++)
            {
                result = Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file) + " (" + i + ")" + Path.GetExtension(file));
            }
            return result;
        }

        private void Report(int percent)
        {
            this.ProgressPercentage = Math.Min(100, percent);
            this.ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this.ProgressPercentage, null));
        }
    }
}
