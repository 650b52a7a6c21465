/*
 * Shows one playlist as a list row and copies its tracks to a car storage folder, one file at a
 * time. The constructor collects the playlist's usable local tracks into Tracks and fixes their
 * count. StartSync creates the destination folder and starts the first track. After that, each
 * transfer's completion callback, OnTrackSynced, updates the counters and either starts the next
 * track through SyncNextTrack or finishes through CheckComplete. The fields nIndex, syncedCount,
 * faileCount and itemStatus carry state from one track to the next, so ResetSync has to run before
 * the item is synced again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

using ZALRELIN.Device;

using WUL.Ctrls;

using NewTunesGo.Models;

namespace NewTunesGo.CarPlaylistMgr
{
    [System.ComponentModel.ToolboxItem(true)]
    public partial class CarPlaylistItem : GCustomListViewItem
    {
        Playlist2 playlist;
        /// <summary>
        /// Filled only by InitTrackItems, which runs in the constructor. SyncNextTrack indexes into
        /// this list.
        /// </summary>
        List<ItunesTrack> Tracks = new List<ItunesTrack>();
        DevicePlaylist carPlaylist;
        EventHandler updateProgressHandler;
        TaskCompletedHandler completeHandler;
        /// <summary>
        /// syncedCount counts every finished track, including failed and skipped ones. faileCount
        /// counts the failed and skipped tracks. nIndex is the position of the next track to start.
        /// </summary>
        int syncedCount;
        int faileCount;
        int nIndex;
        int tracksCount;
        Sensitivity itemStatus;

        protected override GCheckBox InitCheckBox()
        {
            return this.chkCheck;
        }

        public CarPlaylistItem(Playlist2 playlistItem)
        {
            InitializeComponent();
            this.playlist = playlistItem;
            // Shows the label as "Name(3)", with no space before the bracket. ResetSync and
            // UpdateName insert a space.
            this.labName.Text = $"{playlistItem.GetName()}({InitTrackItems()})";
        }

        int InitTrackItems()
        {
            int nCount = 0;
            long totalSize = 0;
            foreach (TGPlaylistItem v in playlist.GetMusics())
            {
                ItunesTrack tki = LibraryService.GetInstance().GetTrackItem(v.Id);
                // The description is used as a file path. An entry is skipped when the description
                // is empty, starts with "http", ends in ".pdf" (ignoring case) or names no
                // existing file.
                if (tki != null 
                    && !String.IsNullOrEmpty(tki.GetDescription()) 
                    && !tki.GetDescription().StartsWith("http")
                    && !tki.GetDescription().EndsWith(".pdf", StringComparison.OrdinalIgnoreCase)
                    && File.Exists(tki.GetDescription()))
                {
                    if (MediaFileChecks.HasSupportedExtension(tki.GetDescription()))
                    {
                        Tracks.Add(tki);
                        nCount++;
                        // Adds the GetTrackNumber values together; the total is shown through
                        // DpiScaler.FormatSize on labsubSize.
                        totalSize += tki.GetTrackNumber();
                    }
                }
            }
            this.tracksCount = nCount;
            this.labsubSize.Text = DpiScaler.FormatSize(totalSize);
            return nCount;
        }

        void ChangeImage(string skin)
        {
            // ItemStatus can be set from CheckComplete, which is reached through transfer
            // callbacks, so the image change goes through SafeInvoke.
            SafeInvoke(()=>
            {
                imgState.Visible = true;
                imgState.SkinName = skin;
            });
        }

        #region 方法

        /// <summary>
        /// 传输播放列表
        /// </summary>
        /// <param name="device">目标设备</param>
        /// <param name="updateProgressHandler">传送完一个文件执行的 eventHandler</param>
        public void StartSync(Device2 device, TaskCompletedHandler completeHandler, EventHandler updateProgressHandler)
        {
            this.updateProgressHandler = updateProgressHandler;
            this.completeHandler = completeHandler;

            this.ItemStatus = Sensitivity.Level1;

            // The name is made safe for a file name, and then its dots become spaces. For example,
            // "Road.Trip" becomes the folder "Road Trip" under the device media root.
            string playlistName = DpiScaler.GetSafeFileName(playlist.GetName(), ' ');
            playlistName = playlistName.Replace('.', ' ');
            string playlistDir = Path.Combine(device.GetMediaManager().RootDirectory.FullName, playlistName);

            // An existing folder is reused as it is.
            if (!Directory.Exists(playlistDir))
                Directory.CreateDirectory(playlistDir);

            carPlaylist = new DevicePlaylist(playlistDir);
            // Starts only the first track; each later track is started from OnTrackSynced.
            SyncNextTrack();
        }
        //开始后台传输
        public void SyncNextTrack()
        {
            // After Cancel sets Level2, no new transfer is started.
            if (this.itemStatus == Sensitivity.Level2)
                return;
            ItunesTrack tki = Tracks[nIndex];
            // Skips tracks whose file has disappeared since construction and counts each one as
            // both synced and failed. Example: with 3 tracks, 2 done and the third missing,
            // syncedCount reaches 3. No transfer callback would follow, so CheckComplete is called
            // here.
            while (nIndex < Tracks.Count && !File.Exists(tki.GetDescription()))
            {
                syncedCount++;
                faileCount++;
                //最后一个任务跳过，没有完成进度条不会显示
                if (syncedCount == Tracks.Count)
                {
                    CheckComplete();
                    return;
                }

                nIndex++;
                tki = Tracks[nIndex];
            }
            // Moves past the track being started, so the next call begins at the following track.
            nIndex++;
            SyncingFileName = Path.GetFileNameWithoutExtension(tki.GetDescription());
            TrackTransfer transfer = new TrackTransfer(this.ToCarFormat(tki.GetDescription()), carPlaylist.GetMediaDir());
            carPlaylist.AddTransferItem(transfer);
            // Completion goes to OnTrackSynced; OnProgressChanged does nothing.
            transfer.Start(new ProgressChangedEventHandler(OnProgressChanged), new TaskCompletedHandler(OnTrackSynced), false);
        }

        public void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        public void OnTrackSynced(object sender, TaskEventArgs3 e)
        {
            ++syncedCount;
            // Any status other than Success counts as a failure.
            if (e.l() != TaskCompletedStatus.Success)
            {
                faileCount++;
            }

            ChangeStateImage();

            if (syncedCount == Tracks.Count || this.itemStatus == Sensitivity.Level2)
            {
                CheckComplete();
            }
            else
            {
                SyncNextTrack();
            }
        }

        void CheckComplete()
        {
            // Waits at most 60000 ms on the result of carPlaylist.Stop before reporting
            // completion.
            carPlaylist.Stop(null).Wait(60000);

            if (completeHandler != null)
            {
                completeHandler.Invoke(this, null);
            }

            // A cancelled item keeps its Level2 image instead of switching to the finished image.
            if (this.itemStatus != Sensitivity.Level2)
                this.ItemStatus = Sensitivity.Level3;
        }

        void ChangeStateImage()
        {
            if (this.updateProgressHandler != null)
            {
                this.updateProgressHandler.Invoke(this, null);
            }
           
           SafeInvoke(() => { this.UpdateName(); });
        }

        public void Cancel()
        {
            this.ItemStatus = Sensitivity.Level2;
        }
        #endregion
        #region 公共属性

        /// <summary>
        /// 歌曲列表里面歌曲的数量
        /// </summary>
        public int TraksCount
        {
            get { return this.tracksCount; }
        }
        /// <summary>
        /// Clears the counters and the status for another run. Tracks is kept as it is.
        /// </summary>
        public void ResetSync()
        {
            nIndex = 0;
            syncedCount = 0;
            faileCount = 0;
            itemStatus = Sensitivity.Level0;
            this.imgState.Visible = false;
            this.labName.Text = $"{playlist.GetName()} ({tracksCount})";
        }
       
        /// <summary>
        ///  歌曲列表
        /// </summary>
        public Playlist2 Playlist
        {
            get { return playlist; }
        }

        /// <summary>
        /// 歌曲列表的状态
        /// </summary>
        public Sensitivity ItemStatus
        {
            get { return this.itemStatus; }
            set
            {
                this.itemStatus = value;
               
                switch (value)
                {
                    case Sensitivity.Level1:
                        {
                            ChangeImage("WaitImage");                           
                        }
                        break;
                    case Sensitivity.Level2:
                        {
                            ChangeImage("ExportfinishedImageB");
                        }
                        break;
                    case Sensitivity.Level3:
                        {
                            // A finished run with any failure shows the same image as a cancelled
                            // one.
                            if (faileCount > 0)
                            {
                                ChangeImage("ExportfinishedImageB");
                            }
                            else
                            {
                                ChangeImage("ExportFinishedImage");
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

        }

        public String SyncingFileName { get; set; }

        void UpdateName()
        {
            // Example: 5 synced, 1 failed and 6 tracks render as "Name (4/6)", with the 4 in green
            // through GHtmlLabel markup.
            this.labName.Text = $"{playlist.GetName()} (<font face={"\""}Segoe UI{"\""} color=#23d751>{syncedCount - faileCount}</font>/{tracksCount})";
        }

        #endregion
    }

}
