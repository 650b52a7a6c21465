using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ZALRELIN.TaskManagement;

/// <summary>
/// Finds cover images for a song through the artwork searches (ArtworkQueryTask) and saves up to
/// the asked number of them as JPEG files in a folder.
/// </summary>
public class CoverSearchJob : BackgroundTask
{
    private readonly string artist, album, title, folder, location;
    private readonly int mode, maxResults;
    private readonly bool online;
    private List<string> coverFiles = new List<string>();

    public CoverSearchJob(string artist, string album, string title, string folder, int maxResults, bool online)
        : this(artist, album, title, folder, 0, null, maxResults, online)
    {
    }

    public CoverSearchJob(string artist, string album, string title, string folder, int mode, string location, int maxResults, bool online)
    {
        this.artist = artist;
        this.album = album;
        this.title = title;
        this.folder = folder;
        this.mode = mode;
        this.location = location;
        this.maxResults = Math.Max(1, maxResults);
        this.online = online;
    }

    /// <summary>The saved cover files.</summary>
    public List<string> method_0()
    {
        return coverFiles;
    }

    public List<string> GetCoverFiles()
    {
        return coverFiles;
    }

    public void AddProgressChanged(System.ComponentModel.ProgressChangedEventHandler handler)
    {
        cm(handler);
    }

    /// <summary>Runs the search and waits for it.</summary>
    public void Run()
    {
        c(-1);
    }

    public bool IsSucceeded()
    {
        return ((BackgroundTask2)this).k();
    }

    protected override bool Execute(object state)
    {
        ArtworkQueryTask query = new ArtworkQueryTask(artist, album, title, folder, mode, 3, false, online);
        // Run on this thread: the searches are this job's work.
        query.Execute(TaskExecuteMode.Synchronous, null);
        query.Launch();
        ReportProgress(50);
        Directory.CreateDirectory(folder);
        string stem = Path.GetFileNameWithoutExtension(string.IsNullOrEmpty(location) ? title ?? "cover" : location);
        foreach (string url in query.ImageUrls())
        {
            if (cl() || coverFiles.Count >= maxResults)
            {
                break;
            }
            using (Image image = ArtworkQueryTask.DownloadImage(url))
            {
                if (image != null)
                {
                    string path = Path.Combine(folder, string.Format("{0}_{1}.jpg", stem, coverFiles.Count));
                    image.Save(path, ImageFormat.Jpeg);
                    coverFiles.Add(path);
                }
            }
        }
        ReportProgress(100);
        return coverFiles.Count > 0;
    }
}
