using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.UI.Main;

/// <summary>
/// The clean-up page of the navigation: scans the iTunes library through its CleanUpController,
/// shows how many tracks lack tags or covers, are missing or duplicated, and runs the chosen fixes.
/// </summary>
public class CleanUpBasePage : GUserControl
{
    private readonly GLabel lbTitle = new GLabel();
    private readonly GLabel lbState = new GLabel();
    private readonly GCheckBox[] cbFixes = new GCheckBox[4];
    private readonly GButton btnScan = new GButton();
    private readonly GButton btnCleanUp = new GButton();
    private readonly GButton btnCancel = new GButton();
    private bool cleaning;

    public event PageActionHandler PageChangeEventHandle;

    public CleanUpController Controller { get; set; }

    public CleanUpBasePage()
    {
        Name = "CleanUpBasePage";
        Size = new Size(800, 480);
        lbTitle.SetBounds(30, 20, 700, 30);
        lbTitle.Text = ML.GetText("INF_CleanUpiTunes", "Clean up iTunes");
        lbState.SetBounds(30, 60, 700, 40);
        GControls.Add(lbTitle);
        GControls.Add(lbState);
        for (int i = 0; i < cbFixes.Length; i++)
        {
            cbFixes[i] = new GCheckBox();
            cbFixes[i].SetBounds(40, 110 + i * 34, 500, 28);
            GControls.Add(cbFixes[i]);
        }
        btnScan.SetBounds(30, 260, 140, 32);
        btnScan.Text = ML.GetText("INF_Scan", "Scan");
        btnScan.Click += (s, e) => StartScan();
        btnCleanUp.SetBounds(190, 260, 140, 32);
        btnCleanUp.Text = ML.GetText("INF_CleanUp", "Clean up");
        btnCleanUp.Click += btnCleanUp_Click;
        btnCancel.SetBounds(350, 260, 140, 32);
        btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
        btnCancel.Click += btnCancel_Click;
        GControls.Add(btnScan);
        GControls.Add(btnCleanUp);
        GControls.Add(btnCancel);
    }

    /// <summary>Shows the page at the given step; the start step begins a new analysis.</summary>
    public void ShowPage(object sender, CleanUpResult result)
    {
        if (result == CleanUpResult.CleanUpiTunesPage)
        {
            StartScan();
            return;
        }
        method_3(result);
    }

    private void StartScan()
    {
        SetStep(ML.GetText("INF_Analyzing", "Analyzing your iTunes library..."), false, false, true);
        cleaning = false;
        Controller.StartAnalysis();
    }

    /// <summary>Shows an analysis or clean-up result; may be called from a worker thread.</summary>
    public void method_3(CleanUpResult result)
    {
        SafeInvoke(delegate
        {
            MediaLibraryIndex library = Controller.GetLibrary();
            switch (result)
            {
                case CleanUpResult.const_6:
                    SetStep(ML.GetText("INF_NoTracks", "There are no tracks in your iTunes library."), true, false, false);
                    break;
                case CleanUpResult.const_7:
                    SetStep(ML.GetText("INF_LibraryClean", "Your iTunes library is clean."), true, false, false);
                    break;
                case CleanUpResult.const_3:
                    SetStep(ML.GetText("INF_CleanUpDone", "Clean up completed."), true, false, false);
                    break;
                default:
                    int[] counts = { library.GetMusicCount(), library.GetVideoCount(), library.GetPodcastCount(), library.GetItemFileCount() };
                    string[] names = { "tracks without complete tags", "tracks without artwork", "missing tracks", "duplicate tracks" };
                    for (int i = 0; i < cbFixes.Length; i++)
                    {
                        cbFixes[i].Text = counts[i] + " " + ML.GetText("INF_CleanUpItem" + i, names[i]);
                        cbFixes[i].Checked = counts[i] > 0;
                        cbFixes[i].Enabled = counts[i] > 0;
                        cbFixes[i].Visible = true;
                    }
                    lbState.Text = ML.GetText("INF_AnalyzeDone", "Analysis completed. Choose what to fix.");
                    btnScan.Enabled = true;
                    btnCleanUp.Enabled = true;
                    btnCancel.Enabled = false;
                    return;
            }
        });
    }

    /// <summary>Clean-up started with the given fixes (tags, covers, missing, duplicates).</summary>
    public virtual void vmethod_1(bool[] fixes)
    {
        SafeInvoke(delegate
        {
            cleaning = true;
            SetStep(ML.GetText("INF_CleaningUp", "Cleaning up your iTunes library..."), false, false, true);
        });
    }

    /// <summary>Analyses the library again.</summary>
    public virtual void vmethod_2()
    {
        SafeInvoke(StartScan);
    }

    /// <summary>
    /// The clean-up ended for an unregistered user: tags and covers were left alone, so the
    /// register dialog is offered.
    /// </summary>
    public virtual void vmethod_4()
    {
        SafeInvoke(delegate
        {
            SetStep(ML.GetText("INF_CleanUpTrialDone", "Missing and duplicate tracks are cleaned. Register to fix tags and covers."), true, false, false);
            RegistrationManager.ShowRegisterDialog(TrialType.OneKeyFixID3, FindForm());
        });
    }

    private void SetStep(string text, bool scan, bool cleanUp, bool cancel)
    {
        lbState.Text = text;
        foreach (GCheckBox box in cbFixes)
        {
            box.Visible = false;
        }
        btnScan.Enabled = scan;
        btnCleanUp.Enabled = cleanUp;
        btnCancel.Enabled = cancel;
    }

    private void btnCleanUp_Click(object sender, EventArgs e)
    {
        Controller.StartCleanUpWithOptions(0, cbFixes[0].Checked, cbFixes[1].Checked, cbFixes[2].Checked, cbFixes[3].Checked);
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
        if (cleaning)
        {
            Controller.CancelCleanUp();
        }
        else
        {
            Controller.CancelAnalysis();
        }
        SetStep(ML.GetText("INF_Canceled", "Canceled."), true, false, false);
    }
}
