/*
 * Drives the track tag editor. It fills the editing view from a TrackModel's editable wrapper,
 * turns named view events into model changes, and runs two background jobs: an online tag lookup,
 * and a save that writes the tags and cover into the audio file and the library record. View
 * events arrive through the subscriptions made in OnBound, and field edits go through the model's
 * setters. Their change notifications come back through OnModelPropertyChanged to update the view.
 * OnModelAttached is the common reload and also picks the status panel the view shows; it skips
 * the reload while either background task is unfinished. Results from both jobs reach the view
 * through SafeInvoke and go to other listeners through Publish.
 */
using NewTunesGo.iTunesLibraryManager.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Common;
using ZALRELIN.Device;
using WUL.Ctrls;
using NewTunesGo.MediaPlay;
using NewTunesGo.iTunesLibraryManager.Views;

public class MediaInfoEditController: PresenterBase<TrackModel, MediaInfoEditView>
{
    /// <summary>
    /// Set by OnBusyChanged and cleared only once OnModelAttached gets past its early exits. While
    /// it is set, a reload is skipped whenever the wrapper still equals a fresh copy of the library
    /// record.
    /// </summary>
    private bool _undoMediaInfo = false;
    /// <summary>
    /// Latest online lookup. While it is unfinished, OnModelAttached returns at once, and
    /// CancelPendingTasks acts on it.
    /// </summary>
    private MusicInfoLookupTask m_fixId3Requst = null;
    /// <summary>
    /// Latest background save, held for the same two uses as the lookup task.
    /// </summary>
    private BackgroundTask m_saveItem = null;

    public MediaInfoEditController(TrackModel trackModel, MediaInfoEditView medifyView)
        :base(trackModel,medifyView)
    {
        
    }

    protected override void OnModelAttached()
    {
        // A running lookup or save still owns the model, so a reload now would overwrite values it
        // is about to fill or has just written.
        if (m_fixId3Requst != null && !((IBusyCheckable)m_fixId3Requst).IsFinished())
            return;
        if (m_saveItem != null && !((IBusyCheckable)m_saveItem).IsFinished())
            return;
        if (_undoMediaInfo)
        {
            // A fresh model built from the library record gives the unedited wrapper to compare
            // against. If the current wrapper matches it there are no edits to show, so the view
            // is left as is and the flag stays set.
            TrackModel needSetNew = new TrackModel(GetModel().OriginalObj.GetId(), GetModel().OriginalObj, GetModel().iTunesResType);
            if (ThumbnailFinder.iTunesWrapperEqual(needSetNew.WrapperObj, GetModel().WrapperObj))
                return;
        }
        _undoMediaInfo = false;
        // The fields come from the wrapper, so the view shows the edits that are not yet saved.
        GetView().SetAlbum(GetModel().WrapperObj.Album);
        GetView().SetArtist(GetModel().WrapperObj.Artist);
        GetView().SetTitle(GetModel().WrapperObj.MediaName);
        GetView().SetTrack(GetModel().WrapperObj.TrackNumber);
        GetView().SetYear(GetModel().WrapperObj.Year);
        GetView().SetGenre(GetModel().WrapperObj.Genre);
        GetView().SafeInvoke(new MethodInvoker(RefreshCoverPictures));
        // GetDescription is used as the audio file's path here and below. The checks run in order
        // and the first match picks the panel, so editing is enabled only for an existing,
        // identifiable file that is not the one playing.
        if (!File.Exists(GetModel().OriginalObj.GetDescription()))
        {
            GetView().SafeInvoke(new MethodInvoker(() => GetView().ShowMissingTrack()));
            return;
        }
        // Outside the music category, a file whose extension smethod_13 accepts is shown as
        // unidentifiable.
        if (GetModel().iTunesResType != CategoryKind.Music && MediaExtensions.smethod_13(Path.GetExtension(GetModel().OriginalObj.GetDescription())))
        {
            GetView().SafeInvoke(new MethodInvoker(() => GetView().ShowUnidentifiable()));
            return;
        }
        AudioPlayControl palyControl = AudioPlayControl.GetInstance();
        // The file the player has open is also shown as unidentifiable.
        if (GetModel().OriginalObj.GetDescription() == palyControl.CurrentPalyFilePath)
        {
            GetView().SafeInvoke(new MethodInvoker(() => GetView().ShowUnidentifiable()));
            return;
        }
        GetView().SafeInvoke(new MethodInvoker(() => GetView().SetEditingEnabled(true)));
        // ToLower makes the test ignore case, so both "a.m4p" and "A.M4P" get the unsupported
        // notice, while editing stays enabled.
        if (GetModel().OriginalObj.GetDescription().ToLower().EndsWith(".m4p"))
        {
            GetView().SafeInvoke(new MethodInvoker(() => GetView().ShowM4PNotSupported()));
        }
        else
        {
            GetView().SafeInvoke(new MethodInvoker(() =>
            {
                // The updating flag is set false when a lookup starts and true by FixId3_Finished
                // after a failed lookup, so a reload after a failure keeps the failure panel.
                if (GetView().GetIsUpdating())
                    GetView().ShowIdentifyFailed();
                else
                    GetView().ShowFixSongInfo();
            }));
        }
    }

