/*
 * Header strip for the finished state of a copy: a green caption, a grey HTML message panel and an
 * OK button that starts hidden. The properties read and write the child controls' text directly.
 * The OK event forwards subscriptions to the button's Click.
 */
using System;
using WUL.Ctrls;
using System.ComponentModel;
using WUL.Ctrls.Html;
using NewTunesGo;
using System.Drawing;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    [ToolboxItem(true)]
    public class ActiveFinishedHeaderControl : GUserControl
    {
        public ActiveFinishedHeaderControl()
        {
            this.InitializeComponent();
            // In form mode the designer's bold fonts are replaced with regular ones: the caption
            // goes from 14 to 16 pixels and the message stays at 13.
            if (AppUtil.RunModel == RunModel.FormModel)
            {
                lnklbContent.Font = new Font("Segoe UI", 13f, GraphicsUnit.Pixel);
                lbCaption.Font = new Font("Segoe UI", 16f, GraphicsUnit.Pixel);
            }
        }
        public string Caption
        {
            get
            {
                return lbCaption.Text;
            }
            set
            {
                lbCaption.Text = value;
            }
        }

        public string Content
        {
            get
            {
                return lnklbContent.Text;
            }
            set
            {
                lnklbContent.Text = value;
            }
        }

        /// <summary>
        /// Sets the button label only; the button starts with Visible false, and setting the text
        /// does not show it.
        /// </summary>
        public string OperationText
        {
            get
            {
                return btnOk.Text;
            }
            set
            {
                btnOk.Text = value;
            }
        }


        /// <summary>
        /// Occurs when the OK is clicked.
        /// </summary>
        public event System.EventHandler OK
        {
            // Handlers are stored on the button, so the sender they receive is the button, not
            // this control.
            add
            {
                btnOk.Click += value;
            }
            remove
            {
                btnOk.Click -= value;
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
            this.btnOk = new GButton();
            this.lbCaption = new GSkinLabel();
            this.lnklbContent = new GHtmlPanel();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnOk.AutoSize = true;
            this.btnOk.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.btnOk.Location = new Point(239, 7);
            this.btnOk.MaximumSize = new Size(96, 28);
            this.btnOk.MinimumSize = new Size(78, 27);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(78, 28);
            this.btnOk.TabIndex = 6;
            this.btnOk.Text = "OK";
            this.btnOk.Visible = false;
            // 
            // lbCaption
            // 
            this.lbCaption.AutoEllipsis = true;
            this.lbCaption.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.lbCaption.ForeColor = Color.FromArgb(35, 215, 81);
            this.lbCaption.Location = new Point(0, 4);
            this.lbCaption.Name = "lbCaption";
            this.lbCaption.Size = new Size(320, 23);
            this.lbCaption.TabIndex = 7;
            this.lbCaption.Text = "finish:";
            // 
            // lnklbContent
            // 
            this.lnklbContent.AutoScrollMinSize = new Size(317, 17);
            this.lnklbContent.Font = new Font("Segoe UI", 13F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.lnklbContent.ForeColor = Color.FromArgb(170, 170, 170);
            this.lnklbContent.Location = new Point(0, 25);
            this.lnklbContent.Name = "lnklbContent";
            this.lnklbContent.Size = new Size(317, 50);
            this.lnklbContent.TabStop = true;
            this.lnklbContent.Text = "Click to activate and copy all files.\r\n";
            // 
            // ActiveFinishedHeaderControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.btnOk);
            this.GControls.Add(this.lbCaption);
            this.GControls.Add(this.lnklbContent);
            this.Name = "ActiveFinishedHeaderControl";
            this.Size = new Size(320, 75);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        IContainer components;
        GButton btnOk;
        GSkinLabel lbCaption;
        GHtmlPanel lnklbContent;
    }
}
