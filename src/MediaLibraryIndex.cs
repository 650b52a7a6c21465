/*
 * Holds five collections of library items: all tracks, music, videos, podcasts, and per-owner maps
 * of file paths. Each collection is guarded by its own lock object, and no method holds two of
 * these locks at once. Adds, removes and ReplaceTracks notify a single changed-handler delegate
 * with a MediaChangeKind after the lock is released, but ClearAll and RemoveItemFile raise
 * nothing. The getters hand out the live dictionaries and the counts read them without locking.
 * The internal First* and Remove* methods let a caller take out entries one at a time.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Common;

public class MediaLibraryIndex
{
    private readonly object tracksLock = new object();
    private Dictionary<int, ItunesMediaItem> tracks = new Dictionary<int, ItunesMediaItem>();
    private readonly object musicLock = new object();
    private Dictionary<int, ItunesMediaItem> music = new Dictionary<int, ItunesMediaItem>();
    private readonly object videosLock = new object();
    private Dictionary<int, ItunesMediaItem> videos = new Dictionary<int, ItunesMediaItem>();
    private readonly object podcastsLock = new object();
    private Dictionary<int, ItunesMediaItem> podcasts = new Dictionary<int, ItunesMediaItem>();
    private readonly object itemFilesLock = new object();
    /// <summary>
    /// Maps an owner item to its files, keyed by the file's TrackID with its LocationPath as the
    /// value.
    /// </summary>
    private Dictionary<ItunesMediaItem, Dictionary<int, string>> itemFiles = new Dictionary<ItunesMediaItem, Dictionary<int, string>>();

    private ItemFilterHandler changedHandler;

    public void AddChangedHandler(ItemFilterHandler handler)
    {
        ItemFilterHandler current = changedHandler;
        ItemFilterHandler previous;
        // Compare-and-swap loop: the combined delegate is published only if the field still holds
        // the snapshot. Otherwise the loop retries with the newer value, so concurrent
        // registrations are not lost.
        do {
            previous = current;
            ItemFilterHandler combined = (ItemFilterHandler)Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<ItemFilterHandler>(ref changedHandler, combined, previous);
        } while(current != previous);
    }

    public void RemoveChangedHandler(ItemFilterHandler handler)
    {
        ItemFilterHandler current = changedHandler;
        ItemFilterHandler previous;
        do {
            previous = current;
            // If the handler is not registered, Delegate.Remove returns the same delegate and the
            // loop ends after one pass.
            ItemFilterHandler remaining = (ItemFilterHandler)Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<ItemFilterHandler>(ref changedHandler, remaining, previous);
        } while(current != previous);
    }

    public void RaiseChanged(MediaChangeKind kind)
    {
        // Copying to a local keeps a concurrent removal from nulling the field between the check
        // and the call. Handlers run synchronously on the caller's thread.
        ItemFilterHandler handler = changedHandler;
        if(handler != null) {
            handler(this, kind);
        }
    }

    public bool ReplaceTracks(Dictionary<int, ItunesMediaItem> newTracks)
    {
        lock(tracksLock) {
            // Only the reference is swapped. Anyone still holding the old dictionary keeps its
            // contents, and the other four collections are untouched.
            tracks = newTracks;
        }
        RaiseChanged(MediaChangeKind.TracksReplaced);
        return true;
    }

    public bool ClearAll()
    {
        // Each collection is cleared under its own lock in turn, so another thread can see some
        // cleared and others not. No change is raised.
        lock(tracksLock) {
            tracks.Clear();
        }

        lock(musicLock) {
            music.Clear();
        }

        lock(videosLock) {
            videos.Clear();
        }

        lock(podcastsLock) {
            podcasts.Clear();
        }

        lock(itemFilesLock) {
            itemFiles.Clear();
        }

        return true;
    }

    public Dictionary<int, ItunesMediaItem> GetMusicItems()
    {
        // Returns the live dictionary without locking. Enumerating it while another thread adds or
        // removes can throw InvalidOperationException.
        return music;
    }

    public Dictionary<int, ItunesMediaItem> GetVideoItems()
    {
        return videos;
    }

    public Dictionary<int, ItunesMediaItem> GetPodcastItems()
    {
        return podcasts;
    }

    public Dictionary<ItunesMediaItem, Dictionary<int, string>> GetItemFiles()
    {
        return itemFiles;
    }

    public int GetTrackCount()
    {
        return tracks.Count;
    }

    public int GetVideoCount()
    {
        return videos.Count;
    }

    public int GetPodcastCount()
    {
        return podcasts.Count;
    }

    public int GetItemFileCount()
    {
        // Counts file entries across all owners, so owners holding 2 and 3 files give 5. IsEmpty,
        // by contrast, counts owners.
        int num = 0;
        lock(itemFilesLock) {
            foreach(KeyValuePair<ItunesMediaItem, Dictionary<int, string>> kvp in itemFiles) {
                num += kvp.Value.Count;
            }
        }
        return num;
    }

    public int GetMusicCount()
    {
        return music.Count;
    }

    public bool IsEmpty()
    {
        // The tracks collection is ignored here. An owner whose file map has been emptied still
        // counts as an entry.
        return music.Count == 0 && videos.Count == 0 && podcasts.Count == 0
        && itemFiles.Count == 0;
    }

    public bool AddTrack(ItunesMediaItem item)
    {
        lock(tracksLock) {
            // Dictionary.Add throws on a duplicate TrackID; the exception leaves the method before
            // the event is raised. Every Add* returns true whenever it returns at all.
            tracks.Add(item.TrackID, item);
        }
        RaiseChanged(MediaChangeKind.TrackAdded);
        return true;
    }

    public bool AddMusic(ItunesMediaItem item)
    {
        lock(musicLock) {
            music.Add(item.TrackID, item);
        }
        RaiseChanged(MediaChangeKind.MusicAdded);
        return true;
    }

    public bool AddVideo(ItunesMediaItem item)
    {
        lock(videosLock) {
            videos.Add(item.TrackID, item);
        }
        RaiseChanged(MediaChangeKind.VideoAdded);
        return true;
    }

    public bool AddPodcast(ItunesMediaItem item)
    {
        lock(podcastsLock) {
            podcasts.Add(item.TrackID, item);
        }
        RaiseChanged(MediaChangeKind.PodcastAdded);
        return true;
    }

    public bool AddFile(ItunesMediaItem owner, ItunesMediaItem file)
    {
        lock(itemFilesLock) {
            // A new owner gets a fresh inner map. A duplicate file TrackID under the same owner
            // throws.
            if(itemFiles.ContainsKey(owner)) {
                itemFiles[owner].Add(file.TrackID, file.LocationPath);
            } else {
                itemFiles.Add(owner, new Dictionary<int, string>() {
                    {file.TrackID, file.LocationPath}
                });
            }
        }
        RaiseChanged(MediaChangeKind.FileAdded);
        return true;
    }

    internal ItunesMediaItem FirstMusicItem()
    {
        lock(musicLock) {
            // Returns whichever entry the enumeration yields first, or null when empty. This call
            // and RemoveMusic take the lock separately, so the map can change between them.
            foreach(KeyValuePair<int, ItunesMediaItem> kvp in music) {
                return kvp.Value;
            }
        }
        return null;
    }

    internal void RemoveMusic(int trackId)
    {
        lock(musicLock) {
            music.Remove(trackId);
        }
        RaiseChanged(MediaChangeKind.MusicRemoved);
    }

    internal ItunesMediaItem FirstVideoItem()
    {
        lock(videosLock) {
            foreach(KeyValuePair<int, ItunesMediaItem> kvp in videos) {
                return kvp.Value;
            }
        }
        return null;
    }

    internal void RemoveVideo(int trackId)
    {
        lock(videosLock) {
            videos.Remove(trackId);
        }
        RaiseChanged(MediaChangeKind.VideoRemoved);
    }

    internal ItunesMediaItem FirstPodcastItem()
    {
        lock(podcastsLock) {
            foreach(KeyValuePair<int, ItunesMediaItem> kvp in podcasts) {
                return kvp.Value;
            }
        }
        return null;
    }

    internal void RemovePodcast(int trackId)
    {
        lock(podcastsLock) {
            podcasts.Remove(trackId);
        }
        RaiseChanged(MediaChangeKind.PodcastRemoved);
    }

    internal KeyValuePair<ItunesMediaItem, Dictionary<int, string>> FirstItemFile()
    {
        lock(itemFilesLock) {
            foreach(KeyValuePair<ItunesMediaItem, Dictionary<int, string>> kvp in itemFiles) {
                return kvp;
            }
        }
        // When there are no owners, both Key and Value are null, so callers should check Key.
        return new KeyValuePair<ItunesMediaItem, Dictionary<int, string>>(null, null);
    }

    internal void RemoveItemFile(ItunesMediaItem owner)
    {
        lock(itemFilesLock) {
            // Unlike RemoveFile, this raises no change event.
            itemFiles.Remove(owner);
        }
    }

    internal void RemoveFile(ItunesMediaItem owner, int trackId)
    {
        lock(itemFilesLock) {
            // The indexer throws KeyNotFoundException for an unknown owner. Removing an owner's
            // last file leaves that owner in the map with an empty dictionary.
            itemFiles[owner].Remove(trackId);
        }
        RaiseChanged(MediaChangeKind.FileRemoved);
    }
}
