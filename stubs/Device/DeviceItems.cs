// Stand-in for the device framework: the items on a device (media files, folders, playlists and
// their entries). The classes from AsyncPlaylistHost down are the views through which callers see
// an item; TagLibSharp reads and writes the media's tags.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using ZALRELIN.Device;

public interface MediaItem2
{
    double GetDuration();

    Stream OpenStream(IMediaLocator type, FileOptions options);

    DateTime GetCreatedTime();
}

/// <summary>
/// An item's identity, the same each time the device is read.
/// </summary>
public interface IItemIdentity
{
    object b();
}

/// <summary>
/// An item's state on the device: i() its status, b() and c() begin and end an edit, f() deletes
/// it, MarkDirty() has it written with the next save.
/// </summary>
public interface IDeviceTransfer
{
    EntryStatus i();

    void b();

    void c();

    void f();

    void MarkDirty();
}

/// <summary>
/// Any item on a device: d4() commits its changes in the background.
/// </summary>
public abstract class AsyncPlaylistHost : IItemIdentity, IDeviceTransfer
{
    internal EntryStatus status = EntryStatus.Local;
    internal bool dirty;
    private bool editing;

    public EntryStatus i()
    {
        return status;
    }

    object IItemIdentity.b()
    {
        return Identity;
    }

    void IDeviceTransfer.b()
    {
        editing = true;
    }

    void IDeviceTransfer.c()
    {
        editing = false;
        dirty = true;
    }

    void IDeviceTransfer.f()
    {
        MarkDeleted();
    }

    public void MarkDirty()
    {
        dirty = true;
    }

    /// <summary>
    /// Writes the item's changes (ending an edit begun with b()); done is called with the result.
    /// </summary>
    public BackgroundTask2 d4(CommitOptions done, object userState)
    {
        editing = false;
        return DeviceCapabilities.Run(CommitChanges, (s, e) => done?.Invoke(this, new PlaylistResult(e.a8(), e.e())), userState);
    }

    internal abstract object Identity { get; }

    internal bool CommitChanges()
    {
        if (editing)
        {
            return false;
        }
        if (!dirty && status != EntryStatus.Deleted)
        {
            return true;
        }
        dirty = false;
        return WriteChanges();
    }

    internal abstract bool WriteChanges();

    internal abstract void MarkDeleted();

    internal static long IdOf(string text)
    {
        ulong hash = 14695981039346656037UL;
        foreach (char c in text.ToLowerInvariant())
        {
            hash = (hash ^ c) * 1099511628211UL;
        }
        return (long)(hash & 0x7FFFFFFFFFFFFFFFUL);
    }
}

public abstract class NamedItem : AsyncPlaylistHost
{
    internal string pendingName;

    /// <summary>
    /// The name; a new one given with dt() counts once committed.
    /// </summary>
    public abstract string d1();

    public void dt(string name)
    {
        pendingName = name;
        dirty = true;
    }
}

public class MediaInfo : NamedItem
{
    internal DeviceLibrary OwnerLibrary;
    internal string Relative;
    internal MediaCategoryType AddedCategory;
    internal bool Added;
    internal bool Staged;
    private readonly List<Action<TagLib.File>> edits = new List<Action<TagLib.File>>();
    private TagLib.Tag tag;
    private TimeSpan duration;

    internal Device3 OwnerDevice
    {
        get { return OwnerLibrary.device; }
    }

    internal string LocalFile
    {
        get
        {
            string root = Staged ? ((DeviceSession)OwnerLibrary).StagingFolder : OwnerDevice.RootPath;
            return Path.Combine(root, Relative.Replace('/', Path.DirectorySeparatorChar));
        }
    }

    internal bool Pending
    {
        get { return Added || Staged; }
    }

    internal void Attach(DeviceLibrary library, string relative, MediaCategoryType category, bool added)
    {
        OwnerLibrary = library;
        Relative = relative;
        AddedCategory = category;
        Added = added;
        status = added ? EntryStatus.Syncing : EntryStatus.Local;
    }

    public MediaType bv()
    {
        if (AddedCategory != MediaCategoryType.None)
        {
            return OwnerLibrary.FolderFor(AddedCategory, Relative) == "Videos" ? MediaType.Video : MediaType.Audio;
        }
        return DeviceTrack.IsVideoFile(Relative) ? MediaType.Video : MediaType.Audio;
    }

