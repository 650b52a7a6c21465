using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

public partial class ExportDeviceMediaToPc
{
    private System.ComponentModel.IContainer components = null;

    private GLabel lbContent;

    private GProgressBar progressBar;

    private GButton btnOpen;

    private GButton btnCancel;

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.lbContent = new GLabel();
        this.progressBar = new GProgressBar();
        this.btnOpen = new GButton();
        this.btnCancel = new GButton();
        base.SuspendLayout();
        this.lbContent.AutoEllipsis = true;
        this.lbContent.ForeColor = Color.FromArgb(140, 140, 140);
        this.lbContent.Location = new Point(23, 30);
        this.lbContent.Name = "lbContent";
        this.lbContent.Size = new Size(375, 16);
        this.lbContent.TabIndex = 5;
        this.progressBar.Location = new Point(23, 50);
        this.progressBar.Name = "progressBar";
        this.progressBar.NewStyle = true;
        this.progressBar.Size = new Size(375, 14);
        this.progressBar.Step = 1;
        this.progressBar.TabIndex = 4;
        this.progressBar.TabStop = false;
        this.btnOpen.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
        this.btnOpen.Location = new Point(125, 84);
        this.btnOpen.Name = "btnOpen";
        this.btnOpen.Size = new Size(113, 28);
        this.btnOpen.TabIndex = 6;
        this.btnOpen.Text = "Open Folder";
        this.btnOpen.Visible = false;
        this.btnOpen.Click += new EventHandler(this.btnOpen_Click);
        this.btnCancel.BackgroundSkin = "BtnRound_V80";
        this.btnCancel.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
        this.btnCancel.Location = new Point(163, 84);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new Size(113, 28);
        this.btnCancel.TabIndex = 3;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
        base.AutoScaleDimensions = new SizeF(96f, 96f);
        base.AutoScaleMode = AutoScaleMode.Dpi;
        base.ClientSize = new Size(438, 126);
        base.FormBorderStyle = FormBorderStyle.FixedSingle;
        base.FullSkin = true;
        base.GControls.Add(this.lbContent);
        base.GControls.Add(this.progressBar);
        base.GControls.Add(this.btnOpen);
        base.GControls.Add(this.btnCancel);
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.Name = "ExportDeviceMediaToPc";
        base.ShowIcon = false;
        base.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterParent;
        base.Text = "Export media to PC";
        base.ResumeLayout(false);
    }
}
