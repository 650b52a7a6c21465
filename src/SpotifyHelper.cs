/*
 * Reads the main window title of running processes named spotify through the Win32 GetWindowText
 * calls, and uses that title to tell whether Spotify is running and whether it shows a track.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

public static class SpotifyHelper
{
	[DllImport("user32", EntryPoint="GetWindowText")]
	private static extern int GetWindowText(IntPtr windowHandle, StringBuilder text, int maxCount);

	[DllImport("user32", EntryPoint="GetWindowTextLength")]
	private static extern int GetWindowTextLength(IntPtr windowHandle);

	/// <summary>
	/// Returns the title of the first spotify process that has a main window and a non-empty title,
	/// or an empty string when none has one; the bare title "Spotify" is replaced with "Spotify is
	/// stopped".
	/// </summary>
	public static string GetSpotifyTrackTitle()
	{
		string str = "";
		Process[] processesByName = Process.GetProcessesByName("spotify");
		if (processesByName != null && processesByName.Length > 0)
		{
			Process[] processArray = processesByName;
			for (int i = 0; i < processArray.Length; i++)
			{
				Process process = processArray[i];
				if (process.MainWindowHandle.ToInt32() != 0)
				{
					str = SpotifyHelper.GetWindowTitle(process.MainWindowHandle);
				}
				if (str != "")
				{
					break;
				}
			}
		}
		if (str == "Spotify")
		{
			str = "Spotify is stopped";
		}
		return str;
	}

	private static string GetWindowTitle(IntPtr windowHandle)
	{
		// The extra character leaves room for the terminating null that GetWindowText writes.
		int windowTextLength = SpotifyHelper.GetWindowTextLength(windowHandle) + 1;
		StringBuilder stringBuilder = new StringBuilder(windowTextLength);
		SpotifyHelper.GetWindowText(windowHandle, stringBuilder, windowTextLength);
		return stringBuilder.ToString();
	}

	public static bool IsSpotifyPlaying()
	{
		// Any title containing "spotify" in any case counts as not playing, which covers both
		// "Spotify" and "Spotify is stopped".
		return (!SpotifyHelper.IsSpotifyRunning() ? false : !SpotifyHelper.GetSpotifyTrackTitle().ToUpper().Contains("SPOTIFY"));
	}

	public static bool IsSpotifyRunning()
	{
		Process[] processesByName = Process.GetProcessesByName("spotify");
		if (processesByName != null && processesByName.Length > 0)
		{
			Process[] processArray = processesByName;
			for (int i = 0; i < processArray.Length; i++)
			{
				IntPtr mainWindowHandle = processArray[i].MainWindowHandle;
				if (mainWindowHandle.ToInt32() != 0)
				{
					return true;
				}
			}
		}
		return false;
	}
}
