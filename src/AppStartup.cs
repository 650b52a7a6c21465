/*
 * Handles program start-up and the services around it: it turns command-line arguments into page,
 * media and run-mode settings, sets up the executable, data, lyrics and log folders, and
 * configures tracing, analytics, licensing and the account service. It also installs process-wide
 * exception handlers. State passes through static fields, so order matters: InitDirectories must
 * run before InitLog, InitDataCollect and InitUi, which read AppSettings or DataDirectory. InitLog
 * sets the LogFilePath that InitAppAndWaf and OnWafException pass on. The resource update and the
 * splash screen meet through StartFlashForm.timerElapsed, which OnResourceUpdateCompleted sets and
 * WaitFlashForm polls.
 */
using System;

using System.Collections.Generic;

using System.Diagnostics;

using System.Drawing;

using System.Drawing.Text;

using System.IO;

using System.Runtime.InteropServices;

using System.Threading;

using System.Windows.Forms;

using Microsoft.VisualBasic.Devices;

using NewTunesGo;

using NewTunesGo.Register;

using NewTunesGo.Util;

using ZALRELIN.Common;

using ZALRELIN.Conversion;

using ZALRELIN.UI.DataCollectUtil;

using WUL.Engine;

using WUL.Forms;

using WUL.Localization;

using Syromex.CBS;

internal static partial class AppStartup

{

	/// <summary>
	/// ReleaseGlobalMutex does nothing while this is null and sets it back to null after releasing.
	/// </summary>
	private static Mutex globalMutex;

	internal const string PackageName = "com.syromex.tunesgo";

	/// <summary>
	/// Read by the exception handlers, which show error dialogs only while this is set and neither
	/// disposed nor disposing.
	/// </summary>
	public static TunesGoForm MainForm;

	/// <summary>
	/// Created in InitDirectories. Every config, log-switch and language read below dereferences
	/// it, so it must be set first.
	/// </summary>
	public static AppServices AppSettings;

	public static string AppDirectory;

	public static string DataDirectory;

	public static string LyricsDirectory;

	public static string LogFilePath;

	public static string ReqServiceLogPath;

	public static string DownloadLogPath;

	public static DateTime StartTime;

	/// <summary>
	/// Base for the UseTime figure in OnResourceUpdateCompleted, which subtracts it from
	/// Environment.TickCount.
	/// </summary>
	public static int StartTickCount;

	/// <summary>
	/// This field and the three below are passed unchanged to LicenseChecker.Init, both on the
	/// first attempt and on the retry after a config reset.
	/// </summary>
	private static uint LicenseProductId = 170947279u;

	private static uint LicenseProductKey = 24290783u;

	private static string LicenseGuid = "{00000000-0000-0000-0000-000000000000}";

	private static int LicenseParameter = 10000;

	/// <summary>
	/// Evaluates to "GarbeMexMusic2323", the AppKey and ProductId joined. InitUi uses it as the
	/// resource key for language files and skins.
	/// </summary>
	private static string LanguageResourceKey = "GarbeMexMusic" + 2323.ToString();

	private const int ProductId = 2323;

	private const string AppKey = "GarbeMexMusic";

	private const string AppTitle = "GarbeMex Music";

	/// <summary>
	/// Uses an incremental update package, and its completion is what releases WaitFlashForm's
	/// timerElapsed condition.
	/// </summary>
	private static void StartResourceUpdate()

	{

		// The task is built, given a completion handler and started here; it ends in that
		// handler whether or not a server answers.
		ResPackageUpdateTask updateTask = new ResPackageUpdateTask(ResPackageType.IncUpdatePackage);

		updateTask.co(new TaskCompletedHandler(OnResourceUpdateCompleted));

		updateTask.w();

		Logger.b("updateTask start", ZALRELIN.Common.LogLevel.All);

	}

	/// <summary>
	/// Setting timerElapsed meets one of the three conditions WaitFlashForm waits on. UseTime is
	/// milliseconds since StartTickCount: a start of 1000 and a tick count of 4500 log "3500".
	/// </summary>
	private static void OnResourceUpdateCompleted(object sender, TaskEventArgs3 e)

