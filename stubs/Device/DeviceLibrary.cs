// Stand-in for the device framework: a device's media libraries over its folder (Music/, Videos/),
// its playlists (Playlists/*.m3u) and the iOS session whose changes wait for a commit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ZALRELIN.Device;

/// <summary>
/// Something on the device that is loaded from it: cu() tells how far, f() (re)loads it.
/// </summary>
public class DeviceCapabilities
{
    internal readonly Device3 device;
    private ConnectionState state = ConnectionState.const_0;

    internal DeviceCapabilities(Device3 device)
    {
        this.device = device;
    }

    public ConnectionState cu()
    {
        return state;
    }

    /// <summary>
    /// Loads it again in the background.
    /// </summary>
    public BackgroundTask2 f(TaskCompletedHandler completed, object userState)
    {
        state = ConnectionState.Loading;
        return Run(delegate
        {
            try
            {
                return LoadContent();
            }
            finally
            {
                state = ConnectionState.Loaded;
            }
        }, completed, userState);
    }

    /// <summary>
    /// What may be done: writing needs a connected, unlocked device.
    /// </summary>
    public NewTuneGoDeviceCapability cv()
    {
        NewTuneGoDeviceCapability result = NewTuneGoDeviceCapability.RelatedToPlaylist_UploadPlaylistToDevice;
        return device.IsReady() ? result | NewTuneGoDeviceCapability.Write : result;
    }

    internal void EnsureLoaded()
    {
        if (state == ConnectionState.const_0)
        {
            LoadContent();
            state = ConnectionState.Loaded;
        }
    }

    protected virtual bool LoadContent()
    {
        return true;
    }

    internal static BackgroundTask2 Run(Func<bool> work, TaskCompletedHandler completed, object userState)
    {
        BackgroundTask task = new BackgroundTask((t, s) => work(), null, completed, userState);
        task.w();
        return task;
    }
}

/// <summary>
/// Something on the device whose changes dx() writes.
/// </summary>
public class DeviceSyncOperation : DeviceCapabilities
{
    internal DeviceSyncOperation(Device3 device) : base(device)
    {
    }

    /// <summary>
    /// Saves in the background; a device takes one save at a time, so saves started together
    /// (a library's, its playlists', a session's commit) are written one after another.
    /// </summary>
    public BackgroundTask2 dx(TaskCompletedHandler completed, object userState)
    {
        return Run(delegate
        {
            lock (device)
            {
                return SaveChanges();
            }
        }, completed, userState);
    }

    internal virtual bool SaveChanges()
    {
        return true;
    }
}

namespace ZALRELIN.Device
{
    /// <summary>
    /// A library's media kinds: b() the extensions it takes, c() its folder.
    /// </summary>
    public class DeviceMediaSource : DeviceSyncOperation
    {
        internal readonly string[] roots;

        internal DeviceMediaSource(Device3 device, string[] roots) : base(device)
        {
            this.roots = roots;
        }

        public string b()
        {
            string audio = "*.mp3;*.m4a;*.aac;*.wav;*.m4r;*.m4b;*.aif;*.aiff";
            string video = "*.mp4;*.m4v;*.mov";
            if (device.c().x() == MobilePlatformID.Android)
            {
                audio += ";*.flac;*.ogg;*.wma;*.amr";
                video += ";*.3gp;*.avi;*.mkv;*.wmv";
            }
            return roots.Length > 1 ? audio + ";" + video : roots[0] == "Videos" ? video : audio;
        }

        public MediaFolder c()
        {
            return new MediaFolder(device, roots[0]);
        }
    }

    /// <summary>
    /// A folder on the device that media go to.
    /// </summary>
    public class MediaFolder
    {
        private readonly Device3 device;
        private readonly string relative;

        internal MediaFolder(Device3 device, string relative)
        {
            this.device = device;
            this.relative = relative;
        }

        /// <summary>
        /// Its path on the device.
        /// </summary>
        public string GetSubPath()
        {
            return device.DevicePath(relative);
        }
    }
}

public class DeviceLibrary : DeviceMediaSource
{
    private readonly MediaList<DeviceSong> items;
    private readonly FolderList folders;
    private readonly List<DeviceTrack> deleted = new List<DeviceTrack>();
    private volatile bool stale = true;

