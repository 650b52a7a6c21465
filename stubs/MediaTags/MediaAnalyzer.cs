// Stand-in for the media-analysis library: IMediaAnalyzer and its media information, streams and
// thumbnails, read with TagLibSharp (and Debian's ffmpeg, when present, for a video frame, its
// frame rate and the streams TagLibSharp can't read).
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

[Flags]
public enum AnalysisKind
{
    IgnoreCacheRead = 1,
    HashCode = 2,
    VideoHashCode = 4,
    VideoDisplayAspectRatio = 8,
    Full = 16,
    All = 31,
}

public enum ReadMode
{
    Default,
}

public interface ICodecInfo
{
    string GetFormat();
}

public class AudioStreamInfo : ICodecInfo
{
    private readonly string format;

    private readonly int channels;

    private readonly int sampleRate;

    internal AudioStreamInfo(string format, int channels, int sampleRate)
    {
        this.format = format;
        this.channels = channels;
        this.sampleRate = sampleRate;
    }

    public string GetFormat()
    {
        return format;
    }

    public int GetChannels()
    {
        return channels;
    }

    public int GetSampleRate()
    {
        return sampleRate;
    }

    /// <summary>
    /// The sample rate in kHz.
    /// </summary>
    public int g()
    {
        return sampleRate / 1000;
    }
}

public class VideoStreamInfo2 : ICodecInfo
{
    private readonly string format;

    private readonly int width;

    private readonly int height;

    private readonly string fileName;

    internal VideoStreamInfo2(string format, int width, int height, string fileName)
    {
        this.format = format;
        this.width = width;
        this.height = height;
        this.fileName = fileName;
    }

    public string GetFormat()
    {
        return format;
    }

    public int GetWidth()
    {
        return width;
    }

    public int GetHeight()
    {
        return height;
    }

    /// <summary>
    /// The frames per second of the file's first video stream, read by ffprobe; 0 when it can't
    /// be read.
    /// </summary>
    public double GetFrameRate()
    {
        try
        {
            string[] rate = Probe("-select_streams v:0 -show_entries stream=avg_frame_rate -of csv=p=0", fileName).Trim().Split('/');
            double frames = double.Parse(rate[0], CultureInfo.InvariantCulture);
            double seconds = rate.Length > 1 ? double.Parse(rate[1], CultureInfo.InvariantCulture) : 1;
            return seconds > 0 ? frames / seconds : 0;
        }
        catch (Exception)
        {
            return 0;
        }
    }

    /// <summary>
    /// What ffprobe prints for the file with these options.
    /// </summary>
    internal static string Probe(string options, string fileName)
    {
        ProcessStartInfo start = new ProcessStartInfo("ffprobe", string.Format("-v error {0} \"{1}\"", options, fileName))
        {
            UseShellExecute = false,
            CreateNoWindow = true,
            RedirectStandardOutput = true,
        };
        using (Process process = Process.Start(start))
        {
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }
}

/// <summary>
/// What analysis found in a file: tags, playing time, bit rates and streams.
/// </summary>
public interface IMediaInfo
{
    string i();

    string j();

    string k();

    string l();

    string m();

    string n();

    string o();

    int d();

    double e();

    int GetBitrate();

    VideoStreamInfo2 GetVideoStream();

    AudioStreamInfo GetAudioStream();
}

/// <summary>
/// A copy of analysis results that outlives the analyzer's own object.
/// </summary>
public class AnalysisResultAdapter : IMediaInfo
{
    private readonly string title;

    private readonly string artist;

    private readonly string album;

    private readonly string track;

    private readonly string genre;

    private readonly string year;

    private readonly string codec;

    private readonly int kbps;

    private readonly double seconds;

    private readonly VideoStreamInfo2 video;

    private readonly AudioStreamInfo audio;

