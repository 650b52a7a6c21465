using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Common;
using ZALRELIN.Device;

namespace NewTunesGo.SyncToDevice
{
    /// <summary>
    /// The iTunes side of a copy to a device: the library's playlists, loaded in the background,
    /// with a check box each. Sync hands the checked playlists and the loaded library to
    /// InitFinishedNoticeEvent; Back raises OnButtonBackClick.
    /// </summary>
    public class SynciTunesToDevicePage : GUserControl
    {
        private readonly CheckedListBox lstPlaylists = new CheckedListBox();
        private readonly Label labStatus = new Label();
        private readonly Button btnSync = new Button();
        private readonly Button btnBack = new Button();
        private readonly ItunesLibraryLoader loader = new ItunesLibraryLoader();

        public SynciTunesToDevicePage(Device3 device)
        {
            Device = device;
            Size = new Size(640, 424);
            labStatus.SetBounds(8, 8, 620, 20);
            labStatus.Text = ML.GetText("INF_LoadingiTunesLibrary", "Loading the iTunes library...");
            lstPlaylists.SetBounds(8, 32, 620, 340);
            lstPlaylists.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lstPlaylists.CheckOnClick = true;
            btnSync.SetBounds(444, 384, 90, 28);
            btnBack.SetBounds(538, 384, 90, 28);
            btnSync.Anchor = btnBack.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSync.Text = ML.GetText("INF_Sync", "Sync");
            btnBack.Text = ML.GetText("INF_Back", "Back");
            btnSync.Enabled = false;
            btnSync.Click += btnSync_Click;
            btnBack.Click += (s, e) => OnButtonBackClick?.Invoke(this, e);
            Controls.AddRange(new Control[] { labStatus, lstPlaylists, btnSync, btnBack });
            loader.AddLoadedHandler(OnLibraryLoaded);
            loader.BeginLoadTracksAndPlaylists();
        }

        public event PlaylistItemsHandler InitFinishedNoticeEvent;

        public event EventHandler OnButtonBackClick;

        public Device3 Device { get; set; }

        private void OnLibraryLoaded(object sender, EventArgs e)
        {
            SafeInvoke(new MethodInvoker(ShowPlaylists));
        }

        private void ShowPlaylists()
        {
            lstPlaylists.Items.Clear();
            foreach (iTunesPlaylistItem playlist in loader.GetPlaylists() ?? new List<iTunesPlaylistItem>())
            {
                lstPlaylists.Items.Add(new PlaylistEntry(playlist));
            }
            labStatus.Text = string.Format(ML.GetText("INF_SelectPlaylistsToSync", "Select the playlists to copy to {0}"), Device == null ? string.Empty : Device.c().DisplayName);
            btnSync.Enabled = lstPlaylists.Items.Count > 0;
        }

        private void btnSync_Click(object sender, EventArgs e)
        {
            List<iTunesPlaylistItem> selected = new List<iTunesPlaylistItem>();
            foreach (PlaylistEntry entry in lstPlaylists.CheckedItems)
            {
                selected.Add(entry.Playlist);
            }
            if (selected.Count > 0)
            {
                InitFinishedNoticeEvent?.Invoke(selected, loader);
            }
        }

        private sealed class PlaylistEntry
        {
            public readonly iTunesPlaylistItem Playlist;

            public PlaylistEntry(iTunesPlaylistItem playlist)
            {
                Playlist = playlist;
            }

            public override string ToString()
            {
                int count = Playlist.TrackIDs == null ? 0 : Playlist.TrackIDs.Length;
                return Playlist.PlayListName + " (" + count + ")";
            }
        }
    }
}
