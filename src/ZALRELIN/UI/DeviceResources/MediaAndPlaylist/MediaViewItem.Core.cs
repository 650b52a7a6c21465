namespace ZALRELIN.UI.DeviceResources.MediaAndPlaylist
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public partial class MediaViewItem
    {
        /// <summary>
        /// Lays the row out for its view: the check box and state column in Details view, the status
        /// over the cover in LargeIcon view, the progress bar clear of the caption there.
        /// </summary>
        private void method_9()
        {
            bool large = base.View == View.LargeIcon;
            chkChecked.Visible = !large;
            if (labStatus != null)
            {
                labStatus.Visible = large && !string.IsNullOrEmpty(StatusText);
            }
            if (imgProgress != null)
            {
                imgProgress.Height = large ? base.Height - DpiScaler.Scale(30) : base.Height;
            }
            UpdateCloudIcon();
        }

        /// <summary>
        /// Shows a status set by SetStatus (sender is the MediaItemStatus): its text in the state
        /// column, or over the cover in LargeIcon view, and the progress bar while the item is busy.
        /// </summary>
        private void method_23(object sender, ProgressChangedEventArgs e)
        {
            MediaItemStatus status = (MediaItemStatus)sender;
            lstSubItemState.Text = StatusText ?? string.Empty;
            if (base.View == View.LargeIcon)
            {
                EnsureStatusLabel();
                labStatus.Text = StatusText;
                labStatus.Visible = !string.IsNullOrEmpty(StatusText);
                labStatus.BringToFront();
            }
            bool busy = IsBusyStatus(status) && !IsIdleOrTerminalStatus(status);
            EnsureProgressImage();
            imgProgress.Visible = busy && e != null;
            if (imgProgress.Visible)
            {
                imgProgress.Width = Math.Max(1, base.Width * Math.Min(100, Math.Max(0, e.ProgressPercentage)) / 100);
            }
            if (busy)
            {
                SetPlayButtonVisible(false);
            }
            Invalidate();
        }
    }
}
