// The program's own download page: the note shown at the first download, saying where the
// downloaded files go and that they join the library's "Downloaded" playlist.
using System.Drawing;
using System.Windows.Forms;
using WUL.Localization;

namespace NewTunesGo.OnlineMusic
{
    public class FirstTimeDownloadConfirmForm : Form
    {
        /// <summary>
        /// Builds the note and shows it beside the main window; OK closes it.
        /// </summary>
        public FirstTimeDownloadConfirmForm()
        {
            this.Text = ML.GetText("INF_FirstDownloadTitle", "Download");
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(420, 130);
            Label message = new Label
            {
                Location = new Point(16, 16),
                Size = new Size(388, 64),
                Text = string.Format(ML.GetText("INF_FirstDownloadInfo", "Downloaded music is saved in \"{0}\" and added to the \"{1}\" playlist of your library."), AppServices.a.e().SavePath, MediaConstants.DownloadedLabel)
            };
            Button ok = new Button { Text = ML.GetText("INF_OK", "OK"), DialogResult = DialogResult.OK, Location = new Point(324, 92), Size = new Size(80, 26) };
            ok.Click += (sender, e) => this.Close();
            this.Controls.Add(message);
            this.Controls.Add(ok);
            this.AcceptButton = ok;
            this.Show();
        }
    }
}
