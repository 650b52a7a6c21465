/*
 * A navigation bar with home, back, forward and refresh buttons, a keyword box, a search/download
 * button and a progress bar laid over the box. Every button and the Enter key raise
 * NavigateChanged with a NavigateCommand value. State comes in through properties: CanGoBack,
 * CanGoForward and CanGoHome enable buttons, while Title and SearchTag decide the box text.
 * IsDownLoad and CanDownLoad pick the button caption and which command it raises. SetProgress
 * drives the bar and, when asked, builds a popup holding a DownloadResolutionControl that analyses
 * SearchTag. That popup appears under the search button once data loads, or on hover.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.OnlineMusic
{
    [System.ComponentModel.ToolboxItem(true)]
    public class NavigateBarControl : WUL.Ctrls.GUserControl
    {
        private WUL.Ctrls.GPanel pnlTop;
        private System.ComponentModel.IContainer components;
        private GButton btnHome;
        private GButton btnBack;
        private GButton btnforward;
        private GButton btnRefresh;
        /// <summary>
        /// Typing copies the box text into _searchTag through txtKeyWord_TextChanged, and
        /// SetTextKeyWord writes it back.
        /// </summary>
        private YoutubeSearchBox txtKeyWord;
        private GButton btnSearch;
        /// <summary>
        /// Sits at the same place and size as txtKeyWord (205,7; 455x27) and is shown only while
        /// SetProgress gets a value strictly between 0 and 100.
        /// </summary>
        private GProgressBar progressLoaded;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The four left buttons are anchored bottom-left at 49-pixel steps (14, 63, 112, 161). The
        /// box and the bar stretch with the width, and the search button is anchored right.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlTop = new WUL.Ctrls.GPanel();
            this.btnHome = new WUL.Ctrls.GButton();
            this.btnBack = new WUL.Ctrls.GButton();
            this.btnforward = new WUL.Ctrls.GButton();
            this.btnRefresh = new WUL.Ctrls.GButton();
            this.txtKeyWord = new YoutubeSearchBox();
            this.btnSearch = new WUL.Ctrls.GButton();
            this.progressLoaded = new WUL.Ctrls.GProgressBar();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTop.GControls.Add(this.btnHome);
            this.pnlTop.GControls.Add(this.btnBack);
            this.pnlTop.GControls.Add(this.btnforward);
            this.pnlTop.GControls.Add(this.btnRefresh);
            this.pnlTop.GControls.Add(this.txtKeyWord);
            this.pnlTop.GControls.Add(this.btnSearch);
            this.pnlTop.GControls.Add(this.progressLoaded);
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(935, 41);
            this.pnlTop.TabIndex = 1;
            // 
            // btnHome
            // 
            this.btnHome.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnHome.BackgroundSkin = "";
            this.btnHome.GlyphSkin = "btnNavigateHome";
            this.btnHome.Location = new System.Drawing.Point(14, 9);
            this.btnHome.Name = "btnHome";
            this.btnHome.PressOffset = new System.Drawing.Point(0, 0);
            this.btnHome.Size = new System.Drawing.Size(22, 22);
            this.btnHome.Text = "\u2302";
            this.btnHome.UseSysBackground = false;
            this.btnHome.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBack.BackgroundSkin = "";
            this.btnBack.GlyphSkin = "btnNavigateBack";
            this.btnBack.Location = new System.Drawing.Point(63, 9);
            this.btnBack.Name = "btnBack";
            this.btnBack.PressOffset = new System.Drawing.Point(0, 0);
            this.btnBack.Size = new System.Drawing.Size(22, 22);
            this.btnBack.Text = "<";
            this.btnBack.UseSysBackground = false;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnforward
            // 
            this.btnforward.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnforward.BackgroundSkin = "";
            this.btnforward.GlyphSkin = "btnNavigateForward";
            this.btnforward.Location = new System.Drawing.Point(112, 9);
            this.btnforward.Name = "btnforward";
            this.btnforward.PressOffset = new System.Drawing.Point(0, 0);
            this.btnforward.Size = new System.Drawing.Size(22, 22);
            this.btnforward.Text = ">";
            this.btnforward.UseSysBackground = false;
            this.btnforward.Click += new System.EventHandler(this.btnforward_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRefresh.BackgroundSkin = "";
            this.btnRefresh.GlyphSkin = "btnNavigateRefresh";
            this.btnRefresh.Location = new System.Drawing.Point(161, 9);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.PressOffset = new System.Drawing.Point(0, 0);
            this.btnRefresh.Size = new System.Drawing.Size(22, 22);
            this.btnRefresh.Text = "\u21BB";
            this.btnRefresh.UseSysBackground = false;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // txtKeyWord
            // 
            this.txtKeyWord.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtKeyWord.SetSuggestEnabled(true);
            this.txtKeyWord.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtKeyWord.Location = new System.Drawing.Point(205, 7);
            this.txtKeyWord.Margin = new System.Windows.Forms.Padding(3, 1, 3, 3);
            this.txtKeyWord.Name = "txtKeyWord";
            this.txtKeyWord.Size = new System.Drawing.Size(455, 27);
            this.txtKeyWord.TabStop = true;
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSearch.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnSearch.BackColor = System.Drawing.Color.FromArgb(52, 120, 200);
            this.btnSearch.ForeColor = System.Drawing.SystemColors.Control;
            this.btnSearch.Location = new System.Drawing.Point(658, 7);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.PressOffset = new System.Drawing.Point(0, 0);
            this.btnSearch.Size = new System.Drawing.Size(120, 28);
            this.btnSearch.Text = "Search";
            this.btnSearch.UseSysBackground = false;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            this.btnSearch.MouseEnter += new System.EventHandler(this.btnSearch_MouseEnter);
            this.btnSearch.MouseLeave += new System.EventHandler(this.btnSearch_MouseLeave);
            // 
            // progressLoaded
            // 
            this.progressLoaded.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.progressLoaded.Location = new System.Drawing.Point(205, 7);
            this.progressLoaded.Name = "progressLoaded";
            this.progressLoaded.Opacity = 0.5D;
            this.progressLoaded.ShowPercent = false;
            this.progressLoaded.Size = new System.Drawing.Size(455, 27);
            this.progressLoaded.TabStop = false;
            this.progressLoaded.Visible = false;
            // 
            // NavigateBarControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.pnlTop);
            this.Name = "NavigateBarControl";
            this.Size = new System.Drawing.Size(935, 41);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Setting it reruns SetTextKeyWord, but while the box is unfocused and Title is non-empty
        /// the box shows Title. The stored tag and the visible text can therefore differ.
        /// </summary>
        public string SearchTag
        {
            get
            {
                return _searchTag;
            }
            set
            {
                _searchTag = value;
                SetTextKeyWord();
            }
        }

        /// <summary>
        /// Also written straight from txtKeyWord_TextChanged, so it follows typing without
        /// rerunning SetTextKeyWord.
        /// </summary>
        private string _searchTag;

        /// <summary>
        /// Places the search button value minus one pixel right of the box's right edge. For
        /// example, Right 660 (205 + 455) with value 5 gives btnSearch.Left 664.
        /// </summary>
        public int TargetButtonMarginLeft
        {
            get
            {
                return _targetButtonMarginLeft;
            }
            set
            {
                _targetButtonMarginLeft = value;
                if (btnSearch != null)
                {
                    btnSearch.Left = txtKeyWord.Right + value - 1;
                }
            }
        }
        private int _targetButtonMarginLeft;

        /// <summary>
        /// True gives the localized Download caption with suggestions off. False restores the
        /// Search caption, re-enables the button and turns suggestions on. Focus changes rewrite
        /// the box only while this is true.
        /// </summary>
        public bool IsDownLoad
        {
            set
            {
                _isDownLoad = value;
                if (_isDownLoad)
                {
                    btnSearch.Text = ML.GetText("INF_ButtonDownloadText", "Download");
                    txtKeyWord.SetSuggestEnabled(false);
                }
                else
                {
                   
                    btnSearch.Text = ML.GetText("INF_ButtonSearchText", "Search");
                    btnSearch.Enabled = true;
                    txtKeyWord.SetSuggestEnabled(true);
                }
            }
            get
            {
                return _isDownLoad;
            }
        }

        /// <summary>
        /// Both this setter and IsDownLoad write btnSearch.Text, so the caption comes from
        /// whichever ran last. For example, IsDownLoad = false after CanDownLoad = true shows
        /// Search.
        /// </summary>
        public bool CanDownLoad
        {
            set
            {
                _canDownLoad = value;
                if (value)
                {
                    btnSearch.Text =   ML.GetText("INF_ButtonDownloadText", "Download");
                }
                else
                {
                    btnSearch.Text = "Go";
                }
            }
            get
            {
                return _canDownLoad;
            }
        }

        /// <summary>
        /// Mirrors the value into btnBack.Enabled; the getter returns the stored field.
        /// </summary>
        public bool CanGoBack
        {
            set
            {
                _canGoBack = value;
                btnBack.Enabled = value;
            }
            get
            {
                return _canGoBack;
            }
        }

        /// <summary>
        /// Backed by _titel; a non-empty title replaces the box text whenever the box is not
        /// focused.
        /// </summary>
        public string Title
        {
            set
            {
                _titel = value;
                SetTextKeyWord();
            }

            get
            {
                return _titel;
            }
        }

        /// <summary>
        /// Keeps no field and reads btnHome.Enabled directly, unlike the other Can* properties.
        /// </summary>
        public bool CanGoHome
        {
            set
            {
                btnHome.Enabled = value;
            }
            get
            {
                return btnHome.Enabled;
            }
        }

        public bool CanGoForward
        {
            set
            {
                _canGoForward = value;
                btnforward.Enabled = value;
            }
            get
            {
                return _canGoForward;
            }
        }

        bool _isDownLoad;
        bool _canDownLoad;
        bool _canGoBack;
        string _titel;
        bool _canGoForward;


        /// <summary>
        /// Item0 comes from home, Item1 from back, Item2 from forward and Item3 from refresh. Item4
        /// comes from Enter or the button outside download-capable state, and Item5 from the button
        /// when IsDownLoad and CanDownLoad are both true.
        /// </summary>
        public event ModeChangedHandler NavigateChanged;

        /// <summary>
        /// Handlers are hooked after InitializeComponent, once the box exists; key strokes and
        /// edits go through the box's AddKeyStroke and AddTextEdited.
        /// </summary>
        public NavigateBarControl()
        {
            InitializeComponent();
           
            txtKeyWord.AddKeyStroke(new KeyEventHandler(txtKeyWord_KeyUp));
            txtKeyWord.LostFocus += new System.EventHandler(txtKeyWord_LostFocus);
            txtKeyWord.GotFocus += new System.EventHandler(txtKeyWord_GotFocus);
            txtKeyWord.AddTextEdited(new EventHandler(txtKeyWord_TextChanged));
        }

        void txtKeyWord_TextChanged(object sender, EventArgs e)
        {
            _searchTag = txtKeyWord.Text;
        }

        /// <summary>
        /// While the user is in the box it shows the tag, else Title if it has text, else the tag.
        /// With Title "Home" and tag "abc", an unfocused box shows Home and a focused one shows
        /// abc.
        /// </summary>
        private void SetTextKeyWord()
        {
            if (txtKeyWord.Focused)
            {
                txtKeyWord.Text = _searchTag;
            }
            else if (!string.IsNullOrEmpty(Title))
            {
                txtKeyWord.Text = Title;
            }
            else
            {
                txtKeyWord.Text = _searchTag;
            }
        }

        /// <summary>
        /// Entering the box swaps the title for the tag, but only in download mode.
        /// </summary>
        void txtKeyWord_GotFocus(object sender, System.EventArgs e)
        {
            if (!IsDownLoad)
                return;
            SetTextKeyWord();
        }

        /// <summary>
        /// Leaving the box brings Title back, again only in download mode.
        /// </summary>
        void txtKeyWord_LostFocus(object sender, System.EventArgs e)
        {
            if (!IsDownLoad)
                return;
            SetTextKeyWord();
        }

        void txtKeyWord_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter raises the same Item4 event as the button does outside
            // download mode.
            if (e.KeyValue == (int)Keys.Enter)
            {

                // Raised whatever IsDownLoad and CanDownLoad hold, so Enter never yields Item5.
                if (this.NavigateChanged != null)
                {
                    this.NavigateChanged(this, NavigateCommand.Item4);
                }
            }

        }

        private void btnHome_Click(object sender, EventArgs e)
        {
            if (this.NavigateChanged != null)
            {
                this.NavigateChanged(this, NavigateCommand.Item0);
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            if (this.NavigateChanged != null)
            {
                this.NavigateChanged(this, NavigateCommand.Item1);
            }
        }

        private void btnforward_Click(object sender, EventArgs e)
        {

            if (this.NavigateChanged != null)
            {
                this.NavigateChanged(this, NavigateCommand.Item2);
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            if (this.NavigateChanged != null)
            {
                this.NavigateChanged(this, NavigateCommand.Item3);
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Item5 needs both flags; with IsDownLoad true but CanDownLoad false (caption Go), the
            // click still raises Item4.
            if (this.IsDownLoad && this.CanDownLoad)
            {
                if (this.NavigateChanged != null)
                {
                    this.NavigateChanged(this, NavigateCommand.Item5);
                }
            }
            else
            {
                if (this.NavigateChanged != null)
                {
                    this.NavigateChanged(this, NavigateCommand.Item4);
                }
            }
        }

        /// <summary>
        /// Values over 100 are clamped, and 0 or 100 hides the bar. For example, 150 becomes 100
        /// and the bar hides, while 40 shows it.
        /// </summary>
        public void SetProgress(int Process, bool canDownLoad = false)
        {
            if (Process > 100)
                Process = 100;

            this.progressLoaded.Value = Process;
            if (Process == 0 || Process == 100)
            {
                this.progressLoaded.Visible = false;
            }
            else
            {
                this.progressLoaded.Visible = true;
                
            }
            // The popup is built once, and analysis restarts only when SearchTag differs from the
            // URL the resolution control last received. Repeated calls for one page therefore
            // start it once.
            if (canDownLoad)
            {
                CreateDownPanel();
                if (_downloadResolutionControl.YoutubeUrl != this.SearchTag)
                {
                    _downloadResolutionControl.YoutubeUrl = this.SearchTag;
                    _downloadResolutionControl.StartAnalysis();
                }
            }
        }

        /// <summary>
        /// Popup hosting the resolution control; CreateDownPanel creates it once.
        /// </summary>
        private PopupWindow _complex;
        /// <summary>
        /// Builds the popup only when absent, wrapping the resolution control in a fill-docked
        /// GControlHost. Its Closed and OnLoadDataCompeleted handlers attach only when the control
        /// is first made, so they are never doubled.
        /// </summary>
        private void CreateDownPanel()
        {
            if (_complex == null)
            {
                GControlHost pan = new GControlHost();
                pan.Dock = DockStyle.Fill;

                if (_downloadResolutionControl == null)
                {
                    _downloadResolutionControl = new DownloadResolutionControl();
                    _downloadResolutionControl.Closed += new EventHandler(_downloadResolutionControl_Closed);
                    _downloadResolutionControl.OnLoadDataCompeleted += new EventHandler(_downloadResolutionControl_OnLoadDataCompeleted);
                }
                pan.GControls.Add(_downloadResolutionControl);

                _complex = new PopupWindow(pan);
                _complex.method_14(false);
                _complex.AutoClose = true;
                _complex.method_10(false);
                _complex.method_6(PermissionFlags.Flag524288);
                _complex.method_4(PermissionFlags.Flag524288);
            }
        }

        /// <summary>
        /// Closing the resolution control closes the popup but keeps both objects for reuse.
        /// </summary>
        void _downloadResolutionControl_Closed(object sender, EventArgs e)
        {
            if (_complex != null)
            {
                _complex.Close();
            }
        }
        private DownloadResolutionControl _downloadResolutionControl;


        /// <summary>
        /// Opens the popup once analysis yields at least one video entry, and only if the bar is
        /// still download-capable; the popup takes the resolution control's size.
        /// </summary>
        void _downloadResolutionControl_OnLoadDataCompeleted(object sender, EventArgs e)
        {
            if (_complex != null )
            {
                if (_downloadResolutionControl.VideoInfos != null && _downloadResolutionControl.VideoInfos.Count > 0)
                {
                    if (this.IsDownLoad && this.CanDownLoad)
                    {
                        // btnSearch sits in pnlTop, which is docked at (0,0), so its Location
                        // converts through this control. Location (658,7) and height 28 place the
                        // popup at screen (658,35) relative to the control.
                        System.Drawing.Point lOrigin = PointToScreen(btnSearch.Location);

                        _complex.Width = _downloadResolutionControl.Width;
                        _complex.Height = _downloadResolutionControl.Height;

                        _complex.Show(lOrigin.X, lOrigin.Y + btnSearch.Height);
                    }
                }
            }
        }

        /// <summary>
        /// CreateDownPanel runs first so the popup and resolution control exist before sizing.
        /// Hover then opens the popup without waiting for load, only for a download-capable
        /// SearchTag containing youtube.
        /// </summary>
        private void btnSearch_MouseEnter(object sender, EventArgs e)
        {
            if (_complex == null)
            {
                this.CreateDownPanel();
            }

            if (this.IsDownLoad && this.CanDownLoad && this.SearchTag.Contains("youtube"))
            {
                // Channel URLs without a watch?v= part get no popup.
                if (SearchAndWebsiteManagePage.IsYoutubeChannelUrl(this.SearchTag) && !SearchTag.Contains("watch?v="))
                {
                    return;
                }
             
                System.Drawing.Point lOrigin = PointToScreen(btnSearch.Location);

                _complex.Width = _downloadResolutionControl.Width;
                _complex.Height = _downloadResolutionControl.Height;

                _complex.Show(lOrigin.X, lOrigin.Y + btnSearch.Height);
            }
        }

        private void btnSearch_MouseLeave(object sender, EventArgs e)
        {
        }

    }
}
