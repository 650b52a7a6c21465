// The program's own video window: plays a file or a track list with the media player into a video
// surface, with play/pause and stop.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Syromex.Multimedia;

namespace ZALRELIN.UI.MediaPlay
{
    public class AVPlayForm : Form
    {
        private static AVPlayForm instance;

        private readonly MediaPlayer player = new MediaPlayer();
        private readonly Panel surface = new Panel { Dock = DockStyle.Fill, BackColor = Color.Black };
        private readonly Button btnPlay = new Button { Text = "||", Width = 48, Dock = DockStyle.Left };
        private readonly Button btnStop = new Button { Text = "Stop", Width = 48, Dock = DockStyle.Left };
        private readonly Label lblTitle = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        private MediaView view;

        private AVPlayForm()
        {
            Text = "Player";
            ClientSize = new Size(640, 400);
            Panel bar = new Panel { Dock = DockStyle.Bottom, Height = 32 };
            bar.Controls.Add(lblTitle);
            bar.Controls.Add(btnStop);
            bar.Controls.Add(btnPlay);
            Controls.Add(surface);
            Controls.Add(bar);
            btnPlay.Click += (s, e) =>
            {
                if (player.State == PlayerState.Playing)
                {
                    player.Pause();
                }
                else
                {
                    player.Play();
                }
                btnPlay.Text = player.State == PlayerState.Playing ? "||" : ">";
            };
            btnStop.Click += (s, e) => Stop();
            FormClosing += (s, e) =>
            {
                // The window is kept for the next video: closing only stops and hides it.
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    Stop();
                    Hide();
                }
            };
        }

        public static AVPlayForm GetInstance()
        {
            if (instance == null || instance.IsDisposed)
            {
                instance = new AVPlayForm();
            }
            return instance;
        }

        public static AVPlayForm smethod_2()
        {
            return GetInstance();
        }

        public PlayerState State
        {
            get { return player.State; }
        }

        public bool IsPlaying
        {
            get { return player.State == PlayerState.Playing; }
        }

        /// <summary>
        /// Plays the list's entry at index.
        /// </summary>
        public void LoadPlaylist(IPlaybackSource source, int index, Image cover)
        {
            if (source != null && index >= 0 && index < source.Count)
            {
                method_23(source.GetPath(index));
                lblTitle.Text = source.GetTitle(index);
            }
        }

        /// <summary>
        /// Plays a file.
        /// </summary>
        public void method_23(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }
            if (view == null)
            {
                view = player.s().a(surface.Handle, new ViewBounds(surface.ClientRectangle));
            }
            player.Open(path);
            player.Play();
            lblTitle.Text = Path.GetFileNameWithoutExtension(path);
            btnPlay.Text = "||";
        }

        public void Stop()
        {
            player.Stop();
            btnPlay.Text = ">";
        }
    }
}
