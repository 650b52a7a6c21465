/*
 * Groups media items into lists by a caller-built key: the first item for a key starts its list,
 * later items are appended, and excluded items are put at the front.
 */
using System.Collections.Generic;

public class DuplicateMediaIndex
{
    public Dictionary<string, List<MediaItem2>> entriesByKey = new Dictionary<string, List<MediaItem2>>();

    internal void AddToIndex(string key, MediaItem2 item)
    {
        if (entriesByKey.ContainsKey(key))
        {
            if (!MediaExtensions.IsExcluded(item))
            {
                entriesByKey[key].Add(item);
            }
            else
            {
                entriesByKey[key].Insert(0, item);
            }
        }
        else
        {
            entriesByKey.Add(key, new List<MediaItem2>
            {
                item
            });
        }
    }
}