	{

		StartFlashForm.timerElapsed = true;

		DataCollectLogger.WriteLog("UpdateResComplete", DataCollectLogger.MakePair("Install_State", ((DeviceErrorFlags)e).l().ToString()), DataCollectLogger.MakePair("UseTime", (Environment.TickCount - StartTickCount).ToString()));

	}

	/// <summary>
	/// Pumps messages on the calling thread until the library has loaded, the splash reports
	/// Finished and timerElapsed is set, or until the splash is hidden. A null form returns at once
	/// without sending the finish event.
	/// </summary>
	private static void WaitFlashForm(StartFlashForm flashForm)

	{

		if (flashForm != null)

		{

			Trace.WriteLine("Program.WaitFlashForm");

			while (true)

			{

				if (StartFlashForm.libraryLoaded && flashForm.Finished && StartFlashForm.timerElapsed)

				{

					break;

				}

				if (!flashForm.Visible)

				{

					break;

				}

				// DoEvents keeps the splash painting and lets its handlers change the flags this
				// loop reads.
				Application.DoEvents();

			}

			AppUtil.SendStartProcessEvent("Show Flash Form Finish");

		}

	}

	private static void CheckLastAppRunState()

	{

		Trace.WriteLine("begin CheckLastAppRunState");

		// Any stored state other than Exited or Common hands ReportCrashLog to a BackgroundTask,
		// with that state as its argument.
		if (AppUtil.GetLastAppRunState() != AppRunState.Exited && AppUtil.GetLastAppRunState() != AppRunState.Common)

		{

			Trace.WriteLine("AsyncCollectLastCrashLogReport");

			new BackgroundTask(new JobCallback(ReportCrashLog), AppUtil.GetLastAppRunState()).w();

		}

		Trace.WriteLine("End CheckLastAppRunState");

	}

	/// <summary>
	/// Each argument exactly equal to "OpenRunWithiTunes" (case-sensitive) writes the setting value
	/// 1. Any exception is swallowed so start-up continues.
	/// </summary>
	private static void RepairPluginRunWithITunes()

	{

		try

		{

			string[] commandLineArgs = Environment.GetCommandLineArgs();

			for (int i = 0; i < commandLineArgs.Length; i++)

			{

				Trace.WriteLine(string.Format(" RepairPluginRunWithiTunes run param = {0}", commandLineArgs[i]));

				if (commandLineArgs[i] == "OpenRunWithiTunes")

				{

					AppUtil.WriteRunWithITunesSetting(1);

				}

			}

		}

		catch

		{

		}

	}

	/// <summary>
	/// Stores the argument that follows "DeviceID" in AppUtil.StatusText, and the last occurrence
	/// wins. For example, app.exe DeviceID abc stores "abc", while a trailing DeviceID with nothing
	/// after it stores an empty string.
	/// </summary>
	private static void ReadDeviceId()

	{

		string[] commandLineArgs = Environment.GetCommandLineArgs();

		for (int i = 0; i < commandLineArgs.Length; i++)

		{

			Trace.WriteLine(string.Format(" GetDeviceID run param = {0}", commandLineArgs[i]));

			if (commandLineArgs[i] == "DeviceID")

			{

				AppUtil.StatusText = ((i + 1 < commandLineArgs.Length) ? commandLineArgs[i + 1] : "");

			}

		}

	}

	private static void ReadLastShowPage()

