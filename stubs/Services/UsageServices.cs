// Stand-in for the outside usage, analytics, crash-report and account services: records and reports go to
// files in the program's data folder (setting GARBEMEX_DATA_DIR, else a folder in the temp folder).
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public enum AppEdition
{
    Music
}

/// <summary>The file that stands for the usage server: one JSON record a line.</summary>
internal static class UsageLog
{
    private static readonly object Sync = new object();

    public static string Folder
    {
        get
        {
            string folder = Environment.GetEnvironmentVariable("GARBEMEX_DATA_DIR");
            return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "GarbeMexMusic") : folder;
        }
    }

    public static void Append(string service, string action, object data)
    {
        var record = new JObject { ["time"] = DateTime.Now.ToString("o"), ["service"] = service, ["action"] = action };
        if (data != null)
        {
            record["data"] = JToken.FromObject(data);
        }
        lock (Sync)
        {
            Directory.CreateDirectory(Folder);
            File.AppendAllText(Path.Combine(Folder, "usage-records.jsonl"), record.ToString(Formatting.None) + Environment.NewLine);
        }
    }
}

/// <summary>Uploads the program's collected records; each is appended to the usage file.</summary>
public static class CollectUploader
{
    private static bool open;

    public static void Init(string packageName, int productId, string version)
    {
        open = true;
        UsageLog.Append("CollectUploader", "Init", new { packageName, productId, version });
    }

    public static void Upload(string actionName, object unit)
    {
        if (open)
        {
            UsageLog.Append("CollectUploader", actionName, unit);
        }
    }

    public static void a(string actionName, object unit)
    {
        Upload(actionName, unit);
    }

    /// <summary>Ends the session: records given after this are dropped.</summary>
    public static void ExitDataCollect()
    {
        if (open)
        {
            UsageLog.Append("CollectUploader", "Exit", null);
        }
        open = false;
    }
}

public static class UsageTracker
{
    private static int pid, channel;
    private static string version;

    public static void Init(int pid, string version, string extra)
    {
        UsageTracker.pid = pid;
        UsageTracker.channel = pid;
        UsageTracker.version = version;
    }

    public static void Start()
    {
        UsageLog.Append("UsageTracker", "Start", new { pid, version });
    }

    public static void SetChannel(int channel)
    {
        UsageTracker.channel = channel;
        UsageLog.Append("UsageTracker", "Channel", new { pid, channel });
    }
}

public static class AnalyticsClient
{
    private static bool initialized;

    public static void Init(AppEdition edition, int productId, string version)
    {
        initialized = true;
        UsageLog.Append("AnalyticsClient", "Init", new { edition = edition.ToString(), productId, version });
    }

    /// <summary>Sends the session summary at exit.</summary>
    public static void SyncDataCollect()
    {
        if (initialized)
        {
            UsageLog.Append("AnalyticsClient", "Sync", new { started = true });
        }
    }
}

/// <summary>Crash reports: a report holds the exception and the program's log; sending files it in CrashReports.</summary>
public class ExceptionLogger
{
    public delegate void LogProvider(Exception exception, ExceptionLogger exceptionLogger);

    private static LogProvider callback;
    private static string packageName;
    private readonly Exception exception;
    private string report;

    public ExceptionLogger()
    {
    }

    private ExceptionLogger(Exception exception)
    {
        this.exception = exception;
    }

    public static void Init(string packageName)
    {
        ExceptionLogger.packageName = packageName;
    }

    public static void SetExceptionHandleCallback(LogProvider provider)
    {
        callback = provider;
    }

    /// <summary>Builds the report of an unhandled exception, lets the program add to it, and sends it.</summary>
    public static void HandleException(Exception exception)
    {
        var logger = new ExceptionLogger(exception);
        callback?.Invoke(exception, logger);
        if (logger.report == null)
        {
            logger.GenerateReport(null);
        }
        logger.Send();
    }

    public void GenerateReport(string logFilePath)
    {
        var text = new StringBuilder();
        text.AppendLine(packageName + " " + Application.ProductVersion + " " + DateTime.Now.ToString("o"));
        if (this.exception != null)
        {
            text.AppendLine(this.exception.ToString());
        }
        try
        {
            if (!string.IsNullOrEmpty(logFilePath) && File.Exists(logFilePath))
            {
                using (var reader = new StreamReader(new FileStream(logFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    text.AppendLine("--- " + logFilePath).Append(reader.ReadToEnd());
                }
            }
        }
        catch (IOException ex)
        {
            text.AppendLine("log unreadable: " + ex.Message);
        }
        this.report = text.ToString();
    }

    public void Send()
    {
        if (this.report == null)
        {
            return;
        }
        string folder = Path.Combine(UsageLog.Folder, "CrashReports");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".txt"), this.report);
    }
}

public class AccountInfo
{
    public string Email { get; set; }
}

/// <summary>The account and update service: nobody can sign in here, and it has no newer version to offer.</summary>
public static class AccountService
{
    private static bool started;
    private static Color backColor = SystemColors.Control;
    private static string traceLogPath;

    public static void Init(string packageName, object languageId)
    {
        started = true;
        Trace("started for " + packageName + ", language " + languageId);
    }

    public static bool IsExited()
    {
        return !started;
    }

    public static void SetBackgroundColor(Color color)
    {
        backColor = color;
    }

    public static void SetTraceLogPath(string path)
    {
        traceLogPath = path;
    }

    public static AccountInfo GetCurrentAccount()
    {
        return null;
    }

    public static void ActivateWindow(IntPtr handle)
    {
        if (Control.FromHandle(handle) is Form form)
        {
            if (form.WindowState == FormWindowState.Minimized)
            {
                form.WindowState = FormWindowState.Normal;
            }
            form.Activate();
            form.BringToFront();
        }
    }

    /// <summary>Update check the user asked for: the service has no update to offer, and says so.</summary>
    public static void c(IntPtr owner)
    {
        Trace("update check (asked)");
        using (var form = new Form { Text = Application.ProductName, BackColor = backColor, ForeColor = Color.White, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(320, 110), MinimizeBox = false, MaximizeBox = false })
        {
            form.Controls.Add(new Label { Text = "No newer version than " + Application.ProductVersion + " is offered.", Location = new Point(16, 20), AutoSize = true });
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(228, 70), ForeColor = SystemColors.ControlText, BackColor = SystemColors.Control };
            form.Controls.Add(ok);
            form.AcceptButton = ok;
            form.ShowDialog(Control.FromHandle(owner));
        }
    }

    /// <summary>Scheduled update check: nothing is offered, so nothing is shown.</summary>
    public static void b(IntPtr owner)
    {
        Trace("update check (scheduled): nothing offered");
    }

    private static void Trace(string text)
    {
        try
        {
            if (traceLogPath != null)
            {
                File.AppendAllText(traceLogPath, DateTime.Now.ToString("s") + " AccountService " + text + Environment.NewLine);
            }
        }
        catch (IOException)
        {
        }
    }
}
