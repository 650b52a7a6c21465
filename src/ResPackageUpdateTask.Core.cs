using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

// The other half of ResPackageUpdateTask: the incremental update package, and whether a package
// on the resource server differs from the copy kept in the package folder (Update.ini lists each
// package as [Name] with Version, Url, Size and MD5).
public partial class ResPackageUpdateTask
{
    private const string IncUpdateName = "IncUpdate";

    private static string PackageFolder
    {
        get { return Path.Combine(AppStartup.DataDirectory, "ResPackge"); }
    }

    /// <summary>
    /// True when the server lists the package with a checksum that the kept package file (or no
    /// file) does not have. An unreachable server keeps what is there.
    /// </summary>
    internal static bool NeedsUpdate(string name)
    {
        Dictionary<string, string> package = ReadServerPackage(name);
        if (package == null || !package.ContainsKey("MD5"))
        {
            return false;
        }
        string local = Path.Combine(PackageFolder, name + ".zip");
        return !File.Exists(local) || !string.Equals(package["MD5"], Md5Of(local), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Fetches the incremental update package when the server has a new one, checks it against
    /// the listed checksum and unpacks it over the program's folder.
    /// </summary>
    private bool InstallIncUpdatePackage()
    {
        Dictionary<string, string> package = ReadServerPackage(IncUpdateName);
        if (package == null)
        {
            return false;
        }
        string url;
        if (!package.TryGetValue("Url", out url) || !NeedsUpdate(IncUpdateName))
        {
            return true;
        }
        Directory.CreateDirectory(PackageFolder);
        string packagePath = Path.Combine(PackageFolder, IncUpdateName + ".zip");
        TaskControl downloader = new LyricFileDownloader(packagePath, url, url, DownloadPriority.High, packagePath);
        if (!downloader.c(DownloadTimeout) || NeedsUpdate(IncUpdateName))
        {
            Logger.b("IncUpdate package download failed: " + url, ZALRELIN.Common.LogLevel.All);
            return false;
        }
        return ZipHelper.a(packagePath, Path.GetDirectoryName(Application.ExecutablePath), string.Empty, null);
    }

    /// <summary>
    /// The key=value lines of the package's section in the server's Update.ini; null when the
    /// server can't be reached or doesn't list it.
    /// </summary>
    private static Dictionary<string, string> ReadServerPackage(string name)
    {
        string text = PathNormalizer.a().a(UpdateIniUrl, 30000);
        Dictionary<string, string> section = null;
        foreach (string raw in text.Split('\n'))
        {
            string line = raw.Trim();
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                if (section != null)
                {
                    break;
                }
                if (string.Equals(line.Substring(1, line.Length - 2), name, StringComparison.OrdinalIgnoreCase))
                {
                    section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                }
            }
            else if (section != null && line.IndexOf('=') > 0)
            {
                section[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
            }
        }
        return section;
    }

    private static string Md5Of(string path)
    {
        using (MD5 md5 = MD5.Create())
        using (FileStream stream = File.OpenRead(path))
        {
            return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
        }
    }
}
