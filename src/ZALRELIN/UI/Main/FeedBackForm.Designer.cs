using System.Net;
using System.ComponentModel;
using System.IO;
using System;
using System.Windows.Forms;
using System.Text;
using System.Drawing;
using ZALRELIN.Common;
using WUL.Ctrls;

using System.Text.RegularExpressions;

namespace ZALRELIN.UI.Main
{
    public partial class FeedBackForm : GHostForm
    {
        private static readonly string FeedbackEmail = "support@mail.example";
        private static readonly string FeedbackiPodConnectLogFile = Path.Combine(AppPaths.b(), "Log\\GarbeMexMusic.log");
        private static readonly string FeedbackLogFile = Path.Combine(AppPaths.b(), "Log\\GarbeMex Music.dmp");

        private struct FeedbackPayload
        {
            public string Email2;
            public string Body;
            public string LogFilePath;
        }
        private SmtpMailSender.MailKind feedbackState;
        private WebClient webClient = new WebClient();
        private IContainer components = null;

        public FeedBackForm()
        {
            InitializeComponent();
            this.sendWizard.ActivePage = this.editPage;
            this.Icon = this.GetAppIcon();
            this.txtEmail.Text = LicenseChecker.GetRegisteredEmail();
            if (string.IsNullOrEmpty(this.txtEmail.Text) && AccountService.GetCurrentAccount() != null)
            {
                this.txtEmail.Text = AccountService.GetCurrentAccount().Email;
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSend = new GButton();
            this.labEmail = new GLabel();
            this.labContent = new GLabel();
            this.labAsk1 = new GLabel();
            this.sendWizard = new WUL.Ctrls.GWizardControl();
            this.editPage = new WUL.Ctrls.GWizardPage();
            this.txtContent = new GTextBox();
            this.txtEmail = new GEdit();
            this.chkLogSend = new WUL.Ctrls.GCheckBox();
            this.lblFeedBackInfo = new GLabel();
            this.gLabel1 = new GLabel();
            this.sendingPage = new WUL.Ctrls.GWizardPage();
            this.labMessageSend = new GLabel();
            this.imgWait = new GImage();
            this.succeedPage = new WUL.Ctrls.GWizardPage();
            this.btnOK = new GButton();
            this.labSucceed = new GLabel();
            this.errorPage = new WUL.Ctrls.GWizardPage();
            this.btnExit = new GButton();
            this.btnRetry = new GButton();
            this.labFail = new GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.sendWizard)).BeginInit();
            this.sendWizard.SuspendLayout();
            this.editPage.SuspendLayout();
            this.sendingPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgWait)).BeginInit();
            this.succeedPage.SuspendLayout();
            this.errorPage.SuspendLayout();
            this.SuspendLayout();

            this.btnSend.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            this.btnSend.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnSend.Location = new System.Drawing.Point(459, 394);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(133, 28);
            this.btnSend.TabIndex = 3;
            this.btnSend.Text = "Submit";
            this.btnSend.Click += new System.EventHandler(this.btnRetry_Click);

            this.labEmail.AutoSize = true;
            this.labEmail.Location = new System.Drawing.Point(41, 72);
            this.labEmail.Name = "labEmail";
            this.labEmail.Size = new System.Drawing.Size(35, 13);
            this.labEmail.Text = "Email:";

            this.labContent.AutoSize = true;
            this.labContent.Location = new System.Drawing.Point(41, 117);
            this.labContent.Name = "labContent";
            this.labContent.Size = new System.Drawing.Size(64, 13);
            this.labContent.Text = "Description:";

            this.labAsk1.AutoSize = true;
            this.labAsk1.ForeColor = System.Drawing.Color.Red;
            this.labAsk1.Location = new System.Drawing.Point(581, 91);
            this.labAsk1.Name = "labAsk1";
            this.labAsk1.Size = new System.Drawing.Size(13, 13);
            this.labAsk1.Text = "*";

            //
            // sendWizard
            //

            this.sendWizard.ActivePage = this.sendingPage;
            this.sendWizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sendWizard.Location = new System.Drawing.Point(0, 0);
            this.sendWizard.Name = "sendWizard";
            this.sendWizard.Pages.Add(this.editPage);
            this.sendWizard.Pages.Add(this.sendingPage);
            this.sendWizard.Pages.Add(this.succeedPage);
            this.sendWizard.Pages.Add(this.errorPage);
            this.sendWizard.Size = new System.Drawing.Size(616, 434);
            this.sendWizard.TabStop = true;
            //
            // editPage
            //

            this.editPage.GControls.Add(this.labContent);
            this.editPage.GControls.Add(this.txtContent);
            this.editPage.GControls.Add(this.btnSend);
            this.editPage.GControls.Add(this.labEmail);
            this.editPage.GControls.Add(this.labAsk1);
            this.editPage.GControls.Add(this.txtEmail);
            this.editPage.GControls.Add(this.chkLogSend);
            this.editPage.GControls.Add(this.lblFeedBackInfo);
            this.editPage.GControls.Add(this.gLabel1);
            this.editPage.Location = new System.Drawing.Point(0, 0);
            this.editPage.Name = "editPage";
            this.editPage.Size = new System.Drawing.Size(616, 434);
            this.editPage.TabStop = false;
            // 
            // txtContent
            // 

            this.txtContent.AutoSize = false;
            this.txtContent.Location = new System.Drawing.Point(41, 135);
            this.txtContent.Multiline = true;
            this.txtContent.Name = "txtContent";
            this.txtContent.PlaceHolderText = "Type your questions and suggestions here";
            this.txtContent.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Both;
            this.txtContent.Size = new System.Drawing.Size(535, 189);
            this.txtContent.TabIndex = 1;
            this.txtContent.TabStop = true;
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(41, 88);
            this.txtEmail.MaxLength = 100;
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.PlaceHolderText = "Please enter your email address, we will contact you via email.";
            this.txtEmail.Size = new System.Drawing.Size(535, 24);
            this.txtEmail.TabStop = true;
            this.txtEmail.TextChanged += new System.EventHandler(this.txtEmail_TextChanged);
            // 
            // chkLogSend
            // 
            this.chkLogSend.Checked = true;
            this.chkLogSend.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLogSend.Location = new System.Drawing.Point(41, 346);
            this.chkLogSend.Name = "chkLogSend";
            this.chkLogSend.Size = new System.Drawing.Size(531, 34);
            this.chkLogSend.TabIndex = 2;
            this.chkLogSend.TabStop = true;
            this.chkLogSend.Text = "Send the log file to help us better analyze your question ";
            this.chkLogSend.WordWrap = true;
            // 
            // lblFeedBackInfo
            // 

            this.lblFeedBackInfo.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lblFeedBackInfo.Location = new System.Drawing.Point(41, 19);
            this.lblFeedBackInfo.Name = "lblFeedBackInfo";
            this.lblFeedBackInfo.Size = new System.Drawing.Size(535, 42);
            this.lblFeedBackInfo.Text = "Give us your comment about the program, or contact us for technical support.  ";
            this.lblFeedBackInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.gLabel1.AutoSize = true;
            this.gLabel1.ForeColor = System.Drawing.Color.Red;
            this.gLabel1.Location = new System.Drawing.Point(581, 138);
            this.gLabel1.Name = "gLabel1";
            this.gLabel1.Size = new System.Drawing.Size(13, 13);
            this.gLabel1.TabIndex = 4;
            this.gLabel1.Text = "*";
            // 
            // sendingPage
            // 
            this.sendingPage.GControls.Add(this.labMessageSend);
            this.sendingPage.GControls.Add(this.imgWait);
            this.sendingPage.Location = new System.Drawing.Point(0, 0);
            this.sendingPage.Name = "sendingPage";
            this.sendingPage.Size = new System.Drawing.Size(616, 434);
            this.sendingPage.TabStop = false;
            // 
            // labMessageSend
            // 
            this.labMessageSend.AutoHeight = true;
            this.labMessageSend.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labMessageSend.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.labMessageSend.Location = new System.Drawing.Point(47, 101);
            this.labMessageSend.Name = "labMessageSend";
            this.labMessageSend.Size = new System.Drawing.Size(523, 19);
            this.labMessageSend.Text = "Message Sending...";
            this.labMessageSend.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // imgWait
            // 
            this.imgWait.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.imgWait.Location = new System.Drawing.Point(299, 202);
            this.imgWait.Name = "imgWait";
            this.imgWait.Size = new System.Drawing.Size(18, 18);
            this.imgWait.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgWait.SkinName = "WaitImage(1)";
            // 
            // succeedPage
            // 
            this.succeedPage.GControls.Add(this.btnOK);
            this.succeedPage.GControls.Add(this.labSucceed);
            this.succeedPage.Location = new System.Drawing.Point(0, 0);
            this.succeedPage.Name = "succeedPage";
            this.succeedPage.Size = new System.Drawing.Size(616, 434);
            this.succeedPage.TabStop = false;
            // 
            // btnOK
            // 
            this.btnOK.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnOK.Location = new System.Drawing.Point(242, 317);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(133, 28);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // labSucceed
            // 
            this.labSucceed.AutoHeight = true;
            this.labSucceed.Font = new System.Drawing.Font("Tahoma", 12F);
            this.labSucceed.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.labSucceed.Location = new System.Drawing.Point(27, 126);
            this.labSucceed.Name = "labSucceed";
            this.labSucceed.Size = new System.Drawing.Size(563, 19);
            this.labSucceed.Text = "Sending Succeed! Thanks for your support!";
            this.labSucceed.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // errorPage
            // 
            this.errorPage.GControls.Add(this.btnExit);
            this.errorPage.GControls.Add(this.btnRetry);
            this.errorPage.GControls.Add(this.labFail);
            this.errorPage.Location = new System.Drawing.Point(0, 0);
            this.errorPage.Name = "errorPage";
            this.errorPage.Size = new System.Drawing.Size(616, 434);
            this.errorPage.TabStop = false;
            // 
            // btnExit
            // 
            this.btnExit.BackgroundSkin = "BtnRound_v80";
            this.btnExit.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnExit.Location = new System.Drawing.Point(311, 317);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(133, 28);
            this.btnExit.TabIndex = 1;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnRetry
            // 
            this.btnRetry.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnRetry.Location = new System.Drawing.Point(172, 317);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Size = new System.Drawing.Size(133, 28);
            this.btnRetry.Text = "Retry";
            this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
            // 
            // labFail
            // 
            this.labFail.AutoHeight = true;
            this.labFail.Font = new System.Drawing.Font("Tahoma", 12F);
            this.labFail.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.labFail.Location = new System.Drawing.Point(20, 127);
            this.labFail.Name = "labFail";
            this.labFail.Size = new System.Drawing.Size(577, 19);
            this.labFail.Text = "Sending Failed!";
            this.labFail.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // FeedBackForm
            // 
            this.AllowTransparency = true;
            this.AppearTransition.AnimateType = global::WUL.Forms.WindowAnimateType.None;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(616, 434);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.GControls.Add(this.sendWizard);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FeedBackForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SkinName = "SkinForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Feedback";
            this.Load += new System.EventHandler(this.FeedBackForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FeedBackForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.sendWizard)).EndInit();
            this.sendWizard.ResumeLayout(false);
            this.editPage.ResumeLayout(false);
            this.editPage.PerformLayout();
            this.sendingPage.ResumeLayout(false);
            this.sendingPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgWait)).EndInit();
            this.succeedPage.ResumeLayout(false);
            this.errorPage.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private GButton btnSend;
        private GLabel labEmail;
        private GLabel labContent;
        private GEdit txtEmail;
        private GTextBox txtContent;
        private GLabel labAsk1;
        private GWizardControl sendWizard;
        private GWizardPage editPage;
        private GWizardPage sendingPage;
        private GWizardPage succeedPage;
        private GWizardPage errorPage;
        private GButton btnOK;
        private GLabel labSucceed;
        private GLabel labMessageSend;
        private GImage imgWait;
        private GButton btnExit;
        private GButton btnRetry;
        private GLabel labFail;
        private GCheckBox chkLogSend;
        private GLabel lblFeedBackInfo;
        private GLabel gLabel1;
        #region Window Property

        public SmtpMailSender.MailKind FeedbackState
        {
            get { return this.feedbackState; }
            set
            {
                if (value != this.feedbackState)
                {
                    this.feedbackState = value;
                    if (this.feedbackState == SmtpMailSender.MailKind.Error)
                    {
                        this.chkLogSend.Checked = true;
                    }
                };
            }
        }

        public string Email
        {
            get { return this.txtEmail.Text; }
        }
        #endregion

        private void btnRetry_Click(object sender, EventArgs e)
        {
            if (txtEmail.Text.Trim().Length == 0)
            {
                txtEmail.Focus();
                return;
            }
            if (txtEmail.Text.Trim().Length > 0)
            {
                if (!Regex.IsMatch(txtEmail.Text, @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*"))
                {
                    txtEmail.Focus();
                    txtEmail.SelectAll();
                    txtEmail.BackColor = Color.FromArgb(255, 182, 193);
                    return;
                }
            }

            if (txtContent.Text.Trim().Length == 0)
            {
                txtContent.Focus();
                return;
            }
            this.sendWizard.ActivePage = this.sendingPage;
            BackgroundWorker _worker = new BackgroundWorker();
            _worker.DoWork += new DoWorkEventHandler(_worker_DoWork);
            FeedbackPayload _feedBack = new FeedbackPayload();
            string phoneModel = string.Empty;
            string phoneOSVersion = string.Empty;
            if (DeviceManager.d().g() > 0)
            {
                Device3 _device = DeviceManager.d()[0];
                foreach (Device3 item in DeviceManager.d())
                {
                    if (item.a().SupportDeviceByProductVersion)
                        continue;
                    _device = item;
                    break;
                }
                if (_device.c() != null)
                {
                    phoneModel = _device.c().Model;
                    phoneOSVersion = _device.c().OSVersion;
                }
            }
            _feedBack.Email2 = txtEmail.Text.Trim();
            _feedBack.Body = string.Format("Content:{0};Phone Model:{1};Phone Systems:{2}; Product Version:{3}", txtContent.Text.Trim(), phoneModel, phoneOSVersion, Application.ProductVersion);
            if (chkLogSend.Checked)
            {
                _feedBack.LogFilePath = FeedbackiPodConnectLogFile;
            }
            else
            {
                _feedBack.LogFilePath = String.Empty;
            }
            _worker.RunWorkerAsync(_feedBack);
        }
        private void FeedBackReportBase(bool StartSend)
        {
            if (StartSend)
            {
                FeedBackReportBase_Succeed(null, null);
            }
            else
            {
                FeedBackReportBase_Failed(null, null);
            }
        }
        private void SendFeedback(object feedback)
        {
            byte[] mb = Encoding.UTF8.GetBytes(feedback.ToString());

            string _url = "http://feedback.example/Message.php";

            var web = PathNormalizer.a().HttpUploadFile(_url, mb);

            var result = web;

            if (result == "1")
            {
                FeedBackReportBase_Succeed(this, null);
            }
            else
            {
                FeedBackReportBase_Failed(this, null);
            }
        }
        private void FeedBackReportBase_Succeed(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                EventHandler eh = new EventHandler(FeedBackReportBase_Succeed);
                this.Invoke(eh);
                return;
            }
            this.sendWizard.ActivePage = this.succeedPage;
        }
        private void FeedBackReportBase_Failed(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                EventHandler eh = new EventHandler(FeedBackReportBase_Failed);
                this.Invoke(eh);
                return;
            }
            this.sendWizard.ActivePage = this.errorPage;
        }
        private void btnExit_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void FeedBackForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }
        private void FeedBackForm_Load(object sender, EventArgs e)
        {
            Logger.b(">>>>>>>>>>>>>>>>>>>>>Start Collection Data", ZALRELIN.Common.LogLevel.Debug);
            new BackgroundTask(new JobCallback(CollectionSystemInfo), null).w();
            Logger.b(">>>>>>>>>>>>>>>>>>>>>Start Set Position", ZALRELIN.Common.LogLevel.Debug);
            if (this.Parent == null)
            {
                this.StartPosition = FormStartPosition.CenterScreen;
            }
        }

        private void txtEmail_TextChanged(object sender, EventArgs e)
        {
            txtEmail.BackColor = Color.White;
        }
    }
}
