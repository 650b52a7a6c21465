// The program's own album and artist entries of the music library, with their state for the sync.
using System.Collections.Generic;
using iTunesLib;
using NewTunesGo;

public class ArtistSyncItem
{
    private string state = OperatorState.Normal.ToString();
    private int id;
    private string name = "";

    public ArtistSyncItem()
    {
    }

    internal ArtistSyncItem(Dictionary<string, object> data)
    {
        id = (int)LibraryStore.Long(data, "Artist ID");
        name = LibraryStore.Str(data, "Name") ?? "";
    }

    public string method_0()
    {
        return state;
    }

    public void method_1(string value)
    {
        state = value;
    }

    public int method_2()
    {
        return id;
    }

    public void method_3(int value)
    {
        id = value;
    }

    public string method_6()
    {
        return name;
    }

    public void method_7(string value)
    {
        name = value ?? "";
    }
}

public class AlbumSyncItem : ArtistSyncItem
{
    private string albumArtist = "";
    private string artist = "";

    public AlbumSyncItem()
    {
    }

    internal AlbumSyncItem(Dictionary<string, object> data)
    {
        method_3((int)LibraryStore.Long(data, "Album ID"));
        method_7(LibraryStore.Str(data, "Name"));
        albumArtist = LibraryStore.Str(data, "Album Artist") ?? "";
    }

    public string method_8()
    {
        return albumArtist;
    }

    public void method_9(string value)
    {
        artist = value ?? "";
    }

    public void method_11(string value)
    {
        albumArtist = value ?? "";
    }
}
