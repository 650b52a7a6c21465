using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using iTunesLib;
using NewTunesGo.iTunesLibraryManager.Views;
using WUL.Ctrls;
using WUL.Ctrls.GHeader;
using WUL.Localization;
using ZALRELIN.UI.Main;

/// <summary>
/// The fix-song-info tab: finds the library's tracks with incomplete tags, looks each one up in the
/// song-recognition service (a MediaFixController per row) and writes the chosen tags into the
/// files and the library.
/// </summary>
public class ITunesFixMediaInfoController
{
    public delegate void MediaTrackCountHandler(object obj, int count);

    private readonly Control host;
    private readonly GUserControl view = new GUserControl();
    private readonly GCustomListView list = new GCustomListView();
    private readonly GLabel lbState = new GLabel();
    private readonly GButton btnFix = new GButton();
    private readonly GButton btnRescan = new GButton();
    private readonly List<MediaFixController> fixes = new List<MediaFixController>();
    private BackgroundTask scanTask;
    private int pendingQueries;
    private bool identified, autoSave, scanned, isDone;

    private CleanUpPage.FixMediaInfoHandler busyChanged;
    private MediaTrackCountHandler fixMusicTagCount;
    private EventHandler scanDone, taskDone, loadDataSuccess;

    public ITunesFixMediaInfoController(Control host)
    {
        this.host = host;
        view.Name = "FixMediaInfoView";
        view.Dock = DockStyle.Fill;
        view.Size = new Size(860, 380);
        GPanel top = new GPanel { Dock = DockStyle.Top, Height = 44 };
        lbState.SetBounds(12, 12, 480, 24);
        btnFix.SetBounds(520, 8, 150, 28);
        btnRescan.SetBounds(690, 8, 150, 28);
        btnRescan.Text = ML.GetText("INF_Rescan", "Rescan");
        btnFix.Click += btnFix_Click;
        btnRescan.Click += (s, e) => Scan();
        top.GControls.Add(lbState);
        top.GControls.Add(btnFix);
        top.GControls.Add(btnRescan);
        string[] columns = { "", "Name", "Artist", "Album", "Genre", "Year", "State" };
        int[] widths = { 30, 160, 140, 160, 110, 60, 60 };
        for (int i = 0; i < columns.Length; i++)
        {
            list.Columns.Add(new GHeaderItem(ML.GetText("INF_FixMediaInfoColumn" + i, columns[i]), widths[i]));
        }
        list.View = View.Details;
        // Each row is ticked on its own: a ticked row is selected and takes part in the fix.
        list.SelectionMode = SelectionMode.MultiSimple;
        list.CheckBoxes = true;
        list.CheckBoxSelectMode = true;
        list.Dock = DockStyle.Fill;
        view.GControls.Add(list);
        view.GControls.Add(top);
        // The tab scans by itself the first time it is shown, or put into a shown window; the
        // one-key page calls Scan.
        EventHandler firstShown = (s, e) =>
        {
            if (view.Visible && !scanned && view.Parent != null)
            {
                Scan();
            }
        };
        view.VisibleChanged += firstShown;
        view.ParentChanged += firstShown;
        ShowIdle(ML.GetText("INF_FixMediaInfoReady", "Scan the library for tracks with incomplete tags."));
    }

    public void AddBusyChangedHandler(CleanUpPage.FixMediaInfoHandler handler) { busyChanged += handler; }

    public void AddFixMusicTagCountHandler(MediaTrackCountHandler handler) { fixMusicTagCount += handler; }

    public void AddScanDoneHandler(EventHandler handler) { scanDone += handler; }

    public void AddTaskDoneHandler(EventHandler handler) { taskDone += handler; }

    public void AddLoadDataSuccessHandler(EventHandler handler) { loadDataSuccess += handler; }

    public GControl GetFixMediaInfoView()
    {
        return view;
    }

    public GControl GetControlParent()
    {
        return view;
    }

