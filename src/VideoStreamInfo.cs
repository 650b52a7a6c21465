/*
 * Describes one media stream by its itag number. A static table of known itags is paired with
 * per-stream values such as URL, signature and title that callers fill in later. Entries are built
 * through the private full constructor, which sends every field through its setter. Other code can
 * only clone an entry, create an unknown itag with fixed defaults, or set the internal URL,
 * signature, title, description and encryption flag. The container enums drive VideoExtension and
 * AudioExtension, and ToString joins title, extension, container and resolution into one line.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class VideoStreamInfo
{
	/// <summary>
	/// One of the Density values; in the table, every Density2 entry has Quota3 audio and bitrate
	/// 0, and every Density1 entry has resolution 0.
	/// </summary>
	private Density delivery;

	/// <summary>
	/// Audio bitrate as listed in the table, 0 where an entry gives none.
	/// </summary>
	private int audioBitrate;

	private Quota audioContainer;

	private string url;

	private string signature;

	private int itag;

	private bool is3D;

	private bool isEncrypted;

	/// <summary>
	/// Printed by ToString with a p suffix; it is 0 for the Density1 entries and for itag 13.
	/// </summary>
	private int resolution;

	private string title;

	private Region videoContainer;

	private string description;

	/// <summary>
	/// Holds 43 entries, one per itag, in ascending itag order except 139 to 172, which follow 278
	/// at the end. Entries are shared instances, so setting URL or title on one changes it for
	/// every reader; the copy constructor gives a separate instance.
	/// </summary>
	internal static IEnumerable<VideoStreamInfo> KnownStreams = new List<VideoStreamInfo>
	{
		new VideoStreamInfo(5, Region.Region1, 240, false, Quota.Quota1, 64, Density.Density0),
		new VideoStreamInfo(6, Region.Region1, 270, false, Quota.Quota1, 64, Density.Density0),
		new VideoStreamInfo(13, Region.Region0, 0, false, Quota.Quota0, 0, Density.Density0),
		new VideoStreamInfo(17, Region.Region0, 144, false, Quota.Quota0, 24, Density.Density0),
		new VideoStreamInfo(18, Region.Region2, 360, false, Quota.Quota0, 96, Density.Density0),
		new VideoStreamInfo(22, Region.Region2, 720, false, Quota.Quota0, 192, Density.Density0),
		new VideoStreamInfo(34, Region.Region1, 360, false, Quota.Quota0, 128, Density.Density0),
		new VideoStreamInfo(35, Region.Region1, 480, false, Quota.Quota0, 128, Density.Density0),
		new VideoStreamInfo(36, Region.Region0, 240, false, Quota.Quota0, 38, Density.Density0),
		new VideoStreamInfo(37, Region.Region2, 1080, false, Quota.Quota0, 192, Density.Density0),
		new VideoStreamInfo(38, Region.Region2, 3072, false, Quota.Quota0, 192, Density.Density0),
		new VideoStreamInfo(43, Region.Region3, 360, false, Quota.Quota2, 128, Density.Density0),
		new VideoStreamInfo(44, Region.Region3, 480, false, Quota.Quota2, 128, Density.Density0),
		new VideoStreamInfo(45, Region.Region3, 720, false, Quota.Quota2, 192, Density.Density0),
		new VideoStreamInfo(46, Region.Region3, 1080, false, Quota.Quota2, 192, Density.Density0),
		new VideoStreamInfo(82, Region.Region2, 360, true, Quota.Quota0, 96, Density.Density0),
		new VideoStreamInfo(83, Region.Region2, 240, true, Quota.Quota0, 96, Density.Density0),
		new VideoStreamInfo(84, Region.Region2, 720, true, Quota.Quota0, 152, Density.Density0),
		new VideoStreamInfo(85, Region.Region2, 520, true, Quota.Quota0, 152, Density.Density0),
		new VideoStreamInfo(100, Region.Region3, 360, true, Quota.Quota2, 128, Density.Density0),
		new VideoStreamInfo(101, Region.Region3, 360, true, Quota.Quota2, 192, Density.Density0),
		new VideoStreamInfo(102, Region.Region3, 720, true, Quota.Quota2, 192, Density.Density0),
		new VideoStreamInfo(133, Region.Region2, 240, false, Quota.Quota3, 0, Density.Density2),
		new VideoStreamInfo(134, Region.Region2, 360, false, Quota.Quota3, 0, Density.Density2),
		new VideoStreamInfo(135, Region.Region2, 480, false, Quota.Quota3, 0, Density.Density2),
		new VideoStreamInfo(136, Region.Region2, 720, false, Quota.Quota3, 0, Density.Density2),
		new VideoStreamInfo(137, Region.Region2, 1080, false, Quota.Quota3, 0, Density.Density2),
		new VideoStreamInfo(138, Region.Region2, 2160, false, Quota.Quota3, 0, Density.Density2),
		new VideoStreamInfo(160, Region.Region2, 144, false, Quota.Quota3, 0, Density.Density2),
		new VideoStreamInfo(242, Region.Region3, 240, false, Quota.Quota3, 0, Density.Density2),
		new VideoStreamInfo(243, Region.Region3, 360, false, Quota.Quota3, 0, Density.Density2),
		new VideoStreamInfo(244, Region.Region3, 480, false, Quota.Quota3, 0, Density.Density2),
		new VideoStreamInfo(247, Region.Region3, 720, false, Quota.Quota3, 0, Density.Density2),
		new VideoStreamInfo(248, Region.Region3, 1080, false, Quota.Quota3, 0, Density.Density2),
		new VideoStreamInfo(264, Region.Region2, 1440, false, Quota.Quota3, 0, Density.Density2),
		new VideoStreamInfo(271, Region.Region3, 1440, false, Quota.Quota3, 0, Density.Density2),
		new VideoStreamInfo(272, Region.Region3, 2160, false, Quota.Quota3, 0, Density.Density2),
		new VideoStreamInfo(278, Region.Region3, 144, false, Quota.Quota3, 0, Density.Density2),
		new VideoStreamInfo(139, Region.Region2, 0, false, Quota.Quota0, 48, Density.Density1),
		new VideoStreamInfo(140, Region.Region2, 0, false, Quota.Quota0, 128, Density.Density1),
		new VideoStreamInfo(141, Region.Region2, 0, false, Quota.Quota0, 256, Density.Density1),
		new VideoStreamInfo(171, Region.Region3, 0, false, Quota.Quota2, 128, Density.Density1),
		new VideoStreamInfo(172, Region.Region3, 0, false, Quota.Quota2, 192, Density.Density1)
	};

	/// <summary>
	/// Used for an itag missing from the table: container Region4, which VideoExtension does not
	/// map, so it returns null; resolution 0, not 3D, audio Quota3 (AudioExtension also returns
	/// null), bitrate 0, Density0.
	/// </summary>
	internal VideoStreamInfo(int itag)
		: this(itag, Region.Region4, 0, false, Quota.Quota3, 0, Density.Density0)
	{
	}

	/// <summary>
	/// Copies only the seven table fields; URL, signature, title, description and the encryption
	/// flag start at their defaults in the copy.
	/// </summary>
	internal VideoStreamInfo(VideoStreamInfo other)
		: this(other.GetItag(), other.GetVideoContainer(), other.GetResolution(), other.GetIs3D(), other.GetAudioContainer(), other.GetAudioBitrate(), other.GetDelivery())
	{
	}

	/// <summary>
	/// These seven setters are private, so the table values are fixed once construction finishes.
	/// </summary>
	private VideoStreamInfo(int itag, Region videoContainer, int resolution, bool is3D, Quota audioContainer, int audioBitrate, Density delivery)
	{
		SetItag(itag);
		SetVideoContainer(videoContainer);
		SetResolution(resolution);
		SetIs3D(is3D);
		SetAudioContainer(audioContainer);
		SetAudioBitrate(audioBitrate);
		SetDelivery(delivery);
	}

	[CompilerGenerated]
	public Density GetDelivery()
	{
		return delivery;
	}

	[CompilerGenerated]
	private void SetDelivery(Density value)
	{
		delivery = value;
	}

	[CompilerGenerated]
	public int GetAudioBitrate()
	{
		return audioBitrate;
	}

	[CompilerGenerated]
	private void SetAudioBitrate(int value)
	{
		audioBitrate = value;
	}

	[CompilerGenerated]
	public string AudioExtension()
	{
		// Quota3 and any other value give null, so every Density2 entry, all of them Quota3, has
		// no audio extension.
		return GetAudioContainer() switch
		{
			Quota.Quota0 => ".aac", 
			Quota.Quota1 => ".mp3", 
			Quota.Quota2 => ".ogg", 
			_ => null, 
		};
	}

	[CompilerGenerated]
	public Quota GetAudioContainer()
	{
		return audioContainer;
	}

	[CompilerGenerated]
	private void SetAudioContainer(Quota value)
	{
		audioContainer = value;
	}

	[CompilerGenerated]
	public bool IsFlv()
	{
		// True only for Region1, the container that VideoExtension maps to .flv.
		return GetVideoContainer() == Region.Region1;
	}

	[CompilerGenerated]
	public string GetUrl()
	{
		return url;
	}

	[CompilerGenerated]
	internal void SetUrl(string value)
	{
		url = value;
	}

	[CompilerGenerated]
	public string GetSignature()
	{
		return signature;
	}

	[CompilerGenerated]
	internal void SetSignature(string value)
	{
		signature = value;
	}

	[CompilerGenerated]
	public int GetItag()
	{
		return itag;
	}

	[CompilerGenerated]
	private void SetItag(int value)
	{
		itag = value;
	}

	[CompilerGenerated]
	public bool GetIs3D()
	{
		return is3D;
	}

	[CompilerGenerated]
	private void SetIs3D(bool value)
	{
		is3D = value;
	}

	[CompilerGenerated]
	public bool GetIsEncrypted()
	{
		return isEncrypted;
	}

	[CompilerGenerated]
	internal void SetIsEncrypted(bool value)
	{
		isEncrypted = value;
	}

	[CompilerGenerated]
	public int GetResolution()
	{
		return resolution;
	}

	[CompilerGenerated]
	private void SetResolution(int value)
	{
		resolution = value;
	}

	[CompilerGenerated]
	public string GetTitle()
	{
		return title;
	}

	[CompilerGenerated]
	internal void SetTitle(string value)
	{
		title = value;
	}

	[CompilerGenerated]
	public string VideoExtension()
	{
		// Example: itag 43 has Region3 and yields .webm; itag 137 has Region2 and yields .mp4.
		return GetVideoContainer() switch
		{
			Region.Region0 => ".3gp", 
			Region.Region1 => ".flv", 
			Region.Region2 => ".mp4", 
			Region.Region3 => ".webm", 
			_ => null, 
		};
	}

	[CompilerGenerated]
	public Region GetVideoContainer()
	{
		return videoContainer;
	}

	[CompilerGenerated]
	private void SetVideoContainer(Region value)
	{
		videoContainer = value;
	}

	[CompilerGenerated]
	internal string GetDescription()
	{
		return description;
	}

	[CompilerGenerated]
	internal void SetDescription(string value)
	{
		description = value;
	}

	public override string ToString()
	{
		// Title and extension are concatenated directly, so a null title or extension drops out;
		// itag 22 titled clip gives Full Title: clip.mp4, Type: Region2, Resolution: 720p.
		return string.Format("Full Title: {0}, Type: {1}, Resolution: {2}p", new object[3]
		{
			GetTitle() + VideoExtension(),
			GetVideoContainer(),
			GetResolution()
		});
	}
}