	{

		try

		{

			string[] commandLineArgs = Environment.GetCommandLineArgs();

			// These defaults hold when no argument matches: media kind Media2 on the main
			// navigation page.
			AppUtil.CurrentMediaKind = MediaKind.Media2;

			AppUtil.CurrentPage = PageType.MainNavigatePage;

			string[] array = commandLineArgs;

			// Arguments are applied in order, so a later page argument overrides an earlier one.
			// Most set only the page or only the media kind, but DeviceManagePage sets both.
			foreach (string text in array)

			{

				Trace.WriteLine(string.Format("GetLastShowPage run param = {0}", text));

				switch (text)

				{

					case "MainNavigatePage":

						AppUtil.CurrentPage = PageType.MainNavigatePage;

						break;

					case "PreferencesPage":

						AppUtil.CurrentPage = PageType.PreferencesPage;

						break;

					case "DeviceNavigatePage":

						AppUtil.CurrentPage = PageType.DeviceNavigatePage;

						break;

					case "CleanUpiTunesNavigatePage":

						AppUtil.CurrentPage = PageType.CleanUpiTunesNavigatePage;

						break;

					case "FeedBackPage":

						AppUtil.CurrentPage = PageType.FeedBackPage;

						break;

					case "AboutPage":

						AppUtil.CurrentPage = PageType.AboutPage;

						break;

					case "DiscoverMusicPage":

						AppUtil.CurrentPage = PageType.DiscoverMusicPage;

						break;

					case "RebuildiTunesPage":

						AppUtil.CurrentPage = PageType.RebuildiTunesPage;

						break;

					case "DownloadPage":

						AppUtil.CurrentMediaKind = MediaKind.Media0;

						break;

					case "RecordPage":

						AppUtil.CurrentMediaKind = MediaKind.Media1;

						break;

					case "iTunesLabraryPage":

						AppUtil.CurrentMediaKind = MediaKind.Media2;

						break;

					case "DeviceManagePage":

						AppUtil.CurrentMediaKind = MediaKind.Media3;

						AppUtil.CurrentPage = PageType.DeviceNavigatePage;

						break;

				}

			}

			string[] array2 = commandLineArgs;

			// Runs after the loop above and overrides any page it chose. Only the first "tunesgo:"
			// argument counts and is stored whole, so AboutPage tunesgo:abc ends on
			// DiscoverPlaylistsPage with WorkingDirectory "tunesgo:abc".
			foreach (string text3 in array2)

			{

				string text4 = text3;

				if (text4.StartsWith("tunesgo:"))

				{

					AppUtil.WorkingDirectory = text4;

					AppUtil.CurrentPage = PageType.DiscoverPlaylistsPage;

					break;

				}

			}

		}

		catch (Exception ex)

		{

			Trace.WriteLine(ex.Message);

		}

	}

	/// <summary>
	/// DaemonModel is chosen when "RunWithiTunes" is passed or TunesWindowDocker finds a main
	/// window, and both cases also turn on MessageBoxHelper.PluginMode. Everything else, including
	/// an exception, yields FormModel.
	/// </summary>
	private static RunModel GetRunModel()

	{

		try

		{

			string[] commandLineArgs = Environment.GetCommandLineArgs();

			string[] array = commandLineArgs;

			foreach (string value in array)

			{

				if (value == "RunWithiTunes")

				{

					MessageBoxHelper.PluginMode = true;

					return RunModel.DaemonModel;

				}

			}

			if (TunesWindowDocker.FindMainWindow() != IntPtr.Zero)

			{

				MessageBoxHelper.PluginMode = true;

				return RunModel.DaemonModel;

			}

		}

		catch (Exception ex)

		{

			Trace.WriteLine("Program GetRunModel Exception：" + ex.ToString());

		}

		return RunModel.FormModel;

	}

	/// <summary>
	/// True when any argument is exactly "restart". CollectStartData uses it to add a SwitchWindow
	/// record.
	/// </summary>
	public static bool IsRestartRequested()

	{

		string[] commandLineArgs = Environment.GetCommandLineArgs();

		string[] array = commandLineArgs;

		foreach (string value in array)

		{

			if (value == "restart")

			{

				return true;

			}

		}

		return false;

	}

	/// <summary>
	/// Same argument test as the first half of GetRunModel, but without the window lookup or the
	/// PluginMode side effect. It feeds the Start_way field.
	/// </summary>
	private static bool IsStartedWithITunes()

	{

		bool result = false;

		string[] commandLineArgs = Environment.GetCommandLineArgs();

		string[] array = commandLineArgs;

		foreach (string value in array)

		{

			Trace.WriteLine(string.Format("RunAppDataCollect run param = {0}", value));

			if (value == "RunWithiTunes")

			{

				result = true;

				break;

			}

		}

		return result;

	}

	/// <summary>
	/// Each step has its own try block, so a failure in the analytics sync does not skip the
	/// uploader shutdown.
	/// </summary>
	private static void ExitAppDataCollect()

	{

		Trace.WriteLine("Program.ExitAppDataCollect");

		try

		{

			AnalyticsClient.SyncDataCollect();

		}

		catch

		{

		}

		try

		{

			CollectUploader.ExitDataCollect();

		}

		catch (Exception ex)

		{

			Trace.WriteLine(ex.Message);

		}

	}

