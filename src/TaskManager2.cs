/*
 * Keeps a list of download tasks and saves unfinished ones to an XML file or loads them back from
 * one. It also keeps one download count shared by all instances, which is used to cap parallel
 * downloads. Saving skips completed tasks and lets each task write itself into a "Task" element.
 * Loading reads each element's ClassName, resolves a type with a constructor taking an XmlElement,
 * caches that constructor and appends the rebuilt task unless it is already complete. Other code
 * raises and lowers the shared count, and CanStartDownload compares it with this instance's
 * maxParallelCount.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using NewTunesGo.OnlineMusic;
using ZALRELIN.Common;

public partial class TaskManager2
{
    /// <summary>
    /// Single shared instance, created in the static constructor.
    /// </summary>
    public static readonly TaskManager2 Instance;
    public const string RootElementName = "TaskManagement";
    public const string TasksElementName = "Tasks";
    private List<DownloadTask> tasks;
    /// <summary>
    /// Maps a ClassName attribute value to its XmlElement constructor, so each type is resolved by
    /// reflection only once per process.
    /// </summary>
    private static Dictionary<string, ConstructorInfo> constructorCache;
    /// <summary>
    /// Static, so one count covers all instances; DecrementActiveCount keeps it from going below
    /// zero.
    /// </summary>
    private static int activeDownloadCount;
    private static object syncRoot;
    private bool isEnabled;
    private int maxParallelCount;
    private int counter;

    static TaskManager2()
    {
        TaskManager2.Instance = new TaskManager2();
        TaskManager2.constructorCache = new Dictionary<string, ConstructorInfo>();
        TaskManager2.syncRoot = new object();
    }

    public bool SaveToXml(string filePath)
    {
        try
        {
            XmlDocument xmlDocument = new XmlDocument();
            XmlElement newChild = xmlDocument.CreateElement(RootElementName);
            xmlDocument.AppendChild(newChild);
            XmlElement xmlElement = xmlDocument.CreateElement(TasksElementName);
            newChild.AppendChild(xmlElement);
            foreach (DownloadTask task in this.tasks)
            {
                // Completed tasks are not written, so they disappear after a save and reload.
                if (task.DownloadStatus == DownloadStatusType.SuccessComplete)
                {
                    continue;
                }
                XmlElement element3 = xmlDocument.CreateElement("Task");
                // A task is appended only when method_0 returns true for the element it filled.
                if (task.method_0(element3))
                {
                    xmlElement.AppendChild(element3);
                }
            }
            // Only the file write is inside the lock; the document is built before it is taken.
            lock (this)
            {
                xmlDocument.Save(filePath);
            }
        }
        catch (Exception exception)
        {
            // Any exception, including one thrown while a task writes itself, makes the save
            // return false.
            Logger.a(exception);
            return false;
        }
        return true;
    }

    internal static XmlNode FindChildNode(XmlElement parent, string name)
    {
        foreach (XmlNode node in parent.ChildNodes)
        {
            // Case-insensitive match; returns the first matching child, or null if there is none.
            if (string.Compare(node.Name, name, true) == 0)
            {
                return node;
            }
        }
        return null;
    }

    public bool LoadFromXml(string filePath)
    {
        try
        {
            if (!File.Exists(filePath))
            {
                return false;
            }
            XmlDocument document = new XmlDocument();
            // With no resolver, external DTDs or entities are not fetched while loading.
            document.XmlResolver = null;
            document.Load(filePath);
            XmlElement documentElement = document.DocumentElement;
            // Unlike FindChildNode, this root-name check is case-sensitive; a file with no Tasks
            // node still returns true.
            if (documentElement.Name != RootElementName)
            {
                return false;
            }
            XmlNode node = TaskManager2.FindChildNode(documentElement, TasksElementName);
            if (node != null)
            {
                try
                {
                    foreach (XmlNode node2 in node.ChildNodes)
                    {
                        DownloadTask task;
                        if (node2.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }
                        XmlElement element2 = (XmlElement) node2;
                        string attribute = element2.GetAttribute("ClassName");
                        // Maps an older class name to the current one so files written with it
                        // still load.
                        if (attribute == "ZALRELIN.UI.Download.DownloadTaskItem")
                        {
                            attribute = "NewTunesGo.OnlineMusic.DownloadTask";
                        }
                        if (string.IsNullOrEmpty(attribute))
                        {
                            continue;
                        }
                        ConstructorInfo info = null;
                        if (TaskManager2.constructorCache.TryGetValue(attribute, out info))
                        {
                            task = (DownloadTask) info.Invoke(new object[] { element2 });
                            if (task.DownloadStatus != DownloadStatusType.SuccessComplete)
                            {
                                this.tasks.Add(task);
                            }
                            continue;
                        }
                        // Looks the type up in order: Type.GetType, then the calling assembly,
                        // then the entry assembly; names that none of them resolve are skipped.
                        Type type = Type.GetType(attribute);
                        if (type == null)
                        {
                            type = Assembly.GetCallingAssembly().GetType(attribute);
                        }
                        if (type == null)
                        {
                            type = Assembly.GetEntryAssembly().GetType(attribute);
                        }
                        if (type == null)
                        {
                            continue;
                        }
                        // Types without an XmlElement constructor are not cached, so they are
                        // looked up again each time they appear.
                        info = type.GetConstructor(new Type[] { typeof(XmlElement) });
                        if (info != null)
                        {
                            TaskManager2.constructorCache.Add(attribute, info);
                            task = (DownloadTask) info.Invoke(new object[] { element2 });
                            if (task.DownloadStatus != DownloadStatusType.SuccessComplete)
                            {
                                this.tasks.Add(task);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // An error here stops the remaining elements, yet the method still returns
                    // true with the tasks read so far.
                    Logger.a(exception);
                }
            }
            return true;
        }
        catch (XmlException exception2)
        {
            // Only XmlException is caught here; other errors, such as file access failures, reach
            // the caller.
            Logger.b(string.Format("TaskManager LoadFromXml except:{0}", exception2.Message), ZALRELIN.Common.LogLevel.Error);
        }
        return false;
    }

    public static void IncrementActiveCount()
    {
        activeDownloadCount++;
    }

    public static void DecrementActiveCount()
    {
        activeDownloadCount--;
        // Example: a count of 0 decremented becomes -1 and is reset to 0.
        if (activeDownloadCount < 0)
        {
            activeDownloadCount = 0;
        }
    }

    public bool CanStartDownload()
    {
        Logger.b(string.Format("maxParallelCount = {0} curDownloadTaskCount={1}", this.maxParallelCount, activeDownloadCount), ZALRELIN.Common.LogLevel.Info);
        // Example: with maxParallelCount 3, an active count of 2 gives 1 and returns true, and 3
        // gives 0 and returns false.
        return (this.maxParallelCount - activeDownloadCount) > 0;
    }

    public bool GetIsEnabled()
    {
        return this.isEnabled;
    }

    public void SetIsEnabled(bool enabled)
    {
        this.isEnabled = enabled;
    }

    public List<DownloadTask> GetTasks()
    {
        // Returns the manager's own list, so the caller's changes show up in later saves.
        return this.tasks;
    }
}
