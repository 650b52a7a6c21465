// Stand-in for the device framework: one connected device, kept in a folder under the device root.
// device.ini describes it (name, model, platform iOS/iPod/Android, capacity, serial, osversion,
// manufacturer, locked); Music/, Videos/ and Playlists/*.m3u hold its media and playlists.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ZALRELIN.Device;

public class Device3
{
    internal readonly string RootPath;
    private readonly DeviceConnectionSource connection;
    private readonly DeviceDetails details;
    private readonly DeviceStorageInfo storage;
    private readonly PlaylistCollection playlists;
    private DeviceLibrary library;
    private DeviceLibrary music;
    private DeviceLibrary videos;
    private string filesStamp;

    internal Device3(string folder)
    {
        RootPath = Path.GetFullPath(folder);
        details = new DeviceDetails(this);
        connection = new DeviceConnectionSource(this);
        storage = new DeviceStorageInfo(this);
        playlists = new PlaylistCollection(this);
    }

    /// <summary>
    /// The connection: its status and events.
    /// </summary>
    public DeviceConnectionSource a()
    {
        return connection;
    }

    /// <summary>
    /// The description: platform, names, version.
    /// </summary>
    public DeviceDetails c()
    {
        return details;
    }

    /// <summary>
    /// The whole media library (music and videos). On iOS devices it is a session: changes are
    /// kept until DeviceSessionHelper.a commits them.
    /// </summary>
    public DeviceLibrary q()
    {
        if (library == null)
        {
            library = details.x() == MobilePlatformID.iOS ? new DeviceSession(this, "Music", "Videos") : new DeviceLibrary(this, "Music", "Videos");
        }
        return library;
    }

    /// <summary>
    /// The music library (Music/).
    /// </summary>
    public DeviceLibrary n()
    {
        return music ?? (music = new DeviceLibrary(this, "Music"));
    }

    /// <summary>
    /// The video library (Videos/), whose sub-folders are its folders.
    /// </summary>
    public DeviceLibrary o()
    {
        return videos ?? (videos = new DeviceLibrary(this, "Videos"));
    }

    /// <summary>
    /// The storage figures: what the folder holds against the capacity.
    /// </summary>
    public DeviceStorageInfo i()
    {
        return storage;
    }

    /// <summary>
    /// The space taken by music and by videos.
    /// </summary>
    public DeviceSyncQueue g()
    {
        return new DeviceSyncQueue(this);
    }

    /// <summary>
    /// The device's file system, by device paths.
    /// </summary>
    public DeviceFileSystem j()
    {
        return new DeviceFileSystem(this);
    }

    /// <summary>
    /// True while the device is connected and not locked, so it takes media.
    /// </summary>
    public bool IsReady()
    {
        return connection.f() && !details.r();
    }

    internal PlaylistCollection AllPlaylists
    {
        get { return playlists; }
    }

    /// <summary>
    /// The device path of the storage root, under which its files are seen.
    /// </summary>
    internal string DeviceRoot
    {
        get { return details.x() == MobilePlatformID.Android ? "/sdcard" : "/var/mobile/Media"; }
    }

    internal string DevicePath(string relative)
    {
        return DeviceRoot + "/" + relative.Replace('\\', '/');
    }

    internal string LocalPath(string devicePath)
    {
        string path = (devicePath ?? string.Empty).Replace('\\', '/');
        if (path.StartsWith(DeviceRoot, StringComparison.Ordinal))
        {
            path = path.Substring(DeviceRoot.Length);
        }
        return Path.Combine(RootPath, path.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
    }

    /// <summary>
    /// True when the files under Music/ and Videos/ changed since the last call, whoever changed
    /// them.
    /// </summary>
    internal bool FilesChanged()
    {
        StringBuilder stamp = new StringBuilder();
        foreach (string root in new[] { "Music", "Videos" })
        {
            string folder = Path.Combine(RootPath, root);
            if (Directory.Exists(folder))
            {
                foreach (FileInfo file in new DirectoryInfo(folder).GetFiles("*", SearchOption.AllDirectories))
                {
                    stamp.Append(file.FullName).Append('|').Append(file.Length).Append('|').Append(file.LastWriteTimeUtc.Ticks).Append('\n');
                }
            }
        }
        bool changed = filesStamp != null && filesStamp != stamp.ToString();
        filesStamp = stamp.ToString();
        return changed;
    }

    /// <summary>
    /// Called after anything on the folder changed: libraries re-read it, storage figures are
    /// recounted.
    /// </summary>
    internal void OnContentChanged()
    {
        library?.MarkStale();
        music?.MarkStale();
        videos?.MarkStale();
        storage.Refresh();
    }
}

public class DeviceConnectionSource
{
    private readonly Device3 device;
    private DeviceConnectionStatus status = DeviceConnectionStatus.Disconnected;
    private DeviceStatusHandler statusChanged;
    private EventHandler removed;
    private bool locked;

