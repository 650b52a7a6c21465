using System.Collections.Generic;
using System.IO;

namespace NewTunesGo.BackupiTunesLibrary
{
    // The other half of RestoreBackUpLibraryTaskItem: the restore itself. The backup's files are
    // unpacked into the restore folder, its library XML is read as a library, and its tracks
    // (pointing at the unpacked files) and playlists are merged into the library given to the
    // task.
    public partial class RestoreBackUpLibraryTaskItem
    {
        private bool method_24()
        {
            SetStep(RestoreBackUpTaskStep.ReadyBackUpdata);
            Directory.CreateDirectory(_RestroeBackUpDir);
            string libraryXml = ExtractLibraryXml();
            if (string.IsNullOrEmpty(libraryXml) || !LoadFileDictionary())
            {
                return false;
            }
            ExtractBackUpFolder(_BackUpFilename, BackUpLibraryTaskItem.MediaFolderName, _RestroeBackUpDir);
            SetStep(RestoreBackUpTaskStep.RestoreBackUpWorking);
            FileLibrary target = _BackUpLibrary as FileLibrary;
            FileLibrary backup = new FileLibrary(libraryXml);
            _BackUpLibrary = backup;
            CollectCurrentLibrary(backup);
            // Only tracks whose file came back are merged; playlists keep only those tracks.
            HashSet<int> restoredIds = new HashSet<int>();
            foreach (KeyValuePair<string, ItunesTrack> pair in new List<KeyValuePair<string, ItunesTrack>>(_CurrTracks))
            {
                string name;
                string file = _Dicfilenames.TryGetValue(pair.Value.GetDescription() ?? string.Empty, out name) ? Path.Combine(Path.Combine(_RestroeBackUpDir, BackUpLibraryTaskItem.MediaFolderName), name) : null;
                if (file == null || !File.Exists(file))
                {
                    _CurrTracks.Remove(pair.Key);
                    continue;
                }
                pair.Value.SetDescription(file);
                restoredIds.Add(pair.Value.GetId());
            }
            foreach (Playlist2 playlist in _CurrPlaylists.Values)
            {
                playlist.method_18().RemoveAll(item => !restoredIds.Contains(item.Id));
            }
            MergeLibrary(target, _CurrTracks);
            target.Save();
            return _CurrTracks.Count > 0;
        }
    }
}
