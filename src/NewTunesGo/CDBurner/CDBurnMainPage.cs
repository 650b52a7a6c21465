using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NewTunesGo.CDBurner.MessageBox;
using Syromex.Burner;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.CDBurner
{
	/// <summary>
	/// The Burn CD tool: a list of songs (added with Add or dropped from the PC, reordered by
	/// dragging) burned as an audio CD of at most 80 minutes.
	/// </summary>
	public class CDBurnMainPage : GUserControl
	{
		private const int DiscSeconds = 80 * 60;

		private static CDBurnMainPage instance;

		private readonly GPhotoView lvBurnList = new GPhotoView();

		private readonly GButton btnAdd = new GButton();

		private readonly GButton btnBurn = new GButton();

		private readonly GLabel labTotal = new GLabel();

		private readonly GLabel labEmpty = new GLabel();

		private CDBurnMainPage()
		{
			GPanel pnlTop = new GPanel { Dock = DockStyle.Top, Height = 48, BackColor = Color.FromArgb(245, 245, 245) };
			this.btnAdd.Text = ML.GetText("INF_Add", "Add");
			this.btnAdd.Bounds = new Rectangle(12, 10, 100, 28);
			this.btnAdd.Click += this.btnAdd_Click;
			this.btnBurn.Text = ML.GetText("INF_Burn", "Burn");
			this.btnBurn.Bounds = new Rectangle(124, 10, 100, 28);
			this.btnBurn.Click += this.btnBurn_Click;
			this.labTotal.Bounds = new Rectangle(240, 10, 400, 28);
			this.labTotal.TextAlign = ContentAlignment.MiddleLeft;
			pnlTop.GControls.Add(this.btnAdd);
			pnlTop.GControls.Add(this.btnBurn);
			pnlTop.GControls.Add(this.labTotal);
			this.labEmpty.Dock = DockStyle.Fill;
			this.labEmpty.TextAlign = ContentAlignment.MiddleCenter;
			this.labEmpty.Text = ML.GetText("INF_BurnEmpty", "Click Add or drag songs here to burn them to a CD.");
			this.labEmpty.AllowDrop = true;
			this.labEmpty.DragEnter += this.List_DragEnter;
			this.labEmpty.DragDrop += this.List_DragDrop;
			this.lvBurnList.Dock = DockStyle.Fill;
			this.lvBurnList.AllowDrop = true;
			this.lvBurnList.DragEnter += this.List_DragEnter;
			this.lvBurnList.DragDrop += this.List_DragDrop;
			base.GControls.Add(this.lvBurnList);
			base.GControls.Add(this.labEmpty);
			base.GControls.Add(pnlTop);
			base.Name = "CDBurnMainPage";
			base.Size = new Size(896, 605);
			this.method_19();
		}

		public static CDBurnMainPage Instance
		{
			get
			{
				if (CDBurnMainPage.instance == null || CDBurnMainPage.instance.IsDisposed)
				{
					CDBurnMainPage.instance = new CDBurnMainPage();
				}
				return CDBurnMainPage.instance;
			}
		}

		/// <summary>The songs to burn, in disc order.</summary>
		public List<string> BurnFiles
		{
			get
			{
				return this.lvBurnList.Items.OfType<CDBurnItem>().Select(item => item.SrcFileName).ToList();
			}
		}

		/// <summary>Shows the page in its own window over the owner (from the library's Burn button).</summary>
		public static void ShowBurnWindow(IWin32Window owner)
		{
			using (GHostForm form = new GHostForm())
			{
				form.Text = ML.GetText("INF_CDBurnMessageTitle", "Burn Audio CD");
				form.ClientSize = new Size(800, 560);
				form.StartPosition = FormStartPosition.CenterParent;
				CDBurnMainPage page = CDBurnMainPage.Instance;
				page.Dock = DockStyle.Fill;
				form.GControls.Add(page);
				form.ShowDialog(owner);
				form.GControls.Remove(page);
			}
		}

		/// <summary>Adds the audio files to the end of the list.</summary>
		public void AddFiles(IEnumerable<string> files)
		{
			foreach (string file in files.Where(f => File.Exists(f) && MediaFileChecks.HasSupportedExtension(f)))
			{
				CDBurnItem item = new CDBurnItem(file, (int)(CDBurnMainPage.ReadSeconds(file) * 1000.0));
				item.ViewDragDropHandle += this.List_DragDrop;
				this.lvBurnList.Items.Add(item);
			}
			this.method_19();
		}

		/// <summary>The list changed: shows the hint when it is empty and the total time otherwise.</summary>
		public void method_19()
		{
			int count = this.lvBurnList.Items.Count;
			int seconds = this.lvBurnList.Items.OfType<CDBurnItem>().Sum(item => item.TimeLength);
			this.labEmpty.Visible = count == 0;
			this.lvBurnList.Visible = count > 0;
			this.btnBurn.Enabled = count > 0;
			this.labTotal.Text = string.Format(ML.GetText("INF_BurnTotal", "{0} songs, {1} of 80:00"), count, TimeSpan.FromSeconds(seconds).ToString());
			this.labTotal.ForeColor = seconds > DiscSeconds ? Color.Red : Color.FromArgb(32, 32, 32);
		}

		private static double ReadSeconds(string file)
		{
			try
			{
				using (ArtworkWriter media = ArtworkWriter.a(file))
				{
					return media.b().a().TotalSeconds;
				}
			}
			catch (Exception ex)
			{
				Logger.a(ex);
				return 0.0;
			}
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Multiselect = true;
				dialog.Filter = ML.GetText("INF_AudioFiles", "Audio files") + "|*.mp3;*.m4a;*.wav;*.aac;*.wma;*.flac;*.ogg|*.*|*.*";
				if (dialog.ShowDialog(base.FindForm()) == DialogResult.OK)
				{
					this.AddFiles(dialog.FileNames);
				}
			}
		}

		private void btnBurn_Click(object sender, EventArgs e)
		{
			if (this.lvBurnList.Items.OfType<CDBurnItem>().Sum(item => item.TimeLength) > DiscSeconds)
			{
				MessageBoxHelper.Show(base.FindForm(), ML.GetText("INF_BurnTooLong", "The songs are longer than 80 minutes and do not fit on one CD."), ML.GetText("INF_CDBurnMessageTitle", "Burn Audio CD"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			DataCollectLogger.LogEmptyEvent("Burn_Start");
			using (BurnProgressForm form = new BurnProgressForm(new MediaBurnerTaskItem(this.BurnFiles)))
			{
				form.ShowDialog(base.FindForm());
			}
		}

		private void List_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.Move;
		}

		private void List_DragDrop(object sender, DragEventArgs e)
		{
			string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
			if (files != null)
			{
				this.AddFiles(files);
			}
		}
	}
}
