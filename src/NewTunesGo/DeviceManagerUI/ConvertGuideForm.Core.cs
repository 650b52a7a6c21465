// The other half of ConvertGuideForm: lists the files to convert, and "don't convert".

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
                // A row waiting for import: its controller knows the file or device item.
                TrackController track = item.Tag as TrackController;
                if (!track.NeedsConversion())
                {
                    continue;
                }
                ConvertGuideListItem row = new ConvertGuideListItem { AssItem = item };
                row.btnDeleteClick += this.ConvertGuideListItem_RemoveItem;
                row.SubItems[0].Text = track.Name;
                row.SubItems[1].Text = track.Format;
                row.SubItems[2].Text = track.FileSizeText;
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
