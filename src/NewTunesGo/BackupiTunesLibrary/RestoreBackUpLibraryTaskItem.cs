/*
 * Restores a backup archive into a library as a task. OnRun checks that the archive exists,
 * estimates the time from its size and passes the work to the step routine. The helpers pull the
 * library XML and the file dictionary out of the archive into the restore directory, and
 * LoadFileDictionary fills _Dicfilenames. CollectCurrentLibrary must run before MergeLibrary: it
 * fills _CurrPlaylists and _CurrTracks, which MergeLibrary renumbers through ReplaceTrackId and
 * then merges into the target library's playlists. ExtractBackUpFolder is a separate static helper
 * that unpacks one folder of a zip and keeps every written file inside the target directory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Timers;
using System.Xml;
using System.IO;
using Syromex.iTunes;
using NewTunesGo.Models;

namespace NewTunesGo.BackupiTunesLibrary
{
    public partial class RestoreBackUpLibraryTaskItem : ExportImportTaskBase<RestoreBackUpLibraryTaskItem, RestoreBackUpTaskStep>
    {
        private string _BackUpFilename;

        private string _RestroeBackUpDir;

        /// <summary>
        /// Key-to-file-name pairs read from the archive; when a key appears twice, the first value
        /// is kept.
        /// </summary>
        private Dictionary<string, string> _Dicfilenames;

        private Dictionary<ulong, Playlist2> _CurrPlaylists;

        /// <summary>
        /// Tracks keyed by title and track number joined with "@", for example "Intro@1". When two
        /// tracks share both, only the first is kept.
        /// </summary>
        private Dictionary<string, ItunesTrack> _CurrTracks;

        /// <summary>
        /// Supplies each playlist's tracks in CollectCurrentLibrary.
        /// </summary>
        private ILibraryService _BackUpLibrary;

        public RestoreBackUpLibraryTaskItem(string backUpFilename, string restoreDir, ILibraryService library)
            : base("RestoreBackUpLibraryTask", "RestoreBackUpLibrary")
        {
            this._BackUpFilename = "";
            this._RestroeBackUpDir = "";
            this._Dicfilenames = new Dictionary<string, string>();
            this._CurrPlaylists = new Dictionary<ulong, Playlist2>();
            this._CurrTracks = new Dictionary<string, ItunesTrack>();
            this._BackUpFilename = backUpFilename;
            this._RestroeBackUpDir = restoreDir;
            this._BackUpLibrary = library;
        }

        protected override void OnRun(object state)
        {
            // A missing archive ends the run without calling RequestFailure, so the task is not
            // marked failed here.
            if (!System.IO.File.Exists(this._BackUpFilename))
            {
                return;
            }
            FileInfo fileInfo = new FileInfo(this._BackUpFilename);
            // The remaining time is the archive length over 20971520; for example, a
            // 41,943,040-byte archive gives 2.0.
            this._RemainTime = (double)fileInfo.Length * 1.0 / 20971520.0;
            switch (base.GetStep())
            {
                case RestoreBackUpTaskStep.None:
                case RestoreBackUpTaskStep.ReadyBackUpdata:
                case RestoreBackUpTaskStep.RestoreBackUpWorking:
                        if (!this.method_24())
                        {
                            this.RequestFailure();
                        }
                    break;
            }
        }

        private string ExtractLibraryXml()
        {
            // Any earlier copy is deleted first, so the existence check after ZipHelper.b reflects
            // this call and not a leftover file. An empty string means the entry was not obtained.
            string text = System.IO.Path.Combine(this._RestroeBackUpDir, BackUpLibraryTaskItem.LibraryXmlName);
            if (System.IO.File.Exists(text))
            {
                System.IO.File.Delete(text);
            }
            ZipHelper.b(this._BackUpFilename, BackUpLibraryTaskItem.LibraryXmlName, this._RestroeBackUpDir);
            if (!System.IO.File.Exists(text))
            {
                return "";
            }
            return text;
        }

        private string GetItlFileName()
        {
            // Chooses a relative path by the library's major version: version 12 or later uses the
            // version-12 file, anything earlier uses the version-11 file. The choice is written to
            // the trace.
            string text = "ItunesItl\\iTunes Library12.itl";
            if (ITunesLibraryHelper.libraryVersion.Major >= 12)
            {
                text = "ItunesItl\\iTunes Library12.itl";
            }
            else
            {
                text = "ItunesItl\\iTunes Library11.itl";
            }
            System.Diagnostics.Trace.WriteLine("BackUpLibraryTaskItem DoBackUpLibrary Itl FileName:" + text);
            return text;
        }

        private bool LoadFileDictionary()
        {
            // Returns false when the dictionary file is absent after ZipHelper.b or when its text
            // does not parse.
            ZipHelper.b(this._BackUpFilename, BackUpLibraryTaskItem.FileDictionaryXmlName, this._RestroeBackUpDir);
            string text = System.IO.Path.Combine(this._RestroeBackUpDir, BackUpLibraryTaskItem.FileDictionaryXmlName);
            if (!System.IO.File.Exists(text))
            {
                return false;
            }
            XmlDocument xmlDocument = new XmlDocument();
            using (StreamReader streamReader = new StreamReader(text, Encoding.UTF8))
            {
                // The buffer is sized by the file's byte length, which is never less than its
                // character count for UTF-8 text, so the whole file fits. Slots that stay empty
                // hold '\0' and become spaces in RemoveInvalidXmlChars, and XML allows spaces
                // after the root element.
                char[] array = new char[(int)streamReader.BaseStream.Length];
                streamReader.ReadBlock(array, 0, (int)streamReader.BaseStream.Length);
                text = this.RemoveInvalidXmlChars(array);
            }
            // With no resolver, external resources such as DTDs are not fetched while loading.
            xmlDocument.XmlResolver = null;
            xmlDocument.Normalize();
            try
            {
                xmlDocument.LoadXml(text);
            }
            catch (Exception ex)
            {
                string message = "InitLibrary XML Load Exception" + ex.StackTrace.ToString();
                System.Diagnostics.Trace.WriteLine(message);
                return false;
            }
            // Matches Item elements at any depth, in the shape written by
            // BackUpLibraryTaskItem.BuildDescribeXml. A duplicate key keeps its first value.
            XmlNodeList xmlNodeList = xmlDocument.SelectNodes("//Item");
            foreach (XmlElement xmlElement in xmlNodeList)
            {
                string attribute = xmlElement.GetAttribute("Key");
                if (!this._Dicfilenames.ContainsKey(attribute))
                {
                    this._Dicfilenames.Add(attribute, xmlElement.GetAttribute("Value"));
                }
            }
            return true;
        }

        /// <summary>
        /// Takes each library playlist once, keyed by its method_6 value, and lists its tracks from
        /// _BackUpLibrary by that same value. A track already stored under its title@number key is
        /// not replaced.
        /// </summary>
        private void CollectCurrentLibrary(FileLibrary library)
        {
            foreach (Playlist2 current in library.ListAll())
            {
                if (!this._CurrPlaylists.ContainsKey(current.method_6()))
                {
                    this._CurrPlaylists.Add(current.method_6(), current);
                    foreach (ItunesTrack current2 in this._BackUpLibrary.ListChildren(current.method_6()))
                    {
                        if (!this._CurrTracks.ContainsKey(current2.GetTitle() + "@" + current2.GetTrackNumber()))
                        {
                            this._CurrTracks.Add(current2.GetTitle() + "@" + current2.GetTrackNumber(), current2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites oldId to newId in every playlist item of _CurrPlaylists and in every track of
        /// _CurrTracks, so playlist membership follows a track to its new id.
        /// </summary>
        private void ReplaceTrackId(int oldId, int newId)
        {
            foreach (var current in this._CurrPlaylists)
            {
                foreach (TGPlaylistItem current2 in current.Value.method_18())
                {
                    if (current2.Id == oldId)
                    {
                        current2.Id = newId;
                    }
                }
            }
            foreach (ItunesTrack current3 in this._CurrTracks.Values)
            {
                if (current3.GetId() == oldId)
                {
                    current3.SetId(newId);
                }
            }
        }

        private void MergeLibrary(FileLibrary library, Dictionary<string, ItunesTrack> tracks)
        {
            foreach (ItunesTrack current in tracks.Values)
            {
                // Each track's id and totals are set to -1 and its modified time to now before
                // library.IndexOf, whose result becomes the new id. For example, a track with id 7
                // that gets index 42 makes every playlist item with Id 7 point at 42.
                int oldId = current.GetId();
                current.SetId(-1);
                current.SetTotalTracks(-1);
                current.SetTotalDiscs(-1);
                current.SetModified(DateTime.Now);
                int num = library.IndexOf(current);
                this.ReplaceTrackId(oldId, num);
            }
            library.ListAll();
            foreach (Playlist2 current2 in this._CurrPlaylists.Values)
            {
                // Library-kind playlists are matched by the index from method_16 and music-kind
                // ones by the name from method_0; playlists of other kinds are not merged.
                if (current2.method_25() == PlaylistKind.itlPlaylistKindLibrary)
                {
                    Playlist2 libraryPlaylist = library.GetByIndex(current2.method_16());
                    if (libraryPlaylist != null)
                    {
                        foreach (TGPlaylistItem item in current2.method_18())
                        {
                            List<TGPlaylistItem> existingItems = libraryPlaylist.method_18();
                            // An item is added only when the target playlist has no item with the
                            // same Id, so running the merge again adds no duplicates.
                            Predicate<TGPlaylistItem> match = (TGPlaylistItem other) => other.Id == item.Id;
                            if (ListExtensions.Find<TGPlaylistItem>(existingItems, match) == null)
                            {
                                LibraryService.AddPlaylistTrack(libraryPlaylist, item.Id);
                            }
                        }
                    }
                }
                else if (current2.method_25() == PlaylistKind.itlPlaylistKindMusic)
                {
                    Playlist2 musicPlaylist = library.GetByName(current2.method_0());
                    if (musicPlaylist == null)
                    {
                        // A music playlist with no match by name is attached whole, after method_7
                        // is given 0.
                        current2.method_7(0uL);
                        library.Attach(current2);
                    }
                    else
                    {
                        foreach (TGPlaylistItem item in current2.method_18())
                        {
                            List<TGPlaylistItem> existingItems = musicPlaylist.method_18();
                            Predicate<TGPlaylistItem> match = (TGPlaylistItem other) => other.Id == item.Id;
                            if (ListExtensions.Find<TGPlaylistItem>(existingItems, match) == null)
                            {
                                LibraryService.AddPlaylistTrack(musicPlaylist, item.Id);
                            }
                        }
                    }
                }
            }
        }

        public static void ExtractBackUpFolder(string zipFile, string folderName, string targetDir)
        {
            // Any empty argument makes this return without extracting anything.
            if (string.IsNullOrEmpty(zipFile) || string.IsNullOrEmpty(folderName) || string.IsNullOrEmpty(targetDir))
            {
                return;
            }
            string baseDir = System.IO.Path.GetFullPath(targetDir);
            // The trailing separator keeps the prefix check strict: without it, a target of
            // "C:\out" would also accept "C:\outside\x".
            if (!baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += System.IO.Path.DirectorySeparatorChar;
            }
            using (Stream stream = File.OpenRead(zipFile))
            {
                WUL.Zip.ZipInputStream zipInputStream = new WUL.Zip.ZipInputStream(stream);
                byte[] array = new byte[2048];
                WUL.Zip.ZipEntry nextEntry;
                while ((nextEntry = zipInputStream.GetNextEntry()) != null)
                {
                    // Only file entries under folderName followed by "/" are taken, compared
                    // without regard to case. For example, folderName "Music" takes "music/a.mp3"
                    // but not "Musicx/a.mp3".
                    if (nextEntry.Name.StartsWith(folderName + "/", StringComparison.InvariantCultureIgnoreCase) && nextEntry.IsFile)
                    {
                        string entryPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(targetDir, nextEntry.Name));
                        // Entries whose full path ends up outside the target directory, such as
                        // "Music/../../x", are skipped.
                        if (!entryPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        string directoryName = System.IO.Path.GetDirectoryName(nextEntry.Name);
                        string fileName = System.IO.Path.GetFileName(nextEntry.Name);
                        if (!System.IO.Directory.Exists(System.IO.Path.Combine(targetDir, directoryName)))
                        {
                            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(targetDir, directoryName));
                        }
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            FileStream fileStream = File.Create(System.IO.Path.Combine(targetDir, nextEntry.Name));

                            while (true)
                            {
                                // Copies the current entry in 2048-byte chunks until Read returns
                                // 0 or less.
                                int num = zipInputStream.Read(array, 0, array.Length);
                                if (num <= 0)
                                {
                                    break;
                                }
                                fileStream.Write(array, 0, num);
                            }
                            fileStream.Close();
                        }
                    }
                }
                zipInputStream.Close();
            }
        }

        public override void ReleaseResources()
        {
            base.ReleaseResources();
        }

        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Replaces code points 0–8, 11–12, 14–32 and 65534 with a space. Tab, line feed and
        /// carriage return are kept, and 32 is the space itself, so spaces are unchanged.
        /// </summary>
        private String RemoveInvalidXmlChars(char[] chars)
        {
            StringBuilder stringBuilder = new StringBuilder();
            char[] array = chars;
            for (int i = 0; i < array.Length; i++)
            {
                char c = array[i];
                int num = (int)c;
                if ((num >= 0 && num <= 8) || (num >= 11 && num <= 12) || (num >= 14 && num <= 32) || (num == 65534))
                {
                    stringBuilder.AppendFormat(" ", num);
                }
                else
                {
                    stringBuilder.Append(c);
                }
            }
            return stringBuilder.ToString();
        }
    }
}
