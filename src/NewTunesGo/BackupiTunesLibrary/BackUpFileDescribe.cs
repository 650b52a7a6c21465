namespace NewTunesGo.BackupiTunesLibrary
{
    /// <summary>
    /// What a backup holds: its counts by kind, its total size in bytes and the zip it goes to.
    /// </summary>
    public class BackUpFileDescribe
    {
        private long totalSize;
        private int totalCount;
        private int musicCount;
        private int movieCount;
        private int otherCount;
        private string filePath = string.Empty;

        public long GetTotalSize()
        {
            return totalSize;
        }

        public void SetTotalSize(long value)
        {
            totalSize = value;
        }

        public int GetTotalCount()
        {
            return totalCount;
        }

        public void SetTotalCount(int value)
        {
            totalCount = value;
        }

        public int GetMusicCount()
        {
            return musicCount;
        }

        public void SetMusicCount(int value)
        {
            musicCount = value;
        }

        public int GetMovieCount()
        {
            return movieCount;
        }

        public void SetMovieCount(int value)
        {
            movieCount = value;
        }

        public int GetOtherCount()
        {
            return otherCount;
        }

        public void SetOtherCount(int value)
        {
            otherCount = value;
        }

        public string GetFilePath()
        {
            return filePath;
        }

        public void SetFilePath(string value)
        {
            filePath = value;
        }
    }
}
