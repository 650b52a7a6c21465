/*
 * Shows one device playlist, or one whole media category of a device library, as a list-view row
 * with a checkbox, type image, editable name, a selected/total count and a move button. Both
 * constructors take a shared map of device medias and call ReloadPlaylistMedias, which picks the
 * Android or the iOS/iPod path by platform to fill this row's own media map, every entry starting
 * unselected. PlaylistMedias exposes that map, and RecountSelectedMedias and SetAllMediasSelected
 * each recompute the selected count and end in ShowPlaylistInfo, which redraws the count label and
 * the tri-state checkbox. A click on the name of an already selected row starts an in-place
 * rename. Dragging files in is accepted only when the device checks pass and at least one file has
 * a matching media extension.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using System.Diagnostics;
using WUL.Ctrls;
using System.IO;
using WUL.Ctrls.Html;

namespace NewTunesGo.SyncToDevice
{
    [ToolboxItem(true)]
    public class DevicePlaylistItem : GPhotoItem
    {
        /// <summary>
        /// Bit mask tested against the value from cv() in DevicePlaylistItem_DragEnter; for
        /// example, 6 &amp; 2 gives 2 and the drop is allowed, while 5 &amp; 2 gives 0 and it is
        /// refused.
        /// </summary>
        private const int WritableFlag = 2;

        public event EventHandler MoveButtonClick;

        /// <summary>
        /// Null when the row stands for a whole library category rather than a playlist; the fill
        /// methods and the label text branch on this.
        /// </summary>
        private DevicePlaylist2 CurPlaylist;

        private MediaCategoryProvider mediaCategory;
        private MediaType mediaType;

        private Device3 curDevice;
        /// <summary>
        /// Both counts are reset in ReloadPlaylistMedias; mediaCount is taken from
        /// curPlaylistMedias.Count at the end of each reload.
        /// </summary>
        private int mediaCount;
        private int selectCount;

        /// <summary>
        /// Map supplied by the caller and only enumerated here, as the pool that this row's medias
        /// are drawn from.
        /// </summary>
        private Dictionary<MediaItem2, bool> AllMedias;
        /// <summary>
        /// This row's medias, each mapped to its selected flag; the constructors must create it
        /// before ReloadPlaylistMedias runs, because the reload starts by clearing it.
        /// </summary>
        private Dictionary<MediaItem2, bool> curPlaylistMedias;

        /// <summary>
        /// Records whether the row was already selected when the button went down, so that the
        /// click which first selects a row does not also start a rename.
        /// </summary>
        private bool isMouseDownSelected = false;

        private System.ComponentModel.IContainer components = null;
        private GCustomListViewSubItem ChkItem;
        private GCustomListViewSubItem ThunbItem;
        private GCustomListViewSubItem NameItem;
        private GCustomListViewSubItem CountItem;
        private GCustomListViewSubItem MoveBtnItem;
        private GButton moveBtn;
        private GCheckBox chkChecked;
        private GImage imgType;
        private GHtmlLabel labNum;

        /// <summary>
        /// Category-based constructor: the label uses category.GetName() when cur is null, and
        /// mediaType keeps its default value.
        /// </summary>
        public DevicePlaylistItem(Device3 sourceDevice, DevicePlaylist2 cur, MediaCategoryProvider category, int count, Dictionary<MediaItem2, bool> objectMap)
        {
            InitializeComponent();
            AllMedias = objectMap;
            this.CurPlaylist = cur;
            this.mediaCategory = category;
            this.curDevice = sourceDevice;
            NameItem.Text = (CurPlaylist == null) ? category.GetName() : cur.d1();
            curPlaylistMedias = new Dictionary<MediaItem2, bool>();
            ReloadPlaylistMedias();
        }

        /// <summary>
        /// Type-based constructor: mediaCategory stays null, so MediaCategoryType falls back to
        /// mediaType, and any type without a case leaves the designer's empty name.
        /// </summary>
        public DevicePlaylistItem(Device3 sourceDevice, MediaType type, DevicePlaylist2 cur, int count, Dictionary<MediaItem2, bool> objectMap)
        {
            InitializeComponent();
            curPlaylistMedias = new Dictionary<MediaItem2, bool>();
            AllMedias = objectMap;
            this.curDevice = sourceDevice;
            this.CurPlaylist = cur;
            this.mediaType = type;
            switch (type)
            {
                case MediaType.AndroidPlaylist:
                    NameItem.Text = cur.d1();
                    break;
                case MediaType.Audio:
                    NameItem.Text = WUL.Localization.ML.GetText("INF_MusicCategory", "Musics");
                    break;
                case MediaType.Video:
                    NameItem.Text = WUL.Localization.ML.GetText("INF_MovieCategory", " Videos");
                    break;
                default:
                    break;
            }
            ReloadPlaylistMedias();
        }

        protected override void OnMouseDownHandler(HandledMouseEventArgs e)
        {
            // Must be read before the base handler runs, because the base handler may change
            // Selected.
            isMouseDownSelected = Selected;
            base.OnMouseDownHandler(e);
        }

        protected override void OnMouseUpHandler(HandledMouseEventArgs e)
        {
            base.OnMouseUpHandler(e);
            Point dragStartLocation = DragStartLocation;
            // A rename needs a real, non-empty playlist, a row that was already selected at
            // mouse-down and a single left click.
            if (Playlist != null && Playlist.GetKind() != PlaylistKindCode.EmptyPlaylist && isMouseDownSelected && Selected
                && e.Button == MouseButtons.Left && e.Clicks == 1)
            {
                // The pointer must move less than 2 pixels on each axis; a press at (10,10)
                // released at (11,11) qualifies, but a release at (12,10) does not. The release
                // must also fall inside the name cell.
                if (Math.Abs(e.Location.X - dragStartLocation.X) < 2 && Math.Abs(e.Location.Y - dragStartLocation.Y) < 2 && NameItem.RenderBounds.Contains(e.Location))
                {
                    if (IsEditing)
                        EndEdit(true);
                    else
                        BeginEdit(2, PlaylistName);
                }
            }
        }

        /// <summary>
        /// Gathers the names of the device's other playlists, skipping this one by comparing b()
        /// identities, so that the current name is not in the list passed to GetUniqueName with the
        /// "{0}{1}" format.
        /// </summary>
        private string ValidatePlaylistName(string name)
        {
            List<string> names = new List<string>();
            PlaylistCollection storage = null;
            switch (this.curDevice.c().x())
            {
                case MobilePlatformID.Android:
                    storage = ((DeviceLibrary)this.curDevice.n()).p();
                    break;
                case MobilePlatformID.iOS:
                case MobilePlatformID.iPod:
                    storage = ((DeviceLibrary)this.curDevice.q()).p();
                    break;
                default:
                    break;
            }

            // Storage stays null for any platform other than Android, iOS or iPod.
            foreach (DevicePlaylist2 list in (System.Collections.IEnumerable)storage)
            {
                //itselft
                if (!((object)((IItemIdentity)list).b()).Equals((object)((IItemIdentity)Playlist).b()))
                {
                    names.Add(list.d1());
                }
            }
            name = DpiScaler.GetUniqueName(name, names, "{0}{1}");
            return name;
        }

        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);


            // An empty label, or one that differs from the current name only in letter case (say
            // "Rock" to "rock"), takes the else branch and is not renamed.
            if (!string.IsNullOrEmpty(e.Label) && !string.Equals(e.Label, PlaylistName, StringComparison.InvariantCultureIgnoreCase))
            {
                string newName = ValidatePlaylistName(e.Label);

                //playlist 和 smart playlist 可以更改
                if (Playlist.GetCnenType() == EntryStatus.Folder_Playlist || (Playlist.GetCnenType() == EntryStatus.NormalPlaylist_Smart && e.Label != Playlist.d1()))
                {
                    ((IDeviceTransfer)Playlist).b();
                    // Runs after b() and before NameItem and d4 are updated, so the label shows
                    // the deduplicated newName rather than the raw edit text.
                    Playlist.dt(newName);
                    NameItem.Text = newName;
                    ((AsyncPlaylistHost)Playlist).d4(null, null);
                } 

            }

            else
            {
                NameItem.Text = PlaylistName;
            }
            // Cleared on every path, whether the rename was applied or not.
            IsAdding = false;
        }

        protected override GCheckBox InitCheckBox()
        {
            return chkChecked;
        }

        protected override void InitCheckBox(GCheckBox checkBox)
        {
            base.InitCheckBox(chkChecked);
            // The checkbox is hidden in the large-icon view; the designer sets the Details view.
            chkChecked.Visible = (View != System.Windows.Forms.View.LargeIcon);
        }

        /// <summary>
        /// Renders the count and sets the checkbox state. For example, 3 of 10 selected shows a
        /// highlighted "3/10" with Indeterminate, 10 of 10 shows Checked, and 0 of 10 shows "10"
        /// with Unchecked. With no medias the check state is left as it was.
        /// </summary>
        private void ShowPlaylistInfo()
        {
            if (selectCount > 0)
            {
                labNum.Text = string.Format("<div align=right><font color=#23d751>{0}</font>/{1}</div>", selectCount, mediaCount);
            }
            else
            {
                labNum.Text = string.Format("<div align=right>{0}</div>", mediaCount);
            }
            if (mediaCount > 0)
            {
                if (selectCount == mediaCount) CheckState = CheckState.Checked;
                else if (selectCount > 0) CheckState = CheckState.Indeterminate;
                else CheckState = CheckState.Unchecked;
            }
        }

        public void ReloadPlaylistMedias()
        {
            curPlaylistMedias.Clear();
            selectCount = 0;
            mediaCount = 0;
            switch (curDevice.c().x())
            {
                case MobilePlatformID.Android:
                    InitAndroidPlaylistMedias();
                    break;
                case MobilePlatformID.iOS:
                case MobilePlatformID.iPod:
                    InitIOSPlaylistMedias();
                    break;
                default:
                    break;
            }
            mediaCount = curPlaylistMedias.Count;
            // Goes through SafeInvoke, while RecountSelectedMedias and SetAllMediasSelected call
            // ShowPlaylistInfo directly.
            this.SafeInvoke(new MethodInvoker(ShowPlaylistInfo));
        }
        //From All Android Medias
        private void InitAndroidPlaylistMedias()
        {
            // Any exception is only traced, so curPlaylistMedias may stay partly filled, and
            // ReloadPlaylistMedias still counts whatever was added.
            try
            {
                //插入到播放列表中
                if (CurPlaylist != null)
                {
                    // Indexes the shared medias by their b() identity so that each playlist entry
                    // can be matched by entry.s(); the device collection count only presizes the
                    // list.
                    SortedList<object, MediaItem2> sList = new SortedList<object, MediaItem2>(((System.Collections.ICollection)curDevice.n().n()).Count);
                    foreach (KeyValuePair<MediaItem2, bool> item in AllMedias)
                    {
                        try
                        {
                            sList.Add(((IItemIdentity)item.Key).b(), item.Key);
                        }
                        catch (ArgumentException) { }
                    }

                    // Walks the entries in playlist order; TryGetValue leaves found null when no
                    // media matches, and that entry is skipped.
                    foreach (PlaylistEntry entry in (System.Collections.IEnumerable)CurPlaylist.g())
                    {
                        MediaItem2 found;
                        sList.TryGetValue(entry.s(), out found);
                        // The identity check keeps a media that the playlist references several
                        // times to a single row entry; without it, Add would throw on the repeated
                        // key and the try block would abandon the rest of the fill.
                        if (found != null && !IsExistTransferMedia(found))
                        {
                            curPlaylistMedias.Add(found, false);
                        }
                    }
                }
                else
                {
                    //插入到library
                    foreach (KeyValuePair<MediaItem2, bool> item in AllMedias)
                    {
                        // With no playlist, the Android path keeps every shared media whose bv()
                        // equals mediaType.
                        if (((MediaInfo)item.Key).bv() == mediaType)
                        {
                            curPlaylistMedias.Add(item.Key, false);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("DevicePlaylistItem InitAndroidPlaylistMedias except:{0}", e.Message));
            }
        }

        /// <summary>
        /// Linear scan comparing b() identities, not dictionary keys, so two distinct MediaItem2
        /// objects with the same identity also count as present.
        /// </summary>
        bool IsExistTransferMedia(MediaItem2 media)
        {
            bool isExist = false;

            foreach (KeyValuePair<MediaItem2, bool> item in curPlaylistMedias)//2.7加入传输列表后，左侧传输列表有项目在播放列表中出现多次
            {
                if (((object)((IItemIdentity)item.Key).b()).Equals((object)((IItemIdentity)media).b()))
                {
                    isExist = true;
                    break;
                }
            }
            return isExist;
        }


        /// <summary>
        /// Same flow as the Android method, but sized from q() and, without a playlist, filtered by
        /// the category type from mediaCategory.
        /// </summary>
        private void InitIOSPlaylistMedias()
        {
            try
            {
                if (CurPlaylist != null)
                {
                    SortedList<object, MediaItem2> sList = new SortedList<object, MediaItem2>(((System.Collections.ICollection)curDevice.q().n()).Count);
                    foreach (KeyValuePair<MediaItem2, bool> item in AllMedias)
                    {
                        try
                        {
                            sList.Add(((IItemIdentity)item.Key).b(), item.Key);
                        }
                        catch (ArgumentException) { }
                    }

                    foreach (PlaylistEntry entry in (System.Collections.IEnumerable)CurPlaylist.g())
                    {
                        MediaItem2 found;
                        sList.TryGetValue(entry.s(), out found);
                        if (found != null && !IsExistTransferMedia(found))
                        {
                            curPlaylistMedias.Add(found, false);
                        }
                    }
                }
                else
                {
                    foreach (KeyValuePair<MediaItem2, bool> item in AllMedias)
                    {
                        if (((IMediaCategory)item.Key).bl() == mediaCategory.GetCategoryType())
                        {
                            curPlaylistMedias.Add(item.Key, false);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("DevicePlaylistItem InitIOSPlaylistMedias except:{0}", e.Message));
            }
        }

        /// <summary>
        /// Counts the true flags in curPlaylistMedias and redraws the row; used after selection
        /// flags change in PlaylistMedias.
        /// </summary>
        public void RecountSelectedMedias()
        {
            selectCount = 0;

            bool item = false;
            foreach (KeyValuePair<MediaItem2, bool> media in curPlaylistMedias)
            {
                curPlaylistMedias.TryGetValue(media.Key, out item);
                if (item == true)
                {
                    selectCount++;
                }
            }

            ShowPlaylistInfo();
        }

        public void SetAllMediasSelected(bool isAllChecked)
        {
            selectCount = 0;

            // The keys are copied first so that values are never written while curPlaylistMedias
            // is being enumerated.
            List<MediaItem2> medias = new List<MediaItem2>(curPlaylistMedias.Count);
            foreach (KeyValuePair<MediaItem2, bool> item in curPlaylistMedias)
            {
                medias.Add(item.Key);
            }
            foreach (MediaItem2 file in medias)
            {
                // Sets every flag, so selectCount ends at either the total or 0.
                curPlaylistMedias[file] = isAllChecked;
                if (isAllChecked)
                    selectCount++;
            }

            ShowPlaylistInfo();
        }

        #region Properties
        public DevicePlaylist2 Playlist
        {
            get { return CurPlaylist; }
        }

        public MediaCategoryProvider MediaCategory
        {
            get { return mediaCategory; }
        }

        /// <summary>
        /// Prefers the category provider. Otherwise Audio maps to Music and Video maps to Video,
        /// and any other type gives the enum default.
        /// </summary>
        public MediaCategoryType MediaCategoryType
        {
            get
            {
                MediaCategoryType category = default(MediaCategoryType);
                if (mediaCategory != null)
                {
                    category = mediaCategory.GetCategoryType();
                }
                else
                {
                    switch (mediaType)
                    {
                        case MediaType.Audio:
                            category = MediaCategoryType.Music;
                            break;
                        case MediaType.Video:
                            category = MediaCategoryType.Video;
                            break;
                    }
                }

                return category;
            }
        }

        public MediaType MediaType
        {
            get { return mediaType; }
        }

        public string PlaylistName
        {
            get { return NameItem.Text; }
        }

        public Dictionary<MediaItem2, bool> PlaylistMedias
        {
            get { return curPlaylistMedias; }
        }

        public bool IsAdding { get; set; }

        public string ImgTypeSkin
        {
            set
            {
                imgType.SkinName = value;
            }
        }

        /// <summary>
        /// True when all medias or none are selected; 0 of 5 and 5 of 5 give true, 2 of 5 gives
        /// false, and an empty row gives true.
        /// </summary>
        public bool ItemsAllChecked
        {
            get { return selectCount == curPlaylistMedias.Count || selectCount == 0; }
        }
        #endregion Properties

        #region Private Methods

        private void moveBtn_Click(object sender, EventArgs e)
        {
            DataCollectLogger.LogEmptyEvent("Enter_SongPage");
            // Fires only when there are subscribers; the log call happens on every click.
            if (MoveButtonClick != null)
            {
                MoveButtonClick(this, e);
            }
        }

        private void DevicePlaylistItem_DragEnter(object sender, DragEventArgs e)
        {
            TunesGoForm.Instance.Activate();
            // On iOS and iPod, drops are refused unless the WritableFlag bit is set.
            if (curDevice.c().x() == MobilePlatformID.iOS || curDevice.c().x() == MobilePlatformID.iPod)
            {
                if (((int)((DeviceCapabilities)curDevice.q()).cv() & WritableFlag) != WritableFlag)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
            }
            // Only file drops are counted; other data formats leave the effect unchanged.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                //手机没有连接时不能拖入文件
                if (curDevice.IsReady() == false)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }

                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                int count = 0;
                foreach (string file in files)
                {
                    if (Directory.Exists(file))
                    {
                        // GetFiles lists only the folder's top level, so files in subfolders are
                        // not counted.
                        string[] folderFiles = Directory.GetFiles(file);
                        foreach (string str in folderFiles)
                        {
                            // Extensions are upper-cased before the check, so "song.mp3" is tested
                            // as ".MP3"; files with no extension are skipped.
                            string strExtName = Path.GetExtension(str).ToUpper();
                            if (!string.IsNullOrEmpty(strExtName) && MediaExtensions.smethod_10(strExtName, MediaCategoryType))
                            {
                                count++;
                            }
                        }
                    }
                    else
                    {
                        string strExtName = Path.GetExtension(file).ToUpper();
                        if (!string.IsNullOrEmpty(strExtName) && MediaExtensions.smethod_10(strExtName, MediaCategoryType))
                        {
                            count++;
                        }
                    }
                }
                // One matching file is enough to accept the whole drop and show the drag-in skin,
                // which DragLeave and DragDrop clear again.
                if (count > 0)
                {
                    e.Effect = DragDropEffects.All;
                    BackgroundSkin = "imgDragIn";
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
        }

        private void DevicePlaylistItem_DragLeave(object sender, EventArgs e)
        {
            BackgroundSkin = "";
        }

        private void CountItem_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clears the drag highlight and logs the drop target; no files are copied in this handler.
        /// </summary>
        private void DevicePlaylistItem_DragDrop(object sender, DragEventArgs e)
        {
            BackgroundSkin = "";
            string strEventName = "Drop_Complete";
            KeyValuePair<string, string>[] pairs = new KeyValuePair<string, string>[] { DataCollectLogger.MakePair("DroptoWhere", "Playlist") };
            DataCollectLogger.WriteLog(strEventName, pairs);
        }
        #endregion Private Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds five cells, in order checkbox, type image, name, count label and move button,
        /// whose widths of 31, 34, 139, 68 and 21 add up to 293 within the 313-pixel row. It also
        /// wires the click and drag handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.ChkItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.chkChecked = new WUL.Ctrls.GCheckBox();
            this.ThunbItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.imgType = new WUL.Ctrls.GImage();
            this.NameItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.CountItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.labNum = new WUL.Ctrls.Html.GHtmlLabel();
            this.MoveBtnItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.moveBtn = new WUL.Ctrls.GButton();
            this.ChkItem.SuspendLayout();
            this.ThunbItem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgType)).BeginInit();
            this.CountItem.SuspendLayout();
            this.MoveBtnItem.SuspendLayout();
            this.SuspendLayout();
            // 
            // ChkItem
            // 
            this.ChkItem.BackColor = System.Drawing.Color.Transparent;
            this.ChkItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ChkItem.GControls.Add(this.chkChecked);
            this.ChkItem.Name = "ChkItem";
            this.ChkItem.Width = 31;
            // 
            // chkChecked
            // 
            this.chkChecked.ContentLayout = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkChecked.Cursor = System.Windows.Forms.Cursors.Default;
            this.chkChecked.Location = new System.Drawing.Point(0, 3);
            this.chkChecked.Name = "chkChecked";
            this.chkChecked.Size = new System.Drawing.Size(29, 40);
            this.chkChecked.Spacing = 0;
            this.chkChecked.TabIndex = 2;
            this.chkChecked.TabStop = true;
            // 
            // ThunbItem
            // 
            this.ThunbItem.GControls.Add(this.imgType);
            this.ThunbItem.Name = "ThunbItem";
            this.ThunbItem.Width = 34;
            // 
            // imgType
            // 
            this.imgType.Location = new System.Drawing.Point(6, 12);
            this.imgType.Name = "imgType";
            this.imgType.Size = new System.Drawing.Size(22, 22);
            // 
            // NameItem
            // 
            this.NameItem.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.NameItem.ForeColor = System.Drawing.Color.FromArgb(87, 87, 87);
            this.NameItem.Name = "NameItem";
            this.NameItem.Width = 139;
            // 
            // CountItem
            // 
            this.CountItem.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.CountItem.ForeColor = System.Drawing.Color.FromArgb(140, 140, 140);
            this.CountItem.GControls.Add(this.labNum);
            this.CountItem.Name = "CountItem";
            this.CountItem.Width = 68;
            this.CountItem.TextChanged += new System.EventHandler(this.CountItem_TextChanged);
            // 
            // labNum
            // 
            this.labNum.Location = new System.Drawing.Point(3, 15);
            this.labNum.Name = "labNum";
            this.labNum.Size = new System.Drawing.Size(65, 16);
            this.labNum.TabStop = true;
            this.labNum.Text = "0/0";
            // 
            // MoveBtnItem
            // 
            this.MoveBtnItem.GControls.Add(this.moveBtn);
            this.MoveBtnItem.Name = "MoveBtnItem";
            this.MoveBtnItem.Width = 21;
            // 
            // moveBtn
            // 
            this.moveBtn.BackgroundSkin = "btnRMove";
            this.moveBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.moveBtn.Location = new System.Drawing.Point(0, 3);
            this.moveBtn.Name = "moveBtn";
            this.moveBtn.Size = new System.Drawing.Size(19, 41);
            this.moveBtn.Click += new System.EventHandler(this.moveBtn_Click);
            // 
            // DevicePlaylistItem
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CoverSkin = "imgDragIn";
            this.GControls.Add(this.ChkItem);
            this.GControls.Add(this.ThunbItem);
            this.GControls.Add(this.NameItem);
            this.GControls.Add(this.CountItem);
            this.GControls.Add(this.MoveBtnItem);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DevicePlaylistItem";
            this.ScrollBars = WUL.Ctrls.GScrollBars.None;
            this.Size = new System.Drawing.Size(313, 46);
            this.SubItems.Add(this.ChkItem);
            this.SubItems.Add(this.ThunbItem);
            this.SubItems.Add(this.NameItem);
            this.SubItems.Add(this.CountItem);
            this.SubItems.Add(this.MoveBtnItem);
            this.View = System.Windows.Forms.View.Details;
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.DevicePlaylistItem_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.DevicePlaylistItem_DragEnter);
            this.DragLeave += new System.EventHandler(this.DevicePlaylistItem_DragLeave);
            this.ChkItem.ResumeLayout(false);
            this.ThunbItem.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgType)).EndInit();
            this.CountItem.ResumeLayout(false);
            this.MoveBtnItem.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
