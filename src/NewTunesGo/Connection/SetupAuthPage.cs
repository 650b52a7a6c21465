/*
 * Authorization prompt shown before a device can be used. An iOS panel and an Android panel sit at
 * the same spot, and only the one matching the device's platform is shown, together with the Next
 * button. Resizing the page re-centres the panels and places Next below them. Clicking Next raises
 * OnNextStep.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Ctrls.Html;
using WUWSC.ClassBase;
using WUWSC.CTMethod;
namespace NewTunesGo.Connection
{
	public class SetupAuthPage : GUserControl
	{
		private IContainer components;
		private GLabel labTip2;
		private GImage gImage1;
		private GLabel labSleepTitle;
		private GImage imgSleep2;
		private GPanel pnlIOSAuthor;
		private GImage gImage2;
		private GHtmlLabel htlmLab;
		private GButton btnNext;
		private GPanel pnlAndroidAuthor;
		private Device3 device;
		private BackgroundTask2 task;
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			labTip2 = new GLabel();
			gImage1 = new GImage();
			labSleepTitle = new GLabel();
			imgSleep2 = new GImage();
			pnlIOSAuthor = new GPanel();
			gImage2 = new GImage();
			htlmLab = new GHtmlLabel();
			btnNext = new GButton();
			pnlAndroidAuthor = new GPanel();
			((ISupportInitialize)gImage1).BeginInit();
			((ISupportInitialize)imgSleep2).BeginInit();
			((GScrollableControl)pnlIOSAuthor).SuspendLayout();
			((ISupportInitialize)gImage2).BeginInit();
			((GScrollableControl)pnlAndroidAuthor).SuspendLayout();
			SuspendLayout();
			((GControl)labTip2).Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			labTip2.AutoHeight = true;
			((GControl)labTip2).Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
			((GControl)labTip2).ForeColor = Color.FromArgb(32, 32, 32);
			((GControl)labTip2).Location = new Point(98, 345);
			((GControl)labTip2).Name = "labTip2";
			((GControl)labTip2).Size = new Size(558, 15);
			((GControl)labTip2).Text = "Follow the hint above to do the authorization.";
			labTip2.TextAlign = ContentAlignment.MiddleLeft;
			((GControl)gImage1).Dock = DockStyle.Fill;
			((GControl)gImage1).Location = new Point(0, 0);
			((GControl)gImage1).Name = "gImage1";
			((GControl)gImage1).Size = new Size(700, 480);
			gImage1.SizeMode = PictureBoxSizeMode.StretchImage;
			gImage1.SkinName = "DeviceInfoBkg";
			((GControl)gImage1).TabIndex = 1;
			((GControl)labSleepTitle).Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			labSleepTitle.AutoHeight = true;
			((GControl)labSleepTitle).Font = new Font("Segoe UI", 16f, FontStyle.Regular, GraphicsUnit.Pixel);
			((GControl)labSleepTitle).ForeColor = Color.FromArgb(32, 32, 32);
			((GControl)labSleepTitle).Location = new Point(93, 286);
			((GControl)labSleepTitle).Name = "labSleepTitle";
			((GControl)labSleepTitle).Size = new Size(563, 42);
			((GControl)labSleepTitle).Text = "Computer must be authorized before connecting to device. It has not been authorized yet.";
			labSleepTitle.TextAlign = ContentAlignment.MiddleLeft;
			((GControl)labSleepTitle).SizeChanged += labSleepTitle_SizeChanged;
			((GControl)imgSleep2).Location = new Point(199, 64);
			((GControl)imgSleep2).Name = "imgSleep2";
			((GControl)imgSleep2).Size = new Size(271, 206);
			imgSleep2.SizeMode = PictureBoxSizeMode.AutoSize;
			imgSleep2.SkinName = "SleepImage_v80";
			((GControl)pnlIOSAuthor).BackColor = Color.Transparent;
			((GScrollableControl)pnlIOSAuthor).GControls.Add(gImage2);
			((GScrollableControl)pnlIOSAuthor).GControls.Add(htlmLab);
			((GControl)pnlIOSAuthor).Location = new Point(0, 0);
			((GControl)pnlIOSAuthor).Name = "pnlIOSAuthor";
			((GControl)pnlIOSAuthor).Size = new Size(700, 404);
			((GControl)gImage2).Location = new Point(212, 77);
			((GControl)gImage2).Name = "gImage2";
			((GControl)gImage2).Size = new Size(271, 206);
			gImage2.SizeMode = PictureBoxSizeMode.AutoSize;
			gImage2.SkinName = "imgIosAuthor_v80";
			((GControl)htlmLab).AutoSize = true;
			((GControl)htlmLab).Font = new Font("Segoe UI", 12f, FontStyle.Bold, GraphicsUnit.Pixel);
			((GControl)htlmLab).ForeColor = Color.FromArgb(32, 32, 32);
			((GControl)htlmLab).Location = new Point(194, 340);
			((GControl)htlmLab).Name = "htlmLab";
			((GControl)htlmLab).Size = new Size(277, 15);
			((GControl)htlmLab).TabStop = true;
			((GControl)htlmLab).Text = "Choose <font color = \"#A0D225\">TRUST</font> on your iDevice if there is a popup.";
			((GControl)btnNext).Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
			((GControl)btnNext).Location = new Point(295, 426);
			((GControl)btnNext).Name = "btnNext";
			((GControl)btnNext).Size = new Size(110, 28);
			((GControl)btnNext).TabIndex = 2;
			((GControl)btnNext).Text = "Next";
			((GControl)btnNext).Visible = false;
			((GControl)btnNext).Click += btnNext_Click;
			((GControl)pnlAndroidAuthor).BackColor = Color.Transparent;
			((GScrollableControl)pnlAndroidAuthor).GControls.Add(labSleepTitle);
			((GScrollableControl)pnlAndroidAuthor).GControls.Add(imgSleep2);
			((GScrollableControl)pnlAndroidAuthor).GControls.Add(labTip2);
			((GControl)pnlAndroidAuthor).Location = new Point(0, 0);
			((GControl)pnlAndroidAuthor).Name = "pnlAndroidAuthor";
			((GControl)pnlAndroidAuthor).Size = new Size(700, 404);
			AutoScaleDimensions = new SizeF(96f, 96f);
			AutoScaleMode = AutoScaleMode.Dpi;
			GControls.Add(pnlIOSAuthor);
			GControls.Add(gImage1);
			GControls.Add(btnNext);
			GControls.Add(pnlAndroidAuthor);
			Margin = new Padding(0);
			Name = "SetupAuthPage";
			Size = new Size(700, 480);
			SizeChanged += SetupAuthPage_SizeChanged;
			((ISupportInitialize)gImage1).EndInit();
			((ISupportInitialize)imgSleep2).EndInit();
			((GScrollableControl)pnlIOSAuthor).ResumeLayout(false);
			((GScrollableControl)pnlIOSAuthor).PerformLayout();
			((ISupportInitialize)gImage2).EndInit();
			((GScrollableControl)pnlAndroidAuthor).ResumeLayout(false);
			((GScrollableControl)pnlAndroidAuthor).PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
		/// <summary>
		/// The controls must exist before the device is stored, because SetUIPanelShowHide toggles
		/// their visibility straight away.
		/// </summary>
		public SetupAuthPage(Device3 sourceDevice)
		{
			InitializeComponent();
			device = sourceDevice;
			this.SafeInvoke(new MethodInvoker(SetUIPanelShowHide));
		}
		private void SetDevice(Device3 sourceDevice)
		{
			device = sourceDevice;
			this.SafeInvoke(new MethodInvoker(SetUIPanelShowHide));
		}
		/// <summary>
		/// If device is null, or its platform is neither Android nor iOS, nothing changes and
		/// btnNext keeps its designer setting of hidden. Otherwise only the matching panel is
		/// shown, and Next appears for both platforms.
		/// </summary>
		private void SetUIPanelShowHide()
		{
			if (device == null)
			{
				return;
			}
			switch (device.c().x())
			{
			case MobilePlatformID.Android:
				((GControl)pnlAndroidAuthor).Visible = true;
				((GControl)pnlIOSAuthor).Visible = false;
				((GControl)btnNext).Visible = true;
				break;
			case MobilePlatformID.iOS:
				((GControl)pnlAndroidAuthor).Visible = false;
				((GControl)pnlIOSAuthor).Visible = true;
				((GControl)btnNext).Visible = true;
				break;
			}
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}
		public event EventHandler OnNextStep;
		public Device3 Device
		{
			get
			{
				return device;
			}
			// Assigning the same reference again skips the panel refresh.
			set
			{
				if (device != value)
				{
					SetDevice(value);
				}
			}
		}
		/// <summary>
		/// labSleepTitle has AutoHeight, so its height grows when the text wraps; this keeps
		/// labTip2 15 px below it.
		/// </summary>
		private void labSleepTitle_SizeChanged(object sender, EventArgs e)
		{
			((GControl)labTip2).Top = ((GControl)labSleepTitle).Bottom + 15;
		}
		private void btnNext_Click(object sender, EventArgs e)
		{
			// The local copy keeps the delegate from turning null between the check and the raise.
			EventHandler onNextStep = OnNextStep;
			if (onNextStep != null)
			{
				this.SafeInvoke(onNextStep, new object[2]
				{
					this,
					EventArgs.Empty
				});
			}
		}
		/// <summary>
		/// The panels are centred vertically within the top three quarters of the page. For
		/// example, with Height 480 the top is (360 - 404) / 2 = -22; with Width 700 the left is 0;
		/// btnNext then goes to Left (700 - 110) / 2 = 295 and Top -22 + 404 + 20 = 402.
		/// </summary>
		private void SetupAuthPage_SizeChanged(object sender, EventArgs e)
		{
			((GControl)pnlIOSAuthor).Top = ((GControl)pnlAndroidAuthor).Top = (Height * 3 / 4 - ((GControl)pnlAndroidAuthor).Height) / 2;
			((GControl)pnlIOSAuthor).Left = ((GControl)pnlAndroidAuthor).Left = (Width - ((GControl)pnlIOSAuthor).Width) / 2;
			((GControl)btnNext).Left = (Width - ((GControl)btnNext).Width) / 2;
			((GControl)btnNext).Top = ((GControl)pnlIOSAuthor).Bottom + 20;
		}
	}
}
