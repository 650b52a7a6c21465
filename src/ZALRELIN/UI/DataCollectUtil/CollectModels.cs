using System;
using System.Globalization;
using System.IO;
using ZALRELIN.Device;

namespace ZALRELIN.UI.DataCollectUtil
{
    /// <summary>A data item of a usage record: it can load its values before being written.</summary>
    public interface ICollectData
    {
        bool LoadData();
    }

    public enum TransferFinishedStatus
    {
        Success,
        Fail
    }

    public enum TransferFailType
    {
        None, ConvertFail, Exception, FileNoExsits, ManuCancel, NotEnoughSpace, ReadFail, SizeMorethan2G, WriteToDevice
    }
}

/// <summary>The PC the program runs on: system, country and language, sent with start and device records.</summary>
public class PCInfo : ZALRELIN.UI.DataCollectUtil.CollectDataBase
{
    public PCInfo(string nodeName) : base(nodeName)
    {
        this.SysOS = Environment.OSVersion.VersionString;
        this.SysCountry = RegionInfo.CurrentRegion.EnglishName;
        this.SysLanguage = CultureInfo.CurrentUICulture.Name;
        this.Is64Bit = Environment.Is64BitOperatingSystem;
    }

    public string SysOS { get; set; }

    public string SysCountry { get; set; }

    public string SysLanguage { get; set; }

    public bool Is64Bit { get; set; }

    public override bool LoadData()
    {
        return true;
    }
}

/// <summary>The licence state sent with register records.</summary>
public class RegisterInfo : ZALRELIN.UI.DataCollectUtil.CollectDataBase
{
    public RegisterInfo(string nodeName) : base(nodeName)
    {
    }

    public bool Registered { get; set; } = LicenseChecker.IsRegistered();

    public string Email { get; set; } = LicenseChecker.GetRegisteredEmail();
}

/// <summary>A connected device as usage data: its platform, model and system.</summary>
public class CollectDeviceInfo : ZALRELIN.UI.DataCollectUtil.CollectDataBase
{
    public CollectDeviceInfo(Device3 device, string nodeName) : base(nodeName)
    {
        if (device != null)
        {
            this.Platform = device.c().x().ToString();
            this.Model = device.c().Model;
            this.Brand = device.c().Manufacturer;
            this.OSVersion = device.c().OSVersion;
        }
    }

    public string Platform { get; set; }

    public string Model { get; set; }

    public string Brand { get; set; }

    public string OSVersion { get; set; }
}

/// <summary>How the device is connected; "None" when no device is given.</summary>
public class ConnectTypeInfo : ZALRELIN.UI.DataCollectUtil.CollectDataBase
{
    public ConnectTypeInfo(Device3 device, string nodeName) : base(nodeName)
    {
        this.ConnectType = device == null ? "None" : "USB";
        this.ConnectState = device == null ? string.Empty : device.a().c().ToString();
    }

    public string ConnectType { get; set; }

    public string ConnectState { get; set; }
}

/// <summary>The amount of media on a device and its free space.</summary>
public class DeviceDataInfo : ZALRELIN.UI.DataCollectUtil.CollectDataBase
{
    public DeviceDataInfo(Device3 device, string nodeName) : base(nodeName)
    {
        if (device != null)
        {
            bool android = device.c().x() == MobilePlatformID.Android || device.c().x() == MobilePlatformID.AndroidTablet;
            this.MusicCount = android ? ((System.Collections.ICollection)device.q().n()).Count : ((System.Collections.ICollection)device.n().n()).Count;
            this.FreeSpace = device.i().al().b();
        }
    }

    public int MusicCount { get; set; }

    public long FreeSpace { get; set; }
}

/// <summary>The device a message was sent from.</summary>
public class CollectSendSMSInfo : CollectDeviceInfo
{
    public CollectSendSMSInfo(Device3 device, string nodeName) : base(device, nodeName)
    {
    }
}

/// <summary>The other media players found on this PC (found on the search path or in the program folders).</summary>
public class MediaPlayCollect : ZALRELIN.UI.DataCollectUtil.CollectDataBase
{
    private static readonly string[] Players = { "vlc", "mpv", "wmplayer", "foobar2000", "winamp", "rhythmbox", "audacious" };

    public MediaPlayCollect(string nodeName) : base(nodeName)
    {
    }

    public string Players_Found { get; set; }

    public override bool LoadData()
    {
        var found = new System.Collections.Generic.List<string>();
        string[] folders = (Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator);
        foreach (string player in Players)
        {
            foreach (string folder in folders)
            {
                if (folder.Length > 0 && (File.Exists(Path.Combine(folder, player)) || File.Exists(Path.Combine(folder, player + ".exe"))))
                {
                    found.Add(player);
                    break;
                }
            }
        }
        this.Players_Found = string.Join(",", found);
        return true;
    }
}
