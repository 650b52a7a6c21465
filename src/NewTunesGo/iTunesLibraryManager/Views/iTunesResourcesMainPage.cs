/*
 * Builds a view that splits its area into a top strip, a content area with an optional footer, and
 * a right-hand page control, plus a loading overlay. The inner panels are exposed so other code
 * can place its own controls in them. ShowLoading and HideLoading switch the overlay through
 * SafeInvoke. The same file holds a plain request record and ThumbnailFinder, which copies values
 * from an ItunesTrack when it is built. On first use ThumbnailFinder resolves the track's artwork
 * to a cached JPEG path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Forms;
using WUL.Engine;
using System.IO;

namespace NewTunesGo.iTunesLibraryManager.Views
{
    [ToolboxItem(true)]
    public class iTunesResourcesMainPage : AppleMusicViewBase
    {
        #region 成员

        private IContainer components = null;
        private GPanel plBackGroup;
        private GPanel plLoading;
        private GPanel plBottom;
        private GPanel plRight;
        private GPageControl pgControl;
        private GSplitter gSplitter2;
        private GPanel plLeft;
        private GPanel plFoot;
        private GSplitter gSplitter3;
        private GPanel plContext;
        private GSplitter gSplitter1;
        private GPanel plTop;
        private GPanel pnlBk;
        private GImage imgAnimate;

        #endregion

        #region 属性
        
        /// <summary>
        /// These panels are the places where callers put their content; RightView and FootView
        /// start hidden, so callers must make them visible themselves.
        /// </summary>
        public GPanel TopView
        {
            get { return plTop; }
        }

        public GPanel ContextView
        {
            get { return plContext; }
        }

        public GPanel FootView
        {
            get { return plFoot; }
        }

        public GPanel RightView
        {
            get { return plRight; }
        }

        public GPageControl MediaEditPages
        {
            get { return pgControl; }
        }

        /// <summary>
        /// Reads and sets the page control's active page, so assigning a page switches what the
        /// right-hand panel shows.
        /// </summary>
        public GControl MediaEditeActicPage
        {
            get
            {
                return this.pgControl.ActivePage;
            }
            set
            {
                this.pgControl.ActivePage = value;
            }
        }

        #endregion

        #region 构造
        public iTunesResourcesMainPage()
        {
            InitializeComponent();
        }
        #endregion

        #region 方法


        internal void ShowLoading()
        {
            // Runs through SafeInvoke so it can be called from a background thread. BringToFront
            // keeps the overlay above plBackGroup, which fills the same area.
            this.SafeInvoke(new MethodInvoker(delegate
            {
                this.plLoading.Dock = DockStyle.Fill;
                this.plLoading.Visible = true;
                this.plLoading.BringToFront();
            }));
        }

        internal void HideLoading()
        {
            // Hides the overlay but leaves its z-order as it is, so a later ShowLoading can bring
            // it back to the front.
            this.SafeInvoke(new MethodInvoker(delegate
            {
                this.plLoading.Dock = DockStyle.Fill;
                this.plLoading.Visible = false;
            }));
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Nests the panels: plBackGroup holds plTop (at least 58 high), gSplitter1 and plBottom.
        /// plBottom holds plLeft, gSplitter2 and plRight (at most 213 wide). plLeft holds
        /// plContext, gSplitter3 and plFoot. The spinner box pnlBk is centred in the designed size:
        /// 542+51=593 and 326+51=377 are half of 1186 and 754.
        /// </summary>
        private void InitializeComponent()
        {
            this.plBackGroup = new GPanel();
            this.plBottom = new GPanel();
            this.plRight = new GPanel();
            this.pgControl = new GPageControl();
            this.gSplitter2 = new GSplitter();
            this.plLeft = new GPanel();
            this.plFoot = new GPanel();
            this.gSplitter3 = new GSplitter();
            this.plContext = new GPanel();
            this.gSplitter1 = new GSplitter();
            this.plTop = new GPanel();
            this.plLoading = new GPanel();
            this.pnlBk = new GPanel();
            this.imgAnimate = new GImage();
            this.plBackGroup.SuspendLayout();
            this.plBottom.SuspendLayout();
            this.plRight.SuspendLayout();
            ((ISupportInitialize)(this.pgControl)).BeginInit();
            this.plLeft.SuspendLayout();
            this.plLoading.SuspendLayout();
            this.pnlBk.SuspendLayout();
            ((ISupportInitialize)(this.imgAnimate)).BeginInit();
            this.SuspendLayout();

            this.plBackGroup.Dock = DockStyle.Fill;
            this.plBackGroup.GControls.Add(this.plBottom);
            this.plBackGroup.GControls.Add(this.gSplitter1);
            this.plBackGroup.GControls.Add(this.plTop);
            this.plBackGroup.Location = new Point(0, 0);
            this.plBackGroup.Name = "plBackGroup";
            this.plBackGroup.Size = new Size(1186, 754);

            this.plBottom.Dock = DockStyle.Fill;
            this.plBottom.GControls.Add(this.plRight);
            this.plBottom.GControls.Add(this.gSplitter2);
            this.plBottom.GControls.Add(this.plLeft);
            this.plBottom.Location = new Point(0, 62);
            this.plBottom.Margin = new Padding(0);
            this.plBottom.Name = "plBottom";
            this.plBottom.Size = new Size(1186, 692);
            this.plBottom.TabIndex = 1;

            this.plRight.Dock = DockStyle.Right;
            this.plRight.GControls.Add(this.pgControl);
            this.plRight.Location = new Point(974, 0);
            this.plRight.MaximumSize = new Size(213, 0);
            this.plRight.Name = "plRight";
            this.plRight.Size = new Size(212, 692);
            this.plRight.Visible = false;

            this.pgControl.Dock = DockStyle.Fill;
            this.pgControl.Location = new Point(0, 0);
            this.pgControl.Name = "pgControl";
            this.pgControl.Size = new Size(212, 692);
            this.pgControl.TabStop = false;

            this.gSplitter2.BackColor = Color.FromArgb(230, 230, 230);
            this.gSplitter2.Cursor = Cursors.VSplit;
            this.gSplitter2.Dock = DockStyle.Right;
            this.gSplitter2.ForeColor = Color.FromArgb(230, 230, 230);
            this.gSplitter2.Location = new Point(972, 0);
            this.gSplitter2.Name = "gSplitter2";
            this.gSplitter2.Size = new Size(2, 692);

            this.plLeft.Dock = DockStyle.Fill;
            this.plLeft.GControls.Add(this.plFoot);
            this.plLeft.GControls.Add(this.gSplitter3);
            this.plLeft.GControls.Add(this.plContext);
            this.plLeft.Location = new Point(0, 0);
            this.plLeft.Margin = new Padding(0);
            this.plLeft.Name = "plLeft";
            this.plLeft.Size = new Size(972, 692);
            this.plLeft.TabIndex = 1;

            this.plFoot.Dock = DockStyle.Bottom;
            this.plFoot.Location = new Point(0, 606);
            this.plFoot.Name = "plFoot";
            this.plFoot.Size = new Size(972, 86);
            this.plFoot.Visible = false;

            this.gSplitter3.Cursor = Cursors.HSplit;
            this.gSplitter3.Dock = DockStyle.Bottom;
            this.gSplitter3.Location = new Point(0, 603);
            this.gSplitter3.Name = "gSplitter3";
            this.gSplitter3.Size = new Size(972, 3);

            this.plContext.Dock = DockStyle.Fill;
            this.plContext.Location = new Point(0, 0);
            this.plContext.Margin = new Padding(0);
            this.plContext.Name = "plContext";
            this.plContext.Size = new Size(972, 603);
            this.plContext.TabIndex = 1;

            this.gSplitter1.BackColor = Color.Transparent;
            this.gSplitter1.Cursor = Cursors.HSplit;
            this.gSplitter1.Dock = DockStyle.Top;
            this.gSplitter1.Location = new Point(0, 0);
            this.gSplitter1.Margin = new Padding(0);
            this.gSplitter1.Name = "gSplitter1";
            this.gSplitter1.Size = new Size(1186, 3);
            this.gSplitter1.TabIndex = 4;

            this.plTop.BackColor = Color.Transparent;
            this.plTop.Dock = DockStyle.Top;
            this.plTop.Location = new Point(0, 3);
            this.plTop.Margin = new Padding(0);
            this.plTop.MinimumSize = new Size(0, 58);
            this.plTop.Name = "plTop";
            this.plTop.Size = new Size(1186, 59);
            this.plTop.TabIndex = 3;

            this.plLoading.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.plLoading.Dock = DockStyle.Fill;
            this.plLoading.GControls.Add(this.pnlBk);
            this.plLoading.Location = new Point(0, 0);
            this.plLoading.Name = "plLoading";
            this.plLoading.Size = new Size(1186, 754);
            this.plLoading.TabIndex = 2;
            this.plLoading.Visible = false;

            this.pnlBk.Anchor = AnchorStyles.None;
            this.pnlBk.BackgroundSkin = "pnlDeleteAnimateBk";
            this.pnlBk.GControls.Add(this.imgAnimate);
            this.pnlBk.Location = new Point(542, 326);
            this.pnlBk.Name = "pnlBk";
            this.pnlBk.Size = new Size(102, 102);
            this.pnlBk.TabIndex = 1;

            this.imgAnimate.Location = new Point(35, 36);
            this.imgAnimate.Name = "imgAnimate";
            this.imgAnimate.Size = new Size(31, 30);
            this.imgAnimate.SizeMode = PictureBoxSizeMode.AutoSize;
            this.imgAnimate.SkinName = "imgDeleteAnimate";

            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add(this.plLoading);
            this.GControls.Add(this.plBackGroup);
            this.Name = "iTunesResourcesMainPage";
            this.Size = new Size(1186, 754);
            this.plBackGroup.ResumeLayout(false);
            this.plBottom.ResumeLayout(false);
            this.plBottom.PerformLayout();
            this.plRight.ResumeLayout(false);
            ((ISupportInitialize)(this.pgControl)).EndInit();
            this.plLeft.ResumeLayout(false);
            this.plLeft.PerformLayout();
            this.plLoading.ResumeLayout(false);
            this.pnlBk.ResumeLayout(false);
            this.pnlBk.PerformLayout();
            ((ISupportInitialize)(this.imgAnimate)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/// <summary>
/// Holds a collection, a device and a name given at construction and returns them unchanged;
/// nothing is checked for null.
/// </summary>
public class PendingFileRequest
{
    private Device3 device;
    private string name;
    private ICollection collection;

    public PendingFileRequest(ICollection collection, Device3 device, string name)
    {
        this.collection = collection;
        this.device = device;
        this.name = name;
    }

    public ICollection GetCollection()
    {
        return this.collection;
    }

    /// <summary>
    /// Returns the device passed to the constructor.
    /// </summary>
    public Device3 GetKind()
    {
        return this.device;
    }

    public string GetName()
    {
        return this.name;
    }
}

public partial class ThumbnailFinder
{
    public string Name;
    public string Artist;
    public string Album;
    public string Genre;
    public int Duration;
    public short Rating;
    public int DiscNumber;
    public int Size;
    public string Extension;
    public string Format;
    public string DateAdded;
    public int PlayCount;
    public string FilePath;
    /// <summary>
    /// Null means artwork has not been resolved yet. The first LoadArtworkPaths call fills it, and
    /// SetArtworkPaths can preset it to skip that lookup.
    /// </summary>
    private List<string> artworkPaths;
    public ItunesTrack Track;
    /// <summary>
    /// Names the cache file, for example track id 42 gives "42.jpg" in the artwork cache directory.
    /// </summary>
    private int trackId;

    public bool HasArtwork()
    {
        // May run the whole artwork lookup and write the cache file on first call.
        return this.LoadArtworkPaths().Count > 0;
    }

    /// <summary>
    /// Resolves once per instance: first a cached file, then embedded artwork, then the track's own
    /// artwork items, then a video thumbnail. Any image found is saved to the cache path. When
    /// Track is null the field is returned as it is.
    /// </summary>
    public List<string> LoadArtworkPaths()
    {
        if ((this.artworkPaths == null) && (this.Track != null))
        {
            if (this.artworkPaths == null)
            {
                this.artworkPaths = new List<string>();
            }
            Image image = null;
            string tempDir = AppUtil.ArtworkCacheDirectory();
            tempDir = Path.Combine(tempDir, trackId + ".jpg");
            // A cached file from an earlier run is used directly, without decoding any image.
            if (File.Exists(tempDir))
            {
                this.artworkPaths.Add(tempDir);
                return this.artworkPaths;
            }
            try
            {
                image = this.LoadEmbeddedArtwork(this.Track.GetDescription());
                if (image == null)
                {
                    try
                    {
                        var covers = this.Track.ReadArtworkItems();
                        // The last artwork item is used; any error while reading or decoding it is
                        // swallowed, so the lookup continues with the next source.
                        if (covers.Count > 0)
                            image = Image.FromStream(new MemoryStream(covers[covers.Count - 1], false));
                    }
                    catch { }
                }
                if (image == null)
                {
                    image = ITunesMediaUtil.CreateVideoThumbnail(this.Track.GetDescription());
                }
                if(image!=null)
                {
                    try
                    {
                        image.Save(tempDir);
                    }catch
                    {
                        // After a failed save the cache path is removed, so the File.Exists check
                        // below decides whether any path is recorded.
                        AppUtil.DeleteFileWithRetry(tempDir);
                    }
                    
                    if(File.Exists(tempDir))
                    {
                        this.artworkPaths.Add(tempDir);
                    }
                }
            }
            finally
            {
                // Only the file path is kept, so the decoded image is always released, including
                // after the early cache-hit return.
                if (image != null)
                {
                    image.Dispose();
                }
            }
        }
        return this.artworkPaths;
    }

    public void SetArtworkPaths(List<string> paths)
    {
        this.artworkPaths = paths;
    }

    /// <summary>
    /// Values are copied once here, so later changes to the track do not show up in these fields.
    /// Extension drops the leading dot, for example "song.m4a" gives "m4a".
    /// </summary>
    public ThumbnailFinder(ItunesTrack track)
    {
        this.Track = track;
        this.Name = track.GetTitle();
        this.Artist = track.GetFormat();
        this.Album = track.GetGenre();
        this.Genre = track.GetAlbum();
        this.Duration = track.GetDiscNumber();
        this.Rating = track.GetVolume();
        this.DiscNumber = track.GetPlayCount();
        this.Size = track.GetTempo();
        this.Extension = Path.GetExtension(track.GetDescription()).TrimStart('.');
        this.Format = track.GetComposer();
        this.DateAdded = track.GetModified().ToString("yyyy-MM-dd");
        this.PlayCount = track.GetTrackNumber();
        this.FilePath = track.GetDescription();
        this.trackId = track.GetId();
    }

    /// <summary>
    /// Returns null when the file is missing, when it has no pictures, when the picture buffer is
    /// empty, or when any step throws.
    /// </summary>
    public Image LoadEmbeddedArtwork(string path)
    {
        Image image;
        if (!File.Exists(path))
        {
            return null;
        }
        try
        {
            ArtworkWriter writer = ArtworkWriter.a(path);
            byte[] buffer = null;
            if (!object.ReferenceEquals(writer, null) && (writer.d().s().Length > 0))
            {
                IPicture picture = writer.d().s()[0];
                byte[] buffer2 = picture.d().h();
                if ((buffer2 != null) && (buffer2.Length > 0))
                {
                    buffer = buffer2;
                }
            }
            if (buffer != null)
            {
                return Image.FromStream(new MemoryStream(buffer));
            }
            image = null;
        }
        catch (Exception)
        {
            image = null;
        }
        return image;
    }

    public static bool operator ==(ThumbnailFinder first, ThumbnailFinder second)
    {
        if (object.ReferenceEquals(first, second))
        {
            return true;
        }
        // Two nulls, or the same instance, are equal; one null is not. Comparing artwork counts
        // calls LoadArtworkPaths on both sides, which can load and cache artwork as a side effect.
        return ((!object.ReferenceEquals(first, null) && !object.ReferenceEquals(second, null)) && ((((first.Name == second.Name) && (first.Album == second.Album)) && ((first.Artist == second.Artist) && (first.Duration == second.Duration))) && (((first.Rating == second.Rating) && (first.Genre == second.Genre)) && (first.LoadArtworkPaths().Count == second.LoadArtworkPaths().Count))));
    }

    public static bool operator !=(ThumbnailFinder first, ThumbnailFinder second)
    {
        return !(first == second);
    }
}
