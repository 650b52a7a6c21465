/*
 * Copies a list of track transfers to one device, then adds the copied items to a device playlist.
 * Begin drops items that are already done and picks a path by platform. For iOS or value 128,
 * TransferAll starts items in groups inside a device sync session. The session is committed when a
 * group's copies finish, and OnSessionReleased then starts the next group. Other platforms use
 * TransferNext, which copies one item at a time and chains through OnTransferCompleted. Copied
 * media items are collected in addedItems, and FinishBatch reports to the queue's handler and
 * writes them to the playlist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALRELIN.Common;
using ZALRELIN.Device;
using WUL.Ctrls;

public partial class TrackSyncBatch
{
	public TrackSyncBatch()
	{
		this.transfers = new List<TrackTransfer2>();
	}

	public TrackSyncBatch(Device3 device, Playlist2 playlist) : this()
	{
		this.device = device;
		this.playlist = playlist;
	}

	/// <summary>
	/// Shows the waiting status for every item not yet done; items already done keep their status.
	/// </summary>
	public void ReportPending()
	{
		foreach (TrackTransfer2 transfer in this.transfers)
		{
			if (!transfer.IsDone())
			{
				transfer.MarkWaiting();
			}
		}
	}

	/// <summary>
	/// The handler is kept for FinishBatch, and owner is used to bring every completion callback
	/// back to the control's thread.
	/// </summary>
	public void Begin(GUserControl owner, TaskCompletedHandler completedHandler)
	{
		this.owner = owner;
		this.completedHandler = completedHandler;
		this.RemoveFinished();
		this.StartTransfers();
	}

	private void StartTransfers()
	{
		MobilePlatformID platform = this.device.c().x();
		// Platforms other than iOS and value 128 read the storage sizes first and take the
		// one-at-a-time path.
		if (platform != MobilePlatformID.iOS && (int)platform != 128)
		{
			this.RefreshStorageInfo(this.device);
			this.TransferNext();
		}
		else
		{
			this.TransferAll();
		}
	}

	private void TransferNext()
	{
		if (this.isCancelled)
		{
			return;
		}
		// If the connection status is not Connected, every remaining item is reset and unmarked
		// busy. The batch is reported finished and the list is emptied, so nothing is retried.
		if (this.device.a().c() != DeviceConnectionStatus.Connected)
		{
			for (int i = 0; i < this.transfers.Count; i++)
			{
				this.currentTransfer = this.Transfers()[i];
				this.currentTransfer.ResetStatus();
				this.currentTransfer.SetItemBusy(false);
			}
			this.FinishBatch();
			this.transfers.Clear();
			return;
		}
		if (this.Transfers().Count == 0)
		{
			this.FinishBatch();
			return;
		}
		// Items leave the list as they start, so the list shrinks until the empty-list branch ends
		// the batch. A done item is skipped by recursing once more.
		this.currentTransfer = this.Transfers()[0];
		this.transfers.RemoveAt(0);
		if (!this.currentTransfer.IsDone())
		{
			this.currentTransfer.StartWithFile(this.owner, new TaskCompletedHandler(this.OnTransferCompleted), this.BuildTargetFolder(this.currentTransfer.TrackName(), this.device, true, 0L));
			return;
		}
		this.TransferNext();
	}

	private void OnTransferCompleted(object sender, TaskEventArgs3 args)
	{
		// The copy's media item is recorded once for the playlist step, and the next transfer
		// starts on the owner's thread.
		TrackTransfer2 item = sender as TrackTransfer2;
		if (item != null)
		{
			if (item.MediaItem() != null)
			{
				if (!this.addedItems.Contains(item.MediaItem()))
				{
					this.addedItems.Add(item.MediaItem());
				}
			}
		}
		this.owner.SafeInvoke(new MethodInvoker(this.ContinueWithNext));
	}

	private void TransferAll()
	{
		try
		{
			if (this.isCancelled)
			{
				return;
			}
			this.RemoveFinished();
			if (this.device.a().c() != DeviceConnectionStatus.Connected)
			{
				for (int i = 0; i < this.transfers.Count; i++)
				{
					this.currentTransfer = this.Transfers()[i];
					this.currentTransfer.ResetStatus();
					this.currentTransfer.SetItemBusy(false);
				}
				this.FinishBatch();
				this.transfers.Clear();
			}
			else
			{
				// With nothing left, an open session is committed, which does nothing when none is
				// open, and the batch is finished.
				if (this.Transfers().Count == 0)
				{
					this.CommitSyncSession(new TaskCompletedHandler(this.OnSessionReleased), this.device);
					this.FinishBatch();
				}
				// Single-step items start in groups of at most ten per session, and after every
				// tenth start the method returns to wait for the session to be released. Example:
				// with 25 items, items 1–10 run, then after release the count restarts at 0 and
				// items 11–20 run, then 21–25.
				for (int i = 0; i < this.transfers.Count; ++i)
				{
					this.currentTransfer = this.Transfers()[i];
					if (!this.currentTransfer.IsTwoStep())
					{
						this.OpenSyncSession(this.device);
						this.currentTransfer.Start(this.owner, new TaskCompletedHandler(this.OnIosTransferCompleted));
						this.currentTransfer.SetIsDone(true);
						this.startedCount++;
						if (this.startedCount % 10 == 0)
						{
							return;
						}
					}
					else
					{
						// A two-step item starts only when nothing else has started in the current
						// group. It always returns straight after, so it runs in a session of its
						// own.
						if (this.startedCount <= 0)
						{
							this.OpenSyncSession(this.device);
							this.currentTransfer.Start(this.owner, new TaskCompletedHandler(this.OnIosTransferCompleted));
							this.currentTransfer.SetIsDone(true);
						}
						return;
					}
				}
			}
		}
		finally
		{
			// Runs on every exit from the try, including the early returns, so each group that was
			// started gets committed once its copies have finished.
			this.CommitWhenCopied();
		}
	}

	/// <summary>
	/// Started items stay in the list, marked done, until their copy finishes, so the session is
	/// committed only when none of them is left.
	/// </summary>
	private void CommitWhenCopied()
	{
		if (this.syncSessionOpen && !this.transfers.Exists(t => t.IsDone()))
		{
			this.CommitSyncSession(new TaskCompletedHandler(this.OnSessionReleased), this.device);
		}
	}

	/// <summary>
	/// The queue's handler is called before the collected items are written to the playlist.
	/// </summary>
	private void FinishBatch()
	{
		if (this.completedHandler != null)
		{
			this.completedHandler(this, null);
		}
		this.AddItemsToPlaylist();
	}

	/// <summary>
	/// Walks backwards so that removing an item does not shift the indexes still to be checked.
	/// </summary>
	private void RemoveFinished()
	{
		for (int i = this.Transfers().Count - 1; i >= 0; i--)
		{
			if (this.transfers[i].IsDone())
			{
				this.transfers.Remove(this.Transfers()[i]);
			}
		}
	}

	/// <summary>
	/// The helper object carries the sender and this batch into a parameterless MethodInvoker, so
	/// the removal runs on the owner's thread.
	/// </summary>
	private void OnIosTransferCompleted(object sender, TaskEventArgs3 args)
	{
		BatchItemRemover remover = new BatchItemRemover();
		remover.item = sender;
		remover.batch = this;
		TrackTransfer2 item = remover.item as TrackTransfer2;
		if (item != null)
		{
			if (item.MediaItem() != null)
			{
				if (!this.addedItems.Contains(item.MediaItem()))
				{
					this.addedItems.Add(item.MediaItem());
				}
			}
		}
		this.owner.SafeInvoke(new MethodInvoker(remover.RemoveTransferAndResume));
	}

	/// <summary>
	/// Opens at most one session at a time; calls made while it is open do nothing.
	/// </summary>
	private void OpenSyncSession(Device3 targetDevice = null)
	{
		if (this.syncSessionOpen)
		{
			return;
		}
		if (targetDevice.q() is DeviceSession)
		{
			((DeviceSession)targetDevice.q()).a();
			this.syncSessionOpen = true;
		}
	}

	/// <summary>
	/// Acts only while the session is open and the device object is a DeviceSession; the handler is
	/// passed along to the helper call.
	/// </summary>
	private void CommitSyncSession(TaskCompletedHandler handler, Device3 targetDevice = null)
	{
		if (targetDevice.q() is DeviceSession && this.syncSessionOpen)
		{
			this.syncTask = DeviceSessionHelper.a((DeviceSession)targetDevice.q(), handler, null);
		}
	}

	public void OnSessionReleased(object sender, TaskEventArgs3 args)
	{
		this.syncSessionOpen = false;
		this.syncTask = null;
		// The next group counts its own starts, so a two-step item after a group can start.
		this.startedCount = 0;
		this.TransferAll();
	}

	public List<TrackTransfer2> Transfers()
	{
		return this.transfers;
	}

	public void CancelCurrent()
	{
		this.isCancelled = true;
		if (this.currentTransfer != null)
		{
			this.currentTransfer.Cancel();
		}
	}

	/// <summary>
	/// Finds a device playlist by name or creates it, using a different device object for iOS/128
	/// than for other platforms. An empty name gives null.
	/// </summary>
	private DevicePlaylist2 GetDevicePlaylist(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		DevicePlaylist2 devicePlaylist = MediaPathHelper.FindChildByName(name, this.device);
		if (devicePlaylist == null)
		{
			if (this.device.c().x() != MobilePlatformID.iOS && (int)this.device.c().x() != 128)
			{
				devicePlaylist = ((DeviceLibrary)this.device.n()).p().Add(name);
			}
			else
			{
				devicePlaylist = ((DeviceLibrary)this.device.q()).p().Add(name);
			}
		}
		return devicePlaylist;
	}

	private void AddItemsToPlaylist()
	{
		// Only playlists whose method_25 value is 3 or 4 are written to the device.
		if ((int)this.playlist.method_25() == 4 || (int)this.playlist.method_25() == 3)
		{
			DevicePlaylist2 devicePlaylist = this.GetDevicePlaylist(this.playlist.method_0());
			if (devicePlaylist != null)
			{
				this.AddItemsToDevicePlaylist(devicePlaylist);
			}
		}
	}

	private bool AddItemsToDevicePlaylist(DevicePlaylist2 devicePlaylist)
	{
		bool result = false;
		try
		{
			if (devicePlaylist == null)
			{
				result = false;
			}
			else
			{
				if (devicePlaylist.g() == null)
				{
					Logger.b("dvplaylist,items is null", ZALRELIN.Common.LogLevel.Info);
					result = false;
				}
				else
				{
					// Each collected item's identity is added unless an entry already holds an
					// equal one. result turns true only when something was added, and only then is
					// the playlist committed. Exceptions are logged and not rethrown.
					foreach (MediaItem2 mediaItem in this.addedItems)
					{
						bool flag = false;
						if (mediaItem != null)
						{
							if (((IItemIdentity)mediaItem).b() != null)
							{
								foreach (PlaylistEntry entry in (IEnumerable)devicePlaylist.g())
								{
									if (entry.s() != null && ((object)entry.s()).Equals(((IItemIdentity)mediaItem).b()))
									{
										flag = true;
										break;
									}
								}
								if (!flag && devicePlaylist.g() != null)
								{
									devicePlaylist.g().Add(((IItemIdentity)mediaItem).b());
									result = true;
								}
							}
						}
					}
					if (result)
					{
						((AsyncPlaylistHost)devicePlaylist).d4((CommitOptions)null, null).b(10000);
					}
				}
			}
		}
		catch (Exception exception)
		{
			Logger.a(exception);
		}
		return result;
	}

	/// <summary>
	/// Stores a storage size only when the device reports it; a missing one keeps the earlier
	/// value.
	/// </summary>
	private void RefreshStorageInfo(Device3 targetDevice)
	{
		BackgroundTask2 task = ((DeviceCapabilities)targetDevice.i()).f((TaskCompletedHandler)null, null);
		task.b(20000);
		if (targetDevice.i().al() != null)
		{
			this.firstStorageSize = targetDevice.i().al().b();
		}
		if (targetDevice.i().am() != null)
		{
			this.secondStorageSize = targetDevice.i().am().b();
		}
	}

	private void ContinueWithNext()
	{
		this.TransferNext();
	}

	private Device3 device;

	private GUserControl owner;

	private TaskCompletedHandler completedHandler;

	private bool isCancelled;

	private TrackTransfer2 currentTransfer;

	private int startedCount;

	private BackgroundTask2 syncTask;

	private Playlist2 playlist;

	private List<MediaItem2> addedItems = new List<MediaItem2>();

	private bool syncSessionOpen;

	private long secondStorageSize;

	private long firstStorageSize;

	private List<TrackTransfer2> transfers;

	/// <summary>
	/// Holds the finished item and its batch for the deferred call built in OnIosTransferCompleted.
	/// </summary>
	private sealed class BatchItemRemover
	{
		public void RemoveTransferAndResume()
		{
			this.batch.Transfers().Remove(this.item as TrackTransfer2);
			// While a session is still open, the last copy to finish commits it and
			// OnSessionReleased will resume the work, so it is not resumed here.
			if (!this.batch.syncSessionOpen)
			{
				this.batch.TransferAll();
			}
			else
			{
				this.batch.CommitWhenCopied();
			}
		}

		public object item;

		public TrackSyncBatch batch;
	}
}
