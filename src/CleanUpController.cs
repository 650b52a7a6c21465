/*
 * Coordinates a library clean-up screen: StartAnalysis runs an ItunesLibraryScanner on a new
 * thread, and OnAnalysisCompleted picks the result code for the current page and logs library
 * counts. StartCleanUp or StartCleanUpWithOptions then runs a CleanUpTask whose completion is
 * handled by OnCleanUpCompleted. The two workers, the library index and the current page are
 * shared fields, so analysis must come before clean-up against the same MediaLibraryIndex. Results
 * always go to whichever page SetCurrentPage last installed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using NewTunesGo.CleanUpiTunes;
using NewTunesGo.DataCollectUtil;
using ZALRELIN.Common;
using ZALRELIN.UI.DataCollectUtil;

public class CleanUpController
{
    public CleanUpController(CleanUpBasePage page, MediaLibraryIndex library)
    {
        // Only the original page gets this controller assigned; pages installed later through
        // SetCurrentPage are not wired here.
        m_OriginalPage = page;
        m_CleanUpBasePage = page;
        m_OriginalPage.Controller = this;
        m_AnalyzeHelper = library;
    }

    public CleanUpBasePage GetCurrentPage()
    {
        return m_CleanUpBasePage;
    }

    public void SetCurrentPage(CleanUpBasePage page)
    {
        m_CleanUpBasePage = page;
    }

    public CleanUpBasePage GetOriginalPage()
    {
        return m_OriginalPage;
    }

    public MediaLibraryIndex GetLibrary()
    {
        return m_AnalyzeHelper;
    }

    public void StartAnalysis()
    {
        // A still-present earlier scanner gets f() when bo() is false before the field is
        // overwritten, so its late completion is not mistaken for the new one.
        if (m_AnalyzeWorker != null && !m_AnalyzeWorker.bo())
            m_AnalyzeWorker.f();

        m_AnalyzeWorker = new ItunesLibraryScanner(m_AnalyzeHelper);
        m_AnalyzeWorker.co(OnAnalysisCompleted);
        // The method takes an object, so this is a ParameterizedThreadStart; Start() with no
        // argument passes null, which the entry method ignores.
        Thread t = new Thread(startAnalyzeiTunesWorkderThread);
        // The stopwatch is restarted per analysis and read in OnAnalysisCompleted to enforce a
        // minimum visible duration.
        m_Stopwatch.Reset();
        m_Stopwatch.Start();
        t.Start();
    }

    private void OnAnalysisCompleted(object sender, TaskEventArgs3 e)
    {
        // When a6() is true the handler stops here, leaving the stopwatch running and the page
        // unchanged.
        if (e.a6())
        {
            return;
        }

        m_Stopwatch.Stop();
        // Enforces a three-second minimum: a scan finishing after 1.2 s sleeps 1.8 s before the
        // page is updated.
        if (m_Stopwatch.Elapsed <= new TimeSpan(0, 0, 3))
        {
            Thread.Sleep(new TimeSpan(0, 0, 3) - m_Stopwatch.Elapsed);
            // During that sleep StartAnalysis may have replaced the worker; a completion from the
            // superseded scanner is then dropped.
            if (sender != m_AnalyzeWorker)
                return;
        }

        // Zero or negative track count selects const_6, otherwise an empty index selects const_7,
        // and anything else const_1.
        if (m_AnalyzeHelper.GetTrackCount() <= 0)
        {
            m_CleanUpBasePage.method_3(CleanUpResult.const_6);
        }
        else if (m_AnalyzeHelper.IsEmpty())
        {
            m_CleanUpBasePage.method_3(CleanUpResult.const_7);
        }
        else
        {
            m_CleanUpBasePage.method_3(CleanUpResult.const_1);
        }

        // Logs four counts read from the library index under fixed keys, regardless of which
        // result was chosen.
        DataCollectLogger.WriteLog("Analyz_Complete", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("Need_FixIDThree", m_AnalyzeHelper.GetMusicCount().ToString()), DataCollectLogger.MakePair("Need_FixCover", m_AnalyzeHelper.GetVideoCount().ToString()), DataCollectLogger.MakePair("Need_FixMissing", m_AnalyzeHelper.GetPodcastCount().ToString()), DataCollectLogger.MakePair("Need_FixDuplicate", m_AnalyzeHelper.GetItemFileCount().ToString()) });
        {
            iTunesData iTunesInput = new iTunesData("iTunes_Data");
            DataCollectLogger.WriteDeviceDataAsync("iTunes_Data", iTunesInput, new KeyValuePair<string, string>[0]);
        }
    }

    public void ReloadPage()
    {
        if (m_CleanUpBasePage != null)
            m_CleanUpBasePage.vmethod_2();
    }

    internal void StartCleanUp(bool fixId3, bool fixCover, bool fixMissing, bool fixDuplicate)
    {
        // Replaces any previous task reference; OnCleanUpCompleted reads its counters from this
        // field, not from the sender.
        cleanUpIDThreeWorker = new CleanUpTask(m_AnalyzeHelper, fixId3, fixCover, fixMissing, fixDuplicate);
        cleanUpIDThreeWorker.co(OnCleanUpCompleted);

        cleanUpIDThreeWorker.w();

        // The flag array order (ID3, cover, missing, duplicate) must match what vmethod_1 expects.
        m_CleanUpBasePage.vmethod_1(new bool[] { fixId3, fixCover, fixMissing, fixDuplicate });
    }

    private void OnCleanUpCompleted(object sender, TaskEventArgs3 e)
    {
        // Logging and the background upload run before the a6() check, so they happen even when
        // the handler returns early.
        DataCollectLogger.WriteLog("CleanUp_Complete", new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("FixFailedReason", cleanUpIDThreeWorker.string_0), DataCollectLogger.MakePair("FixIDThree_Failed", cleanUpIDThreeWorker.int_2.ToString()), DataCollectLogger.MakePair("FixCoverRate_Failed", cleanUpIDThreeWorker.int_3.ToString()), DataCollectLogger.MakePair("FixMissingRate_Failed", cleanUpIDThreeWorker.int_4.ToString()), DataCollectLogger.MakePair("FixDuplicateRate_Failed", cleanUpIDThreeWorker.int_5.ToString()) });
        new BackgroundTask(_data_cuntroller_sub, null).w();

        if (e.a6())
        {
            return;
        }

        // Unregistered users get vmethod_4 instead of the const_3 result.
        if (!RegistrationManager.smethod_1())
        {
            m_CleanUpBasePage.vmethod_4();
        }
        else
        {
            m_CleanUpBasePage.method_3(CleanUpResult.const_3);
        }
    }

    private bool _data_cuntroller_sub(BackgroundTask task, object arg)
    {
        // Builds one collect record per track in the returned dictionary; an empty dictionary
        // writes an empty array.
        Dictionary<int, ItunesMediaItem> artWorkCoverFixItems = ITunesHelper.GetFileTracksById();
        List<SingleMediaID3InfoCollect> list = new List<SingleMediaID3InfoCollect>();
        foreach (ItunesMediaItem itunesMediaItem in artWorkCoverFixItems.Values)
        {
            list.Add(new SingleMediaID3InfoCollect("IDThree", itunesMediaItem));
        }

        DataCollectLogger.WriteCollectData("IDThree", list.ToArray());
        return true;
    }

    internal void CancelAnalysis()
    {
        if (m_AnalyzeWorker != null && !m_AnalyzeWorker.bo())
        {
            m_AnalyzeWorker.f();
        }
    }

    internal void CancelCleanUp()
    {
        if (cleanUpIDThreeWorker != null && !cleanUpIDThreeWorker.bo())
        {
            cleanUpIDThreeWorker.f();
        }
    }

    /// <summary>
    /// Same as StartCleanUp but passes mode to the task and first logs one event per selected fix.
    /// </summary>
    internal void StartCleanUpWithOptions(int mode, bool fixId3, bool fixCover, bool fixMissing, bool fixDuplicate)
    {
        if (fixId3)
        {
            DataCollectLogger.LogEvent("CleanUp", "CleanUp_What", "FixID3");
        }
        if (fixCover)
        {
            DataCollectLogger.LogEvent("CleanUp", "CleanUp_What", "FixCover");
        }
        if (fixMissing)
        {
            DataCollectLogger.LogEvent("CleanUp", "CleanUp_What", "FixMissingSong");
        }
        if (fixDuplicate)
        {
            DataCollectLogger.LogEvent("CleanUp", "CleanUp_What", "FixDuplicateSong");
        }
        cleanUpIDThreeWorker = new CleanUpTask(mode, m_AnalyzeHelper, fixId3, fixCover, fixMissing, fixDuplicate);
        cleanUpIDThreeWorker.co(OnCleanUpCompleted);

        cleanUpIDThreeWorker.w();

        m_CleanUpBasePage.vmethod_1(new bool[] { fixId3, fixCover, fixMissing, fixDuplicate });
    }

    private void startAnalyzeiTunesWorkderThread(object obj)
    {
        // Runs the scan on the dedicated thread with argument -1; completion arrives through the
        // handler registered with co().
        m_AnalyzeWorker.c(-1);
    }

    private CleanUpBasePage m_OriginalPage;
    private CleanUpBasePage m_CleanUpBasePage;
    private MediaLibraryIndex m_AnalyzeHelper;
    private ItunesLibraryScanner m_AnalyzeWorker;
    private CleanUpTask cleanUpIDThreeWorker;
    private Stopwatch m_Stopwatch = new Stopwatch();
}