    internal DeviceLibrary(Device3 device, params string[] roots) : base(device, roots)
    {
        items = new MediaList<DeviceSong>(this, null);
        folders = new FolderList(this);
    }

    /// <summary>
    /// The library's media.
    /// </summary>
    public MediaList<DeviceSong> n()
    {
        Refresh();
        return items;
    }

    /// <summary>
    /// The device's playlists.
    /// </summary>
    public PlaylistCollection p()
    {
        return device.AllPlaylists;
    }

    /// <summary>
    /// The library's folders (the sub-folders of its first folder).
    /// </summary>
    public FolderList f()
    {
        Refresh();
        return folders;
    }

    /// <summary>
    /// The folder that media of this type go to.
    /// </summary>
    public MediaFolder a(MediaType type, MediaCategoryType category)
    {
        return new MediaFolder(device, type == MediaType.Video ? "Videos" : "Music");
    }

    /// <summary>
    /// The media of one category.
    /// </summary>
    public List<MediaItem2> GetCategoryItems(MediaCategoryType category)
    {
        return n().Where(x => x.bl() == category).Cast<MediaItem2>().ToList();
    }

    /// <summary>
    /// The categories that the library holds media of.
    /// </summary>
    public List<MediaCategoryProvider> GetMediaCategories()
    {
        return n().Select(x => x.bl()).Distinct().Select(x => new MediaCategoryProvider(x)).ToList();
    }

    internal virtual bool IsSession
    {
        get { return false; }
    }

    internal void MarkStale()
    {
        stale = true;
    }

    internal DeviceTrack FindById(object id)
    {
        return n().FirstOrDefault(x => ((IItemIdentity)x).b().Equals(id));
    }

    internal string FolderFor(MediaCategoryType category, string name)
    {
        if (roots.Length == 1)
        {
            return roots[0];
        }
        bool video = category != MediaCategoryType.None ? (category & (MediaCategoryType.Movie | MediaCategoryType.Video | MediaCategoryType.MusicVideo | MediaCategoryType.TVShow | MediaCategoryType.HomeVideo | MediaCategoryType.VideoPodcast | MediaCategoryType.MovieRental | MediaCategoryType.HDvideo)) != 0 : DeviceTrack.IsVideoFile(name);
        return video ? "Videos" : "Music";
    }

    /// <summary>
    /// Marks an item deleted: its file goes when the library is saved or the session committed,
    /// at once on a library that is neither.
    /// </summary>
    internal void DeleteItem(DeviceTrack item, bool now)
    {
        lock (deleted)
        {
            if (!deleted.Contains(item))
            {
                deleted.Add(item);
            }
        }
        if (now && !IsSession)
        {
            ApplyDeletes();
            device.OnContentChanged();
        }
    }

    protected override bool LoadContent()
    {
        stale = true;
        Refresh();
        device.AllPlaylists.EnsureLoaded();
        return true;
    }

    internal override bool SaveChanges()
    {
        ApplyDeletes();
        foreach (DeviceTrack item in items.ToList())
        {
            item.CommitChanges();
        }
        device.AllPlaylists.SaveChanges();
        device.OnContentChanged();
        return true;
    }

    internal void ApplyDeletes()
    {
        List<DeviceTrack> list;
        lock (deleted)
        {
            list = deleted.ToList();
            deleted.Clear();
        }
        foreach (DeviceTrack item in list)
        {
            item.DeleteFile();
            items.Detach(item);
        }
    }

    /// <summary>
    /// Re-reads the folder when something changed: items of files still there stay the same
    /// objects, items still being added or waiting for a commit are kept.
    /// </summary>
    private void Refresh()
    {
        if (!stale)
        {
            return;
        }
        lock (items)
        {
            stale = false;
            HashSet<string> files = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string root in roots)
            {
                string folder = Path.Combine(device.RootPath, root);
                if (Directory.Exists(folder))
                {
                    foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                    {
                        if (DeviceTrack.IsMediaFile(file))
                        {
                            files.Add(file.Substring(device.RootPath.Length + 1).Replace('\\', '/'));
                        }
                    }
                }
            }
            items.Merge(files);
            folders.Merge();
        }
    }
}

