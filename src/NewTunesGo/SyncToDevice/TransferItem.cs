/*
 * Shows one DeviceSyncSession as a row with a status label, progress bar and cancel/delete button.
 * The constructor subscribes to the session's status, init-complete and progress callbacks. Each
 * callback is passed to the control's thread through SafeInvoke before any label or bar is
 * touched. When init completes, the bar's maximum becomes the session's TotalFileCount and
 * StartSync is raised so the owner can call StartTransfer. The button cancels an active session
 * after confirmation, or raises DeleteItemEventHandle once the session is finished or cancelled.
 */
using NewTunesGo.DeviceManagerUI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Ctrls.Html;
using WUL.Localization;

namespace NewTunesGo.SyncToDevice
{
	[ToolboxItem(true)]
	public class TransferItem : GCustomTreeNode
	{
		/// <summary>
		/// Assigned once in the constructor, and every property and UI updater reads it without a
		/// null check, so a null session fails on first use.
		/// </summary>
		private DeviceSyncSession importTask;

		/// <summary>
		/// Backing delegate for DeleteItemEventHandle, invoked only from btnCancel_Click.
		/// </summary>
		private EventHandler deleteItemHandler;

		/// <summary>
		/// Backing delegate for StartSync, invoked only from UpdateInitCompletedUI with null
		/// EventArgs.
		/// </summary>
		private EventHandler startSyncHandler;

		private IContainer components;

		private GProgressBar pgTransferProgress;

		private GButton btnCancel;

		private GImage imgline;

		private GHtmlLabel labStatusInfo;

		private GLabel labStepInfo;

