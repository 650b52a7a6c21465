/*
 * Shows a burn task's progress in a modal window and offers cancellation. The constructor
 * subscribes to the task's convert, erase and burn callbacks and to its completion callback.
 * OnShown records the start time and calls burnerTask.w(). The overall bar is split into bands:
 * conversion fills 0–30, erasing 30–40 and track writing 40–99. Completion sets it to 100 and
 * closes the form. Both bars only move forward, because each handler keeps the larger of the
 * current and the new value. CancelPromptForm asks for confirmation before the task is stopped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALRELIN.Device;
using Syromex.Burner;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.CDBurner.MessageBox
{
public class BurnProgressForm : GHostForm
{
    private void InitializeComponent()
    {
        this.ImgConvert = new global::WUL.Ctrls.GImage();
        this.labStatus = new global::WUL.Ctrls.GLabel();
        this.PbSingleFile = new global::WUL.Ctrls.GProgressBar();
        this.labTotal = new global::WUL.Ctrls.GLabel();
        this.PbTotal = new global::WUL.Ctrls.GProgressBar();
        this.btnCancel = new global::WUL.Ctrls.GButton();
        ((global::System.ComponentModel.ISupportInitialize)(this.ImgConvert)).BeginInit();
        this.SuspendLayout();
        // 
        // ImgConvert
        // 
        this.ImgConvert.Location = new global::System.Drawing.Point(76, 3);
        this.ImgConvert.Name = "ImgConvert";
        this.ImgConvert.Size = new global::System.Drawing.Size(420, 125);
        this.ImgConvert.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        this.ImgConvert.SkinName = "CDBurnConvertAnimate";
        // 
        // labStatus
        // 
        this.labStatus.AutoEllipsis = true;
        this.labStatus.Font = new global::System.Drawing.Font("Segoe UI", 12F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Pixel);
        this.labStatus.ForeColor = global::System.Drawing.Color.FromArgb(32, 32, 32);
        this.labStatus.Location = new global::System.Drawing.Point(47, 151);
        this.labStatus.Name = "labStatus";
        this.labStatus.Size = new global::System.Drawing.Size(476, 15);
        this.labStatus.Text = "Converting";
        // 
        // PbSingleFile
        // 
        this.PbSingleFile.Location = new global::System.Drawing.Point(47, 177);
        this.PbSingleFile.Name = "PbSingleFile";
        this.PbSingleFile.Size = new global::System.Drawing.Size(476, 23);
        this.PbSingleFile.TabStop = false;
        // 
        // labTotal
        // 
        this.labTotal.AutoSize = true;
        this.labTotal.Font = new global::System.Drawing.Font("Segoe UI", 12F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Pixel);
        this.labTotal.ForeColor = global::System.Drawing.Color.FromArgb(32, 32, 32);
        this.labTotal.Location = new global::System.Drawing.Point(47, 221);
        this.labTotal.Name = "labTotal";
        this.labTotal.Size = new global::System.Drawing.Size(34, 15);
        this.labTotal.Text = "Total";
        // 
        // PbTotal
        // 
        this.PbTotal.Location = new global::System.Drawing.Point(47, 250);
        this.PbTotal.Name = "PbTotal";
        this.PbTotal.Size = new global::System.Drawing.Size(476, 23);
        this.PbTotal.TabIndex = 1;
        this.PbTotal.TabStop = false;
        // 
        // btnCancel
        // 
        this.btnCancel.BackgroundSkin = "btnRound_v80";
        this.btnCancel.Font = new global::System.Drawing.Font("Segoe UI", 14F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
        this.btnCancel.Location = new global::System.Drawing.Point(223, 302);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new global::System.Drawing.Size(136, 28);
        this.btnCancel.Text = "Cancel";
        this.btnCancel.Click += new global::System.EventHandler(this.btnCancel_Click);
        // 
        // BurnProgressForm
        // 
        this.AutoScaleDimensions = new global::System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
        this.ClientSize = new global::System.Drawing.Size(573, 367);
        this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.FullSkin = true;
        this.GControls.Add(this.ImgConvert);
        this.GControls.Add(this.labStatus);
        this.GControls.Add(this.PbSingleFile);
        this.GControls.Add(this.labTotal);
        this.GControls.Add(this.PbTotal);
        this.GControls.Add(this.btnCancel);
        this.Location = new global::System.Drawing.Point(124, 0);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "BurnProgressForm";
        this.ShowIcon = false;
        this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Burn Audio CD";
        this.Load += new global::System.EventHandler(this.BurnProgressForm_Load);
        ((global::System.ComponentModel.ISupportInitialize)(this.ImgConvert)).EndInit();
        this.ResumeLayout(false);
    }
    
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    
    private global::System.ComponentModel.IContainer components;
    
    private global::WUL.Ctrls.GImage ImgConvert;
    
    private global::WUL.Ctrls.GLabel labStatus;
    
    private global::WUL.Ctrls.GProgressBar PbSingleFile;
    
    private global::WUL.Ctrls.GLabel labTotal;
    
    private global::WUL.Ctrls.GProgressBar PbTotal;
    
    private global::WUL.Ctrls.GButton btnCancel;
    
    private MediaBurnerTaskItem burnerTask;
    
    /// <summary>
    /// Overall progress from 0 to 100, rebuilt by each handler from the band that belongs to its
    /// stage.
    /// </summary>
    private int totalPercent;
    
    private List<string> orginalFiles;
    
    private List<string> toConvertFileNames;
    
    /// <summary>
    /// Holds the TickCount when the form is shown; OnBurnCompleted overwrites it with the elapsed
    /// whole seconds.
    /// </summary>
    private long burnTime;
    
    private DiscManager discMgr;
    
    private bool isBlackCD;
    
    /// <summary>
    /// Index of the file being converted; it advances each time a file reports 100 percent.
    /// </summary>
    private int fileIndex;
    
    private int toConvertFileCount;
    
    private string convertFileName;
    
    /// <summary>
    /// Set by convert callbacks and cleared by erase callbacks, so the cancel prompt can tell
    /// whether conversion is still running.
    /// </summary>
    private bool isConverting;
    
    private bool startConvert;
    
    private int lastPercent;
    
    /// <summary>
    /// Set once the erase animation has replaced the conversion-finished image, so that swap
    /// happens only once.
    /// </summary>
    private bool convertF;
    
    /// <summary>
    /// TickCount of the first erase callback, used to keep the finished image visible for about 150
    /// ms before the animation starts.
    /// </summary>
    private long timeE;
    
    private bool startErease;
    
    /// <summary>
    /// Track number from the previous TrackWriting callback, starting at 1.
    /// </summary>
    private int currentTrackNum;
    
    private bool ereaseF;
    
    private long time;
    
    private bool startBurn;
    
    public BurnProgressForm(MediaBurnerTaskItem taskItem)
    {
        this.currentTrackNum = 1;
        this.InitializeComponent();
        this.labTotal.Text = ML.GetText("INF_Total", "Total");
        this.btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
        this.Text = ML.GetText("INF_CDBurnMessageTitle", "Burn Audio CD");
        this.discMgr = DiscManager.d();
        this.burnerTask = taskItem;
        this.orginalFiles = new List<string>();
        this.orginalFiles.AddRange(taskItem.burnFileList);
        // The burner reports on its own thread; the handlers change the controls on the form's.
        this.burnerTask.ConvertProgressChanged = percent => this.SafeInvoke(new ConvertProgressHandler(this.OnConvertProgress), percent);
        this.burnerTask.EraseProgressChanged = percent => this.SafeInvoke(new EraseProgressHandler(this.OnEraseProgress), percent);
        this.burnerTask.BurnProgressChanged = e => this.SafeInvoke(new BurnProgressHandler(this.OnBurnProgress), e);
        this.burnerTask.co((sender, e) => this.SafeInvoke(new TaskCompletedHandler(this.OnBurnCompleted), sender, e));
        // Hiding the control box leaves btnCancel as the only way to stop the task from this
        // window.
        this.ControlBox = false;
        this.isBlackCD = this.discMgr.l();
        this.PbSingleFile.Value = 0;
        this.PbTotal.Value = 0;
    }
    
    public void OnBurnCompleted(object sender, TaskEventArgs3 e)
    {
        // Completion fills the overall bar even if the burn stage stopped it at 99.
        this.PbTotal.Value = 100;
        SyncResult syncResult = e.e();
        switch (syncResult)
        {
        case SyncResult.Success:
            this.ImgConvert.SkinName = "imgBurnFinish";
            using (BurnSuccessForm burnSuccessForm = new BurnSuccessForm(true))
            {
                MethodInvoker method = delegate()
                {
                    burnSuccessForm.ShowDialog();
                };
                // The using block disposes the result dialog after ShowDialog returns.
                this.SafeInvoke(method);
            }
            break;
        case SyncResult.Error:
            // The failure dialog appears only when burnerTask.cl() returns false.
            if (!this.burnerTask.cl())
            {
                using (BurnSuccessForm burnSuccessForm2 = new BurnSuccessForm(false))
                {
                    MethodInvoker method2 = delegate()
                    {
                        burnSuccessForm2.ShowDialog();
                    };
                    this.SafeInvoke(method2);
                }
            }
            break;
        }
        // Replaces the start tick with elapsed time: a start of 10000 and an end of 75500 give 65
        // seconds.
        this.burnTime = (Environment.TickCount - this.burnTime) / 1000L;
        DataCollectLogger.WriteLog("Burn_Complete", new KeyValuePair<string, string>[]
        {
            DataCollectLogger.MakePair("Burn_State", e.e().ToString()),
            DataCollectLogger.MakePair("Burn_Time", this.burnTime.ToString())
        });
        DataCollectLogger.WriteLog("Burn_process", new KeyValuePair<string, string>[]
        {
            DataCollectLogger.MakePair("Burn_State", "Finished")
        });
        // Setting DialogResult closes this modal form whatever the outcome.
        this.DialogResult = DialogResult.Cancel;
    }
    
    public void OnConvertProgress(int percent)
    {
        if (!this.startConvert)
        {
            DataCollectLogger.WriteLog("Burn_process", new KeyValuePair<string, string>[]
            {
                DataCollectLogger.MakePair("Burn_State", "StartConvert")
            });
            this.startConvert = true;
        }
        if (this.toConvertFileNames != null && this.toConvertFileCount > 0)
        {
            this.convertFileName = this.toConvertFileNames[this.fileIndex];
            if (percent == 0)
            {
                this.PbSingleFile.Value = 0;
            }
            // Each file gets an equal share of the 30-point conversion band. For example, with 3
            // files, fileIndex 1 and percent 50: share 10, plus 10 for finished files, plus 5,
            // giving 15.
            double num = 30.0 / (double)this.toConvertFileCount;
            double num2 = num * (double)this.fileIndex;
            double num3 = num * ((double)percent / 100.0);
            this.totalPercent = (int)(num2 + num3);
            // A file that reaches 100 moves later callbacks on to the next name in
            // toConvertFileNames.
            if (percent == 100 && this.fileIndex <= this.toConvertFileCount)
            {
                this.fileIndex++;
            }
        }
        this.labStatus.Text = string.Format(MediaConstants.CdBurnConvertingText, this.convertFileName);
        // Keeps the larger value so late or repeated callbacks never move the bar backwards.
        this.PbSingleFile.Value = ((this.PbSingleFile.Value > percent) ? this.PbSingleFile.Value : percent);
        this.PbTotal.Value = ((this.PbTotal.Value > this.totalPercent) ? this.PbTotal.Value : this.totalPercent);
        this.isConverting = true;
    }
    
    public void OnEraseProgress(int percent)
    {
        if (!this.startErease)
        {
            DataCollectLogger.WriteLog("Burn_process", new KeyValuePair<string, string>[]
            {
                DataCollectLogger.MakePair("Burn_State", "startErease")
            });
            this.startErease = true;
        }
        // A full bar left over from conversion is cleared before erase progress is shown.
        if (this.PbSingleFile.Value > 99)
        {
            this.PbSingleFile.Value = 0;
        }
        if (this.burnerTask != null && !this.burnerTask.cl())
        {
            if (!this.convertF)
            {
                this.ImgConvert.SkinName = "imgConvertFinish";
            }
            if (this.timeE == 0L)
            {
                this.timeE = (long)Environment.TickCount;
            }
            // The elapsed-time check only runs on later callbacks, so the animation starts on the
            // first callback after 150 ms have passed.
            if ((long)Environment.TickCount - this.timeE > 150L && !this.convertF)
            {
                this.ImgConvert.SkinName = "CDBurnEreaseAnimate";
                this.convertF = true;
            }
        }
        this.isConverting = false;
        if (this.burnerTask != null && this.burnerTask.cl())
        {
            this.labStatus.Text = ML.GetText("INF_CDCancing", "Cancelling...");
        }
        else
        {
            this.labStatus.Text = MediaConstants.CdBurnErasingText;
        }
        this.PbSingleFile.Value = ((this.PbSingleFile.Value > percent) ? this.PbSingleFile.Value : percent);
        // Integer arithmetic maps the erase percent onto 30–40; for example, 55 gives 30 + 550/100
        // = 35.
        this.totalPercent = 30 + 10 * percent / 100;
        this.PbTotal.Value = ((this.PbTotal.Value > this.totalPercent) ? this.PbTotal.Value : this.totalPercent);
        // Cancel is disabled while erasing is under way; OnBurnProgress turns it back on once
        // burning starts.
        if (percent < 100 && this.btnCancel.Enabled)
        {
            this.btnCancel.Enabled = false;
        }
    }
    
    public void OnBurnProgress(BurnProgressEventArgs e)
    {
        if (!this.startBurn)
        {
            DataCollectLogger.WriteLog("Burn_process", new KeyValuePair<string, string>[]
            {
                DataCollectLogger.MakePair("Burn_State", "startBurn")
            });
            this.startBurn = true;
        }
        if (e.d() == BurnState.Burning)
        {
            this.btnCancel.Enabled = true;
            if (!this.ereaseF)
            {
                this.ImgConvert.SkinName = "imgEreaseFinish";
            }
            if (this.time == 0L)
            {
                this.time = (long)Environment.TickCount;
            }
            if ((long)Environment.TickCount - this.time > 150L && !this.ereaseF)
            {
                this.ImgConvert.SkinName = "CDBurningAnimate";
                this.ereaseF = true;
            }
            BurnProgressStage stage = e.h();
            switch (stage)
            {
            case BurnProgressStage.TrackWriting:
            {
                // The difference between e.l() and e.i(), taken against e.j(), gives the track
                // percent. A difference of 250 with e.j() of 1000 gives 25. When e.j() is zero,
                // nothing is updated.
                long num = e.l() - e.i();
                if (e.j() > 0L)
                {
                    int num2 = (int)(100L * num / e.j());
                    this.PbSingleFile.Value = num2;
                    // The 60-point burn band is split evenly across e.b() tracks. For example,
                    // with 4 tracks, currentTrackNum 2 and 50 percent, the total is 40 + 15 + 7.5
                    // = 62.
                    double num3 = 60.0 / (double)e.b();
                    this.totalPercent = (int)(40.0 + (double)(this.currentTrackNum - 1) * num3 + (double)num2 / 100.0 * num3);
                    // currentTrackNum is updated after the total is computed, so each calculation
                    // uses the track number from the previous callback.
                    this.currentTrackNum = (int)e.g();
                    // Held at 99 so that only OnBurnCompleted shows 100.
                    if (this.totalPercent >= 100)
                    {
                        this.totalPercent = 99;
                    }
                    this.PbTotal.Value = ((this.PbTotal.Value > this.totalPercent) ? this.PbTotal.Value : this.totalPercent);
                    return;
                }
                return;
            }
            case BurnProgressStage.TrackStarted:
            {
                // Appends placeholders {1} and {2}, which are filled with e.g() and e.b(); e.c()
                // is passed as {0}.
                string text = string.Concat(MediaConstants.CdBurnBurningText, "- {1} of {2}");
                this.labStatus.Text = string.Format(text, e.c(), e.g(), e.b());
                return;
            }
            default:
                return;
            }
        }
    }
    
    protected override void OnShown(EventArgs e)
    {
        if (this.burnerTask != null)
        {
            this.burnTime = (long)Environment.TickCount;
            DataCollectLogger.WriteLog("Burn_process", new KeyValuePair<string, string>[]
            {
                DataCollectLogger.MakePair("Burn_State", "Start")
            });
            // The start tick is recorded before calling burnerTask.w(), so the elapsed time covers
            // the whole task.
            this.burnerTask.w();
        }
    }
    
    private void btnCancel_Click(object sender, EventArgs e)
    {
        DataCollectLogger.LogEmptyEvent("Burn_Cancel");
        bool cdUnusableOnCancel = false;
        // When discMgr.i() returns true, the prompt warns that the disc becomes unusable rather
        // than erased.
        if (this.discMgr.i())
        {
            cdUnusableOnCancel = true;
        }
        using (CancelPromptForm cancelPromptForm = new CancelPromptForm(cdUnusableOnCancel, this.isConverting))
        {
            if (cancelPromptForm.ShowDialog(this) == DialogResult.OK && this.burnerTask != null)
            {
                MediaBurnerTaskItem mediaBurnerTaskItem = this.burnerTask;
                // Clearing the convert callback stops further conversion updates from reaching
                // this form before burnerTask.f() is called.
                mediaBurnerTaskItem.ConvertProgressChanged = null;
                this.burnerTask.f();
                // Disabled so cancel cannot be requested twice; an erase or burn callback may
                // enable it again.
                this.btnCancel.Enabled = false;
            }
        }
    }
    
    private void BurnProgressForm_Load(object sender, EventArgs e)
    {
    }
}
}
