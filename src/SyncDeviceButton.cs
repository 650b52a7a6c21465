using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

[ToolboxItem(true)]
public class SyncDeviceButton : GUserControl
{
     private IContainer components;
     private GImage imgIcon;
     private GLabel labInfo;
     private string iconSkin;
     private string backgroundSkinName;
     private bool active;

     protected override void Dispose(bool disposing)
     {
          if (disposing && (this.components != null))
          {
               this.components.Dispose();
          }
          base.Dispose(disposing);
     }

     private void InitializeComponent()
     {
          this.imgIcon = new GImage();
          this.labInfo = new GLabel();
          ((ISupportInitialize)this.imgIcon).BeginInit();
          base.SuspendLayout();
          this.imgIcon.Location = new Point(20, 0x12);
          this.imgIcon.Name = "imgIcon";
          this.imgIcon.Size = new Size(0x2a, 0x26);
          this.imgIcon.SizeMode = PictureBoxSizeMode.AutoSize;
          this.imgIcon.SkinName = "btnSyncToDevice";
          this.imgIcon.MouseDown += new MouseEventHandler(this.SyncDeviceButton_MouseDown);
          this.imgIcon.MouseEnter += new EventHandler(this.SyncDeviceButton_MouseEnter);
          this.imgIcon.MouseLeave += new EventHandler(this.SyncDeviceButton_MouseLeave);
          this.imgIcon.MouseUp += new MouseEventHandler(this.SyncDeviceButton_MouseUp);
          this.labInfo.AutoHeight = true;
          this.labInfo.Font = new Font("Segoe UI", 18f, FontStyle.Regular, GraphicsUnit.Pixel);
          this.labInfo.ForeColor = Color.FromArgb(0xb9, 0xb9, 0xb9);
          this.labInfo.Location = new Point(0x44, 12);
          this.labInfo.Name = "labInfo";
          this.labInfo.Size = new Size(0xe3, 50);
          this.labInfo.Text = "iTunes mit Gerät synchronisieren";
          this.labInfo.TextAlign = ContentAlignment.MiddleLeft;
          this.labInfo.MouseDown += new MouseEventHandler(this.SyncDeviceButton_MouseDown);
          this.labInfo.MouseEnter += new EventHandler(this.SyncDeviceButton_MouseEnter);
          this.labInfo.MouseLeave += new EventHandler(this.SyncDeviceButton_MouseLeave);
          this.labInfo.MouseUp += new MouseEventHandler(this.SyncDeviceButton_MouseUp);
          this.labInfo.SizeChanged += new EventHandler(this.labInfo_SizeChanged);
          base.AutoScaleDimensions = new SizeF(96f, 96f);
          base.AutoScaleMode = AutoScaleMode.Dpi;
          base.BackgroundSkin = "btnMainFrame";
          base.BorderColor = Color.Transparent;
          base.GControls.Add(this.imgIcon);
          base.GControls.Add(this.labInfo);
          base.Name = "MainFormButton";
          base.Size = new Size(0x12d, 0x4b);
          base.MouseDown += new MouseEventHandler(this.SyncDeviceButton_MouseDown);
          base.MouseEnter += new EventHandler(this.SyncDeviceButton_MouseEnter);
          base.MouseLeave += new EventHandler(this.SyncDeviceButton_MouseLeave);
          base.MouseUp += new MouseEventHandler(this.SyncDeviceButton_MouseUp);
          base.ClientSizeChanged += new EventHandler(this.SyncDeviceButton_ClientSizeChanged);
          ((ISupportInitialize)this.imgIcon).EndInit();
          base.ResumeLayout(false);
          base.PerformLayout();
     }

     public SyncDeviceButton()
     {
          this.InitializeComponent();
     }

