using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.Recorder
{
	/// <summary>
	/// The recorder bar at the bottom of the main window (in place of the player while the record
	/// page is up): its REC button starts or stops recording on the record page.
	/// </summary>
	public class RecordControllerPage : GUserControl
	{
		private static RecordControllerPage instance;

		private readonly GButton btnRecord = new GButton();

		private RecordControllerPage()
		{
			this.BackColor = Color.FromArgb(30, 30, 30);
			this.btnRecord.Name = "btnRecord";
			this.btnRecord.Size = new Size(DpiScaler.Scale(80), DpiScaler.Scale(40));
			this.btnRecord.Anchor = AnchorStyles.None;
			this.btnRecord.ForeColor = Color.White;
			this.btnRecord.Text = ML.GetText("INF_REC", "REC");
			this.btnRecord.Click += this.btnRecord_Click;
			this.BtnRecordSkinName = "BtnRecord_V802";
			base.GControls.Add(this.btnRecord);
			base.Name = "RecordControllerPage";
		}

		public static RecordControllerPage smethod_0()
		{
			if (RecordControllerPage.instance == null)
			{
				RecordControllerPage.instance = new RecordControllerPage();
			}
			return RecordControllerPage.instance;
		}

		/// <summary>The REC button's skin: "BtnRecord_V802" while idle, "BtnRecording_V802" while recording.</summary>
		public string BtnRecordSkinName
		{
			get
			{
				return this.btnRecord.BackgroundSkin;
			}
			set
			{
				base.SafeInvoke(delegate
				{
					this.btnRecord.BackgroundSkin = value;
					this.btnRecord.Text = value == "BtnRecord_V802" ? ML.GetText("INF_REC", "REC") : ML.GetText("INF_Stop", "Stop");
				});
			}
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			this.btnRecord.Location = new Point((base.Width - this.btnRecord.Width) / 2, (base.Height - this.btnRecord.Height) / 2);
		}

		private void btnRecord_Click(object sender, EventArgs e)
		{
			RecordMainPage.GetInstance().ToggleRecording();
		}
	}
}
