/*
 * Fetches one of several resource archives, chosen by the package type given to the constructor,
 * into a "ResPackge" folder under the application data directory and passes it to ZipHelper.a with
 * the executable's folder. Execute is the BackgroundTask entry point and sends control to one
 * install routine. Each routine reuses a cached archive when its own NeedsUpdate check returns
 * false, and otherwise retries the download up to five times. The download package also runs an
 * Install.bat script found under the executable's folder once the archive step succeeds.
 */
using NewTunesGo.Util;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.Common;

public partial class ResPackageUpdateTask : BackgroundTask
{
	private const string UpdateIniUrl = "https://resources.example/002/005/Update.ini";

	private const string LossLessCopyUrl = "https://resources.example/002/002/LossLessCopy.zip";

	private const string DownloadResUrl = "https://resources.example/002/004/DownloadRes.zip";

	private const string GnsdkUrl = "https://resources.example/002/003/GNSDK.zip";

	/// <summary>
	/// This value goes to every download call in the retry loops, so each attempt for every package
	/// gets the same limit.
	/// </summary>
	private const int DownloadTimeout = 180000;

	/// <summary>
	/// Set once by the constructor and read only by Execute, which uses it to pick the install
	/// routine.
	/// </summary>
	private ResPackageType packageType;

	public ResPackageUpdateTask(ResPackageType packageType)
	{
		this.packageType = packageType;
	}

    protected override bool Execute(object state)
    {
        // Starts as true, so a package type with no case below reports success without doing any
        // work.
        bool result = true;
        switch (this.packageType)
        {
            case ResPackageType.IncUpdatePackage:
                result = this.InstallIncUpdatePackage();
                break;
            case ResPackageType.DownloadPackage:
                result = this.InstallDownloadPackage();
                break;
            case ResPackageType.LossLessCopyPackage:
                result = this.InstallLossLessCopyPackage();
                break;
            case ResPackageType.GNSDKPackage:
                result = this.InstallGnsdkPackage();
                break;
        }
        return result;
    }

    private bool InstallDownloadPackage()
    {
        // The folder is created if it is missing, so the download path built below always has an
        // existing parent.
        string text = Path.Combine(AppStartup.DataDirectory, "ResPackge");
        DirectoryInfo directoryInfo = new DirectoryInfo(text);
        if (!directoryInfo.Exists)
        {
            directoryInfo.Create();
        }
        bool flag = false;
        string packagePath = Path.Combine(text, Path.GetFileName(DownloadResUrl));
        // The download is skipped only when the archive is already cached and
        // ComponentChecker.NeedsUpdate returns false. Otherwise the first attempt writes to the
        // cached name, DownloadRes.zip.
        if (File.Exists(packagePath) && !ComponentChecker.NeedsUpdate())
        {
            flag = true;
        }
        else
        {
            // Each pass sets flag from the downloader call, and a thrown exception leaves flag
            // false. The loop stops at the first success or after the fifth attempt.
            for (int i = 1; !flag && i <= 5; i++)
            {
                try
                {
                    TaskControl downloader = new LyricFileDownloader(packagePath, DownloadResUrl, DownloadResUrl, DownloadPriority.High, packagePath);
                    flag = downloader.c(DownloadTimeout);
                }
                catch (Exception ex)
                {
                    Logger.b("DownloadResPackageDownAndInstall except:", ex);
                }
                if (!flag)
                {
                    // A failed attempt moves the next attempt to a fresh file name. For example,
                    // after attempt 1 fails the path becomes DownloadRes1.zip. If attempt 5 also
                    // fails, the path ends as DownloadRes5.zip and the method returns false.
                    packagePath = Path.Combine(text, string.Format("DownloadRes{0}.zip", i.ToString()));
                    Logger.b(string.Format("DownloadResPackageDownAndInstall faild tryCount = {0}, path={1}", i, text), ZALRELIN.Common.LogLevel.All);
                }
            }
        }
        if (!flag)
        {
            return false;
        }
        // Even after a reported success, the file must exist at the path of the last attempt
        // before it is used.
        if (!File.Exists(packagePath))
        {
            return false;
        }
        // When ZipHelper.a returns false, the method stops here and the install script never runs.
        if (!ZipHelper.a(packagePath, Path.GetDirectoryName(Application.ExecutablePath), string.Empty, null))
        {
            return false;
        }
        // The method's result comes from RunInstallScript once the archive step has passed.
        return flag = this.RunInstallScript();
    }

    private void DeleteFile(string path)
    {
        try
        {
            for (int i = 0; i < 3; i++)
            {
                if (!File.Exists(path))
                {
                    break;
                }
                File.Delete(path);
                Thread.Sleep(100);
            }
        }
        catch (Exception ex)
        {
            Logger.a(ex);
        }
    }

