// Stand-in for the device framework: where media content comes from (a file, a stream, another
// device's item) and where it goes (a file, a stream).
using System;
using System.IO;
using ZALRELIN.Device;

/// <summary>
/// A source of media content: ar() is its size.
/// </summary>
public interface IFileSource
{
    long ar();
}

public abstract class ContentSource : IFileSource
{
    public abstract Stream OpenFile(FileOptions options);

    public abstract long ar();
}

/// <summary>
/// Content from a file, or from a stream given with a().
/// </summary>
public class FileMediaSource : ContentSource, bl1
{
    private readonly string path;
    private readonly Stream stream;

    public FileMediaSource(string path)
    {
        this.path = path;
    }

    private FileMediaSource(Stream stream)
    {
        this.stream = stream;
    }

    /// <summary>
    /// Content from a stream (the name is not needed).
    /// </summary>
    public static FileMediaSource a(Stream stream, string name)
    {
        return new FileMediaSource(stream);
    }

    public override Stream OpenFile(FileOptions options)
    {
        if (stream != null)
        {
            MemoryStream copy = new MemoryStream();
            stream.Position = 0;
            stream.CopyTo(copy);
            copy.Position = 0;
            return copy;
        }
        return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 65536, options);
    }

    public override long ar()
    {
        return stream != null ? stream.Length : (File.Exists(path) ? new FileInfo(path).Length : 0L);
    }

    /// <summary>
    /// Releases the stream the content came from.
    /// </summary>
    public void j()
    {
        stream?.Dispose();
    }
}

public class FilePathSource : FileMediaSource
{
    public FilePathSource(string path) : base(path)
    {
    }
}

public static class StreamHelper
{
    /// <summary>
    /// A target that writes to a file.
    /// </summary>
    public static ExportTarget2 a(string path)
    {
        return new FileExportTarget(path);
    }

    /// <summary>
    /// A target that writes to a stream, left open when leaveOpen is true.
    /// </summary>
    public static ExportTarget2 a(Stream stream, bool leaveOpen)
    {
        return new StreamExportTarget(stream, leaveOpen);
    }

    private class StreamExportTarget : ExportTarget2
    {
        private readonly Stream stream;
        private readonly bool leaveOpen;

        public StreamExportTarget(Stream stream, bool leaveOpen)
        {
            this.stream = stream;
            this.leaveOpen = leaveOpen;
        }

        internal override void WriteTo(Action<Stream> writer)
        {
            writer(stream);
            stream.Flush();
            if (!leaveOpen)
            {
                stream.Dispose();
            }
        }
    }
}

namespace ZALRELIN.Device
{
    /// <summary>
    /// Where exported content goes.
    /// </summary>
    public abstract class ExportTarget2
    {
        internal abstract void WriteTo(Action<Stream> writer);
    }

    public class FileExportTarget : ExportTarget2
    {
        private readonly string path;

        public FileExportTarget(string path)
        {
            this.path = path;
        }

        internal override void WriteTo(Action<Stream> writer)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            using (FileStream stream = File.Create(path))
            {
                writer(stream);
            }
        }
    }

    /// <summary>
    /// Content from an item on a device, for copying it to another.
    /// </summary>
    public class MediaStreamSource2 : ContentSource
    {
        private readonly MediaFile2 item;

        public MediaStreamSource2(MediaFile2 item, bool unused)
        {
            this.item = item;
        }

        public override Stream OpenFile(FileOptions options)
        {
            return new FileStream(item.LocalFile, FileMode.Open, FileAccess.Read, FileShare.Read, 65536, options);
        }

        public override long ar()
        {
            return item.bw();
        }
    }
}