    private void RefreshCoverPictures()
    {
        // The cover strip restarts at the first picture on every refresh.
        GetView().SetCoverImages(GetModel().WrapperObj.Artworks, 0, false);
        // Tag holds the track's list row, if any. Without a row, only the view's strip is
        // refreshed.
        iTunesResourcesListItem listItem = GetModel().Tag as iTunesResourcesListItem;
        if (listItem == null)
            return;

        // The row mirrors the first cover path through both its FileName property and SetFileName.
        // When the track has no covers, the row gets an empty name instead.
        if (GetModel().WrapperObj.Artworks.Count > 0)
        {
            GetView().SetCoverImage(GetModel().WrapperObj.Artworks[0]);
            listItem.FileName = GetModel().WrapperObj.Artworks[0];
            listItem.SetFileName(GetModel().WrapperObj.Artworks[0]);
            return;
        }
        listItem.SetFileName("");
    }

    private bool IsTrackModelWrapperObjValid(ItunesTrack track)
    {
        if (string.IsNullOrEmpty(track.GetTitle()))
            return false;

        if (string.IsNullOrEmpty(track.GetGenre()))
            return false;

        if (string.IsNullOrEmpty(track.GetFormat()))
            return false;

        if (string.IsNullOrEmpty(track.GetAlbum()))
            return false;

        if (track.GetVolume() == 0)
            return false;

        if (track.GetDiscNumber() == 0)
            return false;

        return true;
    }

    protected override void OnBound()
    {
        base.OnBound();
        // Each event name is bound with its payload type. Year arrives as Int16 and track number
        // as int, matching the model's property types.
        GetView().Subscribe<string>("SaveMediaInfo", View_SaveMediaInfoRequest);
        GetView().Subscribe<string>("ModifyTitle", View_ModifyTitleRequest);
        GetView().Subscribe<string>("RestoreTitle", View_RestoreTitleRequest);
        GetView().Subscribe<string>("ModifyArtist", View_ModifyArtistRequest);
        GetView().Subscribe<string>("ModifyAlbum", View_ModifyAlbumRequest);
        GetView().Subscribe<string>("ModifyGenre", View_ModifyGenreRequest);
        GetView().Subscribe<Int16>("ModifyYear", View_ModifyYearRequest);
        GetView().Subscribe<int>("ModifyTrack", View_ModifyTrackRequest);
        GetView().Subscribe<string>("UndoMediaInfo", View_UndoMediaInfoRequest);
        GetView().Subscribe<string>("MedifyArtwork", View_MedifyArtworkRequest);
        GetView().Subscribe<string>("PrevArtwork", View_PrevArtworkRequest);
        GetView().Subscribe<string>("NextArtwork", View_NextArtworkRequest);
        GetView().Subscribe<string>("ChangeArtwork", View_ChangeArtworkRequest);
        GetView().Subscribe<string>("AutoFixMediaInfo", View_AutoFixMediaInfoRequest);
        GetView().Subscribe<string>("RequstHideEditId3Panel", View_RequstHideEditId3Panel);
        GetView().Subscribe<string>("DeleteCover", View_HideCover);
    }

