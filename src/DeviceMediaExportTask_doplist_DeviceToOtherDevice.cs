/*
 * Copies media from a source device to a destination device as a background task and reports
 * progress as it goes. OnRun may call PrepareExport first, then checks the destination through
 * a().f(), connecting or loading its media as needed, reads two size totals and calls StartExport.
 * Every failure path sets a failure step and calls ReleaseResources. The progress handlers turn
 * load and export percentages into one 0–100 value that never moves backward. When the export
 * finishes, the exported items are added to playlists on the destination.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using KvAppCommon;
using MediaBurner;
using Utilities;
using ZALRELIN.Device;
using ZALRELIN.UI;
using ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia;
using WUL.Localization;

public partial class DeviceMediaExportTask : ExportImportTaskBase<DeviceMediaExportTask, MediaExportImportTaskStep>, IDeviceTask, ICountable
{
	private partial struct PendingExport
	{
		/// <summary>
		/// Holds one Name2/Value pair recorded by OnSyncEvent; SaveToTargetPlaylists groups these
		/// pairs by Name2.
		/// </summary>
		public PendingExport(string name, object value)
		{
			Name2 = name;
			Value = value;
		}
	}

	/// <summary>
	/// useDeviceSync starts true, so unless it is changed elsewhere, OnRun calls PrepareExport and
	/// OnExportCompleted uses SyncPlaylists.
	/// </summary>
	public DeviceMediaExportTask(IWin32Window owner, Device3 source, Device3 destination, int maxItems, MediaCategoryType category = MediaCategoryType.None)
		: base("ExportToOthderDevice", "DeviceToOtherDevice")
	{
		exportFolderName = MediaExtensions.smethod_17();
		pendingExports = new List<PendingExport>();
		objectMap = new Dictionary<object, object>();
		collectedItems = new ArrayList();
		mediaCategory = category;
		ownerWindow = owner;
		sourceDevice = source;
		destinationDevice = destination;
		useDeviceSync = true;
		maxItemCount = maxItems;
	}

	protected override void OnRun(object argument)
	{
		// Because of short-circuiting, PrepareExport runs only when useDeviceSync is set.
		if (useDeviceSync && !PrepareExport())
		{
			ReleaseResources();
			return;
		}
		if (!destinationDevice.a().f())
		{
			currentStep = MediaExportImportTaskStep.BeginConnectDesDevice;
			// The operation is kept in a field so that ReleaseResources can call n() on it later.
			IConnectionOperation = destinationDevice.a().a(ConnectFlags.Silent, IntPtr.Zero, ConnectOptions.None, null, null);
			if (IConnectionOperation.o())
			{
				if (!LoadDestinationMedia())
				{
					currentStep = MediaExportImportTaskStep.LoadDesDeviceMediaFail;
					ReleaseResources();
					return;
				}
			}
			else
			{
				currentStep = MediaExportImportTaskStep.BeginConnectDesDeviceFail;
				ReleaseResources();
				return;
			}
		}
		else if (!LoadDestinationMedia())
		{
			ReleaseResources();
			return;
		}
		// a().f() is checked again after the connect-or-load branch, and a false result is
		// recorded as a connect failure.
		if (destinationDevice.a().f())
		{
			ReportProgress(new ProgressWithFlagsEventArgs(0, null));
			currentStep = MediaExportImportTaskStep.Exporting;
			if (destinationDevice.i().al() != null)
			{
				// Each total is read only when its source is non-null; otherwise the field keeps
				// its earlier value.
				alTotalSize = destinationDevice.i().al().a();
			}
			if (destinationDevice.i().am() != null)
			{
				amTotalSize = destinationDevice.i().am().a();
			}
			StartExport();
		}
		else
		{
			currentStep = MediaExportImportTaskStep.BeginConnectDesDeviceFail;
			ReleaseResources();
		}
	}

	/// <summary>
	/// When unregistered, the list is capped at maxItemCount. For example, 4 collected plus 8 new
	/// with a limit of 10 gives 12, which is cut to the first 10. A limit of zero or less adds
	/// nothing and returns false. When registered, there is no cap.
	/// </summary>
	private bool AddItemsWithinLimit(ICollection items)
	{
		if (!RegistrationManager.IsRegistered())
		{
			if (maxItemCount <= 0)
			{
				return false;
			}
			collectedItems.AddRange(items);
			if (collectedItems.Count >= maxItemCount)
			{
				collectedItems = collectedItems.GetRange(0, maxItemCount);
			}
		}
		else
		{
			collectedItems.AddRange(items);
		}
		return true;
	}

	private void OnLoadProgressChanged(object sender, ProgressChangedEventArgs e)
	{
		// Before exporting, load progress is halved. It maps to 0–50 when reportOnlyPercent is set
		// and to 50–100 otherwise.
		if (currentStep != MediaExportImportTaskStep.Exporting)
		{
			if (reportOnlyPercent)
			{
				ReportProgress(new ProgressWithFlagsEventArgs(e.ProgressPercentage / 2, currentStep));
			}
			else
			{
				ReportProgress(new ProgressWithFlagsEventArgs(50 + e.ProgressPercentage / 2, currentStep));
			}
			return;
		}
		// Each step gets an equal share of 100. For example, 4 steps, currentStepIndex 2 and 50%
		// gives 25·1 + 12.5 = 37.5, reported as 37. The value is capped at 100 and never falls
		// below reportedPercent.
		float num = 100f / (float)totalStepCount;
		int percent = (int)(num * (float)(currentStepIndex - 1) + num * (float)e.ProgressPercentage / 100f);
		percent = Math.Min(100, percent);
		if (reportedPercent > percent)
		{
			percent = reportedPercent;
		}
		if (reportedPercent != percent)
		{
			reportedPercent = percent;
			ReportProgress(new ProgressWithFlagsEventArgs(reportedPercent, null));
		}
	}

	private void OnLoadCompleted(object sender, TaskEventArgs3 args)
	{
		// Bit 1 of k() selects the cannot-read text and takes precedence. Otherwise bit 2 selects
		// the warning formatted with the destination's name. Any other bits leave the message
		// empty.
		if (((DeviceErrorFlags)args).k() != 0)
		{
			string deviceName = destinationDevice.c().DisplayName;
			string message = string.Empty;
			if ((((DeviceErrorFlags)args).k() & 1) == 1)
			{
				message = ML.GetText(MediaConstants.DbKey, MediaConstants.CannotReadIosDeviceText);
			}
			else if ((((DeviceErrorFlags)args).k() & 2) == 2)
			{
				message = string.Format(ML.GetText(MediaConstants.CdbKey, MediaConstants.SyncPlaylistWarningText), deviceName);
			}
			saveStateText = message;
			currentStep = MediaExportImportTaskStep.LoadDesDeviceMediaFail;
			Finish(MediaExportImportTaskStep.None);
		}
	}

	private void OnExportProgressChanged(object sender, ProgressChangedEventArgs e)
	{
		// Unlike the load handler, this uses currentStepIndex without subtracting one. For
		// example, 4 steps, index 2 and 50% gives 62.5, stored as 62.
		if (totalStepCount != 0)
		{
			float num = 100f / (float)totalStepCount;
			float percent = num * (float)currentStepIndex + num * (float)e.ProgressPercentage / 100f;
			percent = Math.Min(100f, percent);
			if ((float)reportedPercent > percent)
			{
				percent = reportedPercent;
			}
			if (reportedPercent != percent)
			{
				reportedPercent = (int)percent;
				ReportProgress(new ProgressWithFlagsEventArgs(reportedPercent, null));
			}
		}
	}

	private void OnExportCompleted()
	{
		currentStep = MediaExportImportTaskStep.ExportToDeviceCompleted;
		if (!useDeviceSync)
		{
			// Without device sync, playlists are saved only when useTargetName is set or
			// targetName is non-empty.
			if (useTargetName || !string.IsNullOrEmpty(targetName))
			{
				SaveToTargetPlaylists();
			}
		}
		else
		{
			SyncPlaylists();
		}
		Complete(null);
		GC.Collect();
	}

	private void SyncPlaylists()
	{
		if (destinationDevice.q() is DeviceSession)
		{
			((DeviceSession)destinationDevice.q()).a();
		}
		// For each playlist in IMediaList, the first destination playlist with the same d1() and a
		// false f() is reused; otherwise a new one is added. Entries are added only when their s()
		// key is found in objectMap, and the rest are skipped.
		List<DevicePlaylist2> list = new List<DevicePlaylist2>();
		foreach (DevicePlaylist2 item in IMediaList)
		{
			DevicePlaylist2 playlist = null;
			foreach (DevicePlaylist2 item2 in ((DeviceLibrary)destinationDevice.q()).p())
			{
				if (!item2.f() && ((NamedItem)item2).d1() == ((NamedItem)item).d1())
				{
					playlist = item2;
					break;
				}
			}
			if (playlist == null)
			{
				playlist = ((DeviceLibrary)destinationDevice.q()).p().Add(((NamedItem)item).d1());
			}
			foreach (PlaylistEntry item3 in item.g())
			{
				if (objectMap.TryGetValue(item3.s(), out var value))
				{
					playlist.g().Add(value);
				}
			}
			list.Add(playlist);
		}
		// The finally block makes sure the session helper call runs even if a d4 save throws.
		try
		{
			foreach (DevicePlaylist2 item4 in list)
			{
				((AsyncPlaylistHost)item4).d4(null, null);
			}
		}
		finally
		{
			if (destinationDevice.q() is DeviceSession)
			{
				DeviceSessionHelper.a((DeviceSession)destinationDevice.q(), null, null);
			}
		}
	}

	private void OnSyncEvent(object sender, TaskEventArgs3 args)
	{
		switch (args.e())
		{
		case SyncResult.Success:
			Complete(null);
			break;
		case SyncResult.Sync_Confirm:
		{
			// A confirm event is recorded only for a MediaItem2 while a target name is in use, and
			// it is stored under targetName.
			if (!(((ICancellable)args).a8() is MediaItem2 mediaItem) || (!useTargetName && string.IsNullOrEmpty(targetName)))
			{
				break;
			}
			string key = targetName;
			pendingExports.Add(new PendingExport(key, ((IItemIdentity)mediaItem).b()));
			break;
		}
		}
	}

	protected override void OnStateTextChanged(TaskEventArgs2 args)
	{
		// State-text updates are not passed on while currentStep holds the enum's zero value.
		if (currentStep != 0)
		{
			base.OnStateTextChanged(args);
		}
	}

	public override void ReleaseResources()
	{
		base.ReleaseResources();
		if (IConnectionOperation != null)
		{
			IConnectionOperation.n();
		}
	}

	/// <summary>
	/// Pending values are grouped into one playlist per distinct Name2. With no target name in use,
	/// only existing playlists whose d1() matches are used. A name with no match is not cached, so
	/// its values are not added.
	/// </summary>
	private void SaveToTargetPlaylists()
	{
		Dictionary<string, DevicePlaylist2> dictionary = new Dictionary<string, DevicePlaylist2>();
		foreach (PendingExport item in pendingExports)
		{
			DevicePlaylist2 playlist = null;
			if (!dictionary.ContainsKey(item.Name2))
			{
				if (!useTargetName && string.IsNullOrEmpty(targetName))
				{
					foreach (DevicePlaylist2 item2 in ((DeviceLibrary)destinationDevice.q()).p())
					{
						if (((NamedItem)item2).d1() == item.Name2)
						{
							playlist = item2;
							dictionary.Add(item.Name2, playlist);
							break;
						}
					}
				}
				else
				{
					// With a target name in use, a new playlist is added the first time each name
					// appears.
					playlist = ((DeviceLibrary)destinationDevice.q()).p().Add(item.Name2);
					dictionary.Add(item.Name2, playlist);
				}
			}
			else
			{
				dictionary.TryGetValue(item.Name2, out playlist);
			}
			if (playlist != null)
			{
				playlist.g().Add(item.Value);
			}
		}
		if (destinationDevice.q() is DeviceSession)
		{
			((DeviceSession)destinationDevice.q()).a();
		}
		try
		{
			foreach (DevicePlaylist2 value in dictionary.Values)
			{
				((AsyncPlaylistHost)value).d4(null, null);
			}
		}
		finally
		{
			if (destinationDevice.q() is DeviceSession)
			{
				DeviceSessionHelper.a((DeviceSession)destinationDevice.q(), null, null);
			}
		}
	}

	/// <summary>
	/// The task reports the source device as its device, even though it writes to the destination.
	/// </summary>
	Device3 IDeviceTask.GetDevice()
	{
		return sourceDevice;
	}

	int IDeviceTask.GetCompletedCount()
	{
		return currentStepIndex;
	}

	int ICountable.Length()
	{
		return itemCount;
	}

	public MediaCategoryType GetMediaCategory()
	{
		return mediaCategory;
	}
}
