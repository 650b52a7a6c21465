// The program's own site data: a playlist or album as the download service gives it.
using System.Collections.Generic;

namespace NewTunesGo.Share
{
    public class Playlist
    {
        public string title { get; set; }

        public List<Music> music { get; set; } = new List<Music>();
    }
}
