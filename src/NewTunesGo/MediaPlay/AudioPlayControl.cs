// The program's own player bar: plays the files of a track list (or one file) with the media
// player, shows the title, artist, cover, position and time, and raises stop/pause/resume.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Syromex.Multimedia;
using WUL.Ctrls;

public class AudioPlayControl : GPanel
{
    private static AudioPlayControl instance;

    private readonly MediaPlayer player = new MediaPlayer();
    private readonly Button btnPrev = new Button { Text = "|<", Width = 36, Dock = DockStyle.Left };
    private readonly Button btnPlay = new Button { Text = ">", Width = 36, Dock = DockStyle.Left };
    private readonly Button btnNext = new Button { Text = ">|", Width = 36, Dock = DockStyle.Left };
    private readonly Button btnLyrics = new Button { Text = "Lyrics", Width = 60, Dock = DockStyle.Right };
    private readonly PictureBox picCover = new PictureBox { Width = 48, Dock = DockStyle.Left, SizeMode = PictureBoxSizeMode.Zoom };
    private readonly Label lblTitle = new Label { Dock = DockStyle.Top, Height = 20 };
    private readonly Label lblTime = new Label { Dock = DockStyle.Right, Width = 90, TextAlign = ContentAlignment.MiddleRight };
    private readonly TrackBar trkPosition = new TrackBar { Dock = DockStyle.Fill, TickStyle = TickStyle.None, Maximum = 1000 };
    private readonly Timer timer = new Timer { Interval = 500 };
    private IPlaybackSource source;
    private int index = -1;
    private string playingTitle, playingArtist;

    public event EventHandler StopEventHandler;
    public event EventHandler PauseEventHandler;
    public event EventHandler ResumeEventHandler;

    private AudioPlayControl()
    {
        Height = 56;
        Panel info = new Panel { Dock = DockStyle.Fill };
        info.Controls.Add(trkPosition);
        info.Controls.Add(lblTime);
        info.Controls.Add(lblTitle);
        Controls.Add(info);
        Controls.Add(btnLyrics);
        Controls.Add(picCover);
        Controls.Add(btnNext);
        Controls.Add(btnPlay);
        Controls.Add(btnPrev);
        btnPlay.Click += (s, e) => TogglePlay();
        btnPrev.Click += (s, e) => PlayAt(index - 1);
        btnNext.Click += (s, e) => PlayAt(index + 1);
        trkPosition.Scroll += (s, e) => player.Position = TimeSpan.FromMilliseconds(player.Duration.TotalMilliseconds * trkPosition.Value / 1000);
        player.MediaEnded += (s, e) => BeginInvokeSafe(() => PlayAt(index + 1));
        timer.Tick += (s, e) => ShowPosition();
        btnLyrics.Click += (s, e) => ShowLyrics();
    }

    public static AudioPlayControl GetInstance()
    {
        return instance ?? (instance = new AudioPlayControl());
    }

    public PlayerState State
    {
        get { return player.State; }
    }

    /// <summary>
    /// The file being played, "" when none.
    /// </summary>
    public string CurrentPalyFilePath
    {
        get { return player.State == PlayerState.Stopped ? "" : player.FileName ?? ""; }
    }

    /// <summary>
    /// Queues the list at the entry at index, ready for the play button; music playing goes on.
    /// </summary>
    public void SetPlaylist(IPlaybackSource playlist, int start, Image cover)
    {
        if (player.State != PlayerState.Playing && playlist != null && start >= 0 && start < playlist.Count && File.Exists(playlist.GetPath(start)))
        {
            source = playlist;
            index = start;
            picCover.Image = cover;
            player.Open(playlist.GetPath(start));
            playingTitle = playlist.GetTitle(start);
            playingArtist = playlist.GetArtist(start);
            lblTitle.Text = string.IsNullOrEmpty(playingArtist) ? playingTitle : playingTitle + " - " + playingArtist;
            ShowState();
        }
    }

    /// <summary>
    /// Plays the list from the entry at index.
    /// </summary>
    public void LoadPlaylist(IPlaybackSource playlist, int start, Image cover)
    {
        source = playlist;
        picCover.Image = cover;
        PlayAt(start);
    }