	/// <summary>
	/// Writes one Start record with system, browser and iTunes details, queues OtherPlayer device
	/// data, and adds a SwitchWindow record on restart. Any exception is only traced.
	/// </summary>
	private static void CollectStartData()

	{

		try

		{

			PCInfo pcInfo = new PCInfo("Start");

			DataCollectLogger.WriteLog("Start", DataCollectLogger.MakePair("Start_Time", DateTime.Now.ToString()), DataCollectLogger.MakePair("Start_way", (!IsStartedWithITunes()) ? "TunesGo" : "iTunes"), DataCollectLogger.MakePair("Country", pcInfo.SysCountry), DataCollectLogger.MakePair("System", pcInfo.SysOS), DataCollectLogger.MakePair("AccountName", Environment.UserName), DataCollectLogger.MakePair("IEVersion", WebBrowserHelper.MshtmlVersion().ToString()), DataCollectLogger.MakePair("HasiTunes", ItunesLibraryLoader.IsItunesInstalled() ? "1" : "0"), DataCollectLogger.MakePair("iTunesVersion", AppUtil.GetITunesVersion()), DataCollectLogger.MakePair("itunes_itldir", ITunesLibraryHelper.LibraryPath()));

			MediaPlayCollect mediaPlayCollect = new MediaPlayCollect("OtherPlayer");

			DataCollectLogger.WriteDeviceDataAsync("OtherPlayer", mediaPlayCollect, new KeyValuePair<string, string>[0]);

			Trace.WriteLine(pcInfo.SysOS);

			if (IsRestartRequested())

			{

				DataCollectLogger.WriteLog("SwitchWindow", DataCollectLogger.MakePair("WindowMode", AppUtil.RunModel.ToString()), DataCollectLogger.MakePair("ActionBeforeSwitch", DataCollectLogger.LogFileName), DataCollectLogger.MakePair("SwitchTime", DateTime.Now.ToString()));

			}

		}

		catch (Exception ex)

		{

			Trace.WriteLine(string.Format("App start data collection ex:{0}", ex));

		}

	}

	/// <summary>
	/// Releases, closes and clears the mutex, so a second call does nothing. Errors, such as
	/// releasing from a thread that does not own the mutex, are logged rather than thrown.
	/// </summary>
	private static void ReleaseGlobalMutex()

	{

		try

		{

			if (globalMutex != null)

			{

				globalMutex.ReleaseMutex();

				globalMutex.Close();

				globalMutex = null;

			}

		}

		catch (Exception ex)

		{

			Logger.b("program ReleaseGlobalMutex Except:", ex);

		}

	}

	/// <summary>
	/// Reads AppSettings, so it must run after InitDirectories.
	/// </summary>
	private static void InitDataCollect()

	{

		string configFilePath = Path.Combine(AppStartup.AppDirectory, "Customization.xml");

		// English stays when the configured language is missing or matches no LanguageCode member
		// (ignoring case), because Enum.Parse throws and the exception is discarded.
		LanguageCode languageCode = LanguageCode.English;

		try

		{

			languageCode = (LanguageCode)Enum.Parse(typeof(LanguageCode), ((AppPaths.IAppConfigValues)AppStartup.AppSettings.GetConfig()).GetLanguage(), true);

		}

		catch (Exception)

		{

		}

		LanguageProvider.Init(configFilePath, languageCode.ToString());

		UsageTracker.Init(((AppPaths.IAppConfigValues)AppStartup.AppSettings.GetConfig()).GetPid(), Application.ProductVersion, "");

		UsageTracker.Start();

		// The channel starts as the configured pid and is replaced only when this value parses as
		// an integer. "1234" sets 1234, while "abc", empty or null keep the pid.
		string value = LanguageProvider.GetChannelGuid();

		int result = ((AppPaths.IAppConfigValues)AppStartup.AppSettings.GetConfig()).GetPid();

		int parsed;

		if (int.TryParse(value, out parsed))

		{

			result = parsed;

		}

		UsageTracker.SetChannel(result);

		CollectUploader.Init(PackageName, ProductId, Application.ProductVersion);

		AnalyticsClient.Init(AppEdition.Music, ProductId, Application.ProductVersion);

	}

