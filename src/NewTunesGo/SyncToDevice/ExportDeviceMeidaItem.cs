/*
 * Shows one export job as a row in a tree list: a status label, a step label, a progress bar and a
 * cancel button, all driven by the IExportTask passed to the constructor. The constructor
 * subscribes to the task's progress, init-finished and status-changed callbacks. Each handler
 * sends its UI work through SafeInvoke. When init finishes, the row shows waiting text, resets the
 * progress range and raises StartExportEvent; the export itself runs only when a caller invokes
 * BeginExport. Later status changes switch the row to progress, finished or stopped text. The
 * cancel button either aborts a running task after confirmation or asks the owner to delete a row
 * that is already done.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

using NewTunesGo;
using NewTunesGo.DeviceManagerUI;
using NewTunesGo.SyncToDevice;

using ZALRELIN;
using Device = ZALRELIN.Device;

using WUL.Ctrls;
using WUL.Ctrls.Html;
using WUL.Localization;

namespace NewTunesGo.SyncToDevice
{
    /// <summary>
    /// 显示如何从PC导出到设备的信息项
    /// </summary>
    [ToolboxItem(true)]
    public class ExportDeviceMeidaItem : WUL.Ctrls.GCustomTreeNode
    {
        #region Constructor

        /// <summary>
        /// Builds the controls, then wires the task callbacks. The bar starts at 0 of 100 until
        /// ResetProgress replaces the maximum with imethod_1 once init finishes. In FormModel the
        /// cancel button is resized to 22x22 and vertically centred: with the designed height of
        /// 59, (59 - 22) / 2 = 18. Its final Left is Width - 40, which is 270 at the designed width
        /// of 310. Labels and bar move to x=30, the bar narrows to 220, and the bottom divider line
        /// is shown.
        /// </summary>
        public ExportDeviceMeidaItem(IExportTask task)
        {
            this.InitializeComponent();
            this.pgTransferProgress.Maximum = 100;
            this.pgTransferProgress.Value = 0;
            this.exportTask = task;
            this.exportTask.AddProgressChangedHandler(new ProgressChangedHandler(this.OnProgressChanged));
            this.exportTask.imethod_19(new EventHandler(this.OnInitDataFinished));
            this.exportTask.AddStatusChangedHandler(new ExportStatusChangedHandler(this.OnExportStatusChanged));
            this.labStatusInfo.Text = ML.GetText("INF_Loading", "Loading...");
            if (RunModel.FormModel == AppUtil.RunModel)
            {
                this.btnCancel.BackgroundSkin = "btnDeleteTask";
                this.btnCancel.Size = new System.Drawing.Size(0x16, 0x16);
                this.btnCancel.Left = base.Width - 50;
                this.btnCancel.Top = (base.Height - this.btnCancel.Height) / 2;
                this.imgline.Dock = System.Windows.Forms.DockStyle.Bottom;
                this.imgline.Visible = true;
                this.btnCancel.Left = base.Width - 40;
                this.labStatusInfo.Left = 30;
                this.labStepInfo.Left = 30;
                this.pgTransferProgress.Left = 30;
                this.pgTransferProgress.Width = 220;
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Disposes the designer container when disposing is true, then lets the base control
        /// release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout for a 310x59 row. The step label and divider start hidden, and the bar
        /// hides its percent text. The cancel button's Click is wired to btnCancel_Click here, so
        /// the constructor adds no handler for it.
        /// </summary>
        private void InitializeComponent()
        {
            btnCancel = new GButton();
            pgTransferProgress = new GProgressBar();
            labStatusInfo = new GHtmlLabel();
            labStepInfo = new GLabel();
            imgline = new GImage();
            ((System.ComponentModel.ISupportInitialize)(imgline)).BeginInit();
            SuspendLayout();
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.BackgroundSkin = "btncancel";
            btnCancel.Location = new System.Drawing.Point(281, 32);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(18, 18);
            btnCancel.TabIndex = 1;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            pgTransferProgress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            pgTransferProgress.Location = new System.Drawing.Point(14, 39);
            pgTransferProgress.Name = "pgTransferProgress";
            pgTransferProgress.ShowPercent = false;
            pgTransferProgress.Size = new System.Drawing.Size(250, 4);
            pgTransferProgress.TabIndex = 3;
            pgTransferProgress.TabStop = false;
            labStatusInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labStatusInfo.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            labStatusInfo.ForeColor = System.Drawing.Color.FromArgb(170, 170, 170);
            labStatusInfo.Location = new System.Drawing.Point(12, 14);
            labStatusInfo.Name = "labStatusInfo";
            labStatusInfo.Size = new System.Drawing.Size(284, 15);
            labStatusInfo.TabStop = true;
            labStatusInfo.Text = "gHtmlLabel1";
            labStepInfo.AutoSize = true;
            labStepInfo.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            labStepInfo.ForeColor = System.Drawing.Color.FromArgb(152, 204, 0);
            labStepInfo.Location = new System.Drawing.Point(11, 34);
            labStepInfo.Name = "labStepInfo";
            labStepInfo.Size = new System.Drawing.Size(22, 15);
            labStepInfo.TabIndex = 4;
            labStepInfo.Text = "     ";
            labStepInfo.Visible = false;
            imgline.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            imgline.BackColor = System.Drawing.Color.Gainsboro;
            imgline.Location = new System.Drawing.Point(0, 55);
            imgline.Name = "imgline";
            imgline.Size = new System.Drawing.Size(310, 1);
            imgline.SkinName = "imgSpliteLine1";
            imgline.TabIndex = 6;
            imgline.Visible = false;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            GControls.Add(btnCancel);
            GControls.Add(pgTransferProgress);
            GControls.Add(labStatusInfo);
            GControls.Add(labStepInfo);
            GControls.Add(imgline);
            Name = "ExportDeviceMeidaItem";
            Size = new System.Drawing.Size(310, 59);
            ((System.ComponentModel.ISupportInitialize)(imgline)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Picks the completion text by imethod_0: the enum's zero value uses the PC text, High
        /// uses a device text chosen by the platform value, and any other value uses the iTunes
        /// text. Each text is formatted with imethod_3 and imethod_1. If the platform matches none
        /// of the listed IDs, the label keeps its previous text. Only the High and fallback
        /// branches write a data-collection log entry.
        /// </summary>
        private void ShowFinished()
        {
            this.pgTransferProgress.Visible = false;
            if (default(Priority) == this.exportTask.imethod_0())
            {
                this.labStatusInfo.Text = string.Format(MediaConstants.ExportedMediaToPcText, this.exportTask.imethod_3(), this.exportTask.imethod_1());
            }
            else if (this.exportTask.imethod_0() == Priority.High)
            {
                if (this.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.iOS))
                {
                    this.labStatusInfo.Text = string.Format(MediaConstants.SyncedToAndroidText, this.exportTask.imethod_3(), this.exportTask.imethod_1());
                }
                else if ((this.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.Android) || (this.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.WindowsPhone))))
                {
                    this.labStatusInfo.Text = string.Format(MediaConstants.SyncedToIosText, this.exportTask.imethod_3(), this.exportTask.imethod_1());
                }

                // Logs imethod_3 and imethod_4 under the labels "Sucess" and "failed" in one
                // formatted string.
                DataCollectLogger.WriteLog("LibraryAction_ToDevice_Complete", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("LibraryAction_ToDevice_State", string.Format("Sucess {0} failed {1}", this.exportTask.imethod_3(), this.exportTask.imethod_4())) });
            }
            else
            {
                this.labStatusInfo.Text = string.Format(MediaConstants.ExportedMediaToItunesText, this.exportTask.imethod_3(), this.exportTask.imethod_1());
                DataCollectLogger.WriteLog("Library_FromDevice_Complete", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Library_FromDevice_State", string.Format("Sucess {0} failed {1}", this.exportTask.imethod_3(), this.exportTask.imethod_4())) });
            }

            this.labStatusInfo.Visible = true;
            this.labStepInfo.Text = ML.GetText("INF_SyncFinished", "Complete!");
            this.labStepInfo.Visible = true;
        }

        /// <summary>
        /// Uses the same text selection as ShowFinished but writes no log. The step text depends on
        /// the backup stage, not on whether the status was Cancel or Faild.
        /// </summary>
        private void ShowStopped()
        {
            this.pgTransferProgress.Visible = false;
            if (default(Priority) == this.exportTask.imethod_0())
            {
                this.labStatusInfo.Text = string.Format(MediaConstants.ExportedMediaToPcText, this.exportTask.imethod_3(), this.exportTask.imethod_1());
            }
            else if (this.exportTask.imethod_0() == Priority.High)
            {
                if (this.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.iOS))
                {
                    this.labStatusInfo.Text = string.Format(MediaConstants.SyncedToAndroidText, this.exportTask.imethod_3(), this.exportTask.imethod_1());
                }
                else if ((this.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.Android) || (this.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.WindowsPhone))))
                {
                    this.labStatusInfo.Text = string.Format(MediaConstants.SyncedToIosText, this.exportTask.imethod_3(), this.exportTask.imethod_1());
                }
            }
            else
            {
                this.labStatusInfo.Text = string.Format(MediaConstants.ExportedMediaToItunesText, this.exportTask.imethod_3(), this.exportTask.imethod_1());
            }

            this.labStatusInfo.Visible = true;

            // Only stage Backup2 shows the manual-cancel text; every other stage reports
            // insufficient space.
            if (this.exportTask.imethod_9() == BackupStage.Backup2)
            {
                this.labStepInfo.Text = ML.GetText("INF_ManualStop", "Canceled");
            }
            else
            {
                this.labStepInfo.Text = ML.GetText("INF_NotEnoughSpace", "There is not enough space");
            }

            this.labStepInfo.Visible = true;
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// 获取或设置一个值，此值指示是否开始导出
        /// </summary>
        public ExportStatusType ExportStatusType
        {
            // Reads the live status from the task on each access; nothing is cached in the
            // control.
            get
            {
                return this.exportTask.imethod_6();
            }

            // Forwards to SetStatus. Any status-changed callback the task raises as a result comes
            // back through OnExportStatusChanged.
            set
            {
                this.exportTask.SetStatus(value);
            }
        }

        public Priority ExportType
        {
            get
            {
                return this.exportTask.imethod_0();
            }
        }

        /// <summary>
        /// Set true by OnInitDataFinished and never reset in this class.
        /// </summary>
        public bool InitDataFinished
        {
            get { return this.initDataFinished; }
        }

        #endregion

        #region Events

        //开始事件
        private EventHandler startExportHandler;

        /// <summary>
        /// Adds the handler with a compare-and-swap loop rather than a lock. It builds a combined
        /// delegate from the snapshot and retries if another thread replaced the field in between.
        /// This keeps concurrent subscribers from overwriting each other.
        /// </summary>
        public event EventHandler StartExportEvent
        {
            add
            {
                EventHandler eventHandler = this.startExportHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)System.Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.startExportHandler, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Mirror of add: it removes from the snapshot and retries until the swap succeeds
            // against an unchanged field.
            remove
            {
                EventHandler eventHandler = this.startExportHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)System.Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.startExportHandler, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        //删除事件
        private EventHandler deleteItemHandler;

        /// <summary>
        /// 删除事件
        /// </summary>
        public event EventHandler DeleteItemEventHandle
        {
            // Uses the same lock-free combine-and-retry pattern as StartExportEvent.
            add
            {
                EventHandler eventHandler = this.deleteItemHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)System.Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.deleteItemHandler, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Same lock-free retry loop as add, using Delegate.Remove.
            remove
            {
                EventHandler eventHandler = this.deleteItemHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)System.Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.deleteItemHandler, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        #endregion

        #region Private Functions

        #region Init

        /// <summary>
        /// Backing field for InitDataFinished.
        /// </summary>
        private bool initDataFinished;

        /// <summary>
        /// Chooses the waiting text with the same Priority and platform selection as the finished
        /// text, formatted with imethod_1 only. An unmatched platform leaves the label unchanged.
        /// </summary>
        private void ShowWaitingText()
        {
            if (default(Priority) == this.exportTask.imethod_0())
            {
                this.labStatusInfo.Text = string.Format(MediaConstants.WaitMediaToPcText, this.exportTask.imethod_1());
            }
            else if (this.exportTask.imethod_0() == Priority.High)
            {
                if (this.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.iOS))
                {
                    this.labStatusInfo.Text = string.Format(MediaConstants.WaitToAndroidText, this.exportTask.imethod_1());
                }
                else if ((this.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.Android) || (this.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.WindowsPhone))))
                {
                    this.labStatusInfo.Text = string.Format(MediaConstants.WaitToIosText, this.exportTask.imethod_1());
                }
            }
            else
            {
                this.labStatusInfo.Text = string.Format(MediaConstants.WaitMediaToItunesText, this.exportTask.imethod_1());
            }
        }

        /// <summary>
        /// Sets the flag before any UI work is queued. The three UI steps are requested in order
        /// through SafeInvoke, so the waiting text and the progress range are set up before
        /// StartExportEvent subscribers run.
        /// </summary>
        private void OnInitDataFinished(object sender, EventArgs e)
        {
            this.initDataFinished = true;
            this.SafeInvoke(new MethodInvoker(ShowWaitingText));
            this.SafeInvoke(new MethodInvoker(this.ResetProgress));

            this.SafeInvoke(new MethodInvoker(this.RaiseStartExport));
        }

        //初始时间后发生此事件
        public void RaiseStartExport()
        {
            if (this.startExportHandler != null)
            {
                this.startExportHandler(this, null);
            }
        }

        /// <summary>
        /// Starts the task; this class never calls it on its own, so a subscriber or owner has to.
        /// </summary>
        public void BeginExport()
        {
            this.exportTask.RunExport();
        }

        #endregion

        #region When export start, imexport call there method 


        /// <summary>
        /// Sizes the bar to imethod_1 and rewinds it, replacing the constructor's placeholder
        /// maximum of 100.
        /// </summary>
        private void ResetProgress()
        {
            this.pgTransferProgress.Maximum = this.exportTask.imethod_1();
            this.pgTransferProgress.Value = 0;
        }

        /// <summary>
        /// Refreshes bar and label from the task's current numbers. In the zero-value RunModel it
        /// chooses only between the PC and iTunes texts and ignores platform. Other run models
        /// choose a platform-specific text and append ": " plus imethod_5. Any exception is passed
        /// to Logger.b and the update is skipped.
        /// </summary>
        private void UpdateExportingStatus()
        {
            try
            {
                // Clamps to the bar's maximum: with Maximum 10 and imethod_2 returning 12, Value
                // becomes 10.
                this.pgTransferProgress.Value = this.exportTask.imethod_2() > this.pgTransferProgress.Maximum ? this.pgTransferProgress.Maximum : this.exportTask.imethod_2();


                if (default(RunModel) == AppUtil.RunModel)
                {
                    if (default(Priority) == this.exportTask.imethod_0())
                    {
                        this.labStatusInfo.Text = string.Format(MediaConstants.ExportingMediaToPcText, this.exportTask.imethod_2(), this.exportTask.imethod_1());
                    }
                    else
                    {
                        this.labStatusInfo.Text = string.Format(MediaConstants.ExportingMediaToItunesText, this.exportTask.imethod_2(), this.exportTask.imethod_1());
                    }
                }
                else
                {
                    if (default(Priority) == this.exportTask.imethod_0())
                    {
                        this.labStatusInfo.Text = string.Format("{0}: {1}", string.Format(MediaConstants.ExportingMediaToPcText, this.exportTask.imethod_2(), this.exportTask.imethod_1()), this.exportTask.imethod_5());
                    }
                    else if (this.exportTask.imethod_0() == Priority.High)
                    {
                        if (this.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.iOS))
                        {
                            this.labStatusInfo.Text = string.Format("{0}: {1}", string.Format(MediaConstants.SyncingToAndroidText, this.exportTask.imethod_2(), this.exportTask.imethod_1()), this.exportTask.imethod_5());
                        }
                        else if ((this.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.Android) || (this.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.WindowsPhone))))
                        {
                            this.labStatusInfo.Text = string.Format("{0}: {1}", string.Format(MediaConstants.SyncingToIosText, this.exportTask.imethod_2(), this.exportTask.imethod_1()), this.exportTask.imethod_5());
                        }
                    }
                    else
                    {
                        this.labStatusInfo.Text = string.Format("{0}: {1}", string.Format(MediaConstants.ExportingMediaToItunesText, this.exportTask.imethod_2(), this.exportTask.imethod_1()), this.exportTask.imethod_5());
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.b("ExportDeviceMediaItem updateUI except", ex);
            }
        }


        #endregion
        #region When export task is complete

        /// <summary>
        /// Maps status to UI work. Exporting refreshes progress and Finished shows completion. Wait
        /// and Loading change nothing here, since the waiting text comes from OnInitDataFinished.
        /// Cancel and Faild both show the stopped view.
        /// </summary>
        private void OnExportStatusChanged(ExportStatusType exportStatusType)
        {
            ExportStatusType a = exportStatusType;
            switch (a)
            {
                case ExportStatusType.Exporting:
                    this.SafeInvoke(new MethodInvoker(this.UpdateExportingStatus));
                    break;
                case ExportStatusType.Finished:
                    this.SafeInvoke(new MethodInvoker(this.ShowFinished));
                    break;
                case ExportStatusType.Wait:
                case ExportStatusType.Loading:
                    break;
                case ExportStatusType.Cancel:
                case ExportStatusType.Faild:
                    this.SafeInvoke(new MethodInvoker(this.ShowStopped));
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Cancel

        /// <summary>
        /// If the task is Finished or Cancel, the click raises DeleteItemEventHandle so the owner
        /// can remove the row. Any other status, Faild included, asks for confirmation. Only Yes
        /// calls AbortExport.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (this.exportTask.imethod_6() == ExportStatusType.Finished || this.exportTask.imethod_6() == ExportStatusType.Cancel)
            {
                if (this.deleteItemHandler != null)
                {
                    this.deleteItemHandler(this, e);
                }
            }
            else if (DialogResult.Yes == MessageBoxHelper.Show(this, ML.GetText("INF_ASKCancel", "Are your Cancel?"), ML.GetText("INF_Information", "Information"), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
            {
                this.exportTask.AbortExport();
            }
        }

        #endregion

        #endregion

        #region private members

        /// <summary>
        /// Designer container disposed in Dispose.
        /// </summary>
        private IContainer components;
        private GButton btnCancel;
        private GProgressBar pgTransferProgress;
        private GHtmlLabel labStatusInfo;
        private GLabel labStepInfo;
        private GImage imgline;
        /// <summary>
        /// Set once in the constructor; every display method reads its state from here.
        /// </summary>
        private IExportTask exportTask;

        /// <summary>
        /// Copies the callback's value and max into a ProgressUpdate so the delegate passed to
        /// SafeInvoke carries them to the UI update.
        /// </summary>
        private void OnProgressChanged(int value, int max)
        {
            ProgressUpdate update = new ProgressUpdate();
            update.progressValue = value;
            update.progressMaximum = max;
            update.owner = this;
            base.SafeInvoke(new MethodInvoker(update.ApplyProgress));
        }

        /// <summary>
        /// Holds one progress report plus its owning row, so ApplyProgress can update that row's
        /// private controls through SafeInvoke.
        /// </summary>
        private sealed class ProgressUpdate
        {
            public ExportDeviceMeidaItem owner;
            public int progressValue;
            public int progressMaximum;

            /// <summary>
            /// Exceptions are written to Trace with their message and the update is dropped.
            /// </summary>
            public void ApplyProgress()
            {
                try
                {
                    int value = this.progressValue;
                    int max = this.progressMaximum;
                    // Value is clamped against the old maximum before the maximum changes. With
                    // Maximum 10, value 7 and max 12, Value becomes 7.
                    this.owner.pgTransferProgress.Value = value > this.owner.pgTransferProgress.Maximum ? this.owner.pgTransferProgress.Maximum : value;
                    // The maximum can only stay the same or shrink here. In the example above it
                    // stays 10, while a max of 8 would lower it to 8.
                    this.owner.pgTransferProgress.Maximum = max > this.owner.pgTransferProgress.Maximum ? this.owner.pgTransferProgress.Maximum : max;
                    // The label uses the raw value and max, not the clamped bar numbers. The
                    // zero-value RunModel shows plain text, and other run models append ": " plus
                    // imethod_5.
                    if (default(RunModel) == AppUtil.RunModel)
                    {
                        if (default(Priority) == this.owner.exportTask.imethod_0())
                        {
                            this.owner.labStatusInfo.Text = string.Format(MediaConstants.ExportingMediaToPcText, value, max);
                        }
                        else if (this.owner.exportTask.imethod_0() == Priority.High)
                        {
                            if (this.owner.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.iOS))
                            {
                                this.owner.labStatusInfo.Text = string.Format(MediaConstants.SyncingToAndroidText, value, max);
                            }
                            else if ((this.owner.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.Android)) || (this.owner.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.WindowsPhone)))
                            {
                                this.owner.labStatusInfo.Text = string.Format(MediaConstants.SyncingToIosText, value, max);
                            }
                        }
                        else
                        {
                            this.owner.labStatusInfo.Text = string.Format(MediaConstants.ExportingMediaToItunesText, value, max);
                        }
                    }
                    else
                    {
                        if (default(Priority) == this.owner.exportTask.imethod_0())
                        {
                            this.owner.labStatusInfo.Text = string.Format("{0}: {1}", string.Format(MediaConstants.ExportingMediaToPcText, value, max), this.owner.exportTask.imethod_5());
                        }
                        else if (this.owner.exportTask.imethod_0() == Priority.High)
                        {
                            if (this.owner.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.iOS))
                            {
                                this.owner.labStatusInfo.Text = string.Format("{0}: {1}", string.Format(MediaConstants.SyncingToAndroidText, value, max), this.owner.exportTask.imethod_5());
                            }
                            else if ((this.owner.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.Android)) || (this.owner.exportTask.imethod_8().c().x() == (Device.MobilePlatformID.WindowsPhone)))
                            {
                                this.owner.labStatusInfo.Text = string.Format("{0}: {1}", string.Format(MediaConstants.SyncingToIosText, value, max), this.owner.exportTask.imethod_5());
                            }
                        }
                        else
                        {
                            this.owner.labStatusInfo.Text = string.Format("{0}: {1}", string.Format(MediaConstants.ExportingMediaToItunesText, value, max), this.owner.exportTask.imethod_5());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("ExportDeviceMeidaItem exportTask_ExportProgressEvent except:{0}", ex.Message));
                }
            }
        }
        #endregion
    }
}
