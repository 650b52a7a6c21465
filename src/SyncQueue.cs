/*
 * Runs TrackSyncBatch objects one at a time for an owning control. ProcessNext takes the first
 * batch from the list and starts it. The batch's completion handler returns to the control's
 * thread through SafeInvoke, clears the running flag and starts the next batch. Stop blocks any
 * further starts and cancels the batch that is running.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using WUL.Ctrls;

public class SyncQueue
{
	public SyncQueue(GUserControl owner)
	{
		this.owner = owner;
		this.batches = new List<TrackSyncBatch>();
	}

	public List<TrackSyncBatch> Batches()
	{
		return this.batches;
	}

	public void ProcessNext()
	{
		// Callers can call ProcessNext at any time, because the running flag keeps a second batch
		// from starting while one is in flight.
		if (this.isStopped || this.isRunning || this.batches.Count == 0)
		{
			return;
		}
		this.isRunning = true;
		this.currentBatch = this.batches[0];
		this.batches.RemoveAt(0);
		this.currentBatch.Begin(this.owner, new TaskCompletedHandler(this.OnBatchCompleted));
	}

	private void OnBatchCompleted(object sender, TaskEventArgs3 args)
	{
		this.owner.SafeInvoke(new MethodInvoker(this.ResumeAfterBatch));
	}

	public bool IsRunning()
	{
		return this.isRunning;
	}

	public void Stop()
	{
		this.isStopped = true;
		if (this.currentBatch != null)
		{
			this.currentBatch.CancelCurrent();
		}
	}

	private void ResumeAfterBatch()
	{
		this.isRunning = false;
		this.ProcessNext();
	}

	private List<TrackSyncBatch> batches;

	private bool isRunning;

	private GUserControl owner;

	private bool isStopped;

	private TrackSyncBatch currentBatch;
}
