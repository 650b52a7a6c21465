// The program's own question before tracks are deleted from the library: move their files to the
// Recycle Bin (Yes), keep the files (OK), or cancel.
using System.Drawing;
using System.Windows.Forms;
using WUL.Localization;

public class DeleteiTunesTracktipForm : Form
{
    public DeleteiTunesTracktipForm(string message, string keepText)
    {
        Text = ML.GetText("INF_DeleteTracks", "Delete");
        ClientSize = new Size(460, 130);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MinimizeBox = MaximizeBox = false;
        Label lblMessage = new Label { Text = message, Dock = DockStyle.Fill, Padding = new Padding(12) };
        FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
        Button btnCancel = new Button { Text = ML.GetText("INF_Cancel", "Cancel"), DialogResult = DialogResult.Cancel, AutoSize = true };
        Button btnKeep = new Button { Text = keepText, DialogResult = DialogResult.OK, AutoSize = true };
        Button btnRecycle = new Button { Text = ML.GetText("INF_MoveToRecycleBin", "Move to Recycle Bin"), DialogResult = DialogResult.Yes, AutoSize = true };
        buttons.Controls.AddRange(new Control[] { btnCancel, btnKeep, btnRecycle });
        Controls.Add(lblMessage);
        Controls.Add(buttons);
        AcceptButton = btnKeep;
        CancelButton = btnCancel;
    }
}
