/*
 * Holds one track's metadata and its candidate cover image files. It can be filled from an iTunes
 * item, an iTunes track or a media file. From a file it reads the tags and caches the first
 * embedded picture as a JPEG in the artwork cache directory. Helpers report whether the required
 * fields are filled, compare two tracks field by field, and load a cover image from a directory.
 */
using Syromex.iTunes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ZALRELIN.Common;

public class TrackInfo
{
	private int trackId;

	private string artist;

	private string filePath;

	private ItemSource itemSource;

	private string title = string.Empty;

	private string albumArtist = string.Empty;

	private string album = string.Empty;

	private string trackNumber = string.Empty;

	private string genre = string.Empty;

	private string year = string.Empty;

	/// <summary>
	/// CoverArtDownloader fills this list only when it is still empty after construction.
	/// </summary>
	public List<string> coverFiles = new List<string>();

	private string coverPath = string.Empty;

	public TrackInfo()
	{
	}

	public TrackInfo(ItunesMediaItem itunesMediaItem)
	{
		this.trackId = itunesMediaItem.TrackID;
		this.title = itunesMediaItem.MediaName;
		this.artist = itunesMediaItem.Artist;
		this.album = itunesMediaItem.Album;
		this.genre = itunesMediaItem.Genre;
		this.year = itunesMediaItem.Year;
		this.trackNumber = itunesMediaItem.TrackNumber;
	}

	public TrackInfo(string path)
	{
		this.filePath = path;
		this.ReadTags(path);
	}

	/// <summary>
	/// Sets nothing, so artist and filePath stay null while the other text fields stay empty
	/// strings.
	/// </summary>
	public TrackInfo(DeviceTrack deviceTrack)
	{
	}

	public TrackInfo(ItunesTrack itunesTrack)
	{
		this.filePath = itunesTrack.GetDescription();
		this.trackId = itunesTrack.GetId();
		this.title = itunesTrack.GetTitle();
		this.artist = itunesTrack.GetFormat();
		this.album = itunesTrack.GetGenre();
		this.genre = itunesTrack.GetAlbum();
		// A zero source value becomes an empty string, so the completeness checks treat it as
		// missing.
		this.year = (itunesTrack.GetVolume() == 0 ? "" : itunesTrack.GetVolume().ToString());
		this.trackNumber = (itunesTrack.GetDiscNumber() == 0 ? "" : itunesTrack.GetDiscNumber().ToString());
	}

	private void ReadTags(string path)
	{
		try
		{
			ArtworkWriter media = ArtworkWriter.a(path);
			MediaTags tags = media.d();
			// SaveArtwork names the cache file after trackId, which is 0 at this point, giving
			// "0.jpg".
			this.trackId = 0;
			this.title = tags.e();
			this.artist = tags.GetArtist();
			this.album = tags.p();
			this.genre = tags.GetGenre();
			this.year = (tags.l() == 0 ? "" : tags.l().ToString());
			this.trackNumber = (tags.m() == 0 ? "" : tags.m().ToString());
			string str = this.SaveArtwork(media);
			// The path is added only if a file is there. Without an embedded picture the list
			// stays empty, which lets CoverArtDownloader search.
			if (File.Exists(str))
			{
				this.coverFiles.Add(str);
			}
		}
		catch (Exception exception)
		{
			// On any failure, the fields not yet assigned keep their defaults and no cover is
			// added.
			Logger.b(string.Concat("CreateTagFile Error", exception.Message), ZALRELIN.Common.LogLevel.Error);
		}
	}

	private string SaveArtwork(ArtworkWriter media)
	{
		string str;
		string str1 = Path.Combine(AppUtil.ArtworkCacheDirectory(), string.Concat(this.GetTrackId(), ".jpg"));
		try
		{
			// An existing cache file is reused as is and never rewritten.
			if (!File.Exists(str1))
			{
				if (media != null && media.d().s().Length != 0)
				{
					// Only the first embedded picture is used.
					IPicture picture = media.d().s()[0];
					byte[] numArray = picture.d().h();
					if (numArray != null && numArray.Length > 0)
					{
						using (MemoryStream memoryStream = new MemoryStream(numArray))
						{
							using (Image image = Image.FromStream(memoryStream))
							{
								image.Save(str1);
							}
						}
					}
				}
			}
			str = str1;
		}
		catch
		{
			// The path is returned even after a failure; callers must check that the file exists.
			str = str1;
		}
		return str;
	}

	public int GetTrackId()
	{
		return this.trackId;
	}

	public void SetTrackId(int value)
	{
		this.trackId = value;
	}

	public string GetTitle()
	{
		return this.title;
	}

