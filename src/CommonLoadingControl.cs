/*
 * Loading overlay that centres a skinned 102x102 panel holding a 30x30 animated image, and
 * stretches with its parent by anchoring to all four sides.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using WUL.Ctrls;

[ToolboxItem(true)]
public class CommonLoadingControl : GUserControl
{
	private IContainer components;

	private GPanel pnlBk;

	private GImage imgAnimate;

	public CommonLoadingControl()
	{
		InitializeComponent();
		Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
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
		pnlBk = new GPanel();
		imgAnimate = new GImage();
		((GScrollableControl)pnlBk).SuspendLayout();
		((ISupportInitialize)imgAnimate).BeginInit();
		base.SuspendLayout();
		((GControl)pnlBk).Anchor = AnchorStyles.None;
		pnlBk.BackgroundSkin = "pnlDeleteAnimateBk";
		((GScrollableControl)pnlBk).GControls.Add((GControl)imgAnimate);
		((GControl)pnlBk).Location = new Point(117, 58);
		((GControl)pnlBk).Name = "pnlBk";
		((GControl)pnlBk).Size = new Size(102, 102);
		((GControl)pnlBk).TabIndex = 2;
		((GControl)imgAnimate).Location = new Point(35, 36);
		((GControl)imgAnimate).Name = "imgAnimate";
		((GControl)imgAnimate).Size = new Size(30, 30);
		imgAnimate.SizeMode = PictureBoxSizeMode.AutoSize;
		imgAnimate.SkinName = "imgDeleteAnimate";
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		base.GControls.Add((GControl)pnlBk);
		base.Name = "CommonLoading";
		base.Size = new Size(337, 218);
		((GScrollableControl)pnlBk).ResumeLayout(false);
		((GScrollableControl)pnlBk).PerformLayout();
		((ISupportInitialize)imgAnimate).EndInit();
		base.ResumeLayout(false);
	}
}
