// Stand-in for the Syromex.Multimedia media player: plays no sound; it keeps the open file's state,
// position and volume, advances the position on a timer and raises its events. Its video views are
// plain black controls placed in the host window.
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Syromex.Multimedia
{
    public enum PlayerState
    {
        Stopped,
        Playing,
        Paused,
        b = Paused
    }

    public class ViewBounds
    {
        public ViewBounds(Rectangle bounds)
        {
            this.Bounds = bounds;
        }

        public Rectangle Bounds { get; }
    }

    /// <summary>A video surface: a black control in the host window.</summary>
    public class MediaView
    {
        internal readonly Control Surface;

        internal MediaView(IntPtr host, ViewBounds bounds)
        {
            this.Surface = new Control { BackColor = Color.Black, Bounds = bounds.Bounds };
            Control parent = Control.FromHandle(host);
            if (parent != null)
            {
                parent.Controls.Add(this.Surface);
            }
        }

        /// <summary>The surface's window handle.</summary>
        public IntPtr c() => this.Surface.Handle;

        private bool sourceView = true;

        /// <summary>Whether the view shows the source itself (not a copy of another view).</summary>
        public bool e() => this.sourceView;

        /// <summary>Sets whether the view shows the source itself.</summary>
        public void b(bool sourceView)
        {
            this.sourceView = sourceView;
        }
    }

    public class MediaViewManager
    {
        /// <summary>Creates a view in the host window.</summary>
        public MediaView a(IntPtr host, ViewBounds bounds) => new MediaView(host, bounds);

        /// <summary>Releases a view made by the other a().</summary>
        public void a(MediaView view)
        {
            view.Surface.Parent?.Controls.Remove(view.Surface);
            view.Surface.Dispose();
        }
    }

    public class MediaPlayer : IDisposable
    {
        private readonly MediaViewManager views = new MediaViewManager();
        private readonly System.Threading.Timer clock;
        private PlayerState state;
        private DateTime lastTick;
        private int volume = 100;

        public MediaPlayer()
        {
            this.clock = new System.Threading.Timer(s => this.Tick(), null, Timeout.Infinite, Timeout.Infinite);
        }

        public event EventHandler StateChanged;
        public event EventHandler MediaEnded;

        public string FileName { get; private set; }
        public TimeSpan Duration { get; private set; }
        public TimeSpan Position { get; set; }

        public int Volume
        {
            get => this.volume;
            set => this.volume = Math.Max(0, Math.Min(100, value));
        }

        public PlayerState State
        {
            get => this.state;
            private set
            {
                if (this.state != value)
                {
                    this.state = value;
                    this.lastTick = DateTime.UtcNow;
                    this.clock.Change(value == PlayerState.Playing ? 250 : Timeout.Infinite, 250);
                    this.StateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>Opens a file: its length is read from its tags.</summary>
        public void Open(string fileName)
        {
            this.Stop();
            using (TagLib.File file = TagLib.File.Create(fileName))
            {
                this.Duration = file.Properties.Duration;
            }
            this.FileName = fileName;
        }

        public void Play()
        {
            if (this.FileName != null)
            {
                this.State = PlayerState.Playing;
            }
        }

        public void Pause()
        {
            if (this.State == PlayerState.Playing)
            {
                this.State = PlayerState.Paused;
            }
        }

        public void Stop()
        {
            this.State = PlayerState.Stopped;
            this.Position = TimeSpan.Zero;
        }

        /// <summary>The views the player draws into.</summary>
        public MediaViewManager s() => this.views;

        /// <summary>The player's state.</summary>
        public PlayerState c() => this.State;

        /// <summary>Redraws the current frame (there is none here, so the views stay black).</summary>
        public void b(bool force)
        {
        }

        /// <summary>Whether a file is open, so its views must not be painted over.</summary>
        public bool i() => this.FileName != null && this.State != PlayerState.Stopped;

        public void Dispose()
        {
            this.clock.Dispose();
        }

        private void Tick()
        {
            DateTime now = DateTime.UtcNow;
            this.Position += now - this.lastTick;
            this.lastTick = now;
            if (this.Position >= this.Duration)
            {
                this.State = PlayerState.Stopped;
                this.Position = TimeSpan.Zero;
                this.MediaEnded?.Invoke(this, EventArgs.Empty);
                return;
            }
        }
    }
}
