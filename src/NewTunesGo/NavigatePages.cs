using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Configuration;
using WUL.Localization;
using ZALRELIN.Device;

namespace NewTunesGo
{
    /// <summary>A page of the main window with a title and a Back button that raises PageExit.</summary>
    public class TitledPage : GUserControl
    {
        protected readonly GPanel Body = new GPanel { Dock = DockStyle.Fill, BackColor = Color.White };

        public TitledPage(string title)
        {
            this.BackColor = Color.White;
            this.Controls.Add(this.Body);
            var bar = new GPanel { Dock = DockStyle.Top, Height = 44, BackColor = Color.FromArgb(245, 245, 245) };
            var back = new GButton { Text = ML.GetText("INF_Back", "Back"), Bounds = new Rectangle(8, 8, 70, 28), Name = "btnBack", UseSysBackground = true };
            back.Click += delegate { this.PageExit?.Invoke(this, EventArgs.Empty); };
            bar.Controls.Add(back);
            bar.Controls.Add(new GLabel { Text = title, AutoSize = true, Location = new Point(90, 12), Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold) });
            this.Controls.Add(bar);
        }

        /// <summary>Raised by Back: the window returns to the page shown before.</summary>
        public event EventHandler PageExit;

        protected Control AddRow(string label, Control field, int row)
        {
            this.Body.Controls.Add(new Label { Text = label, Bounds = new Rectangle(24, 20 + row * 36, 200, 22) });
            field.Location = new Point(230, 18 + row * 36);
            if (field.Width < 120 && !(field is CheckBox))
            {
                field.Width = 360;
            }
            this.Body.Controls.Add(field);
            return field;
        }

        protected GButton AddButton(string text, int x, int y, EventHandler click)
        {
            var button = new GButton { Text = text, Bounds = new Rectangle(x, y, 120, 30), UseSysBackground = true };
            button.Click += click;
            this.Body.Controls.Add(button);
            return button;
        }
    }

    /// <summary>The old home page: one button per tool page, and the way back to the four areas.</summary>
    public class MainNavigatePage : GUserControl
    {
        public MainNavigatePage()
        {
            this.BackColor = Color.FromArgb(232, 232, 232);
            string[] names = { ML.GetText("INF_TransferiTunesToDevice", "Transfer iTunes to Device"), ML.GetText("INF_CleanUpiTunes", "Clean up iTunes"), ML.GetText("INF_DiscoverMusic", "Discover Music"), ML.GetText("INF_RebuildiTunes", "Rebuild iTunes Library") };
            PageType[] pages = { PageType.DeviceNavigatePage, PageType.CleanUpiTunesNavigatePage, PageType.DiscoverMusicPage, PageType.RebuildiTunesPage };
            for (int i = 0; i < pages.Length; i++)
            {
                PageType page = pages[i];
                var button = new GButton { Text = names[i], Name = "btn" + page, Bounds = new Rectangle(40 + i * 200, 60, 180, 120), UseSysBackground = true };
                button.Click += delegate { this.pageChangeEventHandle?.Invoke(this, page, null); };
                this.Controls.Add(button);
            }
            var home = new GButton { Text = ML.GetText("INF_Home", "Home"), Bounds = new Rectangle(40, 210, 180, 32), UseSysBackground = true };
            home.Click += delegate { TunesGoForm.Instance.ShowTopNavigation(); };
            this.Controls.Add(home);
        }

        public event PageActionHandler pageChangeEventHandle;
    }

    /// <summary>The About page: the program's name and version, the home page and the update check.</summary>
    public class AboutPage : TitledPage
    {
        public AboutPage() : base(ML.GetText("INF_About", "About"))
        {
            this.Body.Controls.Add(new GLabel { Name = "labName", Text = Application.ProductName, AutoSize = true, Location = new Point(24, 24), Font = new Font(FontFamily.GenericSansSerif, 16f, FontStyle.Bold) });
            this.Body.Controls.Add(new GLabel { Name = "labVersion", Text = string.Format(ML.GetText("INF_Version", "Version: {0}"), Application.ProductVersion), AutoSize = true, Location = new Point(24, 64) });
            this.AddButton(ML.GetText("INF_Homepage", "Home page"), 24, 100, delegate { new AboutForm().ShowDialog(this); });
            this.AddButton(ML.GetText("INF_CheckUpdate", "Check for Updates"), 160, 100, delegate { UpdateChecker.CheckForUpdates(this.FindForm(), Marker.Marker1, ((AppPaths.IAppConfigValues)AppServices.a.GetConfig()).GetPid().ToString(), LicenseChecker.GetRegisteredEmail()); });
        }
    }
}

