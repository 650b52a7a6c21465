namespace ZALRELIN.TaskManagement
{
    public delegate void TaskAsyncCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