    /// <summary>
    /// The size in bytes.
    /// </summary>
    public long bw()
    {
        return File.Exists(LocalFile) ? new FileInfo(LocalFile).Length : 0L;
    }

    public override string d1()
    {
        string title = TagData.Title;
        return string.IsNullOrEmpty(title) ? Path.GetFileNameWithoutExtension(Relative) : title;
    }

    internal override object Identity
    {
        get { return IdOf(Relative); }
    }

    internal TagLib.Tag TagData
    {
        get
        {
            if (tag == null)
            {
                tag = new TagLib.Id3v2.Tag();
                try
                {
                    using (TagLib.File file = TagFile.Create(LocalFile))
                    {
                        tag = file.Tag;
                        duration = file.Properties != null ? file.Properties.Duration : TimeSpan.Zero;
                    }
                }
                catch (Exception)
                {
                }
            }
            return tag;
        }
    }

    internal TimeSpan PlayTime
    {
        get { return TagData != null ? duration : TimeSpan.Zero; }
    }

    /// <summary>
    /// Changes the file's tags and reads them again.
    /// </summary>
    internal bool EditTags(Action<TagLib.File> edit)
    {
        try
        {
            using (TagLib.File file = TagFile.Create(LocalFile))
            {
                edit(file);
                file.Save();
            }
            tag = null;
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Changes a tag; the change is written with the next commit.
    /// </summary>
    internal void Edit(Action<TagLib.File> edit)
    {
        lock (edits)
        {
            edits.Add(edit);
        }
        dirty = true;
    }

    internal override bool WriteChanges()
    {
        if (status == EntryStatus.Deleted)
        {
            OwnerLibrary.DeleteItem((DeviceTrack)this, false);
            return true;
        }
        if (pendingName != null)
        {
            string name = pendingName;
            pendingName = null;
            Edit(f => f.Tag.Title = name);
        }
        List<Action<TagLib.File>> list;
        lock (edits)
        {
            list = edits.ToList();
            edits.Clear();
        }
        return list.Count == 0 || EditTags(f => list.ForEach(edit => edit(f)));
    }

    internal override void MarkDeleted()
    {
        status = EntryStatus.Deleted;
        OwnerLibrary.DeleteItem((DeviceTrack)this, false);
    }
}

public class AudioInfo : MediaInfo
{
    /// <summary>
    /// The artist.
    /// </summary>
    public string b1()
    {
        return TagData.FirstPerformer ?? string.Empty;
    }

    public void b2(string artist)
    {
        Edit(f => f.Tag.Performers = new[] { artist });
    }

    /// <summary>
    /// The album.
    /// </summary>
    public string b3()
    {
        return TagData.Album ?? string.Empty;
    }

    public void b4(string album)
    {
        Edit(f => f.Tag.Album = album);
    }

    /// <summary>
    /// The genre.
    /// </summary>
    public string b5()
    {
        return TagData.FirstGenre ?? string.Empty;
    }

    public void b6(string genre)
    {
        Edit(f => f.Tag.Genres = new[] { genre });
    }

    /// <summary>
    /// The year.
    /// </summary>
    public int b7()
    {
        return (int)TagData.Year;
    }

    public void b8(int year)
    {
        Edit(f => f.Tag.Year = (uint)Math.Max(0, year));
    }

    public string GetAlbumArtist()
    {
        return TagData.FirstAlbumArtist ?? string.Empty;
    }
}

public class ExtendedTags : AudioInfo
{
    /// <summary>
    /// The tags by key.
    /// </summary>
    public IMediaTagSet ah()
    {
        return new TagSet(TagData, bv());
    }

    /// <summary>
    /// Sets the album artist.
    /// </summary>
    public void a(string albumArtist)
    {
        Edit(f => f.Tag.AlbumArtists = new[] { albumArtist });
    }

    /// <summary>
    /// True when the media holds a cover.
    /// </summary>
    public bool ag()
    {
        return TagData.Pictures.Length > 0;
    }

    /// <summary>
    /// The season (the disc number for music).
    /// </summary>
    public int w()
    {
        return (int)TagData.Disc;
    }

    /// <summary>
    /// The release date.
    /// </summary>
    public DateTime x()
    {
        return TagData.Year > 0 ? new DateTime((int)TagData.Year, 1, 1) : DateTime.MinValue;
    }

    /// <summary>
    /// The description.
    /// </summary>
    public string ae()
    {
        return TagData.Comment ?? string.Empty;
    }

    /// <summary>
    /// The rating (0 to 100); the device folder keeps none.
    /// </summary>
    public int r()
    {
        return 0;
    }

    /// <summary>
    /// The composer.
    /// </summary>
    public string af()
    {
        return TagData.FirstComposer ?? string.Empty;
    }

    /// <summary>
    /// The track number.
    /// </summary>
    public int m()
    {
        return (int)TagData.Track;
    }

    public void f(int track)
    {
        Edit(file => file.Tag.Track = (uint)Math.Max(0, track));
    }

    /// <summary>
    /// True for a compilation (an album with several artists).
    /// </summary>
    public bool g()
    {
        return TagData.AlbumArtists.Length > 0 && TagData.Performers.Any(p => !TagData.AlbumArtists.Contains(p));
    }

    /// <summary>
    /// The tempo in beats per minute.
    /// </summary>
    public int l()
    {
        return (int)TagData.BeatsPerMinute;
    }

    /// <summary>
    /// The length in milliseconds.
    /// </summary>
    public int j()
    {
        return (int)PlayTime.TotalMilliseconds;
    }

    /// <summary>
    /// The number of tracks on the album.
    /// </summary>
    public int n()
    {
        return (int)TagData.TrackCount;
    }

    /// <summary>
    /// Where playing starts and stops, in milliseconds: the whole media.
    /// </summary>
    public int o()
    {
        return 0;
    }

    public int p()
    {
        return j();
    }

    /// <summary>
    /// The volume adjustment; the device folder keeps none.
    /// </summary>
    public int q()
    {
        return 0;
    }

    /// <summary>
    /// How often the media was skipped; the device folder keeps no counts.
    /// </summary>
    public int t()
    {
        return 0;
    }

    /// <summary>
    /// When the media was bought: media copied to the device were not.
    /// </summary>
    public DateTime v()
    {
        return DateTime.MinValue;
    }

    private class TagSet : IMediaTagSet
    {
        private readonly TagLib.Tag tag;
        private readonly MediaType type;

        public TagSet(TagLib.Tag tag, MediaType type)
        {
            this.tag = tag;
            this.type = type;
        }

        public bool a(TagKey key, out string value)
        {
            switch (key)
            {
                case TagKey.Artist: value = tag.FirstPerformer; break;
                case TagKey.Album: value = tag.Album; break;
                case TagKey.AlbumArtist: value = tag.FirstAlbumArtist; break;
                case TagKey.Genre: value = tag.FirstGenre; break;
                case TagKey.Category: value = tag.Grouping; break;
                case TagKey.Lyrics: value = tag.Lyrics; break;
                case TagKey.Label: value = tag.Publisher; break;
                case TagKey.Show: value = type == MediaType.Video ? tag.Album : null; break;
                case TagKey.SortTitle: value = tag.TitleSort; break;
                case TagKey.SortArtist: value = tag.FirstPerformerSort; break;
                default: value = type == MediaType.Video ? "Movie" : "Music"; break;
            }
            return value != null;
        }
    }
}

public class MediaFile2 : ExtendedTags
{
    /// <summary>
    /// The file name.
    /// </summary>
    public string bm()
    {
        return Path.GetFileName(Relative);
    }

    /// <summary>
    /// The path on the device.
    /// </summary>
    public string bn()
    {
        return OwnerDevice.DevicePath(Relative);
    }

    /// <summary>
    /// The extension, without its dot.
    /// </summary>
    public string bo()
    {
        return Path.GetExtension(Relative).TrimStart('.').ToLowerInvariant();
    }

    /// <summary>
    /// Copies the item's file to a target.
    /// </summary>
    public BackgroundTask2 bt(ExportTarget2 target, TaskCompletedHandler completed, object userState)
    {
        return DeviceCapabilities.Run(delegate
        {
            using (FileStream source = File.OpenRead(LocalFile))
            {
                target.WriteTo(source.CopyTo);
            }
            return true;
        }, completed, userState);
    }

    /// <summary>
    /// Writes the content of a source as the item's file (into the session on iOS).
    /// </summary>
    public BackgroundTask2 bu(ContentSource source, TaskCompletedHandler completed, object userState)
    {
        return DeviceCapabilities.Run(delegate
        {
            bool ok = false;
            try
            {
                Staged = OwnerLibrary.IsSession;
                Directory.CreateDirectory(Path.GetDirectoryName(LocalFile));
                using (Stream input = source.OpenFile(FileOptions.SequentialScan))
                using (FileStream output = File.Create(LocalFile))
                {
                    input.CopyTo(output);
                }
                ok = true;
                return true;
            }
            finally
            {
                Added = false;
                status = ok ? EntryStatus.Local : EntryStatus.Invalid;
                if (!ok && File.Exists(LocalFile))
                {
                    File.Delete(LocalFile);
                }
                OwnerDevice.OnContentChanged();
            }
        }, completed, userState);
    }
}

public class DeviceTrack : MediaFile2, MediaItem2, IMediaCategory, IMediaDates, IThumbnailSource
{
    private static readonly string[] AudioExtensions = { ".mp3", ".m4a", ".aac", ".wav", ".m4r", ".m4b", ".m4p", ".aif", ".aiff", ".flac", ".ogg", ".wma", ".amr" };
    private static readonly string[] VideoExtensions = { ".mp4", ".m4v", ".mov", ".3gp", ".avi", ".mkv", ".wmv" };

    internal static bool IsVideoFile(string path)
    {
        return VideoExtensions.Contains(Path.GetExtension(path).ToLowerInvariant());
    }

    internal static bool IsMediaFile(string path)
    {
        return IsVideoFile(path) || AudioExtensions.Contains(Path.GetExtension(path).ToLowerInvariant());
    }

    /// <summary>
    /// The length in seconds.
    /// </summary>
    public double GetDuration()
    {
        return PlayTime.TotalSeconds;
    }

    public Stream OpenStream(IMediaLocator type, FileOptions options)
    {
        return new FileStream(LocalFile, FileMode.Open, FileAccess.Read, FileShare.Read, 65536, options);
    }

    public DateTime GetCreatedTime()
    {
        return File.Exists(LocalFile) ? File.GetCreationTime(LocalFile) : DateTime.MinValue;
    }

    /// <summary>
    /// The category: the one it was added with, else by its kind of file.
    /// </summary>
    public MediaCategoryType bl()
    {
        if (AddedCategory != MediaCategoryType.None)
        {
            return AddedCategory;
        }
        switch (bo())
        {
            case "m4r": return MediaCategoryType.Ringtone;
            case "m4b": return MediaCategoryType.Audiobook;
        }
        return bv() == MediaType.Video ? MediaCategoryType.Movie : MediaCategoryType.Music;
    }

    /// <summary>
    /// When the file last changed.
    /// </summary>
    public DateTime bx()
    {
        return File.Exists(LocalFile) ? File.GetLastWriteTime(LocalFile) : DateTime.MinValue;
    }

    public DateTime GetLastPlayDate()
    {
        return DateTime.MinValue;
    }

    public DateTime GetLastSkipDate()
    {
        return DateTime.MinValue;
    }

    public int GetPlayCountUser()
    {
        return 0;
    }

    public int GetPlayCountRecent()
    {
        return 0;
    }

    /// <summary>
    /// Where the track is: always on the device itself.
    /// </summary>
    public TrackKind c()
    {
        return TrackKind.Local;
    }

    /// <summary>
    /// Writes the cover, scaled to size, as a PNG image to the target; fails without a cover.
    /// </summary>
    public BackgroundTask2 bz(ExportTarget2 target, Size size, TaskCompletedHandler completed, object userState)
    {
        return DeviceCapabilities.Run(delegate
        {
            TagLib.IPicture picture = TagData.Pictures.FirstOrDefault();
            if (picture == null)
            {
                return false;
            }
            using (Image image = Image.FromStream(new MemoryStream(picture.Data.Data)))
            using (Bitmap scaled = new Bitmap(image, size))
            {
                target.WriteTo(s => scaled.Save(s, ImageFormat.Png));
            }
            return true;
        }, completed, userState);
    }

    /// <summary>
    /// Sets the cover from an image source.
    /// </summary>
    public BackgroundTask2 b0(ContentSource source, TaskCompletedHandler completed, object userState)
    {
        return DeviceCapabilities.Run(delegate
        {
            MemoryStream data = new MemoryStream();
            using (Stream input = source.OpenFile(FileOptions.SequentialScan))
            {
                input.CopyTo(data);
            }
            return EditTags(f => f.Tag.Pictures = new TagLib.IPicture[] { new TagLib.Picture(new TagLib.ByteVector(data.ToArray())) });
        }, completed, userState);
    }

    internal void DeleteFile()
    {
        if (File.Exists(LocalFile))
        {
            File.Delete(LocalFile);
        }
        status = EntryStatus.Deleted;
    }

    /// <summary>
    /// Moves a file written in the session to its place on the device.
    /// </summary>
    internal void Unstage()
    {
        string staged = LocalFile;
        Staged = false;
        if (File.Exists(staged))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(LocalFile));
            if (File.Exists(LocalFile))
            {
                File.Delete(LocalFile);
            }
            File.Move(staged, LocalFile);
        }
    }
}

