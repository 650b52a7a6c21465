/*
 * A page where a user pastes or types a web address, starts a download task for it, and watches
 * the list of download tasks. The constructor builds the controls, applies localized text and,
 * when the clipboard holds text matching the URL pattern, copies it into the address box. Clicking
 * Download checks a quota, wraps a new DownloadTaskItem in a list row inserted at the top,
 * registers the task with the shared TaskManager, starts it, logs the host and clears the
 * clipboard. On Load the list is rebuilt from the download tasks TaskManager already holds. The
 * Home button raises the page-change event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using WUL.Ctrls;
using NewTunesGo.DiscoverMusic;
using WUL.Localization;
using ZALRELIN.TaskManagement;
using ZALRELIN.UI.Download;
using System.Text.RegularExpressions;



namespace NewTunesGo.DiscoverMusic
{
    [ToolboxItem(true)]
    public class DiscoverMusicPage : GUserControl
    {
        /// <summary>
        /// Backing delegate for PageChangeEventHandle; it is read and invoked by btnHome_Click.
        /// </summary>
        private PageActionHandler pageChanged;
        private IContainer components;
        private GTextBox tboxOnlineMusicUrl;
        private GButton btnDownload;
        private GPanel gPanel1;
        private GPanel gPanel2;
        private GButton btnHome;
        private GImage imgSpiteLine;
        private GLabel lbtitle;
        private GImage imgWatermark;
        private GCustomListView lvDownloadlist;
        private Regex urlreg = new Regex(@"(http|ftp|https):\/\/[\w\-_]+(\.[\w\-_]+)+([\w\-\.,@?^=%&amp;:/~\+#]*[\w\-\@?^=%&amp;/~\+#])?");
       
        public DiscoverMusicPage()
        {
            // Must run first, because ApplyLanguage and PasteUrlFromClipboard write to the
            // controls it creates.
            InitializeComponent();
            this.ApplyLanguage();
            this.PasteUrlFromClipboard();
        }
     
        private void ApplyLanguage()
        {
            // Replaces the designer's fixed texts with the ML.GetText results for these keys.
            this.lbtitle.Text = ML.GetText("INF_DownloadYouTubeTitle", "YouTube to iTunes");
            this.tboxOnlineMusicUrl.PlaceHolderText = ML.GetText("INF_DownloadYouTubeWatermark", "Paste YouTube URL here to download MP3");
            this.btnDownload.Text = ML.GetText("INF_DownloadBtnText", "Download");
        }

        public void PasteUrlFromClipboard()
        {
            // GetDataObject can return null, and not every clipboard item carries text, so both
            // are checked before reading.
            IDataObject dataObject = Clipboard.GetDataObject();
            if (dataObject != null && dataObject.GetDataPresent(DataFormats.Text))
            {
                string url = (String)dataObject.GetData(DataFormats.Text);
                // Text that does not match leaves the box and the button as they were.
                if (string.IsNullOrEmpty(url) || !urlreg.IsMatch(url))
                {
                    return;
                }
                this.tboxOnlineMusicUrl.Text = url;
                this.btnDownload.Enabled = true;
            }
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {

            try
            {
                string url = string.Empty;
                url = this.tboxOnlineMusicUrl.Text;
                int num;
                // When this returns false, nothing is created and the list is unchanged.
                if (!RegistrationManager.TryConsumeQuota("DownMp3FromYoutube", 1, out num, this, ZALRELIN.UI.Main.TrialType.PluginDownload, false))
                {
                    return;
                }
                DownloadTaskItem taskItem = new DownloadTaskItem(url, url, WebBrowserHelper.UserAgent(), string.Empty, string.Empty);
                OnlineResourcesItem item = new OnlineResourcesItem(taskItem);
                item.deleteAllEvent += new BoolActionHandler(this.DeleteAllResources);
                // Index 0 puts the newest task on top, while LoadTasks appends rows in TaskManager
                // order.
                this.lvDownloadlist.Items.Insert(0, item);
                TaskManager.Instance.GetTasks().AddItem(taskItem);
                // Unregistered users are charged one count after the task is registered and before
                // it starts.
                if (!RegistrationManager.IsRegistered())
                {
                    RegistrationManager.ConsumeCount("DownMp3FromYoutube", 1);
                }
                taskItem.Start();
                // LogWebsite reads the address box, so it must run before ClearClipboardUrl, which
                // can empty it.
                this.LogWebsite();
                this.imgWatermark.Visible = false;
                this.ClearClipboardUrl();
            }
            catch (Exception ex)
            {
                // Any failure is only traced, so steps that already ran, such as inserting the
                // row, stay in effect.
                Trace.WriteLine(ex);
            }
        }
        private void ClearClipboardUrl()
        {
            IDataObject dataObject = Clipboard.GetDataObject();
            if (dataObject != null && dataObject.GetDataPresent(DataFormats.Text))
            {
                String url = (String)dataObject.GetData(DataFormats.Text);
                // Clears only when the clipboard text equals the box text exactly, so the next
                // page built does not prefill the same address again.
                if (!string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(this.tboxOnlineMusicUrl.Text))
                {
                    if (url == this.tboxOnlineMusicUrl.Text)
                    {
                        this.tboxOnlineMusicUrl.Text = string.Empty;
                        Clipboard.Clear();
                    }

                }
            }

        }

        private void LogWebsite()
        {
            if (string.IsNullOrEmpty(this.tboxOnlineMusicUrl.Text))
            {
                return;
            }
            try
            {
                Uri uri = new Uri(this.tboxOnlineMusicUrl.Text);
                DataCollectLogger.LogEvent("Website", "Website", uri.Host);
            }
            catch (Exception ex)
            {
               
                Trace.WriteLine(string.Format("Error Url:{0} exception {1}", this.tboxOnlineMusicUrl.Text, ex));
            }
        }
        public event PageActionHandler PageChangeEventHandle
        {
            add
            {
                // Delegates are immutable, so adding builds a new combined delegate and stores it
                // only if the field still holds the snapshot; when another thread changed it
                // first, the loop retries with that newer value.
                PageActionHandler current = this.pageChanged;
                PageActionHandler previous;
                do
                {
                    previous = current;
                    PageActionHandler combined = (PageActionHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<PageActionHandler>(ref this.pageChanged, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                // Same compare-and-retry loop as add, using Delegate.Remove.
                PageActionHandler current = this.pageChanged;
                PageActionHandler previous;
                do
                {
                    previous = current;
                    PageActionHandler combined = (PageActionHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<PageActionHandler>(ref this.pageChanged, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }
        private void btnHome_Click(object sender, EventArgs e)
        {
            // With no subscribers the delegate is null. The home button is passed as sender, with
            // MainNavigatePage and a null third argument.
            if (this.pageChanged != null)
            {
                this.pageChanged(sender, PageType.MainNavigatePage, null);
            }

        }

        private void DiscoverMusicPage_Load(object sender, EventArgs e)
        {
            this.LoadTasks();

            // Hides the watermark when LoadTasks found at least one download task.
            if (this.lvDownloadlist.Items.Count >= 1)
            {
                this.imgWatermark.Visible = false;
            }            

        }

        /// <summary>
        /// Each pass takes the first row. The loop ends only once DeleteTask calls have removed
        /// rows until Count reaches zero; deleteFiles is passed on to each row unchanged.
        /// </summary>
        public void DeleteAllResources(bool deleteFiles = false)
        {
            this.lvDownloadlist.BeginUpdate();
            // EndUpdate sits in finally so drawing resumes even if a deletion throws.
            try
            {
                while (this.lvDownloadlist.Items.Count > 0)
                {
                    OnlineResourcesItem item = this.lvDownloadlist.Items[0] as OnlineResourcesItem;
                    if (item != null)
                    {
                        item.DeleteTask(deleteFiles);
                    }
                }
            }
            finally
            {
                this.lvDownloadlist.EndUpdate();
            }
        }

        private void LoadTasks()
        {
            TaskManager manager = TaskManager.Instance;
            this.lvDownloadlist.BeginUpdate();
            // The read lock keeps the task collection steady during the foreach; it is released in
            // finally, before EndUpdate.
            manager.GetTasks().AcquireReadLock();
            try
            {
                this.lvDownloadlist.Items.Clear();
                foreach (TaskItem current in manager.GetTasks())
                {
                    // Tasks of other types are skipped and get no row.
                    DownloadTaskItem downloadTaskItem = current as DownloadTaskItem;
                    if (downloadTaskItem != null)
                    {
                        OnlineResourcesItem item = new OnlineResourcesItem(downloadTaskItem);
                        item.deleteAllEvent += new BoolActionHandler(this.DeleteAllResources);
                        // A restored task may already be running or finished, so the row's status
                        // is refreshed before it is shown.
                        item.UpdateStatus();
                        this.lvDownloadlist.Items.Add(item);
                    }
                }
            }
            finally
            {
                manager.GetTasks().ReleaseReadLock();
                this.lvDownloadlist.EndUpdate();
            }
        }
        private void tboxOnlineMusicUrl_TextChanged(object sender, EventArgs e)
        {
            // Runs for typed and programmatic text alike, so the button's state always follows the
            // current box contents.
            if (!string.IsNullOrEmpty(this.tboxOnlineMusicUrl.Text) && urlreg.IsMatch(this.tboxOnlineMusicUrl.Text))
            {
                this.btnDownload.Enabled = true;
                return;
            }
            this.btnDownload.Enabled = false;
        }

        private void lvDownloadlist_GControlRemoved(object sender, GControlEventArgs e)
        {
            // Once the last row is gone, the watermark returns and striping is turned off.
            if (this.lvDownloadlist.Items.Count <= 0)
            {
                this.imgWatermark.Visible = true;
                this.lvDownloadlist.ShowZebras = false;

            }
        }

        private void lvDownloadlist_GControlAdded(object sender, GControlEventArgs e)
        {
            if (this.lvDownloadlist.Items.Count > 0)
            {
                this.lvDownloadlist.ShowZebras = true;
                this.imgWatermark.Visible = false;
            }
        }

        private void lvDownloadlist_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete removes only the selected row, through RemoveItem.
            if (e.KeyCode == Keys.Delete && this.lvDownloadlist.SelectedItem != null)
            {
                OnlineResourcesItem selectedItem = this.lvDownloadlist.SelectedItem as OnlineResourcesItem;
                if (selectedItem != null)
                {
                    selectedItem.RemoveItem();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 320 by 605 layout with 75 pixels of top padding for the title area, and the
        /// Download button starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.tboxOnlineMusicUrl = new GTextBox();
            this.btnDownload = new GButton();
            this.gPanel1 = new GPanel();
            this.lvDownloadlist = new GCustomListView();
            this.imgWatermark = new GImage();
            this.gPanel2 = new GPanel();
            this.btnHome = new GButton();
            this.imgSpiteLine = new GImage();
            this.lbtitle = new GLabel();
            this.gPanel1.SuspendLayout();
            ((ISupportInitialize)(this.imgWatermark)).BeginInit();
            this.gPanel2.SuspendLayout();
            ((ISupportInitialize)(this.imgSpiteLine)).BeginInit();
            this.SuspendLayout();
            // 
            // tboxOnlineMusicUrl
            // 
            this.tboxOnlineMusicUrl.AutoSize = false;
            this.tboxOnlineMusicUrl.Font = new Font("Segoe UI Semibold", 13F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.tboxOnlineMusicUrl.ForeColor = Color.FromArgb(64, 64, 64);
            this.tboxOnlineMusicUrl.Location = new Point(14, 87);
            this.tboxOnlineMusicUrl.Name = "tboxOnlineMusicUrl";
            this.tboxOnlineMusicUrl.Padding = new Padding(5, 3, 0, 0);
            this.tboxOnlineMusicUrl.PlaceHolderText = "Paste YouTube URL here to Download MP3";
            this.tboxOnlineMusicUrl.PlaceHolderTextColor = Color.FromArgb(170, 170, 170);
            this.tboxOnlineMusicUrl.Size = new Size(292, 30);
            this.tboxOnlineMusicUrl.TabStop = true;
            this.tboxOnlineMusicUrl.TextChanged += new EventHandler(this.tboxOnlineMusicUrl_TextChanged);
            // 
            // btnDownload
            // 
            this.btnDownload.Enabled = false;
            this.btnDownload.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            this.btnDownload.ForeColor = Color.White;
            this.btnDownload.Location = new Point(50, 132);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new Size(220, 28);
            this.btnDownload.Text = "Download";
            this.btnDownload.Click += new EventHandler(this.btnDownload_Click);
            // 
            // gPanel1
            // 
            this.gPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gPanel1.BorderColor = Color.White;
            this.gPanel1.GControls.Add(this.lvDownloadlist);
            this.gPanel1.GControls.Add(this.imgWatermark);
            this.gPanel1.Location = new Point(0, 172);
            this.gPanel1.Margin = new Padding(0);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new Size(320, 373);
            // 
            // lvDownloadlist
            // 
            this.lvDownloadlist.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvDownloadlist.BackColor = Color.Transparent;
            this.lvDownloadlist.BorderColor = Color.Transparent;
            this.lvDownloadlist.BorderStyle = BorderStyle.None;
            this.lvDownloadlist.Dock = DockStyle.Fill;
            this.lvDownloadlist.EvenLineColor = Color.White;
            this.lvDownloadlist.FixedItemSize = 50;
            this.lvDownloadlist.FrameSelectionBorderColor = Color.FromArgb(224, 242, 255);
            this.lvDownloadlist.GridLines = ListViewGridLines.Horizontal;
            this.lvDownloadlist.GridLinesColor = Color.FromArgb(244, 243, 244);
            this.lvDownloadlist.HeaderStyle = ColumnHeaderStyle.None;
            this.lvDownloadlist.HighlightBackColor = Color.FromArgb(235, 250, 231);
            this.lvDownloadlist.HighlightForeColor = Color.FromArgb(45, 45, 45);
            this.lvDownloadlist.HighlightNoFocusBackColor = Color.FromArgb(235, 250, 231);
            this.lvDownloadlist.HighlightNoFocusForeColor = Color.FromArgb(45, 45, 45);
            this.lvDownloadlist.HotlightBackColor = Color.FromArgb(235, 250, 231);
            this.lvDownloadlist.HotlightForeColor = Color.FromArgb(45, 45, 45);
            this.lvDownloadlist.Location = new Point(0, 0);
            this.lvDownloadlist.Name = "lvDownloadlist";
            this.lvDownloadlist.OddLineColor = Color.FromArgb(244, 243, 244);
            this.lvDownloadlist.OutlineColor = Color.Empty;
            this.lvDownloadlist.Size = new Size(320, 373);
            this.lvDownloadlist.TabIndex = 1;
            this.lvDownloadlist.TabStop = true;
            this.lvDownloadlist.GControlAdded += new GControlEventHandler(this.lvDownloadlist_GControlAdded);
            this.lvDownloadlist.GControlRemoved += new GControlEventHandler(this.lvDownloadlist_GControlRemoved);
            this.lvDownloadlist.KeyDown += new KeyEventHandler(this.lvDownloadlist_KeyDown);
            // 
            // imgWatermark
            // 
            this.imgWatermark.Anchor = AnchorStyles.Top;
            this.imgWatermark.Location = new Point(50, 103);
            this.imgWatermark.Name = "imgWatermark";
            this.imgWatermark.Size = new Size(210, 100);
            this.imgWatermark.SkinName = "imgWatermark";
            // 
            // gPanel2
            // 
            this.gPanel2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gPanel2.BackColor = Color.FromArgb(240, 240, 240);
            this.gPanel2.BackgroundSkin = "pnlBotton";
            this.gPanel2.GControls.Add(this.btnHome);
            this.gPanel2.Location = new Point(0, 545);
            this.gPanel2.Margin = new Padding(0);
            this.gPanel2.Name = "gPanel2";
            this.gPanel2.Size = new Size(320, 60);
            // 
            // btnHome
            // 
            this.btnHome.BackgroundSkin = "BtnHomeFrame";
            this.btnHome.GlyphSkin = "BtnHomeIcon";
            this.btnHome.Location = new Point(110, 15);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new Size(100, 31);
            this.btnHome.Click += new EventHandler(this.btnHome_Click);
            // 
            // imgSpiteLine
            // 
            this.imgSpiteLine.Location = new Point(-1, 75);
            this.imgSpiteLine.Name = "imgSpiteLine";
            this.imgSpiteLine.Size = new Size(320, 2);
            this.imgSpiteLine.SkinName = "imgTopLine";
            this.imgSpiteLine.TabIndex = 18;
            // 
            // lbtitle
            // 
            this.lbtitle.AutoSize = true;
            this.lbtitle.Font = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lbtitle.ForeColor = Color.FromArgb(81, 81, 81);
            this.lbtitle.Location = new Point(8, 48);
            this.lbtitle.Name = "lbtitle";
            this.lbtitle.Size = new Size(180, 25);
            this.lbtitle.Text = "YouTube to iTunes";
            // 
            // DiscoverMusicPage
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add(this.tboxOnlineMusicUrl);
            this.GControls.Add(this.btnDownload);
            this.GControls.Add(this.gPanel1);
            this.GControls.Add(this.gPanel2);
            this.GControls.Add(this.imgSpiteLine);
            this.GControls.Add(this.lbtitle);
            this.Name = "DiscoverMusicPage";
            this.Padding = new Padding(0, 75, 0, 0);
            this.Size = new Size(320, 605);
            this.Load += new EventHandler(this.DiscoverMusicPage_Load);
            this.gPanel1.ResumeLayout(false);
            ((ISupportInitialize)(this.imgWatermark)).EndInit();
            this.gPanel2.ResumeLayout(false);
            ((ISupportInitialize)(this.imgSpiteLine)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
