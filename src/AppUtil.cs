// The program's own application state and helpers: where iTunes and the caches are, the current
// page, device and run mode, the web hosts from the program's config file, the last run's state.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using WUL.Configuration;

public static class AppUtil
{
    private static readonly object runStateLock = new object();
    private static bool lastRunStateRead;
    private static AppRunState lastRunState;
    private static Font boldFont;

    static AppUtil()
    {
        // While the program exits, tasks stop changing state and long loops stop early.
        Application.ApplicationExit += delegate
        {
            IsBusy = true;
        };
        DeviceFlags = new Dictionary<Device3, bool>();
        StatusText = string.Empty;
    }

    public enum WindowsVersion
    {
        Other,
        WindowsXP
    }

    /// <summary>
    /// True while the program is exiting.
    /// </summary>
    public static bool IsBusy { get; set; }

    public static bool IsConnected { get; set; }

    public static bool IsPaused { get; set; }

    public static RunModel RunModel { get; set; }

    public static PageType CurrentPage { get; set; }

    public static MediaKind CurrentMediaKind { get; set; }

    public static Device3 CurrentDevice { get; set; }

    /// <summary>
    /// Devices whose media changed since they were read.
    /// </summary>
    public static Dictionary<Device3, bool> DeviceFlags { get; private set; }

    /// <summary>
    /// A folder given on the command line to work in.
    /// </summary>
    public static string WorkingDirectory { get; set; }

    /// <summary>
    /// A text given on the command line to show.
    /// </summary>
    public static string StatusText { get; set; }

    public static Color DarkTextColor
    {
        get { return Color.FromArgb(51, 51, 51); }
    }

    public static Font BoldFont
    {
        get
        {
            if (boldFont == null)
            {
                boldFont = new Font(SystemFonts.DefaultFont, FontStyle.Bold);
            }
            return boldFont;
        }
    }

    /// <summary>
    /// The host of the program's web site, from the program's config file.
    /// </summary>
    public static string GarbeMexSite
    {
        get { return ReadHost("GarbeMexSite"); }
    }

    /// <summary>
    /// The host of the playlist and download site, from the program's config file.
    /// </summary>
    public static string KeepVidSite
    {
        get { return ReadHost("KeepVidSite"); }
    }

