// The program's own task framework: tells that a task moved to another step.
namespace ZALRELIN.TaskManagement
{
    public delegate void TaskStepChangedEventHandler(object sender, System.EventArgs e);
}
