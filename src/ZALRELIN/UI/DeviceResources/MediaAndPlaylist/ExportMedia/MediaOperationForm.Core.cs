namespace ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia
{
    public partial class MediaOperationForm
    {
        private ZALRELIN.TaskManagement.TaskItem task;
    }
}
