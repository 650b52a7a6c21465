/*
 * Shows one media transfer job as an entry in a custom list view and fills its columns from the
 * job's current media. It exposes that entry to players through IPlayableItem and to list hosts
 * through IListItem. The constructor binds the item to a MediaTransferJob, subscribes to its
 * completion, inserts empty sub-items for the media category and picks a cover skin.
 * ApplyCategoryColumns later fills those sub-items with text and tag values. The progress image,
 * status labels, play button and cloud images are built lazily by the Ensure methods the first
 * time a setter or hover needs them, so each can be null until then. Host subscriptions go into
 * one EventHandlerList keyed by private objects, and the Raise methods invoke them with this item
 * as sender.
 */
namespace ZALRELIN.UI.DeviceResources.MediaAndPlaylist
{
    using NewTunesGo.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using ZALRELIN.Device;
    using WUL.Ctrls;
    using WUL.Localization;

    public partial class MediaViewItem : GPhotoItem, IPlayableItem, IListItem
    {
        /// <summary>
        /// Starts at const_22. IsBusyStatus treats every other value as busy, and OnMouseHover
        /// offers the play button only while the status equals const_22. SetStatus overwrites this
        /// field.
        /// </summary>
        private MediaItemStatus mediaItemStatus = MediaItemStatus.const_22;
        /// <summary>
        /// Supplies every column value, the thumbnail, the rename target and all IPlayableItem
        /// data. Most members dereference it and its CurrentMedia directly, so it must be set by
        /// the constructor or the MediaController setter before they run.
        /// </summary>
        private MediaTransferJob mediaController;
        /// <summary>
        /// Chooses the column set and cover skin in InitCategoryColumns and the column set in
        /// ApplyCategoryColumns. BrokenDataItem also changes the play button glyph.
        /// </summary>
        private MediaCategoryType mediaCategory;
        private WUL.Ctrls.GCustomListViewSubItem lstSubItemCheck;
        private WUL.Ctrls.GCustomListViewSubItem lstSubItemState;
        private WUL.Ctrls.GCheckBox chkChecked;
        private WUL.Ctrls.GCustomListViewSubItem lvSubItemiCloudType;
        /// <summary>
        /// When true, both column methods use ComposerColumns whatever the category is.
        /// </summary>
        private bool isPlaylist;
        private Layout iTunesState;
        /// <summary>
        /// Written by SetStatus together with the status.
        /// </summary>
        private string StatusText;
        private string coverPath = string.Empty;
        /// <summary>
        /// Records whether the item was already selected when a mouse press began. It is captured
        /// before base handling can change the selection.
        /// </summary>
        private bool isMouseDownSelected;
        /// <summary>
        /// Begins as the job's IsQuiet value, is replaced by every SetStatus call and is reported
        /// through IListItem.imethod_4.
        /// </summary>
        private bool forbiddenEdit;
        private PlaylistEntry playlistItem;
        /// <summary>
        /// These controls are created on demand by the Ensure methods. Code touching them must
        /// allow for null until then.
        /// </summary>
        private GLabel labStatus;
        private GImage imgProgress;
        private GLabel labStatus2;
        private GButton btnPlay;
        private GImage imgBigiCloud;
        private GImage imgiCloudType;
        private bool isPlaying;
        private bool isFlagged;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds every host subscription. The entries are keyed by the readonly objects below and
        /// read back by the Raise methods.
        /// </summary>
        private EventHandlerList events = new EventHandlerList();
        /// <summary>
        /// Each object serves only as a distinct key into events. A handler added under one key is
        /// raised only by the Raise method that reads the same key.
        /// </summary>
        private readonly object PlayHandler = new object();
        private readonly object ExportHandler = new object();
        private readonly object CancelBackHandler = new object();
        private readonly object EditID3Handler = new object();
        private readonly object NotifyID3InfoChangedHandler = new object();

        public MediaViewItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// InitializeComponent must run first because CreateSubItems inserts category sub-items at
        /// index 1 onward, ahead of the check, cloud-type and state sub-items it adds. The job is
        /// wired to this item before the columns are built.
        /// </summary>
        public MediaViewItem(MediaTransferJob mediaJob, bool playlist = false)
        {
            InitializeComponent();
            isPlaylist = playlist;
            mediaController = mediaJob;
            // When the job completes, OnJobCompleted raises the CancelBack event to whichever host
            // subscribed.
            mediaController.AddCompletedHandler(new EventHandler(OnJobCompleted));
            mediaController.Observers.Add(this);
            mediaCategory = mediaJob.MediaCategory;
            // A quiet job starts with editing forbidden, which hosts can read through imethod_4.
            forbiddenEdit = mediaJob.IsQuiet;
            InitCategoryColumns();
            // method_9 runs again on every view change through OnViewChanged.
            method_9();
        }

        /// <summary>
        /// Builds the white, centred status label once, sized to the item width minus two scaled
        /// pixels. When the icon rectangle is not empty, the label is moved into it with y =
        /// (Bottom - Height) / 2. For example, Bottom 100 and height 13 give y = 43 under integer
        /// division. OnSizeChanged repeats the same placement.
        /// </summary>
        private void EnsureStatusLabel()
        {
            if (labStatus == null)
            {
                Rectangle a = GetPortionRect(ItemBoundsPortion.Icon);
                this.labStatus = new GLabel();
                this.labStatus.ForeColor = Color.White;
                this.labStatus.Location = new Point(1, 1);
                this.labStatus.Name = "labStatus";
                this.labStatus.AutoHeight = true;
                this.labStatus.Size = new Size(base.Width - DpiScaler.Scale(2), DpiScaler.Scale(13));
                this.labStatus.TextAlign = ContentAlignment.MiddleCenter;
                this.labStatus.Visible = true;
                base.GControls.Add(this.labStatus);
                if (!a.IsEmpty)
                {
                    this.labStatus.SetBounds(a.X, (a.Bottom - this.labStatus.Height) / 2, a.Width, this.labStatus.Height);
                }
            }
        }

