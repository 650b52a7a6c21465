/*
 * Header strip shown while copying, made of a green caption, a 5-pixel progress bar without
 * percent text, and a Cancel button that starts hidden. Its properties write straight to the child
 * controls. The Cancel event forwards subscriptions to the button's Click.
 */
using System;
using WUL.Ctrls;
using System.ComponentModel;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    [ToolboxItem(true)]
    public class ProgressHeaderControl : GUserControl
    {
        public ProgressHeaderControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only, as is ProgressValue; nothing can be read back from the bar here, so callers
        /// must keep their own count.
        /// </summary>
        public int ProgressMax
        {
            set
            {
                progressBar.Maximum = value;
            }
        }

        public int ProgressValue
        {
            set
            {
                progressBar.Value = value;
            }
        }

        public string Caption
        {
            set
            {
                lblCaption.Text = value;
            }
        }

        /// <summary>
        /// Relabels the button only; it stays hidden until something else makes it visible.
        /// </summary>
        public string OperationText
        {
            get
            {
                return btnCancel.Text;
            }
            set
            {
                btnCancel.Text = value;
            }
        }


        /// <summary>
        /// Occurs when the Cancel is clicked.
        /// </summary>
        public event System.EventHandler Cancel
        {
            // Handlers go onto the button's Click, so their sender is the button, not this
            // control.
            add
            {
                btnCancel.Click += value;
            }
            remove
            {
                btnCancel.Click -= value;
            }
        }



        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblCaption = new GSkinLabel();
            this.progressBar = new GProgressBar();
            this.btnCancel = new GButton();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblCaption.AutoEllipsis = true;
            this.lblCaption.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblCaption.ForeColor = System.Drawing.Color.FromArgb(35, 215, 81);
            this.lblCaption.Location = new System.Drawing.Point(0, 8);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(317, 23);
            this.lblCaption.TabIndex = 3;
            this.lblCaption.Text = "Copy music :";
            // 
            // progressBar
            // 
            this.progressBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.progressBar.Location = new System.Drawing.Point(4, 46);
            this.progressBar.Name = "progressBar";
            this.progressBar.NewStyle = true;
            this.progressBar.ShowPercent = false;
            this.progressBar.Size = new System.Drawing.Size(313, 5);
            this.progressBar.Step = 1;
            this.progressBar.TabIndex = 4;
            this.progressBar.TabStop = false;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.AutoSize = true;
            this.btnCancel.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnCancel.Location = new System.Drawing.Point(238, 4);
            this.btnCancel.MaximumSize = new System.Drawing.Size(96, 28);
            this.btnCancel.MinimumSize = new System.Drawing.Size(78, 27);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(78, 27);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Visible = false;
            // 
            // ProgressHeaderControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.progressBar);
            this.GControls.Add(this.lblCaption);
            this.GControls.Add(this.btnCancel);
            this.Name = "ProgressHeaderControl";
            this.Size = new System.Drawing.Size(320, 75);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        IContainer components;
        GSkinLabel lblCaption;
        GProgressBar progressBar;
        GButton btnCancel;
       
    }
}
