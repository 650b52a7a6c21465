using System.Diagnostics;
using WUL.Ctrls;

namespace NewTunesGo.Connection
{
    public partial class SetupErrorPage
    {
        /// <summary>
        /// Opens the connection FAQ on the program's site.
        /// </summary>
        private void labFAQ_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(string.Format("http://{0}/faq/device-connection.html", AppUtil.GarbeMexSite));
            }
            catch (System.Exception ex)
            {
                Logger.a(ex);
            }
        }

        /// <summary>
        /// Contacting support goes through the feedback page.
        /// </summary>
        private void labSupportCt_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            OnFeedbackLinkClicked(sender, e);
        }
    }
}
