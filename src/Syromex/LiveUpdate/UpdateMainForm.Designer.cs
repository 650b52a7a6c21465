using System;
using System.IO;
using System.Windows.Forms;
using WUL.Ctrls;
namespace Syromex.LiveUpdate
{
    public class UpdateMainForm : GHostForm
    {
        private bool downLoading = false;

        internal LiveUpdateDownloader liveUpdateMgr;
        
        private Marker checkUpdateMethod;

        private string saveDownLoadingText;
        private string saveDownLoadingPercent;
        private string newEmail;
        private bool checkFileEx;
        private string updateFileName;

        private System.ComponentModel.IContainer components = null;
        private GWizardControl pageControl;
        private GWizardPage checkingPage;
        private GWizardPage InforPage;
        private GWizardPage whatsNewPage;
        private GPanel whatsNewPanel;
        private GButton btnClose;
        private GLabel lblInformation;
        private GWebBrowser WhatNewWEB;
        private GButton btnBuy;
        private GButton btnClose1;
        private GProgressBar progressBar;
        private GLabel lblProgressMsg;
        private GButton btnSetUp;
        private GCheckBox btnVersion;
        private GButton btnCancel;
        private GImage gImage5;
       
        public UpdateMainForm()
        {
            this.liveUpdateMgr = new LiveUpdateDownloader();
            this.InitializeComponent();
            this.Icon = GetAppIcon();
            this.pageControl.ActivePage = this.checkingPage;
        }

        protected override void Dispose(bool disposing)
        {
            this.liveUpdateMgr.CancelDownload();
            if ((disposing) && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
        
        public void StartDownload()
        {            
                if (!string.IsNullOrEmpty(liveUpdateMgr.GetInfo().GetExeUrl()) || !string.IsNullOrEmpty(liveUpdateMgr.GetInfo().GetExeTrialUrl()))
                {
                    saveDownLoadingText = WUL.Localization.ML.GetText("INF_UpdateDownloading", "Downloading update, please wait...");
                    saveDownLoadingPercent = WUL.Localization.ML.GetText("INF_DownloadingPercent", "(downloaded {0:s}, total {1:s})");
                    lblProgressMsg.Text = saveDownLoadingText;
                    if (checkFileEx && CompareVersions(liveUpdateMgr.GetInfo().GetLatestVersion(), UpdateChecker.IniSettings.ReadValue(UpdateConfigKeys.DownloadedUpdateSection, UpdateConfigKeys.VersionKey, string.Empty)) <= 0)
                    {
                        UseDownloadedFile();
                        return;
                    }
                    liveUpdateMgr.DownloadUpdate(new System.Net.DownloadProgressChangedEventHandler(this.OnDownloadProgressChanged), new System.ComponentModel.AsyncCompletedEventHandler(this.OnDownloadCompleted));
                }
            }

        private static int CompareVersions(string a, string b)
        {
            string[] pa = (a ?? string.Empty).Split('.');
            string[] pb = (b ?? string.Empty).Split('.');
            int n = Math.Max(pa.Length, pb.Length);
            for (int i = 0; i < n; i++)
            {
                string sa = i < pa.Length ? pa[i].Trim() : "0";
                string sb = i < pb.Length ? pb[i].Trim() : "0";
                long x, y;
                int c = (long.TryParse(sa, out x) && long.TryParse(sb, out y)) ? x.CompareTo(y) : string.CompareOrdinal(sa, sb);
                if (c != 0)
                {
                    return c;
                }
            }
            return 0;
        }

        private void UseDownloadedFile()
        {
            string fileName = UpdateChecker.IniSettings.ReadValue(UpdateConfigKeys.DownloadedUpdateSection, UpdateConfigKeys.SetupFileKey, string.Empty);
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
            for(int i = 0; i <= 100; i++)
            {
                progressBar.Style = ProgressBarStyle.Blocks;
                lblProgressMsg.Text = saveDownLoadingText + string.Format(saveDownLoadingPercent, DpiScaler.FormatSize(i * fileInfo.Length / 100), DpiScaler.FormatSize(fileInfo.Length));
                progressBar.Value = i;
            }

            this.PromptInstall(fileName);
        }

        private void OnDownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage > 0)
            {
                this.progressBar.Style = ProgressBarStyle.Blocks;
                this.lblProgressMsg.Text = this.saveDownLoadingText + string.Format(this.saveDownLoadingPercent, new object[] { DpiScaler.FormatSize(e.BytesReceived), DpiScaler.FormatSize(e.TotalBytesToReceive) });
            }
            this.progressBar.Value = e.ProgressPercentage;
        }

