// Stand-in for the sound-card recorder library: "records" the audio file named by the setting
// GARBEMEX_RECORD_SOURCE as if it were playing: time advances on a timer, the wave image follows the file's
// loudness, the piece so far is written as it plays (ffmpeg at the file's own pace) into one live file, and
// each recorded piece is cut from the file with ffmpeg into the output folder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using ZALRELIN.Conversion;

public enum RecorderState
{
    eMM_Stop,
    eMM_Play,
    eMM_Pause
}

public class RecorderStateEventArgs : EventArgs
{
    private readonly RecorderState state;

    public RecorderStateEventArgs(RecorderState state)
    {
        this.state = state;
    }

    /// <summary>The new state.</summary>
    public RecorderState a() => this.state;
}

/// <summary>A finished recording: its file and length.</summary>
public class ItemEventArgs : EventArgs
{
    public ItemEventArgs(string filePath, double seconds)
    {
        this.FilePath = filePath;
        this.Seconds = seconds;
    }

    public string FilePath { get; }

    public double Seconds { get; }
}

/// <summary>
/// The recorder. Start listens: while the source "plays" the state is eMM_Play, else eMM_Pause (waiting
/// for sound). o() ends the current piece and goes on recording; d() ends it and stops. Lock the object
/// while reading the wave image.
/// </summary>
public class RenderLock : IDisposable
{
    private const int Width = 400, Height = 80, PointsPerSecond = 20;
    private readonly string outputFolder;
    private readonly Timer clock;
    private readonly Bitmap wave = new Bitmap(Width, Height);
    private EventHandler<RecorderStateEventArgs> stateChanged;
    private RecorderState state;
    private string source;
    private double sourceSeconds, position, pieceStart;
    private short[] levels = new short[0];
    private DateTime lastTick;
    private bool render = true;
    private int inputDeviceIndex;
    private bool inputEnabled;
    private Process live;

    public RenderLock(string outputFolder)
    {
        this.outputFolder = outputFolder;
        this.clock = new Timer(s => this.Tick(), null, Timeout.Infinite, Timeout.Infinite);
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => this.StopLive();
    }

    public event EventHandler LevelChanged;

    public event EventHandler ImageCleared;

    public event EventHandler<ItemEventArgs> ItemCompleted;

    public void Start()
    {
        this.source = Environment.GetEnvironmentVariable("GARBEMEX_RECORD_SOURCE");
        this.position = this.pieceStart = 0;
        this.ClearImage();
        if (!string.IsNullOrEmpty(this.source) && File.Exists(this.source))
        {
            this.levels = ReadLevels(this.source);
            this.sourceSeconds = (double)this.levels.Length / PointsPerSecond;
            this.SetState(RecorderState.eMM_Play);
            this.WriteLive();
        }
        else
        {
            this.SetState(RecorderState.eMM_Pause);
        }
    }

    /// <summary>Whether there is a sound input to record from: the source file.</summary>
    public static bool HasInput() => File.Exists(Environment.GetEnvironmentVariable("GARBEMEX_RECORD_SOURCE") ?? string.Empty);

    /// <summary>The input to record from: the stand-in has one, the source file.</summary>
    public void a(int deviceIndex, bool inputEnabled)
    {
        this.inputDeviceIndex = deviceIndex;
        this.inputEnabled = inputEnabled;
    }

    public void a(EventHandler<RecorderStateEventArgs> handler)
    {
        this.stateChanged += handler;
    }

    public void b(EventHandler<RecorderStateEventArgs> handler)
    {
        this.stateChanged -= handler;
    }

    /// <summary>Whether the wave image is kept up to date (while it is on screen).</summary>
    public void c(bool render)
    {
        this.render = render;
    }

    /// <summary>Stops recording, then ends the current piece (kept if save is set).</summary>
    public void d(bool save)
    {
        this.SetState(RecorderState.eMM_Stop);
        this.EndPiece(save);
    }

    /// <summary>Ends the current piece and starts the next where it ended.</summary>
    public void o()
    {
        this.EndPiece(true);
        if (this.state == RecorderState.eMM_Play)
        {
            this.WriteLive();
        }
    }

    /// <summary>The file that holds the current piece so far while it records.</summary>
    public string LiveFile => Path.Combine(this.outputFolder, "Recording.mp3");

    /// <summary>Seconds recorded in the current piece.</summary>
    public float f() => (float)(this.position - this.pieceStart);

    public RecorderState h() => this.state;

    /// <summary>The wave image of the current piece.</summary>
    public Bitmap l() => this.wave;

    public void Dispose()
    {
        this.StopLive();
        this.clock.Dispose();
        this.wave.Dispose();
    }

