namespace NewTunesGo.MessageBoxes
{
    using System;
    using System.Windows.Forms;

    public partial class DeviceSpaceClearGuideForm
    {
        /// <summary>
        /// The guide picture shows where to free space; clicking it closes the guide like OK.
        /// </summary>
        private void imgGuide_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