        /// <summary>
        /// Builds the progress image once, hidden and one pixel wide, so a caller grows its width
        /// later. Its height is the item height, less Scale(30) in LargeIcon view. For example, an
        /// item 124 high in LargeIcon gives 94 when Scale(30) returns 30. MediaViewItem_SizeChanged
        /// recomputes the height afterwards.
        /// </summary>
        private void EnsureProgressImage()
        {
            if (imgProgress == null)
            {
                this.imgProgress = new GImage();
                this.imgProgress.BackColor = Color.Transparent;
                this.imgProgress.Location = new Point(0, 0);
                this.imgProgress.Name = "imgProgress";
                int a = base.Height;
                if (base.View == View.LargeIcon)
                {
                    a -= DpiScaler.Scale(30);
                }
                this.imgProgress.Size = new Size(1, a);
                this.imgProgress.SkinName = "imgProgress(1)";
                this.imgProgress.TabIndex = 1;
                this.imgProgress.Visible = false;
                base.GControls.Add(this.imgProgress);
            }
        }

        /// <summary>
        /// The second status label lives inside the state sub-item rather than on the item surface.
        /// It is anchored left, right and top so it stretches with that column, and it truncates
        /// long text with an ellipsis.
        /// </summary>
        private void EnsureStatus2Label()
        {
            if (labStatus2 == null)
            {
                this.labStatus2 = new GLabel();
                this.labStatus2.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
                this.labStatus2.AutoEllipsis = true;
                this.labStatus2.ForeColor = System.Drawing.Color.FromArgb(140, 140, 140);
                this.labStatus2.Name = "labStatus2";
                this.labStatus2.Size = new Size(DpiScaler.Scale(114), DpiScaler.Scale(13));
                this.labStatus2.Location = new Point(DpiScaler.Scale(5), DpiScaler.Scale(10));
                this.labStatus2.TabIndex = 11;
                this.labStatus2.TextAlign = ContentAlignment.MiddleLeft;
                lstSubItemState.GControls.Add(this.labStatus2);
            }
        }

        /// <summary>
        /// Builds the hover button once inside the state sub-item, hidden until OnMouseHover shows
        /// it. BrokenDataItem entries get the delete glyph and the others get the play glyph. The
        /// tooltip is assigned again after the branch, so every category ends with the localized
        /// Play text. A click raises the Play event.
        /// </summary>
        private void EnsurePlayButton()
        {
            if (btnPlay == null)
            {
                this.btnPlay = new GButton();
                this.btnPlay.BackgroundSkin = "";
                this.btnPlay.Location = new Point(DpiScaler.Scale(46), DpiScaler.Scale(7));
                this.btnPlay.Name = "btnPlay";
                this.btnPlay.Size = new Size(DpiScaler.Scale(18), DpiScaler.Scale(18));
                this.btnPlay.TabIndex = 2;
                this.btnPlay.ToolTip = "Play";
                this.btnPlay.UseSysBackground = false;
                this.btnPlay.Visible = false;
                if (mediaCategory == MediaCategoryType.BrokenDataItem)
                {
                    this.btnPlay.ToolTip = ML.GetText("INF_Delete", "delete");
                    this.btnPlay.GlyphSkin = "FlBtnDelSms";
                }
                else
                {
                    this.btnPlay.GlyphSkin = "btnplayEx";
                }

                this.btnPlay.ToolTip = ML.GetText("INF_Play", "Play");
                this.btnPlay.Click += new EventHandler(this.btnPlay_Click);
                lstSubItemState.GControls.Add(this.btnPlay);
            }
        }

        /// <summary>
        /// Each image is created on its own null check. The small one sits in the cloud-type
        /// sub-item and the large one on the item surface.
        /// </summary>
        private void EnsureCloudImages()
        {
            if (imgiCloudType == null)
            {
                this.imgiCloudType = new GImage();
                this.imgiCloudType.Location = new Point(DpiScaler.Scale(2), DpiScaler.Scale(3));
                this.imgiCloudType.Name = "imgiCloudType";
                this.imgiCloudType.Size = new Size(DpiScaler.Scale(28), DpiScaler.Scale(25));
                this.imgiCloudType.SkinName = "iCloudTypeImg";
                lvSubItemiCloudType.GControls.Add(this.imgiCloudType);
            }
            if (imgBigiCloud == null)
            {
                this.imgBigiCloud = new GImage();
                this.imgBigiCloud.Location = new Point(DpiScaler.Scale(2), DpiScaler.Scale(2));
                this.imgBigiCloud.Name = "imgBigiCloud";
                this.imgBigiCloud.Size = new Size(DpiScaler.Scale(35), DpiScaler.Scale(35));
                this.imgBigiCloud.SizeMode = PictureBoxSizeMode.AutoSize;
                this.imgBigiCloud.SkinName = "iCloudTypeImg(2)";
                base.GControls.Add(this.imgBigiCloud);
            }
        }

        /// <summary>
        /// Hands the base class the designer-built check box instead of letting it create one.
        /// </summary>
        protected override GCheckBox InitCheckBox()
        {
            return this.chkChecked;
        }

        /// <summary>
        /// Ignores the passed box and always initializes chkChecked. The box is hidden in LargeIcon
        /// view and shown in the other views.
        /// </summary>
        protected override void InitCheckBox(GCheckBox checkBox)
        {
            base.InitCheckBox(this.chkChecked);
            this.chkChecked.Visible = (base.View != View.LargeIcon);
        }

