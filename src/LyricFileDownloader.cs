// The program's own file download task: fetches a URL into a file on the task's thread (lyric
// files, resource packages), through a part file that takes the file's name only when complete.
using System;
using System.IO;
using System.Net;

public class LyricFileDownloader : TaskControl
{
    private readonly string path;
    private readonly string url;
    private readonly string referer;

    /// <summary>
    /// Downloads url into path, sending referer as the Referer. Each download runs on its own
    /// thread, so the priority orders nothing here; the tag comes back as the completion's user
    /// state.
    /// </summary>
    public LyricFileDownloader(string path, string url, string referer, DownloadPriority priority, string tag)
        : base(null, null, tag)
    {
        this.path = path;
        this.url = url;
        this.referer = referer;
    }

    protected override bool Execute(object state)
    {
        string part = path + ".part";
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
        request.Timeout = 60000;
        request.ReadWriteTimeout = 60000;
        if (!string.IsNullOrEmpty(referer))
        {
            request.Referer = referer;
        }
        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
        using (Stream input = response.GetResponseStream())
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            long total = response.ContentLength;
            long done = 0;
            using (FileStream output = File.Create(part))
            {
                byte[] buffer = new byte[65536];
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    if (cl())
                    {
                        break;
                    }
                    output.Write(buffer, 0, read);
                    done += read;
                    UpdateProgress(done, total);
                }
            }
            if (cl() || (total >= 0 && done != total))
            {
                File.Delete(part);
                return false;
            }
        }
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        File.Move(part, path);
        return true;
    }
}
