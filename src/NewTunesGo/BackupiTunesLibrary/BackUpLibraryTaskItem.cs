/*
 * Runs a library backup as a task. OnRun saves the library and hands the work to the step routine,
 * while the helpers here build the archive's file names and its description XML. _DicFileNames is
 * the shared state: GetUniqueFileName keeps its values distinct, BuildDescribeXml writes it out as
 * Item elements, and the zip progress timer reads its values to name the file being packed. The
 * progress timer polls the growing zip file every half second, so it has to be started before
 * archiving and stopped with StopZipProgressTimer afterwards. The static constructor sets the
 * entry names that RestoreBackUpLibraryTaskItem reads back from the archive.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Syromex.iTunes;
using System.Xml;

using System.IO;

using System.Timers;


using ZALRELIN.TaskManagement;
using NewTunesGo.Models;

namespace NewTunesGo.BackupiTunesLibrary
{
    public partial class BackUpLibraryTaskItem : ExportImportTaskBase<BackUpLibraryTaskItem, BackUpTaskStep>
    {
        /// <summary>
        /// Entry names inside the backup archive. They are set in the static constructor but are
        /// public and writable, so any reassignment also changes what RestoreBackUpLibraryTaskItem
        /// looks for.
        /// </summary>
        public static string FileDictionaryXmlName;

        public static string ItlFileName;

        public static string LibraryXmlName;

        public static string OldLibraryXmlName;

        private string _DirPath;

        private List<ItunesTrack> _FailTracksList;

        /// <summary>
        /// Maps each key to a stored file name. GetUniqueFileName only checks the values, so the
        /// caller must add each new pair before asking for the next name, or two files can get the
        /// same name.
        /// </summary>
        private Dictionary<string, string> _DicFileNames;

        private FileLibrary _BackUpLibrary;

        private BackUpFileDescribe _backUpFileDescribe;

        /// <summary>
        /// Optional; stays null when the constructor is called without playlist ids.
        /// </summary>
        private Dictionary<ulong, string> _PlayListIds;

        private System.Timers.Timer _getzipProgressTimer;

        /// <summary>
        /// Copy of the _DicFileNames values taken on the first timer tick; pairs added later never
        /// show up in the progress text.
        /// </summary>
        private List<string> listfileNames;

        public override string StateText
        {
            // A non-empty saveStateText always wins. Otherwise the state goes through a localized
            // lookup whose second argument is the fallback text, which is empty for None.
            get
            {
                if (!string.IsNullOrEmpty(this.saveStateText))
                {
                    return this.saveStateText;
                }
                switch (base.State)
                {
                    case TaskState.None:
                        return WUL.Localization.ML.GetText("TaskState.None", "");
                    case TaskState.Waiting:
                        return WUL.Localization.ML.GetText("TaskState.Waiting", "Pending");
                    case TaskState.Running:
                        return WUL.Localization.ML.GetText("TaskState.Running", "Running");
                    case TaskState.Paused:
                        return WUL.Localization.ML.GetText("TaskState.Paused", "Paused");
                    case TaskState.Stopped:
                        return WUL.Localization.ML.GetText("TaskState.Stopped", "Stopped");
                    case TaskState.Finished:
                        return WUL.Localization.ML.GetText("TaskState.Finished", "Finished");
                    case TaskState.Failed:
                        return WUL.Localization.ML.GetText("TaskState.Failed", "Failed");
                    case TaskState.Cancelled:
                        return WUL.Localization.ML.GetText("TaskState.Cancelled", "Cancelled");
                    default:
                        return WUL.Localization.ML.GetText("TaskState.Unknown", "Unknown");
                }
            }
        }

        public BackUpLibraryTaskItem(string dirPath, FileLibrary library, BackUpFileDescribe describe, Dictionary<ulong, string> playListIds = null)
            : base("BackUpLibraryTask", "BackUpLibrary")
        {
            this._DirPath = "";
            this._FailTracksList = new List<ItunesTrack>();
            this._DicFileNames = new Dictionary<string, string>();
            this._DirPath = dirPath;
            this._BackUpLibrary = library;
            this._backUpFileDescribe = describe;
            // The first remaining-time estimate is the total size divided by 36700160; for
            // example, a 73,400,320-byte backup gives 2.0.
            this._RemainTime = (double)this._backUpFileDescribe.GetTotalSize() / 36700160.0;
            this._PlayListIds = playListIds;
        }

        protected override void OnRun(object state)
        {
            // The library is saved before any step runs, including on a resumed run.
            this._BackUpLibrary.Save();
            // None, ReadyBackUpdata and BackUpWorking all go to method_19, and a false result
            // marks the task failed. Any other step makes the run do nothing.
            switch (base.GetStep())
            {
                case BackUpTaskStep.None:
                case BackUpTaskStep.ReadyBackUpdata:
                case BackUpTaskStep.BackUpWorking:
                        if (!this.method_19())
                        {
                            this.RequestFailure();
                        }
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Builds "name_index.ext" and recurses with the next index until no value in _DicFileNames
        /// matches. For example, "song.mp3" gives "song_1.mp3", or "song_2.mp3" if that name is
        /// taken; the recursion depth grows with the number of clashes for one name.
        /// </summary>
        private string GetUniqueFileName(FileInfo fileInfo, int index = 1)
        {
            string name = fileInfo.Name;
            name = fileInfo.Name.Replace(fileInfo.Extension, "") + "_" + index + fileInfo.Extension;
            if (this._DicFileNames.ContainsValue(name))
            {
                index++;
                return this.GetUniqueFileName(fileInfo, index);
            }
            return name;
        }

        private void StartZipProgressTimer(string zipFilePath)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the progress events
            // raised here do not arrive on the thread that started the timer.
            this._getzipProgressTimer = new System.Timers.Timer(500.0);
            this._getzipProgressTimer.Elapsed += delegate(object sender, ElapsedEventArgs e)
            {
                if (System.IO.File.Exists(zipFilePath))
                {
                    try
                    {
                        FileInfo fileInfo = new FileInfo(zipFilePath);
                        // The current file index is estimated from how much of the total size the
                        // zip has reached. For example, a 50 MB zip out of a 100 MB total with 40
                        // files gives 20; the result is then kept at 1 or more and at most the
                        // last list index.
                        int num = (int)((double)fileInfo.Length * 1.0 / (double)this._backUpFileDescribe.GetTotalSize() * (double)this._backUpFileDescribe.GetTotalCount());
                        if (num <= 0)
                        {
                            num = 1;
                        }
                        string text = "";
                        if (this.listfileNames == null)
                        {
                            this.listfileNames = new List<string>();
                            foreach (var current in this._DicFileNames)
                            {
                                this.listfileNames.Add(current.Value);
                            }
                        }
                        if (num > this.listfileNames.Count - 1)
                        {
                            num = this.listfileNames.Count - 1;
                        }
                        // With no file names the upper limit is -1 and indexing throws. That
                        // error, and any other one such as a locked zip, falls into the empty
                        // catch, so a failed tick never stops the timer.
                        text = this.listfileNames[num];
                        string message = string.Format(WUL.Localization.ML.GetText("INF_Backupingprogress", "BackUp...{0}/{1}({2})"), num, this._backUpFileDescribe.GetTotalCount(), text);
                        // The percent is the zip length over the total size times 100, so 50 MB of
                        // 100 MB reports 50.
                        this.OnProgressChanged(new ProgressWithFlagsEventArgs((int)((double)fileInfo.Length * 1.0 / (double)this._backUpFileDescribe.GetTotalSize() * 100.0), message));
                    }
                    catch
                    {
                    }
                }
            };
            this._getzipProgressTimer.Start();
        }

        private void StopZipProgressTimer()
        {
            // Does nothing when no timer exists. Setting the field to null lets a later
            // StartZipProgressTimer create a new timer.
            if (this._getzipProgressTimer != null)
            {
                this._getzipProgressTimer.Stop();
                this._getzipProgressTimer.Dispose();
                this._getzipProgressTimer = null;
            }
        }

        /// <summary>
        /// Returns every file below path, depth first. A path that is not an existing file is
        /// treated as a directory, so empty directories add nothing and a path that is neither
        /// makes GetFileSystemEntries throw.
        /// </summary>
        public List<string> CollectFilePaths(string path)
        {
            List<string> list = new List<string>();
            if (!System.IO.File.Exists(path))
            {
                string[] array = System.IO.Directory.GetFileSystemEntries(path);
                string[] array2 = array;
                for (int i = 0; i < array2.Length; i++)
                {
                    string text = array2[i];
                    list.AddRange(this.CollectFilePaths(text));
                }
            }
            else
            {
                list.Add(path);
            }
            return list;
        }

        /// <summary>
        /// Builds a BackUpFile root with two children. FileDictionary holds Item elements with Key
        /// and Value attributes, the shape that RestoreBackUpLibraryTaskItem.LoadFileDictionary
        /// reads through "//Item". BackUpFileDescribe holds the counts and the total size, under
        /// the attribute name FileLenght.
        /// </summary>
        private string BuildDescribeXml()
        {
            XmlDocument xmlDocument = new XmlDocument();
            XmlNode xmlDeclaration = xmlDocument.CreateXmlDeclaration("1.0", "utf-8", "yes");
            xmlDocument.AppendChild(xmlDeclaration);
            XmlElement xmlElement = xmlDocument.CreateElement("BackUpFile");
            XmlElement xmlElement2 = xmlDocument.CreateElement("FileDictionary");
            foreach (var current in this._DicFileNames)
            {
                XmlElement xmlElement3 = xmlDocument.CreateElement("Item");
                xmlElement3.SetAttribute("Key", current.Key);
                xmlElement3.SetAttribute("Value", current.Value);
                xmlElement2.AppendChild(xmlElement3);
            }
            xmlElement.AppendChild(xmlElement2);
            XmlElement xmlElement4 = xmlDocument.CreateElement("BackUpFileDescribe");
            xmlElement4.SetAttribute("MusicCount", this._backUpFileDescribe.GetMusicCount().ToString());
            xmlElement4.SetAttribute("VideoCount", this._backUpFileDescribe.GetMovieCount().ToString());
            xmlElement4.SetAttribute("OtherCount", this._backUpFileDescribe.GetOtherCount().ToString());
            xmlElement4.SetAttribute("FileLenght", this._backUpFileDescribe.GetTotalSize().ToString());
            xmlElement.AppendChild(xmlElement4);
            xmlDocument.AppendChild(xmlElement);
            return this.XmlToString(xmlDocument);
        }

        public string XmlToString(XmlDocument document)
        {
            // A null encoding makes the writer produce UTF-8, which matches the reader below.
            MemoryStream memoryStream = new MemoryStream();
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, null);
            xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
            document.Save(xmlTextWriter);
            StreamReader streamReader = new StreamReader(memoryStream, Encoding.UTF8);
            // Save leaves the stream at its end, so without this reset ReadToEnd would return an
            // empty string.
            memoryStream.Position = 0L;
            string result = streamReader.ReadToEnd();
            streamReader.Close();
            memoryStream.Close();
            return result;
        }

        /// <summary>
        /// Runs before the type is first used, so the entry names are set before either task reads
        /// them.
        /// </summary>
        static BackUpLibraryTaskItem()
        {
            FileDictionaryXmlName = "FileContrastDic.xml";
            ItlFileName = "iTunesLibrary.itl";
            LibraryXmlName = "GarbeMexMusicLibrary.xml";
            OldLibraryXmlName = "TunesGoLibrary.xml";
        }
    }
}