    /// <summary>
    /// Plays one file with its title, singer and cover.
    /// </summary>
    public void PlayFileWithInfo(string path, string title, string singer, Image cover)
    {
        source = null;
        index = -1;
        picCover.Image = cover;
        Play(path, title, singer);
    }

    /// <summary>
    /// Plays a device's media file when it is on this machine's disk.
    /// </summary>
    public void PlayMediaIfAllowed(Device3 device, MediaItem2 media)
    {
        MediaFile2 file = media as MediaFile2;
        if (device != null && file != null && File.Exists(file.bn()))
        {
            PlayFileWithInfo(file.bn(), Path.GetFileNameWithoutExtension(file.bn()), "", null);
        }
    }

    public void SetCurrentIndex(int value)
    {
        index = value;
    }

    /// <summary>
    /// The library track being played, or null.
    /// </summary>
    public ItunesTrack GetCurrentFile()
    {
        string path = CurrentPalyFilePath;
        return path.Length == 0 ? null : LibraryService.GetLibrary().ListRoots().FirstOrDefault(t => t.GetDescription() == path);
    }

    /// <summary>
    /// Stops when the file being played is gone (removed from the library or disk).
    /// </summary>
    public void RefreshFiles()
    {
        if (CurrentPalyFilePath.Length > 0 && !File.Exists(CurrentPalyFilePath))
        {
            Stop();
        }
    }

    /// <summary>
    /// Stops and lets go of the file, so that it can be written.
    /// </summary>
    public void ClearFile()
    {
        Stop();
        source = null;
        index = -1;
        lblTitle.Text = "";
    }

    public void Stop()
    {
        player.Stop();
        timer.Stop();
        ShowState();
        StopEventHandler?.Invoke(this, EventArgs.Empty);
    }

    private void TogglePlay()
    {
        if (player.State == PlayerState.Playing)
        {
            player.Pause();
            PauseEventHandler?.Invoke(this, EventArgs.Empty);
        }
        else if (player.FileName != null)
        {
            player.Play();
            ResumeEventHandler?.Invoke(this, EventArgs.Empty);
        }
        ShowState();
    }

    private void PlayAt(int at)
    {
        if (source == null || at < 0 || at >= source.Count)
        {
            if (source != null)
            {
                Stop();
            }
            return;
        }
        index = at;
        Play(source.GetPath(at), source.GetTitle(at), source.GetArtist(at));
    }

    private void Play(string path, string title, string artist)
    {
        if (!File.Exists(path))
        {
            return;
        }
        player.Open(path);
        player.Play();
        lblTitle.Text = string.IsNullOrEmpty(artist) ? title : title + " - " + artist;
        playingTitle = title;
        playingArtist = artist;
        timer.Start();
        ShowState();
        ResumeEventHandler?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The lyric strip for the track being played: its saved lyrics, else fetched from the lyric sites.
    /// </summary>
    private void ShowLyrics()
    {
        if (player.FileName != null)
        {
            NewTunesGo.LyricShow.ShowLyricForm.GetInstance().ShowTrackLyrics(playingTitle, playingArtist ?? "", player.Duration.TotalSeconds);
        }
    }

    private void ShowState()
    {
        btnPlay.Text = player.State == PlayerState.Playing ? "||" : ">";
        if (source != null)
        {
            source.ShowPlaying(player.State == PlayerState.Stopped ? -1 : index, player.State == PlayerState.Playing);
        }
        ShowPosition();
    }

    private void ShowPosition()
    {
        double total = player.Duration.TotalMilliseconds;
        trkPosition.Value = total <= 0 ? 0 : (int)Math.Min(1000, player.Position.TotalMilliseconds * 1000 / total);
        lblTime.Text = string.Format("{0:mm\\:ss} / {1:mm\\:ss}", player.Position, player.Duration);
    }

    private void BeginInvokeSafe(Action action)
    {
        if (IsHandleCreated)
        {
            BeginInvoke(action);
        }
        else
        {
            action();
        }
    }
}
