// The other half of ITunesMediaUtil: choosing files to add to the library.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

public partial class ITunesMediaUtil
{
    /// <summary>
    /// Asks for the files to add, filtered for the kind of content; null when none were chosen.
    /// </summary>
    public static string[] smethod_0(CategoryKind kind)
    {
        using (OpenFileDialog dialog = new OpenFileDialog { Multiselect = true, CheckFileExists = true })
        {
            dialog.Filter = string.IsNullOrEmpty(GetFileFilter(kind)) ? "*.*|*.*" : GetFileFilter(kind);
            return dialog.ShowDialog(NewTunesGo.TunesGoForm.Instance) == DialogResult.OK && dialog.FileNames.Length > 0 ? dialog.FileNames : null;
        }
    }

    /// <summary>
    /// Whether the dialog that asks for the kind's files offers this file.
    /// </summary>
    public static bool OffersFile(CategoryKind kind, string file)
    {
        string filter = GetFileFilter(kind);
        return string.IsNullOrEmpty(filter) || filter.Substring(filter.IndexOf('|') + 1).Split(';').Contains("*" + Path.GetExtension(file), StringComparer.OrdinalIgnoreCase);
    }
}
