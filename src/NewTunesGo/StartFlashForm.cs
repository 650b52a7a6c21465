/*
 * Shows a borderless splash that paints a numbered PNG sequence from the StartFlash skin folder,
 * with a loading caption whose dots cycle. AnimateTimer advances one frame every 42 ms, playing
 * from frame 0 and then looping over 34 to 48 until the form closes. Static state links it to
 * startup code: Instance is set by the constructor and cleared on close, libraryLoaded is set when
 * the task passed to WatchLibrarySync finishes, and timerElapsed is set 30 seconds after load.
 * Finished turns true once the library is loaded and the loop reaches its last frame.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Common;
using WUL.Ctrls;
using WUL.Engine;
using WUL.Localization;

namespace NewTunesGo
{
    /// <summary>
    /// Start flash form.
    /// </summary>
    public class StartFlashForm : GHostForm
    {
        /// <summary>
        /// Yields two-digit names such as start07.png or start48.png.
        /// </summary>
        private const string FileFormat = "start{0:d2}.png";
        public static bool timerElapsed = false;
        public static bool libraryLoaded = false;
        private IContainer components;
        private System.Windows.Forms.Timer AnimateTimer;
        private GLabel labLoadInfo;
        private System.Windows.Forms.Timer timer1;
        public static StartFlashForm Instance = null;
        private System.Windows.Forms.Timer closeTimer;
        private Image image = null;
        private int frame = 0;
        private static SyncLibraryTaskItem TaskItem;
        private int totalAnimateNum = 48;
        private string loadinfo = "Loading your library";
        private bool finished = false;
        private int idian = 0;
        private string dian = ".";

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AnimateTimer = new System.Windows.Forms.Timer(this.components);
            this.labLoadInfo = new WUL.Ctrls.GLabel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // AnimateTimer
            // 
            this.AnimateTimer.Enabled = true;
            this.AnimateTimer.Interval = 42;
            this.AnimateTimer.Tick += new System.EventHandler(this.AnimateTimer_Tick);
            // 
            // labLoadInfo
            // 
            this.labLoadInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labLoadInfo.AutoSize = true;
            this.labLoadInfo.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labLoadInfo.ForeColor = System.Drawing.Color.Black;
            this.labLoadInfo.Location = new System.Drawing.Point(138, 268);
            this.labLoadInfo.Name = "labLoadInfo";
            this.labLoadInfo.Size = new System.Drawing.Size(56, 17);
            this.labLoadInfo.TabIndex = 1;
            this.labLoadInfo.Text = "Loading";
            this.labLoadInfo.Visible = false;
            // 
            // timer1
            // 
            this.timer1.Interval = 30000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // StartFlashForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(332, 332);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.FullSkin = true;
            this.GControls.Add(this.labLoadInfo);
            this.Name = "StartFlashForm";
            this.ShowInTaskbar = false;
            this.SkinName = "FlashSkinForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FlashForm";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.StartFlashForm_Paint);
            this.ResumeLayout(false);

        }

        public StartFlashForm()
        {
            InitializeComponent();
            loadinfo = ML.GetText("INF_LoadingLibrary", "Loading");
            labLoadInfo.Text = loadinfo + "...";
            labLoadInfo.Left = (this.Width - labLoadInfo.Width) / 2;
            Icon = GetAppIcon();
            Instance = this;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Height = DpiScaler.Scale(342);
            Width = DpiScaler.Scale(342);
            labLoadInfo.Left = (342 - labLoadInfo.Width) / 2 + DpiScaler.Scale(10);
            labLoadInfo.Top = 342 - DpiScaler.Scale(75);
            // Frame 0 is loaded before the first tick so the splash paints at once. timer1 starts
            // only here, so its 30 seconds count from load.
            this.RefreshBitmap(0);
            timer1.Enabled = true;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            Instance = null;
        }

        public void ScheduleClose(int delay)
        {
            Logger.b("StartFlashForm CloseDelay", ZALRELIN.Common.LogLevel.Info);
            // A zero delay closes at once. Any other delay starts a one-shot timer, and while that
            // timer is pending, later calls are ignored along with their delay.
            if (delay == 0)
            {
                Logger.b("StartFlashForm CloseDelay", ZALRELIN.Common.LogLevel.Info);
                Close();//delay is 0 close
                return;
            }
            if (closeTimer == null)//delay>0,set delay min timer
            {
                Logger.b("StartFlashForm CloseDelay delay >0", ZALRELIN.Common.LogLevel.Info);
                closeTimer = new System.Windows.Forms.Timer();
                closeTimer.Interval = delay;
                closeTimer.Tick += closeTimer_Tick;
                closeTimer.Start();
            }
        }

        private void closeTimer_Tick(object sender, EventArgs e)
        {
            Logger.b("StartFlashForm CloseFlashFormTick Close", ZALRELIN.Common.LogLevel.Info);
            // The timer is stopped and disposed before Close so it cannot tick again.
            if (closeTimer != null)
            {
                closeTimer.Stop();
                closeTimer.Dispose();
                closeTimer = null;
            }
            Close();
        }

        public static void CloseWithDelay(int delay)
        {
            // Instance is cleared before scheduling, so a repeat call finds null and returns,
            // keeping the first delay.
            StartFlashForm formReference = Instance;
            if (formReference == null) return;
            Instance = null;
            formReference.ScheduleClose(delay);
        }

        public static void WatchLibrarySync(SyncLibraryTaskItem taskItem)
        {
            TaskItem = taskItem;
            // The handler is attached before SyncLibrary runs, so a finish raised during that call
            // still sets libraryLoaded.
            TaskItem.TaskFinished += TaskFinished;
            TaskItem.SyncLibrary();
        }
        private static void TaskFinished(object sender, TaskEventArgs3 e)
        {
            libraryLoaded = true;
        }
        void ImageDispose()
        {
            // The field is cleared before Dispose so Paint never draws a disposed image.
            Image hold = image;
            if (hold != null)
            {
                image = null;
                hold.Dispose();
            }
        }

        private void RefreshBitmap(int animateImageIndex)
        {
            // Tested on the raw index before the wrap, so with the library loaded both 48 and the
            // 49 that wraps set finished.
            if (libraryLoaded == true)
            {
                if (animateImageIndex >= totalAnimateNum)
                {
                    finished = true;
                }
            }
            const int _ResetAnimateImage = 34;
            // Example: frame 49 becomes 34 and the next tick continues at 35, so frames 34 to 48
            // repeat.
            if (animateImageIndex > totalAnimateNum)
            {
                animateImageIndex = _ResetAnimateImage;
            }
            // The caption shows only on frames 35 to 48, and idian steps once per such frame. The
            // suffix becomes one, two and three dots at 20, 40 and 60. Past 80 it resets to 0 with
            // no dots.
            if (animateImageIndex > _ResetAnimateImage)
            {
                labLoadInfo.Visible = true;
                idian++;
                if (idian > 80)
                {
                    idian = 0;
                    dian = "";
                }
                if (idian == 20)
                {
                    dian = ".";
                }
                else if (idian == 40)
                {
                    dian = "..";
                }
                else if (idian == 60)
                {
                    dian = "...";
                }
                labLoadInfo.Text = loadinfo + dian;
            }
            frame = animateImageIndex;
            // The old image is released before the next one loads. If a load fails, the animation
            // stops with no image, so Paint draws nothing.
            ImageDispose();

            string imagePath = string.Empty;
            try
            {
                imagePath = Path.Combine("StartFlash", string.Format(FileFormat, animateImageIndex));
                image = SkinEngine.LoadImage(imagePath);
            }
            catch (Exception)
            {
                AnimateTimer.Stop();
                return;
            }
            Invalidate();

        }
        private void AnimateTimer_Tick(object sender, EventArgs e)
        {
            frame++;
            RefreshBitmap(frame);
        }

        private void StartFlashForm_Paint(object sender, PaintEventArgs e)
        {
            if (image != null)
            {
                // Draws at the image's own size from the top-left corner.
                e.Graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
            }
        }

        [Browsable(false)]
        public bool Finished
        {
            get { return finished; }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            timerElapsed = true;
            timer1.Enabled = false;
        }
    }
}
