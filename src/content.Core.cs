// The other halves of OverwriteConfirmTask (export files to a folder of the PC, asking before a
// file there is overwritten) and PendingFilesTask (delete tracks from a playlist or the library).
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;
using WUL.Localization;
using ZALRELIN.TaskManagement;
using ZALRELIN.UI.DeviceResources.Files;

public partial class OverwriteConfirmTask
{
    private readonly IWin32Window ownerWindow;
    private readonly List<string> files;
    private readonly int fileCount;

    /// <summary>
    /// The folder the files are exported to.
    /// </summary>
    private readonly string sourcePath;

    /// <summary>
    /// The files copied so far; those the user chose to keep are not counted.
    /// </summary>
    private int copiedCount;

    protected override void OnRun(object argument)
    {
        CopyFileConfirmForm.AskAgain = true;
        Directory.CreateDirectory(sourcePath);
        for (int i = 0; i < files.Count && !IsStopped; i++)
        {
            string file = files[i];
            string target = Path.Combine(sourcePath, Path.GetFileName(file));
            saveStateText = string.Format("{0} ({1}/{2})", Path.GetFileName(file), i + 1, files.Count);
            OnStateTextChanged(new TaskEventArgs2(this));
            bool copy = !File.Exists(target) || AskOverwrite(target);
            if (copy && !string.Equals(Path.GetFullPath(file), Path.GetFullPath(target), StringComparison.OrdinalIgnoreCase))
            {
                File.Copy(file, target, true);
                copiedCount++;
            }
            OnProgressChanged(new ProgressWithFlagsEventArgs((i + 1) * 100 / files.Count, null));
        }
    }

    /// <summary>
    /// Asks on the window's thread, unless the user said to apply the last answer to all.
    /// </summary>
    private bool AskOverwrite(string target)
    {
        if (!CopyFileConfirmForm.AskAgain)
        {
            return CopyFileConfirmForm.RememberedAnswer;
        }
        Control owner = ownerWindow as Control;
        DialogResult answer = owner != null && owner.InvokeRequired
            ? (DialogResult)owner.Invoke(new Func<DialogResult>(() => ConfirmOverwrite(target)))
            : ConfirmOverwrite(target);
        return answer == DialogResult.Yes;
    }
}

public partial class PendingFilesTask
{
    private readonly IWin32Window ownerWindow;
    private readonly List<ItunesTrack> tracks;
    private readonly int trackCount;
    private readonly Playlist2 playlist;

    /// <summary>
    /// True when the deleted tracks' files go to the recycle bin too (the user chose the Recycle Bin).
    /// </summary>
    private readonly bool isSilent;

    /// <summary>
    /// In a user's own playlist (other than Recorded and Downloaded) the tracks leave the
    /// playlist; anywhere else they leave the library.
    /// </summary>
    protected override void OnRun(object argument)
    {
        bool fromPlaylist = playlist != null && playlist.method_25() == PlaylistKind.User
            && playlist.method_0() != MediaConstants.RecordedLabel && playlist.method_0() != MediaConstants.DownloadedLabel;
        for (int i = 0; i < trackCount && !IsStopped; i++)
        {
            ItunesTrack track = tracks[i];
            saveStateText = string.Format("{0} {1} ({2}/{3})", ML.GetText("INF_Deleting", "Deleting"), track.GetTitle(), i + 1, trackCount);
            OnStateTextChanged(new TaskEventArgs2(this));
            if (fromPlaylist)
            {
                LibraryService.RemoveFromPlaylist(playlist, track.GetId());
            }
            else
            {
                ITunesHelper.DeleteTrack(track.GetId());
                if (isSilent && File.Exists(track.GetDescription()))
                {
                    MoveToRecycleBin(track.GetDescription());
                }
            }
            OnProgressChanged(new ProgressWithFlagsEventArgs((i + 1) * 100 / trackCount, null));
        }
    }

    /// <summary>
    /// Windows' Recycle Bin; under Mono, whose FileSystem.DeleteFile deletes for good, the user's
    /// trash (freedesktop Trash: the file under files/, where it came from under info/).
    /// </summary>
    private static void MoveToRecycleBin(string path)
    {
        if (Type.GetType("Mono.Runtime") == null)
        {
            FileSystem.DeleteFile(path, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
            return;
        }
        string trash = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Trash");
        Directory.CreateDirectory(Path.Combine(trash, "files"));
        Directory.CreateDirectory(Path.Combine(trash, "info"));
        string name = Path.GetFileName(path);
        for (int n = 2; File.Exists(Path.Combine(trash, "files", name)) || File.Exists(Path.Combine(trash, "info", name + ".trashinfo")); n++)
        {
            name = Path.GetFileNameWithoutExtension(path) + " " + n + Path.GetExtension(path);
        }
        File.WriteAllText(Path.Combine(trash, "info", name + ".trashinfo"), string.Format("[Trash Info]\nPath={0}\nDeletionDate={1:yyyy-MM-ddTHH:mm:ss}\n", new Uri(Path.GetFullPath(path)).AbsolutePath, DateTime.Now));
        File.Move(path, Path.Combine(trash, "files", name));
    }
}
