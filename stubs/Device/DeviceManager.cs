// Stand-in for the device framework: DeviceManager watches the device root folder; each folder in it
// that holds a device.ini is one connected device. A folder appearing connects it, a folder going
// disconnects it; a device whose passcode lock is lifted reports its status again, and one whose
// media files changed has its libraries read again. aw0 runs the adb shell commands that callers
// send to Android devices.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using ZALRELIN.Device;

public delegate void DeviceAction(Device3 device);

public static class DeviceManager
{
    private static readonly DeviceCollection devices = new DeviceCollection();
    private static readonly HashSet<string> ignored = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    private static readonly object scanLock = new object();
    private static Timer timer;
    private static volatile bool scanning;
    private static DeviceAction connected;
    private static DeviceAction disconnected;

    /// <summary>
    /// The folder whose sub-folders are the devices: GARBEMEX_DEVICE_ROOT, else Devices in the
    /// program's data folder.
    /// </summary>
    internal static string RootFolder()
    {
        string root = Environment.GetEnvironmentVariable("GARBEMEX_DEVICE_ROOT");
        if (string.IsNullOrEmpty(root))
        {
            string data = AppPaths.b();
            root = Path.Combine(data, "Devices");
        }
        return root;
    }

    /// <summary>
    /// The connected devices. The first call starts watching the root folder.
    /// </summary>
    public static DeviceCollection d()
    {
        EnsureWatching();
        return devices;
    }

    /// <summary>
    /// Adds a handler called when a device connects.
    /// </summary>
    public static void d(DeviceAction handler)
    {
        EnsureWatching();
        connected += handler;
    }

    /// <summary>
    /// Adds a handler called when a device disconnects.
    /// </summary>
    public static void b(DeviceAction handler)
    {
        EnsureWatching();
        disconnected += handler;
    }

    /// <summary>
    /// Removes a disconnect handler.
    /// </summary>
    public static void a(DeviceAction handler)
    {
        disconnected -= handler;
    }

    /// <summary>
    /// True while the root folder is being scanned.
    /// </summary>
    public static bool b()
    {
        return scanning;
    }

    /// <summary>
    /// Scans the root folder now, then calls the handler.
    /// </summary>
    public static void a(TaskCompletedHandler completed, object state)
    {
        EnsureWatching();
        Scan();
        completed?.Invoke(null, new TaskEventArgs3(state, SyncResult.Success, 0, string.Empty));
    }

    /// <summary>
    /// A window's device-change message: the root folder is scanned at once.
    /// </summary>
    public static void OnDeviceChange(int msg, IntPtr wParam, IntPtr lParam)
    {
        Scan();
    }

    internal static void Forget(Device3 device)
    {
        lock (scanLock)
        {
            ignored.Add(device.RootPath);
            devices.Remove(device);
        }
        device.a().SetStatus(DeviceConnectionStatus.Disconnected);
        disconnected?.Invoke(device);
    }

    private static void EnsureWatching()
    {
        lock (scanLock)
        {
            if (timer != null)
            {
                return;
            }
            timer = new Timer(delegate { Scan(); }, null, Timeout.Infinite, 1000);
        }
        Scan();
        timer.Change(1000, 1000);
    }

    private static void Scan()
    {
        List<Device3> added = new List<Device3>();
        List<Device3> removed = new List<Device3>();
        List<Device3> unlocked = new List<Device3>();
        List<Device3> changed = new List<Device3>();
        lock (scanLock)
        {
            scanning = true;
            try
            {
                string root = RootFolder();
                HashSet<string> present = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                if (Directory.Exists(root))
                {
                    foreach (string folder in Directory.GetDirectories(root))
                    {
                        if (File.Exists(Path.Combine(folder, "device.ini")))
                        {
                            present.Add(Path.GetFullPath(folder));
                        }
                    }
                }
                ignored.IntersectWith(present);
                foreach (Device3 device in devices.ToList())
                {
                    if (!present.Contains(device.RootPath))
                    {
                        devices.Remove(device);
                        removed.Add(device);
                    }
                    else
                    {
                        if (device.a().Unlocked())
                        {
                            unlocked.Add(device);
                        }
                        if (device.FilesChanged())
                        {
                            changed.Add(device);
                        }
                    }
                }
                // A device that comes as another goes is taken at the next scan, so that those who hear of the one going
                // count only the devices they have heard of.
                foreach (string folder in present)
                {
                    if (removed.Count == 0 && !ignored.Contains(folder) && devices.Find(folder) == null)
                    {
                        Device3 device = new Device3(folder);
                        devices.Add(device);
                        added.Add(device);
                    }
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                scanning = false;
            }
        }
        foreach (Device3 device in removed)
        {
            device.a().SetStatus(DeviceConnectionStatus.Disconnected);
            disconnected?.Invoke(device);
        }
        foreach (Device3 device in added)
        {
            device.a().SetStatus(DeviceConnectionStatus.Connected);
            connected?.Invoke(device);
        }
        foreach (Device3 device in unlocked)
        {
            device.a().ReportStatus();
        }
        foreach (Device3 device in changed)
        {
            device.OnContentChanged();
        }
    }
}

/// <summary>
/// The connected devices, in the order they connected.
/// </summary>
public class DeviceCollection : IEnumerable<Device3>
{
    private readonly List<Device3> list = new List<Device3>();

    public Device3 this[int index]
    {
        get { lock (list) { return list[index]; } }
    }

    /// <summary>
    /// The number of connected devices.
    /// </summary>
    public int g()
    {
        lock (list)
        {
            return list.Count;
        }
    }

    /// <summary>
    /// Disconnects a device: it leaves the list until its folder goes and comes back.
    /// </summary>
    public void a(Device3 device)
    {
        if (device != null)
        {
            DeviceManager.Forget(device);
        }
    }

    public IEnumerator<Device3> GetEnumerator()
    {
        lock (list)
        {
            return list.ToList().GetEnumerator();
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    internal void Add(Device3 device)
    {
        lock (list)
        {
            list.Add(device);
        }
    }

    internal void Remove(Device3 device)
    {
        lock (list)
        {
            list.Remove(device);
        }
    }

    internal Device3 Find(string folder)
    {
        lock (list)
        {
            return list.FirstOrDefault(x => string.Equals(x.RootPath, folder, StringComparison.OrdinalIgnoreCase));
        }
    }
}

/// <summary>
/// adb: runs the shell commands that callers send to an Android device (rm and rmdir of a path on
/// its storage) on the device's folder.
/// </summary>
public static class aw0
{
    public static bool a(object owner, string command, string serial, ref string output)
    {
        Device3 device = DeviceManager.d().FirstOrDefault(x => x.c().j() == serial);
        Match match = Regex.Match(command ?? string.Empty, "^shell (rm|rmdir) \"(.*)\"$");
        if (device == null || !match.Success)
        {
            output = "error: device not found or command not supported";
            return false;
        }
        string local = device.LocalPath(Regex.Replace(match.Groups[2].Value, "\\\\(.)", "$1"));
        try
        {
            if (match.Groups[1].Value == "rm" && File.Exists(local))
            {
                File.Delete(local);
            }
            else if (match.Groups[1].Value == "rmdir" && Directory.Exists(local) && !Directory.EnumerateFileSystemEntries(local).Any())
            {
                Directory.Delete(local);
            }
            else
            {
                output = "No such file or directory";
                return false;
            }
        }
        catch (IOException ex)
        {
            output = ex.Message;
            return false;
        }
        device.OnContentChanged();
        output = string.Empty;
        return true;
    }
}
