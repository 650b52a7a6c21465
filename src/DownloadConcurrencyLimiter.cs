/*
 * Gates the launch of download tasks so that at most maxConcurrent download tasks are running or
 * paused at once, with a separate cap, maxAnalysing, on those still needing URL analysis. As a
 * listener on the task manager, it recounts tasks under the collection's read lock on every event.
 * For kind Quality0 it decides only on the event's own task. For the other handled kinds it scans
 * waiting tasks in list order and launches them until the cap fills. Raising the cap notifies the
 * manager so that waiting tasks get that scan.
 */
using ZALRELIN.TaskManagement;
using ZALRELIN.UI.Download;

public class DownloadConcurrencyLimiter : TaskEventListener
{
	public static readonly DownloadConcurrencyLimiter Instance = new DownloadConcurrencyLimiter();

	private int maxConcurrent;

	private int maxAnalysing;

	/// <summary>
	/// Counts download tasks that are running or paused; analysing gets those among them in the
	/// Analyse step or still needing URL analysis. With no manager attached both are zero.
	/// </summary>
	private int CountRunning(out int analysing)
	{
		int num = 0;
		analysing = 0;
		if (base.Manager() != null)
		{
			base.Manager().GetTasks().AcquireReadLock();
			try
			{
				foreach (TaskItem item in base.Manager().GetTasks())
				{
					DownloadTaskItem downloadItem = item as DownloadTaskItem;
					if (downloadItem != null && item.IsRunningOrPaused)
					{
						num++;
						if (downloadItem.GetCurrentStep() == DownloadTaskStep.Analyse || downloadItem.NeedAnalyseUrl)
						{
							analysing++;
						}
					}
				}
				return num;
			}
			finally
			{
				base.Manager().GetTasks().ReleaseReadLock();
			}
		}
		return num;
	}

	private bool CanStartMore(out int analysing)
	{
		int num = CountRunning(out analysing);
		return num < maxConcurrent;
	}

	protected override void OnEvent(TaskNotificationEventArgs e)
	{
		// While the application is busy no event launches anything.
		if (AppUtil.IsBusy)
		{
			return;
		}
		int analysing = 0;
		switch (e.GetKind())
		{
		case Quality.Quality0:
			{
				DownloadTaskItem downloadTaskItem = e.GetTask() as DownloadTaskItem;
				if (downloadTaskItem == null)
				{
					break;
				}
				// The task is launched only when under the overall cap and, if it needs analysis,
				// also under maxAnalysing; e.g. maxAnalysing 2 with 2 analysing leaves it waiting.
				// Handled is set whether or not it launched.
				if (CanStartMore(out analysing) && (!downloadTaskItem.NeedAnalyseUrl || analysing < maxAnalysing))
				{
					e.GetTask().Launch();
				}
				e.SetHandled(true);
				break;
			}
		case Quality.Quality1:
		case Quality.Quality3:
		case Quality.Quality4:
		{
			if (!CanStartMore(out analysing))
			{
				break;
			}
			// A snapshot array is iterated because Launch changes task state while looping.
			TaskItem[] array = Manager().GetTasks().ToArray();
			foreach (TaskItem taskItem in array)
			{
				// The counts are recomputed for each candidate and again after each launch, since
				// every launch raises them.
				if (taskItem is DownloadTaskItem downloadTaskItem2 && downloadTaskItem2.State == TaskState.Waiting && CanStartMore(out analysing) && (!downloadTaskItem2.NeedAnalyseUrl || analysing < maxAnalysing))
				{
					downloadTaskItem2.Launch();
					if (!CanStartMore(out analysing))
					{
						break;
					}
				}
			}
			break;
		}
		}
	}

	public int GetMaxConcurrent()
	{
		return maxConcurrent;
	}

	public void SetMaxConcurrent(int value)
	{
		if (value != maxConcurrent)
		{
			int num = maxConcurrent;
			maxConcurrent = value;
			// Only an increase triggers a rescan, because a lower cap never starts tasks; tasks
			// already above a lowered cap are not stopped here.
			if (value > num && base.Manager() != null)
			{
				base.Manager().Notify(null, Quality.Quality4);
			}
		}
	}

	public int RunningCount()
	{
		int analysing = 0;
		return CountRunning(out analysing);
	}

	public int WaitingAnalyseCount()
	{
		int analysing = 0;
		CountRunning(out analysing);
		return analysing;
	}
}