        private void OnDownloadCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            try
            {
                if (e.Cancelled)
                {
                    base.Close();
                    if (System.IO.File.Exists(liveUpdateMgr.GetFileName()))
                    {
                        System.IO.File.Delete(liveUpdateMgr.GetFileName());
                    }
                }
                else
                {
                   if(progressBar.Value == 100 && e.Error == null)
                    {
                        UpdateChecker.IniSettings.WriteValue(UpdateConfigKeys.DownloadedUpdateSection, UpdateConfigKeys.EmailKey, this.newEmail);
                        UpdateChecker.IniSettings.WriteValue(UpdateConfigKeys.DownloadedUpdateSection, UpdateConfigKeys.RegkeyCodeKey, liveUpdateMgr.GetInfo().GetRegKeyCode());
                        UpdateChecker.IniSettings.WriteValue(UpdateConfigKeys.DownloadedUpdateSection, UpdateConfigKeys.ConfirmUrlKey, liveUpdateMgr.GetInfo().GetConfirmText());
                        UpdateChecker.IniSettings.WriteValue(UpdateConfigKeys.DownloadedUpdateSection, UpdateConfigKeys.VersionKey, liveUpdateMgr.GetInfo().GetLatestVersion());
                        UpdateChecker.IniSettings.WriteBool(UpdateConfigKeys.DownloadedUpdateSection, UpdateConfigKeys.AutoInstallKey, false);
                        UpdateChecker.IniSettings.WriteValue(UpdateConfigKeys.DownloadedUpdateSection, UpdateConfigKeys.SetupFileKey, liveUpdateMgr.GetFileName());

                        this.PromptInstall(liveUpdateMgr.GetFileName());
                    }else{
                        MessageBoxHelper.Show(this, WUL.Localization.ML.GetText("INF_DownloadUpdateFileFail", "Failed to download file.Please check if the Internet connection is correct."), string.Empty, MessageBoxButtons.OK);
                        base.Close();
                        if (System.IO.File.Exists(liveUpdateMgr.GetFileName()))
                        {
                            System.IO.File.Delete(liveUpdateMgr.GetFileName());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
        }

        public void CheckForUpdate(Marker checkMethod, string productId, string currentVersion, string targetName)
        {
            this.downLoading = false;
            this.checkUpdateMethod = checkMethod;
            if (string.IsNullOrEmpty(UpdateChecker.IniSettings.FileName))
            {
                return;
            }
            string text = UpdateChecker.IniSettings.ReadValue(UpdateConfigKeys.DownloadedUpdateSection, UpdateConfigKeys.VersionKey, string.Empty);
            if (CompareVersions(text, currentVersion) > 0)
            {
                string fileName = UpdateChecker.IniSettings.ReadValue(UpdateConfigKeys.DownloadedUpdateSection, UpdateConfigKeys.SetupFileKey, string.Empty);
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    checkFileEx = true;
                }
            }
            
            string arg = GetUpdateUrl();
            if (!string.IsNullOrEmpty(arg))
            {
                newEmail = targetName;
                lblInformation.Text = WUL.Localization.ML.GetText("INF_UpdateConnectServer", "Checking new version.");
                arg = string.Format(arg, productId, currentVersion, targetName);
                liveUpdateMgr.CheckForUpdates(arg, new LiveUpdateDownloader.UpdateCheckedHandler(this.OnUpdateXmlDownloaded));
                return;
            }
            MessageBoxHelper.Show(WUL.Localization.ML.GetText("INF_LiveUpdateConfigInvalid", "The LiveUpdate.ini config file is incorrect."), null, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            base.Close();
        }

        private string GetUpdateUrl()
        {
            if (string.IsNullOrEmpty(UpdateChecker.IniSettings.FileName))
            {
                return null;
            }
            string text = UpdateChecker.IniSettings.ReadValue(UpdateConfigKeys.HttpScheme, UpdateConfigKeys.UpdateUrlKey, string.Empty);
            if (string.IsNullOrEmpty(text))
            {
                text = UpdateChecker.IniSettings.ReadValue(UpdateConfigKeys.SystemSection, UpdateConfigKeys.UpdateUrlKey, string.Empty);
            }
            return string.IsNullOrEmpty(text) ? System.Configuration.ConfigurationManager.AppSettings[UpdateConfigKeys.UpdateUrlKey] : text;
        }

        private void PromptInstall(string fileName)
        {
            string text = WUL.Localization.ML.GetText("INF_DownCompleted", "Download completed.However,the program is running.Please click OK to terminate the program and install the new version.Click Cancel to install it next time.");
            string text2 = WUL.Localization.ML.GetText("INF_Information", "Infomation");
            DialogResult flag = MessageBoxHelper.Show(this, text, text2, MessageBoxButtons.OKCancel);
            if (flag == DialogResult.OK)
            {
                updateFileName = fileName;
                Application.ApplicationExit += new EventHandler(OnApplicationExit);
                NewTunesGo.TunesGoForm.Instance.Close();
                
            }
            else
            {
                base.Close();
            }
        }

        private void OnApplicationExit(object sender, EventArgs e)
        {
            RunInstaller();
        }

        private void RunInstaller()
        {
            if (File.Exists(updateFileName))
            {
                WUL.Forms.Win32NativeMethods.MoveFileEx(updateFileName, null, 4u);  //While the system restarts
                string arg = string.Format("/SP- /SILENT /LiveUpdate /LANG={0} /DIR=\"{1:s}\"", WUL.Localization.ML.ActiveLanguageId, Path.GetDirectoryName(Application.ExecutablePath));
                try
                {
                    System.Diagnostics.Process.Start(updateFileName, arg);
                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    // A Windows setup program does not start under Mono: the program still exits.
                    System.Diagnostics.Trace.WriteLine("Live update.RunInstaller " + ex.Message);
                }
            }
        }

        public void OnUpdateXmlDownloaded(object sender, bool failed, UpdateInfo updateInfo)
        {
            if (failed)
            {
                lblProgressMsg.Text = WUL.Localization.ML.GetText("INF_UpdateFaildToDownloadXML", "Update failed.Please check if the Internet connection is correct.");
                progressBar.Visible = false;
                btnClose1.Text = "OK";
                return;
            }
            base.SafeInvoke(new System.Threading.WaitCallback(ShowUpdateInfo), new object[] { updateInfo });
        }

        private void ShowUpdateInfo(object state)
        {
            UpdateInfo info = (UpdateInfo)state;

            this.btnSetUp.Enabled = (!string.IsNullOrEmpty(info.GetExeUrl()) || !string.IsNullOrEmpty(info.GetExeTrialUrl()));
            if (this.CheckUpdateMethod == Marker.Marker0)
            {
                if (UpdateChecker.IniSettings.ReadBool(UpdateConfigKeys.SystemSection, UpdateConfigKeys.SkipCheckKey, false))
                {
                    return;
                }
                this.btnVersion.Visible = true;
                if (info.GetVersionItems().Count == 0)
                {
                    return;
                }
            }
            
            if (!string.IsNullOrEmpty(info.GetBuyUrl()))
            {
                this.btnBuy.Visible = true;
                this.btnBuy.Enabled = true;
                if (string.IsNullOrEmpty(info.GetExeTrialUrl()) && string.IsNullOrEmpty(info.GetExeUrl()))
                {
                    this.btnSetUp.Visible = false;
                }else{
                    btnBuy.Bounds = btnCancel.Bounds;
                    btnCancel.Hide();
                }
                this.WhatNewWEB.DocumentText = info.BuildWhatsNewHtml();
                this.pageControl.ActivePage = whatsNewPage;
            }
            else
            {
                if (string.IsNullOrEmpty(info.GetExeUrl()) && string.IsNullOrEmpty(info.GetExeTrialUrl()))
                {
                    try
                    {
                        base.SafeInvoke(new MethodInvoker(ShowNoUpdateAvailable));
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine("Live update.CheckResponse" + ex.Message);
                    }
                }
                else
                {
                    this.btnSetUp.Enabled = true;
                    this.btnSetUp.Visible = true;
                    this.btnBuy.Visible = false;
                    this.WhatNewWEB.DocumentText = info.BuildWhatsNewHtml();
                    this.pageControl.ActivePage = whatsNewPage;
                    this.Show(NewTunesGo.TunesGoForm.Instance);
                }
            }
            
        }
        public void ShowNoUpdateAvailable()
        {
            this.Show();
            this.lblInformation.Text = WUL.Localization.ML.GetText("INF_UpdateLastVersion", "You have the latest version now. No update is available at this times.");
            this.pageControl.ActivePage = this.InforPage;
        }

        public bool DownLoading
        {
            get
            {
                return downLoading;
            }
        }

        public Marker CheckUpdateMethod
        {
            get
            {
                return checkUpdateMethod;
            }
        }
        #region Form Event
        private void btnSetUp_Click(object sender, EventArgs e)
        {
            this.pageControl.ActivePage = checkingPage;
            this.StartDownload();
        }

        private void btnBuy_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(liveUpdateMgr.GetInfo().GetBuyUrl()))
            {
                DpiScaler.OpenUrl(liveUpdateMgr.GetInfo().GetBuyUrl(), false);
            }
        }

        private void btnClose1_Click(object sender, EventArgs e)
        {
            if (!progressBar.Visible)
            {
                base.Close();
                return;
            }
            string text = WUL.Localization.ML.GetText("INF_Areyousurecancel", "Are you sure to cancel?");
            string text2 = WUL.Localization.ML.GetText("INF_Information", "Information");
            DialogResult flag = MessageBoxHelper.Show(this, text, text2, MessageBoxButtons.OKCancel);
            if (flag == DialogResult.OK)
            {
                liveUpdateMgr.CancelDownload();
                base.Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void UpdateMainForm_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if(e.KeyCode == Keys.Escape)
            Close();
        }

        private void UpdateMainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (btnVersion.Checked)
            {
                UpdateChecker.IniSettings.WriteBool(UpdateConfigKeys.SystemSection, UpdateConfigKeys.SkipCheckKey, true);
            }
        }
        #endregion
        #region Component Designer generated code

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
			this.pageControl = new WUL.Ctrls.GWizardControl();
			this.checkingPage = new WUL.Ctrls.GWizardPage();
			this.btnClose1 = new WUL.Ctrls.GButton();
			this.progressBar = new WUL.Ctrls.GProgressBar();
			this.lblProgressMsg = new WUL.Ctrls.GLabel();
			this.InforPage = new WUL.Ctrls.GWizardPage();
			this.btnClose = new WUL.Ctrls.GButton();
			this.lblInformation = new WUL.Ctrls.GLabel();
			this.whatsNewPage = new WUL.Ctrls.GWizardPage();
			this.btnBuy = new WUL.Ctrls.GButton();
			this.btnSetUp = new WUL.Ctrls.GButton();
			this.btnCancel = new WUL.Ctrls.GButton();
			this.btnVersion = new WUL.Ctrls.GCheckBox();
			this.whatsNewPanel = new WUL.Ctrls.GPanel();
			this.WhatNewWEB = new WUL.Ctrls.GWebBrowser();
			this.gImage5 = new WUL.Ctrls.GImage();
			((System.ComponentModel.ISupportInitialize)(this.pageControl)).BeginInit();
			this.pageControl.SuspendLayout();
			this.checkingPage.SuspendLayout();
			this.InforPage.SuspendLayout();
			this.whatsNewPage.SuspendLayout();
			this.whatsNewPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gImage5)).BeginInit();
			this.SuspendLayout();
			// 
			// pageControl
			// 
			this.pageControl.ActivePage = this.whatsNewPage;
			this.pageControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pageControl.Location = new System.Drawing.Point(30, 35);
			this.pageControl.Name = "pageControl";
			this.pageControl.Pages.Add(this.checkingPage);
			this.pageControl.Pages.Add(this.InforPage);
			this.pageControl.Pages.Add(this.whatsNewPage);
			this.pageControl.Size = new System.Drawing.Size(551, 404);
			this.pageControl.TabStop = true;
			// 
			// checkingPage
			// 
			this.checkingPage.GControls.Add(this.btnClose1);
			this.checkingPage.GControls.Add(this.progressBar);
			this.checkingPage.GControls.Add(this.lblProgressMsg);
			this.checkingPage.Location = new System.Drawing.Point(0, 0);
			this.checkingPage.Name = "checkingPage";
			this.checkingPage.Size = new System.Drawing.Size(551, 404);
			this.checkingPage.TabStop = false;
			// 
			// btnClose1
			// 
			this.btnClose1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnClose1.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.btnClose1.Location = new System.Drawing.Point(441, 366);
			this.btnClose1.Name = "btnClose1";
			this.btnClose1.Size = new System.Drawing.Size(98, 28);
			this.btnClose1.TabIndex = 1;
			this.btnClose1.Text = "Cancel";
			this.btnClose1.Click += new System.EventHandler(this.btnClose1_Click);
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(23, 87);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(459, 15);
			this.progressBar.SkinName = "";
			this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this.progressBar.TabStop = false;
			// 
			// lblProgressMsg
			// 
			this.lblProgressMsg.AutoHeight = true;
			this.lblProgressMsg.BackColor = System.Drawing.Color.Transparent;
			this.lblProgressMsg.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lblProgressMsg.ForeColor = System.Drawing.Color.FromArgb(140, 140, 140);
			this.lblProgressMsg.Location = new System.Drawing.Point(20, 47);
			this.lblProgressMsg.Name = "lblProgressMsg";
			this.lblProgressMsg.Size = new System.Drawing.Size(396, 17);
			this.lblProgressMsg.Text = "Checking new version.";
			// 
			// InforPage
			// 
			this.InforPage.GControls.Add(this.btnClose);
			this.InforPage.GControls.Add(this.lblInformation);
			this.InforPage.Location = new System.Drawing.Point(0, 0);
			this.InforPage.Name = "InforPage";
			this.InforPage.Size = new System.Drawing.Size(551, 404);
			this.InforPage.TabStop = false;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnClose.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.btnClose.Location = new System.Drawing.Point(446, 361);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(90, 28);
			this.btnClose.TabIndex = 1;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblInformation
			// 
			this.lblInformation.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.lblInformation.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lblInformation.ForeColor = System.Drawing.Color.FromArgb(140, 140, 140);
			this.lblInformation.Location = new System.Drawing.Point(12, 27);
			this.lblInformation.Name = "lblInformation";
			this.lblInformation.Size = new System.Drawing.Size(527, 320);
			this.lblInformation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// whatsNewPage
			// 
			this.whatsNewPage.GControls.Add(this.btnBuy);
			this.whatsNewPage.GControls.Add(this.btnSetUp);
			this.whatsNewPage.GControls.Add(this.btnCancel);
			this.whatsNewPage.GControls.Add(this.btnVersion);
			this.whatsNewPage.GControls.Add(this.whatsNewPanel);
			this.whatsNewPage.GControls.Add(this.gImage5);
			this.whatsNewPage.Location = new System.Drawing.Point(0, 0);
			this.whatsNewPage.Name = "whatsNewPage";
			this.whatsNewPage.Padding = new System.Windows.Forms.Padding(0, 0, 0, 70);
			this.whatsNewPage.Size = new System.Drawing.Size(551, 404);
			this.whatsNewPage.TabStop = false;
			// 
			// btnBuy
			// 
			this.btnBuy.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnBuy.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.btnBuy.Location = new System.Drawing.Point(248, 361);
			this.btnBuy.Name = "btnBuy";
			this.btnBuy.Size = new System.Drawing.Size(175, 28);
			this.btnBuy.TabIndex = 3;
			this.btnBuy.Text = "Buy";
			this.btnBuy.Click += new System.EventHandler(this.btnBuy_Click);
			// 
			// btnSetUp
			// 
			this.btnSetUp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnSetUp.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.btnSetUp.Location = new System.Drawing.Point(248, 361);
			this.btnSetUp.Name = "btnSetUp";
			this.btnSetUp.Size = new System.Drawing.Size(175, 28);
			this.btnSetUp.TabIndex = 2;
			this.btnSetUp.Text = "Update Now";
			this.btnSetUp.Click += new System.EventHandler(this.btnSetUp_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.BackgroundSkin = "BtnRound_v80";
			this.btnCancel.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.btnCancel.Location = new System.Drawing.Point(431, 360);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(114, 28);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnVersion
			// 
			this.btnVersion.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.btnVersion.AutoEllipsis = true;
			this.btnVersion.Location = new System.Drawing.Point(3, 335);
			this.btnVersion.Name = "btnVersion";
			this.btnVersion.Size = new System.Drawing.Size(439, 22);
			this.btnVersion.TabIndex = 1;
			this.btnVersion.TabStop = true;
			this.btnVersion.Text = "Ignore Update";
			this.btnVersion.Visible = false;
			// 
			// whatsNewPanel
			// 
			this.whatsNewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.whatsNewPanel.ForeColor = System.Drawing.Color.FromArgb(140, 140, 140);
			this.whatsNewPanel.GControls.Add(this.WhatNewWEB);
			this.whatsNewPanel.Location = new System.Drawing.Point(0, 0);
			this.whatsNewPanel.Name = "whatsNewPanel";
			this.whatsNewPanel.Size = new System.Drawing.Size(551, 334);
			// 
			// WhatNewWEB
			// 
			this.WhatNewWEB.AllowWebBrowserDrop = false;
			this.WhatNewWEB.IsWebBrowserContextMenuEnabled = false;
			this.WhatNewWEB.Location = new System.Drawing.Point(1, 1);
			this.WhatNewWEB.Name = "WhatNewWEB";
			this.WhatNewWEB.ScriptErrorsSuppressed = true;
			this.WhatNewWEB.Size = new System.Drawing.Size(549, 332);
			this.WhatNewWEB.TabStop = true;
			// 
			// gImage5
			// 
			this.gImage5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.gImage5.BackColor = System.Drawing.Color.Gainsboro;
			this.gImage5.Location = new System.Drawing.Point(0, 335);
			this.gImage5.Name = "gImage5";
			this.gImage5.Size = new System.Drawing.Size(551, 1);
			this.gImage5.TabIndex = 8;
            // 
            // UpdateMainForm
            // 
            this.AllowTransparency = true;
            this.AppearTransition.AnimateType = default(WUL.Forms.WindowAnimateType);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(611, 469);
            this.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ForeColor = System.Drawing.Color.FromArgb(140,140,140);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.FullSkin = true;
            this.GControls.Add(this.pageControl);
            this.MaximizeBox = false;
            this.Name = "UpdateMainForm";
            this.Padding = new System.Windows.Forms.Padding(30, 35, 30, 30);
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.SkinName = "LiveSkinFormEx";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Live Update";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.UpdateMainForm_FormClosed);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.UpdateMainForm_PreviewKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.pageControl)).EndInit();
            this.pageControl.ResumeLayout(false);
            this.checkingPage.ResumeLayout(false);
            this.InforPage.ResumeLayout(false);
            this.whatsNewPage.ResumeLayout(false);
            this.whatsNewPage.PerformLayout();
            this.whatsNewPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gImage5)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
