// The program's own reader for the chunked artwork cache files (.itc2): integers in either byte order.
using System;
using System.IO;

public class ChunkReader : BinaryReader
{
    private readonly ByteOrder order;

    public ChunkReader(Stream stream, ByteOrder order) : base(stream)
    {
        this.order = order;
    }

    public override int ReadInt32()
    {
        byte[] bytes = ReadBytes(4);
        if (bytes.Length < 4)
        {
            throw new EndOfStreamException();
        }
        if ((order == ByteOrder.BigEndian) == BitConverter.IsLittleEndian)
        {
            Array.Reverse(bytes);
        }
        return BitConverter.ToInt32(bytes, 0);
    }
}
