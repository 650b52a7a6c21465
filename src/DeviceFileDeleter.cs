/*
 * Deletes device paths on a background task, but only for Android devices at version 4.4 or later.
 * Start first keeps only the paths containing the storage string from IsOnDeviceStorage, then
 * queues DeleteWork. DeleteWork sends one shell rm or rmdir per path through aw0.a and removes
 * each path whose call returned true. OnDeleteCompleted then forwards an event to the caller's
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using ZALRELIN.Device;

internal class DeviceFileDeleter
{
	// Custom Defined Functions
	public static bool DeleteFiles(Device3 device, List<string> paths, TaskCompletedHandler completedHandler = null)
	{
		DeviceFileDeleter deleter = new DeviceFileDeleter(device, paths);
		return deleter.Start(completedHandler);
	}

	public DeviceFileDeleter(Device3 device, string path)
	{
		this.device = device;
		this.path = path;
		this.paths = new List<string> { path };
	}

	public DeviceFileDeleter(Device3 device, List<string> paths)
	{
		this.device = device;
		this.paths = paths;
	}

	public bool Start(TaskCompletedHandler completedHandler)
	{
		// new Version throws on an OSVersion without at least two numeric parts; for example "10"
		// throws while "4.4.2" parses.
		if (this.device != null && this.device.c() != null && this.device.c().x() == MobilePlatformID.Android && new Version(this.device.c().OSVersion) >= new Version("4.4") && this.paths.Count != 0)
		{
			int i;
			// Walking backwards lets RemoveAt drop a path without shifting entries that are still
			// to be checked. The list constructor stores the caller's list itself, so that list is
			// trimmed too.
			for (i = this.paths.Count - 1; i >= 0; i--)
			{
				if (!this.IsOnDeviceStorage(this.paths[i]))
				{
					this.paths.RemoveAt(i);
				}
			}
			if (this.paths.Count == 0)
			{
				return false;
			}
			this.completedHandler = completedHandler;
			BackgroundTask task = new BackgroundTask(new JobCallback(this.DeleteWork), null, new TaskCompletedHandler(this.OnDeleteCompleted), null);
			task.w(); return true;
		}
		return false;
	}

	private bool DeleteWork(BackgroundTask task, object state)
	{
		string a = string.Empty;
		string b = string.Empty;
		bool flag = false;
		string output = string.Empty;
		for (int i = this.paths.Count - 1; i >= 0; i--)
		{
			string text = this.paths[i];
			// The parent folder is the text before the last '/'. When device.j().j is false and
			// the parent differs from b, an rmdir goes out for the previous b first. For example,
			// with ["/s/A/x", "/s/B/y"], processing "/s/B/y" sets b to "/s/B", and "/s/A/x" then
			// rmdirs "/s/B".
			if (!(flag = device.j().j(text)) && b != text.Substring(0, text.LastIndexOf("/")))
			{
				if (!string.IsNullOrEmpty(b))
				{
					aw0.a(null, $"shell rmdir \"{EscapeShellPath(b)}\"", device.c().j(), ref output);
				}
				b = text.Substring(0, text.LastIndexOf("/"));
			}
			string cmd = flag ? "rmdir" : "rm";
			bool flag2 = aw0.a(null, $"shell {cmd} \"{EscapeShellPath(text)}\"", device.c().j(), ref output);
			if (flag2)
			{
				this.paths.RemoveAt(i);
			}
			a = a + flag2;
		}
		if (string.IsNullOrEmpty(a)) {
			if (!string.IsNullOrEmpty(b))
			{
				aw0.a(null, string.Format("shell rmdir \"{0}\"", EscapeShellPath(b)), this.device.c().j(), ref output);
			}
			return true;
		}
		return true;
	}

	/// <summary>
	/// Backslash-escapes \ " $ and `, the characters still special inside POSIX double quotes. For
	/// example, a$b.mp3 is sent as a\$b.mp3.
	/// </summary>
	private static string EscapeShellPath(string value)
	{
		StringBuilder builder = new StringBuilder(value.Length);
		foreach (char c in value)
		{
			if (c == '\\' || c == '"' || c == '$' || c == '`')
			{
				builder.Append('\\');
			}
			builder.Append(c);
		}
		return builder.ToString();
	}

	private void OnDeleteCompleted(object sender, TaskEventArgs3 e)
	{
		Trace.WriteLine("adb delete complete..." + e.e().ToString());
		TaskCompletedHandler handler = this.completedHandler;
		if (handler != null)
		{
			// This always reports SyncResult.Success with a count of 0, whatever DeleteWork did.
			handler.Invoke(this, new TaskEventArgs3(null, SyncResult.Success, 0, string.Empty));
		}
	}

	private bool IsOnDeviceStorage(string filePath)
	{
		// A null link in the chain, or an empty storage string, excludes every path.
		return this.device != null && this.device.i() != null && this.device.i().am() != null && !string.IsNullOrEmpty(this.device.i().am().e()) && filePath.Contains(this.device.i().am().e());
	}

	// Fields
	private TaskCompletedHandler completedHandler;
	private Device3 device;
	private List<string> paths;
	private string path = string.Empty;
}
