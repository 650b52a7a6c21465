using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Win32;
using Xunit;
using ZALRELIN.TaskManagement;

/// <summary>
/// The task framework as the program runs it: the program's Mp3ConversionTask (adding files to
/// the library through the iTunes stand-in) run, stopped and saved through TaskManager.
/// </summary>
public class TaskTests
{
    private static readonly string Root = Path.Combine(Path.GetTempPath(), "gmx-tasks-" + Guid.NewGuid().ToString("N"));

    static TaskTests()
    {
        TestLibrary.Install(Root);
        if (AppServices.a == null)
        {
            // The program's settings, as the start sets them (the conversion settings are read from them).
            AppServices.a = new AppServices(Path.Combine(Root, "Settings.ini"), 1, "key", "test");
        }
    }

    /// <summary>Silent one-second WAV files, which the library takes without conversion.</summary>
    private static string[] MakeSongs(string name, int count)
    {
        string dir = Path.Combine(Root, name);
        Directory.CreateDirectory(dir);
        return Enumerable.Range(1, count).Select(i =>
        {
            string path = Path.Combine(dir, name + " " + i + ".wav");
            TestLibrary.WriteSilentWav(path, 16000);
            return path;
        }).ToArray();
    }

    private static string LibraryXml()
    {
        return File.ReadAllText(Path.Combine(Root, "iTunes", "iTunes Library.xml"));
    }

    [Fact]
    public void ATaskRunThroughTheManagerFinishesAndReportsProgress()
    {
        var task = new Mp3ConversionTask(MakeSongs("Run", 2), null);
        var progress = new List<int>();
        task.ProgressChanged += (sender, e) => progress.Add(e.ProgressPercentage);
        TaskManager.Instance.GetTasks().AddItem(task);
        task.Start();

        Assert.True(task.WaitForCompletion(30000));
        Assert.Equal(TaskState.Finished, task.State);
        Assert.Equal(new[] { 50, 100 }, progress.Where(p => p > 0).Distinct().ToArray());
        Assert.Contains("<string>Run 1</string>", LibraryXml());
        Assert.Contains("<string>Run 2</string>", LibraryXml());
    }

    [Fact]
    public void AnOggFileKeepsItsTagsThroughTheConversion()
    {
        string ogg = Path.Combine(Root, "Tagged.ogg");
        var ffmpeg = new System.Diagnostics.ProcessStartInfo("ffmpeg", "-nostdin -loglevel error -y -f lavfi -i sine=duration=1 -metadata title=\"Ogg Title\" -metadata artist=\"Ogg Artist\" \"" + ogg + "\"") { UseShellExecute = false };
        System.Diagnostics.Process.Start(ffmpeg).WaitForExit();
        var task = new Mp3ConversionTask(new[] { ogg }, null);
        TaskManager.Instance.GetTasks().AddItem(task);
        task.Start();

        Assert.True(task.WaitForCompletion(60000));
        Assert.Contains("<string>Ogg Title</string>", LibraryXml());
        Assert.Contains("<string>Ogg Artist</string>", LibraryXml());
    }

    [Fact]
    public void AStoppedTaskStops()
    {
        var task = new Mp3ConversionTask(MakeSongs("Stop", 10), null);
        task.ProgressChanged += (sender, e) =>
        {
            if (e.ProgressPercentage > 0)
            {
                task.Stop();
            }
        };
        TaskManager.Instance.GetTasks().AddItem(task);
        task.Start();

        Assert.False(task.WaitForCompletion(30000));
        Assert.Equal(TaskState.Stopped, task.State);
        Assert.Contains("<string>Stop 1</string>", LibraryXml());
        Assert.DoesNotContain("<string>Stop 2</string>", LibraryXml());
    }

    /// <summary>
    /// The manager writes each task as a Task element that its load reads; a task read from that
    /// element is the same task. (No task type of the program has the XmlElement constructor that
    /// the manager's load needs to rebuild it, so the load adds none of them.)
    /// </summary>
    [Fact]
    public void TheManagerSavesItsTasksAndTheyLoadBackAsTheSameTasks()
    {
        var task = new Mp3ConversionTask(MakeSongs("Save", 4), null);
        task.ProgressChanged += (sender, e) =>
        {
            if (e.ProgressPercentage > 0)
            {
                task.Stop();
            }
        };
        TaskManager.Instance.GetTasks().AddItem(task);
        task.Start();
        task.WaitForCompletion(30000);
        string file = Path.Combine(Root, "Tasks.xml");

        Assert.True(TaskManager.Instance.SaveToXml(file));
        XmlDocument doc = new XmlDocument();
        doc.Load(file);
        XmlElement saved = doc.SelectNodes("/TaskManagement/Tasks/Task").Cast<XmlElement>().Single(e => e.GetAttribute("Id") == task.Id.ToString());
        Assert.Equal(typeof(Mp3ConversionTask).FullName, saved.GetAttribute("ClassName"));
        var back = new Mp3ConversionTask(new string[0], null);
        Assert.True(back.LoadFromXml(saved));
        Assert.Equal(new object[] { task.Id, task.TaskType ?? string.Empty, TaskState.Stopped, 25 }, new object[] { back.Id, back.TaskType, back.State, back.ProgressPercentage });

        int before = TaskManager.Instance.GetTasks().Count;
        Assert.True(TaskManager.Instance.Load(file));
        Assert.Equal(before, TaskManager.Instance.GetTasks().Count);
    }

    /// <summary>
    /// Usage records that come together (the register dialog's register and register
    /// failed, each a pass of its own) reach the uploader's file once each, in their order.
    /// </summary>
    [Fact]
    public void UsageRecordsComingTogetherAreUploadedInTheirOrder()
    {
        Environment.SetEnvironmentVariable("GARBEMEX_DATA_DIR", Root);
        CollectUploader.Init("com.syromex.tunesgo", 2323, "1.0");
        string file = Path.Combine(Root, "usage-records.jsonl");
        File.Delete(file);
        for (int i = 0; i < 100; i++)
        {
            DataCollector.RecordRegister();
            DataCollector.RecordRegisterFailure();
        }
        // The log is read once it has stopped growing: under Mono a read that overlaps an append can make the append
        // fail with a sharing violation, and that record is lost.
        long length = 0;
        for (int i = 0; i < 50; i++)
        {
            System.Threading.Thread.Sleep(200);
            long now = File.Exists(file) ? new FileInfo(file).Length : 0;
            if (now > 0 && now == length)
            {
                break;
            }
            length = now;
        }
        string[] actions = File.ReadAllLines(file).Select(l => (string)Newtonsoft.Json.Linq.JObject.Parse(l)["action"]).ToArray();
        Environment.SetEnvironmentVariable("GARBEMEX_DATA_DIR", null);

        Assert.Equal(Enumerable.Repeat(new[] { "Register", "Register_RegisterFail" }, 100).SelectMany(a => a), actions);
    }
}