public class DeviceSong : DeviceTrack
{
}

public class DevicePlaylistItem2 : DeviceTrack
{
}

/// <summary>
/// A folder of a library, with its media (j()).
/// </summary>
public class DeviceFolder : NamedItem
{
    private readonly DeviceLibrary library;
    private readonly string relative;
    private readonly MediaList<DevicePlaylistItem2> items;

    internal DeviceFolder(DeviceLibrary library, string relative)
    {
        this.library = library;
        this.relative = relative;
        items = new MediaList<DevicePlaylistItem2>(library, relative);
    }

    public MediaList<DevicePlaylistItem2> j()
    {
        return items;
    }

    public override string d1()
    {
        return Path.GetFileName(relative);
    }

    internal override object Identity
    {
        get { return IdOf(relative); }
    }

    internal void Refresh()
    {
        string folder = Path.Combine(library.device.RootPath, relative);
        items.Merge(new HashSet<string>(Directory.GetFiles(folder).Where(DeviceTrack.IsMediaFile).Select(p => relative + "/" + Path.GetFileName(p)), StringComparer.OrdinalIgnoreCase));
    }

    internal override bool WriteChanges()
    {
        string folder = Path.Combine(library.device.RootPath, relative);
        if (status == EntryStatus.Deleted && Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
            library.device.OnContentChanged();
        }
        return true;
    }

