// The program's own download page: the other half of DownloadResolutionControl (the running analysis).
using NewTunesGo.Common;

namespace NewTunesGo.OnlineMusic
{
    public partial class DownloadResolutionControl
    {
        /// <summary>
        /// The analysis of the current link; null when none runs.
        /// </summary>
        private AnalyseYoutubeTask _analyseYoutubeTask;
    }
}
