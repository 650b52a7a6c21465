using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Forms;

/// <summary>
/// Both parameterized constructors chain to the parameterless one, so controls exist and the base
/// layout is fixed before any text, result or position is set.
/// </summary>
internal class MessageForm : WUL.Ctrls.GHostForm
{
  /// <summary>
  /// True only for the single OK button layout; every other matched button set sets it to false.
  /// </summary>
  private bool smartWindow;
  /// <summary>
  /// Kept so OnLoad can tell AdjustSize whether to leave room for the icon; MessageBoxIcon.None
  /// means no room.
  /// </summary>
  private MessageBoxIcon messageIcon;
  /// <summary>
  /// Layout code per button set: 0 for OKCancel, 1 for OK, 2 for YesNo and RetryCancel, 3 for
  /// YesNoCancel; values matching no case keep the default 0.
  /// </summary>
  private int buttonsType;
  private IContainer components;
  /// <summary>
  /// Plays OK, Retry, Yes (in YesNo) or No (in YesNoCancel), depending on the button set.
  /// </summary>
  public WUL.Ctrls.GButton btnOK;
  public WUL.Ctrls.GLabel labMessage;
  /// <summary>
  /// Plays Cancel, or No in YesNo; the designer hides it, so only button sets that show it make it
  /// visible.
  /// </summary>
  public WUL.Ctrls.GButton btnCancel;
  public WUL.Ctrls.GImage imgIcon;
  /// <summary>
  /// Shown only for YesNoCancel, where it is the leftmost button.
  /// </summary>
  public WUL.Ctrls.GButton btnYes;

  /// <summary>
  /// Runs InitializeComponent, then, only when DialogsEnabled is false, replaces the designer sizes
  /// with a larger DPI-scaled layout, a different form skin and a close box.
  /// </summary>
  internal MessageForm()
  {
    this.InitializeComponent();
    // With dialogs enabled the 96-DPI designer layout is kept as is and the form's AutoScaleMode
    // handles scaling.
    if (MessageBoxHelper.DialogsEnabled)
      return;
    this.Size = new Size(this.ScaleByDpi(525), this.ScaleByDpi(214));
    this.imgIcon.Left = this.ScaleByDpi(10);
    this.imgIcon.SizeMode = PictureBoxSizeMode.AutoSize;
    this.btnCancel.Size = this.btnOK.Size = this.btnYes.Size = new Size(this.ScaleByDpi(120), this.ScaleByDpi(28));
    // All three buttons share one row 50 scaled pixels above the bottom; at 96 DPI that is 214 -
    // 28 - 50 = 136.
    this.btnCancel.Top = this.btnOK.Top = this.btnYes.Top = this.Height - this.btnCancel.Height - this.ScaleByDpi(50);
    this.SkinName = "SkinForm";
    this.CloseBox = true;
    this.Icon = this.GetAppIcon();
  }

  /// <summary>
  /// Converts a 96-DPI design value to the current DPI, rounding to nearest; at 144 DPI, 120
  /// becomes 180.
  /// </summary>
  internal int ScaleByDpi(int value) => (int) Math.Round((double) value * (double) SkinUtils.PixelsPerInch / 96.0);

  /// <summary>
  /// Widens a button to fit its text plus padding, never shrinking it and never exceeding maxWidth,
  /// then centers it in containerWidth.
  /// </summary>
  public void FitButtonWidth(WUL.Ctrls.GControl control, int containerWidth, int maxWidth)
  {
    Graphics graphics = control.CreateGraphics();
    SizeF sizeF = graphics.MeasureString(control.Text, control.Font);
    int width = (int) sizeF.Width + DpiScaler.Scale(30);
    // A 60-pixel text gives 60 + 30 = 90 at 96 DPI, which is under a 120-pixel button, so the
    // button stays 120 wide.
    if (width < control.Width)
      width = control.Width;
    int newWidth = Math.Min(width, maxWidth);
    control.Width = newWidth;
    // ArrangeButtons passes the form width here but then overwrites Left with its own row
    // position.
    control.Left = (containerWidth - control.Width) / 2;
  }

