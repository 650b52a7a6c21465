/*
 * Runs a collection of IBatchExportItem exports in sequence on a thread-pool thread and reports
 * overall percent progress. Start queues ExportItems, and each item receives this task so it can
 * call ReportItemProgress partway through. Completed is raised from the a override after the base
 * handling. HasEnoughDiskSpace is a separate pre-check against the items' NeedSize.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using WUL.Localization;

public class BatchExportTask : BackgroundTask
{
	private int totalCount;

	private int processedCount;

	public event EventHandler Completed;

	public BatchExportTask(bool isAsync, object state, AsyncCallback callback)
	{
	}

	public void Start(ICollection items)
	{
		ThreadPool.QueueUserWorkItem(ExportItems, items);
	}

	protected void ExportItems(object state)
	{
		ICollection collection;
		bool flag;
		// When state is not a collection, the loop is skipped and m receives false.
		if (flag = (collection = state as ICollection) != null)
		{
			totalCount = collection.Count;
			processedCount = 0;
			foreach (IBatchExportItem item in collection)
			{
				// An item's exception is traced and the run moves on to the next item.
				try
				{
					item.Execute(this);
				}
				catch (System.Exception obj)
				{
					Trace.TraceError($"Batch Export  Task Error:{obj}");
				}
				// cl() is checked after each item; when it returns true the loop stops, that item
				// is not counted and m receives false.
				if (cl())
				{
					flag = false;
					break;
				}
				processedCount++;
				// Integer percent: after 3 of 4 items, 300 / 4 = 75.
				ReportProgress(processedCount * 100 / totalCount);
			}
		}
		m(flag);
	}

	protected override void a(TaskEventArgs3 e)
	{
		base.a(e);
		OnCompleted();
	}

	protected virtual void OnCompleted()
	{
		EventHandler handler = Completed;
		if (handler != null)
		{
			handler(this, EventArgs.Empty);
		}
	}

	public void ReportItemProgress(int progress)
	{
		// Blends the current item's 0–100 progress into the overall figure: with 1 of 4 done and
		// the item at 50, (100 + 50) / 4 = 37.
		ReportProgress((processedCount * 100 + progress) / totalCount);
	}

	public static bool HasEnoughDiskSpace(IWin32Window owner, string path, ICollection items)
	{
		long num = 0L;
		try
		{
			System.IO.DriveInfo driveInfo = new System.IO.DriveInfo(Path.GetPathRoot(path));
			num = driveInfo.AvailableFreeSpace;
		}
		catch (System.Exception e)
		{
			Trace.WriteLine($"Batch Export, DriveInfo actor Exception, Path:{path} , Exception:{e.Message}");
			// If the drive cannot be queried, the check passes and the export is not blocked.
			return true;
		}
		long num2 = 0L;
		foreach (IBatchExportItem item in items)
		{
			num2 += item.NeedSize;
		}
		bool result;
		if (!(result = num >= num2))
		{
			MessageBoxHelper.Show(owner, ML.GetText("INF_DiskSpace", "The selected disk has no enough space! Please select another disk."));
		}
		return result;
	}

	public int TotalCount
	{
		get
		{
			return totalCount;
		}
	}

	public int ProcessedCount
	{
		get
		{
			return processedCount;
		}
	}
}
