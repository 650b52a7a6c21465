/*
 * A skinned dialog that stands in for a standard message box. The five-argument constructor maps
 * MessageBoxButtons onto three reusable buttons. For each button it sets visibility, caption,
 * DialogResult and focus, and it picks the form's cancel button. It then chooses an icon skin,
 * falling back to a system icon, and centres a lone OK button. The icon choice is stored so that
 * OnLoad can call AdjustSize, which widens and heightens the form until the label's preferred text
 * size fits. The buttons are anchored to the bottom right, so any growth in client height carries
 * them down with the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Core;
using WUL.Ctrls;
using WUL.Localization;

internal class SquareMessageForm : GHostForm
{
    private IContainer components = null;
    private GButton btnOK;
    private GLabel labMessage;
    private GButton btnCancel;
    private GImage imgIcon;
    private GButton btnYes;
    /// <summary>
    /// Set only by the constructor's button switch and read at its end; it is true only for
    /// MessageBoxButtons.OK, where btnOK is the single visible button.
    /// </summary>
    private bool centerOkButton;
    /// <summary>
    /// Kept from the constructor so OnLoad can choose between AdjustSize's icon and no-icon width
    /// rules.
    /// </summary>
    private MessageBoxIcon messageIcon;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// btnOK and btnCancel share x 0x38 and sit 0xbf - 0x93 = 44 pixels apart vertically. btnYes
    /// starts on top of btnCancel and is repositioned only for YesNoCancel. All three captions set
    /// here are replaced by the constructors.
    /// </summary>
    private void InitializeComponent()
    {
        this.btnOK = new GButton();
        this.labMessage = new GLabel();
        this.btnCancel = new GButton();
        this.imgIcon = new GImage();
        this.btnYes = new GButton();
        this.imgIcon.BeginInit();
        base.SuspendLayout();
        this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnOK.BackColor = Color.Transparent;
        this.btnOK.DialogResult = DialogResult.OK;
        this.btnOK.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
        this.btnOK.Location = new Point(0x38, 0x93);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new Size(200, 0x1c);
        this.btnOK.TabIndex = 1;
        this.btnOK.Text = "Clean Up";
        this.btnOK.Click += new EventHandler(this.btnCancel_Click);
        this.labMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.labMessage.Font = new Font("Segoe UI", 13f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
        this.labMessage.ForeColor = Color.FromArgb(140, 140, 140);
        this.labMessage.Location = new Point(0x35, 0x1b);
        this.labMessage.Name = "labMessage";
        this.labMessage.Size = new Size(0xe0, 0x5e);
        this.labMessage.TabIndex = 1;
        this.labMessage.Text = "TunesGo will now clean your iTunes library. Go grab a cup of coffee and relax, this could take a while. ";
        this.labMessage.TextAlign = ContentAlignment.MiddleLeft;
        this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnCancel.BackColor = Color.Transparent;
        this.btnCancel.BackgroundSkin = "BtnRound_v80";
        this.btnCancel.DialogResult = DialogResult.Cancel;
        this.btnCancel.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
        this.btnCancel.Location = new Point(0x38, 0xbf);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new Size(200, 0x1c);
        this.btnCancel.TabIndex = 2;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.Visible = false;
        this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
        this.imgIcon.ErrorImage = null;
        this.imgIcon.InitialImage = null;
        this.imgIcon.Location = new Point(9, 0x1b);
        this.imgIcon.Margin = new Padding(0);
        this.imgIcon.Name = "imgIcon";
        this.imgIcon.Size = new Size(60, 60);
        this.imgIcon.SizeMode = PictureBoxSizeMode.AutoSize;
        this.imgIcon.Visible = false;
        this.btnYes.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnYes.BackColor = Color.Transparent;
        this.btnYes.DialogResult = DialogResult.OK;
        this.btnYes.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
        this.btnYes.Location = new Point(0x38, 0xbf);
        this.btnYes.Name = "btnYes";
        this.btnYes.Size = new Size(200, 0x1c);
        this.btnYes.Text = "Cancel";
        base.AllowTransparency = true;
        base.AutoScaleDimensions = new SizeF(96f, 96f);
        base.AutoScaleMode = AutoScaleMode.Dpi;
        base.CancelButton = this.btnCancel;
        base.ClientSize = new Size(0x138, 0xf3);
        base.FormBorderStyle = FormBorderStyle.FixedDialog;
        base.FullSkin = true;
        base.GControls.Add(this.imgIcon);
        base.GControls.Add(this.labMessage);
        base.GControls.Add(this.btnCancel);
        base.GControls.Add(this.btnOK);
        base.GControls.Add(this.btnYes);
        base.KeyPreview = true;
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.Name = "SquareMessageForm";
        base.Padding = new Padding(0, 0x19, 0, 0);
        base.ShowInTaskbar = false;
        base.SkinName = "SkinFormEx";
        base.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Information";
        this.imgIcon.EndInit();
        base.ResumeLayout(false);
    }

    /// <summary>
    /// Replaces the designer captions with localized ones; the five-argument constructor chains
    /// here first, so its Yes/No/Retry captions override these.
    /// </summary>
    internal SquareMessageForm()
    {
        this.InitializeComponent();
        this.btnOK.Text = ML.GetText("INF_OK");
        this.btnYes.Text = ML.GetText("INF_Yes");
        this.btnCancel.Text = ML.GetText("INF_Cancel");
        base.Icon = base.GetAppIcon();
    }

    /// <summary>
    /// Everything here runs after InitializeComponent, so it overrides designer defaults. The
    /// button switch must finish before the centring step at the end, which reads centerOkButton.
    /// </summary>
    internal SquareMessageForm(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) : this()
    {
        this.messageIcon = icon;
        this.labMessage.TextAlign = ContentAlignment.MiddleLeft;
        labMessage.Text = text;
        this.Text = caption;
        // Hidden for every layout except YesNoCancel, which turns it back on.
        this.btnYes.Visible = false;
        switch (buttons)
        {
            case MessageBoxButtons.OK:
                this.btnOK.BackgroundSkin = "Button";
                base.CancelButton = this.btnYes;
                this.btnOK.Focus();
                btnCancel.Visible = false;
                centerOkButton = true;
                base.CancelButton = this.btnOK;
                break;
            case MessageBoxButtons.OKCancel:
                this.btnOK.BackgroundSkin = "Button";
                CancelButton = this.btnCancel;
                btnOK.Focus();
                btnCancel.Visible = true;
                centerOkButton = false;
                switch (defaultButton)
                {
                    case MessageBoxDefaultButton.Button2:
                        btnCancel.Focus();
                        break;
                    case MessageBoxDefaultButton.Button1:
                        btnOK.Focus();
                        break;
                }
                break;
            case MessageBoxButtons.YesNoCancel:
                this.btnYes.BackgroundSkin = "Button";
                base.CancelButton = this.btnCancel;
                this.btnYes.Focus();
                this.btnYes.Visible = true;
                this.btnOK.Visible = true;
                this.btnCancel.Visible = true;
                // The step equals the 44-pixel gap between the OK and Cancel rows. The form grows
                // by one step, and btnYes goes one step above btnOK, so Yes, No and Cancel stack
                // with equal gaps.
                int buttonStep = this.btnCancel.Top - this.btnOK.Top;
                base.ClientSize = new Size(base.ClientSize.Width, base.ClientSize.Height + buttonStep);
                this.btnYes.Location = new Point(this.btnOK.Left, this.btnOK.Top - buttonStep);
                this.btnYes.DialogResult = DialogResult.Yes;
                // In this layout btnOK acts as the No button, so its result and caption change
                // together.
                this.btnOK.DialogResult = DialogResult.No;
                this.btnOK.Text = ML.GetText("INF_No", "No");
                this.btnCancel.DialogResult = DialogResult.Cancel;
                switch (defaultButton)
                {
                    case MessageBoxDefaultButton.Button3:
                        btnCancel.Focus();
                        break;
                    case MessageBoxDefaultButton.Button2:
                        btnOK.Focus();
                        break;
                    case MessageBoxDefaultButton.Button1:
                        btnYes.Focus();
                        break;
                }
                break;
            case MessageBoxButtons.YesNo:
                base.CancelButton = this.btnCancel;
                btnOK.BackgroundSkin = "Button";
                this.btnOK.Focus();
                // btnOK and btnCancel are reused as Yes and No, so the return values and captions
                // change while the same controls stay.
                this.btnOK.DialogResult = DialogResult.Yes;
                this.btnCancel.DialogResult = DialogResult.No;
                this.btnOK.Text = ML.GetText("INF_Yes", "Yes");
                this.btnCancel.Text = ML.GetText("INF_No", "No");
                btnCancel.Visible = true;
                centerOkButton = false;
                switch (defaultButton)
                {
                    case MessageBoxDefaultButton.Button2:
                        btnCancel.Focus();
                        break;
                    case MessageBoxDefaultButton.Button1:
                        btnOK.Focus();
                        break;
                }
                break;
            case MessageBoxButtons.RetryCancel:
                this.btnOK.BackgroundSkin = "Button";
                CancelButton = this.btnCancel;
                this.btnOK.Focus();
                // Only btnOK is retitled; btnCancel keeps its Cancel result and caption.
                this.btnOK.DialogResult = DialogResult.Retry;
                this.btnOK.Text = ML.GetText("INF_ReTry", "ReTry");
                btnCancel.Visible = true;
                centerOkButton = false;
                switch (defaultButton)
                {
                    case MessageBoxDefaultButton.Button2:
                        btnCancel.Focus();
                        break;
                    case MessageBoxDefaultButton.Button1:
                        btnOK.Focus();
                        break;
                }
                break;
        }
        // A named skin is tried first; if IsSkinValid reports it unusable, the matching system
        // icon bitmap is used instead.
        switch (icon)
        {
            case MessageBoxIcon.Error:
                imgIcon.SkinName = "ErrorIcon";
                if (!imgIcon.IsSkinValid)
                {
                    imgIcon.Image = SystemIcons.Error.ToBitmap();
                }
                break;
            case MessageBoxIcon.Question:
                imgIcon.SkinName = "QuestionIcon";
                if (!imgIcon.IsSkinValid)
                {
                    imgIcon.Image = SystemIcons.Question.ToBitmap();
                }
                break;
            case MessageBoxIcon.Warning:
                imgIcon.SkinName = "WarningIcon";
                if (!imgIcon.IsSkinValid)
                {
                    imgIcon.Image = SystemIcons.Exclamation.ToBitmap();
                }
                break;
            case MessageBoxIcon.Information:
                imgIcon.SkinName = "InformationIcon";
                if (!imgIcon.IsSkinValid)
                {
                    imgIcon.Image = SystemIcons.Information.ToBitmap();
                }
                break;
            case MessageBoxIcon.None:
            default:
                imgIcon.Visible = false;
                // With no icon, the text is centred to balance the empty space on the left.
                labMessage.TextAlign = ContentAlignment.MiddleCenter;
                break;
        }
        if (centerOkButton)
        {
            // Centres on the outer form width: a 200-pixel button on a 328-pixel-wide form lands
            // at x = 64.
            btnOK.Location = new Point((base.Width - btnOK.Width) / 2, btnOK.Location.Y);
        }
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        // The true branch is taken whenever an icon was requested, since None is the only value
        // that gives false.
        this.AdjustSize(this.messageIcon != MessageBoxIcon.None);
    }

    /// <summary>
    /// GetPreferredSize is asked with the label's current width and a height of 0, giving the size
    /// the text wants. For example, with the icon at Left 9 and 60 wide, text 280 wide needs 349,
    /// which exceeds Width - 10 on a 328-wide form. The client width then becomes 359. Both
    /// branches only ever enlarge the form.
    /// </summary>
    private void AdjustSize(bool useTargetName)
    {
        Size preferredSize = this.labMessage.GetPreferredSize(new Size(this.labMessage.Width, 0));
        if (useTargetName)
        {
            if (((this.imgIcon.Left + preferredSize.Width) + this.imgIcon.Width) > (base.Width - 10))
            {
                base.ClientSize = new Size(((this.imgIcon.Left + preferredSize.Width) + this.imgIcon.Width) + 10, base.ClientSize.Height);
            }
        }
        else if (preferredSize.Width > (this.ClientSize.Width - (this.labMessage.Left * 2)))
        {
            // Without an icon, the client width becomes the text plus the label's left margin on
            // both sides.
            this.ClientSize = new Size(preferredSize.Width + this.labMessage.Left * 2, base.ClientSize.Height);
        }
        // Height grows only when the text needs more than the label has; shorter text leaves the
        // layout unchanged.
        if (preferredSize.Height > this.labMessage.Height)
        {
            int extraHeight = preferredSize.Height - this.labMessage.Height;
            this.labMessage.Height = preferredSize.Height;
            // Grows the form by the extra text height. The buttons are anchored to the bottom, so they
            // move down with the form and keep their gap below the text.
            this.ClientSize = new Size(base.ClientSize.Width, base.ClientSize.Height + extraHeight);
        }
    }

    /// <summary>
    /// Shared Click handler of btnOK and btnCancel; it only closes the form.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
        this.Close();
    }
}
