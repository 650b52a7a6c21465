/*
 * Shows a dialog that lists the details of one media item as name and value rows, and lets the
 * user copy them. In converter mode the list is filled at once from what the item itself reports,
 * and most values read Unknown. Otherwise LoadMediaInfo runs on a thread-pool thread, reads tags
 * into tabMediaInfo, runs a media analyzer and hands the result to RefreshInfo through SafeInvoke.
 * RefreshInfo builds the rows from the item and, when analysis succeeded, from the analyzer and
 * tag data, then hides the wait image. The copy button, its context-menu twin and Ctrl+A act on
 * whatever rows are present.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.Common;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;
using System.IO;

#endregion

namespace ZALRELIN.UI.DeviceResources.Musics
{
    public partial class MediaDetailsForm : GHostForm
    {
        /// <summary>
        /// Item being described, and the source of every row. It is cast to MediaFile2, MediaInfo,
        /// AudioInfo or DeviceSong as each row needs, and each cast throws if the item does not
        /// derive from that type.
        /// </summary>
        MediaItem2 media;
        /// <summary>
        /// Set only by the second constructor; the one-argument constructor leaves it null.
        /// </summary>
        Device3 curDevice;
        /// <summary>
        /// Tag reader written by LoadMediaInfo before it queues RefreshInfo, which reads Track,
        /// Genre and Year from it. It stays null when CreateMetaTagFile fails or converter mode is
        /// used.
        /// </summary>
        ArtworkWriter tabMediaInfo;
        /// <summary>
        /// Selects the synchronous path in OnLoad, which does no analysis; false unless the second
        /// constructor is given true.
        /// </summary>
        private bool isConverter;

        /// <summary>
        /// Builds the controls before storing the item, so OnLoad finds detailList and
        /// labDeviceName ready; a form made this way takes the background analysis path.
        /// </summary>
        public MediaDetailsForm(MediaItem2 media)
        {
            InitializeComponent();

            this.media = media;
        }
        /// <summary>
        /// Chains to the one-argument constructor first, then records the device and mode.
        /// </summary>
        public MediaDetailsForm(MediaItem2 media,Device3 curDevice,bool isConverter = false)
            : this(media)
        {
            this.curDevice = curDevice;
            this.isConverter = isConverter;
        }

        protected override void OnLoad(EventArgs eventArgs)
        {
            base.OnLoad(eventArgs);

            // Replaces the designer's placeholder title and heading. The heading joins d1() and
            // bo() with a dot; bo() is the same value used below as the format and the icon
            // extension.
            Text = ML.GetText("INF_InformationEx", "Informations");
            labDeviceName.Text = ((NamedItem)media).d1().ToString()+'.'+((MediaFile2)media).bo();
            // Only the analysis path shows the wait image, since the converter path fills the list
            // before OnLoad returns.
            if (!isConverter)
            {
                imgWait.Visible = true;
                // Opening the stream and analysing it can be slow, so this work runs off the UI
                // thread while imgWait shows.
                ThreadPool.QueueUserWorkItem(new WaitCallback(LoadMediaInfo));
            }
            else
            {
                LoadConverterMediaInfo();
            }
        }
        /// <summary>
        /// Fills every row without opening the file: path, format, size and duration come from the
        /// item, and most other rows show Unknown. Video and audio items each add their own rows;
        /// any other MediaType gets only the common rows plus Added Date.
        /// </summary>
        private void LoadConverterMediaInfo()
        {
            imgWait.Visible = false;
            GListViewItem item = detailList.Items.Add(ML.GetText("INF_MediaPath", "Path"));
            item.SubItems.Add(((MediaFile2)media).bn());
            // The format row pairs bo() with the display name the file type registry gives for
            // that extension.
            FileIconInfo formatInfo = FileTypeRegistry.GetIcon("." + ((MediaFile2)media).bo(), IconSize.Large,false);
            item = detailList.Items.Add(ML.GetText("INF_Format", "Format"));
            item.SubItems.Add(((MediaFile2)media).bo() + " (" + formatInfo.DisplayName() + ")");
            item = detailList.Items.Add(ML.GetText("INF_MediaFileSize", "File Size"));
            item.SubItems.Add(DpiScaler.FormatSize(((MediaInfo)media).bw()));
            item = detailList.Items.Add(ML.GetText("INF_TimeLength", "Time Length"));
            // Duration is shown as the item reports it; this mode has no analysis to fall back on.
            item.SubItems.Add(DpiScaler.smethod_11(media.GetDuration()));
            item = detailList.Items.Add(ML.GetText("INF_MediaBitrate", "Bitrate"));
            item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
            if (((MediaInfo)media).bv() == MediaType.Video)
            {
                item = detailList.Items.Add(ML.GetText("INF_VideoFormat", "Video Format"));
                item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                item = detailList.Items.Add(ML.GetText("INF_Resolution", "Resolution"));
                item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                item = detailList.Items.Add(ML.GetText("INF_Ratio", "Ratio"));
                item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                item = detailList.Items.Add(ML.GetText("INF_FrameRate", "Frame Rate"));
                item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                item = detailList.Items.Add(ML.GetText("INF_SampleRate", "Sample Rate"));
                item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                item = detailList.Items.Add(ML.GetText("INF_Channels", "Channels"));
                item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                item = detailList.Items.Add(ML.GetText("INF_AudioFormat", "Audio Format"));
                item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                item = detailList.Items.Add(ML.GetText("INF_Channels", "Channels"));
                item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                item = detailList.Items.Add(ML.GetText("INF_SampleRate", "Sample Rate"));
                item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
            }
            else if (((MediaInfo)media).bv() == MediaType.Audio)
            {
                item = detailList.Items.Add(ML.GetText("INF_Album", "Album"));
                // Casting through object to DeviceSong compiles whatever the static type is, but
                // throws at runtime unless media is a DeviceSong. Album and artist fall back to
                // Unknown when null or empty.
                if (!string.IsNullOrEmpty((((AudioInfo)(DeviceSong)(object)media).b3())))
                {
                    item.SubItems.Add( ((AudioInfo)(DeviceSong)(object)media).b3());
                }
                else
                {
                    item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                }
                item = detailList.Items.Add(ML.GetText("INF_Track", "Track"));
                item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                item = detailList.Items.Add(ML.GetText("INF_Artist", "Artist"));
                if (!string.IsNullOrEmpty((((AudioInfo)(DeviceSong)(object)media).b1())))
                {
                    item.SubItems.Add(((AudioInfo)(DeviceSong)(object)media).b1());
                }
                else
                {
                    item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                }
                item = detailList.Items.Add(ML.GetText("INF_Genre", "Genre"));
                item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                item = detailList.Items.Add(ML.GetText("INF_Year", "Year"));
                item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                item = detailList.Items.Add(ML.GetText("INF_Channels", "Channels"));
                item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                item = detailList.Items.Add(ML.GetText("INF_SampleRate", "Sample Rate"));
                item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
            }
            // A creation time of DateTime.MinValue is taken as unknown and shown as Unknown;
            // RefreshInfo leaves the cell empty in the same case.
            item = detailList.Items.Add(ML.GetText("INF_CreateTime", "Added Date"));
            item.SubItems.Add(media.GetCreatedTime() == DateTime.MinValue ? ML.GetText("INF_Unknown", "Unknown") : media.GetCreatedTime().ToString());
        }
        /// <summary>
        /// Worker-thread body. Any failure is only traced and leaves mediaInfo null, and
        /// RefreshInfo is queued in every case, so the wait image is hidden even when nothing could
        /// be read.
        /// </summary>
        private void LoadMediaInfo(object state)
        {
            IMediaInfo mediaInfo = null;
            try
            {
                // Keeps only the file name part of bn(); it names the stream for tag reading and
                // is what the analyzer is given.
                string extName = Path.GetFileName(((MediaFile2)media).bn());

                using (Stream stream = new MediaStream(media.OpenStream(IMediaLocator.Read, FileOptions.RandomAccess)))
                {
                    // The position is saved before tag reading and restored after it, so the
                    // stream is back where it was opened however far CreateMetaTagFile read.
                    long position = stream.Position;
                    // Written to the field rather than a local because RefreshInfo reads it later,
                    // after this method has queued it.
                    tabMediaInfo = this.CreateMetaTagFile(extName, stream);
                    stream.Position = position;

                    if (stream != null)
                    {
                        IMediaAnalyzer analyzer = null;
                        try
                        {
                            try
                            {
                                analyzer = MediaAnalyzerFactory.Create();
                                // Asks the analyzer for hash codes and the video display aspect
                                // ratio on top of default reading.
                                IMediaInfo parser = analyzer.Analyze(extName, ReadMode.Default, (AnalysisKind.HashCode | AnalysisKind.VideoHashCode
                                                                                | AnalysisKind.VideoDisplayAspectRatio));
                                if (parser != null)
                                {
                                    // The parser is wrapped and then released through
                                    // ObjectReleaser.a right away; the analyzer is released in the
                                    // finally block whether analysis succeeded or threw.
                                    mediaInfo = new AnalysisResultAdapter(parser);
                                    ObjectReleaser.a(parser);
                                }
                            }
                            catch (Exception ex)
                            {
                                System.Diagnostics.Trace.Write(ex.Message);
                            }
                        }
                        finally
                        {
                            ObjectReleaser.a(analyzer);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.Write(ex.Message);
            }

            // mediaInfo is null when opening, analysing or wrapping failed, and RefreshInfo then
            // adds only the rows that need no analysis.
            SafeInvoke(new WaitCallback(RefreshInfo), mediaInfo);
        }
        /// <summary>
        /// Adds rows in a fixed order: path, format, size and time first, then bitrate and
        /// type-specific rows only when analysis succeeded, then Added Date. BeginUpdate and the
        /// EndUpdate in finally batch the redraw, and the wait image is hidden even if adding a row
        /// throws.
        /// </summary>
        private void RefreshInfo(object state)
        {
            IMediaInfo mediaInfo = (IMediaInfo)state;
            detailList.BeginUpdate();
            try
            {
                GListViewItem item = detailList.Items.Add(ML.GetText("INF_MediaPath", "Path"));
                item.SubItems.Add(((MediaFile2)media).bn());

                FileIconInfo formatInfo = FileTypeRegistry.GetIcon("." + ((MediaFile2)media).bo(), IconSize.Large,false);
                item = detailList.Items.Add(ML.GetText("INF_Format", "Format"));
                item.SubItems.Add(((MediaFile2)media).bo() + " (" + formatInfo.DisplayName() + ")");
                item = detailList.Items.Add(ML.GetText("INF_MediaFileSize", "File Size"));
                item.SubItems.Add(DpiScaler.FormatSize(((MediaInfo)media).bw()));
                // When the item reports a duration of zero or less and analysis exists, the
                // analyzer's e() is used instead; without analysis the non-positive value is shown
                // as is.
                double length = media.GetDuration();
                if (length <= 0 && mediaInfo != null)
                {
                    length = mediaInfo.e();
                }
                item = detailList.Items.Add(ML.GetText("INF_TimeLength", "Time Length"));
                item.SubItems.Add(DpiScaler.smethod_11(length));


                VideoStreamInfo2 videoStream;
                uint year;
                AudioStreamInfo audioStream;
                int channels;
                int sampleRate;
                string resolution = string.Empty;


                if (mediaInfo != null)
                {
                    item = detailList.Items.Add(ML.GetText("INF_MediaBitrate", "Bitrate"));
                    // Bitrate is divided by 1000 and formatted with at most one decimal, so 128000
                    // shows as 128 kbps.
                    item.SubItems.Add((mediaInfo.GetBitrate() / 1000).ToString("0.#") + " kbps");

                    if (((MediaInfo)media).bv() == MediaType.Video)
                    {
                        videoStream = mediaInfo.GetVideoStream();
                        if (videoStream != null)
                        {
                            item = detailList.Items.Add(ML.GetText("INF_VideoFormat", "Video Format"));
                            // An empty codec format leaves the Video Format row without a value
                            // cell, and btnCopy_Click then copies that row with an empty value.
                            if (!string.IsNullOrEmpty(((ICodecInfo)videoStream).GetFormat()))
                            {
                                item.SubItems.Add(((ICodecInfo)videoStream).GetFormat());
                            }
                            item = detailList.Items.Add(ML.GetText("INF_Resolution", "Resolution"));
                            resolution = string.Format("{0} X {1}", videoStream.GetWidth(), videoStream.GetHeight());

                            // The Ratio row prints this fraction's numerator and denominator. It
                            // is built from the same width and height as the resolution, so 1920 X
                            // 1080 feeds Fraction(1920, 1080).
                            Fraction sizeInfo = new Fraction(videoStream.GetWidth(), videoStream.GetHeight());


                            item.SubItems.Add(resolution);
                            item = detailList.Items.Add(ML.GetText("INF_Ratio", "Ratio"));
                            string ratio = string.Empty;
                            ratio = string.Format("{0} : {1}", sizeInfo.Numerator.ToString(), sizeInfo.Denominator.ToString());
                            item.SubItems.Add(ratio);
                            item = detailList.Items.Add(ML.GetText("INF_FrameRate", "Frame Rate"));
                            string framerate = string.Empty;
                            // A failure while reading or formatting the frame rate leaves that
                            // cell empty instead of stopping the rest of the list.
                            try
                            {
                                framerate = this.RoundFrameRate(videoStream.GetFrameRate()) + " fps";
                            }
                            catch (System.Exception ex)
                            { }
                            item.SubItems.Add(framerate);

                        }

                        // When the analyzer found an audio stream, a video file also lists it,
                        // with the same format, channel and sample rate rows.
                        audioStream = mediaInfo.GetAudioStream();
                        if (audioStream != null)
                        {
                            item = detailList.Items.Add(ML.GetText("INF_AudioFormat", "Audio Format"));
                            item.SubItems.Add(((ICodecInfo)audioStream).GetFormat());
                            item = detailList.Items.Add(ML.GetText("INF_Channels", "Channels"));
                            item.SubItems.Add(audioStream.GetChannels().ToString());
                            item = detailList.Items.Add(ML.GetText("INF_SampleRate", "Sample Rate"));
                            // Integer division truncates, so 44100 Hz shows as 44 KHz and 22050 Hz
                            // as 22 KHz.
                            sampleRate = audioStream.GetSampleRate() / 1000;
                            item.SubItems.Add(sampleRate.ToString() + " KHz");
                        }
                    }
                    else if (((MediaInfo)media).bv() == MediaType.Audio)
                    {
                        // Unlike the converter path, album and artist are read without an empty
                        // check, and media is cast straight to AudioInfo.
                        item = detailList.Items.Add(ML.GetText("INF_Album", "Album"));
                        item.SubItems.Add(((AudioInfo)media).b3());
                        audioStream = mediaInfo.GetAudioStream();
                        // When the analyzer found no audio stream, the Track, Artist, Genre, Year,
                        // Channels and Sample Rate rows are all skipped.
                        if (audioStream != null)
                        {
                            item = detailList.Items.Add(ML.GetText("INF_Track", "Track"));
                            // Track, Genre and Year come from the tag reader; when it is null
                            // those rows get no value cell.
                            if (tabMediaInfo != null)
                            {
                                item.SubItems.Add(Convert.ToString(tabMediaInfo.d().m()));
                            }
                            item = detailList.Items.Add(ML.GetText("INF_Artist", "Artist"));
                            item.SubItems.Add(((AudioInfo)media).b1());
                            item = detailList.Items.Add(ML.GetText("INF_Genre", "Genre"));
                            if (tabMediaInfo != null)
                            {
                                item.SubItems.Add(tabMediaInfo.d().GetGenre());
                            }
                            item = detailList.Items.Add(ML.GetText("INF_Year", "Year"));
                            // A year of 0 is taken as unset and leaves the cell empty.
                            if (tabMediaInfo != null && tabMediaInfo.d().l() != 0)
                            {
                                year = tabMediaInfo.d().l();
                                item.SubItems.Add(year.ToString());
                            }
                            item = detailList.Items.Add(ML.GetText("INF_Channels", "Channels"));
                            item.SubItems.Add(audioStream.GetChannels().ToString());
                            item = detailList.Items.Add(ML.GetText("INF_SampleRate", "Sample Rate"));
                            sampleRate = audioStream.GetSampleRate() / 1000;
                            item.SubItems.Add(sampleRate.ToString() + " KHz");
                        }
                    }
                }
                item = detailList.Items.Add(ML.GetText("INF_CreateTime", "Added Date"));
                if (media.GetCreatedTime() != DateTime.MinValue)
                {
                    item.SubItems.Add(media.GetCreatedTime().ToString());
                }
            }
            finally
            {
                detailList.EndUpdate();
                imgWait.Visible = false;
            }
        }
        /// <summary>
        /// Uses up to two decimals only when the value has a fractional part: 29.97002997 gives
        /// 29.97 and 23.976 gives 23.98, while 25.0 goes through plain ToString and gives 25.
        /// 25.001 also prints 25, because 0.## drops the zeros left after rounding. The fractional
        /// part is taken from the absolute value, so negative inputs follow the same rule.
        /// </summary>
        private string RoundFrameRate(double value)
        {
            string result = string.Empty;
            double absValue = Math.Abs(value);
            double absValue_intPart = Math.Truncate(absValue);
            double dif = absValue - absValue_intPart;
            if (dif > 0)
            {
                result = value.ToString("0.##");
            }
            else
            {
                result = value.ToString();
            }
            return result;
        }
        /// <summary>
        /// Serves both the Copy button and the context menu item. It copies the selected rows, or
        /// every row when none is selected, one per line as name, colon, tab and value, and a row
        /// with no value cell gets an empty value. The clipboard is left untouched when the list is
        /// empty.
        /// </summary>
        private void btnCopy_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            System.Collections.ICollection items;
            if (detailList.SelCount > 0)
            {
                items = detailList.SelectedItems;
            }
            else
            {
                items = detailList.Items;
            }
            foreach (GListViewItem item in items)
            {
                sb.AppendLine(string.Format("{0}:\t{1}", item.Text, item.SubItems.Count >= 2 ? item.SubItems[1].Text : string.Empty));
            }
            if (sb.Length > 0)
                Clipboard.SetText(sb.ToString());
        }

        /// <summary>
        /// Ctrl+A selects every row for copying. The test only checks that Control is held, so
        /// Ctrl+Shift+A and Ctrl+Alt+A also match.
        /// </summary>
        private void detailList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.A && (e.Modifiers & Keys.Control) == Keys.Control)
            {
                detailList.SelectAll();
            }
        }
        /// <summary>
        /// Wraps the name and stream into a MediaStreamSource for ArtworkWriter.Create. Any
        /// exception is traced and turned into null, which RefreshInfo checks before each tag read.
        /// </summary>
        private ArtworkWriter CreateMetaTagFile(string filename, Stream stream)
        {
            MediaStreamSource mediaInfoFileDescriptor = new MediaStreamSource(filename, stream);
            try
            {
                return ArtworkWriter.Create( mediaInfoFileDescriptor);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("CreateMetaTagFile Error:" + ex.Message);
                return null;
            }
        }
    }

}
