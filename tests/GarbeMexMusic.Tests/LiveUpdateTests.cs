using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using StandIn.Web;
using Xunit;

public class LiveUpdateTests
{
    [Fact]
    public void ANewerVersionIsFoundAndItsSetupFileDownloadedToTheTemporaryFolder()
    {
        StandInServer server = StandInWeb.Start();
        try
        {
            LiveUpdateDownloader downloader = new LiveUpdateDownloader();
            ManualResetEvent checkedEvent = new ManualResetEvent(false);
            bool failed = true;
            downloader.CheckForUpdates(string.Format("{0}liveupdate?pid={1}&ver={2}&email={3}", server.BaseUrl, 2323, "1.0.0.0", "user@mail.example"), (sender, f, info) => { failed = f; checkedEvent.Set(); });
            Assert.True(checkedEvent.WaitOne(30000));
            Assert.False(failed);
            Assert.Equal("1.2.0.0", downloader.GetInfo().GetLatestVersion());
            Assert.Contains("Car playlists keep their order", downloader.GetInfo().BuildWhatsNewHtml());

            ManualResetEvent doneEvent = new ManualResetEvent(false);
            Exception error = null;
            downloader.DownloadUpdate((sender, e) => { }, (sender, e) => { error = e.Error; doneEvent.Set(); });
            Assert.True(doneEvent.WaitOne(30000));
            Assert.Null(error);
            string setup = downloader.GetFileName();
            Assert.Equal(Path.GetFullPath(Path.GetTempPath()).TrimEnd(Path.DirectorySeparatorChar), Path.GetDirectoryName(setup));
            using (ZipArchive zip = ZipFile.OpenRead(setup))
            using (StreamReader reader = new StreamReader(zip.GetEntry("version.txt").Open()))
            {
                Assert.Equal("1.2.0.0", reader.ReadToEnd());
            }
            File.Delete(setup);
        }
        finally
        {
            server.Stop();
        }
    }

    /// <summary>With versions 10.0.0.0 and 3.8.0.0 on the server, the notes shown are those of 10.0.0.0, whose setup is downloaded.</summary>
    [Fact]
    public void TheNotesShownAreThoseOfTheVersionDownloaded()
    {
        StandInServer server = StandInWeb.Start();
        try
        {
            server.Catalogue.Update["versions"] = Newtonsoft.Json.Linq.JArray.Parse("[{version:'3.8.0.0',text:'Older notes'},{version:'10.0.0.0',text:'Newer notes'}]");
            LiveUpdateDownloader downloader = new LiveUpdateDownloader();
            ManualResetEvent checkedEvent = new ManualResetEvent(false);
            downloader.CheckForUpdates(string.Format("{0}liveupdate?pid={1}&ver={2}&email=", server.BaseUrl, 2323, "1.0.0.0"), (sender, f, info) => checkedEvent.Set());
            Assert.True(checkedEvent.WaitOne(30000));
            Assert.EndsWith("_10.0.0.0.exe", downloader.GetInfo().GetExeUrl());
            Assert.Contains("Newer notes", downloader.GetInfo().BuildWhatsNewHtml());
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void TheLatestVersionFindsNoSetupFile()
    {
        StandInServer server = StandInWeb.Start();
        try
        {
            LiveUpdateDownloader downloader = new LiveUpdateDownloader();
            ManualResetEvent checkedEvent = new ManualResetEvent(false);
            UpdateInfo found = null;
            downloader.CheckForUpdates(string.Format("{0}liveupdate?pid={1}&ver={2}&email=", server.BaseUrl, 2323, "1.2.0.0"), (sender, f, info) => { found = f ? null : info; checkedEvent.Set(); });
            Assert.True(checkedEvent.WaitOne(30000));
            Assert.NotNull(found);
            Assert.True(string.IsNullOrEmpty(found.GetExeUrl()) && string.IsNullOrEmpty(found.GetExeTrialUrl()));
            Assert.Empty(found.GetVersionItems());
        }
        finally
        {
            server.Stop();
        }
    }
}
