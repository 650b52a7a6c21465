/*
 * A dialog that places one checkbox for each of three output formats inside pnlFormats, with MP3
 * checked at the start. The checkboxes are named after their format pattern. Closing the dialog in
 * any way returns OK.
 */
using System;
using System.Windows.Forms;

using WUL.Ctrls;

namespace NewTunesGo.CarPlaylistMgr
{
    public partial class ConvertFormatSelectForm : GHostForm
    {
        public ConvertFormatSelectForm()
        {
            InitializeComponent();
            this.InitFormats();
        }

        private void InitFormats()
        {
            string strOutPutFmts = "*.MP3;*.M4A;*.WAV";

            string[] arrayOutFmts = strOutPutFmts.Split(';');
            // 只显示三个
            int width = pnlFormats.Width / 3;
            int nLeftMargin = 0;
            int nTopMargin = 0;
            for (int i = 0; i < arrayOutFmts.Length; i++)
            {
                
                GCheckBox chk = new GCheckBox();
                if (arrayOutFmts[i].CompareTo("*.MP3") == 0)
                {
                    chk.Checked = true;
                }
                chk.Text = arrayOutFmts[i];
                chk.Name = arrayOutFmts[i];
                // Column is i % 3 and row is i / 3. The top is recomputed only at the start of
                // each row. Example: pnlFormats is 407 wide, so width is 135 and i = 2 sits at 270
                // + Scale(20).
                if ((i % 3) == 0)
                {
                    // 换行时的Top
                    nTopMargin = ((i / 3) * chk.Height) + DpiScaler.Scale(10);
                    
                }
                nLeftMargin = (i % 3) * width + DpiScaler.Scale(20);
                chk.Location = new System.Drawing.Point(nLeftMargin, nTopMargin);
                this.pnlFormats.GControls.Add(chk);
            }
        }

        #region Private Methods
        private void ConvertFormatSelectForm_FormClosing(object sender, FormClosingEventArgs e)
        {

            // Closing from the title bar also reports OK.
            this.DialogResult = DialogResult.OK;
        }
        #endregion

    }
}