namespace NewTunesGo.Preferences
{
    /// <summary>
    /// The preferences: language, download format and folder, recording folder and logging, read
    /// from the program's settings and written back by Save.
    /// </summary>
    public class PreferencesPage : TitledPage
    {
        private readonly TextBox txtLanguage = new TextBox { Name = "txtLanguage" };
        private readonly CheckBox chkMp3 = new CheckBox { Name = "chkMp3", AutoSize = true };
        private readonly TextBox txtDownloadPath = new TextBox { Name = "txtDownloadPath" };
        private readonly TextBox txtRecordPath = new TextBox { Name = "txtRecordPath" };
        private readonly CheckBox chkDebugLog = new CheckBox { Name = "chkDebugLog", AutoSize = true };

        public PreferencesPage() : base(ML.GetText("INF_Preferences", "Preferences"))
        {
            this.AddRow(ML.GetText("INF_Language", "Language"), this.txtLanguage, 0);
            this.AddRow(ML.GetText("INF_DownloadMp3", "Download music as MP3"), this.chkMp3, 1);
            this.AddRow(ML.GetText("INF_DownloadFolder", "Download folder"), this.txtDownloadPath, 2);
            this.AddRow(ML.GetText("INF_RecordFolder", "Recording folder"), this.txtRecordPath, 3);
            this.AddRow(ML.GetText("INF_DebugLog", "Write a debug log"), this.chkDebugLog, 4);
            this.AddButton(ML.GetText("INF_Save", "Save"), 230, 210, delegate { this.SaveSettings(); });
            this.LoadSettings();
        }

        /// <summary>Fills the fields from the settings.</summary>
        public void LoadSettings()
        {
            AppServices settings = AppServices.a;
            IniConfig store = AppServices.Settings;
            this.txtLanguage.Text = settings != null ? ((AppPaths.IAppConfigValues)settings.GetConfig()).GetLanguage() : store.ReadValue("Config", "Language", "English");
            this.chkMp3.Checked = settings == null || settings.e().c();
            this.txtDownloadPath.Text = settings != null ? settings.e().SavePath : store.ReadValue("Download", "SavePath", string.Empty);
            this.txtRecordPath.Text = store.ReadValue("Record", "OutputPath", settings != null ? settings.j().f() : string.Empty);
            this.chkDebugLog.Checked = settings != null && settings.GetLogs().IsDebugLogEnabled();
        }

        /// <summary>Writes the fields to the settings file; empty folders keep their earlier values.</summary>
        public void SaveSettings()
        {
            IniConfig store = AppServices.Settings;
            if (this.txtLanguage.Text.Trim().Length > 0)
            {
                store.WriteValue("Config", "Language", this.txtLanguage.Text.Trim());
            }
            store.WriteBool("Download", "Mp3", this.chkMp3.Checked);
            if (this.txtDownloadPath.Text.Trim().Length > 0)
            {
                store.WriteValue("Download", "SavePath", this.txtDownloadPath.Text.Trim());
            }
            if (this.txtRecordPath.Text.Trim().Length > 0)
            {
                store.WriteValue("Record", "OutputPath", this.txtRecordPath.Text.Trim());
            }
            store.WriteBool("Log", "Debug", this.chkDebugLog.Checked);
            DataCollectLogger.LogEmptyEvent("Preferences_Save");
        }
    }
}

namespace NewTunesGo.FeedBack
{
    /// <summary>The feedback page: it opens the feedback form, which sends the message with the log.</summary>
    public class FeedbackPage : TitledPage
    {
        private readonly GLabel lbState = new GLabel { AutoSize = true, Location = new Point(24, 70) };