/// <summary>
/// An iOS device's library: media added, deleted or changed wait in the session until
/// DeviceSessionHelper.a commits it.
/// </summary>
public class DeviceSession : DeviceLibrary
{
    internal DeviceSession(Device3 device, params string[] roots) : base(device, roots)
    {
    }

    /// <summary>
    /// Opens the session (begins a batch of changes).
    /// </summary>
    public void a()
    {
        Directory.CreateDirectory(StagingFolder);
    }

    internal override bool IsSession
    {
        get { return true; }
    }

    internal string StagingFolder
    {
        get { return Path.Combine(device.RootPath, ".session"); }
    }

    /// <summary>
    /// Commits the session: staged media move into place, deleted media go, changed tags and
    /// playlists are written.
    /// </summary>
    internal override bool SaveChanges()
    {
        foreach (DeviceTrack item in n().Where(x => x.Staged).ToList())
        {
            item.Unstage();
        }
        if (Directory.Exists(StagingFolder) && !Directory.EnumerateFiles(StagingFolder, "*", SearchOption.AllDirectories).Any())
        {
            Directory.Delete(StagingFolder, true);
        }
        return base.SaveChanges();
    }
}

public static class DeviceSessionHelper
{
    /// <summary>
    /// Commits the session in the background.
    /// </summary>
    public static BackgroundTask2 a(DeviceSession session, TaskCompletedHandler completed, object userState)
    {
        return session.dx(completed, userState);
    }
}

/// <summary>
/// The media of a library or of one of its folders.
/// </summary>
public class MediaList<T> : Collection<T> where T : DeviceTrack, new()
{
    private readonly DeviceLibrary library;
    private readonly string folder;

    internal MediaList(DeviceLibrary library, string folder)
    {
        this.library = library;
        this.folder = folder;
    }

    /// <summary>
    /// Adds an item by its file name (a path under the library's folder, or a whole device path
    /// such as /sdcard/Music/a.mp3, may be given). Its content comes with MediaFile2.bu.
    /// </summary>
    public T Add(string name, MediaCategoryType category = MediaCategoryType.None)
    {
        string path = name.Replace('\\', '/');
        string root = library.device.DeviceRoot + "/";
        string relative = path.StartsWith(root, StringComparison.Ordinal) ? path.Substring(root.Length) : (folder ?? library.FolderFor(category, name)) + "/" + path.TrimStart('/');
        T item = Items.FirstOrDefault(x => string.Equals(x.Relative, relative, StringComparison.OrdinalIgnoreCase));
        if (item == null)
        {
            item = new T();
            item.Attach(library, relative, category, true);
            Items.Add(item);
        }
        return item;
    }

    /// <summary>
    /// Removes an item and deletes it from the device.
    /// </summary>
    public void Remove(MediaItem2 item)
    {
        T value = item as T;
        if (value != null)
        {
            base.Remove(value);
        }
    }

    protected override void RemoveItem(int index)
    {
        T item = this[index];
        base.RemoveItem(index);
        library.DeleteItem(item, true);
    }

    internal void Detach(DeviceTrack item)
    {
        T value = item as T;
        if (value != null)
        {
            Items.Remove(value);
        }
    }

    internal void Merge(HashSet<string> files)
    {
        foreach (T item in Items.ToList())
        {
            if (!item.Pending && !files.Contains(item.Relative))
            {
                Items.Remove(item);
            }
        }
        HashSet<string> known = new HashSet<string>(Items.Select(x => x.Relative), StringComparer.OrdinalIgnoreCase);
        foreach (string file in files)
        {
            if ((folder == null || file.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase)) && known.Add(file))
            {
                T item = new T();
                item.Attach(library, file, MediaCategoryType.None, false);
                Items.Add(item);
            }
        }
    }
}

/// <summary>
/// A library's folders.
/// </summary>
public class FolderList : Collection<DeviceFolder>
{
    private readonly DeviceLibrary library;

    internal FolderList(DeviceLibrary library)
    {
        this.library = library;
    }

