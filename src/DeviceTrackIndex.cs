/*
 * Keeps one dictionary, keyed by the decimal string of a number, that holds either library tracks
 * or the items on a connected device. Rebuild fills it from the current library and LoadDevice
 * fills it from a device. Each clears the map first, so the contents reflect whichever of the two
 * ran last. AddDeviceItem, AddLocalTrack and RemoveItem then adjust single entries. The static
 * helpers work on files instead: they write tags into a file before or after copying it, and ask
 * the user whether an existing file should be overwritten.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.UI.DeviceResources;
using WUL.Localization;

/// <summary>
/// Lookup of library tracks and device items keyed by file size as a string (a library track's
/// GetTrackNumber is its size); the first entry added for a key wins.
/// </summary>
public partial class DeviceTrackIndex
{
    /// <summary>
    /// Set only by LoadDevice; the shown code reads it only inside that method.
    /// </summary>
    private Device3 sourceDevice;
    /// <summary>
    /// Values can be ItunesTrack, MediaItem2, DeviceSong or DevicePlaylistItem2, stored as object,
    /// so readers must test the type before casting. Library and device keys share one key space.
    /// </summary>
    private Dictionary<string, object> objectMap = new Dictionary<string, object>();

    // Methods
    public void AddDeviceItem(MediaItem2 item)
    {
        // The key comes from bw() as a long. If two items both return 4096, only the first is
        // stored and the second is dropped silently.
        long num = ((MediaInfo)item).bw();
        string key = num.ToString();
        if(!objectMap.ContainsKey(key)) {
            objectMap.Add(key, item);
        }
    }

    public void AddLocalTrack(ItunesTrack track)
    {
        // The int becomes the same kind of key as a device item's, so a track number of 4096 and a
        // device bw() of 4096 collide on "4096".
        int num = track.GetTrackNumber();
        string key = num.ToString();
        if(!objectMap.ContainsKey(key)) {
            objectMap.Add(key, track);
        }
    }

    public void Rebuild()
    {
        // Clearing first discards any device entries that LoadDevice put in. With no current
        // library, the map is left empty.
        objectMap.Clear();
        if(LibraryService.GetCurrent() == null) {
            return;
        }
        foreach(ItunesTrack info in LibraryService.GetCurrent().GetMusicTracks())
        {
            // Null entries from the library are skipped rather than indexed.
            if(info != null) {
                int num = info.GetTrackNumber();
                string key = num.ToString();
                if(!objectMap.ContainsKey(key)) {
                    objectMap.Add(key, info);
                }
            }
        }
    }

    public void RemoveItem(object item)
    {
        long num;
        // An object of neither type leaves the key empty. Every stored key is a number's string,
        // so Remove then finds nothing. Otherwise Remove drops whatever entry holds that key, even
        // a different object that was added earlier under the same key.
        string key = string.Empty;
        if(item is ItunesTrack) {
            key = (item as ItunesTrack).GetTrackNumber().ToString();
        }
        if(item is MediaItem2) {
            num = ((MediaInfo)(item as MediaItem2)).bw();
            key = num.ToString();
        }
        objectMap.Remove(key);
    }

    public void LoadDevice(Device3 device)
    {
        // Clearing discards library entries added by Rebuild or AddLocalTrack.
        sourceDevice = device;
        objectMap.Clear();
        // On iOS, device songs are indexed before playlist items, so a playlist item whose key
        // matches a song is skipped. Items in several folders are kept only once.
        if(sourceDevice.c().x() == MobilePlatformID.iOS) {
            long num;
            string str;
            foreach(DeviceSong info in sourceDevice.n().n())
            {
                num = ((MediaInfo)info).bw();
                str = num.ToString();
                if(!objectMap.ContainsKey(str)) {
                    objectMap.Add(str, info);
                }
            }
            foreach(DeviceFolder info2 in sourceDevice.o().f())
            {
                foreach(DevicePlaylistItem2 info3 in info2.j())
                {
                    num = ((MediaInfo)info3).bw();
                    str = num.ToString();
                    if(!objectMap.ContainsKey(str)) {
                        objectMap.Add(str, info3);
                    }
                }
            }
        } else {
            // Android and BlackBerry index only the n().n() items. Any other platform leaves the
            // map empty after the clear.
            if(sourceDevice.c().x() == MobilePlatformID.Android || sourceDevice.c().x() == MobilePlatformID.BLACKBERRY) {
                foreach(MediaItem2 item in sourceDevice.n().n())
                {
                    long ft = ((MediaInfo)item).bw();
                    string key = ft.ToString();
                    if(!objectMap.ContainsKey(key)) {
                        objectMap.Add(key, item);
                    }
                }
                return;
            }
        }
    }

    /// <summary>
    /// Fills only the tags that are empty in the file, taking values from the track, and saves only
    /// if something changed. Note the field pairing as written: artist comes from GetFormat, the
    /// album from GetGenre, genre from GetAlbum, year from GetVolume, track from
    /// GetDiscNumber.
    /// </summary>
    public static void FixTagsBeforeCopy(ItunesTrack track, string filePath)
    {
        // Any failure while opening, reading or saving is logged with the track description and
        // swallowed, so the caller cannot tell whether tags were written.
        try {
            if(!System.IO.File.Exists(filePath)) {
                return;
            }
            bool flag;
            using(ArtworkWriter writer = ArtworkWriter.a(filePath))
            {
                // Records whether anything changed, so that writer.a() saves the file only in that
                // case.
                flag = false;
                MediaTags tags = writer.d();
                // Each check requires the file tag to be empty and the track value to be
                // non-empty, so existing file tags are never overwritten.
                if(string.IsNullOrEmpty(tags.e()) && !string.IsNullOrEmpty(track.GetTitle())) {
                    tags.b(track.GetTitle());
                    flag = true;
                }
                if(tags.j().Length == 0 && !string.IsNullOrEmpty(track.GetFormat())) {
                    tags.b(new string[] {
                        track.GetFormat()
                    });
                    flag = true;
                }
                if(string.IsNullOrEmpty(tags.p()) && !string.IsNullOrEmpty(track.GetGenre())) {
                    tags.e(track.GetGenre());
                    flag = true;
                }
                if(tags.k().Length == 0 && !string.IsNullOrEmpty(track.GetAlbum())) {
                    tags.a(new string[] {
                        track.GetAlbum()
                    });
                    flag = true;
                }
                // A numeric tag of zero or less counts as missing, and the track value must be
                // positive. For example, tag 0 and volume 3 writes 3. A positive int cast to uint
                // keeps its value.
                if(tags.l() <= 0 && track.GetVolume() > 0) {
                    tags.a((uint)track.GetVolume());
                    flag = true;
                }
                if(tags.m() <= 0 && track.GetDiscNumber() > 0) {
                    tags.b((uint)track.GetDiscNumber());
                    flag = true;
                }
                // Only the last entry of ReadArtworkItems is used. The flag is set even when no
                // picture was built or the artwork step threw, so the file is saved anyway.
                if((tags.s().Length == 0) && (track.ReadArtworkItems().Count > 0)) {
                    try {
                        List<byte[]> artworkItems = track.ReadArtworkItems();
                        ArtworkImage artwork = new ArtworkImage(artworkItems[artworkItems.Count - 1]);
                        ArtworkPicture picture = null;
                        if(ArtworkImage.f(artwork, null)) {
                            picture = new ArtworkPicture(artwork);
                        }
                        if(picture != null) {
                            tags.a(new ArtworkPicture[] {
                                picture
                            });
                        }
                    } catch(Exception ex) {
                        // Artwork errors are caught here, so tag changes made earlier are still
                        // saved.
                        Logger.b("iTunesResListItem FixID3Info[tag.Pictures]  except:", ex);
                    }
                    flag = true;
                }
                if(flag) {
                    writer.a();
                }
            }
        } catch(Exception ex2) {
            Logger.b("iTunesResListItem FixID3Info befor add to device File Error file:" + track.GetDescription() + " Error:", ex2);
        }
    }

    public static void WriteTagsToFile(MediaItem2 item, string filePath)
    {
        try {
            if(!System.IO.File.Exists(filePath)) {
                return;
            }
            // Unlike FixTagsBeforeCopy, every tag is overwritten unconditionally and the file is
            // always saved when the write succeeds.
            using(ArtworkWriter writer = ArtworkWriter.a(filePath))
            {
                MediaTags tags = writer.d();
                tags.b(((NamedItem)item).d1());
                tags.b(new string[] {
                    ((AudioInfo)item).b1()
                });
                tags.e(((AudioInfo)item).b3());
                tags.a(new string[] {
                    ((AudioInfo)item).b5()
                });
                tags.a((uint)((AudioInfo)item).b7());
                // If the item is not a DeviceTrack, the as-cast gives null and this call throws.
                // The catch then logs the error before writer.a() runs, so none of the tags set
                // above reach the file.
                tags.b((uint)((ExtendedTags)(item as DeviceTrack)).m());
                writer.a();
            }
        } catch(Exception ex) {
            Logger.b("ExportToDeviceTask FixID3Info to File Error file:" + filePath + " Error:", ex);
        }
    }

    public static DialogResult ConfirmOverwrite(string filePath, bool showCheckBox)
    {
        // The message shows only the file name, not its folder. The form is disposed when the
        // dialog closes, and ShowDialog needs to run on the UI thread that owns the main form.
        using(ZALRELIN.UI.DeviceResources.Files.CopyFileConfirmForm form = new ZALRELIN.UI.DeviceResources.Files.CopyFileConfirmForm(string.Format(ML.GetText("INF_FileExists", "This file already contains a file named {0}. Do you want to overwrite the existing file?"), System.IO.Path.GetFileName(filePath)))) {
            form.ShowCheckBox = showCheckBox;
            return form.ShowDialog(NewTunesGo.TunesGoForm.Instance);
        }
    }
}