     private void SyncDeviceButton_MouseEnter(object sender, EventArgs e)
     {
          if (!this.IsActive())
          {
               // Hover uses the "(1)" skin variant, for example "btnMainFrame" becomes
               // "btnMainFrame(1)". An active button keeps its look.
               base.BackgroundSkin = string.Format("{0}{1}", this.GetBackgroundSkinName(), "(1)");
               this.imgIcon.SkinName = string.Format("{0}{1}", this.iconSkin, "(1)");
               this.labInfo.ForeColor = Color.White;
          }
     }

     private void SyncDeviceButton_MouseLeave(object sender, EventArgs e)
     {
          if (!this.IsActive())
          {
               base.BackgroundSkin = this.GetBackgroundSkinName();
               this.imgIcon.SkinName = this.iconSkin;
               this.labInfo.ForeColor = Color.FromArgb(140, 140, 140);
          }
     }

     private void SyncDeviceButton_MouseDown(object sender, MouseEventArgs e)
     {
          // Pressing always shows the "(2)" variant, even when active.
          base.BackgroundSkin = string.Format("{0}{1}", this.GetBackgroundSkinName(), "(2)");
          this.imgIcon.SkinName = string.Format("{0}{1}", this.iconSkin, "(2)");
          this.labInfo.ForeColor = Color.White;
     }

     public void ApplyHoverState()
     {
          if (!this.IsActive())
          {
               base.BackgroundSkin = string.Format("{0}{1}", this.GetBackgroundSkinName(), "(1)");
               this.imgIcon.SkinName = string.Format("{0}{1}", this.iconSkin, "(1)");
               this.labInfo.ForeColor = Color.White;
          }
     }

     private void SyncDeviceButton_MouseUp(object sender, MouseEventArgs e)
     {
          // On release an active button returns to the hover look and an inactive one to its base
          // skins.
          if (this.IsActive())
          {
               base.BackgroundSkin = string.Format("{0}{1}", this.GetBackgroundSkinName(), "(1)");
               this.imgIcon.SkinName = string.Format("{0}{1}", this.iconSkin, "(1)");
               this.labInfo.ForeColor = Color.White;
          }
          else
          {
               base.BackgroundSkin = this.GetBackgroundSkinName();
               this.imgIcon.SkinName = this.iconSkin;
               this.labInfo.ForeColor = Color.FromArgb(140, 140, 140);
          }
     }

     public void SetIconSkin(string skinName)
     {
          // Hover and press suffixes are appended to this name, so matching "(1)" and "(2)" skins
          // must exist.
          this.iconSkin = skinName;
          this.imgIcon.SkinName = this.iconSkin;
          this.labInfo.ForeColor = Color.FromArgb(140, 140, 140);
     }

     public override string Text
     {
          set
          {
               this.labInfo.Text = value;
          }
          get
          {
               return this.labInfo.Text;
          }
     }

     public void SetBackgroundSkinName(string skinName)
     {
          this.backgroundSkinName = skinName;
     }

     public string GetBackgroundSkinName()
     {
          return this.backgroundSkinName;
     }

     public void SetActive(bool value)
     {
          this.active = value;
     }

     public bool IsActive()
     {
          return this.active;
     }

     /// <summary>
     /// The same handler is hooked on the control, label and icon, so a click anywhere on the
     /// button raises it.
     /// </summary>
     public void AddClickHandler(EventHandler handler)
     {
          base.Click += handler;
          this.labInfo.Click += handler;
          this.imgIcon.Click += handler;
     }

     public void RemoveClickHandler(EventHandler handler)
     {
          base.Click -= handler;
          this.labInfo.Click -= handler;
          this.imgIcon.Click -= handler;
     }

     private void labInfo_SizeChanged(object sender, EventArgs e)
     {
          // Keeps the label vertically centred: height 75 with a 50-high label gives Top 12.
          this.labInfo.Top = (base.Height - this.labInfo.Height) / 2;
     }

     private void SyncDeviceButton_ClientSizeChanged(object sender, EventArgs e)
     {
          this.labInfo.Top = (base.Height - this.labInfo.Height) / 2;
          this.imgIcon.Top = (base.Height - this.imgIcon.Height) / 2;
     }
}
