using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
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

    /// <summary>With the setup of 9.0.0.0 kept from an earlier download and 10.0.0.0 on the server, Set Up downloads 10.0.0.0 rather than taking the kept file.</summary>
    [Fact]
    public void AKeptSetupOfAnOlderVersionIsNotTakenForTheNewerOne()
    {
        StandInServer server = StandInWeb.Start();
        WUL.Configuration.IniConfig settings = UpdateChecker.IniSettings;
        string kept = Path.Combine(Path.GetTempPath(), "gmx-kept-setup_9.0.0.0.exe");
        File.WriteAllText(kept, "9.0.0.0");
        // The install prompt is answered with Cancel (install next time).
        var answer = new System.Windows.Forms.Timer { Interval = 300, Enabled = true };
        answer.Tick += (sender, e) => System.Windows.Forms.Application.OpenForms.OfType<MessageForm>().ToList().ForEach(f => f.Close());
        try
        {
            server.Catalogue.Update["versions"] = Newtonsoft.Json.Linq.JArray.Parse("[{version:'10.0.0.0',text:'Newer notes'}]");
            UpdateChecker.IniSettings = new WUL.Configuration.IniConfig(Path.Combine(Path.GetTempPath(), "gmx-liveupdate-" + Guid.NewGuid().ToString("N") + ".ini"));
            UpdateChecker.IniSettings.WriteValue("HTTP", "UpdateUrl", server.BaseUrl + "liveupdate?pid={0}&ver={1}&email={2}");
            UpdateChecker.IniSettings.WriteValue("DownloadedUpdate", "Version", "9.0.0.0");
            UpdateChecker.IniSettings.WriteValue("DownloadedUpdate", "SetupFile", kept);
            // The notes show over the main window; one that an earlier test disposed is dropped.
            if (NewTunesGo.TunesGoForm.Instance?.IsDisposed == true)
            {
                typeof(NewTunesGo.TunesGoForm).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            }
            using (var form = new Syromex.LiveUpdate.UpdateMainForm())
            {
                form.CheckForUpdate(Marker.Marker1, "2323", "1.0.0.0", "user@mail.example");
                Assert.True(OnlineMusicTests.Pump(() => form.Visible));
                form.StartDownload();
                Assert.True(OnlineMusicTests.Pump(() => !form.Visible));
            }
            Assert.EndsWith("_10.0.0.0.exe", UpdateChecker.IniSettings.ReadValue("DownloadedUpdate", "SetupFile", string.Empty));
        }
        finally
        {
            answer.Dispose();
            Array.ForEach(new[] { UpdateChecker.IniSettings.FileName, UpdateChecker.IniSettings.ReadValue("DownloadedUpdate", "SetupFile", kept), kept }, File.Delete);
            UpdateChecker.IniSettings = settings;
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
