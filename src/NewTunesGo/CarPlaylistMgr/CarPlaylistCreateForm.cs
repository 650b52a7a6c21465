using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Device;

namespace NewTunesGo.CarPlaylistMgr
{
	/// <summary>
	/// Car playlists (the library's Car PL button): the ticked library playlists are copied, one
	/// after another, each into a folder of its name on the chosen USB drive, in a format the car plays.
	/// </summary>
	public class CarPlaylistCreateForm : GHostForm
	{
		/// <summary>The formats kept for this run of the program once "Don't ask me again" was ticked.</summary>
		private static List<string> savedFormats;

		private readonly GCustomListView lvPlaylists = new GCustomListView();

		private readonly ComboBox cbDrives = new ComboBox();

		private readonly GButton btnBrowse = new GButton();

		private readonly GButton btnSync = new GButton();

		private readonly GLabel labStatus = new GLabel();

		private readonly Queue<CarPlaylistItem> pending = new Queue<CarPlaylistItem>();

		private Device2 drive;

		private bool syncing;

		public CarPlaylistCreateForm()
		{
			GLabel labDrive = new GLabel { Text = ML.GetText("INF_CarDrive", "Car USB drive:"), Bounds = new Rectangle(16, 14, 110, 24), TextAlign = ContentAlignment.MiddleLeft };
			this.cbDrives.Bounds = new Rectangle(130, 14, 290, 24);
			this.cbDrives.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (DriveInfo info in DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable && d.IsReady))
			{
				this.cbDrives.Items.Add(info.RootDirectory.FullName);
			}
			if (this.cbDrives.Items.Count > 0)
			{
				this.cbDrives.SelectedIndex = 0;
			}
			this.btnBrowse.Text = ML.GetText("INF_Browse", "Browse...");
			this.btnBrowse.Bounds = new Rectangle(430, 12, 90, 28);
			this.btnBrowse.Click += this.btnBrowse_Click;
			this.lvPlaylists.Bounds = new Rectangle(16, 50, 504, 300);
			this.lvPlaylists.CheckBoxes = true;
			foreach (Playlist2 playlist in LibraryService.GetInstance().GetPlaylists())
			{
				CarPlaylistItem item = new CarPlaylistItem(playlist);
				if (item.TraksCount > 0)
				{
					this.lvPlaylists.Items.Add(item);
				}
			}
			this.labStatus.Bounds = new Rectangle(16, 362, 380, 28);
			this.labStatus.TextAlign = ContentAlignment.MiddleLeft;
			this.btnSync.Text = ML.GetText("INF_Sync", "Sync");
			this.btnSync.Bounds = new Rectangle(410, 360, 110, 32);
			this.btnSync.Click += this.btnSync_Click;
			this.Text = ML.GetText("INF_CarPlaylist", "Car Playlist");
			base.ClientSize = new Size(536, 406);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.StartPosition = FormStartPosition.CenterParent;
			base.GControls.Add(labDrive);
			base.GControls.Add(this.cbDrives);
			base.GControls.Add(this.btnBrowse);
			base.GControls.Add(this.lvPlaylists);
			base.GControls.Add(this.labStatus);
			base.GControls.Add(this.btnSync);
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					this.cbDrives.SelectedIndex = this.cbDrives.Items.Add(dialog.SelectedPath);
				}
			}
		}

		private void btnSync_Click(object sender, EventArgs e)
		{
			List<CarPlaylistItem> items = this.lvPlaylists.Items.OfType<CarPlaylistItem>().Where(item => item.Checked).ToList();
			if (this.syncing || items.Count == 0 || this.cbDrives.SelectedItem == null)
			{
				MessageBoxHelper.Show(this, ML.GetText("INF_CarSelect", "Please choose the car's drive and at least one playlist."));
				return;
			}
			List<string> formats = CarPlaylistCreateForm.savedFormats;
			if (formats == null)
			{
				using (ConvertFormatSelectForm form = new ConvertFormatSelectForm())
				{
					form.ShowDialog(this);
					formats = form.SupportedFormats;
					if (form.DontAskAgain)
					{
						CarPlaylistCreateForm.savedFormats = formats;
					}
				}
			}
			this.drive = new Device2((string)this.cbDrives.SelectedItem);
			foreach (CarPlaylistItem item in items)
			{
				item.SupportedFormats = formats.Count > 0 ? formats : null;
				item.ResetSync();
				this.pending.Enqueue(item);
			}
			this.syncing = true;
			this.btnSync.Enabled = false;
			this.SyncNext();
		}

		/// <summary>Starts the next playlist off the UI thread (its tracks may be converted first).</summary>
		private void SyncNext()
		{
			if (this.pending.Count == 0)
			{
				this.syncing = false;
				base.SafeInvoke(delegate
				{
					this.btnSync.Enabled = true;
					this.labStatus.Text = ML.GetText("INF_CarDone", "The playlists have been copied to the car's drive.");
				});
				return;
			}
			CarPlaylistItem item = this.pending.Dequeue();
			ThreadPool.QueueUserWorkItem(delegate
			{
				item.StartSync(this.drive, delegate
				{
					this.SyncNext();
				}, delegate
				{
					base.SafeInvoke(delegate
					{
						this.labStatus.Text = string.Format(ML.GetText("INF_CarSyncing", "Copying {0}"), item.SyncingFileName);
					});
				});
			});
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			foreach (CarPlaylistItem item in this.pending.Concat(this.lvPlaylists.Items.OfType<CarPlaylistItem>()))
			{
				if (item.ItemStatus == Sensitivity.Level1)
				{
					item.Cancel();
				}
			}
			this.pending.Clear();
			base.OnFormClosing(e);
		}
	}
}
