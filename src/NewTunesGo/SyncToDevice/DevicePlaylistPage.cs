using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NewTunesGo.DeviceManagerUI;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Device;

namespace NewTunesGo.SyncToDevice
{
    /// <summary>
    /// The left page of a device: one row per media category (music, videos) and per playlist,
    /// each with its count and a check box that selects all its media for export. The device's
    /// media are read in the background when the device is set.
    /// </summary>
    public class DevicePlaylistPage : GUserControl
    {
        private readonly GLabel labTitle;
        private readonly GPhotoView lvDeviceList;
        private readonly ContextMenuStrip menu;
        private readonly ToolStripMenuItem miNewPlaylist;
        private readonly ToolStripMenuItem miDeletePlaylist;
        private readonly ToolStripMenuItem miExportPC;
        private readonly ToolStripMenuItem miExportToiTunes;
        private Device3 device;
        private Dictionary<MediaItem2, bool> allMedias = new Dictionary<MediaItem2, bool>();
        private int loading;

        public DevicePlaylistPage()
        {
            labTitle = new GLabel { Dock = DockStyle.Top, Height = 32, Padding = new Padding(12, 0, 0, 0), TextAlign = ContentAlignment.MiddleLeft, Font = new Font("Segoe UI", 14f, FontStyle.Bold, GraphicsUnit.Pixel), ForeColor = Color.FromArgb(81, 81, 81) };
            lvDeviceList = new GPhotoView { Dock = DockStyle.Fill, CheckBoxes = true, FixedItemSize = 40, BorderStyle = BorderStyle.None, View = View.Details, AllowDrop = true, HeaderStyle = ColumnHeaderStyle.None };
            foreach (int width in new[] { 31, 34, 139, 68, 21 })
            {
                lvDeviceList.Columns.Add(new WUL.Ctrls.GHeader.GHeaderItem { Width = width });
            }
            miNewPlaylist = new ToolStripMenuItem(string.Empty, null, (s, e) => NewPlaylist());
            miDeletePlaylist = new ToolStripMenuItem(string.Empty, null, (s, e) => DeleteSelectedPlaylist());
            miExportPC = new ToolStripMenuItem(string.Empty, null, (s, e) => exportPC?.Invoke(this, e));
            miExportToiTunes = new ToolStripMenuItem(string.Empty, null, (s, e) => exportToiTunes?.Invoke(this, e));
            menu = new ContextMenuStrip { ShowImageMargin = false };
            menu.Items.AddRange(new ToolStripItem[] { miNewPlaylist, miDeletePlaylist, miExportPC, miExportToiTunes });
            menu.Opening += OnMenuOpening;
            lvDeviceList.ContextMenuStrip = menu;
            lvDeviceList.ItemCheck += OnItemCheck;
            lvDeviceList.DoubleClick += (s, e) => ShowMedias(SelectedItem);
            lvDeviceList.DragEnter += OnDragEnter;
            lvDeviceList.DragDrop += OnDragDrop;
            lvDeviceList.DragStart += OnDragStart;
            GControls.Add(lvDeviceList);
            GControls.Add(labTitle);
            labTitle.Text = ML.GetText("INF_Playlists", "Playlists");
            Size = new Size(320, 480);
        }

        public event ClassItemAction OnShowPlaylistMedias;

        public event FilesTransferHandler OnDragDropNotify;

        public event EventHandler LoadDeviceDataFinishedNotify;

        public event GCustomListSelectItemHandler lvDeviceList_SelectItem;

        public event StringActionHandler DragdropCallBackHandler;

        private event EventHandler exportPC;

        private event EventHandler exportToiTunes;

        public event EventHandler miExportPC_Click
        {
            add { exportPC += value; }
            remove { exportPC -= value; }
        }

        public event EventHandler miExportToiTunes_Click
        {
            add { exportToiTunes += value; }
            remove { exportToiTunes -= value; }
        }

        public event EventHandler BeginLoadData;

        public event EventHandler EndLoadData;

        public event IntActionHandler UpdateLoadProgress;

        public event EventHandler NotifyUpdateExportButtonStateHandler;

        /// <summary>
        /// The device shown; setting another one reads its media and playlists.
        /// </summary>
        public Device3 Device
        {
            get { return device; }
            set
            {
                if (device != value)
                {
                    device = value;
                    lvDeviceList.Items.Clear();
                    method_33(true);
                }
            }
        }

        public int LoadDataPercentage { get; set; }

        /// <summary>
        /// Every media of the device, with whether it is picked for export.
        /// </summary>
        public Dictionary<MediaItem2, bool> AllMedias
        {
            get { return allMedias; }
        }