  /// <summary>
  /// Called last in each constructor, after texts are set, so widths follow the final labels and
  /// these positions replace the ones set in the constructor's switch.
  /// </summary>
  private void ArrangeButtons(MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
  {
    int spacing = 10;
    // When dialogs are disabled both icon values are zero, so rows center on the whole form
    // instead of the space right of the icon.
    int iconWidth = MessageBoxHelper.DialogsEnabled ? this.imgIcon.Width : 0;
    int iconRight = MessageBoxHelper.DialogsEnabled ? this.imgIcon.Right : 0;
    switch (buttons)
    {
      // A single OK button is neither refitted nor moved here; it keeps the centered position set
      // in the constructor.
      case MessageBoxButtons.OK:
        break;
      case MessageBoxButtons.OKCancel:
      case MessageBoxButtons.RetryCancel:
        this.FitButtonWidth(this.btnOK, this.Width, this.Width);
        this.FitButtonWidth(this.btnCancel, this.Width, this.Width);
        // Centers two equal-width buttons and a gap in the area right of the icon: with Width 400,
        // icon width and right 76 and buttons 70, left = (400 - 76 - 140 - 10) / 2 + 76 = 163 and
        // the second button starts at 243.
        this.btnOK.Location = new Point((this.Width - iconWidth - this.btnOK.Width * 2 - spacing) / 2 + iconRight, this.btnOK.Location.Y);
        this.btnCancel.Location = new Point(this.btnOK.Right + spacing, this.btnCancel.Location.Y);
        break;
      case MessageBoxButtons.YesNoCancel:
        this.FitButtonWidth(this.btnOK, this.Width, this.Width);
        this.FitButtonWidth(this.btnCancel, this.Width, this.Width);
        this.FitButtonWidth(this.btnYes, this.Width, this.Width);
        // Same centering for three buttons and two gaps, ordered Yes, then btnOK (No), then
        // Cancel; each follows the previous Right plus spacing.
        this.btnYes.Location = new Point((this.Width - iconWidth - this.btnYes.Width * 3 - spacing * 2) / 2 + iconRight, this.btnYes.Location.Y);
        this.btnOK.Location = new Point(this.btnYes.Right + spacing, this.btnYes.Location.Y);
        this.btnCancel.Location = new Point(this.btnOK.Right + spacing, this.btnCancel.Location.Y);
        break;
      case MessageBoxButtons.YesNo:
        // The default button gets the "Button" skin and the other gets "BtnRound_v80"; other
        // default values keep the designer skins.
        switch (defaultButton)
        {
          case MessageBoxDefaultButton.Button2:
            this.btnOK.BackgroundSkin = "BtnRound_v80";
            this.btnCancel.BackgroundSkin = "Button";
            break;
          case MessageBoxDefaultButton.Button1:
            this.btnOK.BackgroundSkin = "Button";
            this.btnCancel.BackgroundSkin = "BtnRound_v80";
            break;
        }
        this.FitButtonWidth(this.btnOK, this.Width, this.Width);
        this.FitButtonWidth(this.btnCancel, this.Width, this.Width);
        this.btnOK.Location = new Point((this.Width - iconWidth - this.btnOK.Width * 2 - spacing) / 2 + iconRight, this.btnOK.Location.Y);
        this.btnCancel.Location = new Point(this.btnOK.Right + spacing, this.btnCancel.Location.Y);
        break;
    }
  }

  /// <summary>
  /// Sets up the dialog with built-in localized button texts; ML.GetText is given a key and an
  /// English fallback for each label.
  /// </summary>
  internal MessageForm(
    string message,
    string caption,
    MessageBoxButtons buttons,
    MessageBoxIcon icon,
    MessageBoxDefaultButton defaultButton)
    : this()
  {
    this.messageIcon = icon;
    this.labMessage.TextAlign = ContentAlignment.MiddleLeft;
    this.labMessage.Text = message;
    this.Text = caption;
    // Hidden unless YesNoCancel makes it visible below.
    this.btnYes.Visible = false;
    int spacing = 10;
    int iconWidth = MessageBoxHelper.DialogsEnabled ? this.imgIcon.Width : 0;
    int iconRight = MessageBoxHelper.DialogsEnabled ? this.imgIcon.Right : 0;
    // Values with no case here, such as AbortRetryIgnore, leave the buttons with their designer
    // text, results and visibility.
    switch (buttons)
    {
      case MessageBoxButtons.OK:
        this.buttonsType = 1;
        this.CancelButton = (IButtonControl) this.btnYes;
        this.btnOK.Focus();
        this.btnOK.Text = WUL.Localization.ML.GetText("INF_OK", "OK");
        this.btnCancel.Visible = false;
        this.smartWindow = true;
        // This later assignment wins, so Escape activates btnOK, the only visible button.
        this.CancelButton = (IButtonControl) this.btnOK;
        // Centers the single button right of the icon; with Width 400, icon 76 and button 70: (400
        // - 76 - 70) / 2 + 76 = 203.
        this.btnOK.Location = new Point((this.Width - iconWidth - this.btnOK.Width) / 2 + iconRight, this.btnOK.Location.Y);
        break;
      case MessageBoxButtons.OKCancel:
        this.CancelButton = (IButtonControl) this.btnCancel;
        this.btnOK.Focus();
        this.btnOK.Text = WUL.Localization.ML.GetText("INF_OK", "OK");
        this.btnCancel.Text = WUL.Localization.ML.GetText("INF_Cancel", "Cancel");
        this.btnCancel.Visible = true;
        this.smartWindow = false;
        this.buttonsType = 0;
        // Focus follows the default button: Button1 is btnOK, Button2 is btnCancel.
        switch (defaultButton)
        {
          case MessageBoxDefaultButton.Button2:
            this.btnCancel.Focus();
            break;
          case MessageBoxDefaultButton.Button1:
            this.btnOK.Focus();
            break;
        }
        this.btnOK.Location = new Point((this.Width - iconWidth - this.btnOK.Width * 2 - spacing) / 2 + iconRight, this.btnOK.Location.Y);
        this.btnCancel.Location = new Point(this.btnOK.Right + spacing, this.btnCancel.Location.Y);
        break;
      case MessageBoxButtons.YesNoCancel:
        this.CancelButton = (IButtonControl) this.btnCancel;
        this.btnYes.Focus();
        this.btnYes.Text = WUL.Localization.ML.GetText("INF_Yes", "Yes");
        this.btnOK.Text = WUL.Localization.ML.GetText("INF_No", "No");
        this.btnCancel.Text = WUL.Localization.ML.GetText("INF_Cancel", "Cancel");
        this.btnYes.Visible = true;
        this.btnOK.Visible = true;
        this.btnCancel.Visible = true;
        this.btnYes.DialogResult = DialogResult.Yes;
        // btnOK serves as No here, so its designer result OK is replaced.
        this.btnOK.DialogResult = DialogResult.No;
        this.btnCancel.DialogResult = DialogResult.Cancel;
        this.buttonsType = 3;
        switch (defaultButton)
        {
          case MessageBoxDefaultButton.Button3:
            this.btnCancel.Focus();
            break;
          case MessageBoxDefaultButton.Button2:
            this.btnOK.Focus();
            break;
          case MessageBoxDefaultButton.Button1:
            this.btnYes.Focus();
            break;
        }
        this.btnYes.Location = new Point((this.Width - iconWidth - this.btnYes.Width * 3 - spacing * 2) / 2 + iconRight, this.btnYes.Location.Y);
        this.btnOK.Location = new Point(this.btnYes.Right + spacing, this.btnYes.Location.Y);
        this.btnCancel.Location = new Point(this.btnOK.Right + spacing, this.btnCancel.Location.Y);
        break;
      case MessageBoxButtons.YesNo:
        this.CancelButton = (IButtonControl) this.btnCancel;
        this.btnOK.Focus();
        // In YesNo, btnOK is Yes and btnCancel is No; Escape maps to btnCancel and so to No.
        this.btnOK.Text = WUL.Localization.ML.GetText("INF_Yes", "Yes");
        this.btnCancel.Text = WUL.Localization.ML.GetText("INF_No", "No");
        this.btnOK.DialogResult = DialogResult.Yes;
        this.btnCancel.DialogResult = DialogResult.No;
        this.btnCancel.Visible = true;
        this.smartWindow = false;
        this.buttonsType = 2;
        switch (defaultButton)
        {
          case MessageBoxDefaultButton.Button2:
            this.btnCancel.Focus();
            break;
          case MessageBoxDefaultButton.Button1:
            this.btnOK.Focus();
            break;
        }
        this.btnOK.Location = new Point((this.Width - iconWidth - this.btnOK.Width * 2 - spacing) / 2 + iconRight, this.btnOK.Location.Y);
        this.btnCancel.Location = new Point(this.btnOK.Right + spacing, this.btnCancel.Location.Y);
        break;
      case MessageBoxButtons.RetryCancel:
        this.CancelButton = (IButtonControl) this.btnCancel;
        this.btnOK.Focus();
        // btnCancel keeps its designer result of Cancel.
        this.btnOK.DialogResult = DialogResult.Retry;
        this.btnOK.Text = WUL.Localization.ML.GetText("INF_ReTry", "ReTry");
        this.btnCancel.Text = WUL.Localization.ML.GetText("INF_Cancel", "Cancel");
        this.btnCancel.Visible = true;
        this.smartWindow = false;
        this.buttonsType = 2;
        switch (defaultButton)
        {
          case MessageBoxDefaultButton.Button2:
            this.btnCancel.Focus();
            break;
          case MessageBoxDefaultButton.Button1:
            this.btnOK.Focus();
            break;
        }
        this.btnOK.Location = new Point((this.Width - iconWidth - this.btnOK.Width * 2 - spacing) / 2 + iconRight, this.btnOK.Location.Y);
        this.btnCancel.Location = new Point(this.btnOK.Right + spacing, this.btnCancel.Location.Y);
        break;
    }
    // MessageBoxIcon aliases share values, so Warning also covers Exclamation, Asterisk also
    // covers Information, and Error, Hand, Stop and None fall to default.
    switch (icon)
    {
      case MessageBoxIcon.Warning:
        // If the named skin does not resolve, a system bitmap is set on the image instead.
        this.imgIcon.SkinName = MessageBoxHelper.DialogsEnabled ? "imgSuccessIcon" : "InformationIconEx";
        if (this.imgIcon.IsSkinValid)
          break;
        this.imgIcon.Image = (Image) SystemIcons.Question.ToBitmap();
        break;
      case MessageBoxIcon.Question:
        this.imgIcon.SkinName = MessageBoxHelper.DialogsEnabled ? "QuestionIcon" : "InformationIconEx";
        if (this.imgIcon.IsSkinValid)
          break;
        this.imgIcon.Image = (Image) SystemIcons.Question.ToBitmap();
        break;
      case MessageBoxIcon.Asterisk:
        this.imgIcon.SkinName = MessageBoxHelper.DialogsEnabled ? "InformationIcon" : "InformationIconEx";
        if (this.imgIcon.IsSkinValid)
          break;
        this.imgIcon.Image = (Image) SystemIcons.Information.ToBitmap();
        break;
      // No fallback bitmap is set here, unlike the other cases.
      default:
        this.imgIcon.SkinName = MessageBoxHelper.DialogsEnabled ? "InformationIcon" : "InformationIconEx";
        break;
    }
    // Must follow the text assignments, because widths are measured from the final button text.
    this.ArrangeButtons(buttons, defaultButton);
  }

  /// <summary>
  /// Same as the other constructor but takes labels from buttonTexts by position: one entry for OK,
  /// two for OKCancel, YesNo and RetryCancel, three for YesNoCancel, ordered left to right. A
  /// shorter list throws ArgumentOutOfRangeException from the indexer.
  /// </summary>
  internal MessageForm(
    string message,
    string caption,
    MessageBoxButtons buttons,
    List<string> buttonTexts,
    MessageBoxIcon icon,
    MessageBoxDefaultButton defaultButton)
    : this()
  {
    this.messageIcon = icon;
    this.labMessage.TextAlign = ContentAlignment.MiddleLeft;
    this.labMessage.Text = message;
    this.Text = caption;
    this.btnYes.Visible = false;
    int spacing = 10;
    int iconWidth = MessageBoxHelper.DialogsEnabled ? this.imgIcon.Width : 0;
    int iconRight = MessageBoxHelper.DialogsEnabled ? this.imgIcon.Right : 0;
    switch (buttons)
    {
      case MessageBoxButtons.OK:
        this.buttonsType = 1;
        this.CancelButton = (IButtonControl) this.btnYes;
        this.btnOK.Focus();
        this.btnOK.Text = buttonTexts[0];
        this.btnCancel.Visible = false;
        this.smartWindow = true;
        this.CancelButton = (IButtonControl) this.btnOK;
        this.btnOK.Location = new Point((this.Width - iconWidth - this.btnOK.Width) / 2 + iconRight, this.btnOK.Location.Y);
        break;
      case MessageBoxButtons.OKCancel:
        this.CancelButton = (IButtonControl) this.btnCancel;
        this.btnOK.Focus();
        this.btnOK.Text = buttonTexts[0];
        this.btnCancel.Text = buttonTexts[1];
        this.btnCancel.Visible = true;
        this.smartWindow = false;
        this.buttonsType = 0;
        switch (defaultButton)
        {
          case MessageBoxDefaultButton.Button2:
            this.btnCancel.Focus();
            break;
          case MessageBoxDefaultButton.Button1:
            this.btnOK.Focus();
            break;
        }
        this.btnOK.Location = new Point((this.Width - iconWidth - this.btnOK.Width * 2 - spacing) / 2 + iconRight, this.btnOK.Location.Y);
        this.btnCancel.Location = new Point(this.btnOK.Right + spacing, this.btnCancel.Location.Y);
        break;
      case MessageBoxButtons.YesNoCancel:
        this.CancelButton = (IButtonControl) this.btnCancel;
        this.btnYes.Focus();
        this.btnYes.Text = buttonTexts[0];
        this.btnOK.Text = buttonTexts[1];
        this.btnCancel.Text = buttonTexts[2];
        this.btnYes.Visible = true;
        this.btnOK.Visible = true;
        this.btnCancel.Visible = true;
        this.btnYes.DialogResult = DialogResult.Yes;
        this.btnOK.DialogResult = DialogResult.No;
        this.btnCancel.DialogResult = DialogResult.Cancel;
        this.buttonsType = 3;
        switch (defaultButton)
        {
          case MessageBoxDefaultButton.Button3:
            this.btnCancel.Focus();
            break;
          case MessageBoxDefaultButton.Button2:
            this.btnOK.Focus();
            break;
          case MessageBoxDefaultButton.Button1:
            this.btnYes.Focus();
            break;
        }
        this.btnYes.Location = new Point((this.Width - iconWidth - this.btnYes.Width * 3 - spacing * 2) / 2 + iconRight, this.btnYes.Location.Y);
        this.btnOK.Location = new Point(this.btnYes.Right + spacing, this.btnYes.Location.Y);
        this.btnCancel.Location = new Point(this.btnOK.Right + spacing, this.btnCancel.Location.Y);
        break;
      case MessageBoxButtons.YesNo:
        this.CancelButton = (IButtonControl) this.btnCancel;
        this.btnOK.Focus();
        this.btnOK.Text = buttonTexts[0];
        this.btnCancel.Text = buttonTexts[1];
        this.btnOK.DialogResult = DialogResult.Yes;
        this.btnCancel.DialogResult = DialogResult.No;
        this.btnCancel.Visible = true;
        this.smartWindow = false;
        this.buttonsType = 2;
        switch (defaultButton)
        {
          case MessageBoxDefaultButton.Button2:
            this.btnCancel.Focus();
            break;
          case MessageBoxDefaultButton.Button1:
            this.btnOK.Focus();
            break;
        }
        this.btnOK.Location = new Point((this.Width - iconWidth - this.btnOK.Width * 2 - spacing) / 2 + iconRight, this.btnOK.Location.Y);
        this.btnCancel.Location = new Point(this.btnOK.Right + spacing, this.btnCancel.Location.Y);
        break;
      case MessageBoxButtons.RetryCancel:
        this.CancelButton = (IButtonControl) this.btnCancel;
        this.btnOK.Focus();
        this.btnOK.DialogResult = DialogResult.Retry;
        this.btnOK.Text = buttonTexts[0];
        this.btnCancel.Text = buttonTexts[1];
        this.btnCancel.Visible = true;
        this.smartWindow = false;
        this.buttonsType = 2;
        switch (defaultButton)
        {
          case MessageBoxDefaultButton.Button2:
            this.btnCancel.Focus();
            break;
          case MessageBoxDefaultButton.Button1:
            this.btnOK.Focus();
            break;
        }
        this.btnOK.Location = new Point((this.Width - iconWidth - this.btnOK.Width * 2 - spacing) / 2 + iconRight, this.btnOK.Location.Y);
        this.btnCancel.Location = new Point(this.btnOK.Right + spacing, this.btnCancel.Location.Y);
        break;
    }
    // Same icon choice and fallbacks as in the other constructor.
    switch (icon)
    {
      case MessageBoxIcon.Warning:
        this.imgIcon.SkinName = MessageBoxHelper.DialogsEnabled ? "imgSuccessIcon" : "InformationIconEx";
        if (this.imgIcon.IsSkinValid)
          break;
        this.imgIcon.Image = (Image) SystemIcons.Question.ToBitmap();
        break;
      case MessageBoxIcon.Question:
        this.imgIcon.SkinName = MessageBoxHelper.DialogsEnabled ? "QuestionIcon" : "InformationIconEx";
        if (this.imgIcon.IsSkinValid)
          break;
        this.imgIcon.Image = (Image) SystemIcons.Question.ToBitmap();
        break;
      case MessageBoxIcon.Asterisk:
        this.imgIcon.SkinName = MessageBoxHelper.DialogsEnabled ? "InformationIcon" : "InformationIconEx";
        if (this.imgIcon.IsSkinValid)
          break;
        this.imgIcon.Image = (Image) SystemIcons.Information.ToBitmap();
        break;
      default:
        this.imgIcon.SkinName = MessageBoxHelper.DialogsEnabled ? "InformationIcon" : "InformationIconEx";
        break;
    }
    // Runs after the caller's texts are set, so a long custom label widens its button, capped at
    // the form width.
    this.ArrangeButtons(buttons, defaultButton);
  }

  /// <summary>
  /// Sizing waits until load, when the label has its final font and width, and reserves icon width
  /// for any icon but None.
  /// </summary>
  protected override void OnLoad(EventArgs e)
  {
    base.OnLoad(e);
    this.AdjustSize(this.messageIcon != MessageBoxIcon.None);
  }

  /// <summary>
  /// Grows the form, never shrinks it, so the wrapped message fits beside the icon or inside the
  /// label's margins.
  /// </summary>
  private void AdjustSize(bool hasIcon)
  {
    // Fixing the width and passing 0 for height lets the label report the height needed to wrap
    // its text at its current width.
    Size preferredSize = this.labMessage.GetPreferredSize(new Size(this.labMessage.Width, 0));
    if (hasIcon)
    {
      // With the icon, the text needs icon left plus text width plus icon width, plus a 10-pixel
      // margin; only an overflow widens the client area.
      if (this.imgIcon.Left + preferredSize.Width + this.imgIcon.Width > this.Width - 10)
        this.ClientSize = new Size(this.imgIcon.Left + preferredSize.Width + this.imgIcon.Width + 10, this.ClientSize.Height);
    }
    else
    {
      int width = preferredSize.Width;
      Size clientSize = this.ClientSize;
      // Without an icon, the label's left margin must fit on both sides. The client width then
      // becomes the text plus that margin on both sides.
      if (width > clientSize.Width - this.labMessage.Left * 2)
        this.ClientSize = new Size(preferredSize.Width + this.labMessage.Left * 2, this.ClientSize.Height);
    }
    // Height only grows when the wrapped text is taller than the label.
    if (preferredSize.Height <= this.labMessage.Height)
      return;
    this.labMessage.Height = preferredSize.Height;
    // Leaves 50 pixels under the text for the button row; label top 9 and text height 120 give a
    // client height of 179. Buttons anchored to the bottom move down with it.
    this.ClientSize = new Size(this.ClientSize.Width, this.labMessage.Top + preferredSize.Height + 50);
  }

  /// <summary>
  /// InitializeComponent wires both btnOK and btnCancel clicks here, so either button closes the
  /// form.
  /// </summary>
  private void btnCancel_Click(object sender, EventArgs e) => this.Close();

  private void btnYes_Click(object sender, EventArgs e)
  {
  }

  /// <summary>
  /// Releases the designer container when disposing, then lets the base form release its own
  /// resources.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    if (disposing && this.components != null)
      this.components.Dispose();
    base.Dispose(disposing);
  }

