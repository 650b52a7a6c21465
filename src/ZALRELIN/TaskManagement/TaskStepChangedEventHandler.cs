namespace ZALRELIN.TaskManagement
{
    public delegate void TaskStepChangedEventHandler(object sender, System.EventArgs e);
}