	public void SetTitle(string value)
	{
		this.title = value;
	}

	public string GetAlbumArtist()
	{
		return this.albumArtist;
	}

	public void SetAlbumArtist(string value)
	{
		this.albumArtist = value;
	}

	public string GetArtist()
	{
		return this.artist;
	}

	public void SetArtist(string value)
	{
		this.artist = value;
	}

	public string GetAlbum()
	{
		return this.album;
	}

	public void SetAlbum(string value)
	{
		this.album = value;
	}

	public string GetTrackNumber()
	{
		return this.trackNumber;
	}

	public void SetTrackNumber(string value)
	{
		this.trackNumber = value;
	}

	public string GetGenre()
	{
		return this.genre;
	}

	public void SetGenre(string value)
	{
		this.genre = value;
	}

	public string GetYear()
	{
		return this.year;
	}

	public void SetYear(string value)
	{
		this.year = value;
	}

	public bool IsComplete()
	{
		// Requires title, artist, album, track number and genre; year is not required here.
		return !string.IsNullOrEmpty(this.GetTitle()) && !string.IsNullOrEmpty(this.GetArtist()) && !string.IsNullOrEmpty(this.GetAlbum()) && !string.IsNullOrEmpty(this.GetTrackNumber()) && !string.IsNullOrEmpty(this.GetGenre());
	}

	public string GetCoverPath()
	{
		return this.coverPath;
	}

	public void SetCoverPath(string value)
	{
		this.coverPath = value;
	}

	public bool IsIncomplete()
	{
		// Checks the same five fields as IsComplete, so it always returns the opposite.
		return string.IsNullOrEmpty(this.GetTitle()) || string.IsNullOrEmpty(this.GetArtist()) || string.IsNullOrEmpty(this.GetAlbum()) || string.IsNullOrEmpty(this.GetGenre()) || string.IsNullOrEmpty(this.GetTrackNumber());
	}

	public TrackInfo Clone()
	{
		// Shallow copy: the clone shares the same coverFiles list, so adding to one affects the
		// other.
		return base.MemberwiseClone() as TrackInfo;
	}

	public override string ToString()
	{
		return string.Format("title:{0} artist:{1} album:{2} trackno:{3} genre:{4} year:{5} AlbumArtist:{6}", new object[] { this.GetTitle(), this.GetArtist(), this.GetAlbum(), this.GetTrackNumber(), this.GetGenre(), this.GetYear(), this.GetAlbumArtist() });
	}

	/// <summary>
	/// Returns at most one image, taken from the first *.jpg file in the directory that loads. A
	/// missing directory gives an empty list.
	/// </summary>
	public List<Image> LoadCovers(string directory)
	{
		List<Image> images = new List<Image>();
		DirectoryInfo directoryInfo = new DirectoryInfo(directory);
		if (directoryInfo.Exists)
		{
			FileInfo[] files = directoryInfo.GetFiles("*.jpg");
			int num = 0;
			while (num < files.Length)
			{
				FileInfo fileInfo = files[num];
				try
				{
					Image image = Image.FromFile(fileInfo.FullName);
					// Copying into a new Bitmap lets the loaded image be disposed, which releases
					// the lock GDI+ keeps on the file.
					Image image1 = new Bitmap(image);
					image.Dispose();
					images.Add(image1);
				}
				catch (Exception exception)
				{
					System.Diagnostics.Trace.WriteLine(exception);
				}
				// Stops after the first success; files that fail to load are traced and skipped.
				if (images.Count != 0)
				{
					break;
				}
				num++;
			}
		}
		return images;
	}

	public bool HasRequiredFields()
	{
		// Unlike IsComplete, this also requires year.
		return !string.IsNullOrEmpty(this.title) && !string.IsNullOrEmpty(this.artist) && !string.IsNullOrEmpty(this.album) && !string.IsNullOrEmpty(this.trackNumber) && !string.IsNullOrEmpty(this.year) && !string.IsNullOrEmpty(this.genre);
	}

	public static bool IsSameTrack(TrackInfo first, TrackInfo second)
	{
		// Also covers both arguments being null, which counts as the same track.
		if (object.ReferenceEquals(first, second))
		{
			return true;
		}
		// Compares six text fields with ordinal ==; trackId, filePath, albumArtist and covers are
		// ignored.
		return first != null && second != null && first.title == second.title && first.artist == second.artist && first.album == second.album && first.trackNumber == second.trackNumber && first.year == second.year && first.genre == second.genre;
	}

	public static bool IsDifferentTrack(TrackInfo first, TrackInfo second)
	{
		return !IsSameTrack(first, second);
	}
}
