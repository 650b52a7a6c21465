/*
 * Provides a row for a CD burn list that shows a track's name and duration, with a close button
 * that appears on hover and removes the row. Rows are reordered by dragging: the drag start puts
 * the row's index into a DragContext, and the drop handler moves the row at that index to the
 * position of the row it lands on. Drops with no ValueHolder inside are passed on to the
 * subscribers of ViewDragDropHandle. When removing a row leaves the list empty,
 * CDBurnMainPage.Instance.method_19 is called.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using WUL.Ctrls;
using NewTunesGo.Common;
using WUL.Core;

namespace NewTunesGo.CDBurner
{
    [System.ComponentModel.ToolboxItem(true)]
    public class CDBurnItem : GPhotoItem
    {
        /// <summary>
        /// Backing field for the ViewDragDropHandle event, kept so CDBurnItem_DragDrop can invoke
        /// it directly for drops it does not handle itself.
        /// </summary>
        private DragEventHandler _ViewDragDropHandle;
      
        /// <summary>
        ///Gets or sets FileName.
        /// </summary>
        public string SrcFileName
        {
            get;
            set;
        }
        /// <summary>
        /// Time Length
        /// </summary>
        public int TimeLength
        {
            get;
            set;
        }

        public CDBurnItem(ItunesTrack BasicFileInfo)
        {
            InitializeComponent();
            this.SrcFileName = BasicFileInfo.GetDescription();
            this.hdName.Text = BasicFileInfo.GetTitle();
            // The value is divided by 1000 and treated as seconds for TimeLength and the displayed
            // time, the same conversion the other constructor uses.
            double d = BasicFileInfo.GetPlayCount() / 1000;
            this.TimeLength = (int)d;
            hdTime.Text = TimeSpan.FromSeconds(d).ToString();
        }

        /// <summary>
        /// CDBurnItem
        /// </summary>
        /// <param name="strSrcFileName">The name of source file</param>
        /// <param name="iTimeLength">The length of time.</param>
        public CDBurnItem(string strSrcFileName, int iTimeLength)
        {
            InitializeComponent();
            this.SrcFileName = strSrcFileName;
            this.hdName.Text = Path.GetFileNameWithoutExtension(strSrcFileName);
            // iTimeLength / 1000 is integer division, so milliseconds are truncated before the
            // conversion to double: 125900 becomes 125, and the time is shown as 00:02:05.
            double d = iTimeLength / 1000;
            this.TimeLength = (int)d;
            hdTime.Text = TimeSpan.FromSeconds(d).ToString();
        }

        #region Mouse events

        protected override void OnMouseHover(EventArgs e)
        {
            btnClose.Visible = true;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            btnClose.Visible = false;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            DataCollectLogger.LogEmptyEvent("Burnlist_Remove");            

            // The row is removed first, so the emptiness check below sees the list without it.
            this.ListView.Items.Remove(this);
            if (this.ListView == null || this.ListView.Items.Count <= 0)
            {
                CDBurnMainPage.Instance.method_19();
            }
        }

        #endregion

        #region Drag & Drop events

        private void CDBurnItem_DragEnter(object sender, DragEventArgs e)
        {
            // Every drag over a row is reported as a move, whatever the dragged data is.
            e.Effect = DragDropEffects.Move;
        }

        private void CDBurnItem_DragDrop(object sender, DragEventArgs e)
        {
            DragDropHelper.Drop(e.Data, Cursor.Position, e.Effect);
            // Only a DragContext holding a ValueHolder counts as a row reorder; its Value is the
            // index captured in CDBurnItem_DragStart.
            DragContext dragDropEvent = (DragContext)e.Data.GetData(typeof(DragContext));
            if (dragDropEvent != null)
            {
                ValueHolder drag = dragDropEvent.Data as ValueHolder;
                if (drag != null)
                {
                    int sourceIndex = drag.Value;                    

                    // BeginUpdate and EndUpdate wrap the move so the list redraws once, and the
                    // finally block ends the update even if MoveItem throws.
                    this.ListView.BeginUpdate();
                    try
                    {
                        CDBurnItem cdItem = (sender as CDBurnItem);
                        this.ListView.Items.MoveItem(sourceIndex, cdItem.Index);
                    }
                    finally
                    {
                        this.ListView.EndUpdate();
                    }
                }
                else if (_ViewDragDropHandle != null)
                {
                    // Data that is not a row index, such as an external drop, is handed to the
                    // view's handler.
                    _ViewDragDropHandle(sender, e);
                }
            }
            else if (_ViewDragDropHandle != null)
            {
                _ViewDragDropHandle(sender, e);
            }
        }

        private void CDBurnItem_DragStart(object sender, GControlEventArgs e)
        {
            DragContext dragClipboard = new DragContext();
            // The row's current index is the only payload, so the drop handler relies on the
            // indexes not changing during the drag.
            ValueHolder dragInfo = new ValueHolder(this.Index);
            dragClipboard.Data = dragInfo;
            FileDragDropHelper.Instance.StartDrag(dragClipboard);
        }

        public event DragEventHandler ViewDragDropHandle
        {
            add
            {
                _ViewDragDropHandle += value;
            }
            remove
            {
                _ViewDragDropHandle -= value;
            }
        }

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private GCustomListViewSubItem hdName;
        private GCustomListViewSubItem hdTime;
        private GCustomListViewSubItem hdRemove;
        private GButton btnClose;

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
            this.hdName = new GCustomListViewSubItem();
            this.hdTime = new GCustomListViewSubItem();
            this.hdRemove = new GCustomListViewSubItem();
            this.btnClose = new GButton();
            this.hdRemove.SuspendLayout();
            this.SuspendLayout();
            // 
            // hdName
            // 
            this.hdName.Name = "hdName";
            this.hdName.Width = 130;
            // 
            // hdTime
            // 
            this.hdTime.Name = "hdTime";
            this.hdTime.Width = 80;
            // 
            // hdRemove
            // 
            this.hdRemove.GControls.Add(this.btnClose);
            this.hdRemove.Name = "hdRemove";
            this.hdRemove.Width = 50;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnClose.BackgroundSkin = "btnCloseItem";
            this.btnClose.Location = new Point(19, 11);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(12, 12);
            this.btnClose.TabIndex = 11;
            this.btnClose.Visible = false;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // CDBurnItem
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.ForeColor = Color.FromArgb(120, 120, 120);
            this.GControls.Add(this.hdName);
            this.GControls.Add(this.hdTime);
            this.GControls.Add(this.hdRemove);
            this.Name = "CDBurnItem";
            this.Size = new Size(280, 35);
            this.SubItems.Add(this.hdName);
            this.SubItems.Add(this.hdTime);
            this.SubItems.Add(this.hdRemove);
            this.View = View.Details;
            this.DragStart += new GControlEventHandler(this.CDBurnItem_DragStart);
            this.DragDrop += new DragEventHandler(this.CDBurnItem_DragDrop);
            this.DragEnter += new DragEventHandler(this.CDBurnItem_DragEnter);
            this.hdRemove.ResumeLayout(false);
            this.hdRemove.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
