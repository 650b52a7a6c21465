// Stand-in for the WUL UI library: ZipInputStream and ZipEntry, reading a zip archive entry by entry through System.IO.Compression.
using System.IO;
using System.IO.Compression;

namespace WUL.Zip
{
    public class ZipEntry
    {
        internal ZipEntry(ZipArchiveEntry entry)
        {
            Entry = entry;
        }

        internal ZipArchiveEntry Entry { get; }

        /// <summary>Path of the entry inside the archive, with '/' between folders.</summary>
        public string Name => Entry.FullName.Replace('\\', '/');

        public bool IsFile => !Name.EndsWith("/");
    }

    public class ZipInputStream
    {
        private readonly ZipArchive archive;
        private int next;
        private Stream current;

        public ZipInputStream(Stream stream)
        {
            archive = new ZipArchive(stream, ZipArchiveMode.Read, true);
        }

        /// <summary>Moves to the next entry; null after the last one.</summary>
        public ZipEntry GetNextEntry()
        {
            current?.Dispose();
            current = null;
            if (next >= archive.Entries.Count)
            {
                return null;
            }
            ZipEntry entry = new ZipEntry(archive.Entries[next++]);
            if (entry.IsFile)
            {
                current = entry.Entry.Open();
            }
            return entry;
        }

        /// <summary>Reads the current entry's data; 0 at its end.</summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            return current == null ? 0 : current.Read(buffer, offset, count);
        }

        public void Close()
        {
            current?.Dispose();
            archive.Dispose();
        }
    }
}
