// The program's own drag feedback over the track list: the drop effect chosen by the list is
// what WinForms shows at the cursor; the helper keeps the window that a drag is over.
using System.Drawing;
using System.Windows.Forms;

public static class DragDropHelper
{
    /// <summary>
    /// The window a drag is over, null when none.
    /// </summary>
    public static Control Target { get; private set; }

    public static DragDropEffects Effect { get; private set; }

    public static void DragEnter(Control target, IDataObject data, Point point, DragDropEffects effect)
    {
        Target = target;
        Effect = effect;
    }

    public static void DragOver(Point point, DragDropEffects effect)
    {
        Effect = effect;
    }

    public static void Drop(IDataObject data, Point point, DragDropEffects effect)
    {
        DragLeave();
    }

    public static void DragLeave()
    {
        Target = null;
        Effect = DragDropEffects.None;
    }
}
