// Stand-in for the Syromex.Burner CD-burning library: the disc is a folder (setting GARBEMEX_DISC_DIR, else
// a folder in the temp folder); burning converts the tracks to audio-CD WAV with the conversion stand-in's ffmpeg and
// writes them into it as Track01.wav, Track02.wav, ... The burn task derives from the program's BackgroundTask.
using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Conversion;

namespace Syromex.Burner
{
    public enum BurnState
    {
        Burning
    }

    public enum BurnProgressStage
    {
        TrackStarted,
        TrackWriting
    }

    public delegate void ConvertProgressHandler(int percent);

    public delegate void EraseProgressHandler(int percent);

    public delegate void BurnProgressHandler(BurnProgressEventArgs e);

    public class BurnProgressEventArgs : EventArgs
    {
        private readonly BurnProgressStage stage;
        private readonly string trackName;
        private readonly int trackNumber, trackCount;
        private readonly long trackStart, trackLength, position;

        public BurnProgressEventArgs(BurnProgressStage stage, string trackName, int trackNumber, int trackCount, long trackStart, long trackLength, long position)
        {
            this.stage = stage;
            this.trackName = trackName;
            this.trackNumber = trackNumber;
            this.trackCount = trackCount;
            this.trackStart = trackStart;
            this.trackLength = trackLength;
            this.position = position;
        }

        /// <summary>State of the burner.</summary>
        public BurnState d() => BurnState.Burning;

        /// <summary>Stage of the current track.</summary>
        public BurnProgressStage h() => this.stage;

        /// <summary>Name of the current track.</summary>
        public string c() => this.trackName;

        /// <summary>Number of the current track, from 1.</summary>
        public long g() => this.trackNumber;

        /// <summary>Number of tracks on the disc.</summary>
        public int b() => this.trackCount;

        /// <summary>Bytes written on the disc so far.</summary>
        public long l() => this.position;

        /// <summary>Disc position where the current track starts.</summary>
        public long i() => this.trackStart;

        /// <summary>Length of the current track in bytes.</summary>
        public long j() => this.trackLength;
    }

    /// <summary>The drive and the disc in it: a folder; the setting GARBEMEX_DISC_RW=1 makes it a rewritable disc.</summary>
    public class DiscManager
    {
        private static readonly DiscManager Instance = new DiscManager();

        internal string DiscFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("GARBEMEX_DISC_DIR");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "GarbeMexDisc") : folder;
            }
        }

        internal bool Rewritable => Environment.GetEnvironmentVariable("GARBEMEX_DISC_RW") == "1";

        public static DiscManager d()
        {
            return Instance;
        }

        /// <summary>Whether the disc is blank.</summary>
        public bool l()
        {
            return !Directory.Exists(this.DiscFolder) || Directory.GetFileSystemEntries(this.DiscFolder).Length == 0;
        }

        /// <summary>Whether a cancelled burn leaves the disc unusable (a write-once disc).</summary>
        public bool i()
        {
            return !this.Rewritable;
        }
    }

    /// <summary>
    /// Burns burnFileList as an audio CD: convert, erase (rewritable discs), write. It is the program's
    /// background task: w() starts it, f() cancels it, co() adds a completion handler.
    /// </summary>
    public class MediaBurnerTaskItem : BackgroundTask
    {
        public List<string> burnFileList;
        public ConvertProgressHandler ConvertProgressChanged;
        public EraseProgressHandler EraseProgressChanged;
        public BurnProgressHandler BurnProgressChanged;

        public MediaBurnerTaskItem(List<string> files)
        {
            this.burnFileList = new List<string>(files);
        }

        protected override bool Execute(object state)
        {
            string work = Path.Combine(Path.GetTempPath(), "GarbeMexBurn", Guid.NewGuid().ToString("N"));
            try
            {
                Directory.CreateDirectory(work);
                var wavs = new List<string>();
                for (int n = 0; n < this.burnFileList.Count; n++)
                {
                    // Each track becomes audio-CD WAV (16-bit PCM, 44100 Hz, stereo) by the conversion stand-in's ffmpeg.
                    string wav = Path.Combine(work, (n + 1).ToString("00") + ".wav");
                    string args = "-hide_banner -nostdin -y -i \"" + this.burnFileList[n] + "\" -vn -c:a pcm_s16le -ar 44100 -ac 2 \"" + wav + "\"";
                    this.ConvertProgressChanged?.Invoke(0);
                    if (this.cl())
                    {
                        return false;
                    }
                    if (FFmpeg.Run(args, null, percent => this.ConvertProgressChanged?.Invoke(percent)) != 0 || !File.Exists(wav))
                    {
                        throw new IOException("Could not convert " + this.burnFileList[n]);
                    }
                    this.ConvertProgressChanged?.Invoke(100);
                    wavs.Add(wav);
                }
                DiscManager disc = DiscManager.d();
                if (!disc.l() && !disc.Rewritable)
                {
                    throw new IOException("The disc is not blank.");
                }
                this.Erase(disc.DiscFolder);
                return this.Write(wavs, disc.DiscFolder);
            }
            finally
            {
                try
                {
                    Directory.Delete(work, true);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        private void Erase(string folder)
        {
            Directory.CreateDirectory(folder);
            string[] entries = Directory.GetFiles(folder);
            this.EraseProgressChanged?.Invoke(0);
            for (int n = 0; n < entries.Length; n++)
            {
                File.Delete(entries[n]);
                this.EraseProgressChanged?.Invoke(100 * (n + 1) / entries.Length);
            }
            this.EraseProgressChanged?.Invoke(100);
        }

        private bool Write(List<string> wavs, string folder)
        {
            long position = 0;
            byte[] buffer = new byte[176400];
            for (int n = 0; n < wavs.Count; n++)
            {
                string name = Path.GetFileNameWithoutExtension(this.burnFileList[n]);
                long length = new FileInfo(wavs[n]).Length, start = position;
                this.BurnProgressChanged?.Invoke(new BurnProgressEventArgs(BurnProgressStage.TrackStarted, name, n + 1, wavs.Count, start, length, position));
                using (Stream source = File.OpenRead(wavs[n]))
                using (Stream target = File.Create(Path.Combine(folder, "Track" + (n + 1).ToString("00") + ".wav")))
                {
                    int read;
                    while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (this.cl())
                        {
                            return false;
                        }
                        target.Write(buffer, 0, read);
                        position += read;
                        this.BurnProgressChanged?.Invoke(new BurnProgressEventArgs(BurnProgressStage.TrackWriting, name, n + 1, wavs.Count, start, length, position));
                    }
                }
            }
            return true;
        }
    }
}