	/// <summary>
	/// Needs DataDirectory and AppSettings, and sets LogFilePath, ReqServiceLogPath and
	/// DownloadLogPath for later readers.
	/// </summary>
	private static void InitLog()

	{

		string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(Application.ExecutablePath);

		string text = Path.Combine(AppStartup.DataDirectory, "Log");

		if (!Directory.Exists(text))

		{

			Directory.CreateDirectory(text);

		}

		// Named after the executable, so app.exe writes to Log\app.log under DataDirectory.
		AppStartup.LogFilePath = Path.Combine(text, fileNameWithoutExtension + ".log");

		AppStartup.ReqServiceLogPath = Path.Combine(text, "ReqService.log");

		AppStartup.DownloadLogPath = Path.Combine(text, "downloadl.log");

		// Runs before the file listener is added, so a log over 3,145,728 bytes is deleted and the
		// new listener starts a fresh file.
		DeleteLogIfTooLarge(AppStartup.LogFilePath, 3145728L);

		if (!AppStartup.AppSettings.GetLogs().IsDebugLogEnabled())

		{

			Debug.Listeners.Clear();

		}

		// Removes the existing listeners when trace logging is off. The file listener below is
		// added either way, so trace output still reaches LogFilePath.
		if (!AppStartup.AppSettings.GetLogs().IsTraceLogEnabled())

		{

			Trace.Flush();

			Trace.Listeners.Clear();

		}

		TextWriterTraceListener textWriterTraceListener = new TimestampedTraceListener(AppStartup.LogFilePath);

		// Turns on the timestamp prefix that TimestampedTraceListener.WriteLine checks for.
		textWriterTraceListener.TraceOutputOptions |= TraceOptions.DateTime;

		Trace.Listeners.Add(textWriterTraceListener);

		Trace.WriteLine(string.Format("Program.Start Product={0}, Version={1}", Application.ProductName, Application.ProductVersion));

		Trace.WriteLine("Program.InitLog");

		Trace.WriteLine(string.Format("ClientID: {0}", AppUtil.GetSyromexClientSign()));

		Trace.WriteLine("OS version:" + Environment.OSVersion.VersionString);

		string[] logicalDrives = Environment.GetLogicalDrives();

		Trace.WriteLine("GetLogicalDrives: {0}", string.Join(", ", logicalDrives));

		Trace.WriteLine("Login User:" + Environment.UserName.ToString());

		long workingSet = Environment.WorkingSet;

		Trace.WriteLine("Memory: " + workingSet.ToString());

		int processorCount = Environment.ProcessorCount;

		Trace.WriteLine("ProcesserCount: " + processorCount.ToString());

		ComputerInfo computerInfo = new ComputerInfo();

		// Dividing by 1024 twice gives whole megabytes: 8,589,934,592 bytes logs 8192.
		Trace.WriteLine("Total Physical Memory(M):" + computerInfo.TotalPhysicalMemory / 1024uL / 1024uL);

		Trace.WriteLine("Total Virtual Memory(M):" + computerInfo.TotalVirtualMemory / 1024uL / 1024uL);

		Trace.WriteLine("Available Physical Memory(M):" + computerInfo.AvailablePhysicalMemory / 1024uL / 1024uL);

		Trace.WriteLine("Available Virtual Memory(M):" + computerInfo.AvailableVirtualMemory / 1024uL / 1024uL);

	}

	/// <summary>
	/// Does nothing for a null, empty or missing path. It deletes only when the length is strictly
	/// greater than maxLength, and it swallows IO errors.
	/// </summary>
	private static void DeleteLogIfTooLarge(string filePath, long maxLength)

