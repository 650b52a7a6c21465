using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Localization;
using ZALRELIN.UI.Main;

namespace NewTunesGo.Register
{
    /// <summary>
    /// The trial dialog shown before a limited transfer: it says how many items the trial lets
    /// through. "Continue" (OK) goes on with that many; "Register" opens the register dialog.
    /// </summary>
    public class TrailForm : Form
    {
        private readonly IWin32Window owner;

        public TrailForm(SyncStage stage, int count, TrialType trialType, IWin32Window owner)
        {
            this.owner = owner;
            this.Text = ML.GetText("REG_TrialTitle", "Trial version");
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(400, 140);
            string what = stage == SyncStage.Stage0 ? "files" : (stage == SyncStage.Stage1 || stage == SyncStage.Stage2 ? "downloads" : "items");
            var message = new Label
            {
                Bounds = new Rectangle(16, 16, 368, 60),
                Text = count > 0
                    ? string.Format(ML.GetText("REG_TrialCount", "The trial version handles only {0} {1} ({2}). Register to remove the limit."), count, what, trialType)
                    : string.Format(ML.GetText("REG_TrialNone", "The trial uses are used up ({0}). Register to go on."), trialType)
            };
            var btnContinue = new Button { Text = ML.GetText("REG_Continue", "Continue"), Bounds = new Rectangle(194, 96, 90, 28), DialogResult = DialogResult.OK, Enabled = count > 0 };
            var btnRegister = new Button { Text = ML.GetText("REG_Register", "Register"), Bounds = new Rectangle(294, 96, 90, 28) };
            btnRegister.Click += this.btnRegister_Click;
            this.Controls.AddRange(new Control[] { message, btnContinue, btnRegister });
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            if (RegistrationManager.ShowRegisterDialog(TrialType.learnMore, this))
            {
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