    /// <summary>True once tags were written, so the library must be read again.</summary>
    public bool GetIsDone()
    {
        return isDone;
    }

    public bool GetIsScanAgain()
    {
        return isDone;
    }

    /// <summary>Reads the library again and lists its file tracks whose tags are incomplete.</summary>
    public void Scan()
    {
        StopAllTasks();
        scanned = true;
        identified = false;
        ClearRows();
        SetBusy(true);
        ShowIdle(ML.GetText("INF_FixCoversLoading", "Loading..."));
        btnFix.Enabled = btnRescan.Enabled = false;
        scanTask = new BackgroundTask(ScanLibrary, null, OnScanCompleted, null);
        scanTask.w();
    }

    private bool ScanLibrary(BackgroundTask task, object state)
    {
        List<MediaFixController> found = new List<MediaFixController>();
        using (ITunesController iTunes = new ITunesController())
        {
            IITPlaylist main = iTunes.FindSpecialPlaylist();
            if (main == null)
            {
                return false;
            }
            foreach (IITTrack track in main.Tracks)
            {
                if (task.cl())
                {
                    return false;
                }
                IITFileOrCDTrack file = track as IITFileOrCDTrack;
                if (file == null || file.Kind != ITTrackKind.ITTrackKindFile || !File.Exists(file.Location))
                {
                    continue;
                }
                if (string.IsNullOrEmpty(file.Name) || string.IsNullOrEmpty(file.Artist) || string.IsNullOrEmpty(file.Album)
                    || string.IsNullOrEmpty(file.Genre) || file.Year <= 0 || file.TrackNumber <= 0)
                {
                    found.Add(new MediaFixController(new LibraryTrackSource(file), OnQueryCompleted));
                }
            }
        }
        lock (fixes)
        {
            fixes.AddRange(found);
        }
        return true;
    }

