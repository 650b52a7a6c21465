// The program's own settings and folders: where the program and its data live, and the settings
// that the conversion code reads. AppServices is the program's settings object built on it.
using System;
using System.IO;
using System.Windows.Forms;
using WUL.Configuration;

public class AppPaths
{
    private readonly IniConfig store;

    protected AppPaths(IniConfig store)
    {
        this.store = store;
    }

    /// <summary>
    /// The values of the program's [Config] section.
    /// </summary>
    public interface IAppConfigValues
    {
        string GetLanguage();

        int GetPid();

        string GetSkin();
    }

    /// <summary>
    /// The folder of the program's executable.
    /// </summary>
    public static string ProgramDirectory
    {
        get { return Path.GetDirectoryName(Application.ExecutablePath); }
    }

    /// <summary>
    /// The program's data folder in the user's application data, created when missing.
    /// </summary>
    public static string b()
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.ProductName);
        return EnsureFolder(folder);
    }

    protected static string EnsureFolder(string folder)
    {
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        return folder;
    }

    protected IniConfig Store
    {
        get { return store; }
    }

    /// <summary>
    /// The conversion settings.
    /// </summary>
    public ConversionSection m()
    {
        return new ConversionSection(store);
    }

    /// <summary>
    /// The [Conversion] section: where converted files go and the encoder settings.
    /// </summary>
    public class ConversionSection
    {
        private readonly IniConfig store;

        internal ConversionSection(IniConfig store)
        {
            this.store = store;
        }

        /// <summary>
        /// The folder for converted files, created when missing.
        /// </summary>
        public string a()
        {
            return EnsureFolder(store.ReadValue("Conversion", "OutputPath", Path.Combine(b(), "Converted")));
        }

        /// <summary>
        /// The audio encoder's bit rate setting.
        /// </summary>
        public string f()
        {
            return store.ReadValue("Conversion", "AudioBitRate", "128k");
        }

        /// <summary>
        /// The video encoder's quality setting.
        /// </summary>
        public string g()
        {
            return store.ReadValue("Conversion", "VideoQuality", "Normal");
        }
    }
}
