// The other half of ConvertGuideForm: lists the files to convert, and "don't convert".
using System.IO;

namespace NewTunesGo.DeviceManagerUI
{
    public partial class ConvertGuideForm
    {
        /// <summary>
        /// One row per file to convert: its name, format and size.
        /// </summary>
        private void AddTrackItems()
        {
            foreach (WUL.Ctrls.GCustomListViewItem item in items)
            {
                ITrackListItem track = item as ITrackListItem;
                string path = track == null ? item.Text : track.GetPath();
                ConvertGuideListItem row = new ConvertGuideListItem { AssItem = item };
                row.SubItems[0].Text = Path.GetFileNameWithoutExtension(path);
                row.SubItems[1].Text = Path.GetExtension(path).TrimStart('.').ToUpperInvariant();
                row.SubItems[2].Text = File.Exists(path) ? DpiScaler.smethod_16(new FileInfo(path).Length) : "";
                this.lvMedias.Items.Add(row);
            }
        }

        /// <summary>
        /// The listed files are added as they are: none of them stays in the list to convert.
        /// </summary>
        private void ProcessDontConvert()
        {
            clearNoClick();
        }
    }
}
