using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

/// <summary>A plain dialog box that hosts one page (a clean-up or scan page) given by the caller.</summary>
public class PopupBoxForm : GHostForm
{
    public PopupBoxForm(string title)
    {
        this.Text = string.IsNullOrEmpty(title) ? Application.ProductName : title;
        this.ShowInTaskbar = false;
        this.MinimizeBox = false;
        this.BackColor = Color.White;
        this.StartPosition = FormStartPosition.CenterParent;
        this.ClientSize = new Size(800, 560);
    }
}
