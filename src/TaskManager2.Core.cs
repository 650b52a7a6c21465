// The program's own task framework: the other half of TaskManager2, the download task list.
using System.Collections.Generic;
using NewTunesGo.OnlineMusic;

public partial class TaskManager2
{
    /// <summary>
    /// How many downloads run at the same time.
    /// </summary>
    private const int DefaultParallelCount = 3;

    private TaskManager2()
    {
        this.tasks = new List<DownloadTask>();
        this.maxParallelCount = DefaultParallelCount;
        this.isEnabled = true;
    }

    public static TaskManager2 gclass70_0
    {
        get { return Instance; }
    }
}
