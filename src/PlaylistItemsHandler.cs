/*
 * Callback receiving a generic list of playlist items together with a library loader.
 */
using System.Collections.Generic;

public delegate void PlaylistItemsHandler(List<ZALRELIN.Common.iTunesPlaylistItem> pendingExports, ItunesLibraryLoader libraryLoader);
