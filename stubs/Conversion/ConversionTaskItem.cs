// Stand-in for the ZALRELIN.Conversion library: converts media by running Debian's ffmpeg in a process.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace ZALRELIN.Conversion
{
    public enum VideoProfile
    {
        Baseline
    }

    /// <summary>
    /// What the output is to be: a() the format settings, a(folder) where the output goes, TempDir
    /// where ffmpeg writes while it runs (the finished file is moved into the output folder).
    /// Unset values leave ffmpeg's defaults for the output type.
    /// </summary>
    public class ConversionOptions
    {
        private readonly FormatSettings format = new FormatSettings();

        internal string OutputFolder;

        public string TempDir { get; set; }

        public FormatSettings a()
        {
            return this.format;
        }

        public void a(string outputFolder)
        {
            this.OutputFolder = outputFolder;
        }
    }

    /// <summary>
    /// Codecs, rates and the output type. Codec and container names come from CodecNames.e.
    /// </summary>
    public class FormatSettings
    {
        internal string Container;
        internal string AudioCodec;
        internal string VideoCodec;
        internal string AudioBitrate;
        internal int SampleRate;
        internal int Channels;
        internal int VideoBitrate;
        internal double FrameRate;
        internal VideoProfile? Profile;

        /// <summary>
        /// The output type (mp3, wav, mp4, m4a; any case) or, for a rate such as "128k", the audio
        /// bit rate; other encoder presets (video quality names) keep ffmpeg's defaults.
        /// </summary>
        public void a(string value)
        {
            string v = (value ?? string.Empty).Trim().ToLowerInvariant();
            if (Regex.IsMatch(v, @"^\d+k?$"))
            {
                this.AudioBitrate = v;
            }
            else if (Regex.IsMatch(v, "^(mp3|wav|mp4|m4a|aac|pcm|h264|m4v|mov|flac|ogg)$"))
            {
                this.Container = v;
            }
        }

        public void a(double frameRate)
        {
            this.FrameRate = frameRate;
        }

        public void a(VideoProfile profile)
        {
            this.Profile = profile;
        }

        public void b(string videoCodec)
        {
            this.VideoCodec = videoCodec;
        }

        public void c(string audioCodec)
        {
            this.AudioCodec = audioCodec;
        }

        public void c(int videoBitrate)
        {
            this.VideoBitrate = videoBitrate;
        }

        public void d(int audioBitrate)
        {
            this.AudioBitrate = audioBitrate.ToString(CultureInfo.InvariantCulture);
        }

        public void e(int sampleRate)
        {
            this.SampleRate = sampleRate;
        }

        public void f(int channels)
        {
            this.Channels = channels;
        }
    }

    public class AudioConverterOptions : ConversionOptions
    {
        public AudioConverterOptions()
        {
        }

        /// <summary>
        /// Options for a file meant for a device's media folder. Without a set format the output
        /// keeps the source's type, which the device already holds.
        /// </summary>
        public AudioConverterOptions(object deviceMediaFolder)
        {
        }
    }

    public class ConversionProgressArgs : ProgressChangedEventArgs
    {
        public ConversionProgressArgs(int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
        }
    }

    /// <summary>Callback of the lossless copy helper: ComResult 0 prompt text, 1 progress, 2 done.</summary>
    public interface IConversionCallback
    {
        void OnCompleted(ComResult msg, string info);
    }

    public interface IMediaLengthProvider
    {
        long Length { get; }
    }

    public static class StreamCopier
    {
        /// <summary>Copies to the end of the source and returns the number of bytes copied.</summary>
        public static long SmartCopy(Stream source, Stream target, int bufferSize)
        {
            byte[] buffer = new byte[bufferSize];
            long total = 0;
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                target.Write(buffer, 0, read);
                total += read;
            }
            target.Flush();
            return total;
        }
    }

    /// <summary>
    /// Converts one file as one of the program's background tasks: q() is the output path, known
    /// from the start; w() starts it, a6() waits, c(timeout) does both, f() cancels, cm and co add
    /// progress and completion handlers.
    /// </summary>
    public class ConversionTaskItem : BackgroundTask
    {
        private readonly string source;
        private readonly ConversionOptions options;
        private readonly string output;

        public ConversionTaskItem(string sourceFile, ConversionOptions options)
        {
            this.source = sourceFile;
            this.options = options;
            FormatSettings o = options.a();
            string ext = o.Container == null ? Path.GetExtension(sourceFile).TrimStart('.') : CodecNames.Extension(o.Container);
            string folder = string.IsNullOrEmpty(options.OutputFolder) ? Path.Combine(Path.GetTempPath(), "Converted") : options.OutputFolder;
            string name = Path.GetFileNameWithoutExtension(sourceFile);
            string path = Path.Combine(folder, name + "." + ext.ToLowerInvariant());
            for (int i = 1; File.Exists(path) || string.Equals(Path.GetFullPath(path), Path.GetFullPath(sourceFile), StringComparison.OrdinalIgnoreCase); i++)
            {
                path = Path.Combine(folder, name + " (" + i + ")." + ext.ToLowerInvariant());
            }
            this.output = path;
        }

        public string q()
        {
            return this.output;
        }

        protected override bool Execute(object state)
        {
            string work = this.output;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(this.output));
                if (!string.IsNullOrEmpty(this.options.TempDir))
                {
                    Directory.CreateDirectory(this.options.TempDir);
                    work = Path.Combine(this.options.TempDir, Guid.NewGuid().ToString("N") + Path.GetExtension(this.output));
                }
                this.Run(work);
                if (work != this.output)
                {
                    File.Move(work, this.output);
                }
                return true;
            }
            catch (Exception)
            {
                TryDelete(work);
                throw;
            }
        }

        private void Run(string target)
        {
            var a = new System.Text.StringBuilder("-hide_banner -nostdin -y -i \"" + this.source + "\"");
            FormatSettings o = this.options.a();
            if (o.VideoCodec != null)
            {
                a.Append(" -c:v " + CodecNames.Encoder(o.VideoCodec));
                if (o.VideoBitrate > 0)
                {
                    a.Append(" -b:v " + o.VideoBitrate);
                }
                if (o.FrameRate > 0)
                {
                    a.Append(" -r " + o.FrameRate.ToString(CultureInfo.InvariantCulture));
                }
                if (o.Profile.HasValue)
                {
                    a.Append(" -profile:v " + o.Profile.Value.ToString().ToLowerInvariant() + " -pix_fmt yuv420p");
                }
            }
            else if (o.Container != null || o.AudioCodec != null)
            {
                // Tags kept on the audio stream (an Ogg file's Vorbis comments) join the file's own;
                // the cover (an attached picture, never a video's frames) goes along where the type holds one.
                Match cover = Regex.IsMatch(this.output, @"\.(mp3|m4a|mp4|flac)$", RegexOptions.IgnoreCase) ? FFmpeg.AttachedPicture(this.source) : Match.Empty;
                a.Append(cover.Success ? " -map 0:a:0 -map 0:" + cover.Groups[1].Value + " -c:v " + (Regex.IsMatch(cover.Groups[2].Value, "^(mjpeg|png)$") ? "copy" : "png") + " -disposition:v attached_pic" : " -vn");
                a.Append(" -map_metadata 0 -map_metadata 0:s:a:0");
            }
            if (o.AudioCodec != null)
            {
                a.Append(" -c:a " + CodecNames.Encoder(o.AudioCodec));
            }
            if (o.AudioBitrate != null && o.AudioCodec != "pcm" && o.Container != "wav")
            {
                a.Append(" -b:a " + o.AudioBitrate);
            }
            if (o.SampleRate > 0)
            {
                a.Append(" -ar " + o.SampleRate);
            }
            if (o.Channels > 0)
            {
                a.Append(" -ac " + o.Channels);
            }
            a.Append(" \"" + target + "\"");
            int code = FFmpeg.Run(a.ToString(), this.cl, percent => this.ReportProgress(percent));
            if (this.cl())
            {
                throw new OperationCanceledException();
            }
            if (code != 0 || !File.Exists(target))
            {
                throw new IOException("ffmpeg could not convert " + this.source + " (exit code " + code + ")");
            }
        }

        private static void TryDelete(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>Codec and container names by FourCC tag, and the ffmpeg program that does the work.</summary>
    public static class CodecNames
    {
        internal static string FFmpegPath = "/usr/bin/ffmpeg";

        /// <summary>Uses an ffmpeg beside the program if there is one, else GARBEMEX_FFMPEG, else Debian's.</summary>
        public static void Initialize(string appDirectory)
        {
            string local = Path.Combine(appDirectory ?? ".", "ffmpeg");
            string setting = Environment.GetEnvironmentVariable("GARBEMEX_FFMPEG");
            if (File.Exists(local) || File.Exists(local + ".exe"))
            {
                FFmpegPath = File.Exists(local) ? local : local + ".exe";
            }
            else if (!string.IsNullOrEmpty(setting))
            {
                FFmpegPath = setting;
            }
            else if (!File.Exists(FFmpegPath))
            {
                FFmpegPath = "ffmpeg";
            }
        }

        /// <summary>"MP3 " gives mp3, "AAC " aac, "PCM " pcm, "WAV " wav, "H264" h264, "AVC " mp4.</summary>
        public static string e(string fourCC)
        {
            string tag = fourCC.Trim().ToLowerInvariant();
            return tag == "avc" ? "mp4" : tag;
        }

        internal static string Encoder(string codec)
        {
            switch (codec)
            {
                case "mp3": return "libmp3lame";
                case "pcm": return "pcm_s16le";
                case "h264": return "libx264";
                default: return codec;
            }
        }

        internal static string Extension(string container)
        {
            return container == "pcm" ? "wav" : container == "aac" ? "m4a" : container == "h264" ? "mp4" : container;
        }
    }

    /// <summary>Runs ffmpeg, reporting percent done from its -progress output against the input's duration.</summary>
    internal static class FFmpeg
    {
        private static readonly Regex DurationPattern = new Regex(@"Duration: (\d+):(\d+):(\d+(?:\.\d+)?)");

        /// <summary>The file's first attached picture (its cover) as ffprobe beside ffmpeg reads it: its stream index and codec.</summary>
        public static Match AttachedPicture(string file)
        {
            var info = new ProcessStartInfo(Path.Combine(Path.GetDirectoryName(CodecNames.FFmpegPath), "ffprobe"), "-v error -select_streams v -show_entries stream=index,codec_name:stream_disposition=attached_pic -of csv=p=0 \"" + file + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            using (Process p = Process.Start(info))
            {
                Match m = Regex.Match(p.StandardOutput.ReadToEnd(), @"^(\d+),(\w+),1\r?$", RegexOptions.Multiline);
                p.WaitForExit();
                return m;
            }
        }

        /// <summary>Runs to the end, or kills ffmpeg once cancelled() says so.</summary>
        public static int Run(string arguments, Func<bool> cancelled, Action<int> progress)
        {
            var info = new ProcessStartInfo(CodecNames.FFmpegPath, "-progress pipe:1 -nostats " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            };
            double duration = 0;
            int last = -1;
            using (Process p = new Process { StartInfo = info })
            {
                p.ErrorDataReceived += (s, e) =>
                {
                    Match m = e.Data == null ? Match.Empty : DurationPattern.Match(e.Data);
                    if (m.Success && duration == 0)
                    {
                        duration = int.Parse(m.Groups[1].Value) * 3600 + int.Parse(m.Groups[2].Value) * 60 + double.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture);
                    }
                };
                p.OutputDataReceived += (s, e) =>
                {
                    if (e.Data == null || progress == null)
                    {
                        return;
                    }
                    int percent = -1;
                    if (e.Data == "progress=end")
                    {
                        percent = 100;
                    }
                    else if ((e.Data.StartsWith("out_time_us=") || e.Data.StartsWith("out_time_ms=")) && duration > 0 && long.TryParse(e.Data.Substring(12), out long us))
                    {
                        percent = (int)Math.Max(0, Math.Min(99, us / 10000.0 / duration));
                    }
                    if (percent > last)
                    {
                        last = percent;
                        progress(percent);
                    }
                };
                p.Start();
                p.BeginErrorReadLine();
                p.BeginOutputReadLine();
                while (!p.WaitForExit(200))
                {
                    if (cancelled != null && cancelled())
                    {
                        p.Kill();
                    }
                }
                p.WaitForExit();
                return p.ExitCode;
            }
        }
    }
}
