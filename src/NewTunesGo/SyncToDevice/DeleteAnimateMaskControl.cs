using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.SyncToDevice
{
    /// <summary>
    /// A mask laid over a page while items are being deleted: a dimmed cover with "Deleting" and
    /// moving dots, so the page cannot be used meanwhile.
    /// </summary>
    public class DeleteAnimateMaskControl : GUserControl
    {
        private readonly GLabel labDeleting;
        private readonly Timer timer;
        private int dots;

        public DeleteAnimateMaskControl()
        {
            BackColor = Color.FromArgb(160, 255, 255, 255);
            labDeleting = new GLabel { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.FromArgb(81, 81, 81), Font = new Font("Segoe UI", 16f, FontStyle.Regular, GraphicsUnit.Pixel) };
            GControls.Add(labDeleting);
            timer = new Timer { Interval = 400 };
            timer.Tick += (s, e) => ShowText();
            VisibleChanged += (s, e) => timer.Enabled = Visible && timer.Enabled;
        }

        /// <summary>
        /// Starts the animation.
        /// </summary>
        public void method_1()
        {
            dots = 0;
            ShowText();
            timer.Start();
        }

        private void ShowText()
        {
            dots = (dots + 1) % 4;
            labDeleting.Text = ML.GetText("INF_Deleting", "Deleting") + new string('.', dots);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
