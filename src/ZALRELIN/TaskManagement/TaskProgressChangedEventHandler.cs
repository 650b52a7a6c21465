// The program's own task framework: tells a task's progress.
namespace ZALRELIN.TaskManagement
{
    public delegate void TaskProgressChangedEventHandler(object sender, System.ComponentModel.ProgressChangedEventArgs e);
}
