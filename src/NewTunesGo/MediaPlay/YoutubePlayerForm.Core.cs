// The program's own player window: the other half of YoutubePlayerForm (the running search).
namespace NewTunesGo.MediaPlay
{
    public partial class YoutubePlayerForm
    {
        /// <summary>
        /// The search for the keyword's videos; its results are played in turn.
        /// </summary>
        private YoutubeSearchTask _youtubeSearchTask;
    }
}