    internal override void MarkDeleted()
    {
        status = EntryStatus.Deleted;
        dirty = true;
    }
}

public abstract class PlaylistInfo : NamedItem
{
    private readonly PlaylistCollection owner;
    private string name;

    internal PlaylistInfo(PlaylistCollection owner, string name)
    {
        this.owner = owner;
        this.name = name;
        Identity = IdOf("Playlists/" + name);
    }

    internal override object Identity { get; }

    internal PlaylistCollection Owner
    {
        get { return owner; }
    }

    internal string FilePath
    {
        get { return Path.Combine(owner.PlaylistPath, name + ".m3u"); }
    }

    public override string d1()
    {
        return name;
    }

    /// <summary>
    /// The kind: playlists on the folder are plain ones, a new (empty) one too, so it can be renamed.
    /// </summary>
    public PlaylistKindCode GetKind()
    {
        return PlaylistKindCode.Normal;
    }

    internal void Rename()
    {
        if (pendingName != null && pendingName != name)
        {
            string old = FilePath;
            name = pendingName;
            if (File.Exists(old))
            {
                File.Move(old, FilePath);
            }
        }
        pendingName = null;
    }

    internal override void MarkDeleted()
    {
        status = EntryStatus.Deleted;
        dirty = true;
    }
}

public class DevicePlaylist2 : PlaylistInfo
{
    private readonly EntryList entries;

