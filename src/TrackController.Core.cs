// The other half of TrackController: what a row stands for, and playing it from the duplicates list.
using System;
using System.IO;

public partial class TrackController
{
    /// <summary>
    /// What the row stands for: the library track, the file on the computer or the device item;
    /// null once it is gone.
    /// </summary>
    public object GetSource()
    {
        switch (this.origin)
        {
            case global::Status.Status1:
                return File.Exists(this.filePath) ? this.filePath : null;
            case global::Status.Status2:
                return this.mediaItem;
            default:
                ItunesTrack track = GetModel() == null ? null : GetModel().OriginalObj;
                return track != null && LibraryService.GetLibrary().HasIndex(track.GetId()) ? track : null;
        }
    }

    /// <summary>
    /// A double click in the duplicates list plays the track.
    /// </summary>
    private void method_35(object sender, EventArgs e)
    {
        ItunesTrack track = GetModel() == null ? null : GetModel().OriginalObj;
        if (track != null && File.Exists(track.GetDescription()))
        {
            AudioPlayControl.GetInstance().PlayFileWithInfo(track.GetDescription(), track.GetTitle(), track.GetFormat(), null);
        }
    }

    public void Origin(global::Status value)
    {
        this.origin = value;
    }

    public void NeedsConversion(bool value)
    {
        this.needsConversion = value;
    }
}
