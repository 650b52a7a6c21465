// The program's own playlist download window: the other half of DownloadPlaylistForm (its
// constructor and the download of the site's playlist or album).
using System.Collections.Generic;
using System.Text;
using NewTunesGo.Controls;
using NewTunesGo.OnlineMusic;
using NewTunesGo.Share;
using WUL.Ctrls;
using ZALRELIN.UI.Main;

namespace NewTunesGo.DiscoverPlaylists
{
    public partial class DownloadPlaylistForm
    {
        /// <summary>
        /// param is the playlist or album id, or the Spotify or YouTube link; canChooseFormat
        /// offers the MP3/MP4 choice, audio is the format chosen at first. The tracks load when the
        /// window shows.
        /// </summary>
        public DownloadPlaylistForm(string param, DownloadPlaylistFrom from, bool canChooseFormat, bool audio)
        {
            this.InitializeComponent();
            // The designer adds the select-all box and the loading panel after the list, which the
            // library lays them over; WinForms lays a control added later below.
            this.chkSelect.BringToFront();
            this.pnlBk.BringToFront();
            this.strParam = param;
            this.downPlFormType = from;
            this.feedData = new StringBuilder();
            this.radAudio.Checked = audio;
            this.radVideo.Checked = !audio;
            this.radAudio.Enabled = canChooseFormat;
            this.radVideo.Enabled = canChooseFormat;
            this.Shown += (sender, e) => this.ApplyLocalization();
        }

        /// <summary>
        /// Queues the checked songs of the site's playlist or album, as many as the quota allows,
        /// into the library playlist of the list's name; each queued song is charged.
        /// </summary>
        private void DownloadServerTracks()
        {
            List<Music> list = new List<Music>();
            foreach (GCustomListViewItem item in this.lvTracks.Items)
            {
                if ((item.SubItems[0] as CheckBoxCustomListViewSubItem).Checked)
                {
                    list.Add(item.Tag as Music);
                }
            }
            if (list.Count <= 0 || !RegistrationManager.TryConsumeQuota("DownMp3FromYoutube", list.Count, out int allowed, this, TrialType.PlaylistDownload, false))
            {
                return;
            }
            if (list.Count > allowed)
            {
                list = list.GetRange(0, allowed);
            }
            DownLoadTaskPage page = DownLoadTaskPage.GetInstance();
            if (page != null)
            {
                page.AddMusicListDownloads(list, true, this.playlistName, false, true, this.radAudio.Checked);
            }
            this.LogDownloadStart(list.Count);
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }
}
