/*
 * Makes sure the GNSDK component is on disk and current, sharing progress through three static
 * flags. EnsureGnsdkPackageReady runs DownloadPackage directly when nothing is in progress and
 * nothing is ready. It waits through WaitForCompletion for up to 60000 ms when an attempt is in
 * progress. The component counts as present when GNSDK\gnsdk_correlates.dll exists; a
 * ResPackageUpdateTask runs when it is missing or NeedsUpdate is true.
 */
using NewTunesGo;
using NewTunesGo.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.Common;

public static partial class GnsdkPackageTask
{
	public static string gnsdkPackagePath;

	private static bool isCompleted = false;

	private static bool isReady = false;

	private static bool isDownloading = false;

	private static void DownloadPackage()
	{
		// Starts false, so an exception before the end leaves the component marked not ready.
		bool flag = false;
		try
		{
			string path = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "GNSDK");
			DirectoryInfo directoryInfo = new DirectoryInfo(path);
			if (directoryInfo.Exists)
			{
				string path2 = Path.Combine(path, "gnsdk_correlates.dll");
				if (File.Exists(path2))
				{
					flag = true;
				}
			}
			if (!flag || GnsdkPackageTask.NeedsUpdate())
			{
				Logger.b("GNSDKPackageDownloadTask start", ZALRELIN.Common.LogLevel.All);
				var stopwatch = System.Diagnostics.Stopwatch.StartNew();
				TaskControl task = new ResPackageUpdateTask(ResPackageType.GNSDKPackage);
				flag = task.c(60000);
				var timeSpan = stopwatch.ElapsedMilliseconds.ToString();
				string text = flag ? "success" : "Failure";
				Logger.b("GNSDKPackageDownloadTask_Completed" + text, ZALRELIN.Common.LogLevel.All);
				DataCollectLogger.WriteLog("GNSDKResComplete", new KeyValuePair<string, string>[]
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
		// Runs after the catch too, so isCompleted always ends true and waiters stop.
		GnsdkPackageTask.isReady = flag;
		GnsdkPackageTask.isCompleted = true;
		GnsdkPackageTask.isDownloading = false;
	}

	public static bool EnsureGnsdkPackageReady()
	{
		if (!GnsdkPackageTask.isDownloading && !GnsdkPackageTask.isReady)
		{
			GnsdkPackageTask.DownloadPackage();
		}
		else if (GnsdkPackageTask.isDownloading && !GnsdkPackageTask.isCompleted)
		{
			GnsdkPackageTask.WaitForCompletion(60000);
		}
		return GnsdkPackageTask.isReady;
	}

	/// <summary>
	/// Sleeps before checking, so a wait lasts at least 500 ms and can overrun timeout by up to one
	/// 500 ms step.
	/// </summary>
	private static void WaitForCompletion(int timeout)
	{
		int tickCount = Environment.TickCount;
		do
		{
			Thread.Sleep(500);
		}
		while (!GnsdkPackageTask.isCompleted && Environment.TickCount - tickCount < timeout);
	}
}
