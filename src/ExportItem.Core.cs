using System.IO;
using System.Windows.Forms;
using WUL.Ctrls;
using ZALRELIN.Device;
using ZALRELIN.UI.DeviceResources.Files;

// The work of exporting device media (or playlists' media, each into a folder of its playlist)
// to a PC folder.
public partial class ExportItem
{
    private void ProcessItems()
    {
        while (itemEnumerator.MoveNext())
        {
            if (IsStopped || RequestedState == ZALRELIN.TaskManagement.TaskState.Cancelled)
            {
                return;
            }
            currentStepIndex++;
            ExportTarget target = itemEnumerator.Current as ExportTarget;
            MediaItem2 media = target != null ? target.Item : (MediaItem2)itemEnumerator.Current;
            string folder = target != null ? Path.Combine(targetName, DpiScaler.GetSafeFileName(((NamedItem)target.Playlist).d1(), '_')) : targetName;
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, DpiScaler.GetSafeFileName(((NamedItem)media).d1() + "." + ((MediaFile2)media).bo(), '_'));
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
            IConnectionOperation = ((MediaFile2)media).bt(new FileExportTarget(path), new TaskCompletedHandler(OnExportCompleted), ((NamedItem)media).d1());
            IConnectionOperation.cm(OnProgress);
            if (IConnectionOperation.o() && File.Exists(path))
            {
                exportFolderName = folder;
            }
            else
            {
                itemCount++;
            }
        }
    }
}
