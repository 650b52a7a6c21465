/*
 * Connection-failure page that lists recovery tips inside a background panel kept centred on the
 * page. It exposes RetryConnect, whose handlers go directly onto the Retry button, and
 * FeedbackEvent for the host.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Ctrls.Html;
namespace NewTunesGo.Connection
{
	public partial class SetupErrorPage : GUserControl
	{
		private Device3 device;
		private IContainer components;
		private GImage imgConnectFailed;
		private GLabel labConnectionFailed;
		private GLabel labFailTip1;
		private GLabel labFailTip2;
		private GLabel labFailTip3;
		private GButton btnRetry;
		private GLinkLabel labFAQ;
		private GLinkLabel labSupportCt;
		private GPanel pnlBk;
		/// <summary>
		/// Handlers are attached straight to btnRetry.Click, so the sender they receive is the
		/// button, not this page.
		/// </summary>
		public event EventHandler RetryConnect
		{
			add
			{
				((GControl)btnRetry).Click += value;
			}
			remove
			{
				((GControl)btnRetry).Click -= value;
			}
		}
		public event EventHandler FeedbackEvent;
		public event EventHandler ExitConnect
		{
			add
			{
			}
			remove
			{
			}
		}
		private void OnFeedbackLinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
		{
			if (FeedbackEvent != null)
			{
				FeedbackEvent(this, null);
			}
		}
		public SetupErrorPage(Device3 sourceDevice)
		{
			InitializeComponent();
			device = sourceDevice;
		}
		public Device3 Device
		{
			get
			{
				return device;
			}
			// This only stores the device; nothing on the page is refreshed.
			set
			{
				if (device != value)
				{
					device = value;
				}
			}
		}
		/// <summary>
		/// Wired to the SizeChanged event of the heading and of every tip and link label. When any
		/// of them resizes, the rows below are restacked 10 px apart, from the heading down.
		/// </summary>
		private void labSupportCt_SizeChanged(object sender, EventArgs e)
		{
			((GControl)labFailTip1).Top = ((GControl)labConnectionFailed).Bottom + 10;
			((GControl)labFailTip2).Top = ((GControl)labFailTip1).Bottom + 10;
			((GControl)labFailTip3).Top = ((GControl)labFailTip2).Bottom + 10;
			((GControl)labFAQ).Top = ((GControl)labFailTip3).Bottom + 10;
			((GControl)labSupportCt).Top = ((GControl)labFAQ).Bottom + 10;
		}
		/// <summary>
		/// Centres pnlBk on the page; with the designer sizes of 700x518 for the page and 694x457
		/// for the panel, it lands at (3, 30).
		/// </summary>
		private void SetupErrorPage_SizeChanged(object sender, EventArgs e)
		{
			((GControl)pnlBk).Location = new Point((Width - ((GControl)pnlBk).Width) / 2, (Height - ((GControl)pnlBk).Height) / 2);
		}
		private void SetupErrorPage_Load(object sender, EventArgs e)
		{
		}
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
			labConnectionFailed = new GLabel();
			imgConnectFailed = new GImage();
			labFailTip1 = new GLabel();
			labFailTip2 = new GLabel();
			labFailTip3 = new GLabel();
			btnRetry = new GButton();
			labFAQ = new GLinkLabel();
			labSupportCt = new GLinkLabel();
			pnlBk = new GPanel();
			((ISupportInitialize)imgConnectFailed).BeginInit();
			((GScrollableControl)pnlBk).SuspendLayout();
			SuspendLayout();
			labConnectionFailed.AutoHeight = true;
			((GControl)labConnectionFailed).Font = new Font("Segoe UI", 16f, FontStyle.Regular, GraphicsUnit.Pixel);
			((GControl)labConnectionFailed).ForeColor = Color.FromArgb(32, 32, 32);
			((GControl)labConnectionFailed).Location = new Point(103, 207);
			((GControl)labConnectionFailed).Name = "labConnectionFailed";
			((GControl)labConnectionFailed).Size = new Size(488, 21);
			((GControl)labConnectionFailed).Text = "Failed to connect your device. Please try the following: ";
			labConnectionFailed.TextAlign = ContentAlignment.MiddleLeft;
			((GControl)labConnectionFailed).SizeChanged += labSupportCt_SizeChanged;
			((GControl)imgConnectFailed).Location = new Point(298, 7);
			((GControl)imgConnectFailed).Name = "imgConnectFailed";
			((GControl)imgConnectFailed).Size = new Size(99, 190);
			imgConnectFailed.SizeMode = PictureBoxSizeMode.AutoSize;
			imgConnectFailed.SkinName = "USBFail";
			((GControl)labFailTip1).AutoSize = true;
			((GControl)labFailTip1).Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
			((GControl)labFailTip1).ForeColor = Color.FromArgb(32, 32, 32);
			((GControl)labFailTip1).Location = new Point(135, 250);
			((GControl)labFailTip1).Name = "labFailTip1";
			((GControl)labFailTip1).Size = new Size(142, 15);
			((GControl)labFailTip1).Text = "1. Reconnect your device.";
			((GControl)labFailTip1).SizeChanged += labSupportCt_SizeChanged;
			((GControl)labFailTip2).AutoSize = true;
			((GControl)labFailTip2).Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
			((GControl)labFailTip2).ForeColor = Color.FromArgb(32, 32, 32);
			((GControl)labFailTip2).Location = new Point(135, 278);
			((GControl)labFailTip2).MaximumSize = new Size(268, 0);
			((GControl)labFailTip2).Name = "labFailTip2";
			((GControl)labFailTip2).Size = new Size(197, 15);
			((GControl)labFailTip2).Text = "2.Try another USB Cable or USB port";
			((GControl)labFailTip2).SizeChanged += labSupportCt_SizeChanged;
			((GControl)labFailTip3).AutoSize = true;
			((GControl)labFailTip3).Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
			((GControl)labFailTip3).ForeColor = Color.FromArgb(32, 32, 32);
			((GControl)labFailTip3).Location = new Point(135, 306);
			((GControl)labFailTip3).Name = "labFailTip3";
			((GControl)labFailTip3).Size = new Size(113, 15);
			((GControl)labFailTip3).Text = "3. Re-start TunesGo.";
			((GControl)labFailTip3).SizeChanged += labSupportCt_SizeChanged;
			((GControl)btnRetry).Font = new Font("Segoe UI", 13f, FontStyle.Bold, GraphicsUnit.Pixel);
			((GControl)btnRetry).Location = new Point(246, 402);
			((GControl)btnRetry).Name = "btnRetry";
			((GControl)btnRetry).Size = new Size(203, 31);
			((GControl)btnRetry).Text = "Retry";
			((GControl)labFAQ).AutoSize = true;
			((GControl)labFAQ).Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
			((GControl)labFAQ).ForeColor = Color.FromArgb(32, 32, 32);
			labFAQ.LinkColor = Color.FromArgb(35, 215, 81);
			((GControl)labFAQ).Location = new Point(135, 334);
			((GControl)labFAQ).Name = "labFAQ";
			((GControl)labFAQ).Size = new Size(50, 15);
			((GLabel)labFAQ).TabStop = true;
			labFAQ.Text = "4. FAQs.";
			labFAQ.LinkClicked += labFAQ_LinkClicked;
			((GControl)labFAQ).SizeChanged += labSupportCt_SizeChanged;
			((GLabel)labSupportCt).AutoHeight = true;
			((GControl)labSupportCt).Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
			((GControl)labSupportCt).ForeColor = Color.FromArgb(32, 32, 32);
			labSupportCt.LinkColor = Color.FromArgb(35, 215, 81);
			((GControl)labSupportCt).Location = new Point(135, 362);
			((GControl)labSupportCt).Name = "labSupportCt";
			((GControl)labSupportCt).Size = new Size(267, 15);
			((GControl)labSupportCt).TabIndex = 1;
			((GLabel)labSupportCt).TabStop = true;
			labSupportCt.Text = "5. Contact our Support Center.";
			labSupportCt.LinkClicked += labSupportCt_LinkClicked;
			((GControl)labSupportCt).SizeChanged += labSupportCt_SizeChanged;
			((GScrollableControl)pnlBk).GControls.Add(labConnectionFailed);
			((GScrollableControl)pnlBk).GControls.Add(labFailTip2);
			((GScrollableControl)pnlBk).GControls.Add(imgConnectFailed);
			((GScrollableControl)pnlBk).GControls.Add(labSupportCt);
			((GScrollableControl)pnlBk).GControls.Add(labFailTip3);
			((GScrollableControl)pnlBk).GControls.Add(labFAQ);
			((GScrollableControl)pnlBk).GControls.Add(btnRetry);
			((GScrollableControl)pnlBk).GControls.Add(labFailTip1);
			((GControl)pnlBk).Location = new Point(3, 3);
			((GControl)pnlBk).Name = "pnlBk";
			((GControl)pnlBk).Size = new Size(694, 457);
			AutoScaleDimensions = new SizeF(96f, 96f);
			AutoScaleMode = AutoScaleMode.Dpi;
			GControls.Add(pnlBk);
			Margin = new Padding(0);
			Name = "SetupErrorPage";
			Size = new Size(700, 518);
			Load += SetupErrorPage_Load;
			SizeChanged += SetupErrorPage_SizeChanged;
			((ISupportInitialize)imgConnectFailed).EndInit();
			((GScrollableControl)pnlBk).ResumeLayout(false);
			((GScrollableControl)pnlBk).PerformLayout();
			ResumeLayout(false);
		}
	}
}
