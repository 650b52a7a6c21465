// Stand-in for the tag library: ArtworkWriter, MediaTags and the artwork pictures, handing on to
// TagLibSharp for reading and writing tags and covers.
using System;
using System.IO;
using System.Linq;

/// <summary>
/// A media file opened for its tags; a() saves them.
/// </summary>
public class ArtworkWriter : IDisposable
{
    private readonly TagLib.File file;

    private ArtworkWriter(TagLib.File file)
    {
        this.file = file;
    }

    public static ArtworkWriter a(string path)
    {
        return new ArtworkWriter(TagFile.Create(path));
    }

    public static ArtworkWriter Create(MediaStreamSource source)
    {
        return new ArtworkWriter(TagFile.Create(source));
    }

    public MediaTags d()
    {
        return new MediaTags(file.Tag);
    }

    public TagAudioProperties b()
    {
        return new TagAudioProperties(new AnalysisResultAdapter(file));
    }

    public void a()
    {
        file.Save();
    }

    /// <summary>
    /// Where the media data ends and starts (ab() - ac() is its size).
    /// </summary>
    public long ab()
    {
        return file.InvariantEndPosition;
    }

    public long ac()
    {
        return file.InvariantStartPosition;
    }

    public void Dispose()
    {
        file.Dispose();
    }
}

/// <summary>
/// Playing time, bit rate (kbps), sample rate (Hz) and channels of a file, as the analyzer reads
/// them.
/// </summary>
public sealed class TagAudioProperties
{
    private readonly IMediaInfo media;

    internal TagAudioProperties(IMediaInfo media)
    {
        this.media = media;
    }

    public TimeSpan a()
    {
        return TimeSpan.FromSeconds(media.e());
    }

    public int i()
    {
        return media.d();
    }

    public int c()
    {
        return media.GetAudioStream() == null ? 0 : media.GetAudioStream().GetSampleRate();
    }

    public int h()
    {
        return media.GetAudioStream() == null ? 0 : media.GetAudioStream().GetChannels();
    }
}

/// <summary>
/// The tags of a file.
/// </summary>
public class MediaTags
{
    private readonly TagLib.Tag tag;

    internal MediaTags(TagLib.Tag tag)
    {
        this.tag = tag;
    }

    public string e()
    {
        return tag.Title;
    }

    public void b(string title)
    {
        tag.Title = title;
    }

    public string[] j()
    {
        return tag.Performers;
    }

    public string GetArtist()
    {
        return tag.FirstPerformer;
    }

    public void b(string[] performers)
    {
        tag.Performers = performers;
    }

    public string[] o()
    {
        return tag.AlbumArtists;
    }

    public void SetAlbumArtists(string[] albumArtists)
    {
        tag.AlbumArtists = albumArtists;
    }

    public string p()
    {
        return tag.Album;
    }

    public void e(string album)
    {
        tag.Album = album;
    }

    public string[] k()
    {
        return tag.Genres;
    }

    public string GetGenre()
    {
        return tag.FirstGenre;
    }

    public void a(string[] genres)
    {
        tag.Genres = genres;
    }

    public uint l()
    {
        return tag.Year;
    }

    public void a(uint year)
    {
        tag.Year = year;
    }

    public uint m()
    {
        return tag.Track;
    }

    public void b(uint track)
    {
        tag.Track = track;
    }

    public void SetTrackCount(uint trackCount)
    {
        tag.TrackCount = trackCount;
    }

    /// <summary>
    /// When the file was tagged, else the first day of its year, else DateTime.MinValue.
    /// </summary>
    public DateTime ba()
    {
        if (tag.DateTagged.HasValue)
        {
            return tag.DateTagged.Value;
        }
        return tag.Year > 0 && tag.Year < 10000 ? new DateTime((int)tag.Year, 1, 1) : DateTime.MinValue;
    }

    public IPicture[] s()
    {
        return tag.Pictures.Select(p => (IPicture)new ArtworkPicture(new ArtworkImage(p.Data.Data))).ToArray();
    }

    /// <summary>
    /// Replaces the covers; an empty array removes them.
    /// </summary>
    public void a(IPicture[] pictures)
    {
        tag.Pictures = pictures.Select(p => (TagLib.IPicture)new TagLib.Picture(new TagLib.ByteVector(p.d().h())) { Type = TagLib.PictureType.FrontCover }).ToArray();
    }
}

public interface IPicture
{
    ArtworkImage d();
}

/// <summary>
/// The bytes of an image file.
/// </summary>
public class ArtworkImage
{
    private readonly byte[] data;

    public ArtworkImage(byte[] data)
    {
        this.data = data ?? new byte[0];
    }

    public byte[] h()
    {
        return data;
    }

    /// <summary>
    /// Inequality: true unless both are null or both hold the same bytes.
    /// </summary>
    public static bool f(ArtworkImage left, ArtworkImage right)
    {
        if (left == null || right == null)
        {
            return !ReferenceEquals(left, right);
        }
        return !left.data.SequenceEqual(right.data);
    }
}

/// <summary>
/// A front cover made of an image.
/// </summary>
public class ArtworkPicture : IPicture
{
    private readonly ArtworkImage image;

    public ArtworkPicture(ArtworkImage image)
    {
        this.image = image;
    }

    public ArtworkImage d()
    {
        return image;
    }
}

/// <summary>
/// Opens a media file with TagLibSharp, which has no type for QuickTime (.mov) or 3GPP (.3gp)
/// files: they are built as MPEG-4 files are, and its MPEG-4 reader reads them.
/// </summary>
internal static class TagFile
{
    internal static TagLib.File Create(string path)
    {
        return Create(new TagLib.File.LocalFileAbstraction(path));
    }

    internal static TagLib.File Create(TagLib.File.IFileAbstraction source)
    {
        string type = Path.GetExtension(source.Name).ToLowerInvariant();
        return TagLib.File.Create(source, type == ".mov" || type == ".3gp" ? "taglib/mp4" : null, TagLib.ReadStyle.Average);
    }
}

/// <summary>
/// A named stream for TagLib (a file on a device, or one already open).
/// </summary>
public class MediaStreamSource : TagLib.File.IFileAbstraction
{
    private readonly Stream stream;

    public MediaStreamSource(string name, Stream stream)
    {
        Name = name;
        this.stream = stream;
    }

    public string Name { get; private set; }

    public Stream ReadStream
    {
        get { return stream; }
    }

    public Stream WriteStream
    {
        get { return stream; }
    }

    /// <summary>
    /// The stream belongs to the caller, who closes it.
    /// </summary>
    public void CloseStream(Stream stream)
    {
    }
}
