// The program's own message boxes: questions and notices shown in the program's skinned
// MessageForm (SquareMessageForm in plug-in mode), on the owner's UI thread.
using System.Collections.Generic;
using System.Windows.Forms;

public static class MessageBoxHelper
{
    /// <summary>
    /// True while the program runs as iTunes' plug-in.
    /// </summary>
    public static bool PluginMode { get; set; }

    /// <summary>
    /// True when message boxes keep their compact designer layout and skin, that is, in plug-in mode.
    /// </summary>
    public static bool DialogsEnabled
    {
        get { return PluginMode; }
    }

    public static DialogResult Show(string text)
    {
        return Show(null, text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(IWin32Window owner, string text)
    {
        return Show(owner, text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
        return Show(null, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
    {
        return Show(owner, text, caption, buttons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
        return Show(owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
    {
        return ShowForm(owner, delegate
        {
            if (PluginMode)
            {
                return new SquareMessageForm(text, caption ?? string.Empty, buttons, icon, defaultButton);
            }
            return new MessageForm(text, caption ?? string.Empty, buttons, icon, defaultButton);
        });
    }

    public static DialogResult ShowWarning(IWin32Window owner, string text)
    {
        return Show(owner, text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
    }

    /// <summary>
    /// A message box whose buttons carry the given texts, in on-screen order.
    /// </summary>
    public static DialogResult ShowOptions(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, List<string> buttonTexts, MessageBoxIcon icon = MessageBoxIcon.Question)
    {
        return ShowForm(owner, delegate
        {
            return new MessageForm(text, caption ?? string.Empty, buttons, buttonTexts, icon, MessageBoxDefaultButton.Button1);
        });
    }

    private delegate Form FormFactory();

    private static DialogResult ShowForm(IWin32Window owner, FormFactory create)
    {
        // The thread of the owner's window is that of its form: Mono tells a child's thread by its
        // own handle, which a worker thread may have made.
        Control control = (owner as Control)?.TopLevelControl ?? owner as Control;
        if (control != null && !control.IsDisposed && control.InvokeRequired)
        {
            return (DialogResult)control.Invoke(new FormShower(ShowForm), owner, create);
        }
        using (Form form = create())
        {
            if (owner == null)
            {
                form.StartPosition = FormStartPosition.CenterScreen;
                return form.ShowDialog();
            }
            form.StartPosition = FormStartPosition.CenterParent;
            return form.ShowDialog(owner);
        }
    }

    private delegate DialogResult FormShower(IWin32Window owner, FormFactory create);
}
