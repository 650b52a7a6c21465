/*
 * Shows a small dialog while iPod media is loaded. LoadDevice may start a download task,
 * HandleProgressChanged copies the task's percentage into the label and progress bar, and
 * OnSyncCompleted sets DialogResult from the outcome and closes the form. Cancel asks the task to
 * stop.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.iTunesLibraryManager.Views
{
    /// <summary>
    /// Loads media files from the ipod to the local machine with a popup form showing progress.
    /// </summary>
	public class iPodMediaLoadForm : GHostForm
	{
		private IContainer components;
		private GProgressBar progressBar;
		private GButton btnCancel;
		private GLabel lbContent;
		
		#region constructor
		public iPodMediaLoadForm()
		{
			InitializeComponent();
            this.Text = ML.GetText("INF_FixCoversLoading", "Loading...");
		}
		#endregion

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
			this.progressBar = new GProgressBar();
			this.btnCancel = new GButton();
			this.lbContent = new GLabel();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Location = new Point(12, 47);
			this.progressBar.Name = "progressBar";
			this.progressBar.NewStyle = true;
			this.progressBar.Size = new Size(368, 14);
			this.progressBar.Step = 1;
			this.progressBar.TabIndex = 1;
			this.progressBar.TabStop = false;
			// 
			// btnCancel
			// 
			this.btnCancel.BackgroundSkin = "BtnRound_V80";
			this.btnCancel.Font = new Font("Segoe UI", 14F, FontStyle.Bold, GraphicsUnit.Pixel);
			this.btnCancel.Location = new Point(263, 82);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(117, 28);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// 
			// lbContent
			// 
			this.lbContent.AutoEllipsis = true;
			this.lbContent.Location = new Point(12, 30);
			this.lbContent.Name = "lbContent";
			this.lbContent.Size = new Size(368, 16);
			this.lbContent.TabIndex = 3;
			this.lbContent.Text = "Loading...0%";
			// 
			// iPodMediaLoadForm
			// 
			this.AllowTransparency = true;
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new Size(392, 122);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.GControls.Add(this.progressBar);
			this.GControls.Add(this.btnCancel);
			this.GControls.Add(this.lbContent);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "iPodMediaLoadForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "iPodMediaLoad";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Set the device to copy files from.  This method is asynchronous and will immediately return.  The dialog closes automatically once loading is done.
		/// </summary>
		/// <param name="sourceDevice"></param>
		public void LoadDevice(Device3 sourceDevice)
		{
			this.device = sourceDevice;

            // A task starts only when c().x() equals 128 and the capabilities state is not Loaded.
            // Otherwise nothing is started, so this call produces no progress or completion
            // callbacks.
            if ((int)sourceDevice.c().x() == 128 && ((DeviceCapabilities)sourceDevice.q()).cu() != ConnectionState.Loaded)
			{
				var downloadTask = ((DeviceCapabilities)sourceDevice.q()).f(new TaskCompletedHandler(OnSyncCompleted), null);
				// Kept so btnCancel_Click can reach the running task.
				task = downloadTask;
				((IProgressReporter)downloadTask).cm(new ProgressChangedEventHandler(HandleProgressChanged));
			}
		}

		private void HandleProgressChanged(object sender, ProgressChangedEventArgs e)
		{
            // For a progress of 42 the label reads "Loading media files on your iPod...42%" and
            // the bar is set to 42. Both updates run inside one SafeInvoke delegate.
            SafeInvoke((MethodInvoker)delegate
            {
                lbContent.Text = string.Format(ML.GetText("INF_LoadIpodMediaProgressMessage", "Loading media files on your iPod...{0}%"), e.ProgressPercentage); ;
                progressBar.Value = e.ProgressPercentage;
            });
		}
        /// <summary>
        /// Called once the media files have been copied over.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
		public void OnSyncCompleted(object sender, TaskEventArgs3 args)
		{
			// Any result other than Success is reported as Cancel, and DialogResult is set before
			// the close request is made.
			if (args.e() == ZALRELIN.Device.SyncResult.Success)
			{
				DialogResult = DialogResult.OK;
			}
			else
			{
				DialogResult = DialogResult.Cancel;
            }

            SafeInvoke(new MethodInvoker(CloseWindow));
        }

		void btnCancel_Click(object sender, EventArgs e)
		{
			// Does nothing if LoadDevice never started a task, and never closes the form itself.
			if (task != null)
				task.n();
		}

        void CloseWindow()
        {
            Close();
        }


        BackgroundTask2 task;
        Device3 device;
	}
}
