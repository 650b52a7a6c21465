// The other half of Mp3ConversionTask: adds files to the library (and to the list's playlist),
// converting those that iTunes cannot play to MP3 first.
using System.IO;
using ZALRELIN.Conversion;
using ZALRELIN.TaskManagement;

public partial class Mp3ConversionTask
{
    private readonly string[] sourceFiles;
    private readonly TrackListModel trackList;
    private readonly int fileCount;
    private ConversionTaskItem conversionTask;
    private bool isChecked;

    /// <summary>
    /// Tells the window whether a conversion runs now (it then shows the second bar).
    /// </summary>
    private void OnCheckedChanged(TaskEventArgs2 e)
    {
        OnStateTextChanged(e);
    }

    protected override void OnRun(object argument)
    {
        Playlist2 playlist = trackList == null ? null : trackList.Playlist();
        for (int i = 0; i < fileCount && !IsStopped; i++)
        {
            string path = sourceFiles[i];
            if (NeedsConversion(path))
            {
                IsChecked = true;
                string converted;
                path = ConvertToMp3(path, out converted) ? converted : null;
                IsChecked = false;
            }
            int trackId = path != null && File.Exists(path) ? ITunesHelper.AddTrackFromFile(path) : -1;
            if (trackId >= 0 && playlist != null && playlist.method_25() == PlaylistKind.User)
            {
                LibraryService.AddPlaylistTrack(playlist, trackId);
            }
            OnProgressChanged(new ProgressWithFlagsEventArgs((i + 1) * 100 / fileCount, null));
        }
    }
}
