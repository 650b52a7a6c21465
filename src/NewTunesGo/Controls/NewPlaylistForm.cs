/*
 * Dialog that asks for a playlist name, starting from the name passed in. TextChanged disables the
 * Save button whenever the box is blank. A click on Save rejects a name that a library playlist
 * already uses: it shows a message and keeps the dialog open. Otherwise it sets DialogResult to
 * OK. Callers read the trimmed name through PlaylistName.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using WUL.Ctrls;
using WUL.Localization;

namespace NewTunesGo.Controls
{
    public class NewPlaylistForm : GHostForm
    {
        private System.ComponentModel.IContainer components = null;
        private WUL.Ctrls.GTextBox tbPlaylistName;
        private WUL.Ctrls.GButton btnOk;

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose() ;
            }

            base.Dispose( disposing ) ;
        }

        private void InitializeComponent()
        {
            this.tbPlaylistName = new WUL.Ctrls.GTextBox();
            this.btnOk = new WUL.Ctrls.GButton();
            this.SuspendLayout();
            // 
            // tbPlaylistName
            // 
            this.tbPlaylistName.Location = new System.Drawing.Point(38, 29);
            this.tbPlaylistName.Name = "tbPlaylistName";
            this.tbPlaylistName.Padding = new System.Windows.Forms.Padding(5, 3, 0, 0);
            this.tbPlaylistName.Size = new System.Drawing.Size(327, 27);
            this.tbPlaylistName.TabStop = true;
            this.tbPlaylistName.TextChanged += new System.EventHandler(this.tbPlaylistName_TextChanged);
            // 
            // btnOk
            // 
            this.btnOk.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnOk.Location = new System.Drawing.Point(155, 79);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(92, 28);
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // NewPlaylistForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(403, 129);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.FullSkin = true;
            this.GControls.Add(this.tbPlaylistName);
            this.GControls.Add(this.btnOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewPlaylistForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        #region Constructor & Destructor

        public NewPlaylistForm( string PlayListName )
        {
            InitializeComponent();

            this.tbPlaylistName.Text = PlayListName;

            // The window title and the textbox placeholder share one localized string.
            this.Text = this.tbPlaylistName.PlaceHolderText = ML.GetText("INF_PlaylistName", "Playlist Name");
            this.btnOk.Text = ML.GetText("INF_Save", "Save");
        }
        #endregion

        #region Public Method

        public string PlaylistName
        {
            get { return this.tbPlaylistName.Text.Trim(); }
        }

        #endregion

        #region Private Method

        private void tbPlaylistName_TextChanged(object sender, EventArgs e)
        {
            this.btnOk.Enabled = !string.IsNullOrWhiteSpace(this.tbPlaylistName.Text);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The lookup uses the same trimmed text that PlaylistName returns, so surrounding
            // spaces cannot slip a duplicate past this check.
            Playlist2 playInfo = LibraryService.smethod_1().GetByName(this.tbPlaylistName.Text.Trim());
            if (playInfo != null)
            {
                MessageBoxHelper.Show(ML.GetText("INF_PlayExsisted", "Another Playlist in the same name is existed."));
                this.tbPlaylistName.Focus();
                return;
            }

            this.DialogResult = DialogResult.OK;
        }

        #endregion
    }
}
