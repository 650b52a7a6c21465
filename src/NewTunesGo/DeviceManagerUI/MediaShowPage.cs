using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NewTunesGo.SyncToDevice;
using WUL.Ctrls;
using ZALRELIN.Device;

namespace NewTunesGo.DeviceManagerUI
{
    /// <summary>
    /// The media of one device tree node (a category or a playlist) in a media list; files dropped
    /// on it are copied to the device into that category or playlist.
    /// </summary>
    public class MediaShowPage : GUserControl
    {
        private readonly Device3 device;
        private readonly PlaylistTreeNode2 node;
        private readonly DeviceMediasPage mediasPage;
        private string filter = string.Empty;

        public MediaShowPage(Device3 sourceDevice, PlaylistTreeNode2 ownerNode)
        {
            device = sourceDevice;
            node = ownerNode;
            mediasPage = new DeviceMediasPage { Dock = DockStyle.Fill };
            mediasPage.Device = sourceDevice;
            mediasPage.lvDeviceMediasDragDrop += MediaShowPage_DragDrop;
            mediasPage.RefreshPlaylistMedias += (playlist, mode) => Reload();
            mediasPage.DeleteOperateEndNotifyHandle += (s, e) => Reload();
            GControls.Add(mediasPage);
            AllowDrop = true;
            DragEnter += MediaShowPage_DragEnter;
            DragDrop += MediaShowPage_DragDrop;
            NeedReloadData = true;
        }

        /// <summary>
        /// Set when the device's media changed; the next showing reads them again.
        /// </summary>
        public bool NeedReloadData { get; set; }

        /// <summary>
        /// Reads the node's media from the device and lists those whose name holds the filter.
        /// </summary>
        public void ReloadData()
        {
            NeedReloadData = false;
            List<DeviceSong> all = DevicePlaylistPage.ReadMedias(device);
            Dictionary<MediaItem2, bool> allMedias = all.ToDictionary(x => (MediaItem2)x, x => false);
            IEnumerable<DeviceSong> shown;
            DevicePlaylist2 playlist = node.GetParentNode();
            if (playlist != null)
            {
                HashSet<object> ids = new HashSet<object>(playlist.g().Select(x => x.s()));
                shown = all.Where(x => ids.Contains(((IItemIdentity)x).b()));
            }
            else
            {
                MediaType type = node.GetMediaType();
                shown = all.Where(x => x.bv() == type);
            }
            Dictionary<MediaItem2, bool> flags = shown.Where(x => filter.Length == 0 || x.d1().IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0).ToDictionary(x => (MediaItem2)x, x => false);
            mediasPage.ShowPlaylistMedias(new MediaTaskInfo(playlist, null, playlist != null ? MediaType.Audio : node.GetMediaType(), flags), allMedias);
        }

        /// <summary>
        /// Lists only the media whose name holds the text (all for an empty text).
        /// </summary>
        public void Filter(string text)
        {
            filter = text ?? string.Empty;
            ReloadData();
        }

        /// <summary>
        /// Copies library tracks to the device into this node's category; with a playlist name
        /// into that playlist (made when the device has none of that name), else into the node's.
        /// </summary>
        public void ImportTracks(List<ItunesTrack> tracks, string playlistName)
        {
            string[] files = tracks.Select(x => x.GetDescription()).Where(x => !string.IsNullOrEmpty(x) && File.Exists(x)).ToArray();
            if (files.Length == 0)
            {
                return;
            }
            DevicePlaylist2 playlist = node.GetParentNode();
            if (!string.IsNullOrEmpty(playlistName))
            {
                playlist = DevicePlaylists.PlaylistsOf(device).FirstOrDefault(x => x.d1() == playlistName) ?? DevicePlaylists.CreatePlaylist(device, playlistName);
            }
            node.GetDeviceItem().DeviceMainPage.AddFilesToDevice(files, node.GetCategoryType(), playlist);
        }

        public void MediaShowPage_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        public void MediaShowPage_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files != null && files.Length > 0)
            {
                node.GetDeviceItem().DeviceMainPage.AddFilesToDevice(files, node.GetCategoryType(), node.GetParentNode());
            }
        }

        private void Reload()
        {
            NeedReloadData = true;
            if (Visible)
            {
                ReloadData();
            }
        }
    }
}
