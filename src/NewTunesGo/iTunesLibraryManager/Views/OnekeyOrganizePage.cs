/*
 * Drives a one-click scan-then-fix workflow over the music library for four categories: missing
 * tags, missing covers, missing tracks and duplicate tracks. The whole workflow's phase lives in
 * _OrganizeTaskStep, and each category's own phase lives in _OrganizeItemStep. The embedded work
 * page raises count, scan-done and fix-done events, and the handlers run their UI work through
 * SafeInvoke. Each category button's Tag keeps that category's latest count as a string, and the
 * main button, the star rating and the hover handlers all read that count. Clicking a category
 * collapses both panels, widens the host form, and then shows the work page at that category.
 * Closing copies the work page's results onto this control before the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.UI.Main;
using NewTunesGo.UI;
using WUL.Ctrls;
using WUL.Localization;
using WUL.Animation;

namespace NewTunesGo.iTunesLibraryManager.Views
{
    /// <summary>
    /// Main-button phases, as driven by the code: Scope0 starts a scan, and the phase moves to
    /// Scope2 only after all four categories report scan done. Scope2 starts the fix, and the phase
    /// moves to Scope4 only after all four report fix done. Either running phase (Scope1 or Scope3)
    /// can be cancelled back to Scope0.
    /// </summary>
    [ToolboxItem(true)]
    public class OnekeyOrganizePage : GUserControl
    {
        /// <summary>
        /// Empty until btnClose_Click replaces it with the work page's list, so owners should read
        /// it after the form has closed.
        /// </summary>
        public List<int> ModifyTrackIDs { get; private set; }

        /// <summary>
        /// Set while the collapse storyboard runs, so repeated category clicks cannot start
        /// overlapping animations.
        /// </summary>
        private bool _animating;
        private bool _expand;
        private OnekeyOrganizeWorkPage _OnekeyOrganizeWorkPage;
        /// <summary>
        /// Category picked by the last category click; it is handed to showWorkPage only once the
        /// animation completes.
        /// </summary>
        private LogLevel _ChooseCleanUpType;
        /// <summary>
        /// Category currently under the mouse. Count updates skip the text of this button so the
        /// hover look is kept, and it is reset to Level0 on leave.
        /// </summary>
        private LogLevel _MouseEnterType;
        private SearchScope _OrganizeTaskStep;

        /// <summary>
        /// Per-category phase keyed Level1 tags, Level2 covers, Level3 duplicates, Level4 tracks;
        /// Level0 has no entry.
        /// </summary>
        private Dictionary<LogLevel, SearchScope> _OrganizeItemStep;
        /// <summary>
        /// Stays MaxValue until a fix starts, so the elapsed time computed in LabelTrackCountUpdate
        /// is negative and never reaches the 2 second threshold before that.
        /// </summary>
        private DateTime _StartFixingtime;
        /// <summary>
        /// Cleared when a finished scan finds zero items in every category; nothing in this class
        /// sets it back to true.
        /// </summary>
        private bool isScanButtonEnable;

        public OnekeyOrganizePage()
        {
            _expand = true;
            _OrganizeItemStep = new Dictionary<LogLevel, SearchScope>();
            _StartFixingtime = DateTime.MaxValue;
            ModifyTrackIDs = new List<int>();
            isScanButtonEnable = true;
            InitializeComponent();

            btnOrganize.Enabled = false;
            // Starts from the empty-library text and the Scan button disabled, and switches to the
            // scan prompt only when a library exists with at least one track.
            string starInfo = ML.GetText("INF_LibraryEmpty", "You have an empty library. Go to download or transfer music to your library first.");
            if (LibraryService.GetLibrary() != null && LibraryService.GetLibrary().GetTrackIDs().Count > 0)
            {
                btnOrganize.Enabled = true;
                starInfo = ML.GetText("INF_OneClickScanLib", "Scan the library to find out how many tracks need to be fixed.");
            }
            lbStarInfo.Text = starInfo;
            btnOrganize.Text = ML.GetText("INF_Scan", "Scan");
            lbMisstags.Text = ML.GetText("INF_MissingTags", "Missing Tags");
            lbMissCovers.Text = ML.GetText("INF_MissingCovers", "Missing Covers");
            lbMissTracks.Text = ML.GetText("INF_MissingTracks", "Missing Tracks");
            lbDuplicateTrack.Text = ML.GetText("INF_DuplicateTracks", "Duplicate Tracks");

            _OnekeyOrganizeWorkPage = new OnekeyOrganizeWorkPage();
            _OnekeyOrganizeWorkPage.Dock = DockStyle.Fill;

            // All three handlers wrap their UI changes in SafeInvoke; LabelTrackCountUpdate also
            // reads the phase before doing so.
            _OnekeyOrganizeWorkPage.TaskTrackCountChanged += new OnekeyOrganizeWorkPage.TrackCountHandler(LabelTrackCountUpdate);
            _OnekeyOrganizeWorkPage.ScanDoneCompeleted += new OnekeyOrganizeWorkPage.ScanStatusHandler(ScanDone);
            _OnekeyOrganizeWorkPage.TaskCompeleted += new OnekeyOrganizeWorkPage.TaskStatusHandler(TrackListFixedDone);

            GControls.Add(_OnekeyOrganizeWorkPage);
            // Z-order set here puts the top panel above the bottom panel and the close button
            // above both, with the work page beneath them until showWorkPage raises it.
            panelBottom.BringToFront();
            panelTop.BringToFront();
            btnClose.BringToFront();

            // Registering all four keys up front lets the all-four checks and the hover handlers
            // read every category without a missing key.
            _OrganizeItemStep.Add(LogLevel.Level3, SearchScope.Scope0);
            _OrganizeItemStep.Add(LogLevel.Level2, SearchScope.Scope0);
            _OrganizeItemStep.Add(LogLevel.Level1, SearchScope.Scope0);
            _OrganizeItemStep.Add(LogLevel.Level4, SearchScope.Scope0);
        }

        private void btnOrganize_Click(object sender, EventArgs e)
        {
            // Makes the main button inert after a scan that found nothing to fix.
            if (!isScanButtonEnable)
            {
                return;
            }
            // One button serves every phase, so its action is chosen by the current workflow
            // phase.
            switch (this._OrganizeTaskStep)
            {
                case SearchScope.Scope0:
                    btnOrganize.Text = ML.GetText("INF_Cancel", "Cancel");
                    lbStarInfo.Text = ML.GetText("INF_AnalyzingiTunesLib", "Analyzing your iTunes Library…");
                    ShowStar(false);
                    _OrganizeTaskStep = SearchScope.Scope1;
                    this._OrganizeItemStep[LogLevel.Level3] = SearchScope.Scope1;
                    this._OrganizeItemStep[LogLevel.Level2] = SearchScope.Scope1;
                    this._OrganizeItemStep[LogLevel.Level1] = SearchScope.Scope1;
                    this._OrganizeItemStep[LogLevel.Level4] = SearchScope.Scope1;
                    // Started after the steps: a fast scan's count, checked on its own thread, is otherwise dropped as idle.
                    _OnekeyOrganizeWorkPage.StartAllScans();
                    btnMissTags.BackgroundSkin = btnMissCovers.BackgroundSkin = btnMissTracks.BackgroundSkin = btnDuplicateTrack.BackgroundSkin = "btnOrganizeItemAnimation";
                    // Counters show 0 until the first count update arrives for each category.
                    btnMissTags.Text = btnMissCovers.Text = btnMissTracks.Text = btnDuplicateTrack.Text = "0";
                    // Repaints immediately instead of waiting for the next paint cycle.
                    Update();
                    break;
                case SearchScope.Scope1:
                    // A No answer leaves the scan running and the phase unchanged.
                    if (MessageBoxHelper.Show(ML.GetText("INF_SureCancelScan", "Are you sure you want to cancel scan?"), ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        return;
                    _OrganizeTaskStep = SearchScope.Scope0;
                    _OnekeyOrganizeWorkPage.StopAllTasks();
                    btnOrganize.Text = ML.GetText("INF_Scan", "Scan");
                    lbStarInfo.Text = ML.GetText("INF_OneClickScanLib", "Scan the library to find out how many tracks need to be fixed.");
                    ShowStar(false);
                    RestOrganizeItem();
                    break;
                case SearchScope.Scope2:
                    // If registration is declined, nothing changes and the phase stays Scope2, so
                    // the button still offers Fix.
                    if (!RegistrationManager.ShowRegisterDialog(TrialType.OneKeyFixID3, this)) return;

                    btnOrganize.Text = ML.GetText("INF_Cancel", "Cancel");
                    btnMissTags.BackgroundSkin = btnMissCovers.BackgroundSkin = btnMissTracks.BackgroundSkin = btnDuplicateTrack.BackgroundSkin = "btnOrganizeItemAnimation";
                    _StartFixingtime = DateTime.Now;
                    _OrganizeTaskStep = SearchScope.Scope3;
                    _OrganizeItemStep[LogLevel.Level3] = SearchScope.Scope3;
                    _OrganizeItemStep[LogLevel.Level2] = SearchScope.Scope3;
                    _OrganizeItemStep[LogLevel.Level1] = SearchScope.Scope3;
                    _OrganizeItemStep[LogLevel.Level4] = SearchScope.Scope3;

                    // A category with a zero count is marked Scope4 at once, so it already counts
                    // as finished for the all-four check in TrackListFixedDone. Example: covers 0
                    // and tags 5 gives covers Scope4 and tags Scope3, and the status shows the
                    // clean-up text instead of the Gracenote one.
                    if (DurationParser.ParseInt(btnMissCovers.Tag.ToString()) == 0)
                    {
                        btnMissCovers.BackgroundSkin = "btnOrganizeDone_V80";
                        _OrganizeItemStep[LogLevel.Level2] = SearchScope.Scope4;
                        lbStarInfo.Text = ML.GetText("INF_CleanUpMusicLib", "Clean up your music library…");
                    }
                    else
                        lbStarInfo.Text = ML.GetText("INF_Gracenote", "Accessing Gracenote® Database...");

                    if (DurationParser.ParseInt(btnMissTags.Tag.ToString()) == 0)
                    {
                        btnMissTags.BackgroundSkin = "btnOrganizeDone_V80";
                        _OrganizeItemStep[LogLevel.Level1] = SearchScope.Scope4;
                    }
                    if (DurationParser.ParseInt(btnMissTracks.Tag.ToString()) == 0)
                    {
                        btnMissTracks.BackgroundSkin = "btnOrganizeDone_V80";
                        _OrganizeItemStep[LogLevel.Level4] = SearchScope.Scope4;
                    }
                    if (DurationParser.ParseInt(btnDuplicateTrack.Tag.ToString()) == 0)
                    {
                        btnDuplicateTrack.BackgroundSkin = "btnOrganizeDone_V80";
                        _OrganizeItemStep[LogLevel.Level3] = SearchScope.Scope4;
                    }
                    // Passes true when the missing-tags count is zero.
                    _OnekeyOrganizeWorkPage.ResetControllers(DurationParser.ParseInt(btnMissTags.Tag.ToString()) == 0 ? true : false);
                    Update();
                    break;
                case SearchScope.Scope3:
                    if (MessageBoxHelper.Show(ML.GetText("INF_SureCancelCleanUp", "Are you sure you want to cancel clean up?"), ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        return;
                    // Work is stopped before the items are reset, and the phase returns to Scope0
                    // afterwards, so late completion events hit the Scope0 guards.
                    _OnekeyOrganizeWorkPage.StopAllTasks();
                    ShowStar(false);
                    btnOrganize.Text = ML.GetText("INF_Scan", "Scan");
                    lbStarInfo.Text = ML.GetText("INF_OneClickScanLib", "Scan the library to find out how many tracks need to be fixed.");
                    RestOrganizeItem();
                    _OrganizeTaskStep = SearchScope.Scope0;
                    var fixResultCancel = DataCollectLogger.MakePair("Fix_State", "Cancel");
                    // Records the cancelled fix under the same event name that TrackListFixedDone
                    // uses for success.
                    DataCollectLogger.WriteLog("CleanUp_FixComplete", new[] { fixResultCancel });
                    break;
                case SearchScope.Scope4:
                    // Null arguments are harmless here because btnClose_Click never reads them.
                    btnClose_Click(null, null);
                    break;
            }
        }

        /// <summary>
        /// 显示星级评分
        /// </summary>
        /// <param name="isShow"></param>
        private void ShowStar(bool isShow)
        {
            // When shown, the label is moved to sit directly above the star control. With the
            // designer values, the star top is 168 and the label height is 28, so the label top
            // becomes 140.
            if (isShow)
            {
                // After a finished fix the rating is fixed at five stars; otherwise it is computed
                // from the scan counts.
                if (this._OrganizeTaskStep == SearchScope.Scope4)
                {
                    lbStarInfo.Text = ML.GetText("INF_TidyiTunesLib", "Congratulations! Now you have a tidy music library.");
                    libraryStarControl1.Star = 5;
                    libraryStarControl1.Visible = true;

                    lbStarInfo.Top = libraryStarControl1.Top - lbStarInfo.Height;
                }
                else
                {
                    // messLevel maps to a message: below 6 gives the mess text, 6 to 7 the messy
                    // text, 8 to 9 the little-messy text, and 10 or more the perfect text.
                    int messLevel = DpiScaler.ComputeMessLevel(
                        DurationParser.ParseInt(this.btnMissTags.Tag.ToString()),
                        DurationParser.ParseInt(this.btnMissCovers.Tag.ToString()),
                        DurationParser.ParseInt(this.btnMissTracks.Tag.ToString()),
                        DurationParser.ParseInt(this.btnDuplicateTrack.Tag.ToString()),
                        LibraryService.GetLibrary().GetTrackIDs().Count
                        );

                    if (messLevel < 6)
                    {
                        lbStarInfo.Text = ML.GetText("INF_MessAndCleanup", "What a mess!  Let's clean up your music library!");
                    }
                    else if (messLevel < 8)
                    {
                        lbStarInfo.Text = ML.GetText("INF_MessLib", "It's messy! Let's clean up your music library!");
                    }
                    else if (messLevel >= 8 && messLevel < 10)
                    {
                        lbStarInfo.Text = ML.GetText("INF_LittleMessLib", "It's a little messy. Let's clean up your music library!");
                    }
                    else
                    {
                        lbStarInfo.Text = ML.GetText("INF_PerfectMuiscLib", "Perfect music library! You are a real music fan.");
                    }

                    // Stars are half the level with a floor of one. Example: level 7 gives 3
                    // stars, level 0 or 1 gives 1, and level 10 gives 5.
                    libraryStarControl1.Star = (messLevel / 2 == 0 ? 1 : messLevel / 2);
                    libraryStarControl1.Visible = true;

                    lbStarInfo.Top = libraryStarControl1.Top - lbStarInfo.Height;
                }
            }
            else
            {
                libraryStarControl1.Visible = false;
                // Hiding recentres the label vertically on gImage1. With the designer sizes, 113 +
                // 70/2 - 28/2 = 134, which matches the label's designer position.
                lbStarInfo.Top = gImage1.Top + gImage1.Height / 2 - lbStarInfo.Height / 2;
            }
        }

        /// <summary>
        /// 重置1key项状态
        /// </summary>
        private void RestOrganizeItem()
        {
            // Only the per-category state and visuals are reset; callers set _OrganizeTaskStep
            // themselves, and each button's Tag keeps its last count.
            this._OrganizeItemStep[LogLevel.Level3] = SearchScope.Scope0;
            this._OrganizeItemStep[LogLevel.Level2] = SearchScope.Scope0;
            this._OrganizeItemStep[LogLevel.Level1] = SearchScope.Scope0;
            this._OrganizeItemStep[LogLevel.Level4] = SearchScope.Scope0;

            btnOrganize.Text = ML.GetText("INF_Scan", "Scan");
            btnMissTags.Text = "";
            btnMissCovers.Text = "";
            btnMissTracks.Text = "";
            btnDuplicateTrack.Text = "";
            btnMissTags.BackgroundSkin = "btnOrganizeMissTags_V80";
            btnMissCovers.BackgroundSkin = "btnOrganizeMissCovers_V80";
            btnMissTracks.BackgroundSkin = "btnOrganizeMissTracks_V80";
            btnDuplicateTrack.BackgroundSkin = "btnOrganizeDuplicateTracks_V80";
            this.Update();
        }
        /// <summary>
        /// 修复项完成切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="showType"></param>
        private void TrackListFixedDone(object sender, LogLevel showType)
        {
            // Marks one category as fixed; the whole workflow becomes done only after all four
            // categories have reached Scope4.
            this.SafeInvoke(new MethodInvoker(() =>
            {
                GButton item = null;
                switch (showType)
                {
                    case LogLevel.Level1:
                        item = btnMissTags;
                        break;
                    case LogLevel.Level2:
                        item = btnMissCovers;
                        break;
                    case LogLevel.Level3:
                        item = btnDuplicateTrack;
                        break;
                    case LogLevel.Level4:
                        item = btnMissTracks;
                        break;
                }

                // A fix completion arriving after a cancel is ignored, so cleared buttons are not
                // marked done.
                if (this._OrganizeTaskStep == SearchScope.Scope0) return;
                this._OrganizeItemStep[showType] = SearchScope.Scope4;

                item.Text = "0";
                item.BackgroundSkin = "btnOrganizeDone_V80";

                item.Update();
                if (this._OrganizeItemStep[LogLevel.Level3] == SearchScope.Scope4
                    && this._OrganizeItemStep[LogLevel.Level2] == SearchScope.Scope4
                    && this._OrganizeItemStep[LogLevel.Level1] == SearchScope.Scope4
                    && this._OrganizeItemStep[LogLevel.Level4] == SearchScope.Scope4)
                {
                    this._OrganizeTaskStep = SearchScope.Scope4;
                    btnOrganize.Text = ML.GetText("INF_Done", "Done");
                    // Once everything is fixed the counters are blanked and every button gets the
                    // fix-done skin; the hover handlers preserve this look.
                    btnMissCovers.Text = btnMissTags.Text = btnMissTracks.Text = btnDuplicateTrack.Text = "";
                    btnMissCovers.BackgroundSkin = btnMissTags.BackgroundSkin = btnMissTracks.BackgroundSkin = btnDuplicateTrack.BackgroundSkin = "btnOrganizeFixDone_V80";
                    btnOrganize.Update();

                    lbStarInfo.Text = ML.GetText("INF_TidyiTunesLib", "Congratulations! Now you have a tidy music library.");
                    ShowStar(true);

                    var fixResult = DataCollectLogger.MakePair("Fix_State", "Success");
                    DataCollectLogger.WriteLog("CleanUp_FixComplete", new[] { fixResult });
                }
            }));
        }

        /// <summary>
        /// 扫描完成切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="showType"></param>
        private void ScanDone(object sender, LogLevel showType)
        {
            // Marks one category as scanned and shows its final count from Tag. When all four are
            // scanned, it rates the library, turns the button into Fix and logs the counts.
            this.SafeInvoke(new MethodInvoker(() =>
            {
                GButton item = null;
                switch (showType)
                {
                    case LogLevel.Level1:
                        item = btnMissTags;
                        break;
                    case LogLevel.Level2:
                        item = btnMissCovers;
                        break;
                    case LogLevel.Level3:
                        item = btnDuplicateTrack;
                        break;
                    case LogLevel.Level4:
                        item = btnMissTracks;
                        break;
                }

                // A scan finishing after a cancel restores that button's default icon and clears
                // its text instead of recording a result.
                if (this._OrganizeTaskStep == SearchScope.Scope0)
                {
                    if (item == btnMissTags)
                    {
                        item.BackgroundSkin = "btnOrganizeMissTags_V80";
                    }
                    else if (item == btnMissCovers)
                    {
                        item.BackgroundSkin = "btnOrganizeMissCovers_V80";
                    }
                    else if (item == btnMissTracks)
                    {
                        item.BackgroundSkin = "btnOrganizeMissTracks_V80";
                    }
                    else if (item == btnDuplicateTrack)
                    {
                        item.BackgroundSkin = "btnOrganizeDuplicateTracks_V80";
                    }

                    item.Text = "";
                    return;
                }

                this._OrganizeItemStep[showType] = SearchScope.Scope2;
                // Tag holds the last count delivered by LabelTrackCountUpdate, so this is the
                // final scan count.
                item.Text = item.Tag.ToString();
                item.BackgroundSkin = "btnOrganizeDone_V80";

                item.Update();
                if (this._OrganizeItemStep[LogLevel.Level3] == SearchScope.Scope2
                    && this._OrganizeItemStep[LogLevel.Level2] == SearchScope.Scope2
                    && this._OrganizeItemStep[LogLevel.Level1] == SearchScope.Scope2
                    && this._OrganizeItemStep[LogLevel.Level4] == SearchScope.Scope2)
                {
                    this._OrganizeTaskStep = SearchScope.Scope2;

                    ShowStar(true);

                    btnOrganize.Text = ML.GetText("INF_FixMediaInfoTracksView_Btn_Text_GetTags", "Fix");
                    btnOrganize.Update();
                    // If all four counts are zero, the button's text becomes Fix but its clicks
                    // are ignored from then on.
                    if (DurationParser.ParseInt(btnMissTags.Tag.ToString()) == 0 && DurationParser.ParseInt(btnMissCovers.Tag.ToString()) == 0 && DurationParser.ParseInt(btnMissTracks.Tag.ToString()) == 0 && DurationParser.ParseInt(btnDuplicateTrack.Tag.ToString()) == 0)
                    {
                        isScanButtonEnable = false;
                    }
                    // The logged messy state is the star count that ShowStar just set.
                    var scanResult = DataCollectLogger.MakePair("Library_MessyState", this.libraryStarControl1.Star + "");
                    var scanTagsMissingResult = DataCollectLogger.MakePair("MissingTags_Count", this.btnMissTags.Tag.ToString());
                    var scanCoverMissingResult = DataCollectLogger.MakePair("MissingCover_Count", this.btnMissCovers.Tag.ToString());
                    var scanTrackDupResult = DataCollectLogger.MakePair("DuplicateTracks_Count", this.btnDuplicateTrack.Tag.ToString());
                    var scanTrackMissingResult = DataCollectLogger.MakePair("MissingTracks_Count", this.btnMissTracks.Tag.ToString());
                    DataCollectLogger.WriteLog("CleanUp_ScanComplete", new[] { scanResult, scanTagsMissingResult, scanCoverMissingResult, scanTrackDupResult, scanTrackMissingResult });
                }
            }));
        }

        /// <summary>
        /// 下一个所有的查询临时值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="showType"></param>
        /// <param name="count"></param>
        private void LabelTrackCountUpdate(object sender, LogLevel showType, int count)
        {
            // Updates arriving while the phase is Scope0, such as after a cancel, are dropped
            // before any UI work.
            if (this._OrganizeTaskStep == SearchScope.Scope0) return;

            this.SafeInvoke(new MethodInvoker(() =>
            {
                GButton item = null;
                switch (showType)
                {
                    case LogLevel.Level1:
                        item = btnMissTags;
                        break;
                    case LogLevel.Level2:
                        item = btnMissCovers;
                        break;
                    case LogLevel.Level3:
                        item = btnDuplicateTrack;
                        break;
                    case LogLevel.Level4:
                        item = btnMissTracks;
                        break;
                }

                // Tag is written even for the hovered button, so the leave handler can restore the
                // latest count.
                item.Tag = count.ToString();
                // The hovered button keeps its icon; its text and skin catch up when the mouse
                // leaves.
                if (item != null && showType != this._MouseEnterType)
                {
                    if (count != DurationParser.ParseInt(item.Text.ToString()))
                    {
                        Console.WriteLine(item.Name + ":" + count);
                    }

                    item.Text = count.ToString();
                    if (item.BackgroundSkin != "btnOrganizeItemAnimation")
                    {
                        item.BackgroundSkin = "btnOrganizeItemAnimation";
                    }
                }

                // During a fix, the status switches to the clean-up text once 2 seconds have
                // passed since the fix started. Example: an update 1.5 s in keeps the current
                // text, and one at 2 s or later replaces it.
                if (this._OrganizeTaskStep == SearchScope.Scope3)
                {
                    TimeSpan ts = DateTime.Now - _StartFixingtime;
                    if (ts.TotalSeconds >= 2)
                    {
                        lbStarInfo.Text = ML.GetText("INF_CleanUpMusicLib", "Clean up your music library…");
                    }
                }
            }));
        }

        private void Panel_AnimationCompleted(object sender, EventArgs e)
        {
            // Runs when all three animations finish, then shows the work page for the category
            // that was clicked.
            _expand = !_expand;
            _animating = false;
            showWorkPage(_ChooseCleanUpType);
        }

        private void ShowPages()
        {
            if (_animating)
                return;
            _animating = true;
            // All three animations share a 500 ms duration and frame rate, so the panels collapse
            // and the form resizes together.
            double TIME = 500;
            double rate = 40;
            var animation = new DoubleAnimation()
            {
                Duration = new Duration(TimeSpan.FromMilliseconds(TIME)),
                FrameRate = rate,
                FromValue = panelTop.Height,
                ToValue = 0,
                ProgressInitialSpeed = panelTop.Height * 10,
                PropertySetter = new DoublePropertySetter(panelTop, (target, value) =>
                {
                    GControl gc = (GControl)target;
                    gc.Height = (int)value;
                }),
            };
            Storyboard anim = new Storyboard();
            anim.AddChild(animation);

            var animation2 = new DoubleAnimation()
            {
                Duration = new Duration(TimeSpan.FromMilliseconds(TIME)),
                FrameRate = rate,
                FromValue = panelBottom.Height,
                ToValue = 0,
                PropertySetter = new DoublePropertySetter(panelBottom, (target, value) =>
                {
                    GControl gc = (GControl)target;
                    gc.Height = (int)value;
                }),
            };
            anim.AddChild(animation2);

            // The host form is widened to 1000 pixels while both panels shrink to zero height.
            var _frmHost = FindForm() as GHostForm;
            var animation3 = new DoubleAnimation()
            {
                Duration = new Duration(TimeSpan.FromMilliseconds(TIME)),
                FrameRate = rate,
                FromValue = _frmHost.Width,
                ToValue = 1000,
                PropertySetter = new DoublePropertySetter(_frmHost, (target, value) =>
                {
                    GHostForm gbc = (GHostForm)target;
                    gbc.Width = (int)value;
                }),
            };
            anim.AddChild(animation3);

            anim.Completed += Panel_AnimationCompleted;
            anim.Begin();
        }

        #region (ProgramTimestamp) : Click and Close event

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Confirmation is asked only while a scan or fix is running; the idle, scanned and
            // done phases close at once.
            if (_OrganizeTaskStep == SearchScope.Scope1
                || _OrganizeTaskStep == SearchScope.Scope3)
                if (MessageBoxHelper.Show(ML.GetText("INF_FixCoverCloseAsk", "Are you sure you want to close the window ?"), ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;

            Form frm = FindForm();
            if (frm != null)
            {
                // Results are copied before Close so they stay readable on this control after the
                // form is gone.
                ModifyTrackIDs = _OnekeyOrganizeWorkPage.ModifyTrackIDs;
                NeedReloadData = _OnekeyOrganizeWorkPage.NeedReloadData;
                frm.Close();
            }
        }

        #endregion

        /// <summary>
        /// Wired to mouse-down on the top panel and its image; it releases mouse capture and then
        /// sends the control's containing window a message through DpiScaler.
        /// </summary>
        private void gImage2_MouseDown(object sender, MouseEventArgs e)
        {
            DpiScaler.ReleaseCapture();
            DpiScaler.SendMessage(ContainerHandle, 274, 0xf012, 0);
        }

        /// <summary>
        /// Shared by all four category buttons. Outside Scope0 it swaps the count display for the
        /// plain category icon while the pointer is over the button.
        /// </summary>
        private void btnDuplicateTrack_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                var button = sender as GButton;
                if (button == null)
                {
                    return;
                }
                if (button == this.btnMissTags)
                {
                    this._MouseEnterType = LogLevel.Level1;
                }
                else if (button == this.btnMissCovers)
                {
                    this._MouseEnterType = LogLevel.Level2;
                }
                else if (button == this.btnMissTracks)
                {
                    this._MouseEnterType = LogLevel.Level4;
                }
                else if (button == this.btnDuplicateTrack)
                {
                    this._MouseEnterType = LogLevel.Level3;
                }
                // The category comes from the button that raised the event; a sender that matches
                // none of the four keeps the previous _MouseEnterType.
                SearchScope item = this._OrganizeItemStep[this._MouseEnterType];
                switch (item)
                {
                    case SearchScope.Scope1:
                    case SearchScope.Scope2:
                    case SearchScope.Scope3:
                    case SearchScope.Scope4:
                        button.Text = "";
                        if (button == this.btnMissTags)
                        {
                            button.BackgroundSkin = "btnOrganizeMissTags_V80";
                        }
                        else if (button == this.btnMissCovers)
                        {
                            button.BackgroundSkin = "btnOrganizeMissCovers_V80";
                        }
                        else if (button == this.btnMissTracks)
                        {
                            button.BackgroundSkin = "btnOrganizeMissTracks_V80";
                        }
                        else if (button == this.btnDuplicateTrack)
                        {
                            button.BackgroundSkin = "btnOrganizeDuplicateTracks_V80";
                        }
                        break;
                    case SearchScope.Scope0:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.a(ex);
            }
        }

        /// <summary>
        /// Shared by all four category buttons. It restores the look matching the category's phase,
        /// taking the count from Tag.
        /// </summary>
        private void btnDuplicateTrack_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                this._MouseEnterType = LogLevel.Level0;
                GButton button = sender as GButton;
                var cleanupType = LogLevel.Level0;
                if (button == this.btnMissTags)
                {
                    cleanupType = LogLevel.Level1;
                }
                else if (button == this.btnMissCovers)
                {
                    cleanupType = LogLevel.Level2;
                }
                else if (button == this.btnMissTracks)
                {
                    cleanupType = LogLevel.Level4;
                }
                else if (button == this.btnDuplicateTrack)
                {
                    cleanupType = LogLevel.Level3;
                }
                // A sender that matches none of the four buttons looks up Level0, which has no
                // entry; the exception this raises is caught and logged below.
                SearchScope item = this._OrganizeItemStep[cleanupType];
                switch (item)
                {
                    case SearchScope.Scope2:
                        button.Text = button.Tag.ToString();
                        button.BackgroundSkin = "btnOrganizeDone_V80";
                        break;
                    case SearchScope.Scope1:
                    case SearchScope.Scope3:
                        button.Text = button.Tag.ToString();
                        button.BackgroundSkin = "btnOrganizeItemAnimation";
                        break;
                    // After the whole fix is done only the fix-done skin returns, because the
                    // counters were blanked; a category finished early shows its count with the
                    // done skin.
                    case SearchScope.Scope4:
                        if (this._OrganizeTaskStep == SearchScope.Scope4)
                        {
                            button.BackgroundSkin = "btnOrganizeFixDone_V80";
                        }
                        else
                        {
                            button.Text = button.Tag.ToString();
                            button.BackgroundSkin = "btnOrganizeDone_V80";
                        }
                        break;
                    case SearchScope.Scope0:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.a(ex);
            }
        }

        /// <summary>
        /// Set from the work page in btnClose_Click, so it is meaningful only after close.
        /// </summary>
        public bool NeedReloadData;

        /// <summary>
        /// Raises the work page and hides the close button. The second argument tells SelectStep
        /// whether a scan or fix has started.
        /// </summary>
        private void showWorkPage(LogLevel cleanup_type = LogLevel.Level0)
        {
            _OnekeyOrganizeWorkPage.BringToFront();
            btnClose.BringToFront();
            btnClose.Visible = false;
            _OnekeyOrganizeWorkPage.SelectStep(cleanup_type, this._OrganizeTaskStep != SearchScope.Scope0);
        }

        /// <summary>
        /// 点击缺少的tags
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMissTags_Click(object sender, EventArgs e)
        {
            // Each category click records its category, starts the collapse animation and turns
            // off the work page's automatic next-step behaviour.
            _ChooseCleanUpType = LogLevel.Level1;

            this.ShowPages();

            // Turned off after the animation has been started; SelectStep is called only from the
            // storyboard's Completed handler.
            _OnekeyOrganizeWorkPage._IsAutoNextStep = false;
        }

        /// <summary>
        /// 点击缺少的封面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMissCovers_Click(object sender, EventArgs e)
        {
            _ChooseCleanUpType = LogLevel.Level2;

            this.ShowPages();

            _OnekeyOrganizeWorkPage._IsAutoNextStep = false;
        }

        /// <summary>
        /// 点击缺少的track
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMissTracks_Click(object sender, EventArgs e)
        {
            _ChooseCleanUpType = LogLevel.Level4;

            this.ShowPages();

            _OnekeyOrganizeWorkPage._IsAutoNextStep = false;
        }

        /// <summary>
        /// 点击重复track
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDuplicateTrack_Click(object sender, EventArgs e)
        {
            _ChooseCleanUpType = LogLevel.Level3;

            this.ShowPages();

            _OnekeyOrganizeWorkPage._IsAutoNextStep = false;
        }

        /// <summary>
        /// Disposes the designer container only when disposing managed resources, then defers to
        /// the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout. All four category buttons share the same MouseEnter and
        /// MouseLeave handlers but each has its own Click handler, and the top panel's MouseDown is
        /// wired to gImage2_MouseDown.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelTop = new WUL.Ctrls.GPanel();
            this.gImage2 = new WUL.Ctrls.GImage();
            this.btnOrganize = new WUL.Ctrls.GButton();
            this.gImage1 = new WUL.Ctrls.GImage();
            this.lbStarInfo = new WUL.Ctrls.GLabel();
            this.libraryStarControl1 = new LibraryStarControl();
            this.panelBottom = new WUL.Ctrls.GPanel();
            this.btnMissTags = new WUL.Ctrls.GButton();
            this.btnMissCovers = new WUL.Ctrls.GButton();
            this.btnMissTracks = new WUL.Ctrls.GButton();
            this.btnDuplicateTrack = new WUL.Ctrls.GButton();
            this.lbMisstags = new WUL.Ctrls.GLabel();
            this.lbMissCovers = new WUL.Ctrls.GLabel();
            this.lbMissTracks = new WUL.Ctrls.GLabel();
            this.lbDuplicateTrack = new WUL.Ctrls.GLabel();
            this.btnClose = new WUL.Ctrls.GButton();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.Color.Transparent;
            this.panelTop.BackgroundSkin = "panelOrganizeTop_V80";
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.GControls.Add(this.gImage2);
            this.panelTop.GControls.Add(this.btnOrganize);
            this.panelTop.GControls.Add(this.gImage1);
            this.panelTop.GControls.Add(this.lbStarInfo);
            this.panelTop.GControls.Add(this.libraryStarControl1);
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Margin = new System.Windows.Forms.Padding(0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(910, 365);
            this.panelTop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gImage2_MouseDown);
            // 
            // gImage2
            // 
            this.gImage2.AutoSize = true;
            this.gImage2.Location = new System.Drawing.Point(113, 1);
            this.gImage2.Name = "gImage2";
            this.gImage2.Size = new System.Drawing.Size(690, 232);
            this.gImage2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.gImage2.SkinName = "imageOrganizeTopEffof";
            this.gImage2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gImage2_MouseDown);
            // 
            // btnOrganize
            // 
            this.btnOrganize.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOrganize.BackgroundSkin = "btnOnekeyOrganize_V80";
            this.btnOrganize.Location = new System.Drawing.Point(333, 308);
            this.btnOrganize.Name = "btnOrganize";
            this.btnOrganize.Size = new System.Drawing.Size(196, 48);
            this.btnOrganize.Text = "Scan";
            this.btnOrganize.Click += new System.EventHandler(this.btnOrganize_Click);
            // 
            // gImage1
            // 
            this.gImage1.AutoSize = true;
            this.gImage1.Location = new System.Drawing.Point(209, 113);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(66, 70);
            this.gImage1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.gImage1.SkinName = "imgLibraryStar_V80";
            // 
            // lbStarInfo
            // 
            this.lbStarInfo.AutoHeight = true;
            this.lbStarInfo.Font = new System.Drawing.Font("Segoe UI", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbStarInfo.ForeColor = System.Drawing.Color.White;
            this.lbStarInfo.Location = new System.Drawing.Point(291, 134);
            this.lbStarInfo.Name = "lbStarInfo";
            this.lbStarInfo.Size = new System.Drawing.Size(493, 28);
            this.lbStarInfo.Text = "Examining your music library...";
            this.lbStarInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // libraryStarControl1
            // 
            this.libraryStarControl1.Location = new System.Drawing.Point(291, 168);
            this.libraryStarControl1.Name = "libraryStarControl1";
            this.libraryStarControl1.Size = new System.Drawing.Size(217, 40);
            this.libraryStarControl1.Star = 1;
            this.libraryStarControl1.TabStop = true;
            this.libraryStarControl1.Visible = false;
            // 
            // panelBottom
            // 
            this.panelBottom.BackColor = System.Drawing.Color.White;
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.GControls.Add(this.btnMissTags);
            this.panelBottom.GControls.Add(this.btnMissCovers);
            this.panelBottom.GControls.Add(this.btnMissTracks);
            this.panelBottom.GControls.Add(this.btnDuplicateTrack);
            this.panelBottom.GControls.Add(this.lbMisstags);
            this.panelBottom.GControls.Add(this.lbMissCovers);
            this.panelBottom.GControls.Add(this.lbMissTracks);
            this.panelBottom.GControls.Add(this.lbDuplicateTrack);
            this.panelBottom.Location = new System.Drawing.Point(0, 323);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(910, 327);
            this.panelBottom.TabIndex = 1;
            // 
            // btnMissTags
            // 
            this.btnMissTags.BackgroundSkin = "btnOrganizeMissTags_V80";
            this.btnMissTags.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMissTags.Location = new System.Drawing.Point(61, 124);
            this.btnMissTags.Name = "btnMissTags";
            this.btnMissTags.Size = new System.Drawing.Size(112, 113);
            this.btnMissTags.TextEffect = WUL.Forms.TextEffect.ThreeD;
            this.btnMissTags.TextGlyphRelation = WUL.Forms.TextGlyphRelation.TextUnderGlyph;
            this.btnMissTags.UseSysBackground = false;
            this.btnMissTags.Click += new System.EventHandler(this.btnMissTags_Click);
            this.btnMissTags.MouseEnter += new System.EventHandler(this.btnDuplicateTrack_MouseEnter);
            this.btnMissTags.MouseLeave += new System.EventHandler(this.btnDuplicateTrack_MouseLeave);
            // 
            // btnMissCovers
            // 
            this.btnMissCovers.BackgroundSkin = "btnOrganizeMissCovers_V80";
            this.btnMissCovers.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMissCovers.Location = new System.Drawing.Point(286, 124);
            this.btnMissCovers.Name = "btnMissCovers";
            this.btnMissCovers.Size = new System.Drawing.Size(112, 113);
            this.btnMissCovers.TabIndex = 1;
            this.btnMissCovers.TextEffect = WUL.Forms.TextEffect.ThreeD;
            this.btnMissCovers.UseSysBackground = false;
            this.btnMissCovers.Click += new System.EventHandler(this.btnMissCovers_Click);
            this.btnMissCovers.MouseEnter += new System.EventHandler(this.btnDuplicateTrack_MouseEnter);
            this.btnMissCovers.MouseLeave += new System.EventHandler(this.btnDuplicateTrack_MouseLeave);
            // 
            // btnMissTracks
            // 
            this.btnMissTracks.BackgroundSkin = "btnOrganizeMissTracks_V80";
            this.btnMissTracks.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMissTracks.Location = new System.Drawing.Point(736, 124);
            this.btnMissTracks.Name = "btnMissTracks";
            this.btnMissTracks.Size = new System.Drawing.Size(112, 113);
            this.btnMissTracks.TabIndex = 2;
            this.btnMissTracks.TextEffect = WUL.Forms.TextEffect.ThreeD;
            this.btnMissTracks.UseSysBackground = false;
            this.btnMissTracks.Click += new System.EventHandler(this.btnMissTracks_Click);
            this.btnMissTracks.MouseEnter += new System.EventHandler(this.btnDuplicateTrack_MouseEnter);
            this.btnMissTracks.MouseLeave += new System.EventHandler(this.btnDuplicateTrack_MouseLeave);
            // 
            // btnDuplicateTrack
            // 
            this.btnDuplicateTrack.BackgroundSkin = "btnOrganizeDuplicateTracks_V80";
            this.btnDuplicateTrack.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDuplicateTrack.Location = new System.Drawing.Point(511, 124);
            this.btnDuplicateTrack.Name = "btnDuplicateTrack";
            this.btnDuplicateTrack.Size = new System.Drawing.Size(112, 113);
            this.btnDuplicateTrack.TabIndex = 3;
            this.btnDuplicateTrack.TextEffect = WUL.Forms.TextEffect.ThreeD;
            this.btnDuplicateTrack.UseSysBackground = false;
            this.btnDuplicateTrack.Click += new System.EventHandler(this.btnDuplicateTrack_Click);
            this.btnDuplicateTrack.MouseEnter += new System.EventHandler(this.btnDuplicateTrack_MouseEnter);
            this.btnDuplicateTrack.MouseLeave += new System.EventHandler(this.btnDuplicateTrack_MouseLeave);
            // 
            // lbMisstags
            // 
            this.lbMisstags.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbMisstags.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(154)))), ((int)(((byte)(154)))));
            this.lbMisstags.Location = new System.Drawing.Point(29, 248);
            this.lbMisstags.Name = "lbMisstags";
            this.lbMisstags.Size = new System.Drawing.Size(183, 19);
            this.lbMisstags.Text = "MissTags";
            this.lbMisstags.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbMissCovers
            // 
            this.lbMissCovers.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbMissCovers.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(154)))), ((int)(((byte)(154)))));
            this.lbMissCovers.Location = new System.Drawing.Point(254, 248);
            this.lbMissCovers.Name = "lbMissCovers";
            this.lbMissCovers.Size = new System.Drawing.Size(183, 19);
            this.lbMissCovers.TabIndex = 4;
            this.lbMissCovers.Text = "MissCovers";
            this.lbMissCovers.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbMissTracks
            // 
            this.lbMissTracks.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbMissTracks.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(154)))), ((int)(((byte)(154)))));
            this.lbMissTracks.Location = new System.Drawing.Point(704, 248);
            this.lbMissTracks.Name = "lbMissTracks";
            this.lbMissTracks.Size = new System.Drawing.Size(183, 19);
            this.lbMissTracks.TabIndex = 5;
            this.lbMissTracks.Text = "MissTracks";
            this.lbMissTracks.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbDuplicateTrack
            // 
            this.lbDuplicateTrack.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbDuplicateTrack.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(154)))), ((int)(((byte)(154)))));
            this.lbDuplicateTrack.Location = new System.Drawing.Point(479, 248);
            this.lbDuplicateTrack.Name = "lbDuplicateTrack";
            this.lbDuplicateTrack.Size = new System.Drawing.Size(183, 19);
            this.lbDuplicateTrack.TabIndex = 6;
            this.lbDuplicateTrack.Text = "DuplicateTracks";
            this.lbDuplicateTrack.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.BackgroundSkin = "";
            this.btnClose.GlyphSkin = "btnOrganizeClose";
            this.btnClose.Location = new System.Drawing.Point(882, 1);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(25, 25);
            this.btnClose.TabIndex = 4;
            this.btnClose.UseSysBackground = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // OnekeyOrganizePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.panelBottom);
            this.GControls.Add(this.panelTop);
            this.GControls.Add(this.btnClose);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "OnekeyOrganizePage";
            this.Size = new System.Drawing.Size(910, 650);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private IContainer components;
        /// <summary>
        /// Designer-created controls; each category button's Tag holds its latest count as a string
        /// once a count update has arrived.
        /// </summary>
        private GPanel panelTop;
        private GPanel panelBottom;
        private GButton btnOrganize;
        private GButton btnMissTags;
        private GButton btnMissCovers;
        private GButton btnMissTracks;
        private GButton btnDuplicateTrack;
        private GLabel lbMisstags;
        private GLabel lbMissCovers;
        private GLabel lbMissTracks;
        private GLabel lbDuplicateTrack;
        private GImage gImage1;
        private GImage gImage2;
        private GLabel lbStarInfo;
        private LibraryStarControl libraryStarControl1;
        private GButton btnClose;
    }
}
