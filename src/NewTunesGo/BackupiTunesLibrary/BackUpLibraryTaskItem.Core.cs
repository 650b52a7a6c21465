using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.TaskManagement;

namespace NewTunesGo.BackupiTunesLibrary
{
    // The other half of BackUpLibraryTaskItem: the backup itself. The chosen playlists' files go
    // into the zip under MediaFolderName with unique names, beside the name map with the counts
    // (FileContrastDic.xml) and the library's XML (GarbeMexMusicLibrary.xml).
    public partial class BackUpLibraryTaskItem
    {
        /// <summary>
        /// The zip folder that holds the tracks' files.
        /// </summary>
        public const string MediaFolderName = "Media";

        private bool IsCancelRequested
        {
            get { return IsStopped || RequestedState == TaskState.Cancelled || State == TaskState.Cancelled; }
        }

        private bool method_19()
        {
            SetStep(BackUpTaskStep.ReadyBackUpdata);
            Directory.CreateDirectory(_DirPath);
            string zipPath = Path.Combine(_DirPath, string.Format("iTunesLibrary_{0:yyyyMMdd_HHmmss}.zip", DateTime.Now));
            _backUpFileDescribe.SetFilePath(zipPath);
            _DicFileNames.Clear();
            _FailTracksList.Clear();
            List<KeyValuePair<string, string>> files = new List<KeyValuePair<string, string>>();
            List<ulong> playlistIds = new List<ulong>();
            if (_PlayListIds != null)
            {
                playlistIds.AddRange(_PlayListIds.Keys);
            }
            else
            {
                _BackUpLibrary.ListAll().ForEach(playlist => playlistIds.Add(playlist.GetPersistentId()));
            }
            foreach (ulong id in playlistIds)
            {
                foreach (ItunesTrack track in _BackUpLibrary.ListChildren(id))
                {
                    string path = track.GetDescription();
                    if (string.IsNullOrEmpty(path) || _DicFileNames.ContainsKey(path))
                    {
                        continue;
                    }
                    if (!File.Exists(path))
                    {
                        _FailTracksList.Add(track);
                        continue;
                    }
                    FileInfo fileInfo = new FileInfo(path);
                    string name = _DicFileNames.ContainsValue(fileInfo.Name) ? GetUniqueFileName(fileInfo) : fileInfo.Name;
                    _DicFileNames.Add(path, name);
                    files.Add(new KeyValuePair<string, string>(MediaFolderName + "/" + name, path));
                }
            }
            if (files.Count == 0 || IsCancelRequested)
            {
                return false;
            }
            SetStep(BackUpTaskStep.BackUpWorking);
            List<KeyValuePair<string, string>> texts = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(FileDictionaryXmlName, BuildDescribeXml()),
                new KeyValuePair<string, string>(LibraryXmlName, File.ReadAllText(_BackUpLibrary.targetName))
            };
            StartZipProgressTimer(zipPath);
            try
            {
                ZipHelper.c(zipPath, files, texts, () => !IsCancelRequested);
            }
            finally
            {
                StopZipProgressTimer();
            }
            if (IsCancelRequested)
            {
                File.Delete(zipPath);
                return true;
            }
            if (_FailTracksList.Count > 0)
            {
                saveStateText = string.Format(WUL.Localization.ML.GetText("INF_BackupSkipped", "{0} files not found"), _FailTracksList.Count);
            }
            return true;
        }
    }
}
