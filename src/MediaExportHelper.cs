/*
 * Opens modal MediaOperationForm dialogs to export device media. The targets are selected items to
 * the iTunes library or a folder, playlists to a folder, or a whole category to the PC; one dialog
 * instead copies music between two devices. Item and playlist exports first go through ApplyQuota,
 * which consults the trial quota under the "DropFilesToAndroid" key and can shorten the list. Each
 * MediaOperationForm gets OnOperationFormClosed, which charges the task's processed count under
 * that same key once the dialog closes. The remaining members return localized label texts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;
using WUL.Localization;

public static class MediaExportHelper
{
	// Methods
	public static DialogResult ExportItems(IWin32Window owner, Device3 device, ICollection items)
	{
		ArrayList arrayList;
		if (MediaExportHelper.ApplyQuota(owner, new ArrayList(items), out arrayList) != DialogResult.Cancel)
		{
			// Abort, distinct from Cancel, tells the caller that the quota step passed but
			// BatchExportTask.HasEnoughDiskSpace rejected the iTunes library location.
			if (!BatchExportTask.HasEnoughDiskSpace(owner, ITunesLibraryHelper.LibraryPath(), items))
			{
				return DialogResult.Abort;
			}
			using (ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia.MediaOperationForm mediaOperationForm = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia.MediaOperationForm(new ExportToiTunesTask(owner, device, arrayList), ToggleState.On))
			{
				// The handler is attached before ShowDialog so that the charge happens on close.
				// The using block disposes the form after the dialog returns.
				mediaOperationForm.FormClosed += new FormClosedEventHandler(MediaExportHelper.OnOperationFormClosed);
				return mediaOperationForm.ShowDialog(owner);
			}
		}
		return DialogResult.Cancel;
	}

	public static DialogResult ExportItemsToFolder(IWin32Window owner, Device3 device, IList items, string folder)
	{
		ArrayList arrayList;
		if (MediaExportHelper.ApplyQuota(owner, new ArrayList(items), out arrayList) != DialogResult.Cancel)
		{
			using (ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia.MediaOperationForm mediaOperationForm = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia.MediaOperationForm(new ExportItem(owner, device, arrayList, folder, false), ToggleState.On))
			{
				mediaOperationForm.FormClosed += new FormClosedEventHandler(MediaExportHelper.OnOperationFormClosed);
				return mediaOperationForm.ShowDialog(owner);
			}
		}
		return DialogResult.Cancel;
	}

	public static DialogResult ExportPlaylists(IWin32Window owner, Device3 device, IList playlists, string folder)
	{
		ArrayList arrayList;
		if (MediaExportHelper.ApplyQuota(owner, new ArrayList(MediaExportHelper.CollectPlaylistItems(device, playlists, true)), out arrayList) != DialogResult.Cancel)
		{
			// Here the list holds ExportTarget pairs from CollectPlaylistItems(..., true), and
			// ExportItem gets true as its last argument. ExportItemsToFolder instead passes plain
			// items with false.
			using (ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia.MediaOperationForm mediaOperationForm = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia.MediaOperationForm(new ExportItem(owner, device, arrayList, folder, true), ToggleState.On))
			{
				mediaOperationForm.FormClosed += new FormClosedEventHandler(MediaExportHelper.OnOperationFormClosed);
				return mediaOperationForm.ShowDialog(owner);
			}
		}
		return DialogResult.Cancel;
	}

	public static DialogResult ShowSmartExportToItunes(IWin32Window owner, Device3 device, MediaCategoryType mediaCategory)
	{
		using (ZALRELIN.UI.DeviceResources.Medias.CopyToTunes.SmartExportToItunesForm smartExportToItunesForm = new ZALRELIN.UI.DeviceResources.Medias.CopyToTunes.SmartExportToItunesForm(device, false))
		{
			// This dialog has no quota check and no processed-count charge attached. Its result is
			// read from the form after ShowDialog returns.
			smartExportToItunesForm.ShowDialog(owner);
			return smartExportToItunesForm.DialogResult;
		}
	}

	public static DialogResult ExportCategory(IWin32Window owner, Device3 device, MediaCategoryType mediaCategory)
	{
		using (ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia.MediaOperationForm mediaOperationForm = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia.MediaOperationForm(new ExportAllMediasToPCTask(owner, device, mediaCategory), ToggleState.On))
		{
			mediaOperationForm.FormClosed += new FormClosedEventHandler(MediaExportHelper.OnOperationFormClosed);
			mediaOperationForm.ShowDialog(owner);
			return mediaOperationForm.DialogResult;
		}
	}

	public static DialogResult DropFilesToDevice(IWin32Window owner, Device3 sourceDevice, Device3 destinationDevice)
	{
		int allowedCount;
		// Requests a single unit under the OneKeyDeviceToDevice trial type. The allowedCount
		// returned is passed to DeviceMediaExportTask, which is built for MediaCategoryType.Music.
		if (!RegistrationManager.TryConsumeQuota("DropFilesToAndroid", 1, out allowedCount, owner, TrialType.OneKeyDeviceToDevice, false))
		{
			return DialogResult.Cancel;
		}
		using (ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia.MediaOperationForm mediaOperationForm = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia.MediaOperationForm(new DeviceMediaExportTask(owner, sourceDevice, destinationDevice, allowedCount, MediaCategoryType.Music), ToggleState.On))
		{
			mediaOperationForm.FormClosed += new FormClosedEventHandler(MediaExportHelper.OnOperationFormClosed);
			mediaOperationForm.ShowDialog(owner);
			return mediaOperationForm.DialogResult;
		}
	}

	/// <summary>
	/// Requests items.Count units under ExportDeviceToPc. If the request is refused, allowedItems
	/// stays empty. Otherwise it is a copy of items, cut to the first allowedCount entries when the
	/// user is unregistered and the list is at least that long. For example, 12 items with
	/// allowedCount 5 keep items 0 to 4.
	/// </summary>
	private static DialogResult ApplyQuota(IWin32Window owner, ArrayList items, out ArrayList allowedItems)
	{
		DialogResult dialogResult = DialogResult.Cancel;
		allowedItems = new ArrayList();
		int allowedCount;
		if (RegistrationManager.TryConsumeQuota("DropFilesToAndroid", items.Count, out allowedCount, owner, TrialType.ExportDeviceToPc, false))
		{
			allowedItems = new ArrayList(items);
			if (!RegistrationManager.IsRegistered() && allowedItems.Count >= allowedCount)
			{
				allowedItems = allowedItems.GetRange(0, allowedCount);
				dialogResult = DialogResult.OK;
			}
		}
		else
		{
			dialogResult = DialogResult.Cancel;
		}
		return dialogResult;
	}

	private static ICollection CollectPlaylistItems(Device3 device, IList playlists, bool withPlaylist = false)
	{
		// Indexes every device media item by its b() value for lookup. SortedList.Add throws
		// ArgumentException, or ArgumentNullException for a null key, on a duplicate key; that
		// exception is swallowed, so the first item with a given key is kept.
		SortedList<object, MediaItem2> sortedList = new SortedList<object, MediaItem2>(((ICollection)device.q().n()).Count);
		foreach (MediaItem2 mediaItem in (IEnumerable)device.q().n())
		{
			try
			{
				sortedList.Add(((IItemIdentity)mediaItem).b(), mediaItem);
			}
			catch (ArgumentException)
			{
			}
		}
		// The cast requires a List<DevicePlaylist2>; any other IList implementation throws
		// InvalidCastException.
		List<DevicePlaylist2> list = (List<DevicePlaylist2>)playlists;
		// Without withPlaylist, the result is a flat list of matched items. An item appears once
		// per playlist entry that names it, and entries with no matching key are skipped.
		if (!withPlaylist)
		{
			List<MediaItem2> list2 = new List<MediaItem2>();
			foreach (DevicePlaylist2 playlist in list)
			{
				foreach (IItemIdentity entry in playlist.g())
				{
					MediaItem2 item;
					if (sortedList.TryGetValue(entry.b(), out item))
					{
						list2.Add(item);
					}
				}
			}
			return list2;
		}
		// With withPlaylist, each match is paired with its playlist. Items whose IDeviceTransfer
		// i() equals EntryStatus.Deleted are left out.
		List<ExportTarget> list3 = new List<ExportTarget>();
		foreach (DevicePlaylist2 playlist in list)
		{
			foreach (IItemIdentity entry in playlist.g())
			{
				MediaItem2 item;
				if (sortedList.TryGetValue(entry.b(), out item))
				{
					ExportTarget target = new ExportTarget(item, playlist);
					if (target.Item != null && ((IDeviceTransfer)target.Item).i() != EntryStatus.Deleted)
					{
						list3.Add(target);
					}
				}
			}
		}
		return list3;
	}

	private static void OnOperationFormClosed(object sender, FormClosedEventArgs e)
	{
		ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia.MediaOperationForm mediaOperationForm = sender as ZALRELIN.UI.DeviceResources.MediaAndPlaylist.ExportMedia.MediaOperationForm;
		if (mediaOperationForm != null)
		{
			// Charges the count the task reports as processed, not the count that ApplyQuota
			// allowed up front.
			RegistrationManager.ConsumeCount("DropFilesToAndroid", mediaOperationForm.Task.GetProcessedCount());
		}
	}

	/// <summary>
	/// Both label getters return fixed MediaConstants texts: primary is the exporting text,
	/// secondary is the importing text.
	/// </summary>
	public static string GetPrimaryLabelText()
	{
		string result = string.Empty;
		result = MediaConstants.ExportingMediasText;
		return result;
	}

	public static string GetSecondaryLabelText()
	{
		string result = string.Empty;
		result = MediaConstants.ImportingMediasText;
		return result;
	}

	public static string GetMediaTypeLabel(string fileName)
	{
		string result = string.Empty;
		// Path.GetExtension keeps the dot, as in ".mp3".
		string extension = Path.GetExtension(fileName);
		if (MediaExtensions.IsAudioExtension(extension))
		{
			result = ML.GetText("INF_Music", "Music");
		}
		// Since this check runs second, an extension passing both checks ends as Video. One
		// passing neither returns the empty string.
		if (MediaExtensions.smethod_13(extension))
		{
			result = ML.GetText("INF_Video", "Video");
		}
		return result;
	}
}
