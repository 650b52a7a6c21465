// The program's own task framework: tells that a task completed.
namespace ZALRELIN.TaskManagement
{
    public delegate void TaskAsyncCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
