/*
 * Finds out where the user drops or pastes by giving the shell a hidden, empty marker file from
 * the temp folder instead of real content. StartDrag, CopyToClipboard and CutToClipboard create
 * the marker. They also arm a FileSystemWatcher on each ready drive that is not a CD-ROM or of
 * unknown type, filtered to the marker's name. When a file of that name appears elsewhere,
 * OnFileCreated deletes it and queues HandleDrop with the target folder on the thread pool.
 * HandleDrop calls the drag or clipboard handler with that folder, then advances the shared state,
 * clipboardState and clipboardMarkerPath, and stops the watchers once nothing is pending.
 * Everything goes through the one Instance, so a pending clipboard copy survives a later drag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

public class FileDragDropHelper
{
	[DllImport("shell32.dll")]
	private static extern void SHChangeNotify(FileDragDropHelper.ChangeNotifyEvent eventId, FileDragDropHelper.ChangeNotifyFlags flags, [In][MarshalAs(UnmanagedType.LPWStr)] string path, IntPtr item2);

	[DllImport("ole32.dll", ExactSpelling = true, CharSet = CharSet.Auto, PreserveSig = false)]
	private static extern void DoDragDrop(System.Runtime.InteropServices.ComTypes.IDataObject dataObject, FileDragDropHelper.IDropSource dropSource, int okEffects, int[] effect);

	public static FileDragDropHelper Instance
	{
		get
		{
			return FileDragDropHelper.instance;
		}
	}

	private FileDragDropHelper()
	{
	}

	/// <summary>
	/// State is set to DragInProgress before StartWatchDrives so the new marker does not replace
	/// clipboardMarkerPath, which keeps a pending paste alive. A null context still sets that state
	/// but starts nothing and returns None.
	/// </summary>
	public DragDropEffects StartDrag(DragContext context)
	{
		this.dragContext = context;
		this.state = FileDragDropHelper.DragState.DragInProgress;
		if (context != null)
		{
			this.StartWatchDrives();
			// The drop list holds only the marker path. The DragContext is stored as a second
			// format under its type's full name.
			DataObject dataObject = new DataObject(DataFormats.FileDrop, new string[]
			{
				this.markerPath
			});
			dataObject.SetData(typeof(DragContext).FullName, context);
			// The handler is driven by the watcher seeing a copy of the marker, not by this return
			// value.
			return this.RunDragDrop(dataObject, DragDropEffects.Copy | DragDropEffects.Move);
		}
		return DragDropEffects.None;
	}

	public void CopyToClipboard(StringFlagHandler handler)
	{
		// Both states are set before StartWatchDrives, so the new marker is also recorded as
		// clipboardMarkerPath.
		this.clipboardHandler = handler;
		this.clipboardState = FileDragDropHelper.DragState.Copied;
		this.state = FileDragDropHelper.DragState.Copied;
		this.StartWatchDrives();
		// The watchers are armed either way, but the file list goes on the clipboard only when
		// there is a handler and a marker path.
		if (handler != null && !string.IsNullOrEmpty(this.markerPath))
		{
			Clipboard.SetFileDropList(new System.Collections.Specialized.StringCollection
			{
				this.markerPath
			});
		}
	}

	public void CutToClipboard(StringFlagHandler handler)
	{
		// Reuses the copy path, then overrides both states with Cut. HandleDrop passes true to the
		// handler for a cut and stops watching after the first paste.
		this.CopyToClipboard(handler);
		this.clipboardState = FileDragDropHelper.DragState.Cut;
		this.state = FileDragDropHelper.DragState.Cut;
	}

	public string[] GetClipboardFiles()
	{
		string[] result = null;
		if (Clipboard.ContainsFileDropList())
		{
			System.Collections.Specialized.StringCollection fileDropList = Clipboard.GetFileDropList();
			// Returns null when there is no file list, when the list is empty, or when its first
			// entry is this helper's own clipboard marker; otherwise it returns a copy of every
			// entry.
			if (fileDropList.Count > 0 && string.Compare(fileDropList[0], this.clipboardMarkerPath) != 0)
			{
				result = new string[fileDropList.Count];
				fileDropList.CopyTo(result, 0);
			}
		}
		return result;
	}

	private void StartWatchDrives()
	{
		// The name is Drag plus the current month, day, hour, minute and second, with a fixed
		// extension, so two calls in the same second give the same name.
		string text = string.Concat(new string[]
		{
			"Drag",
			DateTime.Now.ToString("MMddHHmmss"),
			".",
			"mobilego"
		});
		try
		{
			this.markerPath = Path.Combine(Path.GetTempPath(), text);
			// Only copy and cut record the new marker as the clipboard marker; a drag keeps the
			// earlier one.
			if (this.state != FileDragDropHelper.DragState.DragInProgress)
			{
				this.clipboardMarkerPath = this.markerPath;
			}
			// Deleting first clears a leftover file with the same name, such as one from an
			// earlier call in the same second.
			File.Delete(this.markerPath);
			FileInfo fileInfo = new FileInfo(this.markerPath);
			using (FileStream fileStream = fileInfo.Create())
			{
				fileInfo.Attributes = FileAttributes.Hidden;
				fileStream.Close();
			}
			string[] logicalDrives = Environment.GetLogicalDrives();
			foreach (string drive in logicalDrives)
			{
				DriveInfo driveInfo = new DriveInfo(drive);
				// A watched drive that is no longer ready has its watcher unhooked, disposed and
				// removed.
				if (driveInfo.DriveType != DriveType.CDRom && driveInfo.DriveType != DriveType.Unknown)
				{
					if (driveInfo.IsReady)
					{
						if (!this.watchers.ContainsKey(drive))
						{
							FileSystemWatcher fileSystemWatcher = new FileSystemWatcher(drive);
							fileSystemWatcher.Created += this.OnFileCreated;
							fileSystemWatcher.IncludeSubdirectories = true;
							this.watchers.Add(drive, fileSystemWatcher);
						}
					}
					else if (this.watchers.ContainsKey(drive))
					{
						this.watchers[drive].Created -= this.OnFileCreated;
						this.watchers[drive].Dispose();
						this.watchers.Remove(drive);
					}
				}
			}
			// Every kept watcher, including ones from earlier calls, is retargeted to the new
			// name, so only copies of the newest marker raise events.
			foreach (KeyValuePair<string, FileSystemWatcher> keyValuePair in this.watchers)
			{
				keyValuePair.Value.Filter = text;
				if (!keyValuePair.Value.EnableRaisingEvents)
				{
					keyValuePair.Value.EnableRaisingEvents = true;
				}
			}
		}
		catch (Exception ex)
		{
			// A failure part-way skips the remaining steps, so watchers may keep an older filter.
			Logger.b("DragDropHelper StartWatchDrive Except:", ex);
		}
	}

	public void FinishDrag()
	{
		// Only disables the watchers. If a clipboard marker exists, the clipboard is overwritten
		// with a single space so the marker can no longer be pasted; clipboardMarkerPath itself is
		// not cleared.
		this.StopWatching();
		if (!string.IsNullOrEmpty(this.clipboardMarkerPath))
		{
			Clipboard.SetText(" ");
		}
	}

	/// <summary>
	/// Watchers stay in the dictionary, not disposed, so StartWatchDrives can re-enable them.
	/// </summary>
	private void StopWatching()
	{
		foreach (KeyValuePair<string, FileSystemWatcher> keyValuePair in this.watchers)
		{
			keyValuePair.Value.EnableRaisingEvents = false;
		}
	}

	private void RestoreClipboardFilter()
	{
		// After a drag, this points every watcher back at the pending clipboard marker's file name
		// so a later paste is still detected.
		if (!string.IsNullOrEmpty(this.clipboardMarkerPath))
		{
			string fileName = Path.GetFileName(this.clipboardMarkerPath);
			foreach (KeyValuePair<string, FileSystemWatcher> keyValuePair in this.watchers)
			{
				keyValuePair.Value.Filter = fileName;
			}
		}
	}

	/// <summary>
	/// Runs on a watcher thread. The temp marker itself is ignored. Any other match is deleted, and
	/// its folder, not the file path, is passed to HandleDrop.
	/// </summary>
	private void OnFileCreated(object sender, FileSystemEventArgs e)
	{
		try
		{
			this.createdPath = e.FullPath;
			if (this.createdPath == this.markerPath)
			{
				return;
			}
			try
			{
				File.Delete(this.createdPath);
			}
			catch (IOException)
			{
				// The new copy may still be held open, so an IOException gets one retry after 200
				// ms and a second failure is ignored. Other exceptions from the first Delete reach
				// the outer catch and skip HandleDrop.
				try
				{
					Thread.Sleep(200);
					File.Delete(this.createdPath);
				}
				catch
				{
				}
			}
			if (this.createdPath != this.markerPath)
			{
				string directoryName = Path.GetDirectoryName(this.createdPath.ToString());
				// Depending on AppFlags.c, the shell is told about the folder here as well as
				// after the handler runs in HandleDrop.
				if (AppFlags.c)
				{
					FileDragDropHelper.SHChangeNotify(FileDragDropHelper.ChangeNotifyEvent.ItemUpdated, FileDragDropHelper.ChangeNotifyFlags.ItemIdList, directoryName, IntPtr.Zero);
				}
				ThreadPool.QueueUserWorkItem(new WaitCallback(this.HandleDrop), directoryName);
			}
		}
		catch (Exception ex)
		{
			System.Diagnostics.Trace.WriteLine(ex.Message);
		}
	}

	private void HandleDrop(object target)
	{
		// Every state except DragInProgress counts as a paste. Example: CopyToClipboard, then
		// StartDrag and a drop, runs the drag handler and restores the clipboard filter. Watching
		// continues because clipboardMarkerPath is set, and state returns to Copied.
		if (target != null)
		{
			string text = target.ToString();
			if (this.state != FileDragDropHelper.DragState.DragInProgress)
			{
				if (this.clipboardHandler != null)
				{
					this.clipboardHandler(text, this.clipboardState == FileDragDropHelper.DragState.Cut);
				}
			}
			else if (this.dragContext != null && this.dragContext.Handler != null)
			{
				this.dragContext.Handler(text);
			}
			FileDragDropHelper.SHChangeNotify(FileDragDropHelper.ChangeNotifyEvent.ItemUpdated, FileDragDropHelper.ChangeNotifyFlags.ItemIdList, text, IntPtr.Zero);
			if (this.state == FileDragDropHelper.DragState.DragInProgress)
			{
				this.RestoreClipboardFilter();
			}
			else if (this.state == FileDragDropHelper.DragState.Cut)
			{
				// A cut can be pasted only once; clearing the marker and handler lets the check
				// below stop watching.
				this.clipboardMarkerPath = string.Empty;
				this.clipboardHandler = null;
			}
			// A copy keeps watching for more pastes. A drag or cut deletes the newest marker and
			// stops watching, but only when no clipboard marker is pending.
			if (this.state != FileDragDropHelper.DragState.Copied && string.IsNullOrEmpty(this.clipboardMarkerPath))
			{
				File.Delete(this.markerPath);
				this.StopWatching();
			}
			if (this.state == FileDragDropHelper.DragState.DragInProgress)
			{
				// A drag goes back to the pending clipboard state, or to Idle when none is
				// pending.
				this.state = string.IsNullOrEmpty(this.clipboardMarkerPath) ? FileDragDropHelper.DragState.Idle : this.clipboardState;
			}
		}
	}

	private DragDropEffects RunDragDrop(System.Runtime.InteropServices.ComTypes.IDataObject dataObject, DragDropEffects allowedEffects)
	{
		// OLE writes the chosen effect into this one-element array; if no fallback runs, it stays
		// 0, which is DragDropEffects.None.
		int[] effect = new int[1];
		try
		{
			// PreserveSig is false, so a failing HRESULT arrives as an exception.
			FileDragDropHelper.DoDragDrop(dataObject, new FileDragDropHelper.DropSource(), (int)allowedEffects, effect);
		}
		catch (DllNotFoundException) when (Application.OpenForms.Count > 0)
		{
			// Without ole32 (Mono) the drag runs through WinForms' own drag and drop.
			effect[0] = (int)(Form.ActiveForm ?? Application.OpenForms[0]).DoDragDrop(dataObject, allowedEffects);
		}
		catch (Exception ex)
		{
			// With no open form, the filter above is false, so a DllNotFoundException also ends up
			// here.
			System.Diagnostics.Trace.WriteLine(ex.Message);
		}
		return (DragDropEffects)effect[0];
	}

	/// <summary>
	/// The single shared instance; every caller sees the same watchers and state.
	/// </summary>
	private static FileDragDropHelper instance = new FileDragDropHelper();

	private DragContext dragContext;

	private StringFlagHandler clipboardHandler;

	/// <summary>
	/// What the helper is doing now. HandleDrop routes to the drag or clipboard handler from this
	/// value.
	/// </summary>
	private FileDragDropHelper.DragState state;

	/// <summary>
	/// Remembers Copied or Cut while a drag temporarily replaces state.
	/// </summary>
	private FileDragDropHelper.DragState clipboardState;

	/// <summary>
	/// Keyed by the drive root strings returned by Environment.GetLogicalDrives.
	/// </summary>
	private Dictionary<string, FileSystemWatcher> watchers = new Dictionary<string, FileSystemWatcher>();

	/// <summary>
	/// The newest marker, whether it came from a drag or from a clipboard operation.
	/// </summary>
	private string markerPath = string.Empty;

	/// <summary>
	/// The marker of the pending copy or cut; empty means no paste is pending.
	/// </summary>
	private string clipboardMarkerPath = string.Empty;

	private string createdPath = string.Empty;

	private class DropSource : FileDragDropHelper.IDropSource
	{
		public int QueryContinueDrag(int escapePressed, uint keyState)
		{
			// Escape cancels and releasing the left button drops; otherwise 0 lets the drag
			// continue.
			bool cancel = 0 != escapePressed;
			FileDragDropHelper.DropSource.DragKeyState keys = (FileDragDropHelper.DropSource.DragKeyState)keyState;
			if (cancel)
			{
				return DragDropCancel;
			}
			if ((keys & FileDragDropHelper.DropSource.DragKeyState.LeftButton) == FileDragDropHelper.DropSource.DragKeyState.None)
			{
				return DragDropSuccess;
			}
			return 0;
		}

		public int GiveFeedback(uint effect)
		{
			// Always asks OLE to use its default cursors.
			return DragDropUseDefault;
		}

		/// <summary>
		/// The OLE result codes for drop, cancel and use-default-cursors.
		/// </summary>
		public const int DragDropSuccess = 262400;

		public const int DragDropCancel = 262401;

		public const int DragDropUseDefault = 262402;

		public const int ErrorInvalidArg = -2147221397;

		public const int ErrorNotImplemented = -2147221404;

		public const int ErrorOutOfMemory = -2147221399;

		public const int ErrorFailed = -2147467259;

		public const uint KeyControl = 8U;

		public const uint KeyAlt = 32U;

		public const uint KeyShift = 64U;

		public const int ErrorNoInterface = -2147221501;

		public const int ResultZero = 0;

		public const int ResultOne = 1;

		public const int ResultNone = 0;

		public const int ResultMinusOne = -1;

		[Flags]
		private enum DragKeyState
		{
			None = 0,
			LeftButton = 1,
			RightButton = 2,
			Shift = 4,
			Control = 8,
			MiddleButton = 16,
			Alt = 32
		}
	}

	/// <summary>
	/// Idle means nothing is pending. Copied stays armed for repeated pastes, while Cut ends after
	/// one.
	/// </summary>
	private enum DragState
	{
		Idle,
		DragInProgress,
		Copied,
		Cut
	}

	[Flags]
	private enum ChangeNotifyEvent
	{
		AllEvents = 2147483647,
		AssociationChanged = 134217728,
		AttributesChanged = 2048,
		ItemDeleted = 2,
		ItemRenamed = 4,
		DriveAdded = 256,
		DriveRemoved = 65536,
		FolderCreated = 128,
		FolderRemoved = 67108864,
		FileCreated = 262144,
		FileModified = 32,
		FileRenamed = 64,
		FileDeleted = 8,
		MediaInserted = 512,
		MediaRemoved = 1024,
		NetworkShareAdded = 131072,
		ItemCreated = 1,
		ItemModified = 16,
		ItemExtended = 16384,
		/// <summary>
		/// The value 4096 tells the shell that a folder's contents changed, which fits the
		/// directory paths passed to it.
		/// </summary>
		ItemUpdated = 4096,
		ItemIdListChanged = 32768
	}

	[Flags]
	private enum ChangeNotifyFlags
	{
		TypeMask = 3,
		NoFlags = 0,
		PathFlag = 1,
		/// <summary>
		/// The value 5 tells the shell that the item argument is a wide-character path, which
		/// matches the LPWStr marshalling of SHChangeNotify's path.
		/// </summary>
		ItemIdList = 5,
		PathIdList = 2,
		FlushNoWait = 6,
		NotifyRecursive = 4096,
		ForceNotify = 8192
	}

	/// <summary>
	/// The COM drag-source interface, with its methods in vtable order. PreserveSig returns their
	/// HRESULTs as plain ints.
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("00000121-0000-0000-C000-000000000046")]
	private interface IDropSource
	{
		[PreserveSig]
		int QueryContinueDrag(int escapePressed, uint keyState);

		[PreserveSig]
		int GiveFeedback(uint effect);
	}
}
