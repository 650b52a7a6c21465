/*
 * Shows a modal OK/Cancel dialog for one device that closes itself when that device's background
 * sync finishes. ShowConfirm waits for any visible earlier dialog, then shows the new one while
 * the static activeForm points at it. OnLoad starts the sync task, and OnSyncCompleted passes the
 * result to OnSyncCompletedOnUi through SafeBeginInvoke and raises ConfirmClosing. OnClosed deals
 * with a task that is still running.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Forms;
using WUL.Localization;

[DesignerCategory("Code")]
internal class SyncConfirmForm : MessageForm
{
	public event CancelEventHandler ConfirmClosing;

	public static DialogResult ShowConfirm(IGControl owner, Device3 device, string message, CancelEventHandler closingHandler)
	{
		// Polls every 100 ms while pumping messages, so only one of these dialogs is visible at a
		// time; a hidden leftover does not block.
		while (SyncConfirmForm.activeForm != null)
		{
			if (!SyncConfirmForm.activeForm.Visible)
			{
				break;
			}
			Application.DoEvents();
			Thread.Sleep(100);
		}
		// With no device nothing is shown and DialogResult.None is returned.
		if (device != null)
		{
			SyncConfirmForm form = new SyncConfirmForm(device, message, ML.GetText("INF_Information", "Information"), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
			DialogResult dialogResult2;
			try
			{
				SyncConfirmForm.activeForm = form;
				SyncConfirmForm.activeForm.StartPosition = FormStartPosition.Manual;
				form.ownerControl = owner;
				form.ConfirmClosing = closingHandler;
				DialogResult dialogResult = form.ShowDialog(owner);
				dialogResult2 = dialogResult;
			}
			finally
			{
				// Runs even if ShowDialog throws, so the static slot is always freed for the next
				// caller.
				form.Dispose();
				SyncConfirmForm.activeForm = null;
			}
			return dialogResult2;
		}
		return DialogResult.None;
	}

	internal SyncConfirmForm(Device3 device)
	{
		this.device = device;
	}

	internal SyncConfirmForm(Device3 device, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) : base(message, caption, buttons, icon, MessageBoxDefaultButton.Button1)
	{
		this.device = device;
	}

	public static void DismissFor(Device3 device)
	{
		if (SyncConfirmForm.activeForm != null)
		{
			SyncConfirmForm form = SyncConfirmForm.activeForm;
			// Only the dialog for the given device is closed and forgotten; another device's
			// dialog stays the active one.
			if (form == null || form.device == device)
			{
				form.Close();
				form.Hide();
				SyncConfirmForm.activeForm = null;
			}
		}
	}

	protected override void OnShowWindow(ShowWindowEventArgs args)
	{
		if (args.Show && this.ownerControl != null)
		{
			// Centres on the owner's client area in screen coordinates: an owner at X 100 with
			// width 400 and a dialog 200 wide gives X = 100 + (400 - 200) / 2 = 200.
			Rectangle start_POSITION = this.ownerControl.RectangleToScreen(this.ownerControl.ClientRectangle);
			Rectangle bounds = base.Bounds;
			bounds.X = start_POSITION.X + (start_POSITION.Width - base.Bounds.Width) / 2;
			bounds.Y = start_POSITION.Y + (start_POSITION.Height - base.Bounds.Height) / 2;
			base.Bounds = bounds;
		}
		base.OnShowWindow(args);
	}

	protected override void OnClosed(EventArgs eventArgs_0)
	{
		// A task still running when the dialog closes gets its n method called and the reference
		// dropped.
		if (this.syncTask != null)
		{
			this.syncTask.n();
			this.syncTask = null;
		}
		base.OnClosed(eventArgs_0);
	}

	protected override void OnLoad(EventArgs eventArgs_0)
	{
		base.OnLoad(eventArgs_0);
		this.syncTask = this.device.q().dx(new TaskCompletedHandler(this.OnSyncCompleted), null);
	}

	private void OnSyncCompleted(object sender, TaskEventArgs3 args)
	{
		this.syncTask = null;
		TaskCompletedHandler method = new TaskCompletedHandler(this.OnSyncCompletedOnUi);
		object[] array = new object[2];
		array[0] = sender;
		array[1] = args;
		base.SafeBeginInvoke(method, array);
		CancelEventHandler cancelEventHandler = this.ConfirmClosing;
		if (cancelEventHandler != null)
		{
			// Raised after the UI update is queued; Cancel starts as whether the dialog result was
			// already Cancel.
			cancelEventHandler(this, new CancelEventArgs(base.DialogResult == DialogResult.Cancel));
		}
	}

	private void OnSyncCompletedOnUi(object sender, TaskEventArgs3 args)
	{
		base.Hide();
		// Only a successful sync sets OK; any other result just hides the dialog.
		if (args.e() == SyncResult.Success)
		{
			base.DialogResult = DialogResult.OK;
		}
	}

	private static SyncConfirmForm activeForm;

	private Device3 device;

	private BackgroundTask2 syncTask;

	private IGControl ownerControl;
}
