/*
 * Makes sure the LossLessCopy component is on disk and current, sharing progress through three
 * static flags. EnsureLossLessCopyPackageReady runs DownloadPackage directly when nothing is in
 * progress and nothing is ready. It waits through WaitForCompletion for up to 60000 ms when an
 * attempt is in progress. The component counts as present when LossLessCopy\CT_LossLessCopy.exe
 * exists; a ResPackageUpdateTask runs when it is missing or NeedsUpdate is true.
 */
using NewTunesGo;
using NewTunesGo.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.Common;

public static partial class EnvironmentCheck
{
	public static string lossLessCopyPackagePath;

	private static bool isCompleted = false;

	private static bool isReady = false;

	private static bool isDownloading = false;

	private static void DownloadPackage()
	{
		// Starts false, so any exception before the end leaves the component marked not ready.
		bool flag = false;
		try
		{
			string path = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "LossLessCopy");
			DirectoryInfo directoryInfo = new DirectoryInfo(path);
			if (directoryInfo.Exists)
			{
				string path2 = Path.Combine(path, "CT_LossLessCopy.exe");
				if (File.Exists(path2))
				{
					flag = true;
				}
			}
			if (!flag || EnvironmentCheck.NeedsUpdate())
			{
				Logger.b("lossLessCopyPackageDownloadTask start", ZALRELIN.Common.LogLevel.All);
				var stopwatch = System.Diagnostics.Stopwatch.StartNew();
				TaskControl task = null;
				task = new ResPackageUpdateTask(ResPackageType.LossLessCopyPackage);
				flag = task.c(60000);
				var timeSpan = stopwatch.ElapsedMilliseconds.ToString();
				string text = flag ? "success" : "Failure";
				Logger.b("lossLessCopyPackageDownloadTask_Completed" + text, ZALRELIN.Common.LogLevel.All);
				DataCollectLogger.WriteLog("LosslessCopyResComplete", new KeyValuePair<string, string>[]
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
		// Reached after the catch as well, so isCompleted always ends true and any waiter stops.
		EnvironmentCheck.isReady = flag;
		EnvironmentCheck.isCompleted = true;
		EnvironmentCheck.isDownloading = false;
	}

	public static bool EnsureLossLessCopyPackageReady()
	{
		if (!EnvironmentCheck.isDownloading && !EnvironmentCheck.isReady)
		{
			EnvironmentCheck.DownloadPackage();
		}
		else if (EnvironmentCheck.isDownloading && !EnvironmentCheck.isCompleted)
		{
			EnvironmentCheck.WaitForCompletion(60000);
		}
		return EnvironmentCheck.isReady;
	}

	/// <summary>
	/// Sleeps before its first check, so each wait lasts at least 500 ms. It checks only every 500
	/// ms, so it can run up to about 500 ms past timeout before returning.
	/// </summary>
	private static void WaitForCompletion(int timeout)
	{
		int tickCount = Environment.TickCount;
		do
		{
			Thread.Sleep(500);
		}
		while (!EnvironmentCheck.isCompleted && Environment.TickCount - tickCount < timeout);
	}
}
