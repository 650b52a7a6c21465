/*
 * Makes sure the DownloadRes component is on disk and current, sharing progress through three
 * static flags. EnsureDownloadPackageReady runs DownloadPackage itself when nothing is in progress
 * and nothing is ready. It polls instead while another thread's attempt is running.
 * DownloadPackage counts the component as present when DownloadRes\PlayAndDownload.dll exists, and
 * runs a ResPackageUpdateTask when the file is missing or NeedsUpdate is true.
 */
using NewTunesGo;
using NewTunesGo.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.Common;

public static partial class ComponentChecker
{
	public static string downloadPackagePath;

	private static bool isCompleted = false;

	private static bool isReady = false;

	private static bool isDownloading = false;

	private static void DownloadPackage()
	{
		// Starts false, so an exception anywhere in the try block leaves the component marked not
		// ready.
		bool flag = false;
		try
		{
			string path = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DownloadRes");
			DirectoryInfo directoryInfo = new DirectoryInfo(path);
			if (directoryInfo.Exists)
			{
				string path2 = Path.Combine(path, "PlayAndDownload.dll");
				if (File.Exists(path2))
				{
					flag = true;
				}
			}
			if (!flag || ComponentChecker.NeedsUpdate())
			{
				Logger.b("downloadPackageDownloadTask start", ZALRELIN.Common.LogLevel.All);
				var stopwatch = System.Diagnostics.Stopwatch.StartNew();
				// Clearing isCompleted and setting isDownloading is what sends concurrent callers
				// of EnsureDownloadPackageReady into the polling branch rather than starting a
				// second task.
				isCompleted = false;
				isDownloading = true;
				TaskControl task = new ResPackageUpdateTask(ResPackageType.DownloadPackage);
				flag = task.c(120000);
				var timeSpan = stopwatch.ElapsedMilliseconds.ToString();
				string text = flag ? "success" : "Failure";
				Logger.b("downloadPackageDownloadTask_Completed" + text, ZALRELIN.Common.LogLevel.All);
				DataCollectLogger.WriteLog("downloadrescomplete", new KeyValuePair<string, string>[]
				{
					DataCollectLogger.MakePair("Install_State", text),
					DataCollectLogger.MakePair("UseTime", timeSpan)
				});
			}
		}
		catch (Exception ex)
		{
			Logger.a(ex);
		}
		// These run after the catch too, so waiters always see isCompleted turn true and stop
		// polling.
		ComponentChecker.isReady = flag;
		ComponentChecker.isCompleted = true;
		ComponentChecker.isDownloading = false;
	}

	public static bool EnsureDownloadPackageReady()
	{
		if (!ComponentChecker.isDownloading && !ComponentChecker.isReady)
		{
			ComponentChecker.DownloadPackage();
		}
		else if (ComponentChecker.isDownloading && !ComponentChecker.isCompleted)
		{
			int tickCount = Environment.TickCount;
			while (ComponentChecker.isDownloading)
			{
				// Polling ends on completion, when AppUtil.IsBusy is set, or after 120000 ms; in
				// the two early exits the caller gets whatever isReady holds at that moment.
				if (ComponentChecker.isCompleted || AppUtil.IsBusy || Environment.TickCount - tickCount >= 120000)
				{
					break;
				}
				Thread.Sleep(10);
			}
		}
		return ComponentChecker.isReady;
	}

	private static void WaitForCompletion(int timeout)
	{
		int tickCount = Environment.TickCount;
		do
		{
			Thread.Sleep(500);
		}
		while (!ComponentChecker.isCompleted && Environment.TickCount - tickCount < timeout);
	}
}
