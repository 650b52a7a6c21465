using System.ComponentModel;
using System.IO;

// The other half of MusicInfoLookupTask: its work. The song's tags come from the recognition
// service (5-25%), are kept or written into the file (40-60%), then covers are searched (60-80%).
public partial class MusicInfoLookupTask
{
    protected override bool Execute(object state)
    {
        if (mediaItem == null || !File.Exists(mediaItem.LocationPath))
        {
            return false;
        }
        ReportProgress(5);
        bool found = false;
        if (forceLookup || !mediaItem.IsMediaInfoComplete)
        {
            string reason = string.Empty;
            using (MemoryStream query = QueryId3Task.OpenQuery(mediaItem.LocationPath, ref reason))
            {
                GnsdkTagLookup lookup = new GnsdkTagLookup(query, trackInfo, true);
                lookup.cm(new ProgressChangedEventHandler(OnFirstStageProgressChanged));
                found = lookup.c(-1);
                if (found)
                {
                    trackInfo = lookup.GetTagResult();
                }
            }
        }
        if (cl())
        {
            return false;
        }
        ReportProgress(40);
        if (found && applyChanges)
        {
            string reason = string.Empty;
            QueryId3Task.WriteTags(mediaItem.LocationPath, null, trackInfo, ref reason);
        }
        OnSecondStageProgressChanged(this, new ProgressChangedEventArgs(100, null));
        bool covers = (mediaItem.HasArtwork && !forceLookup) || SearchCovers();
        ReportProgress(100);
        return found || covers;
    }
}
