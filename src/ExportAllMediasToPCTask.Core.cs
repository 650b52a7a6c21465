using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using WUL.Ctrls;
using ZALRELIN.Device;
using ZALRELIN.UI.DeviceResources.Files;
using ZALRELIN.UI.Main;

// The work of exporting a device's media of a category to a PC folder: each file goes into the
// folder, or into a folder per device playlist that holds it.
public partial class ExportAllMediasToPCTask
{
    private readonly List<MediaItem2> pendingExports;
    private readonly List<DevicePlaylist2> playlists;
    private readonly Dictionary<object, object> objectMap;
    private readonly IWin32Window ownerWindow;
    private readonly Device3 sourceDevice;
    private readonly MediaCategoryType mediaCategory;
    private ArrayList collectedItems;
    private IEnumerator exportEnumerator;
    // Set by Stop: the work stops at its next check.
    private volatile bool useDeviceSync;
    // Set once the device's media are read, so that Stop can cancel.
    private volatile bool useTargetName;
    // The folder exported to.
    private string targetName;
    // The last file written, which the dialog's Open shows.
    private string exportFolderName;
    private int totalStepCount;
    private int currentStepIndex;
    private int reportedPercent;
    private int itemCount;

    /// <summary>
    /// Runs on the UI thread: asks for the folder and applies the trial count to the media, which
    /// go into collectedItems. False when the user cancels or no count is left.
    /// </summary>
    private bool ConvertFile(ICollection items)
    {
        using (FolderBrowserDialog dialog = new FolderBrowserDialog())
        {
            if (dialog.ShowDialog(ownerWindow) != DialogResult.OK)
            {
                return false;
            }
            targetName = dialog.SelectedPath;
        }
        int allowed;
        if (!RegistrationManager.TryConsumeQuota("DropFilesToAndroid", items.Count, out allowed, ownerWindow, TrialType.ExportDeviceToPc, false) || allowed <= 0)
        {
            return false;
        }
        collectedItems = new ArrayList(items);
        if (collectedItems.Count > allowed)
        {
            collectedItems = collectedItems.GetRange(0, allowed);
        }
        return true;
    }

    /// <summary>
    /// Exports the collected media one after the other (an existing file is asked about), then
    /// completes the task. Failed files are counted for the dialog.
    /// </summary>
    private void ExportNext()
    {
        while (!useDeviceSync && exportEnumerator.MoveNext())
        {
            MediaItem2 item = (MediaItem2)exportEnumerator.Current;
            currentStepIndex++;
            string path = Path.Combine(targetName, DpiScaler.GetSafeFileName(((NamedItem)item).d1() + "." + ((MediaFile2)item).bo(), '_'));
            if (File.Exists(path))
            {
                DialogResult answer = CopyFileConfirmForm.AskAgain ? (DialogResult)((GControl)ownerWindow).SafeInvoke(new ConfirmPromptHandler(ConfirmOverwrite), new object[] { path }) : (CopyFileConfirmForm.RememberedAnswer ? DialogResult.Yes : DialogResult.No);
                if (answer == DialogResult.Cancel)
                {
                    continue;
                }
                if (answer == DialogResult.No)
                {
                    path = MediaExtensions.smethod_11(path, 1);
                }
            }
            IConnectionOperation = ((MediaFile2)item).bt(new FileExportTarget(path), null, null);
            ((IProgressReporter)IConnectionOperation).cm(OnLoadProgressChanged);
            if (!IConnectionOperation.o() || !File.Exists(path))
            {
                itemCount++;
                continue;
            }
            exportFolderName = path;
            FixId3Info(item, path);
            CopyFileToPlaylistFolders(item, path);
        }
        if (useDeviceSync)
        {
            Cancel();
            return;
        }
        currentStep = MediaExportImportTaskStep.ExportToDeviceCompleted;
        Complete(null);
    }
}
