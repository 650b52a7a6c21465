using System.Windows.Forms;
using WUL.Ctrls;
using ZALRELIN.Device;
using ZALRELIN.UI.DeviceResources.Medias.CopyToTunes;

namespace NewTunesGo.RebuildiTunes
{
    /// <summary>
    /// The copy page of the device-to-iTunes dialog: it hosts the dialog's MatchCopyControl for
    /// the device.
    /// </summary>
    public class TransferDeviceMediasToiTunesPage : GUserControl
    {
        public TransferDeviceMediasToiTunesPage(MatchCopyControl matchCopy, Device3 device)
        {
            matchCopy.Dock = DockStyle.Fill;
            Controls.Add(matchCopy);
            matchCopy.RefreshDeviceAppInfo(device);
        }
    }
}
