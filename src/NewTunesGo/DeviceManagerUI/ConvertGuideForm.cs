/*
 * Shows a modal dialog listing media items that need converting before transfer, letting the user
 * convert then transfer or, on some devices, skip conversion. The constructor keeps the caller's
 * list, localizes the text, fills the list view through AddTrackItems and hides the don't-convert
 * button when there is no device or the device is iOS or iPod. Load then lays out the buttons.
 * Both buttons close the dialog with DialogResult.OK, and FormClosing records which choice was
 * made. Closing any other way removes every item still shown from the caller's list, and each
 * close is logged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WUL.Ctrls;
using GHeader = WUL.Ctrls.GHeader;
using System.Windows.Forms;
using System;
using WUL.Localization;
using System.Drawing;

namespace NewTunesGo.DeviceManagerUI
{
    public partial class ConvertGuideForm : GHostForm
    {
        //All convert files list
        List<GCustomListViewItem> items;   
		/// <summary>
		/// Null means the target is not a device: the null-device text is shown, the don't-convert
		/// button is hidden and the log records the target as ToiTunes.
		/// </summary>
		private Device3 device;		

        //user click convert then transfer
        bool btnConvertClick = false;
        //user click don't convert
        bool btnDontConvertClick = false;
        //user close window
        bool formClose = false;

        private System.ComponentModel.IContainer components;
        
        /// <summary>
        /// Empty Construction
        /// </summary>
        public ConvertGuideForm()
        {
            InitializeComponent();
        }

        public ConvertGuideForm(List<GCustomListViewItem> pendingExports, Device3 sourceDevice)
        {
            InitializeComponent();
            // The caller's list is kept by reference, not copied, so removals made here change the
            // caller's list too.
            this.items = pendingExports;
			device = sourceDevice;

            SetTextLocalize();
            AddTrackItems();
            setBtnLocation();
        }

        //set window button display and position
        void setBtnLocation()
        {
            //user can't choose don't convert
            if(device == null || device != null && ((device.c().x() == ZALRELIN.Device.MobilePlatformID.iOS) || device.c().x() == ZALRELIN.Device.MobilePlatformID.iPod))
            {
                // With no device, or an iOS or iPod device, only converting is offered, so the one
                // remaining button is centered.
                btnDonotConvert.Visible = false;
                btnConvert.Left = (Width - btnConvert.Width) / 2;
            }

			AppUtil.AutoSizeControlWidth(btnConvert, Width, Width);
        }

        //set window text
        void SetTextLocalize()
        {
            this.Text = ML.GetText("INF_ConvertGuideFormText", "Convert");
            if (device != null)
            {
                // Android has its own text key, while iOS, iPod and any other platform share a
                // single key.
                switch (device.c().x())
                {
                    case ZALRELIN.Device.MobilePlatformID.Android:
                        labinfo.Text = ML.GetText("INF_ConvertGuideInfoExEx", "Your device does not support this format, you need convert it. Those not convert files will add as original files.");
                        break;
                    case ZALRELIN.Device.MobilePlatformID.iOS:
                    case ZALRELIN.Device.MobilePlatformID.iPod:
                        labinfo.Text = ML.GetText("INF_ConvertGuideInfo", "Your device does not support this format, you need convert it. Those not convert files will add as original files.");
                        break;
                    default:
                        labinfo.Text = ML.GetText("INF_ConvertGuideInfo", "Your device does not support this format, you need convert it. Those not convert files will add as original files.");
                        break;
                }
            }
			else
			{
				labinfo.Text = ML.GetText("INF_ConvertGuideInfoEx", "Your device does not support this format, you need convert it. Those not convert files will add as original files.");
			}
            
            hName.Text = ML.GetText("INF_Name", "Name");
            hFormat.Text = ML.GetText("INF_Format", "Format");
            hSize.Text = ML.GetText("INF_MediaFileSize", "Size");
            btnConvert.Text = ML.GetText("INF_ConvertGuideBtnConvertText", "Convert then Transfer");
            btnDonotConvert.Text = ML.GetText("INF_ConvertGuideBtnNotConvertText", "Don't convert");
        }
 
        void ConvertGuideListItem_RemoveItem(object sender, EventArgs e)
        {
            // Removes the row's AssItem from the shared list as well as the row from the view, so
            // the two stay in step.
            var item = sender as ConvertGuideListItem;
            items.Remove(item.AssItem);
            this.lvMedias.Items.Remove(item);
        }

        void clearNoClick()
        {
            // This runs only when the dialog ends without OK, so every row still in the view is
            // dropped from the caller's list.
            foreach (ConvertGuideListItem item in lvMedias.Items)
            {
                items.Remove(item.AssItem);
            }
        }
        

        void btnDonotConvert_Click(object sender, EventArgs e)
        {
            // The flag is set before ProcessDontConvert runs. The button's DialogResult.OK then
            // closes the dialog, and FormClosing logs this choice.
            btnDontConvertClick = true;
            
            ProcessDontConvert();
        }

        void ConvertGuideForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // If neither button was pressed, the window was closed some other way, for example by
            // its close box.
            if (!btnConvertClick && !btnDontConvertClick)
            {
                formClose = true;
            }

            // Both buttons carry DialogResult.OK, so only closes without a button choice reach the
            // clearing step.
            if (this.DialogResult != System.Windows.Forms.DialogResult.OK)
            {
                clearNoClick();
            }

            //track show convert guide form close situation
            var tag = "AddConvert";
            var tag_data = new KeyValuePair<string, string>[]{
                    DataCollectLogger.MakePair("AddConvert_To", device != null ? "ToDevice" : "ToiTunes"),
                    DataCollectLogger.MakePair("AddConvert_Close", formClose ? "1" : "0"),
                    DataCollectLogger.MakePair("AddConvert_Convert",btnConvertClick ? "1" : "0"),
                    DataCollectLogger.MakePair("AddConvert_Transfer",btnDontConvertClick ? "1" : "0")
            };
            DataCollectLogger.WriteLog(tag, tag_data);
        }

        private void ConvertGuideForm_Load(object sender, EventArgs e)
        {
            if (!btnDonotConvert.Visible)
            {
                btnConvert.Left = (Width - btnConvert.Width) / 2;
            }
            else
            {
                // The two buttons are centered as a pair with a 10-pixel gap. For example, with a
                // width of 600 and two 214-wide buttons, convert starts at (600-214-214-10)/2 = 81
                // and don't-convert at 81+214+10 = 305.
                btnConvert.Left = (Width - btnConvert.Width - btnDonotConvert.Width - 10) / 2;
                btnDonotConvert.Left = btnConvert.Right + 10;
            }
        }

        //convert button click
        private void btnConvert_Click(object sender, EventArgs e)
        {
            // This only records the choice. The button's DialogResult.OK closes the dialog, so
            // FormClosing leaves the list unchanged.
            btnConvertClick = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labinfo = new WUL.Ctrls.GLabel();
            this.lvMedias = new WUL.Ctrls.GPhotoView();
            this.hName = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hFormat = new WUL.Ctrls.GHeader.GHeaderItem();
            this.hSize = new WUL.Ctrls.GHeader.GHeaderItem();
            this.btnConvert = new WUL.Ctrls.GButton();
            this.btnDonotConvert = new WUL.Ctrls.GButton();
            this.SuspendLayout();
            // 
            // labinfo
            // 
            this.labinfo.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.labinfo.ForeColor = System.Drawing.Color.FromArgb(85,85,85);
            this.labinfo.Location = new System.Drawing.Point(36, 12);
            this.labinfo.Name = "labinfo";
            this.labinfo.Size = new System.Drawing.Size(524, 65);
            this.labinfo.Text = "Your device does not support this format, you need convert it. Those not convert files will add as original files.";
            this.labinfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lvMedias
            // 
            this.lvMedias.AllowDrop = true;
            this.lvMedias.BackColor = System.Drawing.Color.White;
            this.lvMedias.BorderColor = System.Drawing.Color.Gainsboro;
            this.lvMedias.BorderSelect = true;
            this.lvMedias.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvMedias.Columns.AddRange(new WUL.Ctrls.GHeader.GHeaderItem[] {
            this.hName,
            this.hFormat,
            this.hSize});
            this.lvMedias.ErrorPhotoSkin = "ErrorMusicThumb";
            this.lvMedias.EvenLineColor = System.Drawing.Color.White;
            this.lvMedias.FixedItemSize = 33;
            this.lvMedias.ForeColor = System.Drawing.Color.FromArgb(120,120,120);
            this.lvMedias.FrameSelectionBorderColor = System.Drawing.Color.FromArgb(235,250,231);
            this.lvMedias.FullZebras = false;
            this.lvMedias.GridLines = WUL.Ctrls.ListViewGridLines.Horizontal;
            this.lvMedias.GridLinesColor = System.Drawing.Color.FromArgb(230,230,230);
            this.lvMedias.HeaderHeight = 24;
            this.lvMedias.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this.lvMedias.HighlightBackColor = System.Drawing.Color.FromArgb(235,250,231);
            this.lvMedias.HighlightForeColor = System.Drawing.Color.FromArgb(140,140,140);
            this.lvMedias.HighlightNoFocusBackColor = System.Drawing.Color.FromArgb(235,250,231);
            this.lvMedias.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(140,140,140);
            this.lvMedias.HotlightBackColor = System.Drawing.Color.FromArgb(240,245,250);
            this.lvMedias.IconSpacing = new System.Drawing.Size(12, 12);
            this.lvMedias.LineScroll = false;
            this.lvMedias.Location = new System.Drawing.Point(40, 81);
            this.lvMedias.Name = "lvMedias";
            this.lvMedias.OddLineColor = System.Drawing.Color.White;
            this.lvMedias.OutlineColor = System.Drawing.Color.Transparent;
            this.lvMedias.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lvMedias.Size = new System.Drawing.Size(507, 221);
            this.lvMedias.SizeMode = WUL.Ctrls.GPhotoSizeMode.NotifiSmallSize;
            this.lvMedias.TabIndex = 12;
            this.lvMedias.TabStop = true;
            this.lvMedias.View = System.Windows.Forms.View.Details;


            //
            // hName
            //
            this.hName.Name = "hName";
            this.hName.Text = "Name";
            this.hName.Width = 240;
            // 
            // hFormat
            // 
            this.hFormat.Name = "hFormat";
            this.hFormat.Text = "Format";
            this.hFormat.Width = 100;
            // 
            // hSize
            // 
            this.hSize.Name = "hSize";
            this.hSize.Text = "Size";
            this.hSize.Width = 100;
            // 
            // btnConvert
            // 
            this.btnConvert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConvert.BackColor = System.Drawing.Color.Transparent;
            this.btnConvert.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnConvert.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnConvert.Location = new System.Drawing.Point(70, 317);
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.Size = new System.Drawing.Size(214, 28);
            this.btnConvert.TabIndex = 13;
            this.btnConvert.Text = "Convert then Transfer";
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            // 
            // btnDonotConvert
            // 
            this.btnDonotConvert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDonotConvert.BackColor = System.Drawing.Color.Transparent;
            this.btnDonotConvert.BackgroundSkin = "btnRound_v80";
            this.btnDonotConvert.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnDonotConvert.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnDonotConvert.ForeColor = System.Drawing.Color.White;
            this.btnDonotConvert.Location = new System.Drawing.Point(303, 317);
            this.btnDonotConvert.Name = "btnDonotConvert";
            this.btnDonotConvert.Size = new System.Drawing.Size(214, 28);
            this.btnDonotConvert.TabIndex = 14;
            this.btnDonotConvert.Text = "Don't convert";
            this.btnDonotConvert.Click += new System.EventHandler(this.btnDonotConvert_Click);
            // 
            // ConvertGuideForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(586, 364);
            this.FullSkin = true;
            this.GControls.Add(this.labinfo);
            this.GControls.Add(this.lvMedias);
            this.GControls.Add(this.btnConvert);
            this.GControls.Add(this.btnDonotConvert);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConvertGuideForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Convert";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConvertGuideForm_FormClosing);
            this.Load += new System.EventHandler(this.ConvertGuideForm_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private WUL.Ctrls.GLabel labinfo;
        private WUL.Ctrls.GPhotoView lvMedias;
        private GHeader.GHeaderItem hName;
        private GHeader.GHeaderItem hFormat;
        private GHeader.GHeaderItem hSize;
        public GButton btnConvert;
        public GButton btnDonotConvert;
    }
}
