using System.Drawing;
using System.IO;

// The names under which the tag editor drives CoverImageBox: the frame width, the shown image's
// file and its index in the cover list.
public partial class CoverImageBox
{
    public int int_0
    {
        get { return BorderWidth; }
        set { BorderWidth = value; }
    }

    /// <summary>The shown image's file, empty when none.</summary>
    public string method_1()
    {
        return GetCaption() ?? string.Empty;
    }

    /// <summary>Shows the image of that file; an empty or missing path clears the box.</summary>
    public void method_2(string path)
    {
        SetCaption(path);
        Image old = Image;
        Image = null;
        if (!string.IsNullOrEmpty(path) && File.Exists(path))
        {
            // Loaded from a copy so the file stays free to be replaced or deleted.
            Image = Image.FromStream(new MemoryStream(File.ReadAllBytes(path)));
        }
        if (old != null)
        {
            old.Dispose();
        }
    }

    public int method_3()
    {
        return GetIndex();
    }

    public void method_4(int value)
    {
        SetIndex(value);
    }
}