    internal DeviceConnectionSource(Device3 device)
    {
        this.device = device;
        locked = device.c().r();
    }

    public DeviceConnectionStatus c()
    {
        return status;
    }

    /// <summary>
    /// True while the device is connected.
    /// </summary>
    public bool f()
    {
        return status == DeviceConnectionStatus.Connected;
    }

    /// <summary>
    /// True when the device's system version is one the framework supports.
    /// </summary>
    public bool SupportDeviceByProductVersion
    {
        get { return device.c().x() != MobilePlatformID.Unknown; }
    }

    /// <summary>
    /// Adds a handler for connection status changes.
    /// </summary>
    public void cy(DeviceStatusHandler handler)
    {
        statusChanged += handler;
    }

    public void cz(DeviceStatusHandler handler)
    {
        statusChanged -= handler;
    }

    /// <summary>
    /// Adds a handler called when the device is removed.
    /// </summary>
    public void c4(EventHandler handler)
    {
        removed += handler;
    }

    public void c5(EventHandler handler)
    {
        removed -= handler;
    }

    /// <summary>
    /// Connects to the device: succeeds when its folder is still there.
    /// </summary>
    public BackgroundTask2 a(ConnectFlags flags, IntPtr window, ConnectOptions options, TaskCompletedHandler completed, object state)
    {
        return DeviceCapabilities.Run(() => Directory.Exists(device.RootPath) && f(), completed, state);
    }

    /// <summary>
    /// True once after the device's passcode lock was lifted.
    /// </summary>
    internal bool Unlocked()
    {
        bool was = locked;
        locked = device.c().r();
        return was && !locked;
    }

    /// <summary>
    /// The device reports its status again (as it does once unlocked).
    /// </summary>
    internal void ReportStatus()
    {
        statusChanged?.Invoke(device, new DeviceStatusEventArgs(status));
    }

    internal void SetStatus(DeviceConnectionStatus value)
    {
        if (status == value)
        {
            return;
        }
        status = value;
        statusChanged?.Invoke(device, new DeviceStatusEventArgs(value));
        if (value == DeviceConnectionStatus.Disconnected)
        {
            removed?.Invoke(device, EventArgs.Empty);
        }
    }
}

namespace ZALRELIN.Device
{
    public class DeviceDetails : IDeviceAccess
    {
        private readonly Device3 device;
        private EventHandler changed;

        internal DeviceDetails(Device3 device)
        {
            this.device = device;
        }

        /// <summary>
        /// The platform: iOS, iPod or Android as device.ini says.
        /// </summary>
        public MobilePlatformID x()
        {
            string value = Read("platform");
            if (value.Equals("iPod", StringComparison.OrdinalIgnoreCase))
            {
                return MobilePlatformID.iPod;
            }
            if (value.Equals("iOS", StringComparison.OrdinalIgnoreCase) || value.Equals("iPhone", StringComparison.OrdinalIgnoreCase))
            {
                return MobilePlatformID.iOS;
            }
            return value.Equals("Android", StringComparison.OrdinalIgnoreCase) ? MobilePlatformID.Android : MobilePlatformID.Unknown;
        }

        public string DeviceName
        {
            get { return Read("name", Path.GetFileName(device.RootPath)); }
        }

        /// <summary>
        /// The name the user gave the device; stored in device.ini.
        /// </summary>
        public string CustomName
        {
            get { return Read("customname"); }
            set
            {
                Write("customname", value ?? string.Empty);
                changed?.Invoke(device, EventArgs.Empty);
            }
        }

        public string DisplayName
        {
            get { return string.IsNullOrEmpty(CustomName) ? DeviceName : CustomName; }
        }

        public string Model
        {
            get { return Read("model"); }
        }

        public string Manufacturer
        {
            get { return Read("manufacturer", x() == MobilePlatformID.Android ? string.Empty : "Apple"); }
        }

        /// <summary>
        /// The system version, always with a minor part (9 reads as 9.0).
        /// </summary>
        public string OSVersion
        {
            get
            {
                string value = Read("osversion", "1.0");
                return value.Contains(".") ? value : value + ".0";
            }
        }

        /// <summary>
        /// The serial number, by which adb reaches the device.
        /// </summary>
        public string j()
        {
            return Read("serial", Path.GetFileName(device.RootPath));
        }

