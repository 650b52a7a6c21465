// The program's own media helpers: which file extensions are audio, video or other files, which
// ones iTunes and the devices take, free space and access of folders, and temporary file names.
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Device;

public static class MediaExtensions
{
    /// <summary>
    /// Audio extensions that go to the song library.
    /// </summary>
    public static readonly string string_0 = ".MP3;.M4A;.M4P;.M4B;.AAC;.WAV;.AIF;.AIFF";

    /// <summary>
    /// Video extensions.
    /// </summary>
    public static readonly string string_1 = ".MP4;.M4V;.MOV;.AVI;.WMV;.MKV;.FLV;.MPG;.MPEG;.3GP;.WEBM";

    /// <summary>
    /// Other files a device holds (pictures, documents).
    /// </summary>
    public static readonly string string_2 = ".JPG;.JPEG;.PNG;.BMP;.GIF;.PDF;.EPUB;.TXT";

    /// <summary>
    /// The extensions that iTunes takes without conversion.
    /// </summary>
    public static readonly string string_5 = ".MP3;.M4A;.M4P;.M4B;.AAC;.WAV;.AIF;.AIFF;.MP4;.M4V;.MOV";

    /// <summary>
    /// Every audio extension the program reads.
    /// </summary>
    public static readonly string AudioExtensions = ".MP3;.M4A;.M4P;.M4B;.AAC;.WAV;.AIF;.AIFF;.WMA;.FLAC;.OGG;.APE;.AC3;.MP2";

    private static bool Listed(string list, string extension)
    {
        if (string.IsNullOrEmpty(extension))
        {
            return false;
        }
        string upper = extension.ToUpperInvariant();
        if (!upper.StartsWith("."))
        {
            upper = "." + upper;
        }
        return (";" + list + ";").Contains(";" + upper + ";");
    }

    /// <summary>
    /// True for an audio extension (with or without its dot).
    /// </summary>
    public static bool IsAudioExtension(string extension)
    {
        return Listed(AudioExtensions, extension);
    }

    /// <summary>
    /// True for a video extension (with or without its dot).
    /// </summary>
    public static bool smethod_13(string extension)
    {
        return Listed(string_1, extension);
    }

    /// <summary>
    /// True when the extension belongs to one of the media categories in the flags: audio
    /// categories take audio extensions, video categories video extensions.
    /// </summary>
    public static bool smethod_10(string extension, MediaCategoryType categories)
    {
        bool audio = false;
        bool video = false;
        long flags = Convert.ToInt64(categories);
        foreach (MediaCategoryType value in Enum.GetValues(typeof(MediaCategoryType)))
        {
            long bit = Convert.ToInt64(value);
            if (bit <= 0 || (flags & bit) != bit)
            {
                continue;
            }
            string name = value.ToString().ToUpperInvariant();
            if (name.Contains("VIDEO") || name.Contains("MOVIE") || name.Contains("TV"))
            {
                video = true;
            }
            else if (name.Contains("MUSIC") || name.Contains("AUDIO") || name.Contains("PODCAST") || name.Contains("BOOK") || name.Contains("RINGTONE") || name.Contains("ITUNESU"))
            {
                audio = true;
            }
        }
        return (audio && IsAudioExtension(extension)) || (video && smethod_13(extension));
    }

    /// <summary>
    /// True for a device item whose format iTunes and the devices cannot take as it is.
    /// </summary>
    public static bool IsUnsupportedFormat(object item)
    {
        MediaFile2 file = item as MediaFile2;
        return file != null && !Listed(string_5, file.bo());
    }

    /// <summary>
    /// True for device media that an iTunes sync put there; it stays when others are removed.
    /// </summary>
    public static bool IsExcluded(object media)
    {
        IDeviceTransfer transfer = media as IDeviceTransfer;
        return transfer != null && transfer.i() == EntryStatus.Syncing;
    }

    /// <summary>
    /// The folder for temporary copies and conversions, created when missing.
    /// </summary>
    public static string smethod_17()
    {
        string folder = Path.Combine(Path.GetTempPath(), Application.ProductName);
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        return folder;
    }

    /// <summary>
    /// The first free name for a copy of the file: "name(n).ext" from n = start on.
    /// </summary>
    public static string smethod_11(string path, int start)
    {
        string folder = Path.GetDirectoryName(path);
        string name = Path.GetFileNameWithoutExtension(path);
        string extension = Path.GetExtension(path);
        for (int i = Math.Max(1, start); ; i++)
        {
            string candidate = Path.Combine(folder, string.Format("{0}({1}){2}", name, i, extension));
            if (!File.Exists(candidate) && !Directory.Exists(candidate))
            {
                return candidate;
            }
        }
    }

    /// <summary>
    /// The folder's full path.
    /// </summary>
    public static string GetFullFolderPath(string path)
    {
        return Path.GetFullPath(path);
    }

    /// <summary>
    /// The free bytes on the drive that holds the path, or -1 when unknown.
    /// </summary>
    public static long GetFreeSpace(string path)
    {
        try
        {
            return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))).AvailableFreeSpace;
        }
        catch (Exception ex)
        {
            Trace.WriteLine(string.Format("GetFreeSpace {0}: {1}", path, ex.Message));
            return -1;
        }
    }

    /// <summary>
    /// True when the drive that holds the path has room for that many bytes.
    /// </summary>
    public static bool smethod_4(string path, long bytes)
    {
        return GetFreeSpace(path) >= bytes;
    }

    /// <summary>
    /// False when the path is on a FAT32 drive and the size is over FAT32's 4 GB file limit.
    /// </summary>
    public static bool IsFormatFAT32DriveAvailable(string path, long bytes)
    {
        try
        {
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path)));
            return !(string.Equals(drive.DriveFormat, "FAT32", StringComparison.OrdinalIgnoreCase) && bytes >= 0xFFFFFFFFL);
        }
        catch (Exception ex)
        {
            Trace.WriteLine(string.Format("IsFormatFAT32DriveAvailable {0}: {1}", path, ex.Message));
            return true;
        }
    }

    /// <summary>
    /// True when files can be written in the folder.
    /// </summary>
    public static bool smethod_2(string folder)
    {
        try
        {
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            string probe = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".tmp");
            File.WriteAllText(probe, string.Empty);
            File.Delete(probe);
            return true;
        }
        catch (Exception ex)
        {
            Trace.WriteLine(string.Format("No write access to {0}: {1}", folder, ex.Message));
            return false;
        }
    }

    /// <summary>
    /// True when the folder's content can be listed.
    /// </summary>
    public static bool IsDirCanRead(string folder)
    {
        try
        {
            Directory.GetFileSystemEntries(folder);
            return true;
        }
        catch (Exception ex)
        {
            Trace.WriteLine(string.Format("No read access to {0}: {1}", folder, ex.Message));
            return false;
        }
    }

    /// <summary>
    /// Asks whether the selected items are to be added to the device playlist, which may then list
    /// some media twice. False when the user declines.
    /// </summary>
    public static bool ProcessIOSPlaylistDupMediasFile(IWin32Window owner, string playlistName, int count)
    {
        string text = string.Format(WUL.Localization.ML.GetText("INF_AddToPlaylistConfirm", "Add {0} item(s) to the playlist \"{1}\"? Items already in it are added again."), count, playlistName);
        return MessageBoxHelper.Show(owner, text, WUL.Localization.ML.GetText("INF_Question", "Question"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
    }
}
