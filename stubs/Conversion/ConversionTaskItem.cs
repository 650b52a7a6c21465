// Stand-in for the ZALRELIN.Conversion library: converts media by running Debian's ffmpeg in a process.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace ZALRELIN.Conversion
{
    public enum VideoProfile
    {
        Baseline
    }

    /// <summary>
    /// What the output is to be. Codec and container values come from CodecNames.Get. Unset
    /// values leave ffmpeg's defaults for the output type.
    /// </summary>
    public class ConversionOptions
    {
        public string Container { get; set; }
        public string AudioCodec { get; set; }
        public string VideoCodec { get; set; }
        public int SampleRate { get; set; }
        public int Channels { get; set; }
        public int AudioBitrate { get; set; }
        public int VideoBitrate { get; set; }
        public double FrameRate { get; set; }
        public VideoProfile? Profile { get; set; }

        /// <summary>The output file type by extension name (mp3, wav, m4a, mp4); overrides Container.</summary>
        public string OutputFormat { get; set; }

        public string OutputFolder { get; set; }

        /// <summary>Where ffmpeg writes while it runs; the finished file is moved into OutputFolder.</summary>
        public string TempFolder { get; set; }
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
    /// Converts one file. OutputFile is known from the start. Start runs on a worker thread and
    /// returns at once; StartAndWaitForFinish runs in the caller's thread.
    /// </summary>
    public class ConversionTaskItem
    {
        private readonly string source;
        private readonly ConversionOptions options;
        private Process process;
        private volatile bool cancelled;

        public ConversionTaskItem(string sourceFile, ConversionOptions options)
        {
            this.source = sourceFile;
            this.options = options;
            string ext = options.OutputFormat;
            if (string.IsNullOrEmpty(ext))
            {
                ext = options.Container == null ? Path.GetExtension(sourceFile).TrimStart('.') : CodecNames.Extension(options.Container);
            }
            string folder = string.IsNullOrEmpty(options.OutputFolder) ? Path.Combine(Path.GetTempPath(), "Converted") : options.OutputFolder;
            string name = Path.GetFileNameWithoutExtension(sourceFile);
            string path = Path.Combine(folder, name + "." + ext.ToLowerInvariant());
            for (int i = 1; File.Exists(path) || string.Equals(Path.GetFullPath(path), Path.GetFullPath(sourceFile), StringComparison.OrdinalIgnoreCase); i++)
            {
                path = Path.Combine(folder, name + " (" + i + ")." + ext.ToLowerInvariant());
            }
            this.OutputFile = path;
        }

        public event ProgressChangedEventHandler ProgressChanged;

        public event AsyncCompletedEventHandler Completed;

        public string OutputFile { get; }

        public bool IsFinished { get; private set; }

        public void Start()
        {
            new Thread(() => this.StartAndWaitForFinish()) { IsBackground = true }.Start();
        }

        public bool StartAndWaitForFinish()
        {
            Exception error = null;
            string work = this.OutputFile;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(this.OutputFile));
                if (!string.IsNullOrEmpty(this.options.TempFolder))
                {
                    Directory.CreateDirectory(this.options.TempFolder);
                    work = Path.Combine(this.options.TempFolder, Guid.NewGuid().ToString("N") + Path.GetExtension(this.OutputFile));
                }
                this.Run(work);
                if (work != this.OutputFile)
                {
                    File.Move(work, this.OutputFile);
                }
            }
            catch (Exception ex)
            {
                error = ex;
                TryDelete(work);
            }
            this.IsFinished = true;
            this.Completed?.Invoke(this, new AsyncCompletedEventArgs(this.cancelled ? null : error, this.cancelled, null));
            return error == null && !this.cancelled;
        }

        public void Cancel()
        {
            this.cancelled = true;
            try
            {
                if (this.process != null && !this.process.HasExited)
                {
                    this.process.Kill();
                }
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void Run(string target)
        {
            var a = new System.Text.StringBuilder("-hide_banner -nostdin -y -i \"" + this.source + "\"");
            ConversionOptions o = this.options;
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
                a.Append(" -vn");
            }
            if (o.AudioCodec != null)
            {
                a.Append(" -c:a " + CodecNames.Encoder(o.AudioCodec));
            }
            if (o.AudioBitrate > 0 && o.AudioCodec != "pcm")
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
            int code = FFmpeg.Run(a.ToString(), p => this.process = p, percent => this.ProgressChanged?.Invoke(this, new ConversionProgressArgs(percent, this.source)));
            if (this.cancelled)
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
        public static string Get(string fourCC)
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

        public static int Run(string arguments, Action<Process> started, Action<int> progress)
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
                started?.Invoke(p);
                p.BeginErrorReadLine();
                p.BeginOutputReadLine();
                p.WaitForExit();
                return p.ExitCode;
            }
        }
    }
}
