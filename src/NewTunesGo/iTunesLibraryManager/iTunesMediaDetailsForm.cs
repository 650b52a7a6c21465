/*
 * Shows one iTunes track's properties as name/value rows in a fixed dialog, and lets the user copy
 * them to the clipboard. The constructor stores the track and localizes captions. OnLoad sets the
 * title label and then takes one of two paths. When isConverter is false, it shows a wait image
 * and queues LoadMediaInfo on the thread pool. LoadMediaInfo opens and analyzes the file, then
 * hands its result, possibly null, to ShowMediaInfo through SafeInvoke. Otherwise ShowBasicDetails
 * fills the rows at once from the track's getters, using "Unknown" placeholders.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WUL.Ctrls.GHeader;
using WUL.Localization;

using System.Drawing;
using System.Threading;
using System.Diagnostics;
using WUL.Ctrls;
using ZALRELIN.Common;
namespace NewTunesGo.iTunesLibraryManager
{
	public class iTunesMediaDetailsForm : WUL.Ctrls.GHostForm
	{
		/// <summary>
		/// Container for designer components; copyMenus is created with it, so it is released by
		/// Dispose.
		/// </summary>
		private IContainer components;

		private GListView detailList;

		private GHeaderItem nameColumn;

		private GHeaderItem valueColumn;

		private GButton btnClose;

		private GLabel labDeviceName;

		private ContextMenuStrip copyMenus;

		private ToolStripMenuItem miCopy;

		private GButton btnCopy;

		private GImage imgWait;
		/// <summary>
		/// Receives the result of CreateArtworkWriter during LoadMediaInfo; null if creation
		/// failed.
		/// </summary>
		private ArtworkWriter tabMediaInfo;
		/// <summary>
		/// Chooses the loading path in OnLoad: false runs the background analysis, true shows only
		/// the basic rows.
		/// </summary>
		private bool isConverter;
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Designer layout: a two-column list, Copy and Close buttons, a title label and a wait
		/// image centred over the list. The Copy button and the Copy menu item share btnCopy_Click.
		/// Close is the CancelButton, so pressing Esc closes the dialog with DialogResult.Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.detailList = new GListView();
			this.nameColumn = new GHeaderItem();
			this.valueColumn = new GHeaderItem();
			this.copyMenus = new ContextMenuStrip(this.components);
			this.miCopy = new ToolStripMenuItem();
			this.btnClose = new GButton();
			this.labDeviceName = new GLabel();
			this.btnCopy = new GButton();
			this.imgWait = new GImage();
			this.copyMenus.SuspendLayout();
			((ISupportInitialize)this.imgWait).BeginInit();
			base.SuspendLayout();
			this.detailList.BackColor = Color.White;
			this.detailList.CheckSize = new Size(18, 18);
			this.detailList.Columns.AddRange(new GHeaderItem[]
			{
				this.nameColumn,
				this.valueColumn
			});
			this.detailList.EvenLineColor = Color.FromArgb(243, 246, 250);
			this.detailList.ForeColor = Color.FromArgb(160, 160, 160);
			this.detailList.GridLinesColor = Color.White;
			this.detailList.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.detailList.HighlightBackColor = Color.FromArgb(235, 250, 231);
			this.detailList.HighlightForeColor = Color.FromArgb(160, 160, 160);
			this.detailList.HighlightNoFocusForeColor = Color.FromArgb(160, 160, 160);
			this.detailList.HotlightBackColor = Color.FromArgb(247, 250, 253);
			this.detailList.ItemHeight = 22;
			this.detailList.Location = new Point(16, 44);
			this.detailList.Name = "detailList";
			this.detailList.OddLineColor = Color.White;
			this.detailList.SelectionMode = SelectionMode.MultiExtended;
			this.detailList.ShowZebras = true;
			this.detailList.Size = new Size(465, 291);
			this.detailList.TabStop = true;
			this.detailList.KeyDown += new KeyEventHandler(this.detailList_KeyDown);
			this.nameColumn.Name = "nameColumn";
			this.nameColumn.Text = "Name";
			this.nameColumn.Width = 120;
			this.valueColumn.Name = "valueColumn";
			this.valueColumn.Text = "Value";
			this.valueColumn.Width = 330;
			this.copyMenus.Items.AddRange(new ToolStripItem[]
			{
				this.miCopy
			});
			this.copyMenus.Name = "copyMenus";
			this.copyMenus.Size = new Size(107, 26);
			this.miCopy.Name = "miCopy";
			this.miCopy.Size = new Size(106, 22);
			this.miCopy.Text = "Copy";
			this.miCopy.Click += new EventHandler(this.btnCopy_Click);
			this.btnClose.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnClose.AutoSize = true;
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.btnClose.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
			this.btnClose.Location = new Point(406, 343);
			this.btnClose.MinimumSize = new Size(75, 23);
			this.btnClose.Name = "btnClose";
			this.btnClose.Padding = new Padding(3);
			this.btnClose.Size = new Size(75, 29);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "Close";
			this.labDeviceName.AutoEllipsis = true;
			this.labDeviceName.Font = new Font("Segoe UI", 13f, FontStyle.Bold, GraphicsUnit.Pixel);
			this.labDeviceName.ForeColor = Color.FromArgb(140, 140, 140);
			this.labDeviceName.Location = new Point(14, 14);
			this.labDeviceName.MaximumSize = new Size(470, 0);
			this.labDeviceName.Name = "labDeviceName";
			this.labDeviceName.Size = new Size(467, 17);
			this.labDeviceName.Text = "Name";
			this.btnCopy.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.btnCopy.AutoSize = true;
			this.btnCopy.BackgroundSkin = "BtnRound_v80";
			this.btnCopy.Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel);
			this.btnCopy.Location = new Point(16, 343);
			this.btnCopy.MinimumSize = new Size(75, 23);
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Padding = new Padding(3);
			this.btnCopy.Size = new Size(143, 29);
			this.btnCopy.TabIndex = 1;
			this.btnCopy.Text = "Copy to clipboard";
			this.btnCopy.Click += new EventHandler(this.btnCopy_Click);
			this.imgWait.Location = new Point(215, 170);
			this.imgWait.Name = "imgWait";
			this.imgWait.Size = new Size(32, 31);
			this.imgWait.SkinName = "imgDeleteAnimate";
			this.imgWait.TabIndex = 3;
			base.AllowTransparency = true;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.CancelButton = this.btnClose;
			base.ClientSize = new Size(496, 385);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.FullSkin = true;
			base.GControls.Add(this.detailList);
			base.GControls.Add(this.btnCopy);
			base.GControls.Add(this.btnClose);
			base.GControls.Add(this.labDeviceName);
			base.GControls.Add(this.imgWait);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "iTunesMediaDetailsForm";
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Media details information";
			this.copyMenus.ResumeLayout(false);
			((ISupportInitialize)this.imgWait).EndInit();
			base.ResumeLayout(false);
		}
		/// <summary>
		/// The track whose details are listed; set in the constructor before OnLoad reads it.
		/// </summary>
		private ItunesTrack media;
		public iTunesMediaDetailsForm(ItunesTrack track)
		{
			this.InitializeComponent();
			this.media = track;
			// Localized captions replace the designer's English defaults; each second argument
			// repeats the English text.
			base.Text = ML.GetText("INF_InformationEx", "Informations");
			this.btnClose.Text = ML.GetText("INF_Close", "Close");
			this.nameColumn.Text = ML.GetText("INF_NameEx", "Name");
			this.valueColumn.Text = ML.GetText("INF_Value", "Value");
			this.btnCopy.Text = ML.GetText("INF_Copy", "Copy to clipboard");
		}
		protected override void OnLoad(EventArgs eventArgs_0)
		{
			base.OnLoad(eventArgs_0);
			// The title label shows the track title; AutoEllipsis shortens long titles to fit the
			// label.
			this.labDeviceName.Text = this.media.GetTitle();
			if (!isConverter)
			{
                this.imgWait.Visible = true;
                // Analysis does file I/O, so it runs off the UI thread; the wait image stays
                // visible until ShowMediaInfo hides it.
                ThreadPool.QueueUserWorkItem(new WaitCallback(this.LoadMediaInfo));
			}
			else
			{
				this.ShowBasicDetails();
			}
		}
		/// <summary>
		/// Fills the list synchronously with no file access: path, format, size, length and the
		/// added date come from the track, and most other rows are placeholders.
		/// </summary>
		private void ShowBasicDetails()
		{
			this.imgWait.Visible = false;
			GListViewItem gListViewItem = this.detailList.Items.Add(ML.GetText("INF_MediaPath", "Path"));
			gListViewItem.SubItems.Add(this.media.GetDescription());
			// The icon lookup supplies only the file type's display name, which is shown after the
			// extension in the Format row.
			FileIconInfo iconInfo = FileTypeRegistry.GetIcon("." + System.IO.Path.GetExtension(this.media.GetDescription()), IconSize.Large, false);
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Format", "Format"));
			gListViewItem.SubItems.Add(System.IO.Path.GetExtension(this.media.GetDescription()) + " (" + iconInfo.DisplayName() + ")");
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_MediaFileSize", "File Size"));
			gListViewItem.SubItems.Add(DpiScaler.FormatSize(this.media.GetTrackNumber()));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_TimeLength", "Time Length"));
			gListViewItem.SubItems.Add(DpiScaler.smethod_11(this.media.GetPlayCount()));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_MediaBitrate", "Bitrate"));
			gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_VideoFormat", "Video Format"));
			gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Resolution", "Resolution"));
			gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Ratio", "Ratio"));
			gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_FrameRate", "Frame Rate"));
			gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_SampleRate", "Sample Rate"));
			gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Channels", "Channels"));
			gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_AudioFormat", "Audio Format"));
			gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Channels", "Channels"));
			gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_SampleRate", "Sample Rate"));
			gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Album", "Album"));
			// Album and Artist fall back to the "Unknown" text when their getter returns null or
			// an empty string.
			if (!string.IsNullOrEmpty(this.media.GetGenre()))
			{
				gListViewItem.SubItems.Add(this.media.GetGenre());
			}
			else
			{
				gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			}
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Track", "Track"));
			gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Artist", "Artist"));
			if (!string.IsNullOrEmpty(this.media.GetFormat()))
			{
				gListViewItem.SubItems.Add(this.media.GetFormat());
			}
			else
			{
				gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			}
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Genre", "Genre"));
			gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Year", "Year"));
			gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Channels", "Channels"));
			gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_SampleRate", "Sample Rate"));
			gListViewItem.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
			gListViewItem = this.detailList.Items.Add(ML.GetText("INF_CreateTime", "Added Date"));
			// DateTime.MinValue is read as "no date" and shown as Unknown; any other value uses
			// the default ToString format.
			gListViewItem.SubItems.Add((!(this.media.GetModified() == DateTime.MinValue)) ? this.media.GetModified().ToString() : ML.GetText("INF_Unknown", "Unknown"));
		}
		/// <summary>
		/// Runs on a thread-pool thread. Any exception while opening or analyzing the file is
		/// traced and swallowed, which leaves oMediaInfo null. ShowMediaInfo is therefore always
		/// scheduled, even on failure, and still lists the track-based rows.
		/// </summary>
		private void LoadMediaInfo(object state)
		{
            IMediaInfo oMediaInfo = null;
            try
            {
                string fileName = System.IO.Path.GetFileName(media.GetDescription());
                using (System.IO.Stream stream = new MediaStream(System.IO.File.OpenRead(media.GetDescription())))
                {
                    // Position is saved before CreateArtworkWriter reads the stream and restored
                    // afterwards, so the stream is left where it started.
                    long position = stream.Position;
                    tabMediaInfo = this.CreateArtworkWriter(fileName, stream);
                    stream.Position = position;
                    if (stream != null)
                    {
                        IMediaAnalyzer mediaTagFile = null;
                        try
                        {
                            mediaTagFile = MediaAnalyzerFactory.Create();
                            // The analyzer reads the file by path, independently of the open
                            // stream.
                            IMediaInfo mediaInfo = mediaTagFile.Analyze(media.GetDescription(), ReadMode.Default, AnalysisKind.All);
                            if(mediaInfo != null)
                            {
                                // The analyzer result is wrapped in an adapter before being passed
                                // to ObjectReleaser.a; the adapter is what reaches ShowMediaInfo.
                                oMediaInfo = new AnalysisResultAdapter(mediaInfo);
                                ObjectReleaser.a(mediaInfo);
                            }
                        }
                        catch(Exception ex)
                        {
                            System.Diagnostics.Trace.Write(ex.Message);
                        }
                        finally
                        {
                            ObjectReleaser.a(mediaTagFile);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                System.Diagnostics.Trace.Write(ex.Message);
            }
			base.SafeInvoke(new WaitCallback(this.ShowMediaInfo), new object[]
			{
				oMediaInfo
            });
			
		}
		/// <summary>
		/// state is the IMediaInfo from LoadMediaInfo, or null. BeginUpdate/EndUpdate around the
		/// row additions batch the list's redraw. The finally block also hides the wait image, so
		/// it disappears even if adding a row throws.
		/// </summary>
		private void ShowMediaInfo(object state)
		{
			IMediaInfo mediaInfo = (IMediaInfo)state;
			this.detailList.BeginUpdate();
			try
			{
				GListViewItem gListViewItem = this.detailList.Items.Add(ML.GetText("INF_MediaPath", "Path"));
				gListViewItem.SubItems.Add(this.media.GetDescription());
				FileIconInfo iconRet = FileTypeRegistry.GetIcon('.' + System.IO.Path.GetExtension(this.media.GetDescription()), IconSize.Large, false);
				gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Format", "Format"));
				gListViewItem.SubItems.Add(System.IO.Path.GetExtension(this.media.GetDescription()) + " (" + iconRet.DisplayName() + ")");
				gListViewItem = this.detailList.Items.Add(ML.GetText("INF_MediaFileSize", "File Size"));
				gListViewItem.SubItems.Add(DpiScaler.FormatSize(this.media.GetTrackNumber()));
				gListViewItem = this.detailList.Items.Add(ML.GetText("INF_TimeLength", "Time Length"));
				// The value is divided by 1000 and treated as seconds; for example, 215000 gives
				// 215 seconds, shown as 00:03:35.
				gListViewItem.SubItems.Add(TimeSpan.FromSeconds(this.media.GetPlayCount() / 1000).ToString());
				gListViewItem = this.detailList.Items.Add(ML.GetText("INF_MediaBitrate", "Bitrate"));
				gListViewItem.SubItems.Add(this.media.GetTempo().ToString() + "kbps");
				gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Album", "Album"));
				gListViewItem.SubItems.Add(this.media.GetGenre());
				gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Track", "Track"));
				gListViewItem.SubItems.Add(this.media.GetDiscNumber().ToString());
				gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Artist", "Artist"));
				gListViewItem.SubItems.Add(this.media.GetFormat());
				gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Genre", "Genre"));
				gListViewItem.SubItems.Add(this.media.GetAlbum());
				gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Year", "Year"));
				gListViewItem.SubItems.Add(this.media.GetVolume().ToString());
				string text = string.Empty;
				// Video and audio rows are added only when the analysis succeeded and reported the
				// matching stream; a null result leaves just the track-based rows.
				if (mediaInfo != null)
				{
					VideoStreamInfo2 videoInfo = mediaInfo.GetVideoStream();
					if (videoInfo != null)
					{
						gListViewItem = this.detailList.Items.Add(ML.GetText("INF_VideoFormat", "Video Format"));
						// An empty codec name adds no value, which leaves the Video Format row
						// with only its name; copying such a row yields an empty value.
						if (!string.IsNullOrEmpty(((ICodecInfo)videoInfo).GetFormat()))
						{
							gListViewItem.SubItems.Add(((ICodecInfo)videoInfo).GetFormat());
						}
						gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Resolution", "Resolution"));
						// For example, 1920 and 1080 give "1920 X 1080". The Ratio row shows the
						// Numerator and Denominator of a Fraction2 built from the same width and
						// height.
						text = string.Format("{0} X {1}", videoInfo.GetWidth(), videoInfo.GetHeight());
						Fraction2 ratio = new Fraction2(videoInfo.GetWidth(), videoInfo.GetHeight());
						gListViewItem.SubItems.Add(text);
						gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Ratio", "Ratio"));
						string text2 = string.Empty;
						text2 = string.Format("{0} : {1}", ratio.Numerator.ToString(), ratio.Denominator.ToString());
						gListViewItem.SubItems.Add(text2);
						gListViewItem = this.detailList.Items.Add(ML.GetText("INF_FrameRate", "Frame Rate"));
						string text3 = string.Empty;
						// Any exception from reading or formatting the frame rate is ignored, and
						// the row is added with an empty value.
						try
						{
							text3 = this.FormatFrameRate(videoInfo.GetFrameRate()) + " fps";
						}
						catch (Exception)
						{
						}
						gListViewItem.SubItems.Add(text3);
					}
					AudioStreamInfo audioInfo = mediaInfo.GetAudioStream();
					if (audioInfo != null)
					{
						gListViewItem = this.detailList.Items.Add(ML.GetText("INF_Channels", "Channels"));
						gListViewItem.SubItems.Add(audioInfo.GetChannels().ToString());
						gListViewItem = this.detailList.Items.Add(ML.GetText("INF_SampleRate", "Sample Rate"));
						// The sample rate is divided by 1000, so 48000 is shown as "48 KHz".
						gListViewItem.SubItems.Add(audioInfo.GetSampleRate() / 1000 + " KHz");
					}
				}
				gListViewItem = this.detailList.Items.Add(ML.GetText("INF_CreateTime", "Added Date"));
				// Unlike ShowBasicDetails, the date here always uses the yyyy-MM-dd format and has
				// no MinValue check.
				gListViewItem.SubItems.Add(this.media.GetModified().ToString("yyyy-MM-dd"));
			}
			finally
			{
				this.detailList.EndUpdate();
				this.imgWait.Visible = false;
			}
		}
		/// <summary>
		/// Formats with at most two decimals when the rate has a fractional part, and with default
		/// formatting otherwise. For example, 23.976 gives "23.98", 25.0 gives "25", and -29.97
		/// gives "-29.97" because the fraction is taken from the absolute value. Both formats
		/// follow the current culture's decimal separator.
		/// </summary>
		private string FormatFrameRate(double frameRate)
		{
			string result = string.Empty;
			double num = Math.Abs(frameRate) - Math.Truncate(Math.Abs(frameRate));
			if (num > 0.0)
			{
				result = frameRate.ToString("0.##");
			}
			else
			{
				result = frameRate.ToString();
			}
			return result;
		}
		/// <summary>
		/// Copies the selected rows, or every row when nothing is selected, as one "Name:\tValue"
		/// line per row. A row without a value sub-item copies an empty value.
		/// </summary>
		private void btnCopy_Click(object sender, EventArgs e)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            System.Collections.ICollection selectedItems;
			if (this.detailList.SelCount > 0)
			{
				selectedItems = this.detailList.SelectedItems;
			}
			else
			{
				selectedItems = this.detailList.Items;
			}
            foreach (GListViewItem current in selectedItems)
            {
                stringBuilder.AppendLine(string.Format("{0}:\t{1}", current.Text, (current.SubItems.Count >= 2) ? current.SubItems[1].Text : string.Empty));
            }
			// An empty list produces no text, so the clipboard is left untouched rather than
			// cleared.
			if (stringBuilder.Length > 0)
			{
				Clipboard.SetText(stringBuilder.ToString());
			}
		}
		private void detailList_KeyDown(object sender, KeyEventArgs e)
		{
			// The modifier test masks for Control only, so Ctrl+Shift+A also selects all rows.
			if (e.KeyCode == Keys.A && (e.Modifiers & Keys.Control) == Keys.Control)
			{
				this.detailList.SelectAll();
			}
		}
		/// <summary>
		/// Wraps the file name and open stream in a MediaStreamSource and creates an ArtworkWriter
		/// from it. A failure is traced and returns null instead of throwing into LoadMediaInfo.
		/// </summary>
		private ArtworkWriter CreateArtworkWriter(string fileName, System.IO.Stream stream)
		{
			MediaStreamSource source = new MediaStreamSource(fileName, stream);
			ArtworkWriter result;
			try
			{
				result = ArtworkWriter.Create(source);
			}
			catch (System.Exception ex)
			{
				System.Diagnostics.Trace.WriteLine("CreateMetaTagFile Error:" + ex.Message);
				result = null;
			}
			return result;
		}
	}
}
