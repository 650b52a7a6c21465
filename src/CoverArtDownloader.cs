/*
 * Reads a track's tags from a file into a TrackInfo and, only when no embedded cover was found,
 * runs a CoverSearchJob whose cover files become the track's cover list. Progress from the search
 * job is rescaled into a band of this task's own progress, and 90 is reported once the search
 * succeeds.
 */
using System;
using System.ComponentModel;

public partial class CoverArtDownloader : BackgroundTask
{
	private string filePath;

	private TrackInfo trackInfo;

	private bool autoSave;

	private bool overwrite;

	private int searchCount;

	public CoverArtDownloader(string path, string coverPath = "", bool overwrite = false, int count = 1, bool autoSave = true)
	{
		this.filePath = path;
		this.trackInfo = new TrackInfo(path);
		this.trackInfo.SetCoverPath(coverPath);
		this.autoSave = autoSave;
		this.overwrite = overwrite;
		this.searchCount = count;
	}

	public TrackInfo GetTrackInfo()
	{
		return this.trackInfo;
	}

	public override void w()
	{
		base.w();
	}

	private bool SearchCovers()
	{
		bool flag;
		try
		{
			// The search runs only when the list is empty; a cover already saved by TrackInfo's
			// tag reading makes this method return true without searching.
			if (this.trackInfo.coverFiles.Count <= 0)
			{
				CoverSearchJob coverSearchJob = new CoverSearchJob(this.trackInfo.GetArtist(), this.trackInfo.GetAlbum(), this.trackInfo.GetTitle(), this.trackInfo.GetCoverPath(), this.searchCount, true);
				coverSearchJob.AddProgressChanged(new ProgressChangedEventHandler(this.OnSearchProgress));
				coverSearchJob.Run();
				if (!coverSearchJob.IsSucceeded())
				{
					// A failed job logs an event and returns false, leaving coverFiles empty.
					DataCollectLogger.LogEmptyEvent("YouTube_CoverFailed");
					flag = false;
					return flag;
				}
				else
				{
					this.trackInfo.coverFiles = coverSearchJob.GetCoverFiles();
					base.ReportProgress(90);
				}
			}
			return true;
		}
		catch (Exception exception)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("Query Cover exception:{0}", exception));
		}
		return false;
	}

	private void OnSearchProgress(object sender, ProgressChangedEventArgs e)
	{
		// Integer arithmetic maps 0–100 onto 60–80, e.g. 50 → 50*20/100+60 = 70.
		base.ReportProgress(e.ProgressPercentage * 20 / 100 + 60);
	}

	private void OnMatchProgress(object sender, ProgressChangedEventArgs e)
	{
		// Maps 0–100 onto 40–60, e.g. 100 → 60.
		base.ReportProgress(e.ProgressPercentage * 20 / 100 + 40);
	}

	private void OnPrepareProgress(object sender, ProgressChangedEventArgs e)
	{
		// Maps 0–100 onto 5–25.
		base.ReportProgress(e.ProgressPercentage * 20 / 100 + 5);
	}
}
