// The program's own contract of a row in a device media list that a MediaTransferJob drives.
using System;
using System.ComponentModel;
using ZALRELIN.UI.DeviceResources.MediaAndPlaylist;

public interface IListItem
{
    WUL.Ctrls.GCustomListViewItem.GCustomListViewSubItemCollection SubItems { get; }
    bool Selected { get; set; }
    int Index { get; }
    Layout IniTunesState { set; }

    MediaTransferJob imethod_0();
    int imethod_1();
    bool imethod_2();
    void imethod_3(bool value);
    bool imethod_4();
    void imethod_5(bool quiet);
    Layout imethod_6();
    PlaylistEntry GetPlaylistItem();
    void imethod_8();
    void imethod_9(EventHandler value);
    void imethod_10(EventHandler value);
    void AddExportHandler(EventHandler value);
    void RemoveExportHandler(EventHandler value);
    void AddCancelBackHandler(EventHandler value);
    void RemoveCancelBackHandler(EventHandler value);
    void AddEditID3Handler(EventHandler value);
    void RemoveEditID3Handler(EventHandler value);
    void AddID3InfoChangedHandler(EventHandler value);
    void imethod_19(EventHandler value);
    void SetStatus(MediaItemStatus status, string statusText, bool forbidEdit = false, ProgressChangedEventArgs progressArgs = null);
    MediaItem2 GetMediaItem();
}
