namespace ZALRELIN.TaskManagement
{
    public delegate void TaskProgressChangedEventHandler(object sender, System.ComponentModel.ProgressChangedEventArgs e);
}