    private void OnScanCompleted(object sender, TaskEventArgs3 e)
    {
        view.SafeInvoke(delegate
        {
            list.BeginUpdate();
            foreach (MediaFixController fix in fixes)
            {
                fix.IsLoading = true;
                FixMediaInfoTrackView row = new FixMediaInfoTrackView { Track = fix };
                list.Items.Add(row);
                // Every found track starts ticked.
                row.Checked = true;
            }
            list.EndUpdate();
            btnRescan.Enabled = true;
            btnFix.Enabled = fixes.Count > 0;
            btnFix.Text = ML.GetText("INF_Identify", "Identify");
            ShowIdle(string.Format(ML.GetText("INF_FixMediaInfoFound", "{0} tracks with incomplete tags."), fixes.Count));
        });
        SetBusy(false);
        fixMusicTagCount?.Invoke(this, fixes.Count);
        loadDataSuccess?.Invoke(this, EventArgs.Empty);
        scanDone?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Shows how many tracks wait for the fix.</summary>
    public void ShowProgressbar()
    {
        ShowIdle(string.Format(ML.GetText("INF_FixMediaInfoFound", "{0} tracks with incomplete tags."), fixes.Count));
    }

    private void Identify(bool save)
    {
        autoSave = save;
        List<MediaFixController> chosen = fixes.FindAll(f => f.IsEnabled);
        if (chosen.Count == 0)
        {
            return;
        }
        SetBusy(true);
        pendingQueries = chosen.Count;
        btnFix.Enabled = btnRescan.Enabled = false;
        ShowIdle(ML.GetText("INF_Gracenote", "Accessing Gracenote® Database..."));
        foreach (MediaFixController fix in chosen)
        {
            fix.Start();
        }
    }

    private void OnQueryCompleted(object sender, TaskStateWithDataEventArgs e)
    {
        int remaining = System.Threading.Interlocked.Decrement(ref pendingQueries);
        // The count left to fix, as the other clean-up steps report theirs while they work.
        fixMusicTagCount?.Invoke(this, remaining);
        if (remaining != 0)
        {
            return;
        }
        identified = true;
        if (autoSave)
        {
            SaveAll();
        }
        view.SafeInvoke(delegate
        {
            btnFix.Enabled = btnRescan.Enabled = true;
            btnFix.Text = ML.GetText("INF_Save", "Save");
            ShowIdle(ML.GetText(autoSave ? "INF_FixMediaInfoSaved" : "INF_FixMediaInfoIdentified", autoSave ? "Tags fixed." : "Identified. Check the tags, then save."));
        });
        SetBusy(false);
        taskDone?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Writes the tags of every chosen, identified track into its file and the library.</summary>
    private void SaveAll()
    {
        foreach (MediaFixController fix in fixes.ToArray())
        {
            if (fix.IsEnabled && fix.State == Tab.Tab2)
            {
                fix.Apply();
                fix.State = Tab.Tab5;
                isDone = true;
            }
        }
    }

    private void btnFix_Click(object sender, EventArgs e)
    {
        if (!identified)
        {
            Identify(false);
            return;
        }
        // Writing the found tags is for registered users.
        if (!RegistrationManager.ShowRegisterDialog(TrialType.OneKeyFixID3, view.FindForm()))
        {
            return;
        }
        SaveAll();
        ShowIdle(ML.GetText("INF_FixMediaInfoSaved", "Tags fixed."));
        taskDone?.Invoke(this, EventArgs.Empty);
    }

    public void StopAllTasks()
    {
        if (scanTask != null)
        {
            scanTask.f();
        }
        foreach (MediaFixController fix in fixes.ToArray())
        {
            if (fix.State == Tab.Tab1)
            {
                fix.Reset();
            }
        }
        SetBusy(false);
    }

    /// <summary>
    /// The one-key fix: every row starts again from its file's tags, is looked up, and what was
    /// found is written into the files and the library.
    /// </summary>
    public void Reset()
    {
        StopAllTasks();
        foreach (MediaFixController fix in fixes.ToArray())
        {
            fix.Reset();
        }
        identified = false;
        Identify(true);
    }

    public void ReleaseResources()
    {
        StopAllTasks();
        ClearRows();
    }

    private void ClearRows()
    {
        lock (fixes)
        {
            fixes.Clear();
        }
        view.SafeInvoke(delegate { list.Items.Clear(); });
    }

    private void SetBusy(bool busy)
    {
        busyChanged?.Invoke(this, busy);
    }

    private void ShowIdle(string text)
    {
        view.SafeInvoke(delegate { lbState.Text = text; });
    }

    /// <summary>
    /// A library file track as a fix source. The fields follow the tag view's order: Composer holds
    /// the title, Title the album, Album the genre, Genre the year and Comment the track number.
    /// </summary>
    private sealed class LibraryTrackSource : IFixSource
    {
        private readonly IITFileOrCDTrack track;

        public LibraryTrackSource(IITFileOrCDTrack track)
        {
            this.track = track;
        }

        public void CopyToTrackData(ref TrackMetadata trackData)
        {
            trackData.Composer = track.Name;
            trackData.Artist = track.Artist;
            trackData.Title = track.Album;
            trackData.Album = track.Genre;
            trackData.Genre = track.Year > 0 ? track.Year.ToString() : "";
            trackData.Comment = track.TrackNumber > 0 ? track.TrackNumber.ToString() : "";
        }

        public void ApplyTrackData(TrackMetadata trackData)
        {
            TrackInfo info = new TrackInfo();
            info.SetTitle(trackData.Composer);
            info.SetArtist(trackData.Artist);
            info.SetAlbum(trackData.Title);
            info.SetGenre(trackData.Album);
            info.SetYear(trackData.Genre);
            info.SetTrackNumber(trackData.Comment);
            string reason = null;
            QueryId3Task.WriteTags(track.Location, track, info, ref reason);
        }

        public string imethod_2()
        {
            return track.Location;
        }

        public string imethod_3()
        {
            return track.Name;
        }
    }
}