        /// <summary>
        /// Selected and unselected entries use different cloud skins, so the icon is refreshed on
        /// every selection change.
        /// </summary>
        protected override void OnSelectedChanged(GCustomListSelectItemEventArgs e)
        {
            base.OnSelectedChanged(e);
            UpdateCloudIcon();
        }

        protected override void OnViewChanged(EventArgs e)
        {
            base.OnViewChanged(e);
            method_9();
        }

        /// <summary>
        /// The button exists only after EnsurePlayButton has run, so hiding it before then does
        /// nothing.
        /// </summary>
        private void SetPlayButtonVisible(bool visible)
        {
            if (btnPlay != null)
            {
                btnPlay.Visible = visible;
            }
        }

        /// <summary>
        /// Shows the button only when the view is not LargeIcon, no progress image is visible, and
        /// the state sub-item either has empty text or has text other than the localized Deleting
        /// string while the status is const_22. In every other case the button is hidden if it
        /// exists.
        /// </summary>
        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            if ((base.View != View.LargeIcon)
               &&
               (
                    (imgProgress == null)
                   ||
                   !imgProgress.Visible
                )
                &&
                (
                    String.IsNullOrEmpty(this.lstSubItemState.Text)
                   ||
                   (
                      (this.lstSubItemState.Text != ML.GetText("INF_Deleting", "Deleting"))
                      &&
                      (
                         (this.mediaItemStatus == MediaItemStatus.const_22)
                         &&
                         (this.mediaItemStatus != MediaItemStatus.const_13)
                      )
                   )
                ))
            {
                // Creation comes before showing, so the first hover that qualifies builds the
                // button.
                EnsurePlayButton();
                SetPlayButtonVisible(true);
            }
            else
            {
                SetPlayButtonVisible(false);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Hiding on leave keeps at most the hovered entry showing its button.
            SetPlayButtonVisible(false);
        }

        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            // Renames only when the label is non-empty, the job state is not const_11, the media's
            // i() is not EntryStatus.Invalid and the label differs from the current d1() value. A
            // cancelled edit gives a null label and is skipped.
            if (((e.Label != null) && (!string.IsNullOrEmpty(e.Label)))
               && (mediaController.CurrentState != MediaItemStatus.const_11)
               && (((IDeviceTransfer)mediaController.CurrentMedia).i() != EntryStatus.Invalid)
               && (e.Label != ((NamedItem)mediaController.CurrentMedia).d1()))
            {
                this.mediaController.RenameMedia(e.Label);
                // Updates sub-item 1, the item Text and sub-item 0 the same way FillSubItems lays
                // them out, so the row shows the new name without a full refill.
                base.SubItems[1].Text = e.Label;
                this.Text = e.Label;
                base.SubItems[0].Text = string.Empty;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Keeps the status label centred in the icon area after a resize, using the same
            // formula as EnsureStatusLabel.
            if (labStatus != null)
            {
                Rectangle a = GetPortionRect(ItemBoundsPortion.Icon);
                if (!a.IsEmpty)
                {
                    labStatus.SetBounds(a.X, (a.Bottom - labStatus.Height) / 2, a.Width, labStatus.Height);
                }
            }
        }

        protected override void BuildThumbnail()
        {
            // Asks the job for a 100 by 100 thumbnail. When none is returned, the base is called
            // with null unless the control is disposing, and during disposal nothing is built.
            Image image = this.mediaController.GetThumbnail(new Size(100, 100));
            if (image != null)
            {
                base.BuildThumbnail(image);
            }
            else if (!base.Disposing)
            {
                base.BuildThumbnail(null);
            }
        }

        /// <summary>
        /// Hands RebuildThumbnail to SafeInvoke instead of calling BuildThumbnail directly. A job
        /// or observer can therefore trigger the rebuild without running it inline.
        /// </summary>
        public void QueueThumbnailRebuild()
        {
            SafeInvoke(new MethodInvoker(RebuildThumbnail));
        }

        protected override void OnMouseDownHandler(HandledMouseEventArgs e)
        {
            // Read before the base handler runs, because the base handler may change the
            // selection.
            isMouseDownSelected = base.Selected;
            base.OnMouseDownHandler(e);
        }

        protected override void OnMouseUpHandler(HandledMouseEventArgs e)
        {
            base.OnMouseUpHandler(e);
        }

        private void btnPlay_Click(object sender, EventArgs e)
        {
            RaisePlay();
        }

        private void MediaViewItem_Click(object sender, EventArgs e)
        {
            RaiseExport();
        }

        private void OnJobCompleted(object sender, EventArgs e)
        {
            // Completion of the job becomes the item's CancelBack event.
            RaiseCancelBack();
        }

        private bool IsBusyStatus(MediaItemStatus status)
        {
            // Every status except const_22 counts as busy.
            return (status != MediaItemStatus.const_22);
        }

        private bool IsTerminalStatus(MediaItemStatus status)
        {
            // True only for const_6, const_3, const_8 and const_12.
            return ((((status == MediaItemStatus.const_6) || (status == MediaItemStatus.const_3)) || (status == MediaItemStatus.const_8)) || (status == MediaItemStatus.const_12));
        }

        private bool IsIdleOrTerminalStatus(MediaItemStatus status)
        {
            // The same four values as IsTerminalStatus plus const_0, const_2 and const_1.
            return ((((((status == MediaItemStatus.const_6) || (status == MediaItemStatus.const_3)) || (status == MediaItemStatus.const_8)) || (status == MediaItemStatus.const_12)) || (status == MediaItemStatus.const_0)) || (status == MediaItemStatus.const_2) || (status == MediaItemStatus.const_1));
        }