    internal DevicePlaylist2(PlaylistCollection owner, string name, bool written) : base(owner, name)
    {
        entries = new EntryList(this);
        Written = written;
        status = EntryStatus.UserCreated;
        dirty = !written;
    }

    internal bool Written;

    /// <summary>
    /// The entries.
    /// </summary>
    public EntryList g()
    {
        return entries;
    }

    /// <summary>
    /// True for a smart playlist; an m3u file is never one.
    /// </summary>
    public bool f()
    {
        return false;
    }

    /// <summary>
    /// A smart playlist's settings and its rules; an m3u file has none.
    /// </summary>
    public byte[] d()
    {
        return null;
    }

    public byte[] e()
    {
        return null;
    }

    /// <summary>
    /// The identity as bytes, as iTunes keeps it.
    /// </summary>
    public byte[] GetPersistentId()
    {
        return BitConverter.GetBytes((long)Identity);
    }

    /// <summary>
    /// The kind as an entry status: a plain playlist.
    /// </summary>
    public EntryStatus GetCnenType()
    {
        return EntryStatus.Folder_Playlist;
    }

    internal Device3 OwnerDevice
    {
        get { return Owner.device; }
    }

    internal void Read()
    {
        if (dirty)
        {
            return;
        }
        entries.Clear();
        foreach (string line in File.ReadAllLines(FilePath))
        {
            if (line.Trim().Length > 0 && !line.StartsWith("#"))
            {
                entries.AddPath(line.Trim().Replace('\\', '/'));
            }
        }
    }

