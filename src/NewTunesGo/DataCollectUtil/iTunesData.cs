/*
 * Counts what the local iTunes library holds and whether any device backup folder exists, and
 * keeps the results for the read-only properties. LoadData first checks the Backup folder under
 * the roaming application-data directory. It then opens an ITunesController, walks every playlist
 * of the library source, and sorts the user playlists by their special kind. Ordinary playlists
 * are tallied one at a time, while each special kind stores the track count of its matching
 * playlist. All of this sits in one try block, so a failure keeps whatever was gathered up to that
 * point and only writes a trace line.
 */
using System;
using WUL.Ctrls;
using ZALRELIN.UI.DataCollectUtil;
using System.Diagnostics;
using System.IO;
using ZALRELIN.UI;
using ZALRELIN.Common;

namespace NewTunesGo.DataCollectUtil
{
    public class iTunesData : ZALRELIN.UI.DataCollectUtil.CollectDataBase
    {
        /// <summary>
        /// The fields start at zero or false and keep those values until LoadData writes them.
        /// LoadData never resets them, so on a second call the incremented counters grow again
        /// while the assigned counts are replaced.
        /// </summary>
        private int _iTunesMusic = 0;
        private int _PurchasedMusic = 0;
        private int _iTunesMV = 0;
        private int _iTunesMovie = 0;
        private int _iTunesTV = 0;
        private int _iTunesPodcast = 0;
        private int _iTunesU = 0;
        private int _iTunesTVShow = 0;
        private int _iTunesBook = 0;
        private int _iTunesApp = 0;
        private int _iTunesTone = 0;
        private int _iTunesPlaylist = 0;
        private int _iTunesSmartPlaylist = 0;
        private bool _iTunesBackup = false;
        private int _iTunesPlaylistFolder = 0;
        private int _iTunesPurchasesMusic = 0;
        private int _iTunesGenius = 0;

        /// <summary>
        /// The node name is passed straight to the base collector.
        /// </summary>
        public iTunesData(string nodeName)
            : base(nodeName)
        {

        }

        /// <summary>
        /// Returns true even when an exception was caught, so callers cannot tell a full load from
        /// a partial one by the result.
        /// </summary>
        public override bool LoadData()
        {
            try
            {
                DirectoryInfo info = new DirectoryInfo(GetiTuensBackupPath());
                // The backup flag needs the Backup folder to exist and to have at least one
                // subdirectory. An existing but empty folder leaves the flag false.
                if (info.Exists && info.GetDirectories().Length > 0)
                {
                    this._iTunesBackup = true;
                }
                // The using block disposes the controller once the playlist walk ends, including
                // when an exception leaves the block early.
                using (ITunesController syncClass = new ITunesController())
                {
                    iTunesLib.IITSource source = syncClass.GetITunesApp().LibrarySource;
                    foreach (iTunesLib.IITPlaylist playlist in source.Playlists)
                    {
                        // Playlists that are not user playlists give null from the as-cast and are
                        // skipped without counting.
                        iTunesLib.IITUserPlaylist playlist2 = playlist as iTunesLib.IITUserPlaylist;
                        if (playlist2 != null)
                        {
                            switch (playlist2.SpecialKind)
                            {
                                // A smart playlist with no special kind is counted in both totals.
                                // For example, 3 plain and 2 smart playlists give ITunesPlaylist 5
                                // and ITunesSmartPlaylist 2.
                                case iTunesLib.ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindNone:
                                    if (playlist2.Smart)
                                    {
                                        this._iTunesSmartPlaylist++;
                                    }
                                    this._iTunesPlaylist++;
                                    break;

                                // Each special-kind case assigns rather than adds. If two
                                // playlists share a kind, the one visited last decides the stored
                                // count.
                                case iTunesLib.ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindPurchases:
                                    this._iTunesPurchasesMusic = playlist2.Tracks.Count;
                                    break;

                                case iTunesLib.ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindPodcasts:
                                    this._iTunesPodcast = playlist2.Tracks.Count;
                                    break;

                                // For folder playlists the stored value is the track count of the
                                // folder playlist, not a count of folders.
                                case iTunesLib.ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindFolder:
                                    this._iTunesPlaylistFolder = playlist2.Tracks.Count;
                                    break;

                                case iTunesLib.ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindVideos:
                                    this._iTunesMV = playlist2.Tracks.Count;
                                    break;

                                case iTunesLib.ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindMusic:
                                    this._iTunesMusic = playlist2.Tracks.Count;
                                    break;

                                case iTunesLib.ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindMovies:
                                    this._iTunesMovie = playlist2.Tracks.Count;
                                    break;

                                case iTunesLib.ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindTVShows:
                                    this._iTunesTVShow = playlist2.Tracks.Count;
                                    break;

                                case iTunesLib.ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindBooks:
                                    this._iTunesBook = playlist2.Tracks.Count;
                                    break;

                                case iTunesLib.ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindITunesU:
                                    this._iTunesU = playlist2.Tracks.Count;
                                    break;

                                case iTunesLib.ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindGeniusMix:
                                    this._iTunesGenius = playlist2.Tracks.Count;
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Formatting the exception itself writes its full text, stack trace included, to
                // the trace output.
                Trace.WriteLine(string.Format("iTunesData LoadData Except {0}", ex));
            }
            return true;
        }

        public int ITunesMusic
        {
            get { return this._iTunesMusic; }
        }

        public int PurchasedMusic
        {
            get { return this._PurchasedMusic; }
        }

        public int ITunesMV
        {
            get { return this._iTunesMV; }
        }

        public int ITunesMovie
        {
            get { return this._iTunesMovie; }
        }

        public int ITunesTV
        {
            get { return this._iTunesTV; }
        }

        public int ITunesPodcast
        {
            get { return this._iTunesPodcast; }
        }

        public int ITunesU
        {
            get { return this._iTunesU; }
        }

        public int ITunesTVShow
        {
            get { return this._iTunesTVShow; }
        }

        public int ITunesBook
        {
            get { return this._iTunesBook; }
        }

        public int ITunesApp
        {
            get { return this._iTunesApp; }
        }

        public int ITunesTone
        {
            get { return this._iTunesTone; }
        }

        public int ITunesPlaylist
        {
            get { return this._iTunesPlaylist; }
        }

        public int ITunesSmartPlaylist
        {
            get { return this._iTunesSmartPlaylist; }
        }


        public bool ITunesBackup
        {
            get { return this._iTunesBackup; }
        }


        /// <summary>
        /// Builds ApplicationData, then "Apple Computer", then "MobileSync", then "Backup". The
        /// appDataDir variable is reused to hold the middle step.
        /// </summary>
        private static string GetiTuensBackupPath()
        {
            String appDataDir = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            String syncDirPath = Path.Combine(appDataDir, "Apple Computer");
            appDataDir = Path.Combine(syncDirPath, "MobileSync");
            return Path.Combine(appDataDir, "Backup");
        }


        public int ITunesGenius
        {
            get
            {
                return this._iTunesGenius;
            }
        }

        public int ITunesPurchasesMusic
        {
            get
            {
                return this._iTunesPurchasesMusic;
            }
        }

        public int iTunesPlaylistFolder
        {
            get { return this._iTunesPlaylistFolder; }
        }
    }


}
