/*
 * Provides helpers for a media library. A generic deep clone works by binary serialization. A
 * static class maps between category enums, numeric media kinds and file-dialog filters,
 * classifies playlists, makes thumbnails and resized images, and adds media files to the library
 * returned by LibraryService.smethod_1(). Adding a file first reads tags through ArtworkWriter,
 * and if anything throws it falls back to analyzer metadata from LoadMediaInfo; each Add method
 * has a fallback with the same return shape. Playlist tests compare method_0() against
 * MediaConstants labels and method_25() against PlaylistKind values, and two plain data classes
 * close the file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Syromex.iTunes;

/// <summary>
/// Copies an object graph by writing it into memory with BinaryFormatter and reading it back, so
/// the copy shares no object references with the source.
/// </summary>
public static class CloneHelper
{
    /// <summary>
    /// Performs Deep Clone.
    /// </summary>
    /// <typeparam name="T">The object type to clone.</typeparam>
    /// <param name="source">The source object to clone.</param>
    /// <returns>A deep copy of the object graph reachable from the source object.</returns>
    public static T DeepClone<T>(T source)
    {
        // Throw if the object is not serializable.
        if (typeof(T).IsSerializable == false)
        {
            // The check reads the static type T, not the runtime type of source, and it runs
            // before the null test, so a non-serializable T throws even when source is null.
            throw new ArgumentException("The type must be serializable.", "source");
        }

        // Avoid a null reference exception.
        if (object.ReferenceEquals(source, null))
        {
            // A null source returns default(T) without creating a formatter or stream.
            return default(T);
        }

        // Every object reachable from source must be serializable; one that is not makes Serialize
        // throw, and that exception is not caught here.
        IFormatter formatter = new BinaryFormatter();
        Stream stream = new MemoryStream();
        T result;
        // The using disposes the memory stream once both passes are done, whether or not they
        // succeed.
        using (stream)
        {
            // Serialize.
            formatter.Serialize(stream, source);

            // Rewind the stream and deserialize.
            stream.Seek(0, SeekOrigin.Begin);
            // The rewind is needed because Serialize leaves the position at the end of the written
            // data, and reading from there would find nothing to deserialize.
            result = (T)formatter.Deserialize(stream);
        }
        // result is declared outside the using block so that it is still in scope after the stream
        // has been disposed.
        return result;
    }
}

public partial class ITunesMediaUtil
{
    /// <summary>
    /// Tests whether the extension text occurs inside the filter string chosen for the category.
    /// The test is IndexOf &gt; 0, so a match at position 0 counts as no match, and an empty
    /// extension gives IndexOf 0 and therefore false. Categories not named in the switch keep the
    /// initial false.
    /// </summary>
    public static bool MatchesMediaCategory(string extension, ZALRELIN.Device.MediaCategoryType mediaCategory)
    {
        bool result = false;
        switch (mediaCategory)
        {
            // Value 0 and Video are both tested against AudioOpenFilter, not a video filter.
            case 0:
            case ZALRELIN.Device.MediaCategoryType.Video:
                {
                    result = MediaConstants.AudioOpenFilter.IndexOf(extension, StringComparison.CurrentCultureIgnoreCase) > 0;
                    break;
                }
            case ZALRELIN.Device.MediaCategoryType.EM_MEDIACATEGORY_VIDEO_BOOK:
            case ZALRELIN.Device.MediaCategoryType.TVShow:
            case ZALRELIN.Device.MediaCategoryType.VideoPodcast:
            case ZALRELIN.Device.MediaCategoryType.EM_MEDIACATEGORY_VIDEO_JUNK:
                {
                    result = MediaConstants.ItunesVideoFilter.IndexOf(extension, StringComparison.CurrentCultureIgnoreCase) > 0;
                    break;
                }
            case ZALRELIN.Device.MediaCategoryType.MovieRental:
            // Movie and MovieRental accept a match in either the audio filter or the video filter.
            case ZALRELIN.Device.MediaCategoryType.Movie:
                {
                    result = MediaConstants.ItunesAudioFilter.IndexOf(extension, StringComparison.CurrentCultureIgnoreCase) > 0 ||
                        MediaConstants.ItunesVideoFilter.IndexOf(extension, StringComparison.CurrentCultureIgnoreCase) > 0;
                    break;
                }
            case ZALRELIN.Device.MediaCategoryType.Music:
                {
                    result = MediaConstants.ItunesAudioFilter.IndexOf(extension, StringComparison.CurrentCultureIgnoreCase) > 0;
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Maps CategoryKind onto the device category enum. Every branch, default included, overwrites
    /// the initial value, so an unmapped kind such as const_3 returns 0.
    /// </summary>
    public static ZALRELIN.Device.MediaCategoryType ToMediaCategoryType(CategoryKind kind)
    {
        ZALRELIN.Device.MediaCategoryType mediaCategoryType = (ZALRELIN.Device.MediaCategoryType)8067;
        switch (kind)
        {
            case CategoryKind.const_0:
                mediaCategoryType = ZALRELIN.Device.MediaCategoryType.Video;
                break;
            case CategoryKind.const_1:
                mediaCategoryType = ZALRELIN.Device.MediaCategoryType.EM_MEDIACATEGORY_VIDEO_BOOK;
                break;
            case CategoryKind.const_2:
                mediaCategoryType = ZALRELIN.Device.MediaCategoryType.VideoPodcast;
                break;
            case CategoryKind.const_6:
                mediaCategoryType = ZALRELIN.Device.MediaCategoryType.TVShow;
                break;
            case CategoryKind.const_7:
                mediaCategoryType = ZALRELIN.Device.MediaCategoryType.EM_MEDIACATEGORY_VIDEO_JUNK;
                break;
            case CategoryKind.const_8:
                mediaCategoryType = ZALRELIN.Device.MediaCategoryType.Movie;
                break;
            case CategoryKind.const_9:
                mediaCategoryType = ZALRELIN.Device.MediaCategoryType.MovieRental;
                break;
            case CategoryKind.const_15:
                mediaCategoryType = ZALRELIN.Device.MediaCategoryType.Music;
                break;
            default:
                // A result of 0 takes the same branch as Video in MatchesMediaCategory.
                mediaCategoryType = 0;
                break;
        }
        return mediaCategoryType;
    }

    /// <summary>
    /// Maps a numeric media kind byte to CategoryKind. The default argument 4 yields const_0, and
    /// so do 7, 8, 9 and any value not listed. For example, 47 and 205 both give const_6. The table
    /// matches the switch in GetMediaKind, except that GetMediaKind also maps 58.
    /// </summary>
    public static CategoryKind ParseMediaKind(byte mediaKind = 4)
    {
        CategoryKind result = CategoryKind.const_0;
        switch (mediaKind)
        {
            case 2:
                result = CategoryKind.const_1;
                break;
            case 3:
                result = CategoryKind.const_2;
                break;
            case 4:
            case 7:
            case 8:
            case 9:
                result = CategoryKind.const_0;
                break;
            case 5:
                result = CategoryKind.const_3;
                break;
            case 6:
                result = CategoryKind.const_4;
                break;
            case 10:
                result = CategoryKind.const_9;
                break;
            case 205:
            case 47:
                result = CategoryKind.const_6;
                break;
            case 18:
                result = CategoryKind.const_10;
                break;
            case 31:
                result = CategoryKind.const_8;
                break;
            case 48:
                result = CategoryKind.const_7;
                break;
            case 26:
                result = CategoryKind.const_5;
                break;
        }

        return result;
    }

    /// <summary>
    /// Builds an open-file filter by formatting a MediaConstants template with a localized label,
    /// where ML.GetText takes a key and a fallback text. const_3, const_4, const_5 and any unlisted
    /// kind return an empty string.
    /// </summary>
    private static string GetFileFilter(CategoryKind kind)
    {
        string result = string.Empty;
        switch (kind)
        {
            case CategoryKind.const_0:
            case CategoryKind.const_15:
                result = string.Format(MediaConstants.AudioOpenFilter, WUL.Localization.ML.GetText(MediaConstants.MusicFilesKey, MediaConstants.MusicFilesLabel));
                break;
            case CategoryKind.const_1:
            case CategoryKind.const_2:
            case CategoryKind.const_6:
            case CategoryKind.const_7:
                result = string.Format(MediaConstants.ItunesVideoFilter, WUL.Localization.ML.GetText(MediaConstants.VideoFilesKey, MediaConstants.VideoFilesLabel));
                break;
            case CategoryKind.const_3:
                break;
            case CategoryKind.const_4:
                break;
            case CategoryKind.const_5:
                break;
            case CategoryKind.const_8:
            case CategoryKind.const_9:
                result = string.Format(MediaConstants.AllPlayableFilter, WUL.Localization.ML.GetText(MediaConstants.AllMusicAndVideosKey, MediaConstants.AllMusicAndVideosLabel));
                break;
        }

        return result;
    }

    /// <summary>
    /// True for a playlist whose name equals any of the DRM-free, DRM, downloaded or recorded
    /// labels, or whose kind is const_2 or const_3. A null playlist gives false.
    /// </summary>
    public static bool IsSpecialPlaylist(Playlist2 playlist)
    {
        if (playlist == null) return false;

        return (playlist.method_0() == MediaConstants.DrmMusicFreeLabel) || (playlist.method_0() == MediaConstants.DrmMusicLabel) ||
                (playlist.method_25() == PlaylistKind.const_3) ||
                (playlist.method_25() == PlaylistKind.const_2) ||
                (playlist.method_0() == MediaConstants.DownloadedLabel) ||
                (playlist.method_0() == MediaConstants.RecordedLabel);
    }

    /// <summary>
    /// The DRM-music name is checked first, so such a playlist is rejected even when its kind is
    /// const_1 or const_4. The DRM-free label is not excluded here.
    /// </summary>
    public static bool IsRegularPlaylist(Playlist2 playlist)
    {
        if (playlist == null) return false;

        if (playlist.method_0() == MediaConstants.DrmMusicLabel) return false;

        return (playlist.method_25() == PlaylistKind.const_1) ||
                (playlist.method_25() == PlaylistKind.const_4) ||
                (playlist.method_0() == MediaConstants.DownloadedLabel) ||
                (playlist.method_0() == MediaConstants.RecordedLabel);
    }

    /// <summary>
    /// Compares the playlist by reference with the library's GetCurrent() and GetQuaternary()
    /// playlists, then by kind. A playlist of any kind other than const_2, const_3 or const_4
    /// counts only when it is one of those two objects.
    /// </summary>
    public static bool IsSystemPlaylist(Playlist2 playlist)
    {
        if (playlist == null) return false;

        return playlist == LibraryService.smethod_1().GetCurrent() ||
                playlist == LibraryService.smethod_1().GetQuaternary() ||
                playlist.method_25() == PlaylistKind.const_2 ||
                playlist.method_25() == PlaylistKind.const_4 ||
                playlist.method_25() == PlaylistKind.const_3;
    }

    /// <summary>
    /// Builds one ExportMediaItem per item, each targeting a media folder beside the library file
    /// and tagged with the playlist name and category. It sums item sizes and passes that total
    /// with the folder to MediaExtensions.smethod_4. Every element of items must be a MediaItem2
    /// that also casts to MediaInfo; otherwise the loop throws InvalidCastException.
    /// </summary>
    public static void CopyMediaToLibrary(ICollection items, ZALRELIN.Device.MediaCategoryType mediaCategory, string playlistName, PlaylistTreeNode2 playlistNode, TrackCache trackCache)
    {
        // The as cast yields null when the library is not a FileLibrary, and reading targetName
        // then throws NullReferenceException.
        string libraryFile = (LibraryService.smethod_1() as FileLibrary).targetName;
        string dir = Path.GetDirectoryName(libraryFile);
        string path = Path.Combine(dir, "iTunes Media");
        // The folder is created before GetFullFolderPath resolves it, so that call always receives
        // an existing directory.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        path = MediaExtensions.GetFullFolderPath(path);
        long num;
        List<NewTunesGo.DeviceManagerUI.ExportMediaItem> list = new List<NewTunesGo.DeviceManagerUI.ExportMediaItem>();
        num = 0;
        foreach (MediaItem2 item in items)
        {
            var baseData = new NewTunesGo.DeviceManagerUI.ExportMediaItem(item, path, Priority.Normal, playlistName);
            baseData.InPlaylists.Add(playlistName, mediaCategory);
            list.Add(baseData);
            // num totals bw() across all items. For example, three items reporting 10, 20 and 30
            // give 60.
            num += ((MediaInfo)item).bw();
        }

        // When smethod_4 returns true and at least one item was built, the method returns at once.
        // The AlreadyInItunesText message appears only when items is empty, and a false result
        // shows the disk-space message instead.
        if (MediaExtensions.smethod_4(path, num))
        {
            if (list.Count > 0)
            {
                return;
            }
            MessageBoxHelper.Show(NewTunesGo.TunesGoForm.Instance, MediaConstants.AlreadyInItunesText, WUL.Localization.ML.GetText("INF_Information", "Information"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
        else
        {
            MessageBoxHelper.Show(NewTunesGo.TunesGoForm.Instance, MediaConstants.ItunesDiskSpaceNotEnoughText, WUL.Localization.ML.GetText("INF_Information", "Information"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }

    /// <summary>
    /// An empty handler with the EventHandler signature, for places that need a delegate that does
    /// nothing.
    /// </summary>
    public static void NoOpHandler(object sender, EventArgs e)
    {
    }

    public static bool IsLibraryPlaylist(Playlist2 playlist)
    {
        if (playlist == null) return false;

        // The library's main list is iTunes' Music playlist, whose kind reads as PlaylistKindMusic.
        return playlist.method_25() == PlaylistKind.PlaylistKindMusic &&
                playlist == LibraryService.smethod_1().GetCurrent();
    }

    /// <summary>
    /// A const_1 playlist counts only when it is the library's current playlist, and a const_0
    /// playlist never counts. Every other kind counts.
    /// </summary>
    public static bool IsCustomPlaylist(Playlist2 playlist)
    {
        if (playlist == null) return false;

        if (playlist.method_25() == PlaylistKind.const_1)
        {
            if (playlist == LibraryService.smethod_1().GetCurrent())
            {
                return true;
            }
        }
        return playlist.method_25() != PlaylistKind.const_1 &&
                playlist.method_25() != PlaylistKind.const_0;
    }

    /// <summary>
    /// Returns a 480×320 frame from a video file as an image. It returns null when the file is
    /// missing, has no video stream or yields no frame. Any exception is swallowed by the empty
    /// catch, and whatever result holds at that point is returned.
    /// </summary>
    public static Image CreateVideoThumbnail(string filePath)
    {
        Image result = null;

        if (!File.Exists(filePath))
        {
            return null;
        }

        try
        {
            IMediaAnalyzer analyzer = MediaAnalyzerFactory.Create();
            IMediaInfo mediaInfo = analyzer.Analyze(filePath, default(ReadMode), AnalysisKind.IgnoreCacheRead);
            // The video-stream check comes before frame extraction, so a pure audio file returns
            // null without asking for a frame.
            if (mediaInfo != null && mediaInfo.GetVideoStream() != null)
            {
                double duration = 0d;
                ThumbnailBuffer frame = analyzer.a(filePath, 480, 320, AnalysisKind.IgnoreCacheRead, ref duration);
                if (frame != null)
                {
                    Image bitmap = ImageConverter.a(frame);
                    if (bitmap != null)
                    {
                        using (MemoryStream stream = new MemoryStream())
                        {
                            // The PNG round trip yields an image decoded from an in-memory stream
                            // rather than the converter's own bitmap object.
                            bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                            result = Image.FromStream(stream);
                        }
                    }
                    result = (Image)result.Clone();
                    // Each native object is released through ObjectReleaser.a once its part of the
                    // work is finished: the frame first, then the analysis result and the
                    // analyzer.
                    ObjectReleaser.a(frame);
                }
                ObjectReleaser.a(mediaInfo);
                ObjectReleaser.a(analyzer);
            }
        }
        catch
        {
        }

        return result;
    }

    /// <summary>
    /// Fits an image inside a width × height canvas while keeping its aspect ratio, centres it and
    /// fills the leftover bands with white. A null image returns null, and the canvas always has
    /// exactly the requested size, so small images are enlarged.
    /// </summary>
    public static Image ResizeImage(Image image, int width = 400, int height = 400)
    {
        if (image == null)
        {
            return null;
        }
        Bitmap bitmap;
        Graphics graphics;
        int x, y, wid, hei, Width, Height;
        Image result = null;
        Width = image.Width;
        Height = image.Height;
        wid = width;
        hei = height;
        x = 0;
        y = 0;
        // Aspect ratios are compared by cross-multiplying instead of dividing. For 800×400 into
        // 400×400, 400×800=320000 is greater than 400×400=160000, so hei becomes 400×400/800=200
        // and y becomes (400−200)/2=100, leaving 100-pixel bands at the top and bottom.
        if (hei * Width > wid * Height)
        {
            hei = Height * width / Width;
            y = (height - hei) / 2;
        }
        else
        {
            // Example for this branch: 300×600 into 400×400 gives 120000, which is not greater
            // than 240000, so wid becomes 300×400/600=200 and x becomes 100. Integer division
            // truncates, so an odd leftover puts the extra pixel on one side.
            wid = Width * height / Height;
            x = (width - wid) / 2;
        }
        bitmap = new Bitmap(width, height);
        graphics = Graphics.FromImage(bitmap);
        graphics.Clear(System.Drawing.Color.White);
        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
        graphics.DrawImage(image,
             new Rectangle(x, y, wid, hei),
             new Rectangle(0, 0, Width, Height),
             System.Drawing.GraphicsUnit.Pixel);
        // The result is re-encoded to PNG and loaded again, so the returned image does not share
        // the bitmap that the finally block disposes. The loaded image is copied, as an image
        // read from a stream needs that stream for as long as it lives. Any failure while saving
        // returns null.
        try
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                using (Image loaded = Image.FromStream(memoryStream))
                {
                    result = new Bitmap(loaded);
                }
            }
        }
        catch
        {
        }
        finally
        {
            // The bitmap and graphics are disposed on both success and failure. The image passed
            // in is left to the caller.
            bitmap.Dispose();
            graphics.Dispose();
        }
        return result;
    }

    /// <summary>
    /// Returns a fixed integer per CategoryKind. Unlisted kinds keep the initial 1, the same value
    /// as const_0, and const_7 gives 0.
    /// </summary>
    public static int GetKindFlags(CategoryKind kind)
    {
        int num = 1;
        switch (kind)
        {
            case CategoryKind.const_0:
                num = 1;
                break;
            case CategoryKind.const_1:
                num = 0x02;
                break;
            case CategoryKind.const_2:
                num = 0x40;
                break;
            case CategoryKind.const_3:
                num = 0x08;
                break;
            case CategoryKind.const_4:
                num = 0x04000;
                break;
            case CategoryKind.const_6:
                num = 0x21;
                break;
            case CategoryKind.const_7:
                num = 0x00;
                break;
            case CategoryKind.const_8:
                num = 0x200002;
                break;
            case CategoryKind.const_9:
                num = 0x0C;
                break;
            case CategoryKind.const_15:
                num = 8;
                break;
        }
        return num;
    }

    /// <summary>
    /// Adds a file to the library from its tags and returns the new track id. If ArtworkWriter or
    /// any later step throws, it returns whatever AddFileByMetadata returns, which is -1 when that
    /// path also fails. The title falls back to the file name without extension, the description
    /// holds the full path and the track number holds the file length cast to int.
    /// </summary>
    public static int AddFileToLibrary(string filePath, int rating)
    {
        try
        {
            using (ArtworkWriter writer = ArtworkWriter.a(filePath))
            {
                FileInfo fileInfo = new FileInfo(filePath);
                MediaTags tags = writer.d();
                if (string.IsNullOrEmpty(tags.e()))
                {
                    tags.b(Path.GetFileNameWithoutExtension(filePath));
                }

                ItunesTrack track = new ItunesTrack();
                track.SetTitle(tags.e());
                track.SetDescription(filePath);
                track.SetTrackNumber((int)fileInfo.Length);
                // The seconds value is cast to int before multiplying, so 12.7 seconds becomes 12
                // and then 12000.
                track.SetPlayCount((int)writer.b().a().TotalSeconds * 1000);
                track.SetTempo((short)writer.b().i());
                track.SetDuration(writer.b().c());
                track.SetVolume((short)tags.l());
                track.SetRating(rating);
                // Entries are joined with "/" and the trailing slash is cut off, so {"A","B"}
                // becomes "A/B". tags.j() is read without a null check, so null throws and
                // triggers the fallback.
                if (tags.j().Length > 0)
                {
                    string formatText = "";
                    foreach (string i in tags.j())
                    {
                        formatText = formatText + i + "/";
                    }
                    if (formatText.Length > 0) formatText = formatText.Substring(0, formatText.Length - 1);
                    track.SetFormat(formatText);
                }
                if (tags.k() != null && tags.k().Length > 0)
                {
                    track.SetAlbum(tags.k()[0]);
                }
                track.SetReleased(tags.ba());
                track.SetChecked(tags.ba());
                // This second SetDuration replaces the value set earlier with writer.b().c()
                // divided by 1000 and narrowed to short.
                track.SetDuration((short)(writer.b().c() / 1000));
                track.SetDiscNumber((int)tags.m());
                // The id returned by the library must be on the track before AddPlaylistTrack links it
                // into the playlist from imethod_4.
                track.SetId(LibraryService.smethod_1().IndexOf(track));
                LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetRoot(), track.GetId());
                string genre = tags.p() == null ? "" : tags.p();
                string label = string.Empty;
                if (tags.o() != null && tags.o().Length > 0)
                {
                    label = tags.o()[0];
                }
                track.SetGenre(genre);
                track.SetLabel(label);
                // Genre and label are set after the track was linked, then Remove(track) and
                // smethod_4() run. The returned id is still the one taken from IndexOf.
                LibraryService.smethod_1().Remove(track);
                LibraryService.smethod_4();
                return track.GetId();
            }
        }
        catch (Exception e)
        {
            Trace.WriteLine(string.Format("Add File to iTunes Library error {0}", e));
            // The tag path's exception is written to the trace before the metadata path starts,
            // with the same arguments.
            return AddFileByMetadata(filePath, rating);
        }
    }

    /// <summary>
    /// Runs the same steps as AddFileToLibrary but returns the track object. Its fallback is
    /// AddFileByMetadataTrack, which returns null when it fails too, so edits to one method need
    /// the same edit in the other.
    /// </summary>
    public static ItunesTrack AddFileToLibraryTrack(string filePath, int rating)
    {
        try
        {
            using (ArtworkWriter writer = ArtworkWriter.a(filePath))
            {
                FileInfo fileInfo = new FileInfo(filePath);
                MediaTags tags = writer.d();
                if (string.IsNullOrEmpty(tags.e()))
                {
                    tags.b(Path.GetFileNameWithoutExtension(filePath));
                }

                ItunesTrack track = new ItunesTrack();
                track.SetTitle(tags.e());
                track.SetDescription(filePath);
                track.SetTrackNumber((int)fileInfo.Length);
                // The truncation here works the same way: 12.7 seconds becomes 12000.
                track.SetPlayCount((int)writer.b().a().TotalSeconds * 1000);
                track.SetTempo((short)writer.b().i());
                track.SetDuration(writer.b().c());
                track.SetVolume((short)tags.l());
                track.SetRating(rating);
                if (tags.j().Length > 0)
                {
                    string formatText = "";
                    foreach (string i in tags.j())
                    {
                        formatText = formatText + i + "/";
                    }
                    if (formatText.Length > 0) formatText = formatText.Substring(0, formatText.Length - 1);
                    track.SetFormat(formatText);
                }
                if (tags.k() != null && tags.k().Length > 0)
                {
                    track.SetAlbum(tags.k()[0]);
                }
                track.SetReleased(tags.ba());
                track.SetChecked(tags.ba());
                track.SetDuration((short)(writer.b().c() / 1000));
                track.SetDiscNumber((int)tags.m());
                track.SetId(LibraryService.smethod_1().IndexOf(track));
                LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetRoot(), track.GetId());
                string genre = tags.p() == null ? "" : tags.p();
                string label = string.Empty;
                if (tags.o() != null && tags.o().Length > 0)
                {
                    label = tags.o()[0];
                }
                track.SetGenre(genre);
                track.SetLabel(label);
                LibraryService.smethod_1().Remove(track);
                LibraryService.smethod_4();
                return track;
            }
        }
        catch (Exception e)
        {
            Trace.WriteLine(string.Format("Add File to iTunes Library error {0}", e));
            return AddFileByMetadataTrack(filePath, rating);
        }
    }

    /// <summary>
    /// Builds a track from analyzer metadata and returns its id. It returns -1 when LoadMediaInfo
    /// gives null or any step throws. Unlike the tag path, it does not call Remove or smethod_4
    /// after linking the track.
    /// </summary>
    public static int AddFileByMetadata(string filePath, int rating)
    {
        IMediaInfo mediaInfo = null;
        try
        {
            mediaInfo = LoadMediaInfo(filePath);
            if (mediaInfo == null)
            {
                return -1;
            }
            // 从文件头读取
            FileInfo fileInfo = new FileInfo(filePath);
            string title = mediaInfo.i();
            if (string.IsNullOrEmpty(title))
            {
                title = Path.GetFileNameWithoutExtension(filePath);
            }
            short num = 0;
            // A failed TryParse leaves num at 0, so an empty or non-numeric n() gives volume 0.
            short.TryParse(mediaInfo.n(), out num);
            ItunesTrack track = new ItunesTrack();
            track.SetTitle(title);
            track.SetDescription(filePath);
            track.SetTrackNumber((int)fileInfo.Length);
            // Seconds are scaled to thousandths and truncated, so 3.25 becomes 3250.
            track.SetPlayCount((int)(mediaInfo.e() * 1000d));
            track.SetTempo((short)mediaInfo.d());
            // A file without an audio stream makes this call throw, which ends in the catch and a
            // return of -1.
            track.SetDuration((short)mediaInfo.GetAudioStream().g());
            track.SetVolume(num);
            track.SetRating(rating);
            track.SetFormat(mediaInfo.j());
            track.SetGenre(mediaInfo.k());
            short num2 = (short)mediaInfo.d();
            // A non-positive tempo is replaced by 256, overriding the earlier SetTempo. For
            // example, d() of 0 gives 256.
            if (num2 <= 0)
                num2 = 256;
            track.SetTempo(num2);
            track.SetComposer(mediaInfo.o());
            track.SetModified(fileInfo.CreationTimeUtc);
            track.SetLastPlayed(fileInfo.LastWriteTimeUtc);

            short num3 = 0;
            short.TryParse(mediaInfo.l(), out num3);
            // The disc number is 0 when l() does not parse as a short.
            track.SetDiscNumber(num3);
            track.SetAlbum(mediaInfo.m());
            track.SetGenre(mediaInfo.k());
            track.SetFormat(mediaInfo.j());
            // The id is assigned before AddPlaylistTrack, in the same order as the tag path.
            track.SetId(LibraryService.smethod_1().IndexOf(track));
            LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetRoot(), track.GetId());
            return track.GetId();
        }
        catch (Exception ex)
        {
            Trace.WriteLine(string.Format("Add File to iTunes Library error {0}", ex));
        }
        finally
        {
            // The finally block releases the analysis result on every exit, including the
            // successful return inside try.
            if (mediaInfo != null)
                ObjectReleaser.a(mediaInfo);
        }

        return -1;
    }

    /// <summary>
    /// The twin of AddFileByMetadata that returns the track object instead of its id, and null
    /// wherever that method returns -1.
    /// </summary>
    public static ItunesTrack AddFileByMetadataTrack(string filePath, int rating)
    {
        IMediaInfo mediaInfo = null;
        try
        {
            mediaInfo = LoadMediaInfo(filePath);
            if (mediaInfo == null)
            {
                return null;
            }
            // 从文件头读取
            FileInfo fileInfo = new FileInfo(filePath);
            string title = mediaInfo.i();
            if (string.IsNullOrEmpty(title))
            {
                title = Path.GetFileNameWithoutExtension(filePath);
            }
            short num = 0;
            short.TryParse(mediaInfo.n(), out num);
            ItunesTrack track = new ItunesTrack();
            track.SetTitle(title);
            track.SetDescription(filePath);
            track.SetTrackNumber((int)fileInfo.Length);
            track.SetPlayCount((int)(mediaInfo.e() * 1000d));
            track.SetTempo((short)mediaInfo.d());
            track.SetDuration((short)mediaInfo.GetAudioStream().g());
            track.SetVolume(num);
            track.SetRating(rating);
            track.SetFormat(mediaInfo.j());
            track.SetGenre(mediaInfo.k());
            short num2 = (short)mediaInfo.d();
            if (num2 <= 0)
                num2 = 256;
            track.SetTempo(num2);
            track.SetComposer(mediaInfo.o());
            track.SetModified(fileInfo.CreationTimeUtc);
            track.SetLastPlayed(fileInfo.LastWriteTimeUtc);

            short num3 = 0;
            short.TryParse(mediaInfo.l(), out num3);
            track.SetDiscNumber(num3);
            track.SetAlbum(mediaInfo.m());
            track.SetGenre(mediaInfo.k());
            track.SetFormat(mediaInfo.j());
            track.SetId(LibraryService.smethod_1().IndexOf(track));
            LibraryService.AddPlaylistTrack(LibraryService.smethod_1().GetRoot(), track.GetId());
            return track;
        }
        catch (Exception ex)
        {
            Trace.WriteLine(string.Format("Add File to iTunes Library error {0}", ex));
        }
        finally
        {
            if (mediaInfo != null)
                ObjectReleaser.a(mediaInfo);
        }

        return null;
    }

    /// <summary>
    /// Returns the first library ArtistSyncItem whose method_6() equals artistName, or a non-empty
    /// albumArtistName, using case-sensitive ordinal comparison. If none matches, it builds a new
    /// item named artistName, or albumArtistName when artistName is empty, with method_3 set from
    /// CountOfType. It returns null when both names are empty, and every element of ListTypes()
    /// must be an ArtistSyncItem.
    /// </summary>
    private static ArtistSyncItem FindOrCreateArtist(ItunesTrack track, string artistName, string albumArtistName)
    {
        ArtistSyncItem artist = null;
        foreach (ArtistSyncItem i in LibraryService.smethod_1().ListTypes())
        {
            // Entries with an empty method_6() are skipped, so an empty artistName can never
            // match.
            if (!string.IsNullOrEmpty(i.method_6()) && (string.Equals(i.method_6(), artistName) || (!string.IsNullOrEmpty(albumArtistName) && string.Equals(i.method_6(), albumArtistName))))
            {
                artist = i;
                break;
            }
        }

        if (artist == null)
        {
            if ((!string.IsNullOrEmpty(albumArtistName)) || (!string.IsNullOrEmpty(artistName)))
            {
                if (string.IsNullOrEmpty(artistName))
                {
                    artistName = albumArtistName;
                }
                artist = new ArtistSyncItem();
                artist.method_7(artistName);
                artist.method_3(LibraryService.smethod_1().CountOfType(artist));
            }
        }
        return artist;
    }

    /// <summary>
    /// Opens the file for reading inside a MediaStream, but Analyze receives only the file name,
    /// not the full path. A non-null result is wrapped in AnalysisResultAdapter so the raw result
    /// can be released at once. Callers release the returned adapter with ObjectReleaser.a, and any
    /// failure is traced and yields null.
    /// </summary>
    private static IMediaInfo LoadMediaInfo(string filePath)
    {
        IMediaInfo mediaInfo = null;
        try
        {
            string fileName = Path.GetFileName(filePath);
            using (Stream stream = new MediaStream(File.OpenRead(filePath)))
            {
                long position = stream.Position;
                stream.Position = position;
                if (stream != null)
                {
                    IMediaAnalyzer analyzer = null;
                    try
                    {
                        analyzer = MediaAnalyzerFactory.Create();
                        IMediaInfo loaded = analyzer.Analyze(fileName, default(ReadMode), AnalysisKind.IgnoreCacheRead);
                        if (loaded != null)
                        {
                            mediaInfo = new AnalysisResultAdapter(loaded);
                            ObjectReleaser.a(loaded);
                        }
                    }
                    catch (Exception ex1)
                    {
                        Trace.Write(ex1.Message);
                    }
                    finally
                    {
                        // The analyzer is released whether analysis succeeded or threw.
                        ObjectReleaser.a(analyzer);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Trace.Write(ex.Message);
        }
        return mediaInfo;
    }

    /// <summary>
    /// Derives a CategoryKind from a playlist. Null gives const_0, and the recorded or downloaded
    /// names give const_18 before any kind check. Kind const_4 gives const_11, kinds const_2 and
    /// const_3 give const_12, and other playlists are mapped through the numeric method_16() table.
    /// For example, 58 gives const_3, whereas ParseMediaKind maps 58 to const_0.
    /// </summary>
    internal static CategoryKind GetMediaKind(Playlist2 playlist)
    {
        if (playlist == null)
        {
            return CategoryKind.const_0;
        }
        if (playlist.method_0() == MediaConstants.RecordedLabel || playlist.method_0() == MediaConstants.DownloadedLabel)
        {
            return CategoryKind.const_18;
        }

        if (playlist.method_25() == PlaylistKind.const_4)
        {
            return CategoryKind.const_11;
        }
        if (playlist.method_25() == PlaylistKind.const_3)
        {
            return CategoryKind.const_12;
        }
        if (playlist.method_25() == PlaylistKind.const_2)
        {
            return CategoryKind.const_12;
        }

        CategoryKind result = CategoryKind.const_0;
        switch (playlist.method_16())
        {
            case 2:
                result = CategoryKind.const_1;
                break;
            case 3:
                result = CategoryKind.const_2;
                break;
            case 4:
            case 7:
            case 8:
            case 9:
                result = CategoryKind.const_0;
                break;
            case 5:
            case 58:
                result = CategoryKind.const_3;
                break;
            case 6:
                result = CategoryKind.const_4;
                break;
            case 10:
                result = CategoryKind.const_9;
                break;
            case 205:
            case 47:
                result = CategoryKind.const_6;
                break;
            case 18:
                result = CategoryKind.const_10;
                break;
            case 31:
                result = CategoryKind.const_8;
                break;
            case 48:
                result = CategoryKind.const_7;
                break;
            case 26:
                result = CategoryKind.const_5;
                break;
        }

        return result;
    }

    /// <param name="filePath">文件完整路径</param>
    public static bool IsVideoFile(string filePath)
    {
        // Returns true only when analysis finds a video stream. If LoadMediaInfo returns null, the
        // GetVideoStream call throws NullReferenceException, which is caught and traced, and the
        // method returns false.
        IMediaInfo mediaInfo = null;
        try
        {
            mediaInfo = LoadMediaInfo(filePath);
            if (mediaInfo.GetVideoStream() != null)
            {
                return true;
            }
        }
        catch (Exception e)
        {
            Trace.WriteLine(string.Format("iTunesResMediaUtil Judge Video File Error {0}", e));
        }
        finally
        {
            if (mediaInfo != null)
                ObjectReleaser.a(mediaInfo);
        }
        return false;
    }
}

/// <summary>
/// A plain holder for six text fields. Each field starts null until it is set.
/// </summary>
public class TrackMetadata
{
    private string title;
    private string artist;
    private string album;
    private string genre;
    private string composer;
    private string comment;

    public string Title
    {
        get { return title; }
        set { title = value; }
    }

    public string Artist
    {
        get { return artist; }
        set { artist = value; }
    }

    public string Album
    {
        get { return album; }
        set { album = value; }
    }

    public string Genre
    {
        get { return genre; }
        set { genre = value; }
    }

    public string Composer
    {
        get { return composer; }
        set { composer = value; }
    }

    public string Comment
    {
        get { return comment; }
        set { comment = value; }
    }
}

/// <summary>
/// Six public list fields, each starting empty and non-null so callers can Add without checks. As
/// fields, they can also be replaced, even with null.
/// </summary>
public class MediaFilterLists
{
    public List<string> ExtensionList = new List<string>();
    public List<string> KeywordList = new List<string>();
    public List<string> TagList = new List<string>();
    public List<string> GenreList = new List<string>();
    public List<string> ArtistList = new List<string>();
    public List<string> AlbumList = new List<string>();
}