    private static string ReadHost(string key)
    {
        // Mono: once System.Web has loaded, AppSettings reads its web configuration; read the program's own file.
        ExeConfigurationFileMap map = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
        string value = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).AppSettings.Settings[key]?.Value;
        return string.IsNullOrEmpty(value) ? "127.0.0.1" : value;
    }

    /// <summary>
    /// The iTunes library folder: the GARBEMEX_ITUNES_LIBRARY environment variable, else the
    /// iTunes folder in the user's music folder.
    /// </summary>
    public static string ITunesLibraryPath
    {
        get
        {
            string folder = Environment.GetEnvironmentVariable("GARBEMEX_ITUNES_LIBRARY");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), "iTunes");
            }
            return folder;
        }
    }

    public static string ITunesPrefsPath()
    {
        return Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Apple Computer"), "iTunes"), "iTunesPrefs.xml");
    }

    /// <summary>
    /// The installed iTunes version from the registry, or empty when unknown.
    /// </summary>
    public static string GetITunesVersion()
    {
        try
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Apple Computer, Inc.\iTunes"))
            {
                object value = key == null ? null : key.GetValue("Version");
                return value == null ? string.Empty : value.ToString();
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine("GetITunesVersion: " + ex.Message);
            return string.Empty;
        }
    }

    public static string ArtworkCacheDirectory()
    {
        return EnsureFolder(Path.Combine(AppPaths.b(), "ArtworkCache"));
    }

    public static string UserCacheDirectory()
    {
        return EnsureFolder(Path.Combine(AppPaths.b(), "Cache"));
    }

    private static string EnsureFolder(string folder)
    {
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        return folder;
    }

    /// <summary>
    /// Writes a debugging message that only a debug listener sees.
    /// </summary>
    public static void DiscardMessage(string message)
    {
        Debug.WriteLine(message);
    }

    public static void SendStartProcessEvent(string step)
    {
        Trace.WriteLine(string.Format("StartProcess: {0}", step));
    }

    /// <summary>
    /// Whether a list of patterns such as "*.mp3;*.m4a" names the extension, in any case.
    /// </summary>
    public static bool ContainsIgnoreCase(string values, string value)
    {
        if (string.IsNullOrEmpty(values) || string.IsNullOrEmpty(value))
        {
            return false;
        }
        return values.IndexOf(value.TrimStart('.', '*'), StringComparison.OrdinalIgnoreCase) >= 0;
    }

    /// <summary>
    /// Widens the control to fit its text, at most to the smaller of the two limits.
    /// </summary>
    public static void AutoSizeControlWidth(Control control, int limit, int maxWidth)
    {
        int needed = TextRenderer.MeasureText(control.Text, control.Font).Width + control.Padding.Horizontal + 20;
        control.Width = Math.Min(Math.Min(limit, maxWidth), Math.Max(control.Width, needed));
    }

    /// <summary>
    /// Deletes a file or a folder with its content, trying three times before giving up.
    /// </summary>
    public static void DeleteFileWithRetry(string path)
    {
        for (int attempt = 0; attempt < 3; attempt++)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                else if (File.Exists(path))
                {
                    File.Delete(path);
                }
                return;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("DeleteFileWithRetry {0}: {1}", path, ex.Message));
                Thread.Sleep(100);
            }
        }
    }

    /// <summary>
    /// True when the text loses characters in the system's ANSI code page.
    /// </summary>
    public static bool HasLossyEncoding(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }
        Encoding encoding = Encoding.Default;
        return encoding.GetString(encoding.GetBytes(text)) != text;
    }

    /// <summary>
    /// Turns full-width letters, digits, signs and spaces into their ASCII forms.
    /// </summary>
    public static string ToHalfWidth(string text)
    {
        if (text == null)
        {
            return null;
        }
        char[] chars = text.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] == '\u3000')
            {
                chars[i] = ' ';
            }
            else if (chars[i] >= '\uFF01' && chars[i] <= '\uFF5E')
            {
                chars[i] = (char)(chars[i] - 0xFEE0);
            }
        }
        return new string(chars);
    }

    public static WindowsVersion GetWindowsVersion()
    {
        Version version = Environment.OSVersion.Version;
        if (Environment.OSVersion.Platform == PlatformID.Win32NT && version.Major == 5 && version.Minor >= 1)
        {
            return WindowsVersion.WindowsXP;
        }
        return WindowsVersion.Other;
    }

    /// <summary>
    /// An id of this user on this machine, the same at every start.
    /// </summary>
    public static string GetSyromexClientSign()
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "\\" + Environment.UserName));
            return new Guid(hash).ToString("N").ToUpperInvariant();
        }
    }

    /// <summary>
    /// The state the previous run left; read once, before this run writes its own.
    /// </summary>
    public static AppRunState GetLastAppRunState()
    {
        lock (runStateLock)
        {
            if (!lastRunStateRead)
            {
                string text = RunStateFile().ReadValue("RunState", "State", AppRunState.Exited.ToString());
                try
                {
                    lastRunState = (AppRunState)Enum.Parse(typeof(AppRunState), text, true);
                }
                catch (ArgumentException)
                {
                    lastRunState = AppRunState.Exited;
                }
                lastRunStateRead = true;
            }
            return lastRunState;
        }
    }

    public static void SetAppRunState(AppRunState state)
    {
        lock (runStateLock)
        {
            GetLastAppRunState();
            RunStateFile().WriteValue("RunState", "State", state.ToString());
        }
    }

    private static IniConfig RunStateFile()
    {
        return new IniConfig(Path.Combine(AppPaths.b(), "RunState.ini"));
    }

    /// <summary>
    /// Sets whether the program starts together with iTunes (1) or not (0).
    /// </summary>
    public static void WriteRunWithITunesSetting(int value)
    {
        AppServices.Settings.WriteInt("Config", "RunWithiTunes", value);
    }

    /// <summary>
    /// Counts the imports in flight.
    /// </summary>
    public static void IncrementActiveCount()
    {
        Interlocked.Increment(ref activeCount);
    }

    public static void DecrementActiveCount()
    {
        if (Interlocked.Decrement(ref activeCount) < 0)
        {
            Interlocked.Exchange(ref activeCount, 0);
        }
    }

    private static int activeCount;
}
