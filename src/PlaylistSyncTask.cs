/*
 * Matches a device's playlists and tracks against an iTunes library using MatchSlot wrappers,
 * whose IsMatched flag marks a candidate as taken so later searches skip it. BuildTrackGroup pairs
 * a device playlist with an unmatched, non-smart iTunes playlist of the same name and keeps only
 * the device entries that the iTunes track list does not already cover. TryFindDevicePlaylist
 * pairs by name against another playlist set and adds a persistent-ID check on the two Windows
 * Media platforms. MatchDeviceTrack and MatchMediaItem scan flagged item slots with IsSameMedia
 * and wrap the outcome in a TrackEntry. The remaining helpers compare play statistics, format UTC
 * timestamps and compare byte buffers.
 */
using System;
using System.Globalization;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.TaskManagement;

public partial class PlaylistSyncTask : TaskItem
{
    #region iTunesFileSystem classes
    /// <summary>
    /// Searches skip slots whose IsMatched is set; BuildTrackGroup, MatchDeviceTrack and
    /// MatchMediaItem set it when they claim a slot.
    /// </summary>
    public class MatchSlot<T>
    {
        public T Value;
        public bool IsMatched;
    }
    /// <summary>
    /// MatchDeviceTrack and MatchMediaItem never claim a slot whose IsFlagged is false.
    /// </summary>
    public class FlaggedMatchSlot<T> : MatchSlot<T>
    {
        public bool IsFlagged;
    }
    #endregion
    #region iTunesPlaylistExportTask methods
    private void ReportProgress(int percent)
    {
        // Passes this task as the event argument's second value, alongside the percent.
        ProgressWithFlagsEventArgs gEventArgs = new ProgressWithFlagsEventArgs(percent, this);
        OnProgressChanged(gEventArgs);
    }
    #endregion
    #region iTunesPlaylistImportTask methods
    private static TrackGroup BuildTrackGroup
    (
        DevicePlaylist2 playlist, 
        System.Collections.Generic.Dictionary<object, TrackEntry> objectMap,
        System.Collections.Generic.Dictionary<ulong, MatchSlot<ZALRELIN.Common.iTunesPlaylistItem>> playlistSlots
    )
    {
        // objectMap turns each device entry's s() key into a TrackEntry; entries whose key is not
        // in the map are dropped in both branches.
        System.Collections.Generic.List<TrackEntry> list = new System.Collections.Generic.List<TrackEntry>();
        bool flag = false;
        iTunesPlaylistItem iTunesPlaylistItem = null;

        flag = TryFindItunesPlaylist(playlistSlots, playlist, out iTunesPlaylistItem);
        playlist.d1();
        if (flag && iTunesPlaylistItem != null)
        {
            // One slot per track ID in the iTunes playlist, so a track listed twice can absorb two
            // device entries.
            var arrayList = new System.Collections.ArrayList();
            foreach (int trackId in playlistSlots[(ulong)iTunesPlaylistItem.iTunesPlaylistNumberID].Value.TrackIDs)
            {
                MatchSlot<int> slot;

                arrayList.Add
                (
                    slot = new MatchSlot<int>
                    {
                        Value = trackId,
                        IsMatched = false
                    }
                );
            }
            // An active entry consumes the first free slot with the same Id and is left out;
            // unmatched or inactive entries are kept. With iTunes IDs 7,7,9 and active device
            // entries 7,7,7,8, the first two 7s consume slots and the list ends as 7,8.
            foreach (PlaylistEntry playlistEntry in playlist.g())
            {
                System.Collections.IEnumerator enumerator;

                if (objectMap.TryGetValue(playlistEntry.s(), out TrackEntry trackEntry))
                {
                    if (trackEntry.IsActive)
                    {
                        MatchSlot<int> matchedSlot = null;
                        enumerator = arrayList.GetEnumerator();
                        try
                        {
                            while (enumerator.MoveNext())
                            {
                                MatchSlot<int> slot = (MatchSlot<int>)enumerator.Current;
                                if (slot.Value != trackEntry.Id || slot.IsMatched)
                                {
                                    continue;
                                }
                                slot.IsMatched = true;
                                matchedSlot = slot;
                                break;
                            }
                        }
                        finally
                        {
                            System.IDisposable idisposable = enumerator as System.IDisposable;
                            if (idisposable != null)
                            {
                                idisposable.Dispose();
                            }
                        }
                        if (matchedSlot == null)
                        {
                            list.Add(trackEntry);
                        }
                    }
                    else
                    {
                        list.Add(trackEntry);
                    }
                }
            }
        }
        else
        {
            // With no iTunes counterpart, every mapped entry is kept.
            flag = false;
            foreach (PlaylistEntry playlistEntry2 in playlist.g())
            {
                if (objectMap.TryGetValue(playlistEntry2.s(), out TrackEntry trackEntry2))
                {
                    list.Add(trackEntry2);
                }
            }
        }
        return new TrackGroup
        (
            playlist, 
            flag && iTunesPlaylistItem != null ? (ulong)iTunesPlaylistItem.iTunesPlaylistNumberID : ulong.MaxValue,
            flag, 
            list
        );
    }
    public static bool TryGetSyncPlan
    (
        Device3 device,
        DevicePlaylist2 playlist,
        out TrackGroup trackGroup
    )
    {
        trackGroup = null;
        return false;
    }
    private static bool TryFindItunesPlaylist
    (
        System.Collections.Generic.Dictionary<ulong, MatchSlot<iTunesPlaylistItem>> playlistSlots,
        DevicePlaylist2 devicePlaylist,
        out iTunesPlaylistItem
            playlist
    )
    {
        playlist = null;
        bool result = false;
        // Returns the first unmatched, non-smart candidate in dictionary order whose PlayListName
        // equals devicePlaylist.d1() under ordinal, case-sensitive comparison; the slot is not
        // marked here. An exception on one candidate is logged and the search moves on.
        foreach (System.Collections.Generic.KeyValuePair<ulong, MatchSlot<iTunesPlaylistItem>> keyValuePair in playlistSlots)
        {
            if (keyValuePair.Value.IsMatched)
            {
                continue;
            }
            try
            {
                iTunesPlaylistItem playlistInLoop = keyValuePair.Value.Value;
                if (string.Equals(playlistInLoop.PlayListName, devicePlaylist.d1()) && !playlistInLoop.IsSmart)
                {
                    playlist = playlistInLoop;
                    result = true;
                    break;
                }
            }
            catch (System.Exception ex)
            {
                Logger.b(string.Format("Compare Playlist Exception:{0}", ex.Message), ZALRELIN.Common.LogLevel.Error);
            }
        }
        return result;
    }
    private static bool TryFindDevicePlaylist
    (
        System.Collections.Generic.Dictionary<ulong, MatchSlot<Playlist2>> playlistSlots,
        DevicePlaylist2 devicePlaylist,
        out
            Playlist2 foundPlaylist,
        Device3 device
    )
    {
        foundPlaylist = null;
        bool result = false;
        foreach (System.Collections.Generic.KeyValuePair<ulong, MatchSlot<Playlist2>> keyValuePair in playlistSlots)
        {
            if (!keyValuePair.Value.IsMatched)
            {
                try
                {
                    Playlist2 candidate = keyValuePair.Value.Value;
                    if (string.Equals(candidate.GetName(), devicePlaylist.d1()))
                    {
                        // Outside the two Windows Media platforms an equal name is enough. On
                        // those platforms the candidate's persistent ID, as BitConverter bytes in
                        // machine byte order, must also equal the device playlist's bytes, or the
                        // search continues.
                        if (device.c().x() != ZALRELIN.Device.MobilePlatformID.WindowsMedia && device.c().x() != ZALRELIN.Device.MobilePlatformID.WindowsMediaPocket)
                        {
                            foundPlaylist = candidate;
                            result = true;
                            break;
                        }
                        if (BuffersEqual(BitConverter.GetBytes(candidate.GetPersistentId()), devicePlaylist.GetPersistentId()))
                        {
                            foundPlaylist = candidate;
                            result = true;
                            break;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.b(string.Format("Compare Playlist Exception:{0}", ex.Message), ZALRELIN.Common.LogLevel.Error);
                }
            }
        }
        return result;
    }
    #endregion
    #region iTunesPlaylistItemSuccessChecker methods
    private void MatchDeviceTrack(DeviceTrack track, out TrackEntry trackEntry, System.Collections.Generic.Dictionary<int, FlaggedMatchSlot<ItunesMediaItem>> itemSlots)
    {
        int trackId = -1;
        bool matched = false;
        bool needsUpdate = false;
        string location = string.Empty;
        string compareHint = string.Empty;
        // Claims the first non-null, unclaimed, flagged slot for which IsSameMedia holds. device
        // is null here, so IsSameMedia always takes its name-and-size branch.
        using (System.Collections.Generic.Dictionary<int, FlaggedMatchSlot<ItunesMediaItem>>.Enumerator enumerator = itemSlots.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                System.Collections.Generic.KeyValuePair<int, FlaggedMatchSlot<ItunesMediaItem>> keyValuePair = enumerator.Current;
                ItunesMediaItem itunesMediaItem = keyValuePair.Value.Value;
                if (itunesMediaItem != null && !keyValuePair.Value.IsMatched)
                {
                    bool isMatch = keyValuePair.Value.IsFlagged && IsSameMedia(track, itunesMediaItem, compareHint, null);
                    // matched is overwritten for each candidate, but the loop breaks on the first
                    // true, so it ends true only when a slot was claimed.
                    matched = isMatch;
                    if (isMatch)
                    {
                        keyValuePair.Value.IsMatched = true;
                        trackId = itunesMediaItem.TrackID;
                        needsUpdate = !IsTrackInfoEqual(track, itunesMediaItem);
                        location = itunesMediaItem.LocationPath;
                        break;
                    }
                }
            }
        }
        // Without a match, trackId stays -1 and location stays empty.
        trackEntry = new TrackEntry(track, trackId, matched, needsUpdate, location);
    }
    private void MatchMediaItem(MediaItem2 mediaItem, out TrackEntry trackEntry, System.Collections.Generic.Dictionary<int, FlaggedMatchSlot<ItunesMediaItem>> itemSlots, Device3 device)
    {
        int trackId = -1;
        bool matched = false;
        bool needsUpdate = false;
        string location = string.Empty;
        string compareHint = string.Empty;
        using (System.Collections.Generic.Dictionary<int, FlaggedMatchSlot<ItunesMediaItem>>.Enumerator enumerator = itemSlots.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                System.Collections.Generic.KeyValuePair<int, FlaggedMatchSlot<ItunesMediaItem>> keyValuePair = enumerator.Current;
                // Reset for each candidate so that only a claimed slot's path survives.
                location = string.Empty;
                ItunesMediaItem itunesMediaItem = keyValuePair.Value.Value;
                if (itunesMediaItem != null && !keyValuePair.Value.IsMatched)
                {
                    bool isMatch = keyValuePair.Value.IsFlagged && IsSameMedia(mediaItem, itunesMediaItem, compareHint, device);
                    matched = isMatch;
                    // A null mediaItem makes IsSameMedia fail inside its try and return false, so
                    // nothing is claimed; needsUpdate is always false here.
                    if (isMatch && mediaItem != null)
                    {
                        keyValuePair.Value.IsMatched = true;
                        trackId = itunesMediaItem.TrackID;
                        needsUpdate = false;
                        location = itunesMediaItem.LocationPath;
                        break;
                    }
                }
            }
        }
        trackEntry = new TrackEntry(mediaItem, trackId, matched, needsUpdate, location);
    }
    private static bool IsSameMedia(MediaItem2 mediaItem, ItunesMediaItem itunesMediaItem, string compareHint = "", Device3 device = null)
    {
        bool result = false;
        try
        {
            // Video on an iOS device is matched on bw() against Size alone; every other case also
            // needs d1() to equal MediaName under current-culture comparison. Any exception is
            // logged and counted as no match.
            if (((IMediaCategory)mediaItem).bl() == MediaCategoryType.Video && device != null && device.c().x() == MobilePlatformID.iOS)
            {
                if (((MediaInfo)mediaItem).bw() == itunesMediaItem.Size)
                {
                    result = true;
                }
            }
            else if (string.Equals(((NamedItem)mediaItem).d1(), itunesMediaItem.MediaName, StringComparison.CurrentCulture))
            {
                if (((MediaInfo)mediaItem).bw() == itunesMediaItem.Size)
                {
                    result = true;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.b(string.Format("Match Media and TGTrack Exception:{0}", ex.Message), ZALRELIN.Common.LogLevel.Error);
            result = false;
        }
        return result;
    }
    private static bool IsSameTrack(MediaItem2 mediaItem, ItunesTrack itunesTrack, string compareHint = "", Device3 device = null)
    {
        bool result = false;
        try
        {
            // Same shape as IsSameMedia, comparing bw() with GetTrackNumber() and d1() with
            // GetTitle().
            if (((IMediaCategory)mediaItem).bl() == MediaCategoryType.Video && device != null && device.c().x() == MobilePlatformID.iOS)
            {
                if (((MediaInfo)mediaItem).bw() == itunesTrack.GetTrackNumber())
                {
                    result = true;
                }
            }
            else if (string.Equals(((NamedItem)mediaItem).d1(), itunesTrack.GetTitle(), StringComparison.CurrentCulture))
            {
                if (((MediaInfo)mediaItem).bw() == itunesTrack.GetTrackNumber())
                {
                    result = true;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.b(string.Format("Match Media and TGTrack Exception:{0}", ex.Message), ZALRELIN.Common.LogLevel.Error);
            result = false;
        }
        return result;
    }
    private static bool ArePlayStatsEqual(DeviceTrack track, ItunesTrack itunesTrack)
    {
        bool result = false;
        string mediaKind = string.Empty;
        // MediaKind is read only for the debug log below.
        track.ah().a(TagKey.MediaKind, out mediaKind);
        string text = string.Empty;
        // All five pairs must agree, with dates compared after conversion to UTC: last play date
        // with GetReleased, last skip date with GetChecked, user play count with GetSkipCount, t()
        // with GetYear and r() with GetFlags.
        if
        (
            DateTime.Equals
            (
                track.GetLastPlayDate().ToUniversalTime(),
                itunesTrack.GetReleased().ToUniversalTime()
            )
            && DateTime.Equals
            (
                track.GetLastSkipDate().ToUniversalTime(),
                itunesTrack.GetChecked().ToUniversalTime()
            )
            && track.GetPlayCountUser() == itunesTrack.GetSkipCount()
            && track.t() == itunesTrack.GetYear()
            && track.r() == itunesTrack.GetFlags()
        )
        {
            result = true;
        }
        else
        {
            // On a mismatch both sides are written at Debug level so the differing values can be
            // compared.
            Logger.b(track.d1(), ZALRELIN.Common.LogLevel.Debug);
            string str = "median: LastPlayDate:{0} LastSkipDate{1} MediaKind:{2} PlayCountRecent:{3} PlayCountUser:{4} SkipCountUser:{5}  Rating:{6}";
            object[] array = new object[7];
            array[0] = ToIso8601String(track.GetLastPlayDate());
            array[1] = ToIso8601String(track.GetLastSkipDate());
            array[2] = mediaKind;
            array[3] = track.GetPlayCountRecent();
            array[4] = track.GetPlayCountUser();
            array[5] = track.t();
            array[6] = track.r();
            Logger.b(string.Format(str, array), ZALRELIN.Common.LogLevel.Debug);
            string str2 = "TGTrack: LastPlayDate:{0} LastSkipDate{1} MediaKind:{2} PlayCountRecent:{3} PlayCountUser:{4} SkipCountUser:{5}  Rating:{6}";
            object[] array2 = new object[7];
            array2[0] = ToIso8601String(itunesTrack.GetReleased());
            array2[1] = ToIso8601String(itunesTrack.GetChecked());
            array2[2] = text;
            array2[3] = itunesTrack.GetBitrate();
            array2[4] = itunesTrack.GetSkipCount();
            array2[5] = itunesTrack.GetYear();
            array2[6] = itunesTrack.GetFlags();
            Logger.b(string.Format(str2, array2), ZALRELIN.Common.LogLevel.Debug);
        }
        return result;
    }
    private static bool IsTrackInfoEqual(DeviceTrack track, ItunesMediaItem itunesMediaItem)
    {
        return true;
    }
    private static string ToIso8601String(System.DateTime dateTime)
    {
        // DateTime.MinValue gives an empty string. Other values are converted to UTC, with an
        // unspecified Kind treated as local, and formatted in invariant culture with a literal T
        // and a Z suffix.
        if (dateTime == DateTime.MinValue)
        {
            return string.Empty;
        }
        return dateTime
            .ToUniversalTime()
            .ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
    }
    private bool HasTagValue(DeviceTrack track, TagKey key, string expected)
    {
        string value = string.Empty;
        // Only MediaKind is read. For any other key, value stays empty, so the result is true only
        // when expected is also empty.
        if (key == TagKey.MediaKind)
        {
            track.ah().a(key, out value);
        }
        return string.Equals(value, expected);
    }
    #endregion
    #region Utilities
    private static bool BuffersEqual(byte[] first, byte[] second)
    {
        // Two nulls are equal; after that the lengths decide. A null and an empty array count as
        // equal, and a null against a non-empty array is unequal, without dereferencing the null.
        if (first == null && second == null)
        {
            return true;
        }
        int num = SafeGetLength(first);
        int num2 = SafeGetLength(second);
        if (num == 0 && num2 == 0)
        {
            return true;
        }
        if (num != num2)
        {
            return false;
        }
        // The lengths are already known to be equal, so memcmp compares first.Length bytes, and a
        // zero result means the buffers are identical.
        IntPtr intPtr = memcmp(first, second, new IntPtr(first.Length));
        return intPtr.ToInt32() == 0;
    }
    private static int SafeGetLength(byte[] buffer)
    {
        try
        {
            if (buffer != null)
            {
                return buffer.Length;
            }
            return 0;
        }
        catch (Exception ex)
        {
            // Any exception is logged with its stack trace and treated as length zero.
            Logger.b(string.Format("SafeGetBufferLength, buffer:{0} Exception:{1}", buffer, ex.StackTrace), ZALRELIN.Common.LogLevel.Debug);
            return 0;
        }
    }
    #endregion

    [System.Runtime.CompilerServices.SpecialName]
    public TrackCache GetSourceCollection() { return trackCache;  }
}
