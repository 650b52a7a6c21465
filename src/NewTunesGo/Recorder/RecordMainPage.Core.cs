using System;
using System.Windows.Forms;

namespace NewTunesGo.Recorder
{
	public partial class RecordMainPage
	{
		/// <summary>A recording was saved into the library: refresh the library, animate, tell listeners.</summary>
		private void method_5(object sender, EventArgs e)
		{
			base.SafeInvoke(new MethodInvoker(this.OnRecordFinished));
			this.recordingCompletedDelegate?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Starts recording and turns the record button into the stop button.</summary>
		private void method_17()
		{
			this.EnsureInitialized();
			if (this.recordController.StartRecording())
			{
				RecordControllerPage.smethod_0().BtnRecordSkinName = "BtnRecording_V802";
				DataCollectLogger.LogEmptyEvent("Recorder_Start");
			}
		}

		/// <summary>
		/// The trial check before recording: stopping is always allowed; starting needs quota left
		/// (each saved recording then uses one unit).
		/// </summary>
		private bool method_19()
		{
			return this.recordController.IsRecording || this.recordController.CheckTrialAllowed(true);
		}
	}
}
