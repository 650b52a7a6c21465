using System;
using System.Collections.Generic;
using System.IO;
using NewTunesGo.Models;
using iTunesLib;
using Syromex.iTunes;
using ZALRELIN.TaskManagement;

namespace NewTunesGo.BackupiTunesLibrary
{
    // The other half of RestoreBackUpLibraryTaskItem: the restore itself. The backup's files are
    // unpacked into the restore folder and its library XML is read; each track that the library
    // given to the task lacks and whose file came back is added to it (pointing at the unpacked
    // file), and each playlist gets those of its tracks, a user playlist the library lacks being
    // made anew.
    public partial class RestoreBackUpLibraryTaskItem
    {
        private bool IsCancelRequested
        {
            get { return IsStopped || RequestedState == TaskState.Cancelled || State == TaskState.Cancelled; }
        }

        private bool method_24()
        {
            SetStep(RestoreBackUpTaskStep.ReadyBackUpdata);
            Directory.CreateDirectory(_RestroeBackUpDir);
            string libraryXml = ExtractLibraryXml();
            if (string.IsNullOrEmpty(libraryXml) || !LoadFileDictionary())
            {
                return false;
            }
            string mediaDir = Path.Combine(_RestroeBackUpDir, BackUpLibraryTaskItem.MediaFolderName);
            ExtractBackUpFolder(_BackUpFilename, BackUpLibraryTaskItem.MediaFolderName, _RestroeBackUpDir);
            SetStep(RestoreBackUpTaskStep.RestoreBackUpWorking);
            FileLibrary target = (FileLibrary)_BackUpLibrary;
            ITunesLibrary backup = new ITunesLibrary(libraryXml);
            Dictionary<int, int> newIds = new Dictionary<int, int>();
            CollectCurrentLibrary(target);
            foreach (ItemSource source in backup.m())
            {
                if (IsCancelRequested)
                {
                    return true;
                }
                ItunesTrack track = new ItunesTrack(source, target);
                ItunesTrack current;
                if (_CurrTracks.TryGetValue(track.GetTitle() + "@" + track.GetTrackNumber(), out current))
                {
                    newIds[track.GetId()] = current.GetId();
                    continue;
                }
                string name;
                if (!_Dicfilenames.TryGetValue(track.GetDescription() ?? string.Empty, out name) || !File.Exists(Path.Combine(mediaDir, name)))
                {
                    continue;
                }
                int oldId = track.GetId();
                track.SetDescription(Path.Combine(mediaDir, name));
                track.SetId(-1);
                track.SetModified(DateTime.Now);
                newIds[oldId] = target.IndexOf(track);
                _CurrTracks[track.GetTitle() + "@" + track.GetTrackNumber()] = track;
            }
            foreach (Playlist3 source in backup.t())
            {
                Playlist2 playlist = new Playlist2(source);
                PlaylistKind kind = playlist.method_25();
                Playlist2 restored = kind == PlaylistKind.Library ? target.GetLibraryPlaylist() : target.GetByName(playlist.method_0());
                if (restored == null && (kind == PlaylistKind.User || kind == PlaylistKind.Smart))
                {
                    restored = new Playlist2();
                    restored.method_1(playlist.method_0());
                    target.Attach(restored);
                }
                if (restored == null || kind == PlaylistKind.Folder)
                {
                    continue;
                }
                _CurrPlaylists[restored.method_6()] = restored;
                foreach (TGPlaylistItem item in playlist.method_18())
                {
                    int id;
                    if (newIds.TryGetValue(item.Id, out id))
                    {
                        LibraryService.AddPlaylistTrack(restored, id);
                    }
                }
            }
            target.Save();
            return newIds.Count > 0;
        }
    }
}
