// The program's own reader of a chunk's four-letter tag in the artwork cache files.
using System.IO;
using System.Text;

public static class TagReader
{
    public static string a(BinaryReader reader)
    {
        return Encoding.ASCII.GetString(reader.ReadBytes(4));
    }
}
