using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NewTunesGo.Connection;
using NewTunesGo.Navigate;
using NewTunesGo.NewNavigate;
using NewTunesGo.SyncToDevice;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Device;

namespace NewTunesGo.DeviceManagerUI
{
    /// <summary>
    /// The page of one connected device in the device manager: a header with the device's name
    /// (a click picks another device when several are connected), the connection steps until the
    /// device is ready, then its overview (storage, playlists and media, import and export) and the
    /// pages of its tree nodes. It also keeps the device's nodes (music, videos, playlists) under
    /// the device's row of the navigation tree, and creates, renames and deletes playlists.
    /// </summary>
    public class DeviceManagerMainPage : GUserControl
    {
        private readonly DeviceListItem deviceItem;
        private readonly GPanel pnlHeader;
        private readonly GLabel labDeviceName;
        private readonly GPageControl pages;
        private readonly DeviceMainPage connectPage;
        private SyncToDevicePage syncPage;
        private DeviceTrackIndex mediaIndex;
        private string searchText = string.Empty;

        public DeviceManagerMainPage(GUserControl ownerControl, DeviceListItem item)
        {
            deviceItem = item;
            pnlHeader = new GPanel { Dock = DockStyle.Top, Height = 40 };
            labDeviceName = new GLabel { Dock = DockStyle.Fill, Padding = new Padding(12, 0, 0, 0), TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true, Font = new Font("Segoe UI", 16f, FontStyle.Bold, GraphicsUnit.Pixel), ForeColor = Color.FromArgb(81, 81, 81) };
            labDeviceName.Click += OnDeviceNameClick;
            pnlHeader.GControls.Add(labDeviceName);
            pages = new GPageControl { Dock = DockStyle.Fill };
            connectPage = new DeviceMainPage(item.Device, OnConnected);
            pages.Pages.Add(connectPage);
            pages.ActivePage = connectPage;
            pages.PageChanged += delegate { TunesGoForm.Instance?.ShowSearchOfArea(); };
            GControls.Add(pages);
            GControls.Add(pnlHeader);
            // Until it is shown the page has its owner's size: the device pages made in it before
            // then keep room for their anchored parts (of no size, Mono squeezes them for good).
            Size = ownerControl.Size;
            Dock = DockStyle.Fill;
            Name = "DeviceManagerMainPage";
            method_84();
            connectPage.StartNextPageFlow(true);
        }

        public Device3 CurDevice
        {
            get { return deviceItem.Device; }
        }

        /// <summary>
        /// Whether a node's media page is shown, the page that the search filters.
        /// </summary>
        public bool ShowsMediaPage
        {
            get { return pages.ActivePage is MediaShowPage; }
        }

        /// <summary>
        /// The connection steps of the device.
        /// </summary>
        public DeviceMainPage DeviceConnectPage
        {
            get { return connectPage; }
        }

        /// <summary>
        /// The device's media by identity, built on first use.
        /// </summary>
        public DeviceTrackIndex MediaDpUitl
        {
            get
            {
                if (mediaIndex == null)
                {
                    DeviceTrackIndex index = new DeviceTrackIndex();
                    foreach (DeviceSong media in DevicePlaylistPage.ReadMedias(CurDevice))
                    {
                        index.AddDeviceItem(media);
                    }
                    mediaIndex = index;
                }
                return mediaIndex;
            }
        }

        /// <summary>
        /// The page comes to the front (from the top navigation).
        /// </summary>
        public void method_4(bool refresh)
        {
            method_5(refresh);
        }

        /// <summary>
        /// The page is made the device's active page: the connection goes on if it stopped, and
        /// with refresh a connected device's overview is shown again.
        /// </summary>
        public void method_5(bool refresh)
        {
            if (syncPage == null)
            {
                if (connectPage.CurPageType == DevicePageType.Error)
                {
                    connectPage.StartNextPageFlow(false);
                }
                return;
            }
            if (refresh)
            {
                pages.ActivePage = syncPage;
            }
        }

        /// <summary>
        /// Shows the media of a tree node (reading them when needed or forced).
        /// </summary>
        public void method_6(PlaylistTreeNode2 node, bool force)
        {
            MediaShowPage page = node.GetMediaPage();
            if (!pages.Pages.Contains(page))
            {
                pages.Pages.Add(page);
            }
            pages.ActivePage = page;
            if (force || page.NeedReloadData)
            {
                page.Filter(searchText);
            }
        }

        /// <summary>
        /// Builds the device's tree nodes again; with reload the overview reads the device again
        /// (force also rereads the node page shown).
        /// </summary>
        public void method_9(bool reload, bool force)
        {
            method_84();
            if (syncPage == null)
            {
                return;
            }
            BuildNodes();
            if (reload)
            {
                mediaIndex = null;
                syncPage.RefreshPlaylists();
                syncPage.UpdateStorageBar();
            }
            if (force && pages.ActivePage is MediaShowPage)
            {
                ((MediaShowPage)pages.ActivePage).Filter(searchText);
            }
        }

        /// <summary>
        /// New playlist: makes one with a free name on the device and starts renaming its node.
        /// </summary>
        public void method_14()
        {
            if (!CurDevice.IsReady())
            {
                return;
            }
            DevicePlaylist2 playlist = DevicePlaylists.CreatePlaylist(CurDevice, ML.GetText("INF_NewPlayList", "New playlist"));
            method_9(true, false);
            PlaylistTreeNode2 node = deviceItem.Nodes.OfType<PlaylistTreeNode2>().FirstOrDefault(x => x.GetParentNode() != null && x.GetParentNode().d1() == playlist.d1());
            if (node != null)
            {
                node.IsSelected = true;
                node.BeginEdit(node.Text);
            }
        }

