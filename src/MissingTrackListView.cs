/*
 * Shows the header and list area of a window that scans for missing library tracks and removes
 * them, with a worker updating it through public and internal setters. Each setter packs its value
 * and the view into a small helper object and passes that object's Apply to SafeInvoke, so the
 * control changes go through the base class's marshalling. Start publishes a delete request and
 * sets isCleaning, and FinishClean clears it and switches the header to its finished look. Layout
 * handlers keep the title strip, state label, start button and empty image placed as text, size
 * and language change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

[ToolboxItem(true)]
public class MissingTrackListView : AppleMusicViewBase
{
    private GButton btnStart;
    private GButton btnClose;
    private GButton btnDone;
    /// <summary>
    /// True from a Start click until CleanFinisher runs. While it is true, closing the window asks
    /// for confirmation.
    /// </summary>
    private bool isCleaning;
    private IContainer components;
    private GImage imgProgress;
    private GImage imgRight;
    private GImage imgLeft;
    private GImage imgAllComplete;
    private GImage imgEmpty;
    private GLabel lbState;
    private GLabel lbCaption;
    private GLabel lbNum;
    private GPanel plBackground;
    private GPanel plHeader;
    private GPanel plContext;
    private GPanel plTitle;
    private GPanel pnlInfo;
    private GSplitter splitter;

    public MissingTrackListView()
    {
        this.InitializeComponent();
        this.btnStart.Text = ML.GetText("INF_CleanMissingTrackStartBtnTitle", "Clean");
        this.btnStart.Visible = false;
        this.btnDone.Text = ML.GetText("INF_Close", "Close");
        // Runs after InitializeComponent so the title strip is laid out from the designer sizes of
        // the count label and the side images.
        this.UpdateTitleLayout(false);
    }

    public GPanel GetContextPanel()
    {
        // Gives callers the area below the splitter to fill with the track list.
        return this.plContext;
    }

    public string GetCountText()
    {
        return this.lbNum.Text;
    }

    public void SetCountText(string text)
    {
        CountTextSetter setter = new CountTextSetter();
        setter.text = text;
        setter.owner = this;
        base.SafeInvoke(new MethodInvoker(setter.Apply));
    }

    public string GetStateText()
    {
        return this.lbState.Text;
    }

    public void SetStateText(string text)
    {
        StateTextUpdater updater = new StateTextUpdater();
        updater.text = text;
        updater.owner = this;
        base.SafeInvoke(new MethodInvoker(updater.Apply));
    }

    private void btnStart_Click(object sender, EventArgs e)
    {
        this.isCleaning = true;
        // Publishes the delete request with an empty payload. The handler never reads sender or e,
        // so InvokeStart can pass null for both.
        this.Publish<string>("DeleteAllMissingTrack", "");
    }

    internal void InvokeStart()
    {
        this.btnStart_Click(null, null);
    }

    private void Header_MouseDown(object sender, MouseEventArgs e)
    {
        // This handler is wired to MouseDown on the header, the progress image, the info panel and
        // the state label. A press on any of them releases capture and sends the same message to
        // the container handle.
        DpiScaler.ReleaseCapture();
        DpiScaler.SendMessage(this.ContainerHandle, 0x112, 0xf012, 0);
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        // Asks only while a clean is running. Any answer but Yes leaves the window open and
        // publishes nothing.
        if (this.isCleaning && (MessageBoxHelper.Show(ML.GetText("INF_FixCoverCloseAsk", "Are you sure you want to close the window ?"), ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes))
        {
            return;
        }
        // Close is published before the hosting form, if there is one, is closed.
        this.Publish<string>("Close", "");
        Form form = base.FindForm();
        if (form != null)
        {
            form.Close();
        }
    }

    internal void SetProgressPercent(int percent)
    {
        ProgressImageShower shower = new ProgressImageShower();
        shower.percent = percent;
        shower.owner = this;
        base.SafeInvoke(new MethodInvoker(shower.Apply));
    }

    internal void SetCountValue(int count)
    {
        CountValueSetter setter = new CountValueSetter();
        setter.count = count;
        setter.owner = this;
        base.SafeInvoke(new MethodInvoker(setter.Apply));
    }

    internal void HideProgressImage()
    {
        MethodInvoker invoker = null;
        // Off the UI thread, HideProgressImageCore is marshalled through SafeInvoke. On the UI
        // thread, the image is hidden directly.
        if (base.InvokeRequired)
        {
            if (invoker == null)
            {
                invoker = new MethodInvoker(this.HideProgressImageCore);
            }
            base.SafeInvoke(invoker);
        }
        else
        {
            this.imgProgress.Visible = false;
        }
    }

    internal void FinishClean(bool isFinished)
    {
        CleanFinisher finisher = new CleanFinisher();
        finisher.isFinished = isFinished;
        finisher.owner = this;
        // The finisher is handed to SafeInvoke before LibraryService.smethod_4 is called.
        base.SafeInvoke(new MethodInvoker(finisher.Apply));
        LibraryService.smethod_4();
    }

    internal void ShowStartButton()
    {
        // Called on the scan's thread: the button's window is made on the UI thread.
        base.SafeInvoke(delegate { this.btnStart.Visible = true; this.pnlInfo.SendToBack(); });
    }

    private void btnDone_Click(object sender, EventArgs e)
    {
        // Shares btnClose_Click, including its confirmation while cleaning.
        this.btnClose_Click(sender, e);
    }

    public void ShowCaption(string text)
    {
        CaptionShower shower = new CaptionShower();
        shower.text = text;
        shower.owner = this;
        base.SafeInvoke(new MethodInvoker(shower.Apply));
    }

    public void SetStartEnabled(bool enabled)
    {
        StartButtonEnabler enabler = new StartButtonEnabler();
        enabler.enabled = enabled;
        enabler.owner = this;
        base.SafeInvoke(new MethodInvoker(enabler.Apply));
    }

    private void lbNum_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Places the side images around the count, or around the check image once completed, and sizes
    /// pnlInfo to fill the gap up to the start button. With designer sizes, imgLeft is 25 wide and
    /// lbNum 46 wide, so lbNum.Left becomes 25, imgRight.Left becomes 71 minus Scale(3), and
    /// plTitle becomes 25*2+46 = 96 wide.
    /// </summary>
    private void UpdateTitleLayout(bool completed = false)
    {
        if (!completed)
        {
            this.lbNum.Left = this.imgLeft.Right;
            this.imgRight.Left = this.lbNum.Right - DpiScaler.Scale(3);
            // Doubling imgLeft's width counts on imgRight being the same width, and both are 25 in
            // the designer.
            this.plTitle.Width = (this.imgLeft.Width * 2) + this.lbNum.Width;
            this.pnlInfo.Left = this.plTitle.Right + DpiScaler.Scale(20);
            this.pnlInfo.Width = (this.btnStart.Left - this.pnlInfo.Left) - DpiScaler.Scale(10);
        }
        else
        {
            this.imgAllComplete.Visible = true;
            this.imgAllComplete.Left = this.imgLeft.Right;
            // The count label is hidden here, and the other branch does not make it visible again.
            this.lbNum.Visible = false;
            this.imgRight.Left = this.imgAllComplete.Right - DpiScaler.Scale(3);
            this.plTitle.Width = (this.imgLeft.Width * 2) + this.imgAllComplete.Width;
            this.pnlInfo.Left = this.plTitle.Right + DpiScaler.Scale(20);
            this.pnlInfo.Width = (this.btnStart.Left - this.pnlInfo.Left) - DpiScaler.Scale(10);
        }
    }

    private void lbNum_SizeChanged(object sender, EventArgs e)
    {
        // The count label auto-sizes, so each new number runs the layout again and moves imgRight
        // and pnlInfo to match the new width.
        this.UpdateTitleLayout(false);
    }

    private void lbCaption_VisibleChanged(object sender, EventArgs e)
    {
        // When the caption is showing and DurationParser.smethod_0 returns false for its text,
        // lbState sits directly above the caption. Otherwise it is centred in pnlInfo, which with
        // designer heights is (98 - 21) / 2 = 38.
        if (this.lbCaption.Visible && !DurationParser.smethod_0(this.lbCaption.Text))
        {
            this.lbState.Top = this.lbCaption.Top - this.lbState.Height;
        }
        else
        {
            this.lbState.Top = (this.pnlInfo.Height - this.lbState.Height) / 2;
        }
    }

    private void lbState_TextChanged(object sender, EventArgs e)
    {
        // Applies the same placement rule as lbCaption_VisibleChanged again whenever the state
        // text changes.
        if (this.lbCaption.Visible && !DurationParser.smethod_0(this.lbCaption.Text))
        {
            this.lbState.Top = this.lbCaption.Top - this.lbState.Height;
        }
        else
        {
            this.lbState.Top = (this.pnlInfo.Height - this.lbState.Height) / 2;
        }
    }

    private void plContext_SizeChanged(object sender, EventArgs e)
    {
        // imgEmpty is a child of the view, not of plContext, so its Top adds plContext.Top. With
        // designer sizes, Left = (866 - 205) / 2 = 330 and Top = 103 + (517 - 205) / 2 = 259.
        this.imgEmpty.Left = (this.plContext.Width - this.imgEmpty.Width) / 2;
        this.imgEmpty.Top = this.plContext.Top + ((this.plContext.Height - this.imgEmpty.Height) / 2);
    }

    private void MissingTrackListView_LanguageChanged(object sender, EventArgs e)
    {
        // Widens btnStart leftward so its right edge stays put, keeping 8 pixels of room for the
        // translated text. For example, with width 132 and text measuring 140, 140 > 124, so Left
        // moves 16 to the left and Width becomes 148. The button is never narrowed.
        Size size = TextRenderer.MeasureText(this.btnStart.Text, this.btnStart.Font);
        if (size.Width > (this.btnStart.Width - 8))
        {
            this.btnStart.Left = this.btnStart.Left - ((size.Width + 8) - this.btnStart.Width);
            this.btnStart.Width = size.Width + 8;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the control tree. plBackground holds a header fixed at 100 pixels high, a splitter
    /// and plContext, and imgEmpty sits on the view beside plBackground. btnDone and btnStart share
    /// one spot, with btnDone hidden.
    /// </summary>
    private void InitializeComponent()
    {
        this.plBackground = new GPanel();
        this.plHeader = new GPanel();
        this.imgProgress = new GImage();
        this.pnlInfo = new GPanel();
        this.lbCaption = new GLabel();
        this.lbState = new GLabel();
        this.btnDone = new GButton();
        this.btnStart = new GButton();
        this.btnClose = new GButton();
        this.plTitle = new GPanel();
        this.lbNum = new GLabel();
        this.imgRight = new GImage();
        this.imgLeft = new GImage();
        this.imgAllComplete = new GImage();
        this.splitter = new GSplitter();
        this.plContext = new GPanel();
        this.imgEmpty = new GImage();
        this.plBackground.SuspendLayout();
        this.plHeader.SuspendLayout();
        this.imgProgress.BeginInit();
        this.pnlInfo.SuspendLayout();
        this.plTitle.SuspendLayout();
        this.imgRight.BeginInit();
        this.imgLeft.BeginInit();
        this.imgAllComplete.BeginInit();
        this.imgEmpty.BeginInit();
        base.SuspendLayout();
        this.plBackground.Dock = DockStyle.Fill;
        this.plBackground.GControls.Add(this.plHeader);
        this.plBackground.GControls.Add(this.splitter);
        this.plBackground.GControls.Add(this.plContext);
        this.plBackground.Location = new Point(0, 0);
        this.plBackground.Name = "plBackground";
        this.plBackground.Size = new Size(0x362, 0x26c);
        this.plHeader.BackColor = Color.FromArgb(0xee, 0xee, 0xee);
        this.plHeader.Dock = DockStyle.Top;
        this.plHeader.GControls.Add(this.imgProgress);
        this.plHeader.GControls.Add(this.pnlInfo);
        this.plHeader.GControls.Add(this.btnDone);
        this.plHeader.GControls.Add(this.btnStart);
        this.plHeader.GControls.Add(this.btnClose);
        this.plHeader.GControls.Add(this.plTitle);
        this.plHeader.Location = new Point(0, 0);
        this.plHeader.MaximumSize = new Size(0, 100);
        this.plHeader.MinimumSize = new Size(0, 100);
        this.plHeader.Name = "plHeader";
        this.plHeader.Size = new Size(0x362, 100);
        this.plHeader.MouseDown += new MouseEventHandler(this.Header_MouseDown);
        this.imgProgress.Location = new Point(0x1e5, 1);
        this.imgProgress.Name = "ProgressImage";
        this.imgProgress.Size = new Size(0x7a, 100);
        this.imgProgress.SkinName = "ProgressImage";
        this.imgProgress.TabIndex = 4;
        this.imgProgress.Visible = false;
        this.imgProgress.MouseDown += new MouseEventHandler(this.Header_MouseDown);
        this.pnlInfo.GControls.Add(this.lbCaption);
        this.pnlInfo.GControls.Add(this.lbState);
        this.pnlInfo.Location = new Point(0xd0, 1);
        this.pnlInfo.Name = "pnlInfo";
        this.pnlInfo.Size = new Size(0x1f3, 0x62);
        this.pnlInfo.MouseDown += new MouseEventHandler(this.Header_MouseDown);
        this.lbCaption.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.lbCaption.AutoHeight = true;
        this.lbCaption.Font = new Font("Segoe UI", 16f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.lbCaption.ForeColor = Color.FromArgb(0xbd, 0xbc, 0xbd);
        this.lbCaption.Location = new Point(3, 0x35);
        this.lbCaption.Name = "lbCaption";
        this.lbCaption.Size = new Size(0x1f0, 0x15);
        this.lbCaption.Text = "Found missing in iTunes.";
        this.lbCaption.VisibleChanged += new EventHandler(this.lbCaption_VisibleChanged);
        this.lbState.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.lbState.AutoHeight = true;
        this.lbState.Font = new Font("Segoe UI", 16f, FontStyle.Regular, GraphicsUnit.Pixel);
        this.lbState.ForeColor = Color.FromArgb(0x79, 0x79, 0x79);
        this.lbState.Location = new Point(3, 0x1a);
        this.lbState.Name = "lbState";
        this.lbState.Size = new Size(0x1ed, 0x15);
        this.lbState.Text = "Clean Missing iTunes Tracks.";
        this.lbState.TextAlign = ContentAlignment.MiddleLeft;
        this.lbState.TextChanged += new EventHandler(this.lbState_TextChanged);
        this.lbState.MouseDown += new MouseEventHandler(this.Header_MouseDown);
        this.btnDone.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnDone.BackgroundSkin = "btnOrginizeButton_V80";
        this.btnDone.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
        this.btnDone.ForeColor = Color.White;
        this.btnDone.Location = new Point(0x2d8, 40);
        this.btnDone.Name = "btnDone";
        this.btnDone.Size = new Size(0x84, 0x21);
        this.btnDone.Text = "Close";
        this.btnDone.Visible = false;
        this.btnDone.Click += new EventHandler(this.btnDone_Click);
        this.btnStart.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnStart.BackgroundSkin = "btnOrginizeButton_V80";
        this.btnStart.Font = new Font("Segoe UI", 16f, FontStyle.Bold, GraphicsUnit.Pixel);
        this.btnStart.ForeColor = Color.White;
        this.btnStart.Location = new Point(0x2d8, 40);
        this.btnStart.Name = "btnStart";
        this.btnStart.Size = new Size(0x84, 0x21);
        this.btnStart.Text = "Start";
        this.btnStart.Click += new EventHandler(this.btnStart_Click);
        this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.btnClose.BackgroundSkin = "";
        this.btnClose.GlyphSkin = "btnOrganizeClose";
        this.btnClose.Location = new Point(0x348, 1);
        this.btnClose.Name = "btnClose";
        this.btnClose.Size = new Size(0x19, 0x19);
        this.btnClose.TabIndex = 2;
        this.btnClose.UseSysBackground = false;
        this.btnClose.Click += new EventHandler(this.btnClose_Click);
        this.plTitle.GControls.Add(this.lbNum);
        this.plTitle.GControls.Add(this.imgRight);
        this.plTitle.GControls.Add(this.imgLeft);
        this.plTitle.GControls.Add(this.imgAllComplete);
        this.plTitle.Location = new Point(30, 0x12);
        this.plTitle.Name = "plTitle";
        this.plTitle.Size = new Size(0xac, 60);
        this.plTitle.TabIndex = 5;
        this.lbNum.AutoSize = true;
        this.lbNum.Font = new Font("Segoe UI", 40f, FontStyle.Bold, GraphicsUnit.Pixel);
        this.lbNum.ForeColor = Color.FromArgb(0x23, 0xd7, 0x51);
        this.lbNum.Location = new Point(0x19, 6);
        this.lbNum.Name = "lbNum";
        this.lbNum.Size = new Size(0x2e, 0x36);
        this.lbNum.Text = "0";
        this.lbNum.TextAlign = ContentAlignment.MiddleCenter;
        this.lbNum.Click += new EventHandler(this.lbNum_Click);
        this.lbNum.SizeChanged += new EventHandler(this.lbNum_SizeChanged);
        this.imgRight.Location = new Point(0x8f, 0);
        this.imgRight.Name = "imgRight";
        this.imgRight.Size = new Size(0x19, 60);
        this.imgRight.SizeMode = PictureBoxSizeMode.AutoSize;
        this.imgRight.SkinName = "ScanLeftImage_v80(1)";
        this.imgLeft.Location = new Point(0, 0);
        this.imgLeft.Name = "imgLeft";
        this.imgLeft.Size = new Size(0x19, 60);
        this.imgLeft.SizeMode = PictureBoxSizeMode.AutoSize;
        this.imgLeft.SkinName = "ScanLeftImage_v80";
        this.imgAllComplete.Location = new Point(0x38, 11);
        this.imgAllComplete.Name = "imgFixMediaInfoAllComplate";
        this.imgAllComplete.Size = new Size(60, 0x2b);
        this.imgAllComplete.SkinName = "FixMediaInfoAllComplateImage";
        this.imgAllComplete.TabIndex = 20;
        this.imgAllComplete.Visible = false;
        this.splitter.Cursor = Cursors.HSplit;
        this.splitter.Dock = DockStyle.Top;
        this.splitter.Location = new Point(0, 100);
        this.splitter.Name = "gSplitter1";
        this.splitter.Size = new Size(0x362, 3);
        this.plContext.Dock = DockStyle.Fill;
        this.plContext.Font = new Font("Segoe UI", 8f);
        this.plContext.ForeColor = Color.FromArgb(140, 140, 140);
        this.plContext.Location = new Point(0, 0x67);
        this.plContext.Name = "plContext";
        this.plContext.Size = new Size(0x362, 0x205);
        this.plContext.SizeChanged += new EventHandler(this.plContext_SizeChanged);
        this.imgEmpty.Location = new Point(0x14d, 210);
        this.imgEmpty.Name = "imgEmpty";
        this.imgEmpty.Size = new Size(0xcd, 0xcd);
        this.imgEmpty.SizeMode = PictureBoxSizeMode.AutoSize;
        this.imgEmpty.SkinName = "imgDupTrackEmpty";
        this.imgEmpty.TabIndex = 5;
        this.imgEmpty.Visible = false;
        base.AutoScaleDimensions = new SizeF(96f, 96f);
        base.AutoScaleMode = AutoScaleMode.Dpi;
        base.GControls.Add(this.plBackground);
        base.GControls.Add(this.imgEmpty);
        base.Name = "iTunesMissingTrackListView";
        base.Size = new Size(0x362, 0x26c);
        base.LanguageChanged += new EventHandler(this.MissingTrackListView_LanguageChanged);
        this.plBackground.ResumeLayout(false);
        this.plHeader.ResumeLayout(false);
        this.plHeader.PerformLayout();
        this.imgProgress.EndInit();
        this.pnlInfo.ResumeLayout(false);
        this.plTitle.ResumeLayout(false);
        this.plTitle.PerformLayout();
        this.imgRight.EndInit();
        this.imgLeft.EndInit();
        this.imgAllComplete.EndInit();
        this.imgEmpty.EndInit();
        base.ResumeLayout(false);
        base.PerformLayout();
    }

    private void HideProgressImageCore()
    {
        this.imgProgress.Visible = false;
    }

    /// <summary>
    /// Each helper class carries the view and one value into a SafeInvoke call, and only its Apply
    /// touches the controls.
    /// </summary>
    private sealed class CountTextSetter
    {
        public MissingTrackListView owner;
        public string text;

        public void Apply()
        {
            this.owner.lbNum.Text = this.text;
        }
    }

    private sealed class StateTextUpdater
    {
        public MissingTrackListView owner;
        public string text;

        public void Apply()
        {
            // The caption is hidden first, so the TextChanged handler that follows sees it
            // invisible and centres lbState.
            this.owner.lbCaption.Visible = false;
            this.owner.lbState.Text = this.text;
        }
    }

    private sealed class ProgressImageShower
    {
        public MissingTrackListView owner;
        public int percent;

        public void Apply()
        {
            // The product of the two ints is divided by 100.0 and then truncated. An 866-wide
            // header at 37 percent gives 32042 / 100 = 320.42, so the image's left edge goes to
            // 320.
            double left = this.owner.plHeader.Width * this.percent / 100d;
            Point location = this.owner.imgProgress.Location;
            this.owner.imgProgress.Location = new Point((int)left, location.Y);
            this.owner.imgProgress.Visible = true;
        }
    }

    private sealed class CountValueSetter
    {
        public MissingTrackListView owner;
        public int count;

        public void Apply()
        {
            this.owner.lbNum.Text = this.count.ToString();
        }
    }

    private sealed class CleanFinisher
    {
        public MissingTrackListView owner;
        public bool isFinished;

        public void Apply()
        {
            this.owner.isCleaning = false;
            this.owner.btnStart.Visible = false;
            this.owner.imgEmpty.Visible = true;
            // The short "none found" path is taken only for English with isFinished false. Any
            // other language, or isFinished true, gets the localized done text and the completed
            // title.
            if (LanguageProvider.ac() == Syromex.CBS.LanguageCode.English && !this.isFinished)
            {
                this.owner.lbState.Text = "No missing track found.";
                // SetCountText goes through SafeInvoke again rather than setting lbNum directly.
                this.owner.SetCountText("0");
                this.owner.UpdateTitleLayout(false);
                return;
            }
            this.owner.lbState.Text = ML.GetText("INF_CleanMissingTrackDone", "Done. All missing iTunes tracks have been removed.");
            this.owner.UpdateTitleLayout(true);
        }
    }

    private sealed class CaptionShower
    {
        public MissingTrackListView owner;
        public string text;

        public void Apply()
        {
            // Visible is set before Text, so lbCaption_VisibleChanged places lbState using the
            // caption's previous text.
            this.owner.lbCaption.Visible = true;
            this.owner.lbCaption.Text = this.text;
        }
    }

    private sealed class StartButtonEnabler
    {
        public MissingTrackListView owner;
        public bool enabled;

        public void Apply()
        {
            this.owner.btnStart.Enabled = this.enabled;
        }
    }
}
