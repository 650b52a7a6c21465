// The program's own Get Music page: the dialog that puts a site of the user's on an empty tile.
using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Localization;

namespace NewTunesGo.OnlineMusic
{
    public class AddNewWebsiteForm : Form
    {
        private readonly TextBox txtName = new TextBox();
        private readonly TextBox txtUrl = new TextBox();

        public AddNewWebsiteForm()
        {
            this.Text = ML.GetText("INF_AddNew", "Add New");
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(400, 130);
            this.Controls.Add(new Label { Text = ML.GetText("INF_WebsiteName", "Name:"), Location = new Point(12, 16), AutoSize = true });
            this.Controls.Add(new Label { Text = ML.GetText("INF_WebsiteUrl", "URL:"), Location = new Point(12, 50), AutoSize = true });
            this.txtName.SetBounds(80, 12, 306, 24);
            this.txtUrl.SetBounds(80, 46, 306, 24);
            Button ok = new Button { Text = ML.GetText("INF_OK", "OK"), Location = new Point(224, 92), Size = new Size(80, 26) };
            Button cancel = new Button { Text = ML.GetText("INF_ConfirmCancelBtn", "Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(310, 92), Size = new Size(80, 26) };
            ok.Click += this.Ok_Click;
            this.Controls.AddRange(new Control[] { this.txtName, this.txtUrl, ok, cancel });
            this.AcceptButton = ok;
            this.CancelButton = cancel;
        }

        /// <summary>
        /// The site entered; set when the dialog closes with OK.
        /// </summary>
        public Website Website { get; private set; }

        private void Ok_Click(object sender, EventArgs e)
        {
            string url = this.txtUrl.Text.Trim();
            if (url.Length > 0 && !url.Contains("://"))
            {
                url = "http://" + url;
            }
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                MessageBox.Show(this, ML.GetText("INF_URLError", "please enter a right url!"));
                return;
            }
            string name = this.txtName.Text.Trim();
            this.Website = new Website(uri.AbsoluteUri, name.Length > 0 ? name : uri.Host);
            this.DialogResult = DialogResult.OK;
        }
    }
}
