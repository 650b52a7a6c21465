// Stand-in for the device framework's removable drives (the car playlist's USB stick): a drive is
// a folder; a playlist on it is a sub-folder that takes copies of tracks and an m3u listing them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ZALRELIN.Device
{
    public class Device2
    {
        private readonly DriveMediaManager manager;

        /// <summary>
        /// The drive whose root is this folder.
        /// </summary>
        public Device2(string root)
        {
            manager = new DriveMediaManager(new DirectoryInfo(root));
        }

        public DriveMediaManager GetMediaManager()
        {
            return manager;
        }
    }

    public class DriveMediaManager
    {
        internal DriveMediaManager(DirectoryInfo root)
        {
            RootDirectory = root;
        }

        public DirectoryInfo RootDirectory { get; }
    }

    /// <summary>
    /// A playlist folder on a drive.
    /// </summary>
    public class DevicePlaylist
    {
        private readonly string folder;
        private readonly List<TrackTransfer> transfers = new List<TrackTransfer>();

        public DevicePlaylist(string folder)
        {
            this.folder = folder;
        }

        public string GetMediaDir()
        {
            return folder;
        }

        public void AddTransferItem(TrackTransfer transfer)
        {
            lock (transfers)
            {
                transfers.Add(transfer);
            }
        }

        /// <summary>
        /// Waits for the copies to end, then writes the folder's m3u with the tracks copied.
        /// </summary>
        public Task Stop(object reason)
        {
            return Task.Run(delegate
            {
                List<TrackTransfer> list;
                lock (transfers)
                {
                    list = transfers.ToList();
                }
                list.ForEach(t => t.Done.Wait());
                IEnumerable<string> names = list.Where(t => t.Done.Result).Select(t => Path.GetFileName(t.Target));
                File.WriteAllLines(Path.Combine(folder, Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar)) + ".m3u"), new[] { "#EXTM3U" }.Concat(names));
            });
        }
    }

    /// <summary>
    /// Copies one track into a folder of a drive.
    /// </summary>
    public class TrackTransfer
    {
        private readonly string source;
        private readonly TaskCompletionSource<bool> done = new TaskCompletionSource<bool>();

        public TrackTransfer(string source, string folder)
        {
            this.source = source;
            Target = Path.Combine(folder, Path.GetFileName(source));
        }

        internal string Target { get; }

        internal Task<bool> Done
        {
            get { return done.Task; }
        }

        /// <summary>
        /// Copies in the background, reporting progress; an existing copy is kept unless overwrite.
        /// </summary>
        public BackgroundTask2 Start(ProgressChangedEventHandler progress, TaskCompletedHandler completed, bool overwrite)
        {
            return DeviceCapabilities.Run(delegate
            {
                bool ok = false;
                try
                {
                    if (overwrite || !File.Exists(Target))
                    {
                        using (FileStream input = File.OpenRead(source))
                        using (FileStream output = File.Create(Target))
                        {
                            byte[] buffer = new byte[65536];
                            int read;
                            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                output.Write(buffer, 0, read);
                                progress?.Invoke(this, new ProgressChangedEventArgs((int)(100 * output.Length / Math.Max(1, input.Length)), null));
                            }
                        }
                    }
                    ok = true;
                    return true;
                }
                finally
                {
                    done.TrySetResult(ok);
                }
            }, completed, null);
        }
    }
}
