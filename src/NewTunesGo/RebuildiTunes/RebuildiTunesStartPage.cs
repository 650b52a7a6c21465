using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Localization;

namespace NewTunesGo.RebuildiTunes
{
    /// <summary>
    /// The first step of rebuilding iTunes from a device: what it does, and Start, which moves on
    /// to the match-and-copy step with the current device.
    /// </summary>
    public class RebuildiTunesStartPage : RebuildiTunesBasePage
    {
        private readonly Label labTitle = new Label();

        public RebuildiTunesStartPage()
        {
            Panel panel = new Panel { Dock = DockStyle.Fill };
            labTitle.SetBounds(16, 16, 600, 60);
            labTitle.Text = ML.GetText("INF_RebuildiTunesTitle", "Rebuild your iTunes library from a device: the songs, videos and playlists of the device that iTunes lacks are copied into it.");
            Button btnStart = new Button { Text = ML.GetText("INF_Start", "Start"), Bounds = new Rectangle(16, 90, 96, 28) };
            btnStart.Click += (s, e) =>
            {
                CheckDeviceSelected();
                if (AppUtil.CurrentDevice != null)
                {
                    RaiseStepChange(PageKind.MatchCopy, AppUtil.CurrentDevice);
                }
            };
            panel.Controls.AddRange(new Control[] { labTitle, btnStart });
            Controls.Add(panel);
            panel.BringToFront();
        }
    }
}