    private bool RunInstallScript()
    {
        string directoryName = Path.GetDirectoryName(Application.ExecutablePath);
        string text = Path.Combine(directoryName, "DownloadRes");
        DirectoryInfo directoryInfo = new DirectoryInfo(text);
        // The script is looked up beside the executable, in a DownloadRes folder. If that folder
        // or Install.bat is missing, the method returns false without starting a process.
        if (!directoryInfo.Exists)
        {
            return false;
        }
        string scriptPath = Path.Combine(text, "Install.bat");
        if (!File.Exists(scriptPath))
        {
            return false;
        }
        Process process = null;
        try
        {
            process = new Process();
            // The process runs in the script's folder, so relative paths inside the batch file
            // resolve there. It has no window, and the method waits for it to exit so the caller
            // sees a finished install. A failure to start is logged rather than thrown.
            process.StartInfo.WorkingDirectory = text;
            process.StartInfo.FileName = scriptPath;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.Verb = "RunAs";
            process.Start();
            process.WaitForExit();
        }
        catch (Exception ex)
        {
            Logger.a(ex);
        }
        return true;
    }

    private bool InstallLossLessCopyPackage()
    {
        string text = Path.Combine(AppStartup.DataDirectory, "ResPackge");
        DirectoryInfo directoryInfo = new DirectoryInfo(text);
        if (!directoryInfo.Exists)
        {
            directoryInfo.Create();
        }
        bool flag = false;
        string packagePath = Path.Combine(text, Path.GetFileName(LossLessCopyUrl));
        // This follows the same cache and retry pattern as the download package, but the cache is
        // reused only when EnvironmentCheck.NeedsUpdate returns false. Failed attempts move on to
        // LossLessCopy1.zip through LossLessCopy5.zip.
        if (File.Exists(packagePath) && !EnvironmentCheck.NeedsUpdate())
        {
            flag = true;
        }
        else
        {
            for (int i = 1; !flag && i <= 5; i++)
            {
                try
                {
                    TaskControl downloader = new LyricFileDownloader(packagePath, LossLessCopyUrl, LossLessCopyUrl, DownloadPriority.High, packagePath);
                    flag = downloader.c(DownloadTimeout);
                }
                catch (Exception ex)
                {
                    Logger.b("LossLessCopyResPackageDownAndInstall except:", ex);
                }
                if (!flag)
                {
                    packagePath = Path.Combine(text, string.Format("LossLessCopy{0}.zip", i.ToString()));
                    Logger.b(string.Format("LossLessCopyResPackageDownAndInstall faild tryCount = {0}, path={1}", i, text), ZALRELIN.Common.LogLevel.All);
                }
            }
        }
        if (!flag)
        {
            return false;
        }
        if (!File.Exists(packagePath))
        {
            return false;
        }
        // This package has no script step, so the result of ZipHelper.a is the result of the whole
        // install.
        return flag = ZipHelper.a(packagePath, Path.GetDirectoryName(Application.ExecutablePath), string.Empty, null);
    }

    private bool InstallGnsdkPackage()
    {
        string text = Path.Combine(AppStartup.DataDirectory, "ResPackge");
        DirectoryInfo directoryInfo = new DirectoryInfo(text);
        if (!directoryInfo.Exists)
        {
            directoryInfo.Create();
        }
        bool flag = false;
        string packagePath = Path.Combine(text, Path.GetFileName(GnsdkUrl));
        // The cached GNSDK.zip is trusted only when GnsdkPackageTask.NeedsUpdate returns false.
        // Retries move on to GNSDK1.zip and later names.
        if (File.Exists(packagePath) && !GnsdkPackageTask.NeedsUpdate())
        {
            flag = true;
        }
        else
        {
            for (int i = 1; !flag && i <= 5; i++)
            {
                try
                {
                    TaskControl downloader = new LyricFileDownloader(packagePath, GnsdkUrl, GnsdkUrl, DownloadPriority.High, packagePath);
                    flag = downloader.c(DownloadTimeout);
                }
                catch (Exception ex)
                {
                    Logger.b("GNSDKResPackageDownAndInstall except:", ex);
                }
                if (!flag)
                {
                    packagePath = Path.Combine(text, string.Format("GNSDK{0}.zip", i.ToString()));
                    Logger.b(string.Format("GNSDKResPackageDownAndInstall faild tryCount = {0}, path={1}", i, text), ZALRELIN.Common.LogLevel.All);
                }
            }
        }
        if (!flag)
        {
            return false;
        }
        if (!File.Exists(packagePath))
        {
            return false;
        }
        // As with the lossless copy package, success depends only on ZipHelper.a returning true.
        return flag = ZipHelper.a(packagePath, Path.GetDirectoryName(Application.ExecutablePath), string.Empty, null);
    }
}
