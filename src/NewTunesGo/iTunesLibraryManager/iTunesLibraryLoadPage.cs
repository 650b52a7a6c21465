/*
 * Shows the iTunes library loading screen and exposes its large counter for updates. The
 * constructor builds the designer layout first and then overwrites the title and explanation with
 * localized text, falling back to English defaults. TrackNum is write-only and routes each update
 * through SafeInvoke.
 */
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Core.Util;
using WUL.Localization;
using NewTunesGo.iTunesLibraryManager;

namespace NewTunesGo.iTunesLibraryManager
{
    [System.ComponentModel.ToolboxItem(true)]
    public partial class iTunesLibraryLoadPage : AppleMusicViewBase
    {
        #region Constructors (1)

        public iTunesLibraryLoadPage()
        {
            InitializeComponent();
            InitializeUI();
        }

        #endregion Constructors

        #region Private Methods (1)

        private void InitializeUI()
        {
            lbLibraryloadTitle.Text = ML.GetText("INF_LibraryLoadTitle", "Your music experience streamlined.");
            lbExplanation.Text = ML.GetText("INF_LibraryLoadExplanation", "Analyzing your iTunes music library…");
        }

        public string TrackNum
        {
            set
            {
                // The disposed check runs inside the delegate, so it sees the page as it is when
                // the delegate runs rather than when the value was set.
                SafeInvoke(new MethodInvoker(delegate()
                {
                    if (IsDisposed)
                    {
                        return;
                    }
                    lbBigNum.Text = value;
                }));
            }
        }

        #endregion Private Methods
    }
}
