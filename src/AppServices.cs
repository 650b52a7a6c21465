// The program's own settings: kept in an ini file in the data folder, in sections for the
// program's configuration, logging, downloads, recording and conversion.
using System;
using System.IO;
using WUL.Configuration;

public class AppServices : AppPaths
{
    private readonly int productId;

    public AppServices(string fileName, int productId, string appKey, string appTitle)
        : base(new IniConfig(fileName))
    {
        this.productId = productId;
    }

    /// <summary>
    /// The program's settings, set once at start.
    /// </summary>
    public static AppServices a { get; set; }

    /// <summary>
    /// The settings file of the program's settings; before they exist, a settings file of that
    /// name in the data folder.
    /// </summary>
    public static IniConfig Settings
    {
        get { return a != null ? a.Store : new IniConfig(Path.Combine(b(), "Settings.ini")); }
    }

    public IAppConfigValues GetConfig()
    {
        return new ConfigSection(Store, productId);
    }

    public LogSection GetLogs()
    {
        return new LogSection(Store);
    }

    /// <summary>
    /// The download settings.
    /// </summary>
    public DownloadSection e()
    {
        return new DownloadSection(Store);
    }

    /// <summary>
    /// The temporary download settings.
    /// </summary>
    public TempDownloadSection f()
    {
        return new TempDownloadSection(Store);
    }

    /// <summary>
    /// The recording settings.
    /// </summary>
    public RecordSection j()
    {
        return new RecordSection(Store);
    }

    private class ConfigSection : IAppConfigValues
    {
        private readonly IniConfig store;
        private readonly int productId;

        public ConfigSection(IniConfig store, int productId)
        {
            this.store = store;
            this.productId = productId;
        }

        public string GetLanguage()
        {
            return store.ReadValue("Config", "Language", "English");
        }

        public int GetPid()
        {
            return store.ReadInt("Config", "Pid", productId);
        }

        public string GetSkin()
        {
            return store.ReadValue("Config", "Skin", "Default");
        }
    }

    public class LogSection
    {
        private readonly IniConfig store;

        internal LogSection(IniConfig store)
        {
            this.store = store;
        }

        public bool IsDebugLogEnabled()
        {
            return store.ReadBool("Log", "Debug", false);
        }

        public bool IsTraceLogEnabled()
        {
            return store.ReadBool("Log", "Trace", true);
        }
    }

    public class DownloadSection
    {
        private readonly IniConfig store;

        internal DownloadSection(IniConfig store)
        {
            this.store = store;
        }

        /// <summary>
        /// True until the first download has been confirmed.
        /// </summary>
        public bool e()
        {
            return store.ReadBool("Download", "FirstTime", true);
        }

        public void a(bool firstTime)
        {
            store.WriteBool("Download", "FirstTime", firstTime);
        }

        /// <summary>
        /// True when downloads are saved as MP3 audio, false for video.
        /// </summary>
        public bool c()
        {
            return store.ReadBool("Download", "Mp3", true);
        }

        /// <summary>
        /// The video format (resolution) that downloads ask for.
        /// </summary>
        public int f()
        {
            return store.ReadInt("Download", "Format", 0);
        }

        /// <summary>
        /// The folder that downloads are saved in.
        /// </summary>
        public string SavePath
        {
            get { return store.ReadValue("Download", "SavePath", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), "Downloads")); }
        }
    }

    public class TempDownloadSection
    {
        private readonly IniConfig store;

        internal TempDownloadSection(IniConfig store)
        {
            this.store = store;
        }

        /// <summary>
        /// The folder that downloads are written to before they are moved, created when missing.
        /// </summary>
        public string e()
        {
            return EnsureFolder(store.ReadValue("Download", "TempPath", Path.Combine(b(), "DownloadTemp")));
        }

        public void SetDownloadMovieToTempFolder(bool value)
        {
            store.WriteBool("Download", "MovieToTemp", value);
        }
    }

    public class RecordSection
    {
        private readonly IniConfig store;

        internal RecordSection(IniConfig store)
        {
            this.store = store;
        }

        /// <summary>
        /// The index of the input device that records.
        /// </summary>
        public int a()
        {
            return store.ReadInt("Record", "InputDevice", 0);
        }

        /// <summary>
        /// True when recording from the input device is on.
        /// </summary>
        public bool d()
        {
            return store.ReadBool("Record", "InputEnabled", true);
        }

        /// <summary>
        /// The folder for recordings, created when missing.
        /// </summary>
        public string f()
        {
            return EnsureFolder(store.ReadValue("Record", "OutputPath", Path.Combine(b(), "Recorded")));
        }
    }
}
