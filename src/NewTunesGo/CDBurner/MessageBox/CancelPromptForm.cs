/*
 * Asks the user to confirm cancelling a burn and returns OK for Yes and Cancel for No. The
 * constructor picks the warning line from cdUnusableOnCancel. When conversion is in progress it
 * hides that line and centres the remaining question in the panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.CDBurner.MessageBox
{
public class CancelPromptForm : GHostForm
{
    private void InitializeComponent()
    {
        this.labCancelPrompt = new global::WUL.Ctrls.GLabel();
        this.btnNo = new global::WUL.Ctrls.GButton();
        this.btnYes = new global::WUL.Ctrls.GButton();
        this.ImgReadOnlyPrompt = new global::WUL.Ctrls.GImage();
        this.labCancelComfirm = new global::WUL.Ctrls.GLabel();
        this.pnlTip = new global::WUL.Ctrls.GPanel();
        ((global::System.ComponentModel.ISupportInitialize)(this.ImgReadOnlyPrompt)).BeginInit();
        this.pnlTip.SuspendLayout();
        this.SuspendLayout();
        // 
        // labCancelPrompt
        // 
        this.labCancelPrompt.AutoHeight = true;
        this.labCancelPrompt.Font = new global::System.Drawing.Font("Segoe UI", 14F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Pixel);
        this.labCancelPrompt.ForeColor = global::System.Drawing.Color.FromArgb(32, 32, 32);
        this.labCancelPrompt.Location = new global::System.Drawing.Point(15, 25);
        this.labCancelPrompt.Name = "labCancelPrompt";
        this.labCancelPrompt.Size = new global::System.Drawing.Size(226, 19);
        this.labCancelPrompt.TabIndex = 9;
        this.labCancelPrompt.Text = "Are you sure you want to cancel?";
        this.labCancelPrompt.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // btnNo
        // 
        this.btnNo.BackgroundSkin = "btnRound_v80";
        this.btnNo.Font = new global::System.Drawing.Font("Segoe UI", 14F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
        this.btnNo.Location = new global::System.Drawing.Point(133, 151);
        this.btnNo.Name = "btnNo";
        this.btnNo.Size = new global::System.Drawing.Size(136, 28);
        this.btnNo.TabIndex = 10;
        this.btnNo.Text = "NO";
        this.btnNo.Click += new global::System.EventHandler(this.btnNo_Click);
        // 
        // btnYes
        // 
        this.btnYes.BackgroundSkin = "button";
        this.btnYes.Font = new global::System.Drawing.Font("Segoe UI", 14F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
        this.btnYes.Location = new global::System.Drawing.Point(287, 151);
        this.btnYes.Name = "btnYes";
        this.btnYes.Size = new global::System.Drawing.Size(136, 28);
        this.btnYes.TabIndex = 11;
        this.btnYes.Text = "Yes";
        this.btnYes.Click += new global::System.EventHandler(this.btnYes_Click);
        // 
        // ImgReadOnlyPrompt
        // 
        this.ImgReadOnlyPrompt.Location = new global::System.Drawing.Point(54, 33);
        this.ImgReadOnlyPrompt.Name = "ImgReadOnlyPrompt";
        this.ImgReadOnlyPrompt.Size = new global::System.Drawing.Size(67, 79);
        this.ImgReadOnlyPrompt.SkinName = "ImgReadOnlyPormpt_V80";
        this.ImgReadOnlyPrompt.TabIndex = 8;
        // 
        // labCancelComfirm
        // 
        this.labCancelComfirm.AutoHeight = true;
        this.labCancelComfirm.Font = new global::System.Drawing.Font("Segoe UI", 14F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Pixel);
        this.labCancelComfirm.ForeColor = global::System.Drawing.Color.FromArgb(32, 32, 32);
        this.labCancelComfirm.Location = new global::System.Drawing.Point(15, 53);
        this.labCancelComfirm.Name = "labCancelComfirm";
        this.labCancelComfirm.Size = new global::System.Drawing.Size(245, 19);
        this.labCancelComfirm.Text = "Your CD will be erased if cancel.";
        // 
        // pnlTip
        // 
        this.pnlTip.GControls.Add(this.labCancelPrompt);
        this.pnlTip.GControls.Add(this.labCancelComfirm);
        this.pnlTip.Location = new global::System.Drawing.Point(131, 24);
        this.pnlTip.Name = "pnlTip";
        this.pnlTip.Size = new global::System.Drawing.Size(303, 100);
        // 
        // CancelPromptForm
        // 
        this.AutoScaleDimensions = new global::System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
        this.ClientSize = new global::System.Drawing.Size(502, 200);
        this.Font = new global::System.Drawing.Font("Segoe UI", 15F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Pixel);
        this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.GControls.Add(this.ImgReadOnlyPrompt);
        this.GControls.Add(this.btnNo);
        this.GControls.Add(this.btnYes);
        this.GControls.Add(this.pnlTip);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "CancelPromptForm";
        this.ShowIcon = false;
        this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Warning";
        ((global::System.ComponentModel.ISupportInitialize)(this.ImgReadOnlyPrompt)).EndInit();
        this.pnlTip.ResumeLayout(false);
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
    
    private global::WUL.Ctrls.GImage ImgReadOnlyPrompt;
    
    private global::WUL.Ctrls.GLabel labCancelPrompt;
    
    private global::WUL.Ctrls.GButton btnNo;
    
    private global::WUL.Ctrls.GButton btnYes;
    
    private global::WUL.Ctrls.GLabel labCancelComfirm;
    
    private global::WUL.Ctrls.GPanel pnlTip;
    
    public CancelPromptForm(bool cdUnusableOnCancel, bool isConverting)
    {
        this.InitializeComponent();
        this.Text = ML.GetText("INF_CDBurnWarning", "Warning");
        this.btnYes.Text = ML.GetText("INF_Yes", "Yes");
        this.btnNo.Text = ML.GetText("INF_No", "No");
        this.labCancelPrompt.Text = ML.GetText("INF_CDBurnCancel", "Are you sure you want to cancel?");
        if (cdUnusableOnCancel)
        {
            // Chooses between the unusable-disc warning and the erased-disc warning.
            this.labCancelComfirm.Text = ML.GetText("INF_CDBurnUnCancel", "Your CD will be unusable if cancel.");
        }
        else
        {
            this.labCancelComfirm.Text = ML.GetText("INF_CDBurnCancelConfirm", "Your CD will be erased if cancel.");
        }
        if (isConverting)
        {
            // While converting, only the question is shown, so the second label is hidden.
            this.labCancelComfirm.Visible = false;
            this.CenterPromptLabel();
        }
    }
    
    private void CenterPromptLabel()
    {
        // Vertically centres the question within pnlTip. For example, a panel height of 100 and a
        // label height of 19 give a top of 40.
        this.labCancelPrompt.Top = (this.pnlTip.Height - this.labCancelPrompt.Height) / 2;
    }
    
    private void btnNo_Click(object sender, EventArgs e)
    {
        // Setting DialogResult closes the modal dialog and returns Cancel to the caller.
        this.DialogResult = DialogResult.Cancel;
    }
    
    private void btnYes_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.OK;
    }
}
}
