using System;
using System.Drawing;
using System.IO;

/// <summary>Icon sizes of the shell's file and folder icons.</summary>
public enum IconSize
{
    Large,
    Small
}

/// <summary>A folder's closed or open icon.</summary>
public enum FolderType
{
    ClosedIcon,
    OpenIcon
}

/// <summary>
/// The shell's file information: the icon and type name of a file type or folder. The icons are
/// drawn with GDI+ (a page for a file, with its extension; a folder shape for folders) so that no
/// shell call is needed.
/// </summary>
public static class ShellApi
{
    public struct GStruct3
    {
        public IntPtr intptr_0;
        public string string_1;
    }

    /// <summary>Fills info for the path's type: flag 16 in attributes means a folder; flag 1 in flags the small icon, flag 2 the open icon.</summary>
    public static IntPtr SHGetFileInfo(string path, uint attributes, ref GStruct3 info, uint size, uint flags)
    {
        bool folder = (attributes & 16u) != 0;
        int side = (flags & 1u) != 0 ? 16 : 32;
        string extension = folder ? string.Empty : Path.GetExtension("x" + path).TrimStart('.').ToUpperInvariant();
        using (var bitmap = new Bitmap(side, side))
        {
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                if (folder)
                {
                    g.FillRectangle(Brushes.Goldenrod, 1, side / 5, side - 2, side * 3 / 5 + ((flags & 2u) != 0 ? -side / 8 : 0));
                    g.FillRectangle(Brushes.DarkGoldenrod, 1, side / 8, side / 2, side / 8);
                }
                else
                {
                    g.FillRectangle(Brushes.White, side / 8, 0, side * 3 / 4, side - 1);
                    g.DrawRectangle(Pens.Gray, side / 8, 0, side * 3 / 4, side - 1);
                    if (side > 16 && extension.Length > 0)
                    {
                        using (var font = new Font(FontFamily.GenericSansSerif, 6f))
                        {
                            g.DrawString(extension.Length > 4 ? extension.Substring(0, 4) : extension, font, Brushes.DimGray, side / 8, side / 2);
                        }
                    }
                }
            }
            info.intptr_0 = bitmap.GetHicon();
        }
        info.string_1 = folder ? "File folder" : (extension.Length > 0 ? extension + " File" : "File");
        return info.intptr_0;
    }
}
