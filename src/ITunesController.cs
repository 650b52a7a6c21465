/*
 * Wraps one iTunes COM application object, created in the constructor, and exposes the library XML
 * path, the library's Music playlist and the browser window's mini-player, maximized, minimized
 * and visible states. Each getter and setter goes through that single object.
 */
using System;
using System.Collections;
using iTunesLib;

public class ITunesController : IDisposable
{
	private iTunesAppClass iTunesApp;

	public ITunesController()
	{
		iTunesApp = new iTunesAppClass();
	}

	public iTunesAppClass GetITunesApp()
	{
		return iTunesApp;
	}

	/// <summary>
	/// Walks the library source's playlists and returns the first user playlist whose special kind
	/// is Music, or null if none matches. The finally block disposes the enumerator when it
	/// supports IDisposable, on both the early return and the fall-through.
	/// </summary>
	public IITPlaylist FindSpecialPlaylist()
	{
		IEnumerator enumerator = iTunesApp.LibrarySource.Playlists.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				IITPlaylist iITPlaylist = (IITPlaylist)enumerator.Current;
				IITUserPlaylist iITUserPlaylist = iITPlaylist as IITUserPlaylist;
				if (iITUserPlaylist != null && iITUserPlaylist.SpecialKind == ITUserPlaylistSpecialKind.ITUserPlaylistSpecialKindMusic)
				{
					return iITPlaylist;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return null;
	}

	public string GetLibraryXmlPath()
	{
		return iTunesApp.LibraryXMLPath;
	}

	public bool GetMiniPlayer()
	{
		return iTunesApp.BrowserWindow.MiniPlayer;
	}

	public void SetMiniPlayer(bool miniPlayer)
	{
		iTunesApp.BrowserWindow.MiniPlayer = miniPlayer;
	}

	public bool IsMaximized()
	{
		return iTunesApp.BrowserWindow.Maximized;
	}

	public bool IsMinimized()
	{
		return iTunesApp.BrowserWindow.Minimized;
	}

	public bool IsVisible()
	{
		return iTunesApp.BrowserWindow.Visible;
	}

	public void SetVisible(bool visible)
	{
		iTunesApp.BrowserWindow.Visible = visible;
	}

	void IDisposable.Dispose()
	{
		iTunesApp = null;
		GC.SuppressFinalize(this);
	}
}
