// The other half of ThumbnailFinder (a track's shown fields and artwork): the names its readers use.
using System.Collections.Generic;

public partial class ThumbnailFinder
{
    public string string_0 => Name;
    public string string_1 => Artist;
    public string string_2 => Album;
    public string string_3 => Genre;
    public string string_4 => Extension;
    public string string_5 => Format;
    public string string_6 => DateAdded;
    public string string_7 => FilePath;

    /// <summary>
    /// The length in milliseconds (kept in DiscNumber, as the constructor reads the track).
    /// </summary>
    public int int_1 => DiscNumber;

    /// <summary>
    /// The bit rate (kept in Size).
    /// </summary>
    public int int_2 => Size;

    /// <summary>
    /// The file size in bytes (kept in PlayCount).
    /// </summary>
    public long int_3 => PlayCount;

    public string MediaName
    {
        get { return Name; }
        set { Name = value; }
    }

    /// <summary>
    /// The track number (kept in Duration).
    /// </summary>
    public int TrackNumber
    {
        get { return Duration; }
        set { Duration = value; }
    }

    /// <summary>
    /// The year (kept in Rating).
    /// </summary>
    public short Year
    {
        get { return Rating; }
        set { Rating = value; }
    }

    public List<string> Artworks
    {
        get { return LoadArtworkPaths() ?? new List<string>(); }
        set { SetArtworkPaths(value); }
    }

    public List<string> GetArtworkPaths()
    {
        return Artworks;
    }

    public List<string> FileNames()
    {
        return Artworks;
    }

    public List<string> method_1()
    {
        return Artworks;
    }

    public bool method_0()
    {
        return HasArtwork();
    }

    /// <summary>
    /// Forgets the artwork found so far; the next read looks again.
    /// </summary>
    public void SetFileName(string fileName)
    {
        SetArtworkPaths(string.IsNullOrEmpty(fileName) ? null : new List<string> { fileName });
    }

    public void LoadFileNames(string fileName)
    {
        SetFileName(fileName);
    }

    public static bool iTunesWrapperEqual(ThumbnailFinder first, ThumbnailFinder second)
    {
        return first == second;
    }
}