    public AnalysisResultAdapter(IMediaInfo info)
    {
        title = info.i();
        artist = info.j();
        album = info.k();
        track = info.l();
        genre = info.m();
        year = info.n();
        codec = info.o();
        kbps = info.d();
        seconds = info.e();
        video = info.GetVideoStream();
        audio = info.GetAudioStream();
    }

    internal AnalysisResultAdapter(TagLib.File file)
    {
        TagLib.Tag tag = file.Tag;
        TagLib.Properties properties = file.Properties;
        title = tag.Title;
        artist = tag.FirstPerformer;
        album = tag.Album;
        track = tag.Track > 0 ? tag.Track.ToString() : "";
        genre = tag.FirstGenre;
        year = tag.Year > 0 ? tag.Year.ToString() : "";
        if (properties != null)
        {
            codec = properties.Description;
            kbps = properties.AudioBitrate;
            seconds = properties.Duration.TotalSeconds;
            TagLib.ICodec audioCodec = properties.Codecs.FirstOrDefault(c => c != null && (c.MediaTypes & TagLib.MediaTypes.Audio) != 0);
            TagLib.ICodec videoCodec = properties.Codecs.FirstOrDefault(c => c != null && (c.MediaTypes & TagLib.MediaTypes.Video) != 0);
            if (audioCodec != null)
            {
                audio = new AudioStreamInfo(audioCodec.Description, properties.AudioChannels, properties.AudioSampleRate);
            }
            if (videoCodec != null)
            {
                video = new VideoStreamInfo2(videoCodec.Description, properties.VideoWidth, properties.VideoHeight, file.Name);
            }
            if (audioCodec == null && videoCodec == null)
            {
                // TagLibSharp reads no streams in an ffmpeg-made QuickTime file: ffprobe reads
                // them, named as TagLibSharp names an MPEG-4 file's.
                try
                {
                    string output = VideoStreamInfo2.Probe("-show_entries stream=codec_type,codec_tag_string,width,height,sample_rate,channels,bit_rate -of compact=p=0", file.Name);
                    foreach (string line in output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        var stream = line.Trim().Split('|').Select(f => f.Split('=')).Where(f => f.Length == 2).ToDictionary(f => f[0], f => f[1]);
                        Func<string, int> number = key => { int value; return stream.ContainsKey(key) && int.TryParse(stream[key], out value) ? value : 0; };
                        if (stream["codec_type"] == "video" && video == null)
                        {
                            video = new VideoStreamInfo2("MPEG-4 Video (" + stream["codec_tag_string"] + ")", number("width"), number("height"), file.Name);
                        }
                        else if (stream["codec_type"] == "audio" && audio == null)
                        {
                            audio = new AudioStreamInfo("MPEG-4 Audio (" + stream["codec_tag_string"] + ")", number("channels"), number("sample_rate"));
                            kbps = number("bit_rate") / 1000;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }

    public string i()
    {
        return title;
    }

    public string j()
    {
        return artist;
    }

    public string k()
    {
        return album;
    }

    public string l()
    {
        return track;
    }

    public string m()
    {
        return genre;
    }

    public string n()
    {
        return year;
    }

    public string o()
    {
        return codec;
    }

    /// <summary>
    /// The bit rate in kbps.
    /// </summary>
    public int d()
    {
        return kbps;
    }

    /// <summary>
    /// The playing time in seconds.
    /// </summary>
    public double e()
    {
        return seconds;
    }

    /// <summary>
    /// The bit rate in bits per second.
    /// </summary>
    public int GetBitrate()
    {
        return kbps * 1000;
    }

    public VideoStreamInfo2 GetVideoStream()
    {
        return video;
    }

    public AudioStreamInfo GetAudioStream()
    {
        return audio;
    }
}

public interface IMediaAnalyzer
{
    IMediaInfo Analyze(string fileName, ReadMode mode, AnalysisKind kind);

    ThumbnailBuffer a(string fileName, int width, int height, AnalysisKind kind, ref double duration);
}

public static class MediaAnalyzerFactory
{
    public static IMediaAnalyzer Create()
    {
        return new TagMediaAnalyzer();
    }
}

/// <summary>
/// Reads a file by path, or by the name of the MediaStream open on this thread.
/// </summary>
internal sealed class TagMediaAnalyzer : IMediaAnalyzer
{
    public IMediaInfo Analyze(string fileName, ReadMode mode, AnalysisKind kind)
    {
        MediaStream open = MediaStream.Current;
        if (!File.Exists(fileName) && open != null)
        {
            long position = open.Position;
            try
            {
                open.Position = 0;
                // A file's stream gives its path, where ffprobe reads the frame rate.
                FileStream path = open.inner as FileStream;
                using (TagLib.File file = TagFile.Create(new MediaStreamSource(path != null ? path.Name : fileName, open)))
                {
                    return new AnalysisResultAdapter(file);
                }
            }
            finally
            {
                open.Position = position;
            }
        }
        using (TagLib.File file = TagFile.Create(fileName))
        {
            return new AnalysisResultAdapter(file);
        }
    }

    /// <summary>
    /// A frame from one second in (or the start), scaled to width x height, through ffmpeg; null
    /// when the file has no picture or ffmpeg is missing.
    /// </summary>
    public ThumbnailBuffer a(string fileName, int width, int height, AnalysisKind kind, ref double duration)
    {
        string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
        try
        {
            foreach (string seek in new[] { "1", "0" })
            {
                ProcessStartInfo start = new ProcessStartInfo("ffmpeg", string.Format("-v error -y -ss {0} -i \"{1}\" -frames:v 1 -s {2}x{3} \"{4}\"", seek, fileName, width, height, output))
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardError = true,
                };
                using (Process process = Process.Start(start))
                {
                    process.StandardError.ReadToEnd();
                    process.WaitForExit();
                }
                if (File.Exists(output) && new FileInfo(output).Length > 0)
                {
                    duration = Analyze(fileName, ReadMode.Default, kind).e();
                    return new ThumbnailBuffer(File.ReadAllBytes(output));
                }
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            File.Delete(output);
        }
        return null;
    }
}

/// <summary>
/// An encoded picture (PNG) of a video frame.
/// </summary>
public class ThumbnailBuffer
{
    internal readonly byte[] Data;

    internal ThumbnailBuffer(byte[] data)
    {
        Data = data;
    }
}

public static class ImageConverter
{
    public static Image a(ThumbnailBuffer buffer)
    {
        using (MemoryStream stream = new MemoryStream(buffer.Data))
        using (Image image = Image.FromStream(stream))
        {
            return new Bitmap(image);
        }
    }
}

/// <summary>
/// Releases what the analysis library handed out.
/// </summary>
public static class ObjectReleaser
{
    public static void a(object value)
    {
        IDisposable disposable = value as IDisposable;
        if (disposable != null)
        {
            disposable.Dispose();
        }
    }
}

/// <summary>
/// A media file stream; while open it is the one the analyzer reads for a bare file name.
/// </summary>
public class MediaStream : Stream
{
    [ThreadStatic]
    internal static MediaStream Current;

    internal readonly Stream inner;

    public MediaStream(Stream inner)
    {
        this.inner = inner;
        Current = this;
    }

    public override bool CanRead
    {
        get { return inner.CanRead; }
    }

    public override bool CanSeek
    {
        get { return inner.CanSeek; }
    }

    public override bool CanWrite
    {
        get { return inner.CanWrite; }
    }

    public override long Length
    {
        get { return inner.Length; }
    }

    public override long Position
    {
        get { return inner.Position; }
        set { inner.Position = value; }
    }

    public override void Flush()
    {
        inner.Flush();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        return inner.Read(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return inner.Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        inner.SetLength(value);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        inner.Write(buffer, offset, count);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (Current == this)
            {
                Current = null;
            }
            inner.Dispose();
        }
        base.Dispose(disposing);
    }
}