    /// <summary>
    /// The folder of this name, or null.
    /// </summary>
    public DeviceFolder o(string name)
    {
        return Items.FirstOrDefault(x => string.Equals(x.d1(), name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Makes a folder.
    /// </summary>
    public DeviceFolder Add(string name, ContainerKind kind)
    {
        DeviceFolder folder = o(name);
        if (folder == null)
        {
            Directory.CreateDirectory(Path.Combine(library.device.RootPath, library.roots[0], name));
            folder = new DeviceFolder(library, library.roots[0] + "/" + name);
            Items.Add(folder);
        }
        return folder;
    }

    internal void Merge()
    {
        string root = Path.Combine(library.device.RootPath, library.roots[0]);
        string[] names = Directory.Exists(root) ? Directory.GetDirectories(root).Select(Path.GetFileName).ToArray() : new string[0];
        foreach (DeviceFolder folder in Items.ToList())
        {
            if (!names.Contains(folder.d1(), StringComparer.OrdinalIgnoreCase))
            {
                Items.Remove(folder);
            }
            else
            {
                folder.Refresh();
            }
        }
        foreach (string name in names)
        {
            if (o(name) == null)
            {
                DeviceFolder folder = new DeviceFolder(library, library.roots[0] + "/" + name);
                folder.Refresh();
                Items.Add(folder);
            }
        }
    }
}

/// <summary>
/// The device's playlists, kept as Playlists/*.m3u.
/// </summary>
public class PlaylistCollection : DeviceSyncOperation, IEnumerable<DevicePlaylist2>
{
    private readonly List<DevicePlaylist2> list = new List<DevicePlaylist2>();

    internal PlaylistCollection(Device3 device) : base(device)
    {
    }

    internal string PlaylistPath
    {
        get { return Path.Combine(device.RootPath, "Playlists"); }
    }

    /// <summary>
    /// Makes a playlist; it is written with its first commit.
    /// </summary>
    public DevicePlaylist2 Add(string name)
    {
        EnsureLoaded();
        DevicePlaylist2 playlist = new DevicePlaylist2(this, name, false);
        lock (list)
        {
            list.Add(playlist);
        }
        return playlist;
    }

    public IEnumerator<DevicePlaylist2> GetEnumerator()
    {
        EnsureLoaded();
        lock (list)
        {
            return list.Where(x => x.i() != EntryStatus.Deleted).ToList().GetEnumerator();
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    protected override bool LoadContent()
    {
        HashSet<string> names = new HashSet<string>(Directory.Exists(PlaylistPath) ? Directory.GetFiles(PlaylistPath, "*.m3u").Select(Path.GetFileNameWithoutExtension) : new string[0], StringComparer.OrdinalIgnoreCase);
        lock (list)
        {
            list.RemoveAll(x => x.Written && !names.Contains(x.d1()));
            foreach (string name in names)
            {
                DevicePlaylist2 playlist = list.FirstOrDefault(x => string.Equals(x.d1(), name, StringComparison.OrdinalIgnoreCase));
                if (playlist == null)
                {
                    list.Add(playlist = new DevicePlaylist2(this, name, true));
                }
                playlist.Read();
            }
        }
        return true;
    }

    /// <summary>
    /// Writes the playlists that changed and deletes the deleted ones.
    /// </summary>
    internal override bool SaveChanges()
    {
        List<DevicePlaylist2> playlists;
        lock (list)
        {
            playlists = list.ToList();
            list.RemoveAll(x => x.i() == EntryStatus.Deleted);
        }
        bool result = true;
        foreach (DevicePlaylist2 playlist in playlists)
        {
            if (playlist.g().Any(x => x.i() == EntryStatus.Deleted))
            {
                playlist.MarkDirty();
            }
            result &= playlist.CommitChanges();
        }
        return result;
    }
}

public class MediaCategoryProvider
{
    private readonly MediaCategoryType category;

    internal MediaCategoryProvider(MediaCategoryType category)
    {
        this.category = category;
    }

    public MediaCategoryType GetCategoryType()
    {
        return category;
    }

    public string GetName()
    {
        return category.ToString();
    }
}
