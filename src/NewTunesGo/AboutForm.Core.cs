using System;
using System.Diagnostics;
using WUL.Ctrls;

namespace NewTunesGo
{
    public partial class AboutForm
    {
        /// <summary>Opens the program's home page in the browser (the setting holds the bare host).</summary>
        private void linkHomepage_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start("http://" + AppUtil.GarbeMexSite);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("AboutForm homepage: " + ex.Message);
            }
        }
    }
}