		public event EventHandler DeleteItemEventHandle
		{
			// Reads the current delegate, builds the combined list, and stores it only if the
			// field still holds what was read; otherwise it retries, so concurrent subscribers do
			// not overwrite each other.
			add
			{
				EventHandler eventHandler = deleteItemHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref deleteItemHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			// Same compare-exchange retry as add, removing instead of combining.
			remove
			{
				EventHandler eventHandler = deleteItemHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref deleteItemHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		public event EventHandler StartSync
		{
			add
			{
				EventHandler eventHandler = startSyncHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref startSyncHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = startSyncHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref startSyncHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		public bool InitDataFinished
		{
			get
			{
				return importTask.InitCompleted2;
			}
		}

		/// <summary>
		/// The setter writes the session's status directly; whatever reaction follows comes from
		/// the session, not from this row.
		/// </summary>
		public SyncStatusType SyncStatus
		{
			get
			{
				return importTask.Status;
			}
			set
			{
				importTask.Status = value;
			}
		}

		/// <summary>
		/// InitializeComponent must run first because every following line touches the controls it
		/// creates. The Maximum of 1000 holds only until UpdateInitCompletedUI replaces it with the
		/// file count.
		/// </summary>
		public TransferItem(DeviceSyncSession syncSession)
		{
			InitializeComponent();
			importTask = syncSession;
			importTask.AddStatusChanged(OnSyncStatusChanged);
			importTask.AddInitCompleted(OnInitCompleted);
			importTask.AddProgressChanged(OnTransferProgress);
			BackColor = Color.Transparent;
			pgTransferProgress.Maximum = 1000;
			((GControl)labStatusInfo).Text = ML.GetText("INF_Loading", "Loading...");
			// In FormModel the button grows to 22x22 and is centred vertically: at the designed
			// height of 59 its Top is (59 - 22) / 2 = 18. The bottom divider is shown, and the
			// label, step text and bar move to x = 30.
			if (AppUtil.RunModel == RunModel.FormModel)
			{
				btnCancel.BackgroundSkin = "btnDeleteTask";
				((GControl)btnCancel).Size = new Size(22, 22);
				((GControl)btnCancel).Top = (Height - ((GControl)btnCancel).Height) / 2;
				((GControl)imgline).Dock = DockStyle.Bottom;
				((GControl)imgline).Visible = true;
				((GControl)btnCancel).Left = Width - 40;
				GProgressBar gProgressBar = pgTransferProgress;
				GLabel gLabel = labStepInfo;
				((GControl)labStatusInfo).Left = 30;
				((GControl)gLabel).Left = 30;
				((GControl)gProgressBar).Left = 30;
				((GControl)pgTransferProgress).Width = 220;
			}
		}

		private void InvokeCancelledUI()
		{
			((GControl)this).SafeInvoke((MethodInvoker)UpdateCancelledUI);
		}

		/// <summary>
		/// Handles progress from the session and uses the callback's own current and total values
		/// rather than re-reading the session.
		/// </summary>
		private void OnTransferProgress(int current, int total)
		{
			((GControl)this).SafeInvoke((MethodInvoker)delegate
			{
				try
				{
					// Progress arriving after a cancel is ignored, so the cancelled summary is not
					// overwritten.
					if (importTask.Status != SyncStatusType.Cancel)
					{
						// If current is below Maximum, the bar takes current; otherwise it takes
						// total. The displayed number is current + 1 while current < total, giving
						// the 1-based file in progress. For example, 3 of 10 done shows 4 of 10,
						// and 10 of 10 stays 10.
						if (current < pgTransferProgress.Maximum)
						{
							pgTransferProgress.Value = current;
						}
						else
						{
							pgTransferProgress.Value = total;
						}
						// FormModel shows only the counts; the other mode appends the current file
						// name without its extension. If the compared value is neither Android nor
						// iOS nor 128, the text is left unchanged.
						if (AppUtil.RunModel == RunModel.FormModel)
						{
							if (importTask.Device.c().x() == MobilePlatformID.Android)
							{
								((GControl)labStatusInfo).Text = string.Format(MediaConstants.SyncingToAndroidText, (current < total) ? (current + 1) : current, total);
							}
							else if (importTask.Device.c().x() == MobilePlatformID.iOS || (int)importTask.Device.c().x() == 128)
							{
								((GControl)labStatusInfo).Text = string.Format(MediaConstants.SyncingToIosText, (current < total) ? (current + 1) : current, total);
							}
						}
						else if (importTask.Device.c().x() == MobilePlatformID.Android)
						{
							((GControl)labStatusInfo).Text = string.Format("{0}: {1}", string.Format(MediaConstants.SyncingToAndroidText, (current < total) ? (current + 1) : current, total), Path.GetFileNameWithoutExtension(importTask.CurrentFileName));
						}
						else if (importTask.Device.c().x() == MobilePlatformID.iOS || (int)importTask.Device.c().x() == 128)
						{
							((GControl)labStatusInfo).Text = string.Format("{0}: {1}", string.Format(MediaConstants.SyncingToIosText, (current < total) ? (current + 1) : current, total), Path.GetFileNameWithoutExtension(importTask.CurrentFileName));
						}
					}
				}
				catch (Exception ex)
				{
					// Exceptions are logged and swallowed so a failed UI update does not escape
					// the invoked delegate.
					global::System.Diagnostics.Trace.WriteLine(string.Format("TransferItem importTask_TransferProgressEvnet except:{0}", ex.Message));
				}
			});
		}

		private void InvokeProgressUI()
		{
			((GControl)this).SafeInvoke((MethodInvoker)UpdateProgressUI);
		}

		private void InvokeFinishedUI()
		{
			((GControl)this).SafeInvoke((MethodInvoker)UpdateFinishedUI);
		}

		/// <summary>
		/// The Syncing status reuses the progress renderer, which reads counts from the session
		/// instead of from callback arguments.
		/// </summary>
		private void InvokeSyncingUI()
		{
			((GControl)this).SafeInvoke((MethodInvoker)InvokeProgressUI);
		}

		private void InvokeWaitingUI()
		{
			((GControl)this).SafeInvoke((MethodInvoker)UpdateWaitingUI);
		}

		/// <summary>
		/// Maps each status to its updater; any status not listed here leaves the row unchanged.
		/// </summary>
		private void OnSyncStatusChanged(SyncStatusType status)
		{
			((GControl)this).SafeInvoke((MethodInvoker)delegate
			{
				switch (status)
				{
				case SyncStatusType.Wait:
					((GControl)this).SafeInvoke((MethodInvoker)InvokeWaitingUI);
					break;
				case SyncStatusType.Syncing:
					((GControl)this).SafeInvoke((MethodInvoker)InvokeSyncingUI);
					break;
				case SyncStatusType.Cancel:
					((GControl)this).SafeInvoke((MethodInvoker)InvokeCancelledUI);
					break;
				case SyncStatusType.Finished:
					((GControl)this).SafeInvoke((MethodInvoker)InvokeFinishedUI);
					break;
				}
			});
		}

		private void OnInitCompleted(object sender, EventArgs e)
		{
			((GControl)this).SafeInvoke((MethodInvoker)UpdateInitCompletedUI);
		}

		/// <summary>
		/// The status is set to Syncing before the transfer starts, so progress callbacks raised by
		/// the start already see a non-cancelled status.
		/// </summary>
		public void StartTransfer()
		{
			global::System.Diagnostics.Trace.WriteLine(" >><<StartTransfer");
			importTask.Status = SyncStatusType.Syncing;
			importTask.StartTransfer();
		}

		/// <summary>
		/// While the session is neither Finished nor Cancel, the click asks for confirmation and
		/// either does nothing or cancels the session. Either way the row stays. Once the session
		/// is finished or cancelled, the same button raises the delete event instead.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			if (importTask.Status != SyncStatusType.Finished)
			{
				if (importTask.Status != SyncStatusType.Cancel)
				{
					if (MessageBoxHelper.Show(this, ML.GetText("INF_ASKCancel", "Are your Cancel?"), ML.GetText("INF_Information", "Information"), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes)
					{
						return;
					}
					importTask.Cancel();
					return;
				}
			}
			if (deleteItemHandler != null)
			{
				deleteItemHandler(this, e);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The designed row is 310x59. The step label and the divider start hidden and are shown
		/// later by the finished or cancelled updaters and by the FormModel layout.
		/// </summary>
		private void InitializeComponent()
		{
			pgTransferProgress = new WUL.Ctrls.GProgressBar();
			btnCancel = new WUL.Ctrls.GButton();
			imgline = new WUL.Ctrls.GImage();
			labStatusInfo = new WUL.Ctrls.Html.GHtmlLabel();
			labStepInfo = new WUL.Ctrls.GLabel();
			((System.ComponentModel.ISupportInitialize)imgline).BeginInit();
			SuspendLayout();
			((WUL.Ctrls.GControl)pgTransferProgress).Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			((WUL.Ctrls.GControl)pgTransferProgress).Location = new System.Drawing.Point(15, 39);
			((WUL.Ctrls.GControl)pgTransferProgress).Name = "pgTransferProgress";
			pgTransferProgress.ShowPercent = false;
			((WUL.Ctrls.GControl)pgTransferProgress).Size = new System.Drawing.Size(249, 4);
			((WUL.Ctrls.GControl)pgTransferProgress).TabStop = false;
			((WUL.Ctrls.GControl)btnCancel).Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			btnCancel.BackgroundSkin = "btncancel";
			((WUL.Ctrls.GControl)btnCancel).Location = new System.Drawing.Point(281, 32);
			((WUL.Ctrls.GControl)btnCancel).Name = "btnCancel";
			((WUL.Ctrls.GControl)btnCancel).Size = new System.Drawing.Size(18, 18);
			((WUL.Ctrls.GControl)btnCancel).Click += new System.EventHandler(btnCancel_Click);
			((WUL.Ctrls.GControl)imgline).Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			((WUL.Ctrls.GControl)imgline).BackColor = System.Drawing.Color.Gainsboro;
			((WUL.Ctrls.GControl)imgline).Location = new System.Drawing.Point(0, 55);
			((WUL.Ctrls.GControl)imgline).Name = "imgline";
			((WUL.Ctrls.GControl)imgline).Size = new System.Drawing.Size(310, 1);
			imgline.SkinName = "imgSpliteLine1";
			((WUL.Ctrls.GControl)imgline).TabIndex = 5;
			((WUL.Ctrls.GControl)imgline).Visible = false;
			((WUL.Ctrls.GControl)labStatusInfo).Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			((WUL.Ctrls.GControl)labStatusInfo).Font = new System.Drawing.Font("Segoe UI", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			((WUL.Ctrls.GControl)labStatusInfo).ForeColor = System.Drawing.Color.FromArgb(170, 170, 170);
			((WUL.Ctrls.GControl)labStatusInfo).Location = new System.Drawing.Point(12, 14);
			((WUL.Ctrls.GControl)labStatusInfo).Name = "labStatusInfo";
			((WUL.Ctrls.GControl)labStatusInfo).Size = new System.Drawing.Size(284, 15);
			((WUL.Ctrls.GControl)labStatusInfo).TabIndex = 6;
			((WUL.Ctrls.GControl)labStatusInfo).TabStop = true;
			((WUL.Ctrls.GControl)labStatusInfo).Text = "gHtmlLabel1";
			((WUL.Ctrls.GControl)labStepInfo).AutoSize = true;
			((WUL.Ctrls.GControl)labStepInfo).Font = new System.Drawing.Font("Segoe UI", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			((WUL.Ctrls.GControl)labStepInfo).ForeColor = System.Drawing.Color.FromArgb(35, 215, 81);
			((WUL.Ctrls.GControl)labStepInfo).Location = new System.Drawing.Point(12, 35);
			((WUL.Ctrls.GControl)labStepInfo).Name = "labStepInfo";
			((WUL.Ctrls.GControl)labStepInfo).Size = new System.Drawing.Size(22, 15);
			((WUL.Ctrls.GControl)labStepInfo).Text = "     ";
			((WUL.Ctrls.GControl)labStepInfo).Visible = false;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			BackColor = System.Drawing.Color.Silver;
			base.GControls.Add(pgTransferProgress);
			base.GControls.Add(btnCancel);
			base.GControls.Add(imgline);
			base.GControls.Add(labStatusInfo);
			base.GControls.Add(labStepInfo);
			base.Name = "TransferItem";
			base.Size = new System.Drawing.Size(310, 59);
			((System.ComponentModel.ISupportInitialize)imgline).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Hides the bar and shows synced versus total counts. A CancelReason of Backup2 selects
		/// the manual-cancel text, and any other reason selects the not-enough-space text.
		/// </summary>
		private void UpdateCancelledUI()
		{
			global::System.Diagnostics.Trace.WriteLine(string.Format("CancelTransferFileUpdateUI transferSuccessFiles = {0}", importTask.SyncedCount));
			((GControl)pgTransferProgress).Visible = false;
			if (importTask.Device.c().x() == MobilePlatformID.Android)
			{
				((GControl)labStatusInfo).Text = string.Format(MediaConstants.SyncedToAndroidText, importTask.SyncedCount, importTask.TotalFileCount);
			}
			else if (importTask.Device.c().x() == MobilePlatformID.iOS || (int)importTask.Device.c().x() == 128)
			{
				global::System.Diagnostics.Trace.WriteLine(string.Format("iOS CancelTransferFileUpdateUI transferSuccessFiles = {0}", importTask.SyncedCount));
				((GControl)labStatusInfo).Text = string.Format(MediaConstants.SyncedToIosText, importTask.SyncedCount, importTask.TotalFileCount);
			}
			((GControl)labStatusInfo).Visible = true;
			if (importTask.CancelReason == BackupStage.Backup2)
			{
				((GControl)labStepInfo).Text = ML.GetText("INF_ManualStop", "Synchronization has been canceled!");
			}
			else
			{
				((GControl)labStepInfo).Text = ML.GetText("INF_NotEnoughSpace", "There is not enough space");
			}
			((GControl)labStepInfo).Visible = true;
		}

		/// <summary>
		/// Same rendering as OnTransferProgress, but it pulls TransferredCount and TotalFileCount
		/// from the session, so it can run without a progress callback.
		/// </summary>
		private void UpdateProgressUI()
		{
			try
			{
				int num = importTask.TransferredCount;
				int num2 = importTask.TotalFileCount;
				// Returning here keeps the cancelled summary from being replaced by progress text.
				if (importTask.Status == SyncStatusType.Cancel)
				{
					return;
				}
				if (num < pgTransferProgress.Maximum)
				{
					pgTransferProgress.Value = num;
				}
				else
				{
					pgTransferProgress.Value = num2;
				}
				if (AppUtil.RunModel == RunModel.FormModel)
				{
					if (importTask.Device.c().x() == MobilePlatformID.Android)
					{
						((GControl)labStatusInfo).Text = string.Format(MediaConstants.SyncingToAndroidText, (num < num2) ? (num + 1) : num, num2);
					}
					else if (importTask.Device.c().x() == MobilePlatformID.iOS || (int)importTask.Device.c().x() == 128)
					{
						((GControl)labStatusInfo).Text = string.Format(MediaConstants.SyncingToIosText, (num < num2) ? (num + 1) : num, num2);
					}
				}
				else if (importTask.Device.c().x() == MobilePlatformID.Android)
				{
					((GControl)labStatusInfo).Text = string.Format("{0}: {1}", string.Format(MediaConstants.SyncingToAndroidText, (num < num2) ? (num + 1) : num, num2), Path.GetFileNameWithoutExtension(importTask.CurrentFileName));
				}
				else if (importTask.Device.c().x() == MobilePlatformID.iOS || (int)importTask.Device.c().x() == 128)
				{
					((GControl)labStatusInfo).Text = string.Format("{0}: {1}", string.Format(MediaConstants.SyncingToIosText, (num < num2) ? (num + 1) : num, num2), Path.GetFileNameWithoutExtension(importTask.CurrentFileName));
				}
			}
			catch (Exception ex)
			{
				global::System.Diagnostics.Trace.WriteLine(string.Format("TransferItem UpdateUI except:{0}", ex.Message));
			}
		}

		/// <summary>
		/// Like the cancelled view, but with a fixed completion message and no check of the cancel
		/// reason.
		/// </summary>
		private void UpdateFinishedUI()
		{
			((GControl)pgTransferProgress).Visible = false;
			global::System.Diagnostics.Trace.WriteLine(string.Format("FinishedUpdateUI transferSuccessFiles = {0}", importTask.SyncedCount));
			if (importTask.Device.c().x() == MobilePlatformID.Android)
			{
				((GControl)labStatusInfo).Text = string.Format(MediaConstants.SyncedToAndroidText, importTask.SyncedCount, importTask.TotalFileCount);
			}
			else if (importTask.Device.c().x() == MobilePlatformID.iOS || (int)importTask.Device.c().x() == 128)
			{
				((GControl)labStatusInfo).Text = string.Format(MediaConstants.SyncedToIosText, importTask.SyncedCount, importTask.TotalFileCount);
			}
			((GControl)labStatusInfo).Visible = true;
			((GControl)labStepInfo).Text = ML.GetText("INF_SyncFinished", "Synchronization is complete!");
			((GControl)labStepInfo).Visible = true;
		}

		/// <summary>
		/// Shows only the total file count; the progress bar is left as it is.
		/// </summary>
		private void UpdateWaitingUI()
		{
			if (importTask.Device.c().x() == MobilePlatformID.Android)
			{
				((GControl)labStatusInfo).Text = string.Format(MediaConstants.WaitToAndroidText, importTask.TotalFileCount);
			}
			else if (importTask.Device.c().x() == MobilePlatformID.iOS || (int)importTask.Device.c().x() == 128)
			{
				((GControl)labStatusInfo).Text = string.Format(MediaConstants.WaitToIosText, importTask.TotalFileCount);
			}
		}

		/// <summary>
		/// Setting Maximum to TotalFileCount makes the bar count files one for one. For example,
		/// with 25 files the bar is full at 25. StartSync is raised only after the bar is reset, so
		/// a handler that starts the transfer sees a bar at zero.
		/// </summary>
		private void UpdateInitCompletedUI()
		{
			pgTransferProgress.Maximum = importTask.TotalFileCount;
			pgTransferProgress.Value = 0;
			if (startSyncHandler != null)
			{
				startSyncHandler(this, null);
			}
		}
	}
}
