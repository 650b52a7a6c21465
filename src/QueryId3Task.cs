using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using iTunesLib;
using NewTunesGo.CleanUpiTunes;
using ZALRELIN.TaskManagement;

/// <summary>
/// Looks up the tags of one media file in the song-recognition service; MediaId3InfoList holds the
/// candidates when the task has finished.
/// </summary>
public class QueryId3Task : TaskItem
{
    private readonly string path;

    public List<TrackInfo> MediaId3InfoList = new List<TrackInfo>();

    public string FailedReason = string.Empty;

    public QueryId3Task(string path)
        : base(Path.GetFileName(path), "QueryId3")
    {
        this.path = path;
    }

    protected override void OnRun(object argument)
    {
        MediaId3InfoList = Lookup(path, 5, ref FailedReason);
    }

    /// <summary>
    /// Up to count candidates for the file. The service gets a WAV that carries the file's title,
    /// artist and album (the file name stands for a missing title, "Artist - Title" split in two).
    /// </summary>
    public static List<TrackInfo> Lookup(string path, int count, ref string reason)
    {
        if (!File.Exists(path))
        {
            reason = "File not found";
            return new List<TrackInfo>();
        }
        using (MemoryStream wav = OpenQuery(path, ref reason))
        {
            return GNSDKHelper.QueryAllMatchMediaInfo(wav, ref reason, count);
        }
    }

    /// <summary>The WAV that the recognition service is asked about for the file.</summary>
    public static MemoryStream OpenQuery(string path, ref string reason)
    {
        string title = null, artist = null, album = null;
        try
        {
            using (TagLib.File file = TagLib.File.Create(path))
            {
                title = file.Tag.Title;
                artist = file.Tag.FirstPerformer ?? file.Tag.FirstAlbumArtist;
                album = file.Tag.Album;
            }
        }
        catch (Exception ex)
        {
            reason = ex.Message;
        }
        if (string.IsNullOrEmpty(title))
        {
            string name = Path.GetFileNameWithoutExtension(path);
            int dash = name.IndexOf(" - ", StringComparison.Ordinal);
            title = dash > 0 ? name.Substring(dash + 3) : name;
            if (dash > 0 && string.IsNullOrEmpty(artist))
            {
                artist = name.Substring(0, dash);
            }
        }
        return QueryWave(title, artist, album);
    }

    private static MemoryStream QueryWave(params string[] tags)
    {
        string[] ids = { "INAM", "IART", "IPRD" };
        MemoryStream info = new MemoryStream();
        BinaryWriter iw = new BinaryWriter(info);
        iw.Write(Encoding.ASCII.GetBytes("INFO"));
        for (int i = 0; i < ids.Length; i++)
        {
            if (string.IsNullOrEmpty(tags[i]))
            {
                continue;
            }
            byte[] text = Encoding.UTF8.GetBytes(tags[i] + "\0");
            iw.Write(Encoding.ASCII.GetBytes(ids[i]));
            iw.Write(text.Length);
            iw.Write(text);
            if ((text.Length & 1) == 1)
            {
                iw.Write((byte)0);
            }
        }
        byte[] list = info.ToArray();
        byte[] silence = new byte[4096];
        MemoryStream wav = new MemoryStream();
        BinaryWriter w = new BinaryWriter(wav);
        w.Write(Encoding.ASCII.GetBytes("RIFF"));
        w.Write(4 + 24 + 8 + list.Length + 8 + silence.Length);
        w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        w.Write(16);
        w.Write((short)1);
        w.Write((short)2);
        w.Write(44100);
        w.Write(44100 * 4);
        w.Write((short)4);
        w.Write((short)16);
        w.Write(Encoding.ASCII.GetBytes("LIST"));
        w.Write(list.Length);
        w.Write(list);
        w.Write(Encoding.ASCII.GetBytes("data"));
        w.Write(silence.Length);
        w.Write(silence);
        w.Flush();
        wav.Position = 0;
        return wav;
    }

    /// <summary>
    /// Writes the found tags that have a value into the file and into the library's track (when
    /// given); true when both took them.
    /// </summary>
    public static bool WriteTags(string path, IITTrack track, TrackInfo info, ref string reason)
    {
        try
        {
            uint year, number;
            using (TagLib.File file = TagLib.File.Create(path))
            {
                if (!string.IsNullOrEmpty(info.GetTitle())) file.Tag.Title = info.GetTitle();
                if (!string.IsNullOrEmpty(info.GetArtist())) file.Tag.Performers = new[] { info.GetArtist() };
                if (!string.IsNullOrEmpty(info.GetAlbumArtist())) file.Tag.AlbumArtists = new[] { info.GetAlbumArtist() };
                if (!string.IsNullOrEmpty(info.GetAlbum())) file.Tag.Album = info.GetAlbum();
                if (!string.IsNullOrEmpty(info.GetGenre())) file.Tag.Genres = new[] { info.GetGenre() };
                if (uint.TryParse(info.GetYear(), out year)) file.Tag.Year = year;
                if (uint.TryParse(info.GetTrackNumber(), out number)) file.Tag.Track = number;
                file.Save();
            }
            if (track != null)
            {
                if (!string.IsNullOrEmpty(info.GetTitle())) track.Name = info.GetTitle();
                if (!string.IsNullOrEmpty(info.GetArtist())) track.Artist = info.GetArtist();
                if (!string.IsNullOrEmpty(info.GetAlbum())) track.Album = info.GetAlbum();
                if (!string.IsNullOrEmpty(info.GetGenre())) track.Genre = info.GetGenre();
                if (uint.TryParse(info.GetYear(), out year)) track.Year = (int)year;
                if (uint.TryParse(info.GetTrackNumber(), out number)) track.TrackNumber = (int)number;
            }
            return true;
        }
        catch (Exception ex)
        {
            reason = ex.Message;
            return false;
        }
    }

    /// <summary>The library's track of that ID, or null.</summary>
    public static IITTrack FindTrack(ITunesController iTunes, int trackId)
    {
        IITPlaylist main = iTunes.FindSpecialPlaylist();
        if (main != null)
        {
            foreach (IITTrack track in main.Tracks)
            {
                if (track.trackID == trackId)
                {
                    return track;
                }
            }
        }
        return null;
    }
}