    internal override bool WriteChanges()
    {
        if (status == EntryStatus.Deleted)
        {
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
            return true;
        }
        Rename();
        Directory.CreateDirectory(Owner.PlaylistPath);
        StringBuilder text = new StringBuilder("#EXTM3U\n");
        foreach (PlaylistEntry entry in entries.Where(x => x.i() != EntryStatus.Deleted && x.MediaPath != null))
        {
            text.Append(entry.MediaPath).Append('\n');
        }
        File.WriteAllText(FilePath, text.ToString());
        entries.DropDeleted();
        Written = true;
        return true;
    }
}

/// <summary>
/// A playlist's entries.
/// </summary>
public class EntryList : Collection<PlaylistEntry>
{
    private readonly DevicePlaylist2 playlist;

    internal EntryList(DevicePlaylist2 playlist)
    {
        this.playlist = playlist;
    }

    /// <summary>
    /// Adds the media of this identity (or the media item itself).
    /// </summary>
    public PlaylistEntry Add(object id)
    {
        DeviceTrack media = id as DeviceTrack ?? playlist.OwnerDevice.q().FindById(id);
        PlaylistEntry entry = new PlaylistEntry(media != null ? media.Relative : null, media != null ? ((IItemIdentity)media).b() : id);
        base.Add(entry);
        playlist.MarkDirty();
        return entry;
    }

    protected override void RemoveItem(int index)
    {
        base.RemoveItem(index);
        playlist.MarkDirty();
    }

    internal void AddPath(string path)
    {
        Items.Add(new PlaylistEntry(path, AsyncPlaylistHost.IdOf(path)));
    }

    /// <summary>
    /// Forgets the deleted entries once the playlist is written.
    /// </summary>
    internal void DropDeleted()
    {
        foreach (PlaylistEntry entry in Items.Where(x => x.i() == EntryStatus.Deleted).ToList())
        {
            Items.Remove(entry);
        }
    }
}

public class PlaylistEntry : AsyncPlaylistHost
{
    internal string MediaPath;
    private object id;

    internal PlaylistEntry(string path, object id)
    {
        MediaPath = path;
        this.id = id;
    }

    /// <summary>
    /// The identity of the entry's media.
    /// </summary>
    public object s()
    {
        return id;
    }

    /// <summary>
    /// Sets the entry's media.
    /// </summary>
    public void AddMedia(MediaItem2 media)
    {
        DeviceTrack track = media as DeviceTrack;
        if (track != null)
        {
            MediaPath = track.Relative;
            id = ((IItemIdentity)track).b();
        }
    }

    internal override object Identity
    {
        get { return id; }
    }

    internal override bool WriteChanges()
    {
        return true;
    }

    internal override void MarkDeleted()
    {
        status = EntryStatus.Deleted;
    }
}

/// <summary>
/// What a commit (AsyncPlaylistHost.d4) reports.
/// </summary>
public class PlaylistResult : TaskEventArgs3
{
    public PlaylistResult(object userState, SyncResult result) : base(userState, result, 0, string.Empty)
    {
    }
}

public delegate void CommitOptions(object sender, PlaylistResult result);

namespace ZALRELIN.Device
{
    public interface IMediaCategory
    {
        MediaCategoryType bl();
    }

    public interface IMediaDates
    {
        DateTime bx();

        DateTime GetLastPlayDate();
    }

    public interface IThumbnailSource
    {
        BackgroundTask2 bz(ExportTarget2 target, Size size, TaskCompletedHandler completed, object userState);

        BackgroundTask2 b0(ContentSource source, TaskCompletedHandler completed, object userState);
    }

    /// <summary>
    /// A media's tags: a() gives the value of a key.
    /// </summary>
    public interface IMediaTagSet
    {
        bool a(TagKey key, out string value);
    }

    public interface IMediaMetadata
    {
    }

    public interface IMediaProgress
    {
    }
}
