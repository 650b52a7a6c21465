/*
 * Like the message prompt delegates, but with an extra bool; it returns a DialogResult.
 */
using System.Windows.Forms;

public delegate DialogResult ConfirmWithFlagHandler(string message, bool flag);
