// The other half of ITunesMediaUtil: choosing files to add to the library.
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
}