    protected override void OnUnbound()
    {
        base.OnUnbound();
        // Removes handlers by the same names and payload types used in OnBound.
        GetView().Unsubscribe<string>("SaveMediaInfo", View_SaveMediaInfoRequest);
        GetView().Unsubscribe<string>("ModifyTitle", View_ModifyTitleRequest);
        GetView().Unsubscribe<string>("ModifyArtist", View_ModifyArtistRequest);
        GetView().Unsubscribe<string>("ModifyAlbum", View_ModifyAlbumRequest);
        GetView().Unsubscribe<string>("ModifyGenre", View_ModifyGenreRequest);
        GetView().Unsubscribe<Int16>("ModifyYear", View_ModifyYearRequest);
        GetView().Unsubscribe<int>("ModifyTrack", View_ModifyTrackRequest);
        GetView().Unsubscribe<string>("UndoMediaInfo", View_UndoMediaInfoRequest);
        GetView().Unsubscribe<string>("MedifyArtwork", View_MedifyArtworkRequest);
        GetView().Unsubscribe<string>("PrevArtwork", View_PrevArtworkRequest);
        GetView().Unsubscribe<string>("NextArtwork", View_NextArtworkRequest);
        GetView().Unsubscribe<string>("ChangeArtwork", View_ChangeArtworkRequest);
        GetView().Unsubscribe<string>("AutoFixMediaInfo", View_AutoFixMediaInfoRequest);            
        GetView().Unsubscribe<string>("RequstHideEditId3Panel", View_RequstHideEditId3Panel);
        GetView().Unsubscribe<string>("DeleteCover", View_HideCover);
    }

    protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        base.OnModelPropertyChanged(sender, e);
        // Model setters raise these names, and each case copies the one changed value to the view.
        // Both "Title" and "Name" update the title. The "NewObj" name raised by the WrapperObj
        // setter falls to default, so replacing the wrapper does not refresh the view.
        switch (e.PropertyName)
        {
            case "Title":
                GetView().SetTitle(GetModel().Name);
                break;
            case "Artist":
                GetView().SetArtist(GetModel().Artist);
                break;
            case "Album":
                GetView().SetAlbum(GetModel().Album);
                break;
            case "Genre":
                GetView().SetGenre(GetModel().Genre);
                break;
            case "TrackNumber":
                GetView().SetTrack(GetModel().TrackNumber);
                break;
            case "Year":
                GetView().SetYear(GetModel().Year);
                break;
            case "Name":
                GetView().SetTitle(GetModel().Name);
                break;
            default:
                break;
            // Raised by TrackModel.UndoMedify after it rebuilds the wrapper, so the whole view is
            // reloaded.
            case "UndoMedify":
                OnModelAttached();
                break;
        }
    }

    internal override void OnBusyChanged(bool activate)
    {
        base.OnBusyChanged(activate);
        // With the flag set, the reload below does nothing unless the wrapper differs from the
        // library record.
        _undoMediaInfo = true;
        OnModelAttached();
    }

    private void View_PrevArtworkRequest(object sender, ValueEventArgs<string> e)
    {
        // LastIndexOf finds the shown path. A path that is no longer in the list is ignored.
        int index = GetModel().WrapperObj.Artworks.LastIndexOf(e.GetValue());
        if (index == -1)
            return;

        // Steps one picture back, and the view then offers save or ignore.
        GetView().SetCoverImages(GetModel().WrapperObj.Artworks, index - 1, false);
        GetView().ShowSaveOrIgnore();

    }

    private void View_HideCover(object sender, ValueEventArgs<string> e)
    {
        // Removes the last occurrence of the shown path from the wrapper's list only, so the
        // library is untouched until a save.
        int index = GetModel().WrapperObj.Artworks.LastIndexOf(e.GetValue());
        if (index != -1)
        {
            GetModel().WrapperObj.Artworks.RemoveAt(index);
            // Shows the cover before the removed one, or else the new first one. Removing b from
            // [a, b, c] shows a at index 0, and removing a shows b, which is now at index 0.
            if ((index -= 1) >= 0)
                GetView().SetCoverImages(GetModel().WrapperObj.Artworks, index, false);
            else
                GetView().SetCoverImages(GetModel().WrapperObj.Artworks, 0, false);

            GetView().ShowSaveOrIgnore();

            iTunesResourcesListItem listItem = GetModel().Tag as iTunesResourcesListItem;
            if (listItem != null)
            {
                // The row's cover is cleared whatever remains in the list.
                listItem.SetFileName("");
            }
        }
    }

    private void View_ChangeArtworkRequest(object sender, ValueEventArgs<string> e)
    {
        // Only the list row's cover changes; the model and its artwork list are untouched.
        iTunesResourcesListItem listItem = GetModel().Tag as iTunesResourcesListItem;

        if (listItem == null)
            return;

        listItem.SetFileName(e.GetValue());
    }

    private void View_NextArtworkRequest(object sender, ValueEventArgs<string> e)
    {
        int index = GetModel().WrapperObj.Artworks.LastIndexOf(e.GetValue());
        if (index != -1)
        {
            // Steps one picture forward from the shown path's last occurrence.
            GetView().SetCoverImages(GetModel().WrapperObj.Artworks, index = index + 1, false);
            GetView().ShowSaveOrIgnore();
        }
    }

    private void View_MedifyArtworkRequest(object sender, ValueEventArgs<string> e)
    {
        string cachePath = AppUtil.ArtworkCacheDirectory();
        int id = GetModel().OriginalObj.GetId();
        string cacheAlbumImagePath = System.IO.Path.Combine(cachePath, id + ".jpg");
        bool bError = true;
        // The image is opened only to read its size and is disposed at once.
        using (Image image = Image.FromFile(e.GetValue()))
        {
            // bError is true for images under 1024 * 1024 pixels, and only those are added. For
            // example, 800 x 800 = 640000 passes, while 1024 x 1024 = 1048576 is dropped without
            // any notice.
            bError = image.Width * image.Height < 1024 * 1024;
        }

        if (!bError)
            return;

        cacheAlbumImagePath = e.GetValue();
        // The picked file's own path is appended, so LastIndexOf finds this new entry at the end
        // and the view moves to it.
        GetModel().WrapperObj.Artworks.Add(cacheAlbumImagePath);
        int index = 0;
        index = GetModel().WrapperObj.Artworks.LastIndexOf(cacheAlbumImagePath);
        if (index == -1)
            index = 0;
        GetView().SetCoverImages(GetModel().WrapperObj.Artworks, index, true);
        GetView().ShowSaveOrIgnore();
    }

    private void View_UndoMediaInfoRequest(object sender, ValueEventArgs<string> e)
    {
        // UndoMedify rebuilds the wrapper from the library record, dropping every unsaved edit and
        // added cover. The view is then reloaded and listeners get the restored model.
        GetModel().UndoMedify();
        this.OnModelAttached();
        this.Publish("UndoMediaInfo", GetModel());
    }

    private void View_ModifyTitleRequest(object sender, ValueEventArgs<string> e)
    {
        GetModel().Name = e.GetValue();
    }

    private void View_RestoreTitleRequest(object sender, ValueEventArgs<string> e)
    {
        // Only the title goes back to the library record's value. The setter raises "Name", so the
        // view follows.
        GetModel().Name = GetModel().OriginalObj.GetTitle();
    }

    private void View_RequstHideEditId3Panel(object sender, ValueEventArgs<string> e)
    {
        
       // Forwards the view's request, with its value unchanged, to this presenter's listeners.
       this.Publish("RequstHideEditId3Panel", e.GetValue());
    }

    private void View_AutoFixMediaInfoRequest(object sender, ValueEventArgs<string> e)
    {
        try
        {
            Logger.b(">>>>>>>>EditMusicInfo FixID3Info RequesAutoFixMediaInfo Start", ZALRELIN.Common.LogLevel.Local);
            int netSatus;
            // With no connection, a message is shown and no lookup starts.
            if (!DpiScaler.InternetGetConnectedState(out netSatus, 0))
            {
                MessageBoxHelper.Show(GetView(), WUL.Localization.ML.GetText("INF_ConnectNetFail", "Network failure! Please check your network and try again."), WUL.Localization.ML.GetText("INF_Information", "Information"), MessageBoxButtons.OK);
                return;
            }
           
            ItunesMediaItem searchInfo = new ItunesMediaItem();
            // The search uses the current, possibly unsaved, edits rather than the library record.
            searchInfo.MediaName = GetModel().Name;
            searchInfo.Artist = GetModel().Artist;
            searchInfo.Album = GetModel().Album;
            searchInfo.Genre = GetModel().Genre;
            // Zero means unset, so it is sent as an empty string: Year 0 gives "" and Year 1999
            // gives "1999". Track number is handled the same way.
            searchInfo.Year = GetModel().Year == 0 ? "" : GetModel().Year.ToString();
            searchInfo.TrackNumber = GetModel().TrackNumber == 0 ? "" : GetModel().TrackNumber.ToString();
            searchInfo.LocationPath = GetModel().OriginalObj.GetDescription();

            searchInfo.HasArtwork = GetModel().WrapperObj.HasArtwork();

            // The task is stored before it starts, so OnModelAttached skips reloads and
            // CancelPendingTasks can reach it. The completion handler is attached before w starts
            // the task.
            m_fixId3Requst = new MusicInfoLookupTask(searchInfo, AppUtil.ArtworkCacheDirectory(), GetModel().OriginalObj.GetId(), true, 3, false);
            ((TaskControl)m_fixId3Requst).co(new TaskCompletedHandler(FixId3_Finished));
            GetView().ShowAccessingDatabase();
            m_fixId3Requst.w();
            // Clearing the updating flag here means a reload shows the fix panel until a failure
            // sets the flag again.
            GetView().SetIsUpdating(false);

            this.Publish("AutoFixMediaInfoBegin", GetModel());

            Logger.b(">>>>>>>>EditMusicInfo FixID3Info RequesAutoFixMediaInfo end", ZALRELIN.Common.LogLevel.Local);
        }
        catch (Exception ex)
        {
            // Any exception here is logged and not rethrown.
            Logger.b(ex.ToString(), ZALRELIN.Common.LogLevel.Local);
        }
        
    }

    private void FixId3_Finished(object sender, TaskEventArgs3 args)
    {

        // With no lookup task as sender there is nothing to apply, so the view is just reloaded.
        MusicInfoLookupTask fixID3RequestItem = sender as MusicInfoLookupTask;
        if (fixID3RequestItem == null)
        {
            this.OnModelAttached();
            return;
        }
        
        // A cancelled lookup changes nothing. The same test is repeated before each Publish below.
        if (((ICancellable)args).a6())
            return;

        Trace.WriteLine(fixID3RequestItem.GetTrackInfo().ToString());

        if (args.e() == SyncResult.Success)
        {

            // Model changes run on the UI thread. Each setter raises its property name, so the
            // view fields follow through OnModelPropertyChanged.
            GetView().SafeInvoke(new MethodInvoker(delegate
                {

                    GetModel().Name = fixID3RequestItem.GetTrackInfo().GetTitle();
                    GetModel().Artist = fixID3RequestItem.GetTrackInfo().GetArtist();
                    GetModel().Album = fixID3RequestItem.GetTrackInfo().GetAlbum();
                    GetModel().Genre = fixID3RequestItem.GetTrackInfo().GetGenre();
                    short year;
                    // TryParse leaves 0 on failure, which the lookup treats as unset. "1999" gives
                    // 1999, while "" or "40000" (beyond the range of short) gives 0; track number
                    // parses the same way into int.
                    short.TryParse(fixID3RequestItem.GetTrackInfo().GetYear(), out year);
                    GetModel().Year = year;
                    int num;
                    int.TryParse(fixID3RequestItem.GetTrackInfo().GetTrackNumber(), out num);
                    GetModel().TrackNumber = num;
                    // Found covers are appended after the existing ones, and the strip restarts at
                    // the first.
                    GetModel().WrapperObj.Artworks.AddRange(fixID3RequestItem.GetTrackInfo().coverFiles);
                    GetView().SetCoverImages(GetModel().WrapperObj.Artworks, 0, false);
                    GetView().ShowSaveOrIgnore();

                }));

            if (((ICancellable)args).a6())
                return;

            this.Publish("AutoFixMediaInfoSuccess", GetModel());

        }
        else
        {
            Trace.WriteLine(((DeviceErrorFlags)args).j());
            GetView().SafeInvoke(new MethodInvoker(delegate
                {
                    GetView().ShowIdentifyFailed();
                }));

            if (((ICancellable)args).a6())
                return;

            // Set true so the next reload keeps showing the failure panel.
            GetView().SetIsUpdating(true);
            this.Publish("AutoFixMediaInfoFailed", GetModel());
        }
    }

    private void View_ModifyArtistRequest(object sender, ValueEventArgs<string> e)
    {
        // The setter raises "Artist", which writes the value back to the view; album and genre
        // below work the same way.
        GetModel().Artist = e.GetValue();
    }

    private void View_ModifyAlbumRequest(object sender, ValueEventArgs<string> e)
    {
        GetModel().Album = e.GetValue();
    }

    private void View_ModifyGenreRequest(object sender, ValueEventArgs<string> e)
    {
        GetModel().Genre = e.GetValue();
    }

    private void View_ModifyYearRequest(object sender, ValueEventArgs<Int16> e)
    {
        // Year arrives as Int16 because the model stores it as short. A value of 0 is later sent
        // to the lookup as an empty string.
        GetModel().Year = e.GetValue();
    }

    private void View_ModifyTrackRequest(object sender, ValueEventArgs<Int32> e)
    {
        GetModel().TrackNumber = e.GetValue();
    }

    /// <summary>
    /// Static and built once, on first need, then shared by every controller.
    /// </summary>
    private static MethodInvoker fileNotExistInvoker;

    /// <summary>
    /// The event value is the cover image path to embed. A path that does not exist clears the
    /// file's pictures.
    /// </summary>
    private void View_SaveMediaInfoRequest(object sender, ValueEventArgs<string> e)
    {
        if (!File.Exists(GetModel().OriginalObj.GetDescription()))
        {
            if (fileNotExistInvoker == null)
                fileNotExistInvoker = () => MessageBoxHelper.Show(WUL.Localization.ML.GetText("TransferErrorReason.FileNotExist", "File not exist"));

            GetView().SafeInvoke(fileNotExistInvoker);
            return;
        }

        //判断文件被占用
        AudioPlayControl palyControl = AudioPlayControl.GetInstance();
        // When the player has this file open, the player is cleared before writing.
        if (GetModel().OriginalObj.GetDescription() == palyControl.CurrentPalyFilePath)
            palyControl.ClearFile();
        GetView().ShowSavingInProgress();

        // Background save, done in order: tags are set in memory, then the library record is
        // saved, then the file, then the record again with the file's size. A cancel check
        // between steps stops before the next write, so a late cancel can leave the library
        // updated while the file is not.
        m_saveItem = new BackgroundTask(delegate(BackgroundTask task, object state)
        {

            try
            {
                string filePath = GetModel().OriginalObj.GetDescription();
                using (ArtworkWriter mf = ArtworkWriter.a(filePath))
                {
                    // Returning false reports a failed or cancelled run to the completion handler.
                    if (((TaskControl)task).cl())
                        return false;

                    MediaTags tagger = mf.d();

                    // Tags come from the wrapper, so unsaved edits are what get written.
                    tagger.b(GetModel().WrapperObj.MediaName);
                    tagger.b(new string[] { GetModel().WrapperObj.Artist });
                    tagger.e(GetModel().WrapperObj.Album);
                    tagger.a(new string[] { GetModel().WrapperObj.Genre });

                    // Year and track number are written as unsigned values.
                    tagger.a((uint)GetModel().WrapperObj.Year);
                    tagger.b((uint)GetModel().WrapperObj.TrackNumber);

                    if (File.Exists(e.GetValue()))
                    {
                        // The picture is re-encoded as JPEG and the Image disposed before tagging.
                        // It becomes the only picture only when ArtworkImage.f accepts it;
                        // otherwise the file's existing pictures are left as they are.
                        Image image = Image.FromFile(e.GetValue());
                        ArtworkImage album_cover = new ArtworkImage(DpiScaler.GetJpegBytes(image));
                        image.Dispose();

                        ArtworkPicture picture = null;
                        if (ArtworkImage.f(album_cover, null))
                        {
                            picture = new ArtworkPicture(album_cover);
                        }

                        if (picture != null)
                        {
                            tagger.a(new ArtworkPicture[] { picture });
                        }
                    }
                    else
                    {
                        // An empty array removes every picture from the file.
                        tagger.a(new ArtworkPicture[] { });
                    }


                    if (((TaskControl)task).cl())
                        return false;

                    // Save copies the wrapper into the library record and sends it to
                    // LibraryService.
                    GetModel().Save();

                    if (((TaskControl)task).cl())
                        return false;

                    mf.a();

                    if (((TaskControl)task).cl())
                        return false;
                }
                // The library record takes the rewritten file's size.
                GetModel().OriginalObj.SetTrackNumber((int)new FileInfo(filePath).Length);
                GetModel().Save();
            }
            catch (Exception ex)
            {
                // Any exception ends the run as failed after it is traced.
                Trace.WriteLine(string.Format("Save Media info Error:{0}", ex));
                return false;
            }

            return true;

        }, null, delegate(object taskSender, TaskEventArgs3 args)
        {

            GetView().SafeInvoke(new MethodInvoker(delegate
            {
                // A stopped task updates nothing and publishes nothing.
                if (args.e() == SyncResult.Stopped)
                    return;

                if (args.e() == SyncResult.Success)
                {

                    // On success, the row shows the saved cover path.
                    iTunesResourcesListItem listItem = GetModel().Tag as iTunesResourcesListItem;
                    try
                    {

                        // Tag is the track's row (the list and an import set it), which shows the
                        // saved cover.
                        listItem.SetFileName(e.GetValue());
                    }
                    catch (Exception eee)
                    {
                        // An exception from the row update is logged, so the result is still shown
                        // and published.
                        Logger.b("iTunesMediaEditController View_SaveMediaInfoRequest Except:", eee);
                    }
                    GetView().ShowSaveResult(true);
                }
                else
                {
                    GetView().ShowSaveResult(false);
                }

                // Published after both success and failure.
                this.Publish("MediaEditSaveInfoDone", GetModel());
            }));

        }, null);
        // m_saveItem is set before w starts the task, so reloads are skipped for its whole run.
        m_saveItem.w();

    }

    internal void CancelPendingTasks()
    {
        // Each existing task is passed to f, finished or not. With neither task started, nothing
        // happens.
        if (m_fixId3Requst != null)
            ((TaskControl)m_fixId3Requst).f();
        if (m_saveItem != null)
            ((TaskControl)m_saveItem).f();
    }
    

}
