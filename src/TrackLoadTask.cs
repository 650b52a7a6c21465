/*
 * Background task that passes SpotifyTrack objects one at a time to the TrackLoaded delegate. The
 * tracks come either from a list given at construction or from TrackLoader for a URL. Execute
 * returns false only when cl() returns true before every track has been passed on.
 */
using System;
using System.Collections.Generic;

public class TrackLoadTask : BackgroundTask
{
	private string url;

	private List<SpotifyTrack> tracks;

	private bool useGivenTracks;

	public ObjectActionHandler TrackLoaded = null;

	public TrackLoadTask(string url)
	{
		this.url = url;
	}

	public TrackLoadTask(List<SpotifyTrack> tracks, bool useGivenTracks)
	{
		this.tracks = tracks;
		this.useGivenTracks = useGivenTracks;
	}

	protected override bool Execute(object state)
	{
		if (useGivenTracks)
		{
			return ReportTracks(tracks);
		}
		return LoadTracks();
	}

	private bool LoadTracks()
	{
		List<SpotifyTrack> list = new List<SpotifyTrack>();
		// Only URLs containing playlist go through GetTracks; album and artist URLs go to
		// LoadSingleTrack here.
		if (url.Contains("playlist"))
		{
			TrackLoader.GetTracks(list, url);
		}
		else
		{
			TrackLoader.LoadSingleTrack(list, url);
		}
		if (list.Count == 0)
		{
			return true;
		}
		ReportTracks(list);
		return true;
	}

	private bool ReportTracks(List<SpotifyTrack> trackList)
	{
		foreach (SpotifyTrack item in trackList)
		{
			if (cl())
			{
				return false;
			}
			if (TrackLoaded != null)
			{
				TrackLoaded(item);
			}
		}
		return true;
	}
}