        private void UpdateCloudIcon()
        {
            DeviceTrack iTunesTrack = mediaController.CurrentMedia as DeviceTrack;
            // Acts only on a DeviceTrack whose i() is not EntryStatus.Invalid and whose c() equals
            // TrackKind.Cloud. For other media this method changes nothing, so it never hides
            // images it showed earlier.
            if (iTunesTrack != null && ((IDeviceTransfer)iTunesTrack).i() != EntryStatus.Invalid && iTunesTrack.c() == TrackKind.Cloud)
            {
                EnsureCloudImages();
                if (base.Selected)
                {
                    this.imgiCloudType.SkinName = "iCloudTypeImg(1)";
                }
                else
                {
                    this.imgiCloudType.SkinName = "iCloudTypeImg";
                }

                // Sets the tag of sub-item 2 to the integer 0 for cloud tracks.
                base.SubItems[2].Tag = 0;
                this.imgiCloudType.ToolTip = MediaConstants.CloudFileTipText;
                this.imgiCloudType.Visible = true;
                this.imgiCloudType.BringToFront();
                // Details view shows only the small image in its column. Every other view shows
                // the large overlay with the same tooltip.
                if (base.View == View.Details)
                {
                    this.imgBigiCloud.Visible = false;
                }
                else
                {
                    this.imgBigiCloud.Visible = true;
                    this.imgBigiCloud.ToolTip = MediaConstants.CloudFileTipText;
                }
            }
        }

