// The program's own task framework: a download run as a TaskItem (discover page, Apple Music replacements).
namespace ZALRELIN.UI.Download
{
    public class DownloadTaskItem : ZALRELIN.TaskManagement.TaskItem
    {
    }
}