        /// <summary>
        /// The number of rows checked (wholly or partly).
        /// </summary>
        public int SelectItemsCount
        {
            get { return method_38().Count; }
        }

        public DevicePlaylistItem SelectedItem
        {
            get
            {
                DevicePlaylistItem item = lvDeviceList.SelectedItem as DevicePlaylistItem;
                return item ?? method_38().FirstOrDefault();
            }
        }

        /// <summary>
        /// Reads the device's media (in the background when reload is set) and rebuilds the rows.
        /// </summary>
        public void method_33(bool reload)
        {
            Device3 current = device;
            if (current == null)
            {
                lvDeviceList.Items.Clear();
                return;
            }
            if (!reload)
            {
                BuildRows(current, allMedias);
                return;
            }
            int ticket = Interlocked.Increment(ref loading);
            BeginLoadData?.Invoke(this, EventArgs.Empty);
            ThreadPool.QueueUserWorkItem(delegate
            {
                Dictionary<MediaItem2, bool> medias = new Dictionary<MediaItem2, bool>();
                try
                {
                    List<DeviceSong> songs = ReadMedias(current);
                    for (int i = 0; i < songs.Count; i++)
                    {
                        medias[songs[i]] = false;
                        LoadDataPercentage = (i + 1) * 100 / songs.Count;
                        if (UpdateLoadProgress != null && (i % 20 == 0 || i == songs.Count - 1))
                        {
                            SafeInvoke(UpdateLoadProgress, LoadDataPercentage);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.a(ex);
                }
                if (!IsDisposed && ticket == loading)
                {
                    SafeInvoke(new MethodInvoker(delegate
                    {
                        // Read again into the same map, which the rows read their media from.
                        allMedias.Clear();
                        foreach (KeyValuePair<MediaItem2, bool> media in medias)
                        {
                            allMedias.Add(media.Key, media.Value);
                        }
                        BuildRows(current, allMedias);
                        EndLoadData?.Invoke(this, EventArgs.Empty);
                        LoadDeviceDataFinishedNotify?.Invoke(this, EventArgs.Empty);
                    }));
                }
            });
        }

        /// <summary>
        /// A playlist's media changed (media were added to it): its row is counted again.
        /// </summary>
        public void OnPlaylistMediasChanged(DevicePlaylist2 playlist, ConnectionMode mode)
        {
            method_33(true);
        }

        /// <summary>
        /// The media page changed picks: each row counts its picked media again.
        /// </summary>
        public void method_35()
        {
            foreach (DevicePlaylistItem item in Rows())
            {
                item.RecountSelectedMedias();
            }
            NotifyUpdateExportButtonStateHandler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The rows checked wholly or partly.
        /// </summary>
        public List<DevicePlaylistItem> method_38()
        {
            return Rows().Where(x => x.CheckState != CheckState.Unchecked).ToList();
        }

        /// <summary>
        /// The device's media: the library on iOS and iPod, music and videos on Android.
        /// </summary>
        internal static List<DeviceSong> ReadMedias(Device3 device)
        {
            if (device.c().x() == MobilePlatformID.Android)
            {
                return device.n().n().Concat(device.o().n()).ToList();
            }
            return device.q().n().ToList();
        }

        private IEnumerable<DevicePlaylistItem> Rows()
        {
            return lvDeviceList.Items.OfType<DevicePlaylistItem>();
        }

        private void BuildRows(Device3 current, Dictionary<MediaItem2, bool> medias)
        {
            lvDeviceList.BeginUpdate();
            try
            {
                List<DevicePlaylistItem> old = Rows().ToList();
                lvDeviceList.Items.Clear();
                if (current.c().x() == MobilePlatformID.Android)
                {
                    lvDeviceList.Items.Add(new DevicePlaylistItem(current, MediaType.Audio, null, 0, medias) { ImgTypeSkin = "MusicIcon" });
                    lvDeviceList.Items.Add(new DevicePlaylistItem(current, MediaType.Video, null, 0, medias) { ImgTypeSkin = "VideoImg" });
                    foreach (DevicePlaylist2 playlist in current.n().p())
                    {
                        lvDeviceList.Items.Add(new DevicePlaylistItem(current, MediaType.AndroidPlaylist, playlist, 0, medias) { ImgTypeSkin = "PlaylistImg" });
                    }
                }
                else
                {
                    foreach (MediaCategoryProvider category in current.q().GetMediaCategories())
                    {
                        lvDeviceList.Items.Add(new DevicePlaylistItem(current, null, category, 0, medias) { ImgTypeSkin = category.GetCategoryType() == MediaCategoryType.Music ? "MusicIcon" : "VideoImg" });
                    }
                    foreach (DevicePlaylist2 playlist in current.q().p())
                    {
                        lvDeviceList.Items.Add(new DevicePlaylistItem(current, playlist, null, 0, medias) { ImgTypeSkin = "PlaylistImg" });
                    }
                }
                for (int i = 0; i < lvDeviceList.Items.Count; i++)
                {
                    DevicePlaylistItem item = (DevicePlaylistItem)lvDeviceList.Items[i];
                    // A row of the same playlist or category stays and reads its media again in
                    // place, so a media list showing them (by the row's map) follows the device.
                    DevicePlaylistItem kept = old.FirstOrDefault(x => x.Playlist == item.Playlist && x.MediaCategoryType == item.MediaCategoryType && x.MediaType == item.MediaType);
                    if (kept != null)
                    {
                        kept.ReloadPlaylistMedias();
                        lvDeviceList.Items.RemoveAt(i);
                        lvDeviceList.Items.Insert(i, kept);
                        continue;
                    }
                    item.MoveButtonClick += (s, e) => ShowMedias((DevicePlaylistItem)s);
                    item.SelectedChanged += (s, e) => lvDeviceList_SelectItem?.Invoke(s, e);
                }
            }
            finally
            {
                lvDeviceList.EndUpdate();
            }
            NotifyUpdateExportButtonStateHandler?.Invoke(this, EventArgs.Empty);
        }

        private void ShowMedias(DevicePlaylistItem item)
        {
            if (item != null)
            {
                OnShowPlaylistMedias?.Invoke(new MediaTaskInfo(item.Playlist, item.MediaCategory, item.MediaType, item.PlaylistMedias));
            }
        }

        private void OnItemCheck(object sender, GCustomListItemCheckEventArgs e)
        {
            DevicePlaylistItem item = e.Item as DevicePlaylistItem;
            if (item != null && item.CheckState != CheckState.Indeterminate)
            {
                item.SetAllMediasSelected(item.Checked);
            }
            NotifyUpdateExportButtonStateHandler?.Invoke(this, EventArgs.Empty);
        }

        private void OnMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            DevicePlaylistItem item = lvDeviceList.SelectedItem as DevicePlaylistItem;
            miNewPlaylist.Text = ML.GetText("INF_NewPlayList", "New playlist");
            miDeletePlaylist.Text = ML.GetText("INF_Delete", "Delete");
            miExportPC.Text = ML.GetText("INF_ExportToPC", "Export to PC");
            miExportToiTunes.Text = ML.GetText("INF_ExportToiTunes", "Export to iTunes");
            miDeletePlaylist.Visible = item != null && item.Playlist != null;
            miExportPC.Enabled = miExportToiTunes.Enabled = SelectItemsCount > 0;
        }

        private void NewPlaylist()
        {
            if (device != null && DevicePlaylists.CreatePlaylist(device, ML.GetText("INF_NewPlayList", "New playlist")) != null)
            {
                method_33(true);
            }
        }

        private void DeleteSelectedPlaylist()
        {
            DevicePlaylistItem item = lvDeviceList.SelectedItem as DevicePlaylistItem;
            if (item == null || item.Playlist == null)
            {
                return;
            }
            string text = string.Format(ML.GetText("INF_DeletePlaylistConfirm", "Delete the playlist \"{0}\" from {1}?"), item.Playlist.d1(), device.c().DisplayName);
            if (MessageBoxHelper.Show(this, text, ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes && DevicePlaylists.DeletePlaylist(device, item.Playlist))
            {
                method_33(true);
            }
        }

        /// <summary>
        /// Dragging checked rows out of the program exports their picked media to the folder
        /// they are dropped on.
        /// </summary>
        private void OnDragStart(object sender, GControlEventArgs e)
        {
            if (SelectItemsCount > 0)
            {
                DragContext context = new DragContext();
                context.Data = device;
                context.Handler = folder => SafeInvoke(new MethodInvoker(() => DragdropCallBackHandler?.Invoke(folder)));
                FileDragDropHelper.Instance.StartDrag(context);
            }
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// Files dropped on a row go to that row's category, and to its playlist when it is one.
        /// </summary>
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files == null || files.Length == 0)
            {
                return;
            }
            Point point = lvDeviceList.PointToClient(new Point(e.X, e.Y));
            DevicePlaylistItem item = Rows().FirstOrDefault(x => x.Bounds.Contains(point)) ?? SelectedItem;
            OnDragDropNotify?.Invoke(files, item != null ? item.MediaCategoryType : MediaCategoryType.Music, item?.Playlist);
        }
    }
}
