using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using WUL.Localization;

namespace NewTunesGo.Register
{
    /// <summary>Why the register dialog is shown: plain registration, more uses of a tool, or the buy form.</summary>
    public enum RegType
    {
        None,
        Buy_MoreTools,
        Buy_Regform
    }

    /// <summary>
    /// The register dialog: a licence email and code are activated through the licence checker;
    /// Buy opens the shop page. OK is returned only for an accepted activation, or for "Continue
    /// trial" while uses of the feature remain (Anchor1).
    /// </summary>
    public class RegisterForm : Form
    {
        private readonly TextBox txtEmail = new TextBox();
        private readonly TextBox txtCode = new TextBox();
        private readonly Label lbMessage = new Label();
        private readonly Label lbError = new Label();
        private readonly Button btnRegister = new Button();
        private readonly Button btnBuy = new Button();
        private readonly Button btnTrial = new Button();
        private readonly string source;

        public RegisterForm(RegType regType, global::Anchor anchor, string featureName, string source)
            : this(regType, anchor, featureName)
        {
            this.source = source;
        }

        public RegisterForm(RegType regType, global::Anchor anchor, string featureName)
        {
            this.Build();
            this.btnTrial.Visible = anchor == global::Anchor.Anchor1;
            string text = ML.GetText("REG_Unregistered", "You are using the trial version.");
            if (!string.IsNullOrEmpty(featureName) && LicenseStore.HasFeature(featureName))
            {
                int remaining = LicenseStore.GetRemainingCount(featureName);
                text = remaining > 0
                    ? string.Format(ML.GetText("REG_TrialLeft", "The trial version lets you use this feature {0} more times."), remaining)
                    : ML.GetText("REG_TrialOver", "The trial uses of this feature are used up. Register to go on.");
            }
            else if (regType == RegType.Buy_MoreTools)
            {
                text = ML.GetText("REG_MoreTools", "Register to use all the tools without limits.");
            }
            this.lbMessage.Text = text;
        }

        public RegisterForm(RegType regType, string source, bool showBuy)
            : this(regType, global::Anchor.Anchor2, "")
        {
            this.source = source;
            this.btnBuy.Visible = showBuy;
        }

        public string Email
        {
            get { return this.txtEmail.Text; }
            set { this.txtEmail.Text = value; }
        }

        public string Code
        {
            get { return this.txtCode.Text; }
            set { this.txtCode.Text = value; }
        }

        public string ErrorText
        {
            get { return this.lbError.Text; }
        }

        /// <summary>Prepares the licence module's trial store: the trial count key exists from the start on.</summary>
        public static void InitRegister()
        {
            new RegistryStore().CreateRegistryKey();
        }

        private void Build()
        {
            this.Text = ML.GetText("REG_Title", "Register");
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(420, 230);
            this.lbMessage.SetBounds(16, 14, 388, 36);
            var lbEmail = new Label { Text = ML.GetText("REG_Email", "Licensed e-mail:"), Bounds = new Rectangle(16, 60, 110, 20) };
            var lbCode = new Label { Text = ML.GetText("REG_Code", "Registration code:"), Bounds = new Rectangle(16, 92, 110, 20) };
            this.txtEmail.SetBounds(130, 58, 274, 22);
            this.txtCode.SetBounds(130, 90, 274, 22);
            this.lbError.SetBounds(16, 122, 388, 36);
            this.lbError.ForeColor = Color.Firebrick;
            this.btnRegister.Text = ML.GetText("REG_Register", "Register");
            this.btnRegister.SetBounds(314, 186, 90, 28);
            this.btnRegister.Click += this.btnRegister_Click;
            this.btnBuy.Text = ML.GetText("REG_Buy", "Buy Now");
            this.btnBuy.SetBounds(214, 186, 90, 28);
            this.btnBuy.Click += this.btnBuy_Click;
            this.btnTrial.Text = ML.GetText("REG_Trial", "Continue trial");
            this.btnTrial.SetBounds(16, 186, 110, 28);
            this.btnTrial.DialogResult = DialogResult.OK;
            this.Controls.AddRange(new Control[] { this.lbMessage, lbEmail, this.txtEmail, lbCode, this.txtCode, this.lbError, this.btnRegister, this.btnBuy, this.btnTrial });
            this.AcceptButton = this.btnRegister;
        }

        /// <summary>Activates the code entered; the dialog closes with OK only when the licence checker accepts it.</summary>
        public bool Activate()
        {
            DataCollector.RecordRegister();
            string error;
            if (LicenseChecker.Activate(this.txtEmail.Text.Trim(), this.txtCode.Text.Trim(), out error) && RegistrationManager.IsRegistered())
            {
                DataCollector.RecordRegisterSuccess();
                this.DialogResult = DialogResult.OK;
                return true;
            }
            DataCollector.RecordRegisterFailure();
            this.lbError.Text = error;
            return false;
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            this.Activate();
        }

        private void btnBuy_Click(object sender, EventArgs e)
        {
            DataCollector.RecordPurchase();
            try
            {
                Process.Start("http://" + AppUtil.GarbeMexSite + "/buy?source=" + Uri.EscapeDataString(this.source ?? string.Empty));
            }
            catch (Exception ex)
            {
                Trace.WriteLine("RegisterForm buy: " + ex.Message);
            }
        }
    }
}
