using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NewTunesGo;

internal static partial class AppStartup
{
    /// <summary>
    /// The loopback port on which the first instance listens; a second start connects to it to
    /// have the first window activated (the named mutex alone is not shared between processes
    /// under Mono).
    /// </summary>
    private const int InstancePort = 40000 + ProductId;

    private static TcpListener instanceListener;

    private static bool exited;

    [STAThread]
    public static int Main(string[] args)
    {
        if (!TakeGlobalMutex())
        {
            return 0;
        }
        if (!InitBeforeMainWindow())
        {
            ReleaseGlobalMutex();
            return 1;
        }
        bool restart = IsRestartRequested();
        StartFlashForm flashForm = null;
        if (!restart)
        {
            flashForm = new StartFlashForm();
            flashForm.Show();
            try
            {
                StartFlashForm.WatchLibrarySync(new SyncLibraryTaskItem(LibraryService.GetMusicLibraryNoLoad()));
            }
            catch (Exception ex)
            {
                // Without a library the flash form must not wait for one.
                Logger.b("Program library sync", ex);
                StartFlashForm.libraryLoaded = true;
            }
            StartResourceUpdate();
            WaitFlashForm(flashForm);
        }
        MainForm = new TunesGoForm();
        if (AppUtil.RunModel == RunModel.DaemonModel)
        {
            new TunesWindowDocker(MainForm).Start();
        }
        StartFlashForm.CloseWithDelay(0);
        Application.Run(MainForm);
        OnApplicationExit(null, EventArgs.Empty);
        ExitAppDataCollect();
        return 0;
    }

    /// <summary>The start-up steps before the flash form and the main window; false when the account service has exited.</summary>
    internal static bool InitBeforeMainWindow()
    {
        StartTime = DateTime.Now;
        StartTickCount = Environment.TickCount;
        InitDirectories();
        InitLog();
        ReadDeviceId();
        ReadLastShowPage();
        RepairPluginRunWithITunes();
        AppUtil.RunModel = GetRunModel();
        CheckLastAppRunState();
        InitDataCollect();
        CollectStartData();
        InitRegisterModule();
        CheckActivation();
        if (!InitAppAndWaf(null, null))
        {
            return false;
        }
        // The UI settings (visual styles, skins, languages, exit handlers) must be in place
        // before the first form, the flash form, is created.
        InitUi();
        return true;
    }

    /// <summary>
    /// Takes the single-instance mutex and the instance port. When another instance holds either,
    /// that instance is asked to show its window and false is returned.
    /// </summary>
    private static bool TakeGlobalMutex()
    {
        bool createdNew;
        globalMutex = new Mutex(true, PackageName, out createdNew);
        if (createdNew)
        {
            try
            {
                instanceListener = new TcpListener(IPAddress.Loopback, InstancePort);
                instanceListener.Start();
                new Thread(ListenForOtherInstances) { IsBackground = true, Name = "SingleInstance" }.Start();
                return true;
            }
            catch (SocketException)
            {
                instanceListener = null;
                globalMutex.ReleaseMutex();
            }
        }
        globalMutex.Close();
        globalMutex = null;
        try
        {
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, InstancePort);
                byte[] message = Encoding.ASCII.GetBytes("activate\n");
                client.GetStream().Write(message, 0, message.Length);
            }
        }
        catch (SocketException)
        {
            Process other = FindOtherInstance();
            if (other != null)
            {
                ActivateProcessWindow(other);
            }
        }
        return false;
    }

    /// <summary>Each connection from a second start brings the main window to the front.</summary>
    private static void ListenForOtherInstances()
    {
        TcpListener listener = instanceListener;
        while (listener != null)
        {
            try
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    TunesGoForm form = MainForm;
                    if (form != null && !form.IsDisposed)
                    {
                        form.SafeBeginInvoke(new MethodInvoker(delegate
                        {
                            ActivateWindow(form.Handle);
                        }));
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
        }
    }

    /// <summary>Runs once, from Application.ApplicationExit or after the message loop, whichever comes first.</summary>
    private static void OnApplicationExit(object sender, EventArgs e)
    {
        if (exited)
        {
            return;
        }
        exited = true;
        Trace.WriteLine("Program.OnApplicationExit");
        try
        {
            DataCollectLogger.WriteLog("Exit", DataCollectLogger.MakePair("UseTime", ((Environment.TickCount - StartTickCount) / 1000).ToString()));
            AppUtil.SetAppRunState(AppRunState.Exited);
        }
        catch (Exception ex)
        {
            Trace.WriteLine("Program.OnApplicationExit: " + ex.Message);
        }
        if (instanceListener != null)
        {
            instanceListener.Stop();
            instanceListener = null;
        }
        ReleaseGlobalMutex();
        Trace.Flush();
    }

    /// <summary>Sends a crash report holding the current log; errors are swallowed, since it runs in the background.</summary>
    public static bool UploadCrashLog(BackgroundTask task, object state)
    {
        try
        {
            Trace.Flush();
            ExceptionLogger exceptionLogger = new ExceptionLogger();
            exceptionLogger.GenerateReport(AppStartup.LogFilePath);
            exceptionLogger.Send();
        }
        catch
        {
        }
        return true;
    }
}