  /// <summary>
  /// Creates the five controls at 96-DPI designer sizes, wires the click handlers and adds the
  /// controls to the skinned GControls collection. The designer defaults are btnCancel hidden with
  /// result Cancel, btnOK with result OK, CancelButton set to btnCancel, and no close box. The
  /// constructors assume these defaults and override only what each button set needs.
  /// </summary>
  private void InitializeComponent()
  {
    this.btnOK = new WUL.Ctrls.GButton();
    this.labMessage = new WUL.Ctrls.GLabel();
    this.btnCancel = new WUL.Ctrls.GButton();
    this.imgIcon = new WUL.Ctrls.GImage();
    this.btnYes = new WUL.Ctrls.GButton();
    this.imgIcon.BeginInit();
    this.SuspendLayout();
    this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    this.btnOK.BackColor = Color.Transparent;
    this.btnOK.DialogResult = DialogResult.OK;
    this.btnOK.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
    this.btnOK.Location = new Point(155, 105);
    this.btnOK.Name = "btnOK";
    this.btnOK.Size = new Size(70, 28);
    this.btnOK.TabIndex = 1;
    this.btnOK.Text = "No";
    this.btnOK.Click += new EventHandler(this.btnCancel_Click);
    this.labMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    this.labMessage.Font = new Font("Segoe UI", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
    this.labMessage.ForeColor = Color.FromArgb(140, 140, 140);
    this.labMessage.Location = new Point(77, 9);
    this.labMessage.Name = "labMessage";
    this.labMessage.Size = new Size(227, 91);
    this.labMessage.TabIndex = 1;
    this.labMessage.Text = "Message";
    this.labMessage.TextAlign = ContentAlignment.MiddleLeft;
    this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    this.btnCancel.BackColor = Color.Transparent;
    this.btnCancel.BackgroundSkin = "BtnRound_v80";
    this.btnCancel.DialogResult = DialogResult.Cancel;
    this.btnCancel.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
    this.btnCancel.Location = new Point(231, 105);
    this.btnCancel.Name = "btnCancel";
    this.btnCancel.Size = new Size(70, 28);
    this.btnCancel.TabIndex = 2;
    this.btnCancel.Text = "Cancel";
    this.btnCancel.Visible = false;
    this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
    this.imgIcon.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
    this.imgIcon.ErrorImage = (Image) null;
    this.imgIcon.InitialImage = (Image) null;
    this.imgIcon.Location = new Point(0, 2);
    this.imgIcon.Margin = new Padding(0);
    this.imgIcon.Name = "imgIcon";
    this.imgIcon.Size = new Size(76, 140);
    this.imgIcon.SizeMode = PictureBoxSizeMode.StretchImage;
    this.imgIcon.SkinName = "ImgTipsICON";
    this.btnYes.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    this.btnYes.BackColor = Color.Transparent;
    this.btnYes.DialogResult = DialogResult.OK;
    this.btnYes.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
    this.btnYes.Location = new Point(80, 105);
    this.btnYes.Name = "btnYes";
    this.btnYes.Size = new Size(70, 28);
    this.btnYes.Text = "Yes";
    this.btnYes.Click += new EventHandler(this.btnYes_Click);
    this.AllowTransparency = true;
    this.AutoScaleDimensions = new SizeF(96f, 96f);
    this.AutoScaleMode = AutoScaleMode.Dpi;
    this.CancelButton = (IButtonControl) this.btnCancel;
    this.ClientSize = new Size(310, 147);
    this.CloseBox = false;
    this.Font = new Font("Segoe UI", 11f, FontStyle.Regular, GraphicsUnit.Pixel);
    this.FormBorderStyle = FormBorderStyle.FixedDialog;
    this.FullSkin = true;
    this.GControls.Add((WUL.Ctrls.GControl) this.imgIcon);
    this.GControls.Add((WUL.Ctrls.GControl) this.labMessage);
    this.GControls.Add((WUL.Ctrls.GControl) this.btnCancel);
    this.GControls.Add((WUL.Ctrls.GControl) this.btnOK);
    this.GControls.Add((WUL.Ctrls.GControl) this.btnYes);
    this.KeyPreview = true;
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.Name = nameof (MessageForm);
    this.Padding = new Padding(0, 25, 0, 0);
    this.ShowIcon = false;
    this.ShowInTaskbar = false;
    this.SkinName = "SkinFormEx";
    this.StartPosition = FormStartPosition.CenterParent;
    this.Text = "Information";
    this.imgIcon.EndInit();
    this.ResumeLayout(false);
  }
}
