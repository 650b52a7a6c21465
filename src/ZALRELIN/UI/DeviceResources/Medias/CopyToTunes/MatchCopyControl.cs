using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NewTunesGo.DeviceManagerUI;
using NewTunesGo.RebuildiTunes;
using WUL.Localization;
using ZALRELIN.Device;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>
    /// Copies a device's media into the library: every song and video of the device with the
    /// device playlists it is in. Media the library already has are not copied again, only added
    /// to their playlists (ExportToDeviceTask2 matches them). Close is raised by the Close button.
    /// </summary>
    public class MatchCopyControl : RebuildiTunesBasePage
    {
        private readonly Label labInfo = new Label();
        private readonly ProgressBar progress = new ProgressBar();
        private readonly Button btnStart = new Button();
        private readonly Button btnClose = new Button();
        private Device3 device;
        private ExportToDeviceTask2 task;

        public MatchCopyControl()
        {
            Panel panel = new Panel { Dock = DockStyle.Fill };
            labInfo.SetBounds(16, 16, 600, 60);
            progress.SetBounds(16, 84, 600, 20);
            btnStart.SetBounds(420, 120, 96, 28);
            btnClose.SetBounds(520, 120, 96, 28);
            btnStart.Text = ML.GetText("INF_Start", "Start");
            btnClose.Text = ML.GetText("INF_Close", "Close");
            btnStart.Click += (s, e) => StartCopy();
            btnClose.Click += (s, e) => Close?.Invoke(this, EventArgs.Empty);
            panel.Controls.AddRange(new Control[] { labInfo, progress, btnStart, btnClose });
            Controls.Add(panel);
            panel.BringToFront();
        }

        public event EventHandler Close;

        /// <summary>
        /// False while a copy runs.
        /// </summary>
        public bool IsCanClose()
        {
            ExportStatusType status = task == null ? ExportStatusType.Finished : ((IExportTask)task).imethod_6();
            return status == ExportStatusType.Finished || status == ExportStatusType.Cancel || status == ExportStatusType.Faild;
        }

        /// <summary>
        /// Takes the device to copy from and shows what it holds.
        /// </summary>
        public void RefreshDeviceAppInfo(Device3 device)
        {
            this.device = device;
            if (device == null)
            {
                labInfo.Text = ML.GetText("INF_NoDevice", "Connect a device.");
                btnStart.Enabled = false;
                return;
            }
            labInfo.Text = string.Format(ML.GetText("INF_MatchCopyInfo", "{0} holds {1} media. Those the library lacks are copied into it, with their playlists."), device.c().DisplayName, device.n().n().Count + device.o().n().Count);
            btnStart.Enabled = IsCanClose();
        }

        /// <summary>
        /// The copy list: each device media once, with the device playlists it is in; the media of
        /// a playlist in its order (the copy adds each media to its playlists as it comes), the
        /// others after them.
        /// </summary>
        public static List<ExportMediaItem> CollectDeviceMedia(Device3 device, string folder)
        {
            Dictionary<object, ExportMediaItem> items = new Dictionary<object, ExportMediaItem>();
            foreach (DeviceLibrary library in new DeviceLibrary[] { device.n(), device.o() })
            {
                foreach (MediaItem2 media in library.n())
                {
                    object id = ((IItemIdentity)media).b();
                    if (!items.ContainsKey(id))
                    {
                        items.Add(id, new ExportMediaItem(media, folder, Priority.Normal, string.Empty));
                    }
                }
            }
            List<ExportMediaItem> ordered = new List<ExportMediaItem>();
            foreach (DevicePlaylist2 playlist in device.n().p())
            {
                foreach (PlaylistEntry entry in playlist.g())
                {
                    ExportMediaItem item;
                    if (items.TryGetValue(entry.s(), out item) && !item.InPlaylists.ContainsKey(playlist.d1()))
                    {
                        item.InPlaylists.Add(playlist.d1(), MediaCategoryType.Playlist);
                        ordered.Add(item);
                    }
                }
            }
            return ordered.Union(items.Values).ToList();
        }

        /// <summary>
        /// Puts the tracks of each rebuilt playlist in its device playlist's order, where the copy
        /// added each track to all its playlists at once, in the copy list's order.
        /// </summary>
        private static void SortPlaylists(Device3 device, List<ExportMediaItem> items)
        {
            FileLibrary library = LibraryService.smethod_1();
            foreach (DevicePlaylist2 devicePlaylist in device.n().p())
            {
                Playlist2 playlist = library.ListAll().FirstOrDefault(p => p.method_0() == devicePlaylist.d1());
                if (playlist == null)
                {
                    continue;
                }
                List<int> ordered = new List<int>();
                foreach (PlaylistEntry entry in devicePlaylist.g())
                {
                    ExportMediaItem item = items.FirstOrDefault(i => ((IItemIdentity)i.Media).b().Equals(entry.s()));
                    // The copy keeps a device media's size as its track's number, as the copy's match reads it.
                    ItunesTrack track = item == null ? null : playlist.method_18().Select(i => library.GetAt(i.Id)).FirstOrDefault(t => t != null && t.GetTrackNumber() == ((MediaInfo)item.Media).bw());
                    if (track != null && !ordered.Contains(track.GetId()))
                    {
                        ordered.Add(track.GetId());
                    }
                }
                // The device playlist's tracks take the places they hold, in the device's order; the others keep theirs.
                List<int> ids = playlist.method_18().Select(i => i.Id).ToList();
                int next = 0;
                ids.ForEach(playlist.Remove);
                ids.ForEach(id => playlist.Add(ordered.Contains(id) ? ordered[next++] : id));
                LibraryService.smethod_10(playlist);
            }
        }

        private void StartCopy()
        {
            if (device == null || !IsCanClose())
            {
                return;
            }
            string folder = ITunesLibraryHelper.MediaFolder();
            List<ExportMediaItem> items = CollectDeviceMedia(device, folder);
            btnStart.Enabled = false;
            // The task takes its items out of the list it is given; the sort after it reads them.
            task = new ExportToDeviceTask2(device, items.ToList(), folder);
            task.AddProgressChangedHandler((current, total) => SafeInvoke(new MethodInvoker(() =>
            {
                progress.Maximum = Math.Max(1, total);
                progress.Value = Math.Min(progress.Maximum, current);
            })));
            task.AddStatusChangedHandler(status => SafeInvoke(new MethodInvoker(() =>
            {
                if (status == ExportStatusType.Finished || status == ExportStatusType.Cancel || status == ExportStatusType.Faild)
                {
                    labInfo.Text = string.Format(ML.GetText("INF_MatchCopyDone", "Done: {0} of {1} media copied or matched."), ((IExportTask)task).imethod_3(), ((IExportTask)task).imethod_1());
                    btnStart.Enabled = true;
                    SortPlaylists(device, items);
                    // The library page reads the copied tracks and playlists again.
                    NewTunesGo.NewNavigate.MusicLibraryNavigateControl.Instance.method_12();
                }
            })));
            ((IExportTask)task).imethod_19((s, e) => ((IExportTask)task).RunExport());
            task.Start();
        }
    }
}
