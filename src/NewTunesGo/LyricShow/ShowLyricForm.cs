/*
 * Shows the current lyric line in a skinned, topmost strip that has no taskbar button. Callers
 * reach one shared form through GetInstance, set its text through LyricText, and show or hide it.
 * When the form loads it is centred horizontally at the bottom of the primary screen's working
 * area. Dragging the label moves the whole window. The isShow flag follows ShowLyrics, HideLyrics
 * and ToggleVisibility, while Dismiss and HideInstance hide the form and leave the flag as it was.
 */
namespace NewTunesGo.LyricShow
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using WUL.Ctrls;

    public partial class ShowLyricForm : GHostForm
    {
        /// <summary>
        /// Stays null until the first GetInstance call, and HideInstance does nothing while it is
        /// null.
        /// </summary>
        private static ShowLyricForm instance;
        private Bitmap bitmap;
        private GButton btnClose;
        private IContainer components;
        /// <summary>
        /// ToggleVisibility reads this flag, not Visible, to choose between Show and Hide.
        /// </summary>
        private bool isShow;
        private GLabel labText;
        /// <summary>
        /// These are the Win32 values for a left click in the non-client area and for the caption
        /// hit-test code.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xa1;
        private const int HTCAPTION = 2;

        public ShowLyricForm()
        {
            this.InitializeComponent();
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            base.Visible = false;
        }

        /// <summary>
        /// The form is created lazily and created again once the previous one has been disposed, so
        /// the caller never gets a disposed form.
        /// </summary>
        public static ShowLyricForm GetInstance()
        {
            if (instance == null || instance.IsDisposed)
            {
                instance = new ShowLyricForm();
            }
            return instance;
        }

        public static void HideInstance()
        {
            if (instance != null)
            {
                instance.Hide();
            }
        }

        /// <summary>
        /// HideLyrics is used here instead of Dismiss so that isShow is reset and the next toggle
        /// shows the form again.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            DataCollectLogger.LogEmptyEvent("Lyrics_Close");
            AppUtil.IsPaused = false;
            this.HideLyrics();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnClose = new GButton();
            this.labText = new GLabel();
            base.SuspendLayout();
            this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnClose.BackgroundSkin = "BtnHodeLyricForm";
            this.btnClose.Location = new Point(0x36a, 2);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(11, 11);
            this.btnClose.TabIndex = 10;
            this.labText.Font = new Font("Segoe UI", 20f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.labText.ForeColor = Color.White;
            this.labText.Location = new Point(5, 6);
            this.labText.Name = "labText";
            this.labText.Size = new Size(0x360, 0x38);
            this.labText.TextAlign = ContentAlignment.MiddleCenter;
            this.labText.MouseDown += new MouseEventHandler(this.labText_MouseDown);
            base.AllowDragResize = true;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.ClientSize = new Size(0x37e, 0x4c);
            this.Font = new Font("Segoe UI", 8f);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.FullSkin = true;
            base.GControls.Add(this.btnClose);
            base.GControls.Add(this.labText);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "ShowLyricForm";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.SkinName = "LyricSkinForm";
            this.Text = "ShowLyricForm1";
            base.TopMost = true;
            base.Load += new EventHandler(this.ShowLyricForm_Load);
            base.ResumeLayout(false);
        }

        private void labText_MouseDown(object sender, MouseEventArgs e)
        {
            // Mouse capture is released first so that the caption-click message can start a system
            // window move, which makes the label work as a drag handle.
            base.Capture = false;
            SendMessage(base.Handle, WM_NCLBUTTONDOWN, HTCAPTION, 0);
        }

        public void ToggleVisibility()
        {
            if (this.isShow)
            {
                base.Hide();
            }
            else
            {
                base.Show();
            }
            this.isShow = !this.isShow;
        }

        public void HideLyrics()
        {
            base.Hide();
            this.isShow = false;
        }

        public void ShowLyrics()
        {
            base.Show();
            this.isShow = true;
        }

        private void PlaceAboveTaskbar()
        {
            // For example, a 1920-pixel-wide screen and a 900-pixel-wide form give Left = 510, and
            // a working area 1040 high with an 80-high form gives Top = 960.
            base.Left = (Screen.PrimaryScreen.Bounds.Width - base.Width) / 2;
            base.Top = Screen.PrimaryScreen.WorkingArea.Height - base.Height;
        }

        public void Dismiss()
        {
            base.Hide();
        }

        private void OnBodyMouseDown(MouseEventArgs e)
        {
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.OnBodyMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        private void ShowLyricForm_Load(object sender, EventArgs e)
        {
            this.PlaceAboveTaskbar();
        }

        public Bitmap ImageSrc
        {
            get
            {
                return this.bitmap;
            }
            set
            {
                // A null value is ignored and the previous bitmap is kept.
                if (value != null)
                {
                    this.bitmap = value;
                }
            }
        }

        /// <summary>
        /// This property is write-only, so callers that need the current text have no getter to
        /// read it back.
        /// </summary>
        public string LyricText
        {
            set
            {
                this.labText.Text = value;
            }
        }
    }
}
