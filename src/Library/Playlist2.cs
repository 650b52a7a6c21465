// The program's own playlist of the iTunes library: one playlist of the library file (or a new one
// not attached yet), with its kind, its entries and its state for the library sync.
using System.Collections.Generic;
using System.Linq;
using iTunesLib;
using NewTunesGo;
using NewTunesGo.Models;
using Syromex.iTunes;

public class Playlist2
{
    internal Playlist3 source;

    private string name = "";
    private string description;
    private string state = OperatorState.Normal.ToString();
    private ulong persistentId;
    private readonly List<int> pending = new List<int>();

    public Playlist2()
    {
    }

    internal Playlist2(Playlist3 source)
    {
        Bind(source);
    }

    internal void Bind(Playlist3 playlist)
    {
        source = playlist;
        if (!string.IsNullOrEmpty(name) && playlist.x() != name)
        {
            playlist.d(name);
        }
        if (description != null)
        {
            playlist.c(description);
        }
        foreach (int id in pending.Where(id => !playlist.h().c(id)))
        {
            playlist.h().Add(id);
        }
        pending.Clear();
        name = playlist.x();
        persistentId = playlist.a();
    }

    private Dictionary<string, object> Data
    {
        get { return source == null ? new Dictionary<string, object>() : source.data; }
    }

    /// <summary>
    /// The name.
    /// </summary>
    public string method_0()
    {
        return source == null ? name : source.x();
    }

    public void method_1(string value)
    {
        name = value ?? "";
        if (source != null)
        {
            source.d(name);
        }
    }

    public string GetName()
    {
        return method_0();
    }

    public string PlaylistName
    {
        get { return method_0(); }
        set { method_1(value); }
    }

    /// <summary>
    /// The state for the library sync (an OperatorState name).
    /// </summary>
    public string method_2()
    {
        return state;
    }

    public void method_3(string value)
    {
        state = value;
    }

    /// <summary>
    /// True for a smart playlist.
    /// </summary>
    public bool method_4()
    {
        return Data.ContainsKey("Smart Info") || Data.ContainsKey("Smart Criteria");
    }

    /// <summary>
    /// The persistent id, 0 until attached.
    /// </summary>
    public ulong method_6()
    {
        return source == null ? persistentId : source.a();
    }

    public void method_7(ulong value)
    {
        persistentId = value;
    }

    public ulong GetPersistentId()
    {
        return method_6();
    }

    /// <summary>
    /// The built-in kind (0 for a playlist of the user, found by its key instead).
    /// </summary>
    public int GetPlaylistId()
    {
        return method_16();
    }

    public ulong PlaylistId
    {
        get { return method_6(); }
    }

    public string GetKey()
    {
        return method_6().ToString("X16");
    }

    /// <summary>
    /// The built-in kind number (4 music, 2 movies, 3 TV shows, 10 podcasts, ...), 0 for others.
    /// </summary>
    public byte method_16()
    {
        return (byte)LibraryStore.Long(Data, "Distinguished Kind");
    }

    public int GetMediaType()
    {
        return method_16();
    }

    public int GetDistinguishedKind()
    {
        return method_16();
    }

    public int Kind
    {
        get { return method_16(); }
    }

    /// <summary>
    /// The entries, in order.
    /// </summary>
    public List<TGPlaylistItem> method_18()
    {
        List<int> ids = source == null ? pending : LibraryStore.Items(source.data);
        return ids.Select(id => new TGPlaylistItem(id)).ToList();
    }

    public List<TGPlaylistItem> GetItems()
    {
        return method_18();
    }

    public List<TGPlaylistItem> GetMusics()
    {
        return method_18();
    }

    public string method_20()
    {
        return source == null ? description : LibraryStore.Str(Data, "Description");
    }

    /// <summary>
    /// A smart playlist's settings, copied from a device playlist.
    /// </summary>
    public void method_21(byte[] value)
    {
        if (source != null && value != null)
        {
            source.data["Smart Info"] = value;
        }
    }

    public void method_23(byte[] value)
    {
        if (source != null && value != null)
        {
            source.data["Smart Criteria"] = value;
        }
    }

    public int method_24()
    {
        return source == null ? pending.Count : source.h().c();
    }

    public int GetTrackCount()
    {
        return method_24();
    }

    public int GetRootNodeType()
    {
        return method_24();
    }

    public PlaylistKind method_25()
    {
        Dictionary<string, object> data = Data;
        if (data.ContainsKey("Master"))
        {
            return PlaylistKind.Library;
        }
        if (data.ContainsKey("Folder"))
        {
            return PlaylistKind.Folder;
        }
        long kind = LibraryStore.Long(data, "Distinguished Kind");
        if (kind == 26)
        {
            return PlaylistKind.Genius;
        }
        if (kind == 4)
        {
            return PlaylistKind.PlaylistKindMusic;
        }
        if (kind == 5)
        {
            return PlaylistKind.PlaylistKindAudiobooks;
        }
        if (kind != 0)
        {
            return PlaylistKind.Distinguished;
        }
        return method_4() ? PlaylistKind.Smart : PlaylistKind.User;
    }

    public PlaylistKind GetKind()
    {
        return method_25();
    }

    /// <summary>
    /// The kind as the playlist tree reads it: a user's own playlist is Normal there.
    /// </summary>
    public PlaylistKind PlaylistKind
    {
        get { return method_25() == PlaylistKind.User ? PlaylistKind.Normal : method_25(); }
    }

    /// <summary>
    /// True when the track is in the playlist.
    /// </summary>
    public bool ContainsTrack(int trackId)
    {
        return source == null ? pending.Contains(trackId) : source.h().c(trackId);
    }

    public bool GetIsVisible()
    {
        return !Data.ContainsKey("Visible") || LibraryStore.Flag(Data, "Visible");
    }

    internal void Add(int trackId)
    {
        if (source == null)
        {
            pending.Add(trackId);
        }
        else if (!source.h().c(trackId))
        {
            source.h().Add(trackId);
        }
    }

    internal void Remove(int trackId)
    {
        if (source == null)
        {
            pending.Remove(trackId);
        }
        else
        {
            source.h().a(trackId);
        }
    }
}
