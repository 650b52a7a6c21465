// The program's own zip access: unpacks a package or one entry of a backup, and packs a backup.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using WUL.Zip;

public static class ZipHelper
{
    /// <summary>
    /// Unpacks every file of the zip into the folder, keeping its sub-folders; an entry that would
    /// land outside the folder is skipped. The password (packages carry none) and the progress
    /// handler may be empty. True when the zip could be read through.
    /// </summary>
    public static bool a(string zipFile, string targetDir, string password, EventHandler progress)
    {
        try
        {
            return Extract(zipFile, targetDir, name => true, progress) >= 0;
        }
        catch (Exception ex)
        {
            Logger.b("ZipHelper unzip " + zipFile + " failed:", ex);
            return false;
        }
    }

    /// <summary>
    /// Unpacks the one entry of that name (any letter case) into the folder; nothing when the zip
    /// lacks it.
    /// </summary>
    public static void b(string zipFile, string entryName, string targetDir)
    {
        try
        {
            Extract(zipFile, targetDir, name => string.Equals(name, entryName, StringComparison.OrdinalIgnoreCase), null);
        }
        catch (Exception ex)
        {
            Logger.b("ZipHelper extract " + entryName + " failed:", ex);
        }
    }

    /// <summary>
    /// Writes a new zip holding each entry name with the content of its file, and each text
    /// entry. The tick handler is called after every file.
    /// </summary>
    public static void c(string zipFile, IEnumerable<KeyValuePair<string, string>> files, IEnumerable<KeyValuePair<string, string>> texts, Func<bool> tick)
    {
        using (ZipArchive archive = ZipFile.Open(zipFile, ZipArchiveMode.Create))
        {
            foreach (KeyValuePair<string, string> text in texts)
            {
                using (StreamWriter writer = new StreamWriter(archive.CreateEntry(text.Key).Open()))
                {
                    writer.Write(text.Value);
                }
            }
            foreach (KeyValuePair<string, string> file in files)
            {
                archive.CreateEntryFromFile(file.Value, file.Key, CompressionLevel.Fastest);
                if (tick != null && !tick())
                {
                    return;
                }
            }
        }
    }

    private static int Extract(string zipFile, string targetDir, Predicate<string> wanted, EventHandler progress)
    {
        string baseDir = Path.GetFullPath(targetDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        int count = 0;
        byte[] buffer = new byte[65536];
        using (Stream stream = File.OpenRead(zipFile))
        {
            ZipInputStream zip = new ZipInputStream(stream);
            ZipEntry entry;
            while ((entry = zip.GetNextEntry()) != null)
            {
                if (!entry.IsFile || !wanted(entry.Name))
                {
                    continue;
                }
                string path = Path.GetFullPath(Path.Combine(baseDir, entry.Name.Replace('/', Path.DirectorySeparatorChar)));
                if (!path.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (FileStream output = File.Create(path))
                {
                    int read;
                    while ((read = zip.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                    }
                }
                count++;
                progress?.Invoke(path, EventArgs.Empty);
            }
            zip.Close();
        }
        return count;
    }
}
