/*
 * A borderless, topmost popup that hosts a DownLoadTaskPage under a toolbar of bulk-action
 * buttons. Each button sends a numeric action code to the page's ExecuteTaskAction: 0 resume, 1
 * pause, 2 delete all, 3 remove finished. Every bulk action sets isControlingAll, and
 * UpdateButtonStates then disables all four buttons until ClearControllingFlag is called.
 * Otherwise UpdateButtonStates enables each button from the current task statuses. The constructor
 * records the form in the static Instance. Losing focus or clicking Close hides the form instead
 * of closing it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using NewTunesGo.OnlineMusic;
using NewTunesGo.TaskManagement;
using WUL.Ctrls;
using WUL.Forms;
using WUL.Localization;

namespace NewTunesGo.TaskManagement
{
    public class DownloadTaskForm : GHostForm
    {
        public enum ActionType
        {
            ResumeAll,
            PauseAll
        }

        private IContainer components = null;

        private GPanel panelContent;

        private GPanel gPanel1;

        private GButton btnClose;

        private GButton btnClear;

        private GPanel paneltopline;

        private GButton btnPauseAll;

        private GButton btnResumeAll;

        private GButton btnClearAll;

        private GPanel panelTaskLoding;

        private GPanel gPanel4;

        private GLabel labWaiting;

        private GImage imgLoading;
        private GPanel gPanel2;

        private DownLoadTaskPage _downLoadTaskPage = null;

        /// <summary>
        /// Set by the constructor, so Instance returns the most recently built form, or null before
        /// any is built.
        /// </summary>
        private static DownloadTaskForm instance;

        /// <summary>
        /// Set true by every bulk-action handler. While true, Clean All ignores clicks and
        /// UpdateButtonStates disables all buttons. Only ClearControllingFlag resets it.
        /// </summary>
        private bool isControlingAll;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout: the 85-pixel toolbar gPanel1 sits at the top and the task area panelContent
        /// starts at y 90. There are two hidden overlays: panelTaskLoding covers the whole form and
        /// gPanel2 covers the content area.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelContent = new WUL.Ctrls.GPanel();
            this.gPanel1 = new WUL.Ctrls.GPanel();
            this.btnClear = new WUL.Ctrls.GButton();
            this.btnClose = new WUL.Ctrls.GButton();
            this.paneltopline = new WUL.Ctrls.GPanel();
            this.btnPauseAll = new WUL.Ctrls.GButton();
            this.btnClearAll = new WUL.Ctrls.GButton();
            this.btnResumeAll = new WUL.Ctrls.GButton();
            this.panelTaskLoding = new WUL.Ctrls.GPanel();
            this.gPanel4 = new WUL.Ctrls.GPanel();
            this.labWaiting = new WUL.Ctrls.GLabel();
            this.imgLoading = new WUL.Ctrls.GImage();
            this.gPanel2 = new WUL.Ctrls.GPanel();
            this.gPanel1.SuspendLayout();
            this.panelTaskLoding.SuspendLayout();
            this.gPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // panelContent
            // 
            this.panelContent.Location = new System.Drawing.Point(0, 90);
            this.panelContent.Margin = new System.Windows.Forms.Padding(0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(410, 415);
            // 
            // gPanel1
            // 
            this.gPanel1.BackColor = System.Drawing.Color.White;
            this.gPanel1.GControls.Add(this.btnClear);
            this.gPanel1.GControls.Add(this.btnClose);
            this.gPanel1.GControls.Add(this.paneltopline);
            this.gPanel1.GControls.Add(this.btnPauseAll);
            this.gPanel1.GControls.Add(this.btnClearAll);
            this.gPanel1.GControls.Add(this.btnResumeAll);
            this.gPanel1.Location = new System.Drawing.Point(0, 2);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(409, 85);
            // 
            // btnClear
            // 
            this.btnClear.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnClear.BackgroundSkin = "btnDownloadbg_V80";
            this.btnClear.ContentLayout = System.Drawing.ContentAlignment.TopCenter;
            this.btnClear.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnClear.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnClear.GlyphSkin = "btnRemoveFinished_V80";
            this.btnClear.Location = new System.Drawing.Point(280, 7);
            this.btnClear.Name = "btnClear";
            this.btnClear.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.btnClear.Size = new System.Drawing.Size(118, 71);
            this.btnClear.Text = "Remove finished";
            this.btnClear.TextGlyphRelation = TextGlyphRelation.TextBeforeGlyph;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.BackgroundSkin = "";
            this.btnClose.GlyphSkin = "BtnCloseDownList";
            this.btnClose.Location = new System.Drawing.Point(386, 6);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(18, 18);
            this.btnClose.UseSysBackground = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // paneltopline
            // 
            this.paneltopline.BackColor = System.Drawing.Color.Gainsboro;
            this.paneltopline.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.paneltopline.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.paneltopline.Location = new System.Drawing.Point(0, 84);
            this.paneltopline.Name = "paneltopline";
            this.paneltopline.Size = new System.Drawing.Size(409, 1);
            // 
            // btnPauseAll
            // 
            this.btnPauseAll.BackgroundSkin = "btnDownloadbg_V80";
            this.btnPauseAll.ContentLayout = System.Drawing.ContentAlignment.TopCenter;
            this.btnPauseAll.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnPauseAll.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnPauseAll.GlyphSkin = "btnPauseAll_V80";
            this.btnPauseAll.Location = new System.Drawing.Point(94, 7);
            this.btnPauseAll.Name = "btnPauseAll";
            this.btnPauseAll.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.btnPauseAll.Size = new System.Drawing.Size(94, 71);
            this.btnPauseAll.Text = "Pause All";
            this.btnPauseAll.TextGlyphRelation = TextGlyphRelation.TextBeforeGlyph;
            this.btnPauseAll.Click += new System.EventHandler(this.btnPauseAll_Click);
            // 
            // btnClearAll
            // 
            this.btnClearAll.BackgroundSkin = "btnDownloadbg_V80";
            this.btnClearAll.ContentLayout = System.Drawing.ContentAlignment.TopCenter;
            this.btnClearAll.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnClearAll.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnClearAll.GlyphSkin = "btnCleanAll_V80";
            this.btnClearAll.Location = new System.Drawing.Point(187, 7);
            this.btnClearAll.Name = "btnClearAll";
            this.btnClearAll.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.btnClearAll.Size = new System.Drawing.Size(90, 71);
            this.btnClearAll.Text = "Clean All";
            this.btnClearAll.TextGlyphRelation = TextGlyphRelation.TextBeforeGlyph;
            this.btnClearAll.Click += new System.EventHandler(this.btnClearAll_Click);
            // 
            // btnResumeAll
            // 
            this.btnResumeAll.BackgroundSkin = "btnDownloadbg_V80";
            this.btnResumeAll.ContentLayout = System.Drawing.ContentAlignment.TopCenter;
            this.btnResumeAll.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnResumeAll.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.btnResumeAll.GlyphSkin = "btnResumeAll_V80";
            this.btnResumeAll.Location = new System.Drawing.Point(3, 7);
            this.btnResumeAll.Name = "btnResumeAll";
            this.btnResumeAll.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.btnResumeAll.Size = new System.Drawing.Size(90, 71);
            this.btnResumeAll.Text = "Resume All";
            this.btnResumeAll.TextGlyphRelation = TextGlyphRelation.TextBeforeGlyph;
            this.btnResumeAll.UseSysBackground = false;
            this.btnResumeAll.Click += new System.EventHandler(this.btnResumeAll_Click);
            // 
            // panelTaskLoding
            // 
            this.panelTaskLoding.BackColor = System.Drawing.Color.Transparent;
            this.panelTaskLoding.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelTaskLoding.GControls.Add(this.gPanel4);
            this.panelTaskLoding.Location = new System.Drawing.Point(0, 2);
            this.panelTaskLoding.Name = "panelTaskLoding";
            this.panelTaskLoding.Padding = new System.Windows.Forms.Padding(0, 85, 0, 0);
            this.panelTaskLoding.Size = new System.Drawing.Size(409, 500);
            this.panelTaskLoding.Visible = false;
            // 
            // gPanel4
            // 
            this.gPanel4.BackColor = System.Drawing.SystemColors.Control;
            this.gPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gPanel4.GControls.Add(this.labWaiting);
            this.gPanel4.GControls.Add(this.imgLoading);
            this.gPanel4.Location = new System.Drawing.Point(1, 86);
            this.gPanel4.Name = "gPanel4";
            this.gPanel4.Size = new System.Drawing.Size(407, 413);
            // 
            // labWaiting
            // 
            this.labWaiting.Location = new System.Drawing.Point(0, 202);
            this.labWaiting.Name = "labWaiting";
            this.labWaiting.Size = new System.Drawing.Size(402, 13);
            this.labWaiting.TabIndex = 1;
            this.labWaiting.Text = "Please waite,task is loading.";
            this.labWaiting.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // imgLoading
            // 
            this.imgLoading.Location = new System.Drawing.Point(189, 156);
            this.imgLoading.Name = "imgLoading";
            this.imgLoading.Size = new System.Drawing.Size(30, 30);
            this.imgLoading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgLoading.SkinName = "DownloadTasksimgLoading";
            this.imgLoading.TabIndex = 2;
            // 
            // gPanel2
            // 
            this.gPanel2.Location = new System.Drawing.Point(0, 90);
            this.gPanel2.Name = "gPanel2";
            this.gPanel2.Size = new System.Drawing.Size(410, 414);
            this.gPanel2.Visible = false;
            // 
            // DownloadTaskForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(408, 510);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.GControls.Add(this.panelContent);
            this.GControls.Add(this.gPanel2);
            this.GControls.Add(this.gPanel1);
            this.GControls.Add(this.panelTaskLoding);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DownloadTaskForm";
            this.Padding = new System.Windows.Forms.Padding(11, 0, 11, 0);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SkinName = "SkinFormEx";
            this.Text = "DownloadTaskForm";
            this.TopMost = true;
            this.gPanel1.ResumeLayout(false);
            this.panelTaskLoding.ResumeLayout(false);
            this.gPanel4.ResumeLayout(false);
            this.gPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).EndInit();
            this.ResumeLayout(false);
        }

        public int DownloadingTaskCount
        {
            get
            {
                if (_downLoadTaskPage != null)
                {
                    return _downLoadTaskPage.DownloadingTasks.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Reads the same list as DownloadingTaskCount, so both always return the same number.
        /// </summary>
        public int CurrentTasksCount
        {
            get
            {
                if (_downLoadTaskPage != null)
                {
                    return _downLoadTaskPage.DownloadingTasks.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when no page exists.
        /// </summary>
        public List<DownloadTask> DownloadingTasks
        {
            get
            {
                if (_downLoadTaskPage != null)
                {
                    return _downLoadTaskPage.DownloadingTasks;
                }
                return null;
            }
        }

        public static DownloadTaskForm Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// The overlay is brought to the front so it covers the toolbar and the task list. All
        /// toolbar buttons are disabled while it shows and enabled when it hides, regardless of
        /// task state.
        /// </summary>
        public void SetTaskLoadingVisible(bool isShow)
        {
            if (isShow)
            {
                this.panelTaskLoding.BringToFront();
            }

            this.panelTaskLoding.Visible = isShow;
            this.btnClearAll.Enabled = !isShow;
            this.btnPauseAll.Enabled = !isShow;
            this.btnResumeAll.Enabled = !isShow;
            this.btnClear.Enabled = !isShow;
        }

        public void ReloadTaskPage()
        {
            this._downLoadTaskPage.ReloadTasks();
        }

        /// <summary>
        /// The page is built and added before instance is set and the buttons are computed.
        /// LoadLanguage runs last and replaces the designer captions with localized text.
        /// </summary>
        public DownloadTaskForm()
        {
            this.InitializeComponent();
            base.LostFocus += new System.EventHandler(this.DownloadTaskForm_LostFocus);
            this.InitTaskPage();
            instance = this;
            this.UpdateButtonStates();
            this.LoadLanguage();
        }

        private void LoadLanguage()
        {
            this.btnClear.Text = ML.GetText("INF_ClearFinished", "Clear Finished");
            this.btnResumeAll.Text = ML.GetText("INF_ResumeAll", "Resume All");
            this.btnPauseAll.Text = ML.GetText("INF_PauseAll", "Pause All");
            this.btnClearAll.Text = ML.GetText("INF_DeleteAll", "Delete All");
            this.labWaiting.Text = ML.GetText("INF_Loading", "Loading");
        }

        private void DownloadTaskForm_LostFocus(object sender, EventArgs e)
        {
            // Hide keeps the form and its page alive for reuse through Instance.
            base.Hide();
        }

        private void InitTaskPage()
        {
            if (this._downLoadTaskPage == null)
            {
                this._downLoadTaskPage = new DownLoadTaskPage();
                // Fills panelContent, the area below the toolbar.
                this._downLoadTaskPage.Dock = System.Windows.Forms.DockStyle.Fill;
            }
            this.panelContent.GControls.Add(this._downLoadTaskPage);
        }

        public void ActivateDownloadPage()
        {
            if (_downLoadTaskPage != null)
            {
                this._downLoadTaskPage.ReloadTasks();
            }
            this._downLoadTaskPage.BringToFront();
        }

        private void btnClear_Click(object sender, System.EventArgs e)
        {
            DataCollectLogger.LogEmptyEvent("Task_RemoveFinished");
            this.isControlingAll = true;
            // Unlike the pause and resume handlers, this one refreshes the buttons at once. With
            // the flag now set, that disables all of them.
            this._downLoadTaskPage.ExecuteTaskAction(3, false);
            this.UpdateButtonStates();
        }

        private void btnPauseAll_Click(object sender, System.EventArgs e)
        {
            this.isControlingAll = true;
            // Button states are not refreshed here. They change only when UpdateButtonStates or
            // SetPauseResumeEnabled runs.
            this._downLoadTaskPage.ExecuteTaskAction(1, false);
        }

        private void btnResumeAll_Click(object sender, System.EventArgs e)
        {
            this.isControlingAll = true;
            this._downLoadTaskPage.ExecuteTaskAction(0, false);
        }

        private void btnClearAll_Click(object sender, EventArgs e)
        {
            // Clicks are ignored while a bulk action is in progress.
            if (this.isControlingAll)
            {
                return;
            }
            using (CheckBoxConfirmForm checkBoxConfirmForm = new CheckBoxConfirmForm(ML.GetText("INF_DownloadFileDeleteAsk", "Are you sure you want to delete the item(s) from the list?"), ML.GetText("INF_DownloadConfirmDeleteFile", "Delete original file as well"), MediaConstants.InformationTitle, ML.GetText("INF_DownloadDelete", "Delete"), ML.GetText("INF_ConfirmCancelBtn", "Cancel"), false, true))
            {
                DialogResult dialogResult = checkBoxConfirmForm.ShowDialog(TunesGoForm.Instance);
                // Only Yes confirms. Any other result deletes nothing but still refreshes the
                // buttons below.
                bool flag = dialogResult == DialogResult.Yes;
                if (flag)
                {
                    DataCollectLogger.LogEmptyEvent("Task_RemoveAll");
                    this.isControlingAll = true;
                    // IsCheck, the state of the dialog's checkbox, is passed as the second
                    // argument to the delete-all action.
                    _downLoadTaskPage.ExecuteTaskAction(2, checkBoxConfirmForm.IsCheck);
                }
            }
            UpdateButtonStates();
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            base.Hide();
        }

        public void UpdateButtonStates()
        {
            if (this.isControlingAll)
            {
                this.btnPauseAll.Enabled = false;
                this.btnResumeAll.Enabled = false;
                this.btnClearAll.Enabled = false;
                this.btnClear.Enabled = false;
                return;
            }
            this.btnClearAll.Enabled = (DownLoadTaskPage.GetInstance().AllTaskItem.Count > 0);
            bool flag = false;
            bool b = false;
            bool b2 = false;
            MediaDownLoadTaskItem task = null;
            // Each item is counted once, in priority order: complete, then running, then stopped.
            // Example: one complete task and one stopped task enable Remove finished and Resume
            // All but leave Pause All disabled. Items that are null or in any other status change
            // nothing.
            for (int i = 0; i < DownLoadTaskPage.GetInstance().AllTaskItem.Count; i++)
            {
                task = (MediaDownLoadTaskItem)DownLoadTaskPage.GetInstance().AllTaskItem[i];
                if (task != null && task.TaskItem.DownloadStatus == DownloadStatusType.SuccessComplete)
                {
                    b2 = true;
                }
                else if (task != null && task.IsRunning)
                {
                    flag = true;
                }
                else if (task != null && task.TaskItem.DownloadStatus == DownloadStatusType.Stop)
                {
                    b = true;
                }
            }
            this.btnClear.Enabled = b2;
            this.btnPauseAll.Enabled = flag;
            this.btnResumeAll.Enabled = b;
            this.btnClearAll.Enabled = (DownLoadTaskPage.GetInstance().AllTaskItem.Count > 0);
            DownLoadTaskPage.GetInstance().UpdatePlaceholderVisibility();
        }

        /// <summary>
        /// Unlike SetTaskLoadingVisible, this leaves the button states unchanged.
        /// </summary>
        public void SetWaitingPanelVisible(bool isShow)
        {
            this.gPanel2.Visible = isShow;
            if (isShow)
            {
                this.gPanel2.BringToFront();
            }
        }

        public void ClearControllingFlag()
        {
            this.isControlingAll = false;
        }

        /// <summary>
        /// The second argument sets Resume All's enabled state.
        /// </summary>
        public void SetPauseResumeEnabled(bool pauseEnabled, bool useTargetName)
        {
            this.btnPauseAll.Enabled = pauseEnabled;
            this.btnResumeAll.Enabled = useTargetName;
        }
    }

}