        /// <summary>
        /// Deletes the node's playlist from the device after the user agrees.
        /// </summary>
        public void method_17(PlaylistTreeNode2 node)
        {
            DevicePlaylist2 playlist = node.GetParentNode();
            if (playlist == null)
            {
                return;
            }
            string text = string.Format(ML.GetText("INF_DeletePlaylistConfirm", "Delete the playlist \"{0}\" from {1}?"), playlist.d1(), CurDevice.c().DisplayName);
            if (MessageBoxHelper.Show(this, text, ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            if (DevicePlaylists.DeletePlaylist(CurDevice, playlist))
            {
                MediaShowPage page = node.GetMediaPage();
                pages.Pages.Remove(page);
                page.Dispose();
                if (syncPage != null)
                {
                    pages.ActivePage = syncPage;
                }
                method_9(true, false);
            }
        }

        /// <summary>
        /// The current device's page is shown again, read afresh.
        /// </summary>
        public void ReloadDevice()
        {
            method_9(true, true);
        }

        /// <summary>
        /// The set of connected devices changed: the name offers the device picker while there are
        /// several.
        /// </summary>
        public void method_84()
        {
            bool several = DeviceManager.d().g() > 1;
            labDeviceName.Text = CurDevice.c().DisplayName + (several ? " \u25BE" : string.Empty);
            labDeviceName.Cursor = several ? Cursors.Hand : Cursors.Default;
        }

        /// <summary>
        /// Search: the node page shown lists only the media whose name holds the text.
        /// </summary>
        public void FilterMedia(string text)
        {
            searchText = text ?? string.Empty;
            if (pages.ActivePage is MediaShowPage)
            {
                ((MediaShowPage)pages.ActivePage).Filter(searchText);
            }
        }

        /// <summary>
        /// Playback paused: the playing node shows the pause state.
        /// </summary>
        public void OnPlaybackPaused(object sender, EventArgs e)
        {
            foreach (PlaylistTreeNode2 node in deviceItem.Nodes.OfType<PlaylistTreeNode2>().Where(x => x.isPlaying))
            {
                node.ShowPauseState();
            }
        }

        /// <summary>
        /// Playback resumed: the paused node shows the playing state.
        /// </summary>
        public void OnPlaybackResumed(object sender, EventArgs e)
        {
            foreach (PlaylistTreeNode2 node in deviceItem.Nodes.OfType<PlaylistTreeNode2>().Where(x => x.isPaused))
            {
                node.ShowPlayingState();
            }
        }

        /// <summary>
        /// Playback stopped: no node shows a play state.
        /// </summary>
        public void OnPlaybackStopped(object sender, EventArgs e)
        {
            foreach (PlaylistTreeNode2 node in deviceItem.Nodes.OfType<PlaylistTreeNode2>().Where(x => x.isPlaying || x.isPaused))
            {
                node.ShowPlayIcon(false);
            }
        }

        /// <summary>
        /// Copies files from the PC to the device, into a category and a playlist when given.
        /// </summary>
        public void AddFilesToDevice(string[] files, MediaCategoryType category, DevicePlaylist2 playlist)
        {
            if (syncPage != null)
            {
                syncPage.AddFilesToDevice(files, category, playlist);
            }
        }

        private void OnConnected(object sender, EventArgs e)
        {
            if (syncPage == null)
            {
                syncPage = new SyncToDevicePage(CurDevice);
                pages.Pages.Add(syncPage);
                // One list wide, as the page makes itself: the media list waits beside it until a list is opened.
                syncPage.Dock = DockStyle.Left;
            }
            pages.ActivePage = syncPage;
            method_9(false, false);
        }

        private void BuildNodes()
        {
            Device3 device = CurDevice;
            bool android = device.c().x() == MobilePlatformID.Android;
            deviceItem.BeginTreeUpdate();
            try
            {
                foreach (PlaylistTreeNode2 old in deviceItem.Nodes.OfType<PlaylistTreeNode2>().ToList())
                {
                    if (pages.Pages.Contains(old.GetMediaPage()))
                    {
                        pages.Pages.Remove(old.GetMediaPage());
                    }
                }
                deviceItem.Nodes.Clear();
                AddNode(ML.GetText("INF_MusicCategory", "Musics"), "imgMusicNode", MediaType.Audio, MediaCategoryType.Music, null);
                AddNode(ML.GetText("INF_MovieCategory", "Videos").Trim(), "imgVideoNode", MediaType.Video, MediaCategoryType.Video, null);
                foreach (DevicePlaylist2 playlist in DevicePlaylists.PlaylistsOf(device))
                {
                    AddNode(playlist.d1(), "imgPlaylistNode", android ? MediaType.AndroidPlaylist : MediaType.Audio, MediaCategoryType.Music, playlist);
                }
            }
            finally
            {
                deviceItem.EndTreeUpdate();
            }
        }

        private void AddNode(string text, string skin, MediaType type, MediaCategoryType category, DevicePlaylist2 playlist)
        {
            PlaylistTreeNode2 node = new PlaylistTreeNode2(deviceItem, text, skin, null);
            node.SetMediaType(type);
            node.SetCategoryType(category);
            node.SetParentNode(playlist);
            node.SetCanEdit(playlist != null);
            node.Click += (s, e) => method_6(node, false);
            node.AddExportRequested((s, e) => MediaExportHelper.ShowSmartExportToItunes(this, CurDevice, category));
            deviceItem.Nodes.Add(node);
        }

        private void OnDeviceNameClick(object sender, EventArgs e)
        {
            if (DeviceManager.d().g() > 1 && TopNavigateControl.Instance != null)
            {
                TopNavigateControl.Instance.ShowSelectDeviceForm(labDeviceName.PointToScreen(new Point(0, labDeviceName.Height)));
            }
        }
    }
}
