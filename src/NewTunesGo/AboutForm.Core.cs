using System;
using System.Diagnostics;
using WUL.Ctrls;

namespace NewTunesGo
{
    public partial class AboutForm
    {
        /// <summary>Opens the program's home page in the browser.</summary>
        private void linkHomepage_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(AppUtil.GarbeMexSite);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("AboutForm homepage: " + ex.Message);
            }
        }
    }
}
