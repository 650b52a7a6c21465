using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace ZALRELIN.UI.Main
{
    // The other half of FeedBackForm: the system description gathered when the form opens, and
    // the sending of the message with it and the log.
    public partial class FeedBackForm
    {
        /// <summary>
        /// At most this much of the end of the log goes with the message.
        /// </summary>
        private const int MaxLogBytes = 1 << 20;

        private readonly ManualResetEvent systemInfoReady = new ManualResetEvent(false);

        private string systemInfo = string.Empty;

        private bool CollectionSystemInfo(BackgroundTask task, object state)
        {
            try
            {
                StringBuilder text = new StringBuilder();
                text.AppendLine("OS:" + Environment.OSVersion + (Environment.Is64BitOperatingSystem ? " 64-bit" : " 32-bit"));
                text.AppendLine("CLR:" + Environment.Version + (Type.GetType("Mono.Runtime") != null ? " (Mono)" : string.Empty));
                text.AppendLine("Processors:" + Environment.ProcessorCount);
                text.AppendLine("Culture:" + System.Globalization.CultureInfo.CurrentUICulture.Name);
                text.AppendLine("Screen:" + SystemInformation.PrimaryMonitorSize.Width + "x" + SystemInformation.PrimaryMonitorSize.Height);
                DriveInfo drive = new DriveInfo(Path.GetPathRoot(AppPaths.b()));
                text.AppendLine("Free space:" + DpiScaler.FormatSize(drive.AvailableFreeSpace));
                systemInfo = text.ToString();
            }
            catch (Exception ex)
            {
                Logger.a(ex);
            }
            finally
            {
                systemInfoReady.Set();
            }
            return true;
        }

        private void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            FeedbackPayload payload = (FeedbackPayload)e.Argument;
            try
            {
                systemInfoReady.WaitOne(10000, false);
                StringBuilder text = new StringBuilder();
                text.AppendLine("To:" + FeedbackEmail);
                text.AppendLine("Email:" + payload.Email2);
                text.AppendLine(payload.Body);
                text.AppendLine(systemInfo);
                System.Diagnostics.Trace.Flush();
                string log = ReadLogTail(payload.LogFilePath);
                if (log != null)
                {
                    text.AppendLine("Log:" + payload.LogFilePath);
                    text.Append(log);
                }
                SendFeedback(text.ToString());
            }
            catch (Exception ex)
            {
                Logger.b("Feedback send failed:", ex);
                FeedBackReportBase(false);
            }
        }

        /// <summary>
        /// The end of the log file, read while the program still writes it; null when there is
        /// none. The path is written with Windows separators.
        /// </summary>
        private static string ReadLogTail(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            if (!File.Exists(path))
            {
                path = path.Replace('\\', Path.DirectorySeparatorChar);
            }
            if (!File.Exists(path))
            {
                return null;
            }
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                stream.Seek(Math.Max(0L, stream.Length - MaxLogBytes), SeekOrigin.Begin);
                return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            }
        }
    }
}
