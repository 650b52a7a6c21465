/*
 * Callback given a message string that answers with a WinForms DialogResult.
 */
using System.Windows.Forms;

public delegate DialogResult ConfirmPromptHandler(string message);