    private void SetState(RecorderState value)
    {
        if (this.state != value)
        {
            this.state = value;
            this.lastTick = DateTime.UtcNow;
            this.clock.Change(value == RecorderState.eMM_Play ? 200 : Timeout.Infinite, 200);
            this.stateChanged?.Invoke(this, new RecorderStateEventArgs(value));
        }
    }

    private void Tick()
    {
        DateTime now = DateTime.UtcNow;
        this.position = Math.Min(this.sourceSeconds, this.position + (now - this.lastTick).TotalSeconds);
        this.lastTick = now;
        if (this.render)
        {
            this.DrawWave();
        }
        this.LevelChanged?.Invoke(this, EventArgs.Empty);
        if (this.position >= this.sourceSeconds)
        {
            this.EndPiece(true);
            this.SetState(RecorderState.eMM_Pause);
        }
    }

    /// <summary>Writes the current piece into the live file as the source plays, from where the piece starts.</summary>
    private void WriteLive()
    {
        this.StopLive();
        Directory.CreateDirectory(this.outputFolder);
        string args = string.Format(CultureInfo.InvariantCulture, "-hide_banner -nostdin -loglevel error -y -re -ss {0:0.###} -i \"{1}\" -vn -c:a libmp3lame -b:a 192k \"{2}\"", this.pieceStart, this.source, this.LiveFile);
        this.live = Process.Start(new ProcessStartInfo(CodecNames.FFmpegPath, args) { UseShellExecute = false, CreateNoWindow = true });
    }

    private void StopLive()
    {
        Process writer = Interlocked.Exchange(ref this.live, null);
        if (writer != null)
        {
            if (!writer.HasExited)
            {
                writer.Kill();
            }
            writer.WaitForExit();
            writer.Dispose();
        }
    }

    private void EndPiece(bool save)
    {
        this.StopLive();
        double start = this.pieceStart, length = this.position - start;
        this.pieceStart = this.position;
        if (save && length > 0.5 && this.source != null)
        {
            Directory.CreateDirectory(this.outputFolder);
            string file = Path.Combine(this.outputFolder, "Recording " + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".mp3");
            string args = string.Format(CultureInfo.InvariantCulture, "-hide_banner -nostdin -y -ss {0:0.###} -t {1:0.###} -i \"{2}\" -vn -c:a libmp3lame -b:a 192k \"{3}\"", start, length, this.source, file);
            if (FFmpeg.Run(args, null, null) == 0 && File.Exists(file))
            {
                this.ItemCompleted?.Invoke(this, new ItemEventArgs(file, length));
            }
        }
        this.ClearImage();
    }

    private void ClearImage()
    {
        lock (this)
        {
            using (Graphics g = Graphics.FromImage(this.wave))
            {
                g.Clear(Color.Transparent);
            }
        }
        this.ImageCleared?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Draws the loudness of the last Width points up to the current position.</summary>
    private void DrawWave()
    {
        int end = (int)(this.position * PointsPerSecond);
        lock (this)
        {
            using (Graphics g = Graphics.FromImage(this.wave))
            using (Pen pen = new Pen(Color.FromArgb(0, 160, 230)))
            {
                g.Clear(Color.Transparent);
                for (int x = 0; x < Width; x++)
                {
                    int n = end - Width + x;
                    if (n >= (int)(this.pieceStart * PointsPerSecond) && n < this.levels.Length)
                    {
                        int h = this.levels[n] * (Height / 2) / short.MaxValue;
                        g.DrawLine(pen, x, Height / 2 - h, x, Height / 2 + h);
                    }
                }
            }
        }
    }

    /// <summary>The source's loudness, PointsPerSecond values a second, decoded by ffmpeg.</summary>
    private static short[] ReadLevels(string file)
    {
        string raw = Path.GetTempFileName();
        try
        {
            FFmpeg.Run("-hide_banner -nostdin -y -i \"" + file + "\" -vn -ac 1 -ar 8000 -f s16le \"" + raw + "\"", null, null);
            byte[] data = File.ReadAllBytes(raw);
            const int window = 8000 / PointsPerSecond;
            var levels = new List<short>();
            for (int i = 0; i + 2 * window <= data.Length; i += 2 * window)
            {
                int peak = 0;
                for (int j = 0; j < window; j++)
                {
                    peak = Math.Max(peak, Math.Abs((int)BitConverter.ToInt16(data, i + 2 * j)));
                }
                levels.Add((short)Math.Min(short.MaxValue, peak));
            }
            return levels.ToArray();
        }
        finally
        {
            File.Delete(raw);
        }
    }
}
