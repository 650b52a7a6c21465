/*
 * Same shape as ConfirmPromptHandler, but a separate delegate type that cannot be assigned to it.
 */
using System.Windows.Forms;

public delegate DialogResult ConfirmPromptHandler2(string message);