        private void RaisePlay()
        {
            // Each Raise method fetches the combined delegate for its key and calls it only when
            // at least one handler is registered.
            EventHandler handler = (EventHandler)events[PlayHandler];
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        private void RaiseExport()
        {
            EventHandler handler = (EventHandler)events[ExportHandler];
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        private void RaiseCancelBack()
        {
            EventHandler handler = (EventHandler)events[CancelBackHandler];
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Inserts empty sub-items matching the column set for the category, then picks a cover
        /// skin from a separate switch. The two switches group the categories differently.
        /// Ringtone, for example, uses MusicFileColumns for columns but falls to the default
        /// MusicIcon skin. A category with no matching case gets no inserted sub-items but still
        /// receives a skin.
        /// </summary>
        private void InitCategoryColumns()
        {
            if (isPlaylist)
            {
                // A playlist view uses the same column set for every category.
                CreateSubItems(MediaConstants.ComposerColumns);
            }
            else
            {
                switch (this.mediaCategory)
                {
                    case MediaCategoryType.Music:
                        CreateSubItems(MediaConstants.MusicColumns);
                        break;

                    case MediaCategoryType.iTunesU:
                        CreateSubItems(MediaConstants.AudiobookColumns);
                        break;

                    case MediaCategoryType.Movie:
                        CreateSubItems(MediaConstants.PodcastColumns);
                        break;

                    case MediaCategoryType.TVShow:
                        CreateSubItems(MediaConstants.TvShowColumns);
                        break;

                    case MediaCategoryType.Podcast:
                        CreateSubItems(MediaConstants.AlbumColumns);
                        break;

                    case MediaCategoryType.MusicVideo:
                    case MediaCategoryType.Ringtone:
                    case MediaCategoryType.HDvideo:
                        CreateSubItems(MediaConstants.MusicFileColumns);
                        break;

                    case MediaCategoryType.BrokenDataItem:
                        CreateSubItems(MediaConstants.MovieColumns);
                        break;
                }
            }
            // Every category gets a skin name, with the default branch covering any value the
            // cases leave out.
            string a = string.Empty;
            switch (this.mediaCategory)
            {
                case MediaCategoryType.Music:
                    a = "MusicIcon";
                    break;

                case MediaCategoryType.iTunesU:
                    a = "iTunesUImg";
                    break;

                case MediaCategoryType.Movie:
                    a = "PodcastImg";
                    break;

                case MediaCategoryType.MusicVideo:
                case MediaCategoryType.TVShow:
                case MediaCategoryType.Podcast:
                    a = "VideoImg";
                    break;

                case MediaCategoryType.BrokenDataItem:
                    a = "AudiobookImg";
                    break;

                case MediaCategoryType.HDvideo:
                    a = "HomeVideoImg";
                    break;

                default:
                    a = "MusicIcon";
                    break;
            }
            base.CoverSkin = a;
        }

        /// <summary>
        /// Walks the titles with a 1-based position. Position 1 gets a
        /// ButtonTextCustomListViewSubItem with its button hidden, which SetPlayImage later uses
        /// for the play indicator. Position 2 gets no new sub-item and keeps the one already at
        /// that index. Each later position gets a plain sub-item. For example, five titles insert
        /// four sub-items, at 1, 3, 4 and 5.
        /// </summary>
        private void CreateSubItems(string[] columns)
        {
            int num = 1;
            foreach (string str in columns)
            {
                if (num == 1)
                {
                    ButtonTextCustomListViewSubItem lstSubItem = new ButtonTextCustomListViewSubItem();
                    lstSubItem.ButtonVisible = false;
                    base.SubItems.Insert(num, lstSubItem);
                }
                else if (num != 2)
                {
                    GCustomListViewSubItem subItem = new GCustomListViewSubItem();
                    base.SubItems.Insert(num, subItem);
                }
                num++;
            }
        }

        /// <summary>
        /// Fills the sub-items with the same column array that InitCategoryColumns used, because
        /// FillSubItems addresses sub-items by position. Only the Music case also raises
        /// ID3InfoChanged afterwards. A category without a case leaves the columns untouched.
        /// </summary>
        public void ApplyCategoryColumns()
        {
            if (isPlaylist)
            {
                FillSubItems(MediaConstants.ComposerColumns);
            }
            else
            {
                MediaCategoryType mediaCategory = this.mediaCategory;
                switch (mediaCategory)
                {
                    case MediaCategoryType.Music:
                        FillSubItems(MediaConstants.MusicColumns);
                        RaiseID3InfoChanged();
                        return;

                    case MediaCategoryType.iTunesU:
                        FillSubItems(MediaConstants.AudiobookColumns);
                        return;

                    case MediaCategoryType.Movie:
                        FillSubItems(MediaConstants.PodcastColumns);
                        return;

                    case MediaCategoryType.TVShow:
                        FillSubItems(MediaConstants.TvShowColumns);
                        return;

                    case MediaCategoryType.Podcast:
                        FillSubItems(MediaConstants.AlbumColumns);
                        return;

                    case MediaCategoryType.MusicVideo:
                    case MediaCategoryType.Ringtone:
                    case MediaCategoryType.HDvideo:
                        FillSubItems(MediaConstants.MusicFileColumns);
                        return;

                    case MediaCategoryType.BrokenDataItem:
                        FillSubItems(MediaConstants.MovieColumns);
                        return;
                }
            }
        }

        private void FillSubItems(string[] datatitles)
        {
            MediaItem2 media = mediaController.CurrentMedia;
            // Invalid media leave the columns as they were. Null media still pass, and then only a
            // Name column gets text.
            if (media != null && ((IDeviceTransfer)media).i() == EntryStatus.Invalid)
            {
                return;
            }
            // Uses the same 1-based positions as CreateSubItems and skips position 2 there as
            // well. Text and tag come from separate lookups for the same title.
            int num = 1;
            foreach (string item in datatitles)
            {
                if (num != 2)
                {
                    string itemText = GetColumnText(item);
                    base.SubItems[num].Text = itemText;
                    base.SubItems[num].Tag = GetColumnTag(item);
                }
                num++;
            }
            // The first column's text becomes the item's label, and sub-item 0 is cleared so the
            // label is not drawn twice.
            this.Text = base.SubItems[1].Text;
            base.SubItems[0].Text = string.Empty;
        }

        /// <summary>
        /// Returns display text for one column title, or null for a title it does not handle. Zero
        /// or missing values turn into empty strings for Year, Season, ReleaseDate and Track. Time
        /// yields null unless the duration is above zero. With no current media, only Name yields
        /// text, taken as the source path's file name without its extension.
        /// </summary>
        private String GetColumnText(string datatitle)
        {
            string empty = null;

            if (mediaController.CurrentMedia != null)
            {
                // Null when the media lacks ExtendedTags. The Season through Track branches check
                // this before using it.
                ExtendedTags mMutracks = mediaController.CurrentMedia as ExtendedTags;

                switch (datatitle)
                {
                    case "Name":
                        empty = ((NamedItem)mediaController.CurrentMedia).d1();
                        break;
                    case "Time":
                        if (mediaController.CurrentMedia.GetDuration() > 0.0)
                        {
                            empty = DpiScaler.smethod_11(mediaController.CurrentMedia.GetDuration());
                        }
                        break;
                    case "Size":
                        empty = DpiScaler.FormatSize(((MediaInfo)mediaController.CurrentMedia).bw());
                        break;
                    case "Author":
                    case "Artist":
                        empty = ((AudioInfo)mediaController.CurrentMedia).b1();
                        break;
                    case "Genre":
                        empty = ((AudioInfo)mediaController.CurrentMedia).b5();
                        break;
                    case "Format":
                        if (((MediaFile2)mediaController.CurrentMedia).bn() == null)
                        {
                            empty = string.Empty;
                        }
                        else
                        {
                            // For example, a path ending in Song.MP3 gives .mp3, and removing the
                            // first character gives mp3. A path without an extension gives an
                            // empty string and stays empty.
                            empty = Path.GetExtension(((MediaFile2)mediaController.CurrentMedia).bn()).ToLower();
                            if (!string.IsNullOrEmpty(empty))
                            {
                                StringBuilder dataItem = new StringBuilder(empty);
                                empty = dataItem.Remove(0, 1).ToString();
                            }
                        }
                        break;
                    case "Year":
                        // A value of 0 shows as an empty cell rather than the digit 0.
                        if (((AudioInfo)mediaController.CurrentMedia).b7() != 0)
                        {
                            int year = ((AudioInfo)mediaController.CurrentMedia).b7();
                            empty = year.ToString();
                        }
                        else
                        {
                            empty = "";
                        }
                        break;
                    case "Collection":
                    case "Album":
                    case "Podcast":
                    case "Show":
                        empty = ((AudioInfo)mediaController.CurrentMedia).b3();
                        break;
                    case "Season":
                        if (mMutracks == null)
                        {
                            empty = string.Empty;
                        }
                        else if (mMutracks.w() != 0)
                        {
                            empty = mMutracks.w().ToString();
                        }
                        else
                        {
                            empty = string.Empty;
                        }
                        break;
                    case "ReleaseDate":
                        if (mMutracks == null)
                        {
                            empty = string.Empty;
                        }
                        else if (mMutracks.x() == DateTime.MinValue)
                        {
                            empty = string.Empty;
                        }
                        else
                        {
                            empty = mMutracks.x().ToShortDateString().ToString();
                        }
                        break;
                    case "Description":
                        empty = (mMutracks == null) ? string.Empty : mMutracks.ae();
                        break;
                    case "Rating":
                        empty = (mMutracks == null) ? string.Empty : mMutracks.r().ToString();
                        break;
                    case "Provider":
                    case "Composer":
                        empty = (mMutracks == null) ? string.Empty : mMutracks.af();
                        break;
                    case "PlayCounts":
                        if (mMutracks == null)
                        {
                            empty = string.Empty;
                        }
                        else
                        {
                            // These branches read counts from the media as a DeviceTrack once it
                            // has passed the ExtendedTags check.
                            DeviceTrack playTrack = mediaController.CurrentMedia as DeviceTrack;
                            empty = Convert.ToString(playTrack.GetPlayCountUser());
                        }
                        break;
                    case "SkipCounts":
                        if (mMutracks == null)
                        {
                            empty = string.Empty;
                        }
                        else
                        {
                            DeviceTrack skipTrack = mediaController.CurrentMedia as DeviceTrack;
                            empty = Convert.ToString(((ExtendedTags)skipTrack).t());
                        }
                        break;
                    case "AlbumArtist":
                        if (mMutracks == null)
                        {
                            empty = string.Empty;
                        }
                        else
                        {
                            DeviceTrack artistTrack = mediaController.CurrentMedia as DeviceTrack;
                            string str = string.Empty;
                            // When the AlbumArtist lookup fails, the result stays null, not an
                            // empty string.
                            if (((ExtendedTags)artistTrack).ah().a(TagKey.AlbumArtist, out str))
                            {
                                empty = str;
                            }
                        }
                        break;
                    case "BPM":
                        if (mMutracks == null)
                        {
                            empty = string.Empty;
                        }
                        else
                        {
                            DeviceTrack bpmTrack = mediaController.CurrentMedia as DeviceTrack;
                            empty = Convert.ToString(((ExtendedTags)bpmTrack).l());
                        }
                        break;
                    case "Track":
                        // Without ExtendedTags media, the Track cell stays null. A track number of
                        // 0 shows as an empty string.
                        if (mMutracks != null)
                        {
                            DeviceTrack album = mediaController.CurrentMedia as DeviceTrack;
                            if (((ExtendedTags)album).m() != 0)
                            {
                                empty = ((ExtendedTags)album).m().ToString();
                            }
                            else
                            {
                                empty = "";
                            }
                        }
                        break;
                }
            }
            else if (datatitle != null && datatitle == "Name")
            {
                empty = Path.GetFileNameWithoutExtension(mediaController.SourcePath);
            }
            return empty;
        }

        /// <summary>
        /// Returns the raw value stored in a sub-item's Tag beside its display text, or null for
        /// untouched titles and when there is no media. Time and Size keep their unformatted
        /// values. Year becomes a string even when it is 0. ReleaseDate and Description both take
        /// x() as a string. PlayCounts, SkipCounts, AlbumArtist and BPM get no tag.
        /// </summary>
        private object GetColumnTag(string datatitle)
        {
            object obj = null;
            if (this.mediaController.CurrentMedia != null)
            {
                ExtendedTags mutrack = this.mediaController.CurrentMedia as ExtendedTags;
                switch (datatitle)
                {
                    case "Name":
                        obj = ((NamedItem)this.mediaController.CurrentMedia).d1();
                        break;
                    case "Time":
                        obj = this.mediaController.CurrentMedia.GetDuration();
                        break;
                    case "Size":
                        obj = ((MediaInfo)this.mediaController.CurrentMedia).bw();
                        break;
                    case "Author":
                    case "Artist":
                        obj = ((AudioInfo)this.mediaController.CurrentMedia).b1();
                        break;
                    case "Genre":
                        obj = ((AudioInfo)this.mediaController.CurrentMedia).b5();
                        break;
                    case "Format":
                        obj = Path.GetExtension(((MediaFile2)this.mediaController.CurrentMedia).bn());
                        break;
                    case "Year":
                        obj = ((AudioInfo)this.mediaController.CurrentMedia).b7().ToString();
                        break;
                    case "Collection":
                    case "Album":
                    case "Podcast":
                    case "Show":
                        obj = ((AudioInfo)this.mediaController.CurrentMedia).b3();
                        break;
                    case "Season":
                        obj = (mutrack == null) ? string.Empty : mutrack.w().ToString();
                        break;
                    case "ReleaseDate":
                    case "Description":
                        obj = (mutrack == null) ? string.Empty : mutrack.x().ToString();
                        break;
                    case "Rating":
                        obj = (mutrack == null) ? string.Empty : mutrack.r().ToString();
                        break;
                    case "Provider":
                    case "Composer":
                        obj = (mutrack == null) ? string.Empty : mutrack.af();
                        break;
                    case "Track":
                        if (mutrack == null)
                        {
                            obj = string.Empty;
                        }
                        else
                        {
                            // Track stores the boxed value of m() here, but an empty string when
                            // the media lacks ExtendedTags.
                            obj = mutrack.m();
                        }
                        break;
                }
            }
            return obj;
        }

        /// <summary>
        /// Fields are written on the calling thread. The status and progress arguments then go to
        /// method_23 through SafeInvoke.
        /// </summary>
        public void SetStatus(MediaItemStatus status, string statusText, bool forbidEdit = false, ProgressChangedEventArgs progressArgs = null)
        {
            StatusText = statusText;
            forbiddenEdit = forbidEdit;
            mediaItemStatus = status;
            SafeInvoke(new ProgressChangedEventHandler(method_23), new object[] { status, progressArgs });
        }

        /// <summary>
        /// Any exception from filling the columns is discarded, so a failure leaves the sub-items
        /// with whatever text they had before.
        /// </summary>
        void IListItem.imethod_8()
        {
            try
            {
                ApplyCategoryColumns();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Has an event-handler signature but ignores its sender and arguments and raises with this
        /// item.
        /// </summary>
        private void RaiseEditID3(object sender, EventArgs e)
        {
            EventHandler handler = (EventHandler)events[EditID3Handler];
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        private void RaiseID3InfoChanged()
        {
            EventHandler handler = (EventHandler)events[NotifyID3InfoChangedHandler];
            if (handler != null)
            {
                // Sends the item's current list index in PlaylistIndexEventArgs rather than empty
                // arguments.
                handler(this, new PlaylistIndexEventArgs(base.Index));
            }
        }

        public IClassTreeNode ClassNode { get; set; }

        MediaTransferJob IListItem.imethod_0()
        {
            return this.mediaController;
        }

        public MediaTransferJob MediaController
        {
            set
            {
                this.mediaController = value;
            }
        }

        public MediaCategoryType MediaCategory
        {
            get
            {
                return this.mediaCategory;
            }
            set
            {
                this.mediaCategory = value;
            }
        }

        /// <summary>
        /// Always returns 0.
        /// </summary>
        int IListItem.imethod_1()
        {
            return 0;
        }

        bool IListItem.Selected
        {
            get
            {
                return base.Selected;
            }
            set
            {
                base.Selected = value;
            }
        }

        int IListItem.Index
        {
            get
            {
                return base.Index;
            }
        }

        bool IListItem.imethod_2()
        {
            return base.IsEditing;
        }

        /// <summary>
        /// True starts editing on sub-item 2, seeded with the media's d1() value. False ends any
        /// edit by passing true to EndEdit.
        /// </summary>
        void IListItem.imethod_3(bool value)
        {
            if (value)
            {
                BeginEdit(2, ((NamedItem)mediaController.CurrentMedia).d1());
            }
            else
            {
                EndEdit(!value);
            }
        }

        Layout IListItem.imethod_6()
        {
            return this.iTunesState;
        }

        public Layout IniTunesState
        {
            set
            {
                this.iTunesState = value;
            }
        }

        bool IListItem.imethod_4()
        {
            return this.forbiddenEdit;
        }

        PlaylistEntry IListItem.GetPlaylistItem()
        {
            // Reads the job's PendingTask rather than the playlistItem field, so this getter and
            // the PlaylistItem setter share the job's value.
            return this.mediaController.PendingTask;
        }

        public PlaylistEntry PlaylistItem
        {
            set
            {
                this.mediaController.PendingTask = value;
            }
        }

        public string CoverPath
        {
            get
            {
                return this.coverPath;
            }
            set
            {
                this.coverPath = value;
            }
        }

        /// <summary>
        /// True creates the progress image if needed. False only hides an image that already exists
        /// and never creates one.
        /// </summary>
        public bool imgProgressVisible
        {
            set
            {
                if (value)
                {
                    EnsureProgressImage();
                }
                if (imgProgress != null)
                {
                    imgProgress.Visible = value;
                }
            }
        }

        /// <summary>
        /// Creates the label even when the assigned text is empty.
        /// </summary>
        public string labStatus2Text
        {
            set
            {
                EnsureStatus2Label();
                if (labStatus2 != null)
                {
                    labStatus2.Text = value;
                }
            }
        }

        /// <summary>
        /// Same pattern as imgProgressVisible: only a true value creates the label.
        /// </summary>
        public bool labStatus2Visible
        {
            set
            {
                if (value)
                {
                    EnsureStatus2Label();
                }
                if (labStatus2 != null)
                {
                    labStatus2.Visible = value;
                }
            }
        }

        public bool labStatusVisible
        {
            set
            {
                if( value )
                {
                    EnsureStatusLabel();
                }
                if( labStatus != null )
                {
                    labStatus.Visible = value;
                }
            }
        }

        /// <summary>
        /// Creates and places the label on first use even when only text is set.
        /// </summary>
        public string labStatusText
        {
            set
            {
                this.EnsureStatusLabel();
                if( this.labStatus != null )
                {
                    this.labStatus.Text = value;
                }
            }
        }

        /// <summary>
        /// Adds a Play handler. imethod_10 removes the same delegate from the same key.
        /// </summary>
        void IListItem.imethod_9(EventHandler value)
        {
            events.AddHandler(PlayHandler, value);
        }

        void IListItem.imethod_10(EventHandler value)
        {
            events.RemoveHandler(PlayHandler, value);
        }

        void IListItem.AddExportHandler(EventHandler value)
        {
            events.AddHandler(ExportHandler, value);
        }

        void IListItem.RemoveExportHandler(EventHandler value)
        {
            events.RemoveHandler(ExportHandler, value);
        }

        void IListItem.AddCancelBackHandler(EventHandler value)
        {
            events.AddHandler(CancelBackHandler, value);
        }

        void IListItem.RemoveCancelBackHandler(EventHandler value)
        {
            events.RemoveHandler(CancelBackHandler, value);
        }

        void IListItem.AddEditID3Handler(EventHandler value)
        {
            events.AddHandler(EditID3Handler, value);
        }

        void IListItem.RemoveEditID3Handler(EventHandler value)
        {
            events.RemoveHandler(EditID3Handler, value);
        }

        void IListItem.AddID3InfoChangedHandler(EventHandler value)
        {
            events.AddHandler(NotifyID3InfoChangedHandler, value);
        }

        /// <summary>
        /// Removes a handler added by AddID3InfoChangedHandler.
        /// </summary>
        void IListItem.imethod_19(EventHandler value)
        {
            events.RemoveHandler(NotifyID3InfoChangedHandler, value);
        }

        int IPlayableItem.Id
        {
            get
            {
                // The media's b() value is cast to int for the identifier.
                return (int)((IItemIdentity)mediaController.CurrentMedia).b();
            }
        }

        string IPlayableItem.GetArtist()
        {
            return ((AudioInfo)mediaController.CurrentMedia).b1();
        }

        string IPlayableItem.GetTrackName()
        {
            return ((NamedItem)mediaController.CurrentMedia).d1();
        }

        string IPlayableItem.GetPath()
        {
            return this.mediaController.SourcePath;
        }

        MediaItem2 IPlayableItem.CreateMediaSource()
        {
            return mediaController.CurrentMedia;
        }

        System.Drawing.Image IPlayableItem.GetThumbnail()
        {
            // Always returns null, whatever thumbnail the item displays.
            return null;
        }

        ImportStage IPlayableItem.GetSourceKind()
        {
            // Always reports ImportStage.Import1.
            return ImportStage.Import1;
        }

        double IPlayableItem.GetTotalTime()
        {
            return this.mediaController.CurrentMedia.GetDuration();
        }

        bool IPlayableItem.IsFlagged()
        {
            return this.isFlagged;
        }

        void IPlayableItem.SetFlagged(bool value)
        {
            this.isFlagged = value;
        }

        MediaType IPlayableItem.GetMediaType()
        {
            return ((MediaInfo)this.mediaController.CurrentMedia).bv();
        }

        /// <summary>
        /// On true, every playable item in the owning ListView, this one included, is switched off
        /// first, and then this item shows the playing animation. Switching off only hides the
        /// image and does not loop, so the nested calls stop after one level. isPlaying is set
        /// last, so this item ends up true.
        /// </summary>
        void IPlayableItem.SetPlayVisible(bool value)
        {
            if (value)
            {
                foreach (object obj in base.ListView.Items)
                {
                    IPlayableItem playableItem = obj as IPlayableItem;
                    if (playableItem != null)
                    {
                        playableItem.SetPlayVisible(false);
                    }
                }
                SetPlayImage(true, "imgPlayingAnimate");
            }
            else
            {
                SetPlayImageVisible(false);
            }
            isPlaying = value;
        }

        public bool GetIsPlaying()
        {
            return isPlaying;
        }

        /// <summary>
        /// Targets sub-item 1, which CreateSubItems made a ButtonTextCustomListViewSubItem. Any
        /// exception, such as a missing sub-item when no columns were created, is swallowed and the
        /// call does nothing.
        /// </summary>
        public void SetPlayImageVisible(bool visible)
        {
            try
            {
                ButtonTextCustomListViewSubItem subItem = base.SubItems[1] as ButtonTextCustomListViewSubItem;
                if (subItem != null)
                {
                    subItem.ImgPlayVisible = visible;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets visibility and skin on the same sub-item as SetPlayImageVisible, with the same
        /// exception swallowing.
        /// </summary>
        private void SetPlayImage(bool visible, string skinName)
        {
            try
            {
                ButtonTextCustomListViewSubItem subItem = base.SubItems[1] as ButtonTextCustomListViewSubItem;
                if (subItem != null)
                {
                    subItem.ImgPlayVisible = visible;
                    subItem.imgPlaySkinName = skinName;
                }
            }
            catch
            {
            }
        }

        void IPlayableItem.ShowPauseImage()
        {
            SetPlayImage(true, "imgPause");
        }

        void IPlayableItem.ShowPlayingAnimation()
        {
            SetPlayImage(true, "imgPlayingAnimate");
        }

        /// <summary>
        /// Keeps the progress image height in step with the item. It uses the full height in
        /// Details view and subtracts Scale(30) in every other view, while EnsureProgressImage
        /// subtracts only in LargeIcon.
        /// </summary>
        private void MediaViewItem_SizeChanged(object sender, EventArgs e)
        {
            if (imgProgress != null)
            {
                if (base.View == View.Details)
                {
                    this.imgProgress.Height = base.Height;
                }
                else
                {
                    this.imgProgress.Height = base.Height - DpiScaler.Scale(30);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the check, cloud-type and state sub-items and adds each one as a hosted control
        /// and as a list sub-item. The order of the SubItems.Add calls fixes the positions that
        /// CreateSubItems later shifts. It also sets Details view and hooks SizeChanged for the
        /// progress image height.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstSubItemCheck = new GCustomListViewSubItem();
            this.chkChecked = new GCheckBox();
            this.lstSubItemState = new GCustomListViewSubItem();
            this.lvSubItemiCloudType = new GCustomListViewSubItem();
            this.lstSubItemCheck.SuspendLayout();
            base.SuspendLayout();
            this.lstSubItemCheck.GControls.Add(this.chkChecked);
            this.lstSubItemCheck.Name = "lstSubItemCheck";
            this.lstSubItemCheck.Width = 0x4a;
            this.chkChecked.ContentLayout = ContentAlignment.MiddleCenter;
            this.chkChecked.Cursor = Cursors.Default;
            this.chkChecked.Dock = DockStyle.Fill;
            this.chkChecked.Location = new Point(4, 0);
            this.chkChecked.Name = "chkChecked";
            this.chkChecked.Size = new Size(70, 0x7c);
            this.chkChecked.Spacing = 0;
            this.chkChecked.TabIndex = 1;
            this.chkChecked.TabStop = true;
            this.lstSubItemState.Name = "lstSubItemState";
            this.lstSubItemState.Width = 110;
            this.lvSubItemiCloudType.Name = "lvSubItemiCloudType";
            this.lvSubItemiCloudType.Width = 0x20;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.GControls.Add(this.lstSubItemCheck);
            base.GControls.Add(this.lvSubItemiCloudType);
            base.GControls.Add(this.lstSubItemState);
            base.Name = "MediaViewItem";
            base.Size = new Size(0x392, 0x7c);
            base.SubItems.Add(this.lstSubItemCheck);
            base.SubItems.Add(this.lvSubItemiCloudType);
            base.SubItems.Add(this.lstSubItemState);
            base.View = View.Details;
            base.SizeChanged += new EventHandler(this.MediaViewItem_SizeChanged);
            this.lstSubItemCheck.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        int IPlayableItem.Index
        {
            get { return base.Index; }
        }

        long IPlayableItem.FileSize
        {
            get { return base.FileSize; }
        }

        WUL.Ctrls.GCustomListViewItem.GCustomListViewSubItemCollection IListItem.SubItems
        {
            get { return base.SubItems; }
        }

        /// <summary>
        /// Wraps BuildThumbnail in a parameterless method so it can be passed as a MethodInvoker.
        /// </summary>
        private void RebuildThumbnail()
        {
            BuildThumbnail();
        }
    }
}
