/*
 * Shows tracks that lack cover art as thumbnails in a grid under a fixed-height header holding a
 * count, state and tip text, a progress marker and five buttons. The buttons publish string topics
 * ("RequestFixArtwork", "RequestSaveArtwork", "CancelSearch", "CancelSaving", "Close") for outside
 * handlers. Outside code drives the view back through the Show… methods and the Get/Set pairs,
 * which reach the controls on the UI thread through SafeInvoke. The search, done, save and two
 * cancel buttons share one spot in the header, so each Apply… state method sets which of them is
 * visible. The searchCancelled flag links the cancel-search click, the search click and the done
 * state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NewTunesGo.iTunesLibraryManager.Views;
using WUL.Ctrls;
using WUL.Forms;
using WUL.Localization;

[ToolboxItem(true)]
public class MissingCoverView : AppleMusicViewBase
{
    private IContainer components;
    private GPhotoView photoView;
    private GPanel contextPanel;
    private GPanel backgroundPanel;
    private GPanel headerPanel;
    private GLabel stateLabel;
    private GButton searchButton;
    private GSplitter splitter;
    private GButton saveButton;
    private GButton closeButton;
    private GPanel titlePanel;
    private GImage rightImage;
    private GImage leftImage;
    private GImage progressImage;
    private GButton doneButton;
    private GLabel tipLabel;
    private GButton cancelSearchButton;
    /// <summary>
    /// Set by cancelSearchButton_Click and cleared by searchButton_Click; ApplyDoneState reads it
    /// to decide whether to offer search again.
    /// </summary>
    private bool searchCancelled;

    private GButton cancelSaveButton;
    private GLabel countLabel;
    private GPanel infoPanel;
    private GImage completeImage;
    private GImage emptyImage;

    protected override void Dispose(bool disposing)
    {        
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the control tree: the header sits above a splitter and the grid, and the header is
    /// held at 100 pixels by equal minimum and maximum sizes. Search, done, save and both cancel
    /// buttons all sit at (728, 40) anchored top-right, so they overlap and only the state methods
    /// tell them apart. The header, progress image, info panel and state label all route MouseDown
    /// to header_MouseDown. emptyImage is added to the view itself rather than to contextPanel,
    /// which is why photoView_SizeChanged offsets it by contextPanel.Top.
    /// </summary>
    private void InitializeComponent()
    {
        photoView = new GPhotoView();
        contextPanel = new GPanel();
        backgroundPanel = new GPanel();
        headerPanel = new GPanel();
        progressImage = new GImage();
        titlePanel = new GPanel();
        rightImage = new GImage();
        leftImage = new GImage();
        countLabel = new GLabel();
        completeImage = new GImage();
        saveButton = new GButton();
        doneButton = new GButton();
        cancelSaveButton = new GButton();
        cancelSearchButton = new GButton();
        searchButton = new GButton();
        closeButton = new GButton();
        infoPanel = new GPanel();
        stateLabel = new GLabel();
        tipLabel = new GLabel();
        splitter = new GSplitter();
        emptyImage = new GImage();
        contextPanel.SuspendLayout();
        backgroundPanel.SuspendLayout();
        headerPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(progressImage)).BeginInit();
        titlePanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(rightImage)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(leftImage)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(completeImage)).BeginInit();
        infoPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(emptyImage)).BeginInit();
        SuspendLayout();

        photoView.BorderSelect = true;
        photoView.BorderStyle = BorderStyle.None;
        photoView.CoverSkin = "DefaultCoverImage";
        photoView.Dock = DockStyle.Fill;
        photoView.ErrorPhotoSkin = "ErrorMusicThumb";
        photoView.EvenLineColor = Color.FromArgb(243, 246, 250);
        photoView.FixedItemSize = 100;
        photoView.ForeColor = Color.FromArgb(140, 140, 140);
        photoView.FrameSelectionBorderColor = Color.FromArgb(235, 250, 231);
        photoView.GridLines = ListViewGridLines.Both;
        photoView.GridLinesColor = Color.FromArgb(244, 243, 244);
        photoView.HeaderHeight = 24;
        photoView.HighlightBackColor = Color.FromArgb(235, 250, 231);
        photoView.HighlightForeColor = Color.FromArgb(140, 140, 140);
        photoView.HighlightNoFocusBackColor = Color.FromArgb(235, 250, 231);
        photoView.HighlightNoFocusForeColor = Color.FromArgb(140, 140, 140);
        photoView.HotlightBackColor = Color.FromArgb(235, 250, 231);
        photoView.HotlightForeColor = Color.FromArgb(140, 140, 140);
        photoView.IconSpacing = new Size(21, 10);
        photoView.LineScroll = false;
        photoView.Location = new Point(0, 0);
        photoView.Name = "pvlistViewContext";
        photoView.OddLineColor = Color.White;
        photoView.Padding = new System.Windows.Forms.Padding(12);
        photoView.SelectionMode = SelectionMode.None;
        photoView.ShowZebras = true;
        photoView.Size = new Size(866, 471);
        photoView.SizeMode = GPhotoSizeMode.Max;
        photoView.TabIndex = 1;
        photoView.TabStop = true;
        photoView.ThumbnailSize = ThumbnailSize.XLarge;
        photoView.SizeChanged += photoView_SizeChanged;
        contextPanel.Dock = DockStyle.Fill;
        contextPanel.GControls.Add(photoView);
        contextPanel.Location = new Point(0, 103);
        contextPanel.Name = "plContext";
        contextPanel.Size = new Size(866, 471);
        backgroundPanel.Dock = DockStyle.Fill;
        backgroundPanel.GControls.Add(headerPanel);
        backgroundPanel.GControls.Add(splitter);
        backgroundPanel.GControls.Add(contextPanel);
        backgroundPanel.Location = new Point(0, 0);
        backgroundPanel.Name = "plBackground";
        backgroundPanel.Size = new Size(866, 574);
        backgroundPanel.TabIndex = 2;
        headerPanel.BackColor = SystemColors.ButtonFace;
        headerPanel.Dock = DockStyle.Top;
        headerPanel.GControls.Add(progressImage);
        headerPanel.GControls.Add(titlePanel);
        headerPanel.GControls.Add(saveButton);
        headerPanel.GControls.Add(doneButton);
        headerPanel.GControls.Add(cancelSaveButton);
        headerPanel.GControls.Add(cancelSearchButton);
        headerPanel.GControls.Add(searchButton);
        headerPanel.GControls.Add(closeButton);
        headerPanel.GControls.Add(infoPanel);
        headerPanel.Location = new Point(0, 0);
        headerPanel.MaximumSize = new Size(0, 100);
        headerPanel.MinimumSize = new Size(0, 100);
        headerPanel.Name = "plHeader";
        headerPanel.Size = new Size(866, 100);
        headerPanel.MouseDown += header_MouseDown;
        progressImage.Location = new Point(579, 1);
        progressImage.Name = "ProgressImage";
        progressImage.Size = new Size(122, 130);
        progressImage.SkinName = "ProgressImage";
        progressImage.Visible = false;
        progressImage.MouseDown += header_MouseDown;

        titlePanel.GControls.Add(rightImage);
        titlePanel.GControls.Add(leftImage);
        titlePanel.GControls.Add(countLabel);
        titlePanel.GControls.Add(completeImage);
        titlePanel.Location = new Point(30, 18);
        titlePanel.Name = "plTitle";
        titlePanel.Size = new Size(110, 60);
        titlePanel.TabIndex = 3;

        rightImage.Location = new Point(78, 0);
        rightImage.Name = "imgRight";
        rightImage.Size = new Size(25, 60);
        rightImage.SizeMode = PictureBoxSizeMode.AutoSize;
        rightImage.SkinName = "ScanLeftImage_v80(1)";
        leftImage.Location = new Point(0, 0);
        leftImage.Name = "imgLeft";
        leftImage.Size = new Size(25, 60);
        leftImage.SizeMode = PictureBoxSizeMode.AutoSize;
        leftImage.SkinName = "ScanLeftImage_v80";
        countLabel.AutoSize = true;
        countLabel.Font = new Font("Segoe UI", 40F, FontStyle.Bold, GraphicsUnit.Pixel);
        countLabel.ForeColor = Color.FromArgb(35, 215, 81);
        countLabel.Location = new Point(25, 6);
        countLabel.Name = "lbNum";
        countLabel.Size = new Size(46, 54);
        countLabel.TabIndex = 4;
        countLabel.Text = "0";
        countLabel.TextAlign = ContentAlignment.MiddleLeft;
        countLabel.SizeChanged += countLabel_SizeChanged;
        completeImage.Location = new Point(22, 11);
        completeImage.Name = "imgFixMediaInfoAllComplate";
        completeImage.Size = new Size(60, 43);
        completeImage.SkinName = "FixMediaInfoAllComplateImage";
        completeImage.TabIndex = 19;
        completeImage.Visible = false;

        saveButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        saveButton.BackgroundSkin = "btnOrginizeButton_V80";
        saveButton.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Pixel);
        saveButton.ForeColor = Color.White;
        saveButton.Location = new Point(728, 40);
        saveButton.Name = "btnSave";       
        saveButton.Size = new Size(132, 33);
        saveButton.Text = "Save";
        saveButton.Visible = false;
        saveButton.Click += saveButton_Click;
        doneButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        doneButton.BackgroundSkin = "btnOrginizeButton_V80";
        doneButton.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Pixel);
        doneButton.ForeColor = Color.White;
        doneButton.Location = new Point(728, 40);
        doneButton.Name = "btnDone";
        doneButton.Size = new Size(132, 33);
        doneButton.Text = "Close";
        doneButton.Visible = false;
        doneButton.Click += closeButton_Click;
        cancelSaveButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        cancelSaveButton.BackgroundSkin = "btnOrginizeButton_V80";
        cancelSaveButton.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Pixel);
        cancelSaveButton.ForeColor = Color.White;
        cancelSaveButton.Location = new Point(728, 40);
        cancelSaveButton.Name = "btnCancelSave";
        cancelSaveButton.Size = new Size(132, 33);
        cancelSaveButton.Text = "Cancel";
        cancelSaveButton.Click += cancelSaveButton_Click;
        cancelSearchButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        cancelSearchButton.BackgroundSkin = "btnOrginizeButton_V80";
        cancelSearchButton.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Pixel);
        cancelSearchButton.ForeColor = Color.White;
        cancelSearchButton.Location = new Point(728, 40);
        cancelSearchButton.Name = "btnCancelSearch";
        cancelSearchButton.Size = new Size(132, 33);
        cancelSearchButton.Text = "Cancel";
        cancelSearchButton.Click += cancelSearchButton_Click;
        searchButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        searchButton.BackgroundSkin = "btnOrginizeButton_V80";
        searchButton.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Pixel);
        searchButton.ForeColor = Color.White;
        searchButton.Location = new Point(728, 40);
        searchButton.Name = "btnSearch";
        searchButton.Size = new Size(132, 33);
        searchButton.Text = "Get Artwork";
        searchButton.Click += searchButton_Click;
        closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        closeButton.BackgroundSkin = "";
        closeButton.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Pixel);
        closeButton.GlyphSkin = "btnOrganizeClose";
        closeButton.Location = new Point(840, 1);
        closeButton.Name = "btnClose";
        closeButton.Size = new Size(25, 25);
        closeButton.UseSysBackground = false;
        closeButton.Click += closeButton_Click;
        infoPanel.GControls.Add(stateLabel);
        infoPanel.GControls.Add(tipLabel);
        infoPanel.Location = new Point(145, 1);
        infoPanel.Name = "pnlinfo";
        infoPanel.Size = new Size(556, 98);
        infoPanel.MouseDown += header_MouseDown;

        stateLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        stateLabel.AutoHeight = true;
        stateLabel.Font = new Font("Segoe UI", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
        stateLabel.ForeColor = Color.Gray;
        stateLabel.Location = new Point(3, 27);
        stateLabel.Name = "lbState";
        stateLabel.Size = new Size(543, 21);
        stateLabel.Text = "Title";
        stateLabel.TextAlign = ContentAlignment.MiddleLeft;
        stateLabel.TextChanged += stateLabel_TextChanged;
        stateLabel.MouseDown += header_MouseDown;

        tipLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        tipLabel.AutoHeight = true;
        tipLabel.Font = new Font("Segoe UI", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
        tipLabel.ForeColor = Color.FromArgb(189, 188, 189);
        tipLabel.Location = new Point(7, 52);
        tipLabel.Name = "lbTip";
        tipLabel.Size = new Size(543, 21);
        tipLabel.Text = "Title";
        tipLabel.VisibleChanged += tipLabel_VisibleChanged;

        splitter.Cursor = Cursors.HSplit;
        splitter.Dock = DockStyle.Top;
        splitter.Location = new Point(0, 100);
        splitter.Name = "gSplitter1";
        splitter.Size = new Size(866, 3);
        emptyImage.Location = new Point(333, 187);
        emptyImage.Name = "imgEmpty";
        emptyImage.Size = new Size(205, 205);
        emptyImage.SizeMode = PictureBoxSizeMode.AutoSize;
        emptyImage.SkinName = "imgGetArtWorkEmpty";
        emptyImage.TabIndex = 3;
        emptyImage.Visible = false;
        AutoScaleDimensions = new SizeF(6F, 12F);
        AutoScaleMode = AutoScaleMode.Font;
        this.Font = new Font("Segoe UI", 8F);
        GControls.Add(backgroundPanel);
        GControls.Add(emptyImage);
        base.Name = "iTunesArtworkMissingTrackListView";
        base.Size = new Size(866, 574);
        LanguageChanged += MissingCoverView_LanguageChanged;
        contextPanel.ResumeLayout(false);
        backgroundPanel.ResumeLayout(false);
        headerPanel.ResumeLayout(false);
        headerPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(progressImage)).EndInit();
        titlePanel.ResumeLayout(false);
        titlePanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(rightImage)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(leftImage)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(completeImage)).EndInit();
        infoPanel.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(emptyImage)).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Replaces the designer texts with localized ones, falling back to the given English text. It
    /// then runs LayoutTitle(false) so the title panel fits the initial "0" count.
    /// </summary>
    public MissingCoverView()
    {
        InitializeComponent();
        photoView.ThumbnailSize = ThumbnailSize.XLarge;
        photoView.ThumbSize = new Size(110, 110);
        searchButton.Text = ML.GetText("INF_FixCoverBtnTitle", "Get Covers");
        cancelSearchButton.Text = ML.GetText("INF_Cancel", "Cancel");
        cancelSaveButton.Text = ML.GetText("INF_Cancel", "Cancel");
        doneButton.Text = ML.GetText("INF_Close", "Close");
        saveButton.Text = ML.GetText("INF_FixMEdiaInfoTracksView_Btn_Text_Save", "save");
        LayoutTitle(false);
    }

    /// <summary>
    /// Calls should be paired with EndPhotoUpdate. Off the UI thread the call is marshalled through
    /// SafeInvoke, otherwise it runs inline.
    /// </summary>
    internal void BeginPhotoUpdate()
    {
        if (this.InvokeRequired)
        {
            base.SafeInvoke(BeginUpdateCore);
        }
        else
        {
            photoView.BeginUpdate();
        }
    }

    internal void EndPhotoUpdate()
    {
        if (this.InvokeRequired)
        {
            base.SafeInvoke(EndUpdateCore);
        }
        else
        {
            photoView.EndUpdate();
        }
    }

    public GPhotoView.GPhotoItemCollection GetPhotoItems()
    {
        return photoView.Items;
    }

    /// <summary>
    /// The network check runs only when the grid has items, so with an empty grid the request is
    /// published without it. Clearing searchCancelled here means a later ApplyDoneState hides the
    /// search button unless this search is cancelled.
    /// </summary>
    private void searchButton_Click(object sender, EventArgs e)
    {
        int value;
        if(photoView.Items.Count > 0 && !DpiScaler.InternetGetConnectedState(out value, 0))
        {
            MessageBoxHelper.Show(this, ML.GetText("INF_ConnectNetFail", "Network failure! Please check your network and try again."), ML.GetText("INF_Information", "Information"), MessageBoxButtons.OK);
            return;
        }
        this.searchCancelled = false;
        this.Publish<string>("RequestFixArtwork", "");
    }

    public GCustomListBox.SelectedObjectCollection GetSelectedItems()
    {
        return photoView.SelectedItems;
    }

    public bool GetSearchEnabled()
    {
        return searchButton.Enabled;
    }

    /// <summary>
    /// Same shape as the other Set… methods: on the UI thread the property is set inline, otherwise
    /// the set is marshalled through SafeInvoke. SetStateText, SetTipText and SetTipVisible go
    /// through SafeInvoke without checking first.
    /// </summary>
    public void SetSearchEnabled(bool value)
    {
        if(this.InvokeRequired)
        {
            base.SafeInvoke(delegate ()
            {
                searchButton.Enabled = value;
            });
        }
        else
        {
            searchButton.Enabled = value;
        }
    }

    public bool GetSearchVisible()
    {
        return searchButton.Visible;
    }

    public void SetSearchVisible(bool value)
    {
        if (this.InvokeRequired)
        {
            base.SafeInvoke(delegate ()
            {
                searchButton.Visible = value;
            });
        }
        else
        {
            searchButton.Visible = value;
        }
    }

    public string GetSearchText()
    {
        return searchButton.Text;
    }

    public void SetSearchText(string text)
    {
        if (this.InvokeRequired)
        {
            base.SafeInvoke(delegate ()
            {
                searchButton.Text = text;
            });
        }
        else
        {
            searchButton.Text = text;
        }
    }

    private void saveButton_Click(object sender, EventArgs e)
    {
        this.Publish<string>("RequestSaveArtwork", "");
    }

    public bool GetSaveEnabled()
    {
        return saveButton.Enabled;
    }

    public void SetSaveEnabled(bool value)
    {
        if (this.InvokeRequired)
        {
            base.SafeInvoke(delegate ()
            {
                saveButton.Enabled = value;
            });
        }
        else
        {
            saveButton.Enabled = value;
        }
    }

    public string GetSaveText()
    {
        return saveButton.Text;
    }

    public void SetSaveText(string text)
    {
        if (this.InvokeRequired)
        {
            base.SafeInvoke(delegate ()
            {
                saveButton.Text = text;
            });
        }
        else
        {
            saveButton.Text = text;
        }
    }

    public bool GetSaveVisible()
    {
        return saveButton.Visible;
    }

    public void SetSaveVisible(bool value)
    {
        if (this.InvokeRequired)
        {
            base.SafeInvoke(delegate ()
            {
                saveButton.Visible = value;
            });
        }
        else
        {
            saveButton.Visible = value;
        }
    }

    public string GetCountText()
    {
        return countLabel.Text;
    }

    public void SetCountText(string text)
    {
        if (this.InvokeRequired)
        {
            base.SafeInvoke(delegate ()
            {
                countLabel.Text = text;
            });
        }
        else
        {
            countLabel.Text = text;
        }
    }

    public string GetStateText()
    {
        return stateLabel.Text;
    }

    public void SetStateText(string text)
    {
        this.SafeInvoke(delegate
        {
            stateLabel.Text = text;
        });
    }

    public string GetTipText()
    {
        return tipLabel.Text;
    }

    public void SetTipText(string text)
    {
        this.SafeInvoke(delegate
        {
            tipLabel.Text = text;
        });
    }

    /// <summary>
    /// Wired to the header and its info parts, so a press there releases mouse capture and sends a
    /// fixed message to ContainerHandle.
    /// </summary>
    private void header_MouseDown(object sender, MouseEventArgs e)
    {
        DpiScaler.ReleaseCapture();
        DpiScaler.SendMessage(this.ContainerHandle, 274, 61458, 0);
    }

    /// <summary>
    /// A visible cancel button means the state methods last entered searching or saving, so the
    /// user is asked first and a No leaves everything running. After that, tasks are cancelled,
    /// "Close" is published and the hosting form, if any, is closed. doneButton shares this
    /// handler.
    /// </summary>
    private void closeButton_Click(object sender, EventArgs e)
    {
        if (cancelSaveButton.Visible || cancelSearchButton.Visible)
        {
            DialogResult dialogResult = MessageBoxHelper.Show(ML.GetText("INF_FixCoverCloseAsk", "Are you sure you want to close the window ?"), ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dialogResult != DialogResult.Yes)
                return;
        }
        DefaultArtworkSource.CancelAllTasks();       
        this.Publish<string>("Close", "");
        Form form = this.FindForm();
        if (form != null)
        {
            form.Close();
        }
    }

    /// <summary>
    /// Adds inline on the UI thread, otherwise through SafeInvoke; wrap many adds in
    /// BeginPhotoUpdate/EndPhotoUpdate.
    /// </summary>
    internal void AddPhotoItem(iTunesResourcesImageViewItem item)
    {
        if (this.InvokeRequired)
        {
            base.SafeInvoke(delegate ()
            {
                photoView.Items.Add(item);
            });
        }
        else
        {
            photoView.Items.Add(item);
        }
    }

    /// <summary>
    /// percent is read on a 0–100 scale of the header width. For example, a width of 866 and
    /// percent 50 give 433.0, so the marker moves to x = 433 and keeps its Y. Each call also makes
    /// the marker visible.
    /// </summary>
    internal void SetProgressPosition(double percent)
    {
        this.SafeInvoke(delegate
        {
            double num = headerPanel.Width * percent / 100.0;
            Point location = progressImage.Location;
            progressImage.Location = new Point((int)num, location.Y);
            progressImage.Visible = true;
        });
    }

    internal void HideProgressImage()
    {
        base.SafeInvoke(HideProgressImageCore);
    }

    internal void ShowDoneState()
    {
        base.SafeInvoke(ApplyDoneState);
    }

    /// <summary>
    /// true turns on check boxes with multi-simple selection; false, the default, removes them and
    /// turns selection off.
    /// </summary>
    internal void SetCheckMode(bool value = false)
    {
        if (this.InvokeRequired)
        {
            base.SafeInvoke(delegate ()
            {
                photoView.CheckBoxes = value;
                photoView.CheckBoxSelectMode = value;
                if (value)
                {
                    photoView.SelectionMode = SelectionMode.MultiSimple;
                }
                else
                {
                    photoView.SelectionMode = SelectionMode.None;
                }
            });
        }
        else
        {
            photoView.CheckBoxes = value;
            photoView.CheckBoxSelectMode = value;
            if (value)
            {
                photoView.SelectionMode = SelectionMode.MultiSimple;
            }
            else
            {
                photoView.SelectionMode = SelectionMode.None;
            }
        }
    }

    public void SetTipVisible(bool value)
    {
        this.SafeInvoke(delegate
        {
            tipLabel.Visible = value;
        });
    }

    internal void ShowLoadingState()
    {
        base.SafeInvoke(ApplyLoadingState);
    }

    internal void ShowScanDoneState()
    {
        base.SafeInvoke(ApplyScanDoneState);
    }

    internal void ShowSearchingState()
    {
        base.SafeInvoke(ApplySearchingState);
    }

    /// <summary>
    /// "CancelSearch" is published only on Yes, but searchCancelled is set whatever the answer.
    /// </summary>
    private void cancelSearchButton_Click(object sender, EventArgs e)
    {
        DialogResult dialogResult = MessageBoxHelper.Show(ML.GetText("INF_FixCoverStopSerch", "Are you sure you want to stop? "), ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        if (dialogResult == DialogResult.Yes)
        {
            this.Publish<string>("CancelSearch", "");
        }
        this.searchCancelled = true;
    }

    internal void ShowSaveButton()
    {
        base.SafeInvoke(ApplySaveButtonVisible);
    }

    /// <summary>
    /// fixedCount picks the message. 0 shows the failure text and hides save; equal counts such as
    /// 5 of 5 offer save; anything else, such as 3 of 5, shows the partial text and offers save.
    /// With 0 of 0 the first branch wins. The search, cancel, tip and progress parts are hidden in
    /// every branch.
    /// </summary>
    internal void ShowFixResult(int fixedCount, int totalCount)
    {
        this.SafeInvoke(delegate
        {
            if (fixedCount == 0)
            {
                stateLabel.Text = ML.GetText("INF_FixInfoAllFailed", "Can't identify the tracks from Gracenote® database. You can try fixing cover manually.");
                saveButton.Visible = false;
            }
            else if (fixedCount == totalCount)
            {
                stateLabel.Text = ML.GetText("INF_GetArtWorkAll", "All music covers have been fixed. Do you want to save them?");
                saveButton.Visible = true;
            }
            else
            {
                stateLabel.Text = ML.GetText("INF_FixInfoSomeFailed", "Done! Can't identify some tracks from Gracenote® database. You can try fixing cover manually.");
                saveButton.Visible = true;
            }
            tipLabel.Visible = false;
            searchButton.Visible = false;
            cancelSaveButton.Visible = false;
            cancelSearchButton.Visible = false;
            progressImage.Visible = false;
        });
    }

    /// <summary>
    /// Unlike cancelSearchButton_Click, this sets no flag; it only publishes "CancelSaving" on Yes.
    /// </summary>
    private void cancelSaveButton_Click(object sender, EventArgs e)
    {
        DialogResult dialogResult = MessageBoxHelper.Show(ML.GetText("INF_FixCoverStopSerch", "Are you sure you want to stop? "), ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        if (dialogResult == DialogResult.Yes)
        {
            this.Publish<string>("CancelSaving", "");
        }
    }

    internal void ShowSavingState()
    {
        base.SafeInvoke(ApplySavingState);
    }

    internal void ShowFixCompleted()
    {
        base.SafeInvoke(ApplyFixCompleted);
    }

    /// <summary>
    /// Publishes the same topic as the search button but skips its network check and leaves
    /// searchCancelled as it is.
    /// </summary>
    internal void RequestFix()
    {
        this.Publish<string>("RequestFixArtwork", "");
    }

    internal void RequestSave()
    {
        this.Publish<string>("RequestSaveArtwork", "");
    }

    internal void ShowSaveCompleted()
    {
        base.SafeInvoke(ApplySaveCompleted);
    }

    private void countLabel_SizeChanged(object sender, EventArgs e)
    {
        this.LayoutTitle();
    }

    /// <summary>
    /// Lays out leftImage, then the count (or completion image), then rightImage, and stretches
    /// infoPanel up to saveButton. If Scale returns its argument, left width 25 and count width 46
    /// give count left 25, right image at 74 and title width 25*2+46+3 = 99. With the title at x
    /// 30, infoPanel starts at 129+20 = 149 and is 728-129-10 = 589 wide. The false branch does not
    /// touch visibility, so once true has hidden countLabel it stays hidden.
    /// </summary>
    private void LayoutTitle(bool showCompleted = false)
    {
        if (!showCompleted)
        {
            countLabel.Left = leftImage.Right;
            rightImage.Left = countLabel.Right + DpiScaler.Scale(3);
            titlePanel.Width = leftImage.Width * 2 + countLabel.Width + DpiScaler.Scale(3);
            infoPanel.Left = titlePanel.Right + DpiScaler.Scale(20);
            infoPanel.Width = saveButton.Left - titlePanel.Right - DpiScaler.Scale(10);
        }
        else
        {
            completeImage.Visible = true;
            completeImage.Left = leftImage.Right;
            countLabel.Visible = false;
            rightImage.Left = completeImage.Right + DpiScaler.Scale(3);
            titlePanel.Width = leftImage.Width * 2 + completeImage.Width + DpiScaler.Scale(3);
            infoPanel.Left = titlePanel.Right + DpiScaler.Scale(20);
            infoPanel.Width = saveButton.Left - titlePanel.Right - DpiScaler.Scale(10);
        }
    }

    /// <summary>
    /// When the tip is visible and smethod_0 is false for its text, the state label's bottom edge
    /// meets the tip's top: tip top 52 and height 21 give top 31. Otherwise the label is centred in
    /// infoPanel: (98-21)/2 = 38 by integer division.
    /// </summary>
    private void tipLabel_VisibleChanged(object sender, EventArgs e)
    {
        if (tipLabel.Visible && !DurationParser.smethod_0(tipLabel.Text))
        {
            stateLabel.Top = tipLabel.Top - stateLabel.Height;
        }
        else
        {
            stateLabel.Top = (infoPanel.Height - stateLabel.Height) / 2;
        }
    }

    /// <summary>
    /// Rerun on text change because AutoHeight can change the label's height, which both placements
    /// use.
    /// </summary>
    private void stateLabel_TextChanged(object sender, EventArgs e)
    {
        if (tipLabel.Visible && !DurationParser.smethod_0(tipLabel.Text))
        {
            stateLabel.Top = tipLabel.Top - stateLabel.Height;
        }
        else
        {
            stateLabel.Top = (infoPanel.Height - stateLabel.Height) / 2;
        }
    }

    /// <summary>
    /// Centres the empty-state image over contextPanel. With 866×471 and an image of 205, left is
    /// (866-205)/2 = 330 and top is 103 + (471-205)/2 = 236.
    /// </summary>
    private void photoView_SizeChanged(object sender, EventArgs e)
    {
        emptyImage.Left = (contextPanel.Width - emptyImage.Width) / 2;
        emptyImage.Top = contextPanel.Top + (contextPanel.Height - emptyImage.Height) / 2;
    }

    /// <summary>
    /// The button only grows: if the text plus 8 pixels of margin overflows, it widens by the
    /// excess and moves left by the same amount, so its right edge stays put. For example, text 150
    /// wide on a 132-wide button moves left by 26 and becomes 158 wide.
    /// </summary>
    private void MissingCoverView_LanguageChanged(object sender, EventArgs e)
    {
        Size size = TextRenderer.MeasureText(searchButton.Text, searchButton.Font);
        if (size.Width > searchButton.Width - 8)
        {
            searchButton.Left -= size.Width + 8 - searchButton.Width;
            searchButton.Width = size.Width + 8;
        }
    }

    private void BeginUpdateCore()
    {
        photoView.BeginUpdate();
    }

    private void EndUpdateCore()
    {
        photoView.EndUpdate();
    }

    private void HideProgressImageCore()
    {
        progressImage.Visible = false;
    }

    /// <summary>
    /// Search is offered again only if the last search was cancelled. LayoutTitle(true) swaps the
    /// count for the completion image.
    /// </summary>
    private void ApplyDoneState()
    {
        stateLabel.Text = ML.GetText("INF_FixCoverSavingDoneMessagBox", "Done. All the music covers have been saved.");
        saveButton.Visible = false;
        if (this.searchCancelled)
        {
            searchButton.Visible = true;
        }
        else
        {
            searchButton.Visible = false;
        }
        cancelSaveButton.Visible = false;
        cancelSearchButton.Visible = false;
        progressImage.Visible = false;
        LayoutTitle(true);
    }

    /// <summary>
    /// Resets the count to "0" and shows search disabled, so no search can start until
    /// ApplyScanDoneState enables it.
    /// </summary>
    private void ApplyLoadingState()
    {
        countLabel.Text = "0";
        stateLabel.Text = ML.GetText("INF_FixCoversLoading", "Loading...");
        tipLabel.Visible = false;
        saveButton.Visible = false;
        searchButton.Visible = true;
        searchButton.Enabled = false;
        cancelSaveButton.Visible = false;
        cancelSearchButton.Visible = false;
    }

    /// <summary>
    /// The message's placeholder is filled with an empty string, and the count label is not changed
    /// here. An empty grid shows emptyImage and hides every action button.
    /// </summary>
    private void ApplyScanDoneState()
    {
        int count = photoView.Items.Count;
        tipLabel.Text = "";
        stateLabel.Text = string.Format(ML.GetText("INF_FixCoversScanDoneInfo", "{0} found with missing music cover."), "");
        tipLabel.Visible = true;
        emptyImage.Visible = (count == 0);
        if (count == 0)
        {
            saveButton.Visible = false;
            searchButton.Visible = false;
            searchButton.Enabled = false;
            cancelSaveButton.Visible = false;
            cancelSearchButton.Visible = false;
        }
        else
        {
            saveButton.Visible = false;
            searchButton.Visible = true;
            searchButton.Enabled = true;
            cancelSaveButton.Visible = false;
            cancelSearchButton.Visible = false;
        }
    }

    private void ApplySearchingState()
    {
        stateLabel.Text = ML.GetText("INF_FixCoverSerchingCoverTitle", "Searching music covers…");
        tipLabel.Visible = false;
        saveButton.Visible = false;
        searchButton.Visible = false;
        cancelSaveButton.Visible = false;
        cancelSearchButton.Visible = true;
    }

    private void ApplySaveButtonVisible()
    {
        this.saveButton.Visible = true;
    }

    private void ApplySavingState()
    {
        stateLabel.Text = ML.GetText("INF_FixCoverSavingTitle", "Saving music covers…");
        tipLabel.Visible = false;
        saveButton.Visible = false;
        searchButton.Visible = false;
        cancelSaveButton.Visible = true;
        cancelSearchButton.Visible = false;
    }

    /// <summary>
    /// Sets the count to the grid item count minus the number already shown, so the label must hold
    /// integer text. For example, 12 items with "4" shown gives "8".
    /// </summary>
    private void ApplyFixCompleted()
    {
        stateLabel.Text = string.Format(ML.GetText("INF_FixCoversScanDoneInfo", "{0} found with missing music cover."), "");
        int count = photoView.Items.Count;
        countLabel.Text = (count - int.Parse(countLabel.Text)).ToString();
        tipLabel.Visible = false;
        saveButton.Visible = false;
        searchButton.Visible = true;
        cancelSaveButton.Visible = false;
        cancelSearchButton.Visible = false;
        progressImage.Visible = false;
    }

    /// <summary>
    /// Shows the same text as ApplyDoneState, but always hides search and leaves the title layout
    /// alone.
    /// </summary>
    private void ApplySaveCompleted()
    {
        stateLabel.Text = ML.GetText("INF_FixCoverSavingDoneMessagBox", "Done. All the music covers have been saved.");
        saveButton.Visible = false;
        searchButton.Visible = false;
        cancelSaveButton.Visible = false;
        cancelSearchButton.Visible = false;
        progressImage.Visible = false;
    }
}
