using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace ZALRELIN.UI.MessageBoxes
{
    /// <summary>
    /// A mask shown over a device page while its media are read: the device's name, "Loading"
    /// and the percentage read so far.
    /// </summary>
    public class LoadingControl : GUserControl
    {
        private readonly GLabel labLoading;
        private readonly GProgressBar progress;
        private readonly Timer timer;
        private Device3 device;
        private int percentage;

        public LoadingControl(Device3 sourceDevice)
        {
            device = sourceDevice;
            BackColor = Color.White;
            labLoading = new GLabel { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.FromArgb(81, 81, 81), Font = new Font("Segoe UI", 14f, FontStyle.Regular, GraphicsUnit.Pixel) };
            progress = new GProgressBar { Dock = DockStyle.Bottom, Height = 6, Maximum = 100 };
            GControls.Add(labLoading);
            GControls.Add(progress);
            timer = new Timer();
            timer.Tick += (s, e) => ShowText();
        }

        public Device3 Device
        {
            get { return device; }
            set
            {
                device = value;
                ShowText();
            }
        }

        public int ProgressPercentage
        {
            get { return percentage; }
            set
            {
                percentage = value < 0 ? 0 : value > 100 ? 100 : value;
                ShowText();
            }
        }

        /// <summary>
        /// Starts refreshing the text, every interval ticks of 10 ms.
        /// </summary>
        public void method_0(int interval)
        {
            timer.Interval = interval * 10;
            ShowText();
            timer.Start();
        }

        /// <summary>
        /// Stops refreshing.
        /// </summary>
        public void method_2()
        {
            timer.Stop();
        }

        private void ShowText()
        {
            string name = device != null ? device.c().DisplayName : string.Empty;
            labLoading.Text = string.Format(ML.GetText("INF_LoadingDevice", "Loading {0}... {1}%"), name, percentage);
            progress.Value = percentage;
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
