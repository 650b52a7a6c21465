using System.Windows.Forms;

namespace NewTunesGo.MessageBoxes
{
    public partial class FormToPlusQuestionForm
    {
        /// <summary>
        /// False once the plug-in tip was closed with "don't show this again" checked.
        /// </summary>
        public static bool AskAgain = true;

        private void FormToPlusQuestionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.chbAskAgain.Visible && this.chbAskAgain.Checked)
            {
                AskAgain = false;
            }
        }
    }
}
