/*
 * Implements scheduled checks that start either an update window or an external updater, with
 * settings kept in a LiveUpdate.ini file under the user's application-data folder. It also
 * supplies adapters that copy track metadata to and from two track types, and a list comparer. A
 * generic presenter binds a model to a view through a typed event hub. Its duplicate-track
 * subclass scans the library on a background task, groups tracks by a key built from view options
 * into TrackGroupIndex, then rebuilds the view list on the UI thread. A text box draws its border
 * only while hot, focused or pressed.
 */
using Syromex.iTunes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NewTunesGo.Controls;
using WUL.Configuration;
using WUL.Ctrls;
using WUL.Objects;
using WUL.ThreadBase;
using Syromex.LiveUpdate;

/// <summary>
/// The update entry points share one schedule rule. With the default Marker value they read
/// UpdatePeriod (days) and LastUpdateTime and check only when the period is positive and whole
/// elapsed days reach it. Any other mode always checks.
/// </summary>
public static class UpdateChecker
{
    /// <summary>
    /// Shared by every static member; the static constructor creates it before first use, so
    /// callers never see it null.
    /// </summary>
    internal static IniConfig IniSettings;
    internal static IAsyncResult PendingAsyncResult;
    static UpdateChecker()
    {
        PendingAsyncResult = null;
        // Builds ApplicationData\CompanyName\ProductName\LiveUpdate.ini from the Application
        // properties, so every build with the same company and product names shares one settings
        // file.
        IniSettings = new IniConfig(Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.CompanyName), Application.ProductName), "LiveUpdate.ini"));
    }
    /// <summary>
    /// Reads the running executable's file version and passes it on, so the scheduling and window
    /// logic in ShowUpdateForm decides whether anything is shown.
    /// </summary>
    public static void CheckForUpdates(IWin32Window owner, Marker mode, string productId, string extraInfo)
    {
        string version = GetCurrentVersion();
        ShowUpdateForm(owner, mode, productId, version, extraInfo);
    }
    public static string GetCurrentVersion()
    {
        FileVersionInfo info = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
        string format = "{0}.{1}.{2}.{3}";
        string version;
        object[] parts = new object[4];
        parts[0] = info.FileMajorPart;
        parts[1] = info.FileMinorPart;
        parts[2] = info.FileBuildPart;
        parts[3] = info.FilePrivatePart;
        version = string.Format(format, parts);
        return version;
    }
    /// <summary>
    /// Holds the last update window so a visible one is reused rather than duplicated; a closed or
    /// hidden one is replaced on the next check.
    /// </summary>
    private static UpdateMainForm updateForm;
    private static void ShowUpdateForm(IWin32Window owner, Marker mode, string productId, string version, string extraInfo)
    {
        // Fallback used when LastUpdateTime is absent. Being far in the past, a missing key makes
        // any positive period count as due.
        DateTime lastUpdate = DateTime.Parse("1983-01-30", DateTimeFormatInfo.InvariantInfo);
        bool shouldCheck = false;
        if (mode == default(Marker))
        {
            int period = IniSettings.ReadInt("System", "UpdatePeriod", 0);
            lastUpdate = IniSettings.ReadDateTime("System", "LastUpdateTime", lastUpdate);
            TimeSpan elapsed = DateTime.Now - lastUpdate;
            // Example: period 7 with the last check 9 days ago gives 9 not below 7, so a check
            // runs. At 6 days no check runs. A period of 0 or less never checks automatically.
            shouldCheck = period > 0 && !(elapsed.Days < period);
        }
        else
        {
            shouldCheck = true;
        }
        if (shouldCheck)
        {
            // Skips the call entirely while an earlier window is still visible, so a second
            // request does not restart a check in progress.
            if (updateForm == null || !updateForm.Visible)
            {
                updateForm = new UpdateMainForm();
                updateForm.StartPosition = FormStartPosition.CenterScreen;
                // Marker1 shows the window over the owner; every other mode keeps it hidden while
                // CheckForUpdate runs.
                if (mode == Marker.Marker1)
                {
                    updateForm.Show(owner);
                }
                else
                {
                    updateForm.Hide();
                }
                updateForm.CheckForUpdate(mode, productId, version, extraInfo);
            }
        }
        try
        {
            // LastUpdateTime is written only when a check ran. A failed write is
            // only traced and never stops the caller.
            if (shouldCheck)
                IniSettings.WriteDateTime("System", "LastUpdateTime", DateTime.Now);
        }
        catch (Exception ex)
        {
            Trace.WriteLine(ex.Message);
        }
    }
    /// <summary>
    /// Uses the same schedule and LastUpdateTime bookkeeping as ShowUpdateForm, but hands the work
    /// to AccountService with the main form's window handle instead of opening an update window.
    /// </summary>
    public static void CheckForTunesGoUpdate(IWin32Window owner, Marker mode)
    {
        DateTime lastUpdate = DateTime.Parse("1983-01-30", DateTimeFormatInfo.InvariantInfo);
        bool shouldCheck = false;
        if (mode == default(Marker))
        {
            int period = IniSettings.ReadInt("System", "UpdatePeriod", 0);
            lastUpdate = IniSettings.ReadDateTime("System", "LastUpdateTime", lastUpdate);
            TimeSpan elapsed = DateTime.Now - lastUpdate;
            shouldCheck = period > 0 && !(elapsed.Days < period);
        }
        else
        {
            shouldCheck = true;
        }
        if (shouldCheck)
        {
            // Marker1 goes to AccountService.c; every other mode, including the default, goes to
            // AccountService.b.
            if (mode == Marker.Marker1)
            {
                AccountService.c(NewTunesGo.TunesGoForm.Instance.Handle);
            }
            else
            {
                AccountService.b(NewTunesGo.TunesGoForm.Instance.Handle);
            }
        }
        // As in ShowUpdateForm, the timestamp is written only after a check ran, and a write
        // failure is traced rather than thrown.
        try
        {
            if (shouldCheck)
                IniSettings.WriteDateTime("System", "LastUpdateTime", DateTime.Now);
        }
        catch (Exception ex)
        {
            Trace.WriteLine(ex.Message);
        }
    }
    /// <summary>
    /// Starts LiveUpdate.exe from the application folder when the schedule allows. Unlike the other
    /// entry points, it never writes LastUpdateTime.
    /// </summary>
    public static void LaunchUpdater(Marker mode, string productId, string email)
    {
        DateTime lastUpdate;
        lastUpdate = default(DateTime);
        bool shouldCheck = false;
        if (mode == default(Marker))
        {
            int period = IniSettings.ReadInt("System", "UpdatePeriod", 0);
            // The fallback here is the current time, so a missing LastUpdateTime gives zero
            // elapsed days. With any positive period the automatic path then does not launch,
            // whereas ShowUpdateForm would check.
            lastUpdate = IniSettings.ReadDateTime("System", "LastUpdateTime", DateTime.Now);
            TimeSpan elapsed = DateTime.Now - lastUpdate;
            shouldCheck = period > 0 && !(elapsed.Days < period);
        }
        else
        {
            shouldCheck = true;
        }
        if (shouldCheck)
        {
            // Stores the product id and email in the shared ini before launching, since the
            // updater is started without them on its command line.
            IniSettings.WriteValue("System", "ProductId", productId);
            IniSettings.WriteValue("System", "Email", email);
            string autoFlag = string.Empty;
            // Only the default, scheduled mode passes "-auto"; explicit modes launch with an empty
            // argument string.
            if (mode == default(Marker))
            {
                autoFlag = "-auto";
            }
            // The "s" specifier does not change a string argument, so the result is just autoFlag.
            string arguments = string.Format("{0:s}", autoFlag);
            string updaterExe = "LiveUpdate.exe";
            // The last argument is the show-window command passed to ShellExecute. The working
            // directory is the startup folder, so the updater resolves relative paths there.
            WUL.Forms.Win32NativeMethods.ShellExecute(default(HandleRef), "open", Path.Combine(Application.StartupPath, updaterExe), arguments, Application.StartupPath, 1);
        }
    }
    /// <summary>
    /// Always assigns all four outputs, with empty strings for missing keys. Returns true only when
    /// both RegkeyCode and Version are present; Email and ConfirmUrl may still be empty.
    /// </summary>
    public static bool ReadDownloadedUpdate(ref string version, ref string email, ref string regkeyCode, ref string confirmUrl)
    {
        version = IniSettings.ReadValue("DownloadedUpdate", "Version", string.Empty);
        email = IniSettings.ReadValue("DownloadedUpdate", "Email", string.Empty);
        regkeyCode = IniSettings.ReadValue("DownloadedUpdate", "RegkeyCode", string.Empty);
        confirmUrl = IniSettings.ReadValue("DownloadedUpdate", "ConfirmUrl", string.Empty);
        return !string.IsNullOrEmpty(regkeyCode) && !string.IsNullOrEmpty(version);
    }
    /// <summary>
    /// Removes the whole DownloadedUpdate section, so the next ReadDownloadedUpdate returns false
    /// until new values are written.
    /// </summary>
    public static void ClearDownloadedUpdate()
    {
        IniSettings.DeleteSection("DownloadedUpdate");
    }
    /// <summary>
    /// Reads the value LaunchUpdater stores as text. It yields 0 when the key is absent; what
    /// happens on a non-numeric value depends on IniConfig.ReadInt.
    /// </summary>
    public static int GetProductId()
    {
        int productId = IniSettings.ReadInt("System", "ProductId", 0);
        return productId;
    }
    public static string GetAppExeName()
    {
        return IniSettings.ReadValue("System", "AppExeName", string.Empty);
    }
    public static int GetUpdatePeriod()
    {
        return IniSettings.ReadInt("System", "UpdatePeriod", 0);
    }
    /// <summary>
    /// Setting 0 or less turns off scheduled checks in all three entry points, because they require
    /// a positive period.
    /// </summary>
    public static void SetUpdatePeriod(int period)
    {
        IniSettings.WriteInt("System", "UpdatePeriod", period);
    }
}
/// <summary>
/// Holds the section and key names of the update ini. UpdateChecker uses matching string literals
/// rather than these fields, so renaming a value here does not change what it reads or writes.
/// </summary>
public class UpdateConfigKeys
{
    public UpdateConfigKeys()
    {
    }
    public static readonly string IniFileName = "LiveUpdate.ini";
    public static readonly string SystemSection = "System";
    public static readonly string UpdatePeriodKey = "UpdatePeriod";
    public static readonly string LastUpdateTimeKey = "LastUpdateTime";
    public static readonly string DownloadedUpdateSection = "DownloadedUpdate";
    public static readonly string ValueKey = "Value";
    public static readonly string VersionKey = "Version";
    public static readonly string SetupFileKey = "SetupFile";
    public static readonly string EmailKey = "Email";
    public static readonly string RegkeyCodeKey = "RegkeyCode";
    public static readonly string ConfirmUrlKey = "ConfirmUrl";
    public static readonly string AutoInstallKey = "AutoInstall";
    public static readonly string HttpScheme = "HTTP";
    public static readonly string UpdateUrlKey = "UpdateUrl";
    public static readonly string ProductIdKey = "ProductId";
    public static readonly string AppExeNameKey = "AppExeName";
    public static readonly string SkipCheckKey = "SkipCheck";
    public static readonly string LiveUpdateSection = "LiveUpdate";
}
/// <summary>
/// Adapts an ItemSource to IFixSource by copying six TrackMetadata fields out and back in through
/// the source's accessor methods.
/// </summary>
public class RecordAdapter : IFixSource
{
    private readonly ItemSource source;
    public RecordAdapter(ItemSource itemSource)
    {
        source = itemSource;
    }
    public void CopyToTrackData(ref TrackMetadata trackData)
    {
        trackData.Title = source.be();
        trackData.Artist = source.v();
        trackData.Album = source.q();
        // Numeric values of 0 become an empty string, and ApplyTrackData turns an empty string
        // back into 0, so "unset" round-trips.
        trackData.Genre = (source.bc() != 0) ? source.bc().ToString() : "";
        trackData.Composer = source.ax();
        trackData.Comment = (source.i() != 0) ? source.i().ToString() : "";
    }
    public void ApplyTrackData(TrackMetadata trackData)
    {
        source.q(trackData.Title);
        source.g(trackData.Artist);
        source.l(trackData.Album);
        // Convert.ToInt16 throws on text that is not a whole number or lies outside -32768..32767
        // (e.g. "70000"). An edited Genre value must stay numeric for this to succeed.
        source.g((string.IsNullOrEmpty(trackData.Genre)) ? ((short)0) : Convert.ToInt16(trackData.Genre));
        source.i(trackData.Composer);
        ItemSource target = source;
        int commentValue;
        // Same rule as the Genre field: empty text writes 0, otherwise the text must parse as a
        // 16-bit integer or the call throws before ac is reached.
        if (!string.IsNullOrEmpty(trackData.Comment))
        {
            commentValue = Convert.ToInt16(trackData.Comment);
        }
        else
        {
            commentValue = 0;
        }
        target.ac(commentValue);
    }
    string IFixSource.imethod_2()
    {
        return source.a3();
    }
    string IFixSource.imethod_3()
    {
        return source.ax();
    }
}
/// <summary>
/// Does the same work as RecordAdapter for an ItunesTrack. Each TrackMetadata field is read from
/// one track getter and written back through the matching setter, so the pairs must stay aligned in
/// both methods.
/// </summary>
public class TrackAdapter : IFixSource
{
    private readonly ItunesTrack track;
    public TrackAdapter(ItunesTrack itunesTrack)
    {
        track = itunesTrack;
    }
    public void CopyToTrackData(ref TrackMetadata trackData)
    {
        trackData.Title = track.GetGenre();
        trackData.Artist = track.GetFormat();
        trackData.Album = track.GetAlbum();
        // A volume of 0 becomes "", and ApplyTrackData writes 0 back for "", keeping the mapping
        // symmetric.
        trackData.Genre = (track.GetVolume() != 0) ? track.GetVolume().ToString() : "";
        trackData.Composer = track.GetTitle();
        trackData.Comment = (track.GetDiscNumber() != 0) ? track.GetDiscNumber().ToString() : "";
    }
    public void ApplyTrackData(TrackMetadata trackData)
    {
        track.SetGenre(trackData.Title);
        track.SetFormat(trackData.Artist);
        track.SetAlbum(trackData.Album);
        track.SetVolume((string.IsNullOrEmpty(trackData.Genre)) ? ((short)0) : Convert.ToInt16(trackData.Genre));
        track.SetTitle(trackData.Composer);
        ItunesTrack target = track;
        int discNumber;
        if (!string.IsNullOrEmpty(trackData.Comment))
        {
            discNumber = Convert.ToInt16(trackData.Comment);
        }
        else
        {
            discNumber = 0;
        }
        target.SetDiscNumber(discNumber);
        // Runs only after every setter succeeded. A parse exception from either Convert.ToInt16
        // call leaves the track in that collection.
        LibraryService.smethod_1().Remove(track);
    }
    string IFixSource.imethod_2()
    {
        return track.GetDescription();
    }
    string IFixSource.imethod_3()
    {
        return track.GetTitle();
    }
}
internal class ListViewItemComparer : IComparer
{
    private int columnIndex;
    private SortOrder sortOrder;
    private string columnName = "";
    public ListViewItemComparer(int index, SortOrder order, string name)
    {
        columnIndex = index;
        sortOrder = order;
        columnName = name;
    }
    int IComparer.Compare(object x, object y)
    {
        FixMediaInfoTrackView first = x as FixMediaInfoTrackView;
        FixMediaInfoTrackView second = y as FixMediaInfoTrackView;
        CheckBoxCustomListViewSubItem firstCheckBox;
        CheckBoxCustomListViewSubItem secondCheckBox;
        int result;
        if (columnName == "IsSelected")
        {
            firstCheckBox = first.SubItems[columnIndex] as CheckBoxCustomListViewSubItem;
            secondCheckBox = first.SubItems[columnIndex] as CheckBoxCustomListViewSubItem;
            if (firstCheckBox != null && secondCheckBox != null)
            {
                // Boolean ordering puts unchecked rows (false) before checked rows (true) in
                // ascending order.
                result = first.Checked.CompareTo(second.Checked);
            }
            else
            {
                result = 0;
            }
        }
        else
        {
            // Case-insensitive comparison, so "abc" and "ABC" tie and fall back to the row index
            // below.
            result = string.Compare(((GControl)first.SubItems[columnIndex]).Text, ((GControl)second.SubItems[columnIndex]).Text, true);
        }
        int firstIndex;
        // Ties always fall back to ascending row index, even in descending order, so equal rows
        // keep their list order either way. SortOrder.None orders purely by index.
        if (sortOrder == SortOrder.Ascending)
        {
            if (result == 0)
            {
                firstIndex = first.Index;
                return firstIndex.CompareTo(second.Index);
            }
            return result;
        }
        if (sortOrder == SortOrder.Descending)
        {
            if (result == 0)
            {
                int index = first.Index;
                return index.CompareTo(second.Index);
            }
            return -result;
        }
        return first.Index.CompareTo(second.Index);
    }
}
public abstract partial class PresenterBase<T, U> : IEventBus, IDisposable where T : ModelBase where U : IEventBus
{
    /// <summary>
    /// Created in the constructor before Bind, because overrides of OnBound subscribe view events
    /// as soon as the base constructor runs.
    /// </summary>
    private TypedEventHub eventHub;
    protected U view;
    protected T model;
    protected abstract void OnModelAttached();
    /// <summary>
    /// Derived overrides of OnModelAttached and OnBound run inside this base constructor, before
    /// any derived constructor body. They may use only the model and view passed here.
    /// </summary>
    public PresenterBase(T initialModel, U initialView)
    {
        eventHub = new TypedEventHub(this);
        Bind(initialModel, initialView);
    }
    /// <summary>
    /// Replaces the model from an event payload and re-runs OnModelAttached. Unlike SetModel it
    /// calls neither method_0 nor method_2.
    /// </summary>
    private void method_1(object sender, ValueEventArgs<T> e)
    {
        model = e.GetValue();
        OnModelAttached();
    }
    protected virtual void OnBound()
    {
    }
    protected virtual void OnUnbound()
    {
    }
    protected virtual void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
    }
    internal virtual void OnBusyChanged(bool busy)
    {
    }
    /// <summary>
    /// OnUnbound runs only when something was bound before. The fields are assigned before
    /// OnModelAttached, so overrides can already call GetView and GetModel.
    /// </summary>
    private void Bind(T newModel, U newView)
    {
        if (model != null || view != null)
        {
            OnUnbound();
        }
        model = newModel;
        view = newView;
        OnModelAttached();
        method_0();
        OnBound();
    }
    public T GetModel()
    {
        return model;
    }
    /// <summary>
    /// method_2 runs while the old model is still in place and method_0 after the new one is set.
    /// OnModelAttached is not called here, so the view is not repopulated.
    /// </summary>
    public void SetModel(T newModel)
    {
        method_2();
        model = newModel;
        method_0();
    }
    public U GetView()
    {
        return view;
    }
    /// <summary>
    /// method_2 and then OnUnbound run, so derived handlers are detached from the view on disposal.
    /// </summary>
    void IDisposable.Dispose()
    {
        method_2();
        OnUnbound();
    }
    /// <summary>
    /// Subscribe, Unsubscribe and Publish all go through the hub, keyed by event name and payload
    /// type. A handler registered for one type is not reached by a Publish of another.
    /// </summary>
    public void Subscribe<V>(string eventName, EventHandler<ValueEventArgs<V>> handler)
    {
        eventHub.Subscribe<V>(eventName, handler);
    }
    public void Unsubscribe<V>(string eventName, EventHandler<ValueEventArgs<V>> handler)
    {
        eventHub.Unsubscribe<V>(eventName, handler);
    }
    public void Publish<V>(string eventName, V value)
    {
        eventHub.Raise<V>(eventName, value);
    }
}
public partial class ITunesLibraryPresenter : PresenterBase<TrackGroupIndex, DuplicateTrackView>
{
    /// <summary>
    /// Both tasks are kept so CancelAndClear can reach whichever one is running.
    /// </summary>
    private BackgroundTask cleanTask;
    private BackgroundTask scanTask;
    private bool isBusy;
    public ITunesLibraryPresenter(TrackGroupIndex trackGroups, DuplicateTrackView duplicateView) : base(trackGroups, duplicateView)
    {
    }
    /// <summary>
    /// The event names must match the strings the view raises exactly, including "SelectItemChaged"
    /// and "Resacn". OnUnbound uses the same names and handlers to detach them.
    /// </summary>
    protected override void OnBound()
    {
        base.OnBound();
        GetView().Subscribe<string>("RequestReload", OnRequestReload);
        GetView().Subscribe<string>("RequestCleanDuplicate", OnRequestCleanDuplicate);
        GetView().Subscribe<string>("SelectItemChaged", OnSelectionChanged);
        GetView().Subscribe<string>("Close", OnClose);
        GetView().Subscribe<string>("Resacn", OnRescan);
    }
    protected override void OnUnbound()
    {
        base.OnUnbound();
        GetView().Unsubscribe<string>("RequestReload", OnRequestReload);
        GetView().Unsubscribe<string>("RequestCleanDuplicate", OnRequestCleanDuplicate);
        GetView().Unsubscribe<string>("SelectItemChaged", OnSelectionChanged);
        GetView().Unsubscribe<string>("Close", OnClose);
        GetView().Unsubscribe<string>("Resacn", OnRescan);
    }
    private void OnClose(object sender, ValueEventArgs<string> e)
    {
        CancelAndClear();
    }
    internal void RefreshView()
    {
        GetView().RequestCleanDuplicates();
    }
    /// <summary>
    /// Calls f on each started task, then empties the groups. A later PopulateDuplicateList shows
    /// an empty list until the next scan refills the model.
    /// </summary>
    public void CancelAndClear()
    {
        if (scanTask != null)
        {
            ((TaskControl)scanTask).f();
        }
        if (cleanTask != null)
        {
            ((TaskControl)cleanTask).f();
        }
        GetModel().Groups.Clear();
    }
    /// <summary>
    /// Starts the same scan as OnBusyChanged(true); each call replaces scanTask, so only the newest
    /// task stays reachable from CancelAndClear.
    /// </summary>
    private void OnRescan(object sender, ValueEventArgs<string> e)
    {
        BackgroundTask task = new BackgroundTask(new JobCallback(ScanLibrary), null, new TaskCompletedHandler(OnScanCompleted), null);
        scanTask = task;
        ((TaskControl)task).cm(OnScanProgressChanged);
        task.w();
        GetView().method_22();
    }
    private void OnSelectionChanged(object sender, ValueEventArgs<string> e)
    {
        GetView().UpdateCountText(GetView().method_12().Count.ToString());
    }
    /// <summary>
    /// Goes through OnBusyChanged(true), which starts a fresh scan rather than just redrawing.
    /// </summary>
    private void OnRequestReload(object sender, ValueEventArgs<string> e)
    {
        OnBusyChanged(true);
    }
    /// <summary>
    /// Publishes IsBusy true before the task starts; OnCleanCompleted publishes IsBusy false and
    /// TaskDone when it finishes.
    /// </summary>
    private void OnRequestCleanDuplicate(object sender, ValueEventArgs<string> e)
    {
        this.Publish<bool>("IsBusy", true);
        cleanTask = new BackgroundTask(new JobCallback(method_14), null, new TaskCompletedHandler(OnCleanCompleted), null);
        cleanTask.w();
        GetView().method_20();
    }
    /// <summary>
    /// Marshals the rebuild through SafeInvoke, because this is also reached from task completion
    /// callbacks and must touch the list on the UI thread.
    /// </summary>
    protected override void OnModelAttached()
    {
        GetView().SafeInvoke(new MethodInvoker(PopulateDuplicateList));
    }
    /// <summary>
    /// Nulls sort first. Otherwise the higher GetTempo value comes first, then the higher track
    /// number. Example: tempos 3 and 5 put the tempo-5 track first; equal tempos with track numbers
    /// 2 and 4 put track 4 first.
    /// </summary>
    private static int CompareByTempoAndTrack(ItunesTrack first, ItunesTrack second)
    {
        if (first == null)
        {
            if (second == null)
            {
                return 0;
            }
            return -1;
        }
        if (second == null)
        {
            return 1;
        }
        short tempo = first.GetTempo();
        int result = -tempo.CompareTo(second.GetTempo());
        if (result == 0)
        {
            return -first.GetTrackNumber().CompareTo(second.GetTrackNumber());
        }
        return result;
    }
    private void OnCleanCompleted(object sender, TaskEventArgs3 e)
    {
        GetView().method_21();
        SetIsBusy(true);
        this.Publish<bool>("IsBusy", false);
        this.Publish<string>("TaskDone", "");
    }
    /// <summary>
    /// Despite the base parameter name, true starts a new background scan, while false only
    /// rebuilds the view from the current groups.
    /// </summary>
    internal override void OnBusyChanged(bool reload)
    {
        base.OnBusyChanged(reload);
        if (reload)
        {
            scanTask = new BackgroundTask(new JobCallback(ScanLibrary), null, new TaskCompletedHandler(OnScanCompleted), null);
            ((TaskControl)scanTask).cm(OnScanProgressChanged);
            scanTask.w();
            GetView().method_22();
            return;
        }
        GetView().SafeInvoke(new MethodInvoker(ReloadView));
    }
    /// <summary>
    /// Runs on the background task. It clears and refills the model's groups, returning false when
    /// there is no library or cl() reports true. That check is made before clearing and before
    /// every item.
    /// </summary>
    private bool ScanLibrary(BackgroundTask task, object state)
    {
        ILibraryService library = LibraryService.smethod_1();
        if (library != null)
        {
            if (((TaskControl)task).cl())
            {
                return false;
            }
            GetModel().Groups.Clear();
            int processed = 0;
            int total = library.GetCurrent().method_24();
            // The groups are cleared first, so stale entries never mix with the new scan. An early
            // return leaves only the tracks processed so far.
            foreach (NewTunesGo.Models.TGPlaylistItem item in library.GetCurrent().method_18())
            {
                try
                {
                    if (((TaskControl)task).cl())
                    {
                        return false;
                    }
                    ItunesTrack track = LibraryService.smethod_1().GetAt(item.Id);
                    if (track == null)
                    {
                        continue;
                    }
                    // Skips tracks whose GetDescription path is a folder, empty, or no longer an
                    // existing file, so only tracks backed by a real file can form duplicate
                    // groups.
                    if (System.IO.Directory.Exists(track.GetDescription()))
                    {
                        continue;
                    }
                    if (string.IsNullOrEmpty(track.GetDescription()))
                    {
                        continue;
                    }
                    if (!System.IO.File.Exists(track.GetDescription()))
                    {
                        continue;
                    }
                    // Each part is included only when its view option is on and becomes empty
                    // otherwise. With only the first two options on, title "Song" and format
                    // "Band" give "song_band___". Lower-casing makes the grouping
                    // case-insensitive.
                    string key = $"{(GetView().method_7() ? track.GetTitle().ToLower() : string.Empty)}_{(GetView().method_8() ? track.GetFormat().ToLower() : string.Empty)}_{(GetView().method_9() ? track.GetGenre().ToLower() : string.Empty)}_{(GetView().method_10() ? track.GetAlbum().ToLower() : string.Empty)}_{(GetView().method_11()? track.GetTrackNumber().ToString() : string.Empty)}";
                    GetModel().AddTrack(key, track);
                }
                catch (Exception ex)
                {
                    // A failure on one track is traced and the scan continues with the next.
                    Trace.WriteLine(string.Format("check itunes track info exception:{0}", ex));
                }
                finally
                {
                    // The finally block also runs on continue and on the early returns, so skipped
                    // items still advance progress. Example: after 3 of 8 items, floor(3 / 8 *
                    // 100) reports 37.
                    processed++;
                    ((TaskControl)task).ReportProgress((int)Math.Floor(processed / Convert.ToDouble(total) * 100.0));
                }
            }
            return true;
        }
        return false;
    }
    private void OnScanProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        GetView().method_18(e.ProgressPercentage);
    }
    /// <summary>
    /// Rebuilds the view from the new groups on the UI thread, then publishes ScanDone for
    /// listeners on the event hub.
    /// </summary>
    private void OnScanCompleted(object sender, TaskEventArgs3 e)
    {
        OnModelAttached();
        GetView().method_23();
        this.Publish<string>("ScanDone", "");
    }
    internal void SetColumnVisibility(bool first, bool second, bool third, bool fourth)
    {
        GetView().SetFilterCheckBoxes(first, second, third, fourth);
    }
    public bool GetIsBusy()
    {
        return isBusy;
    }
    public void SetIsBusy(bool busy)
    {
        isBusy = busy;
    }
    /// <summary>
    /// Rebuilds the list from the model. Only groups with more than one track appear. A separator
    /// line sits between groups but not before the first, and the first track of each sorted group
    /// is marked as the group header.
    /// </summary>
    private void PopulateDuplicateList()
    {
        Dictionary<int, KeyValuePair<string, string>> columns = ColumnLayouts.smethod_0(CategoryKind.const_17);
        GetView().method_2(columns);
        try
        {
            // method_3 and method_4 bracket the rebuild. The finally block makes sure method_4
            // runs and TaskTrackCount is published even when adding an item throws.
            GetView().method_3();
            ((GCustomListBox.GListItemCollection)GetView().method_5()).Clear();
            bool isFirstGroup = true;
            foreach (KeyValuePair<string, List<ItunesTrack>> group in GetModel().Groups)
            {
                if (group.Value.Count > 1)
                {
                    if (isFirstGroup)
                    {
                        isFirstGroup = false;
                    }
                    else
                    {
                        ((GCustomListView.GCustomListViewItemCollection)GetView().method_5()).Add((GCustomListViewItem)new NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListLineItem());
                    }
                    bool isHeader = true;
                    // Sorts the model's own list in place, so the tempo and track-number order
                    // persists in TrackGroupIndex after display.
                    group.Value.Sort(CompareByTempoAndTrack);
                    foreach (ItunesTrack track in group.Value)
                    {
                        NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem listItem = new NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem(track.GetTitle());
                        listItem.IsGroupHeader = isHeader;
                        // Each row gets its own TrackController wrapping a TrackModel for the
                        // track. The list receives the controller's view, which is the listItem
                        // created above.
                        TrackController controller = new TrackController(new NewTunesGo.iTunesLibraryManager.Models.TrackModel(track.GetId(), track, CategoryKind.const_17), listItem);
                        isHeader = false;
                        ((GCustomListBox.GListItemCollection)GetView().method_5()).Add((GCustomListItem)controller.GetView());
                    }
                }
            }
            GetView().method_6(true);
            GetView().UpdateCountText(GetView().method_12().Count.ToString());
        }
        finally
        {
            GetView().method_4();
            this.Publish<int>("TaskTrackCount", GetView().method_12().Count);
        }
    }
    private void ReloadView()
    {
        OnModelAttached();
    }
    /// <summary>
    /// Carries the rows to remove together with the presenter, so RemoveFromView can run as a
    /// delegate without parameters.
    /// </summary>
    private sealed class RemoveItemsContext
    {
        public List<NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem> Items;
        public ITunesLibraryPresenter Owner;
        public RemoveItemsContext()
        {
        }
        /// <summary>
        /// Removes the given rows, then walks the list from the end and drops separator lines at
        /// either edge or directly above another line. Example: [Line, A, Line, Line, B] becomes
        /// [A, Line, B].
        /// </summary>
        public void RemoveFromView()
        {
            // Returns without touching the list once the view has been disposed.
            if (Owner.GetView().IsDisposed)
            {
                return;
            }
            try
            {
                Owner.GetView().method_3();
                foreach (NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListItem item in Items)
                {
                    ((GCustomListView.GCustomListViewItemCollection)Owner.GetView().method_5()).Remove(item);
                }
                bool previousIsLine = false;
                // Walks backwards so a RemoveAt never shifts an index that has not been visited
                // yet.
                for (int index = ((GCustomListBox.GListItemCollection)Owner.GetView().method_5()).Count - 1; index >= 0; index--)
                {
                    if (Owner.GetView().method_5()[index] is NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListLineItem && (index == 0 || index == ((GCustomListBox.GListItemCollection)Owner.GetView().method_5()).Count - 1))
                    {
                        ((GCustomListBox.GListItemCollection)Owner.GetView().method_5()).RemoveAt(index);
                        // When the line at index 0 is removed and the one after it was also a
                        // line, that line has just moved to index 0. It is removed too, so [Line,
                        // Line, A] ends as [A].
                        if (index == 0 && previousIsLine)
                        {
                            ((GCustomListBox.GListItemCollection)Owner.GetView().method_5()).RemoveAt(index);
                        }
                    }
                    else if (Owner.GetView().method_5()[index] is NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListLineItem && previousIsLine)
                    {
                        ((GCustomListBox.GListItemCollection)Owner.GetView().method_5()).RemoveAt(index);
                    }
                    else if (Owner.GetView().method_5()[index] is NewTunesGo.iTunesLibraryManager.Views.iTunesResourcesListLineItem)
                    {
                        // Marks the kept line so a line met next, just above it, is treated as a
                        // duplicate and removed.
                        previousIsLine = true;
                    }
                    else
                    {
                        previousIsLine = false;
                    }
                }
            }
            finally
            {
                Owner.GetView().method_4();
            }
        }
    }
}
/// <summary>
/// Maps a duplicate key to the tracks sharing it. The presenter fills it during a scan and reads it
/// when rebuilding the list.
/// </summary>
public class TrackGroupIndex : ModelBase
{
    /// <summary>
    /// The first track with a new key creates a one-element list; later tracks with the same key
    /// are appended in scan order. Keys compare ordinally, which is why the scan lower-cases their
    /// text parts.
    /// </summary>
    internal void AddTrack(string key, ItunesTrack track)
    {
        if (Groups.ContainsKey(key))
        {
            Groups[key].Add(track);
            return;
        }
        Groups.Add(key, new List<ItunesTrack>
        {
            track
        });
    }
    /// <summary>
    /// The presenter clears this from the UI thread in CancelAndClear and from the scan task, so
    /// the two must not run at the same time.
    /// </summary>
    public Dictionary<string, List<ItunesTrack>> Groups = new Dictionary<string, List<ItunesTrack>>();
}
[ToolboxItem(true)]
public class HotBorderTextBox : GTextBox
{
    public HotBorderTextBox()
    {
    }
    /// <summary>
    /// Delegates to the base border painting only while hot, focused or pressed; in every other
    /// state no border is drawn.
    /// </summary>
    protected override void OnPaintBorder(WUL.Forms.SkinPaintEventArgs e)
    {
        if (Hot || Focused || Pressed)
        {
            base.OnPaintBorder(e);
        }
    }
}