        /// <summary>
        /// True while the device is locked with a passcode (locked=1 in device.ini).
        /// </summary>
        public bool r()
        {
            string value = Read("locked");
            return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Adds a handler for changes of the description.
        /// </summary>
        public void c(EventHandler handler)
        {
            changed += handler;
        }

        internal long Capacity
        {
            get
            {
                string value = Read("capacity", "16GB").Trim().ToUpperInvariant();
                long unit = value.EndsWith("GB") ? 1L << 30 : value.EndsWith("MB") ? 1L << 20 : value.EndsWith("KB") ? 1L << 10 : 1L;
                double number;
                double.TryParse(value.TrimEnd('G', 'M', 'K', 'B', ' '), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
                return (long)(number * unit);
            }
        }

        private string IniPath
        {
            get { return Path.Combine(device.RootPath, "device.ini"); }
        }

        private string Read(string key, string fallback = "")
        {
            try
            {
                foreach (string line in File.ReadAllLines(IniPath))
                {
                    int index = line.IndexOf('=');
                    if (index > 0 && line.Substring(0, index).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                    {
                        string value = line.Substring(index + 1).Trim();
                        return value.Length > 0 ? value : fallback;
                    }
                }
            }
            catch (IOException)
            {
            }
            return fallback;
        }

        private void Write(string key, string value)
        {
            List<string> lines = File.Exists(IniPath) ? File.ReadAllLines(IniPath).ToList() : new List<string>();
            int index = lines.FindIndex(l => l.Split('=')[0].Trim().Equals(key, StringComparison.OrdinalIgnoreCase));
            if (index >= 0)
            {
                lines[index] = key + "=" + value;
            }
            else
            {
                lines.Add(key + "=" + value);
            }
            File.WriteAllLines(IniPath, lines);
        }
    }

    /// <summary>
    /// A device's lock: r() is true while it asks for its passcode.
    /// </summary>
    public interface IDeviceAccess
    {
        bool r();
    }

    public delegate void DeviceStatusHandler(object sender, DeviceStatusEventArgs e);

    public class DeviceStatusEventArgs : EventArgs
    {
        private readonly DeviceConnectionStatus status;

        public DeviceStatusEventArgs(DeviceConnectionStatus status)
        {
            this.status = status;
        }

        public DeviceConnectionStatus a()
        {
            return status;
        }
    }

    /// <summary>
    /// A sound device's state change: a() is true while it is connected.
    /// </summary>
    public class DeviceStateEventArgs : EventArgs
    {
        private readonly bool connected;

        public DeviceStateEventArgs(bool connected)
        {
            this.connected = connected;
        }

        public bool a()
        {
            return connected;
        }
    }

    /// <summary>
    /// The device's storage: al() is its storage, am() the same storage seen from the device
    /// paths (its root path is e()).
    /// </summary>
    public class DeviceStorageInfo : DeviceCapabilities
    {
        private EventHandler changed;

        internal DeviceStorageInfo(Device3 device) : base(device)
        {
        }

        public DeviceSpace al()
        {
            return new DeviceSpace(device, null, StorageKind.Internal);
        }

        public DeviceSpace am()
        {
            return new DeviceSpace(device, null, StorageKind.Internal);
        }

        /// <summary>
        /// Adds a handler for changes of the figures.
        /// </summary>
        public void e(EventHandler handler)
        {
            changed += handler;
        }

        internal void Refresh()
        {
            changed?.Invoke(device, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Space on the device: a() total, b() available, c() used (by a sub-folder when one is given),
    /// e() the root path on the device, f() its kind.
    /// </summary>
    public class DeviceSpace
    {
        private readonly Device3 device;
        private readonly string subFolder;
        private readonly StorageKind kind;

        internal DeviceSpace(Device3 device, string subFolder, StorageKind kind)
        {
            this.device = device;
            this.subFolder = subFolder;
            this.kind = kind;
        }

        public long a()
        {
            return device.c().Capacity;
        }

        public long b()
        {
            return Math.Max(0L, a() - new DeviceSpace(device, null, kind).c());
        }

        public long c()
        {
            string folder = subFolder == null ? device.RootPath : Path.Combine(device.RootPath, subFolder);
            if (!Directory.Exists(folder))
            {
                return 0L;
            }
            return Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories).Where(p => !p.EndsWith("device.ini")).Sum(p => new FileInfo(p).Length);
        }

        public string e()
        {
            return device.DeviceRoot;
        }

        public StorageKind f()
        {
            return kind;
        }
    }

    /// <summary>
    /// The space taken by videos (m()) and by music (j()).
    /// </summary>
    public class DeviceSyncQueue : DeviceCapabilities
    {
        internal DeviceSyncQueue(Device3 device) : base(device)
        {
        }

        public DeviceSpace m()
        {
            return new DeviceSpace(device, "Videos", StorageKind.Internal);
        }

        public DeviceSpace j()
        {
            return new DeviceSpace(device, "Music", StorageKind.Internal);
        }
    }

    /// <summary>
    /// The device's files by device path: j() tells folders, d() whether a path exists.
    /// </summary>
    public class DeviceFileSystem
    {
        private readonly Device3 device;

        internal DeviceFileSystem(Device3 device)
        {
            this.device = device;
        }

        public bool j(string path)
        {
            return Directory.Exists(device.LocalPath(path));
        }

        public bool d(string path)
        {
            string local = device.LocalPath(path);
            return File.Exists(local) || Directory.Exists(local);
        }
    }
}
