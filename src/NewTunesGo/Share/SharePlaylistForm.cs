// The program's own share window: lists the songs to share (at most 100), lets the user name the
// playlist, edit titles and links or remove songs, then sends the playlist to the program's site
// and shows the link to it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using NewTunesGo.Share;
using WUL.Ctrls;
using WUL.Localization;

public class SharePlaylistForm : Form
{
    private readonly List<Music> songs;
    private readonly Dictionary<string, int> genres;
    private readonly TextBox txtName = new TextBox { Dock = DockStyle.Top };
    private readonly GPhotoView listView = new GPhotoView { Dock = DockStyle.Fill, View = View.Details };
    private readonly TextBox txtLink = new TextBox { Dock = DockStyle.Fill, ReadOnly = true };
    private readonly Button btnShare = new Button { Dock = DockStyle.Right, Width = 90 };
    private readonly Button btnCopy = new Button { Dock = DockStyle.Right, Width = 90, Enabled = false };

    public SharePlaylistForm(List<Music> songs, string playlistName, Dictionary<string, int> genres)
    {
        this.songs = songs.Take(100).ToList();
        this.genres = genres ?? new Dictionary<string, int>();
        Text = ML.GetText("INF_SharePlaylist", "Share Playlist");
        ClientSize = new Size(560, 460);
        StartPosition = FormStartPosition.CenterParent;
        txtName.Text = string.IsNullOrEmpty(playlistName) ? ML.GetText("INF_MySharedSongs", "My Songs") : playlistName;
        btnShare.Text = ML.GetText("INF_Share", "Share");
        btnCopy.Text = ML.GetText("INF_CopyLink", "Copy Link");
        Panel bottom = new Panel { Dock = DockStyle.Bottom, Height = 30 };
        bottom.Controls.Add(txtLink);
        bottom.Controls.Add(btnCopy);
        bottom.Controls.Add(btnShare);
        Controls.Add(listView);
        Controls.Add(txtName);
        Controls.Add(bottom);
        foreach (Music song in this.songs)
        {
            SharePlaylistItem row = new SharePlaylistItem(song);
            row.ApplyRemoved += OnRowRemoved;
            if (File.Exists(song.MediaPath))
            {
                row.FileName = song.MediaPath;
            }
            listView.Items.Add(row);
        }
        btnShare.Click += (s, e) => Share();
        btnCopy.Click += (s, e) => Clipboard.SetText(txtLink.Text);
    }

    private void OnRowRemoved(object sender, EventArgs e)
    {
        SharePlaylistItem row = (SharePlaylistItem)sender;
        songs.Remove(row.MusicTrack);
        listView.Items.Remove(row);
        btnShare.Enabled = songs.Count > 0;
    }

    /// <summary>
    /// Sends the playlist (name, genres, songs) to the site; its answer is the shared playlist's
    /// link, or "1" when it only took the playlist in, then the link is made from the playlist's id.
    /// </summary>
    private void Share()
    {
        string id = Guid.NewGuid().ToString("N");
        string site = "http://" + AppUtil.GarbeMexSite;
        string body = JsonConvert.SerializeObject(new
        {
            id = id,
            name = txtName.Text.Trim(),
            genres = genres,
            songs = songs.Select(m => new { m.title, m.artists, m.album, m.youtube, m.itunesUrl, m.durationMs }),
        });
        try
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                string answer = client.UploadString(site + "/api/share/playlist", body).Trim();
                txtLink.Text = answer.StartsWith("http") ? answer : site + "/share/" + id;
            }
            btnCopy.Enabled = true;
            DataCollectLogger.LogEmptyEvent("Share_Playlist");
        }
        catch (WebException ex)
        {
            MessageBoxHelper.Show(this, ML.GetText("INF_ShareFailed", "Sharing failed: ") + ex.Message);
        }
    }
}