	{

		if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))

		{

			try

			{

				FileInfo fileInfo = new FileInfo(filePath);

				long length = fileInfo.Length;

				if (length > maxLength)

				{

					Trace.WriteLine("Program.AutoTruncLogFile");

					File.Delete(filePath);

				}

			}

			catch

			{

			}

		}

	}

	/// <summary>
	/// Must run before the other Init methods, because it sets AppDirectory, DataDirectory,
	/// LyricsDirectory and AppSettings, which they read.
	/// </summary>
	private static void InitDirectories()

	{

		AppStartup.AppDirectory = Path.GetDirectoryName(Application.ExecutablePath);

		CodecNames.Initialize(AppStartup.AppDirectory);

		// Makes relative paths resolve against the executable's folder.
		Directory.SetCurrentDirectory(AppStartup.AppDirectory);

		AppStartup.DataDirectory = AppPaths.b();

		DirectoryInfo directoryInfo = new DirectoryInfo(AppStartup.DataDirectory);

		if (!directoryInfo.Exists)

		{

			directoryInfo.Create();

		}

		AppStartup.LyricsDirectory = Path.Combine(AppStartup.DataDirectory, "Lyrics");

		DirectoryInfo directoryInfo2 = new DirectoryInfo(AppStartup.LyricsDirectory);

		if (!directoryInfo2.Exists)

		{

			directoryInfo2.Create();

		}

		string path = Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".ini";

		string path2 = Path.Combine(AppStartup.DataDirectory, path);

		// Seeds the per-user ini in DataDirectory once from the copy beside the executable. An
		// existing per-user file is never overwritten.
		if (!File.Exists(path2))

		{

			string text = Path.Combine(AppStartup.AppDirectory, path);

			if (File.Exists(text))

			{

				File.Copy(text, path2, false);

				// File.Copy carries attributes over, so this clears a read-only flag inherited
				// from the copy beside the executable.
				File.SetAttributes(path2, FileAttributes.Normal);

			}

		}

		// Built on the per-user path even when neither ini file existed.
		AppStartup.AppSettings = new AppServices(path2, ProductId, AppKey, AppTitle);

		AppStartup.AppSettings.f().SetDownloadMovieToTempFolder(false);

		AppServices.a = AppStartup.AppSettings;

	}

	/// <summary>
	/// Returns the first other process that has the same process name and main module name, or null
	/// if there is none. The current process is excluded by Id.
	/// </summary>
	private static Process FindOtherInstance()

	{

		Process currentProcess = Process.GetCurrentProcess();

		Process[] processesByName = Process.GetProcessesByName(currentProcess.ProcessName);

		foreach (Process process in processesByName)

		{

			if (process.Id != currentProcess.Id && IsSameModule(currentProcess, process))

			{

				return process;

			}

		}

		return null;

	}

	/// <summary>
	/// When either module name cannot be read, the Win32Exception is caught and the two processes
	/// count as the same module.
	/// </summary>
	private static bool IsSameModule(Process firstProcess, Process secondProcess)

	{

		try

		{

			return string.Equals(firstProcess.MainModule.ModuleName, secondProcess.MainModule.ModuleName);

		}

		catch (System.ComponentModel.Win32Exception)

		{

		}

		return true;

	}

	/// <summary>
	/// Calls ShowWindow with two different show commands, then requests the foreground. If
	/// SetForegroundWindow returns false, DpiScaler.ForceForegroundWindow is tried instead.
	/// </summary>
	public static void ActivateWindow(IntPtr windowHandle)

	{

		HandleRef hWnd = new HandleRef(null, windowHandle);

		Win32NativeMethods.ShowWindow(hWnd, 5);

		Win32NativeMethods.ShowWindow(hWnd, 9);

		if (!Win32NativeMethods.SetForegroundWindow(hWnd))

		{

			DpiScaler.ForceForegroundWindow(windowHandle);

		}

	}

	/// <summary>
	/// A process whose main window handle is IntPtr.Zero is left alone.
	/// </summary>
	private static void ActivateProcessWindow(Process process)

	{

		IntPtr mainWindowHandle = process.MainWindowHandle;

		if (mainWindowHandle != IntPtr.Zero)

		{

			ActivateWindow(mainWindowHandle);

		}

	}

	/// <summary>
	/// Has the same signature as the JobCallback delegate. Returns false when the account service
	/// reports it has exited or when any step throws, and true otherwise. It relies on LogFilePath
	/// from InitLog.
	/// </summary>
	private static bool InitAppAndWaf(BackgroundTask task, object state)

	{

		try

		{

			Trace.WriteLine("Program InitAppAndWAF begin");

			AppUtil.SendStartProcessEvent("Rum WAF");

			ExceptionLogger.Init(PackageName);

			ExceptionLogger.SetExceptionHandleCallback(new ExceptionLogger.LogProvider(OnWafException));

			AccountService.Init(PackageName, ML.ActiveLanguageId);

			if (AccountService.IsExited())

			{

				Trace.WriteLine("WAF.IsExited");

				return false;

			}

			AccountService.SetBackgroundColor(Color.FromArgb(83, 83, 83));

			AppUtil.SendStartProcessEvent("Rum WAF Finished");

			// The run state is recorded only after the service started without reporting an exit.
			AppUtil.SetAppRunState(AppRunState.WAFStarted);

			AccountService.SetTraceLogPath(AppStartup.LogFilePath);

			Trace.WriteLine("Program InitAppAndWAF end");

		}

		catch (Exception ex)

		{

			Logger.b("Program InitAppAndWAF except", ex);

			return false;

		}

		return true;

	}

	/// <summary>
	/// Visual styles and SetCompatibleTextRenderingDefault must be set before the first window is
	/// created, because Windows Forms throws if the text setting changes after that.
	/// </summary>
	private static void InitUi()

	{

		SkinForm.DefaultTextRenderingHint = TextRenderingHint.ClearTypeGridFit;

		SkinForm.DefaultTransition.AnimateType = WindowAnimateType.OpenFromLeftToRight;

		Application.EnableVisualStyles();

		Application.SetCompatibleTextRenderingDefault(true);

		// Hooks the exit, UI-thread and unhandled-exception handlers here, so exceptions thrown
		// before InitUi reach none of them.
		Application.ApplicationExit += OnApplicationExit;

		Application.ThreadException += OnThreadException;

		AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

		ProfessionalColorTable colorTable = new FlatColorTable();

		ToolStripProfessionalRenderer toolStripProfessionalRenderer = new CenteredTextRenderer(colorTable);

		toolStripProfessionalRenderer.ColorTable.UseSystemColors = false;

		ToolStripManager.Renderer = toolStripProfessionalRenderer;

		// Default languages load first; the configured language id and skin, both read from
		// AppSettings, are applied after.
		ML.LoadDefaultLanguages("*.dat", AppStartup.LanguageResourceKey);

		string id = ((AppPaths.IAppConfigValues)AppStartup.AppSettings.GetConfig()).GetLanguage();

		ML.LoadLangResById(id);

		SkinEngine.ChangeSkin(((AppPaths.IAppConfigValues)AppStartup.AppSettings.GetConfig()).GetSkin(), AppStartup.LanguageResourceKey);

	}

	/// <summary>
	/// Writes the report to LogFilePath. A null logger is ignored.
	/// </summary>
	public static void OnWafException(Exception exception, ExceptionLogger exceptionLogger)

	{

		if (exceptionLogger != null)

		{

			exceptionLogger.GenerateReport(AppStartup.LogFilePath);

		}

	}

	/// <summary>
	/// Flushes the trace first so the log keeps the exception. The dialog is queued on MainForm
	/// only while the form is alive; otherwise the exception is only logged.
	/// </summary>
	private static void OnThreadException(object sender, ThreadExceptionEventArgs e)

	{

		Trace.Write("Program.ApplicationThreadException:");

		Trace.WriteLine(e.Exception.Message);

		Trace.WriteLine(e.Exception.StackTrace);

		Trace.Flush();

		if (MainForm != null && !MainForm.IsDisposed && !MainForm.Disposing)

		{

			TunesGoForm tunesGoForm = MainForm;

			WaitCallback wait = ShowException;

			object[] array = new object[1];

			ThreadExceptionEventArgs threadExceptionEventArgs = e;

			array[0] = threadExceptionEventArgs.Exception;

			tunesGoForm.SafeBeginInvoke(wait, array);

		}

	}

	/// <summary>
	/// An ExceptionObject that is not an Exception is ignored entirely. A terminating exception
	/// goes through SafeInvoke and then Application.Exit; any other is queued with SafeBeginInvoke
	/// and the app keeps running.
	/// </summary>
	private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)

	{

		Exception ex = e.ExceptionObject as Exception;

		if (ex != null)

		{

			Trace.Write("Program.UnhandledException:");

			Trace.WriteLine(ex.Message);

			Trace.WriteLine(ex.StackTrace);

			Trace.Flush();

			ExceptionLogger.HandleException(ex);

			if (MainForm != null && !MainForm.IsDisposed && !MainForm.Disposing)

			{

				if (e.IsTerminating)

				{

					TunesGoForm tunesGoForm = MainForm;

					WaitCallback method = ShowException;

					object[] array = new object[1];

					UnhandledExceptionEventArgs unhandledExceptionEventArgs = e;

					array[0] = unhandledExceptionEventArgs.ExceptionObject;

					tunesGoForm.SafeInvoke(method, array);

					Application.Exit();

				}

				else

				{

					TunesGoForm tunesGoForm2 = MainForm;

					WaitCallback method2 = ShowException;

					object[] array2 = new object[1];

					UnhandledExceptionEventArgs unhandledExceptionEventArgs2 = e;

					array2[0] = unhandledExceptionEventArgs2.ExceptionObject;

					tunesGoForm2.SafeBeginInvoke(method2, array2);

				}

			}

		}

	}

	/// <summary>
	/// Expects an Exception; a null state shows nothing. Hands UploadCrashLog to a BackgroundTask,
	/// and the dialog's owner is the active form or, when no form is active, MainForm.
	/// </summary>
	private static void ShowException(object state)

	{

		Exception ex = (Exception)state;

		if (ex != null)

		{

			new BackgroundTask(new JobCallback(UploadCrashLog), null).w();

			IWin32Window iWin32Window = Form.ActiveForm;

			if (iWin32Window == null)

			{

				iWin32Window = MainForm;

			}

			MessageBoxHelper.Show(iWin32Window, ex.Message, ML.GetText("INF_Error", "Error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);

		}

	}

	/// <summary>
	/// Rebuilds from DataDirectory the same Log\&lt;exe&gt;.log path that InitLog uses, generates a
	/// report from it and sends it. Always returns true, and failures are swallowed.
	/// </summary>
	public static bool ReportCrashLog(BackgroundTask task, object state)

	{

		try

		{

			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(Application.ExecutablePath);

			string path = Path.Combine(Path.Combine(AppStartup.DataDirectory, "Log"), fileNameWithoutExtension + ".log");

			ExceptionLogger exceptionLogger = new ExceptionLogger();

			exceptionLogger.GenerateReport(path);

			exceptionLogger.Send();

		}

		catch

		{

		}

		return true;

	}

	/// <summary>
	/// Deletes recursively. A missing folder is skipped, and errors are only traced.
	/// </summary>
	private static void DeleteCacheFolder(string folderPath)

	{

		try

		{

			if (Directory.Exists(folderPath))

			{

				Directory.Delete(folderPath, true);

			}

		}

		catch (Exception ex)

		{

			Trace.WriteLine("Cleanup cache folder error: " + ex.Message);

		}

	}

	private static void CheckActivation()

	{

		// The activation result is discarded.
		RegistrationManager.IsActivated();

	}

	public static void InitRegisterModule()

	{

		Trace.WriteLine("Program.InitRegisterModule");

		try

		{

			LicenseChecker.Init(AppStartup.LicenseProductId, AppStartup.LicenseProductKey, AppStartup.LicenseGuid, AppStartup.LicenseParameter);

			RegisterForm.InitRegister();

		}

		catch (UnauthorizedAccessException ex)

		{

			// An access error is traced and rethrown without a retry.
			Trace.WriteLine("Init Register Error:" + ex.ToString());

			throw;

		}

		catch (Exception ex3)

		{

			Trace.WriteLine("Init Register Error:" + ex3.ToString());

			// Any other error clears the license config and retries Init once. If the retry also
			// fails, that exception propagates.
			LicenseChecker.ClearConfig(true);

			LicenseChecker.Init(AppStartup.LicenseProductId, AppStartup.LicenseProductKey, AppStartup.LicenseGuid, AppStartup.LicenseParameter);

		}

		string version;

		string text = string.Empty;

		string text2 = string.Empty;

		string text3 = string.Empty;

		string text4 = string.Empty;

		// The license is set only when the third string is non-empty, the current version string
		// compares at or above the first, and the product is not already registered.
		if (UpdateChecker.ReadDownloadedUpdate(ref text, ref text2, ref text3, ref text4))

		{

			version = UpdateChecker.GetCurrentVersion();

			if (!string.IsNullOrEmpty(text3) && version.CompareTo(text) >= 0 && !LicenseChecker.IsRegistered())

			{

				LicenseChecker.SetUrlLicense(text2, string.Empty, text3);

			}

		}

	}

}
