using System.Drawing;
using WUL.Ctrls;
using ZALRELIN.Device;

namespace NewTunesGo.SyncToDevice
{
    /// <summary>
    /// One media row of a device's media page: a check box cell and the media's name (with its
    /// artist for music), checked when the media is picked for export.
    /// </summary>
    public class DeviceMediaItem : GPhotoItem
    {
        public DeviceMediaItem(MediaItem2 media, bool isChecked)
        {
            Media = media;
            SubItems.Add(string.Empty);
            MediaFile2 file = media as MediaFile2;
            string name = file != null ? file.d1() : string.Empty;
            if (file != null && file.bv() == MediaType.Audio && !string.IsNullOrEmpty(file.b1()))
            {
                name = string.Format("{0} - {1}", name, file.b1());
            }
            SubItems.Add(name).ForeColor = Color.FromArgb(87, 87, 87);
            Text = name;
            ToolTip = file != null ? file.bn() : name;
            CoverSkin = file != null && file.bv() == MediaType.Video ? "VideoImg" : "MusicIcon";
            Checked = isChecked;
        }

        public MediaItem2 Media { get; }
    }
}
