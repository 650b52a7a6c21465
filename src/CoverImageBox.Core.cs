// The other half of CoverImageBox: the picture file it shows (kept as its caption), its index in
// the list of covers, and its frame width.
using System.Drawing;
using System.IO;

public partial class CoverImageBox
{
    public int int_0
    {
        get { return BorderWidth; }
        set { BorderWidth = value; }
    }

    /// <summary>
    /// The file of the picture shown, "" or null for none.
    /// </summary>
    public string method_1()
    {
        return GetCaption();
    }

    /// <summary>
    /// Shows the picture of this file (none for an empty path).
    /// </summary>
    public void method_2(string path)
    {
        SetCaption(path);
        Image old = Image;
        Image = null;
        if (!string.IsNullOrEmpty(path) && File.Exists(path))
        {
            // Read through a copy, so that the file is not held open.
            using (Image loaded = Image.FromFile(path))
            {
                Image = new Bitmap(loaded);
            }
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
