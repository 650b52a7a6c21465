/*
 * Stops iTunes syncing by killing the iTunes process and swapping one marker string for another
 * inside the iTunes preferences file, and reports whether the file already holds the second
 * marker.
 */
using System;
using System.Diagnostics;
using System.IO;

public class ItunesSyncGuard
{
    public ItunesSyncGuard()
    {
    }

    private static readonly string SyncEnabledMarker = "AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAABAQAAAAAAAAAAAAAA";
    private static readonly string SyncDisabledMarker = "AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAABAQEAAAAAAAAAAAAA";
    private static readonly string PauseConfigMarker = "AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAF4NAAAAAAAAAAEBAAAAAAAAAAAA";
    private static readonly string PauseConfigAltMarker = "AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAF4NAAAAAAAAAAABAAAAAAAAAAAA";

    public static void PreventItunesSync()
    {
        Trace.WriteLine("enter DoPreventSync");
        string filepath = AppUtil.ITunesPrefsPath();
        if (!File.Exists(filepath)) return;
        string text = ReadPrefsFile(filepath);
        if (string.IsNullOrEmpty(text)) return;

        try
        {
            string replacedString = string.Empty;
            // Nothing is killed or written unless the enabled marker is present.
            if (text.Contains(SyncEnabledMarker))
            {
                KillItunesProcess();

                // Process.Kill does not wait for exit, so this pause comes before the preferences
                // file is rewritten.
                System.Threading.Thread.Sleep(3000);

                // Skips the write when the file text is exactly the marker and nothing else.
                if (SyncDisabledMarker.Length < text.Length)
                {
                    // Replace changes every occurrence of the enabled marker, not just the first.
                    replacedString = text.Replace(SyncEnabledMarker, SyncDisabledMarker);

                    StreamWriter p = new StreamWriter(filepath, false);
                    p.Write(replacedString);
                    p.Close();
                }
            }
        }
        catch (Exception e)
        {
            // Any exception from killing, sleeping or writing is traced and swallowed; the caller
            // gets no indication.
            Trace.WriteLine(string.Format("DoPreventSync exception:{0}", e.Message));
        }
        Trace.WriteLine("End DoPreventSync");
    }

    #region Support Methods
    /// <summary>
    /// True only when the file exists, reads non-empty and contains the disabled marker; missing
    /// files and exceptions give false.
    /// </summary>
    public static bool IsSyncPrevented()
    {
        try
        {
            string filepath = AppUtil.ITunesPrefsPath();
            if (File.Exists(filepath))
            {
                string str = string.Empty;
                str = ReadPrefsFile(filepath);
                if (string.IsNullOrEmpty(str)) return false;
                if (str.Contains(SyncDisabledMarker))
                    return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            Trace.WriteLine(ex);
            return false;
        }
    }

    /// <summary>
    /// Returns an empty string for a missing or unreadable file, which both callers treat as
    /// nothing to do.
    /// </summary>
    private static string ReadPrefsFile(string path)
    {
        try
        {
            if (File.Exists(path))
            {
                using (StreamReader reader = new StreamReader(path))
                {
                    string str = reader.ReadToEnd();
                    reader.Close();
                    return str;
                }
            }
            return string.Empty;
        }
        catch (System.Exception e)
        {
            Trace.WriteLine(string.Format("SyncSetup ReadiTunesPrefsXML Except {0} ", e));
            return string.Empty;
        }
    }

    private static void KillItunesProcess()
    {
        foreach (Process p in Process.GetProcesses())
        {
            // Case-insensitive by lowercasing; only the first matching process is killed.
            if (string.Compare("itunes", p.ProcessName.ToLower()) == 0)
            {
                p.Kill();
                break;
            }
        }
    }
    #endregion
}