        public FeedbackPage() : base(ML.GetText("INF_Feedback", "Feedback"))
        {
            this.Body.Controls.Add(new GLabel { Text = ML.GetText("INF_FeedbackIntro", "Tell us about a problem or an idea."), AutoSize = true, Location = new Point(24, 24) });
            this.AddButton(ML.GetText("INF_Feedback", "Feedback"), 24, 100, delegate { this.OpenForm(); });
            this.Body.Controls.Add(this.lbState);
        }

        /// <summary>Resets the page each time it is opened.</summary>
        public void InitPage()
        {
            this.lbState.Text = string.Empty;
        }

        private void OpenForm()
        {
            DataCollector.RecordFeedback(AppUtil.CurrentDevice);
            using (var form = new ZALRELIN.UI.Main.FeedBackForm())
            {
                form.ShowDialog(this);
                this.lbState.Text = form.FeedbackState.ToString();
            }
        }
    }
}

namespace NewTunesGo.SyncToDevice
{
    /// <summary>
    /// Transfer iTunes to a device: the connected device's transfer page, or a note to connect one.
    /// ResetPage picks the current (or first) device again.
    /// </summary>
    public class DeviceNavigatePage : GUserControl
    {
        private readonly GPageControl pages = new GPageControl { Dock = DockStyle.Fill };
        private readonly GLabel lbNoDevice = new GLabel { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        private SyncToDevicePage syncPage;
        private Device3 device;

        public DeviceNavigatePage()
        {
            this.BackColor = Color.White;
            this.Controls.Add(this.pages);
            var bar = new GPanel { Dock = DockStyle.Top, Height = 44, BackColor = Color.FromArgb(245, 245, 245) };
            var back = new GButton { Text = ML.GetText("INF_Back", "Back"), Bounds = new Rectangle(8, 8, 70, 28), UseSysBackground = true };
            back.Click += delegate { this.pageChangeEventHandle?.Invoke(this, PageType.MainNavigatePage, null); };
            var feedback = new GButton { Text = ML.GetText("INF_DeviceNotFound", "Device not recognized?"), Bounds = new Rectangle(90, 8, 180, 28), UseSysBackground = true };
            feedback.Click += delegate { this.FeedBack?.Invoke(this, EventArgs.Empty); };
            bar.Controls.Add(back);
            bar.Controls.Add(feedback);
            this.Controls.Add(bar);
            this.lbNoDevice.Text = ML.GetText("INF_ConnectDevice", "Connect your iPhone, iPad, iPod or Android device to this computer with a USB cable.");
            var empty = new GPanel();
            empty.Controls.Add(this.lbNoDevice);
            this.pages.Pages.Add(empty);
            this.pages.ActivePage = empty;
        }

        public event PageActionHandler pageChangeEventHandle;

        public event EventHandler FeedBack;

        /// <summary>No transfer is running.</summary>
        public bool AllTaskFinished
        {
            get { return !AppUtil.IsBusy; }
        }

        public void ResetPage()
        {
            // A current device that went counts as none: the main window hears of it after this page.
            Device3 current = AppUtil.CurrentDevice != null && AppUtil.CurrentDevice.a().f() ? AppUtil.CurrentDevice : null;
            if (current == null && DeviceManager.d().g() > 0)
            {
                current = DeviceManager.d()[0];
            }
            if (current == null)
            {
                this.pages.ActivePage = this.pages.Pages[0];
                return;
            }
            if (current != this.device || this.syncPage == null)
            {
                if (this.syncPage != null)
                {
                    this.pages.Pages.Remove(this.syncPage);
                    this.syncPage.Dispose();
                }
                this.device = current;
                this.syncPage = new SyncToDevicePage(current);
                this.pages.Pages.Add(this.syncPage);
                this.syncPage.Dock = DockStyle.Left;
            }
            else
            {
                // The page kept for the device reads it again: a sync from the Device Manager may have changed it.
                this.syncPage.RefreshPlaylists();
            }
            this.pages.ActivePage = this.syncPage;
        }
    }
}
