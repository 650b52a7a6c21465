/*
 * Two tasks move media between the PC and a device: DeviceTaskKind imports items onto a device,
 * and ExportItem exports items to the PC. Each walks its item enumerator through ProcessItems and
 * feeds the progress of every inner operation into one overall percentage that never goes down.
 * DeviceTaskKind first loads the destination's media in OnRun, and goes on only when that load
 * succeeds and the device reports write capability. ConvertToMp3 and ImportFile set the
 * useTargetName and useDeviceSync flags while they run, so OnProgress knows which half of the
 * current item's share is moving. Both classes keep the running operation in IConnectionOperation
 * so that Stop can reach it.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device;
using ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia;
using ZALRELIN.UI.DeviceResources.Files;
using WUL.Localization;
using ZALRELIN.Conversion;

public partial class DeviceTaskKind : ExportImportTaskBase<DeviceTaskKind, MediaExportImportTaskStep>, IMediaFailureTask
{
    private Device3 sourceDevice;

    /// <summary>
    /// OnProgress treats this as the 1-based position of the item being worked on, and
    /// GetCurrentIndex returns it.
    /// </summary>
    private int totalStepCount;

    /// <summary>
    /// Holds the total item count set in the constructor; OnProgress divides 100 by it to get each
    /// item's share.
    /// </summary>
    private int currentStepIndex;

    /// <summary>
    /// Base name that ImportFile uses when renaming; the source file's extension is appended to it.
    /// </summary>
    private string targetName;

    /// <summary>
    /// True only while ConvertToMp3 runs, so that OnProgress maps progress into the first half of
    /// the current item's share.
    /// </summary>
    private bool useTargetName;

    /// <summary>
    /// Mirrors ImportFile's renameToTarget while it runs; OnProgress then maps progress into the
    /// second half of the item's share.
    /// </summary>
    private bool useDeviceSync;

    private IEnumerator itemEnumerator;

    /// <summary>
    /// Highest percentage raised so far; OnProgress never reports a value below it.
    /// </summary>
    private int reportedPercent;

    private int itemCount;

    /// <summary>
    /// Ascending selects music (MP3 conversion, Music category) and Descending selects video. Any
    /// other value makes ConvertFile and ImportFile return false and IsNewFile return true.
    /// </summary>
    private SortOrder2 sortOrder;

    public DeviceTaskKind
    (
        Device3 destinationDevice,
        IList items,
        SortOrder2 order
    ) : base("ImportMediaToDevice", "ImportMediaToDevice")
    {
        sourceDevice = destinationDevice;
        itemEnumerator = items.GetEnumerator();
        currentStepIndex = items.Count;
        sortOrder = order;
    }

    protected override void OnRun(object state)
    {
        // Starts loading the destination's media. OnLoadCompleted records a warning text if the
        // load reports flags, and the operation is kept in IConnectionOperation so Stop can reach
        // it.
        IConnectionOperation = sourceDevice.q().f(OnLoadCompleted, null);
        IConnectionOperation.cm(OnProgress);
        // Both the o() result and the Write capability bit must hold. If either fails, the task
        // ends with LoadDesDeviceMediaFail, and OnStateTextChanged then suppresses its state text.
        if (IConnectionOperation.o() && (sourceDevice.q().cv() & NewTuneGoDeviceCapability.Write) == NewTuneGoDeviceCapability.Write)
        {
            currentStep = MediaExportImportTaskStep.Importing;
            ProcessItems();
        }
        else
        {
            currentStep = MediaExportImportTaskStep.LoadDesDeviceMediaFail;
            Stop();
        }
    }

    private bool ConvertFile(string filePath, out string outputPath)
    {
        bool result = false;
        outputPath = string.Empty;
        // Any order other than Ascending or Descending leaves result false and outputPath empty.
        switch (sortOrder)
        {
            case SortOrder2.Ascending:
                result = ConvertToMp3(filePath, out outputPath);
                break;
            case SortOrder2.Descending:
                result = ConvertVideoFile(filePath, out outputPath);
                break;
        }
        return result;
    }

    private bool ConvertToMp3(string filePath, out string outputPath)
    {
        // Set before the conversion starts so that all of its progress lands in the first half of
        // the item's share; it is cleared again before returning.
        useTargetName = true;
        bool result = false;
        outputPath = string.Empty;
        // Builds the same fixed set of audio options for every file, including the user cache
        // directory from AppUtil.
        ConversionOptions options = new AudioConverterOptions();
        options.a().a(CodecNames.e("MP3 "));
        options.a().e(44100);
        options.a().f(2);
        options.a().d(128000);
        options.a().c(CodecNames.e("MP3 "));
        options.a().a(((AppPaths)AppServices.a).m().f());
        options.a(AppUtil.UserCacheDirectory());
        ConversionTaskItem conversionTaskItem = new ConversionTaskItem(filePath, options);
        // Stored as the current operation before w() runs, so Stop can reach it during conversion.
        IConnectionOperation = conversionTaskItem;
        conversionTaskItem.cm(OnProgress);
        conversionTaskItem.w();
        // a6() decides the outcome after w() returns; outputPath is filled from q() only on
        // success and otherwise stays empty.
        if (!conversionTaskItem.a6())
        {
            result = false;
            DataCollectLogger.WriteLog
            (
                "Convert_Music_Complete",
                new[] { DataCollectLogger.MakePair("Convert_Music_State", "Converter failed") }
            );
        }
        else
        {
            outputPath = conversionTaskItem.q();
            result = true;
            DataCollectLogger.WriteLog
            (
                "Convert_Music_Complete",
                new[] { DataCollectLogger.MakePair("Convert_Music_State", "Converter Success") }
            );
        }
        useTargetName = false;
        return result;
    }

    private bool ImportFile(string filePath, bool renameToTarget = false)
    {
        // While true, OnProgress puts this import's progress in the second half of the item's
        // share, pairing with ConvertToMp3's first-half mapping.
        useDeviceSync = renameToTarget;
        bool result = false;
        FileMediaSource source = new FileMediaSource(filePath);
        MediaItem2 mediaItem;
        string text = string.Empty;
        // Renaming keeps the source extension: with targetName "Song", the file "a.mp3" becomes
        // "Song.mp3".
        if (renameToTarget)
        {
            string extension = Path.GetExtension(filePath);
            text = targetName + extension;
        }
        else
        {
            text = Path.GetFileName(filePath);
        }
        // Any other order leaves mediaItem null, so the method returns false without touching the
        // device.
        switch (sortOrder)
        {
            case SortOrder2.Ascending:
                mediaItem = sourceDevice.q().n().Add(text, MediaCategoryType.Music);
                break;
            case SortOrder2.Descending:
                mediaItem = sourceDevice.q().n().Add(text, MediaCategoryType.Video);
                break;
            default:
                mediaItem = null;
                break;
        }
        if (mediaItem != null)
        {
            // The transfer from source replaces IConnectionOperation so Stop reaches the import.
            // After d4 is called on the item, the o() result becomes the return value.
            IConnectionOperation = ((MediaFile2)mediaItem).bu(source, null, null);
            IConnectionOperation.cm(OnProgress);
            ((AsyncPlaylistHost)mediaItem).d4(null, null);
            if (IConnectionOperation.o())
            {
                result = true;
            }
            else
            {
                result = false;
            }
        }
        useDeviceSync = false;
        return result;
    }

    private void OnLoadCompleted(object sender, TaskEventArgs3 args)
    {
        string text = string.Empty;
        string name = sourceDevice.c().DisplayName;
        // Zero means no warning. The two masks are checked in order, so a value matching both gets
        // the first text, and a nonzero value matching neither still sets saveStateText to an
        // empty string.
        if (args.k() != 0)
        {
            if ((args.k() & 65537) == 65537)
            {
                text = ML.GetText(MediaConstants.DbKey, MediaConstants.CannotReadIosDeviceText);
            }
            else if ((args.k() & 65538) == 65538)
            {
                text = string.Format
                (
                    ML.GetText(MediaConstants.CdbKey, MediaConstants.SyncPlaylistWarningText),
                    name
                );
            }
            saveStateText = text;
        }
    }

    private void OnProgress(object sender, ProgressChangedEventArgs e)
    {
        // Each item owns 100/count percent. With 4 items, item 2 at 50% gives 25+12.5=37 for a
        // plain import, 25+6.25=31 while converting, and 25+12.5+6.25=43 while importing after a
        // conversion. The division is in float, so a zero count does not throw here.
        float num = 100f / currentStepIndex;
        int num2 = 0;
        // useTargetName is tested first, so the conversion mapping wins if both flags are set.
        if (!useTargetName)
        {
            if (useDeviceSync)
            {
                num2 = (int)(num * (totalStepCount - 1) + num / 2f + num / 2f * e.ProgressPercentage / 100f);
            }
            else
            {
                num2 = (int)(num * (totalStepCount - 1) + num * e.ProgressPercentage / 100f);
            }
        }
        else
        {
            num2 = (int)(num * (totalStepCount - 1) + num * e.ProgressPercentage / 100f / 2f);
        }
        // Capped at 100 and never lower than what was already reported; the event fires only when
        // the value changes.
        num2 = Math.Min(100, num2);
        if (reportedPercent > num2)
        {
            num2 = reportedPercent;
        }
        if (reportedPercent != num2)
        {
            reportedPercent = num2;
            OnProgressChanged(new ProgressWithFlagsEventArgs(reportedPercent, null));
        }
    }

    protected override void OnStateTextChanged(TaskEventArgs2 args)
    {
        if (currentStep != MediaExportImportTaskStep.LoadDesDeviceMediaFail)
            base.OnStateTextChanged(args);
    }

    /// <summary>
    /// base.Stop runs first, then n() is forwarded to whichever load, conversion or import
    /// operation was stored last.
    /// </summary>
    public override void Stop()
    {
        base.Stop();
        if (IConnectionOperation != null)
        {
            IConnectionOperation.n();
        }
    }

    private bool IsNewFile(string fileName)
    {
        // True when fileName is not among the device's Music items (Ascending) or Video items
        // (Descending); any other order counts every file as new.
        bool flag = true;
        bool result;
        switch (sortOrder)
        {
            case SortOrder2.Ascending:
                result = !DpiScaler.ContainsFile(sourceDevice.q().GetCategoryItems(MediaCategoryType.Music), fileName);
                break;
            case SortOrder2.Descending:
                result = !DpiScaler.ContainsFile(sourceDevice.q().GetCategoryItems(MediaCategoryType.Video), fileName);
                break;
            default:
                result = flag;
                break;
        }
        return result;
    }

    #region GET-SET
    [System.Runtime.CompilerServices.SpecialName]
    public Device3 GetDevice()
    {
        return sourceDevice;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetCurrentIndex()
    {
        // Returns the current item position, not a total.
        return totalStepCount;
    }

    [System.Runtime.CompilerServices.SpecialName]
    int
        IMediaFailureTask.FailedCount()
    {
        return itemCount;
    }
    #endregion
}

public partial class ExportItem : ExportImportTaskBase<ExportItem, MediaExportImportTaskStep>, ITaggedNode, ICountable
{
    private Device3 sourceDevice;
    /// <summary>
    /// Here this holds the total item count, used as the divisor in OnProgress.
    /// </summary>
    private int totalStepCount;
    /// <summary>
    /// Position of the item in progress; OnProgress treats it as 1-based and GetCompletedCount
    /// reports it.
    /// </summary>
    private int currentStepIndex;
    private string targetName;
    private string exportFolderName;
    /// <summary>
    /// True for playlist exports; ITaggedNode.Length then returns the parent directory of
    /// exportFolderName.
    /// </summary>
    private bool useTargetName;
    private IEnumerator itemEnumerator;
    private int reportedPercent;
    private int itemCount;
    private IWin32Window ownerWindow;

    public ExportItem
    (
        IWin32Window owner,
        Device3 destinationDevice,
        System.Collections.IList items,
        string folder,
        bool isPlaylist = false
    )
    : 
    base
    (
        "ExportToPc",
        isPlaylist ? "PlaylistsToPC" : "MediasToToPC"
    )
    {
        ownerWindow = owner;
        sourceDevice = destinationDevice;
        itemEnumerator = items.GetEnumerator();
        totalStepCount = items.Count;
        targetName = folder;
        useTargetName = isPlaylist;
    }
    
    protected override void OnRun(object state)
    {
        currentStep = MediaExportImportTaskStep.Exporting;
        ProcessItems();
    }

    protected override void OnStateTextChanged(TaskEventArgs2 args)
    {
        if (currentStep != MediaExportImportTaskStep.LoadDesDeviceMediaFail)
            base.OnStateTextChanged(args);
    }
    
    public override void Stop()
    {
        base.Stop();
        // Cancels only an operation that has not completed; IConnectionOperation must implement
        // IAsyncResult, or the cast throws.
        if (IConnectionOperation != null && !((IAsyncResult)IConnectionOperation).IsCompleted)
        {
            IConnectionOperation.n();
        }
    }

    private DialogResult ConfirmOverwrite(string filePath)
    {
        // Shows a modal overwrite prompt owned by ownerWindow and disposes the form afterwards.
        // The checkbox appears only when more than one item is exported, and the caller gets the
        // raw DialogResult.
        using (CopyFileConfirmForm copyFileConfirmForm = new CopyFileConfirmForm
        (
            string.Format
            (
                ML.GetText("INF_FileExists", "This file already contains a file named {0}. Do you want to overwrite the existing file?"),
                Path.GetFileName(filePath)
            )
        ))
        {
            copyFileConfirmForm.ShowCheckBox = (totalStepCount > 1);
            return copyFileConfirmForm.ShowDialog(ownerWindow);
        }
    }

    private void OnExportCompleted(object sender, TaskEventArgs3 args)
    {
        // A stopped export is not reported as a failure; any other result sets the failure text
        // with a8() filled in.
        if (args.e() != SyncResult.Stopped)
        {
            saveStateText = string.Format
            (
                MediaConstants.ExportMediaFailedText,
                args.a8()
            );
        }
    }

    private void OnProgress(object sender, ProgressChangedEventArgs e)
    {
        // With 5 items each owns 20%, so item 3 at 40% gives 20*2 + 8 = 48. Capping and monotonic
        // reporting work as in DeviceTaskKind.OnProgress.
        float num = 100f / totalStepCount;
        int num2 = (int)(num * (currentStepIndex - 1) + num * e.ProgressPercentage / 100f);
        num2 = Math.Min(100, num2);
        if (reportedPercent > num2)
        {
            num2 = reportedPercent;
        }
        if (reportedPercent != num2)
        {
            reportedPercent = num2;
            OnProgressChanged(new ProgressWithFlagsEventArgs(reportedPercent, null));
        }
    }

    #region GET-SET
    [System.Runtime.CompilerServices.SpecialName]
    Device3 IDeviceTask.GetDevice()
    {
        return sourceDevice;
    }

    [System.Runtime.CompilerServices.SpecialName]
    int
        IDeviceTask.GetCompletedCount()
    {
        return currentStepIndex;
    }

    [System.Runtime.CompilerServices.SpecialName]
    string ITaggedNode.Length()
    {
        if (useTargetName)
        {
            // Playlist exports report the parent folder, so "Out\List" gives "Out".
            return Path.GetDirectoryName(exportFolderName);
        }
        return exportFolderName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    int ICountable.Length()
    {
        return itemCount;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IWin32Window GetParentWindow()
    {
        return ownerWindow;
    }
    #endregion
}
